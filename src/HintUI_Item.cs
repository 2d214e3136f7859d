/*
 * Holds the reference to a hint item's content text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintUI_Item : MonoBehaviour
{
    public Text Txt_Content;
}
