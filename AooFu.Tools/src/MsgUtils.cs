/*
 * Gives a year-month folder name, such as 201608, read from the local clock.
 */
using System;

namespace AooFu.Tools
{
    public static class MsgUtils
    {
        /// <summary>
        /// 按当前年月生成的文件夹名，如 201608
        /// </summary>
        public static string GetFolder_Y_M_ByDataTime()
        {
            return DateTime.Now.ToString("yyyyMM");
        }
    }
}
