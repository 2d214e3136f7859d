/*
 * Runs the game-over panel, which offers three ways out: an incentive-ad revival, a diamond-paid
 * revival, or a restart. Init reads the diamond price from config once and wires the buttons, and
 * Open decides which revival options to show from the current diamond balance. Both revival paths
 * end in ToContinue, which closes this panel, refills skill energy and revives the game. The
 * restart path only closes the panel and restarts.
 */
using UnityEngine;
using GameLogic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverUI : UIBase
{
    public const string NAME = "GameOverUI";
    public Button Btn_Revival;
    public Button Btn_Continue;
    public Text Txt_ReviveBallCount;

    public Text Txt_DiamondRevivalCount;
    public Button Btn_DiamondRevival;

    /// <summary>
    /// Diamond price of a revival, read from config once in Init and reused by Open and
    /// DiamondContinue.
    /// </summary>
    int diamondCost;

    public override void Init()
    {
        base.Init();
        diamondCost = ConfigManger.Instance.GameParam.ReviveDiamondCount;
        // The names cross over here: Btn_Revival runs the ad revival, and Btn_Continue restarts
        // the level.
        Btn_Revival.onClick.AddListener(ContinueGame);
        Btn_Continue.onClick.AddListener(RestartGame);
        Btn_DiamondRevival.onClick.AddListener(DiamondContinue);
        // The ad revival button shows only when ads are included and incentive ads are on, and
        // Open does not change it later.
        bool show = GameADManager.instance.IncludeAD && GameADManager.instance.IncentiveAd;
        Btn_Revival.gameObject.SetActive(show);
        Txt_ReviveBallCount.text = string.Format("+{0}", ConfigManger.Instance.GameParam.PlayerReviveLife);
        Txt_DiamondRevivalCount.text = diamondCost.ToString();
    }

    public override void Open()
    {
        base.Open();

        // The ad button's visibility was fixed in Init, so this reads the choice made there.
        bool btnShow = Btn_Revival.gameObject.activeSelf;
        if (PlayerData.Instance.IsDiamondEnough(diamondCost, false))
        {
            Btn_DiamondRevival.gameObject.SetActive(true);
        }
        else
        {
            Btn_DiamondRevival.gameObject.SetActive(false);
            // A show event for the ad button is logged only when the diamond option is hidden and
            // the ad button is visible.
            if(btnShow)
            {
                GameAnalyticMgr.AwardVideo(AwardAdType.revive.ToString(), EAdAnaState.showbtn);
            }
        }
    }

    void DiamondContinue()
    {
        // This is the same check as in Open, but with the second argument true, and diamonds are
        // taken only when it passes.
        if (PlayerData.Instance.IsDiamondEnough(diamondCost, true))
        {
            PlayerData.Instance.ReduceDiamond(diamondCost);
            ToContinue();
        }
    }

    void ToContinue()
    {
        UIManager.Instance.Close(NAME);
        SkillManager.Instance.GiveFullEnergy();
        Game.Instance.Revive();
    }

    void ContinueGame()
    {
        GameAnalyticMgr.AwardVideo(AwardAdType.revive.ToString(), EAdAnaState.clickbtn);

        AdController.Instance.ShowIncentivizedAd(scene =>
        {
            // Only a completion reported for the revive ad type continues the game, so callbacks
            // for other ad types do nothing.
            if (scene == AwardAdType.revive.ToString())
            {
                // ToContinue is handed to the scheduler with a frame count of 1 instead of running
                // inside the ad callback.
                Scheduler.Instance.AddFrame(1, false, ToContinue);
            }
        }, AwardAdType.revive, true);
    }

    void RestartGame()
    {
        UIManager.Instance.Close(NAME);
        Game.Instance.Restart();
    }
}
