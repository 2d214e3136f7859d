// Builds the scenes as Unity would load them: objects inactive while their fields are wired as
// the inspector would wire them, then activated (Main first) so each Awake sees its fields. Art is
// blank placeholders: sprites, materials and audio clips with a name and a length.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Config;
using DG.Tweening;
using GameLogic;
using GameLogic.Config;
using GameLogic.Prop;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public static void Build(int index)
        {
            // Any index other than 1 or 2 builds Main.
            if (index == 1) BuildTestVibrator();
            else if (index == 2) BuildTestSound();
            else BuildMain();
        }

        // ---------- helpers ----------
        internal static GameObject Obj(string name, Transform parent = null, Vector3 pos = default(Vector3))
        {
            // Passing false to SetParent makes pos a local position under the parent.
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            return go;
        }

        internal static Material Mat(string name, Color color)
        {
            // Each call makes a new material, so no two objects share one.
            return new Material(Shader.Find("Standard")) { name = name, color = color };
        }

        static void Set(object target, string field, object value)
        {
            // Reaches public and non-public instance fields. A misspelt field name makes GetField
            // return null, and the SetValue call then throws.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static Text Txt(string name, Transform parent, string text = "")
        {
            var t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Img(string name, Transform parent, bool filled = false)
        {
            var im = Obj(name, parent).AddComponent<Image>();
            im.sprite = new Sprite(name);
            // A filled image starts empty at 0, and Program.Show prints its fillAmount.
            if (filled) { im.type = Image.Type.Filled; im.fillAmount = 0; }
            return im;
        }

        static Button Btn(string name, Transform parent)
        {
            var go = Obj(name, parent);
            go.AddComponent<Image>().sprite = new Sprite(name);
            return go.AddComponent<Button>();
        }

        static Toggle Tog(string name, Transform parent)
        {
            var go = Obj(name, parent);
            // Unlike Btn, the toggle's Image gets no sprite.
            go.AddComponent<Image>();
            return go.AddComponent<Toggle>();
        }

        static T Screen<T>(string name, Transform canvas) where T : UIBase
        {
            var go = Obj(name, canvas);
            // The screen object is deactivated before T is added, so, as in Unity, T's Awake waits
            // until activation, after the caller has set its fields.
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Makes a mono clip at 44100 Hz with seconds × 44100 samples, truncated. For 0.3 s that is
        /// 13230 samples.
        /// </summary>
        static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

        // ---------- Main ----------
        static void BuildMain()
        {
            // Sets FirstSetup's execution order to 100 in the engine's table, as a project's
            // Script Execution Order setting would.
            Engine.ExecutionOrder[typeof(FirstSetup)] = 100;
            // Project settings: balls pass through each other, and a ball in the skill layer through everything.
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Player"), true);
            // Goes through all 32 layers, so a ball in the InSkill layer collides with nothing.
            for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("InSkill"), layer, true);
            // Level prefabs and resources are registered before any scene object exists, so they
            // are ready once Main activates.
            RegisterResources();

            // The five roots start inactive and are switched on at the end of this method, Main
            // first, so every component is wired before any Awake runs.
            var main = Obj("Main");
            main.SetActive(false);
            var player = Obj("Player");
            player.SetActive(false);
            var camera = Obj("Main Camera");
            camera.SetActive(false);
            var eventSystem = Obj("EventSystem");
            eventSystem.SetActive(false);
            var canvas = Obj("Canvas");
            canvas.SetActive(false);

            // Screens
            var ann = Obj("AnnUI", canvas.transform);
            // The notice panel is a plain object, not a UIBase, so it is left out of UIManager's
            // list. FirstSetup receives it, and its close button only hides it.
            ann.SetActive(false);
            Txt("Txt_Notice", ann.transform, "Level progress was turned into diamonds");
            var close = Btn("Btn_Close", ann.transform);
            close.onClick.AddListener(() => ann.SetActive(false));

            // Each screen's fields are assigned while it is still inactive.
            var menu = Screen<MenuUI>("MenuUI", canvas.transform);
            menu.StartBtn = Btn("StartBtn", menu.transform);
            menu.Tog_Vibrate = Tog("Tog_Vibrate", menu.transform);
            menu.NoADBtn = Btn("NoADBtn", menu.transform);

            var setting = Screen<SettingUI>("SettingUI", canvas.transform);
            setting.Tog_Setting = Tog("Tog_Setting", setting.transform);
            // The settings toggle starts off.
            setting.Tog_Setting.isOn = false;
            setting.OptionRoot = Obj("OptionRoot", setting.transform);
            // These three toggles sit under OptionRoot, which gives them their "OptionRoot/..."
            // lookup path.
            setting.Tog_Vibrate = Tog("Tog_Vibrate", setting.OptionRoot.transform);
            setting.Tog_Sound = Tog("Tog_Sound", setting.OptionRoot.transform);
            setting.Tog_Music = Tog("Tog_Music", setting.OptionRoot.transform);

            var diamond = Screen<DiamondUI>("DiamondUI", canvas.transform);
            diamond.DiamondCount = Txt("DiamondCount", diamond.transform, "0");

            var hint = Screen<HintUI>("HintUI", canvas.transform);
            hint.HintItemObj = Obj("HintItem", hint.transform);
            // The hint item is an inactive template. Its HintUI_Item shares the same Content text
            // that HintUI holds.
            hint.HintItemObj.SetActive(false);
            hint.Content = Txt("Content", hint.HintItemObj.transform);
            hint.HintItemObj.AddComponent<HintUI_Item>().Txt_Content = hint.Content;

            var game = Screen<GameUI>("GameUI", canvas.transform);
            game.Txt_CurLv = Txt("Txt_CurLv", game.transform, "1");
            game.Trans_NextLv = Obj("NextLv", game.transform).transform;
            game.Txt_NextLv = Txt("Txt_NextLv", game.Trans_NextLv, "2");
            game.Btn_Skip = Btn("Btn_Skip", game.transform);
            game.Btn_Skip.gameObject.AddComponent<RewardBtnColor>();
            game.Tog_Vibrate = Tog("Tog_Vibrate", game.transform);
            // The level progress image and the skill progress image are filled images that start
            // at 0.
            game.Img_LvProgress = Img("Img_LvProgress", game.transform, true);
            game.CompletedEff = Obj("CompletedEff", game.transform);
            game.CompletedEff.SetActive(false);
            var completeTxt = Obj("CompleteTxt", game.CompletedEff.transform);
            completeTxt.AddComponent<Text>().text = "Completed";
            completeTxt.AddComponent<GameUI_CompleteTxtAnim>();
            game.CompletedEff_Left = Obj("CompletedEff_Left", game.CompletedEff.transform);
            game.CompletedEff_Right = Obj("CompletedEff_Right", game.CompletedEff.transform);
            game.Btn_Reset = Btn("Btn_Reset", game.transform);
            game.Txt_ResetCount = Txt("Txt_ResetCount", game.Btn_Reset.transform);
            game.Btn_Skill = Btn("Btn_Skill", game.transform);
            game.Img_SkillProgress = Img("Img_SkillProgress", game.Btn_Skill.transform, true);
            game.Img_SkillFull = Img("Img_SkillFull", game.Btn_Skill.transform);
            // The Animator is added to the skill button's own object.
            game.SkillBtnAnim = game.Btn_Skill.gameObject.AddComponent<Animator>();
            game.TipObj = Obj("TipObj", game.transform);
            Txt("Txt_Tip", game.TipObj.transform, "Drag to aim, release to shoot");
            game.Spt_HasCount = new Sprite("HasCount");
            game.Spt_NoCount = new Sprite("NoCount");
            var progress = Obj("ProgressObj", game.transform).AddComponent<GameUI_ProgressObj>();
            // Five points; each gets a placeholder sprite, and the four state sprites below are
            // separate placeholders.
            progress.Points = new Image[5];
            for (int i = 0; i < 5; i++) progress.Points[i] = Img("Point" + i, progress.transform);
            progress.PassedPoint = new Sprite("PassedPoint");
            progress.NotPassedPoint = new Sprite("NotPassedPoint");
            progress.PixelPoint = new Sprite("PixelPoint");
            progress.DiamondPoint = new Sprite("DiamondPoint");
            game.ProgressObj = progress;

            var over = Screen<GameOverUI>("GameOverUI", canvas.transform);
            over.Btn_Revival = Btn("Btn_Revival", over.transform);
            over.Txt_ReviveBallCount = Txt("Txt_ReviveBallCount", over.Btn_Revival.transform);
            over.Btn_Continue = Btn("Btn_Continue", over.transform);
            over.Btn_DiamondRevival = Btn("Btn_DiamondRevival", over.transform);
            over.Txt_DiamondRevivalCount = Txt("Txt_DiamondRevivalCount", over.Btn_DiamondRevival.transform);

            var win = Screen<GameWinUI>("GameWinUI", canvas.transform);
            win.Txt_DiamondCount = Txt("Txt_DiamondCount", win.transform);
            win.Btn_Double = Btn("Btn_Double", win.transform);
            win.Btn_Continue = Btn("Btn_Continue", win.transform);

            var rate = Screen<RateUI>("RateUI", canvas.transform);
            rate.Btn_star1 = Btn("Btn_star1", rate.transform);
            rate.Btn_star2 = Btn("Btn_star2", rate.transform);
            rate.Btn_star3 = Btn("Btn_star3", rate.transform);
            rate.Btn_star4 = Btn("Btn_star4", rate.transform);
            rate.Btn_star5 = Btn("Btn_star5", rate.transform);
            rate.Btn_Later = Btn("Btn_Later", rate.transform);
            rate.Btn_Confirm = Btn("Btn_Confirm", rate.transform);

            // Main
            main.AddComponent<FirstSetup>().AnnUI = ann;
            // This list holds every UIBase screen built above.
            main.AddComponent<UIManager>().UIList = new List<UIBase> { menu, setting, diamond, hint, game, over, win, rate };
            main.AddComponent<Game>();
            // Play begins at stage 0, sub-stage 1.
            main.AddComponent<LevelManager>().LevelID = new LevelID(0, 1);
            main.AddComponent<LevelPreLoadHandler>();
            // ClonePlayerObj is written through reflection, which also reaches a non-public field.
            Set(main.AddComponent<SkillManager>(), "ClonePlayerObj", ClonePlayerPrefab());
            var sound = main.AddComponent<SoundControl>();
            // The clips are silent placeholders; only their names and lengths differ, as set by
            // Clip.
            sound.targetClips = new[] { Clip("hit1", 0.3f), Clip("hit2", 0.3f) };
            sound.normalWallClip = Clip("wall", 0.2f);
            sound.bounceWallClip = Clip("bounce", 0.2f);
            sound.bombClip = Clip("bomb", 0.8f);
            sound.bgmClips = new[] { Clip("bgm1", 90f), Clip("bgm2", 120f) };
            sound.lvCompleteSound = Clip("complete", 1.5f);
            sound.diamondClip = Clip("diamond", 0.3f);
            main.AddComponent<SoundManager>();
            main.AddComponent<AndroidSoundTool>();
            main.AddComponent<VibratorTool>();
            var pools = main.AddComponent<EffectPoolManager>();
            // The effect and diamond templates are made inside Asset, so they are created as
            // assets and not as scene objects.
            pools.TargetEffect = Effect("TargetEffect");
            pools.BombEffect = Effect("BombEffect");
            pools.HitWallEffect = Effect("HitWallEffect");
            pools.DiamondEffect = Effect("DiamondEffect");
            pools.DiamondObj = DiamondPrefab();
            main.AddComponent<GradientByMat>().OriginMat = Mat("Gradient", Color.white);
            main.AddComponent<AdController>();
            main.AddComponent<TestMenu>();

            // Player
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            var ball = player.AddComponent<ControllBall>();
            ball.forceMaterial = Mat("Force", Color.white);
            ball.lineMaterial = Mat("Line", Color.white);
            // Three thresholds by distance: white up to 2, amber up to 3.5 and red up to 5.
            ball.lineColor = new List<LineColor>
            {
                new LineColor { maxDis = 2f, color = Color.white },
                new LineColor { maxDis = 3.5f, color = new Color(1f, 0.8f, 0f) },
                new LineColor { maxDis = 5f, color = Color.red },
            };
            var control = player.AddComponent<ControlPlayer>();
            player.AddComponent<SpeedCont>();
            player.AddComponent<Rigidbody>();
            player.AddComponent<SphereCollider>().radius = 0.5f;
            var skin = Obj("SKin", player.transform);
            skin.AddComponent<MeshRenderer>().sharedMaterial = Mat("Ball", Color.white);
            skin.AddComponent<RollTheBall>();
            // This TextMesh, one unit above the ball, is where Program.Show reads the ball count.
            Obj("LifeTxt", player.transform, new Vector3(0, 1, 0)).AddComponent<TextMesh>();
            control.Gobj_SkillTailParent = Obj("SkillTail", player.transform);
            control.Gobj_NormalTailParent = Obj("NormalTail", player.transform);
            // This is the transform of the normal tail object, stored a second time in its own
            // field.
            control.Tran_NormalTailParent = control.Gobj_NormalTailParent.transform;

            // Camera: far and near positions looking down at the board.
            camera.tag = "MainCamera";
            // The camera is pitched 60 degrees down. FightCamera gets a far position at (0,24,-16)
            // and a near one at (0,18,-12).
            camera.transform.rotation = Quaternion.Euler(60, 0, 0);
            camera.AddComponent<Camera>();
            var fight = camera.AddComponent<FightCamera>();
            fight.FarPosition = new Vector3(0, 24, -16);
            fight.NearPosition = new Vector3(0, 18, -12);
            camera.AddComponent<SimpleShadowMap>();
            var fog = camera.AddComponent<FogCam>();
            fog.m = Mat("Fog", Color.white);
            fog.newColor = new Color(0.8f, 0.9f, 1f);
            fog.distance = 30;

            eventSystem.AddComponent<EventSystem>();

            // Activation order follows the file's rule: Main first, then the player, camera, event
            // system and UI.
            main.SetActive(true);
            player.SetActive(true);
            camera.SetActive(true);
            eventSystem.SetActive(true);
            canvas.SetActive(true);
        }

        static void RegisterResources()
        {
            // The flag is raised while resources are made and lowered at the end of this method.
            Engine.CreatingAssets = true;
            var cursor = Obj("CursorCircle");
            cursor.AddComponent<SpriteRenderer>().sprite = new Sprite("CursorCircle");
            Resources.Register("CursorCircle", cursor);
            Resources.Register("Image/startPoint", new Sprite("startPoint"));
            Resources.Register("Materials/testshadow", Mat("testshadow", Color.black));
            // Registers one prefab per stage and sub-stage. If LevelCount were 3 and
            // SmallLvCountPerLv 5, that would be 15 keys, from Level_0_1 to Level_2_5.
            int levelCount = LevelCount();
            for (int f = 0; f < levelCount; f++)
                for (int s = 1; s <= Const.SmallLvCountPerLv; s++)
                    Resources.Register(string.Format("Prefabs/Level/Level_{0}_{1}", f, s), Levels.Build(f, s));
            Engine.CreatingAssets = false;
        }

        static int LevelCount()
        {
            // The level count comes from the GameParams row with id 1.
            return ConfigLoadTool.LoadConfig<GameParamsConfig, GameParams>().GetData(1).LevelCount;
        }

        static GameObject Asset(Func<GameObject> make)
        {
            // The creation flag is raised only around make and lowered after it.
            Engine.CreatingAssets = true;
            var go = make();
            Engine.CreatingAssets = false;
            return go;
        }

        static GameObject Effect(string name)
        {
            return Asset(() =>
            {
                var go = Obj(name);
                go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.white);
                return go;
            });
        }

        static GameObject DiamondPrefab()
        {
            return Asset(() =>
            {
                var go = Obj("Diamond");
                // The "Diamond" tag, a trigger sphere of radius 0.4 and LevelDiamond make up each
                // diamond template.
                go.tag = "Diamond";
                go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Diamond", new Color(0.3f, 0.8f, 1f));
                var col = go.AddComponent<SphereCollider>();
                col.radius = 0.4f;
                col.isTrigger = true;
                go.AddComponent<LevelDiamond>();
                return go;
            });
        }

        static GameObject ClonePlayerPrefab()
        {
            return Asset(() =>
            {
                var go = Obj("ClonePlayer");
                go.tag = "Player";
                // The clone is on the Player layer, so the layer rule in BuildMain lets clones and
                // the ball pass through each other.
                go.layer = LayerMask.NameToLayer("Player");
                go.AddComponent<MeshRenderer>().sharedMaterial = Mat("Clone", Color.white);
                go.AddComponent<ClonePlayer>();
                // A drag of 0.1, lower than a target's drag of 1.
                go.AddComponent<Rigidbody>().drag = 0.1f;
                go.AddComponent<SphereCollider>().radius = 0.5f;
                return go;
            });
        }

        // ---------- test screens ----------
        static void BuildTestVibrator()
        {
            var canvas = Obj("Canvas");
            // The canvas stays inactive while the sliders and handlers are wired, then is switched
            // on last.
            canvas.SetActive(false);
            var screen = Obj("TestVibrator", canvas.transform);
            var test = screen.AddComponent<TestVibrator>();
            test.slider_amplitude = Obj("Slider_Amplitude", screen.transform).AddComponent<Slider>();
            // Amplitude runs from 1 to 255 and starts at 100. The millisecond slider keeps its
            // default minimum, has a maximum of 1000 and starts at 20.
            test.slider_amplitude.minValue = 1;
            test.slider_amplitude.maxValue = 255;
            test.slider_amplitude.value = 100;
            test.text_sider_amplitude = Txt("Txt_Amplitude", screen.transform);
            test.slider_milliseconds = Obj("Slider_Milliseconds", screen.transform).AddComponent<Slider>();
            test.slider_milliseconds.maxValue = 1000;
            test.slider_milliseconds.value = 20;
            test.text_sider_milliseconds = Txt("Txt_Milliseconds", screen.transform);
            // Both listeners drop the new value and call handlers that take no arguments.
            test.slider_amplitude.onValueChanged.AddListener(v => test.OnValueChange_Sider_amplitude());
            test.slider_milliseconds.onValueChanged.AddListener(v => test.OnValueChange_Sider_milliseconds());
            Btn("Btn_Vibrate", screen.transform).onClick.AddListener(test.StartVibrator);
            // Unlike in Main, the EventSystem object here is created active.
            Obj("EventSystem").AddComponent<EventSystem>();
            canvas.SetActive(true);
        }

        static void BuildTestSound()
        {
            var canvas = Obj("Canvas");
            canvas.SetActive(false);
            var screen = Obj("TestSound", canvas.transform);
            var test = screen.AddComponent<TestSound>();
            test.AllSound = new[] { "hit1", "bomb", "diamond" };
            Btn("Btn_LoadAll", screen.transform).onClick.AddListener(test.LoadAll);
            for (int i = 0; i < test.AllSound.Length; i++)
            {
                // Copying i gives each button's closure its own index. Without the copy, every
                // closure would see the final loop value, 3.
                int index = i;
                Btn("Btn_Play" + i, screen.transform).onClick.AddListener(() => test.Play(index));
                Btn("Btn_Unload" + i, screen.transform).onClick.AddListener(() => test.Unload(index));
            }
            Obj("EventSystem").AddComponent<EventSystem>();
            canvas.SetActive(true);
        }
    }
}
