/*
 * Provides a static relay through which any code can post a hint string to whichever handler was
 * registered. A hint is dropped when no handler is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HintManager
{
    public static Action<string> OnAddHint;

    public static void AddHint(string str)
    {
        if (OnAddHint != null)
        {
            OnAddHint(str);
        }
    }
}
