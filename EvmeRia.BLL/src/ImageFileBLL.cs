/*
 * Forwards image file operations to ImageFileDAL.Instance under new names: AddImageFile calls Add,
 * UpdateImageFile calls Update, DeleteImageFile calls Delete, DeleteImageFileList calls DeleteList
 * and GetModelByFileCode calls GetModel. Each method returns the DAL's result unchanged. Files are
 * identified by a FileCode string, grouped under a parentCode, and listed or counted per siteId.
 */
using System.Data;

using EvmeRia.Core;
using EvmeRia.DAL;


namespace EvmeRia.BLL
{
    public class ImageFileBLL
    {
        public static ImageFileBLL Instance
        {
            get
            {
                return DALFactory<ImageFileBLL>.Instance;
            }
        }
        /// <summary>
        /// 文件名是否存在
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="parentCode"></param>
        /// <returns></returns>
        public bool FileNameExists(string fileName, string parentCode)
        {
            // Existence is checked by file name within one parentCode; no siteId is passed.
            return ImageFileDAL.Instance.FileNameExists(fileName, parentCode);
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool AddImageFile(ImageFileModel model)
        {
            return ImageFileDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateImageFile(ImageFileModel model)
        {
            return ImageFileDAL.Instance.Update(model);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool DeleteImageFile(string FileCode, int SiteID)
        {

            // Delete needs the site as well as the code, while GetModelByFileCode and
            // DeleteImageFileList take only codes.
            return ImageFileDAL.Instance.Delete(FileCode, SiteID);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteImageFileList(string FileCodelist)
        {
            return ImageFileDAL.Instance.DeleteList(FileCodelist);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ImageFileModel GetModelByFileCode(string FileCode)
        {

            return ImageFileDAL.Instance.GetModel(FileCode);
        }
        /// <summary>
        /// 获取图片列表
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable GetList(string strWhere)
        {
            // The filter text goes to the DAL unchanged, and the DataTable comes back without
            // mapping to models.
            return ImageFileDAL.Instance.GetList(strWhere);
        }

        /// <summary>
        /// 获得微盘平台数据层--UserImageLib表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="parentCode"></param>
        /// <returns></returns>
        public DataTable GetImageFileListByParentCode(int siteId, string parentCode)
        {
            return ImageFileDAL.Instance.GetImageFileListByParentCode(siteId, parentCode);
        }

        /// <summary>
        /// 获取文件总个数
        /// siteId:站点ID
        /// fileCode:partentCode
        /// </summary>
        /// <returns></returns>
        public int GetFileImageCount(int siteId, string fileCode)
        {
            // This overload counts the files under one parent code; the overload below counts the
            // whole site.
            return ImageFileDAL.Instance.GetFileImageCount(siteId, fileCode);
        }
        //获取站点下的所有的图片数量
        public int GetFileImageCount(int siteId)
        {
            return ImageFileDAL.Instance.GetFileImageCount(siteId);
        }

        /// <summary>
        /// 获得微盘平台数据层--UserImageLib表
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public DataTable GetImageFileListBySiteId(int siteId)
        {
            // Lists every file of the site, while GetImageFileListByParentCode narrows the list to
            // one parent.
            return ImageFileDAL.Instance.GetImageFileListBySiteId(siteId);
        }

    }
}
