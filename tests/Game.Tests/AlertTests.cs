/*
 * Drives the one shared alert through a two-button show, a one-button show and a close from code,
 * checking its labels, the button layout and which button reaches the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AlertTests : SceneTest
{
    [Fact]
    public void ShowsOneOrTwoButtonsAndCallsBackWithTheClickedOne()
    {
        List<MyButton> clicked = new List<MyButton>();
        DefaultUI.ShowAlert("继续吗？", MyButton.ButtonType.OK_CANCEL, clicked.Add, "好", "不");
        GameObject alert = GameObject.Find("Alert");
        MyButton ok = alert.transform.Find("OkButton").GetComponent<MyButton>();
        MyButton cancel = alert.transform.Find("CancelButton").GetComponent<MyButton>();
        Assert.Equal("继续吗？", alert.transform.Find("Message").GetComponent<UILabel>().text);
        Assert.Equal(("好", "不"), (ok.text, cancel.text));
        Assert.True(cancel.gameObject.activeSelf);
        // With two buttons they sit mirrored about the centre: OK's x is the negative of cancel's.
        Assert.Equal(-cancel.transform.localPosition.x, ok.transform.localPosition.x);
        cancel.SendMessage("OnClick");
        Assert.False(alert.activeSelf);
        Assert.Same(cancel, Assert.Single(clicked));

        // Showing again reactivates the same alert object; the OK-only type hides cancel and
        // centres OK at x 0.
        DefaultUI.ShowAlert("完成", MyButton.ButtonType.OK, clicked.Add, "确定", "取消");
        Assert.True(alert.activeSelf);
        Assert.False(cancel.gameObject.activeSelf);
        Assert.Equal(0f, ok.transform.localPosition.x);
        ok.SendMessage("OnClick");
        Assert.False(alert.activeSelf);
        Assert.Equal(MyButton.ButtonType.OK, clicked[1].p_MyButtonType);

        DefaultUI.ShowAlert("完成", MyButton.ButtonType.OK, clicked.Add, "确定", "取消");
        // CloseAlert hides the alert without calling back, so only the two clicks are recorded.
        DefaultUI.CloseAlert();
        Assert.False(alert.activeSelf);
        Assert.Equal(2, clicked.Count);
    }
}
