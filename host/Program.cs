// The start: does the engine's part when the game is started. It builds the chosen scene, runs
// the frame loop and takes the player's input as typed commands, one a line (README lists them).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// The array index is the scene index given to Scenes.Build and stored in
        /// Engine.ActiveScene: 0 is Main, 1 is TestVibrator and 2 is TestSound.
        /// </summary>
        static readonly string[] SceneNames = { "Main", "TestVibrator", "TestSound" };
        /// <summary>
        /// Holds the last position touched, so "release" can end the touch where the last press or
        /// move left it.
        /// </summary>
        static Vector2 _finger;

        public static int Main(string[] args)
        {
            // Run takes its input and output as parameters, so any reader and writer can drive it
            // in place of the console.
            return Run(args, Console.In, Console.Out);
        }

        /// <summary>
        /// Returns 2 after printing the usage line when an argument is not recognised, and 0
        /// otherwise. Commands run only after the scene is built and one frame has passed.
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            int scene = 0;
            string prefs = "PlayerPrefs.txt";
            for (int i = 0; i < args.Length; i++)
            {
                // A later scene name overrides an earlier one. A "--prefs" with no file after it
                // falls through to the usage error, because "--prefs" is not a scene name.
                if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
                else if (Array.IndexOf(SceneNames, args[i]) >= 0) scene = Array.IndexOf(SceneNames, args[i]);
                else { output.WriteLine("usage: Host [Main|TestVibrator|TestSound] [--prefs FILE]"); return 2; }
            }
            // Engine state is static, so these lines reset it. This clears any quit request and
            // unloads any earlier scene before prefs load and the new scene is built.
            Engine.Out = output;
            Engine.QuitRequested = false;
            Engine.UnloadScene();
            PlayerPrefs.Load(prefs);
            // The fixed seed makes UnityEngine.Random give the same sequence on every run.
            UnityEngine.Random.InitState(0);
            // The engine is handed Scenes.Build as its builder and told which scene is active
            // before that scene is first built here.
            Engine.SceneBuilder = Scenes.Build;
            Engine.ActiveScene = scene;
            Scenes.Build(scene);
            // One frame runs before the first command is read.
            Engine.Frame();
            string line;
            // Reading stops at end of input, when a frame has requested a quit, or on a "quit"
            // line.
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Execute(line.Trim(), output);
            }
            // Engine.Quit is called only when no quit was already requested.
            if (!Engine.QuitRequested) Engine.Quit();
            return 0;
        }

        static void Frames(int count)
        {
            // Stops early once a frame requests a quit, so a long "wait" does not run past it.
            for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
        }

        /// <summary>
        /// Each touch phase gets exactly one frame of its own.
        /// </summary>
        static void Touch(float x, float y, TouchPhase phase)
        {
            _finger = new Vector2(x, y);
            Input.SetTouch(_finger, phase);
            Frames(1);
        }

        static void Execute(string line, TextWriter output)
        {
            // Splitting on spaces with empty entries removed means runs of spaces are ignored, and
            // a blank line does nothing.
            var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) return;
            // Parses with the invariant culture, so "0.5" reads the same in any locale.
            float F(int i) { return float.Parse(p[i], CultureInfo.InvariantCulture); }
            switch (p[0])
            {
                // Seconds become frames at 60 per second, rounded. For example, "wait 0.5" runs 30
                // frames.
                case "wait": Frames((int)Math.Round(F(1) * 60)); break;
                case "press": Touch(F(1), F(2), TouchPhase.Began); break;
                case "move": Touch(F(1), F(2), TouchPhase.Moved); break;
                case "release": Touch(_finger.x, _finger.y, TouchPhase.Ended); break;
                // Two frames run, one for Began and one for Ended, at the same point.
                case "tap": Touch(F(1), F(2), TouchPhase.Began); Touch(F(1), F(2), TouchPhase.Ended); break;
                case "drag":
                    Touch(F(1), F(2), TouchPhase.Began);
                    // Five Moved steps are placed at fifths of the way. For "drag 0 0 10 5" they
                    // land at (2,1), (4,2), (6,3), (8,4) and (10,5), then Ended at (10,5), so 7
                    // frames in all.
                    for (int i = 1; i <= 5; i++) Touch(F(1) + (F(3) - F(1)) * i / 5f, F(2) + (F(4) - F(2)) * i / 5f, TouchPhase.Moved);
                    Touch(F(3), F(4), TouchPhase.Ended);
                    break;
                // The remaining words are joined again, so a control name may contain spaces.
                case "click": Click(string.Join(" ", p.Skip(1)), output); break;
                case "slide":
                    var slider = FindControl<Slider>(p[1]);
                    if (slider == null) output.WriteLine("no slider " + p[1]);
                    else { slider.value = F(2); Frames(1); }
                    break;
                // The key name must match a KeyCode member name, since Enum.Parse is called
                // without ignoring case.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1])); Frames(1); break;
                case "show": Show(output); break;
                default: output.WriteLine("unknown command: " + line); break;
            }
        }

        static T FindControl<T>(string name) where T : Component
        {
            // Matches a bare object name or "parent/name" and returns the first match.
            // "Tog_Vibrate" exists under MenuUI, OptionRoot and GameUI, so
            // "OptionRoot/Tog_Vibrate" is needed to reach the settings one.
            return Engine.FindAll<T>().FirstOrDefault(c => c.name == name
                || (c.transform.parent != null && c.transform.parent.name + "/" + c.name == name));
        }

        /// <summary>Presses a control as the EventSystem would: an interactable Button or Toggle, else a GUI button.</summary>
        static void Click(string name, TextWriter output)
        {
            var button = FindControl<Button>(name);
            var toggle = FindControl<Toggle>(name);
            // A button is tried before a toggle of the same name, and a non-interactable control
            // is skipped as if absent. A frame runs only after something was actually clicked.
            if (button != null && button.interactable) button.onClick.Invoke();
            else if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
            else if (GUI.Drawn.Contains(name)) GUI.Click(name);
            else { output.WriteLine("nothing to click: " + name); return; }
            Frames(1);
        }

        static void Show(TextWriter o)
        {
            // Each active child of an active Canvas counts as a screen. For each one it prints
            // texts, toggle states, button states and the fill of filled images to two decimals.
            foreach (var canvas in Engine.Objects.Where(g => g.name == "Canvas" && g.activeInHierarchy))
                for (int i = 0; i < canvas.transform.childCount; i++)
                {
                    var screen = canvas.transform.GetChild(i).gameObject;
                    if (!screen.activeInHierarchy) continue;
                    o.WriteLine("screen " + screen.name);
                    foreach (var t in screen.GetComponentsInChildren<Text>()) o.WriteLine("  text " + t.name + ": " + t.text);
                    foreach (var t in screen.GetComponentsInChildren<Toggle>()) o.WriteLine("  toggle " + t.name + ": " + (t.isOn ? "on" : "off"));
                    foreach (var b in screen.GetComponentsInChildren<Button>()) o.WriteLine("  button " + b.name + ": " + (b.interactable ? "interactable" : "disabled"));
                    foreach (var im in screen.GetComponentsInChildren<Image>().Where(im => im.type == Image.Type.Filled))
                        o.WriteLine("  fill " + im.name + ": " + im.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
                }
            // The game status lines are printed only in the Main scene, where an object named
            // "Main" exists.
            var lm = GameObject.Find("Main") != null ? LevelManager.Instance : null;
            if (lm == null) return;
            var lv = lm.CurLevel;
            // The stage is shown one-based, as FirID + 1, while SecID is printed as stored. The
            // ball count is read from the TextMesh under the player, with inactive objects
            // included.
            o.WriteLine("level " + (lv.FirID + 1) + "-" + lv.SecID + " state " + lm.LevelState + " balls " + ControlPlayer.Instance.GetComponentInChildren<TextMesh>(true).text
                + " diamonds " + PlayerData.Instance.Diamond + " energy " + SkillManager.Instance.CurEnergy + "/" + SkillManager.Instance.MaxEnergy);
            if (lm.LevelRoot != null) o.WriteLine("stage root " + lm.LevelRoot.transform.position + " targets " + lm.CurTargetCount);
            o.WriteLine("ball " + ControlPlayer.Instance.transform.position + " speed " + ControlPlayer.Instance.Rigidbody.velocity.magnitude.ToString("F1", CultureInfo.InvariantCulture));
            // Each enabled LineRenderer is printed as an aim line from its first point to its
            // second.
            foreach (var line in Engine.FindAll<LineRenderer>().Where(l => l.enabled))
                o.WriteLine("aim " + line.GetPosition(0) + " -> " + line.GetPosition(1));
        }
    }
}
