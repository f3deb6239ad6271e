/*
 * Builds a three-table DataTableAni over twelve items and checks page turning by buttons, by drags
 * and with looping, along with item updates and selection by data index. The three tables are
 * recycled as pages, Page summarises one as its x position and item data, and page changes and
 * selections are recorded in lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataTableAniTests : SceneTest
{
    List<int> pages = new List<int>();
    List<object> picked = new List<object>();

    DataTableAni Build(bool loop = false)
    {
        // One tree made active together, as a prefab is: the carousel wakes before its tables.
        GameObject root = new GameObject("ani");
        root.SetActive(false);
        root.AddComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 500, 200);
        root.AddComponent<UIScrollView>();
        DataTableAni a = root.AddComponent<DataTableAni>();
        DataTable[] t = new DataTable[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject go = new GameObject("t" + i);
            go.transform.parent = root.transform;
            // Tables start 500 apart, the clip width, at x -735, -235 and 265.
            go.transform.localPosition = new Vector3(-735 + 500 * i, 0, 0);
            t[i] = go.AddComponent<DataTable>();
            t[i].tableItem = new GameObject("item");
            t[i].tableItem.SetActive(false);
            t[i].itemW = t[i].itemH = 100;
        }
        a.table1 = t[0];
        a.table2 = t[1];
        a.table3 = t[2];
        a.nextBtn = Make<MyButton>("next");
        a.preBtn = Make<MyButton>("pre");
        root.SetActive(true);
        a.tableItemRenderer = typeof(DataTable2Tests.Item);
        a.pageChangeHandler = (p, all) => pages.Add(p);
        // Handlers and loop mode are set after activation and before the data that fills the
        // pages.
        a.SelectChangeHandler(picked.Add);
        a.SetCirculatePage(loop);
        List<object> data = new List<object>();
        for (int i = 0; i < 12; i++) data.Add("d" + i);
        a.dataProvider = data;
        // A few frames let the tables build their items.
        Host.Steps(5);
        return a;
    }

    static string Page(DataTable t)
    {
        // 'off:' marks an inactive table; otherwise the x position, then each child's data.
        string s = t.gameObject.activeSelf ? t.transform.localPosition.x + ":" : "off:";
        foreach (Transform c in t.transform) s += " " + c.GetComponent<DataTable2Tests.Item>().data;
        return s;
    }

    static void Drag(DataTableAni a, float dx, int frames)
    {
        a.scroll.SendMessage("OnPress", true);
        a.scroll.SendMessage("OnDrag", new Vector2(dx, 0));
        Host.Steps(frames);
        a.scroll.SendMessage("OnPress", false);
        // Twenty frames after release give the panel time to spring to rest.
        Host.Steps(20);
    }

    [Fact]
    public void ButtonsTurnPagesAndSpringThePanel()
    {
        DataTableAni a = Build();
        // Without looping the first page has nothing before it, so table1 starts hidden; five
        // items per page make three pages of the 12.
        Assert.Equal("off:", Page(a.table1));
        Assert.Equal("-235: d0 d1 d2 d3 d4", Page(a.table2));
        Assert.Equal("265: d5 d6 d7 d8 d9", Page(a.table3));
        a.nextBtn.SendMessage("OnClick");
        // A click moves the spare table past the right edge with the last page at once, before the
        // panel has sprung.
        Assert.Equal("765: d10 d11", Page(a.table1));
        Assert.Equal(new object[] { "d5", "d6", "d7", "d8", "d9" }, a.GetCurrpageData());
        Host.Steps(20);
        // After springing the panel sits one page width along: position -500, clip offset +500.
        Assert.Equal(new Vector3(-500, 0, 0), a.scroll.panel.transform.localPosition);
        Assert.Equal(new Vector2(500, 0), a.scroll.panel.clipOffset);
        a.nextBtn.SendMessage("OnClick");
        a.nextBtn.SendMessage("OnClick");
        // On the last page table2 is hidden, and the extra click there adds no page to the list
        // below.
        Assert.False(a.table2.gameObject.activeSelf);
        a.preBtn.SendMessage("OnClick");
        Assert.Equal("-235: d0 d1 d2 d3 d4", Page(a.table2));
        // Pages recorded: 1 from the data, 2 and 3 from clicks, 2 from pre.
        Assert.Equal(new[] { 1, 2, 3, 2 }, pages);
    }

    [Fact]
    public void LoopingShowsLastPageBeforeFirst()
    {
        DataTableAni a = Build(true);
        // With looping the last page, d10 d11, waits left of the first.
        Assert.Equal("-735: d10 d11", Page(a.table1));
        a.preBtn.SendMessage("OnClick");
        // Going back from page 1 wraps to page 3, and table3 is moved further left to show it.
        Assert.Equal("-1235: d5 d6 d7 d8 d9", Page(a.table3));
        a.nextBtn.SendMessage("OnClick");
        a.nextBtn.SendMessage("OnClick");
        Assert.Equal(new[] { 1, 3, 1, 2 }, pages);
        Assert.Equal("-235: d0 d1 d2 d3 d4", Page(a.table2));
        Assert.Equal("265: d5 d6 d7 d8 d9", Page(a.table3));
        Assert.Equal("765: d10 d11", Page(a.table1));
        // ToPage(0) here leaves the last page's data current.
        a.ToPage(0);
        Assert.Equal(new object[] { "d10", "d11" }, a.GetCurrpageData());
    }

    [Fact]
    public void DraggingPastHalfOrAFifthTurnsThePage()
    {
        DataTableAni a = Build();
        // A 300 drag, over half the 500 page, turns one page.
        Drag(a, -300, 3);
        Assert.Equal(new Vector3(-500, 0, 0), a.scroll.panel.transform.localPosition);
        a.DontRepositionOnUpdate(true);
        a.UpdateItem("x", 5);
        // A -60 drag with no frames held still turns the page; +30 held for a frame springs back
        // to -1000.
        Drag(a, -60, 0);
        Assert.Equal(new Vector2(1000, 0), a.scroll.panel.clipOffset);
        Drag(a, 30, 1);
        Assert.Equal(new Vector3(-1000, 0, 0), a.scroll.panel.transform.localPosition);
        Assert.Equal(new[] { 1, 2, 3 }, pages);
    }

    [Fact]
    public void UpdatesAndSelectsItemsByDataIndex()
    {
        DataTableAni a = Build();
        // Indexes are data indexes: 3 reaches the item holding the fourth entry.
        a.UpdateItem("x", 3);
        Assert.Equal("x", a.GetTableItem(3).GetComponent<DataTable2Tests.Item>().data);
        a.GetTableItem(1).SendMessage("OnClick");
        Assert.Equal("d1", a.selectedItem);
        a.selectedItem = "d4";
        Assert.Equal("d4", a.selectedItem);
        Assert.Equal(4, a.selectedIndex);
        Assert.False(a.GetTableItem(1).GetComponent<DataTable2Tests.Item>().sel);
        a.selectedItem = null;
        Assert.Null(a.selectedItem);
        a.selectedIndex = 7;
        a.dataProvider = a.dataProvider;
        Host.Step();
        // picked holds only d1 and d7: setting selectedItem from code added nothing, while
        // reapplying the data with selectedIndex 7 reported d7 after a frame.
        Assert.Equal(new object[] { "d1", "d7" }, picked);
        Assert.True(a.GetTableItem(7).GetComponent<DataTable2Tests.Item>().sel);
    }
}
