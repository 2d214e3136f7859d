/*
 * Runs the settings panel and the two test scenes through scripts. The first test flips switches,
 * plays a stage, and then starts again on the same prefs file to see which settings were kept. The
 * last two pass no prefs and give Run a third argument that opens the TestVibrator or TestSound
 * scene.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void PanelOpensAndCollapsesAndItsSwitchesAreKept()
        {
            var prefs = PlayTests.Stage(0);
            var output = HostRun.Run("click Tog_Setting; show; click Tog_Sound; click Tog_Music; click OptionRoot/Tog_Vibrate; "
                + PlayTests.Start + "; show; " + PlayTests.Shoot + "; wait 1; click Tog_Setting; click Tog_Music; wait 125", prefs);
            // Everything before the first stage root line comes from the show taken while the
            // panel is open.
            var opened = output.Substring(0, output.IndexOf("stage root"));
            Assert.Contains("toggle Tog_Sound: on", opened);
            Assert.DoesNotContain("toggle Tog_Sound", output.Substring(output.LastIndexOf("screen SettingUI")));
            Assert.Contains("LevelComplete", output);
            // With sound and vibration off, the hit and the completion give neither.
            Assert.DoesNotContain("[sound] play", output);
            Assert.DoesNotContain("[vibrate] 10 1", output);
            // The switch restarts the music; its next track replaces the first chain's, not adds one.
            Assert.Equal(3, output.Split('\n').Count(l => l.StartsWith("[music] play")));

            // A second run on the same prefs file only reads back what the first run saved.
            var next = HostRun.Run("click Tog_Setting; show", prefs);
            Assert.Contains("toggle Tog_Vibrate: off", next);
            Assert.Contains("toggle Tog_Sound: off", next);
            // Music was clicked twice, off and then on again.
            Assert.Contains("toggle Tog_Music: on", next);
        }

        [Fact]
        public void ReloadButtonBringsTheGameBackAtTheMenuWithTheSavedStage()
        {
            var output = HostRun.Run(PlayTests.Start + "; click Reload; wait 0.5; show; " + PlayTests.Start + "; show", PlayTests.Stage(1));
            // The search starts at the first menu screen line after the reload.
            var reloaded = output.Substring(output.IndexOf("screen MenuUI"));
            Assert.Contains("level 2-1 state None", reloaded);
            Assert.Contains("level 2-1 state Playing balls 5 ", HostRun.Last(output, "level "));
        }

        [Fact]
        public void TestVibratorShowsSliderValuesAndVibratesTenTimesWithWholeNumbers()
        {
            var output = HostRun.Run("slide Slider_Amplitude 200.7; slide Slider_Milliseconds 35.2; show; click Btn_Vibrate; wait 0.5; show; wait 0.7", null, "TestVibrator");
            Assert.Contains("text Txt_Amplitude: 200.7", output);
            Assert.Contains("text Txt_Milliseconds: 35.2", output);
            // This spans from the first mention of Btn_Vibrate to the last screen line, about half
            // a second after the click.
            var middle = output.Substring(output.IndexOf("Btn_Vibrate"), output.LastIndexOf("screen") - output.IndexOf("Btn_Vibrate"));
            Assert.InRange(middle.Split('\n').Count(l => l == "[vibrate] 35 200"), 5, 7);
            // After 0.7 s more, all ten vibrations have run; 200.7 became 200 and 35.2 became 35.
            Assert.Equal(10, output.Split('\n').Count(l => l == "[vibrate] 35 200"));
        }

        [Fact]
        public void TestSoundLoadsEveryNameAsOggAndPlaysAndUnloadsByItsId()
        {
            var output = HostRun.Run("click Btn_LoadAll; click Btn_Play1; click Btn_Unload2", null, "TestSound");
            // The load line gives each name with the id it got, e.g. diamond.ogg with id 3, the
            // sound Btn_Unload2 then unloads.
            Assert.Contains("[sound] load hit1.ogg 1", output);
            Assert.Contains("[sound] load diamond.ogg 3", output);
            Assert.Contains("[sound] play bomb.ogg", output);
            Assert.Contains("[sound] unload diamond.ogg", output);
        }
    }
}
