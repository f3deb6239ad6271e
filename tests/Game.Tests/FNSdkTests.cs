/*
 * Checks the FNSdk wrapper against the host's Java bridge. Every call is recorded in
 * Host.AndroidCalls as "name(args)", with the arguments comma-joined in order. Queries return
 * typed answers from the host. Off Android, every call returns a fallback value and nothing
 * reaches the bridge. The log path is static, so the test that sets it clears it again.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class FNSdkTests : SceneTest
{
    [Fact]
    public void CallsReachTheJavaSideWithNameAndArguments()
    {
        FNSdk sdk = new FNSdk();
        sdk.SetDebug("true");
        sdk.Login();
        // The int quantity is formatted in place among the strings, keeping the twelve-argument
        // order.
        sdk.Pay("gem", "60 gems", "6", "1", 10, "p1", "coin", "s1", "role", "r1", "5", "cb");
        // The Java-side names need not match the C# ones: this records momoGetUserInfo, and
        // SetOnceAlarmEvent records setOnceEvent.
        sdk.MomoGetOtherUserInfo("u9");
        sdk.LogEnterGame("r1", "role", "5", "s1", "one");
        // Bools and floats are written with their C# ToString forms, "True" and "0.5".
        sdk.SetLogEnabled(true);
        sdk.PlayAmr("a.amr", 0.5f);
        sdk.SetOnceAlarmEvent(3, 4, 5, 6, 7, 0, "t", "c");
        Assert.Equal(new[] { "setDebug(true)", "login()", "pay(gem, 60 gems, 6, 1, 10, p1, coin, s1, role, r1, 5, cb)",
            "momoGetUserInfo(u9)", "logEnterGame(r1, role, 5, s1, one)", "SetLogEnabled(True)", "PlayAmr(a.amr, 0.5)",
            "setOnceEvent(3, 4, 5, 6, 7, 0, t, c)" }, Host.AndroidCalls);
    }

    [Fact]
    public void AnswersComeBackTyped()
    {
        FNSdk sdk = new FNSdk();
        // The host answers "wifi" by default, and changing Host.NetworkType changes what the next
        // call returns.
        Assert.Equal("wifi", sdk.GetNetType());
        Host.NetworkType = "mobile";
        Assert.Equal("mobile", sdk.GetNetType());
        Assert.True(sdk.GetSDCardFreeSize() > 0);
        byte[] data = { 1, 2, 3 };
        Assert.Equal(data, sdk.DecryptProcess(data));
        string to = Path.Combine(Host.PersistentDataPath, "sdkcopy");
        // Once CopyFile returns, copying is over and one file has been counted, so the caller can
        // read the target at once.
        sdk.CopyFile("Assetbundles", to);
        Assert.False(sdk.IsCopying());
        Assert.Equal(1L, sdk.GetCurrentCopyCount());
        Assert.True(File.Exists(Path.Combine(to, "gamecore.data")));
        Assert.Equal(0f, sdk.GetPower());
        Assert.Equal(0, sdk.GetWifiStrength());
        Assert.False(sdk.HasFrontCamera());
        // On the bridge an unanswered string query comes back null, while off the bridge the same
        // call gives "".
        Assert.Null(sdk.GetCPUName());
        // Byte arrays are logged by length only, as "byte[3]".
        Assert.Contains("ProcessDecrypt(byte[3])", Host.AndroidCalls);
        // HasFrontCamera reaches the bridge as HasCamera with 1.
        Assert.Contains("HasCamera(1)", Host.AndroidCalls);
    }

    [Fact]
    public void LogPathIsSentOnceBeforeTheFirstFileLog()
    {
        FNSdk sdk = new FNSdk();
        FNSdk.SetLogPathInAndroid("/logs");
        sdk.GameLogToFileInAndroid("a");
        sdk.GameLogToFileInAndroid("b");
        // The path is static and would leak into later tests, so it is cleared. Clearing it sends
        // nothing to the bridge.
        FNSdk.SetLogPathInAndroid(null);
        Assert.Equal(new[] { "SetLogPathInAndroid(/logs)", "GameLogToFile(a)", "GameLogToFile(b)" }, Host.AndroidCalls);
    }

    [Fact]
    public void OffTheBridgeEveryCallFallsBack()
    {
        // Switching the platform to the Windows editor takes every call off the bridge.
        Host.Platform = RuntimePlatform.WindowsEditor;
        FNSdk sdk = new FNSdk();
        sdk.Login();
        sdk.Pay("gem", "d", "6", "1", 10, "p1", "coin", "s1", "role", "r1", "5", "cb");
        Assert.Equal("", sdk.GetNetType());
        Assert.Equal(0L, sdk.GetSDCardFreeSize());
        Assert.Null(sdk.DecryptProcess(new byte[] { 1 }));
        Assert.Equal("", sdk.GetCPUName());
        Assert.Null(sdk.GetAlbumDir());
        // The sensor fallback is a zeroed three-element array, not null.
        Assert.Equal(new float[3], sdk.GetSensorValue());
        Assert.False(sdk.HasBackCamera());
        Assert.Empty(Host.AndroidCalls);
    }
}
