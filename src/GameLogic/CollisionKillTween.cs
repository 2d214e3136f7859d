/*
 * Stops the DOTween animations on a configured list of objects as soon as the player or a level
 * target collides with this object.
 */
using DG.Tweening;
using UnityEngine;

namespace GameLogic
{
    public class CollisionKillTween : MonoBehaviour
    {
        public GameObject[] NeedToKillTweenObjs;

        private void OnCollisionEnter(Collision collision)
        {
            var hit = collision.gameObject;
            if (hit.CompareTag(Const.Tags.Player) || hit.CompareTag(Const.Tags.LevelTarget))
            {
                if (NeedToKillTweenObjs == null || NeedToKillTweenObjs.Length <= 0)
                    return;
                for (int i = 0; i < NeedToKillTweenObjs.Length; i++)
                {
                    // Every DOTweenAnimation on each listed object is killed; ones whose tween is
                    // null are skipped.
                    var arr = NeedToKillTweenObjs[i].GetComponents<DOTweenAnimation>();
                    if (arr == null || arr.Length <= 0)
                        continue;
                    for (int j = 0; j < arr.Length; j++)
                    {
                        if (arr[j].tween != null)
                            arr[j].tween.Kill();
                    }
                }
            }
        }
    }
}
