/*
 * Decides when to show the rating prompt and runs that prompt. RateManager tracks a permanent
 * "rated" flag in PlayerPrefs, a per-launch "already prompted" flag, and counters that reset
 * whenever the stored month and day differ from today. It opens RateUI on a milestone stage or
 * after the third P1P2 completion of the day. RateUI lets the player pick stars. Confirming five
 * stars marks the rating done for good and opens the market. Confirming fewer stars blocks further
 * prompts for this launch.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateManager : MonoSingleton<RateManager>
{
    private int _completedP1P2Count;
    private bool _rateSucceed;
    private bool _openedToday;
    private bool _openedThisLaunch;

    private const string key_completedP1P2Count = "RateManager_completedP1P2Count";
    private const string key_rateSucceed = "RateManager__rateSucceed";
    private const string key_lastOpenDay = "RateManager_lastOpenDay";
    /// <summary>
    /// Unlike the other keys, this key has no RateManager prefix.
    /// </summary>
    private const string key_openedToday = "key_openedToday";

    public override void Init()
    {
        base.Init();

        _rateSucceed = PlayerPrefs.GetInt(key_rateSucceed, 0) > 0;

        // The previous day string is read before today's is written, so the comparison below sees
        // the last launch's day.
        string lastOpenDay = PlayerPrefs.GetString(key_lastOpenDay);
        PlayerPrefs.SetString(key_lastOpenDay, GetDateStr());
        // On a new day the counters start from zero. On the same day they are restored from
        // PlayerPrefs.
        if (lastOpenDay != GetDateStr())
        {
            _completedP1P2Count = 0;
            _openedToday = false;
        }
        else
        {
            _completedP1P2Count = PlayerPrefs.GetInt(key_completedP1P2Count, 0);
            _openedToday = PlayerPrefs.GetInt(key_openedToday, 0) > 0;
        }
    }

    public void PassStage(uint stageid)
    {
        if (!CanShow())
        {
            return;
        }

        // The prompt needs a stage number that is a multiple of 5 and a record of exactly 0, which
        // is the value written on unlock when no higher score was saved.
        if (LocalRecord.Level_GetScore(stageid) == 0 && stageid % 5 == 0)
        {
            ShowRateUI();
        }
    }
    public void CompletedP1P2()
    {
        if (!CanShow())
        {
            return;
        }

        _completedP1P2Count++;
        PlayerPrefs.SetInt(key_completedP1P2Count, _completedP1P2Count);

        // The count is kept per day, so the third completion of the same day opens the prompt.
        // Later completions that day open it again while CanShow still allows it.
        if (_completedP1P2Count >= 3)
        {
            ShowRateUI();
        }
    }
    public void RateSucceed()
    {
        _rateSucceed = true;
        PlayerPrefs.SetInt(key_rateSucceed, 1);
    }
    public void RateOnce()
    {
        // This sets only the launch flag, so a new launch can prompt again.
        _openedThisLaunch = true;
    }

    public void ShowRateUI()
    {
        // This repeats the check from the callers, so direct callers are also blocked after a
        // rating or a refusal in this launch.
        if (CanShow())
        {
            UIManager.Instance.Open(RateUI.NAME);
            _openedToday = true;
            PlayerPrefs.SetInt(key_openedToday, 1);
        }
    }

    public bool CanShow()
    {
        // The market check comes from the SDK tools. The opened-today flag is not part of this
        // check.
        return !_rateSucceed && !_openedThisLaunch
            && InlandSdkTools.instance.ShowMarket();
    }

    private string GetDateStr()
    {
        return string.Format("{0}_{1}", System.DateTime.Now.Month, System.DateTime.Now.Day);
    }
}

public class RateUI : UIBase
{
    public const string NAME = "RateUI";
    public Button Btn_Confirm;
    public Button Btn_Later;
    public Button Btn_star1;
    public Button Btn_star2;
    public Button Btn_star3;
    public Button Btn_star4;
    public Button Btn_star5;

    /// <summary>
    /// Star count the player picked, from 1 to 5. It is reset to 5 on each Open.
    /// </summary>
    private int _curStarNum = 5;

    public override void Init()
    {
        base.Init();
        BindingBtnEvent();
    }

    public override void Open()
    {
        base.Open();
        _curStarNum = 5;
        SetStarState();
    }

    public override void Close()
    {
        base.Close();
    }

    private void BindingBtnEvent()
    {
        Btn_Later.onClick.AddListener(BtnEvnt_Later);
        Btn_Confirm.onClick.AddListener(BtnEvnt_Confirm);

        // Each star button passes its own fixed index into ClickStar.
        Btn_star1.onClick.AddListener(() =>
        {
            ClickStar(1);
        });
        Btn_star2.onClick.AddListener(() =>
        {
            ClickStar(2);
        });
        Btn_star3.onClick.AddListener(() =>
        {
            ClickStar(3);
        });
        Btn_star4.onClick.AddListener(() =>
        {
            ClickStar(4);
        });
        Btn_star5.onClick.AddListener(() =>
        {
           ClickStar(5);
        });
    }

    private void BtnEvnt_Later()
    {
        UIManager.Instance.Close(NAME);
    }

    private void BtnEvnt_Confirm()
    { 
        // Only a full five stars counts as success and opens the market. Any lower choice only
        // suppresses the prompt for this launch.
        if (_curStarNum == 5)
        {
            RateManager.Instance.RateSucceed();
            openAPPinMarket(Application.identifier);
        }
        else
        {
            RateManager.Instance.RateOnce();
        }
        UIManager.Instance.Close(NAME);
    }

    private void ClickStar(int star)
    {
        _curStarNum = star;
        SetStarState();
    }

    private void SetStarState()
    {
        // Stars at or below the picked count show in white, and the rest are made fully
        // transparent. For example, picking 3 shows stars 1 to 3 and hides stars 4 and 5.
        SetSingleStar(Btn_star1, _curStarNum >= 1);
        SetSingleStar(Btn_star2, _curStarNum >= 2);
        SetSingleStar(Btn_star3, _curStarNum >= 3);
        SetSingleStar(Btn_star4, _curStarNum >= 4);
        SetSingleStar(Btn_star5, _curStarNum >= 5);
    }

    private void SetSingleStar(Button btn, bool state)
    {
        btn.image.color = state ? Color.white : new Color(1,1,1,0);
    }

    private void openAPPinMarket(string appid)
    {
        // The appid argument is not passed on, and the market call takes no arguments.
        InlandSdkTools.instance.GotoMarket();
    }
}
