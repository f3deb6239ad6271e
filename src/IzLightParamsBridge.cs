/*
 * Turns a scene Light into shader globals. At Start it disables the Light and clears its culling
 * mask, so Unity no longer lights anything with it. It then writes the light's intensity and
 * color, plus direction, position, range and spot angle depending on the light type, into globals
 * named by the public string fields. Each value is cached and written only when it changes, and
 * Update repeats this check every frame while _RefreshParamsAlways is set.
 */
using System;
using UnityEngine;

/// <summary>
/// 仅承接环境场景里原始灯光场景的光照参数，转换为全局参数
/// 
/// </summary>

[ExecuteInEditMode]
class IzLightParamsBridge : MonoBehaviour
{
    protected Light m_kLight;
    protected Transform m_kLightTRS;
    public bool _RefreshParamsAlways = false;

    /// <summary>
    /// These hold the last values written to the globals. They start at their defaults, so a first
    /// value equal to a default, such as intensity 0, is not written.
    /// </summary>
    private float OrgLightIntensity;
    private Color OrgLightColor;
    private Vector3 OrgLightInvDir;
    private Vector3 OrgLightPosition;
    private float OrgLightRange;
    private float OrgLightSpotAngle;


    public string _LightInvDir = "G_InvLightDir";

    public string _LightPosition = "G_LightPos";
    public string _LightIntensity = "G_LightIntensity";
    public string _LightColor = "G_LightColor";
    public string _LightRange = "G_LightRange";
    public string _LightSpotAngle = "G_LightSpotAngle";

    void Start()
    {
        m_kLight = this.GetComponent<Light>();
        m_kLight.enabled = false;
        m_kLight.cullingMask = 0;

        m_kLightTRS = transform;
        SetShaderParams();
    }

    private void SetShaderParams()
    {
        if (!OrgLightIntensity.Equals(m_kLight.intensity))
        {
            OrgLightIntensity = m_kLight.intensity;
            // The global holds twice the light's intensity, e.g. 0.8 becomes 1.6.
            Shader.SetGlobalFloat(_LightIntensity, m_kLight.intensity * 2.0f);
        }

        if (!m_kLight.color.Equals(OrgLightColor))
        {
            OrgLightColor = m_kLight.color;
            Shader.SetGlobalColor(_LightColor, m_kLight.color);
        }

        if (m_kLight.type == LightType.Directional)
        {
            // A directional light publishes only the direction toward the light, which is the
            // negated forward axis.
            if (!Engine.GameTools.Approximately(OrgLightInvDir, -m_kLightTRS.forward))
            {
                OrgLightInvDir = -m_kLightTRS.forward;
                Shader.SetGlobalVector(_LightInvDir, -m_kLightTRS.forward);
            }
        }
        else if (m_kLight.type == LightType.Point)
        {
            // A point light has no direction, so only its position and range are published.
            if (!Engine.GameTools.Approximately(OrgLightPosition, m_kLightTRS.position))
            {
                OrgLightPosition = m_kLightTRS.position;
                Shader.SetGlobalVector(_LightPosition, m_kLightTRS.position);
            }

            if (!OrgLightRange.Equals(m_kLight.range))
            {
                OrgLightRange = m_kLight.range;
                Shader.SetGlobalFloat(_LightRange, m_kLight.range);
            }
        }
        else if (m_kLight.type == LightType.Spot)
        {
            // A spot light publishes direction, position, range and angle, and shares its caches
            // with the other two branches.
            if (!Engine.GameTools.Approximately(OrgLightInvDir, -m_kLightTRS.forward))
            {
                OrgLightInvDir = -m_kLightTRS.forward;
                Shader.SetGlobalVector(_LightInvDir, -m_kLightTRS.forward);
            }
            if (!Engine.GameTools.Approximately(OrgLightPosition, m_kLightTRS.position))
            {
                OrgLightPosition = m_kLightTRS.position;
                Shader.SetGlobalVector(_LightPosition, m_kLightTRS.position);
            }
            if (!OrgLightRange.Equals(m_kLight.range))
            {
                OrgLightRange = m_kLight.range;
                Shader.SetGlobalFloat(_LightRange, m_kLight.range);
            }
            if (!OrgLightSpotAngle.Equals(m_kLight.spotAngle))
            {
                OrgLightSpotAngle = m_kLight.spotAngle;
                Shader.SetGlobalFloat(_LightSpotAngle, m_kLight.spotAngle);
            }
        }
    }

    private void Update()
    {
        // Without this flag the globals keep the values written at Start.
        if (!_RefreshParamsAlways)
        {
            return;
        }

        if (m_kLight == null)
        {
            return;
        }

        SetShaderParams();
    }
}
