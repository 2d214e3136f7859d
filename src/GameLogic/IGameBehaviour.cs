using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// Game 在主循环中对于游戏 State 的调度
    /// </summary>
    public interface IGameBehaviour
    {
        void NotifyLoadGame();
        void NotifyLoadGameEnd();
        void NotifyGameStart();
        void NotifyGameOver();
    }
}
