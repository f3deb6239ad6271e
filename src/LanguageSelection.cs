using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]

/// <summary>
/// Language selection screen -- sample code showing how it's possible to switch between languages.
/// </summary>

public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    void Awake ()
    {
        mList = GetComponent<UIPopupList>();
        // The list is filled in Awake, before Start registers onChange, so setting the value here
        // does not write back to Localization.language.
        Refresh();
    }

	// Use this for initialization
	void Start ()
    {
        // UIPopupList.current is the popup raising the change, and its value becomes the active
        // language.
        EventDelegate.Add(mList.onChange, delegate() { Localization.language = UIPopupList.current.value; });
	}

    public void Refresh ()
    {
        if (mList != null && Localization.knownLanguages != null)
        {
            mList.items.Clear();

            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
                mList.items.Add(Localization.knownLanguages[i]);

            mList.value = Localization.language;
        }
    }
}
