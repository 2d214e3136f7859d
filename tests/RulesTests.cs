/*
 * Calls the level and diamond rules directly, without a script: stepping a LevelID, which
 * sub-stages are bonus ones, reusing layouts past the stage count, and spending diamonds. These
 * tests load PlayerPrefs and use a singleton, so they run in the InProcess collection.
 */
using Xunit;

namespace Tests
{
    [Collection("InProcess")]
    public class RulesTests
    {
        [Fact]
        public void SubStagesWrapIntoTheNextStageAndOnlyEvenStagesEndInABonus()
        {
            var id = new LevelID(2, 5);
            // GetNextID returns the following ID without changing id, while AddSec advances id
            // itself, from 2-5 to 3-1 to 3-2.
            Assert.Equal(new LevelID(3, 1), id.GetNextID());
            Assert.Equal(new LevelID(2, 5), id);
            Assert.Equal(new LevelID(3, 1), id.AddSec());
            Assert.Equal(new LevelID(3, 2), id.AddSec());
            // Stage 0's fifth sub-stage is a bonus; stage 1's fifth and stage 2's fourth are not.
            Assert.True(GameLogic.LevelManager.IsDiamondLevel(new LevelID(0, 5)));
            Assert.False(GameLogic.LevelManager.IsDiamondLevel(new LevelID(1, 5)));
            Assert.False(GameLogic.LevelManager.IsDiamondLevel(new LevelID(2, 4)));
        }

        [Fact]
        public void StagesPastTheLevelCountReuseTheLayoutsFromTheStart()
        {
            UnityEngine.PlayerPrefs.Load(HostRun.NewPrefs());
            Singleton<ConfigManger>.Instance.Initialize();
            var handler = new LevelIDHandler_Mode3();
            handler.Initialize();
            Assert.Equal(new LevelID(4, 2), handler.GetLvSourceID(new LevelID(4, 2)));
            // These results match the stage index taken modulo 5: 5 gives 0 and 12 gives 2.
            Assert.Equal(new LevelID(0, 3), handler.GetLvSourceID(new LevelID(5, 3)));
            Assert.Equal(new LevelID(2, 1), handler.GetLvSourceID(new LevelID(12, 1)));
        }

        [Fact]
        public void DiamondsAreSpentOnlyWhenThereAreEnough()
        {
            UnityEngine.PlayerPrefs.Load(HostRun.NewPrefs("int\tPLAYER_DIAMOND_KEY\t30\n"));
            var data = new PlayerData();
            data.Initialize();
            int changes = 0;
            data.OnDiamondChange += n => changes += n;
            // 31 is more than the 30 held, so nothing is spent. Spending 30 is allowed and leaves
            // 0, and the event total of -30 counts only that successful spend.
            data.ReduceDiamond(31);
            Assert.Equal(30, data.Diamond);
            Assert.True(data.IsDiamondEnough(30));
            data.ReduceDiamond(30);
            Assert.False(data.IsDiamondEnough(1));
            Assert.Equal(-30, changes);
            Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("PLAYER_DIAMOND_KEY", -1));
        }
    }
}
