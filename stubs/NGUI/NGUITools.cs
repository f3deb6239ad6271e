// Replacement for the NGUI library, written from its callers: activation, destruction, hierarchy path, parent search, debug log.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Deactivates go, or activates it; when activating with compatibilityMode, children are activated too
    /// (recursively) if none of them is active, so a child hidden on purpose stays hidden.
    /// </summary>
    public static void SetActive(GameObject go, bool state, bool compatibilityMode = true)
    {
        if (go == null) return;
        if (state) Activate(go.transform, compatibilityMode);
        else go.SetActive(false);
    }

    static void Activate(Transform t, bool compatibilityMode)
    {
        t.gameObject.SetActive(true);
        if (!compatibilityMode) return;
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf) return;
        }
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i), true);
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        if (go.activeSelf != state) go.SetActive(state);
    }

    /// <summary>Destroys obj; a GameObject is first taken out of its parent.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>The path of obj from its root, as "Root/Child/Obj".</summary>
    public static string GetHierarchy(GameObject obj)
    {
        if (obj == null) return "";
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    /// <summary>The T on go or on its nearest parent that has one.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class NGUIDebug
{
    public static void Log(params object[] objs)
    {
        Debug.Log(string.Join(", ", objs));
    }
}
