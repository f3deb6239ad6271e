/*
 * Receives SDK callbacks as public string-argument methods on a MonoBehaviour and keeps what the
 * channel reported. Awake publishes the component through the static Instance and seeds a support
 * table with eight FNSdkSupportFunction names set to false. FnSdkInitSupprotFunction then
 * overwrites or extends that table from a separator-delimited name/value list, and
 * IsSupportFunction reads it. Most callbacks store their message in CallbackMsg. An init failure
 * shows an alert whose handler quits the application.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// sdk回调与unity3d通讯
/// </summary>
public class FNSdkCallbackUnity : MonoBehaviour {
	
    /// <summary>
    /// Maps a function name to whether the channel supports it. It is created in Awake, so it
    /// exists only after that has run.
    /// </summary>
    private Dictionary<string,bool> _supportFunction;

	/// <summary>
	/// 一堆回调返回的信息
	/// </summary>
	public string CallbackMsg = string.Empty;

    /// <summary>
    /// Assigned in Awake; if several instances wake, the last one to run stays referenced.
    /// </summary>
    static public FNSdkCallbackUnity Instance;

	/// <summary>
	/// The character with code 1, used as the field separator for lists sent by the SDK.
	/// </summary>
	public static char SeparatorChar=System.Convert.ToChar(1);

    /// <summary>
    /// Changed only by FnSdkSupportPay.
    /// </summary>
    public bool isSupportPay = false; //渠道SDK是否支持支付，true代表支持，false代表不支持
	
	public void Awake()
	{
        Instance = this;
        // Seeding with false makes the eight known functions report unsupported until the SDK says
        // otherwise.
        InitSupportFunction();
	}

    private void InitSupportFunction()
    {
        _supportFunction = new Dictionary<string,bool>();
        _supportFunction.Add(FNSdkSupportFunction.FUNC_hideFloatBar, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_logout, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showBBS, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showFloatBar, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showGameCenter, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showPlatformExitDialog, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_showUserCenter, false);
        _supportFunction.Add(FNSdkSupportFunction.FUNC_switchUser, false);
    }
	
	#region 供sdk回调相应的方法

    /// <summary>
    /// SDK初始化失败回调
    /// </summary>
    /// <param name="msg">消息，用于内部调试信息</param>
	public void FnSdkInitFailed(string msg)
	{
		CallbackMsg = "Function name : FnSdkInitFailed, msg:" + msg;
        // OnExitGame is passed as the alert's handler, so pressing it calls Application.Quit.
        DefaultUI.ShowAlert("SDK初始化失败，请退出游戏重试", MyButton.ButtonType.OK, OnExitGame, "退出游戏", "取消", true);
	}
	//退出登录成功回调
	public void LoginOutSuccess(string msg)
	{
		CallbackMsg = "Function name : LoginOutSuccess, msg:" + msg;
	}

	//支付成功回调
	public void FnSdkPaySuccess(string msg)
	{
		CallbackMsg = "Function name : FnSdkPaySuccess, msg:" + msg;
	}

    //初始化渠道SDK所要支持的方法及其状态
    public void FnSdkInitSupprotFunction(string msg)
    {
        CallbackMsg = "Function name : FnSdkInitSupprotFunction, msg:" + msg;

        // Items alternate name, value; for example "showBBS", SeparatorChar, "true",
        // SeparatorChar, "logout", SeparatorChar, "false" sets showBBS to true and logout to
        // false. The count must be even, because with an odd count functionList[i+1] goes past the
        // end and throws.
        string[] functionList = msg.Split(SeparatorChar);
        for (int i = 0; i < functionList.Length; i += 2 )
        {
            string functionName = functionList[i];
            string functionResult = functionList[i+1];
            // Only the exact lowercase "true" counts as supported; "True", "1" or an empty item
            // give false.
            bool result = functionResult == "true" ? true : false;

            // Known names are overwritten and unknown names are added, so a later message replaces
            // earlier values.
            if (this._supportFunction.ContainsKey(functionName))
            {
                this._supportFunction[functionName] = result;
            }
            else
            {
                this._supportFunction.Add(functionName, result);
            }
        }
    }

    /// <summary>
    /// 判断当前渠道SDK是否支持这个功能
    /// </summary>
    /// <param name="functionName">功能名，请引用FNSdkSupportFunction的常量</param>
    /// <returns></returns>
    public bool IsSupportFunction(string functionName)
    {
        if(this._supportFunction.ContainsKey(functionName))
        {
            return this._supportFunction[functionName];
        }
        else
        {
            // Names never seeded or reported are treated as unsupported instead of throwing.
            return false;
        }
    }

    /// <summary>
    /// The MyButton parameter is required by the alert handler signature and is not used.
    /// </summary>
    void OnExitGame(MyButton handleBtn)
    {
        Application.Quit();
    }

    public void FnSdkSupportPay(string msg)
    {
        if (msg.Equals("true"))
        {
            isSupportPay = true;
        }
        else if (msg.Equals("false"))
        {
            // Any message other than "true" or "false" leaves isSupportPay unchanged.
            isSupportPay = false;
        }
    }

	#endregion
}
