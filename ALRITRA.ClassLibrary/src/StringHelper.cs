/*
 * Static string utilities: byte-width length, character counting and locating, splitting,
 * substring and prefix/suffix trimming, MD5/SHA1 hex digests, RC2 encryption to and from hex,
 * full-width/half-width conversion, HTML escaping and tag stripping, and width-based truncation.
 * Every method is static and shares no state. Convenience overloads fill in a default separator,
 * start index or case rule and call the fuller overload. RC2Encrypt and RC2Decrypt both build
 * their key and IV from GetMD5Hash, so a string round-trips only when both calls get the same key
 * and iv. ConvertText ends by calling ConvertHtmlFormat to decode entities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 和字符串有关的操作声明
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// Gets string length, chinese is 2.
        /// </summary>
        /// <param name="s">The string which length you want to get.</param>
        /// <returns></returns>
        public static int GetStringLength(string s)
        {
            // Counts bytes under Encoding.Default rather than characters, so a character's width
            // depends on the platform's default encoding; null and empty give 0.
            if (!string.IsNullOrEmpty(s))
            {
                return Encoding.Default.GetBytes(s).Length;
            }
            return 0;
        }

        /// <summary>
        ///  获取制定char 数目 
        /// </summary>
        /// <param name="s"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int GetCharCount(string s, char c)
        {
            // Null and empty give 0; otherwise an ordinal char-by-char count, e.g. ("a-b-c", '-')
            // gives 2.
            if (s == null || s.Length == 0)
            {
                return 0;
            }
            int num = 0;
            foreach (char ch in s)
            {
                if (ch == c)
                {
                    num++;
                }
            }
            return num;
        }


        /// <summary>
        /// 在指定字符串中第n位置
        /// </summary>
        /// <param name="s"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public static int IndexOf(string s, int order)
        {
            // Uses '-' as the character to look for.
            return IndexOf(s, '-', order);
        }

        /// <summary>
        /// 指定字符在字符串中第n次出现的位置
        /// </summary>
        /// <param name="s"></param>
        /// <param name="c"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public static int IndexOf(string s, char c, int order)
        {
            // Each match decrements order until it is 1 at a match, e.g. ("a-b-c", '-', 2) passes
            // index 1 (order becomes 1) and returns 3. Fewer matches than order, or order of 0 or
            // less, falls through to -1; a null s throws on Length.
            var len = s.Length;
            for (int i = 0; i < len; i++)
            {
                if (c == s[i])
                {
                    if (order == 1)
                    {
                        return i;
                    }
                    order--;
                }
            }
            return -1;
        }

        /// <summary>
        /// 按分隔符拆分字符串
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="splitStr"></param>
        /// <returns></returns>
        public static string[] SplitString(string sourceStr, string splitStr)
        {
            // An empty array, not null, comes back when either argument is null or empty.
            if (string.IsNullOrEmpty(sourceStr) || string.IsNullOrEmpty(splitStr))
            {
                return new string[] { };
            }

            // This check is case-sensitive, so a separator that occurs in the source only with
            // different letter case returns the whole string unsplit, even though the regex path
            // ignores case.
            if (sourceStr.IndexOf(splitStr) == -1)
            {
                return new string[] { sourceStr };
            }

            // A one-character separator uses String.Split, which keeps empty entries: "a,,b" gives
            // three items, the middle one empty.
            if (splitStr.Length == 1)
            {
                return sourceStr.Split(splitStr[0]);
            }
            // Regex.Escape makes separators such as "." or "|" match literally, and IgnoreCase
            // lets "AND" split on "and".
            return Regex.Split(sourceStr, Regex.Escape(splitStr), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 按,分隔字符串
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <returns></returns>
        public static string[] SplitString(string sourceStr)
        {
            // Comma is the default separator.
            return SplitString(sourceStr, ",");
        }

        /// <summary>
        /// 从指定字符串截取指定长度字符
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string SubString(string sourceStr, int startIndex, int length)
        {
            // startIndex must not exceed the string length or Substring throws; a length running
            // past the end is clipped, e.g. ("abcdef", 2, 10) gives "cdef". Null or empty gives
            // "".
            if (!string.IsNullOrEmpty(sourceStr))
            {
                if (sourceStr.Length >= startIndex + length)
                {
                    return sourceStr.Substring(startIndex, length);
                }
                else
                {
                    return sourceStr.Substring(startIndex);
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 从指定字符串从头截取指定长度字符
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string SubString(string sourceStr, int length)
        {
            // Starts at index 0.
            return SubString(sourceStr, 0, length);
        }

        /// <summary>
        /// 去掉字符串开始的指定字符串
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="trimStr"></param>
        /// <returns></returns>
        public static string TrimStart(string sourceStr, string trimStr)
        {
            // Case is ignored by default.
            return TrimStart(sourceStr, trimStr, true);
        }

        /// <summary>
        /// 去掉字符串开始的指定字符串
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="trimStr"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public static string TrimStart(string sourceStr, string trimStr, bool ignoreCase)
        {
            // Null or empty source gives string.Empty, never null.
            if (string.IsNullOrEmpty(sourceStr))
            {
                return string.Empty;
            }

            // The comparison uses the current culture, and an empty trimStr leaves the source as
            // is.
            if (string.IsNullOrEmpty(trimStr) || !sourceStr.StartsWith(trimStr, ignoreCase, System.Globalization.CultureInfo.CurrentCulture))
            {
                return sourceStr;
            }

            // Only one occurrence is removed, e.g. ("abab", "ab") gives "ab".
            return sourceStr.Remove(0, trimStr.Length);
        }

        /// <summary>
        /// 去掉字符串结尾的指定字符串
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="trimStr"></param>
        /// <returns></returns>
        public static string TrimEnd(string sourceStr, string trimStr)
        {
            // Case is ignored by default.
            return TrimEnd(sourceStr, trimStr, true);
        }

        /// <summary>
        /// 去掉字符串结尾的指定字符串
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="trimStr"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public static string TrimEnd(string sourceStr, string trimStr, bool ignoreCase)
        {
            // Null or empty source gives string.Empty.
            if (string.IsNullOrEmpty(sourceStr))
            {
                return string.Empty;
            }

            // Uses the same culture-aware rule as TrimStart, applied to the end.
            if (string.IsNullOrEmpty(trimStr) || !sourceStr.EndsWith(trimStr, ignoreCase, System.Globalization.CultureInfo.CurrentCulture))
            {
                return sourceStr;
            }

            // Cuts exactly trimStr.Length characters off the end, once.
            return sourceStr.Substring(0, sourceStr.Length - trimStr.Length);
        }

        /// <summary>
        /// 去掉字符串开始或是结束的指定字符
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="trimStr"></param>
        /// <returns></returns>
        public static string Trim(string sourceStr, string trimStr)
        {
            // Case is ignored by default.
            return Trim(sourceStr, trimStr, true);
        }

        /// <summary>
        /// 去掉字符串开始或是结束的指定字符
        /// </summary>
        /// <param name="sourceStr"></param>
        /// <param name="trimStr"></param>
        /// <param name="ignoreCase"></param>
        /// <returns></returns>
        public static string Trim(string sourceStr, string trimStr, bool ignoreCase)
        {
            // Null or empty source gives string.Empty; an empty trimStr returns the source
            // unchanged.
            if (string.IsNullOrEmpty(sourceStr))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(trimStr))
            {
                return sourceStr;
            }

            // At most one copy is removed from each end, start first.
            if (sourceStr.StartsWith(trimStr, ignoreCase, System.Globalization.CultureInfo.CurrentCulture))
            {
                sourceStr = sourceStr.Remove(0, trimStr.Length);
            }

            // This runs on the already trimmed string, so ("abab", "ab") first becomes "ab" and
            // then "", and ("ab", "ab") becomes "" after the first step.
            if (sourceStr.EndsWith(trimStr, ignoreCase, System.Globalization.CultureInfo.CurrentCulture))
            {
                sourceStr = sourceStr.Substring(0, sourceStr.Length - trimStr.Length);
            }

            return sourceStr;
        }


        /// <summary>
        /// 返回字符串的 MD5 值
        /// </summary>
        /// <returns></returns>
        public static string GetMD5Hash(string input)
        {
            // Null is hashed as "", so null and empty input give the same digest.
            if ((object)input == null)
            {
                input = "";
            }
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data  
            // and format each one as a hexadecimal string.
            foreach (var b in data)
            {
                // X2 writes each byte as two uppercase hex digits, so the MD5 result is always 32
                // characters.
                sBuilder.AppendFormat("{0:X2}", b);
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// 返回字符串的 SHA1 值
        /// </summary>
        /// <returns></returns>
        public static string GetSHA1Hash(string input)
        {
            // Null is hashed as "", the same as empty.
            if ((object)input == null)
            {
                input = "";
            }
            SHA1CryptoServiceProvider sha1Hasher = new SHA1CryptoServiceProvider();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = sha1Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));

            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data  
            // and format each one as a hexadecimal string.
            foreach (var b in data)
            {
                // Twenty SHA1 bytes become 40 uppercase hex characters.
                sBuilder.AppendFormat("{0:X2}", b);
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// RC2 加密，返回十六进制字符串
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string RC2Encrypt(string input, string key, string iv = null)
        {
            // Null input is encrypted as an empty string; key is hashed below, so it must not be
            // null.
            if ((object)input == null)
            {
                input = "";
            }

            var rc2 = new RC2CryptoServiceProvider();
            var decryptedBytes = Encoding.UTF8.GetBytes(input);
            // A blank iv falls back to key, so the same key always gives the same IV and the same
            // ciphertext for equal input.
            if (string.IsNullOrWhiteSpace(iv))
            {
                iv = key;
            }
            // The first 8 characters of the uppercase MD5 hex are taken as ASCII bytes, giving an
            // 8-byte (64-bit) key; the IV is built the same way from iv.
            rc2.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 8));
            rc2.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 8));

            var memoryStream = new MemoryStream();
            var csTransform = new CryptoStream(memoryStream, rc2.CreateEncryptor(), CryptoStreamMode.Write);

            csTransform.Write(decryptedBytes, 0, decryptedBytes.Length);
            // FlushFinalBlock pads and writes the last block; without it the tail of the
            // ciphertext would be missing from memoryStream.
            csTransform.FlushFinalBlock();

            // convert the byte array to HEX string
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data  
            // and format each one as a hexadecimal string.
            foreach (var b in memoryStream.ToArray())
            {
                // The ciphertext is returned as uppercase hex, two characters per byte, which is
                // the form RC2Decrypt parses.
                sBuilder.AppendFormat("{0:X2}", b);
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// RC2 解密十六进制字符串
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static string RC2Decrypt(string input, string key, string iv = null)
        {
            var rc2 = new RC2CryptoServiceProvider();

            // Every two characters are parsed as one hex byte; integer division drops an odd
            // trailing character, and a null input throws.
            var byteCount = input.Length / 2;
            byte[] inputByteArray = new byte[byteCount];
            for (int x = 0; x < byteCount; x++)
            {
                int i = Convert.ToInt32(input.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }

            // Key and IV must be derived exactly as in RC2Encrypt, including the fallback to key
            // when iv is blank.
            if (string.IsNullOrWhiteSpace(iv))
            {
                iv = key;
            }
            rc2.Key = System.Text.Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 8));
            rc2.IV = System.Text.Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 8));

            var memoryStream = new MemoryStream();
            var csStream = new CryptoStream(memoryStream, rc2.CreateDecryptor(), CryptoStreamMode.Write);

            csStream.Write(inputByteArray, 0, inputByteArray.Length);
            // Bad padding from a wrong key or IV surfaces as an exception here.
            csStream.FlushFinalBlock();
            // The plaintext bytes are read back as UTF-8, matching how RC2Encrypt encoded them.
            return Encoding.UTF8.GetString(memoryStream.ToArray());
        }

        /// <summary>
        /// 把全角转成半角
        /// </summary>
        public static string ConvertSemiangle(string input)
        {
            // Null or empty input is returned as is. The ideographic space U+3000 (12288) becomes
            // an ASCII space, and full-width forms are shifted down by the Unicode offset 65248,
            // e.g. 'Ａ' (65313) becomes 'A' (65).
            if (string.IsNullOrEmpty(input)) return input;
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288) c[i] = (char)32;
                else if (c[i] > 65280 && c[i] < 65375) c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// 把半角转成全角
        /// </summary>
        public static string ConvertHolomorph(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // The inverse of ConvertSemiangle: space becomes U+3000, and every other char
                // below 127 is shifted up by 65248, e.g. 'A' (65) becomes 65313.
                if (c[i] == 32) c[i] = (char)12288;
                else if (c[i] < 127) c[i] = (char)(c[i] + 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// HTML转换成文本：去掉脚本、样式和标签，还原实体
        /// </summary>
        public static string ConvertText(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            // Script and style blocks go first, contents included, because the later tag strip
            // would leave their inner code behind as text; \1 makes the closing tag match the
            // opening name.
            string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Line breaks and paragraph ends become newlines before the generic strip removes all
            // remaining tags.
            text = Regex.Replace(text, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", "");
            return ConvertHtmlFormat(text);
        }

        /// <summary>
        /// 去除空格、换行、制表符
        /// </summary>
        public static string FilterSpace(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            return Regex.Replace(input, @"[\s\u3000]+", "");
        }

        /// <summary>
        /// 把文本转换成HTML格式
        /// </summary>
        public static string ConvertHtmlCode(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            // "&" is escaped first so the ampersands of the entities added after it are not
            // escaped again; "\r\n" is replaced before "\n" so a CRLF pair yields one <br />
            // instead of two.
            return input.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;").Replace(" ", "&nbsp;").Replace("\r\n", "<br />").Replace("\n", "<br />");
        }

        /// <summary>
        /// 还原HTML代码为文本格式
        /// </summary>
        public static string ConvertHtmlFormat(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            // br tags in any case and form (<br>, <br/>, <br />) become newlines.
            string text = Regex.Replace(input, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            // "&amp;" is decoded last, so "&amp;lt;" becomes the literal text "&lt;" rather than
            // "<".
            return text.Replace("&nbsp;", " ").Replace("&quot;", "\"").Replace("&#39;", "'").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
        }

        /// <summary>
        /// 主体字符串是否包含任一元素，空元素不算
        /// </summary>
        public static bool IsContains(string input, bool isCaseSensitive, params string[] arr)
        {
            // Null input or null array gives false.
            if (input == null || arr == null) return false;
            StringComparison comparison = isCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // Empty items are skipped because every string contains "" and would otherwise always
            // match; the match is ordinal, case-insensitive unless isCaseSensitive is true.
            return arr.Any(item => !string.IsNullOrEmpty(item) && input.IndexOf(item, comparison) >= 0);
        }

        /// <summary>
        /// 按字节宽度截取（中文占2），ellipsis 为 true 且被截断时末尾加 "..."
        /// </summary>
        public static string CutString(string input, int startIndex, int? length = null, bool ellipsis = false)
        {
            // startIndex and length are measured in width units, not characters.
            if (string.IsNullOrEmpty(input)) return input;
            StringBuilder result = new StringBuilder();
            int width = 0, position = 0;
            foreach (char c in input)
            {
                // A char above 255 counts as width 2 and any other as 1.
                int w = c > 255 ? 2 : 1;
                // position sums the widths of all chars seen so far, so a wide char that starts
                // before startIndex is skipped whole, e.g. "中a" with startIndex 1 gives "a".
                if (position >= startIndex)
                {
                    // Appending stops before the char that would exceed length, e.g. ("中文ab", 0,
                    // 3, true) keeps 中 (width 2), stops at 文 (2+2>3) and returns "中..."; the "..."
                    // is not counted toward length, and a null length takes everything from
                    // startIndex.
                    if (length.HasValue && width + w > length.Value)
                    {
                        if (ellipsis) result.Append("...");
                        break;
                    }
                    result.Append(c);
                    width += w;
                }
                position += w;
            }
            return result.ToString();
        }

        /// <summary>
        /// 从头按字节宽度截取
        /// </summary>
        public static string CutString(string input, int length, bool ellipsis)
        {
            // Starts at width position 0.
            return CutString(input, 0, length, ellipsis);
        }
    }
}
