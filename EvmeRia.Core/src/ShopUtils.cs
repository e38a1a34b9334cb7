/*
 * Writes exception and text entries to a per-day file under App_Data/exlogs, and layers image
 * files onto one PNG. Both WriteLogFile overloads end in the string one. It resolves the folder
 * through IOHelper.GetMapPath, holds a static lock, and appends an entry framed by a header and a
 * dashed line. Any failure is swallowed, so logging never throws into the caller.
 */
using System;
using System.IO;

namespace EvmeRia.Core
{
    /// <summary>
    /// 商城公用方法：异常日志与图片合成（ImageService 的同名方法转到这里）
    /// </summary>
    public static class ShopUtils
    {
        public static void WriteLogFile(Exception ex)
        {
            // Only the method and the message are kept, not the stack trace or any inner
            // exception.
            WriteLogFile(string.Format("方法:{0},异常信息:{1}", ex.TargetSite, ex.Message));
        }

        /// <summary>
        /// Shared by every caller in the process, so only one entry is written to the file at a
        /// time.
        /// </summary>
        private static readonly object _locker = new object();
        public static void WriteLogFile(string input)
        {
            lock (_locker)
            {
                FileStream aFileStream = null;
                StreamWriter aStreamWriter = null;
                try
                {
                    // The result is App_Data/exlogs/ under the site or application root, followed
                    // by the date as yyyyMMdd and '.log'.
                    string filePath = IOHelper.GetMapPath("/App_Data/exlogs/") + DateTime.Now.ToString("yyyyMMdd") + ".log";
                    var file = new FileInfo(filePath);
                    if (!file.Directory.Exists)
                    {
                        file.Directory.Create();
                    }
                    // A missing file is created empty. A file over 2,048,000 bytes is deleted, so
                    // the OpenWrite below starts a fresh file and drops that day's earlier
                    // entries.
                    if (!file.Exists)
                    {
                        file.Create().Close();
                    }
                    //大于2MB就重新创建
                    else if (file.Length > 2048000)
                    {
                        file.Delete();
                    }
                    // OpenWrite does not truncate, so the seek to the end below is what makes this
                    // an append.
                    aFileStream = file.OpenWrite();
                    aStreamWriter = new StreamWriter(aFileStream);
                    aStreamWriter.BaseStream.Seek(0, SeekOrigin.End);
                    aStreamWriter.Write("Log Entry : ");
                    aStreamWriter.Write(String.Format("{0}", DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss")));
                    aStreamWriter.Write(Environment.NewLine);
                    aStreamWriter.Write(input);
                    aStreamWriter.Write(Environment.NewLine);
                    aStreamWriter.Write("------------------------------------");
                    aStreamWriter.Write(Environment.NewLine);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (aStreamWriter != null)
                    {
                        aStreamWriter.Flush();
                        aStreamWriter.Close();
                    }
                    if (aFileStream != null)
                    {
                        aFileStream.Close();
                    }
                }
            }
        }

        ///原图层的集合<param name="files"></param>
        ///生成的图片路径<param name="toPath"></param>
        ///生成图片的宽度<param name="_width"></param>
        ///生成图片的高度<param name="_height"></param>
        public static void CombineImages(string[] files, string toPath, int _width, int _height)
        {
            string outImgPath = toPath;
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(_width, _height);

            System.Drawing.Graphics imgGraphics = System.Drawing.Graphics.FromImage(image);
            // Starts fully transparent, so uncovered areas stay clear in the PNG.
            imgGraphics.Clear(System.Drawing.Color.FromArgb(0, 0, 0, 0));
            int count = 0;
            foreach (var file in files)
            {
                System.Drawing.Image img = System.Drawing.Image.FromFile(file);

                // Only the first file goes at (20,15); every later file goes at (210,0) at its
                // native size, so later images cover earlier ones where they overlap.
                if (count == 0)
                {
                    imgGraphics.DrawImage(img, new System.Drawing.Point(20, 15));
                    count++;
                }
                else
                {
                    imgGraphics.DrawImage(img, new System.Drawing.Point(210, 0));
                }
                img.Dispose();
            }
            imgGraphics.Dispose();
            // Always saved as PNG, whatever toPath's extension.
            image.Save(outImgPath, System.Drawing.Imaging.ImageFormat.Png);
            image.Dispose();
        }
    }
}
