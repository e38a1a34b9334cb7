/*
 * Checks the upload web methods through their SOAP replies and the files they leave under
 * upload/{siteId} and UpLoadFile/{siteId}. Before each test, the constructor rewrites site 201's
 * settings to allow .jpg and .png up to 20000 bytes with no watermark, so stored copies equal
 * ImageSite.Jpeg. Sites 202 and 203 get text and image watermarks, and these tests give site 200
 * no settings row.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using EvmeRia.BLL;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Uploads to ImageService.asmx, checked by the returned string and the files on disk.</summary>
    public class UploadTests
    {
        public UploadTests()
        {
            ImageSite.Settings(201, 0);
        }

        [Fact]
        public void SaveImageKeepsTheBytesAndEveryUploadFilesAGeneralCopyWithItsRow()
        {
            // An upper-case extension is accepted, and the stored name ends in .jpg.
            string saved = Site.SoapResult("SaveImage", "fs", ImageSite.Jpeg, "fileName", "a.JPG", "siteId", 201);
            Assert.Matches(@"^127\.0\.0\.1\|source_\d{19}\.jpg$", saved);
            Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("upload/201/source", saved.Split('|')[1])));

            // The ticks make the client name unique, so the row lookup finds only this upload's
            // row.
            string clientName = "j1_" + DateTime.Now.Ticks + ".jpg";
            // Type 2 answers the host and an underscore with no name, so the stored name is read
            // from the UploadImage row.
            Assert.Equal("127.0.0.1_", Site.SoapResult("SaveUploadImage", "fs", ImageSite.Jpeg, "fileName", clientName, "siteId", 201, "uploadType", 2));
            DataRow row = UploadImageBLL.Instance.GetList("ImageFileName='" + clientName + "'").Rows[0];
            Assert.Matches(@"^b_\d{19}\.jpg$", (string)row["ImgName"]);
            // ImgCode begins with the site id padded to eight digits.
            Assert.StartsWith("00000201_", (string)row["ImgCode"]);
            // Filed under the uploading site, in no folder.
            Assert.Equal(new object[] { 201, "-1" }, new[] { row["SiteId"], row["FileCode"] });
            Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("upload/201/picturelibrary", (string)row["ImgName"])));

            // SaveLoGo takes no file name and stores its file into code/.
            string logo = Site.SoapResult("SaveLoGo", "fs", ImageSite.Jpeg, "siteId", 201);
            Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("upload/201/code", logo.Split('|')[1])));
        }

        [Theory]
        [InlineData(1, "Product/show/source", "Product/show/thumb100_100,Product/show/thumb350_350")]
        [InlineData(3, "brand/source", "")]
        [InlineData(4, "userrank/source", "userrank/thumb60_60")]
        [InlineData(5, "user/source", "user/thumb60_60,user/thumb120_120")]
        [InlineData(6, "homecolumns", "")]
        [InlineData(7, "homecolumns", "")]
        [InlineData(8, "imagetext", "")]
        [InlineData(10, "shoplogo", "")]
        [InlineData(13, "shoplogo", "")]
        [InlineData(14, "propaganda", "")]
        [InlineData(15, null, "source/thumb100_100")]
        public void SaveUploadImageHandsEachTypeToItsSaver(int uploadType, string folder, string thumbFolders)
        {
            // Brand, Category and home columns work on a file already in source/ (by name); a SiteId cookie changes no folder.
            string source = ImageSite.Upload(201);
            string result = Site.SoapCallWithCookie("SiteId=207", "SaveUploadImage", "fs", ImageSite.Jpeg, "fileName", source, "siteId", 201, "uploadType", uploadType)
                .Descendants(Site.Tempuri + "SaveUploadImageResult").Single().Value;
            Assert.StartsWith("127.0.0.1_", result);
            string name = result.Substring("127.0.0.1_".Length);
            Assert.Matches(@"^[a-z]+_\d{19}\.jpg$", name);
            // Type 15 has no main-copy check; only its source/thumb100_100 thumbnail is examined.
            if (folder != null)
            {
                Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("upload/201", folder, name)));
            }
            foreach (string thumbs in thumbFolders.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // "H" thumbnails: the folder's height, the width kept in proportion (the image is 400x200).
                int height = int.Parse(thumbs.Split('_').Last());
                // For example, thumb350_350 gives 700x350 and thumb60_60 gives 120x60.
                Assert.Equal(new Size(2 * height, height), ImageSite.SizeOf(ImageSite.Disk("upload/201", thumbs, name)));
            }
        }

        [Fact]
        public void UploadsAnswerTheirErrorCodesForMissingSettingsEmptyBytesTypeAndSize()
        {
            // Site 200 has no settings row, and the answer is an empty string.
            Assert.Equal("", Site.SoapResult("SaveImage", "fs", ImageSite.Jpeg, "fileName", "a.jpg", "siteId", 200));
            Assert.Equal("-1", Site.SoapResult("SaveImage", "fs", new byte[0], "fileName", "a.jpg", "siteId", 201));
            Assert.Equal("-2", Site.SoapResult("SaveImage", "fs", ImageSite.Jpeg, "fileName", "a.gif", "siteId", 201));
            // Only the last extension counts, and .txt is not an allowed type.
            Assert.Equal("-2", Site.SoapResult("SaveImage", "fs", ImageSite.Jpeg, "fileName", "a.png.txt", "siteId", 201));
            // Exactly 20000 bytes passes and 20001 fails, so the size limit is inclusive. The
            // bytes are accepted even though they are not a picture.
            Assert.StartsWith("127.0.0.1|", Site.SoapResult("SaveImage", "fs", new byte[20000], "fileName", "a.png", "siteId", 201));
            Assert.Equal("-3", Site.SoapResult("SaveImage", "fs", new byte[20001], "fileName", "a.png", "siteId", 201));

            Assert.Equal("", Site.SoapResult("SaveLoGo", "fs", ImageSite.Jpeg, "siteId", 200));
            // SaveLoGo has no name to check, so it answers only the empty-bytes and size codes.
            Assert.Equal("-1", Site.SoapResult("SaveLoGo", "fs", new byte[0], "siteId", 201));
            Assert.Equal("-3", Site.SoapResult("SaveLoGo", "fs", new byte[20001], "siteId", 201));

            // SaveUploadImage puts the host and an underscore before its error codes too.
            Assert.Equal("127.0.0.1_-2", Site.SoapResult("SaveUploadImage", "fs", ImageSite.Jpeg, "fileName", "a.gif", "siteId", 201, "uploadType", 5));
            Assert.Equal("127.0.0.1_-3", Site.SoapResult("SaveUploadImage", "fs", new byte[20001], "fileName", "a.jpg", "siteId", 201, "uploadType", 1));
            // SaveUploadBrandLogo takes no bytes and checks only the type of the name.
            Assert.Equal("-2", Site.SoapResult("SaveUploadBrandLogo", "fileName", "a.gif", "siteId", 201));
        }

        [Fact]
        public void SaveImageWatermarksWithTextOrImageByWatermarkType()
        {
            ImageSite.Settings(202, 1);
            ImageSite.Settings(203, 2);
            string text = ImageSite.Upload(202);
            // Text watermarking adds _text to the name, and no plain copy is left beside it.
            Assert.Matches(@"^source_\d{19}_text\.jpg$", text);
            Assert.False(File.Exists(ImageSite.Disk("upload/202/source", text.Replace("_text", ""))));
            using (Bitmap b = new Bitmap(ImageSite.Disk("upload/202/source", text)))
            {
                // Light text bottom right on the blue half; the rest of the picture unchanged.
                Assert.Contains(Enumerable.Range(280, 115), x => Enumerable.Range(160, 35).Any(y => b.GetPixel(x, y).R > 100));
                // A pixel high on the blue half and one low on the red half keep their colours.
                Assert.True(b.GetPixel(300, 40).R < 40 && b.GetPixel(100, 180).R > 200);
            }
            string product = Site.SoapResult("SaveUploadImage", "fs", ImageSite.Jpeg, "fileName", "a.jpg", "siteId", 202, "uploadType", 1).Substring("127.0.0.1_".Length);
            // Product uploads on the same site are watermarked too, and the thumbnail keeps the
            // watermarked name.
            Assert.Matches(@"^ps_\d{19}_text\.jpg$", product);
            Assert.True(File.Exists(ImageSite.Disk("upload/202/Product/show/thumb100_100", product)));

            string image = ImageSite.Upload(203);
            Assert.Matches(@"^source_\d{19}_img\.jpg$", image);
            using (Bitmap b = new Bitmap(ImageSite.Disk("upload/203/source", image)))
            {
                // The 40x20 green mark, fully opaque, 10 px in from the bottom right corner.
                Color mark = b.GetPixel(370, 180), beside = b.GetPixel(330, 180);
                // In the 400x200 picture, the 40x20 mark set 10 px in spans x 350 to 389 and y 170
                // to 189. So (370,180) lies inside the mark and (330,180) lies left of it.
                Assert.True(mark.G > 200 && mark.R < 60 && mark.B < 60);
                Assert.True(beside.B > 200 && beside.G < 60);
            }
        }

        [Fact]
        public void SaveFileImageTakesListedTypesUnderTheLimitIntoTheMonthFolder()
        {
            // Integer division gives kb × 1024 ≤ length < (kb + 1) × 1024, so a limit of kb + 1
            // passes and a limit of kb fails.
            int kb = ImageSite.Jpeg.Length / 1024;
            string pdf = Site.SoapResult("SaveFileImage", "fs", ImageSite.Jpeg, "fileName", "a.pdf", "siteId", 201, "fileLength", kb + 1);
            // Listed file types keep their extension, and the stored name has no prefix.
            Assert.Matches(@"^127\.0\.0\.1\|\d{19}\.pdf$", pdf);
            Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("UpLoadFile/201", DateTime.Now.ToString("yyyyMM"), pdf.Split('|')[1])));
            // A name with no extension is stored as .jpg.
            Assert.Matches(@"\|\d{19}\.jpg$", Site.SoapResult("SaveFileImage", "fs", ImageSite.Jpeg, "fileName", "blob", "siteId", 201, "fileLength", kb + 1));

            // SaveFileImage has its own codes: 0 for no bytes, -1 for a type not listed, and -2
            // over the limit.
            Assert.Equal("0", Site.SoapResult("SaveFileImage", "fs", new byte[0], "fileName", "a.pdf", "siteId", 201, "fileLength", kb + 1));
            Assert.Equal("-1", Site.SoapResult("SaveFileImage", "fs", ImageSite.Jpeg, "fileName", "a.exe", "siteId", 201, "fileLength", kb + 1));
            Assert.Equal("-2", Site.SoapResult("SaveFileImage", "fs", ImageSite.Jpeg, "fileName", "a.pdf", "siteId", 201, "fileLength", kb));
        }
    }
}
