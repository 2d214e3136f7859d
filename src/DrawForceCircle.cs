/*
 * Draws one flat ring on the xz plane around a point and makes it pulse while shown. Init builds
 * the GameObject on its first call; SetPosition sets the centre and a scaled radius, or clears
 * when that radius is too small; Update grows and shrinks the radius each frame and rebuilds the
 * whole mesh through DrawMesh; Clear stops the pulse and empties the mesh.
 */
using UnityEngine;

public class DrawForceCircle : MonoBehaviour
{
    static DrawForceCircle _ins;  //单例
    MeshFilter meshFilter;
    MeshRenderer meshRender;
    Mesh mesh;
    Material mat;
    Color forceColor = new Color(1, 1, 1, 0.7f);

    float _radius;

    float scaleFactor;
    float scaleFactorMax = 0.3f;
    float scaleSpeed = 1f;

    bool isShowing;
    public static DrawForceCircle Init(Material m)
    {//初始化
        if (_ins == null)
        {
            GameObject go = new GameObject("ForceCircleMesh");
            _ins = go.AddComponent<DrawForceCircle>();
            // AddComponent has already run Awake here, so meshRender exists by this line.
            _ins.meshRender.material = _ins.mat = m;
        }
        return _ins;
    }

    void Awake()
    {
        mesh = new Mesh();
        meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;
        meshRender = gameObject.AddComponent<MeshRenderer>();
        meshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        meshRender.receiveShadows = false;
        meshRender.material = mat;
    }

    public void SetPosition(Vector3 start, float radius, float objRadius)
    {
        transform.position = start;
        
        // Keeps a fifth of the gap beyond the object's radius: radius 10.5 with objRadius 0.5
        // gives 10/5 + 0.5 = 2.5; an input within 0.25 of objRadius ends at or under objRadius +
        // 0.05 and clears instead.
        radius = (radius - objRadius) / 5f + objRadius;
        if (radius <= (objRadius + 0.05f))
        {
            Clear();
            return;
        }

        _radius = radius;
        isShowing = true;
    }

    public void Clear()
    {
        isShowing = false;
        scaleFactor = 0;
        scaleSpeed = 1;
        mesh.Clear();
    }

    private void Update()
    {
        if (isShowing)
        {
            // scaleFactor moves one unit per second and reverses at 0 and 0.3, so the ring swells
            // by up to about 0.3 roughly every 0.6 seconds.
            scaleFactor += Time.deltaTime * scaleSpeed;
            if (scaleFactor >= scaleFactorMax)
                scaleSpeed = -scaleSpeed;
            else if (scaleFactor <= 0)
                scaleSpeed = -scaleSpeed;

            var r = _radius + scaleFactor;
            DrawMesh(r, r - 0.25f);
        }
    }

    void DrawMesh(float radius, float innerradius, float angledegree = 360f, int segments = 50)
    {
        // An outer and an inner vertex per angle step; 50 segments need 51 steps, so 102 vertices,
        // from angledegree down to 0 in 7.2 degree steps for a full circle.
        int num = segments * 2 + 2;

        // 创建管理顶点和颜色的数组  
        Vector3[] vertices = new Vector3[num];
        Color[] colors = new Color[num];

        float angleRad = Mathf.Deg2Rad * angledegree;
        float angleCur = angleRad;
        float angledelt = angleRad / segments;
        for (int i = 0; i < num; i += 2)
        {
            float cosA = Mathf.Cos(angleCur);
            float sinA = Mathf.Sin(angleCur);
            vertices[i] = new Vector3(radius * cosA, 0, radius * sinA);
            vertices[i + 1] = new Vector3(innerradius * cosA, 0, innerradius * sinA);

            angleCur -= angledelt;

            // Only outer vertices get forceColor; inner ones keep the all-zero default Color.
            colors[i] = forceColor;
        }

        mesh.vertices = vertices;


        #region 雷达片  
        /**(*2是因为每个分段有2个三角形*3是因为一个三角形3个点) */
        int totalNum = segments * 6;
        int[] triangles = new int[totalNum];  //构建需要绘制的三角形  

        int j = 0;
        int vertCountIndex = 0;  //顶点计数器  
        while (j < totalNum)   //将构成每两个三角形的顶点全部取出  
        {
            // For segment k (vertCountIndex 2k) the quad is split into (2k, 2k+3, 2k+1) and (2k+2,
            // 2k+3, 2k); at k = 49 the largest index is 101, the last vertex.
            triangles[j] = vertCountIndex;
            triangles[j + 1] = vertCountIndex + 3;
            triangles[j + 2] = vertCountIndex + 1;
            triangles[j + 3] = vertCountIndex + 2;
            triangles[j + 4] = vertCountIndex + 3;
            triangles[j + 5] = vertCountIndex;
            j += 6;
            vertCountIndex += 2;
        }

        mesh.triangles = triangles;
        #endregion

        mesh.colors = colors;
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
    }
}
