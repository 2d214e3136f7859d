// Stand-in for Unity's runtime services: Time, Screen, Application, Debug, PlayerPrefs (kept in a
// file that the host names), Resources (TextAssets from the built program's Resources folder,
// other assets registered by the host), Input (touches and keys that the host sets), LayerMask
// and the immediate-mode GUI button.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 1f / 60f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// This always reports Android, whereas Unity reports the platform the game is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.game.ball"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void Quit() { Engine.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
        public static void LogException(Exception e) { Engine.Print("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        public static string FilePath;

        /// <summary>Reads the prefs file: one entry a line, type, key and value split by tabs.</summary>
        public static void Load(string path)
        {
            FilePath = path;
            s_Values.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                var value = parts[2];
                s_Values[parts[1]] = parts[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
                    : parts[0] == "float" ? float.Parse(value, CultureInfo.InvariantCulture)
                    : (object)value.Replace("\\n", "\n");
            }
        }

        public static void Save()
        {
            if (FilePath == null) return;
            var sb = new StringBuilder();
            foreach (var pair in s_Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float f ? f.ToString(CultureInfo.InvariantCulture) : pair.Value.ToString().Replace("\n", "\\n");
                sb.Append(type).Append('\t').Append(pair.Key).Append('\t').Append(value).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetFloat(string key, float value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return s_Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public TextAsset(byte[] data) { bytes = data; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        /// <summary>The host registers prefabs, sprites and materials here by their Resources path.</summary>
        public static void Register(string path, Object asset) { s_Assets[path] = asset; }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                if (!Directory.Exists(dir)) return null;
                foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                return null;
            }
            return s_Assets.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded at once and only reported ready one frame later, whereas Unity
            // loads it in the background.
            return new ResourceRequest { asset = Load(path, typeof(T)), ReadyFrame = Time.frameCount + 1 };
        }

        /// <summary>
        /// This does nothing, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Space = 32, Escape = 27 }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        /// <summary>Sets the one finger for the coming frame; phase Ended lifts it after that frame.</summary>
        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            s_Touches.Clear();
            s_Touches.Add(new Touch { fingerId = 0, position = position, phase = phase });
        }

        public static void PressKey(KeyCode key) { s_Keys.Add(key); }

        internal static void EndFrame()
        {
            s_Keys.Clear();
            if (s_Touches.Count == 0) return;
            var t = s_Touches[0];
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) s_Touches.Clear();
            else { t.phase = TouchPhase.Stationary; s_Touches[0] = t; }
        }

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static Vector3 mousePosition { get { return s_Touches.Count > 0 ? (Vector3)s_Touches[0].position : Vector3.zero; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Touches.Count > 0 && s_Touches[0].phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_Touches.Count > 0 && s_Touches[0].phase == TouchPhase.Ended; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Touches.Count > 0; }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
    }

    public struct LayerMask
    {
        static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "LevelTarget", "LevelObj", "InSkill", "MovableProp", "StaticProp", "LevelObj_LineThrough" };

        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>
        /// Layer names come from this fixed table rather than the project's layer settings. An
        /// unknown name gives -1, as in Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Layers, layerName); }
    }

    public static class GUI
    {
        static readonly HashSet<string> s_Clicked = new HashSet<string>();
        public static readonly HashSet<string> Drawn = new HashSet<string>();

        /// <summary>The host presses a GUI button by its label; it answers true once, on the next OnGUI.</summary>
        public static void Click(string label) { s_Clicked.Add(label); }

        /// <summary>
        /// The rectangle is ignored, and the button answers only to the host's Click. Unity instead
        /// tests the pointer against the rectangle.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Drawn.Add(text);
            return s_Clicked.Remove(text);
        }

    }
}
