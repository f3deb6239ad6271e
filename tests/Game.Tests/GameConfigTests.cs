/*
 * Checks the static GameConfig state. InitConfig parses key=value lines and builds the cache, CDN,
 * version and gamecore paths from versionType and isTestMember. AddSchedule stamps each load step
 * once. Because all of this is static, the first test restores versionType and isTestMember in
 * finally.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameConfigTests : SceneTest
{
    /// <summary>
    /// The text mixes \n and \r\n endings and has a blank line, so the parser must skip empty lines
    /// and drop the \r.
    /// </summary>
    const string Config = "cache_path=/Assetbundles\n\nstable_cdnres_path=http://cdn/st\r\ndev_cdnres_path=http://cdn/dev\n";

    [Fact]
    public void ConfigTextBuildsThePaths()
    {
        string type = GameConfig.versionType;
        try
        {
            GameConfig.versionType = GameConfig.VERSION_STABLE;
            GameConfig.isTestMember = false;
            GameConfig.InitConfig(Config);
            // The "/Assetbundles" value is put under the persistent path with a trailing slash
            // added.
            string cache = Host.PersistentDataPath + "/Assetbundles/";
            Assert.True(GameConfig.inited);
            Assert.Equal(cache, GameConfig.CACHE_PATH);
            Assert.Equal("http://cdn/st", GameConfig.CDN_RES_PATH);
            // Remote file paths carry a "?t=" query after the file name.
            Assert.StartsWith("http://cdn/st/version.cfg?t=", GameConfig.REMOTE_VERSION_PATH);
            Assert.StartsWith("http://cdn/st/updates.cfg?t=", GameConfig.REMOTE_UPDATES_PATH);
            // Later paths add their own leading slash, so a double slash follows the cache path.
            Assert.Equal(cache + "/version.cfg", GameConfig.CACHE_VERSION_PATH);
            Assert.Equal(cache + "/gamecore.data", GameConfig.GAMECORE_PATH);
            Assert.StartsWith("jar:file://", GameConfig.LOCAL_GAMECORE_PATH);
            Assert.EndsWith("!/assets/Assetbundles/gamecore.data", GameConfig.LOCAL_GAMECORE_PATH);

            // Dev builds for test members read the dev CDN key and the version2 and updates2
            // files.
            GameConfig.versionType = GameConfig.VERSION_DEV;
            GameConfig.isTestMember = true;
            GameConfig.InitConfig(Config);
            Assert.Equal("http://cdn/dev", GameConfig.CDN_RES_PATH);
            Assert.StartsWith("http://cdn/dev/version2.cfg?t=", GameConfig.REMOTE_VERSION_PATH);
            Assert.StartsWith("http://cdn/dev/updates2.cfg?t=", GameConfig.REMOTE_UPDATES_PATH);

            // versionType is still dev, so the stable key is ignored and the CDN path is null.
            // With no cache_path, the cache path is just the persistent path plus "/".
            GameConfig.InitConfig("stable_cdnres_path=x");
            Assert.Null(GameConfig.CDN_RES_PATH);
            Assert.Equal(Host.PersistentDataPath + "/", GameConfig.CACHE_PATH);
        }
        finally
        {
            GameConfig.versionType = type;
            GameConfig.isTestMember = false;
        }
    }

    [Fact]
    public void LoadStepIsTimedOnceAndARepeatLogged()
    {
        const int step = 7001;
        GameConfig.AddSchedule(step);
        // The dictionary is live: it is read again after the second AddSchedule without being
        // fetched anew.
        Dictionary<int, float> schedules = GameConfig.GetSchedules();
        float first = schedules[step];
        // The pause ensures that an overwritten stamp would differ from the first.
        System.Threading.Thread.Sleep(20);
        GameConfig.AddSchedule(step);
        Assert.Equal(first, schedules[step]);
        // A repeated step keeps its first time and logs an error naming the step.
        Assert.Contains("ERROR: 重复添加步骤统计" + step, Host.Log);
    }
}
