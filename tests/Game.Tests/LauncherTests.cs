/*
 * These tests run the launcher end to end against a local HTTP server that stands in for the CDN.
 * Each test writes config, version and update-list files plus zip packs into the server folder. It
 * then starts a GameDriver on a fresh device folder and steps the host until the game core starts
 * or an alert appears. The assertions check the order of server requests, the cached files and the
 * alert texts and buttons. Device path, network type, resources path and quit flag live on the
 * static Host, so every launch resets them and Dispose restores the device path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The CDN: a static server on 127.0.0.1 over a temp folder; a missing file gives 404.</summary>
sealed class Cdn : IDisposable
{
    /// <summary>
    /// Every served file lives under this temp folder, and Dispose deletes it recursively.
    /// </summary>
    public readonly string Root = Directory.CreateTempSubdirectory("cdn").FullName;
    /// <summary>
    /// Request paths in arrival order, without the leading slash. Serve adds under a lock because
    /// it runs on a thread-pool task.
    /// </summary>
    public readonly List<string> Hits = new List<string>();
    public readonly string Url;
    /// <summary>
    /// The listener serves only the Url prefix built in the constructor.
    /// </summary>
    readonly HttpListener listener = new HttpListener();

    public Cdn()
    {
        // Binding a TcpListener to port 0 makes the OS pick a free port, which is read back and
        // released. The HttpListener then claims the same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        // The serve loop runs in the background for the object's lifetime, so the constructor
        // returns as soon as the listener is up.
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c = await listener.GetContextAsync();
            // "/config.cfg" becomes "config.cfg", which is both the logged hit and the file name
            // under Root.
            string name = c.Request.Url.AbsolutePath.Trim('/'), path = Path.Combine(Root, name);
            lock (Hits)
                Hits.Add(name);
            if (File.Exists(path))
                c.Response.OutputStream.Write(File.ReadAllBytes(path));
            else
                c.Response.StatusCode = 404;
            // Closing the response ends each request, including 404s, so the client never waits on
            // an open body.
            c.Response.Close();
        }
    }

    public void Put(string name, string text) => File.WriteAllText(Path.Combine(Root, name), text);

    /// <summary>
    /// Writes a zip named name under Root with one entry per tuple, keeping the given entry paths
    /// such as "Assetbundles/a.txt".
    /// </summary>
    public void Pack(string name, params (string entry, byte[] data)[] files)
    {
        using ZipArchive zip = ZipFile.Open(Path.Combine(Root, name), ZipArchiveMode.Create);
        foreach (var f in files)
            using (Stream s = zip.CreateEntry(f.entry).Open())
                s.Write(f.data);
    }

    /// <summary>
    /// The listener is closed before the folder is deleted. Any launch device folders made under
    /// Root go with it.
    /// </summary>
    public void Dispose()
    {
        listener.Close();
        Directory.Delete(Root, true);
    }
}

public class LauncherTests : SceneTest
{
    const string WifiPrompt = "推荐使用Wifi下载，检测到您当前Wifi还未打开或连接，仍要继续下载吗？";
    /// <summary>
    /// A new server per test, because xUnit creates a new instance of the class for each test.
    /// </summary>
    readonly Cdn cdn = new Cdn();
    /// <summary>
    /// The real persistent path, saved so Dispose can put it back after Launch points it at a temp
    /// folder.
    /// </summary>
    readonly string device = Host.PersistentDataPath;
    GameObject driver;

    public LauncherTests()
    {
        cdn.Put("config.cfg", "cache_path=/Assetbundles\nstable_cdnres_path=" + cdn.Url);
        cdn.Put("version.cfg", "Program=1.0.0.0\nResources=1.0.0.1");
        cdn.Put("updates.cfg", "1.0.0.0-1.0.0.1");
        cdn.Pack("1.0.0.0_1.0.0.1.zip", ("Assetbundles/gamecore.data", File.ReadAllBytes(Path.Combine(Host.DataPath, "assets/Assetbundles/gamecore.data"))),
            ("Assetbundles/a.txt", Encoding.UTF8.GetBytes("1")));
    }

    public override void Dispose()
    {
        base.Dispose();
        // Host.PersistentDataPath is restored only after base.Dispose has run.
        Host.PersistentDataPath = device;
        cdn.Dispose();
    }

    /// <summary>A GameObject with GameDriver on a fresh device, as example/Launcher starts it.</summary>
    void Launch(string net = "wifi")
    {
        // Host and alert state carry over from earlier launches in the same test, so they are
        // cleared before each start.
        Host.Reset();
        DefaultUI.CloseAlert();
        Host.QuitRequested = false;
        // A random subfolder of the server root gives each launch an empty device that the
        // server's Dispose also removes.
        Host.PersistentDataPath = Path.Combine(cdn.Root, Path.GetRandomFileName());
        Host.NetworkType = net;
        // The driver reads its config from the local server instead of the shipped URL.
        GameConfig.CONFIG_PATH = cdn.Url + "config.cfg";
        driver = new GameObject("GameDriver");
        driver.AddComponent<GameDriver>();
    }

    /// <summary>
    /// Matched by type name, since the test only needs to know that the driver added a component
    /// called GameStarter.
    /// </summary>
    bool Started => driver.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == "GameStarter");
    static string Cache(string file) => Path.Combine(Host.PersistentDataPath, "Assetbundles", file);

    /// <summary>
    /// Returns null when no object named "Alert" exists, so tests can poll for an alert with
    /// RunUntil.
    /// </summary>
    static string Message()
    {
        GameObject alert = GameObject.Find("Alert");
        return alert == null ? null : alert.transform.Find("Message").GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Single throws unless exactly one MyButton carries that text, so a stale or duplicated alert
    /// fails the test.
    /// </summary>
    static void Click(string text) => UnityEngine.Object.FindObjectsOfType<MyButton>().Single(b => b.text == text).SendMessage("OnClick");

    [Fact]
    public void UpdatesThePacksInOrderAndStartsTheGameCore()
    {
        cdn.Put("version.cfg", "Program=1.0.0.0\nResources=1.0.0.2");
        cdn.Put("updates.cfg", "1.0.0.0-1.0.0.1\n1.0.0.1-1.0.0.2");
        cdn.Pack("1.0.0.1_1.0.0.2.zip", ("Assetbundles/a.txt", Encoding.UTF8.GetBytes("2")));
        Launch();
        Assert.True(Host.RunUntil(() => Started));
        Assert.Equal(new[] { "config.cfg", "version.cfg", "updates.cfg", "1.0.0.0_1.0.0.1.zip", "1.0.0.1_1.0.0.2.zip" }, cdn.Hits);
        Assert.Equal("2", File.ReadAllText(Cache("a.txt")));
        Assert.Equal("Program=1.0.0.0\nResources=1.0.0.2\n", File.ReadAllText(Cache("version.cfg")));
        // The downloaded zips must not be left in the device root after they are applied.
        Assert.Empty(Directory.GetFiles(Host.PersistentDataPath, "*.zip"));
        Assert.Equal("更新包下载中  2/2\n最新版本：1.0.0.2\n当前版本：",
            UIMainLoading.Instance.GetComponent<PropsProxy>().Get<UILabel>("l_loadingUpdateTips").text);
        Assert.Null(Message());
    }

    [Fact]
    public void OldCacheIsRemovedAndANewerProgramCopiesTheApkAssets()
    {
        cdn.Put("version.cfg", "Program=1.0.0.0\nResources=1.0.0.0");
        Launch();
        Directory.CreateDirectory(Cache(""));
        File.WriteAllText(Cache("version.cfg"), "Program=1.0.0.0\nResources=0.9.0.0");
        Assert.True(Host.RunUntil(() => Started));
        Assert.False(Directory.Exists(Cache("")));
        Assert.DoesNotContain("updates.cfg", cdn.Hits);

        // On the second launch only the program version rises. The test expects the APK assets to
        // be copied through the recorded Android call, and gamecore.data to exist in the cache.
        cdn.Put("version.cfg", "Program=1.0.0.1\nResources=1.0.0.0");
        Launch();
        Assert.True(Host.RunUntil(() => Started));
        Assert.Contains("copyFile(Assetbundles, " + Cache("") + "/)", Host.AndroidCalls);
        Assert.True(File.Exists(Cache("gamecore.data")));
        Assert.Equal("Program=1.0.0.0\nResources=1.0.0.0\n", File.ReadAllText(Cache("version.cfg")));
    }

    [Fact]
    public void WifiPromptGoesOnWithOkQuitsWithCancelAndClosesOnWifi()
    {
        // On a "mobile" network the prompt must appear before any pack request. Each of the three
        // launches checks one way out: OK continues, Cancel quits, and switching to Wi-Fi closes
        // the prompt.
        Launch("mobile");
        Assert.True(Host.RunUntil(() => Message() == WifiPrompt));
        Assert.DoesNotContain("1.0.0.0_1.0.0.1.zip", cdn.Hits);
        Click("确定");
        Assert.True(Host.RunUntil(() => Started));

        Launch("mobile");
        Assert.True(Host.RunUntil(() => Message() == WifiPrompt));
        Click("取消");
        Assert.True(Host.QuitRequested);

        Launch("mobile");
        Assert.True(Host.RunUntil(() => Message() == WifiPrompt));
        Host.NetworkType = "wifi";
        Assert.True(Host.RunUntil(() => Started));
        Assert.Null(Message());
    }

    [Fact]
    public void NoNetworkAlertRetriesUntilConnectedOrQuits()
    {
        // With no network, retrying keeps the same alert and makes no server request. Once the
        // network type is "wifi", retrying starts the game. The second launch checks that the quit
        // button sets QuitRequested.
        Launch("none");
        Host.Step();
        Assert.Equal("无法连接网络，请检查网络设置", Message());
        Click("重新连接");
        Assert.Equal("无法连接网络，请检查网络设置", Message());
        Assert.Empty(cdn.Hits);
        Host.NetworkType = "wifi";
        Click("重新连接");
        Assert.True(Host.RunUntil(() => Started));

        Launch("none");
        Host.Step();
        Click("退出游戏");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void FailuresEndInTheirAlert()
    {
        string res = Host.ResourcesPath, copy = Directory.CreateDirectory(Path.Combine(cdn.Root, "res")).FullName;
        foreach (string f in Directory.GetFiles(res))
            File.Copy(f, Path.Combine(copy, Path.GetFileName(f)));
        File.WriteAllText(Path.Combine(copy, "version.txt"), "Program=1.0.0.0\nResources=0.0.0.0\nAssetCount=1\nChannel=stable");
        try
        {
            // Each breaking step adds to the server and host state left by the one before. After
            // the first, every case restores the real resources path and corrupts the pack. The
            // later cases then also delete the pack, version.cfg and config.cfg in turn. Each case
            // checks that the run ends in its own alert and quit button.
            foreach (var (breaks, alert, button) in new (Action, string, string)[] {
                (() => Host.ResourcesPath = copy, "缺失游戏运行所需要的资源，请到官网下载最新完整安装包！", "确定"),
                (() => { Host.ResourcesPath = res; cdn.Put("1.0.0.0_1.0.0.1.zip", "not a zip"); }, "网络不稳定，资源包更新失败，请退出重试", "退出游戏"),
                (() => File.Delete(Path.Combine(cdn.Root, "1.0.0.0_1.0.0.1.zip")), "网络不稳定，资源包更新失败，请退出重试", "退出游戏"),
                (() => File.Delete(Path.Combine(cdn.Root, "version.cfg")), "网络异常导致版本文件加载失败[NotFound]！", "退出游戏"),
                (() => File.Delete(Path.Combine(cdn.Root, "config.cfg")), "网络异常导致配置文件加载失败[NotFound]！", "退出游戏") })
            {
                breaks();
                Launch();
                Assert.True(Host.RunUntil(() => Message() != null));
                Assert.Equal(alert, Message());
                Click(button);
                Assert.True(Host.QuitRequested);
                Assert.False(Started);
            }
        }
        finally
        {
            // The real resources path is restored even when an assertion in the loop fails.
            Host.ResourcesPath = res;
        }
    }
}
