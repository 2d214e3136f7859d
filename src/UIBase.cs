/*
 * Base panel whose empty virtual Init, Open and Close hooks UIManager calls.
 */
using UnityEngine;
using DG.Tweening;

public class UIBase : MonoBehaviour
{
    public virtual void Init()
    {

    }

    public virtual void Open()
    {

    }

    public virtual void Close()
    {

    }
}
