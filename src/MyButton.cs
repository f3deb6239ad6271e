/*
 * Forwards OnClick messages to its handler delegate with itself and exposes the text of its label.
 */
using UnityEngine;

/// <summary>
/// 按钮：点击时以自身回调 handler
/// </summary>
public class MyButton : MonoBehaviour
{
    public enum ButtonType
    {
        OK,
        Cancel,
        OK_CANCEL
    }

    public delegate void ClickHandler(MyButton btn);

    public ButtonType p_MyButtonType;

    /// <summary>
    /// 按钮文字的标签，未设置时取子物体中的 UILabel
    /// </summary>
    public UILabel label;

    public ClickHandler handler;

    public string text
    {
        get
        {
            UILabel l = Label;
            return l != null ? l.text : null;
        }
        set
        {
            UILabel l = Label;
            if (l != null)
            {
                l.text = value;
            }
        }
    }

    private UILabel Label
    {
        get
        {
            // Without an assigned label, the children are searched on every access. If there is no
            // label, text reads null and writes are ignored.
            return label != null ? label : GetComponentInChildren<UILabel>();
        }
    }

    void OnClick()
    {
        if (handler != null)
        {
            handler(this);
        }
    }
}
