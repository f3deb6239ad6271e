/*
 * Static game configuration. InitConfig parses key=value text into a dictionary and then derives
 * the cache, CDN, remote version and update-list paths from the cache_path and
 * "<versionType>_cdnres_path" keys. Because of that, versionType and isTestMember must be set
 * before InitConfig runs. SetProgramVersion stores remote versions for ${ver} substitution. A
 * second part records the time at which each numbered loading step was reached.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Engine;

/// <summary>
/// 游戏配置
/// </summary>
public class GameConfig
{
    #region 构造
    public static string VERSION_DEV = "dev";
    public static string VERSION_BETA = "beta";
    public static string VERSION_STABLE = "stable";
    /// <summary>
    /// The query suffix is the UTC file time taken once, when the class is first initialized, so it
    /// stays the same for the whole run.
    /// </summary>
    public static string CONFIG_PATH = "http://cdnres.example/android_cn/config.cfg" + "?t=" + DateTime.Now.ToFileTimeUtc(); 
    public static string LOCAL_VERSION_PATH = "version";
    /// <summary>
    /// Only a default; InitConfig replaces it with the configured CDN path.
    /// </summary>
    public static string CDN_RES_PATH = "http://10.0.4.14:8282/stable/";
    public static string REMOTE_VERSION_PATH;
    public static string CACHE_VERSION_PATH;
    public static string REMOTE_UPDATES_PATH;
    public static string GAMECORE_PATH;
    public static string LOCAL_GAMECORE_PATH;
    public static string CACHE_PATH;
    /// <summary>
    /// Selects the key prefix, so "dev" reads "dev_cdnres_path".
    /// </summary>
    public static string versionType = VERSION_DEV;
    public static bool useCacheResource = false;
    public static string remoteprogramVer;
    public static string remoteresourceVer;
    public static GameVersion curentResVersion;
    public static GameVersion curentProgramVersion;

    private static Dictionary<string, string> configs = new Dictionary<string, string>();
    public static bool inited = false;

    /// <summary>
    /// Maps a loading-step id to Time.realtimeSinceStartup when that step was added.
    /// </summary>
    private static Dictionary<int, float> schedules = new Dictionary<int, float>();
    public static bool showIcon = true;
    public static bool patchTestMode = false;
    public static bool isTestMember = false;
    /// <summary>
    /// 初始化配置
    /// </summary>
    /// <param name="configText"></param>
    /// 
    public static void InitConfig(string configText)
    {
        // Set before parsing, so it is already true if parsing throws.
        inited = true;
        
        // Clearing drops keys that are missing from the new text; keys present in both are
        // overwritten anyway.
        configs.Clear();
        StringReader reader = new StringReader(configText);
        string line = string.Empty;
        while ((line = reader.ReadLine()) != null)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            // Each non-empty line needs an '='. A line without one has no keyvalue[1] and throws,
            // text after a second '=' is dropped, and for a repeated key the last line wins.
            string[] keyvalue = line.Split('=');
            configs[keyvalue[0]] = keyvalue[1];
        }
        //整包状态
        LOCAL_GAMECORE_PATH = FILE_SYMBOL + LocalBundlePath + "gamecore.data";
        //指定缓存路径
        CACHE_PATH = Application.persistentDataPath + GetConfig("cache_path") + "/";
        Logger.Log("CACHE_PATH:" + CACHE_PATH);
        // For example, versionType "beta" reads "beta_cdnres_path".
        CDN_RES_PATH = GetConfig(versionType + "_cdnres_path");
        // Test members get version2.cfg and updates2.cfg; the time query is computed again on each
        // InitConfig call.
        REMOTE_VERSION_PATH = isTestMember ? CDN_RES_PATH + "/version2.cfg" + "?t=" + DateTime.Now.ToFileTimeUtc() : CDN_RES_PATH + "/version.cfg" + "?t=" + DateTime.Now.ToFileTimeUtc();
        CACHE_VERSION_PATH = CACHE_PATH + "/version.cfg";
        REMOTE_UPDATES_PATH = isTestMember ? CDN_RES_PATH + "/updates2.cfg" + "?t=" + DateTime.Now.ToFileTimeUtc(): CDN_RES_PATH + "/updates.cfg" + "?t=" + DateTime.Now.ToFileTimeUtc();
        GAMECORE_PATH = CACHE_PATH + "/gamecore.data";
    }

    /// <summary>
    /// These values feed ReplaceParams, so call this before any ${ver} substitution.
    /// </summary>
    public static void SetProgramVersion(string programVer, string resourceVer)
    {
        remoteprogramVer = programVer;
        remoteresourceVer = resourceVer;
    }

    private static string ReplaceParams(string value)
    {
        // Only ${ver} is substituted. If remoteprogramVer is still null, String.Replace removes
        // the placeholder.
        value = value.Replace("${ver}", remoteprogramVer);
        return value;
    }

    private static string GetConfig(string key)
    {
        string value = string.Empty;
        // On a missing key, TryGetValue sets value to null. Concatenation treats null as empty, so
        // with no cache_path CACHE_PATH becomes persistentDataPath + "/".
        configs.TryGetValue(key, out value);
        return value;
    }



    /// <summary>
    /// 本地资源路径
    /// </summary>
    /// 
    public static readonly string LocalBundlePath = Application.dataPath + "!/assets/" + "Assetbundles/";
    /// <summary>
    /// Combined with LocalBundlePath in InitConfig to address gamecore.data inside the APK.
    /// </summary>
    public static readonly string FILE_SYMBOL = "jar:file://";
    public static bool isUnionApk = false;  //联通包
    public static bool isYYB2Apk = false;  //YYB2包
    public static bool isIphone = false;//iphone版

    public static bool isTestLogin = false;
    #endregion
    #region 加载步骤统计
    /// <summary>
    /// Step ids 0 to 11 used as keys for AddSchedule.
    /// </summary>
    public static int SC_GAME_SETUP = 0;
    public static int SC_CHECK_NETWORK = 1;
    public static int SC_INIT_LOCAL_VER = 2;
    public static int SC_DOWN_REMOTE_CONFIG = 3;
    public static int SC_DOWN_REMOTE_VER = 4;
    public static int SC_CHECK_LOCAL_CACHE = 5;
    public static int SC_COPY_LOCALASSETS_TO_CACHE = 6;
    public static int SC_CHECK_APK_UPDATE = 7;
    public static int SC_CHECK_RES_UPDATE = 8;
    public static int SC_DOWN_UPDATES_TXT = 9;
    public static int SC_DOWN_RES_LIST = 10;
    public static int SC_LOAD_GAMESTART = 11;

    /// <summary>
    /// 添加加载进度详情
    /// </summary>
    /// <param name="key"></param>
    public static void AddSchedule(int key)
    {
        if (schedules.ContainsKey(key))
        {
            // A duplicate step is logged, and the first timestamp is kept.
            Logger.LogError("重复添加步骤统计" + key, false);
        }
        else
        {
            schedules[key] = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// 获取加载进度详情
    /// </summary>
    /// <returns></returns>
    public static Dictionary<int, float> GetSchedules()
    {
        // Returns the live dictionary rather than a copy, so changes by the caller alter the
        // recorded steps.
        return schedules;
    }
    #endregion
   
}
