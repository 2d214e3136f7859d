/*
 * Predicts a ball's path with repeated sphere casts and draws each leg with pooled LineRenderers.
 * Draw bounces off objects tagged NormalWall or BounceWall, stops at the first other hit, fills
 * the caller's BallPathPoint list with contacts and outgoing directions, and records in
 * CacheHitDir a stopping hit that has a rigidbody. Each call marks every line free, sets the ones
 * it uses, then lets LineInfo.Draw enable exactly those; HideLine disables them all and hides the
 * fake balls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogic
{
    public class DrawLineMgr : MonoBehaviour
    {
        static DrawLineMgr _ins;  //单例
        Material mat;

        //物体开始（物体中心）到反射点的距离
        public float lineLength = 20;
        /// <summary>
        /// Maximum bounce casts; with 4 there are at most four legs plus the final flat one, so the
        /// pool grows to five lines.
        /// </summary>
        public float reflectCount = 4;
        public float endReflectLength = 5f;

        float width = 0.3f;
        List<LineInfo> lineInfos = new List<LineInfo>();

        List<Transform> fakeBalls = new List<Transform>();

        List<Vector3> fakeBallPos = new List<Vector3>();
        public bool isShowAllFakeBall = false;
        public bool isHitBallShowFakeBall = false;

        CacheHitDir cacheHitDir = new CacheHitDir();
        public static void Init(Material m)
        {//初始化
            if (_ins == null)
            {
                GameObject go = new GameObject("Lines");
                _ins = go.AddComponent<DrawLineMgr>();
                _ins.mat = m;
            }
        }
        void Start()
        {
        }

        void ResetLines()
        {
            for (int i = 0; i < lineInfos.Count; i++)
            {
                lineInfos[i].isShow = false;
            }
        }


        /// <summary>
        /// Returns the first LineInfo not marked shown in this draw, else creates one under the
        /// manager and keeps it, so the pool only grows.
        /// </summary>
        LineInfo GetLineInfo(GameObject obj, float width, Material mat)
        {
            for (int i = 0; i < lineInfos.Count; i++)
            {
                var item = lineInfos[i];
                if (!item.isShow)
                {
                    return item;
                }
            }

            var info = new LineInfo(obj, width, mat);
            lineInfos.Add(info);
            return info;
        }

        //拿到可能产生联动效果的物体
        public static CacheHitDir DrawLine(Vector3 pos, Vector3 dir, float radius, Color color, ref List<BallPathPoint> path)
        {

            // The cast sphere is 0.01 thinner than the given radius, e.g. 0.5 becomes 0.49.
            radius = radius - 0.01f;
            return _ins.Draw(pos, dir, radius, color, ref path);
        }

        public static void HideLine()
        {
            _ins._HideAllLine();
        }

        /// <param name="startPos">开始位置</param>
        /// <param name="radius">范围半径</param>
        CacheHitDir Draw (Vector3 startPos, Vector3 dir, float radius, Color color, ref List<BallPathPoint> path)
        {
            // The returned CacheHitDir is this same field, so a caller's reference changes on the
            // next Draw.
            cacheHitDir.Clear();
            ResetLines();

            fakeBallPos.Clear();

            RaycastHit hit;
            var curPos = Vector3.zero;
            LineInfo info = null;
            var length = lineLength;
            dir.Normalize();

            var isEnd = false;  //如果碰撞到没有反射的物体则终止
            path.Clear();

            // Layer bits are ORed: layers 8 and 9 would give 256 | 512 = 768; NameToLayer returns
            // -1 for an unknown name, and C# masks a shift by -1 to 31, setting the sign bit.
            LayerMask mask = 1 << LayerMask.NameToLayer(Const.LayerName.LevelObj) | 1 << LayerMask.NameToLayer(Const.LayerName.LevelTarget);
            for (int i = 0; i < reflectCount; i++)
            {
                if (Physics.SphereCast(startPos, radius, dir, out hit, length, mask, QueryTriggerInteraction.Collide))
                {
                    // The contact point pushed out by the radius along the normal approximates the
                    // sphere's centre at impact; y is held at the start height so every leg stays
                    // flat.
                    curPos = hit.point;
                    curPos += hit.normal * radius;
                    curPos.y = startPos.y;

                    var dis = (startPos - curPos).magnitude;

                    // Any hit without a wall tag ends the path after this leg.
                    if (!hit.transform.CompareTag(Const.Tags.NormalWall) && !hit.transform.CompareTag(Const.Tags.BounceWall))
                    {
                        isEnd = true;
                    }

                    info = GetLineInfo(gameObject, width, mat);

                    info.Set(startPos, curPos, color, false);

                    // The dot check excludes a head-on hit (dot -1), where the double cross is
                    // zero. Otherwise n×(d×n) = d − n(n·d), the part of dir along the surface: dir
                    // (0,0,1) on normal (-0.6,0,-0.8) gives (-0.48,0,0.36), normalized
                    // (-0.8,0,0.6), with targetDir (0.6,0,0.8).
                    if (isEnd && hit.rigidbody != null && Vector3.Dot(hit.normal, dir) + 1 > float.Epsilon )
                    {

                        dir = Vector3.Cross(hit.normal, Vector3.Cross(dir, hit.normal)).normalized;
                        cacheHitDir.Set(hit.collider.gameObject, dir, -hit.normal);
                    }
                    else { 
                        // Wall hits mirror dir about the normal: d − 2(d·n)n.
                        dir = Vector3.Reflect(dir, hit.normal).normalized;
                    }

                    if (isEnd)
                    {
                        // The last point carries a zero dir to mark the end of the path.
                        path.Add(new BallPathPoint() { point = curPos, dir = Vector3.zero });
                    }
                    else {
                        path.Add(new BallPathPoint() { point = curPos, dir = dir });
                    }

                    startPos = curPos;

                    // Legs share one budget: 20 with a first leg of 6 leaves 14 for later casts.
                    length -= dis;
                    if (isEnd)
                        break;
                }
                else
                {
                    break;
                }
            }

            // Reached when every cast hit a wall or a cast missed; this final leg adds no entry to
            // path.
            if (!isEnd)
            {
                // The last segment runs flat, along the direction's horizontal part.
                dir = new Vector3(dir.x, 0, dir.z).normalized;
                if (Physics.SphereCast(startPos, radius, dir, out hit, length, mask, QueryTriggerInteraction.Collide))
                {
                    curPos = hit.point;
                    curPos += hit.normal * radius;
                }
                else
                {
                    curPos = startPos + dir * length;
                }

                curPos.y = startPos.y;
                info = GetLineInfo(gameObject, width, mat);
                info.Set(startPos, curPos, color, false);
            }

            _DrawStartLine(color);
            return cacheHitDir;
        }

        /// <summary>
        /// Applies each line's isShow, so lines left unused by this Draw are disabled.
        /// </summary>
        void _DrawStartLine(Color color)
        {
            for (int i = 0; i < lineInfos.Count; i++)
            {
                lineInfos[i].Draw();
            }
        }

        void _HideAllLine()
        {

            for (int i = 0; i < lineInfos.Count; i++)
            {
                lineInfos[i].HideLine();
            }

            fakeBallPos.Clear();
            SetFakeBall();
        }

        #region fakeBall
        Transform CreateFakeBall()
        {
            // Loaded from Resources on each creation; the copy starts inactive until SetFakeBall
            // places it.
            var prefab = Resources.Load<GameObject>("FakeBall");
            var go = GameObject.Instantiate<GameObject>(prefab);
            go.SetActive(false);
            return go.transform;
        }

        /// <summary>
        /// Places one pooled fake ball per fakeBallPos entry, creating more as needed, and hides
        /// the rest; with the list cleared, as in _HideAllLine, all are hidden.
        /// </summary>
        void SetFakeBall()
        {
            var posCount = fakeBallPos.Count;
            
            for(int i = 0; i < posCount; i++)
            {
                Transform tf = null;
                if (i < fakeBalls.Count)
                {
                    tf = fakeBalls[i];
                }
                else {
                    tf = CreateFakeBall();
                    fakeBalls.Add(tf);
                }

                if (tf != null)
                {
                    tf.position = fakeBallPos[i];
                    tf.gameObject.SetActive(true);
                }
            }

            for (int i = posCount; i < fakeBalls.Count; i++)
            {
                fakeBalls[i].gameObject.SetActive(false);
            }
        }
        #endregion

        private void OnDestroy()
        {
            _ins = null;
        }

        private class LineInfo
        {
            public bool isShow;   //只是标记isShow，外部判断isShow再决定是否隐藏
            public LineRenderer line;
            float length;
            public LineInfo() { }

            public LineInfo(GameObject objParent, float width, Material mat)
            {
                GameObject obj = new GameObject("line");

                obj.transform.SetParent(objParent.transform);

                line = obj.AddComponent<LineRenderer>();
                line.startWidth = width;
                line.endWidth = width;

                line.startColor = Color.white;
                line.endColor = Color.white;

                line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                line.receiveShadows = false;

                line.numCornerVertices = 90;

                line.textureMode = LineTextureMode.Tile;
                line.material = mat;

                line.enabled = false;
            }

            public void Set(Vector3 start, Vector3 end, Color color, bool bAplha)
            {
                line.SetPosition(0, start);
                line.SetPosition(1, end);
                // color is a struct copy, so changing its alpha leaves the caller's value alone;
                // with bAplha the line goes from alpha 1 to 0.5, otherwise both ends are opaque.
                if (bAplha)
                {
                    color.a = 1;
                    line.startColor = color;
                    color.a = 0.5f;
                    line.endColor = color;
                }
                else
                {
                    color.a = 1;
                    line.startColor = color;
                    line.endColor = color;
                }

                isShow = true;
            }

            public void Draw()
            {
                if (line != null)
                {
                    if (line.enabled != isShow)
                    {
                        line.enabled = isShow;
                    }
                }
            }

            public void HideLine()
            {
                isShow = false;
                if (line.enabled != isShow)
                {
                    line.enabled = isShow;
                }
            }
        }
    }

    public class CacheHitDir
    {
        public GameObject target;
        public Vector3 myDir;
        public Vector3 targetDir;
        bool bSet = false;

        public CacheHitDir()
        {

        }

        public void Clear()
        {
            target = null;
            bSet = false;
        }

        /// <summary>
        /// Only the first Set after Clear is kept; later calls are ignored until the next Clear,
        /// which resets target to null but keeps the old directions.
        /// </summary>
        public void Set (GameObject  obj, Vector3 mDir, Vector3 tDir)
        {
            if (!bSet)
            {
                bSet = true;
                target = obj;
                myDir = mDir;
                targetDir = tDir;
            }
        }
    }
}
