/*
 * Registry of panels keyed by GameObject name that shows and hides them by name. Init fills the
 * map from UIList. Open activates the object, runs the panel's Init only on the first open, then
 * calls its Open. Close deactivates the object and calls its Close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UIManager : MonoSingleton<UIManager>
{
    public List<UIBase> UIList;

    private Dictionary<string, UIBase> _uis = new Dictionary<string, UIBase>();
    private List<string> _openedList = new List<string>();

    public override void Init()
    {
        base.Init();

        for (int i = 0; i < UIList.Count; i++)
        {
            // Two panels with the same GameObject name make Add throw.
            _uis.Add(UIList[i].gameObject.name, UIList[i]);
        }
    }

    public void Open(string uiname)
    {
        if (_uis.ContainsKey(uiname))
        {
            UIBase ui = _uis[uiname];
            ui.gameObject.SetActive(true);
            // Nothing removes names from _openedList, so reopening a closed panel skips Init.
            if (!_openedList.Contains(uiname))
            {
                ui.Init();
                _openedList.Add(uiname);
            }
            ui.Open();
        }
        else
        {
            Debug.LogError("Can't find ui with name:" + uiname);
        }
    }

    public void Close(string uiname)
    {
        if (_uis.ContainsKey(uiname))
        {
            UIBase ui = _uis[uiname];
            ui.gameObject.SetActive(false);
            ui.Close();
        }
        else
        {
            Debug.LogError("Can't find ui with name:" + uiname);
        }
    }
}
