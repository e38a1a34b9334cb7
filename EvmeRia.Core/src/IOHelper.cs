/*
 * Maps site paths to disk paths, reads and writes objects as XML files, and resizes or watermarks
 * images with System.Drawing. The watermark methods load through LoadBitmap, and all the image
 * methods share Place and Save. Place turns a 1-9 grid position into a top-left point with a
 * 10-pixel margin. Save creates the target folder and picks the encoder from the target's
 * extension.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using System.Xml.Serialization;

namespace EvmeRia.Core
{
    /// <summary>
    /// 路径、XML 序列化与图片处理（缩略图、文字水印、图片水印）
    /// </summary>
    public static class IOHelper
    {
        /// <summary>
        /// 把站点路径（如 /upload/1/）映射为物理路径；不在站点的 Web 请求中时相对于应用目录
        /// </summary>
        public static string GetMapPath(string path)
        {
            // Server.MapPath needs both a current request and an ASP.NET host. Without them, for
            // example on a background thread, the path is resolved by hand.
            if (HttpContext.Current != null && HostingEnvironment.IsHosted)
            {
                return HttpContext.Current.Server.MapPath(path);
            }
            // For example, '~/App_Data/exlogs/' becomes 'App_Data\exlogs\' on Windows before it is
            // joined to the application base directory.
            string relative = path.TrimStart('~').TrimStart('/', '\\').Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            string mapped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative);
            // A trailing separator on the input is kept, so callers can append a file name
            // directly, as ShopUtils does with its log folder.
            return path.EndsWith("/") && !mapped.EndsWith(Path.DirectorySeparatorChar.ToString()) ? mapped + Path.DirectorySeparatorChar : mapped;
        }

        public static object DeserializeFromXML(Type type, string filePath)
        {
            // FileShare.ReadWrite lets the file be read even while another handle has it open for
            // writing.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new XmlSerializer(type).Deserialize(fs);
            }
        }

        public static bool SerializeToXml(object obj, string filePath)
        {
            try
            {
                // FileMode.Create truncates an existing file before writing. Any error is logged
                // and reported as false instead of being thrown.
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(obj.GetType()).Serialize(fs, obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "SerializeToXml", filePath);
                return false;
            }
        }

        /// <summary>
        /// 生成缩略图。mode "W"：定宽，高按比例；"H"：定高，宽按比例；其他：按给定宽高
        /// </summary>
        public static void GenerateThumb(string imagePath, string thumbPath, int width, int height, string mode)
        {
            using (Image source = Image.FromFile(imagePath))
            {
                int w = width, h = height;
                if (mode == "W")
                {
                    // This is integer arithmetic: an 800x600 source with width 200 gives
                    // 600*200/800 = 150. Math.Max keeps at least one pixel for very flat images.
                    h = Math.Max(1, source.Height * width / source.Width);
                }
                else if (mode == "H")
                {
                    // For example, a 600x800 source with height 200 gives width 600*200/800 = 150.
                    w = Math.Max(1, source.Width * height / source.Height);
                }
                using (Bitmap thumb = new Bitmap(w, h))
                {
                    using (Graphics g = Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                        g.Clear(Color.Transparent);
                        // The whole source is stretched into w x h, so any mode other than W or H
                        // can change the aspect ratio.
                        g.DrawImage(source, new Rectangle(0, 0, w, h), new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
                    }
                    // Quality 90 only matters when thumbPath ends in .jpg or .jpeg.
                    Save(thumb, thumbPath, 90);
                }
            }
        }

        /// <summary>
        /// 文字水印。position 1-9 依次为左上、中上、右上、左中、正中、右中、左下、中下、右下；quality 为 JPEG 质量
        /// </summary>
        public static void GenerateTextWatermark(string imagePath, string targetPath, string text, int textSize, string textFont, int position, int quality)
        {
            using (Bitmap image = LoadBitmap(imagePath))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(string.IsNullOrEmpty(textFont) ? "Arial" : textFont, textSize > 0 ? textSize : 12, FontStyle.Regular, GraphicsUnit.Pixel))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                SizeF size = g.MeasureString(text, font);
                PointF at = Place(image.Width, image.Height, size.Width, size.Height, position);
                using (Brush shadow = new SolidBrush(Color.FromArgb(153, 0, 0, 0)))
                using (Brush brush = new SolidBrush(Color.FromArgb(153, 255, 255, 255)))
                {
                    // The dark copy, shifted one pixel right and down, is drawn first as a shadow.
                    // Both brushes have alpha 153 of 255, which is 60% opaque.
                    g.DrawString(text, font, shadow, at.X + 1, at.Y + 1);
                    g.DrawString(text, font, brush, at.X, at.Y);
                }
                Save(image, targetPath, quality);
            }
        }

        /// <summary>
        /// 图片水印。opacity 1-10 表示 10%-100% 不透明；水印比原图大时不加
        /// </summary>
        public static void GenerateImageWatermark(string imagePath, string watermarkPath, string targetPath, int position, int opacity, int quality)
        {
            using (Bitmap image = LoadBitmap(imagePath))
            using (Image watermark = Image.FromFile(watermarkPath))
            {
                // An oversized watermark is skipped, but the image is still saved to targetPath,
                // so the copy is made either way.
                if (watermark.Width <= image.Width && watermark.Height <= image.Height)
                {
                    using (Graphics g = Graphics.FromImage(image))
                    using (ImageAttributes attributes = new ImageAttributes())
                    {
                        ColorMatrix matrix = new ColorMatrix();
                        // Matrix33 scales alpha: opacity 7 gives 0.7. Values outside 1-10 are
                        // clamped, so 0 acts as 10% and 15 as 100%.
                        matrix.Matrix33 = Math.Min(Math.Max(opacity, 1), 10) / 10f;
                        attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                        PointF at = Place(image.Width, image.Height, watermark.Width, watermark.Height, position);
                        // Place returns floats; they are truncated to whole pixels, and the
                        // watermark is drawn at its own size.
                        g.DrawImage(watermark, new Rectangle((int)at.X, (int)at.Y, watermark.Width, watermark.Height), 0, 0, watermark.Width, watermark.Height, GraphicsUnit.Pixel, attributes);
                    }
                }
                Save(image, targetPath, quality);
            }
        }

        /// <summary>
        /// 读入一张可绘制的位图，不锁定源文件
        /// </summary>
        private static Bitmap LoadBitmap(string path)
        {
            // Copying into a new 32-bit ARGB bitmap gives a surface Graphics can draw on even for
            // indexed sources. Disposing the source then releases the lock that Image.FromFile
            // holds, so targetPath may equal imagePath.
            using (Image source = Image.FromFile(path))
            {
                Bitmap bitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(source, 0, 0, source.Width, source.Height);
                }
                return bitmap;
            }
        }

        private static PointF Place(float width, float height, float markWidth, float markHeight, int position)
        {
            const float margin = 10;
            // Positions outside 1-9 fall back to 9, the bottom right.
            int p = position < 1 || position > 9 ? 9 : position;
            // For example, position 6 gives col 2 and row 1, so the mark sits at the right edge
            // minus the margin and is centred vertically.
            int col = (p - 1) % 3, row = (p - 1) / 3;
            float x = col == 0 ? margin : col == 1 ? (width - markWidth) / 2 : width - markWidth - margin;
            float y = row == 0 ? margin : row == 1 ? (height - markHeight) / 2 : height - markHeight - margin;
            // Clamped at 0, so a mark larger than the image starts at its edge instead of off it.
            return new PointF(Math.Max(0, x), Math.Max(0, y));
        }

        /// <summary>
        /// 按目标扩展名保存，JPEG 使用给定质量
        /// </summary>
        private static void Save(Image image, string path, int quality)
        {
            // The extension is lower-cased first, so '.JPG' is treated as JPEG.
            string ext = Path.GetExtension(path).ToLower();
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            if (ext == ".jpg" || ext == ".jpeg")
            {
                // First throws InvalidOperationException if no registered encoder has the JPEG
                // format ID.
                ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                using (EncoderParameters parameters = new EncoderParameters(1))
                {
                    // Quality outside 1-100 falls back to 90; the encoder requires the value as a
                    // long.
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)(quality > 0 && quality <= 100 ? quality : 90));
                    image.Save(path, codec, parameters);
                }
                return;
            }
            // Any other extension, or none, is written as PNG data whatever the file name says.
            image.Save(path, ext == ".png" ? ImageFormat.Png : ext == ".gif" ? ImageFormat.Gif : ext == ".bmp" ? ImageFormat.Bmp : ImageFormat.Png);
        }
    }
}
