/*
 * Exercises FileHelper on real files in a temporary folder. The constructor creates the folder and
 * Dispose deletes it with everything in it; xUnit makes a new instance per test, so each test gets
 * its own folder. One test compares hex digests of small files and checks that the stream overload
 * closes its stream. The other runs DES, RC2 and Rijndael over one plain file and checks the
 * cipher size, the round trip and how a blank IV is treated.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ALRITRA.ClassLibrary;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>FileHelper's file hashes and file encryption.</summary>
    public class FileHelperTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" form makes a distinct folder name for each instance, so tests running at
        /// the same time do not share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "j27-" + Guid.NewGuid().ToString("N"));

        public FileHelperTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, byte[] data)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void HashesFiles()
        {
            string abc = Write("abc.txt", Encoding.ASCII.GetBytes("abc"));
            // Digests come back as uppercase hex: 32 characters from GetHash and 40 from GetSHA1.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", FileHelper.GetHash(abc));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", FileHelper.GetSHA1(abc));
            FileStream stream = File.OpenRead(Write("empty.txt", new byte[0]));
            Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", FileHelper.GetHash(stream));
            // GetHash(Stream) closes the stream it hashes, which is why CanRead is false
            // afterwards.
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void EachCipherRoundTripsAFile()
        {
            // Each repeat is 13 UTF-8 bytes (two 3-byte characters plus 7 ASCII bytes), so data
            // holds 5200 bytes.
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("订单 A1 x3;", 400)));
            string plain = Write("plain.bin", data);
            var ciphers = new[]
            {
                new { Name = "des", Block = 8, Encrypt = (Action<string, string, string, string>)FileHelper.DESEncrypt, Decrypt = (Action<string, string, string, string>)FileHelper.DESDecrypt },
                new { Name = "rc2", Block = 8, Encrypt = (Action<string, string, string, string>)FileHelper.Rc2Encrypt, Decrypt = (Action<string, string, string, string>)FileHelper.RC2Decrypt },
                new { Name = "aes", Block = 16, Encrypt = (Action<string, string, string, string>)FileHelper.RijndaelEncrypt, Decrypt = (Action<string, string, string, string>)FileHelper.RijndaelDecrypt }
            };
            foreach (var cipher in ciphers)
            {
                string sealedFile = Path.Combine(dir, cipher.Name + ".enc"), opened = Path.Combine(dir, cipher.Name + ".dec");
                cipher.Encrypt(plain, sealedFile, "shop-key", "shop-iv");
                byte[] sealedData = File.ReadAllBytes(sealedFile);
                // Padding always adds between 1 and a full block. For example, 5200 bytes become
                // (650 + 1) * 8 = 5208 with 8-byte blocks and (325 + 1) * 16 = 5216 with 16-byte
                // blocks.
                Assert.Equal((data.Length / cipher.Block + 1) * cipher.Block, sealedData.Length);
                // The start of the cipher file must differ from the plain data, so a plain copy
                // would fail here.
                Assert.NotEqual(data.Take(64), sealedData.Take(64));
                cipher.Decrypt(sealedFile, opened, "shop-key", "shop-iv");
                Assert.Equal(data, File.ReadAllBytes(opened));

                // a blank iv means the key is the iv
                cipher.Encrypt(plain, sealedFile, "shop-key", null);
                // Files encrypted with a null IV and with IV = key must be byte-identical.
                cipher.Encrypt(plain, opened, "shop-key", "shop-key");
                Assert.Equal(File.ReadAllBytes(opened), File.ReadAllBytes(sealedFile));
                // A whitespace IV counts as blank when decrypting too, so a file sealed with a
                // null IV opens.
                cipher.Decrypt(sealedFile, opened, "shop-key", " ");
                Assert.Equal(data, File.ReadAllBytes(opened));
            }
        }
    }
}
