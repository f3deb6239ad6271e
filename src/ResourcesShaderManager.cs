using UnityEngine;

/// <summary>
/// 从 Resources 加载着色器，未找到时返回 null
/// </summary>
public class ResourcesShaderManager : IShaderManager
{
    public Shader Find(string shaderName)
    {
        return Resources.Load(shaderName) as Shader;
    }
}
