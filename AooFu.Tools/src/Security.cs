/*
 * Hashes text with MD5 and returns it as uppercase hex.
 */
using System.Security.Cryptography;
using System.Text;

namespace AooFu.Tools
{
    public static class Security
    {
        /// <summary>
        /// MD5 大写十六进制；length 为 16 时取中间 16 位，否则 32 位
        /// </summary>
        public static string MD5Encrypt(string str, int length)
        {
            StringBuilder hex = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                // Null input is hashed as the empty string, and the text is encoded as UTF-8
                // before hashing.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty)))
                {
                    hex.Append(b.ToString("X2"));
                }
            }
            // The 16-character form is hex characters 8 to 23, which are bytes 4 to 11 of the
            // hash; any other length returns all 32 characters.
            return length == 16 ? hex.ToString().Substring(8, 16) : hex.ToString();
        }
    }
}
