/*
 * Post-processes the attached camera's image through material m every frame. It sets _Color and
 * _ChangeDis once at Start and turns on the camera's depth texture.
 */
using UnityEngine;

public class FogCam : MonoBehaviour 
{
    public Material m;
    Camera mainCamera;
    public Color newColor;
    public float distance;
    void Start()
    {
        m.SetColor("_Color", newColor);
        m.SetFloat("_ChangeDis", distance);

        GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
    }
    
    void Update()
    {
    
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest, m);
    }
}
