/*
 * Runs game startup until a loaded game assembly takes over. It checks the network, reads the
 * bundled version file and fetches the remote config and version files. It then either asks for a
 * full reinstall, copies bundled assets into the cache, downloads patch archives, or goes straight
 * to loading the gamecore assembly. Each step starts from the previous step's callback, mostly
 * through the one shared HttpRequestLoader, so the order is fixed and most failures end in an
 * alert that quits. Long work is watched in Update through the isAssetsCopying, isCheckingNet and
 * isDownloading flags, and isInitGameSetup stops that loading UI once the starter components are
 * added.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using RedAlert;
using Engine;
using System.Text;
using System;
using System.Reflection;
using System.Net;

public partial class GameDriver : MonoBehaviour
{
    /// <summary>
    /// Shared by every request in the startup chain. Callbacks read FileData, LocalFilePath and
    /// statusCode from it, so no other request may start before they run. It is destroyed in
    /// StartGameDriver before the game assembly is loaded.
    /// </summary>
    private HttpRequestLoader requestLoader;

    private string remoteVersionText;
    /// <summary>
    /// Raw bundled version text. It is written unchanged as the cache version file once the asset
    /// copy finishes, so the cache then reports the bundled versions.
    /// </summary>
    private string localVersionText;

    /// <summary>
    /// Maps a resource version to the next version reachable by one patch archive; UpdateRes builds
    /// it from the updates list.
    /// </summary>
    private Dictionary<string, string> updateInfos;

    /// <summary>
    /// Program and resource versions from three sources: the remote file, the bundled file and the
    /// cache version file. The cache pair stays null when no cache version file exists or after the
    /// cache is deleted, and later steps read null as a first run.
    /// </summary>
    private GameVersion remoteProgramVersion;
    private GameVersion remoteResourceVersion;
    private GameVersion localProgramVersion;
    private GameVersion localResourceVersion;
    private GameVersion cacheProgramVersion;
    private GameVersion cacheResourceVersion;

    /// <summary>
    /// Set once the game starter components are added; from then on Update stops drawing the
    /// loading UI and handling Escape.
    /// </summary>
    private bool isInitGameSetup;

    private string subTitle;
    /// <summary>
    /// Number of bundled asset files, read from the third line of the bundled version file and used
    /// as the divisor for copy progress.
    /// </summary>
    private int localAssetsCount;
    private bool isAssetsCopying;
    private int totalResPackCount;
    private int resPackLoadedCount;
    /// <summary>
    /// Patch archive URLs in chain order, as produced by GetDownLoadResPacks.
    /// </summary>
    private List<string> downLoadResPacks;
    private bool isDownloading;
    /// <summary>
    /// True while the non-wifi prompt is open; Update then polls the network type and continues by
    /// itself once wifi appears.
    /// </summary>
    private bool isCheckingNet;
    /// <summary>
    /// Frame counter for that polling, so the network type is queried every eleventh frame rather
    /// than every frame.
    /// </summary>
    private int delay;

    private string mainTitle = "正在检查资源更新";
    /// <summary>
    /// Progress that Update shows when neither downloading nor waiting on a request; the calls here
    /// pass 1 for a full bar and 0 for an empty one.
    /// </summary>
    private float percent = 1;
    /// <summary>
    /// Free-space threshold checked before copying bundled assets; the alert text shows it with an
    /// M suffix.
    /// </summary>
    private uint sdcard_freesize = 350;
    /// <summary>
    /// Format for the download tip, where {0} receives "loaded/total". UpdateRes appends the latest
    /// and current version lines to it.
    /// </summary>
    private string updateStr = "更新包下载中  {0}\n";

    void Start()
    {
        Logger.enableLog = true;
        Logger.Log("<<启动游戏>>");

        GameConfig.AddSchedule(GameConfig.SC_GAME_SETUP);
        gameObject.AddComponent<FNSdkCallbackUnity>();

        FNSdk.Instance.SetDebug("false");
        FNSdk.Instance.SetAndroidCallbackUnityObjectName(gameObject.name);
        FNSdk.Instance.InitSupportFuncCallBackUnity();

        // The loader is added before any request is made; InitGameConfig is the first step to use
        // it.
        requestLoader = gameObject.AddComponent<HttpRequestLoader>();

        FNSdk.Instance.SetAndroidCallbackUnityObjectName(gameObject.name);
        FNSdk.Instance.InitSupportFuncCallBackUnity();

        // GameTools.uiCamera is set here for other code to use, and the camera object survives
        // scene changes through DontDestroyOnLoad.
        GameObject uiCameraObj = Instantiate(Resources.Load("UICamera")) as GameObject;
        uiCameraObj.name = "UICamera";
        GameTools.uiCamera = uiCameraObj.GetComponent<Camera>();
        DontDestroyOnLoad(uiCameraObj);

        CheckRunEnvironment();
    }

    //1.检查游戏运行环境：检查是否有网络
    private void CheckRunEnvironment()
    {
        Logger.Log("<<检查游戏运行所需要硬件和软件环境>>");

        GameConfig.AddSchedule(GameConfig.SC_CHECK_NETWORK);
        // NotReachable only means there is no network route. Later request failures are handled by
        // each request's own error callback.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The first button label is the retry label, and the callback compares the clicked
            // button's text against it. Changing one string without the other makes retry quit
            // instead.
            DefaultUI.ShowAlert("无法连接网络，请检查网络设置", MyButton.ButtonType.OK_CANCEL, (btn) =>
            {
                if (btn.text == "重新连接")
                {
                    // Retrying re-runs the whole check, which may show the alert again; nothing
                    // else proceeds until the network is reachable.
                    CheckRunEnvironment();
                }
                else
                {
                    OnExitGame(btn);
                }
                return;
            }, "重新连接", "退出游戏");
        }
        else
        {
            InitGameConfig();
        }
    }

    //2.加载配置信息，服务器地址，服务器版本等
    private void InitGameConfig()
    {
        Logger.Log("<<初始化版本配置>>");
        SetLoading(string.Empty, "正在获取游戏配置信息", 0);

        //加载本地版本配置文件
        try
        {
            GameConfig.AddSchedule(GameConfig.SC_INIT_LOCAL_VER);
            // Each line is "key=value", and Split('=')[1] keeps the text after the first '='. A
            // missing line or one without '=' throws; the catch below logs it, and startup
            // continues to the remote config with whatever fields were already set.
            var data = Resources.Load(GameConfig.LOCAL_VERSION_PATH) as TextAsset;
            localVersionText = data.text;
            StringReader sr = new StringReader(localVersionText);
            localProgramVersion = GameVersion.Create(sr.ReadLine().Split('=')[1]);
            localResourceVersion = GameVersion.Create(sr.ReadLine().Split('=')[1]);
            localAssetsCount = int.Parse(sr.ReadLine().Split('=')[1]);
            GameConfig.versionType = sr.ReadLine().Split('=')[1];

            Logger.Log("versionType " + GameConfig.versionType);

            // This fifth line holds the logo flag, which is true only when the text after '=' is
            // "1".
            var line4 = sr.ReadLine();//logo显示
            if (!string.IsNullOrEmpty(line4))
            {
                GameConfig.showIcon = line4.Split('=')[1] == "1" ? true : false;
            }

            var line5 = sr.ReadLine();//暂时保留
            
            // Unlike the key=value lines, the seventh and eighth lines are compared as whole lines
            // with "true", so any key prefix leaves the flag false.
            var line6 = sr.ReadLine();//是否分离包
            if (!string.IsNullOrEmpty(line6))
            {
                GameConfig.isUnionApk = line6 == "true" ? true : false;
            }

            var line7= sr.ReadLine();//是否渠道版本
            if (!string.IsNullOrEmpty(line7))
            {
                GameConfig.isYYB2Apk = line7 == "true" ? true : false;
            }

            //检查必须存在才有内部测试资格
            Logger.Log("判断是否存在" + Application.persistentDataPath + "/admin.txt");
            // The tester flag depends only on admin.txt existing in the persistent data path; its
            // contents are not read.
            if (FileTools.IsExistFile(Application.persistentDataPath + "/admin.txt"))
            {
                GameConfig.isTestMember = true;
                Logger.Log("isTestMember is true");
            }
        }
        catch (Exception e)
        {
            Logger.LogError("解析本地配置信息出错：", e);
        }

        //加载网络配置文件
        GameConfig.AddSchedule(GameConfig.SC_DOWN_REMOTE_CONFIG);
        Logger.Log("加载配置文件" + GameConfig.CONFIG_PATH);

        // On success the config is decoded with the platform default encoding and the version
        // check follows. The failure alert offers only quitting.
        requestLoader.Request(GameConfig.CONFIG_PATH, () =>
            {
                Logger.Log("配置文件加载完成");
                string configText = Encoding.Default.GetString(requestLoader.FileData);
                GameConfig.InitConfig(configText);
                GetGameVersions();
            }, null, () =>
            {
                // The suffix is empty when the status is OK; otherwise it is the enum name in
                // brackets, so a 404 gives "[NotFound]".
                string code = (requestLoader.statusCode == HttpStatusCode.OK) ? string.Empty : "[" + requestLoader.statusCode + "]";
                DefaultUI.ShowAlert("网络异常导致配置文件加载失败" + code + "！", MyButton.ButtonType.OK,
                    OnExitGame, "退出游戏", "取消");
            });
    }

    //3.加载游戏核心，启动游戏Host
    //3.1通过gamecore.DLL启动游戏

    //加载游戏版本信息
    private void GetGameVersions()
    {
        Logger.Log("<<获取游戏当前最新程序版本和资源版本>>");
        GameConfig.AddSchedule(GameConfig.SC_DOWN_REMOTE_VER);
        SetLoading(string.Empty, "正在检查游戏资源更新", 0);

        requestLoader.Request(GameConfig.REMOTE_VERSION_PATH, () =>
        {
            try
            {
                Logger.Log("远程版本文件加载完成");
                remoteVersionText = Encoding.Default.GetString(requestLoader.FileData);
                StringReader sr = new StringReader(remoteVersionText);
                // Remote file layout: the first two lines are the program and resource versions
                // and the next three are skipped. The sixth line, compared whole with "true", sets
                // the patch test mode.
                remoteProgramVersion = GameVersion.Create(sr.ReadLine().Split('=')[1]);
                remoteResourceVersion = GameVersion.Create(sr.ReadLine().Split('=')[1]);
                sr.ReadLine();
                sr.ReadLine();
                sr.ReadLine();
                var line5 = sr.ReadLine();//资源更新测试模式
                if (!string.IsNullOrEmpty(line5))
                {
                    GameConfig.patchTestMode = line5 == "true" ? true : false;
                }
                Logger.Log("资源更新测试模式:" + GameConfig.patchTestMode);

                GameConfig.SetProgramVersion(remoteProgramVersion.ToString(), remoteResourceVersion.ToString());
                DefaultUI.ShowRemovteVersion();

                // The cache version file is written after the asset copy and by StartGameDriver.
                // Without it the cache versions stay null, and CheckGameHasCacheRes treats the run
                // as a first launch.
                if (FileTools.IsExistFile(GameConfig.CACHE_VERSION_PATH))
                {
                    var cacheVersionText = FileTools.FileToString(GameConfig.CACHE_VERSION_PATH);
                    ParseVersion(cacheVersionText, out cacheProgramVersion, out cacheResourceVersion);
                }
                CheckGameHasCacheRes();
            }
            catch (Exception e)
            {
                Logger.LogError(GameConfig.REMOTE_VERSION_PATH + "解析出错" + e.Message + "\n" + e.StackTrace, false);
                DefaultUI.ShowAlert("资源更新检测出现错误[" + e.Message + "]！", MyButton.ButtonType.OK,
                    OnExitGame, "退出游戏", "取消");
            }
        }, null, () =>
        {
            string code = (requestLoader.statusCode == HttpStatusCode.OK) ? string.Empty : "[" + requestLoader.statusCode + "]";
            DefaultUI.ShowAlert("网络异常导致版本文件加载失败" + code + "！", MyButton.ButtonType.OK,
                OnExitGame, "退出游戏", "取消");
        });
    }

    //检查是否有本地缓存资源
    private void CheckGameHasCacheRes()
    {
        Logger.Log("<<检查程序是否是第一次运行游戏，本地是否有缓存资源>>");
        GameConfig.AddSchedule(GameConfig.SC_CHECK_LOCAL_CACHE);
        // Defaults to using the cache. Only the no-cache branch below clears it, and
        // CopyAssetsToCache sets it again.
        GameConfig.useCacheResource = true;

        if (cacheResourceVersion != null)
        {
            // 本地apk下的资源版本比 缓存的版本 高，删除缓存资源
            if (localResourceVersion > cacheResourceVersion)
            {
                Logger.Log("本地APK下的资源版本比缓存的版本高，删除本地缓存的资源目录");
                SetLoading(string.Empty, "正在移除低版本游戏资源", 1);
                FileTools.DeleteDirectory(GameConfig.CACHE_PATH);
                cacheProgramVersion = null;
                cacheResourceVersion = null;
            }
            else
            {
                // With a usable cache, bundled assets are copied in only when the bundle has
                // resources and the remote program version is newer than the bundled one.
                if (!localResourceVersion.IsZero() && CheckHasApkUpdate())
                {
                    CopyAssetsToCache();
                    return;
                }
            }
        }

        // 本地cache没有版本，说明游戏是第一次启动
        if (cacheResourceVersion == null)
        {
            GameConfig.useCacheResource = false;
            //说明没有本地资源包
            if (localResourceVersion.IsZero())
            {
                DownLoadFullApk("缺失游戏运行所需要的资源，请到官网下载最新完整安装包！");
                return;
            }
            if (CheckHasApkUpdate())
            {
                CopyAssetsToCache();
                return;
            }
        }
      
        // Reached with a usable cache, or on a first run with bundled resources and a current
        // program; resource checking follows through UpdateGameApk.
        UpdateGameApk();
    }

    //复制Android安装包内的资源到本地缓存
    protected void CopyAssetsToCache()
    {
        // This check runs before anything is created. With too little space the alert quits and no
        // copy starts.
        if (FNSdk.Instance.GetSDCardFreeSize() < sdcard_freesize)
        {
            DefaultUI.ShowAlert("储存空间不足" + sdcard_freesize + "M，请释放空间后，再进行游戏！", MyButton.ButtonType.OK, OnExitGame, "确定", "取消");
            return;
        }

        GameConfig.useCacheResource = true;
        GameConfig.AddSchedule(GameConfig.SC_COPY_LOCALASSETS_TO_CACHE);
        FileTools.CreateDirectory(GameConfig.CACHE_PATH);
        Logger.Log("正在准备游戏资源");
        SetLoading(string.Empty, "正在准备更新", 1);
        isAssetsCopying = true;
        // The copy is only started here. Update polls IsCopying and, when it ends, writes the
        // bundled version text as the cache version file and calls UpdateGameApk.
        FNSdk.Instance.CopyFile("Assetbundles", GameConfig.CACHE_PATH);
        // From here the cache is treated as holding the bundled resources, so UpdateGameRes
        // compares the cache against the remote version.
        cacheResourceVersion = localResourceVersion;
    }

    /// <summary>
    /// True only when the bundled program version is strictly lower than the remote one.
    /// </summary>
    private bool CheckHasApkUpdate()
    {
        Logger.Log("localPro ver:" + localProgramVersion + " remotePro ver:" + remoteProgramVersion);
        if (localProgramVersion < remoteProgramVersion)
        {
            Logger.Log("need update program");
            return true;
        }
        else
        {
            return false;
        }
    }

    //4.0更新游戏程序版本
    //检查服务器是否有新APK 游戏包
    private void UpdateGameApk()
    {
        Logger.Log("<<检查程序更新>>");
        GameConfig.AddSchedule(GameConfig.SC_CHECK_APK_UPDATE);
        FNSdk.Instance.CheckUpdate();
        // The outcome of CheckUpdate is not awaited; the resource decision follows immediately.
        UpdateGameResAndStartGame();
    }

    //4.1更新游戏资源（Scene，Navigation，美术资源）
    private void UpdateGameRes()
    {
        GameConfig.AddSchedule(GameConfig.SC_CHECK_RES_UPDATE);
        Logger.Log("<<检查资源更新>>");
        Logger.Log("<<进入更新逻辑判断>>");
        // Both branches fetch the same updates list. They differ only in which version is compared
        // with the remote one and in creating the cache directory first.
        if (cacheResourceVersion != null)
        {
            Logger.Log("cache Res ver : " + cacheResourceVersion + " romote Res ver : " + remoteResourceVersion);
            if (cacheResourceVersion < remoteResourceVersion)
            {
                Logger.Log("本地缓存目录下的资源版本比最新资源版本低更新资源包");
                SetLoading(string.Empty, "正在获取资源更新列表", 1);
                GameConfig.AddSchedule(GameConfig.SC_DOWN_UPDATES_TXT);
                FileTools.CreateDirectory(GameConfig.CACHE_PATH);
                // OnLoadUpdatesFileComplete leaves the list in requestLoader.FileData for
                // UpdateRes, so no other request may run in between.
                requestLoader.Request(GameConfig.REMOTE_UPDATES_PATH, OnLoadUpdatesFileComplete, null, () =>
                    {
                        DefaultUI.ShowAlert("下载更新文件列表失败！", MyButton.ButtonType.OK,
                            OnExitGame, "退出游戏", "取消");
                    });
            }
            else
            {
                // The cache is already at or above the remote resource version, so the game starts
                // without downloading.
                StartCoroutine(StartGameDriver());
            }
        }
        else
        {
            Logger.Log("local Res ver : " + localResourceVersion + " romote Res ver : " + remoteResourceVersion);
            if (localResourceVersion < remoteResourceVersion)
            {
                Logger.Log("本地APK目录下的资源版本比最新资源版本低更新资源包");
                SetLoading(string.Empty, "正在获取资源更新列表", 1);
                GameConfig.AddSchedule(GameConfig.SC_DOWN_UPDATES_TXT);

                requestLoader.Request(GameConfig.REMOTE_UPDATES_PATH, OnLoadUpdatesFileComplete, null, () =>
                    {
                        DefaultUI.ShowAlert("下载更新文件列表失败！", MyButton.ButtonType.OK,
                            OnExitGame, "退出游戏", "取消");
                    });
            }
            else
            {
                StartCoroutine(StartGameDriver());
            }
        }
    }

    //4.2启动游戏
    IEnumerator StartGameDriver()
    {
        GameConfig.AddSchedule(GameConfig.SC_LOAD_GAMESTART);
        SetLoading(string.Empty, "正在初始化游戏配置", 0);
        // Stays null if the bundled gamecore fails to load; the try below then logs the failure
        // instead of adding components.
        byte[] dllBytes = null;

        // The program version in use is always the bundled one; the resource version depends on
        // which gamecore is loaded.
        GameConfig.curentProgramVersion = localProgramVersion;

        // When a cached gamecore exists, the cache resource version becomes current. It is written
        // back in the two-line key=value layout that ParseVersion reads.
        if (FileTools.IsExistFile(GameConfig.GAMECORE_PATH))
        {
            Logger.Log("使用本地缓存gamecore");
            GameConfig.curentResVersion = cacheResourceVersion;
            StringBuilder content = new StringBuilder();
            content.AppendLine("Program=" + GameConfig.curentProgramVersion.ToString());
            content.AppendLine("Resources=" + GameConfig.curentResVersion.ToString());
            FileTools.WriteText(GameConfig.CACHE_VERSION_PATH, content.ToString());
            Logger.Log("资源包下载完成后，更新version.txt文件");
            dllBytes = FileTools.FileToBytes(GameConfig.GAMECORE_PATH);

            // Both sources pass through the same DecryptProcess before Assembly.Load.
            dllBytes = FNSdk.Instance.DecryptProcess(dllBytes);
        }
        else
        {
            Logger.Log("准备加载gamecore文件");
            GameConfig.curentResVersion = localResourceVersion;
            WWW www = new WWW(GameConfig.LOCAL_GAMECORE_PATH);
            // The coroutine waits here until the WWW load of the bundled gamecore finishes.
            yield return www;
            if (www.error == null)
            {
                dllBytes = www.bytes;
                Logger.Log("解密gamecore文件" + dllBytes.Length);
                dllBytes = FNSdk.Instance.DecryptProcess(dllBytes);
                Logger.Log("解密gamecore文件完成" + dllBytes.Length);
            }
            else
            {
                Logger.LogError(GameConfig.LOCAL_GAMECORE_PATH + "加载错误" + www.error, false);
            }
        }

        try
        {
            // The loader is destroyed before the assembly loads. Unity's overloaded null
            // comparison on a destroyed component makes Update's requestLoader check false
            // afterwards.
            Destroy(requestLoader);
            if (dllBytes != null)
            {
                Logger.Log("反射获取gamestarter");
                var ass = Assembly.Load(dllBytes);
                // Types are looked up by plain name, and adding them as components lets their
                // Unity callbacks run on this object.
                var gameStart = ass.GetType("GameStarter");
                var immersiveModeEnabler = ass.GetType("ImmersiveModeEnabler");
                gameObject.AddComponent(gameStart);
                gameObject.AddComponent(immersiveModeEnabler);
                Logger.Log("添加gamestarter完成=" + gameStart);
                // Set only on success; after any failure Update keeps showing the loading screen.
                isInitGameSetup = true;
            }
            else
            {
                Logger.LogError("dllBytes is null", false);
            }
        }
        catch (Exception e)
        {
            Logger.LogError("初始化启动器报错" + e.Message + "\n" + e.StackTrace, false);
        }
    }

    #region UI显示和回调逻辑
    void Update()
    {
        if (isCheckingNet)
        {
            delay++;
            if (delay > 10)
            {
                delay = 0;
                // When wifi is detected, the prompt is closed and the update starts as if the user
                // had confirmed it.
                if ("wifi".Equals(FNSdk.Instance.GetNetType().ToLower()))
                {
                    //网络达到要求，关闭提示
                    isCheckingNet = false;
                    DefaultUI.CloseAlert();
                    UpdateRes();
                }
            }
        }

        if (!isInitGameSetup)
        {
            if (isAssetsCopying)
            {
                float copiedCount = FNSdk.Instance.GetCurrentCopyCount();
                // Copied count divided by the asset count from the bundled version file; 120 of
                // 480 copied gives 0.25.
                percent = copiedCount / localAssetsCount;
                if (FNSdk.Instance.IsCopying() == false)
                {
                    isAssetsCopying = false;
                    // The cache now reports the bundled versions to later launches, and the
                    // startup chain resumes at UpdateGameApk.
                    FileTools.WriteText(GameConfig.CACHE_VERSION_PATH, localVersionText);
                    UpdateGameApk();
                }
            }

            // Patch-download tips take priority, then a running request's progress, then the
            // stored percent.
            if (isDownloading)
            {
                DefaultUI.SetLoadingUpdateTips(
                    string.Format(updateStr, resPackLoadedCount + "/" + totalResPackCount),
                    requestLoader.Progress
                    );
            }
            else if (requestLoader != null && requestLoader.IsLoading)
            {
                DefaultUI.ShowLoading(mainTitle, subTitle, requestLoader.Progress);
            }
            else
            {
                DefaultUI.ShowLoading(mainTitle, subTitle, percent);
            }

            // Escape, which is the Android back key in Unity, opens the exit dialog only until the
            // starter takes over.
            if (UnityEngine.Input.GetKeyUp(KeyCode.Escape))
            {
                FNSdk.Instance.ShowExitDialog();
            }
        }
    }

    private void OnExitGame(MyButton clickBtn)
    {
        Application.Quit();
    }

    /// <summary>
    /// Only stores the values; Update renders them on the next frame, so a later call in the same
    /// frame replaces these.
    /// </summary>
    private void SetLoading(string mainTitle, string subTitle, float percent = 1)
    {
        this.mainTitle = mainTitle;
        this.subTitle = subTitle;
        this.percent = percent;
    }
    #endregion UI显示和回调逻辑

    /// <summary>
    /// Reads the first two key=value lines, as for the other version files. A missing line or '='
    /// throws to the caller, here the catch in GetGameVersions.
    /// </summary>
    private void ParseVersion(string content, out GameVersion programVersion, out GameVersion resourceVersion)
    {
        StringReader sr = new StringReader(content);
        programVersion = GameVersion.Create(sr.ReadLine().Split('=')[1]);
        resourceVersion = GameVersion.Create(sr.ReadLine().Split('=')[1]);
    }

    /// <summary>
    /// Follows the chain from fromVersion one hop at a time, adding each archive URL until a hop
    /// reaches endVersion. With entries 1.0.0-1.0.1 and 1.0.1-1.0.2, going from 1.0.0 to 1.0.2 adds
    /// CDN_RES_PATH + "1.0.0_1.0.1.zip" and then "1.0.1_1.0.2.zip". A version with no entry ends
    /// the chain with the list built so far.
    /// </summary>
    private void GetDownLoadResPacks(string fromVersion, string endVersion, List<string> downloadList)
    {
        if (updateInfos != null)
        {
            string nextVersion;
            updateInfos.TryGetValue(fromVersion, out nextVersion);
            if (nextVersion != null)
            {
                downloadList.Add(GameConfig.CDN_RES_PATH + fromVersion + "_" + nextVersion + ".zip");
                if (nextVersion != endVersion)
                {
                    GetDownLoadResPacks(nextVersion, endVersion, downloadList);
                }
            }
        }
    }


    //进度条和跳转逻辑
    private void OnLoadApkComplete()
    {
        try
        {
            SetLoading(string.Empty, "正在解压安装程序包到本地", 0);

            // The downloaded file is opened by its local path through Application.OpenURL and then
            // deleted; a missing file is only logged.
            if (FileTools.IsExistFile(requestLoader.LocalFilePath))
            {
                Application.OpenURL(requestLoader.LocalFilePath);
                FileTools.DeleteFile(requestLoader.LocalFilePath);
            }
            else
            {
                Logger.Log("写入APK文件到本地失败");
            }
        }
        catch (Exception e)
        {
            Logger.LogError("执行apk文件出错" + e.Message, false);
        }
    }

    private void DownLoadFullApk(string textTip)
    {
        Logger.Log(textTip);
        // Nothing is downloaded here; the alert shows the message, and its button quits.
        DefaultUI.ShowAlert(textTip, MyButton.ButtonType.OK, (btn) =>
            {
                OnExitGame(btn);
            }, "确定", "取消");
    }

    private void OnLoadApkError()
    {
        DefaultUI.ShowAlert("完整包下载失败！", MyButton.ButtonType.OK,
           OnExitGame, "确定", "取消");
    }

    private void OnLoadUpdatesFileComplete()
    {
        // Both paths end in UpdateRes, which parses the list still held in requestLoader.FileData.
        if ("wifi".Equals(FNSdk.Instance.GetNetType().ToLower()))
        {
            UpdateRes();
        }
        else
        {
            // Set before the prompt, so Update can close the prompt and continue on its own if
            // wifi connects while it is open.
            isCheckingNet = true;
            DefaultUI.ShowAlert("推荐使用Wifi下载，检测到您当前Wifi还未打开或连接，仍要继续下载吗？",
                MyButton.ButtonType.OK_CANCEL, (btn) =>
            {
                if (btn.p_MyButtonType == MyButton.ButtonType.OK)
                {
                    // Cleared first, so Update's polling cannot call UpdateRes a second time.
                    isCheckingNet = false;
                    UpdateRes();
                }
                else if (btn.p_MyButtonType == MyButton.ButtonType.Cancel)
                {
                    Application.Quit();
                }
            }, "确定", "取消");
        }
    }

    private void UpdateRes()
    {
        try
        {
            // Appends to the format string itself, so the version lines follow the placeholder
            // line in every later download tip.
            updateStr += "最新版本：" + remoteResourceVersion + "\n" + "当前版本：" + cacheResourceVersion;
            updateInfos = new Dictionary<string, string>();
            StringReader sr = new StringReader(Encoding.Default.GetString(requestLoader.FileData));
            string updateLine = string.Empty;
            while ((updateLine = sr.ReadLine()) != null)
            {
                // Each "from-to" line adds one hop. Lines that do not split into exactly two parts
                // are skipped, and a repeated from-version keeps its last target.
                var contents = updateLine.Split('-');
                if (contents.Length == 2)
                {
                    updateInfos[contents[0]] = contents[1];
                }
            }

            // The chain starts at the cache version when there is one, otherwise at the bundled
            // version.
            string startVersion = cacheResourceVersion != null ? cacheResourceVersion.ToString() : localResourceVersion.ToString();
            string endVersion = remoteResourceVersion.ToString();
            downLoadResPacks = new List<string>();
            GetDownLoadResPacks(startVersion, endVersion, downLoadResPacks);
            Logger.Log("开始加载更新资源包startversion：" + startVersion + " endversion：" + endVersion);
            totalResPackCount = downLoadResPacks.Count;
            // Starts at 1 so the tip shows the index of the archive being fetched, 1/3 for the
            // first of three; OnPerPackResLoadComplete increments it as each archive finishes.
            resPackLoadedCount = 1;
            isDownloading = true;

            SetLoading(string.Empty, "正在更新游戏资源(" + resPackLoadedCount + "/" + totalResPackCount + ")", 1);
            GameConfig.AddSchedule(GameConfig.SC_DOWN_RES_LIST);
            // OnPerPackResLoadComplete unpacks each archive as it arrives, and
            // OnLoadAllPackResComplete runs once all are done.
            requestLoader.Request(downLoadResPacks, OnLoadAllPackResComplete, OnPerPackResLoadComplete, OnLoadPackResError, 10000, true);
        }
        catch (Exception e)
        {
            Logger.LogError("updates.txt处理出错" + e.Message, false);
        }
    }

    //res资源包加载处理

    private void OnLoadAllPackResComplete()
    {
        DefaultUI.SetLoadingUpdateTips(string.Empty, 0);
        isDownloading = false;
        resPackLoadedCount = 0;
        totalResPackCount = 0;
        // Marks the cache at the remote resource version, so StartGameDriver writes that version
        // when it uses the cached gamecore.
        cacheResourceVersion = remoteResourceVersion;
        StartCoroutine(StartGameDriver());
    }

    //单个文件加载完成
    private void OnPerPackResLoadComplete()
    {
        try
        {
            resPackLoadedCount += 1;
            SetLoading(string.Empty, "正在解压资源....", 0);

            using (var fs = File.OpenRead(requestLoader.LocalFilePath))
            {
                // Removing "Assetbundles/" from the cache path gives its parent folder, so archive
                // entries are extracted relative to that folder.
                var folderName = GameConfig.CACHE_PATH.Replace("Assetbundles/", string.Empty);
                Logger.Log("解压到路径" + folderName);
                ZipHelper.UnZip(fs, folderName, string.Empty, true);
                // Each archive is deleted right after it is extracted.
                FileTools.DeleteFile(requestLoader.LocalFilePath);
            }
            SetLoading(string.Empty, "正在更新游戏资源(" + resPackLoadedCount + "/" + totalResPackCount + ")", 1);
        }
        catch (Exception e)
        {
            Logger.LogError("单个资源包文件处理出错[" + requestLoader.CurrentUrl + "]" + e.Message, false);
            // The update stops here, so the cache is not marked as the newest version.
            requestLoader.enabled = false;
            OnLoadPackResError();
        }
    }

    private void OnLoadPackResError()
    {
        DefaultUI.ShowAlert("网络不稳定，资源包更新失败，请退出重试", MyButton.ButtonType.OK,
            OnExitGame, "退出游戏", "取消");
    }


    /// <summary>
    /// Public with a single string parameter; it only logs what it receives.
    /// </summary>
    public void FnSdkNotNewVersion(string info)
    {
        Logger.Log(info);
    }

    private void UpdateGameResAndStartGame()
    {
        Logger.Log("更新资源并加载启动器");
        // A program older than the remote one skips resource patching and starts with the
        // resources present. Otherwise resources are checked against the remote version first.
        if (localProgramVersion < remoteProgramVersion)
        {
            Logger.Log("但是版本号比服务器号版本小");
            StartCoroutine(StartGameDriver());
        }
        else
        {
            UpdateGameRes();
        }
    }
}
