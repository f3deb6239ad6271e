/*
 * Tests for a checkbox that flips its Selected state on click, switches the skin sprite between
 * the "_1" and "_2" suffixes, and shows or hides a tick sprite under the skin. Its handler gets
 * the checkbox and records Selected, so the tests can check which paths call it and which do not.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UICheckBoxTests : SceneTest
{
    List<bool> calls = new List<bool>();

    UICheckBox Build(out GameObject tick)
    {
        GameObject go = new GameObject("cb");
        go.SetActive(false);
        // The button scale is added first, and the test expects the checkbox to set its duration
        // to 0.2 and its pressed scale to 0.9.
        go.AddComponent<UIButtonScale>();
        UICheckBox cb = go.AddComponent<UICheckBox>();
        cb.checkBoxSkin = new GameObject("skin").AddComponent<UISprite>();
        cb.checkBoxSkin.transform.parent = go.transform;
        cb.checkBoxSkin.spriteName = "box_1";
        tick = new GameObject("CheckBoxTick");
        tick.AddComponent<UISprite>().transform.parent = cb.checkBoxSkin.transform;
        cb.handler = c => calls.Add(c.Selected);
        go.SetActive(true);
        return cb;
    }

    [Fact]
    public void ClickTogglesSkinTickAndCallsHandler()
    {
        GameObject tick;
        UICheckBox cb = Build(out tick);
        Assert.False(tick.activeSelf);
        Assert.Equal(0.2f, cb.GetComponent<UIButtonScale>().duration);
        Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), cb.GetComponent<UIButtonScale>().pressed);
        cb.SendMessage("OnClick");
        Assert.Equal("box_2", cb.checkBoxSkin.spriteName);
        Assert.True(tick.activeSelf);
        cb.SendMessage("OnClick");
        Assert.Equal("box_1", cb.checkBoxSkin.spriteName);
        Assert.False(tick.activeSelf);
        Assert.Equal(new[] { true, false }, calls);
    }

    [Fact]
    public void DisabledIgnoresClicksAndSetStateSkipsHandler()
    {
        GameObject tick;
        UICheckBox cb = Build(out tick);
        cb.isEnabled = false;
        cb.SendMessage("OnClick");
        Assert.False(cb.Selected);
        // SetState changes the state and skin without the handler, and setting Selected to its
        // current value makes no call either.
        cb.SetState(true);
        Assert.True(cb.Selected);
        Assert.Equal("box_2", cb.checkBoxSkin.spriteName);
        Assert.True(tick.activeSelf);
        cb.Selected = true;
        // With IsChangeBg off the skin stays "box_2" but the tick still hides, and only this
        // change from true to false reaches the handler.
        cb.IsChangeBg = false;
        cb.Selected = false;
        Assert.Equal("box_2", cb.checkBoxSkin.spriteName);
        Assert.False(tick.activeSelf);
        Assert.Equal(new[] { false }, calls);
    }
}
