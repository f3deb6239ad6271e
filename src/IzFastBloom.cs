using System;
using UnityEngine;

/// <summary>
/// Bloom (Fast): This is an extremly simple and fast 2+(2*iteration) pass Bloom Effect.
/// It produces an acceptable visual result an nearly every systems even on mobiles.
/// 
/// BloomOptimized will downsample the screen to improve performance and produce an even
/// bigger bloom halo. There are limiters to only blur bright or only blur colored areas
/// for a less spread out appearance. On mobile we use 0.25f of the screens space for a
/// 3x3 separated filter.
///
/// For a wide variety of control over the Bloom, see the standard Bloom and optimized Bloom
/// effect. There you can individually define all sorts of thresholds and other goodies.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class IzFastBloom : MonoBehaviour
{
    public enum Resolution
    {
        Low = 0,
        High = 1,
    }

    public enum BlurType
    {
        Standard = 0,
        Sgx = 1,
    }

    public Resolution _resolution = Resolution.Low;
    public BlurType _blurType = BlurType.Standard;
    public Shader _fastBloomShader;
    private Material _fastBloomMaterial;

    [Range(0.0f, 30.0f)]
    public float _downSampleScale = 1.0f;
    [Range(0.0f, 1.5f)]
    public float _threshhold = 0.25f;

    [Range(0.0f, 2.5f)]
    public float _intensity = 0.75f;

    [Range(0.1f, 5.5f)]
    public float _blurSize = 1.0f;

    [Range(1, 4)]
    public int _blurIterations = 1;

    public Color _glowTintColor = Color.gray; 

    protected Camera m_kCamera;

    

    /// <summary>
    /// The camera renders no layers and clears to a solid color, so its image comes only from the
    /// bloom effect at the given depth.
    /// </summary>
    public static IzFastBloom CreateBloomCamera(int iDepth)
    {
        GameObject kGO = new GameObject();
        kGO.name = "BloomCamera";
        Camera kCam = kGO.AddComponent<Camera>();
        kCam.cullingMask = 0;
        kCam.depth = iDepth;
        kCam.nearClipPlane = 0.1f;
        kCam.farClipPlane = 0.2f;
        kCam.depthTextureMode = DepthTextureMode.None;
        kCam.clearFlags = CameraClearFlags.SolidColor;
        kCam.renderingPath = RenderingPath.VertexLit;
        kCam.useOcclusionCulling = false;
        kCam.hdr = false;

        return kGO.AddComponent<IzFastBloom>();
    }
	// Use this for initialization
	void Start () {

        _fastBloomShader = Shaders.Find("JQT4/FastBloom");
        if (_fastBloomShader != null)
        {
            _fastBloomMaterial = new Material(_fastBloomShader);
           
        }

        m_kCamera = this.gameObject.GetComponent<Camera>();
	}

    public Camera cameraFB
    {
        get { return m_kCamera; }
    }

    void OnDestroy()
    {
        if (_fastBloomMaterial != null)
        {
            DestroyImmediate(_fastBloomMaterial);
            _fastBloomMaterial = null;
        }
        m_kCamera = null;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Without the shader the image passes through unchanged.
        if (_fastBloomMaterial == null)
        {
            Graphics.Blit(source, destination);
            return;
        }

        // Low resolution blurs at a quarter of the screen size with half the blur width, e.g.
        // 1920x1080 becomes 480x270.
        int divider = _resolution == Resolution.Low ? 4 : 2;
        float widthMod = _resolution == Resolution.Low ? 0.5f : 1.0f;

        _fastBloomMaterial.SetVector("_Parameter", new Vector4(_blurSize * widthMod, _downSampleScale, _threshhold, _intensity));
        source.filterMode = FilterMode.Bilinear;
        source.useMipMap = false;

        _fastBloomMaterial.SetColor("_GlowTintColor", _glowTintColor);
        var rtW = source.width/divider;
        var rtH = source.height/divider;

        RenderTexture rt = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
        rt.filterMode = FilterMode.Bilinear;
        rt.useMipMap = false;
        rt.anisoLevel = 0;
        rt.antiAliasing = 1;

        Graphics.Blit(source, rt, _fastBloomMaterial, 1);

        // Sgx blur uses passes 4 and 5, standard uses 2 and 3.
        var pass = _blurType == BlurType.Standard ? 0 : 2;
        for (int i = 0; i < _blurIterations; i++)
        {
            // Each iteration widens the blur by one unit, e.g. size 1 at low resolution gives 0.5,
            // then 1.5.
            _fastBloomMaterial.SetVector("_Parameter", new Vector4(_blurSize * widthMod + i, _downSampleScale, _threshhold, _intensity));

            RenderTexture rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rt2.filterMode = FilterMode.Bilinear;
            rt2.useMipMap = false;
            rt2.anisoLevel = 0;
            rt2.antiAliasing = 1;

            Graphics.Blit(rt, rt2, _fastBloomMaterial, 2 + pass);
            // Every temporary texture is released once replaced, and the last one after the final
            // composite.
            RenderTexture.ReleaseTemporary(rt);
            rt = rt2;

            rt2 = RenderTexture.GetTemporary(rtW, rtH, 0, source.format);
            rt2.filterMode = FilterMode.Bilinear;
            rt2.useMipMap = false;
            rt2.anisoLevel = 0;
            rt2.antiAliasing = 1;

            Graphics.Blit(rt, rt2, _fastBloomMaterial, 3 + pass);
            RenderTexture.ReleaseTemporary(rt);
            rt = rt2;
        }

        _fastBloomMaterial.SetTexture("_Bloom", rt);
        Graphics.Blit(source, destination, _fastBloomMaterial, 0);

        RenderTexture.ReleaseTemporary(rt);
    }
}
