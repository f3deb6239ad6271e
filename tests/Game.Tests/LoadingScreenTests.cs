/*
 * Drives the loading screen prefab through DefaultUI and the UIMainLoading instance. The checks
 * cover percentage text, progress bar fill, tip rotation, the intro animation, version labels,
 * update-tip mode, the different ways of closing, and the fight-animation callbacks. Every test
 * begins with Fresh, which swaps in a new instance so state from earlier tests does not leak.
 * Named children are reached through PropsProxy by their prop names.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LoadingScreenTests : SceneTest
{
    UIMainLoading ui;

    /// <summary>A new loading screen from its prefab, in place of the one kept from earlier tests.</summary>
    UIMainLoading Fresh()
    {
        // UIMainLoading.Instance survives between tests, so the old object is destroyed
        // immediately, before the prefab is instantiated again.
        if (UIMainLoading.Instance != null)
            UnityEngine.Object.DestroyImmediate(UIMainLoading.Instance.gameObject);
        UnityEngine.Object.Instantiate(Resources.Load("UIMainLoading"));
        // Instantiating the prefab is expected to set UIMainLoading.Instance, which is cached in
        // ui for Go and Text.
        return ui = UIMainLoading.Instance;
    }

    GameObject Go(string prop) => ui.GetComponent<PropsProxy>().GetGameObject(prop);
    string Text(string prop) => Go(prop).GetComponent<UILabel>().text;

    [Fact]
    public void ShowsPercentBarAndCloudThenEndsTheIntro()
    {
        Fresh();
        DefaultUI.ShowLoading("", "正在检查", 0.5f);
        Assert.True(ui.gameObject.activeSelf);
        Assert.Equal("正在检查", Text("l_loadingrandomHint"));
        // A progress of 0.5 shows as "50.0%", with one decimal place.
        Assert.Equal("50.0%", Text("l_loadingHint"));
        Assert.Equal(0.5f, Go("pb_prograssBar").GetComponent<UISprite>().fillAmount);
        Assert.Equal(438.25f, Go("s_cloud").transform.localPosition.x);
        DefaultUI.ShowLoading("", "正在检查", 0);
        // A progress of 0 shows "1.0%", not "0.0%".
        Assert.Equal("1.0%", Text("l_loadingHint"));

        // The intro is expected to finish between 40 and 50 host steps. Then the after-background
        // and loading card are active and the s_beginAni child is gone.
        Host.Steps(40);
        Assert.False(ui.isBeginAniFinish);
        Assert.False(Go("s_afterBG").activeSelf);
        Host.Steps(10);
        Assert.True(ui.isBeginAniFinish);
        Assert.True(Go("s_afterBG").activeSelf && Go("s_loading_card").activeSelf);
        Assert.Null(ui.transform.Find("s_beginAni"));
    }

    [Fact]
    public void AutoAdvancesSlowerAbove95AndChangesTipsEvery4Seconds()
    {
        int n = 0;
        // Each call returns the next numbered tip, so the label shows how many times a tip was
        // fetched.
        Fresh().getTip = () => "tip" + ++n;
        ui.ShowLoading(false, 0.5f);
        Assert.Equal("tip1", Text("l_loadingrandomHint"));
        Host.Step(1f);
        // At 0.5 the displayed percentage does not move by itself over one second.
        Assert.Equal("50.0%", Text("l_loadingHint"));
        ui.SetLoadingTitle("", 0.96f);
        Host.Step(1f);
        // Set to 0.96, it advances on its own and reads 97.0% one second later.
        Assert.Equal("97.0%", Text("l_loadingHint"));
        Host.Step(1.5f);
        // At 3.5 seconds the first tip is still shown. At 4 seconds it switches to tip2.
        Assert.Equal("tip1", Text("l_loadingrandomHint"));
        Host.Step(0.5f);
        Assert.Equal("tip2", Text("l_loadingrandomHint"));
    }

    [Fact]
    public void VersionTextShowsLocalThenCacheAndRemote()
    {
        // A unique temp path, so the test controls whether a cached version file exists.
        string cache = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cfg");
        GameConfig.CACHE_VERSION_PATH = cache;
        Fresh();
        Host.Step();
        // With no cache file, the label shows only the local program and resource versions.
        Assert.Equal("本地程序版本 : 1.0.0.0\n本地资源版本 : 1.0.0.0", Text("l_version"));
        File.WriteAllText(cache, "Program=1.0.0.0\nResources=1.0.0.3");
        GameConfig.SetProgramVersion("1.0.0.1", "1.0.0.4");
        DefaultUI.ShowRemovteVersion();
        File.Delete(cache);
        Assert.Equal("本地程序版本 : 1.0.0.0   远程程序版本 : 1.0.0.1\n本地资源版本 : 1.0.0.3   远程资源版本 : 1.0.0.4", Text("l_version"));
    }

    [Fact]
    public void UpdateTipsReplaceTheLoadingViewWithTheirOwnProgress()
    {
        Fresh();
        DefaultUI.ShowLoading("", "正在检查", 0.3f);
        // 0.256 shows as "25.6%". In update-tip mode the tips label and its progress bar replace
        // the percentage, loading card and random hint.
        DefaultUI.SetLoadingUpdateTips("更新包下载中", 0.256f);
        Assert.Equal("更新包下载中", Text("l_loadingUpdateTips"));
        Assert.Equal("25.6%", Text("l_updateProgress"));
        Assert.True(Go("l_loadingUpdateTips").activeSelf && Go("progressBar").activeSelf);
        Assert.False(Go("l_loadingHint").activeSelf || Go("s_loading_card").activeSelf || Go("l_loadingrandomHint").activeSelf);
        // An empty tip with 0 progress switches back to the normal loading view.
        DefaultUI.SetLoadingUpdateTips("", 0);
        Assert.False(Go("l_loadingUpdateTips").activeSelf || Go("progressBar").activeSelf);
        Assert.True(Go("l_loadingHint").activeSelf && Go("s_loading_card").activeSelf && Go("l_loadingrandomHint").activeSelf);
    }

    [Fact]
    public void ClosesWithBackgroundLazilyAfterTheFrameAndForReal()
    {
        Fresh().ShowLoading();
        // Closing with the background keeps the screen up. It sets the text to 100.0% and hides
        // a_bottom.
        ui.CloseLoading(true);
        Assert.Equal("100.0%", Text("l_loadingHint"));
        Assert.False(Go("a_bottom").activeSelf);
        // With a 2-second delay the screen is still active after 55 steps and hidden by 65.
        ui.CloseLoading(false, 2f);
        Host.Steps(55);
        Assert.True(ui.gameObject.activeSelf);
        Host.Steps(10);
        Assert.False(ui.gameObject.activeSelf);

        ui.ShowLoading();
        ui.SubTitle = "x";
        // A plain close takes effect one frame later and clears SubTitle. The next ShowLoading
        // brings back a_bottom and starts again at 1.0%.
        ui.CloseLoading();
        Assert.True(ui.gameObject.activeSelf);
        Host.Step();
        Assert.False(ui.gameObject.activeSelf);
        Assert.Equal("", ui.SubTitle);
        ui.ShowLoading();
        Assert.True(ui.gameObject.activeSelf && Go("a_bottom").activeSelf);
        Assert.Equal("1.0%", Text("l_loadingHint"));
        // RealCloseLoading deactivates at once, without waiting a frame.
        ui.RealCloseLoading();
        Assert.False(ui.gameObject.activeSelf);
        ui.ShowLoading();
        ui.RealCloseLoading();
        Assert.True(ui.gameObject.activeSelf);
    }

    [Fact]
    public void FightAnimationEndsAskForTheMapAndCloseTheLoading()
    {
        bool asked = false;
        // The screen's canRequestChangeMap hook is set so the test can see that the fight-start
        // callback calls it.
        Fresh().canRequestChangeMap = () => asked = true;
        BeginFightAniCallback fight = Make<BeginFightAniCallback>("fight");
        fight.SendMessage("OnBeginFightEnd");
        Assert.True(asked && fight.HasBeginFightEnd);

        ui.ShowLoading();
        ui.CloseLoading();
        Host.Step();
        ui.ShowLoading();
        // The fight end is sent while the loading screen is showing. It must deactivate the fight
        // object, clear HasBeginFightEnd, and close the loading screen.
        fight.SendMessage("OnEndFightEnd");
        Assert.False(fight.HasBeginFightEnd || fight.gameObject.activeSelf || ui.gameObject.activeSelf);
    }
}
