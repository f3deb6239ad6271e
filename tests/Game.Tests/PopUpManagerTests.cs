/*
 * Drives PopUpManager with windows built under a "UIMain" object. Each window holds a Panel
 * component and child UIPanels at given depths. The tests check depth stacking, the callbacks
 * UIMain receives, show-only stacking with back navigation, hiding and group closing, and
 * UICloseButton. A new manager per test is kept in a static field so the nested Panel can call
 * back into it.
 */
using System.Collections.Generic;
using Engine;
using UnityEngine;
using Xunit;

public class PopUpManagerTests : SceneTest
{
    /// <summary>
    /// Static because the nested Panel class has no reference to the test instance but must reach
    /// the current manager.
    /// </summary>
    static PopUpManager mgr;

    /// <summary>
    /// Records the messages the manager sends to the object named UIMain.
    /// </summary>
    class Main : MonoBehaviour
    {
        public List<string> got = new List<string>();
        void PopUpWindow(int d) { got.Add("pop " + d); }
        void CloseWindow(int d) { got.Add("close " + d); }
        void ShowMainForMessage() { got.Add("main"); }
    }

    class Panel : MonoBehaviour, IPanel
    {
        public int closes;
        /// <summary>
        /// Counts every Close call and hands the real work to the manager, so tests see both the
        /// call count and the manager's result.
        /// </summary>
        public bool Close(bool back = true) { closes++; return mgr.CloseWindow(gameObject, back); }
        public void Open(bool showOnly = false, bool dontClose = false) { }
        public void Show() { mgr.PopUpWindow(gameObject); }
        public void Hidden() { }
        public bool IsPopUp { get { return mgr.IsPopUp(gameObject); } }
        public void NotPanel() { }
    }

    Main main;

    public PopUpManagerTests()
    {
        mgr = new PopUpManager();
        main = Make<Main>("UIMain");
    }

