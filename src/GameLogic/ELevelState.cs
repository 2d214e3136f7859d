using GameLogic;
using GameLogic.Config;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// 游戏的状态
    /// </summary>
    public enum ELevelState
    {
        None,       //空
        Playing,    //游戏中
        Fail,       //失败
        Succeed     //成功
    }
}
