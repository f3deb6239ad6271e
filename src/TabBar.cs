/*
 * Builds a row of ToggleButton tabs from prefabs, one per entry in tabText, keeps at most one of
 * them selected, and reports selection changes through selectionChangeHander. InitTabs runs on
 * Awake and on SetTabTexts. In it, InitButtonList grows or shrinks buttonList to match tabText,
 * and InitSelected clears the old selection, writes the labels and selects the tab at the given
 * index. Setting repositionNow then asks the inherited table to lay the tabs out again. A pressed
 * tab reaches OnToggleSelect through its handler, while SelectedIndex goes through SetSelection,
 * which can move the selection without the callback. After SelectUpdateSize, the selected tab
 * takes newSize and a deselected tab goes back to cacheSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabBar : UITable_old
{
    /// <summary>
    /// Receives the position in buttonList of the tab that was selected or pressed again.
    /// </summary>
    public delegate void TabSelectionChange(int index);

    /// <summary>
    /// Prefabs carrying a ToggleButton; at least one is needed whenever InitButtonList has tabs to
    /// create.
    /// </summary>
    public GameObject[] tabObject;
    public System.String[] tabText;
    /// <summary>
    /// When false, InitSelected leaves every tab unselected and fires no callback.
    /// </summary>
    public bool selectedFirstOne = true;
    public TabSelectionChange selectionChangeHander;

    /// <summary>
    /// Copied to a button's isChangeColorOnSelect whenever it is created or its selection changes,
    /// so SelectedUpdateColor also reaches later selections.
    /// </summary>
    bool _selectedUpdateColor;

    List<ToggleButton> buttonList = new List<ToggleButton>();

    protected ToggleButton currentSelected;

    /// <summary>
    /// -1 means no tab is selected; InitSelected resets it to this before selecting again.
    /// </summary>
    int _selectedIndex = -1;
    /// <summary>
    /// Size a tab returns to when it loses the selection; newSize is the size the selected tab
    /// takes. Both are used only once _selectUpdateSize is set.
    /// </summary>
    Vector2 cacheSize;
    Vector2 newSize;

    /// <summary>
    /// Set by SelectUpdateSize and not cleared anywhere in this class.
    /// </summary>
    bool _selectUpdateSize;

    //  是否跳过点击回调
    bool _skipCallbackFromSelectedIndex;
    /// <summary>
    /// When true, assigning SelectedIndex moves the selection through the non-callback branch of
    /// SetSelection, so selectionChangeHander is not called.
    /// </summary>
    public bool SkipCallbackFromSelectedIndex
    {
        get { return _skipCallbackFromSelectedIndex; }
        set { _skipCallbackFromSelectedIndex = value; }
    }

    public ToggleButton SelectedItem
    {
        get { return currentSelected; }
        set { OnToggleSelect(value); }
    }

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            // The value is stored as given; SetSelection clamps only the index of the tab it
            // selects.
            _selectedIndex = value;
            SetSelection(value, !_skipCallbackFromSelectedIndex);
        }
    }

    void Awake()
    {
        InitTabs();
    }

    /// <summary>
    /// With selectedFirstOne set, index must be valid for the new tabs, since InitSelected reads
    /// buttonList[index] without a check.
    /// </summary>
    public void SetTabTexts(string[] tabs, int index = 0)
    {
        tabText = tabs;
        InitTabs(index);
    }

    void InitTabs(int index = 0)
    {
        InitButtonList();
        InitSelected(index);
        repositionNow = true;
    }

    void InitSelected(int index = 0)
    {
        // The old tab is deselected and given back cacheSize first, so a tab enlarged by
        // SelectUpdateSize does not keep its selected size.
        if (currentSelected != null)
        {
            currentSelected.selected = false;
            if (_selectUpdateSize)
            {
                currentSelected.UpdateButtonSize((int)cacheSize.x, (int)cacheSize.y);
            }
            currentSelected = null;
            _selectedIndex = -1;
        }

        // Relies on InitButtonList having just made buttonList exactly as long as tabText.
        for (int i = 0; i < tabText.Length; i++)
        {
            ToggleButton item = buttonList[i];
            item.selected = false;
            item.Label.text = tabText[i];
        }

        if (selectedFirstOne && buttonList.Count > 0)
        {
            buttonList[index].selected = true;
            // currentSelected is null here, so OnToggleSelect runs its full path and fires
            // selectionChangeHander with index.
            OnToggleSelect(buttonList[index]);
        }
    }

    /// <summary>
    /// The old tab is deselected and resized back before the new one is sized and selected, so two
    /// tabs are never selected at once. _selectedIndex comes from IndexOf and is -1 if click is not
    /// in buttonList.
    /// </summary>
    protected virtual void OnToggleSelect(ToggleButton click)
    {
        if (currentSelected != click)
        {
            if (currentSelected != null)
            {
                currentSelected.isChangeColorOnSelect = _selectedUpdateColor;
                currentSelected.selected = false;
            }

            if (_selectUpdateSize)
            {
                if (currentSelected != null)
                {
                    currentSelected.UpdateButtonSize((int)cacheSize.x, (int)cacheSize.y);
                }
                click.UpdateButtonSize((int)newSize.x, (int)newSize.y);
            }
            click.isChangeColorOnSelect = _selectedUpdateColor;
            click.selected = true;
            currentSelected = click;
            _selectedIndex = buttonList.IndexOf(click);
        }
        // Called even when click was already selected, so pressing the current tab notifies again.
        if (selectionChangeHander != null)
        {
            selectionChangeHander(buttonList.IndexOf(click));
        }
    }

    /// <summary>
    /// Existing buttons are kept and only the difference is destroyed or created. With 5 buttons
    /// and 3 texts, indices 3 and 4 are destroyed and removed. With 2 buttons and 4 texts, buttons
    /// 2 and 3 are created.
    /// </summary>
    void InitButtonList()
    {
        if (buttonList.Count > tabText.Length)
        {
            for (int i = tabText.Length; i < buttonList.Count; i++)
            {
                Object.Destroy(buttonList[i].gameObject);
            }
            buttonList.RemoveRange(tabText.Length, buttonList.Count - tabText.Length);
        }
        else
        {
            ToggleButton toggle = null;
            for (int i = buttonList.Count; i < tabText.Length; i++)
            {
                // With more than one prefab, prefab 0 is the first tab, prefab 2 the last and
                // prefab 1 the middle ones; with two prefabs, prefab 1 is also the last. A single
                // tab uses prefab 0.
                if(tabObject.Length > 1)
                {
                    // Example with three prefabs and 4 tabs: tab 0 uses prefab 0, tabs 1 and 2 use
                    // prefab 1, and tab 3 uses prefab 2. The choice uses the tab count at creation
                    // time, and kept buttons keep the prefab they were built from.
                    if(i == 0)
                        toggle = ((GameObject) GameObject.Instantiate(tabObject[0])).GetComponent<ToggleButton>();
                    else if (i == tabText.Length - 1)
                        toggle = ((GameObject) GameObject.Instantiate(tabObject[Mathf.Min(2, tabObject.Length - 1)])).GetComponent<ToggleButton>();
                    else
                        toggle = ((GameObject) GameObject.Instantiate(tabObject[1])).GetComponent<ToggleButton>();
                }
                else
                	toggle = ((GameObject) GameObject.Instantiate(tabObject[0])).GetComponent<ToggleButton>();

                Engine.GameTools.SetParent(transform, toggle.gameObject);
                // D2 pads to two digits, so tab 3 is named Toggle03.
                toggle.gameObject.name = "Toggle" + i.ToString("D2");
                // Routes each press of the tab back into OnToggleSelect.
                toggle.handler = OnToggleSelect;
                NGUITools.SetActive(toggle.gameObject, true);
                buttonList.Add(toggle);
                toggle.isChangeColorOnSelect = _selectedUpdateColor;
            }
            // cacheSize is taken from the last newly created button. It is left unchanged when the
            // list shrinks or no button was added, and falls back to 100x100 while none is known.
            if(toggle != null)
            {
                cacheSize = toggle.GetButtonSize();
            }
            else if (cacheSize == Vector2.zero)
            {
                cacheSize = new Vector2(100f, 100f);
            }
        }
    }

    /// <summary>
    /// Resizes every tab but leaves cacheSize and newSize as they are, so the next selection change
    /// applies those again.
    /// </summary>
    public void UpdateButtonSize(int width, int height)
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].UpdateButtonSize(width, height);
        }
    }

    public void UpdateButtonSkin(string skinName)
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].UpdateButtonSkin(skinName);
        }
        // Changing skins resets the selection to the first tab, which fires the callback when
        // selectedFirstOne is set.
        InitSelected(0);
    }

    /// <summary>
    /// Clamps the index into range, so -3 becomes 0 and 9 with 4 tabs becomes 3. With no tabs the
    /// index becomes 0 and both branches return.
    /// </summary>
    void SetSelection(int index, bool callSelect = true)
    {
        if(buttonList.Count > 0)
        {
            index = Mathf.Clamp(index, 0, buttonList.Count - 1);
        }
        else
        {
            index = 0;
        }
        
        if (callSelect)
        {
            if (index >= buttonList.Count)
            {
                if(buttonList.Count == 0)
                {
                    return;
                }
                index = buttonList.Count - 1;
            }
            OnToggleSelect(buttonList[index]);
        }
        else
        {
            if (buttonList.Count == 0)
            {
                return;
            }
            if (_selectUpdateSize)
            {
                if (currentSelected != null)
                {
                    currentSelected.UpdateButtonSize((int)cacheSize.x, (int)cacheSize.y);
                }
                buttonList[index].UpdateButtonSize((int)newSize.x, (int)newSize.y);
            }
            if (currentSelected != null)
            {
                currentSelected.isChangeColorOnSelect = _selectedUpdateColor;
                currentSelected.selected = false;
            }
            currentSelected = buttonList[index];
            currentSelected.isChangeColorOnSelect = _selectedUpdateColor;
            currentSelected.selected = true;
        }
    }

    void OnDestory()
    {
        // Destroys the ToggleButton component of each tab and empties the list.
        for (int i = 0; i < buttonList.Count; i++)
        {
            NGUITools.Destroy(buttonList[i]);
        }
        buttonList.Clear();
    }

    /// <summary>
    /// The tab is only deactivated and stays in buttonList, so the other tabs keep their indices.
    /// Indices past the end are ignored.
    /// </summary>
    public void HiddenItem(int index)
    {
        if(index < buttonList.Count)
        {
            NGUITools.SetActive(buttonList[index].gameObject, false);
            repositionNow = true;
        }
    }

    public void ShowItem(int index)
    {
        if (index < buttonList.Count)
        {
            NGUITools.SetActive(buttonList[index].gameObject, true);
            repositionNow = true;
        }
    }

    /// <summary>
    /// Throws for an index outside buttonList, unlike HiddenItem, ShowItem and ShowTips, which
    /// ignore indices past the end.
    /// </summary>
    public ToggleButton GetItem(int index)
    {
        return buttonList[index];
    }

    /// <summary>
    /// Turns on selected-size mode and resizes the current tab at once. cacheSize is not touched,
    /// so deselected tabs return to the size recorded by InitButtonList.
    /// </summary>
    public void SelectUpdateSize(int width, int height)
    {
        newSize = new Vector2(width, height);
        if (currentSelected != null)
        {
            currentSelected.UpdateButtonSize(width, height);
        }
        _selectUpdateSize = true;
    }

    public void ShowTips(int index, bool value)
    {
        if (index < buttonList.Count)
        {
            buttonList[index].ShowTips(value);
        }
    }

    public void SelectedUpdateColor(bool value)
    {
        _selectedUpdateColor = value;
        for (int i = 0; i < buttonList.Count;i++)
        {
            buttonList[i].isChangeColorOnSelect = value;
            // Assigning selected to itself runs its setter again, so the new color setting takes
            // effect on each tab's current state.
            buttonList[i].selected = buttonList[i].selected;
        }
    }

}
