/*
 * Manages product brands one site at a time: add, update, reorder, look up, search by keyword,
 * delete singly or as a list, check title use and page through them. Most methods forward to
 * BrandsDAL.Instance; GetModelList and GetPageList get a DataTable and turn it into models through
 * DataTableToList, which relies on the DAL's DataRowToModel. GetPageList builds its own filter and
 * calls the paging helper directly instead of going through the DAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EvmeRia.DAL;
using EvmeRia.Core;

namespace EvmeRia.BLL
{
    public class BrandsBLL
    {
        public static BrandsBLL Instance
        {
            get { return DALFactory<BrandsBLL>.Instance; }
        }

        #region  成员方法

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(BrandsModel model)
        {
            // The DAL's Add returns a number; any value above zero counts as success, so 0 or a
            // negative value becomes false.
            if(EvmeRia.DAL.BrandsDAL.Instance.Add(model)>0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(BrandsModel model)
        {
            return EvmeRia.DAL.BrandsDAL.Instance.Update(model);
        }

        public bool UpdateOrder(int SiteID, int BrandId, int DisplyOrder)
        {
            return EvmeRia.DAL.BrandsDAL.Instance.UpdateOrder(SiteID,BrandId, DisplyOrder);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>

        public BrandsModel GetModel(int BrandId, int SiteID)
        {

            return BrandsDAL.Instance.GetModel(BrandId,SiteID);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<EvmeRia.Core.BrandsModel> GetModelList(int SiteID)
        {
            System.Data.DataTable dt = BrandsDAL.Instance.GetList(SiteID);
            return DataTableToList(dt);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<EvmeRia.Core.BrandsModel> DataTableToList(System.Data.DataTable dt)
        {
            List<EvmeRia.Core.BrandsModel> modelList = new List<EvmeRia.Core.BrandsModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                EvmeRia.Core.BrandsModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = EvmeRia.DAL.BrandsDAL.Instance.DataRowToModel(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        /// <summary>
        /// 根据关键词 ，返回你想要的内容
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public List<BrandsModel> GetModelByKeys(int SiteID, string keys)
        {
            return BrandsDAL.Instance.GetModelByKeys(SiteID, keys);
        }

        /// <summary>
        /// IsUse and imgsrc are ref parameters the DAL can set, so the caller must read them after
        /// the call, along with the bool result.
        /// </summary>
        public bool DeleteTrans(int SiteID, int BrandId, ref bool IsUse, ref string imgsrc)
        {
            return EvmeRia.DAL.BrandsDAL.Instance.DeleteTrans(SiteID, BrandId, ref IsUse,ref imgsrc);
        }

        /// <summary>
        /// BrandIdlist is one string holding the IDs and is passed on unparsed; image paths come
        /// back through imgsrclist by reference.
        /// </summary>
        public bool DeleteListTrans(int SiteID, string BrandIdlist,ref bool IsUse,ref List<string> imgsrclist)
        {
            return EvmeRia.DAL.BrandsDAL.Instance.DeleteListTrans(SiteID,BrandIdlist,ref IsUse,ref imgsrclist);
        }

        /// <summary>
        /// Bid goes to the DAL with the title and site ID; the check itself is done there.
        /// </summary>
        public bool CheckTitleIsUse(int SiteID, string Title, int Bid)
        {
            return EvmeRia.DAL.BrandsDAL.Instance.CheckTitleIsUse(SiteID,Title,Bid);
        }


        /// <summary>
        /// 根据当前页 PageSike列表
        /// </summary>
        /// <param name="title">搜索关键词</param>
        /// <param name="PageSize">页大小</param>
        /// <param name="PageIndex">当前页</param>
        /// <param name="count">总条数</param>
        /// <returns>商品列表  商品品牌名+简介</returns>
        /// 
        public List<BrandsModel> GetPageList(int SiteID,string title, int PageSize, int PageIndex, ref int count)
        {
            string connectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // The filter always starts with the site; SiteID is an int, so concatenating it adds
            // only digits.
            string strWhere = " SiteID=" + SiteID;

            // A title filter is added only when title is not the empty string; single quotes are
            // doubled before going into the LIKE pattern, so O'Neil becomes O''Neil. A null title
            // passes this check and, through ?? "", gives like '%%'.
            if (title != "")
            {
                strWhere = strWhere + " and title like '%" + (title ?? "").Replace("'", "''") + "%'";
            }

            // The table name is the NewShopping.dbo prefix plus the configured table prefix plus
            // Brands; the same ordering, display order descending then add time descending, goes
            // into both order arguments, and count is passed by reference for the helper to fill.
            DataTable pageTable = FYHelper.GetPageList3(
                connectionString,
                "NewShopping.dbo."+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Brands",
                "*",
                strWhere,
                "order by DisplyOrder desc,addtime desc",
                "order by DisplyOrder desc,addtime desc",
                PageSize,
                PageIndex,
                ref count);

            return DataTableToList(pageTable);
        }

        #endregion  成员方法


    }

}
