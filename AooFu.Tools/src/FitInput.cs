namespace AooFu.Tools
{
    /// <summary>
    /// 输入过滤：拼接进 SQL 字符串常量前的处理
    /// </summary>
    public static class FitInput
    {
        /// <summary>
        /// null 变为空串，单引号加倍，使值只能留在 '...' 常量内
        /// </summary>
        public static string CheckStr(string str)
        {
            if (str == null) return string.Empty;
            return str.Replace("'", "''");
        }
    }
}
