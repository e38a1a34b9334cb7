/*
 * Handles ExpreeSite records for one site, mostly by forwarding to ExpreeSiteDAL.Instance and
 * returning its results. The list methods also turn DataTables into ExpreeSiteModel lists.
 * GetPageList builds its own paged query through FYHelper, with connection and table-name parts
 * from ConfigHelper, and then shares DataTableToList with GetModelList. GetExpressModelList takes
 * a separate path: it reads the first table of a DataSet and maps rows with DataRowToExpressModel
 * instead of DataRowToModel.
 */
using System.Collections.Generic;
using System.Data; 

using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类ExpreeSiteBLL 的摘要说明。
    /// </summary>
    public class ExpreeSiteBLL
    {
        public static ExpreeSiteBLL Instance
        {
            get
            {
                return DALFactory<ExpreeSiteBLL>.Instance;
            }
        }

        #region  ExtensionMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(ExpreeSiteModel model)
        {
            // Add returns an int from the DAL, while Update and Delete return bool; the meaning of
            // the number is set by ExpreeSiteDAL.Add.
            return ExpreeSiteDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ExpreeSiteModel model)
        {
            return ExpreeSiteDAL.Instance.Update(model);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteID, int ECid)
        {

            return ExpreeSiteDAL.Instance.Delete(SiteID, ECid);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(int SiteID, string ECidlist)
        {
            return ExpreeSiteDAL.Instance.DeleteList(SiteID, ECidlist);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ExpreeSiteModel GetModel(int ECid, int SiteID)
        {

            // The argument order here is ECid, then SiteID, which is the reverse of Delete; keep
            // that order when calling.
            return ExpreeSiteDAL.Instance.GetModel(ECid, SiteID);
        }

        /// <summary>
        /// 快递公司是否超过启用最大数
        /// </summary>
        /// <param name="CompanyValue"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public bool IsActive(string CompanyValue, int SiteID)
        {
            // CompanyValue and SiteID go to the DAL unchecked, and its bool comes back as is.
            return ExpreeSiteDAL.Instance.IsActive(CompanyValue, SiteID);
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public List<ExpreeSiteModel> GetPageList(int SiteID, int PageSize, int PageIndex, ref int count)
        {
            string connstr = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // The filter is built from the integer SiteID, so site 12 gives the text " SiteID=12".
            string where = " SiteID=" + SiteID;
            // The table name joins RDBSDataName and RDBSTablePre in front of "ExpreeSite". Rows
            // are paged on ECid, and FYHelper writes the total back through the ref count.
            DataTable ds = FYHelper.GetPageList1(connstr, ConfigHelper.GetRDBSConfig().RDBSDataName + ConfigHelper.GetRDBSConfig().RDBSTablePre +
                "ExpreeSite", "*", where, "ECid", 0, true, PageSize, PageIndex, ref count);
            return DataTableToList(ds);
        }
        /// <summary>
        /// 获得店铺物流设置列表
        /// </summary>
        public DataTable GetList(int SiteID)
        {
            return ExpreeSiteDAL.Instance.GetList(SiteID);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ExpreeSiteModel> GetModelList(int SiteID)
        {
            // GetModelList runs the same DAL query as GetList, so both see the same rows; only the
            // shape of the result differs.
            DataTable dt = ExpreeSiteDAL.Instance.GetList(SiteID);
            return DataTableToList(dt);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ExpreeSiteModel> DataTableToList(DataTable dt)
        {
            List<ExpreeSiteModel> modelList = new List<ExpreeSiteModel>();
            // An empty table gives an empty list, not null.
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ExpreeSiteModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = ExpreeSiteDAL.Instance.DataRowToModel(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        public List<ExpreeSiteModel> GetExpressModelList()
        {
            // Only the first table of the returned DataSet is read; a DataSet with no tables would
            // throw here.
            DataSet ds = ExpreeSiteDAL.Instance.GetExpressModelList();
            return DataTableToExpressList(ds.Tables[0]);
        }

        public List<ExpreeSiteModel> DataTableToExpressList(DataTable dt)
        {
            List<ExpreeSiteModel> modelList = new List<ExpreeSiteModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ExpreeSiteModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // Rows are mapped with DataRowToExpressModel instead of the DataRowToModel
                    // used by DataTableToList, and null results are dropped in the same way.
                    model = ExpreeSiteDAL.Instance.DataRowToExpressModel(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }
        #endregion  ExtensionMethod
    }
}
