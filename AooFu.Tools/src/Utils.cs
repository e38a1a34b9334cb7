/*
 * Strips SQL comment markers, semicolons and listed keywords from text with one regex.
 */
using System.Text.RegularExpressions;

namespace AooFu.Tools
{
    public static class Utils
    {
        /// <summary>
        /// Keywords match case-insensitively and only as whole words, so 'selection' stays while
        /// 'SELECT' is removed.
        /// </summary>
        private static readonly Regex s_sqlKeyword = new Regex(@"--|;|/\*|\*/|\b(exec|execute|insert|select|delete|update|drop|truncate|declare|union|xp_\w*)\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// 去掉 SQL 关键字、注释和语句分隔符；引号由调用方处理
        /// </summary>
        public static string CheckSqlKeyword(string str)
        {
            if (string.IsNullOrEmpty(str)) return string.Empty;
            return s_sqlKeyword.Replace(str, string.Empty);
        }
    }
}
