/*
 * Checks that site 204's re-homing web methods copy uploaded images out of source/ into the
 * editor, Home and Product folders and rewrite the HTML to point at them. It also checks that
 * CopyThumbImages copies one file into an upload type's folder along with its thumbnails. Rehome
 * makes each re-homing call and checks every returned URL against the files on disk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Images uploaded to source/ are copied into the editor, home and product folders, the HTML rewritten to them.</summary>
    public class RehomeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so watermark type 0 is set again before every
        /// test. A watermark would change the stored bytes, and the tests compare those bytes with
        /// ImageSite.Jpeg.
        /// </summary>
        public RehomeTests()
        {
            ImageSite.Settings(204, 0);
        }

        /// <summary>
        /// Calls a re-homing method; returns the URLs it lists, the htmlText that comes back, and checks each copy's bytes.
        /// </summary>
        private static string[] Rehome(string method, string html, string folder, params object[] more)
        {
            // Extra arguments are appended after siteId and must come as name, value pairs,
            // because Site reads them two at a time.
            XElement reply = Site.SoapReply(method, new object[] { "htmlText", html, "oldhtmlText", "", "siteId", 204 }.Concat(more).ToArray());
            string[] urls = reply.Element(Site.Tempuri + method + "Result").Elements().Select(e => e.Value).ToArray();
            string rewritten = reply.Element(Site.Tempuri + "htmlText").Value;
            foreach (string url in urls)
            {
                // Each name is a lowercase prefix, 19 digits, then four digits or capitals. The
                // URL begins with "Http" and has no port, and the match is case-sensitive.
                Assert.Matches(@"^Http://127\.0\.0\.1/upload/204/" + folder + @"/[a-z]+_\d{19}[0-9A-Z]{4}\.jpg$", url);
                Assert.Contains(url, rewritten);
                // The copy must equal the upload byte for byte, so the file is copied, not
                // re-encoded.
                Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("upload/204", folder, url.Split('/').Last())));
            }
            // The rewritten text comes last, so a call that moved two images gives three strings.
            return urls.Concat(new[] { rewritten }).ToArray();
        }

        [Fact]
        public void EditorHomeAndSkuImagesAreCopiedOutOfSourceAndTheHtmlRewritten()
        {
            string a = ImageSite.Upload(204), b = ImageSite.Upload(204);
            string html = "<p><img src=\"http://127.0.0.1/upload/204/source/" + a + "\" /><img src=\"http://127.0.0.1/upload/204/editor/pe_kept.jpg\" /></p>"
                + "{\"pic\":\"http://127.0.0.1/upload/204/source/" + b + "\"}";

            string[] editor = Rehome("SaveProductEditorImage", html, "editor");
            // pe_kept.jpg is already outside source/, so it is left in place and not listed.
            Assert.Equal(3, editor.Length);
            Assert.DoesNotContain("/source/", editor[2]);
            Assert.Contains("editor/pe_kept.jpg", editor[2]);

            Assert.Equal(3, Rehome("SaveHomeImage", html, "Home").Length);

            string sku = Rehome("SaveProductSkuImage", html, "Product", "idThumb", true, "Type", 1)[0].Split('/').Last();
            foreach (int height in new[] { 100, 350 })
            {
                // The proportion of the 400x200 picture is kept: height 100 gives 200x100, and
                // height 350 gives 700x350.
                Assert.Equal(new Size(2 * height, height), ImageSite.SizeOf(ImageSite.Disk("upload/204/Product/thumb" + height + "_" + height, sku)));
            }
            // Bare names joined by a comma come back as the two URLs joined the same way. Without
            // idThumb, no thumbnail is made.
            string[] list = Rehome("SaveProductSkuImage", a + "," + b, "Product", "idThumb", false, "Type", 0);
            Assert.Equal(list[0] + "," + list[1], list[2]);
            Assert.False(File.Exists(ImageSite.Disk("upload/204/Product/thumb100_100", list[0].Split('/').Last())));
        }

        /// <summary>
        /// Type 8 has no folder and no sizes, so its copy lands directly in upload/204.
        /// </summary>
        [Theory]
        [InlineData(1, "Product", "100_100,350_350")]
        [InlineData(3, "Brand", "100_50")]
        [InlineData(4, "UserRank", "60_60")]
        [InlineData(5, "UserAvatar", "60_60,120_120")]
        [InlineData(6, "Home", "120_120")]
        [InlineData(10, "ShopLogo", "120_120")]
        [InlineData(13, "DisShopLogo", "120_120")]
        [InlineData(15, "Category", "100_100")]
        [InlineData(8, "", "")]
        public void CopyThumbImagesCopiesIntoTheTypeFolderWithItsThumbnails(int uploadType, string folder, string sizes)
        {
            string copy = Site.SoapResult("CopyThumbImages", "fileName", ImageSite.Upload(204), "siteId", 204, "uploadType", uploadType, "IsThumb", true).Split('|')[1];
            Assert.Matches(@"^fr_\d{19}\.jpg$", copy);
            Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("upload/204", folder, copy)));
            foreach (string size in sizes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Size thumb = ImageSite.SizeOf(ImageSite.Disk("upload/204", folder, "thumb" + size, copy));
                // A size of "100_50" expects height 50 and width 100, twice the height.
                Assert.Equal(int.Parse(size.Split('_')[1]), thumb.Height);
                Assert.Equal(2 * thumb.Height, thumb.Width);
            }
        }

        [Fact]
        public void CopyThumbImagesTakesAnUploadFileFromItsMonthFolder()
        {
            // This is named the way SaveFileImage names the month folder, so the test fails if the
            // month turns between the two calls.
            string month = DateTime.Now.ToString("yyyyMM");
            string file = Site.SoapResult("SaveFileImage", "fs", ImageSite.Jpeg, "fileName", "a.jpg", "siteId", 204, "fileLength", 100).Split('|')[1];
            // Each copy gets a name of its own, so a second one in the month keeps the first.
            string[] copies = Enumerable.Range(0, 2).Select(i => Site.SoapResult("CopyThumbImages", "fileName", month + "/" + file, "siteId", 204, "uploadType", 16, "IsThumb", true).Split('|')[1]).ToArray();
            Assert.NotEqual(copies[0], copies[1]);
            foreach (string copy in copies)
            {
                Assert.Matches(@"^\d{19}\.jpg$", copy);
                Assert.Equal(ImageSite.Jpeg, File.ReadAllBytes(ImageSite.Disk("UpLoadFile/204", copy)));
                // A 200-high thumbnail of a 200-high picture leaves it at 400x200.
                Assert.Equal(new Size(400, 200), ImageSite.SizeOf(ImageSite.Disk("UpLoadFile/204/thumb200_200", copy)));
            }
        }
    }
}
