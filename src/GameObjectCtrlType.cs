/*
 * Keeps a static registry that numbers controller types in registration order and gives each a
 * description. A description picked from GetDescs can be turned into an index, and that index into
 * a Type. Both dictionaries are built once when the static initializer calls Register, and the
 * lookups only read them afterwards.
 */
using System;
using System.Collections.Generic;

public class GameObjectCtrlType
{
    private static Dictionary<int, Type> types = null;
    private static Dictionary<string, int> descs = null;

    /// <summary>
    /// Static initializers run in textual order, so types and descs are set to null first and
    /// Register then replaces them with filled dictionaries.
    /// </summary>
    public static bool inited = Register();
    private static int index = 0;

    private static bool Register()
    {

        types = new Dictionary<int, Type>();
        descs = new Dictionary<string, int>();
        AddCtrlType<GameObjectActiveCtrl>("激活控制器");

        return true;
    }
    private static void AddCtrlType<T>(string desc)
    {
        types[index] = typeof(T);
        // A repeated description would overwrite the earlier entry, leaving the earlier index with
        // no description.
        descs[desc] = index;
        index++;
    }

    public static int GetIndexByDesc(string desc)
    {
        int i;
        // An unknown description leaves i at 0, which is also the index of the first registered
        // type.
        descs.TryGetValue(desc, out i);
        return i;
    }

    public static string[] GetDescs()
    {
        string[] strs = new string[descs.Keys.Count];
        int i = 0;
        foreach (string item in descs.Keys)
        {
            strs[i] = item;
            i++;
        }

        return strs;
    }

    public static string GetDescByIndex(int value)
    {
        foreach (var item in descs)
        {
            if (item.Value == value)
            {
                return item.Key;
            }
        }

        return string.Empty;
    }
    public static int GetValueByType(Type type)
    {
        foreach (var item in types)
        {
            if (item.Value == type)
            {
                return item.Key;
            }
        }
        return 0;
    }

    public static Type GetTypeByValue(int value)
    {
        Type type;
        types.TryGetValue(value, out type);

        // Any index with no registered type falls back to GameObjectActiveCtrl.
        if (type == null)
        {
            return typeof(GameObjectActiveCtrl);
        }
        return type;
    }
}
