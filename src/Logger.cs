using System;
using UnityEngine;

/// <summary>
/// 日志：经 UnityEngine.Debug 输出，可在构造函数和任意线程中调用
/// </summary>
public static class Logger
{
    /// <summary>
    /// 总开关：关闭时只输出错误
    /// </summary>
    public static bool enableLog;

    private static readonly object _lock = new object();

    public static void Log(string msg)
    {
        if (enableLog)
        {
            lock (_lock) Debug.Log(msg);
        }
    }

    public static void LogWarn(string msg)
    {
        if (enableLog)
        {
            lock (_lock) Debug.LogWarning(msg);
        }
    }

    /// <summary>
    /// 系统级信息
    /// </summary>
    public static void LogSys(string msg)
    {
        if (enableLog)
        {
            lock (_lock) Debug.Log(msg);
        }
    }

    /// <summary>
    /// flag 仅为调用方保留（调用处都传 false）
    /// </summary>
    public static void LogError(string msg, bool flag = true)
    {
        lock (_lock) Debug.LogError(msg);
    }

    public static void LogError(string msg, Exception e)
    {
        lock (_lock) Debug.LogError(msg + e);
    }
}
