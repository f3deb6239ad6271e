/*
 * Tests for a tab bar that clones one of the prefab tabs per text, picks first, middle or last
 * prefab by position, and reports selection changes through a handler that appends to calls. Build
 * wires the bar while its object is inactive, so Unity runs the component's Awake and OnEnable
 * only after tabObject, tabText and the handler are set. The asserts pin the selected tab's sprite
 * suffix "_1" against "_2", the label texts, the child names, the positions and the callback
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TabBarTests : SceneTest
{
    /// <summary>
    /// Every selection index the bar reports, in order; the first entry comes from the selection
    /// made on build.
    /// </summary>
    List<int> calls = new List<int>();
    /// <summary>
    /// Left null, Build falls back to three fresh prefabs; a test sets two prefabs to check that
    /// the last one fills every slot after the first.
    /// </summary>
    GameObject[] prefabs;

    static GameObject Tab(string sprite)
    {
        GameObject go = new GameObject(sprite);
        // Kept inactive, like a prefab, so its components stay dormant until the bar clones it.
        go.SetActive(false);
        UISprite bg = go.AddComponent<UISprite>();
        // Starts with the "_2" unselected suffix; the bar's selected tab is expected to show "_1"
        // in its place.
        bg.spriteName = sprite + "_2";
        bg.width = 80;
        bg.height = 40;
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButtonScale>();
        go.AddComponent<ToggleButton>();
        new GameObject("Label").AddComponent<UILabel>().transform.parent = go.transform;
        new GameObject("s_pushpoint").AddComponent<UISprite>().transform.parent = go.transform;
        return go;
    }

    T Build<T>(params string[] texts) where T : TabBar
    {
        GameObject go = new GameObject("bar");
        go.SetActive(false);
        T bar = go.AddComponent<T>();
        bar.tabObject = prefabs ?? new[] { Tab("first"), Tab("mid"), Tab("last") };
        bar.tabText = texts;
        bar.selectionChangeHander = calls.Add;
        ScrollTabBar sb = bar as ScrollTabBar;
        if (sb != null)
        {
            // The highlight tween starts and ends at y 5, so later asserts can show which axis
            // follows the tab.
            TweenPosition hl = Make<TweenPosition>("hl");
            hl.duration = 0.2f;
            hl.transform.localPosition = hl.from = hl.to = new Vector3(0, 5, 0);
            sb.scrollSprite = hl;
        }
        // Activation happens last, so the bar starts up with every field already in place.
        go.SetActive(true);
        return bar;
    }

    static void Press(TabBar bar, int i)
    {
        // A full press, down then up, is what selects a tab; a drag between the two cancels it, as
        // the first test shows.
        bar.GetItem(i).SendMessage("OnPress", true);
        bar.GetItem(i).SendMessage("OnPress", false);
    }

    [Fact]
    public void BuildsTabsAndSelectsOnPress()
    {
        TabBar bar = Build<TabBar>("A", "B", "C", "D");
        Host.Step();
        // With four texts the prefabs map as first, mid, mid, last, and only index 0, the one
        // selected on build, has the "_1" suffix.
        Assert.Equal(new[] { "first_1", "mid_2", "mid_2", "last_2" }, Sprites(bar));
        Assert.Equal("C", bar.GetItem(2).Label.text);
        Assert.Equal("Toggle02", bar.GetItem(2).name);
        Assert.Equal(new Vector3(200, -20, 0), bar.GetItem(2).transform.localPosition);
        Assert.Equal(new[] { 0 }, calls);

        Press(bar, 2);
        Assert.Equal(new[] { "first_2", "mid_2", "mid_1", "last_2" }, Sprites(bar));
        Assert.Same(bar.GetItem(2), bar.SelectedItem);
        bar.GetItem(3).SendMessage("OnPress", true);
        bar.GetItem(3).SendMessage("OnDrag", Vector2.one);
        // A drag between press and release leaves the selection unchanged and makes no callback.
        bar.GetItem(3).SendMessage("OnPress", false);
        // The disabled tab 1 ignores its press, while pressing the already selected tab 2 calls
        // back again, giving 0, 2, 2.
        bar.GetItem(1).GetComponent<ToggleButton>().isEnabled = false;
        Press(bar, 1);
        Press(bar, 2);
        Assert.Equal(new[] { 0, 2, 2 }, calls);
        Assert.Equal(2, bar.SelectedIndex);

        prefabs = new[] { Tab("first"), Tab("rest") };
        Assert.Equal(new[] { "first_1", "rest_2", "rest_2" }, Sprites(Build<TabBar>("A", "B", "C")));
    }

    static string[] Sprites(TabBar bar)
    {
        List<string> s = new List<string>();
        foreach (Transform t in bar.transform) s.Add(t.GetComponent<UISprite>().spriteName);
        return s.ToArray();
    }

    [Fact]
    public void IndexClampsSkipsCallbackAndTextsRebuild()
    {
        TabBar bar = Build<TabBar>("A", "B", "C", "D");
        // An index past the end clamps to 3, the last tab, and reports 3.
        bar.SelectedIndex = 9;
        Assert.Equal(3, bar.SelectedIndex);
        Assert.Same(bar.GetItem(3), bar.SelectedItem);
        bar.SkipCallbackFromSelectedIndex = true;
        // With the skip flag set there is no callback, and the getter returns the raw -3 while the
        // selected item clamps to tab 0.
        bar.SelectedIndex = -3;
        Assert.Equal(-3, bar.SelectedIndex);
        Assert.Same(bar.GetItem(0), bar.SelectedItem);
        Assert.Equal("last_2", bar.GetItem(3).backgroundSprite.spriteName);
        Assert.Equal(new[] { 0, 3 }, calls);

        GameObject kept = bar.GetItem(1).gameObject;
        // Two texts with index 1 shrink the bar; the surplus tabs are gone only after a frame
        // step, and the kept tab objects are reused.
        bar.SetTabTexts(new[] { "X", "Y" }, 1);
        Host.Step();
        Assert.Equal(2, bar.transform.childCount);
        Assert.Same(kept, bar.GetItem(1).gameObject);
        Assert.Equal("Y", bar.GetItem(1).Label.text);
        // Tab 1 keeps its "mid" prefab sprite even though it is now the last tab, and SetTabTexts
        // still calls back with 1 though the skip flag is set.
        Assert.Equal(new[] { "first_2", "mid_1" }, Sprites(bar));
        Assert.Equal(1, calls[calls.Count - 1]);
    }

    [Fact]
    public void SizesColoursTipsAndHiddenItems()
    {
        TabBar bar = Build<TabBar>("A", "B", "C");
        // Size and colour options are set before the press, so they apply only to the tab selected
        // afterwards; tab 0 keeps its 80 by 40 prefab size.
        bar.SelectUpdateSize(120, 50);
        bar.SelectedUpdateColor(true);
        Press(bar, 1);
        ToggleButton a = bar.GetItem(0), b = bar.GetItem(1);
        Assert.Equal(new Vector2(80, 40), a.GetButtonSize());
        Assert.Equal(new Vector2(120, 50), b.GetButtonSize());
        Assert.Equal(b.selectedColor, b.Label.color);
        Assert.Equal(b.selectedColor_bg, b.backgroundSprite.color);
        Assert.Equal(a.notSelectedColor, a.Label.color);
        Assert.Equal(a.notSelectedColor_bg, a.backgroundSprite.color);

        GameObject tip = b.transform.FindChild("s_pushpoint").gameObject;
        Assert.False(tip.activeSelf);
        bar.ShowTips(1, true);
        Assert.True(tip.activeSelf);

        // Hiding tab 1 pulls tab 2 left from 240 to 120 after a frame step, and showing it again
        // restores 240.
        bar.HiddenItem(1);
        Host.Step();
        Assert.False(b.gameObject.activeSelf);
        Assert.Equal(new Vector3(120, -20, 0), bar.GetItem(2).transform.localPosition);
        bar.ShowItem(1);
        Host.Step();
        Assert.Equal(new Vector3(240, -20, 0), bar.GetItem(2).transform.localPosition);
    }

    [Fact]
    public void HighlightSlidesToTheSelectedTab()
    {
        ScrollTabBar bar = Build<ScrollTabBar>("A", "B", "C");
        Host.Step();
        Press(bar, 2);
        // Seven frame steps are enough for the 0.2 s tween to finish at the selected tab's x with
        // the highlight's own y of 5.
        Host.Steps(7);
        Assert.Equal(new Vector3(200, 5, 0), bar.scrollSprite.transform.localPosition);
        // When not horizontal, the tween target takes the tab's y of -70 and keeps x at 200.
        bar.horizontal = false;
        bar.GetItem(1).transform.localPosition = new Vector3(0, -70, 0);
        Press(bar, 1);
        Assert.Equal(new Vector3(200, -70, 0), bar.scrollSprite.to);
        Host.Steps(7);
        Assert.Equal(new Vector3(200, -70, 0), bar.scrollSprite.transform.localPosition);
    }
}
