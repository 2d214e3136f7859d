/*
 * Groups game-wide constants: PlayerPrefs keys, tag and layer names that must match the project's
 * settings, and runtime tuning values.
 */
using UnityEngine;

public static class Const {

    public const int DefaultDiamondCount = 0;

    //存储数据的key
    public static class PlayerPrefsKey
    {
        public const string Level = "Level_";
        public const string Level_Mode3 = "Level_Mode3";
        public const string PlayerDiamond = "PLAYER_DIAMOND_KEY";
    }
    //标签
    public static class Tags
    {
        public const string Player = "Player";
        public const string LevelTarget = "LevelTarget";
        public const string NormalWall = "NormalWall";
        public const string BounceWall = "BounceWall";
        public const string LevelFloor = "LevelFloor";
        public const string Accelerator = "Accelerator";
        public const string TransGate = "TransGate";
        public const string Diamond = "Diamond";
    }
    //图层名
    public static class LayerName
    {
        /// <summary>
        /// Resolved from the LevelTarget name when LayerName's static fields initialize.
        /// NameToLayer gives -1 if the project defines no such layer.
        /// </summary>
        public readonly static int iLevelTarget = LayerMask.NameToLayer(LevelTarget);

        public const string Player = "Player";
        public const string MovableProp = "MovableProp";
        public const string StaticProp = "StaticProp";
        public const string LevelTarget = "LevelTarget";
        public const string InSkill = "InSkill";
        public const string LevelObj = "LevelObj";
    }

    //游戏运行时参数
    public const float LevelObjDistance = 35f;

    public const float ResetBtnDelay = 0.2f;
    public const float CrossLvTimer = 1f;
    /// <summary>
    /// Number of sub-levels per level; LevelID.AddSec rolls over to the next level after this many.
    /// </summary>
    public const int SmallLvCountPerLv = 5;
}
