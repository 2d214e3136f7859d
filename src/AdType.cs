/// <summary>
/// Enumerations that name ad formats, the analytics stages of a rewarded ad (button shown, clicked,
/// succeeded) and the placement kinds for each ad format.
/// </summary>
public enum AdType
{
    NONE,           //none ad
    SPLASH,         //开机广告
    BANNER,         //横幅广告
    INTERSTITIAL,   //插屏
    NATIVE,         //原生
    VIDEO,          //视频
}
public enum EAdAnaState
{
    showbtn,
    clickbtn,
    succeed,
}

public enum AwardAdType
{
    revive,
    skip,
    skill,
    resetting,
    gift,
}

public enum InterstitialVideoAdType
{
    success,
    failed,
}

public enum BannerAdType
{
    main,
}

public enum InterstitialAdType
{
    none,
}

public enum NativeAdType
{
    achievement,
}
