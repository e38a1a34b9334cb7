/*
 * Drives the image web service over SOAP to store images and then delete them, checking the files
 * on disk through ImageSite.Disk. The helpers upload, copy or re-home images and turn the
 * service's replies into file names or URLs, which the delete calls then receive. Files are
 * checked in the source, editor, Product, Home, UserAvatar and UpLoadFile folders, along with the
 * thumbnail subfolders each upload type creates. The last test plants files outside those folders
 * and shows that delete paths containing .. leave them in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The delete calls remove what the upload and re-homing calls stored, and only inside the folders they confine to.</summary>
    public class DeleteTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so site 205's image settings are written
        /// before every test.
        /// </summary>
        public DeleteTests()
        {
            ImageSite.Settings(205, 0);
        }

        /// <summary>
        /// Copies a freshly uploaded image with thumbnails for the given upload type and returns
        /// the second field of the pipe-separated reply.
        /// </summary>
        private static string Copy(int uploadType)
        {
            return Site.SoapResult("CopyThumbImages", "fileName", ImageSite.Upload(205), "siteId", 205, "uploadType", uploadType, "IsThumb", true).Split('|')[1];
        }

        /// <summary>
        /// Calls a re-homing method with the HTML, an empty old HTML, site 205 and any extra
        /// name-value pairs. It returns the text of each child of the method's Result element.
        /// </summary>
        private static string[] Rehome(string method, string html, params object[] more)
        {
            return Site.SoapReply(method, new object[] { "htmlText", html, "oldhtmlText", "", "siteId", 205 }.Concat(more).ToArray())
                .Element(Site.Tempuri + method + "Result").Elements().Select(e => e.Value).ToArray();
        }

        private static string Img(string url)
        {
            return "<img src=\"" + url + "\" />";
        }

        /// <summary>
        /// Wraps each item as a string element in the tempuri namespace, the form the list
        /// parameters take.
        /// </summary>
        private static XElement[] List(params string[] items)
        {
            return items.Select(i => new XElement(Site.Tempuri + "string", i)).ToArray();
        }

        [Fact]
        public void SourceAndTypeFolderFilesAreDeletedWithTheirThumbnails()
        {
            string a = ImageSite.Upload(205), b = ImageSite.Upload(205), c = ImageSite.Upload(205);
            // One call takes a comma-separated list of two files; the other takes one file and its
            // folder.
            Site.SoapResult("DeleteProducts", "imageSrcList", a + "," + b, "siteId", 205);
            Site.SoapResult("DeleteProductImageBySingle", "imageSrc", c, "dirName", "/source/", "siteId", 205);
            Assert.False(new[] { a, b, c }.Any(f => File.Exists(ImageSite.Disk("upload/205/source", f))));

            string avatar = Copy(5);
            Site.SoapResult("DeleteThumbImages", "imageSrc", avatar, "siteId", 205, "uploadType", 5, "IsThumb", true);
            // Upload type 5 lands in UserAvatar with 60 and 120 thumbnails. The empty name checks
            // the original file itself.
            Assert.False(new[] { "", "thumb60_60", "thumb120_120" }.Any(t => File.Exists(ImageSite.Disk("upload/205/UserAvatar", t, avatar))));
            string column = Copy(6);
            Site.SoapResult("DeleteThumbImages", "imageSrc", column, "siteId", 205, "uploadType", 6, "IsThumb", true);
            // Type 6 lands in Home with one 120 thumbnail.
            Assert.False(new[] { "", "thumb120_120" }.Any(t => File.Exists(ImageSite.Disk("upload/205/Home", t, column))));

            string month = DateTime.Now.ToString("yyyyMM");
            // SaveFileImage stores the file under a yyyyMM month folder, so the copy's source is
            // month/file. Type 16 lands in UpLoadFile/205 with a 200 thumbnail.
            string file = Site.SoapResult("SaveFileImage", "fs", ImageSite.Jpeg, "fileName", "a.jpg", "siteId", 205, "fileLength", 100).Split('|')[1];
            string copy = Site.SoapResult("CopyThumbImages", "fileName", month + "/" + file, "siteId", 205, "uploadType", 16, "IsThumb", true).Split('|')[1];
            Site.SoapResult("DeleteThumbImages", "imageSrc", copy, "siteId", 205, "uploadType", 16, "IsThumb", true);
            Assert.False(new[] { "", "thumb200_200" }.Any(t => File.Exists(ImageSite.Disk("UpLoadFile/205", t, copy))));
        }

        [Fact]
        public void EditorImagesAreDeletedByHtmlByListAndByContent()
        {
            string html = string.Concat(Enumerable.Range(0, 4).Select(i => Img("/upload/205/source/" + ImageSite.Upload(205))));
            string[] urls = Rehome("SaveProductEditorImage", html);
            // Each returned URL maps to its file in the editor folder by its last path segment.
            string[] path = urls.Select(u => ImageSite.Disk("upload/205/editor", u.Split('/').Last())).ToArray();

            // Gone from the new HTML: deleted; still there: kept.
            Site.SoapResult("DeleteProductEditImage", "htmlText", Img(urls[1]), "oldhtmlText", Img(urls[0]) + Img(urls[1]), "siteId", 205);
            Assert.False(File.Exists(path[0]));
            Assert.True(File.Exists(path[1]));
            // The list accepts both a full URL and a bare file name.
            Site.SoapResult("DeleteImageList", "imagelist", List(urls[1], urls[2].Split('/').Last()), "SiteID", 205);
            // The content holds only the path from /upload/ on, without the host.
            Site.SoapResult("DeleteEditImages", "Content", Img(urls[3].Substring(urls[3].IndexOf("/upload/"))));
            Assert.False(path.Any(File.Exists));
        }

        [Fact]
        public void SkuImagesWithThumbnailsAndHomeImagesNoTextHoldsAreDeleted()
        {
            string[] sku = Rehome("SaveProductSkuImage", ImageSite.Upload(205) + "," + ImageSite.Upload(205), "idThumb", true, "Type", 0)
                .Select(u => u.Split('/').Last()).ToArray();
            // The URL carries a host and a scheme spelt Http, and the files are still removed,
            // thumbnails included.
            Site.SoapResult("DeleteProductSkuImage", "htmlText", "Http://127.0.0.1/upload/205/Product/" + sku[0], "siteId", 205, "isThumb", true, "Type", 0);
            Site.SoapResult("DeletePSKUImg", "imagelist", List("Http://127.0.0.1/upload/205/Product/" + sku[1]), "SiteID", 205, "isThumb", true);
            // Both SKU images are gone, along with their 100 and 350 thumbnails.
            Assert.False(sku.Any(s => new[] { "", "thumb100_100", "thumb350_350" }.Any(t => File.Exists(ImageSite.Disk("upload/205/Product", t, s)))));

            string[] home = Rehome("SaveHomeImage", Img("/upload/205/source/" + ImageSite.Upload(205)) + Img("/upload/205/source/" + ImageSite.Upload(205)));
            // home[1] still appears in xml2Text, so only home[0], which none of the three texts
            // hold, is deleted.
            Site.SoapResult("DeleteHomeImage", "htmlText", Img(home[0]) + Img(home[1]), "xml1Text", "", "xml2Text", Img(home[1]), "xml3Text", "", "siteId", 205);
            Assert.False(File.Exists(ImageSite.Disk("upload/205/Home", home[0].Split('/').Last())));
            Assert.True(File.Exists(ImageSite.Disk("upload/205/Home", home[1].Split('/').Last())));
        }

        [Fact]
        public void DeletesStayInsideTheFoldersTheyConfineTo()
        {
            // Files planted in the site root folder, in another site's folder and in the
            // UpLoadFile folder, outside where the delete calls work.
            string[] canaries = { "upload/205/canary.jpg", "upload/206/canary.jpg", "UpLoadFile/205/canary.jpg" };
            foreach (string canary in canaries)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ImageSite.Disk(canary)));
                File.WriteAllBytes(ImageSite.Disk(canary), ImageSite.Jpeg);
            }
            // Each call tries to reach a planted file through .. in a name, a folder or a content
            // path.
            Site.SoapResult("DeleteProducts", "imageSrcList", "../canary.jpg", "siteId", 205);
            Site.SoapResult("DeleteThumbImages", "imageSrc", "../canary.jpg", "siteId", 205, "uploadType", 1, "IsThumb", false);
            Site.SoapResult("DeleteProductImageBySingle", "imageSrc", "canary.jpg", "dirName", "/../206/", "siteId", 205);
            Site.SoapResult("DeleteEditImages", "Content", Img("/upload/../UpLoadFile/205/canary.jpg"));
            Assert.True(canaries.All(c => File.Exists(ImageSite.Disk(c))));

            // only SOAP reaches the service: a plain GET deletes nothing
            string kept = ImageSite.Upload(205);
            // A plain GET to the method URL fails with a WebException and leaves the uploaded file
            // in place.
            Assert.Throws<System.Net.WebException>(() => Site.Send("ImageService.asmx/DeleteProducts?imageSrcList=" + kept + "&siteId=205", null, null));
            Assert.True(File.Exists(ImageSite.Disk("upload/205/source", kept)));
        }
    }
}
