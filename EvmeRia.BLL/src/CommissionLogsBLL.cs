/*
 * Handles commission logs for distributors: adding entries, paging a distributor's logs and the
 * pending-adjustment list, changing a commission state, and building a one-row summary of a
 * distributor's commissions. All but the summary forward to CommissionLogsDAL.Instance. The
 * summary takes totals from DistributorsBLL.Instance.GetDistributorInfoByCode, then adds up
 * pending and audited amounts from two state queries to the DAL, scanning the three distributor
 * levels stored on each row.
 */
using System.Data;
using EvmeRia.DAL;
using EvmeRia.Core;

namespace EvmeRia.BLL
{
    public class CommissionLogsBLL
    {
        public static CommissionLogsBLL Instance
        {
            get { return DALFactory<CommissionLogsBLL>.Instance; }
        }

        #region 添加佣金日志
        /// <summary>
        /// 添加佣金日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool AddCommissionLog(CommissionLogsModel model)
        {

            return EvmeRia.DAL.CommissionLogsDAL.Instance.AddCommissionLog(model);
        }
        #endregion

        #region 根据distriCode获取分销商佣金明细
        /// <summary>
        /// 根据distriCode获取分销商佣金明细
        /// </summary>
        /// <param name="distriCode"></param>
        /// <returns></returns>
        public DataTable GetCommissionLogByDistriCode(int siteId, string distriCode, int pageSize, int pageIndex, ref int @record)
        {
            return EvmeRia.DAL.CommissionLogsDAL.Instance.GetCommissionLogByDistriCode(siteId, distriCode, pageSize, pageIndex, ref @record);
        }
        #endregion

        #region 获取待调佣列表
        /// <summary>
        /// 获取待调佣列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="shopName"></param>
        /// <param name="state"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetWaitAdjustCommission(int siteId, string shopName, string osn, int state, string startTime, string endTime, int pageSize, int pageIndex, ref int @record)
        {
            return EvmeRia.DAL.CommissionLogsDAL.Instance.GetWaitAdjustCommission(siteId, shopName, osn, state, startTime, endTime, pageSize, pageIndex, ref @record);
        }
        #endregion

        #region 修改用户佣金状态
        /// <summary>
        /// 修改用户佣金状态
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="osn"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool UpdateCommissionState(int siteId, string osn, int state, int level)
        {
            return EvmeRia.DAL.CommissionLogsDAL.Instance.UpdateCommissionState(siteId, osn, state, level);
        }
        #endregion

        #region 获取分销商佣金统计

