using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class helps connecting scripting with UI,
/// which changes UI design but don't affect code.
/// 
/// You should attach it on a specifice prefab.
/// And use editor to build associated properties.
/// Then you can use propertyName as keyword to 
/// access associated gameobject's component in script.
/// </summary>
/// <example>
/// You can get channelLabel from following code:
/// UILabel childLabel = GetComponent&lt;PropsProxy>().Get&lt;UILabel>("channelLabel");
/// </example>
[ExecuteInEditMode]
public class PropsProxy : MonoBehaviour
{
    /// <summary>
    /// propNames and propValues are parallel lists; a name's index selects its value, so both must
    /// keep the same order and length.
    /// </summary>
    public int propsCount;
    public List<string> propNames;
    public List<UnityEngine.Object> propValues;

    /// <summary>
    /// Returns null when the name is unknown or the stored object is not a GameObject, as well as
    /// when the component is absent.
    /// </summary>
    public T Get<T>(string propName) where T : UnityEngine.Component
    {
        GameObject go = GetObject(propName) as GameObject;
        if (go != null)
            return go.GetComponent<T>();
        return null;
    }
    /// <summary>
    /// Each slot may be null; the result always has one entry per requested name.
    /// </summary>
    public GameObject[] GetGameObjects(params string[] propNames)
    {
        GameObject[] result = new GameObject[propNames.Length];
        for (int i = 0; i < propNames.Length; i++)
        {
            result[i] = GetGameObject(propNames[i]);
        }
        return result;
    }
    public T[] GetAll<T>(params string[] propNames) where T : UnityEngine.Component
    {
        T[] result = new T[propNames.Length];
        for (int i = 0; i < propNames.Length; i++)
        {
            result[i] = Get<T>(propNames[i]);
        }
        return result;
    }

    public UnityEngine.Object GetObject(string propName)
    {
        // Duplicate names resolve to the first occurrence.
        if (propNames != null && propNames.Contains(propName))
        {
            int i = propNames.IndexOf(propName);
            return propValues[i];
        }
        return null;
    }

    public UnityEngine.Object[] GetObjects(params string[] propNames)
    {
        UnityEngine.Object[] result = new UnityEngine.Object[propNames.Length];
        for (int i = 0; i < propNames.Length; i++)
        {
            result[i] = GetObject(propNames[i]);
        }
        return result;
    }

    public GameObject GetGameObject(string propName)
    {
        return GetObject(propName) as GameObject;
    }
}
