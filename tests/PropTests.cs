/*
 * Checks what props on a stage do to the ball, through printed output and through in-process
 * probes. Watch runs Start and one shot, then a fixed number of 0.1 s waits, each followed by
 * show. Speeds collects the ball speeds from that output in time order, one per step. The firId
 * passed to PlayTests.Stage selects which layout each test uses.
 */
using System.Linq;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PropTests
    {
        /// <summary>
        /// This drag also moves sideways, unlike Shoot, and on stages 0 and 1 it reaches a wall, as
        /// the wall sounds show.
        /// </summary>
        const string ShootLeft = "drag 540 900 900 700";

        static string Watch(int firId, string shot, int steps)
        {
            var commands = PlayTests.Start + "; " + shot;
            for (int i = 0; i < steps; i++) commands += "; wait 0.1; show";
            return HostRun.Run(commands, PlayTests.Stage(firId));
        }

        static float[] Speeds(string output)
        {
            // Index k is the sample taken at 0.1·(k+1) s, provided each show prints exactly one
            // ball line.
            return output.Split('\n').Where(l => l.StartsWith("ball ")).Select(PlayTests.Speed).ToArray();
        }

        [Fact]
        public void BombHitsTargetsInItsRadiusAndSetsOffTheBombNearIt()
        {
            var output = HostRun.Run(PlayTests.Start + "; " + PlayTests.Shoot + "; wait 2; show", PlayTests.Stage(1));
            // Exactly two bomb sounds are expected from one shot.
            Assert.Equal(2, output.Split('\n').Count(l => l == "[sound] play bomb.mp3"));
            Assert.Contains("LevelComplete", output);
        }

        [Fact]
        public void NormalWallSlowsTheBallAndBounceWallSpeedsItUp()
        {
            var normal = Watch(0, ShootLeft, 6);
            Assert.Contains("[sound] play wall.mp3", normal);
            var n = Speeds(normal);
            // Half a second after the first sample, the speed must be under 70% of it; for
            // example, 20 must drop below 14.
            Assert.True(n[5] < n[0] * 0.7f, string.Join(" ", n));

            var bounce = Watch(1, ShootLeft, 6);
            Assert.Contains("[sound] play bounce.mp3", bounce);
            var b = Speeds(bounce);
            // Here the speed must instead more than reach 1.8 times the first sample.
            Assert.True(b[5] > b[0] * 1.8f, string.Join(" ", b));
        }

        [Fact]
        public void AcceleratorPushesTheBall()
        {
            var speeds = Speeds(Watch(4, PlayTests.Shoot, 3));
            // Any of the three samples above 30 passes.
            Assert.True(speeds.Max() > 30, string.Join(" ", speeds));
        }

        [Fact]
        public void GateSendsTheBallOutOfTheOtherGateAlongItsDirection()
        {
            // The targets stand off the ball's straight line, on the far gate's line.
            var output = Watch(2, PlayTests.Shoot, 4);
            // A ball line with negative x shows the ball left the x = 0 line that Shoot follows.
            Assert.Contains("ball (-", output);
            Assert.Contains("LevelComplete", output);
        }

        [Fact]
        public void WhirlpoolSpiralsTheBallInAndTheNextBallFollows()
        {
            var output = Watch(3, PlayTests.Shoot, 15);
            var balls = output.Split('\n').Where(l => l.StartsWith("ball ")).ToArray();
            // A stopped ball somewhere other than its rest point is the one held by the whirlpool.
            Assert.Contains(balls, l => l.EndsWith("speed 0.0") && !l.StartsWith("ball (0.0, 0.0, -8.0)"));
            // Only the one shot ball has been spent.
            Assert.Contains("balls 4 ", HostRun.Last(output, "level "));
        }
    }

    [Collection("InProcess")]
    public class PropProbeTests
    {
        [Fact]
        public void HitTargetTurnsToTheCollisionColourAndBack()
        {
            var seen = new System.Collections.Generic.List<string>();
            var steps = new System.Collections.Generic.List<object> { PlayTests.Start + "; " + PlayTests.Shoot };
            for (int i = 0; i < 20; i++)
            {
                steps.Add("wait 0.05");
                // The first target's material name is recorded every 0.05 s for one second.
                steps.Add((System.Action)(() => seen.Add(Front().GetComponent<MeshRenderer>().sharedMaterial.name)));
            }
            HostRun.InProcess(PlayTests.Stage(0), steps.ToArray());
            Assert.Contains("Hit", seen);
            // The last sample must differ from Hit, so the colour has to return within that
            // second.
            Assert.NotEqual("Hit", seen[seen.Count - 1]);
        }

        static CollisionColor Front()
        {
            // First throws if the stage has no such component.
            return Engine.FindAll<CollisionColor>(true).First();
        }

        [Fact]
        public void HitStopsTheTargetsTween()
        {
            // The tween sets the target back on its line (z 3) every frame until the hit kills it.
            Vector3 later = default;
            // The first shot clears sub-stage 1-1, and the 4.5 s wait lets 1-2 load. The position
            // is read 0.6 s after the second shot.
            HostRun.InProcess(PlayTests.Stage(0), PlayTests.Start + "; " + PlayTests.Shoot + "; wait 4.5; " + PlayTests.Shoot + "; wait 0.6",
                (System.Action)(() => later = Mover().position));
            Assert.True(Mathf.Abs(later.z - 3f) > 0.5f, later.ToString());
        }

        [Fact]
        public void CloneEnteringTheWhirlpoolLeavesTheSpirallingBallToIt()
        {
            var output = HostRun.InProcess(PlayTests.Stage(3), PlayTests.Start + "; " + PlayTests.Shoot + "; wait 0.4",
                (System.Action)(() =>
                {
                    // A copy of the ball is dropped at z -2, on Shoot's path, 0.4 s after the
                    // shot.
                    var clone = Object.Instantiate(Engine.FindAll<ClonePlayer>(true).First().gameObject);
                    clone.transform.position = new Vector3(0, 0, -2);
                }),
                "wait 1.5; show");
            Assert.DoesNotContain("Exception", output);
            // The clone does not cost a ball, and the output shows no exception.
            Assert.Contains("balls 4 ", HostRun.Last(output, "level "));
        }

        static Transform Mover()
        {
            return Engine.FindAll<CollisionKillTween>(true).First().transform;
        }
    }
}
