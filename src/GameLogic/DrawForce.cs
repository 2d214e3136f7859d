/*
 * Builds a shot indicator mesh on one GameObject created by Init. SetPosition lays out seven
 * points from a start, an end and a radius, and DrawMesh draws three of them as one triangle with
 * a transparent base and a white tip. SetPosition1 instead runs two three-point Bezier edges
 * through PathCreation, samples them as VertexPaths and joins them into a strip in SetRoadMesh2.
 * Every draw replaces the whole mesh; Clear empties it.
 */
using System.Collections.Generic;
using UnityEngine;
using PathCreation;

namespace GameLogic
{
    public class DrawForce : MonoBehaviour
    {
        MeshFilter meshFilter;
        MeshRenderer meshRender;
        Mesh mesh;
        Material mat;


        List<Vector3> points = new List<Vector3>();
        Color forceColor = new Color(1, 1, 1, 0);
        Color forceColor2 = Color.white;

        VertexPath path1;
        VertexPath path2;
        List<Vector3> point1 = new List<Vector3>();
        List<Vector3> point2 = new List<Vector3>();
        float pointSpace = 0.01f;  //梯形路面上相邻的面距离
        static DrawForce _ins;  //单例
        public static DrawForce Init(Material m)
        {//初始化
            if (_ins == null)
            {
                GameObject go = new GameObject("ForceMesh");
                _ins = go.AddComponent<DrawForce>();
                _ins.meshRender.material = _ins.mat = m;
            }
            return _ins;
        }

        void Awake()
        {
            // The mesh is built in Awake, which AddComponent runs, so SetPosition and Clear work
            // right after Init.
            mesh = new Mesh();
            meshFilter = gameObject.AddComponent<MeshFilter>();
            meshFilter.mesh = mesh;
            meshRender = gameObject.AddComponent<MeshRenderer>();
            meshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            meshRender.receiveShadows = false;
            meshRender.material = mat;
        }

        public void SetPosition(Vector3 start, Vector3 end, float startRadius)
        {
            // Only half the distance is used: start (0,0,0), end (0,0,4) gives maxDis 2, end
            // (0,0,2), normal Cross((0,0,1), up) = (-1,0,0); startRadius 0.5 gives base corners
            // (-0.49,0,0), (0.49,0,0) and tip (0,0,2.5).
            float maxDis = (end - start).magnitude;
            Vector3 dir = (end - start).normalized;
            maxDis *= 0.5f;
            end = start + dir * maxDis;
            // If start equals end, or dir is vertical, normal is zero and the triangle collapses.
            Vector3 normal = Vector3.Cross(dir, Vector3.up);
            float endRadius = startRadius * 0.98f;

            var point1 = start + normal * endRadius;
            var point2 = start - normal * endRadius;
            var point3 = point1 + dir * maxDis;
            var point4 = point2 + dir * maxDis;

            var point5 = end + normal * endRadius * 1.5f;
            var point6 = end - normal * endRadius * 1.5f;
            var point7 = end + dir*0.5f;

            points.Clear();

            points.Add(point1);
            points.Add(point2);
            points.Add(point3);
            points.Add(point4);
            points.Add(point5);
            points.Add(point6);
            points.Add(point7);


            DrawMesh();
        }

        public void Clear()
        {
            mesh.Clear();
        }

        void DrawMesh()
        {
            // Clearing first lets the vertex count change without old triangle indices pointing
            // past the new vertex array.
            mesh.Clear();
            // Only points 0, 1 and 6 are drawn; they are used as local coordinates, so they match
            // world positions only while this object keeps an identity transform.
            Vector3[] vertices = new Vector3[] { points[0], points[1], points[6]};
            int[] triangles = new int[] { 1, 0, 2 };
            // Base corners get forceColor with alpha 0 and the tip opaque white, so vertex colour
            // fades from tip to base.
            Color[] colors = new Color[] { forceColor, forceColor, Color.white };
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.colors = colors;
            mesh.RecalculateBounds();
            mesh.RecalculateNormals();
        }


