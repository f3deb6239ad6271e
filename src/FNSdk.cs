/*
 * Wraps many functions of the Android activity behind C# methods, reached through a singleton that
 * is created on first use. Construction looks up the current Unity player activity once. Each
 * public method then passes a Java method name and its arguments to one of two helpers: one for
 * void calls, and one for calls that return a typed result with a caller-given fallback. The
 * helpers catch exceptions and log them, and they skip the call when no activity is held. So on
 * non-Android platforms, or on failure, callers get the fallback instead of an error. Some members
 * hold state: a static log path that is sent to Android on the first file-log call, and
 * currShareType, which records the kind of WeChat share last started.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System;

/// <summary>
/// 底层的FENGNIAO SDK 管理器
/// </summary>
public class FNSdk
{
    /// <summary>
    /// Fetches the activity at construction. The constructor is public, so any extra instance does
    /// its own lookup; Instance reuses one object.
    /// </summary>
    public FNSdk()
    {
        InitJavaFunction();
    }

    /// <summary>
    /// Stays null until Instance is first read, which then creates and caches the object for later
    /// reads.
    /// </summary>
    private static FNSdk _instance = null;
    public static FNSdk Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FNSdk();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null means no Java activity is held, and both helpers then return without calling Java.
    /// </summary>
    private AndroidJavaObject _currentActivity;

    void InitJavaFunction()
    {
        // Only on Android is the activity fetched. Everywhere else _currentActivity stays null,
        // so every call below is a no-op or returns its default.
        if (Application.platform == RuntimePlatform.Android)
        {
            try
            {
                // Reads the static currentActivity field of UnityPlayer. If the lookup throws,
                // only the stack trace is logged and the field stays null, so later calls fall
                // back instead of failing.
                AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                _currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
            catch (System.Exception e)
            {
                Logger.LogError("InitJavaFunction错误:" + e.StackTrace, false);
            }
        }
    }

    /// <summary>
    /// Returns defaultValue in two cases: when no activity is held, and when the Java call throws,
    /// for example because the method is missing or the return type does not match. GetPower in the
    /// editor, for instance, yields 0.0f.
    /// </summary>
    T CallReturnFnSdkAndroidFunction<T>(string funname, T defaultValue, params object[] args)
    {
        try
        {
            if (_currentActivity == null)
            {
                return defaultValue;
            }
            // T has to match the Java return type. For example, getSDCardFreeSize is read as long,
            // and HasCamera as bool.
            return _currentActivity.Call<T>(funname, args);
        }
        catch (System.Exception e)
        {
            Logger.LogError(funname + "调用异常" + e.Message + "\n" + e.StackTrace, false);
        }
        return defaultValue;
    }

    /// <summary>
    /// Void counterpart of the helper above. It does nothing without an activity and logs any
    /// exception without rethrowing it.
    /// </summary>
    void CallFnSdkAndroidFunction(string funname, params object[] args)
    {
        try
        {
            if (_currentActivity == null)
            {
                return;
            }
            _currentActivity.Call(funname, args);
        }
        catch (System.Exception e)
        {
            Logger.LogError(funname + "调用异常" + e.Message + "\n" + e.StackTrace, false);
        }
    }

    /// <summary>
    /// 设置调试. 
    /// isDebug = "true" 则Log输出内容. 
    /// isDebug = "false" 则Log不输出内容. 
    /// </summary>
    public void SetDebug(string isDebug)
    {
        // Sends the flag as a string, so the Java side receives a String parameter. SetLogEnabled,
        // by contrast, sends a real bool.
        CallFnSdkAndroidFunction("setDebug", isDebug);
    }

    /// <summary>
    /// 设置回调的unity中的gameobject对象的名字
    /// <param name="gameObjectName">回调的gameobject名(非前端配制,用于Android调起fengniao相关功能)</param>
    /// </summary> 
    public void SetAndroidCallbackUnityObjectName(string gameObjectName)
    {
        CallFnSdkAndroidFunction("setAndroidCallbackUnityObjectName", gameObjectName);
    }

    /// <summary>
    /// 登录方法 
    /// </summary> 
    public void Login()
    {
        // Returns nothing, so the login outcome does not come back through this call.
        CallFnSdkAndroidFunction("login");
    }

    /// <summary>
    /// 支付方法
    /// </summary>
    /// <param name="productName">商品名(CP游戏物品类型)</param>
    /// <param name="productDesc">商品描述</param>
    /// <param name="price">物品价格(判断是否是RMB)</param>
    /// <param name="productCount">商品数量</param>
    /// <param name="rate">金额/货币比例(1人民币=rate代币</param>
    /// <param name="productId">SDK后台配置的道具Id</param>
    /// <param name="coinName">代币名称</param>
    /// <param name="serverId">区服ID(UC必传参数)</param>
    /// <param name="roleName">角色名称(预留字段)</param>
    /// <param name="roleId">角色ID(预留字段)</param>
    /// <param name="level">角色等级(预留字段)</param>
    /// <param name="callbackInfo">CP额外传入字段</param>
    public void Pay(string productName, string productDesc, string price,
        string productCount, int rate, string productId, string coinName,
        string serverId, string roleName, string roleId, string level, string callbackInfo)
    {
        // Passes twelve arguments in order. rate is the only int, in fifth position, and all the
        // others are strings, including price, productCount and level.
        CallFnSdkAndroidFunction("pay", productName, productDesc, price,
            productCount, rate, productId, coinName, serverId, roleName, roleId, level, callbackInfo);
    }

    /// <summary>
    /// 显示个人账户
    /// </summary>
    public void ShowUserCenter()
    {
        CallFnSdkAndroidFunction("showUserCenter");
    }

    /// <summary>
    /// 显示游戏中心
    /// UC 显示游戏中心(SDK4.0+)!
    /// </summary>
    public void ShowGameCenter()
    {
        CallFnSdkAndroidFunction("showGameCenter");
    }

    /// <summary>
    /// 显示论坛
    /// </summary>
    public void ShowBBS()
    {
        CallFnSdkAndroidFunction("showBBS");
    }

    /// <summary>
    /// 游戏退出框
    /// UC:会产生游戏退出回调 	judge
    /// 奇虎:会出现是否退出游戏对话框
    /// Mi:会产生游戏退出回调。	judge
    /// </summary>
    public void ShowExitDialog()
    {
        CallFnSdkAndroidFunction("showExitDialog");
    }

    /// <summary>
    /// 显示悬浮按钮
    /// </summary>
    public void ShowFloatBar()
    {
        CallFnSdkAndroidFunction("showFloatBar");
    }

    /// <summary> 
    /// 隐藏悬浮按钮
    /// </summary>
    public void HideFloatBar()
    {
        CallFnSdkAndroidFunction("hideFloatBar");
    }

    /// <summary>
    /// 退出登录
    /// </summary>
    public void Logout()
    {
        CallFnSdkAndroidFunction("logout");
    }

    /// <summary>
    /// 切换账户
    /// </summary>
    public void SwitchUser()
    {
        CallFnSdkAndroidFunction("switchUser");
    }

    /// <summary>
    /// 释放SDK资源并退出App
    /// 360渠道:会立即杀掉App进程
    /// UC渠道:设计为“当前应用即将停止运行” “退出”
    /// </summary>
    public void ReleaseSDKAndExitApp()
    {
        // The shutdown behaviour differs by channel, as the summary notes; C# code placed after
        // this call may not get to run.
        CallFnSdkAndroidFunction("releaseSDKAndExitApp");
    }

    /// <summary>
    /// 渠道检查更新
    /// UC检查更新
    /// </summary>
    public void CheckUpdate()
    {
        CallFnSdkAndroidFunction("checkUpdate");
    }

    /// <summary>
    /// 初始化渠道特有功能
    /// </summary>
    public void InitSupportFuncCallBackUnity()
    {
        CallFnSdkAndroidFunction("initSupportFuncCallBackUnity");
    }

    /// <summary>
    /// 调用奇虎实名认证SDK功能
    /// </summary>
    public void QihooRegRealName()
    {
        CallFnSdkAndroidFunction("qihooRegRealName");
    }

    /// <summary>
    /// 调用奇虎健康游戏SDK功能
    /// </summary>
    public void QihooQueryAntiAddiction()
    {
        CallFnSdkAndroidFunction("qihooQueryAntiAddiction");
    }

    /// <summary>
    /// 调用UCSDK外观优化, 显示VIP等级
    /// </summary>
    public void UcShowVipPage()
    {
        CallFnSdkAndroidFunction("ucShowVipPage");
    }

    /// <summary>
    /// 陌陌获取好友列表
    /// </summary>
    public void MomoGetFriendList()
    {
        CallFnSdkAndroidFunction("momoGetFriendList");
    }

    /// <summary>
    /// 更新陌陌社交数据(其他陌陌用户userId为空):
    /// 陌陌获取用户个人信息
    /// </summary>
    public void MomoGetUserInfo()
    {
        // Uses the same Java name as MomoGetOtherUserInfo but with no arguments, so the two calls
        // differ only in argument count.
        CallFnSdkAndroidFunction("momoGetUserInfo");
    }

    /// <summary>
    /// 获取其他陌陌用户信息
    /// </summary>
    public void MomoGetOtherUserInfo(string otherUserId)
    {
        // Sends otherUserId as the single argument to momoGetUserInfo.
        CallFnSdkAndroidFunction("momoGetUserInfo", otherUserId);
    }

    /// <summary>
    /// 陌陌获取SNS分享的参数
    /// </summary>
    public void MomoGetShareWithUiItent()
    {
        CallFnSdkAndroidFunction("momoGetShareWithUiItent");
    }

    /// <summary>
    /// 陌陌分享到陌陌的动态
    /// </summary>
    public void MomoShareToFeed()
    {
        CallFnSdkAndroidFunction("momoShareToFeed");
    }

    /// <summary>
    /// 陌陌分享到好友
    /// </summary>
    public void MomoShareToFriend()
    {
        CallFnSdkAndroidFunction("momoShareToFriend");
    }

    /// <summary>
    /// 陌陌显示用户中心按钮
    /// </summary>
    public void MomoShowUserCenterLogo()
    {
        CallFnSdkAndroidFunction("momoShowUserCenterLogo");

    }
    /// <summary>
    /// 陌陌隐藏用户中心按钮
    /// </summary>
    public void MomoHideUserCenterLogo()
    {
        CallFnSdkAndroidFunction("momoHideUserCenterLogo");
    }

    /// <summary>
    /// 调用陌陌社交用户中心
    /// </summary>
    public void MomoShowUserCenter()
    {
        CallFnSdkAndroidFunction("momoShowUserCenter");
    }

    /// <summary>
    ///  陌陌调用反馈
    /// </summary>
    public void MomoFeedback()
    {
        CallFnSdkAndroidFunction("momoFeedback");
    }


    /// <summary>
    /// 调用FN LOG SDK 
    /// 日志-登录完成 userId
    /// </summary>
    public void LogLoginFinish(string userId)
    {
        CallFnSdkAndroidFunction("logLoginFinish", userId);
    }

    /// <summary>
    /// 调用FN LOG SDK 
    /// 日志-选择服务器 (选择/创建的参数都可能是空串,但不可为空)
    /// </summary>
    public void LogSelectServer(string roleLevel, string userName, string serverId)
    {
        CallFnSdkAndroidFunction("logSelectServer", roleLevel, userName, serverId);
    }

    /// <summary>
    /// 调用FN LOG SDK 
    /// 日志-创建角色
    /// </summary>
    public void LogCreateRole(string roleId, string roleName, string serverId, string serverName)
    {
        CallFnSdkAndroidFunction("logCreateRole", roleId, roleName,
            serverId, serverName);
    }

    /// <summary>
    /// 调用FN LOG SDK 
    /// 日志-进入游戏
    /// </summary>
    public void LogEnterGame(string roleId, string roleName, string roleLevel,
        string serverId, string serverName)
    {
        CallFnSdkAndroidFunction("logEnterGame", roleId, roleName,
            roleLevel, serverId, serverName);
    }


    /// <summary>
    /// 调用FN LOG SDK 
    /// 日志-提交展示用户等级
    /// 游戏中玩家角色等级改变时,需调用此方法。
    /// </summary>
    public void LogRoleLevel(string roleLevel, string serverId)
    {
        CallFnSdkAndroidFunction("logRoleLevel", roleLevel, serverId);
    }

    /// <summary>
    /// Toast消息
    /// </summary>
    public void AndroidToast(string msg)
    {
        CallFnSdkAndroidFunction("AndroidToast", msg);
    }

    /// <summary>
    /// 开关是否输出sdk日志
    /// </summary>
    /// <param name="isEnabled"></param>
    public void SetLogEnabled(bool isEnabled)
    {
        // Passes a bool, which differs from the string flag used by SetDebug.
        CallFnSdkAndroidFunction("SetLogEnabled", isEnabled);
    }

    /// <summary>
    /// 获取android电量
    /// </summary>
    public float GetPower()
    {
        // Returns 0 off Android or on error, which cannot be told apart from a real reading of
        // zero.
        return CallReturnFnSdkAndroidFunction<float>("getPower", 0.0f);
    }

    /// <summary>
    /// 获取android wifi强度
    /// </summary>
    public int GetWifiStrength()
    {
        return CallReturnFnSdkAndroidFunction<int>("getWifiStrength", 0);
    }

    /// <summary>
    /// 从源路径拷贝文件到目的路径
    /// </summary>
    /// <param name="srcPath">源路径</param>
    /// <param name="toPath"> 目的路径</param>
    public void CopyFile(string srcPath, string toPath)
    {
        CallFnSdkAndroidFunction("copyFile", srcPath, toPath);
    }

    /// <summary>
    /// 重启App
    /// </summary>
    public void ReStartApp()
    {
        CallFnSdkAndroidFunction("reStartApp");
        // Logs the restart after forwarding, and also when no Android call took place.
        Logger.Log("重启APP");
    }

    /// <summary>
    /// 判断SD卡是否存在
    /// </summary>
    public bool IsSDCardExist()
    {
        return CallReturnFnSdkAndroidFunction<bool>("isSDCardExist", false);
    }

    /// <summary>
    /// SD卡剩余空间
    /// </summary>
    public long GetSDCardFreeSize()
    {
        // The literal 0 becomes a long because T is given explicitly as long.
        return CallReturnFnSdkAndroidFunction<long>("getSDCardFreeSize", 0);
    }

    /// <summary>
    /// SD卡总空间
    /// </summary>
    public long GetSDCardTotleSize()
    {
        return CallReturnFnSdkAndroidFunction<long>("getSDCardTotleSize", 0);
    }

    /// <summary>
    /// 内存总空间
    /// </summary>
    public long GetInternalStorageTotalSize()
    {
        // This Java name starts with a capital letter, unlike getSDCardTotleSize. The lookup is
        // case-sensitive, so each name must match the Java side exactly.
        return CallReturnFnSdkAndroidFunction<long>("GetInternalStorageTotalSize", 0);
    }

    /// <summary>
    /// 内存可用空间
    /// </summary>
    public long GetInternalStorageFreeSize()
    {
        return CallReturnFnSdkAndroidFunction<long>("GetInternalStorageFreeSize", 0);
    }

    /// <summary>
    /// 正在拷贝的文件数量
    /// </summary>
    public long GetCurrentCopyCount()
    {
        // Forwards to getCurrentCount, a different name from this C# method.
        return CallReturnFnSdkAndroidFunction<long>("getCurrentCount", 0);
    }

    /// <summary>
    /// CopyFile returns nothing, and this is the way to read whether copying is in progress. It
    /// returns false both when idle and when the call fails.
    /// </summary>
    public bool IsCopying()
    {
        return CallReturnFnSdkAndroidFunction<bool>("isCopying", false);
    }

    /// <summary>
    /// cpu最大频率
    /// </summary>
    public int GetCPUMaxFreq()
    {
        return CallReturnFnSdkAndroidFunction<int>("GetCPUMaxFreq", 0);
    }

    /// <summary>
    /// cpu最小频率
    /// </summary>
    public int GetCPUMinFreq()
    {
        return CallReturnFnSdkAndroidFunction<int>("GetCPUMinFreq", 0);
    }

    /// <summary>
    /// cpu当前频率
    /// </summary>
    public int GetCPUCurrentFreq()
    {
        return CallReturnFnSdkAndroidFunction<int>("GetCPUCurrentFreq", 0);
    }

    /// <summary>
    /// cpu名字
    /// </summary>
    public string GetCPUName()
    {
        // String getters of device data fall back to an empty string. The share getters further
        // down fall back to null.
        return CallReturnFnSdkAndroidFunction<string>("GetCPUName", string.Empty);
    }


    /// <summary>
    /// 获取SDK渠道ID号
    /// </summary>
    public string GetPlatformId()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetPlatformId", string.Empty);
    }

    /// <summary>
    /// 获取SDK渠道标记
    /// </summary>
    public string GetPlatformTag()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetPlatformTag", string.Empty);
    }

    /// <summary>
    /// Static, so SetLogPathInAndroid can store a path before the singleton exists. It only stores
    /// the path; the path reaches Android later, in GameLogToFileInAndroid.
    /// </summary>
    private static string logPathInAndroid = null;

    public static void SetLogPathInAndroid(string logPath)
    {
        logPathInAndroid = logPath;
    }

    /// <summary>
    /// Per-instance flag that limits sending the path to Android to at most once for each instance.
    /// </summary>
    private bool logPathInited = false;

    private void DoSetLogPathInAndroid(string logPath)
    {
        logPathInAndroid = logPath;
        CallFnSdkAndroidFunction("SetLogPathInAndroid", logPath);
        // Set after the forwarding call, so later changes made through SetLogPathInAndroid are not
        // sent again for this instance.
        logPathInited = true;
    }

    /// <summary>
    /// 记录Log到文件
    /// </summary>
    public void GameLogToFileInAndroid(string logInfo)
    {
        // On the first file log after a path is stored, sends the path before the log line. If no
        // path was ever set, the line is sent with no path configured.
        if (logPathInAndroid != null && logPathInited == false)
        {
            DoSetLogPathInAndroid(logPathInAndroid);
        }
        CallFnSdkAndroidFunction("GameLogToFile", logInfo);
    }

    /// <summary>
    /// 记录Log到日志
    /// </summary>
    public void LogToLogCat(string logInfo)
    {
        CallFnSdkAndroidFunction("LogToLogCat", logInfo);
    }

    /// <summary>
    /// 开始录音
    /// </summary>
    public void StartVoiceInput()
    {
        // The C# name differs from the Java name StartVoiceMessage; the same applies to
        // StopVoiceMessage below.
        CallFnSdkAndroidFunction("StartVoiceMessage");
    }

    /// <summary>
    /// 停止录音
    /// </summary>
    public void StopVoiceInput()
    {
        CallFnSdkAndroidFunction("StopVoiceMessage");
    }

    /// <summary>
    /// 得到录音的内容
    /// </summary>
    public byte[] GetAudioBytes()
    {
        // Null off Android or on error, so callers must check for null before use.
        return CallReturnFnSdkAndroidFunction<byte[]>("GetAudioBytes", null);
    }

    /// <summary>
    /// 播放amr语音包
    /// </summary>
    /// <param name="path">播放文件路径</param>
    /// <param name="volume">播放音量</param>
    public void PlayAmr(string path, float volume)
    {
        CallFnSdkAndroidFunction("PlayAmr", path, volume);
    }

    /// <summary>
    /// 停止语音包播放
    /// </summary>
    public void StopAmr()
    {
        CallFnSdkAndroidFunction("StopAmr");
    }

    /// <summary>
    /// 手机震动
    /// </summary>
    public void Vibrate()
    {
        CallFnSdkAndroidFunction("Vibrate");
    }

    /// <summary>
    /// 获取android版本
    /// </summary>
    public string GetAndroidVersion()
    {
        // String and string are the same type; the empty-string fallback applies here as well.
        return CallReturnFnSdkAndroidFunction<String>("GetAndroidVersion", string.Empty);
    }

    /// <summary>
    /// 获取android 机型
    /// </summary>
    public string GetModelName()
    {
        return CallReturnFnSdkAndroidFunction<String>("GetModelName", string.Empty);
    }

    /// <summary>
    /// 获取设备id
    /// </summary>
    public string GetDeviceId()
    {
        return CallReturnFnSdkAndroidFunction<String>("GetDeviceId", string.Empty);
    }

    /// <summary>
    ///  获取运营商
    /// </summary>
    public string GetSimOperator()
    {
        return CallReturnFnSdkAndroidFunction<String>("GetSimOperator", string.Empty);
    }

    /// <summary>
    /// 获取网络类型
    /// </summary>
    public string GetNetType()
    {
        return CallReturnFnSdkAndroidFunction<String>("GetNetType", string.Empty);
    }

    /// <summary>
    /// 是否开启系统的录音器. 默认开启
    /// </summary>
    public void SetMicEnabled(bool isEnabled)
    {
        CallFnSdkAndroidFunction("SetMicEnabled", isEnabled);
    }

    /// <summary>
    /// http的get请求
    /// </summary>
    public string HttpGet(string url)
    {
        // The Java call blocks the calling thread until it returns. An empty result may be an
        // empty body or a failure.
        return CallReturnFnSdkAndroidFunction<String>("HttpGet", string.Empty, url);
    }

    /// <summary>
    /// 资源解密方法
    /// </summary>
    public byte[] DecryptProcess(byte[] inputBuff)
    {
        // Forwards to the Java method ProcessDecrypt and returns null when no activity is held or
        // the call fails.
        return CallReturnFnSdkAndroidFunction<byte[]>("ProcessDecrypt", null, inputBuff);
    }

    /// <summary>
    /// 初始化定时任务存储数据
    /// </summary>
    /// <param name="source">存储定时内容的Unity中tab键值</param>
    public void InitAlarmInfo(string source)
    {
        // Forwards source to the Java method openEvent.
        CallFnSdkAndroidFunction("openEvent", source);
    }

    /// <summary>
    /// 调用这个方法，通知sdk将可变的定时任务内容插入存储
    /// </summary>
    /// <param name="id">被用来区分定时任务的唯一识别符 整数</param>
    /// <param name="month">这个任务被执行的月 整数</param>
    /// <param name="day">这个任务被执行的天。 整数</param>
    /// <param name="hour">这个任务被执行的时  整数</param>
    /// <param name="min">这个任务被执行的分</param>
    /// <param name="close">这个任务要按什么周期执行 0: 每周执行1次 1每月执行1次 2每天执行1次 3若是特定日期，只在一特定日期执行一次</param>
    /// <param name="title">推送通知的title</param>
    /// <param name="content">推送的通知内容</param>
    public void SetOnceAlarmEvent(int id, int month, int day, int hour, int min, int close, string title, string content)
    {
        // Six ints and two strings in this order. The close value chooses the repeat period, as
        // listed in the summary.
        CallFnSdkAndroidFunction("setOnceEvent", id, month, day, hour, min, close, title, content);
    }

    public void ShowInputEditBox(string[] paras)
    {
        // A string[] converts directly to object[], so its elements become separate Java
        // arguments. For example, {"a","b"} is sent as showEditBox("a","b").
        CallFnSdkAndroidFunction("showEditBox", paras);
    }

    /// <summary>
    /// 获取相册中Album的数量
    /// </summary>
    public void GetAlbumPhotoCount()
    {
        // Despite its name, it returns nothing; any count has to come back by some other route.
        CallFnSdkAndroidFunction("GetAlbumPhotoCount");
    }


    /// <summary>
    /// 加载Album到内存
    /// </summary>
    public void LoadAlbum(int width,int height,int maxSizeKb)
    {
        // width, height and maxSizeKb are passed as three ints.
        CallFnSdkAndroidFunction("LoadAlbum",width, height,maxSizeKb);
    }


    /// <summary>
    /// 结束Album的加载
    /// </summary>
    public void StopLoadAlbum()
    {
        CallFnSdkAndroidFunction("StopLoadAlbum");
    }



    /// <summary>
    /// 得到Album的内存
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public byte[] GetAlbumPhotoByte(string path)
    {
        // Null when no activity is held or the call fails, as with the other byte[] getters.
        return CallReturnFnSdkAndroidFunction<byte[]>("GetAlbumPhotoByte",null,path);
    }

    /// <summary>
    /// 弹出FN SDK拍照界面
    /// </summary>
    public void TakePhoto()
    {
        CallFnSdkAndroidFunction("TakePhoto");
    }

    /// <summary>
    /// 得到拍照后的照片
    /// </summary>
    /// <param name="path">可以传入任意路径, 将拍停的照片保存到该路径</param>
    /// <param name="width">需要返回的图片宽, 压缩用(过大的图片返回为空,需压缩后传回)</param>
    /// <param name="height">需要返回的图片高, 压缩用(过大的图片返回为空,需压缩后传回)</param>
    /// <param name="maxSizeKb">需要返回的图片最大, 压缩用(过大的图片返回为空,需压缩后传回)</param>      
    public byte[] GetPhotoByte(string path, int width, int height, int maxSizeKb)
    {
        // Null off Android or on error, on top of the empty result for oversized images described
        // in the summary.
        return CallReturnFnSdkAndroidFunction<byte[]>("GetPhotoByte", null, path, width, height, maxSizeKb);
    }

    /// <summary>
    /// 微信分享链接
    /// </summary>
    public void WeiXinShare(string url, string title, string description)
    {
        // Set before forwarding, so the link type is recorded even when the call does nothing.
        currShareType = 1;
        CallFnSdkAndroidFunction("ShareURLToWeiXin", url, title, description);
    }

    /// <summary>
    /// 0 until a share starts, 1 after a link share, and 2 after a screenshot share.
    /// </summary>
    public int currShareType = 0;

    public string GetAlbumDir()
    {
        // Falls back to null, not to an empty string.
        return CallReturnFnSdkAndroidFunction<string>("GetAlbumDir", null);
    }

    /// <summary>
    /// A coroutine, so a MonoBehaviour must start it with StartCoroutine because this class is not
    /// one. Waiting for the end of the frame lets ReadPixels capture the rendered frame.
    /// </summary>
    public IEnumerator WeiXinSharePhoto()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        // Full-screen RGB24 texture without mipmaps, for example 1920x1080 on such a screen.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // 读取屏幕像素信息并存储为纹理数据
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        // PNG bytes are taken before Compress and Destroy, so neither step changes the saved
        // image.
        byte[] imageBytes = tex.EncodeToPNG();
        tex.Compress(false);
        UnityEngine.Object.Destroy(tex);
        // Always writes the same file name, so each screenshot replaces the previous one.
        File.WriteAllBytes(Application.persistentDataPath + "/screenShot.png", imageBytes);
        // Set only after the file is written, so 2 is not recorded if the write throws.
        currShareType = 2;
        CallFnSdkAndroidFunction("SharePhotoToWeiXin", Application.persistentDataPath + "/screenShot.png");
    }

    /// <summary>
    /// 弹出FN扫一扫界面
    /// </summary>
    public void OpenCameraScan()
    {
        CallFnSdkAndroidFunction("OpenScannerQrCode");
    }

    /// <summary>
    /// 判断是否有后置摄像头
    /// </summary>
    /// <returns></returns>
    public bool HasBackCamera()
    {
        // Passes 0 to HasCamera for the back camera; HasFrontCamera passes 1.
        return CallReturnFnSdkAndroidFunction<bool>("HasCamera", false, 0);
    }

    /// <summary>
    /// 判断是否有前置摄像头
    /// </summary>
    public bool HasFrontCamera()
    {
        return CallReturnFnSdkAndroidFunction<bool>("HasCamera", false, 1);
    }

    /// <summary>
    /// 读入图片消息, 转为byte[]
    /// </summary>  
    public void DecodePhotoDetailBytes(string path, int width, int height, int maxSizeKb)
    {
        // Returns nothing. The decoded data is read afterwards by path through
        // GetPhotoDetailBytes.
        CallFnSdkAndroidFunction("DecodePhotoDetailBytes", path, width, height, maxSizeKb);
    }

    public byte[] GetPhotoDetailBytes(string path)
    {
        return CallReturnFnSdkAndroidFunction<byte[]>("GetPhotoDetailBytes", null, path);
    }

    /// <summary>
    /// A six-argument void overload that uses the Java name GetShareUrl. The parameterless
    /// GetShareUrl below reads back a string under the same name.
    /// </summary>
    public void GetShareUrl(string uid, string roleId, string roleName, string roleLevel, string serverId, string serverName)
    {
        CallFnSdkAndroidFunction("GetShareUrl", uid, roleId, roleName, roleLevel, serverId, serverName);
    }

    /// <summary>
    /// Null when unavailable.
    /// </summary>
    public byte[] GetShareQRData()
    {
        return CallReturnFnSdkAndroidFunction<byte[]>("GetShareQRData", null);
    }

    public void SharePhotoUseFN(string shareTo, string path)
    {
        CallFnSdkAndroidFunction("SharePhotoUseFN", shareTo, path);
    }

    public void ShareLinkUseFN(string link, string title, string desc, string iconurl, string shareTo)
    {
        CallFnSdkAndroidFunction("ShareLinkUseFN", link, title, desc, iconurl, shareTo);
    }

    public void CopyToClipboard(string str)
    {
        CallFnSdkAndroidFunction("CopyToClipboard", str);
    }

    public string GetShareFullUrl()
    {
        // The share getters from here down all fall back to null when no activity is held or the
        // call fails.
        return CallReturnFnSdkAndroidFunction<string>("GetShareFullUrl", null);
    }

    public string GetShareUrl()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetShareUrl", null);
    }

    public string GetShareTitle()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetShareTitle", null);
    }

    public string GetShareDesc()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetShareDesc", null);
    }

    public string GetShareIconUrl()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetShareIconUrl", null);
    }

    public string GetShareSurpportList()
    {
        return CallReturnFnSdkAndroidFunction<string>("GetShareSurpportList", null);
    }

    /// <summary>
    /// 打开网络配置
    /// </summary>
    public void OpenNetworkSetting()
    {
        CallFnSdkAndroidFunction("OpenNetworkSetting");
    }

    /// <summary>
    /// 修改省电亮度
    /// </summary>
    /// <param name="light">百分比亮度</param>
    public void SetSavePowerLight(float light)
    {
        // light is sent as a float percentage.
        CallFnSdkAndroidFunction("SetSavePowerLight", light);
    }

    /// <summary>
    /// 进入省电模式
    /// </summary>
    public void EnterSavePower()
    {
        CallFnSdkAndroidFunction("EnterSavePower");
    }

    /// <summary>
    /// 退出省电模式
    /// </summary>
    public void ExitSavePower()
    {
        CallFnSdkAndroidFunction("ExitSavePower");
    }

    /// <summary>
    /// 开始重力传感器
    /// </summary>
    public void StartSensor()
    {
        CallFnSdkAndroidFunction("StartSensor");
    }

    /// <summary>
    /// 停止重力传感器
    /// </summary>
    public void StopSensor()
    {
        CallFnSdkAndroidFunction("StopSensor");
    }

    /// <summary>
    /// This same array instance is returned by every fallback, so a change a caller makes to it
    /// shows up in later fallbacks.
    /// </summary>
    float[] defaultSensor = new float[3];
    /// <summary>
    /// 获取重力传感器的值
    /// </summary>
    /// <returns>三个float的数组</returns>
    public float[] GetSensorValue()
    {
        // Expects a Java float array of three values. Off Android it returns defaultSensor, which
        // holds three zeros.
        return CallReturnFnSdkAndroidFunction<float[]>("GetSensorValue", defaultSensor);
    }

    /// <summary>
    /// 打开账号设置
    /// </summary>
    public void ShowAccountSetting()
    {
        CallFnSdkAndroidFunction("ShowAccountSetting");
        // Logs after forwarding, and also when no Android call took place.
        Logger.LogSys("打开sdk账号设置界面");
    }

    /// <summary>
    /// 通知android布尔型支付值
    /// </summary>
    public void CheckSupportPay()
    {
        // Calls IsSupportPay as a void method, so no answer comes back through this call.
        CallFnSdkAndroidFunction("IsSupportPay");
    }
}
