/*
 * Business-layer access to commission action records: adding one, fetching one by site ID and osn,
 * and listing the commission records for an osn as a DataTable. Each method forwards to
 * CommissionActionDAL.Instance and returns its result unchanged.
 */
using System.Data;
using EvmeRia.DAL;
using EvmeRia.Core;

namespace EvmeRia.BLL
{
    public class CommissionActionBLL
    {
        public static CommissionActionBLL Instance
        {
            get { return DALFactory<CommissionActionBLL>.Instance; }
        }

        #region 添加佣金记录
        /// <summary>
        /// 添加佣金记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddCommissionActionInfo(CommissionActionModel model)
        {

            return EvmeRia.DAL.CommissionActionDAL.Instance.AddCommissionActionInfo(model);
        }
        #endregion

        #region  获取佣金记录
        /// <summary>
        /// 获取佣金记录
        /// </summary>
        /// <param name="osn"></param>
        /// <returns></returns>
        public CommissionActionModel GetModel(int siteId, string osn)
        {
            return EvmeRia.DAL.CommissionActionDAL.Instance.GetModel(siteId, osn);
        }
        #endregion

        #region 获取订单的佣金记录
        /// <summary>
        /// 获取订单的佣金记录
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="osn"></param>
        /// <returns></returns>
        public DataTable GetDistriCommissionInfoList(int siteId, string osn)
        {
            return EvmeRia.DAL.CommissionActionDAL.Instance.GetDistriCommissionInfoList(siteId, osn);
        }
        #endregion
    }
}
