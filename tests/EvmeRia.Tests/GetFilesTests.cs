/*
 * Uploads an avatar for site 206 through SaveUploadImage, then checks that GetFiles on
 * upload/206/user returns the source and both thumbnail copies as full server paths.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>GetFiles lists the files under a site path, subfolders included, as paths on the server.</summary>
    public class GetFilesTests
    {
        [Fact]
        public void GetFilesListsEveryFileUnderThePathWithItsSubfolders()
        {
            ImageSite.Settings(206, 0);
            // The service returns the stored name behind the caller's address and an underscore,
            // and that prefix is cut off.
            string avatar = Site.SoapResult("SaveUploadImage", "fs", ImageSite.Jpeg, "fileName", "a.jpg", "siteId", 206, "uploadType", 5).Substring("127.0.0.1_".Length);
            string[] files = Site.SoapReply("GetFiles", "filepath", "upload/206/user").Element(Site.Tempuri + "GetFilesResult").Elements().Select(e => e.Value).ToArray();
            string[] expected = new[] { "source", "thumb60_60", "thumb120_120" }.Select(f => Path.GetFullPath(ImageSite.Disk("upload/206/user", f, avatar))).ToArray();
            // Both sides are made full and sorted, so path form and listing order do not matter.
            // Filtering by this avatar's name leaves out files from other uploads.
            Assert.Equal(expected.OrderBy(f => f), files.Where(f => f.EndsWith(avatar)).Select(Path.GetFullPath).OrderBy(f => f));
        }
    }
}
