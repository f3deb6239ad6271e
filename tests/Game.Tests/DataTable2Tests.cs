/*
 * Builds DataTable2 grids inside a scrolling panel and checks frame-by-frame item creation,
 * placement, clip culling, click selection, reuse on new data and snapping after drags in both
 * directions. Build wires a hidden template, the Item renderer and a handler that records every
 * selection, and activates the table only after its fields are set.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataTable2Tests : SceneTest
{
    /// <summary>
    /// Renderer test double: keeps the data handed to it and the last selected flag.
    /// </summary>
    public class Item : MonoBehaviour, IDataRenderer
    {
        public object data { get; set; }
        public bool sel;
        public void SetSelected(bool value) { sel = value; }
    }

    List<object> picked = new List<object>();

    DataTable2 Build(UIScrollView.Movement movement, int count, int perFrame)
    {
        UIPanel panel = Make<UIPanel>("panel");
        panel.gameObject.AddComponent<UIScrollView>().movement = movement;
        GameObject go = new GameObject("table");
        // Kept inactive while its fields are filled, so they are in place before the table is
        // activated.
        go.SetActive(false);
        go.transform.parent = panel.transform;
        DataTable2 t = go.AddComponent<DataTable2>();
        t.tableItem = new GameObject("item");
        t.tableItem.SetActive(false);
        t.tableItemRenderer = typeof(Item);
        t.itemW = 100;
        t.itemH = 50;
        t.columns = 2;
        t.preFrameCount = perFrame;
        t.selctedChangeHandler = picked.Add;
        go.SetActive(true);
        object[] data = new object[count];
        for (int i = 0; i < count; i++) data[i] = "d" + i;
        if (movement == UIScrollView.Movement.Vertical) t.InitIndex(4, 3);
        t.dataProvider = data;
        return t;
    }

    static bool Active(DataTable2 t, int i)
    {
        return t.GetTableItem(i).activeSelf;
    }

    [Fact]
    public void BuildsFewPerFrameSelectsCullsAndReuses()
    {
        DataTable2 t = Build(UIScrollView.Movement.Vertical, 16, 3);
        UIPanel panel = t.transform.parent.GetComponent<UIPanel>();
        // The first step builds no items yet but already places the clip: offset y -100 and panel
        // y +100, moving opposite each other.
        Host.Step();
        Assert.Equal(0, t.transform.childCount);
        Assert.Equal(new Vector2(0, -100), panel.clipOffset);
        Assert.Equal(new Vector3(0, 100, 0), panel.transform.localPosition);
        Host.Step();
        // Each later step builds preFrameCount items, three here, so the 16 items take six frames.
        Assert.Equal(3, t.transform.childCount);
        Host.Steps(8);
        Assert.Equal(new object[] { "d3" }, picked);
        Assert.Equal(16, t.transform.childCount);
        // Worked position with 100×50 cells in two columns: index 5 is row 2, column 1, so x = 100
        // + 50 = 150 and y = -(2×50 + 25) = -125.
        Assert.Equal(new Vector3(150, -125, 0), t.GetTableItem(5).transform.localPosition);
        Assert.Equal("d5", t.GetTableItem(5).GetComponent<Item>().data);
        // Culling toggles the active state of built items; at this offset items 10 and 14 are
        // hidden.
        Assert.True(Active(t, 9));
        Assert.False(Active(t, 10));
        Assert.False(Active(t, 14));
        Assert.True(Active(t, 15));

        // Moving the clip offset re-culls at once, with no Step in between.
        panel.clipOffset = new Vector2(0, -200);
        Assert.True(Active(t, 13));
        Assert.False(Active(t, 14));

        // A click selects item 5, clears the earlier selection on item 3 and reports d5 to the
        // handler.
        t.GetTableItem(5).SendMessage("OnClick");
        Assert.True(t.GetTableItem(5).GetComponent<Item>().sel);
        Assert.False(t.GetTableItem(3).GetComponent<Item>().sel);
        Assert.Equal("d5", t.selectedItem);
        Assert.Equal(new object[] { "d3", "d5" }, picked);

        GameObject first = t.GetTableItem(0);
        // New data reuses the built objects (item 0 is the same object) and hides those past the
        // new count.
        t.dataProvider = new object[] { "e0", "e1", "e2" };
        Assert.Same(first, t.GetTableItem(0));
        Assert.Equal("e2", t.GetTableItem(2).GetComponent<Item>().data);
        Assert.False(Active(t, 3));
        // UpdateItem writes the value into both the renderer and the dataProvider array.
        t.UpdateItem("x", 1);
        Assert.Equal("x", t.GetTableItem(1).GetComponent<Item>().data);
        Assert.Equal("x", t.dataProvider[1]);

        // A one-item table still gets its single item filled.
        DataTable2 one = Build(UIScrollView.Movement.Vertical, 1, 3);
        Host.Steps(4);
        Assert.Equal("d0", one.GetTableItem(0).GetComponent<Item>().data);
    }

    [Fact]
    public void HorizontalPlacesByColumnAndSnapsAfterDragWhenAsked()
    {
        DataTable2 t = Build(UIScrollView.Movement.Horizontal, 6, 10);
        t.tableItem.AddComponent<UIEventListener>();
        Host.Steps(4);
        // Horizontal tables fill by column, so index 5 lands at x 250, in the third column.
        Assert.Equal(new Vector3(250, 25, 0), t.GetTableItem(5).transform.localPosition);
        t.GetTableItem(1).SendMessage("OnClick");
        Assert.Equal(new object[] { "d1" }, picked);
        UIScrollView sv = t.transform.parent.GetComponent<UIScrollView>();
        UIPanel panel = sv.panel;
        // Before Interface(true) a drag leaves the clip where it stopped, 70 units along.
        Drag(sv, -70);
        Assert.Equal(new Vector2(70, 0), panel.clipOffset);
        t.Interface(true);
        // With Interface(true) the release snaps to a whole item width: 100 after this drag, and 0
        // after the +30 drag below, with the panel position mirroring the offset.
        Drag(sv, -10);
        Assert.Equal(new Vector2(100, 0), panel.clipOffset);
        Assert.Equal(new Vector3(-100, 0, 0), panel.transform.localPosition);
        Drag(sv, 30);
        Assert.Equal(new Vector2(0, 0), panel.clipOffset);
        Assert.Equal(Vector3.zero, panel.transform.localPosition);
    }

    [Fact]
    public void VerticalSnapsToWholeRowsWithTheClipCentreOffset()
    {
        DataTable2 t = Build(UIScrollView.Movement.Vertical, 16, 10);
        UIPanel panel = t.transform.parent.GetComponent<UIPanel>();
        panel.baseClipRegion = new Vector4(0, -100, 300, 200);
        Host.Steps(4);
        t.Interface(true);
        Drag(panel.GetComponent<UIScrollView>(), 0, 10);
        // Rows here are 50 high and the clip region is centred at y -100; both snaps land on
        // whole-row offsets, -150 and then -100.
        Assert.Equal(new Vector2(0, -150), panel.clipOffset);
        Assert.Equal(new Vector3(0, 150, 0), panel.transform.localPosition);
        Drag(panel.GetComponent<UIScrollView>(), 0, -20);
        Assert.Equal(new Vector2(0, -100), panel.clipOffset);
        Assert.Equal(new Vector3(0, 100, 0), panel.transform.localPosition);
    }

    /// <summary>
    /// One whole gesture: press, a single drag delta, release.
    /// </summary>
    static void Drag(UIScrollView sv, float dx, float dy = 0)
    {
        sv.SendMessage("OnPress", true);
        sv.SendMessage("OnDrag", new Vector2(dx, dy));
        sv.SendMessage("OnPress", false);
    }
}
