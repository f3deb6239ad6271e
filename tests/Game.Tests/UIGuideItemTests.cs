/*
 * Tests for a guide item that shows itself only when CheckStep receives one of its guideStep
 * values. It reports through static hooks that these tests replace with loggers, so the log order
 * shows the sequence of add, wait, show, voice, pause and remove. The hooks are static and stay
 * set after a test, which is why CheckEffect is cleared at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UIGuideItemTests : SceneTest
{
    List<string> log = new List<string>();

    UIGuideItem Build(params int[] steps)
    {
        UIGuideItem.Add = g => log.Add("add");
        UIGuideItem.AddShowing = g => log.Add("show " + g.step);
        UIGuideItem.RemoveShowing = g => log.Add("remove");
        UIGuideItem.AddWaiting = g => log.Add("wait " + g.step);
        UIGuideItem.Click = g => log.Add("click");
        UIGuideItem.PauseGame = b => log.Add("pause " + b);
        UIGuideItem.PlayVoice = v => log.Add("voice " + v);
        UIGuideItem.ShowTips = t => log.Add(t);
        UIGuideItem.OnTimeOut = g => log.Add("timeout");
        // Only step 3 has tip text and voice "v3"; step 5 gets empty text, which hides the bubble.
        UIGuideItem.GetConfig = (s, g) => g.SetInfo(s == 3 ? "Tap here" : "", s == 3 ? "v3" : null);
        GameObject go = new GameObject("guide");
        go.SetActive(false);
        UIGuideItem g = go.AddComponent<UIGuideItem>();
        g.guideStep = steps;
        GameObject bg = new GameObject("bg");
        bg.transform.parent = go.transform;
        bg.AddComponent<UISprite>();
        g.tipsLabel = new GameObject("tips").AddComponent<UILabel>();
        g.tipsLabel.transform.parent = bg.transform;
        g.tipsLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        g.tipsLabel.pivot = UIWidget.Pivot.Left;
        GameObject col = new GameObject("col");
        // The col object sits under a "click" child so the test can reach it by the path
        // "click/col".
        col.transform.parent = new GameObject("click").transform;
        col.transform.parent.parent = go.transform;
        go.SetActive(true);
        return g;
    }

    [Fact]
    public void ShowsWaitsAndEndsByStep()
    {
        UIGuideItem g = Build(3, 5);
        g.pauseGame = true;
        // Step 1 is not in the list, so the item stays hidden.
        g.CheckStep(1);
        Assert.False(g.gameObject.activeSelf);
        g.CheckStep(3);
        Assert.True(g.gameObject.activeSelf);
        Assert.Equal("Tap here", g.tipsLabel.text);
        Assert.Equal(new[] { "add", "wait 3", "show 3", "voice v3" }, log);
        Host.Steps(2);
        Assert.Equal(150, g.transform.FindChild("bg").GetComponent<UISprite>().width);
        Assert.Equal(new Vector3(56, 0, 0), g.tipsLabel.transform.localPosition);
        // The unpause is logged only after the two frames, after the voice, which shows that the
        // pause call is deferred.
        Assert.Equal("pause False", log[4]);
        g.CheckStep(4);
        Assert.False(g.gameObject.activeSelf);
        g.CheckStep(5);
        Assert.False(g.tipsLabel.transform.parent.gameObject.activeSelf);
        g.CheckStep(9);
        Assert.False(g.gameObject.activeSelf);
        // Step 9 is past the list, so the item hides and step keeps 3 rather than taking the
        // out-of-range value.
        Assert.Equal(3u, g.step);
        Assert.Equal(new[] { "wait 5", "pause True", "show 5", "remove" }, log.GetRange(5, 4));
        // Waiting again before the deferred pause: the game is not paused.
        g.CheckStep(3);
        g.CheckStep(4);
        Host.Steps(2);
        Assert.DoesNotContain("pause False", log.GetRange(9, log.Count - 9));
    }

    [Fact]
    public void TimesOutClicksAndTurnsOff()
    {
        UIGuideItem g = Build(3, 5);
        g.tipsLabel.pivot = UIWidget.Pivot.Top;
        g.CheckStep(3);
        // With a top pivot the background still ends up 150 wide, so the width does not depend on
        // the pivot.
        Host.Steps(9, 1f);
        Assert.Equal(150, g.transform.FindChild("bg").GetComponent<UISprite>().width);
        g.CheckStep(5);
        Host.Steps(9, 1f);
        Assert.DoesNotContain("timeout", log);
        // Timing restarts at CheckStep(5): nine one-second steps pass without a timeout and the
        // tenth triggers it.
        Host.Step(1f);
        Assert.Contains("timeout", log);
        // A click on the guide itself shows the fixed tips text, while a click on the col child
        // reports a click.
        g.SendMessage("OnClick");
        g.transform.FindChild("click/col").SendMessage("OnClick");
        g.isEnable = false;
        Assert.False(g.gameObject.activeSelf);
        Assert.Equal(new[] { "timeout", "click", "请按指引进行对应的操作", "remove" }, log.GetRange(log.Count - 4, 4));

        log.Clear();
        // With no steps the item starts hidden and calls no hook.
        Assert.False(Build().gameObject.activeSelf);
        Assert.Empty(log);
    }

    [Fact]
    public void AsksForTheEffectEvery10FramesUntilLoaded()
    {
        UIGuideItem g = Build(3);
        int asked = 0;
        // Returns loaded on the second ask, so asking stops after two.
        UIGuideItem.CheckEffect = x => x.loadedEffect = ++asked == 2;
        g.CheckStep(3);
        // The first ask comes on the tenth frame after the step is shown and the second on the
        // twentieth; thirty more frames add none.
        Host.Steps(9);
        Assert.Equal(0, asked);
        Host.Step();
        Assert.Equal(1, asked);
        Host.Steps(30);
        Assert.Equal(2, asked);
        UIGuideItem.CheckEffect = null;
    }
}
