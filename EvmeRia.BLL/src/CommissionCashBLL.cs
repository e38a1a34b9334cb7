/*
 * Business-layer entry for commission cash withdrawals: recording one, paging a user's records,
 * applying for one, listing them by shop name and state, fetching details by code, and auditing.
 * Every method forwards to CommissionCashDAL.Instance and returns its result unchanged; the paged
 * methods take page size and index and pass record by reference for the DAL to fill, so callers
 * read it after the call.
 */
using System.Data;
using EvmeRia.DAL;
using EvmeRia.Core;

namespace EvmeRia.BLL
{
    public class CommissionCashBLL
    {
        public static CommissionCashBLL Instance
        {
            get { return DALFactory<CommissionCashBLL>.Instance; }
        }

        #region 添加佣金提现记录

        /// <summary>
        /// 添加提现记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddCommissionCashInfo(CommissionCashModel model)
        {

            return EvmeRia.DAL.CommissionCashDAL.Instance.Add(model);
        }
        #endregion

        #region 获取佣金提现记录

        /// <summary>
        /// 获取佣金提现记录
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetCommissionCashByUserCode(int siteId, string userCode, int pageSize, int pageIndex, ref int record)
        {
            return EvmeRia.DAL.CommissionCashDAL.Instance.GetCommissionCashByUserCode(siteId, userCode, pageSize, pageIndex, ref record);

        }

        /// <summary>
        /// The cash record, the action record, the amount CountExtract and the distributor code go
        /// to the DAL in a single call rather than separately; the int result is returned as the
        /// DAL gives it.
        /// </summary>
        public int ApplyCommissionCash(CommissionCashModel cashmodel, ExtractActionsModel actionmodel, int siteId, decimal CountExtract, string distriCode)
        {
            return EvmeRia.DAL.CommissionCashDAL.Instance.ApplyCommissionCash(cashmodel, actionmodel, siteId, CountExtract, distriCode);
        }
        #endregion

        #region 获取佣金列表
        /// <summary>
        /// 获取佣金列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="shopName"></param>
        /// <param name="state"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetCommissionCashList(int siteId, string shopName, int state, int pageSize, int pageIndex, ref int record)
        {
            return EvmeRia.DAL.CommissionCashDAL.Instance.GetCommissionCashList(siteId, shopName, state, pageSize, pageIndex, ref record);
        }
        #endregion

        #region 获取佣金明细
        /// <summary>
        /// 获取佣金明细
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public DataTable GetCommissionCashByCode(int siteId, string code)
        {
            return EvmeRia.DAL.CommissionCashDAL.Instance.GetCommissionCashByCode(siteId, code);
        }
        #endregion

        #region 审核提现记录
        /// <summary>
        /// 审核提现记录
        /// </summary>
        /// <param name="actionmodel"></param>
        /// <param name="siteId"></param>
        /// <param name="state"></param>
        /// <param name="commissionCode"></param>
        /// <returns></returns>
        public int AuditCommissionCash(ExtractActionsModel actionmodel, int siteId, int state, string commissionCode, bool isUpdateDistri, string distriCode)
        {
            return EvmeRia.DAL.CommissionCashDAL.Instance.AuditCommissionCash(actionmodel, siteId, state, commissionCode, isUpdateDistri, distriCode);
        }
        #endregion
    }
}
