/*
 * Builds a grid of items for an array of data objects inside an NGUI clipped panel, creating them
 * over several deferred calls rather than all at once. Setting dataProvider starts a load. On the
 * first set after OnEnable, it first moves the panel so the row of eIndex shows. Otherwise it
 * reloads in place. DataTableUpdate then alternates forward and backward batches around the start
 * index, queuing itself again through DelayUpdate until both directions are done. Built items stay
 * in itemDic by data index and are reused for later data, and once loading ends WrapContent keeps
 * only items near the clip area active on every clip move. Clicks, loading and the public setters
 * all share the selection kept in currentSelected and selectedIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataTable2 : UITable
{
    /// <summary>
    /// Number of AddItem attempts in one DataTableUpdate call while dynamic loading is on; with it
    /// off the batch size is dataCount instead.
    /// </summary>
    public int preFrameCount = 10;
    public GameObject tableItem;
    /// <summary>
    /// Component type added to every new item by InitItem; AddItem and the selection code cast it
    /// to IDataRenderer.
    /// </summary>
    public Type tableItemRenderer;
    /// <summary>
    /// Data index whose item is selected when AddItem builds or refills it; -1 matches no index.
    /// </summary>
    public int selectedIndex = -1;
    public int itemH;
    public int itemW;
    public bool isHorizontal;
    /// <summary>
    /// Called with the selected data whenever SetSelectedRenderer makes a renderer current, which
    /// happens on clicks and when a loaded item's index equals selectedIndex.
    /// </summary>
    public Action<object> selctedChangeHandler;
    public bool isOpenData = false;//是否是第一次显示

    /// <summary>
    /// Panel position and clip offset saved by Reposition; SetDataTable and DragFinished place the
    /// panel relative to this baseline.
    /// </summary>
    Vector3 m_panelPos;
    Vector2 m_panel_clip;

    /// <summary>
    /// Built items keyed by data index. Entries are never removed, so an item made for one data set
    /// is reused when a later set reaches the same index.
    /// </summary>
    Dictionary<int, GameObject> itemDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Next index to load going backward (counts down) and going forward (counts up); they return
    /// to -1 and 0 once loading has finished.
    /// </summary>
    int bIndex;
    int eIndex;
    int itemCount;
    int dataCount;
    /// <summary>
    /// False while loading, so WrapContent does nothing until every item in range exists.
    /// </summary>
    bool cullContent;
    private object[] _dataProvider;
    IDataRenderer currentSelected;
    /// <summary>
    /// Flipped at the start of each DataTableUpdate call; the dataProvider setter sets it true so
    /// the first batch runs forward.
    /// </summary>
    private bool isBeginAdd = true;
    private Vector4 beginPos = new Vector4(0, 0, 0, 0);
    /// <summary>
    /// Set through Interface; when true, DragStarted arms the snapping done in DragFinished.
    /// </summary>
    private bool _isAdsorb;
    private bool dragEnd;
    private bool _dynamicLoad = true;
    private bool _doReposition = true;
    private bool _repositionWhenUpdateItem;
    void Awake()
    {
        // A columns value of 0 would make the index divisions in InitIndex and AddItem divide by
        // zero, so it becomes 1.
        if (columns == 0) columns = 1;
        Init();
        Reposition();
        _enable = true;
    }
    /// <summary>
    /// The base Start is not called, so setup is left to Awake.
    /// </summary>
    protected override void Start()
    {
    }
    public object[] dataProvider
    {
        set
        {
            _dataProvider = value;
            dataCount = _dataProvider != null ? _dataProvider.Length : 0;
            itemCount = itemDic.Values.Count;
            isBeginAdd = true;
            // After OnEnable, the old selection is cleared and loading goes through SetDataTable,
            // which first scrolls the panel to eIndex; otherwise every built item is hidden and
            // loading restarts at once from the current indices.
            if (isOpenData)
            {
                if (currentSelected != null)
                {
                    currentSelected.SetSelected(false);
                    currentSelected = null;
                }
                Singleton<DelayUpdate>.Instance.CallLater(SetDataTable);
                isOpenData = false;
            }
            else
            {
                foreach (var item in itemDic.Values)
                {
                    NGUITools.SetActive(item, false);
                }
                DataTableUpdate();
            }
        }
        get
        {
            return _dataProvider;
        }
    }
    public void InitIndex(int index = 0, int myselectIndex = -1)
    {
        // Loading starts at the first item of the row of index and grows outward: eIndex counts up
        // from there, bIndex counts down from the item before. InitIndex(7) with 3 columns gives
        // eIndex 6 and bIndex 5.
        eIndex = index / columns * columns;
        bIndex = eIndex - 1;
        // Only stored here; AddItem selects the item at this index when it loads it.
        selectedIndex = myselectIndex;
    }
    //初始化数据表
    void SetDataTable(params object[] list)
    {
        // Clip offset and panel position move by the same amount in opposite directions, which
        // scrolls the content so the row of eIndex sits where row 0 sat. Example: itemH 50,
        // columns 3, eIndex 6 gives 2 rows, so clip y goes down 100 and the panel goes up 100.
        if (isHorizontal)
        {
            mPanel.clipOffset = m_panel_clip + new Vector2(itemW * (eIndex / columns), 0);
            mPanel.transform.localPosition = m_panelPos - new Vector3(itemW * (eIndex / columns), 0);
        }
        else
        {
            mPanel.clipOffset = m_panel_clip - new Vector2(0, itemH * (eIndex / columns));
            mPanel.transform.localPosition = m_panelPos + new Vector3(0, itemH * (eIndex / columns));
        }
        // Items are hidden and the load is queued as a separate call, so it starts after the panel
        // has moved.
        foreach (var item in itemDic.Values)
        {
            NGUITools.SetActive(item, false);
        }
        Singleton<DelayUpdate>.Instance.CallLater(DataTableUpdate);
    }
    void DataTableUpdate(params object[] list)
    {
        // An inactive table neither loads nor queues itself again; the remaining range stays in
        // bIndex and eIndex.
        if (gameObject.activeInHierarchy)
        {
            cullContent = false;
            // Batches alternate direction: forward from eIndex, then backward from bIndex.
            // Example: 25 items, preFrameCount 10, start 0: the calls add 0–9, nothing, 10–19,
            // nothing, 20–24, and loading finishes in that last call.
            isBeginAdd = !isBeginAdd;
            if (isBeginAdd)
            {
                // A start beyond a shorter data set counts down from the last item.
                bIndex = Math.Min(bIndex, dataCount - 1);
                for (int i = 0; i < (_dynamicLoad ? preFrameCount : dataCount); i++)
                {
                    if (bIndex >= 0 && bIndex < dataCount)
                    {
                        AddItem(bIndex--, true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < (_dynamicLoad ? preFrameCount : dataCount); i++)
                {
                    if (eIndex < dataCount)
                    {
                        AddItem(eIndex++, false);
                    }
                }
            }
            // Another call is queued while either direction has indices left.
            if (bIndex >= 0 || eIndex < dataCount)
            {
                Singleton<DelayUpdate>.Instance.CallLater(DataTableUpdate);
            }
            else
            {
                // Indices return to the start, so a later plain data set loads from index 0.
                // Culling is switched on and run once, and the scroll view's press is ended.
                bIndex = -1;
                eIndex = 0;
                Singleton<PopUpManager>.Instance.UpdateDepths(gameObject);
                cullContent = true;
                WrapContent();
                UIScrollView sw = NGUITools.FindInParents<UIScrollView>(gameObject);
                if (sw != null)
                {
                    sw.Press(false);
                }
            }
        }
    }
    [ContextMenu("Execute")]
    public override void Reposition()
    {
        // With _doReposition off, the base layout is skipped but the baseline, clip hook and drag
        // hooks are still refreshed.
        if (_doReposition)
        {
            base.Reposition();
        }
        if (mPanel != null)
        {
            // Saved after base.Reposition, so the baseline is the panel state that SetDataTable
            // and DragFinished offset from.
            m_panelPos = mPanel.transform.localPosition;
            m_panel_clip = mPanel.GetComponent<UIPanel>().clipOffset;

            // Removed first, so calling Reposition more than once keeps a single handler.
            mPanel.onClipMove -= OnMove;
            mPanel.onClipMove += OnMove;

            UIScrollView sw = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (sw != null)
            {
                // These are assignments, so they replace any drag handlers the scroll view had.
                // The scroll direction also sets isHorizontal, overriding the inspector value.
                sw.onDragStarted = DragStarted;
                sw.onDragFinished = DragFinished;
                if (sw.movement == UIScrollView.Movement.Horizontal)
                {
                    isHorizontal = true;
                }
                else
                {
                    isHorizontal = false;
                }
            }
        }
    }
    /// <summary>
    /// 更新某一个数据
    /// </summary>
    public void UpdateItem(object data, int index)
    {
        GameObject item;
        itemDic.TryGetValue(index, out item);
        // An item that is not built yet only gets its data changed, and it shows when it is
        // created. A built item also has its renderer updated at once.
        _dataProvider[index] = data;
        if (item != null)
        {
            (item.GetComponent(typeof(IDataRenderer)) as IDataRenderer).data = data;
            Singleton<PopUpManager>.Instance.UpdateDepths(gameObject);
            if (_repositionWhenUpdateItem)
            {
                Reposition();
            }
        }
    }

    /// <summary>
    /// 选中项的数据；赋值时选中数据相同的已建项（不触发回调），null 取消选中
    /// </summary>
    public object selectedItem
    {
        get
        {
            return currentSelected != null ? currentSelected.data : null;
        }
        set
        {
            // null clears the selection through ResetSelected.
            if (value == null)
            {
                ResetSelected();
                return;
            }
            // Only built items inside the current data count are searched, in dictionary order.
            // The first whose data Equals value is highlighted through SetItemVisble, which does
            // not call selctedChangeHandler. With no match the selection stays as it was.
            foreach (var pair in itemDic)
            {
                IDataRenderer render = pair.Value != null ? pair.Value.GetComponent(typeof(IDataRenderer)) as IDataRenderer : null;
                if (pair.Key < dataCount && render != null && value.Equals(render.data))
                {
                    SetItemVisble(pair.Key, true);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 关闭分帧加载，一次建好全部项
    /// </summary>
    public void CloseDynamicLoad()
    {
        // Read on each DataTableUpdate call; with it off each call tries dataCount indices, so a
        // load from index 0 finishes in one call.
        _dynamicLoad = false;
    }

    /// <summary>
    /// 是否执行表格自身的排列
    /// </summary>
    public void UnReposition(bool doReposition)
    {
        // Only decides whether Reposition runs the base layout.
        _doReposition = doReposition;
    }

    public GameObject GetTableItem(int index)
    {
        // Null when the item for that index has not been built yet.
        GameObject go;
        itemDic.TryGetValue(index, out go);
        return go;
    }

    /// <summary>
    /// 更新某一项后是否重新排列
    /// </summary>
    public void UnRepositionWhenUpdateItem(bool reposition)
    {
        // Read by UpdateItem after it refreshes a built item.
        _repositionWhenUpdateItem = reposition;
    }

    /// <summary>
    /// 取消选中，再点同一项也会触发回调
    /// </summary>
    public void ResetSelected()
    {
        if (currentSelected != null)
        {
            currentSelected.SetSelected(false);
            currentSelected = null;
        }
        // With -1, no later AddItem reselects an item.
        selectedIndex = -1;
    }

    public void Interface(bool isAdsorb = false)
    {
        // Turns snapping in DragFinished on or off; calling it with no argument turns it off.
        _isAdsorb = isAdsorb;
    }
    void AddItem(int index, bool isInsert = false)
    {
        GameObject item;
        itemDic.TryGetValue(index, out item);
        // A new item is created, hooked up by InitItem and placed from its grid cell; an existing
        // one keeps its position. Vertical example: itemW 100, itemH 50, columns 2, index 5 gives
        // column 1, row 2 and position (150, -125). Horizontal tables run rows along x and columns
        // upward along y.
        if (item == null)
        {
            item = GameObject.Instantiate(tableItem) as GameObject;
            itemDic.Add(index, item);
            InitItem(item, index);
            int column = index % columns;
            int row = index / columns;
            if (isHorizontal)
            {
                item.transform.localPosition = new Vector3(itemW / 2 + itemW * row, -itemH / 2 + itemH * column, 0);

            }
            else
            {
                item.transform.localPosition = new Vector3(itemW / 2 + itemW * column, -itemH / 2 - itemH * row, 0);
            }
        }
        NGUITools.SetActive(item, true);
        //初始化赋值
        IDataRenderer render = item.GetComponent(typeof(IDataRenderer)) as IDataRenderer;

        // The highlight is cleared before new data is set so a reused item does not keep an old
        // selection; a matching selectedIndex then selects it again and calls
        // selctedChangeHandler.
        render.SetSelected(false);
        render.data = _dataProvider[index];
        if (selectedIndex == index)
        {
            SetSelectedRenderer(render);
        }
    }

    void WrapContent()
    {
        if (cullContent)
        {
            // The corners are converted into this table's local space, where item positions are
            // set. Corners 0 and 2 give the low and high bounds.
            Vector3[] corners = mPanel.worldCorners;

            for (int i = 0; i < 4; ++i)
            {
                Vector3 v = corners[i];
                v = transform.InverseTransformPoint(v);
                corners[i] = v;
            }
            if (isHorizontal)
            {
                // An item stays active if its position lies within one item size beyond the clip
                // edges. Example: clip y from -300 to 0 with itemH 50 keeps items with y between
                // -350 and 50. Items that are being pressed are left as they are.
                float min = corners[0].x - itemW;
                float max = corners[2].x + itemW;
                GameObject go;
                for (int i = 0; i < dataCount; i++)
                {
                    itemDic.TryGetValue(i, out go);
                    if (go != null && !UICamera.IsPressed(go))
                    {
                        NGUITools.SetActive(go, go.transform.localPosition.x > min && go.transform.localPosition.x < max, false);
                    }
                }
            }
            else
            {
                float min = corners[0].y - itemH;
                float max = corners[2].y + itemH;

                GameObject go;
                for (int i = 0; i < dataCount; i++)
                {
                    itemDic.TryGetValue(i, out go);
                    if (go != null && !UICamera.IsPressed(go))
                    {
                        NGUITools.SetActive(go, go.transform.localPosition.y > min && go.transform.localPosition.y < max, false);
                    }
                }
            }
            // The first and last items are forced active whatever the clip shows, so both ends of
            // the list stay present.
            if (dataCount > 0)
            {
                GameObject go;
                itemDic.TryGetValue(0, out go);
                if (go != null)
                {
                    NGUITools.SetActive(go, true);
                }
                itemDic.TryGetValue(dataCount - 1, out go);
                if (go != null)
                {
                    NGUITools.SetActive(go, true);
                }
            }
        }
    }

    /// <summary>
    /// Want to update the wrapped content when the panel moves? Hook this delegate.
    /// </summary>

    protected virtual void OnMove(UIPanel panel) { WrapContent(); }

    /// <summary>
    /// Sets up a new item: parent, renderer component, a name equal to its data index, and a click
    /// listener.
    /// </summary>
    void InitItem(GameObject item, int index = 0)
    {
        Engine.GameTools.SetParent(transform, item);
        IDataRenderer render = item.AddComponent(tableItemRenderer) as IDataRenderer;
        render.SetSelected(false);
        item.name = index.ToString();
        UIEventListener listener = item.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = item.AddComponent<UIEventListener>();
        }
        // Each new item is a fresh copy, so the handler is added once, also to a listener the
        // prefab already has.
        listener.onClick += ItemClickHandler;
    }

    void ItemClickHandler(GameObject go)
    {
        // The clicked item's index is found by searching itemDic for the object. The callback
        // fires even when the same item is clicked again.
        IDataRenderer render = go.GetComponent(typeof(IDataRenderer)) as IDataRenderer;
        foreach (var pair in itemDic)
        {
            if (pair.Value == go)
            {
                selectedIndex = pair.Key;
                break;
            }
        }
        SetSelectedRenderer(render);
    }
    void SetSelectedRenderer(IDataRenderer renderer)
    {
        // A null renderer changes nothing; otherwise the previous highlight is cleared first, so
        // only one item shows as selected.
        if (renderer != null)
        {
            if (currentSelected != null)
            {
                currentSelected.SetSelected(false);
            }
            currentSelected = renderer;
            currentSelected.SetSelected(true);
            if (selctedChangeHandler != null)
            {
                selctedChangeHandler(currentSelected.data);
            }
        }
    }
    //更新选中状态
    public void SetItemVisble(int index, bool value)
    {
        // A negative index means the stored selectedIndex. Turning an item on makes it current and
        // moves selectedIndex to it. Turning it off only clears the highlight and leaves
        // currentSelected and selectedIndex unchanged. No callback is called.
        if (index < 0)
        {
            index = selectedIndex;
        }
        GameObject go;
        itemDic.TryGetValue(index, out go);
        if (go != null)
        {
            IDataRenderer render = go.GetComponent(typeof(IDataRenderer)) as IDataRenderer;
            if (render != null)
            {
                if (value && currentSelected != null)
                {
                    currentSelected.SetSelected(false);
                }
                render.SetSelected(value);
                if (value)
                {
                    currentSelected = render;
                    selectedIndex = index;
                }
            }
        }
    }
    private void DragFinished()
    {
        //拖拽结束 调整位置
        if (dragEnd)
        {
            // The drag direction comes from how far the clip region moved since DragStarted. No
            // movement means no snapping. Rows are counted from m_panel_clip, the clip offset kept
            // with m_panelPos, so clip and panel move together as in SetDataTable.
            Vector4 delta = mPanel.finalClipRegion - beginPos;
            if (isHorizontal)
            {
                if (delta.x < 0)
                {
                    //向左
                    float val = mPanel.clipOffset.x - m_panel_clip.x;

                    // Moving back: tmpIndex is the whole number of columns between the baseline
                    // and the left clip edge, so the left edge snaps to a column start. Example:
                    // itemW 100 and a clip 250 past the baseline give 2 and an offset of baseline
                    // + 200.
                    int tmpIndex = (int)val / itemW;
                    mPanel.clipOffset = m_panel_clip + new Vector2(itemW * tmpIndex, 0);
                    mPanel.transform.localPosition = m_panelPos - new Vector3(itemW * tmpIndex, 0);
                }
                else if (delta.x > 0)
                {
                    float val = mPanel.clipOffset.x + mPanel.width - m_panel_clip.x;

                    // Moving forward: the right clip edge is raised to the next column boundary
                    // and the clip is placed so its right edge lands there. Example: itemW 100,
                    // width 450, offset 120 past the baseline give val 570, tmpIndex 6 and an
                    // offset of 600 − 450 = 150.
                    int tmpIndex = (int)val / itemW+1;
                    mPanel.clipOffset = m_panel_clip + new Vector2(itemW * tmpIndex - mPanel.width, 0);
                    mPanel.transform.localPosition = m_panelPos - new Vector3(itemW * tmpIndex - mPanel.width, 0);
                }

            }
            else
            {
                // Vertical snapping works the same way with y reversed, since content grows
                // downward: rows are counted by how far the clip has gone below the baseline.
                if (delta.y > 0)
                {
                    float val = -mPanel.clipOffset.y + m_panel_clip.y;
                    int tmpIndex = (int)val / itemH;
                    mPanel.clipOffset = m_panel_clip - new Vector2(0, itemH * tmpIndex);
                    mPanel.transform.localPosition = m_panelPos + new Vector3(0, itemH * tmpIndex);
                }
                else if (delta.y < 0)
                {
                    float val = -mPanel.clipOffset.y + mPanel.height + m_panel_clip.y;
                    int tmpIndex = (int)val / itemH+1;
                    mPanel.clipOffset = m_panel_clip - new Vector2(0, itemH * tmpIndex - mPanel.height);
                    mPanel.transform.localPosition = m_panelPos + new Vector3(0, itemH * tmpIndex - mPanel.height);
                } 
            }
            // Culling runs again for the snapped position, and snapping is disarmed until the next
            // DragStarted.
            WrapContent();
            dragEnd = false;
        }
    }
    /// <summary>
    /// 拖动开始
    /// </summary>
    private void DragStarted()
    {
        if (_isAdsorb)
        {
            // The clip region is stored so DragFinished can tell which way the drag went.
            beginPos = mPanel.finalClipRegion;
            dragEnd = true;
        }
    }
    private void OnEnable()
    {
        // Makes the next dataProvider set go through SetDataTable.
        isOpenData = true;
   }
    private void OnDisable()
    {
        // Resets the load start to index 0 and clears selectedIndex, so the next display starts at
        // the top unless InitIndex is called again first.
        InitIndex();
    }
}
