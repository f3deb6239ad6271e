// Replacement for the NGUI library, written from its callers: an input field's value and caret, with the project's IME members.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The text being composed by the native input method.</summary>
    public static string imeText = "";
    /// <summary>The input the native edit box writes into: the selected one.</summary>
    public static UIInput curIMEInput;
    public static bool isIuputing;

    [SerializeField] string mValue = "";
    [SerializeField] int mSelectionStart;
    [SerializeField] int mSelectionEnd;
    bool mSelected;

    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value ?? "";
            mSelectionStart = Mathf.Min(mSelectionStart, mValue.Length);
            mSelectionEnd = Mathf.Min(mSelectionEnd, mValue.Length);
        }
    }

    public int selectionStart { get { return mSelectionStart; } set { mSelectionStart = Mathf.Clamp(value, 0, mValue.Length); } }
    public int selectionEnd { get { return mSelectionEnd; } set { mSelectionEnd = Mathf.Clamp(value, 0, mValue.Length); } }

    /// <summary>A selected input receives the native edit box's text.</summary>
    public bool isSelected
    {
        get { return mSelected; }
        set
        {
            mSelected = value;
            if (value) curIMEInput = this;
            else if (curIMEInput == this) curIMEInput = null;
            isIuputing = value;
        }
    }

    void OnClick()
    {
        isSelected = true;
    }

    /// <summary>Keeps the composed value, puts the caret at its end and ends the input.</summary>
    public void CommitInput()
    {
        mSelectionStart = mSelectionEnd = mValue.Length;
        imeText = "";
        isSelected = false;
    }

    /// <summary>Puts the caret at the character nearest to x, measured from the input's left edge.</summary>
    public void OnImeClick(int x, int y)
    {
        UILabel label = GetComponentInChildren<UILabel>();
        NGUIText.fontSize = label != null ? label.fontSize : 20;
        float w = 0f;
        int i = 0;
        for (; i < mValue.Length; i++)
        {
            float cw = NGUIText.CharWidth(mValue[i]);
            if (w + cw * 0.5f >= x) break;
            w += cw;
        }
        mSelectionStart = mSelectionEnd = i;
    }
}
