/*
 * Runs the level-won panel. Open shows the stage diamond reward. The continue button goes straight
 * to the next level. The double button plays an incentive ad and, when the gift ad completes, adds
 * StageDiamond to the player before moving on. Whether the double button exists is decided once in
 * Init from the ad flags.
 */
using UnityEngine;
using GameLogic;
using UnityEngine.UI;

public class GameWinUI : UIBase
{
    public const string NAME = "GameWinUI";
    public Button Btn_Double;
    public Button Btn_Continue;
    public Text Txt_DiamondCount;

    public override void Init()
    {
        base.Init();

        Btn_Double.onClick.AddListener(DoubleAward);
        Btn_Continue.onClick.AddListener(ToNextLevel);

        bool show = GameADManager.instance.IncludeAD && GameADManager.instance.IncentiveAd;
        Btn_Double.gameObject.SetActive(show);
    }

    void DoubleAward()
    {
        GameAnalyticMgr.AwardVideo(AwardAdType.gift.ToString(), EAdAnaState.clickbtn);

        AdController.Instance.ShowIncentivizedAd(scene =>
        {
            if (scene == AwardAdType.gift.ToString())
            {
                // Diamonds are added only for a completion reported for the gift type, and the
                // call is handed to the scheduler with a frame count of 1.
                Scheduler.Instance.AddFrame(1, false, AddDiamondToNext);
            }
        }, AwardAdType.gift, true);
    }

    void AddDiamondToNext()
    {
        PlayerData.Instance.AddDiamond(Game.Instance.StageDiamond);
        ToNextLevel();
    }

    void ToNextLevel()
    {
        // The continue path adds no diamonds itself.
        Game.Instance.NextLevel();
    }

    public override void Open()
    {
        base.Open();

        bool btnShow = Btn_Double.gameObject.activeSelf;
        // A show event is logged only when Init left the double button active.
        if (btnShow)
        {
            GameAnalyticMgr.AwardVideo(AwardAdType.gift.ToString(), EAdAnaState.showbtn);
        }

        Txt_DiamondCount.text = string.Format("+{0}", Game.Instance.StageDiamond);
    }
}
