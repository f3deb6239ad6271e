/*
 * Drives the SDK callback component the way the native side would, by sending Unity messages to
 * its GameObject with string payloads. Each test then reads back the state those messages leave
 * behind: the per-function support flags, the pay flag, the last recorded callback text, and the
 * alert that init failure opens.
 */
using UnityEngine;
using Xunit;

public class FNSdkCallbackTests : SceneTest
{
    /// <summary>
    /// Joins the parts with the component's own separator, giving the name, flag, name, flag list
    /// that FnSdkInitSupprotFunction splits.
    /// </summary>
    static string List(params string[] parts)
    {
        return string.Join(FNSdkCallbackUnity.SeparatorChar.ToString(), parts);
    }

    [Fact]
    public void NativeListSetsSupportedFunctions()
    {
        FNSdkCallbackUnity cb = Make<FNSdkCallbackUnity>("FNSdkCallback");
        Assert.Same(cb, FNSdkCallbackUnity.Instance);
        // Entries alternate a function name and its flag, so this marks showBBS and share
        // supported and logout unsupported.
        cb.gameObject.SendMessage("FnSdkInitSupprotFunction", List("showBBS", "true", "logout", "false", "share", "true"));
        Assert.True(cb.IsSupportFunction(FNSdkSupportFunction.FUNC_showBBS));
        Assert.False(cb.IsSupportFunction(FNSdkSupportFunction.FUNC_logout));
        Assert.True(cb.IsSupportFunction("share"));
        // A function that never appears in the list reads as unsupported, whether asked by enum or
        // by name.
        Assert.False(cb.IsSupportFunction(FNSdkSupportFunction.FUNC_showFloatBar));
        Assert.False(cb.IsSupportFunction("unknown"));

        // A later list overrides earlier entries, and any flag other than "true" (here "yes")
        // counts as unsupported.
        cb.gameObject.SendMessage("FnSdkInitSupprotFunction", List("showBBS", "false", "share", "yes"));
        Assert.False(cb.IsSupportFunction(FNSdkSupportFunction.FUNC_showBBS));
        Assert.False(cb.IsSupportFunction("share"));
    }

    [Fact]
    public void PaySupportAndOtherMessages()
    {
        FNSdkCallbackUnity cb = Make<FNSdkCallbackUnity>("FNSdkCallback");
        cb.gameObject.SendMessage("FnSdkSupportPay", "true");
        Assert.True(cb.isSupportPay);
        // A payload that is neither "true" nor "false" leaves the earlier flag as it was.
        cb.gameObject.SendMessage("FnSdkSupportPay", "maybe");
        Assert.True(cb.isSupportPay);
        cb.gameObject.SendMessage("FnSdkSupportPay", "false");
        Assert.False(cb.isSupportPay);

        // Other callbacks store their name and payload as "Function name : X, msg:Y" in
        // CallbackMsg, and each call replaces the last.
        cb.gameObject.SendMessage("LoginOutSuccess", "u1");
        Assert.Equal("Function name : LoginOutSuccess, msg:u1", cb.CallbackMsg);
        cb.gameObject.SendMessage("FnSdkPaySuccess", "o7");
        Assert.Equal("Function name : FnSdkPaySuccess, msg:o7", cb.CallbackMsg);
    }

    [Fact]
    public void InitFailedAlertQuitsOnOk()
    {
        FNSdkCallbackUnity cb = Make<FNSdkCallbackUnity>("FNSdkCallback");
        cb.gameObject.SendMessage("FnSdkInitFailed", "e1");
        Assert.Equal("Function name : FnSdkInitFailed, msg:e1", cb.CallbackMsg);
        GameObject alert = GameObject.Find("Alert");
        Assert.Equal("SDK初始化失败，请退出游戏重试", alert.transform.Find("Message").GetComponent<UILabel>().text);
        // The failure alert offers only the OK button, so the player's one choice is to quit.
        Assert.False(alert.transform.Find("CancelButton").gameObject.activeSelf);
        MyButton ok = alert.transform.Find("OkButton").GetComponent<MyButton>();
        Assert.Equal("退出游戏", ok.text);
        Assert.False(Host.QuitRequested);
        // Clicking OK both asks the host to quit and hides the alert.
        ok.gameObject.SendMessage("OnClick");
        Assert.True(Host.QuitRequested);
        Assert.False(alert.activeSelf);
    }
}
