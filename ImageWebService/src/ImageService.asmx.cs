/*
 * Receives, copies, rewrites and deletes image files kept in per-site folders under
 * /upload/{siteId}/ and /UpLoadFile/{siteId}/, exposed as ASMX SOAP methods. Uploaded bytes are
 * checked against the site's upload settings from Set_UploadBLL (allowed extensions, size limit,
 * watermark mode). They are then written under timestamped names, optionally watermarked with
 * IOHelper, and resized into one thumb{size}/ folder for each entry of a RunTimeConfig size list.
 * Several methods instead take a file already in the shared /upload/{siteId}/source/ folder and
 * copy it elsewhere under a new name, and the HTML methods pull image URLs out of markup with
 * GetHtmlImageUrlList and point them at the copies. Caller-supplied names are passed through
 * IsInsideDirectory before many copies and deletes. Results come back as strings: negative codes
 * for rejected input, or a file name, often prefixed with the request host and '|'.
 */
using AooFu.Tools;
using ALRITRA.ClassLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;
using EvmeRia.BLL;
using EvmeRia.Core;

namespace ImageWebService
{
    /// <summary>
    /// Service 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class ImageService : System.Web.Services.WebService
    {
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        [WebMethod(Description = "返回两个数的和")]
        public string GetNum(int a, int b)
        {
            return "{\"success\",\"OK\",\"error\",\"0\"}";
        }

        [WebMethod(Description = "")]
        public string GetNum1()
        {
            Stream inStream = HttpContext.Current.Request.
                              InputStream;
            // Over SOAP the envelope has already been read to the end; start again from the top.
            inStream.Position = 0;
            // Reads the whole request body from the rewound position as UTF-8 and returns it
            // unchanged; disposing the reader also closes the request stream.
            using (StreamReader sr = new StreamReader(inStream,
                                         System.Text.Encoding.UTF8))
            {
                string a = sr.ReadToEnd();
                return a;
            }
        }

        /// <summary>
        /// Dispatches a byte upload by uploadType, cast to UploadStatus. Every call first stores a
        /// general picture-library copy, then runs the save path for that type. The reply is the
        /// request host, an underscore and whatever the chosen helper returned, so a rejection code
        /// such as "-2" comes back as host + "_-2".
        /// </summary>
        [WebMethod(Description = "保存用户上传图片")]
        public string SaveUploadImage(byte[] fs, String fileName, int siteId, int uploadType)
        {
            // The return value is discarded, so a rejection here does not stop the type-specific
            // save below; on success it leaves a b_ file in picturelibrary and a database row.
            SaveUploadGeneralImage(fs, fileName, siteId);
            // Uses '_' as the separator, unlike the '|' used in the replies of SaveImage,
            // SaveFileImage and CopyThumbImages.
            string url = HttpContext.Current.Request.Url.Host + "_";
            switch ((UploadStatus)uploadType)
            {
                case UploadStatus.UserAvatar:
                    url += SaveUploadUserAvatar(fs, fileName, siteId);
                    break;
                // SaveUploadBrandLogo, SaveUploadCategory and SaveUploadHomeColumnsImg ignore fs
                // and copy fileName out of /upload/{siteId}/source/, so the file must already be
                // there. Their own replies are "host|name", and Split('|').Last() keeps only the
                // name, for example "h|fr_x.jpg" becomes "fr_x.jpg".
                case UploadStatus.Brand:
                    url += SaveUploadBrandLogo(fileName, siteId).Split('|').Last();
                    break;
                case UploadStatus.Category:
                    url += SaveUploadCategory(fileName, siteId).Split('|').Last();
                    break;
                // Both shop logo kinds fall through to the same handler and land in the shoplogo
                // folder.
                case UploadStatus.DisShopLogo:
                case UploadStatus.ShopLogo:
                    url += SaveUploadDisShopLogo(fs, fileName, siteId);
                    break;
                case UploadStatus.HomeColumnsImg:
                    url += SaveUploadHomeColumnsImg(fileName, siteId).Split('|').Last();
                    break;
                case UploadStatus.HomeColumnsImgEdit:
                    url += SaveHomeColumnsEditorImage(fs, fileName, siteId);
                    break;
                case UploadStatus.ImageText:
                    url += SaveUploadImageText(fs, fileName, siteId);
                    break;
                case UploadStatus.Product:
                    url += SaveUploadProductImage(fs, fileName, siteId);
                    break;
                case UploadStatus.Propaganda:
                    url += SaveUploadPropaganda(fs, fileName, siteId);
                    break;
                case UploadStatus.UserRank:
                    url += SaveUploadUserRankAvatar(fs, fileName, siteId);
                    break;
            }
            // For a value that matches no case, nothing is appended and the reply is just host +
            // "_".
            return url;
        }

        /// <summary>
        /// Stores an upload in /upload/{siteId}/source/, the folder most copy methods in this class
        /// read from. Codes: "" when the site has no upload settings, "-1" for an empty array, "-2"
        /// for a disallowed name or extension, "-3" when longer than UploadimgSize; otherwise
        /// "host|name".
        /// </summary>
        [WebMethod(Description = "上传图片")]
        public string SaveImage(byte[] fs, String fileName, int siteId)
        {
            Set_UploadModel model = Set_UploadBLL.Instance.GetModel(siteId);
            if (model == null) { return ""; }
            if (fs.Length < 1) { return "-1"; }
            // The extension and the allowed-type list are both lowercased before comparing, so
            // ".JPG" is checked as ".jpg"; the other upload methods compare the extension as
            // given.
            string extension = Path.GetExtension(fileName).ToLower();  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType.ToLower())) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }

            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/source/");
            // The stamp is two-digit year, month, day, hour, minute, second and seven fraction
            // digits, 19 digits in all, for example "source_" + 19 digits + ".png". Two calls
            // within the same tick would get the same name, and FileMode.Create overwrites.
            string destFileName = string.Format("source_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }

            string filename = destDirectoryPath + destFileName;

            // The bytes are copied in one WriteTo call and the file is closed before any
            // watermarking reads it back.
            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            //若开启了图片水印
            if (model.WatermarkType == 1)
            {
                // Split('.')[0] cuts at the first dot, which here is the extension's, so
                // "source_<stamp>.jpg" becomes "source_<stamp>_text.jpg" beside the original.
                string watermarkedPath = string.Format("{0}{1}_text{2}", destDirectoryPath, destFileName.Split('.')[0], extension);
                // WatermarkTextSize, WatermarkPosition and WatermarkQuality are nullable and read
                // with .Value, which throws if the site leaves any of them empty while mode 1 is
                // on; mode 2 needs WatermarkImgopacity as well.
                IOHelper.GenerateTextWatermark(filename, watermarkedPath, model.WatermarkText, model.WatermarkTextSize.Value, model.WatermarkTextFont, model.WatermarkPosition.Value, model.WatermarkQuality.Value);
                destFileName = string.Format("{0}_text{1}", destFileName.Split('.')[0], extension);
                // Only the watermarked copy is kept, and the returned name is switched to it just
                // above, so callers never see the plain file.
                File.Delete(filename);
            }
            else if (model.WatermarkType == 2)
            {
                string watermarkedPath = string.Format("{0}{1}_img{2}", destDirectoryPath, destFileName.Split('.')[0], extension);
                // The watermark picture is looked up in the site's /upload/{SiteId}/watermarks/
                // folder by the stored WatermarkImg name.
                string imageWatermarkPath = IOHelper.GetMapPath(string.Format("/upload/{0}/watermarks/{1}", model.SiteId, model.WatermarkImg));
                IOHelper.GenerateImageWatermark(filename, imageWatermarkPath, watermarkedPath, model.WatermarkPosition.Value, model.WatermarkImgopacity.Value, model.WatermarkQuality.Value);
                destFileName = string.Format("{0}_img{1}", destFileName.Split('.')[0], extension);
                File.Delete(filename);
            }

            // The client gets the host and bare file name joined by '|'; the folder
            // (/upload/{siteId}/source/) is implied.
            return HttpContext.Current.Request.Url.Host + "|" + destFileName;

        }

        /// <summary>
        /// Stores a back-office file under /UpLoadFile/{siteId}/ in a dated subfolder. fileLength
        /// is a limit in kilobytes set by the caller, not by site settings. Codes: "0" for an empty
        /// array, "-1" for an extension outside the list, "-2" for an oversize file.
        /// </summary>
        [WebMethod(Description = "上传用户后台UploadFile图片")]
        public string SaveFileImage(byte[] fs, String fileName, int siteId, int fileLength)
        {
            if (fs.Length < 1) { return "0"; }



            string extension = Path.GetExtension(fileName).ToLower();  //获取文件名后缀
            // A file name of exactly "blob" skips the extension list and is saved as ".jpg"; any
            // other name must carry one of the listed extensions, lowercased first.
            if (fileName != ("blob"))
            {
                if (extension != (".jpg") && extension != (".jpeg") && extension != (".jif") && extension != (".tif") && extension != (".png") && extension != (".pdf") && extension != (".doc") && extension != (".zip") && extension != (".rar"))
                {
                    return "-1";
                }
            }
            else
            {
                extension = ".jpg";
            }
            // The limit is exclusive: with fileLength 500 the cap is 512000 bytes, so 511999 bytes
            // pass and 512000 are rejected.
            if (fs.Length >= fileLength * 1024) { return "-2"; }
            // The subfolder name comes from MsgUtils.GetFolder_Y_M_ByDataTime and is not part of
            // the returned name, so the caller must rebuild it to locate the file.
            string dirPath = IOHelper.GetMapPath("/UpLoadFile/" + siteId + "/" + AooFu.Tools.MsgUtils.GetFolder_Y_M_ByDataTime() + "/");
            // Unlike the /upload/ methods, the name here has no prefix, only the 19-digit stamp
            // and extension.
            string destFileName = string.Format("{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);

            Log.Info("177行SaveFileImage dirPath=" + dirPath);

            string destDirectoryPath = dirPath;

            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }

            string filename = destDirectoryPath + destFileName;

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();


            return HttpContext.Current.Request.Url.Host + "|" + destFileName;
        }

        /// <summary>
        /// Lists every file below a folder given relative to the site root, searching all
        /// subfolders, and returns full physical paths, not URLs.
        /// </summary>
        [WebMethod(Description = "获得该路径下的所有图片")]
        public List<string> GetFiles(string filepath)
        {
            try
            {
                List<string> list = new List<string>();//创建图片集合
                string path = Server.MapPath("/");
                path = path + filepath;
                // The combined path is normalised and must still lie under the site root, so a
                // value such as "../x" is refused with an ArgumentException.
                if (!IsInsideDirectory(Server.MapPath("/"), path)) { throw new ArgumentException("The path is outside the site.", "filepath"); }
                list.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories));//获取该路径下所有文件
                return list;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing folder or the range check above, is logged and
                // then thrown on to the SOAP caller.
                Log.Error(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Stores a code image under /upload/{siteId}/code/. The file name is not checked and the
        /// saved name always ends in ".png" whatever the bytes hold. Codes: "" without site
        /// settings, "-1" empty, "-3" over UploadimgSize.
        /// </summary>
        [WebMethod(Description = "上传二维码图片")]
        public string SaveLoGo(byte[] fs, int siteId)
        {
            Set_UploadModel model = Set_UploadBLL.Instance.GetModel(siteId);
            if (model == null) { return ""; }
            if (fs.Length < 1) { return "-1"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/code/");
            string destFileName = string.Format("source_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), ".png");
            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileName;
            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            return HttpContext.Current.Request.Url.Host + "|" + destFileName;
        }

        /// <summary>
        /// 保存上传的用户头像
        /// </summary>
        [WebMethod(Description = "保存上传的用户头像")]
        private string SaveUploadUserAvatar(byte[] fs, String fileName, int siteId)
        {
            // Saves a user avatar to /upload/{siteId}/user/source/ and one resized copy for each
            // size in RunTimeConfig.UserAvatarThumbSize. Returns the bare ua_ name, or "-1", "-2",
            // "-3" as in SaveImage.
            if (fs.Length < 1) { return "-1"; }
            // GetModel must return settings for siteId, as model is read on the next line without
            // a null test.
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/user/");//获取图片的文件夹路径  ~/upload/企业ID/user/如：/Upload/1001/users/
            string destFileName = string.Format("ua_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);// 生成唯一文件名
            // Each entry of the size list names both a folder and a size: an entry "120_80" goes
            // to thumb120_80/ and passes 120 and 80 to GenerateThumb.
            string[] userAvatarArr = StringHelper.SplitString(RunTimeConfig.UserAvatarThumbSize);
            string destDirectoryPath = dirPath + "source/";
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }//检查图片要存储的目录是否存在，/Upload/1001/user/
            string filename = destDirectoryPath + destFileName;//当前文件名。不存在则创建文件夹后保存，如/Upload/1001/user/
            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();

            // Thumbnails are made from the saved source file and keep the same ua_ name in every
            // size folder, so one name locates all variants.
            foreach (string thumb in userAvatarArr)
            {
                string destDirectoryPath1 = string.Format("{0}thumb{1}/", dirPath, thumb);
                if (!Directory.Exists(destDirectoryPath1)) { Directory.CreateDirectory(destDirectoryPath1); }
                string[] sizeArr = StringHelper.SplitString(thumb, "_");
                IOHelper.GenerateThumb(filename, destDirectoryPath1 + destFileName, TypeHelper.StringToInt(sizeArr[0]), TypeHelper.StringToInt(sizeArr[1]), "H");
            }
            return destFileName;
        }

        /// <summary>
        /// 保存通用图片
        /// </summary>
        private string SaveUploadGeneralImage(byte[] fs, string fileName, int siteId)
        {
            // Writes the upload into /upload/{siteId}/picturelibrary/ with a b_ name and records
            // it through UploadImageBLL. Returns "-1", "-2" or "-3" on rejection like the other
            // savers, and the b_ name on success.
            if (fs.Length < 1) { return "-1"; }
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/picturelibrary/");
            string destFileName = string.Format("b_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileName;//当前文件名

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            // The row keeps both the client's original file name (ImageFileName) and the stored
            // name (ImgName), with FileCode fixed to "-1" and a code from CodeHelper for this
            // site.
            UploadImageModel uploadImageModel = new UploadImageModel();
            uploadImageModel.AddTime = DateTime.Now;
            uploadImageModel.FileCode = "-1";
            uploadImageModel.ImageFileName = fileName;
            uploadImageModel.ImgCode = CodeHelper.GetCode(siteId, new Random());
            uploadImageModel.ImgName = destFileName;
            uploadImageModel.SiteId = siteId;
            // A failed insert is only logged; the file already written stays on disk and the b_
            // name is still returned.
            if (!UploadImageBLL.Instance.AddImage(uploadImageModel))
            {
                Log.Error("图片信息添加数据库失败");
            }
            return destFileName;
        }

        /// <summary>
        /// 保存上传的用户等级头像
        /// </summary>
        [WebMethod(Description = "保存上传的用户等级头像")]
        private string SaveUploadUserRankAvatar(byte[] fs, string fileName, int siteId)
        {

            // Same flow as SaveUploadUserAvatar, but into /upload/{siteId}/userrank/ with ura_
            // names and the RunTimeConfig.UserRankAvatarThumbSize list.
            if (fs.Length < 1) { return "-1"; }
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/userrank/");
            string destFileName = string.Format("ura_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            string[] userRankAvatarArr = StringHelper.SplitString(RunTimeConfig.UserRankAvatarThumbSize);
            string destDirectoryPath = dirPath + "source/";
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileName;//当前文件名

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            // Each size entry gets its own thumb{entry}/ folder under userrank/, holding a copy
            // with the same ura_ name.
            foreach (string thumb in userRankAvatarArr)
            {
                string destDirectoryPath1 = string.Format("{0}thumb{1}/", dirPath, thumb);
                if (!Directory.Exists(destDirectoryPath1)) { Directory.CreateDirectory(destDirectoryPath1); }
                string[] sizeArr = StringHelper.SplitString(thumb, "_");
                IOHelper.GenerateThumb(filename, destDirectoryPath1 + destFileName, TypeHelper.StringToInt(sizeArr[0]), TypeHelper.StringToInt(sizeArr[1]), "H");
            }

            return destFileName;
        }

        /// <summary>
        /// 保存上传的品牌logo
        /// </summary>
        [WebMethod(Description = "保存上传的品牌logo")]
        public string SaveUploadBrandLogo(string fileName, int siteId)
        {

            // Copies a file already present in /upload/{siteId}/source/ into
            // /upload/{siteId}/brand/source/ under a new b_ name; no bytes are received. Returns
            // "-2" for a disallowed name or a path leaving the source folder, else "host|name".
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            var dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/brand/");
            // The source folder is the one SaveImage writes to, so fileName is normally a name
            // SaveImage returned.
            var sourceDirPath = IOHelper.GetMapPath("/upload/" + siteId + "/source/");
            string destFileName = string.Format("b_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            var destDirectoryPath = dirPath + "source/";
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            var destFileDirectoryPath = destDirectoryPath + destFileName;
            // The check runs after the brand folder is created, so a refused name can still leave
            // an empty brand/source/ folder behind.
            if (!IsInsideDirectory(sourceDirPath, sourceDirPath + fileName)) { return "-2"; }
            // Overwrite is on; the source file stays where it is.
            File.Copy(sourceDirPath + fileName, destFileDirectoryPath, true);
            return HttpContext.Current.Request.Url.Host + "|" + destFileName;
        }

        /// <summary>
        /// 保存首页模块编辑器中的图片
        /// </summary>
        [WebMethod(Description = "保存首页模块编辑器中的图片")]
        private string SaveHomeColumnsEditorImage(byte[] fs, String fileName, int siteId)
        {
            // Saves an editor image for home-page columns into /upload/{siteId}/homecolumns/ with
            // an n_ name, then applies the site watermark if set. Returns the bare name or "-1",
            // "-2", "-3".
            if (fs.Length < 1) { return "-1"; }
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/homecolumns/");
            // dirName is the stem without extension, reused to build the _text or _img variant
            // names.
            string dirName = string.Format("n_{0}", DateTime.Now.ToString("yyMMddHHmmssfffffff"));

            string destFileName = string.Format("{0}{1}", dirName, extension);
            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileName;

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();

            //若开启了图片水印
            if (model.WatermarkType == 1)
            {
                // The watermarked copy is written beside the original and, unlike SaveImage, the
                // original n_ file is kept; only the returned name points to the copy.
                string watermarkedPath = string.Format("{0}{1}_text{2}", dirPath, dirName, extension);
                IOHelper.GenerateTextWatermark(filename, watermarkedPath, model.WatermarkText, model.WatermarkTextSize.Value, model.WatermarkTextFont, model.WatermarkPosition.Value, model.WatermarkQuality.Value);
                destFileName = string.Format("{0}_text{1}", dirName, extension);
            }
            else if (model.WatermarkType == 2)
            {
                string watermarkedPath = string.Format("{0}{1}_img{2}", dirPath, dirName, extension);
                string imageWatermarkPath = IOHelper.GetMapPath(string.Format("/upload/{0}/watermarks/{1}", model.SiteId, model.WatermarkImg));
                IOHelper.GenerateImageWatermark(filename, imageWatermarkPath, watermarkedPath, model.WatermarkPosition.Value, model.WatermarkImgopacity.Value, model.WatermarkQuality.Value);
                destFileName = string.Format("{0}_img{1}", dirName, extension);
            }
            return destFileName;
        }


        /// <summary>
        /// 保存商品编辑器中的图片
        /// </summary>
        [WebMethod(Description = "保存商品编辑器中的图片")]
        public List<string> SaveProductEditorImage(ref string htmlText, string oldhtmlText, int siteId)
        {
            // Finds images in htmlText that point into upload/ but not editor/, copies each from
            // /upload/{siteId}/source/ (matched by the last URL segment) into
            // /upload/{siteId}/editor/ with a pe_ name, and rewrites htmlText through the ref
            // parameter. Returns null when the HTML has no images, otherwise the list of new URLs.
            List<string> returnList = null;
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            var srclist = GetHtmlImageUrlList(htmlText);
            if (srclist != null && srclist.Length > 0)
            {
                string dirPath = "/upload/" + siteId + "/source/";
                returnList = new List<string>();
                Random randomHandle = new Random();
                foreach (var src in srclist)
                {
                    // URLs already under editor/ are left as they are, so sending the rewritten
                    // HTML again does not copy those images a second time.
                    if (!src.Contains("editor/")&& src.Contains("upload/"))
                    {
                        // Only the last path segment is used, so "/upload/1/source/a.jpg" and any
                        // other URL ending in "/a.jpg" both map to source/a.jpg.
                        string sourceFile = IOHelper.GetMapPath(dirPath + src.Split('/').Last());
                        string destinationDir = IOHelper.GetMapPath(string.Format("/upload/{0}/editor/", siteId));
                        if (!Directory.Exists(destinationDir)) { Directory.CreateDirectory(destinationDir); }
                        Log.Info(string.Format("编辑器上传图片：sourceFile={0}，Exists={1}", sourceFile, File.Exists(sourceFile)));
                        if (File.Exists(sourceFile))
                        {
                            RandomHelper randomHelper = new RandomHelper();
                            // The 19-digit stamp is followed by four characters from RandomHelper
                            // drawn with one Random shared across the loop, so several images
                            // handled in the same tick get distinct names.
                            string randomFileName = DateTime.Now.ToString("yyMMddHHmmssfffffff") + randomHelper.GetRandom(4, randomHandle);
                            var fileName = Path.GetFileName(sourceFile);
                            var extension = Path.GetExtension(fileName).ToLower();
                            string smallFileName = string.Format("pe_{0}{1}", randomFileName, extension);
                            CopyFile(sourceFile, string.Format("{0}{1}", destinationDir, smallFileName));
                            string uploadPath = HttpContext.Current.Request.Url.Host + "/upload/" + siteId + "/editor/" + smallFileName;
                            Regex reg = new Regex("(" + src + "){1}");
                            htmlText = reg.Replace(htmlText, "Http://" + uploadPath, 1);
                            returnList.Add("Http://" + uploadPath);
                        }
                    }
                }
            }
            // Source files that are not found are skipped and only logged above, so the list can
            // be shorter than the number of images, or empty.
            return returnList;
        }

        /// <summary>
        /// 保存模板首页图片
        /// </summary>
        [WebMethod(Description = "保存模板首页图片")]
        public List<string> SaveHomeImage(ref string htmlText, string oldhtmlText, int siteId)
        {
            // Like SaveProductEditorImage but for the home template: images under upload/ and not
            // Product/ are copied into /upload/{siteId}/Home/ with h_ names. If the source folder
            // lacks the file, a file of that name already in Home/ is copied instead.
            List<string> returnList = null;
            var model = Set_UploadBLL.Instance.GetModel(siteId);

            var srclist = GetHtmlImageUrlList(htmlText);
            if (srclist != null && srclist.Length > 0)
            {
                string dirPath = "/upload/" + siteId + "/source/";
                returnList = new List<string>();
                Random randomHandle = new Random();
                foreach (var src in srclist)
                {
                    // Product/ URLs are excluded, and already-rewritten Home/ URLs still match, so
                    // each call makes a fresh h_ copy of them from Home/.
                    if (src.Contains("upload/") && !src.Contains("Product/"))
                    {
                        string sourceFile = IOHelper.GetMapPath(dirPath + src.Split('/').Last());
                        string destinationDir = IOHelper.GetMapPath(string.Format("/upload/{0}/Home/", siteId));
                        if (!Directory.Exists(destinationDir)) { Directory.CreateDirectory(destinationDir); }
                        Log.Info(string.Format("编辑器上传图片：sourceFile={0}，Exists={1}", sourceFile, File.Exists(sourceFile)));

                        // The random name is made before the existence checks so either branch
                        // below can use it.
                        RandomHelper randomHelper = new RandomHelper();
                        string randomFileName = DateTime.Now.ToString("yyMMddHHmmssfffffff") + randomHelper.GetRandom(4, randomHandle);
                        //判断本地图片文件是否存在
                        if (File.Exists(sourceFile))
                        {
                            var fileName = Path.GetFileName(sourceFile);
                            var extension = Path.GetExtension(fileName).ToLower();
                            string smallFileName = string.Format("h_{0}{1}", randomFileName, extension);
                            CopyFile(sourceFile, string.Format("{0}{1}", destinationDir, smallFileName));
                            string uploadPath = HttpContext.Current.Request.Url.Host + "/upload/" + siteId + "/Home/" + smallFileName;
                            Regex reg = new Regex("(" + src + "){1}");
                            htmlText = reg.Replace(htmlText, "Http://" + uploadPath, 1);
                            returnList.Add("Http://" + uploadPath);
                        }
                        else //判断后台图片地址是否存在
                        {

                            // Fallback for images whose source copy is gone: the same name is
                            // looked up in Home/ and duplicated there under the new h_ name.
                            if (File.Exists(destinationDir + src.Split('/').Last()))
                            {

                                var fileName = Path.GetFileName(destinationDir + src.Split('/').Last());
                                var extension = Path.GetExtension(fileName).ToLower();
                                string smallFileName = string.Format("h_{0}{1}", randomFileName, extension);
                                CopyFile(destinationDir + src.Split('/').Last(), string.Format("{0}{1}", destinationDir, smallFileName));
                                string uploadPath = HttpContext.Current.Request.Url.Host + "/upload/" + siteId + "/Home/" + smallFileName;
                                Regex reg = new Regex("(" + src + "){1}");
                                htmlText = reg.Replace(htmlText, "Http://" + uploadPath, 1);
                                returnList.Add("Http://" + uploadPath);
                            }
                        }



                    }
                }
            }
            // null when the HTML has no images, otherwise the new URLs in the order they were
            // found.
            return returnList;
        }

        /// <summary>
        /// 保存商品SKU图片
        /// </summary>
        [WebMethod(Description = "")]
        public List<string> SaveProductSkuImage(ref string htmlText, string oldhtmlText, int siteId, bool idThumb, int Type)
        {
            // Copies product images into /upload/{siteId}/Product/ with p_ names and, if idThumb
            // is set, resizes them into Product/thumb{size}/. Type 1 reads the URLs from HTML; any
            // other Type treats htmlText as a comma-separated list.
            List<string> returnList = null;
            var model = Set_UploadBLL.Instance.GetModel(siteId);



            // With Type other than 1 the text is split directly, so htmlText must not be null
            // there.
            var srclist = Type == 1 ? GetHtmlImageUrlList(htmlText) : htmlText.Split(',');

            var productShowThumbSize = StringHelper.SplitString(RunTimeConfig.ProductShowThumbSize);


            if (srclist != null && srclist.Length > 0)
            {
                string dirPath = "/upload/" + siteId + "/source/";
                returnList = new List<string>();
                Random randomHandle = new Random();
                foreach (var src in srclist)
                {
                    // Entries already under Product/ are skipped; every other entry is looked up
                    // by its last segment in /upload/{siteId}/source/.
                    if (!src.Contains("Product/"))
                    {
                        string sourceFile = IOHelper.GetMapPath(dirPath + src.Split('/').Last());
                        string destinationDir = IOHelper.GetMapPath(string.Format("/upload/{0}/Product/", siteId));
                        if (!Directory.Exists(destinationDir)) { Directory.CreateDirectory(destinationDir); }

                        //判断本地图片文件是否存在
                        if (File.Exists(sourceFile))
                        {

                            string fileName = Path.GetFileName(sourceFile);
                            string extension = Path.GetExtension(fileName).ToLower();
                            RandomHelper randomHelper = new RandomHelper();
                            string randomFileName = DateTime.Now.ToString("yyMMddHHmmssfffffff") + randomHelper.GetRandom(4, randomHandle);
                            // smallFileName and filenameWithExtension hold the same text: the copy
                            // and every thumbnail share one p_ name.
                            string smallFileName = string.Format("p_{0}{1}", randomFileName, extension);
                            string filename = string.Format("p_{0}", randomFileName);
                            string filenameWithExtension = string.Format("{0}{1}", filename, extension);
                            CopyFile(sourceFile, string.Format("{0}{1}", destinationDir, smallFileName));
                            string uploadPath = HttpContext.Current.Request.Url.Host + "/upload/" + siteId + "/Product/" + smallFileName;
                            Regex reg = new Regex("(" + src + "){1}");
                            htmlText = reg.Replace(htmlText, "Http://" + uploadPath, 1);
                            returnList.Add("Http://" + uploadPath);

                            //若生成缩略图
                            if (idThumb)
                            {
                                // Thumbnails are made from the source file, not from the Product/
                                // copy, and an entry "120_80" lands in Product/thumb120_80/.
                                foreach (var thumb in productShowThumbSize)
                                {
                                    string destDirectoryPath = string.Format("{0}thumb{1}/", destinationDir, thumb);
                                    if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
                                    var sizeArr = StringHelper.SplitString(thumb, "_");
                                    IOHelper.GenerateThumb(sourceFile, destDirectoryPath + filenameWithExtension, TypeHelper.StringToInt(sizeArr[0]), TypeHelper.StringToInt(sizeArr[1]), "H");
                                }
                            }
                        }
                    }
                }
            }
            return returnList;
        }





        /// <summary>
        /// 保存商品上传图片
        /// </summary>
        [WebMethod(Description = "保存上传的商品图片")]
        private string SaveUploadProductImage(byte[] fs, string fileName, int siteId)
        {
            // Saves a product picture into /upload/{siteId}/Product/show/source/ with a ps_ name,
            // watermarks it if set, then makes one thumbnail per entry of
            // RunTimeConfig.ProductShowThumbSize under Product/show/thumb{size}/. Returns the
            // final name or "-1", "-2", "-3".
            if (fs.Length < 1) { return "-1"; }
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            // destFileName is kept without an extension so the _text and _img variants can be
            // formed from it.
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/Product/show/");
            string destFileName = "ps_" + DateTime.Now.ToString("yyMMddHHmmssfffffff");
            string destFileNameWithExtension = destFileName + extension;
            string[] productShowThumbSize = StringHelper.SplitString(RunTimeConfig.ProductShowThumbSize);
            string destDirectoryPath = dirPath + "source/";
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileNameWithExtension;//当前文件名

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            //若开启了图片水印 
            if (model.WatermarkType == 1)
            {
                string watermarkedPath = string.Format("{0}{1}_text{2}", destDirectoryPath, destFileName, extension);
                IOHelper.GenerateTextWatermark(filename, watermarkedPath, model.WatermarkText, model.WatermarkTextSize.Value, model.WatermarkTextFont, model.WatermarkPosition.Value, model.WatermarkQuality.Value);
                // filename is repointed to the watermarked copy, so the thumbnails below carry the
                // watermark while the plain ps_ file stays in source/.
                filename = watermarkedPath;
                destFileNameWithExtension = string.Format("{0}_text{1}", destFileName, extension);
            }
            else if (model.WatermarkType == 2)
            {
                string watermarkedPath = string.Format("{0}{1}_img{2}", destDirectoryPath, destFileName, extension);
                string imageWatermarkPath = IOHelper.GetMapPath(string.Format("/upload/{0}/watermarks/{1}", model.SiteId, model.WatermarkImg));
                IOHelper.GenerateImageWatermark(filename, imageWatermarkPath, watermarkedPath, model.WatermarkPosition.Value, model.WatermarkImgopacity.Value, model.WatermarkQuality.Value);
                filename = watermarkedPath;
                destFileNameWithExtension = string.Format("{0}_img{1}", destFileName, extension);
            }

            // Thumbnails take the returned name, including any _text or _img suffix, so
            // "ps_<stamp>_text.jpg" exists in source/ and in every thumb folder.
            foreach (var thumb in productShowThumbSize)
            {
                string destDirectoryPath1 = string.Format("{0}thumb{1}/", dirPath, thumb);
                if (!Directory.Exists(destDirectoryPath1)) { Directory.CreateDirectory(destDirectoryPath1); }
                var sizeArr = StringHelper.SplitString(thumb, "_");
                IOHelper.GenerateThumb(filename, destDirectoryPath1 + destFileNameWithExtension, TypeHelper.StringToInt(sizeArr[0]), TypeHelper.StringToInt(sizeArr[1]), "H");
            }
            return destFileNameWithExtension;
        }

        /// <summary>
        /// 保存上传的首页模块图片
        /// </summary>
        [WebMethod(Description = "保存上传的首页模块图片")]
        private string SaveUploadHomeColumnsImg(string fileName, int siteId)
        {
            // Copies a file from /upload/{siteId}/source/ into /upload/{siteId}/homecolumns/ with
            // an fr_ name and applies the site watermark. No extension or size check is made here.
            // Returns "host|name".
            try
            {
                var model = Set_UploadBLL.Instance.GetModel(siteId);
                string extension = Path.GetExtension(fileName);  //获取文件名后缀
                string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/homecolumns/");
                string dirName = string.Format("fr_{0}", DateTime.Now.ToString("yyMMddHHmmssfffffff"));

                string destFileName = string.Format("{0}{1}", dirName, extension);



                string destDirectoryPath = dirPath;
                if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
                string filename = destDirectoryPath + destFileName;
                string sourceDirPath = IOHelper.GetMapPath("/upload/" + siteId + "/source/");
                // A name that resolves outside the source folder ends the call with an
                // ArgumentException, which the catch below logs and throws on.
                if (!IsInsideDirectory(sourceDirPath, sourceDirPath + fileName)) { throw new ArgumentException("The file is outside the source folder.", "fileName"); }
                File.Copy(sourceDirPath + fileName, filename, true);
                // Logs the watermark mode for every call, before either branch runs.
                EvmeRia.Core.ShopUtils.WriteLogFile(string.Format("当前选择水印状态：{0}",model.WatermarkType));
                //若开启了图片水印
                if (model.WatermarkType == 1)
                {
                    string watermarkedPath = string.Format("{0}{1}_text{2}", dirPath, dirName, extension);
                    IOHelper.GenerateTextWatermark(filename, watermarkedPath, model.WatermarkText, model.WatermarkTextSize.Value, model.WatermarkTextFont, model.WatermarkPosition.Value, model.WatermarkQuality.Value);
                    destFileName = string.Format("{0}_text{1}", dirName, extension);
                }
                else if (model.WatermarkType == 2)
                {
                    string watermarkedPath = string.Format("{0}{1}_img{2}", dirPath, dirName, extension);
                    string imageWatermarkPath = IOHelper.GetMapPath(string.Format("/upload/{0}/watermarks/{1}", model.SiteId, model.WatermarkImg));
                    IOHelper.GenerateImageWatermark(filename, imageWatermarkPath, watermarkedPath, model.WatermarkPosition.Value, model.WatermarkImgopacity.Value, model.WatermarkQuality.Value);
                    destFileName = string.Format("{0}_img{1}", dirName, extension);
                }


                // The name returned is the watermarked variant when a mode is on; the plain fr_
                // copy remains beside it.
                return HttpContext.Current.Request.Url.Host + "|" + destFileName;
            }
            catch (Exception exc)
            {
                // Errors are written through ShopUtils and rethrown, so SaveUploadImage receives
                // the exception rather than a code.
                ShopUtils.WriteLogFile(exc);
                throw exc;
            }
        }

        /// <summary>
        /// 上传图文内容中的图片
        /// </summary>
        [WebMethod(Description = "上传图文内容中的图片")]
        private string SaveUploadImageText(byte[] fs, string fileName, int siteId)
        {
            // Writes an image-text picture to /upload/{siteId}/imagetext/ with an fr_ name; no
            // watermark or thumbnails. Returns the bare name or "-1", "-2", "-3".
            if (fs.Length < 1) { return "-1"; }
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/imagetext/");
            string destFileName = string.Format("fr_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileName;//当前文件名

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            return destFileName;
        }


        /// <summary>
        /// 保存上传店铺logo
        /// </summary>
        [WebMethod(Description = "保存上传店铺logo")]
        private string SaveUploadDisShopLogo(byte[] fs, string fileName, int siteId)
        {
            // Writes a shop logo to /upload/{siteId}/shoplogo/ with an fr_ name. Codes "-2" and
            // "-3" as elsewhere; there is no "-1" branch in this method.
            try
            {

                var model = Set_UploadBLL.Instance.GetModel(siteId);
                string extension = Path.GetExtension(fileName);  //获取文件名后缀
                if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType))
                {
                    return "-2";
                }
                int dataLength = fs.Length;
                if (dataLength > model.UploadimgSize) { return "-3"; }
                string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/shoplogo/");
                string destFileName = string.Format("fr_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
                string destDirectoryPath = dirPath;
                if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
                string filename = destDirectoryPath + destFileName;//当前文件名
                MemoryStream stream = new MemoryStream(fs);
                FileStream fileStream = new FileStream(filename, FileMode.Create);
                stream.WriteTo(fileStream);
                fileStream.Close();
                return destFileName;
            }
            catch (Exception exc)
            {
                // Logged through the Exception overload and rethrown to the caller.
                WriteLogFile(exc);
                throw exc;
            }
        }

        /// <summary>
        /// 上传分销商宣传图片
        /// </summary>
        [WebMethod(Description = "上传分销商宣传图片")]
        private string SaveUploadPropaganda(byte[] fs, string fileName, int siteId)
        {
            // Writes a promotional picture to /upload/{siteId}/propaganda/ with an fr_ name.
            // Returns the bare name or "-1", "-2", "-3".
            if (fs.Length < 1) { return "-1"; }
            var model = Set_UploadBLL.Instance.GetModel(siteId);
            string extension = Path.GetExtension(fileName);  //获取文件名后缀
            if (!ValidateHelper.IsImgFileName(fileName) || !CommonHelper.IsInArray(extension, model.UploadimgType)) { return "-2"; }
            int dataLength = fs.Length;
            if (dataLength > model.UploadimgSize) { return "-3"; }
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/propaganda/");
            string destFileName = string.Format("fr_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
            string filename = destDirectoryPath + destFileName;//当前文件名

            MemoryStream stream = new MemoryStream(fs);
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            stream.WriteTo(fileStream);
            fileStream.Close();
            return destFileName;
        }

        /// <summary>
        /// 上传商品分类图片
        /// </summary>
        [WebMethod(Description = "上传商品分类图片")]
        private string SaveUploadCategory(string fileName, int siteId)
        {
            // Makes category thumbnails from a file in /upload/{siteId}/source/. No full-size copy
            // is made: the new fr_ name exists only inside source/thumb{size}/ for each entry of
            // RunTimeConfig.CategoryImageSize. Returns "host|name".
            string extension = Path.GetExtension(fileName);
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/source/");
            string destFileName = string.Format("fr_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);

            string destDirectoryPath = dirPath;
            if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }

            // A name that leaves the source folder ends the call with an ArgumentException before
            // any thumbnail is written.
            if (!IsInsideDirectory(dirPath, dirPath + fileName)) { throw new ArgumentException("The file is outside the source folder.", "fileName"); }
            var categoryImageSizeArr = StringHelper.SplitString(RunTimeConfig.CategoryImageSize);
            foreach (var thumb in categoryImageSizeArr)
            {
                string destDirectoryPath1 = string.Format("{0}thumb{1}/", dirPath, thumb);
                if (!Directory.Exists(destDirectoryPath1)) { Directory.CreateDirectory(destDirectoryPath1); }
                var sizeArr = StringHelper.SplitString(thumb, "_");
                // The same fr_ name is used in every size folder, so one returned name locates all
                // sizes.
                IOHelper.GenerateThumb(dirPath + fileName, destDirectoryPath1 + destFileName, TypeHelper.StringToInt(sizeArr[0]), TypeHelper.StringToInt(sizeArr[1]), "H");
            }

            return HttpContext.Current.Request.Url.Host + "|" + destFileName;

        }

        /// <summary>
        /// 保存带缩略图的图片
        /// </summary>
        [WebMethod(Description = "保存带缩略图的图片")]
        public string CopyThumbImages(string fileName, int siteId, int uploadType, bool IsThumb)
        {

            // Copies a file from /upload/{siteId}/source/ into the folder for uploadType and, if
            // IsThumb is set, writes thumbnails beside it. The UploadStatus value selects both the
            // folder name and the RunTimeConfig size list. Returns "host|name".
            string extension = Path.GetExtension(fileName);
            string sourceDirPath = IOHelper.GetMapPath("/upload/" + siteId + "/source/");
            UploadStatus uploadStatus = (UploadStatus)uploadType;
            string[] imageSize = new string[] { };
            string dirName = string.Empty;
            switch (uploadStatus)
            {
                case UploadStatus.Product:
                    imageSize = StringHelper.SplitString(RunTimeConfig.ProductShowThumbSize);
                    dirName = "Product";
                    break;
                case UploadStatus.UserRank:
                    imageSize = StringHelper.SplitString(RunTimeConfig.UserRankAvatarThumbSize);
                    dirName = "UserRank";
                    break;
                case UploadStatus.UserAvatar:
                    imageSize = StringHelper.SplitString(RunTimeConfig.UserAvatarThumbSize);
                    dirName = "UserAvatar";
                    break;
                case UploadStatus.Category:
                    imageSize = StringHelper.SplitString(RunTimeConfig.CategoryImageSize);
                    dirName = "Category";
                    break;
                case UploadStatus.Brand:
                    imageSize = StringHelper.SplitString(RunTimeConfig.BrandImageSize);
                    dirName = "Brand";
                    break;
                case UploadStatus.ShopLogo:
                    imageSize = StringHelper.SplitString(RunTimeConfig.ShopLogImageSize);
                    dirName = "ShopLogo";
                    break;
                // HomeColumnsImg reads the same ShopLogImageSize list as ShopLogo, but writes
                // under Home/.
                case UploadStatus.HomeColumnsImg:
                    imageSize = StringHelper.SplitString(RunTimeConfig.ShopLogImageSize);
                    dirName = "Home";
                    break;
                case UploadStatus.DisShopLogo:
                    imageSize = StringHelper.SplitString(RunTimeConfig.DisShopLogo);
                    dirName = "DisShopLogo";
                    break;
                case UploadStatus.UploadFile:
                    imageSize = StringHelper.SplitString(RunTimeConfig.UploadFile);
                    dirName = "UploadFile";
                    break;
                     
            }

            // For an uploadType with no case, dirName stays empty, the target becomes
            // /upload/{siteId}// and imageSize stays empty, so no thumbnails are made even with
            // IsThumb.
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/" + dirName + "/");

            string destFileName = string.Format("fr_{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
            // UploadFile uses /UpLoadFile/{siteId}/ as both source and target and drops the fr_
            // prefix, so the copy there has only the stamp and extension.
            if (dirName == "UploadFile")
            {
                sourceDirPath = IOHelper.GetMapPath("/UpLoadFile/" + siteId + "/");
                dirPath = IOHelper.GetMapPath("/UpLoadFile/" + siteId + "/");
                destFileName = string.Format("{0}{1}", DateTime.Now.ToString("yyMMddHHmmssfffffff"), extension);
                Log.Info("dirPath=" + sourceDirPath + ",newdirPath=" + dirPath + ",newFileName=" + destFileName);
            }
            // The check runs after the UploadFile switch, so it tests against whichever source
            // folder was finally chosen.
            if (!IsInsideDirectory(sourceDirPath, sourceDirPath + fileName)) { throw new ArgumentException("The file is outside the source folder.", "fileName"); }
            if (!Directory.Exists(dirPath)) { Directory.CreateDirectory(dirPath); }
            //在指定目录复制文件
            System.IO.File.Copy(sourceDirPath + fileName, dirPath + destFileName, true);


            if (IsThumb)
            {
                foreach (var thumb in imageSize)
                {
                    string destDirectoryPath = string.Format("{0}thumb{1}/", dirPath, thumb);
                    if (!Directory.Exists(destDirectoryPath)) { Directory.CreateDirectory(destDirectoryPath); }
                    var sizeArr = StringHelper.SplitString(thumb, "_");
                    // Thumbnails are made from the source file and named like the copy, in
                    // dirPath/thumb{size}/.
                    IOHelper.GenerateThumb(sourceDirPath + fileName, destDirectoryPath + destFileName, TypeHelper.StringToInt(sizeArr[0]), TypeHelper.StringToInt(sizeArr[1]), "H");
                }
            }

            return HttpContext.Current.Request.Url.Host + "|" + destFileName;

        }

        /// <summary>
        /// 删除图片
        /// </summary>
        [WebMethod(Description = "删除图片")]
        public void DeleteProducts(string imageSrcList, int siteId)
        {
            // Deletes a comma-separated list of names from /upload/{siteId}/source/. Names that
            // resolve outside that folder are skipped; nothing is returned.
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/source/");
            // The try wraps the whole loop, so the first failing delete stops the rest of the list
            // and is logged with the folder path.
            try
            {

                string[] imageNames = imageSrcList.Split(',');
                for (var i = 0; i < imageNames.Length; i++)
                {
                    string target = dirPath + imageNames[i];
                    if (!IsInsideDirectory(dirPath, target)) { continue; }
                    File.Delete(target);
                }
            }
            catch (Exception exc)
            {
                WriteLogFile(exc.ToString() + ":" + dirPath);
            }
        }

        /// <summary>
        /// 删除带有缩略图的图片
        /// </summary>
        [WebMethod(Description = "删除带有缩略图的图片")]
        public void DeleteThumbImages(string imageSrc, int siteId, int uploadType, bool IsThumb)
        {

            // Deletes one file from the folder for uploadType and, when IsThumb is set, its copy
            // in each thumb{size}/ folder, using the same folder and size mapping as
            // CopyThumbImages.
            UploadStatus uploadStatus = (UploadStatus)uploadType;
            string dirName = string.Empty;
            var imageSize = new string[] { };
            switch (uploadStatus)
            {
                case UploadStatus.Product:
                    imageSize = StringHelper.SplitString(RunTimeConfig.ProductShowThumbSize);
                    dirName = "Product";
                    break;
                case UploadStatus.UserRank:
                    imageSize = StringHelper.SplitString(RunTimeConfig.UserRankAvatarThumbSize);
                    dirName = "UserRank";
                    break;
                case UploadStatus.UserAvatar:
                    imageSize = StringHelper.SplitString(RunTimeConfig.UserAvatarThumbSize);
                    dirName = "UserAvatar";
                    break;
                case UploadStatus.Category:
                    imageSize = StringHelper.SplitString(RunTimeConfig.CategoryImageSize);
                    dirName = "Category";
                    break;
                case UploadStatus.Brand:
                    imageSize = StringHelper.SplitString(RunTimeConfig.BrandImageSize);
                    dirName = "Brand";
                    break;
                case UploadStatus.ShopLogo:
                    imageSize = StringHelper.SplitString(RunTimeConfig.ShopLogImageSize);
                    dirName = "ShopLogo";
                    break;
                case UploadStatus.HomeColumnsImg:
                    imageSize = StringHelper.SplitString(RunTimeConfig.ShopLogImageSize);
                    dirName = "Home";
                    break;
                case UploadStatus.DisShopLogo:
                    imageSize = StringHelper.SplitString(RunTimeConfig.DisShopLogo);
                    dirName = "DisShopLogo";
                    break;
                case UploadStatus.UploadFile:
                    imageSize = StringHelper.SplitString(RunTimeConfig.UploadFile);
                    dirName = "UploadFile";
                    break;
            }
            // An unmatched uploadType gives /upload/{siteId}// here too, so the name is resolved
            // against that path.
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + "/" + dirName + "/");

            if (dirName == "UploadFile")
            {
                dirPath = IOHelper.GetMapPath("/UpLoadFile/" + siteId + "/");
            }
            string filePath = string.Format("{0}{1}", dirPath, imageSrc);
            // Only the main path is tested; the thumbnail paths below are built from the same
            // imageSrc under subfolders of dirPath.
            if (!IsInsideDirectory(dirPath, filePath)) { return; }
            if (IsThumb)
            {
                foreach (var thumb in imageSize)
                {
                    // There is no try block here, so an error from any File.Delete goes back to
                    // the SOAP caller and stops the remaining deletes.
                    string destDirectoryPath = string.Format("{0}thumb{1}/{2}", dirPath, thumb, imageSrc);
                    File.Delete(destDirectoryPath);
                }
            }
            File.Delete(filePath);
        }

        /// <summary>
        /// 删除不带缩略图的图片
        /// </summary>
        [WebMethod(Description = "删除不带缩略图的图片")]
        public void DeleteProductImageBySingle(string imageSrc, string dirName, int siteId)
        {
            // dirName is appended straight after the site id, so it must start with a slash, for
            // example "/Product/"; the file must resolve somewhere under /upload/{siteId}/.
            string dirPath = IOHelper.GetMapPath("/upload/" + siteId + dirName);
            try
            {
                if (!IsInsideDirectory(IOHelper.GetMapPath("/upload/" + siteId + "/"), dirPath + imageSrc)) { return; }
                File.Delete(dirPath + imageSrc);
            }
            catch (Exception exc)
            {
                WriteLogFile(exc);
            }
        }

        /// <summary>
        /// 删除商品HTML编辑器中的图片
        /// </summary>
        [WebMethod(Description = "删除商品HTML编辑器中的图片")]
        public void DeleteProductEditImage(string htmlText, string oldhtmlText, int siteId)
        {
            // Deletes editor images whose URLs appear in oldhtmlText but no longer appear anywhere
            // in htmlText, matched by substring, from /upload/{siteId}/editor/.
            var src = GetHtmlImageUrlList(oldhtmlText);
            if (src != null && src.Length > 0)
            {
                foreach (var s in src)
                {
                    // A URL still present in the new HTML, even as part of a longer string, keeps
                    // its file.
                    if (!htmlText.Contains(s))
                    {
                        string dirPath = "/upload/" + siteId + "/editor/";
                        // The file is located by the last URL segment only, so the URL's own
                        // folder does not matter.
                        string imgPath = IOHelper.GetMapPath(dirPath + s.Split('/').Last());
                        try
                        {
                            if (IsInsideDirectory(IOHelper.GetMapPath(dirPath), imgPath))
                            {
                                System.IO.File.Delete(imgPath);
                            }
                        }
                        catch (Exception exc)
                        {
                            WriteLogFile(exc);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除首页模板的图片
        /// </summary>
        [WebMethod(Description = "删除首页模板的图片")]
        public void DeleteHomeImage(string htmlText, string xml1Text, string xml2Text, string xml3Text, int siteId)
        {
            // Deletes Home/ images referenced in htmlText that are not referenced in any of the
            // three XML texts. Each text is parsed with GetHtmlImageUrlList, and a null result
            // becomes an empty list so the loops below need no null tests.
            var src = GetHtmlImageUrlList(htmlText);
            var editor1 = GetHtmlImageUrlList(xml1Text) ?? new string[0];
            var editor2 = GetHtmlImageUrlList(xml2Text) ?? new string[0];
            var editor3 = GetHtmlImageUrlList(xml3Text) ?? new string[0];
            if (src != null && src.Length > 0)
            {
                foreach (var s in src)
                {
                    // Only URLs containing "Home/" and not "Product/" are candidates for deletion.
                    if (!s.Contains("Product/") && s.Contains("Home/"))
                    {
                        // isY turns true as soon as an exact match is found in any XML list; later
                        // lists are skipped once it is set.
                        bool isY = false;
                        if (editor1.Length > 0)
                        {
                            foreach (var s1 in editor1)
                            {
                                if (s == s1)
                                {
                                    isY = true;
                                    break;
                                }
                            }
                        }
                        if (!isY && editor2.Length > 0)
                        {
                            foreach (var s2 in editor2)
                            {
                                if (s == s2)
                                {
                                    isY = true;
                                    break;
                                }
                            }
                        }
                        if (!isY && editor3.Length > 0)
                        {
                            foreach (var s3 in editor3)
                            {
                                if (s == s3)
                                {
                                    isY = true;
                                    break;
                                }
                            }
                        }

                        if (!isY)
                        {
                            // Removed by last URL segment from /upload/{siteId}/Home/; errors are
                            // logged per file and the loop goes on.
                            string dirPath = "/upload/" + siteId + "/Home/";
                            string imgPath = IOHelper.GetMapPath(dirPath + s.Split('/').Last());
                            try
                            {
                                if (IsInsideDirectory(IOHelper.GetMapPath(dirPath), imgPath))
                                {
                                    File.Delete(imgPath);
                                }
                            }
                            catch (Exception exc)
                            {
                                WriteLogFile(exc);
                            }
                        }

                    }
                }

            }
        }

        /// <summary>
        /// 删除商品SKU图片
        /// </summary>
        [WebMethod(Description = "删除首页模板的图片")]
        public void DeleteProductSkuImage(string htmlText, int siteId, bool isThumb, int Type)
        {

            // Deletes product images and, when isThumb is set, their thumbnails. Type 1 reads URLs
            // from HTML; any other Type takes a comma-separated list, which must then be non-null.
            string[] src;
            if (Type == 1)
            {
                src = GetHtmlImageUrlList(htmlText);
            }
            else
            {
                src = htmlText.Split(',');
            }
            if (src != null && src.Length > 0)
            {
                foreach (var s in src)
                {
                    // Only entries containing "Product/" are touched, matching the URLs
                    // SaveProductSkuImage writes.
                    if (s.Contains("Product/"))
                    {

                        string dirPath = "/upload/" + siteId + "/Product/";

                        string imgPath = IOHelper.GetMapPath(dirPath + s.Split('/').Last());

                        try
                        {
                            // continue inside the try still moves to the next entry; a refused
                            // path deletes nothing.
                            if (!IsInsideDirectory(IOHelper.GetMapPath(dirPath), imgPath)) { continue; }
                            File.Delete(imgPath);
                            var productShowThumbSize = StringHelper.SplitString(RunTimeConfig.ProductShowThumbSize);

                            string dirName = IOHelper.GetMapPath("/upload/" + siteId + "/Product/");

                            if (isThumb)
                            {
                                foreach (var thumb in productShowThumbSize)
                                {
                                    // Thumbnails are looked up by the same last segment under
                                    // Product/thumb{size}/, mirroring where SaveProductSkuImage
                                    // puts them.
                                    string destDirectoryPath = string.Format("{0}thumb{1}/{2}", dirName, thumb, s.Split('/').Last());

                                    File.Delete(destDirectoryPath);
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            WriteLogFile(exc);
                        }
                    }

                }

            }
        }


        /// <summary>
        /// 批量删除图片
        /// </summary>
        [WebMethod(Description = "批量删除图片")]
        public void DeletePSKUImg(List<string> imagelist, int SiteID, bool isThumb)
        {
            // List form of DeleteProductSkuImage: each entry is removed from
            // /upload/{SiteID}/Product/ by its last segment, with thumbnails when isThumb is set.
            // No "Product/" filter is applied to the entries, and each entry's errors are logged
            // separately.
            for (var i = 0; i < imagelist.Count; i++)
            {
                string dirPath = "/upload/" + SiteID + "/Product/";
                string imgPath = IOHelper.GetMapPath(dirPath + imagelist[i].Split('/').Last());
                try
                {
                    if (!IsInsideDirectory(IOHelper.GetMapPath(dirPath), imgPath)) { continue; }
                    File.Delete(imgPath);

                    if (isThumb)
                    {
                        var productShowThumbSize = StringHelper.SplitString(RunTimeConfig.ProductShowThumbSize);
                        foreach (var thumb in productShowThumbSize)
                        {
                            string dirName = IOHelper.GetMapPath(dirPath);

                            string filePath = string.Format("{0}thumb{1}/{2}", dirName, thumb, imagelist[i].Split('/').Last());
                            File.Delete(filePath);
                        }
                    }
                }
                catch (Exception exc)
                {
                    WriteLogFile(exc);
                }
            }
        }








        /// <summary>
        /// 批量删除图片
        /// </summary>
        [WebMethod(Description = "批量删除图片")]
        public void DeleteImageList(List<string> imagelist, int SiteID)
        {
            // Removes each listed image from /upload/{SiteID}/editor/ by its last URL segment;
            // entries that resolve elsewhere are skipped and errors are logged per entry.
            for (var i = 0; i < imagelist.Count; i++)
            {
                string dirPath = "/upload/" + SiteID + "/editor/";
                string imgPath = IOHelper.GetMapPath(dirPath + imagelist[i].Split('/').Last());
                try
                {
                    if (IsInsideDirectory(IOHelper.GetMapPath(dirPath), imgPath))
                    {
                        System.IO.File.Delete(imgPath);
                    }
                }
                catch (Exception exc)
                {
                    WriteLogFile(exc);
                }
            }
        }

        /// <summary>
        /// 正则匹配图片
        /// </summary>
        public static string[] GetHtmlImageUrlList(string htmlText)
        {
            // 定义正则表达式用来匹配 img 标签
            var regImg = new Regex("<img\\b[^<>]*?\\bsrc[\\s\\t\\r\\n]*=[\\s\\t\\r\\n]*[\"']?[\\s\\t\\r\\n]*(?<imgUrl>[^\\s\\t\\r\\n\"'<>]*)[^<>]*?/?[\\s\\t\\r\\n]*>", RegexOptions.IgnoreCase);
            // Returns null, not an empty array, for null or blank text; callers test for null
            // before reading Length.
            if (string.IsNullOrWhiteSpace(htmlText)) { return null; }

            //搜索匹配的字符串
            MatchCollection matches = regImg.Matches(htmlText);
            // 定义正则表达式用来匹配 pic 字段
            var regPic = new Regex("\"pic\":\"([^\"]+)\"", RegexOptions.IgnoreCase);

            // The second pattern collects "pic":"value" pairs, so image paths stored in JSON-like
            // text are found as well as img tags.
            MatchCollection matches1 = regPic.Matches(htmlText);
            int i = 0;
            // img src values come first, then pic values, in text order within each group. For
            // `<img src="/upload/1/a.jpg">` followed by `{"pic":"/upload/1/b.jpg"}` the result is
            // ["/upload/1/a.jpg", "/upload/1/b.jpg"]; duplicates are kept.
            string[] sUrlList = new string[matches.Count + matches1.Count];

            foreach (Match match in matches)
                sUrlList[i++] = match.Groups["imgUrl"].Value;

            foreach (Match match in matches1)
                sUrlList[i++] = match.Groups[1].Value;
            return sUrlList;
        }


        /// <summary>
        /// 删除编辑框的图片
        /// </summary>
        [WebMethod(Description = "删除编辑框的图片")]
        public void DeleteEditImages(string Content)
        {
            // Deletes one file under /upload/ whose path is taken from the markup in Content; text
            // without "/upload/" is ignored.
            try
            {

                if (Content.Contains("/upload/"))
                {
                    string[] imgchar = Content.ToString().Split('"');
                    // The path is the piece before the last double quote. For `<img
                    // src="/upload/1/editor/a.jpg" />` the split gives three pieces and index 1,
                    // "/upload/1/editor/a.jpg", is chosen. Text without quotes fails on index -1
                    // and is logged by the catch.
                    string imgadd = imgchar.GetValue(imgchar.Length - 2).ToString();
                    string str = Server.MapPath(imgadd);
                    // The mapped path must lie under the site's /upload/ folder or nothing is
                    // deleted.
                    if (!IsInsideDirectory(Server.MapPath("/upload/"), str)) { return; }
                    FileInfo fi = new FileInfo(str);
                    fi.Delete();
                }
            }
            catch (Exception exc)
            {
                WriteLogFile(exc);
            }
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(baseDir);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both WriteLogFile overloads pass their argument straight to ShopUtils.WriteLogFile.
        /// </summary>
        public static void WriteLogFile(Exception ex)
        {
            ShopUtils.WriteLogFile(ex);
        }

        /// <summary>
        /// Taken only by WriteClearLogFile, so its writes are serialised within this process.
        /// </summary>
        static readonly object _locker = new object();
        public static void WriteLogFile(string input)
        {
            ShopUtils.WriteLogFile(input);
        }

        /// <summary>
        /// Appends a timestamped entry to the day's log file App_Data/exlogs/yyyy-MM-dd.log. Errors
        /// inside are swallowed, so logging never throws to the caller.
        /// </summary>
        public static void WriteClearLogFile(string input)
        {
            lock (_locker)
            {
                FileStream aFileStream = null;
                StreamWriter aStreamWriter = null;
                try
                {
                    // One file per calendar day, named from the current date.
                    string filePath = IOHelper.GetMapPath("/App_Data/exlogs/") + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    var file = new FileInfo(filePath);
                    if (!file.Directory.Exists)
                    {
                        file.Directory.Create();
                    }
                    if (!file.Exists)
                    {
                        file.Create().Close();
                    }
                    //大于2MB就重新创建
                    else if (file.Length > 2048000)
                    {
                        // A file over 2048000 bytes is deleted, and OpenWrite below recreates it
                        // empty, so the day's log starts over.
                        file.Delete();
                    }
                    aFileStream = file.OpenWrite();
                    aStreamWriter = new StreamWriter(aFileStream);
                    // OpenWrite does not truncate, so seeking to the end makes each call append.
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

        /// <summary>
        /// Copies with overwrite when the source exists and does nothing otherwise, so callers get
        /// no sign of a missing file.
        /// </summary>
        public static void CopyFile(String sourceFile, string ObjectFile)
        {
            if (File.Exists(sourceFile))
            {
                File.Copy(sourceFile, ObjectFile, true);
            }
        }

        /// <summary>
        /// Recursively cleans a cache folder: an empty folder is deleted outright, otherwise files
        /// last written more than three hours ago are removed and each subfolder is visited.
        /// </summary>
        public static void ClearCacheImages(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                    return;
                string[] dirs = Directory.GetDirectories(path);
                string[] files = Directory.GetFiles(path);
                // The empty test is made before any files are removed, so a folder emptied during
                // this pass is only deleted on a later call.
                if (dirs.Length == 0 && files.Length == 0)
                    Directory.Delete(path, true);
                else
                {
                    foreach (string file in files)
                    {
                        FileInfo fi = new FileInfo(file);
                        // A file written 2.5 hours ago stays; one written 3.5 hours ago is
                        // deleted.
                        if (fi.LastWriteTime < DateTime.Now.AddHours(-3)) //超过3个小时未修改的文件
                            fi.Delete();
                    }
                    foreach (string dir in dirs)
                    {
                        if (Directory.Exists(dir))
                            ClearCacheImages(dir); //递归调用
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogFile(ex);
            }
        }

        /// <summary>
        /// 删除文件夹，保留2天。
        /// </summary>
        /// <param name="path">文件夹路径</param>
        public static void DeleteDirectory(string path)
        {
            // Deletes subfolders of path whose names end in an eight-digit YYYYMMDD date older
            // than two days.
            try
            {
                if (!Directory.Exists(path))
                    return;
                string[] dirs = Directory.GetDirectories(path);
                foreach (string dir in dirs)
                {
                    // The last eight characters are read as YYYYMMDD and rebuilt as "YYYY-MM-DD";
                    // a name shorter than eight characters or not a date throws, and the catch
                    // ends the loop for the remaining folders.
                    string text2 = dir.Substring(dir.Length - 8, 8);
                    string text3 = text2.Substring(0, 4) + "-" + text2.Substring(4, 2) + "-" + text2.Substring(6, 2);
                    var time = Convert.ToDateTime(text3);
                    // The parsed date is midnight and is compared with now minus 48 hours, so a
                    // folder dated day D is deleted by any call made after midnight at the start
                    // of day D+2.
                    if (time < DateTime.Now.AddDays(-2))
                    {
                        Directory.Delete(dir, true);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogFile(ex);
            }
        }
        /// <summary>
        /// 计算两个时间的时差。
        /// </summary>
        /// <param name="d1">当前时间</param>
        /// <param name="d2">时间</param>
        /// <returns>时差（秒）</returns>
        public static string DateDiff(DateTime d1, DateTime d2)
        {
            // Only the seconds component of the absolute difference is returned, 0 to 59: a
            // 90-second gap gives "30", and a gap of exactly one hour gives "0".
            TimeSpan d3 = d1.Subtract(d2).Duration();
            return d3.Seconds.ToString();
        }


        public static void CombineImages(string[] files, string toPath, int _width, int _height)
        {
            // Passes the file list, output path and size straight to ShopUtils.CombineImages.
            ShopUtils.CombineImages(files, toPath, _width, _height);
        }
    }
}
