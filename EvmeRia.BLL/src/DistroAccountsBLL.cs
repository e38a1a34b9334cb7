/*
 * Stores and fetches distributor bank accounts through DistroAccountsDAL, and pages account lists
 * itself through FYHelper with the configured connection string instead of a DAL method.
 */
using System.Data;
using EvmeRia.DAL;
using EvmeRia.Core;
using System.Security.Cryptography; //加密类
using System.Security.Cryptography.X509Certificates;

namespace EvmeRia.BLL
{
    public class DistroAccountsBLL
    {

        /// <summary>
        /// Shared instance taken from DALFactory for this type.
        /// </summary>
        public static DistroAccountsBLL Instance
        {
            get { return DALFactory<DistroAccountsBLL>.Instance; }
        }

        /// <summary>
        /// 添加银行帐户
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Add(DistroAccountsModel model)
        {
            return DistroAccountsDAL.Instance.Add(model);
        }
        /// <summary>
        /// 修改银行帐户
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool Update(DistroAccountsModel model)
        {
            return DistroAccountsDAL.Instance.Update(model);
        }
        /// <summary>
        /// 获取分销账户信息
        /// </summary>
        /// <param name="DistroAccountCode"></param>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public DistroAccountsModel GetModel(string DistroAccountCode, int SiteId)
        {
            return DistroAccountsDAL.Instance.GetModel(DistroAccountCode, SiteId);
        }
        /// <summary>
        /// 分页查询的通用方法
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="where"></param>
        /// <param name="orderby"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public DataTable GetDistroAccountsList(string tb, string where, string orderby, int pagesize, int page, ref int records)
        {
            // The connection string is read from ConfigHelper on each call.
            string DB = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // where_cmd holds the column list, the eight account columns returned per row; the
            // filter comes from the where argument, and tb, where and orderby reach GetPageList2
            // unchanged.
            string where_cmd = "DistroAccountCode,AccType,DistributionCode,TrueName,AccountNo,Mobile,BankName,AddTime";
            return FYHelper.GetPageList2(DB, tb, where_cmd, where, orderby, pagesize, page, ref records);
        }
    }
}
