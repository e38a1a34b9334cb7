/*
 * Hashes files and encrypts or decrypts them with symmetric ciphers. The hash methods run a file
 * stream through MD5 or SHA-1 and return the digest as uppercase hex. Each encrypt or decrypt
 * method reads the whole input file into memory and derives key and IV bytes from the leading
 * characters of StringHelper.GetMD5Hash of the given strings. It then runs the bytes through a
 * write-mode CryptoStream into a MemoryStream and writes the result to the output path. A file is
 * restored only by the matching decrypt method given the same key and iv strings.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ALRITRA.ClassLibrary
{
    public sealed class FileHelper
    {
        #region 文件加密与解密

        #region Hash
        /// <summary>
        /// 获取Hash字符串，MD5
        /// </summary>
        /// <param name="path">文件路径名</param>
        /// <returns>Hash字符串</returns>
        public static string GetHash(string path)
        {
            // The opened stream goes to the overload, which closes it after hashing.
            var stream = File.OpenRead(path);
            return GetHash(stream);
        }

        /// <summary>
        /// 获取Hash字符串
        /// </summary>
        /// <param name="stream">文件流</param>
        /// <returns>Hash字符串</returns>
        public static string GetHash(FileStream stream)
        {
            var hashObj = HashAlgorithm.Create("MD5");
            // ComputeHash reads from the stream's current position to its end.
            byte[] hash = hashObj.ComputeHash(stream);
            // The stream is closed here even when the caller opened it, so a FileStream that is
            // passed in cannot be reused afterwards.
            stream.Close();
            StringBuilder builder = new StringBuilder();
            foreach (byte b in hash)
            {
                // X2 writes each byte as two uppercase hex digits (10 becomes "0A"), so the
                // 16-byte MD5 digest always gives 32 characters.
                builder.AppendFormat("{0:X2}", b);
            }
            return builder.ToString();
        }

        /// <summary>
        /// 获取Hash字符串
        /// </summary>
        /// <param name="path">文件路径名</param>
        /// <returns>Hash字符串</returns>
        public static string GetSHA1(string path)
        {
            var stream = File.OpenRead(path);
            return GetSHA1(stream);
        }

        /// <summary>
        /// 获取Hash字符串
        /// </summary>
        /// <param name="stream">文件流</param>
        /// <returns>Hash字符串</returns>
        public static string GetSHA1(FileStream stream)
        {
            var hashObj = System.Security.Cryptography.HashAlgorithm.Create("SHA1");
            byte[] hash = hashObj.ComputeHash(stream);
            stream.Close();
            StringBuilder builder = new StringBuilder();
            foreach (byte b in hash)
            {
                // SHA-1 yields 20 bytes, so this string is 40 hex characters.
                builder.AppendFormat("{0:X2}", b);
            }
            return builder.ToString();
        }
        #endregion

        #region DES
        /// <summary>
        /// DES加密文件
        /// </summary>
        /// <param name="input">输入文件路径</param>
        /// <param name="output">加密后的文件路径</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        public static void DESEncrypt(string input, string output, string key, string iv = null)
        {
            var descsp = new DESCryptoServiceProvider();
            using (var fis = File.OpenRead(input))
            {
                // The whole file is held in one buffer, so memory use grows with file size.
                var buffer = new byte[fis.Length];
                fis.Read(buffer, 0, (int)fis.Length);

                // When iv is null, empty or whitespace, the key string is used as iv, so the key
                // and IV bytes come out identical. In both cases the first 8 characters of the MD5
                // text are ASCII-encoded into the 8 bytes that DES needs for its key and for an IV
                // of one block.
                if (string.IsNullOrWhiteSpace(iv))
                {
                    // 默认iv于key一样
                    iv = key;
                }

                // MD5哈希码的前8字节作为密钥
                descsp.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 8));
                // 设置IV的值
                descsp.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 8));

                var encStream = new MemoryStream();
                // In write mode, the CryptoStream encrypts the bytes written to it and passes the
                // ciphertext on to encStream.
                using (var cs = new CryptoStream(encStream, descsp.CreateEncryptor(), CryptoStreamMode.Write))
                {

                    // 写入到数据流
                    cs.Write(buffer, 0, buffer.Length);
                    // FlushFinalBlock pads and encrypts the last partial block; without it
                    // encStream would lack that block when ToArray is read below.
                    cs.FlushFinalBlock();
                    // 写入到文件
                    using (var fos = File.Create(output))
                    {
                        // 获取加密后的字节数组
                        var bufferEnc = encStream.ToArray();
                        // 写入文件
                        foreach (byte b in bufferEnc)
                        {
                            // File.Create replaces any existing output file, and the ciphertext is
                            // copied into it byte by byte.
                            fos.WriteByte(b);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// DES解密文件
        /// </summary>
        /// <param name="input">输入文件路径</param>
        /// <param name="output">解密后的文件路径</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        public static void DESDecrypt(string input, string output, string key, string iv = null)
        {
            var descsp = new DESCryptoServiceProvider();
            using (var fis = File.OpenRead(input))
            {
                var buffer = new byte[fis.Length];
                fis.Read(buffer, 0, (int)fis.Length);

                // The key and IV come from the same derivation as in DESEncrypt, so the same key
                // and iv strings, or the same empty-iv fallback, are needed to get the data back.
                if (string.IsNullOrWhiteSpace(iv))
                {
                    // 默认iv于key一样
                    iv = key;
                }

                // MD5哈希码的前8字节作为密钥
                descsp.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 8));
                // 设置IV的值
                descsp.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 8));

                var decStream = new MemoryStream();
                // Decryption also runs through a write-mode CryptoStream, so the plaintext
                // collects in decStream.
                using (var cs = new CryptoStream(decStream, descsp.CreateDecryptor(), CryptoStreamMode.Write))
                {

                    // 写入到数据流
                    cs.Write(buffer, 0, buffer.Length);
                    // FlushFinalBlock strips the padding. If it throws, for example when the
                    // padding is wrong because of a wrong key, that happens before File.Create, so
                    // no output file is created or overwritten.
                    cs.FlushFinalBlock();
                    // 写入到文件
                    using (var fos = File.Create(output))
                    {
                        // 获取解密后的字节数组
                        var bufferDec = decStream.ToArray();
                        // 写入文件
                        foreach (byte b in bufferDec)
                        {
                            fos.WriteByte(b);
                        }
                    }
                }

            }
        }

        #endregion

        #region Rc2
        /// <summary>
        /// Rc2加密文件
        /// </summary>
        /// <param name="input">输入文件路径</param>
        /// <param name="output">加密后的文件路径</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        public static void Rc2Encrypt(string input, string output, string key, string iv = null)
        {
            // This is the same pipeline as DESEncrypt, but with RC2: 8 ASCII characters give a
            // 64-bit key and an IV of one 8-byte RC2 block.
            var rc2sp = new RC2CryptoServiceProvider();
            using (var fis = File.OpenRead(input))
            {
                var buffer = new byte[fis.Length];
                fis.Read(buffer, 0, (int)fis.Length);
                if (string.IsNullOrWhiteSpace(iv))
                {
                    // 默认iv于key一样
                    iv = key;
                }
                // MD5哈希码的前8字节作为密钥
                rc2sp.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 8));
                // 设置IV的值
                rc2sp.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 8));

                var encStream = new MemoryStream();

                using (var cs = new CryptoStream(encStream, rc2sp.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // 写入到数据流
                    cs.Write(buffer, 0, buffer.Length);
                    // Flushing before ToArray puts the padded last block into encStream.
                    cs.FlushFinalBlock();
                    // 写入到文件
                    using (var fos = File.Create(output))
                    {
                        // 获取加密后的字节数组
                        var bufferEnc = encStream.ToArray();
                        // 写入文件
                        foreach (byte b in bufferEnc)
                        {
                            fos.WriteByte(b);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解密RC2
        /// </summary>
        /// <param name="input">输入路径</param>
        /// <param name="output">输出路径</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        public static void RC2Decrypt(string input, string output, string key, string iv = null)
        {
            // Reverses Rc2Encrypt, so key and iv must match the strings given there.
            var rc2sp = new RC2CryptoServiceProvider();
            using (var fis = File.OpenRead(input))
            {
                var buffer = new byte[fis.Length];
                fis.Read(buffer, 0, (int)fis.Length);
                if (string.IsNullOrWhiteSpace(iv))
                {
                    // 默认iv于key一样
                    iv = key;
                }
                // MD5哈希码的前8字节作为密钥
                rc2sp.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 8));
                // 设置IV的值
                rc2sp.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 8));

                var decStream = new MemoryStream();
                using (var cs = new CryptoStream(decStream, rc2sp.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // 写入到数据流
                    cs.Write(buffer, 0, buffer.Length);
                    // As in DESDecrypt, a failure here comes before File.Create and leaves any
                    // existing output file as it was.
                    cs.FlushFinalBlock();
                    // 写入到文件
                    using (var fos = File.Create(output))
                    {
                        // 获取解密后的字节数组
                        var bufferDec = decStream.ToArray();
                        // 写入文件
                        foreach (byte b in bufferDec)
                        {
                            fos.WriteByte(b);
                        }
                    }
                }

            }
        }

        #endregion

        #region Rijndael
        /// <summary>
        /// Rijndael加密文件
        /// </summary>
        /// <param name="input">输入文件路径</param>
        /// <param name="output">加密后的文件路径</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        public static void RijndaelEncrypt(string input, string output, string key, string iv = null)
        {
            // RijndaelManaged keeps its default 128-bit block here, so the 16-byte IV below fills
            // one block and the 16-byte key selects 128-bit keys.
            var risp = new RijndaelManaged();
            using (var fis = File.OpenRead(input))
            {
                var buffer = new byte[fis.Length];
                fis.Read(buffer, 0, (int)fis.Length);
                if (string.IsNullOrWhiteSpace(iv))
                {
                    // 默认iv于key一样
                    iv = key;
                }

                // 16 characters of the MD5 text, rather than 8, give the 16 bytes needed for the
                // key and the IV.
                risp.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 16));
                risp.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 16));

                var encStream = new MemoryStream();
                using (var cs = new CryptoStream(encStream, risp.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // 写入到数据流
                    cs.Write(buffer, 0, buffer.Length);
                    // This writes the padded final 16-byte block into encStream.
                    cs.FlushFinalBlock();
                    // 写入到文件
                    using (var fos = File.Create(output))
                    {
                        // 获取加密后的字节数组
                        var bufferEnc = encStream.ToArray();
                        // 写入文件
                        foreach (byte b in bufferEnc)
                        {
                            fos.WriteByte(b);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解密Rijndael
        /// </summary>
        /// <param name="input">输入路径</param>
        /// <param name="output">输出路径</param>
        /// <param name="key">密钥</param>
        /// <param name="iv">初始化向量</param>
        public static void RijndaelDecrypt(string input, string output, string key, string iv = null)
        {
            // Inverse of RijndaelEncrypt with the same 16-character derivation; mismatched key or
            // iv strings give wrong output or an exception at FlushFinalBlock.
            var risp = new RijndaelManaged();
            using (var fis = File.OpenRead(input))
            {
                var buffer = new byte[fis.Length];
                fis.Read(buffer, 0, (int)fis.Length);

                if (string.IsNullOrWhiteSpace(iv))
                {
                    // 默认iv于key一样
                    iv = key;
                }
                // MD5哈希码的前16字节作为密钥
                risp.Key = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(key).Substring(0, 16));
                // 设置IV的值
                risp.IV = Encoding.ASCII.GetBytes(StringHelper.GetMD5Hash(iv).Substring(0, 16));

                var decStream = new MemoryStream();
                using (var cs = new CryptoStream(decStream, risp.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    // 写入到数据流
                    cs.Write(buffer, 0, buffer.Length);
                    cs.FlushFinalBlock();
                    // 写入到文件
                    using (var fos = File.Create(output))
                    {
                        // 获取解密后的字节数组
                        var bufferDec = decStream.ToArray();
                        // 写入文件
                        foreach (byte b in bufferDec)
                        {
                            // The output holds exactly the bytes that were encrypted, because the
                            // padding was already removed at FlushFinalBlock.
                            fos.WriteByte(b);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

    }
}
