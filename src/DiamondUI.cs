/*
 * Shows the player's diamond total. When the total changes, the label counts up toward the new
 * value every 0.1 s while a punch-scale tween loops on it. OnDiamondChange starts both: Update
 * advances the number, and AutoTxtTweener re-chains the punch until the count catches up.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DiamondUI : UIBase
{
    public const string NAME = "DiamondUI";

    public Text DiamondCount;

    Tweener _tweener = null;

    private int _curTxtDiamond;
    private int _toDiamond;

    private bool _startNumAnim = false;

    float _intervalFactor = 0;
    float _interval = 0.10f;

    public override void Init()
    {
        base.Init();
        Singleton<PlayerData>.Instance.OnDiamondChange += OnDiamondChange;
    }

    public override void Open()
    {
        base.Open();
        RefreshDiamond();
    }

    public override void Close()
    {
        base.Close();
    }

    public void RefreshDiamond()
    {
        DiamondCount.text = Singleton<PlayerData>.Instance.Diamond.ToString();
    }

    public void OnDiamondChange(int num)
    {
        _toDiamond = Singleton<PlayerData>.Instance.Diamond;
        if (!_startNumAnim)
        {
            // Counting starts from what the label currently shows, so the text must hold a plain
            // integer. A change that arrives mid-count only moves the target.
            _curTxtDiamond = int.Parse(DiamondCount.text);
            _startNumAnim = true;
            DoTxtTweener();
        }
    }

    void DoTxtTweener()
    {
        // A running punch chain will pick up the new target by itself, so no second chain is
        // started.
        if (_tweener != null)
            return;
        AutoTxtTweener();
    }

    void AutoTxtTweener()
    {
        if (_curTxtDiamond < _toDiamond)
        {
            _tweener = DiamondCount.transform.DOPunchScale(Vector3.one * 0.2f, 0.1f, 10, 0)
                    .SetEase(Ease.Linear)
                    .OnComplete(AutoTxtTweener);
        }
        else
        {
            _tweener = null;
        }
    }


    void Update()
    {
        if (!_startNumAnim) return;
        _intervalFactor += Time.deltaTime;
        if (_intervalFactor >= _interval)
        {
            _intervalFactor = 0;
            // Each step is a tenth of the remaining gap, and at least 1. From 0 toward 100 the
            // steps are 10, then 9 (gap 90), and so on; the integer division happens before
            // FloorToInt. Overshoot is clamped to the target below.
            _curTxtDiamond += Mathf.Max(1, Mathf.FloorToInt((_toDiamond - _curTxtDiamond) / 10));
            if (_curTxtDiamond >= _toDiamond)
            {
                _curTxtDiamond = _toDiamond;
                _startNumAnim = false;
            }

            DiamondCount.text = _curTxtDiamond.ToString();
        }
    }
}
