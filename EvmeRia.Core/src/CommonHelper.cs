/*
 * Tests whether a string is one entry of a comma-separated list.
 */
using System;

namespace EvmeRia.Core
{
    public static class CommonHelper
    {
        /// <summary>
        /// item 是否是逗号分隔列表中的一项（区分大小写）
        /// </summary>
        public static bool IsInArray(string item, string list)
        {
            if (item == null || string.IsNullOrEmpty(list))
            {
                return false;
            }
            // Each entry is trimmed but item is not, so 'a' is found in 'b, a' and ' a' is not.
            return Array.Exists(list.Split(','), s => s.Trim() == item);
        }
    }
}
