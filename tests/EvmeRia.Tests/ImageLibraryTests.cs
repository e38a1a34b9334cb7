/*
 * Tests the image library BLLs for site 110: ImageFileBLL for folders and UploadImageBLL for
 * images. Two folders are added under a root code that is never stored itself, five images go into
 * one folder and one into the other. The test then checks counts, paging and search, renaming an
 * image, moving images out before their folder is deleted, and deleting a folder's images. The hat
 * image's name includes part of the root code, so the name search finds only the image added in
 * this run.
 */
using System;
using System.Data;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Image folders and images, through the BLL on the SQL Server stand-in (sites 110-119).</summary>
    public class ImageLibraryTests
    {
        private static UploadImageModel Image(int site, string fileCode, string name, DateTime at)
        {
            // ImgName gets a "b_" prefix, while the listings below read the plain ImageFileName.
            return new UploadImageModel { ImgCode = CodeHelper.GetCode(site, new Random()), SiteId = site, ImgName = "b_" + name, ImageFileName = name, FileCode = fileCode, AddTime = at };
        }

        [Fact]
        public void FoldersAndImagesAreAddedListedPagedAndDeleted()
        {
            const int site = 110;
            // The root code is only used as ParentCode; no folder row is added for it.
            string root = CodeHelper.GetCode(site, new Random());
            string album = CodeHelper.GetCode(site, new Random());
            Assert.True(ImageFileBLL.Instance.AddImageFile(new ImageFileModel { FileCode = album, SiteId = site, FileName = "商品图", ParentCode = root, AddTime = DateTime.Now }));
            string other = CodeHelper.GetCode(site, new Random());
            Assert.True(ImageFileBLL.Instance.AddImageFile(new ImageFileModel { FileCode = other, SiteId = site, FileName = "活动", ParentCode = root, AddTime = DateTime.Now }));
            Assert.True(ImageFileBLL.Instance.FileNameExists("商品图", root));
            // FileNameExists looks only among the children of the given parent, so the name is
            // found under root but not under album.
            Assert.False(ImageFileBLL.Instance.FileNameExists("商品图", album));
            Assert.Equal(2, ImageFileBLL.Instance.GetImageFileListByParentCode(site, root).Rows.Count);

            // AddTime values one minute apart give a fixed order. The list comes back newest
            // first, shoe4 down to shoe0.
            DateTime start = DateTime.Now.AddMinutes(-10);
            for (int i = 0; i < 5; i++)
            {
                Assert.True(UploadImageBLL.Instance.AddImage(Image(site, album, "shoe" + i + ".jpg", start.AddMinutes(i))));
            }
            // The site-wide count may include rows from earlier runs, so it is checked against its
            // value before the add.
            int before = ImageFileBLL.Instance.GetFileImageCount(site);
            UploadImageModel hat = Image(site, other, "hat" + root.Substring(9) + ".png", start);
            Assert.True(UploadImageBLL.Instance.AddImage(hat));
            Assert.Equal(before + 1, ImageFileBLL.Instance.GetFileImageCount(site));
            Assert.Equal(5, ImageFileBLL.Instance.GetFileImageCount(site, album));

            int record = 0;
            // With 2 per page, newest first, page 1 is shoe4 and shoe3 and page 2 is shoe2 and
            // shoe1. The total, 5, comes back through the ref argument.
            DataTable page2 = UploadImageBLL.Instance.GetImageList(site, album, "", 2, 2, ref record);
            Assert.Equal(5, record);
            Assert.Equal(new[] { "shoe2.jpg", "shoe1.jpg" }, new[] { page2.Rows[0]["ImageFileName"].ToString(), page2.Rows[1]["ImageFileName"].ToString() });
            // The last page holds what is left, a page past the end is empty, and page 0 is page 1;
            // the total stays the number of matching rows.
            Assert.Equal("shoe0.jpg", UploadImageBLL.Instance.GetImageList(site, album, "", 2, 3, ref record).Rows[0]["ImageFileName"]);
            // A page past the end returns no rows, but record still holds the full match count.
            Assert.Equal(0, UploadImageBLL.Instance.GetImageList(site, album, "", 2, 4, ref record).Rows.Count);
            Assert.Equal(5, record);
            Assert.Equal("shoe4.jpg", UploadImageBLL.Instance.GetImageList(site, album, "", 2, 0, ref record).Rows[0]["ImageFileName"]);
            // With "-1" as the folder code, the hat is still found even though it lies in the
            // other folder, so here the name filter alone decides.
            Assert.Equal(1, UploadImageBLL.Instance.GetImageList(site, "-1", "hat" + root.Substring(9), 10, 1, ref record).Rows.Count);
            Assert.Equal(1, record);

            hat.ImgName = "b_cap.png";
            Assert.True(UploadImageBLL.Instance.UpdateImage(hat));
            Assert.Equal("b_cap.png", UploadImageBLL.Instance.GetModel(hat.ImgCode).ImgName);
            // Images in the other folder are moved to "-1" before the folder is deleted, so the
            // hat survives the delete below.
            Assert.True(UploadImageBLL.Instance.UpdateImageCode(other, site));
            Assert.Equal("-1", UploadImageBLL.Instance.GetModel(hat.ImgCode).FileCode);
            Assert.True(ImageFileBLL.Instance.DeleteImageFile(other, site));
            Assert.Null(ImageFileBLL.Instance.GetModelByFileCode(other));

            Assert.True(UploadImageBLL.Instance.DeleteImageCode(album, site));
            Assert.Equal(0, ImageFileBLL.Instance.GetFileImageCount(site, album));
            // A second delete finds no rows and returns false, so false here means nothing was
            // affected.
            Assert.False(UploadImageBLL.Instance.DeleteImageCode(album, site));
        }
    }
}
