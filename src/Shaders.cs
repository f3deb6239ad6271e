/*
 * Looks up a shader through the Resources-based manager first and falls back to Shader.Find when
 * that returns null.
 */
using UnityEngine;

/// <summary>
/// 着色器查找：先经 IShaderManager，找不到再用 Shader.Find
/// </summary>
public static class Shaders
{
    private static IShaderManager manager = new ResourcesShaderManager();

    public static Shader Find(string name)
    {
        Shader shader = manager.Find(name);
        if (shader == null)
        {
            shader = Shader.Find(name);
        }
        return shader;
    }
}
