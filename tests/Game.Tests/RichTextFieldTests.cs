/*
 * Builds a RichTextField on a 300-wide label and checks three things: how [a event="key:value"]
 * links and @NNN faces are stripped into display text, where the face label and link rectangles
 * land after wrapping, and how clicks at label-relative offsets route to linkHandler or
 * clickHandler. Handler calls are gathered in got as "key=value" or "click".
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RichTextFieldTests : SceneTest
{
    List<string> got = new List<string>();

    RichTextField Build(string text)
    {
        // A camera is created first so screen clicks can be mapped onto the label.
        Make<Camera>("cam");
        GameObject go = new GameObject("rt");
        // The object stays inactive until the label, collider, face child and RichTextField are
        // all attached. The field then starts with everything in place.
        go.SetActive(false);
        UILabel label = go.AddComponent<UILabel>();
        label.width = 300;
        label.text = text;
        go.AddComponent<BoxCollider>();
        new GameObject("face").AddComponent<UILabel>().transform.parent = go.transform;
        RichTextField rt = go.AddComponent<RichTextField>();
        go.SetActive(true);
        // The handlers are set after activation, so they only see clicks sent later by the test.
        rt.linkHandler = (k, v) => got.Add(k + "=" + v);
        rt.clickHandler = () => got.Add("click");
        // One frame lets the field lay out its text, collider and link rectangles before any
        // assertion.
        Host.Step();
        return rt;
    }

    void ClickAt(RichTextField rt, float x, float y, string message = "OnClick")
    {
        // Offsets are relative to a fixed screen point: x is added and y subtracted, so a positive
        // y goes down the label.
        Host.MousePosition = new Vector3(640 + x, 360 - y, 0);
        rt.SendMessage(message, true);
        Host.MousePosition = Vector3.zero;
    }

    [Fact]
    public void LinksAndFacesParsedAndClicksRouted()
    {
        RichTextField rt = Build("Hi [a event=\"item:42\"]Sword[/a] @001 ok\n[ff0000]see [a event=\"map:3\"]map[/a][-]");
        // Link markup leaves just the link text. The face token becomes blank space plus a
        // full-width space, while color tags such as [ff0000] and [-] stay.
        Assert.Equal("Hi Sword  　 ok\n[ff0000]see map[-]", rt.text);
        Assert.Equal(new Vector3(300, 100, 1), rt.GetComponent<BoxCollider>().size);
        Assert.Equal(2, rt.clickRectList.Count);
        // Both links have [ff0000] as their color. The second link sits inside the color tag, and
        // the test expects the first to have it too.
        Assert.Equal("[ff0000]", rt.clickRectList[0].ColorLabel);
        Assert.Equal("[ff0000]", rt.clickRectList[1].ColorLabel);
        Assert.Equal(9, rt.faceList[0].index);
        // The face label pads with spaces so "@001" lines up at index 9 of the display text.
        Assert.Equal("         @001", rt.MyFace.text);

        ClickAt(rt, 40, 10);
        ClickAt(rt, 45, 30);
        // A click at x 200 on the first line hits no link and falls through to clickHandler.
        ClickAt(rt, 200, 10);
        ClickAt(rt, 45, 10);
        Assert.Equal(new[] { "item=42", "map=3", "click", "item=42" }, got);
    }

    [Fact]
    public void LinksAndFacesAfterWrapsAndNewlinesStayOnTheirText()
    {
        RichTextField rt = Build("0123456789 0123456789 0123456789 [a event=\"x:1\"]link[/a] @031\ngo [a event=\"y:2\"]buy a\nweapon[/a] now");
        // Wrapping at width 300 pushes the link and face onto the second line, and the second
        // link's own newline splits it. Clicks on each wrapped position still reach the right
        // link.
        Assert.Equal("0123456789 0123456789\n0123456789 link  　\ngo buy a\nweapon now", rt.MyLabel.processedText);
        Assert.Equal("\n" + new string(' ', 16) + "@031", rt.MyFace.text);
        ClickAt(rt, 145, 30);
        ClickAt(rt, 55, 70);
        Assert.Equal(new[] { "x=1", "y=2" }, got);
    }

    [Fact]
    public void PressModeAndNewTextRebuildLinks()
    {
        RichTextField rt = Build("[a event=\"a:1\"]one[/a]");
        // Without a color tag, a link gets [0000FF].
        Assert.Equal("[0000FF]", rt.clickRectList[0].ColorLabel);
        rt.pressDownCallBack = true;
        // With pressDownCallBack set, the two calls on the first link give a single "a=1" in
        // total.
        ClickAt(rt, 5, 5);
        ClickAt(rt, 5, 5, "OnPress");
        // The event value keeps everything after the first colon, so "b:2:3" arrives as key b and
        // value "2:3". New text needs a frame before its links are rebuilt.
        rt.text = "xxxxxxxxxx [a event=\"b:2:3\"]two[/a]";
        Host.Step();
        ClickAt(rt, 5, 5, "OnPress");
        ClickAt(rt, 115, 5, "OnPress");
        Assert.Equal(new[] { "a=1", "click", "b=2:3" }, got);
    }
}
