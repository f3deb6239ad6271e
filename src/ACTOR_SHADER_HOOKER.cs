/*
 * Switches shader keywords on every material of this object's renderers to match the inspector
 * toggles, including renderers on inactive children. Start applies them once. While _UpdateFrame
 * is set, Update applies them again every m_fRefreshInterval seconds, so edits to the fields take
 * effect without a restart. The keywords go onto shared materials, so every other renderer using
 * the same material assets gets the same change. The cartoon toggle overrides the lighting and rim
 * settings by rewriting those fields before they are read.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ACTOR_SHADER_HOOKER : MonoBehaviour {

    /// <summary>
    /// Selects at most one of the three lighting keywords; NONE clears all three.
    /// </summary>
    public enum LIGHTING_MODE
    {
        NONE,
        NORMAL,
        SIMPLE_GL,
        GL
    }

    public enum RIM_LIGHT_TYPE 
    {
        TYPE_0,
        TYPE_1
    }

    public const string NONE = "NONE";
    public const string NORMAL_LIGHTING = "NORMAL_LIGHTING";
    public const string SIMPLE_GL_LIGHTING = "SIMPLE_GL_LIGHTING";
    /// <summary>
    /// The keyword string differs from the constant's name, so the shader must declare the string
    /// value.
    /// </summary>
    public const string GL_LIGHTING = "AMAZING_LIGHTING";
    public const string TINTAGE = "TINTAGE";
    public const string LINEAR_FOG = "LINEAR_FOG";
    
    public const string RIM_LIGHT = "RIM_LIGHT";
    public const string RIM_LIGHT_TYPE_0 = "RIM_LIGHT_TYPE_0";
    public const string RIM_LIGHT_TYPE_1 = "RIM_LIGHT_TYPE_1";

    public const string MAT_CAP = "MAT_CAP";
    public const string CARTOON_TGR = "CARTOON_TGR";
    
    public LIGHTING_MODE _LightingMode;
    public bool _Tintage = true; 
    public bool _LinearFog;
    public bool _RimLight;
    public bool _MatCap;
    /// <summary>
    /// When true, each refresh sets _LightingMode to NONE and _RimLight to false, so those fields
    /// cannot be turned back on while this stays set.
    /// </summary>
    public bool _CartooTGR;
    public Texture2D _CartoonRampTex;
    public RIM_LIGHT_TYPE _RimLightType;
    /// <summary>
    /// Turns on periodic refreshing from Update; when it is off, only Start applies the keywords.
    /// </summary>
    public bool _UpdateFrame;

    protected float m_fTimeTick;
    protected float m_fRefreshInterval = 0.5f;

	void Start () 
    {
        m_fTimeTick = 0;
        Refresh();
	}

    private void Refresh()
    {
        // Passing true includes inactive children, so their materials are already set up when they
        // become visible.
        Renderer[] kRenders = GetComponentsInChildren<Renderer>(true);
        for (int p = 0; p < kRenders.Length; p++)
        {
            Material[] kMaterials = kRenders[p].sharedMaterials;
            // Renderers with no materials are skipped and are not written back.
            if (kMaterials == null || kMaterials.Length == 0)
            {
                continue;
            }

            for (int i = 0; i < kMaterials.Length; i++)
            {
                if (kMaterials[i] == null)
                {
                    continue;
                }

				// NONE is cleared on every material and is never enabled here.
				kMaterials[i].DisableKeyword (NONE);
				// This must run before the lighting and rim checks below. It rewrites
				// _LightingMode and _RimLight, so those branches disable the lighting and rim
				// keywords for this same material. The ramp texture is a global shader property,
				// set again for each material.
				if (_CartooTGR)
				{
					_LightingMode = LIGHTING_MODE.NONE;
					_RimLight = false;
					kMaterials[i].EnableKeyword(CARTOON_TGR);
					Shader.SetGlobalTexture("G_CartoonRampTex", _CartoonRampTex);				
				}
				else
				{
					kMaterials[i].DisableKeyword(CARTOON_TGR);
				}

                if (_LightingMode == LIGHTING_MODE.NONE)
                {
                    kMaterials[i].DisableKeyword(NORMAL_LIGHTING);
                    kMaterials[i].DisableKeyword(SIMPLE_GL_LIGHTING);
                    kMaterials[i].DisableKeyword(GL_LIGHTING);
                }
                else if (_LightingMode == LIGHTING_MODE.NORMAL)
                {
                    kMaterials[i].EnableKeyword(NORMAL_LIGHTING);
                    kMaterials[i].DisableKeyword(SIMPLE_GL_LIGHTING);
                    kMaterials[i].DisableKeyword(GL_LIGHTING);
                }
                else if (_LightingMode == LIGHTING_MODE.SIMPLE_GL)
                {
                    kMaterials[i].DisableKeyword(NORMAL_LIGHTING);
                    kMaterials[i].EnableKeyword(SIMPLE_GL_LIGHTING);
                    kMaterials[i].DisableKeyword(GL_LIGHTING);
                }
                else if (_LightingMode == LIGHTING_MODE.GL)
                {
                    kMaterials[i].DisableKeyword(NORMAL_LIGHTING);
                    kMaterials[i].DisableKeyword(SIMPLE_GL_LIGHTING);
                    kMaterials[i].EnableKeyword(GL_LIGHTING);
                }
                
                if (_MatCap)
                {
                    kMaterials[i].EnableKeyword(MAT_CAP);
                }
                else
                {
                    kMaterials[i].DisableKeyword(MAT_CAP);
                }
                

                if (_Tintage)
                {
                    kMaterials[i].EnableKeyword(TINTAGE);
                }
                else
                {
                    kMaterials[i].DisableKeyword(TINTAGE);
                }

                if (_RimLight)
                {
                    kMaterials[i].EnableKeyword(RIM_LIGHT);
                }
                else
                {
                    kMaterials[i].DisableKeyword(RIM_LIGHT);
                }

                // The rim type keywords are set even when _RimLight is off; a value outside the
                // enum falls back to TYPE_0.
                if (_RimLightType == RIM_LIGHT_TYPE.TYPE_0)
                {
                    kMaterials[i].EnableKeyword(RIM_LIGHT_TYPE_0);
                    kMaterials[i].DisableKeyword(RIM_LIGHT_TYPE_1);
                }
                else if (_RimLightType == RIM_LIGHT_TYPE.TYPE_1)
                {
                    kMaterials[i].DisableKeyword(RIM_LIGHT_TYPE_0);
                    kMaterials[i].EnableKeyword(RIM_LIGHT_TYPE_1);
                }
                else
                {
                    kMaterials[i].EnableKeyword(RIM_LIGHT_TYPE_0);
                    kMaterials[i].DisableKeyword(RIM_LIGHT_TYPE_1);
                }

                if (_LinearFog)
                {
                    kMaterials[i].EnableKeyword(LINEAR_FOG);
                }
                else
                {
                    kMaterials[i].DisableKeyword(LINEAR_FOG);
                }
            }

            kRenders[p].sharedMaterials = kMaterials;
        }
    }

	void Update () 
    {
        // Time accumulates only while _UpdateFrame is on. With 0.5 s at 60 fps, Refresh runs about
        // every 30 frames. Resetting to 0 drops any overshoot past the interval.
        if (_UpdateFrame)
        {
            m_fTimeTick += Time.deltaTime;
            if (m_fTimeTick >= m_fRefreshInterval)
            {
                Refresh();
                m_fTimeTick = 0;
            }
        }
	}
}
