/*
 * Renders shadow casters from an orthographic light camera into a texture, then publishes that
 * texture and a world-to-shadow matrix as global shader values for receiving materials. All setup
 * happens lazily in LateUpdate. The caster material loads once. The light camera is created under
 * baseParent once a main camera exists, and a 2048 render texture is attached to it. After that,
 * each frame the camera takes the size and clip values from the public fields, is rendered
 * manually with the caster shader, and the matrix is refreshed. The _ReceiveShadow keyword stays
 * off from Awake until the camera is created and is turned off again on destroy.
 */
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;

[RequireComponent(typeof(Camera))]
public class SimpleShadowMap : MonoBehaviour
{
    public Camera _lightCamera;

    /// <summary>
    /// Lets the Resources load run only on the first LateUpdate, even when it yields no material.
    /// </summary>
    bool matsLoaded = false;
    public Material shadowCasterMat;
    RenderTexture rt;

    public Transform playertrans;

    public Vector3 lightLocalPosition2Player = new Vector3(1, 5, 2);
    Vector3 lightLocalPosition2MainCamera = Vector3.zero;

    public float orthographicSize = 8;
    public float nearClipPlane = 0.3f;
    public float farClipPlane = 20;
    public float intensity = 0.3f;

    public Transform baseParent;

    string shadowCasterMatPath = "Materials/testshadow";

    void OnDestroy()
    {
        // 禁用 shadow map
        Shader.DisableKeyword("_ReceiveShadow");
        _lightCamera = null;
        if (rt)
        {
            GameObject.Destroy(rt);
        }
    }

    void Awake()
    {
        // 禁用 shadow map
        Shader.DisableKeyword("_ReceiveShadow");
        // Intensity is pushed only here, so later edits to the field do not reach shaders.
        Shader.SetGlobalFloat("_ShadowIntensity", intensity);
    }

    void Start()
    {
        
        
    }


    void Update()
    {

    }

    public Camera CreateLightCamera()
    {
        GameObject lightcamObj = new GameObject("Shadow Camera");
        Camera cam = lightcamObj.AddComponent<Camera>();

        // Only the Player, LevelTarget, LevelObj and LevelObj_LineThrough layers are drawn into
        // the shadow texture.
        cam.cullingMask = 1 << LayerMask.NameToLayer(Const.LayerName.Player) | 1 << LayerMask.NameToLayer(Const.LayerName.LevelTarget)
            | 1 << LayerMask.NameToLayer(Const.LayerName.LevelObj) | 1 << LayerMask.NameToLayer("LevelObj_LineThrough");
        cam.backgroundColor = Color.white;
        cam.clearFlags = CameraClearFlags.SolidColor;

        cam.orthographic = true;
        // These size and clip values are replaced by the public fields on every LateUpdate.
        cam.orthographicSize = 6;
        cam.nearClipPlane = 0.3f;
        cam.farClipPlane = 30;

        cam.useOcclusionCulling = false;
        cam.allowHDR = false;
        cam.allowMSAA = false;
        // Disabled so the camera draws only when LateUpdate calls RenderWithShader.
        cam.enabled = false;
        Shader.EnableKeyword("_ReceiveShadow");
        return cam;
    }

    RenderTexture CreateTextureFor(Camera cam)
    {
        // R8 stores one 8-bit channel per texel; Default is used on devices that lack it.
        RenderTextureFormat format = RenderTextureFormat.R8;
        if (!SystemInfo.SupportsRenderTextureFormat(format))
        {
            format = RenderTextureFormat.Default;
        }
        // A depth value of 0 gives the texture no depth buffer of its own.
        rt = new RenderTexture(2048, 2048, 0, format);
        rt.hideFlags = HideFlags.DontSave;
        Shader.SetGlobalTexture("_ShadowTexture", rt);
        return rt;
    }

    public void LateUpdate()
    {
        if (!matsLoaded)
        {
            LoadMaterial();
            matsLoaded = true;
        }

        // A missing material keeps the component idle on every later frame, because matsLoaded
        // blocks any retry.
        if (shadowCasterMat == null)
            return;

        //创建 shadowmapcamera
        if (_lightCamera == null && Camera.main != null)
        {
            _lightCamera = CreateLightCamera();
            _lightCamera.transform.parent = baseParent;
            _lightCamera.transform.localPosition = new Vector3(0, 0, 0);
            _lightCamera.transform.localRotation = new Quaternion(0, 0, 0, 1);
        }
        if (_lightCamera == null)
            return;

        if (_lightCamera.targetTexture == null)
        {
            _lightCamera.targetTexture = CreateTextureFor(_lightCamera);
        }



        _lightCamera.orthographicSize = orthographicSize;
        _lightCamera.nearClipPlane = nearClipPlane;
        _lightCamera.farClipPlane = farClipPlane;
        

        Camera maincam = Camera.main;
        if (!maincam)
            return;

        if(maincam != Camera.main)
        {
            _lightCamera.transform.parent = maincam.transform;
            _lightCamera.transform.localPosition = lightLocalPosition2MainCamera;
        }

        // With an empty replacement tag, every renderer in the culling mask is drawn with the
        // caster shader.
        _lightCamera.RenderWithShader(shadowCasterMat.shader, string.Empty);


        //world to shadows = Projection * View
        Matrix4x4 m = GL.GetGPUProjectionMatrix(_lightCamera.projectionMatrix, false);
        Shader.SetGlobalMatrix("_WorldToShadow", m * _lightCamera.worldToCameraMatrix);

    }

    void LoadMaterial()
    {
        if (shadowCasterMat == null)
        {
            // Instantiate gives this component its own copy, so the shared material asset is left
            // unchanged.
            shadowCasterMat = GameObject.Instantiate(Resources.Load<Material>(shadowCasterMatPath));
        }
    }
}
