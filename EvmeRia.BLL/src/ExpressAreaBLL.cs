/*
 * Forwards ExpressArea work to ExpressAreaDAL.Instance: a batch add, a list read and a delete,
 * each identified by SiteID, Eid and SendTyle. DataTableToList maps rows to models on its own, but
 * GetModelList returns the DAL's list directly and does not use it.
 */
using System.Data;
using System.Collections.Generic;

using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类ExpressAreaBLL 的摘要说明。
    /// </summary>
    public class ExpressAreaBLL
    {
        public static ExpressAreaBLL Instance
        {
            get
            {
                return DALFactory<ExpressAreaBLL>.Instance;
            }
        }


        #region  ExtensionMethod
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ExpressAreaModel> DataTableToList(DataTable dt)
        {
            List<ExpressAreaModel> modelList = new List<ExpressAreaModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ExpressAreaModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = ExpressAreaDAL.Instance.DataRowToModel(dt.Rows[n]);
                    // Rows the DAL maps to null are skipped, so an empty or fully unmappable table
                    // gives an empty list.
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        /// <summary>
        /// The whole list goes to the DAL in one call together with the shared SiteID, Eid and
        /// SendTyle; the int comes back unchanged.
        /// </summary>
        public int TransAdd(List<ExpressAreaModel> ExpressArealist,int SiteID,int Eid,int SendTyle)
        {
            return ExpressAreaDAL.Instance.TransAdd(ExpressArealist, SiteID, Eid, SendTyle);
        }

        public List<ExpressAreaModel> GetModelList(int Eid,int SendTyle,int SiteID)
        {
            // The argument order here is Eid, SendTyle, SiteID, while TransAdd and Delete start
            // with SiteID.
            return ExpressAreaDAL.Instance.GetModelList(Eid, SendTyle, SiteID);
        }

        public bool Delete(int SiteID, int Eid, int SendTyle)
        {
            return ExpressAreaDAL.Instance.Delete(SiteID,Eid,SendTyle);
        }
        #endregion  ExtensionMethod
    }
}
