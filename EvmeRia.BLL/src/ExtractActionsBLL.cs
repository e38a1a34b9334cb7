using System.Data;
using System.Data.SqlClient;			//提供 Microsoft SQL Server 的数据源的类
using EvmeRia.Core;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
	/// <summary>
	/// 发放记录业务类
	/// </summary>
	public class ExtractActionsBLL
	{
        /// <summary>
        /// Read-only access to payout records, grouped by the cash withdrawal code.
        /// </summary>
        public static ExtractActionsBLL Instance
        {
            get { return DALFactory<ExtractActionsBLL>.Instance; }
        }

        /// <summary>
        /// 获取订单发放记录
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="cashCode">提现Code</param>
        /// <returns></returns>
        public DataTable GetExtactActionListByCashCode(int siteId, string cashCode)
        {
            return ExtractActionsDAL.Instance.GetExtactActionListByCashCode(siteId, cashCode);
        }

    }
}
