/*
 * Adds an inspector context-menu command that opens the UI named "RateUI".
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    [ContextMenu("OpenRate")]
    void OpenRate()
    {
        MonoSingleton<UIManager>.Instance.Open("RateUI");
    }
}
