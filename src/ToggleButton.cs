/*
 * Implements a pressable NGUI button with a selected state. It swaps the sprite name from the "_2"
 * form to the "_1" form when selected or pressed, moves the label by NotSelectOffSet when
 * unselected and, with isChangeColorOnSelect, recolors the label and background. Awake caches the
 * first sprite, the label, an optional "s_pushpoint" tip sprite and both label positions, and
 * selected, text and the size methods depend on these. OnPress shows the "_1" sprite on press and
 * restores "_2" on release unless selected. A full press, not vetoed by clickCheckHandler and not
 * cancelled by OnDrag, reaches SetSelectState, which selects the button and calls handler.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
    public delegate void SelectedHandler(ToggleButton clickBtn);
    public delegate bool ClickCheckHander();

    /// <summary>
    /// disableColor tints the background while isEnabled is false, and the two _bg colors tint it
    /// by selection state. selectedColor and notSelectedColor tint the label, and only when
    /// isChangeColorOnSelect is set.
    /// </summary>
    public Color disableColor = new Color(0.8f, 0.8f, 0.8f, 1f);
    public Color selectedColor = new Color(1f, 0.9686f, 0.9059f, 1f);
    public Color notSelectedColor = new Color(0.7333f, 0.7294f, 0.7059f, 1f);
    public Color selectedColor_bg = new Color(1f, 1f, 1f, 1f);
    public Color notSelectedColor_bg = new Color(1f, 1f, 1f, 1f);

    public ClickCheckHander clickCheckHandler;
    public SelectedHandler handler;

    public bool isChangeColorOnSelect = false;

    /// <summary>
    /// Added to the label position once in Awake, so changing it later does not move the label.
    /// </summary>
    public Vector3 NotSelectOffSet = new Vector3(0f, 0f, 0f);

    private Vector3 labelSelectedPos;
    private Vector3 labelNotSelectedPos;
    
    /// <summary>
    /// Applied in Awake only when the attached UIButtonScale's pressed scale is not 1 on the x
    /// axis.
    /// </summary>
    private Vector3 pressedSize = new Vector3(0.95f, 0.95f, 0.95f);

    private UIButtonScale buttonScale;

    private UISprite sprite;
    private UILabel label;

    private UISprite tipsPoint;

    private bool isPressed;
    private bool _selected;
    /// <summary>
    /// _gradient records whether the label had applyGradient in Awake; selecting turns the gradient
    /// back on only in that case.
    /// </summary>
    private bool _toggle = true;
    private bool _gradient = false;

    public UILabel Label
    {
        get { return label; }
    }
        
    public void Awake()
    {
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        // Takes the first UISprite that GetComponentsInChildren returns, which may be on this
        // object itself; the array is indexed without a check.
        sprite = sprites[0];
        label = GetComponentInChildren<UILabel>();
        Transform tip = transform.FindChild("s_pushpoint");
        if(tip != null)
        {
            tipsPoint = tip.GetComponent<UISprite>();
            if(tipsPoint != null)
            {
                ShowTips(false);
            }
        }

        if (label != null)
        {
            _gradient = label.applyGradient;   
            labelSelectedPos = label.transform.localPosition;
            // The authored label position is used as the selected position, and the offset one as
            // the unselected position.
            labelNotSelectedPos = label.transform.localPosition + NotSelectOffSet;
        }
        buttonScale = GetComponent<UIButtonScale>();
        if (buttonScale != null)
        {
            // A hover scale of one means hovering leaves the button's size unchanged.
            buttonScale.hover = Vector3.one;
            if (buttonScale.pressed.x != 1f)
            {
                buttonScale.pressed = pressedSize;
            }
        }
    }

    public string text
    {
        get { return label.text; }
        set
        {
            label.text = value;
        }
    }

    public UILabel.Overflow overflowMethod
    {
        set { label.overflowMethod = value; }
    }
    
    /// <summary>
    /// Reads true only when both this component and its collider are enabled.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider cd = collider;
            return cd && cd.enabled;
        }
        set
        {
            // Enables or disables the collider and the component together, then tints the sprite.
            // A disabled button gets disableColor, and a re-enabled one gets the background color
            // for its selection state, or white without color switching.
            if (enabled != value)
            {
                Collider cd = collider;
                if (cd != null)
                {
                    cd.enabled = value;
                }
                enabled = value;
                if (sprite != null)
                    if (value)
                    {
                        if (isChangeColorOnSelect)
                        {
                            if (selected)
                            {
                                sprite.color = selectedColor_bg;
                            }
                            else
                            {
                                sprite.color = notSelectedColor_bg;
                            }
                        }
                        else
                        {
                            sprite.color = Color.white;
                        }
                    }
                    else
                    {
                        sprite.color = disableColor;
                    }
            }
        }
    }

    public bool selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;
            if (_selected)
            {
                // String.Replace changes every "_2" in the name, so "tab_2" becomes "tab_1".
                sprite.spriteName = sprite.spriteName.Replace("_2", "_1");
                sprite.MakePixelPerfect();
                if (label != null)
                {
                    label.transform.localPosition = labelSelectedPos;
                }
                // The label is read here without the null check used for its position just above.
                if (isChangeColorOnSelect)
                {
                    label.color = selectedColor;
                    sprite.color = selectedColor_bg;
                    if (_gradient)
                    {
                        label.applyGradient = true;
                    }
                }
            }
            else
            {
                sprite.spriteName = sprite.spriteName.Replace("_1", "_2");

                sprite.MakePixelPerfect();
                if (label != null)
                {
                    label.transform.localPosition = labelNotSelectedPos;
                }
                if (isChangeColorOnSelect)
                {
                    label.color = notSelectedColor;
                    sprite.color = notSelectedColor_bg;
                }
            }
        }
    }

    public void UpdateButtonColor(Color color)
    {
        if (sprite != null)
        {
            sprite.color = color;
        }
    }

    public bool toggle
    {
        get
        {
            return _toggle;
        }
        set
        {
            _toggle = true;
        }
    }

    /// <summary>
    /// A drag clears isPressed, so releasing after a drag does not select the button.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        isPressed = false;
    }


    void OnPress(bool pressed)
    {
        if (pressed)
        {
            if (clickCheckHandler != null)
            {
                // A veto returns before isPressed is set, so the matching release does not select
                // either.
                if (clickCheckHandler() == false)
                {
                    return;
                }
            }
            isPressed = true;
            if (sprite != null)
            {
                sprite.spriteName = sprite.spriteName.Replace("_2", "_1");
            }
        }
        else
        {
            // On release the pressed look is undone only if the button is not selected.
            if (!_selected && sprite != null)
            {
                sprite.spriteName = sprite.spriteName.Replace("_1", "_2");
            }

            if (isPressed)
            {
                SetSelectState();
            }
            isPressed = false;
        }
    }

    /// <summary>
    /// Works only while isEnabled. handler is called even if the button was already selected, and
    /// TabBar passes OnToggleSelect here.
    /// </summary>
    void SetSelectState()
    {
        if (isEnabled)
        {
            if (_toggle)
            {
                selected = true;
            }
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    public void UpdateButtonSize(int width, int height)
    {
        // Only the dimensions that differ are assigned.
        if(sprite.width != width)
        {
            sprite.width = width;
        }
        if(sprite.height != height)
        {
            sprite.height = height;
        }
    }

    public void UpdateButtonSkin(string skinName)
    {
        // Replaces the whole sprite name; later selection changes then swap "_1" and "_2" within
        // the new name.
        sprite.spriteName = skinName;
    }

    public Vector2 GetButtonSize()
    {
        return new Vector2(sprite.width, sprite.height);
    }

    public void ShowTips(bool value)
    {
        if(tipsPoint != null)
        {
            NGUITools.SetActive(tipsPoint.gameObject, value, false);
        }
    }

    public UISprite backgroundSprite
    {
        get
        {
            return sprite;
        }
    }
}
