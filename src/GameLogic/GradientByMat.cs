/*
 * Builds and hands out color-gradient material sequences. PrepareGradient fills, once per from/to
 * color pair, a list of pooled materials lerped between the two colors, and queues the renderer's
 * GameObject to get a GradientObj. Update adds that component to at most three queued objects per
 * frame. BeginGradient looks up the prepared list and passes it to the object's GradientObj, which
 * steps through it. RecycleMats returns every material to the pool and clears both the map and the
 * queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GameLogic
{
    public class GradientByMat : MonoSingleton<GradientByMat>
    {
        public Material OriginMat;

        /// <summary>
        /// Sets how many materials are made per second of gradient time.
        /// </summary>
        public int FramePerSecond = 15;

        /// <summary>
        /// Dictionary key made of the two end colors; equality compares both colors.
        /// </summary>
        public struct TwoColor : IEquatable<TwoColor>
        {
            public Color color1;
            public Color color2;

            public bool Equals(TwoColor other)
            {
                if (!color1.Equals(other.color1))
                    return false;

                return color2.Equals(other.color2);
            }
        }

        public class TwoColorCompare : IEqualityComparer<TwoColor>
        {
            public bool Equals(TwoColor x, TwoColor y)
            {
                return x.Equals(y);
            }

            public int GetHashCode(TwoColor obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Keyed by colors only, so a later PrepareGradient with the same colors but a different
        /// time reuses the first list and its frame count.
        /// </summary>
        private Dictionary<TwoColor, List<Material>> GradientMap =
            new Dictionary<TwoColor, List<Material>>(new TwoColorCompare());

        private MaterialPool _materialPool;
        
        private StringBuilder _stringBuilder = new StringBuilder();
        
        private List<GameObject> _needToAddComp = new List<GameObject>();
        private const int maxAddComp = 3;
        
        public override void Init()
        {
            base.Init();
            // The material pool is built in Init from OriginMat, so PrepareGradient needs Init to
            // have run.
            _materialPool = new MaterialPool(OriginMat, 20);
        }
        
        private void Update()
        {
            if (_needToAddComp.Count > 0)
            {
                // Three at most per frame: with seven queued objects the queue empties over three
                // frames (3, 3, 1), oldest first.
                int num = Mathf.Min(_needToAddComp.Count, maxAddComp);
                for (int i = 0; i < num; i++)
                {
                    _needToAddComp[0].AddComponent<GradientObj>();
                    _needToAddComp.RemoveAt(0);
                }
            }
        }

        // 回收采用过的材质球
        public void RecycleMats()
        {
            foreach (var mats in GradientMap.Values)
            {
                for (int i = mats.Count - 1; i >= 0; i--)
                {
                    _materialPool.Recycle(mats[i]);
                }
            }

            // Material lists obtained earlier from the map still point at the recycled materials.
            GradientMap.Clear();
            _needToAddComp.Clear();
        }

        // 外部调用的开始渐变
        public void BeginGradient(Renderer renderer, Color from, Color to, float time)
        {
            GameObject go = renderer.gameObject;
            var gm = go.GetComponent<GradientObj>();
            if (gm == null)
            {
                // The component is added at once when missing, and the object is dropped from the
                // queue so Update does not add a second one.
                gm = go.AddComponent<GradientObj>();
                if (_needToAddComp.Contains(go))
                    _needToAddComp.Remove(go);
            }

            // If this color pair was never prepared the list is null, and GradientObj logs an
            // error and does nothing.
            gm.BeginGradient(renderer, GetGradientList(from, to), time);
        }

        // 预设渐变需要的材质球
        public void PrepareGradient(Renderer renderer, Color from, Color to, float time)
        {
            var key = ColorToKey(from, to);
            var go = renderer.gameObject;
            if (!_needToAddComp.Contains(go))
                _needToAddComp.Add(go);

            if (!GradientMap.ContainsKey(key))
            {
                var mats = new List<Material>();
                // For 15 frames per second and 1 second, numFrames is 15 and the loop makes 16
                // materials, from the start color at t = 0 to the end color at t = 1.
                var numFrames = Mathf.CeilToInt(FramePerSecond * time);
                for (int i = 0; i <= numFrames; i++)
                {
                    var color = Color.Lerp(from, to, (i / (float)numFrames));
                    var newMat = _materialPool.Spawn(true);
                    newMat.color = color;
                    mats.Add(newMat);
                }

                GradientMap.Add(key, mats);
            }
        }

        private List<Material> GetGradientList(Color from, Color to)
        {
            var key = ColorToKey(from, to);
            if (GradientMap.ContainsKey(key))
                return GradientMap[key];

            return null;
        }

        private TwoColor ColorToKey(Color from, Color to)
        {
            var twoColor = new TwoColor();
            twoColor.color1 = from;
            twoColor.color2 = to;

            return twoColor;
        }
    }
}
