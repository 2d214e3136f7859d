/*
 * Drives the game through the host with typed commands and checks the ad, billing and rating flows
 * against the lines it prints, mainly the "[sdk]" lines and the "level" status lines. AdTests
 * starts a separate host process for each run through HostRun.Run, with a prefs file from
 * PlayTests.Stage setting the stage to start on. AdProbeTests runs the host inside this process
 * through HostRun.InProcess. That lets it change SdkActivity's static answers before a run, or
 * count scene objects between commands, and it puts those statics back in finally blocks.
 */
using System.Linq;
using Android;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AdTests
    {
        /// <summary>
        /// Only lines equal to the whole text are counted, so a longer line that merely begins with
        /// it is not.
        /// </summary>
        static int Count(string output, string line)
        {
            return output.Split('\n').Count(l => l == line);
        }

        [Fact]
        public void RewardedAdOnGameOverRevivesWithReviveBalls()
        {
            // Five misses end the game, and Btn_Revival then plays the revive ad. The trailing
            // space in "balls 3 " keeps a count such as 30 from matching.
            var output = HostRun.Run(PlayTests.Start + PlayTests.Miss(5) + "; click Btn_Revival; wait 0.5; show", PlayTests.Stage(0));
            Assert.Contains("[sdk] openAwardVideoAD revive", output);
            Assert.Contains("[sdk] CustomEventMap AwardVideo revive succeed", output);
            Assert.Contains("level 1-1 state Playing balls 3 ", HostRun.Last(output, "level "));
        }

        [Fact]
        public void DoubleOnTheWinScreenAddsTheGainAgainAndGoesOn()
        {
            // Only the last status line is checked, so the run must end on stage 2-1, playing,
            // with 10 diamonds.
            var output = HostRun.Run(PlayTests.Start + PlayTests.Clear(5) + "; click Btn_Double; wait 0.5; show", PlayTests.Stage(0));
            Assert.Contains("[sdk] openAwardVideoAD gift", output);
            Assert.Contains("level 2-1 state Playing balls 5 diamonds 10 ", HostRun.Last(output, "level "));
        }

        [Fact]
        public void ResetGivesTheNextBallAndSkipPlaysAnAdAndSkipsTheSubStage()
        {
            // The first show must read 4 balls and a resting ball at (0, 0, -8) after Reset. Skip
            // must then land on sub-stage 1-2 with 5 balls.
            var output = HostRun.Run(PlayTests.Start + "; " + PlayTests.Shoot + "; wait 0.3; click Btn_Reset; wait 0.1; show; click Btn_Skip; wait 0.5; show", PlayTests.Stage(0));
            Assert.Contains("[sdk] CustomEvent Func_Reset_ClickBtn", output);
            Assert.Contains("level 1-1 state Playing balls 4 ", output);
            Assert.Contains("ball (0.0, 0.0, -8.0) speed 0.0", output);
            Assert.Contains("[sdk] openAwardVideoAD skip", output);
            Assert.Contains("level 1-2 state Playing balls 5 ", HostRun.Last(output, "level "));
        }

        [Fact]
        public void BannerCyclesAndInterstitialsFollowClearsAndFailures()
        {
            // With no commands but a 31-second wait, the bottom banner must open twice and close
            // once in between.
            var banner = HostRun.Run("wait 31");
            Assert.Equal(1, Count(banner, "[sdk] closeBannerAD"));
            Assert.Equal(2, Count(banner, "[sdk] openBannerADBottom"));

            // Four clears inside a minute: the second asks for one, the fourth is held back.
            var clears = HostRun.Run(PlayTests.Start + PlayTests.Clear(4), PlayTests.Stage(0));
            Assert.Equal(1, Count(clears, "[sdk] showInterstitialVideoAd success"));
            Assert.Contains("[sdk] CustomEventMap InterstitialVideo type success", clears);
            Assert.Contains("[sdk] finishLevel level_1", clears);

            // Losing all five balls must give exactly one failed interstitial answer and report
            // the level as failed.
            var fail = HostRun.Run(PlayTests.Start + PlayTests.Miss(5), PlayTests.Stage(0));
            Assert.Equal(1, Count(fail, "[sdk] showInterstitialVideoAd failed"));
            Assert.Contains("[sdk] failLevel level_1", fail);
        }

        [Fact]
        public void NoAdsIsOfferedAndBillingAnswersUnpaid()
        {
            // The tap lands at half of the stub's 1080-pixel screen width. Nothing is paid, so the
            // game over after five misses still asks for an interstitial.
            var output = HostRun.Run("show; click NoADBtn; wait 0.5; tap 540 1500; wait 0.5" + PlayTests.Miss(5), PlayTests.Stage(0));
            Assert.Contains("button NoADBtn: interactable", output);
            Assert.Contains("[sdk] pay 6 1", output);
            Assert.Contains("购买失败回调unpaid", output);
            Assert.Contains("[sdk] showInterstitialVideoAd failed", output);
        }

        [Fact]
        public void RatingOpensOnStageFiveAndConfirmWithFiveStarsNeverAsksAgain()
        {
            // Both runs share this one prefs file, so the second run starts with what the first
            // one saved after confirming.
            var prefs = PlayTests.Stage(4);
            var first = HostRun.Run(PlayTests.Start + "; " + PlayTests.Shoot + "; wait 1.5; show; click Btn_Confirm; wait 0.5; show", prefs);
            Assert.Contains("screen RateUI", first);
            Assert.Contains("[sdk] gotoMarket", first);
            // Only the output after the last SettingUI screen dump is searched, so the RateUI dump
            // from earlier in the run does not count.
            Assert.DoesNotContain("screen RateUI", first.Substring(first.LastIndexOf("screen SettingUI")));

            var second = HostRun.Run(PlayTests.Start + "; " + PlayTests.Shoot + "; wait 1.5; show", prefs);
            Assert.Contains("LevelComplete", second);
            Assert.DoesNotContain("screen RateUI", second);
        }

        [Fact]
        public void RatingWithFewerStarsIsNotAskedAgainThisRun()
        {
            // Three stars plus Confirm must not open the market. After a game over and Continue,
            // clearing stage 5-1 again in the same run must not bring RateUI back.
            var output = HostRun.Run(PlayTests.Start + "; " + PlayTests.Shoot + "; wait 1.5; click Btn_star3; click Btn_Confirm; wait 4"
                + PlayTests.Miss(5) + "; click GameOverUI/Btn_Continue; wait 0.5; " + PlayTests.Shoot + "; wait 1.5; show", PlayTests.Stage(4));
            Assert.DoesNotContain("[sdk] gotoMarket", output);
            Assert.Contains("level 5-1 state Succeed", HostRun.Last(output, "level "));
            Assert.DoesNotContain("screen RateUI", output.Substring(output.LastIndexOf("screen SettingUI")));
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another, so the static SdkActivity values
    /// these tests change never overlap with another test using them.
    /// </summary>
    [Collection("InProcess")]
    public class AdProbeTests
    {
        [Fact]
        public void SkillArmsOnFullEnergyFiresClonesThatGoAtTheNextBallAndOtherwiseOffersAnAd()
        {
            // A value of -1 is left when a probe never ran.
            int clonesInFlight = -1, clonesAfter = -1, pooled = -1, pooledAfterSecondSkill = -1;
            // The extra prefs line uses the prefs file's tab-separated type, key and value format.
            // It sets key_FirstSetupGiveSkill before the first click on the skill button.
            var output = HostRun.InProcess(PlayTests.Stage(0, "int\tkey_FirstSetupGiveSkill\t1\n"),
                PlayTests.Start + "; click Btn_Skill; wait 0.5; show; click Btn_Skill; show; " + PlayTests.ShootBack + "; wait 0.5",
                (System.Action)(() => clonesInFlight = Engine.FindAll<ClonePlayer>().Count()),
                "wait 3",
                (System.Action)(() => (clonesAfter, pooled) = (Engine.FindAll<ClonePlayer>().Count(), Engine.FindAll<ClonePlayer>(true).Count())),
                "click Btn_Skill; wait 0.5; click Btn_Skill; " + PlayTests.ShootBack + "; wait 3.5",
                (System.Action)(() => pooledAfterSecondSkill = Engine.FindAll<ClonePlayer>(true).Count()));
            Assert.Contains("[sdk] openAwardVideoAD skill", output);
            Assert.Contains("energy 10/10", output);
            Assert.Contains("[sdk] CustomEvent Func_Skill_ClickBtn", output);
            // Four clones are active while the skill shot flies, and none are active three seconds
            // later.
            Assert.Equal(4, clonesInFlight);
            Assert.Equal(0, clonesAfter);
            // The pool takes the same clones back after each skill, so none is destroyed.
            Assert.Equal(pooled, pooledAfterSecondSkill);
        }

        [Fact]
        public void AdNotReadyGivesTheHintAndNoReward()
        {
            // The finally block sets the value back to 3, which the other in-process tests run
            // with.
            SdkActivity.AwardVideoState = 1;
            try
            {
                var output = HostRun.InProcess(PlayTests.Stage(0, "int\tkey_FirstSetupGiveSkill\t1\n"), PlayTests.Start + "; click Btn_Skill; wait 0.5; show");
                Assert.Contains("text Content: 广告尚在准备中", output);
                Assert.DoesNotContain("openAwardVideoAD", output);
                // A reward that never arrived leaves the energy at 0 of 10.
                Assert.Contains("energy 0/10", HostRun.Last(output, "level "));
            }
            finally { SdkActivity.AwardVideoState = 3; }
        }

        [Fact]
        public void PaidNoAdsHidesTheOfferAndAsksForNoBannerOrInterstitial()
        {
            // PayAmount equal to NoAdAmount is the paid case for the no-ads purchase, and it goes
            // back to 0 afterwards.
            SdkActivity.PayAmount = SdkActivity.NoAdAmount;
            try
            {
                var output = HostRun.InProcess(PlayTests.Stage(0), "show", PlayTests.Start + PlayTests.Miss(5));
                Assert.DoesNotContain("NoADBtn", output);
                Assert.DoesNotContain("openBannerAD", output);
                Assert.DoesNotContain("showInterstitialVideoAd", output);
                Assert.Contains("LevelFailed", output);
            }
            finally { SdkActivity.PayAmount = 0; }
        }

        [Fact]
        public void StarsChangeTheSelectionAndLaterCloses()
        {
            float[] alphas = null;
            // The probe reads the alpha of each star button's Image colour after star 2 is chosen,
            // before Later closes the screen.
            var output = HostRun.InProcess(PlayTests.Stage(4), PlayTests.Start + "; " + PlayTests.Shoot + "; wait 1.5; click Btn_star2",
                (System.Action)(() => alphas = Enumerable.Range(1, 5).Select(i => Engine.FindAll<Button>().First(b => b.name == "Btn_star" + i).image.color.a).ToArray()),
                "click Btn_Later; show");
            // Choosing star 2 leaves stars 1 and 2 opaque and stars 3 to 5 fully transparent.
            Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, alphas);
            Assert.DoesNotContain("screen RateUI", output.Substring(output.LastIndexOf("screen SettingUI")));
        }
    }
}
