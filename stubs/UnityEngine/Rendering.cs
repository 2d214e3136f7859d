// Stand-in for Unity's drawing and audio types: renderers, meshes, materials, shaders, line
// renderers, text meshes, animators, audio clips and sources, render textures and the camera.
// They keep what is set on them and draw or play nothing; Camera.ScreenPointToRay is a real
// perspective projection from the camera's transform, fieldOfView and Screen.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Setters store values that nothing reads back to draw, and the Camera members derive rays and
    /// matrices from its transform and the Screen size.
    /// </summary>
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; m_Properties = new Dictionary<string, object>(source.m_Properties); }
        public void SetColor(string property, Color value) { m_Properties[property] = value; }
        public void SetFloat(string property, float value) { m_Properties[property] = value; }
    }

    public class Texture : Object { }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public enum RenderTextureFormat { Default = 7, R8 = 16 }
    public enum DepthTextureMode { None = 0, Depth = 1 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
    }

    public static class SystemInfo
    {
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GL
    {
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public int subMeshCount = 1;

        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; colors = new Color[0]; uv = new Vector2[0]; normals = new Vector3[0]; }
        public void SetTriangles(int[] tris, int submesh) { if (submesh == 0) triangles = tris; }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Reading material returns the shared Material itself, unlike Unity, which gives the
        /// renderer its own copy on first access.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public ShadowCastingMode shadowCastingMode;
        public bool receiveShadows = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum LineTextureMode { Stretch, Tile }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public int numCornerVertices;
        public LineTextureMode textureMode;
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Animation : Behaviour
    {
        public string playing;
        public bool Play(string animation) { playing = animation; return true; }
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print("[music] play " + (clip != null ? clip.name : "none"));
        }

        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public DepthTextureMode depthTextureMode;
        public int cullingMask = -1;
        public Color backgroundColor;
        public CameraClearFlags clearFlags;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool useOcclusionCulling = true;
        public bool allowHDR;
        public bool allowMSAA;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var cam in Engine.FindAll<Camera>())
                    if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float aspect = Screen.width / (float)Screen.height;
            float tan = Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = pos.x / Screen.width * 2f - 1f, ny = pos.y / Screen.height * 2f - 1f;
            var local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            // The ray starts at the camera position and ignores orthographic, unlike Unity, which
            // starts it on the near plane and casts parallel rays for an orthographic camera.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                // The matrix is always orthographic, whatever orthographic says, unlike Unity,
                // which gives a perspective matrix from fieldOfView when orthographic is false.
                float h = orthographicSize, w = h * Screen.width / Screen.height;
                return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
            }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var flip = Matrix4x4.identity; flip[2, 2] = -1;
                var inv = Quaternion.Inverse(transform.rotation);
                return flip * Matrix4x4.TRS(inv * -transform.position, inv, Vector3.one);
            }
        }

        public void RenderWithShader(Shader shader, string replacementTag) { }
    }
}
