/*
 * Forwards image record operations to UploadImageDAL. These are adds, updates, deletions by image
 * code, by code list or by file code, and queries that return DataTables. Every method returns the
 * DAL's result unchanged, and the class adds no checks or state of its own.
 */
using EvmeRia.Core;
using System.Data;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    public class UploadImageBLL
    {
        public static UploadImageBLL Instance
        {
            get { return DALFactory<UploadImageBLL>.Instance; }
        }
        /// <summary>
        /// 增加一条图片数据
        /// </summary>
        public bool AddImage(UploadImageModel model)
        {
            return UploadImageDAL.Instance.Add(model);
        }

        /// <summary>
        /// 更新一条图片数据
        /// </summary>
        public bool UpdateImage(UploadImageModel model)
        {
            return UploadImageDAL.Instance.Update(model);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public bool DeleteImage(string ImgCode)
        {
            return UploadImageDAL.Instance.Delete(ImgCode);
        }

        /// <summary>
        /// The codes arrive as one string, in whatever format UploadImageDAL.DeleteList expects;
        /// nothing is split or checked here.
        /// </summary>
        public bool DeleteImageList(string ImgCodelist)
        {
            return UploadImageDAL.Instance.DeleteList(ImgCodelist);
        }

        /// <summary>
        /// This method and UpdateImageCode both take a file code plus a site ID, not an image code,
        /// so they act on whatever the DAL ties to that file code in the site.
        /// </summary>
        public bool DeleteImageCode(string FileCode, int SiteID)
        {
            return UploadImageDAL.Instance.DeleteImageCode(FileCode, SiteID);
        }

        public bool UpdateImageCode(string FileCode, int SiteID)
        {
            return UploadImageDAL.Instance.UpdateImageCode(FileCode, SiteID);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public UploadImageModel GetModel(string ImgCode)
        {
            return UploadImageDAL.Instance.GetModel(ImgCode);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetList(string strWhere)
        {
            // The filter string goes to the DAL unchanged.
            return UploadImageDAL.Instance.GetList(strWhere);
        }

        public DataTable GetImageListBySiteId(int siteId)
        {
            return UploadImageDAL.Instance.GetImageListBySiteId(siteId);
        }

        public DataTable GetImageListByFileCode(string FileCode)
        {
            return UploadImageDAL.Instance.GetImageListByFileCode(FileCode);
        }

        /// <summary>
        /// record is passed by reference so the DAL can set it for the caller alongside the
        /// returned rows. pageSize and pageIndex are forwarded untouched.
        /// </summary>
        public DataTable GetImageList(int siteId, string fileCode, string imgName, int pageSize, int pageIndex, ref int record)
        {
            return UploadImageDAL.Instance.GetImageList(siteId, fileCode, imgName, pageSize, pageIndex, ref record);
        }
    }
}
