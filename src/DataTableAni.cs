/*
 * Splits a list into pages of pageSize and shows them on three DataTable objects laid side by side
 * along x inside a scroll view: tableList[0] holds the previous page, [1] the current one and [2]
 * the next. Setting dataProvider queues InvalidateUpdate, which places the three tables around
 * currPage and fills each with its own copy of its slice. NextPage and PrePage rotate the list so
 * one table moves to the far side and is refilled, while the other two keep their data. Update
 * watches the clip offset during a drag and after release to turn pages. SpringToCurr or
 * SetPosToCurr then brings tableList[1] into view. With looping on, page 1 and the last page wrap
 * to each other.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DataTableAni : MonoBehaviour
{
    public int pageSize = 5; //一页数据大小
    public int springOffset = 15; //滚回去的缓冲
    public UIScrollView scroll;
    public DataTable table1;
    public DataTable table2;
    public DataTable table3;
    public MyButton nextBtn;
    public MyButton preBtn;
    /// <summary>
    /// Tables in display order. NextPage and PrePage rotate this list, so the position in it, not
    /// the table1–3 field, tells which page a table shows.
    /// </summary>
    private List<DataTable> tableList = new List<DataTable>();
    /// <summary>
    /// Width of one page: the x distance from table1 to table2, measured in Awake. halfSize is the
    /// drag distance that turns a page.
    /// </summary>
    private float oneSize;
    private float halfSize;
    /// <summary>
    /// table2's x at Awake; InvalidateUpdate places the tables at initX plus multiples of oneSize.
    /// </summary>
    private float initX;
    private List<Vector3> posList = new List<Vector3>();
    /// <summary>
    /// 1-based page number.
    /// </summary>
    private int currPage = 1;
    private System.Type _tableItemRenderer;
    public Action<int, int> pageChangeHandler;

    /// <summary>
    /// List size at the time dataProvider was set; allPage is computed in InvalidateUpdate.
    /// </summary>
    private int count;
    private int allPage;
    public Type tableItemRenderer
    {
        set
        {
            // Before Awake tableList is empty, so the type is only stored here and Awake passes it
            // on.
            _tableItemRenderer = value;
            for (int i = 0; i < tableList.Count; i++)
            {
                if (tableList[i] != null)
                {
                    tableList[i].tableItemRenderer = _tableItemRenderer;
                }
            }
        }
    }
    private bool _setDataRestePage;
    /// <summary>
    /// 是否每设置一次数据后重置页数
    /// </summary>
    public bool setDataRestePage
    {
        set
        {
            _setDataRestePage = value;
        }
        get
        {
            return _setDataRestePage;
        }
    }
    private bool _dynamicLoad;
    private bool _doReposition = true;
    private List<object> _dataProvider;
    public List<object> dataProvider
    {
        set
        {
            _dataProvider = value;
            if (_dataProvider != null)
            {
                count = _dataProvider.Count;
            }
            else
            {
                count = 0;
            }
            if (_setDataRestePage)
            {
                currPage = 1;
            }
            // The tables are refilled later through DelayUpdate, so reading them right after
            // setting still gives the old data.
            Singleton<DelayUpdate>.Instance.CallLater(InvalidateUpdate);
        }
        get
        {
            return _dataProvider;
        }
    }

    private bool dragging = false;
    private object _selectedItem;
    public object selectedItem
    {
        get
        {
            // pageSize * currPage - 1 is the last index of the current page, so this reads the
            // selection of tableList[1].
            DataTable table = GetTableByIndex(pageSize * currPage - 1);
            return table.selectedItem;
        }
        set
        {
            _selectedItem = value;
            if (_selectedItem != null)
            {
                // The item's list position picks the table holding its page; that table then
                // selects it among its built items.
                DataTable table = GetTableByIndex(_dataProvider.IndexOf(_selectedItem));//直接设置
                if (table != null)
                {
                    table.selectedItem = _selectedItem;
                }
            }
            else
            {
                // null clears the selection in all three tables.
                for (int i = 0; i < tableList.Count; i++)
                {
                    tableList[i].selectedItem = null;
                }
            }
        }
    }
    public int selectedIndex
    {
        set
        {
            DataTable table = GetTableByIndex(value);
            if (table != null)
            {
                // The table holding value gets the page-relative index, so it selects that item
                // when it loads it.
                table.selectedIndex = value % pageSize;
            }
        }
        get
        {
            // Returns the list position of the item last given to selectedItem, not of a clicked
            // item; -1 when there is none.
            if (dataProvider == null || _selectedItem == null)
            {
                return -1;
            }
            return dataProvider.IndexOf(_selectedItem);
        }
    }
    private bool isAwaked;
    void Awake()
    {
        // Guarded so InvalidateUpdate and ToPage can run it early without adding the tables twice.
        if (!isAwaked)
        {
            isAwaked = true;
            if (scroll == null)
            {
                scroll = gameObject.GetComponent<UIScrollView>();
            }
            if (scroll == null)
            {
                scroll = gameObject.AddComponent<UIScrollView>();
            }
            // table1 to table3 must be placed left to right with equal spacing, since oneSize and
            // initX come from their positions.
            tableList.Add(table1);
            tableList.Add(table2);
            tableList.Add(table3);
            initX = table2.transform.localPosition.x;
            for (int i = 0; i < tableList.Count; i++)
            {
                if (tableList[i] != null)
                {
                    tableList[i].tableItemRenderer = _tableItemRenderer;
                    // _dynamicLoad starts false and is only ever set false, so each table builds
                    // its whole page at once.
                    if (!_dynamicLoad)
                    {
                        tableList[i].CloseDynamicLoad();
                    }
                    tableList[i].UnReposition(_doReposition);
                    posList.Add(tableList[i].transform.localPosition);
                    // The handler is copied once here; later changes reach the tables only through
                    // SelectChangeHandler.
                    tableList[i].selctedChangeHandler = selctedChangeHandler;
                }
            }
            if (nextBtn != null)
            {
                nextBtn.handler = OnNextClick;
            }
            if (preBtn != null)
            {
                preBtn.handler = OnPreClick;
            }
            // These assignments replace any drag handlers the scroll view had.
            scroll.onDragStarted = OnDragStarted;
            scroll.onDragFinished = OnDragEnd;
            oneSize = table2.transform.localPosition.x - table1.transform.localPosition.x;
            halfSize = oneSize / 2;
        }
    }
    void Update()
    {
        if (dragging)
        {
            // clipOffset.x − tableList[1].x + initX measures how far the clip has moved relative
            // to the current table. While dragging, going past halfSize either way turns one page
            // if a page exists that way or looping is on.
            if ((scroll.panel.clipOffset.x - tableList[1].transform.localPosition.x + initX) > halfSize)
            {

                isChanged = true;
                if (currPage < allPage || m_circulatePage)
                {
                    currDraggedPageCount++;
                    NextPage();
                    // currDraggedPageCount counts pages turned in this drag; at two either way the
                    // drag ends early, so one drag turns at most two pages.
                    if (currDraggedPageCount >= 2)
                    {
                        OnDragEnd();
                    }
                }
            }
            else if ((scroll.panel.clipOffset.x - tableList[1].transform.localPosition.x + initX) < -halfSize)
            {
                isChanged = true;
                if (currPage > 1 || m_circulatePage)
                {
                    currDraggedPageCount--;
                    PrePage();
                    if (currDraggedPageCount <= -2)
                    {
                        OnDragEnd();
                    }
                }
            }
        }
        else if (onDragEnd)
        {
            onDragEnd = false;
            //吸附
            if ((scroll.panel.clipOffset.x - tableList[1].transform.localPosition.x + initX) > halfSize / 5)
            {
                if (currPage < allPage || m_circulatePage)
                {
                    NextPage();
                }
            }
            else if ((scroll.panel.clipOffset.x - tableList[1].transform.localPosition.x + initX) < -halfSize / 5)
            {
                if (currPage > 1 || m_circulatePage)
                {
                    PrePage();
                }
            }
            SpringToCurr();
        }
    }
    void InvalidateUpdate(params object[] args)
    {
        if (_dataProvider != null)
        {
            if (!isAwaked)
            {
                Awake();
            }
            // Integer division gives the page count: 12 items with pageSize 5 give 3 pages, and an
            // empty list gives 1 page because -1 / 5 is 0 in C#.
            allPage = ((_dataProvider.Count - 1) / pageSize) + 1;
            CheckPage();
            object[] objs = new object[pageSize];
            Vector3 pos = new Vector3(0, table1.transform.localPosition.y, 0);
            for (int i = 0; i < this.tableList.Count; i++)
            {
                // Each table's x follows from the page number, one oneSize apart: on page 3 the
                // three tables sit at initX plus oneSize, 2·oneSize and 3·oneSize.
                pos.x = initX + ((currPage + (i - 2)) * oneSize);
                this.tableList[i].transform.localPosition = pos;
            }
            int tmpCurrPage = currPage;
            // The previous page is up to pageSize items starting at (tmpCurrPage - 2) * pageSize.
            // When looping and on page 1, tmpCurrPage is allPage + 1, so the last page is shown
            // before the first.
            if (currPage - 1 > 0 || m_circulatePage)
            {

                if (currPage - 1 <= 0)
                {
                    tmpCurrPage = allPage + 1;
                }
                else
                {
                    tmpCurrPage = currPage;
                }


                if (tmpCurrPage > 1)
                {
                    NGUITools.SetActiveSelf(tableList[0].gameObject, true);
                    // At most pageSize items are copied, so on a short page the rest of objs stays
                    // null.
                    _dataProvider.CopyTo((tmpCurrPage - 2) * pageSize, objs, 0, Math.Min(count - (tmpCurrPage - 2) * pageSize, pageSize));
                    tableList[0].dataProvider = objs;
                }
                else
                {
                    tableList[0].dataProvider = new object[0];
                }

            }
            else
            {
                NGUITools.SetActiveSelf(tableList[0].gameObject, false);
            }
            if (currPage > allPage && !m_circulatePage)
            {
                NGUITools.SetActiveSelf(tableList[1].gameObject, false);
            }
            else
            {

                if (currPage > allPage)
                {
                    tmpCurrPage = 1;
                }
                else
                {
                    tmpCurrPage = currPage;
                }

                // The current table gets the slice starting at (page − 1) · pageSize, or an empty
                // array when the list is empty.
                if (_dataProvider.Count > 0)
                {
                    NGUITools.SetActiveSelf(tableList[1].gameObject, true);
                    objs = new object[pageSize];
                    _dataProvider.CopyTo((tmpCurrPage - 1) * pageSize, objs, 0, Math.Min(_dataProvider.Count - (tmpCurrPage - 1) * pageSize, pageSize));
                    tableList[1].dataProvider = objs;
                }
                else
                {
                    tableList[1].dataProvider = new object[0];
                }
            }
            // The next table shows page currPage + 1, or page 1 when looping past the end; without
            // looping it is hidden on the last page. Each table gets its own new array.
            if (currPage + 1 > allPage && !m_circulatePage)
            {
                NGUITools.SetActiveSelf(tableList[2].gameObject, false);
            }
            else
            {
                if (currPage + 1 > allPage)
                {
                    tmpCurrPage = 1;
                }
                else
                {
                    tmpCurrPage = currPage + 1;
                }
                if (_dataProvider.Count > 0)
                {
                    NGUITools.SetActiveSelf(tableList[2].gameObject, true);
                    objs = new object[pageSize];
                    _dataProvider.CopyTo((tmpCurrPage - 1) * pageSize, objs, 0, Math.Min(_dataProvider.Count - (tmpCurrPage - 1) * pageSize, pageSize));
                    tableList[2].dataProvider = objs;
                }
                else
                {
                    tableList[2].dataProvider = new object[0];
                }
            }
            //注意，这里并没有与SpringToCurr()重复，是为了解决在界面还没有update时刷新数据而出现滚动条位置不正确的问题
            SetPosToCurr();
            PageChange();
        }
    }
    //下一页数据
    public void NextPage()
    {
        // index is the zero-based page that will sit after the new current page. With 3 pages:
        // moving to page 2 loads index 2 (page 3); moving to page 3 loads index 0; moving past 3
        // sets currPage to 1 and loads index 1. The last check covers a single page.
        if (m_circulatePage)
        {
            currPage++;
            int index = currPage;

            if (currPage == allPage)
            {
                index = 0;
            }
            if (currPage > allPage)
            {
                currPage = 1;
                index = 1;
            }
            if (index >= allPage)
            {
                index = 0;
            }
            // With an empty list currPage has already changed, but no table is rotated or filled.
            if (_dataProvider.Count < 1)
            {
                return;
            }
            // The previous-page table goes to the end of the list, oneSize right of the new
            // current table, and is refilled.
            DataTable table = tableList[0];
            tableList.RemoveAt(0);
            tableList.Add(table);
            table.transform.localPosition = tableList[1].transform.localPosition + new Vector3(oneSize, 0, 0);
            NGUITools.SetActiveSelf(table.gameObject, true);
            object[] objs = new object[pageSize];
            _dataProvider.CopyTo((index) * pageSize, objs, 0, Math.Min(_dataProvider.Count - (index) * pageSize, pageSize));
            table.dataProvider = objs;
            PageChange();
        }
        else
        {
            // Without looping, nothing happens on the last page. The rotated table shows
            // zero-based page currPage, or is hidden when no page follows.
            if (currPage < allPage)
            {
                currPage++;
                DataTable table = tableList[0];
                tableList.RemoveAt(0);
                tableList.Add(table);
                table.transform.localPosition = tableList[1].transform.localPosition + new Vector3(oneSize, 0, 0);
                if (currPage + 1 <= allPage)
                {
                    NGUITools.SetActiveSelf(table.gameObject, true);
                    object[] objs = new object[pageSize];
                    _dataProvider.CopyTo((currPage) * pageSize, objs, 0, Math.Min(count - (currPage) * pageSize, pageSize));
                    table.dataProvider = objs;
                }
                else
                {
                    NGUITools.SetActiveSelf(table.gameObject, false);
                }
                PageChange();
            }
        }

    }
    //上一页数据
    public void PrePage()
    {
        if (m_circulatePage)
        {
            currPage--;
            // index is the zero-based page before the new current page. With 3 pages: moving to
            // page 1 loads index 2; going below 1 sets currPage to 3 and loads index 1; moving to
            // page 3 loads index 0. Negative results, as with one page, become 0.
            int index = currPage;
            if (index < 1)
            {
                index = allPage - 2;
                currPage = allPage;
            }
            else if (index < 2)
            {
                index = allPage - 1;
            }
            else
            {
                index -= 2;
            }
            if (index < 0)
            {
                index = 0;
            }
            if (_dataProvider.Count < 1)
            {
                return;
            }
            // The next-page table moves to the front, oneSize left of the new current table, and
            // is refilled.
            DataTable table = tableList[2];
            tableList.RemoveAt(2);
            tableList.Insert(0, table);
            table.transform.localPosition = tableList[1].transform.localPosition - new Vector3(oneSize, 0, 0);
            NGUITools.SetActiveSelf(table.gameObject, true);
            object[] objs = new object[pageSize];
            _dataProvider.CopyTo((index) * pageSize, objs, 0, Math.Min(_dataProvider.Count - (index) * pageSize, pageSize));
            table.dataProvider = objs;
            PageChange();
        }
        else
        {
            if (currPage > 1)
            {
                currPage--;
                DataTable table = tableList[2];
                tableList.RemoveAt(2);
                tableList.Insert(0, table);
                table.transform.localPosition = tableList[1].transform.localPosition - new Vector3(oneSize, 0, 0);
                if (currPage > 1)
                {
                    NGUITools.SetActiveSelf(table.gameObject, true);
                    object[] objs = new object[pageSize];
                    // Every page before the current one is full, so a whole pageSize is copied
                    // without a Math.Min bound.
                    _dataProvider.CopyTo(((currPage - 2) * pageSize), objs, 0, pageSize);
                    table.dataProvider = objs;
                }
                else
                {
                    NGUITools.SetActiveSelf(table.gameObject, false);
                }
                PageChange();
            }
        }
    }
    private bool onDragEnd = false;
    private bool isChanged = false;
    private int currDraggedPageCount;
    void OnDragStarted()
    {
        // Counters and flags start fresh for each drag.
        currDraggedPageCount = 0;
        onDragEnd = false;
        isChanged = false;
        dragging = true;
    }
    void OnDragEnd()
    {
        // If no page turned during the drag, the next Update decides about snapping; otherwise the
        // panel springs now. A call after dragging has stopped with no page turned does nothing.
        if (!isChanged)
        {
            if (dragging)
            {
                onDragEnd = true;
                dragging = false;
            }
        }
        else
        {
            dragging = false;
            SpringToCurr();
        }
    }
    public Action<object> selctedChangeHandler;
    public void SpringToCurr()
    {
        // The target x is −(table x + halfSize − springOffset), rounded, with y 0. Example: table
        // x 1200, halfSize 300, springOffset 15 give panel x −1485. SpringPanel animates toward it
        // with strength 30.
        Vector3 pos = tableList[1].transform.localPosition;
        pos.y = 0;
        pos.x = pos.x + halfSize - springOffset;
        Vector3 vec = -pos;
        vec.x = Mathf.Round(vec.x);
        vec.y = Mathf.Round(vec.y);
        SpringPanel.Begin(scroll.panel.gameObject, vec, 30, OnSpringFinish);
    }


    public void SetPosToCurr()
    {
        // Same target as SpringToCurr but set at once; the clip offset is set to the opposite of
        // the position so the clipped area follows the panel.
        Vector3 pos = tableList[1].transform.localPosition;
        pos.y = 0;
        pos.x = pos.x + halfSize - springOffset;
        Vector3 vec = -pos;
        vec.x = Mathf.Round(vec.x);
        vec.y = Mathf.Round(vec.y);
        scroll.panel.gameObject.transform.localPosition = vec;
        scroll.panel.clipOffset = -vec;
    }
    void OnSpringFinish()
    {
    }
    /// <summary>
    /// 滚动到指定页数，仅单页滚动效果
    /// </summary>
    public void ToPage(int page)
    {
        // When looping, a page out of range wraps round as in CheckPage; the loop below would
        // never reach it.
        if (m_circulatePage && (page < 1 || page > allPage))
        {
            page = page < 1 ? allPage : 1;
        }
        if (page != currPage)
        {
            if (!isAwaked)
            {
                Awake();
            }
            int lastPage = currPage;
            // Pages turn one at a time. The loop stops if a step leaves currPage unchanged, as at
            // either end without looping. Only the final position is animated.
            while (currPage != page)
            {
                if (currPage < page)
                {
                    NextPage();
                }
                else
                {
                    PrePage();
                }
                if (currPage == lastPage)
                {
                    break;
                }
                lastPage = currPage;
            }
            SpringToCurr();
        }
    }
    void CheckPage()
    {
        // Out-of-range page numbers wrap to the other end when looping and are clamped otherwise;
        // allPage must already be set.
        if (currPage < 1)
        {
            if (m_circulatePage)
            {
                currPage = allPage;
            }
            else
            {
                currPage = 1;
            }
        }
        if (currPage > allPage)
        {
            if (m_circulatePage)
            {
                currPage = 1;
            }
            else
            {
                currPage = allPage;
            }
        }
    }

    /// <summary>
    /// 关闭二次动态加载 交给程序员直接处理动态
    /// </summary>
    public void CloseDynamicLoad()
    {
        this._dynamicLoad = false;
    }
    public void UpdateItem(object data, int index)
    {
        // index must not be negative. The list entry is replaced, and the table showing that
        // index, if any, is given index % pageSize.
        if (index < _dataProvider.Count)
        {
            _dataProvider[index] = data;
            DataTable table = GetTableByIndex(index);
            if (table != null)
            {
                table.UpdateItem(data, index % pageSize);
            }
        }
    }
    public GameObject GetTableItem(int index)
    {
        // null when the index lies outside the three shown pages.
        DataTable table = GetTableByIndex(index);
        if (table != null)
        {
            return table.GetTableItem(index % pageSize);
        }
        return null;
    }
    DataTable GetTableByIndex(int index)
    {
        // sIndex is the first list index of the current page, and the pageSize windows before, at
        // and after it map to the three tables. Example: pageSize 5, page 3 gives sIndex 10, so
        // 5–9 map to [0], 10–14 to [1], 15–19 to [2], others to null.
        int sIndex = (currPage - 1) * pageSize;
        if (index >= sIndex - pageSize && index < sIndex)
        {
            return tableList[0];
        }
        else if (index >= sIndex && index < sIndex + pageSize)
        {
            return tableList[1];
        }
        else if (index >= sIndex + pageSize && index < sIndex + pageSize * 2)
        {
            return tableList[2];
        }
        return null;
    }
    void PageChange()
    {
        if (pageChangeHandler != null)
        {
            pageChangeHandler(currPage, allPage);
        }
    }

    public void DontRepositionOnUpdate(bool update = false)
    {
        // Uses the table1–3 fields directly, whatever order tableList is in.
        this.table1.UnRepositionWhenUpdateItem(update);
        this.table2.UnRepositionWhenUpdateItem(update);
        this.table3.UnRepositionWhenUpdateItem(update);
    }
    /// <summary>
    /// 是否循环
    /// </summary>
    private bool m_circulatePage = false;
    public void SetCirculatePage(bool circulate)
    {
        // Only the flag changes; tables keep their layout and data until the next
        // InvalidateUpdate.
        if (circulate != m_circulatePage)
        {
            m_circulatePage = circulate;
        }
    }
    /// <summary>
    /// 重置选择项 如果有选择项 点击相同项不会触发选择事件
    /// </summary>
    public void ResetSelected()
    {
        // Clearing _selectedItem makes selectedIndex return -1.
        _selectedItem = null;
        for (int i = 0; i < tableList.Count; i++)
        {
            if (tableList[i] != null)
            {
                tableList[i].ResetSelected();
            }
        }
    }
    private void OnNextClick(MyButton click)
    {
        // Buttons turn one page and then animate to it.
        NextPage();
        SpringToCurr();
    }
    private void OnPreClick(MyButton click)
    {
        PrePage();
        SpringToCurr();
    }

    /// <summary>
    /// 获取当前页数数据
    /// </summary>
    /// <returns></returns>
    public object[] GetCurrpageData()
    {
        // Arrays that this class gives the tables are pageSize long, with nulls after the last
        // item of a short page.
        DataTable table = GetTableByIndex(pageSize * currPage - 1);
        if (table != null)
        {
            return table.dataProvider;
        }
        return null;
    }
    public void Reposition(bool value)
    {
        // Stored for the tables set up in Awake and forwarded to the tables already in the list.
        _doReposition = value;
        for (int i = 0; i < tableList.Count; i++)
        {
            if (tableList[i] != null)
            {
                tableList[i].UnReposition(value);
            }
        }
    }
    public void SelectChangeHandler(Action<object> action)
    {
        // Replaces the handler on each table now; the selctedChangeHandler field itself is read
        // only in Awake.
        for (int i = 0; i < tableList.Count; i++)
        {
            if (tableList[i] != null)
            {
                tableList[i].selctedChangeHandler = action;
            }
        }
    }
}
