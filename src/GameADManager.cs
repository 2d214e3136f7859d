/*
 * Wraps the InlandSdkTools bridge with game-side ad rules. Each show call first checks that the
 * SDK includes ads; interstitials and banners also check that accumulated payments have not
 * reached the no-ads amount. Rewarded videos go out through ShowAwardVideo, and the SDK later
 * calls ShowAwardVideoCallBack and AwardVideoClose, which raise static events for listeners such
 * as AdController. Banners cycle on timers: ShowBanner schedules HideBanner after 25 s, and
 * HideBanner schedules ShowBanner after 5 s. Purchase updates re-check the no-ads state.
 */
using UnityEngine;

/// <summary>
/// 广告
/// </summary>
public class GameADManager : MonoBehaviour
{
    private static GameADManager m_Instance = null;

    /// <summary>
    /// Lazily attaches the component to the object named "Main" and returns null if that object
    /// does not exist yet. Awake keeps the first instance registered.
    /// </summary>
    public static GameADManager instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = GameObject.Find("Main");
                if (go != null)
                    m_Instance = go.AddComponent<GameADManager>();
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
    }

    //SDK环境是否开启广告
    public bool IncludeAD
    {
        get { return InlandSdkTools.instance.IncludeAD(); }
    }

    // @return ture表示能播放激励广告
    public bool IncentiveAd
    {
        get { return InlandSdkTools.instance.ShowState("incentive_ad_2"); }
    }

    public bool HasAwardVideoAD(string eventtype)
    {
        int ad = InlandSdkTools.instance.HasAwardVideoAD(eventtype);
        // Only the two states noted below count as ready; any other value the SDK returns means
        // not ready.
        return ad == 3 || ad == 5;
        //ad == 3 标示SDK加载完激励视频AD
        //ad == 5 标示SDK正在播放激励视频
    }


    private bool _isopenad;
    private bool getaward;
    public static event System.Action eventUpdateAdState;

    public bool isOpenAd
    {
        get { return _isopenad; }
        set
        {
            _isopenad = value;
            if (eventUpdateAdState != null) eventUpdateAdState();
        }
    }

    /// <summary>
    /// 检测是否去广告
    /// </summary>
    /// <returns></returns>
    public bool NoAds()
    {
        // Both amounts come from the SDK. Ads are suppressed once the total paid is at least the
        // threshold, e.g. a total of 6 against a threshold of 6.
        return PurchaserManager.instance.GetAllMonetary() >= PurchaserManager.NOAD_MONETARY;
    }

    void OnDisable()
    {
        //移除广告刷新
        PurchaserManager.eventUpdateAllMonetary -= Purchaser_eventUpdateBanner;
    }

    void OnEnable()
    {
        PurchaserManager.eventUpdateAllMonetary += Purchaser_eventUpdateBanner;
    }

    private void Purchaser_eventUpdateBanner()
    {
        UpdateBannerState();
    }

    public void Initialize()
    {
        IniAds(true);
    }

    //是否GDPR合规
    public void IniAds(bool isgdpr)
    {
        // Runs only on device platforms. The loop queries the SDK once per AwardAdType name and
        // discards each result.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            isOpenAd = false;
            foreach (var adType in System.Enum.GetValues(typeof(AwardAdType)))
            {
                HasAwardVideoAD(adType.ToString());
            }
        }
    }


    public bool ShowAwardVideo(string eventtype)
    {
        if (!IncludeAD)
            return false;
        // Cleared here and set by ShowAwardVideoCallBack, so AwardVideoClose can tell whether a
        // reward arrived between show and close.
        getaward = false;
        return InlandSdkTools.instance.ShowAwardVideo(eventtype);
    }


    //看广告回调
    //3.3.0  调用 ShowAwardVideo   当玩家拿到奖励时回调用 
    public static event System.Action<string> eventAwardVideoCallBack;

    public void ShowAwardVideoCallBack(string msg)
    {
        InlandSdkTools.instance.CustomEvent("AD_Finish_" + msg);
        if (eventUpdateAdState != null) eventUpdateAdState();
        getaward = true;
        // The static reward event is raised after ad state listeners are notified; AdController's
        // handler removes itself on this call.
        if (eventAwardVideoCallBack != null) eventAwardVideoCallBack(msg);
    }

    public static event System.Action eventAwardVideoClose;

    //调用 ShowAwardVideo 只要激励视频广告被关闭回调用 只要有一次回调用说明就关闭视频播放了需要刷新状态（在这里更新）
    public void AwardVideoClose(string msg)
    {
        // Close messages for other placements are ignored, because only names defined in
        // AwardAdType pass IsAwardType. getaward is reset so the next video starts clean.
        if (msg != string.Empty)
        {
            //保证只是激励视频的关闭才执行
            if (IsAwardType(msg))
            {
                //多刷新下状态,避免SDK没加载出来
                HasAwardVideoAD(msg);

                if (getaward)
                {
                    //播放完所有视频
                    getaward = false;
                }
                else
                {
                    //没有播放完所有视频
                }

                if (eventAwardVideoClose != null) eventAwardVideoClose();
            }
        }
    }

    private bool IsAwardType(string msg)
    {
        return System.Enum.IsDefined(typeof(AwardAdType), msg);
    }

    /// <summary>
    /// 展示通用插屏, 具有冷却时间要求. 
    /// </summary>
    /// <param name="eventtype">场景类型</param>
    public void ShowInterstitial(string eventtype)
    {
        if (!IncludeAD)
            return;

        if (NoAds())
            return;

        InlandSdkTools.instance.ShowInterstitial(eventtype);
    }


    /// <summary>
    /// 展示视频插屏, 没有冷却时间要求, 但有必播次数设定
    /// </summary>
    /// <param name="eventtype">场景类型</param>
    public void ShowInterstitialVideoAd(string eventtype)
    {
        if (!IncludeAD)
            return;
        if (NoAds())
            return;
        InlandSdkTools.instance.ShowInterstitialVideoAd(eventtype);
    }

    public void UpdateBannerState()
    {
        if (NoAds())
        {
            HideBanner();
        }
    }

    //3.3.0加的新方法,主要用于判断一下网络情况
    public void PlayAwardVideo(string eventtype)
    {
        // The Windows editor has no SDK, so reward and close are simulated in that order, letting
        // reward flows run in the editor.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            ShowAwardVideoCallBack(eventtype);
            AwardVideoClose(eventtype);
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable) { }

        if (HasAwardVideoAD(eventtype))
        {
            if (eventUpdateAdState != null) eventUpdateAdState();
            ShowAwardVideo(eventtype);
        }
        else { }
    }


    private int _bannerCloseCount = 0; //记录banner被用户关闭的次数.
    float closeAdTime = 0;

    /// <summary>
    /// Any close message cancels pending show and hide timers, but only messages containing
    /// "BANNER" raise the count. The restart delay is count × 60 s: 60 s after the first banner
    /// close, 120 s after the second, and no timer from the third on, which stops the cycle. With a
    /// count of 0, the banner is re-shown at once.
    /// </summary>
    public void ADClose(string msg)
    {
        if (msg.Contains("BANNER"))
            _bannerCloseCount++;
        Scheduler.Instance.RemoveTimer(ShowBanner);
        Scheduler.Instance.RemoveTimer(HideBanner);

        if (_bannerCloseCount < 3)
        {
            Scheduler.Instance.AddTimer(_bannerCloseCount * 60, false, ShowBanner);
            closeAdTime = Time.time;
        }
    }

    public int BannerCloseCount
    {
        get { return _bannerCloseCount; }
    }

    // === banner===
    // banner auto repeat ad
    public void ShowBanner()
    {
        // One half of the banner loop. HideBanner always re-schedules ShowBanner, so the pair
        // keeps alternating until the checks here return early or ADClose stops adding timers.
        if (!IncludeAD)
            return;
        if (NoAds())
            return;
        InlandSdkTools.instance.ShowBannerAd();
        Scheduler.Instance.AddTimer(25, false, HideBanner);
    }

    public void HideBanner()
    {
        InlandSdkTools.instance.HideBannerAd();
        Scheduler.Instance.AddTimer(5, false, ShowBanner);
    }
}
