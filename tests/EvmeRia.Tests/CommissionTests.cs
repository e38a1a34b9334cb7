/*
 * Runs the three-level commission calculation on a chain of shops and checks totals, withdrawals,
 * audits and adjustment logs through the BLL. It then repeats the calculation inside a transaction
 * that the caller owns. Chain builds a top, middle and bottom distributor, and Sold attaches them
 * to a 50 order as levels 1 to 3 with commissions 1, 2 and 5. Total reads one column of a shop's
 * commission summary. Each test uses its own site number and first writes the site settings, whose
 * IsCheckCommission flag decides whether commission counts at once or waits for audit.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Three-level commission on an order, commission totals, cash withdrawals and adjustment logs.</summary>
    public class CommissionTests
    {
        /// <summary>
        /// Builds the parent chain a → b → c, each registered with a shop. The array is ordered top
        /// first, so index 0 becomes level 1 in Sold and index 2 becomes level 3.
        /// </summary>
        private static DistributorsModel[] Chain(int siteId)
        {
            DistributorsModel a = DistributorTests.Member(siteId, "一级", "", "一级店");
            DistributorsModel b = DistributorTests.Member(siteId, "二级", a.UserCode, "二级店");
            DistributorsModel c = DistributorTests.Member(siteId, "三级", b.UserCode, "三级店");
            return new[] { a, b, c };
        }

        private static OrdersModel Sold(int siteId, DistributorsModel[] chain)
        {
            // Osn gives a fresh order number for the current year on each call, so every Sold call
            // is a separate order. The amount 50 later shows up as the third-level shop's
            // DistrBalance.
            OrdersModel order = OrderTests.Order(siteId, OrderTests.Osn(siteId, DateTime.Now.Year), "00000000_buyer", 50m);
            order.DistroId1 = chain[0].DistributionCode;
            order.DistroId2 = chain[1].DistributionCode;
            order.DistroId3 = chain[2].DistributionCode;
            // Commission per level; the third level gets the largest share, 5, which the Total
            // checks on c rely on.
            order.CommissionLev1 = 1m;
            order.CommissionLev2 = 2m;
            order.CommissionLev3 = 5m;
            return order;
        }

        private static decimal Total(int siteId, DistributorsModel d, string column)
        {
            // Takes the first row of the shop's commission summary and casts the named column to
            // decimal. If the shop has no summary row, Rows[0] throws.
            return (decimal)CommissionLogsBLL.Instance.GetDistriCommissionByDistriCode(siteId, d.DistributionCode).Rows[0][column];
        }

        [Fact]
        public void CommissionSplitByLevelThenCashedAndRefused()
        {
            const int site = 451;
            // With false, commission audit is off, so calculated commission is counted as audited
            // and cashable straight away.
            DistributorTests.Settings(site, false);
            DistributorsModel[] chain = Chain(site);
            OrdersModel order = Sold(site, chain);
            Assert.True(DistributorsBLL.Instance.CulcalationDistributionCommison(order));

            DistributorsModel a = DistributorsBLL.Instance.GetDistributorInfoByCode(site, chain[0].DistributionCode);
            DistributorsModel b = DistributorsBLL.Instance.GetDistributorInfoByCode(site, chain[1].DistributionCode);
            DistributorsModel c = DistributorsBLL.Instance.GetDistributorInfoByCode(site, chain[2].DistributionCode);
            // Each level gets exactly its CommissionLevN value: 1, 2 and 5.
            Assert.Equal(new[] { 1m, 2m, 5m }, new[] { a.CountCommissions, b.CountCommissions, c.CountCommissions });
            Assert.Equal(50m, c.DistrBalance);
            // Without audit, all 5 of c's commission is at once in AllCount, CanCashCount and
            // AuditedCount, and nothing is pending.
            Assert.Equal(new[] { 5m, 5m, 5m, 0m }, new[] { "AllCount", "CanCashCount", "AuditedCount", "PendingCount" }.Select(col => Total(site, c, col)));
            Assert.Contains("不审核", CommissionActionBLL.Instance.GetModel(site, order.OSN).ActionDes);
            Assert.Single(CommissionActionBLL.Instance.GetDistriCommissionInfoList(site, order.OSN).Rows);
            int record = 0;
            // The middle shop's commission log lists the order on the first page of 10. The total
            // row count comes back through record.
            Assert.Equal(order.OSN, CommissionLogsBLL.Instance.GetCommissionLogByDistriCode(site, b.DistributionCode, 10, 1, ref record).Rows[0]["Osn"]);

            // a withdrawal of 3 is applied for, then refused, which gives the 3 back
            CommissionCashModel cash = new CommissionCashModel { CommissionCashCode = CodeHelper.GetCode(site, new Random()), AgentsId = 1, SiteId = site, UserCode = c.UserCode, DistroAccountCode = "", AccType = 30, TrueName = "三级", AccountNo = "6222", Phone = "", CPrice = 3m, CTime = DateTime.Now, CStatus = 1, CStatusDes = "", BankName = "工行", AddTime = DateTime.Now };
            // Applying passes c.CountExtract + 3 as the new withdrawn total. The result 1 means
            // the application was stored.
            Assert.Equal(1, CommissionCashBLL.Instance.ApplyCommissionCash(cash, Extract(site, cash, 1, "申请"), site, c.CountExtract + 3m, c.DistributionCode));
            // The 3 leaves the cashable amount as soon as the application is made, before any
            // audit: 5 − 3 = 2.
            Assert.Equal(2m, Total(site, c, "CanCashCount"));
            Assert.Equal(1, CommissionCashBLL.Instance.GetCommissionCashByUserCode(site, c.UserCode, 10, 1, ref record).Rows.Count);
            Assert.Equal("三级店", CommissionCashBLL.Instance.GetCommissionCashList(site, "三级店", 1, 10, 1, ref record).Rows[0]["ShopName"]);
            // An audit to status 10 with the flag true returns 1 and puts the 3 back, so
            // CanCashCount is 5 again.
            Assert.Equal(1, CommissionCashBLL.Instance.AuditCommissionCash(Extract(site, cash, 10, "拒绝"), site, 10, cash.CommissionCashCode, true, c.DistributionCode));
            Assert.Equal(5m, Total(site, c, "CanCashCount"));
            // the same refusal again gives nothing back twice
            Assert.Equal(-6, CommissionCashBLL.Instance.AuditCommissionCash(Extract(site, cash, 10, "拒绝"), site, 10, cash.CommissionCashCode, true, c.DistributionCode));
            Assert.Equal(5m, Total(site, c, "CanCashCount"));
            // The stored status is now the 10 set by the refusal.
            Assert.Equal(10, Convert.ToInt32(CommissionCashBLL.Instance.GetCommissionCashByCode(site, cash.CommissionCashCode).Rows[0]["CStatus"]));
            // Both extract actions are kept. Ordering by x == "拒绝" puts false before true, so the
            // application text comes first whatever order the rows are read in.
            Assert.Equal(new[] { "申请", "拒绝" }, ExtractActionsBLL.Instance.GetExtactActionListByCashCode(site, cash.CommissionCashCode).Rows.Cast<DataRow>().Select(r => (string)r["OperationDes"]).OrderBy(x => x == "拒绝"));
            // With an empty keyword and the same paging arguments as before, no application is
            // listed after the refusal.
            Assert.Equal(0, CommissionCashBLL.Instance.GetCommissionCashList(site, "", 1, 10, 1, ref record).Rows.Count);

            // The log records b going from 2 to 4. The balance itself is only changed by the next
            // call.
            Assert.True(DistriCommissionAdjustLogBLL.Instance.AddDistriCommissionAdjustLog(new DistriCommissionAdjustLogModel { LogCode = CodeHelper.GetCode(site, new Random()), SiteId = site, AgentsId = 1, UserCode = b.UserCode, DistributorCode = b.DistributionCode, BeforeAdjust = 2m, AfteAdjust = 4m, AdjustMoney = 2m, AdjustTime = DateTime.Now, AdjustReason = "补发", Operator = "管理员", OperatorId = 1, OpperIP = "127.0.0.1" }));
            Assert.True(DistributorsBLL.Instance.UpdateDistriCommission(site, b.DistributionCode, 4m));
            // Searching with b's name 二级 finds its one entry; 一级 finds none.
            Assert.Equal("补发", DistriCommissionAdjustLogBLL.Instance.GetDistriCommissionAdjustLogBySiteId(site, "二级", "", "", "", 10, 1, ref record).Rows.Cast<DataRow>().Single()["AdjustReason"]);
            Assert.Empty(DistriCommissionAdjustLogBLL.Instance.GetDistriCommissionAdjustLogBySiteId(site, "一级", "", "", "", 10, 1, ref record).Rows);

            // In a caller's transaction the commission is written with it: gone on rollback, kept on commit.
            OrdersModel rolledBack = Sold(site, chain), committed = Sold(site, chain);
            // After the rollback there is no commission action for that order, and c's total stays
            // at 5.
            InTransaction(rolledBack, false);
            Assert.Null(CommissionActionBLL.Instance.GetModel(site, rolledBack.OSN));
            Assert.Equal(5m, DistributorsBLL.Instance.GetDistributorInfoByCode(site, c.DistributionCode).CountCommissions);
            // After the commit, c's total rises by another 5, to 10.
            InTransaction(committed, true);
            Assert.Contains("不审核", CommissionActionBLL.Instance.GetModel(site, committed.OSN).ActionDes);
            Assert.Equal(10m, DistributorsBLL.Instance.GetDistributorInfoByCode(site, c.DistributionCode).CountCommissions);
        }

        /// <summary>
        /// Opens its own connection and starts a transaction on it. It then hands the DAL, by ref,
        /// a command already bound to that transaction, so the DAL's writes stand or fall with
        /// Commit or Rollback. Disposing the connection ends it either way.
        /// </summary>
        private static void InTransaction(OrdersModel order, bool commit)
        {
            using (SqlConnection cn = new SqlConnection(ConfigHelper.GetRDBSConfig().RDBSConnectString))
            {
                cn.Open();
                SqlCommand cmd = cn.CreateCommand();
                cmd.Transaction = cn.BeginTransaction();
                EvmeRia.DAL.DistributorsDAL.Instance.CulcalationDistributionCommison(ref cmd, order);
                if (commit) { cmd.Transaction.Commit(); } else { cmd.Transaction.Rollback(); }
            }
        }

        [Fact]
        public void CheckedCommissionWaitsForAuditByLevel()
        {
            const int site = 453;
            // With true, audit is on, so calculated commission waits as pending.
            DistributorTests.Settings(site, true);
            DistributorsModel[] chain = Chain(site);
            OrdersModel order = Sold(site, chain);
            Assert.True(DistributorsBLL.Instance.CulcalationDistributionCommison(order));
            // With audit on, c's 5 is only pending; nothing is in AllCount or AuditedCount yet.
            Assert.Equal(new[] { 0m, 5m, 0m }, new[] { "AllCount", "PendingCount", "AuditedCount" }.Select(col => Total(site, chain[2], col)));
            int record = 0;
            // Filtered by c's name 三级, the waiting list holds the one pending entry.
            Assert.Single(CommissionLogsBLL.Instance.GetWaitAdjustCommission(site, "三级", "", 0, "", "", 10, 1, ref record).Rows);

            // The last argument picks the level. After 3, only the third-level shop's 5 moves from
            // pending to audited, while the second level still has its 2 pending.
            Assert.True(CommissionLogsBLL.Instance.UpdateCommissionState(site, order.OSN, 1, 3));
            Assert.Equal(new[] { 0m, 5m }, new[] { "PendingCount", "AuditedCount" }.Select(col => Total(site, chain[2], col)));
            Assert.Equal(2m, Total(site, chain[1], "PendingCount"));
            Assert.True(CommissionLogsBLL.Instance.UpdateCommissionState(site, order.OSN, 1, 1));
            Assert.True(CommissionLogsBLL.Instance.UpdateCommissionState(site, order.OSN, 1, 2));
            // Once levels 1 and 2 are approved as well, nothing waits anywhere on the site.
            Assert.Empty(CommissionLogsBLL.Instance.GetWaitAdjustCommission(site, "", "", 0, "", "", 10, 1, ref record).Rows);

            // an order sold outside any shop earns nothing
            OrdersModel direct = OrderTests.Order(site, OrderTests.Osn(site, DateTime.Now.Year), "00000000_buyer", 10m);
            // The order has no distributor codes. The call still returns true, but no commission
            // action is recorded.
            Assert.True(DistributorsBLL.Instance.CulcalationDistributionCommison(direct));
            Assert.Null(CommissionActionBLL.Instance.GetModel(site, direct.OSN));
        }

        /// <summary>
        /// Builds one trail entry for a withdrawal: a fresh code, the withdrawal's code and user,
        /// and the given status and description.
        /// </summary>
        private static ExtractActionsModel Extract(int siteId, CommissionCashModel cash, int status, string text)
        {
            return new ExtractActionsModel { ExtractActionsCode = CodeHelper.GetCode(siteId, new Random()), AgentsId = 1, SiteId = siteId, CommissionCashCode = cash.CommissionCashCode, UserCode = cash.UserCode, OperationName = "管理员", OperationIdentity = "admin", StatusId = status, OperationDes = text, AddTime = DateTime.Now };
        }
    }
}
