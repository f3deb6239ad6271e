/*
 * 86400 is 24 × 3600, and 3600 is 60 × 60.
 */
namespace Engine.TableTool
{
    /// <summary>
    /// 时间换算常量（秒）
    /// </summary>
    public class ClientTimer
    {
        public const int SECOND_PER_DAY = 86400;
        public const int SECOND_PER_HOUR = 3600;
        public const int SECOND_PER_MIN = 60;
    }
}
