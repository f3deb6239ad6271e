/*
 * Implements a check box that flips on each NGUI click while isEnabled is true. When IsChangeBg is
 * set, it shows the state by turning "_1" into "_2" in the skin's sprite name for checked and back
 * for unchecked. It also shows or hides a "CheckBoxTick" child of the skin. Selected applies this
 * only when the value changes and then calls handler. SetState applies it every time and never
 * calls handler.
 */
using UnityEngine;

public class UICheckBox : MonoBehaviour {
    public delegate void OnCheckChangeCallBack(UICheckBox checkBox);

    /// <summary>
    /// Must be assigned before Awake, which searches its children for the tick.
    /// </summary>
    public UISprite checkBoxSkin;
    public UILabel checkBoxLable;
    public OnCheckChangeCallBack handler;
    public System.Object data;

    UISprite checkBoxTick;

    bool isSelected;
    Vector3 pressedSize = new Vector3(0.9f, 0.9f, 0.9f);
    /// <summary>
    /// pressedSize and scaleDuration are written into an attached UIButtonScale by Awake.
    /// </summary>
    float scaleDuration = 0.2f;

    bool _pixelPerfect = true;
    public bool PixelPerfect
    {
        get { return _pixelPerfect;}
        set { _pixelPerfect = value; }
    }

    bool _enable = true;
	bool isChangeBg = true;

	public bool IsChangeBg
	{
		get { return isChangeBg; }
		set { isChangeBg = value; }
	}

    //当check是无法点击的时，强制设置状态
    public void SetState(bool value)
    {
        // Unlike Selected, this runs even when the value is unchanged and does not call handler.
        isSelected = value;
        if (value)
        {
			if(isChangeBg)
				checkBoxSkin.spriteName = checkBoxSkin.spriteName.Replace("_1", "_2");
            if (checkBoxTick != null)
            {
                NGUITools.SetActiveSelf(checkBoxTick.gameObject, true);
            }
        }
        else
        {
			if(isChangeBg)
           		checkBoxSkin.spriteName = checkBoxSkin.spriteName.Replace("_2", "_1");
            if (checkBoxTick != null)
            {
                NGUITools.SetActiveSelf(checkBoxTick.gameObject, false);
            }
        }
        if (_pixelPerfect)
        {
            checkBoxSkin.MakePixelPerfect();
        }
    }

    public bool Selected
    {
        get { return isSelected; }
        set
        {
            // Example: going from false to true turns "box_1" into "box_2" when IsChangeBg is set,
            // shows the tick, then calls handler with this box.
            if (value != isSelected)
            {
                isSelected = value;
                if (value)
                {
					if(isChangeBg)
						checkBoxSkin.spriteName = checkBoxSkin.spriteName.Replace("_1", "_2");
                    if (checkBoxTick != null)
                    {
                        NGUITools.SetActiveSelf(checkBoxTick.gameObject, true);
                    }
                }
                else
                {
					if(isChangeBg)
						checkBoxSkin.spriteName = checkBoxSkin.spriteName.Replace("_2", "_1");
                    if(checkBoxTick != null)
                    {
                        NGUITools.SetActiveSelf(checkBoxTick.gameObject, false);
                    }
                }
                if (_pixelPerfect)
                {
                    checkBoxSkin.MakePixelPerfect();
                }
                if (handler != null)
                {
                    handler(this);
                }
            }
        }
    }

    void Awake()
    {
        UIButtonScale buttonScale = GetComponent<UIButtonScale>();
        Transform tick = checkBoxSkin.transform.FindChild("CheckBoxTick");
        if(tick != null)
        {
            checkBoxTick = tick.GetComponent<UISprite>();
        }
        if(checkBoxTick != null)
        {
            // The tick starts hidden to match isSelected, which starts false.
            NGUITools.SetActiveSelf(checkBoxTick.gameObject, false);
        }
        if(buttonScale != null)
        {
            buttonScale.hover = Vector3.one;
            buttonScale.pressed = pressedSize;
            buttonScale.duration = scaleDuration;
        }
    }

    /// <summary>
    /// Only gates OnClick; it changes neither the visuals nor Selected or SetState.
    /// </summary>
    public bool isEnabled
    {
        get { return _enable; }
        set {
            if(_enable != value)
            {
                _enable = value;
            }
        }    
    }

    void OnClick()
    {
        if (_enable)
        {
            Selected = !isSelected;
        }
    }
}
