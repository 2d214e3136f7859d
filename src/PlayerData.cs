/*
 * Holds the player's diamond balance and a banner-removal flag in PlayerPrefs; Initialize loads
 * both, using a default diamond count for a new player. Every diamond change fires OnDiamondChange
 * with the signed amount and is saved at once.
 */
using UnityEngine;
using System;
using GameLogic;

public class PlayerData : Singleton<PlayerData> {

    public int Diamond { get; private set; }

    public Action<int> OnDiamondChange;

    private int _isHaveBanner;

    public bool isRemoveBanner {
        get { return _isHaveBanner > 0; }
        // Stored as 1 or 0; setting it does not persist it until SaveHaveBanner runs.
        set { _isHaveBanner =value?1:0; } 
    }

    public void Initialize() {
        Diamond = PlayerPrefs.GetInt(Const.PlayerPrefsKey.PlayerDiamond, Const.DefaultDiamondCount);
        LoadIsHaveBanner();
    }

    public void Uninitialize() {
    }

    //check has some diamond ,is return true, in not ,return false
    public bool IsDiamondEnough(int num, bool needTip = false) {
        bool isEnough = Diamond >= num;
        if (!isEnough && needTip) {
            // With needTip set, a shortfall also shows a hint text looked up by ID.
            HintManager.AddHint(CommonString.GetStringByID(2));
        }
        return isEnough;
    }

    public void ReduceDiamond(int num) {
        // Zero or negative amounts are ignored, and a cost above the balance changes nothing, so
        // this method never takes Diamond below zero.
        if (num <= 0) {
            return;
        }
        if (Diamond < num) {
            //diamond not enough
            return;
        }
        Diamond -= num;
        if (OnDiamondChange != null)
            OnDiamondChange(-num);
        PlayerPrefs.SetInt(Const.PlayerPrefsKey.PlayerDiamond, Diamond);
    }

    public void AddDiamond(int num) {
        if (num <= 0) {
            return;
        }
        Diamond += num;
        if (OnDiamondChange != null)
            OnDiamondChange(num);
        PlayerPrefs.SetInt(Const.PlayerPrefsKey.PlayerDiamond, Diamond);
    }

    public void SaveHaveBanner() {
        PlayerPrefs.SetInt("IsHaveBanner", _isHaveBanner);
    }

    public void LoadIsHaveBanner() {
        _isHaveBanner = PlayerPrefs.GetInt("IsHaveBanner", 0);
    }

}
