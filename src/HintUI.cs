/*
 * Shows hint strings that come in through HintManager in one on-screen item that hides itself
 * after a 1f timer. Init registers AddHint as the relay's single handler. Each new hint replaces
 * the one on screen right away and restarts the hide timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HintUI : UIBase
{
    public const string NAME = "HintUI";
    public GameObject HintItemObj;
    public Text Content;

    bool isShowing = false;
    List<string> hintList = new List<string>();

    public override void Init()
    {
        base.Init();
        // This is plain assignment, not +=, so any handler registered earlier is replaced.
        HintManager.OnAddHint = AddHint;
    }

    void ShowFinish()
    {
        HintItemObj.SetActive(false);
        isShowing = false;
    }

    void ShowHint()
    {
        if (hintList.Count > 0)
        {
            Content.text = hintList[0];
            HintItemObj.SetActive(true);

            hintList.RemoveAt(0);

            // The old hide timer is removed before a new one is added, so each hint gets a full 1f
            // on screen.
            Scheduler.Instance.RemoveTimer(ShowFinish);
            Scheduler.Instance.AddTimer(1f, false, ShowFinish);
            isShowing = true;
        }
    }

    public void AddHint(string str)
    {
        hintList.Add(str);
        // The current hint is hidden first and the new one shown at once. Each add removes one
        // entry, so the list never holds more than one string between calls.
        ShowFinish();
        ShowHint();
    }
}
