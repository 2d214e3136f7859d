/*
 * Drives the game with command scripts and checks the text it prints, covering aiming, the dead
 * zone, sub-stage progress, failing, diamond revival, restart and the one-ball bonus sub-stage.
 * The constants and the Miss and Clear helpers build these scripts, and Stage writes the prefs
 * file that Run takes as its second argument to pick the saved stage. Z and Speed read numbers
 * back out of the printed ball lines. PlayProbeTests runs in process instead, with actions between
 * the script steps that read scene objects directly.
 */
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Taps the board and waits half a second; every play script in these files begins with it
        /// before any shot.
        /// </summary>
        internal const string Start = "tap 540 1500; wait 0.5";
        /// <summary>
        /// Shoot and ShootBack are the same drag in opposite directions: Shoot clears sub-stages
        /// below, and ShootBack is the losing shot that Miss repeats.
        /// </summary>
        internal const string Shoot = "drag 540 900 540 500";
        internal const string ShootBack = "drag 540 500 540 900";

        /// <summary>
        /// Each prefs line is type, key and value separated by tabs and ends in a newline, so more
        /// must follow the same form. The tests treat firId as the zero-based stage: Stage(1)
        /// followed by Clear(5) ends with finishLevel level_2.
        /// </summary>
        internal static string Stage(int firId, string more = "")
        {
            return HostRun.NewPrefs("int\tLevel_Mode3\t" + firId + "\nint\tBuChange20190920\t1\n" + more);
        }

        internal static float Z(string ballLine)
        {
            // Groups 1 to 3 are the position and group 3 is z, so "ball (0.0, 0.0, -8.0) speed
            // 0.0" gives -8. On a line of any other shape the group is empty and Parse throws,
            // which fails the test.
            var m = Regex.Match(ballLine, @"ball \(([-\d.]+), ([-\d.]+), ([-\d.]+)\) speed ([-\d.]+)");
            return float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
        }

        internal static float Speed(string ballLine)
        {
            // Invariant culture keeps the dot as the decimal separator whatever the machine's
            // locale is.
            return float.Parse(Regex.Match(ballLine, @"speed ([-\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void DragShowsTheAimAndReleaseShootsAwayFromTheDrag()
        {
            // The first show runs while the finger is still held after a 400-pixel drag, and the
            // second runs 0.2 s after release.
            var output = HostRun.Run(Start + "; press 540 900; move 540 700; move 540 500; show; release; wait 0.2; show");
            // While the finger is held, the ball is still at its resting point, z -8, the same
            // point the dead-zone test prints.
            Assert.Contains("aim (0.0, 0.0, -8.0) -> ", output);
            var ball = HostRun.Last(output, "ball ");
            // The ball must have moved forward from z -8 past -6 and be going faster than 10.
            Assert.True(Z(ball) > -6 && Speed(ball) > 10, ball);
            // Only the text after the last ball line is checked, so an aim line may appear earlier
            // but not once the ball is flying.
            Assert.DoesNotContain("aim ", output.Substring(output.LastIndexOf("ball ")));
        }

        [Fact]
        public void ShortDragInTheDeadZoneShootsNothing()
        {
            // The finger moves only 20 pixels (900 to 880), and that is not enough to aim.
            var output = HostRun.Run(Start + "; press 540 900; move 540 880; show; release; wait 1; show");
            Assert.DoesNotContain("aim ", output);
            // The ball stays at its rest point with no speed, and all five balls remain.
            Assert.Equal("ball (0.0, 0.0, -8.0) speed 0.0", HostRun.Last(output, "ball "));
            Assert.Contains("balls 5 ", HostRun.Last(output, "level "));
        }

        [Fact]
        public void HittingEveryTargetFillsBarAndEnergyAndTheNextSubStageLoadsAhead()
        {
            // Stage(0) with the extra skill key. The first show comes one second after the hit,
            // and the second comes after four more seconds, once the next sub-stage is in place.
            var output = HostRun.Run(Start + "; " + Shoot + "; wait 1; show; wait 4; show", Stage(0, "int\tkey_FirstSetupGiveSkill\t1\n"));
            Assert.Contains("[sound] play hit", output);
            Assert.Contains("[vibrate] 10 1", output);
            Assert.Contains("LevelComplete", output);
            Assert.Contains("[sound] play complete.mp3", output);
            // This cuts the output at the last SettingUI screen line, so the fill and energy
            // checks do not read the final dump.
            var afterHit = output.Substring(0, output.LastIndexOf("screen SettingUI"));
            Assert.Contains("fill Img_LvProgress: 1.00", afterHit);
            Assert.Contains("energy 3/10", afterHit);
            Assert.Contains("level 1-2 state Playing", HostRun.Last(output, "level "));
            // The next sub-stage's root is placed ahead at z 35 with three targets.
            Assert.Equal("stage root (0.0, 0.0, 35.0) targets 3", HostRun.Last(output, "stage root"));
        }

        [Fact]
        public void AfterSubStageFiveTheNextStageStartsAtSubStageOne()
        {
            // Stage(1) is the second stage, and five clearing shots run through all of its
            // sub-stages.
            var output = HostRun.Run(Start + Clear(5) + "; show", Stage(1));
            Assert.Contains("[sdk] finishLevel level_2", output);
            Assert.Contains("level 3-1 state Playing balls 5 ", HostRun.Last(output, "level "));
        }

        /// <summary>Shots backwards out of the field, each costing a ball.</summary>
        internal static string Miss(int times)
        {
            // The leading "; " on each step lets the result be appended directly to Start. Miss(5)
            // spends the five balls a stage starts with.
            var steps = "";
            for (int i = 0; i < times; i++) steps += "; " + ShootBack + "; wait 2";
            return steps;
        }

        /// <summary>Straight shots that clear the coming sub-stages, each waiting for the next to start.</summary>
        internal static string Clear(int subStages)
        {
            // Each shot waits 6 s, which gives the next sub-stage time to load before the next
            // shot.
            var steps = "";
            for (int i = 0; i < subStages; i++) steps += "; " + Shoot + "; wait 6";
            return steps;
        }

        [Fact]
        public void OutOfBallsRevivesWithDiamondsOnlyWhenThereAreEnough()
        {
            // With 40 diamonds, revival leaves 10 diamonds and 3 balls, so it cost 30.
            var output = HostRun.Run(Start + Miss(5) + "; show; click Btn_DiamondRevival; wait 0.5; show", Stage(0, "int\tPLAYER_DIAMOND_KEY\t40\n"));
            Assert.Contains("LevelFailed", output);
            Assert.Contains("[sdk] failLevel level_1", output);
            Assert.Contains("button Btn_DiamondRevival: interactable", output);
            Assert.Contains("level 1-1 state Playing balls 3 diamonds 10 ", HostRun.Last(output, "level "));

            // 29 diamonds is one short of that cost, so the button is never shown and the
            // game-over screen appears instead.
            var poor = HostRun.Run(Start + Miss(5) + "; show", Stage(0, "int\tPLAYER_DIAMOND_KEY\t29\n"));
            Assert.Contains("screen GameOverUI", poor);
            Assert.DoesNotContain("Btn_DiamondRevival", poor);
        }

        [Fact]
        public void RestartGoesBackToSubStageOne()
        {
            // The failure happens on sub-stage 1-2, yet continuing from GameOverUI starts again at
            // 1-1 with a full five balls.
            var output = HostRun.Run(Start + Clear(1) + Miss(5) + "; show; click GameOverUI/Btn_Continue; wait 0.5; show", Stage(0));
            Assert.Contains("level 1-2 state Fail", output);
            Assert.Contains("level 1-1 state Playing balls 5 ", HostRun.Last(output, "level "));
        }

        [Fact]
        public void BonusStageHasOneBallCollectsDiamondsAndShowsTheGain()
        {
            // Clear(4) reaches sub-stage 1-5, where one Shoot uses the bonus ball, and then the
            // win screen's continue button is clicked.
            var output = HostRun.Run(Start + Clear(4) + "; show; " + Shoot + "; wait 6; show; click GameWinUI/Btn_Continue; wait 0.5; show", Stage(0));
            Assert.Contains("level 1-5 state Playing balls 1 diamonds 0 ", output);
            Assert.Contains("[sound] play diamond.mp3", output);
            Assert.Contains("text Txt_DiamondCount: +5", output);
            Assert.Contains("text DiamondCount: 5", output);
            // The five diamonds gained carry into the next stage.
            Assert.Contains("level 2-1 state Playing balls 5 diamonds 5 ", HostRun.Last(output, "level "));
        }
    }
}

namespace Tests
{
    /// <summary>
    /// xUnit runs tests in the same collection one at a time, and these tests share scene objects
    /// found through static lookups.
    /// </summary>
    [Collection("InProcess")]
    public class PlayProbeTests
    {
        [Fact]
        public void SlantedShotDrawsTheWedgeAsAStripAndRollsTheSkinAboutTheWorldAxis()
        {
            int[] triangles = null;
            var skinRight = new System.Collections.Generic.List<UnityEngine.Vector3>();
            // The steps mix script strings with actions. The drag slants left, and the mesh
            // triangles are read while the finger is still held, before release.
            var steps = new System.Collections.Generic.List<object> { PlayTests.Start + "; press 540 900; move 440 700; move 340 500",
                (System.Action)(() => triangles = UnityEngine.GameObject.Find("ForceMesh").GetComponent<UnityEngine.MeshFilter>().mesh.triangles), "release" };
            for (int i = 0; i < 5; i++)
            {
                steps.Add("wait 0.02");
                // After release, the skin's world right axis is sampled five times, 0.02 s apart.
                steps.Add((System.Action)(() => skinRight.Add(GameLogic.ControlPlayer.Instance.transform.Find("SKin").rotation * UnityEngine.Vector3.right)));
            }
            HostRun.InProcess(PlayTests.Stage(0), steps.ToArray());

            // Each triangle joins one pair of edge points with the next pair.
            Assert.NotEmpty(triangles);
            for (int i = 0; i < triangles.Length; i += 3)
            {
                var corners = new[] { triangles[i], triangles[i + 1], triangles[i + 2] };
                // A span of at most 3 keeps each triangle within four consecutive vertices, for
                // example 0,1,2 or 1,3,2.
                Assert.InRange(corners.Max() - corners.Min(), 0, 3);
            }
            // Rolling straight about the horizontal axis across its path keeps the skin's side axis level.
            Assert.All(skinRight, r => Assert.InRange(r.y, -0.05f, 0.05f));
        }
    }
}