        void OnDestroy()
        {
            _ins = null;
        }

        public void SetPosition1(Vector3 start, Vector3 end, float startRadius, float endRadius)
        {
            float maxDis = (end - start).magnitude;
            Vector3 dir = (end - start).normalized;
            end = start + dir * maxDis;
            Vector3 normal = Vector3.Cross(dir, Vector3.up);
            // The left edge runs start+normal*startRadius, a midpoint offset by endRadius/2,
            // end+normal*endRadius; the right mirrors it. Start 0, end (0,0,4), radii 0.5 and 1
            // give (-0.5,0,0), (-0.5,0,2), (-1,0,4).
            Vector3 point1 = start + normal * startRadius;
            Vector3 point2 = start - normal * startRadius;
            Vector3 point3 = end + normal * endRadius;
            Vector3 point4 = end - normal * endRadius;
            Vector3 point5 = end - dir * maxDis * 0.5f + normal * endRadius / 2f;
            Vector3 point6 = end - dir * maxDis * 0.5f - normal * endRadius / 2f;

            this.point1.Clear();
            this.point1.Add(point1);
            this.point1.Add(point5);
            this.point1.Add(point3);

            this.point2.Clear();
            this.point2.Add(point2);
            this.point2.Add(point6);
            this.point2.Add(point4);
            SetBezier();
        }

        void SetBezier()
        {
            // Open paths in xz space; the two VertexPaths can sample different numbers of points.
            BezierPath bezierPath = new BezierPath(this.point1, false, PathSpace.xz);
            path1 = new VertexPath(bezierPath, transform, pointSpace);

            BezierPath bezierPath2 = new BezierPath(this.point2, false, PathSpace.xz);
            path2 = new VertexPath(bezierPath2, transform, pointSpace);
            SetRoadMesh2();
        }

        void SetRoadMesh2()
        {
            Vector3[] verts = new Vector3[path1.NumPoints * 2];
            Vector2[] uvs = new Vector2[verts.Length];
            Vector3[] normals = new Vector3[verts.Length];
            // Two triangles per gap between point pairs, plus two for a closed loop; these paths
            // are open, so three pairs give 4 triangles and 12 indices.
            int numTris = 2 * (path1.NumPoints - 1) + ((path1.isClosedLoop) ? 2 : 0);
            int[] roadTriangles = new int[numTris * 3];
            int vertIndex = 0;
            int triIndex = 0;

            // Each segment joins this pair of edge points with the next pair as two triangles.
            int[] triangleMap = { 0, 2, 1, 1, 2, 3 };

            for (int i = 0; i < path1.NumPoints; i++)
            {
                if (i >= path2.NumPoints)
                    break;
                Vector3 point1 = path1.GetPoint(i);
                Vector3 point2 = path2.GetPoint(i);
                verts[vertIndex] = point1;
                verts[vertIndex + 1] = point2;

                uvs[vertIndex] = new Vector2(0, path1.times[i]);
                uvs[vertIndex + 1] = new Vector2(1, path2.times[i]);

                normals[vertIndex] = Vector3.up;
                normals[vertIndex + 1] = Vector3.up;


                // Find triangle indices
                if (i < path1.NumPoints - 1 || path1.isClosedLoop)
                {
                    for (int j = 0; j < triangleMap.Length; j++)
                    {
                        // For vertIndex v the map gives (v, v+2, v+1) and (v+1, v+2, v+3), joining
                        // this pair to the next; the modulo only wraps a closed loop's last gap
                        // back to the first pair.
                        roadTriangles[triIndex + j] = (vertIndex + triangleMap[j]) % verts.Length;
                    }
                }

                vertIndex += 2;
                triIndex += 6;
            }

            mesh.Clear();
            mesh.vertices = verts;
            mesh.uv = uvs;
            mesh.normals = normals;
            mesh.subMeshCount = 3;
            mesh.SetTriangles(roadTriangles, 0); //线绘制
            mesh.RecalculateBounds();
        }
    }
}
