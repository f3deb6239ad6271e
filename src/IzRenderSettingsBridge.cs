/*
 * Copies the scene's fog start, end and color from RenderSettings into shader globals at Start,
 * and again every frame while _RefreshParamsAlways is set.
 */
using UnityEngine;

/// <summary>
/// 用RenderSetting的配置桥接针对shader的全局变量
/// </summary>

[ExecuteInEditMode]
public class IzRenderSettingsBridge : MonoBehaviour
{
    public bool _RefreshParamsAlways = false;

    void Start()
    {
        RefreshFogSetting();
    }

    public void RefreshFogSetting()
    {
        Shader.SetGlobalFloat("g_fogNear", RenderSettings.fogStartDistance);
        Shader.SetGlobalFloat("g_fogFar", RenderSettings.fogEndDistance);
        // The span is precomputed, e.g. start 10 and end 50 give 40.
        Shader.SetGlobalFloat("g_fogDist", RenderSettings.fogEndDistance - RenderSettings.fogStartDistance);

        Shader.SetGlobalColor("g_fogColor", RenderSettings.fogColor);
    }

    void Update()
    {

        if (!_RefreshParamsAlways)
        {
            return;
        }

        RefreshFogSetting();
    }

    
}
