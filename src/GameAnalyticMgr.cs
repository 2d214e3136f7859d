/// <summary>
/// Analytics front: each event goes on to the SDK through InlandSdkTools. Stage events carry the
/// one-based stage number, as it is shown to the player.
/// </summary>
public static class GameAnalyticMgr
{
    public static void LevelStart(LevelID id)
    {
        InlandSdkTools.instance.LevelStart(id.FirID + 1);
    }

    public static void LevelFinish(LevelID id)
    {
        InlandSdkTools.instance.LevelFinish(id.FirID + 1);
    }

    public static void LevelFail(LevelID id)
    {
        InlandSdkTools.instance.LevelFail(id.FirID + 1);
    }

    public static void TotalLevelFinish(LevelID id)
    {
        InlandSdkTools.instance.CustomEventMap("TotalLevelFinish", "level", id.ToString());
    }

    public static void AwardVideo(string adType, EAdAnaState state)
    {
        InlandSdkTools.instance.CustomEventMap("AwardVideo", adType, state.ToString());
    }

    public static void InterstitialVideo(string adType)
    {
        InlandSdkTools.instance.CustomEventMap("InterstitialVideo", "type", adType);
    }

    public static void Func_Reset_ClickBtn()
    {
        InlandSdkTools.instance.CustomEvent("Func_Reset_ClickBtn");
    }

    public static void Func_Skill_ClickBtn()
    {
        InlandSdkTools.instance.CustomEvent("Func_Skill_ClickBtn");
    }
}
