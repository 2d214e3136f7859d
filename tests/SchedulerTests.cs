/*
 * Steps Scheduler by hand with a fixed 0.1 s frame, checking entries that fire after a time or
 * after a number of frames, once or repeating. It also checks that removal is kind-specific and
 * that entries can be changed from inside a callback. Setting Time.deltaTime is global state, so
 * this class runs in the InProcess collection.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("InProcess")]
    public class SchedulerTests
    {
        static void Tick(Scheduler s, int frames)
        {
            Time.deltaTime = 0.1f;
            for (int i = 0; i < frames; i++) s.Update();
        }

        [Fact]
        public void TimerFiresAfterItsTimeOnceOrLooping()
        {
            var s = new Scheduler();
            int once = 0, loop = 0;
            s.AddTimer(0.25f, false, () => once++);
            s.AddTimer(0.2f, true, () => loop++);
            // At 0.2 s the 0.2 s loop has fired once and the 0.25 s timer has not yet fired; at
            // 0.6 s the timer has fired once and the loop three times.
            Tick(s, 2);
            Assert.Equal(0, once);
            Assert.Equal(1, loop);
            Tick(s, 4);
            Assert.Equal(1, once);
            Assert.Equal(3, loop);
        }

        [Fact]
        public void FrameEntryFiresAfterItsFramesAndRemoveStopsIt()
        {
            var s = new Scheduler();
            int count = 0;
            System.Action action = () => count++;
            s.AddFrame(3, true, action);
            Tick(s, 2);
            Assert.Equal(0, count);
            // The entry fires on frames 3 and 6, giving 2 calls after six frames.
            Tick(s, 4);
            Assert.Equal(2, count);
            // RemoveTimer does not touch a frame entry, so frame 9 still fires.
            s.RemoveTimer(action);
            Tick(s, 3);
            Assert.Equal(3, count);
            s.RemoveFrame(action);
            Tick(s, 6);
            Assert.Equal(3, count);
        }

        [Fact]
        public void CallbackMayAddAndRemoveEntriesWhileUpdateRuns()
        {
            var s = new Scheduler();
            var log = new List<string>();
            System.Action second = () => log.Add("second");
            s.AddFrame(1, false, () =>
            {
                log.Add("first");
                // The second entry is removed before its turn in the same Update and never runs.
                // The entry added here waits for the next Update.
                s.RemoveFrame(second);
                s.AddFrame(1, false, () => log.Add("added"));
            });
            s.AddFrame(1, false, second);
            Tick(s, 1);
            Assert.Equal(new[] { "first" }, log);
            Tick(s, 1);
            Assert.Equal(new[] { "first", "added" }, log);
        }
    }
}
