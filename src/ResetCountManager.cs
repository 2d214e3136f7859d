/*
 * ResetBall asks the level manager to move on to the next ball and, only when that succeeds, logs
 * an analytics event and decrements ResetCount; when ResetCount is not positive it opens a
 * rewarded ad instead. Initialize needs ConfigManger already initialized, because the stored
 * default comes from GameParams.
 */
using UnityEngine;
using GameLogic;
using System;

public class ResetCountManager : Singleton<ResetCountManager> {

    public Action OnResetCountChange;
    private int _resetCount;
    private const string key_ResetCount = "key_ResetCount  ";
    private LevelManager _levelManager;

    public void Initialize() {
        LoadResetCount();
        _levelManager = MonoSingleton<GameLogic.LevelManager>.Instance;
    }

    public int ResetCount {
        get {
            return 5;
        }
        set {
        }
    }

    public void SeeADForResetCount() {
        GameAnalyticMgr.AwardVideo(AwardAdType.resetting.ToString(), EAdAnaState.clickbtn);
        // The callback acts only for the resetting scene name, and applies the configured ad
        // reward one frame later through the scheduler.
        MonoSingleton<AdController>.Instance.ShowIncentivizedAd(delegate (string scene) {
            if (scene == AwardAdType.resetting.ToString()) {
                Scheduler.Instance.AddFrame(1, false, () => {
                    ResetCount += Singleton<ConfigManger>.Instance.GameParam.ADGiveResetCount;
                });
            }
        }, AwardAdType.resetting, true);
    }

    public void ResetBall() {
        if (ResetCount > 0) {
            if (MonoSingleton<LevelManager>.Instance.ResetToNextBall()) {
                GameAnalyticMgr.Func_Reset_ClickBtn();
                ResetCount--;
            }
        }
        else {
            SeeADForResetCount();
        }
    }

    private void LoadResetCount() {
        _resetCount = PlayerPrefs.GetInt(key_ResetCount,Singleton<ConfigManger>.Instance.GameParam.DefaultResetCount);
    }

    private void SaveResetCount() {
        PlayerPrefs.SetInt(key_ResetCount, _resetCount);
    }
}
