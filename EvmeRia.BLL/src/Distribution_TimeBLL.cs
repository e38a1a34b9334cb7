/*
 * Passes adds, updates, deletes and single-record reads for Distribution_Time records straight to
 * Distribution_TimeDAL.Instance and returns its results unchanged. DataTableToList is the only
 * method with steps of its own: it turns each row of a table the caller supplies into a model
 * through the same DAL's DataRowToModel.
 */
using System.Data;
using System.Collections.Generic;

using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	/// <summary>
	/// 业务逻辑类Distribution_TimeBLL 的摘要说明。
	/// </summary>
	public class Distribution_TimeBLL
	{
        public static Distribution_TimeBLL Instance
        {
            get
            {
                // Callers reach the methods below through this property; the object returned is
                // whatever DALFactory yields for this type, not one built here.
                return DALFactory<Distribution_TimeBLL>.Instance;
            }
        }
		#region  ExtensionMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(Distribution_TimeModel model)
        {
            return Distribution_TimeDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(Distribution_TimeModel model)
        {
            return Distribution_TimeDAL.Instance.Update(model);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteID, int Tid)
        {

            return Distribution_TimeDAL.Instance.Delete(SiteID, Tid);
        }
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string Tidlist)
        {
            // Tidlist goes to the DAL as one string, so its format is whatever
            // Distribution_TimeDAL.DeleteList expects.
            return Distribution_TimeDAL.Instance.DeleteList(Tidlist);
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Distribution_TimeModel GetModel(int SiteID)
        {

            // Only SiteID selects the record here, while Delete needs both SiteID and Tid.
            return Distribution_TimeDAL.Instance.GetModel(SiteID);
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<Distribution_TimeModel> DataTableToList(DataTable dt)
        {
            List<Distribution_TimeModel> modelList = new List<Distribution_TimeModel>();
            // An empty table skips the loop and returns an empty list, not null; a null dt throws
            // when Rows is read.
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                Distribution_TimeModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    model = Distribution_TimeDAL.Instance.DataRowToModel(dt.Rows[n]);
                    // Rows the DAL maps to null are dropped, so the list can be shorter than the
                    // table: 5 rows with one unmappable row give 4 models.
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
