/*
 * Business-layer access to categories for a site: hierarchy lookup, single lookup, fuzzy title
 * search, transactional add, edit and delete, and a paged listing. Most methods forward to
 * CateGoriesDAL.Instance; DataTableToList converts rows with the DAL's DataRowToModel, and
 * GetCateGoriesListByParentId calls FYHelper.GetPageList3 directly with the configured connection
 * string.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    public class CateGoriesBLL
    {
        public static CateGoriesBLL Instance
        {
            get { return DALFactory<CateGoriesBLL>.Instance; }
        }
        /// <summary>
        /// 根据当前分类，获得所属层级
        /// </summary>
        /// <param name="CateID"></param>
        /// <returns></returns>
        ///

        public List<ComCatemodel> GetModelList(int CateID, int SiteID)
        {
          return CateGoriesDAL.Instance.GetModelList(CateID, SiteID);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>

        public CateGoriesModel GetModel(int CateID, int SiteID)
        {

            return CateGoriesDAL.Instance.GetModel(CateID, SiteID);
        }

        public List<CateGoriesModel> DataTableToList(System.Data.DataTable dt)
        {
            List<EvmeRia.Core.CateGoriesModel> modelList = new List<EvmeRia.Core.CateGoriesModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                EvmeRia.Core.CateGoriesModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // Rows mapped to null are skipped; an empty table yields an empty list.
                    model = EvmeRia.DAL.CateGoriesDAL.Instance.DataRowToModel(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        /// <summary>
        /// 分类添加
        /// </summary>
        /// <param name="addModel"></param>
        /// <returns></returns>
        public int TransAdd(AddCateGoriesModel addModel)
        {
            return CateGoriesDAL.Instance.TransAdd(addModel);
        }

        /// <summary>
        /// 模糊搜索得到结果列表
        /// </summary>
        /// <param name="Title"></param>
        /// <returns></returns>
        public List<CateGoriesModel> GetCateGories(int SiteID, string Title)
        {
            return CateGoriesDAL.Instance.GetCateGories(SiteID, Title);
        }

        public List<CateGoriesModel> GetLevelCateGories(int SiteID, string Title, int CateID)
        {
            return CateGoriesDAL.Instance.GetLevelCateGories(SiteID, Title, CateID);
        }


        /// <summary>
        /// 分类编辑
        /// </summary>
        /// <param name="addModel"></param>
        /// <param name="IsParent"></param>
        /// <returns></returns>
        public int TransUpdate(AddCateGoriesModel addModel, ref bool IsParent)
        {
            return CateGoriesDAL.Instance.TransUpdate(addModel, ref IsParent);
        }


        /// <summary>
        /// 分类删除
        /// </summary>
        /// <returns></returns>
        public int TransDelete(int SiteID, int CateId, ref bool IsXia, ref bool IsUse, ref string imgsrc)
        {
            return CateGoriesDAL.Instance.TransDelete(SiteID, CateId, ref IsXia, ref IsUse, ref imgsrc);
        }

        /// <summary>
        /// 根据父类的Id查询下一级的数据
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetCateGoriesListByParentId(string tb, string where, string orderby, string orderbyo, int pagesize, int page, ref int records)
        {
            string connectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            string fields = "CateId,Title,ParentId,SiteId,CateImg,AddTime";
            return FYHelper.GetPageList3(connectionString, tb, fields, where, orderby, orderbyo, pagesize, page, ref records);
        }
    }
}
