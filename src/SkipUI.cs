/*
 * Dialog that lets the player skip the current level by watching a rewarded ad, or close it and
 * continue. It logs analytics events when the skip offer is shown and when it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameLogic;

public class SkipUI : UIBase
{
    public const string NAME = "SkipUI";

    public Button Btn_SkipLv;
    public Button Btn_Continue;
    public Text Txt_CurLv;
    public Text Txt_NextLv;

    public override void Init()
    {
        base.Init();
        Btn_SkipLv.onClick.AddListener(SkipLv);
        Btn_Continue.onClick.AddListener(Continue);
    }

    public override void Open()
    {
        base.Open();

        GameAnalyticMgr.AwardVideo(AwardAdType.skip.ToString(), EAdAnaState.showbtn);
    }

    private void SkipLv()
    {
        // 广告
        GameAnalyticMgr.AwardVideo(AwardAdType.skip.ToString(), EAdAnaState.clickbtn);
        // The callback acts only when the reported scene string equals skip, so rewards reported
        // for other ad kinds are ignored.
        MonoSingleton<AdController>.Instance.ShowIncentivizedAd((scene) =>
        {
            if (scene == AwardAdType.skip.ToString())
            {
                // Closing the dialog and skipping the level are deferred by one frame through the
                // scheduler instead of running inside the ad callback.
                Scheduler.Instance.AddFrame(1, false, () =>
                {
                    MonoSingleton<UIManager>.Instance.Close(NAME);
                    MonoSingleton<Game>.Instance.SkipLevel();
                });
            }
        }, AwardAdType.skip, true);
    }

    private void Continue()
    {
        MonoSingleton<UIManager>.Instance.Close(NAME);
    }
}
