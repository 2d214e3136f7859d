namespace GameLogic.Config
{
    /// <summary>
    /// 关卡难度
    /// </summary>
    public enum ELevelDifficulty
    {
        //非挑战关卡
        Dif_1 = 1,
        Dif_2 = 2,
        Dif_3 = 3,
        Dif_4 = 4,

        //挑战关卡
        Dif_Bonus = 0,
    }
}