    /// <summary>
    /// Builds a window under UIMain with one UIPanel child per given depth, in order. Those
    /// children are what the manager restacks.
    /// </summary>
    GameObject Window(string name, params int[] depths)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = main.transform;
        go.AddComponent<Panel>();
        foreach (int d in depths)
        {
            GameObject p = new GameObject("p");
            p.transform.parent = go.transform;
            p.AddComponent<UIPanel>().depth = d;
        }
        return go;
    }

    static int D(GameObject w, int i)
    {
        return w.transform.GetChild(i).GetComponent<UIPanel>().depth;
    }

    [Fact]
    public void CreatesPanelUnderMainAndStacksDepths()
    {
        GameObject asset = new GameObject("asset");
        asset.SetActive(false);
        asset.transform.localPosition = new Vector3(5, 0, 0);
        GameObject cam = new GameObject("cam");
        UICamera uiCam = cam.AddComponent<UICamera>();
        GameTools.uiCamera = cam.AddComponent<Camera>();
        try
        {
            // CreatePanel is expected to instantiate the asset under UIMain with the given name,
            // keep the asset's local position, and turn off multi-touch while the panel is open.
            Panel p = mgr.CreatePanel<Panel>(asset, "BagPanel");
            Assert.Equal("BagPanel", p.name);
            Assert.Same(main.transform, p.transform.parent);
            Assert.Equal(new Vector3(5, 0, 0), p.transform.localPosition);
            Assert.False(uiCam.allowMultiTouch);

            GameObject a = Window("A", 5, 1), b = Window("B", 0);
            mgr.PopUpWindow(a);
            mgr.PopUpWindow(b);
            // A's panels 5 and 1 become 31 and 30, keeping their relative order above a base of
            // 30, and B's single panel gets 32. Popping A again moves it on top as 34 and 33.
            Assert.Equal(new[] { 31, 30, 32 }, new[] { D(a, 0), D(a, 1), D(b, 0) });
            mgr.PopUpWindow(a);
            Assert.Equal(new[] { 34, 33 }, new[] { D(a, 0), D(a, 1) });
            GameObject extra = new GameObject("p");
            extra.transform.parent = a.transform;
            extra.AddComponent<UIPanel>().depth = 9;
            // A panel added later to an open window gets the next depth, 35, from UpdateDepths.
            mgr.UpdateDepths(extra);
            Assert.Equal(new[] { 34, 33, 35 }, new[] { D(a, 0), D(a, 1), D(a, 2) });
            // Closing A without going back returns false while B is still open. Closing B, the
            // last window, returns true and restores multi-touch.
            Assert.False(mgr.CloseWindow(a, false));
            Assert.False(a.activeSelf);
            Assert.False(mgr.IsPopUp(a));
            Assert.True(mgr.IsPopUp(b));
            Assert.True(mgr.CloseWindow(b));
            Assert.True(uiCam.allowMultiTouch);
            // UIMain's log holds the depth each popup and close reported, then "main" once nothing
            // is left open.
            Assert.Equal(new[] { "pop 30", "pop 32", "pop 33", "close 32", "close 0", "main" }, main.got);
        }
        finally
        {
            GameTools.uiCamera = null;
        }
        // After UIMain is destroyed and a frame passes, CreatePanel has no parent and returns
        // null.
        Object.Destroy(main.gameObject);
        Host.Step();
        Assert.Null(mgr.CreatePanel<Panel>(asset, "X"));
    }

    [Fact]
    public void ShowOnlyStacksOthersAndBackRestoresThem()
    {
        GameObject a = Window("A"), b = Window("B"), c = Window("C");
        mgr.PopUpWindow(a);
        mgr.PopUpWindow(b);
        // Popping C with show-only hides A and B. Closing C brings back only B, and closing B
        // brings back A.
        mgr.PopUpWindow(c, true);
        Assert.False(a.activeSelf);
        Assert.False(b.activeSelf);
        Assert.False(mgr.CloseWindow(c));
        Assert.True(b.activeSelf);
        Assert.False(a.activeSelf);
        b.GetComponent<Panel>().Close();
        Assert.True(a.activeSelf);
        Assert.True(mgr.CheckIsShowing("A"));
        Assert.False(mgr.CheckIsShowing("B"));
        Assert.True(mgr.CloseWindow(a));
        Assert.Equal("main", main.got[main.got.Count - 1]);
    }

    [Fact]
    public void ClosesByGroupHidesAndChecksOnlyMain()
    {
        GameObject keep = Window("KeepPanel"), bag = Window("BagPanel"), tip = Window("ItemTips"), other = Window("Chat");
        GameObject plain = new GameObject("Plain");
        // The third argument marks KeepPanel so the group closes below leave it open. Plain has no
        // Panel component: it counts as popped up but never as showing.
        mgr.PopUpWindow(keep, false, true);
        mgr.PopUpWindow(bag);
        mgr.PopUpWindow(tip);
        mgr.PopUpWindow(other);
        mgr.PopUpWindow(plain);
        Assert.False(mgr.CheckIsShowing("Plain"));
        Assert.True(mgr.IsPopUp(plain));
        Assert.False(mgr.IsOnlyUIMainShowing());

        mgr.AddDontHidden(keep);
        // Hiding moves windows to z 1000, except KeepPanel, which was exempted by AddDontHidden.
        // Reshowing puts them back at z 0.
        mgr.HiddenAllWindows();
        Assert.Equal(0f, keep.transform.localPosition.z);
        Assert.Equal(1000f, bag.transform.localPosition.z);
        mgr.ReshowAllWindows();
        Assert.Equal(0f, bag.transform.localPosition.z);

        // "Bag" closes BagPanel, so the name passed here need not be the whole window name.
        mgr.CloseCertainWindow("Bag");
        Assert.False(bag.activeSelf);
        // This closes the tip window only. KeepPanel and Chat stay open, and CloseAll later closes
        // Chat but still not KeepPanel.
        mgr.CloseShowingPanelOrTip();
        Assert.False(tip.activeSelf);
        Assert.True(keep.activeSelf);
        Assert.True(other.activeSelf);
        mgr.CloseAll();
        Assert.False(other.activeSelf);
        Assert.True(keep.activeSelf);
        Assert.False(mgr.IsOnlyUIMainShowing());
        // The still-open KeepPanel stops the "only main showing" check until it is added with
        // AddToOnlyMainShowing.
        mgr.AddToOnlyMainShowing(keep);
        Assert.True(mgr.IsOnlyUIMainShowing());
    }

    [Fact]
    public void CloseButtonUsesPanelOrDeactivatesTarget()
    {
        GameObject a = Window("A");
        mgr.PopUpWindow(a);
        UICloseButton btn = Make<UICloseButton>("close");
        btn.targetPanel = a;
        // Both clicks go through the target's Panel.Close, which counts two calls. The second one
        // comes after the window has already closed.
        btn.SendMessage("OnClick");
        btn.SendMessage("OnClick");
        Assert.Equal(2, a.GetComponent<Panel>().closes);
        Assert.False(mgr.IsPopUp(a));

        UICloseButton plain = Make<UICloseButton>("close2");
        plain.targetPanel = new GameObject("t");
        // A target without a Panel is just deactivated. A null target logs an error that names the
        // button and targetPanel.
        plain.SendMessage("OnClick");
        Assert.False(plain.targetPanel.activeSelf);
        plain.targetPanel = null;
        plain.SendMessage("OnClick");
        Assert.Contains(Host.Log, l => l.StartsWith("ERROR: close2") && l.Contains("targetPanel"));
    }
}
