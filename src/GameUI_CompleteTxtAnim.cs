/*
 * Plays a pop-in and pop-out scale animation each time the object is enabled. It grows from zero
 * to full size with a back ease over 0.5, waits 1.2, then shrinks to zero over 0.3. The tweener
 * field always holds whichever of the two tweens is current, so disabling the object midway kills
 * that tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameUI_CompleteTxtAnim : MonoBehaviour
{
    Graphic graphic;
    Tweener tweener;
    Color empty = new Color(1, 1, 1, 0);

    void Awake()
    {
        // This expects a Graphic on the same GameObject, because OnEnable uses it without a null
        // check.
        if (graphic == null)
        {
            graphic = GetComponent<Graphic>();
        }
    }

    void OnEnable()
    {
        graphic.transform.localScale = Vector3.zero;

        tweener = graphic.transform.DOScale(1f, 0.5f)
            .SetEase(Ease.OutBack)
            .OnComplete
            (
                () =>
                {
                    // The shrink tween replaces the first one in the field, so OnDisable kills
                    // this tween if it is still waiting or running.
                    tweener = graphic.transform.DOScale(0, 0.3f)
                    .SetEase(Ease.InBack)
                    .SetDelay(1.2f);
                }
            );
    }

    void OnDisable()
    {
        if (tweener != null)
        {
            tweener.Kill();
        }
    }
}
