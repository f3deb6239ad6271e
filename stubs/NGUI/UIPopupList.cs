// Replacement for the NGUI library, written from its callers: a popup list's value and change callbacks, and the known languages.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange callbacks are running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    /// <summary>Setting a different value runs onChange with current set to this list.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            UIPopupList before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate();
        del.mCallback = callback;
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].mCallback != null) list[i].mCallback();
        }
    }
}

/// <summary>The languages are the header cells after the first of the Resources data file "Localization" (CSV).</summary>
public static class Localization
{
    static string[] mLanguages;
    static string mLanguage;

    public static string[] knownLanguages
    {
        get
        {
            if (mLanguages == null)
            {
                TextAsset asset = Resources.Load("Localization") as TextAsset;
                if (asset != null)
                {
                    string header = asset.text.Split('\n')[0].Trim();
                    string[] cells = header.Split(',');
                    mLanguages = new string[cells.Length - 1];
                    for (int i = 1; i < cells.Length; i++) mLanguages[i - 1] = cells[i].Trim().Trim('"');
                }
            }
            return mLanguages;
        }
    }

    /// <summary>The chosen language; by default the first known one.</summary>
    public static string language
    {
        get
        {
            if (mLanguage == null && knownLanguages != null && mLanguages.Length > 0) mLanguage = mLanguages[0];
            return mLanguage;
        }
        set { mLanguage = value; }
    }
}
