/*
 * Plays a gradient on one renderer by assigning a prepared list of materials one after another
 * over a given time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public class GradientObj : MonoBehaviour
    {
        private Renderer ren;
        private List<Material> mats;
        private float timer;

        public void BeginGradient(Renderer ren, List<Material> mats, float timer)
        {
            // A null renderer or an empty or null list is logged and ignored, so no coroutine
            // starts.
            if (ren == null || mats == null || mats.Count == 0)
            {
                Debug.LogError("GradientObj Error ");
                return;
            }

            this.ren = ren;
            this.mats = mats;
            this.timer = timer;
            StartCoroutine(SetColor());
        }

        private IEnumerator SetColor()
        {
            // Each step waits time divided by the list count: 16 materials over 1 second gives
            // 0.0625 seconds each, about 1 second in total.
            var waitTime = new WaitForSeconds(timer / mats.Count);
            for (int i = 0; i < mats.Count; i++)
            {
                // Setting material rather than sharedMaterial changes only this renderer's
                // material.
                ren.material = mats[i];
                yield return waitTime;
            }
        }
    }
}
