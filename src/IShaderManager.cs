/*
 * An abstraction for looking up a Unity Shader by its name string.
 */
using UnityEngine;

public interface IShaderManager
{
    Shader Find(string shaderName);
}
