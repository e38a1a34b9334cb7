/*
 * Thin static wrappers over System.Text.RegularExpressions plus fixed validation patterns. Match
 * and Matches build a new Regex on each call. Every IsMatch method anchors its pattern with ^ and
 * $ and calls Regex.IsMatch, which throws ArgumentNullException for null input. Patterns built
 * only from * or {0,} (password, Chinese characters, integers) accept an empty string.
 */
using System.Text.RegularExpressions;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 正则表达式工具类
    /// </summary>
    public sealed class RegexHelper
    {
        #region 方法

        #region 基本方法

        /// <summary>
        /// 用正则表达式匹配一个输入字符串
        /// </summary>
        /// <param name="input">输入字符串</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns></returns>
        public static Match Match(string input, string pattern)
        {
            // When nothing matches, the result is a Match with Success false and an empty Value
            // rather than null; NetHelper.GetWanIp relies on this to return "".
            Regex reg = new Regex(pattern);
            Match result = reg.Match(input);
            return result;
        }

        /// <summary>
        /// 用正则表达式向后匹配一个输入字符串
        /// </summary>
        /// <param name="input">输入字符串</param>
        /// <param name="pattern">正则表达式</param>
        /// <returns></returns>
        public static MatchCollection Matches(string input, string pattern)
        {
            Regex reg = new Regex(pattern);
            // The collection is filled lazily, so the matching work happens when it is enumerated
            // or counted.
            MatchCollection result = reg.Matches(input);
            return result;
        }

        /// <summary>
        /// 用正则表达式向后匹配一个输入字符串
        /// </summary>
        /// <param name="input">输入字符串</param>
        /// <param name="pattern">正则表达式</param>
        /// <param name="options">正则选项</param>
        /// <returns></returns>
        public static MatchCollection Matches(string input, string pattern, RegexOptions options)
        {
            Regex reg = new Regex(pattern, options);
            MatchCollection result = reg.Matches(input);
            return result;
        }

        #endregion


        #region 公共方法

        /// <summary>
        /// 匹配E-mail地址
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchMail(string input)
        {
            string pattern = @"^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配手机号码
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchMobilePhone(string input)
        {
            // Exactly 11 digits, starting with 1 and then 3, 4, 5, 7 or 8: "13812345678" passes
            // and "16612345678" fails.
            string pattern = @"^[1][34578]\d{9}$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配电话号码
        /// </summary>
        /// <param name="input"></param>		
        public static bool IsMatchTelephone(string input)
        {
            // An optional area code (0 plus 2–3 digits and a hyphen) and a 7–8 digit number:
            // "010-12345678" and "1234567" pass, "01012345678" fails.
            string pattern = @"^(0\d{2,3}-)?(\d{7,8})$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配URL地址
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchUrl(string input)
        {
            // The scheme and path are optional, but the host needs at least one dot:
            // "example.com/a?b=1" passes and "localhost" fails.
            string pattern = @"^([a-zA-z]+://)?([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配IP
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchIp(string input)
        {
            string pattern = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配年龄
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchAge(string input)
        {
            // Each alternative is anchored on its own, so input passes as one or two digits or as
            // 100–129: "7" and "129" pass, "130" fails.
            string pattern = @"^1[0-2]\d$|^\d{1,2}$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配登陆密码（可以是数字、字母和符号组成的字符串或空值）
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchPassword(string input)
        {
            // Only the listed letters, digits and symbols are allowed, so spaces or other
            // characters fail; an empty string passes.
            string pattern = @"^[\@A-Za-z0-9~!@#\$%\^\?&\*()_.,]*$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配登陆账号
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchAccount(string input)
        {
            // Must start with a letter, followed by letters, digits or underscores: "a_1" passes,
            // "1a" and "" fail.
            string pattern = @"^[a-zA-Z][a-zA-Z0-9_]*$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配汉字
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchHanzi(string input)
        {
            // Only characters in U+4E00–U+9FA5 are allowed, and an empty string passes.
            string pattern = @"^[\u4e00-\u9fa5]{0,}$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配数字
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchInt(string input)
        {
            // [0-9] admits only ASCII digits, unlike \d; there is no sign, and an empty string
            // passes.
            string pattern = @"^[0-9]*$";
            return Regex.IsMatch(input, pattern);
        }

        /// <summary>
        /// 匹配小数
        /// </summary>
        /// <param name="input"></param>
        public static bool IsMatchFloat(string input)
        {
            // An optional minus, digits, and an optional fraction: "-1.5" passes, ".5" and "1."
            // fail. \d here also accepts other Unicode decimal digits.
            string pattern = @"^(-?\d+)(\.\d+)?$";
            return Regex.IsMatch(input, pattern);
        }

        #endregion

        #endregion
    }
}