        /// <summary>
        /// 获取分销商佣金统计
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="distriCode"></param>
        /// <returns></returns>
        public DataTable GetDistriCommissionByDistriCode(int siteId, string distriCode)
        {
            #region 表头
            // The result table is built in memory with five decimal columns and always gets
            // exactly one row, even when both state queries return nothing.
            DataTable table = new DataTable();
            table.Columns.Add("AllCount", typeof(decimal));
            table.Columns.Add("CanCashCount", typeof(decimal));
            table.Columns.Add("CountExtract", typeof(decimal));
            table.Columns.Add("PendingCount", typeof(decimal));
            table.Columns.Add("AuditedCount", typeof(decimal));

            #endregion

            //佣金总金额   AllCount
            decimal decAllCount = 0;

            //可提现金额   CanCashCount
            decimal decCanCashCount = 0;

            //累计已提现金额   CountExtract
            decimal decCountExtract = 0;

            //待审核的金额  PendingCount  
            decimal decPendingCount = 0;

            //已审核金额  AuditedCount
            decimal decAuditedCount = 0;

            //---------------------------

            DistributorsModel disModel = DistributorsBLL.Instance.GetDistributorInfoByCode(siteId, distriCode);

            // Total and withdrawn amounts come straight from the distributor record, not from the
            // log rows.
            decAllCount = disModel.CountCommissions;
            decCountExtract = disModel.CountExtract;

            // Withdrawable amount is total minus withdrawn: CountCommissions 100 and CountExtract
            // 30 give CanCashCount 70.
            decCanCashCount = decAllCount - decCountExtract;


            //获取待审核的金额
            DataTable dtPendingData = CommissionLogsDAL.Instance.GetDistriCommissionByDistriCodeAndState(siteId, distriCode, 0);
            // Rows come from the DAL query with state 0; each row can name up to three
            // distributors, one per level, each with its own status and bonus column.
            if (dtPendingData.Rows.Count > 0)
            {
                for (int i = 0; i < dtPendingData.Rows.Count; i++)
                {
                    // A level counts only when both its code matches distriCode and its own status
                    // is 0, so bonuses for other distributors on the same row are not added. If
                    // the same distributor sits at levels 1 and 3 with both statuses 0 and bonuses
                    // 5 and 2, the row adds 7.
                    if (dtPendingData.Rows[i]["Distribution1Code"].ToString() == distriCode && TypeHelper.StringToInt(dtPendingData.Rows[i]["CommissionStatus1"].ToString()) == 0)
                    {
                        decPendingCount += TypeHelper.StringToDecimal(dtPendingData.Rows[i]["BonusLev1"].ToString());
                    }

                    if (dtPendingData.Rows[i]["Distribution2Code"].ToString() == distriCode && TypeHelper.StringToInt(dtPendingData.Rows[i]["CommissionStatus2"].ToString()) == 0)
                    {
                        decPendingCount += TypeHelper.StringToDecimal(dtPendingData.Rows[i]["BonusLev2"].ToString());
                    }

                    if (dtPendingData.Rows[i]["Distribution3Code"].ToString() == distriCode && TypeHelper.StringToInt(dtPendingData.Rows[i]["CommissionStatus3"].ToString()) == 0)
                    {
                        decPendingCount += TypeHelper.StringToDecimal(dtPendingData.Rows[i]["BonusLev3"].ToString());
                    }
                }
            }


            //获取已经审核的金额
            DataTable dtAuditedData = CommissionLogsDAL.Instance.GetDistriCommissionByDistriCodeAndState(siteId, distriCode, 1);
            if (dtAuditedData.Rows.Count > 0)
            {
                for (int i = 0; i < dtAuditedData.Rows.Count; i++)
                {
                    // Mirrors the pending loop with status 1: each matching level's bonus is added
                    // to the audited total, independently of the other levels in the row.
                    if (dtAuditedData.Rows[i]["Distribution1Code"].ToString() == distriCode && TypeHelper.StringToInt(dtAuditedData.Rows[i]["CommissionStatus1"].ToString()) == 1)
                    {
                        decAuditedCount += TypeHelper.StringToDecimal(dtAuditedData.Rows[i]["BonusLev1"].ToString());
                    }

                    if (dtAuditedData.Rows[i]["Distribution2Code"].ToString() == distriCode && TypeHelper.StringToInt(dtAuditedData.Rows[i]["CommissionStatus2"].ToString()) == 1)
                    {
                        decAuditedCount += TypeHelper.StringToDecimal(dtAuditedData.Rows[i]["BonusLev2"].ToString());
                    }

                    if (dtAuditedData.Rows[i]["Distribution3Code"].ToString() == distriCode && TypeHelper.StringToInt(dtAuditedData.Rows[i]["CommissionStatus3"].ToString()) == 1)
                    {
                        decAuditedCount += TypeHelper.StringToDecimal(dtAuditedData.Rows[i]["BonusLev3"].ToString());
                    }
                }
            }


            // Each total goes into the single row; a total with no matching levels stays at 0.
            DataRow dr = table.NewRow();
            dr["AllCount"] = decAllCount;
            dr["CanCashCount"] = decCanCashCount;
            dr["CountExtract"] = decCountExtract;
            dr["PendingCount"] = decPendingCount;
            dr["AuditedCount"] = decAuditedCount;

            table.Rows.Add(dr);
            // AcceptChanges commits the new row, so its RowState is Unchanged rather than Added
            // when callers inspect it.
            table.AcceptChanges();

            return table;
        }
        #endregion
    }
}
