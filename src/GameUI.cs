/*
 * Drives the in-game HUD: level numbers and target progress, the skill energy bar, the reset and
 * skip buttons, the vibration toggle, and the level-complete effects. Level events are subscribed
 * once in Init and stay bound. Ball-force, energy and reset-count events are bound in Open and
 * unbound in Close, and Open calls their handlers at once so the view starts in sync. The reset
 * button goes inactive on each new ball and comes back a fixed delay after the ball is shot. The
 * skip and skill buttons can fall back to incentive ads, and each acts only in the ad callback for
 * its own type.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using DG.Tweening;

public class GameUI : UIBase
{
    public const string NAME = "GameUI";
    public Text Txt_CurLv;
    public Text Txt_NextLv;
    public Transform Trans_NextLv;
    public Button Btn_Skip;
    public Toggle Tog_Vibrate;

    public Image Img_LvProgress;
    public GameObject CompletedEff;
    public GameObject CompletedEff_Left;
    public GameObject CompletedEff_Right;

    public Button Btn_Reset;
    public Text Txt_ResetCount;

    public Button Btn_Skill;
    public Image Img_SkillProgress;
    public Image Img_SkillFull;
    public Animator SkillBtnAnim;


    public GameObject TipObj;
    public Sprite Spt_HasCount;
    public Sprite Spt_NoCount;
    public GameUI_ProgressObj ProgressObj;

    private LevelManager _lvManager;
    /// <summary>
    /// Target count of the current level, captured when the level enters Playing and used as the
    /// divisor for the progress bar.
    /// </summary>
    private int _maxLvTargetCount;

    private SkillManager _skillManager;

    private ResetCountManager _resetCountManager;

    /// <summary>
    /// Set to true when a new ball arrives and to false once force is applied to it.
    /// </summary>
    private bool _isWaittingShot;

    public override void Init()
    {
        base.Init();

        Btn_Skip.onClick.AddListener(BtnEvnt_Skip);
        Btn_Reset.onClick.AddListener(BtnEvnt_Reset);
        Btn_Skill.onClick.AddListener(BtnEvnt_Skill);

        Tog_Vibrate.onValueChanged.AddListener(OnVibrateState);

        _lvManager = LevelManager.Instance;
        _skillManager = SkillManager.Instance;
        _resetCountManager = ResetCountManager.Instance;

        // These level subscriptions are never removed in Close, so they keep updating the HUD
        // while the panel is closed.
        _lvManager.OnLevelStateChange += OnLevelStateChange;
        _lvManager.OnNewBall += OnNewBall;
        _lvManager.OnLevelCompleted += LevelCompleted;
        _lvManager.OnTargetBeenHit += OnLvProgress;
    }

    public override void Open()
    {
        base.Open();

        Tog_Vibrate.isOn = VibratorTool.Instance.GetVibatorState();

        ControlPlayer.Instance.OnAddForceEvnt += BallAddForce;

        SkillManager.Instance.OnEnergyChange += OnSkillEnergyChange;

        _resetCountManager.OnResetCountChange += SetResetCountTxt;

        // Both handlers are called directly so the energy bar and reset text are correct before
        // the first event fires.
        OnSkillEnergyChange();
        SetResetCountTxt();

        ProgressObj.Init();
    }

    public override void Close()
    {
        base.Close();

        ControlPlayer.Instance.OnAddForceEvnt -= BallAddForce;
        SkillManager.Instance.OnEnergyChange -= OnSkillEnergyChange;

        _resetCountManager.OnResetCountChange -= SetResetCountTxt;
    }

    void BtnEvnt_Skip()
    {
        GameAnalyticMgr.AwardVideo(AwardAdType.skip.ToString(), EAdAnaState.clickbtn);

        AdController.Instance.ShowIncentivizedAd(scene =>
        {
            if (scene == AwardAdType.skip.ToString())
            {
                // SkipLevel is handed to the scheduler with a frame count of 1 instead of running
                // inside the ad callback.
                Scheduler.Instance.AddFrame(1, false, () =>
                {
                    Game.Instance.SkipLevel();
                });
            }
        }, AwardAdType.skip, true);
    }

    void BtnEvnt_Skill()
    {
        // With full energy the skill fires at once. Otherwise the button offers an ad whose reward
        // is full energy, not the skill itself.
        if (_skillManager.IsEnergyFull)
        {
            GameAnalyticMgr.Func_Skill_ClickBtn();
            _skillManager.ActiveSkill();
        }
        else
        {
            GameAnalyticMgr.AwardVideo(AwardAdType.skill.ToString(), EAdAnaState.clickbtn);

            AdController.Instance.ShowIncentivizedAd(scene =>
            {
                if (scene == AwardAdType.skill.ToString())
                {
                    Scheduler.Instance.AddFrame(1, false, () =>
                    {
                        _skillManager.GiveFullEnergy();
                    });
                }
            }, AwardAdType.skill, true);
        }
    }

    void BtnEvnt_Reset()
    {
        _resetCountManager.ResetBall();
    }

    void OnSkillEnergyChange()
    {
        // The float cast avoids integer division; for example 3 of 10 energy gives a fill of 0.3
        // instead of 0.
        Img_SkillProgress.fillAmount = (float)_skillManager.CurEnergy / _skillManager.MaxEnergy;

        // Energy at or above the maximum plays the "shake" animation and shows the full marker;
        // any lower value goes back to "idle".
        bool needEffect = _skillManager.CurEnergy >= _skillManager.MaxEnergy;

        if (needEffect)
        {
            SkillBtnAnim.Play("shake");
            Img_SkillFull.enabled = true;
        }
        else
        {
            SkillBtnAnim.Play("idle");
            Img_SkillFull.enabled = false;
        }
    }

    private void LevelCompleted(LevelID lv)
    {
        CompletedEff.SetActive(true);
        // The side effects and the completion sound appear only when the player has at least 3
        // lives or the level is a diamond level. The centre effect always shows.
        if (ControlPlayer.Instance.Life >= 3 || LevelManager.IsDiamondLevel(lv))
        {
            CompletedEff_Left.SetActive(true);
            CompletedEff_Right.SetActive(true);
            SoundControl.Instance.PlayCompleteSound();
        }
        else
        {
            CompletedEff_Left.SetActive(false);
            CompletedEff_Right.SetActive(false);
        }

        // The centre effect is switched off again by a scheduler timer of 4f.
        Scheduler.Instance.AddTimer(4f, false, () =>
        {
            CompletedEff.SetActive(false);
        });
    }

    private void SetResetCountTxt()
    {
        // The reset count is not shown; this always clears the text.
        Txt_ResetCount.text = string.Empty;
    }

    private void BallAddForce()
    {
        _isWaittingShot = false;
        // The reset button comes back after Const.ResetBtnDelay once the ball is shot.
        Scheduler.Instance.AddTimer(Const.ResetBtnDelay, false, DelayActiveResetBtn);
    }

    private void DelayActiveResetBtn()
    {
        Btn_Reset.interactable = true;
    }

    private void OnNewBall()
    {
        _isWaittingShot = true;
        // The pending enable timer is cancelled first, so a delay started by the previous shot
        // cannot turn the button on for this new ball.
        Scheduler.Instance.RemoveTimer(DelayActiveResetBtn);
        Btn_Reset.interactable = false;
        

        // With ads off, the method returns here and the skip button keeps whatever state it had.
        bool show = GameADManager.instance.IncludeAD && GameADManager.instance.IncentiveAd;
        if (!show)
        {
            return;
        }
        // Skip is offered only below 4 lives and never on a diamond level. For example, 3 lives on
        // a normal level shows it and logs a show event, while 4 lives hides it.
        if (ControlPlayer.Instance.Life < 4 && !LevelManager.IsDiamondLevel(LevelManager.Instance.CurLevel))
        {
            GameAnalyticMgr.AwardVideo(AwardAdType.skip.ToString(), EAdAnaState.showbtn);
            Btn_Skip.gameObject.SetActive(true);
        }
        else
        {
            Btn_Skip.gameObject.SetActive(false);
        }
    }

    void OnVibrateState(bool state)
    {
        VibratorTool.Instance.SetVibatorState(state);
    }

    #region Lv & Progress
    private void OnLvProgress(int count)
    {
        // Clamp01 keeps the fill at 1 or below. For example, 5 hits of 10 targets gives 0.5, and
        // 12 of 10 gives 1.
        Img_LvProgress.fillAmount = Mathf.Clamp01((float)count / _maxLvTargetCount);
        if (Img_LvProgress.fillAmount == 1)
        {
            // When the bar is full, the next-level label grows to 1.2 over 0.2 and shrinks back,
            // because two yoyo loops run out and back.
            Trans_NextLv.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
        }
    }

    private void OnLevelStateChange(ELevelState state)
    {
        if (state == ELevelState.Playing)
        {
            _maxLvTargetCount = _lvManager.CurTargetCount;
            Img_LvProgress.fillAmount = 0;

            LevelID lv = _lvManager.CurLevel;
            // FirID counts from zero, so FirID 0 shows "1" as the current level and "2" as the
            // next.
            int curLv = lv.FirID + 1;
            Txt_CurLv.text = curLv.ToString();
            Txt_NextLv.text = (curLv + 1).ToString();
            TipObj.SetActive(true);

            ProgressObj.RefreshProgress();
        }
    }
    #endregion

    private void Update()
    {
        // Any held primary mouse button or touch hides the tip, including presses on UI.
        if (Input.GetMouseButton(0))
        {
            TipObj.SetActive(false);
        }
    }
}
