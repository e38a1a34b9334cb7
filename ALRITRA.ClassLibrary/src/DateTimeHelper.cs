using System;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// Unix 时间戳（秒）与 DateTime 的转换
    /// </summary>
    public static class DateTimeHelper
    {
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// DateTime 转换为 Unix 时间戳；未指定时区的时间按本地时间处理
        /// </summary>
        public static long ConvertTimestamp(DateTime time)
        {
            return (long)(time.ToUniversalTime() - s_epoch).TotalSeconds;
        }

        /// <summary>
        /// Unix 时间戳转换为本地时间
        /// </summary>
        public static DateTime ConvertDateTime(long timestamp)
        {
            return s_epoch.AddSeconds(timestamp).ToLocalTime();
        }
    }
}
