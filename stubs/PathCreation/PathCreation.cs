// Stand-in for the path library (PathCreation): a BezierPath through the given points, with
// control points set automatically, and a VertexPath sampled along it at the given spacing;
// both computed for real.
using System.Collections.Generic;
using UnityEngine;

namespace PathCreation
{
    public enum PathSpace { xyz, xy, xz }

    public class BezierPath
    {
        /// <summary>Anchors and controls in order: anchor, control, control, anchor, ...</summary>
        internal readonly List<Vector3> Points = new List<Vector3>();
        public bool IsClosed { get; private set; }

        public BezierPath(IEnumerable<Vector3> points, bool isClosed = false, PathSpace space = PathSpace.xyz)
        {
            IsClosed = isClosed;
            var anchors = new List<Vector3>();
            foreach (var p in points)
                anchors.Add(space == PathSpace.xz ? new Vector3(p.x, 0, p.z) : space == PathSpace.xy ? new Vector3(p.x, p.y, 0) : p);
            int n = anchors.Count;
            int segments = isClosed ? n : n - 1;
            for (int i = 0; i < segments; i++)
            {
                Vector3 a = anchors[i], b = anchors[(i + 1) % n];
                Points.Add(a);
                Points.Add(a + Tangent(anchors, i, isClosed) * ((b - a).magnitude / 3f));
                Points.Add(b - Tangent(anchors, (i + 1) % n, isClosed) * ((b - a).magnitude / 3f));
            }
            Points.Add(isClosed ? anchors[0] : anchors[n - 1]);
        }

        /// <summary>Direction through an anchor: from its previous neighbour towards its next one.</summary>
        static Vector3 Tangent(List<Vector3> anchors, int i, bool closed)
        {
            int n = anchors.Count;
            Vector3 prev = i > 0 ? anchors[i - 1] : closed ? anchors[n - 1] : anchors[i];
            Vector3 next = i < n - 1 ? anchors[i + 1] : closed ? anchors[0] : anchors[i];
            return (next - prev).normalized;
        }

        public int NumSegments { get { return (Points.Count - 1) / 3; } }

        internal Vector3 Evaluate(int segment, float t)
        {
            Vector3 p0 = Points[segment * 3], p1 = Points[segment * 3 + 1], p2 = Points[segment * 3 + 2], p3 = Points[segment * 3 + 3];
            float u = 1f - t;
            return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
        }
    }

    public class VertexPath
    {
        readonly List<Vector3> _points = new List<Vector3>();
        public float[] times;
        public bool isClosedLoop;
        public float length;

        public VertexPath(BezierPath bezierPath, Transform transform, float vertexSpacing)
        {
            isClosedLoop = bezierPath.IsClosed;
            var dense = new List<Vector3>();
            for (int s = 0; s < bezierPath.NumSegments; s++)
                for (int k = 0; k < 100; k++) dense.Add(bezierPath.Evaluate(s, k / 100f));
            dense.Add(bezierPath.Evaluate(bezierPath.NumSegments - 1, 1f));

            var distances = new List<float> { 0f };
            _points.Add(dense[0]);
            float sinceLast = 0f, total = 0f;
            for (int i = 1; i < dense.Count; i++)
            {
                float step = (dense[i] - dense[i - 1]).magnitude;
                total += step; sinceLast += step;
                if (sinceLast >= vertexSpacing || i == dense.Count - 1)
                {
                    _points.Add(dense[i]);
                    distances.Add(total);
                    sinceLast = 0f;
                }
            }
            length = total;
            times = new float[_points.Count];
            for (int i = 0; i < times.Length; i++) times[i] = total > 0 ? distances[i] / total : 0f;
            // Points are moved to world space once, here, so later moves of the transform are not
            // seen. The library's VertexPath keeps the transform and applies it in GetPoint.
            if (transform != null)
                for (int i = 0; i < _points.Count; i++) _points[i] = transform.TransformPoint(_points[i]);
        }

        public int NumPoints { get { return _points.Count; } }
        public Vector3 GetPoint(int index) { return _points[index]; }
    }
}
