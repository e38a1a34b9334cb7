/*
 * Forwards pickup address (Since_Addresses) operations to Since_AddressesDAL.Instance, keyed by
 * SiteID and Sid. GetModelListBySome is the only method with its own calculation. It asks the DAL
 * for one page filtered by name or phone and a time range, turns the RecordCount column into a
 * page count, and maps the rows with DataTableToList.
 */
using System;
using System.Collections.Generic;
using System.Data; 
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类Since_AddressesBLL 的摘要说明。
    /// </summary>
    public class Since_AddressesBLL
    {
        public static Since_AddressesBLL Instance
        {
            get
            {
                return DALFactory<Since_AddressesBLL>.Instance;
            }
        }


        #region  ExtensionMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(Since_AddressesModel model)
        {
            return Since_AddressesDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(Since_AddressesModel model)
        {
            return Since_AddressesDAL.Instance.Update(model);
        }

        public bool UpdateActive(int SiteID, int Sid,bool isEnable)
        {
            // isEnable switches one pickup point on or off without touching its other fields.
            return Since_AddressesDAL.Instance.UpdateActive(SiteID, Sid, isEnable);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteId, int Sid)
        {

            return Since_AddressesDAL.Instance.Delete(SiteId, Sid);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(int SiteID, string Sidlist)
        {
            // Sidlist is one string scoped by SiteID; its format is whatever the DAL expects.
            return Since_AddressesDAL.Instance.DeleteList(SiteID, Sidlist);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Since_AddressesModel GetModel(int SiteId, int Sid)
        {

            return Since_AddressesDAL.Instance.GetModel(SiteId, Sid);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public List<Since_AddressesModel> GetModelList(int SiteID)
        {

            // GetModelList and GetActiveModelList call separate DAL methods; any difference in
            // which rows they return is set there.
            return Since_AddressesDAL.Instance.GetModelList(SiteID);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public List<Since_AddressesModel> GetActiveModelList(int SiteID)
        {

            return Since_AddressesDAL.Instance.GetActiveModelList(SiteID);
        }

        public List<Since_AddressesModel> GetModelListBySome(int SiteID, string namePhone, string fromTime, string toTime, int pageIndex, int pageSize, ref int records)
        {
            // records is not passed to the DAL; it is computed below from the first row only. If
            // the page has no rows, 0 is used and records becomes 0.
            DataSet ds = Since_AddressesDAL.Instance.GetModelListBySome(SiteID, namePhone, fromTime, toTime,pageIndex,pageSize);
            // records receives the matching rows of all pages (RecordCount on each row) divided by
            // pageSize and rounded up. For example, 25 rows with pageSize 10 gives 3.
            records = TypeHelper.ObjectToInt(Math.Ceiling(Convert.ToDouble(ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0]["RecordCount"] : 0) / Convert.ToDouble(pageSize)));
            // records is set before mapping, so it keeps its value even when no row maps to a
            // model.
            return DataTableToList(ds.Tables[0]);
        }
         
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<Since_AddressesModel> DataTableToList(DataTable dt)
        {
            List<Since_AddressesModel> modelList = new List<Since_AddressesModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Since_AddressesModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = Since_AddressesDAL.Instance.DataRowToModel(dt.Rows[n]);
                    // Rows mapped to null are skipped, so the list can be shorter than the table.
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
