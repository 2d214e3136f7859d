/*
 * Routes game events and UI requests to the ad layer. Initialize sets up GameADManager and
 * PurchaserManager and subscribes to LevelManager's completion and failure events. From then on,
 * every failure shows a "failed" interstitial video, and every second completion shows a "success"
 * one, subject to a cooldown that Update counts down. Rewarded ads go through ShowIncentivizedAd,
 * which stores one caller callback and hooks GameADManager's static reward event for a single
 * delivery.
 */
using System;
using GameLogic;
using UnityEngine;

public class AdController : MonoSingleton<AdController>
{
    private Action<string> _onIncentivizedAdCallback;

    public void Initialize()
    {
        GameADManager.instance.Initialize();
        PurchaserManager.instance.Initialize();
        MonoSingleton<LevelManager>.Instance.OnLevelCompleted += OnLevelCompleted;
        MonoSingleton<LevelManager>.Instance.OnLevelFailed += OnLevelFailed;
    }

    /// <summary>
    /// Cooldown for success interstitials: once one is shown, _successAdCanShow stays false until
    /// _successAdTimer has built up _successAdInterval seconds (60) of frame time.
    /// </summary>
    float _successAdTimer = 0;
    int _lvSuccessCounter = 0;
    float _successAdInterval = 60;
    bool _successAdCanShow = true;

    private void Update()
    {
        if (!_successAdCanShow)
        {
            _successAdTimer += Time.deltaTime;
            if (_successAdTimer >= _successAdInterval)
            {
                _successAdTimer = 0;
                _successAdCanShow = true;
            }
        }
    }

    private void OnLevelCompleted(LevelID lv)
    {
        _lvSuccessCounter++;
        // Completions are counted even during the cooldown. With completions 1 to 4 inside one
        // minute, only the 2nd shows an ad, the 4th is skipped, and the next chance is the 6th.
        if (_lvSuccessCounter % 2 == 0 && _successAdCanShow)
        {
            ShowInterstitialVideoAd(InterstitialVideoAdType.success);
            _successAdCanShow = false;
        }
    }

    private void OnLevelFailed(LevelID lv)
    {
        ShowInterstitialVideoAd(InterstitialVideoAdType.failed);
    }


    public void ClearEvent()
    {
        _onIncentivizedAdCallback = null;
    }

    /// <summary>
    /// Analytics is logged before GameADManager applies its own ad-enabled and no-ads checks, so it
    /// records requests rather than ads actually shown.
    /// </summary>
    public void ShowInterstitialVideoAd(InterstitialVideoAdType type)
    {
        GameAnalyticMgr.InterstitialVideo(type.ToString());
        GameADManager.instance.ShowInterstitialVideoAd(type.ToString());
    }

    public void ShowInterstitialAd(InterstitialAdType type)
    {
        GameADManager.instance.ShowInterstitial(type.ToString());
    }

    public void ShowBannerAd()
    {
        GameADManager.instance.ShowBanner();
    }

    public void HideBannerAd()
    {
    }

    public void DestroyBannerAd()
    {
    }

    public bool IsIncentivizedAdReady(AwardAdType type)
    {
        return GameADManager.instance.HasAwardVideoAD(type.ToString());
    }

    /// <summary>
    /// Returns false without showing anything when the placement is not ready, optionally adding a
    /// hint built from common string 1.
    /// </summary>
    public bool ShowIncentivizedAd(Action<string> showedCallback, AwardAdType type, bool needTip = true)
    {
        if (!IsIncentivizedAdReady(type))
        {
            if (needTip)
            {
                HintManager.AddHint(CommonString.GetStringByID(1));
            }

            return false;
        }

        // Only one pending callback is held, so a second call before the reward event replaces the
        // first. Removing the handler before adding it keeps it subscribed exactly once.
        _onIncentivizedAdCallback = showedCallback;
        GameADManager.eventAwardVideoCallBack -= IncentivizedAdCallback;
        GameADManager.eventAwardVideoCallBack += IncentivizedAdCallback;
        GameADManager.instance.ShowAwardVideo(type.ToString());

        return true;
    }

    /// <summary>
    /// Runs on GameADManager's reward event and unsubscribes itself, so each ShowIncentivizedAd
    /// call yields at most one delivery. The stored callback stays set until ClearEvent or the next
    /// ShowIncentivizedAd replaces it.
    /// </summary>
    private void IncentivizedAdCallback(string eventtype)
    {
        if (_onIncentivizedAdCallback != null)
        {
            _onIncentivizedAdCallback(eventtype);
        }

        GameAnalyticMgr.AwardVideo(eventtype, EAdAnaState.succeed);
        GameADManager.eventAwardVideoCallBack -= IncentivizedAdCallback;
    }
}
