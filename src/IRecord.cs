/// <summary>
/// 日志
/// </summary>
public interface IRecord
{
    /// <summary>
    /// Four log levels share one string-only signature, and Dispose is declared separately.
    /// </summary>
    void Log(string msg);
    void LogError(string msg);
    void LogWarn(string msg);
    void LogSys(string msg);

    void Dispose();
}
