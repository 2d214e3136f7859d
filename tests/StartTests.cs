/*
 * Checks start-up and saved progress through scripts: the screens, sounds, banner and music at
 * launch, and a one-time conversion of old progress into diamonds. It also checks that a tap
 * starts a stage, and that after Escape a second run on the same prefs resumes with the same
 * stage, diamonds and switches.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheMenuLoadsTheSavedStageAndStartsBannerAndMusic()
        {
            var output = HostRun.Run("show");
            foreach (var screen in new[] { "MenuUI", "SettingUI", "DiamondUI", "HintUI" })
                Assert.Contains("screen " + screen + "\n", output);
            Assert.DoesNotContain("screen GameUI", output);
            Assert.Contains("level 1-1 state None", output);
            Assert.Contains("[sound] load hit1.mp3", output);
            Assert.Contains("[sdk] openBannerADBottom", output);
            Assert.Contains("[music] play", output);
        }

        [Fact]
        public void OldProgressBecomesDiamondsOnce()
        {
            // These two old entries turn into 50 diamonds.
            var prefs = HostRun.NewPrefs("int\tLevel_Easy_\t3\nint\tLevel_Hard_\t2\n");
            var first = HostRun.Run("show; click Btn_Close; show", prefs);
            Assert.Contains("screen AnnUI", first);
            Assert.Contains("text DiamondCount: 50", first);
            Assert.Contains("screen AnnUI", first.Substring(0, first.IndexOf("stage root")));
            // The notice shows at start, and after Btn_Close it is gone from the later dump.
            Assert.DoesNotContain("screen AnnUI", first.Substring(first.IndexOf("stage root")));

            // A new old-format entry is added after the conversion; the next run neither shows the
            // notice nor changes the 50 diamonds.
            File.AppendAllText(prefs, "int\tLevel_Easy_\t9\n");
            var second = HostRun.Run("show", prefs);
            Assert.DoesNotContain("screen AnnUI", second);
            Assert.Contains("diamonds 50 ", second);
        }

        [Fact]
        public void TapOnTheBoardStartsTheStageWithItsBalls()
        {
            var output = HostRun.Run("tap 540 1500; wait 0.5; show");
            Assert.DoesNotContain("screen MenuUI", output);
            Assert.Contains("screen GameUI", output);
            Assert.Contains("level 1-1 state Playing balls 5 ", output);
            Assert.Contains("[sdk] startLevel level_1", output);
        }

        [Fact]
        public void EscapeSavesAndExitsAndTheNextStartHasTheSameProgress()
        {
            // A saved stage of 2 resumes at 3-1.
            var prefs = HostRun.NewPrefs("int\tLevel_Mode3\t2\nint\tPLAYER_DIAMOND_KEY\t40\nint\tBuChange20190920\t1\n");
            var first = HostRun.Run("tap 540 1500; wait 0.5; click GameUI/Tog_Vibrate; key Escape; show", prefs);
            Assert.Contains("[sdk] exit", first);
            // After exit, show prints no level line.
            Assert.DoesNotContain("level ", first);

            var second = HostRun.Run("show", prefs);
            Assert.Contains("level 3-1 ", second);
            Assert.Contains("diamonds 40 ", second);
            // The vibrate switch clicked in GameUI is still off on the next start.
            Assert.Contains("toggle Tog_Vibrate: off", second);
        }
    }
}
