using System;
using UnityEngine;

/// <summary>
/// 日志：经 UnityEngine.Debug 输出，Debug 可在构造函数和任意线程中调用
/// </summary>
public static class Logger
{
    /// <summary>
    /// 总开关：关闭时只输出错误
    /// </summary>
    public static bool enableLog;

    public static void Log(string msg)
    {
        if (enableLog)
        {
            Debug.Log(msg);
        }
    }

    public static void LogWarn(string msg)
    {
        if (enableLog)
        {
            Debug.LogWarning(msg);
        }
    }

    /// <summary>
    /// 系统级信息
    /// </summary>
    public static void LogSys(string msg)
    {
        Log(msg);
    }

    /// <summary>
    /// flag 仅为调用方保留（调用处都传 false）
    /// </summary>
    public static void LogError(string msg, bool flag = true)
    {
        Debug.LogError(msg);
    }

    public static void LogError(string msg, Exception e)
    {
        Debug.LogError(msg + e);
    }
}
