using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using EvmeRia.BLL;
using EvmeRia.Core;

namespace EvmeRia.Tests
{
    /// <summary>
    /// For the image web service tests: a site's Set_Upload row, real image bytes and the files the service writes.
    /// </summary>
    public static class ImageSite
    {
        /// <summary>
        /// A 400x200 JPEG: red on the left half, blue on the right.
        /// </summary>
        public static readonly byte[] Jpeg = Picture(400, 200, Color.Red, Color.Blue, ImageFormat.Jpeg);

        public static byte[] Picture(int width, int height, Color left, Color right, ImageFormat format)
        {
            using (Bitmap b = new Bitmap(width, height))
            using (MemoryStream m = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(left);
                    using (Brush brush = new SolidBrush(right)) { g.FillRectangle(brush, width / 2, 0, width - width / 2, height); }
                }
                b.Save(m, format);
                return m.ToArray();
            }
        }

        /// <summary>
        /// A file under the site folder, e.g. Disk("upload/201/source", name).
        /// </summary>
        public static string Disk(params string[] parts)
        {
            return Path.Combine(Site.Folder, Path.Combine(parts));
        }

        public static Size SizeOf(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// Makes the site's Set_Upload row afresh: .jpg and .png up to 20000 bytes, the watermark bottom right.
        /// Type 2 also stores upload/{siteId}/watermarks/wm.png and names it in the row, as the admin side would:
        /// nothing here writes that file, and Set_UploadDAL.Add/Update do not write WatermarkImg/WatermarkImgopacity.
        /// </summary>
        public static void Settings(int siteId, int watermarkType)
        {
            Set_UploadBLL.Instance.Delete(siteId);
            Set_UploadBLL.Instance.Add(new Set_UploadModel { SiteId = siteId, UploadServer = "", UploadimgType = ".jpg,.png", UploadimgSize = 20000, WatermarkType = watermarkType, WatermarkText = "EvmeRia", WatermarkTextFont = "Arial", WatermarkTextSize = 24, WatermarkPosition = 9, WatermarkQuality = 90 });
            if (watermarkType == 2)
            {
                Directory.CreateDirectory(Disk("upload", siteId.ToString(), "watermarks"));
                File.WriteAllBytes(Disk("upload", siteId.ToString(), "watermarks", "wm.png"), Picture(40, 20, Color.Lime, Color.Lime, ImageFormat.Png));
                SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,
                    "update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Upload set WatermarkImg=@Img, WatermarkImgopacity=10 where SiteId=@SiteId",
                    new SqlParameter("@Img", "wm.png"), new SqlParameter("@SiteId", siteId));
            }
        }

        /// <summary>
        /// Uploads the test image through SaveImage and returns the name it was stored under in upload/{siteId}/source/.
        /// </summary>
        public static string Upload(int siteId)
        {
            return Site.SoapResult("SaveImage", "fs", Jpeg, "fileName", "a.jpg", "siteId", siteId).Split('|')[1];
        }
    }
}
