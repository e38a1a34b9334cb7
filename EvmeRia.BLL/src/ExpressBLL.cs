/*
 * Forwards express template reads and writes to ExpressDAL.Instance. TransAdd and TransUpdate pass
 * a template and its list of ExpressDetailModel rows in a single call. GetExpressMponey hands the
 * order totals to the DAL and gets back both a charge and the IsXs flag. GetModelList is the only
 * method with its own steps: it loads the site's rows and maps each one through DataTableToList.
 */
using System.Data;
using System.Collections.Generic;
using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类ExpressBLL 的摘要说明。
    /// </summary>
    public class ExpressBLL
    {
        public static ExpressBLL Instance
        {
            get
            {
                return DALFactory<ExpressBLL>.Instance;
            }
        }


        #region  ExtensionMethod

        /// <summary>
        /// UpdateMoren and TransUpdateMoren both call ExpressDAL.TransUpdateMoren with the site
        /// first and Eid second, so either can be used.
        /// </summary>
        public int UpdateMoren(int Siteid, int Eid)
        {
            return ExpressDAL.Instance.TransUpdateMoren(Siteid, Eid);
        }

        public ExpressModel GetModel(int Eid,int SiteID)
        {
            // Eid comes before SiteID here.
            return ExpressDAL.Instance.GetModel(Eid,SiteID);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ExpressModel> GetModelList(int SiteID)
        {
            DataTable dt = ExpressDAL.Instance.GetList(SiteID);
            // The DAL's table is converted here; rows that map to null do not appear in the
            // result.
            return DataTableToList(dt);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ExpressModel> DataTableToList(DataTable dt)
        {
            List<ExpressModel> modelList = new List<ExpressModel>();
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ExpressModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // Rows mapped to null are dropped, so the list can be shorter than the table.
                    model = ExpressDAL.Instance.DataRowToModel(dt.Rows[n]);
                    if (model != null)
                    {
                        modelList.Add(model);
                    }
                }
            }
            return modelList;
        }

        public int TransUpdateMoren(int SiteID, int Eid)
        {
            return ExpressDAL.Instance.TransUpdateMoren(SiteID, Eid);
        }

        public int TransAdd(ExpressModel emodel, List<ExpressDetailModel> dmodellist)
        {
            // The template and its detail rows go to the DAL together in one call, and its int
            // result is returned as is.
            return ExpressDAL.Instance.TransAdd(emodel, dmodellist);
        }

        public int TransUpdate(ExpressModel emodel, List<ExpressDetailModel> dmodellist)
        {
            return ExpressDAL.Instance.TransUpdate(emodel, dmodellist);
        }
        /// <summary>
        /// 得到订单运费
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="ProductCode"></param>
        /// <param name="AreaCode"></param>
        /// <param name="AllMoney"></param>
        /// <param name="AllWight"></param>
        /// <param name="AllVolumn"></param>
        /// <param name="AllNum"></param>
        /// <param name="ExpressStyle"></param>
        /// <param name="IsXs"></param>
        /// <returns></returns>
        public decimal GetExpressMponey(int SiteID, string ProductCode, string AreaCode, decimal AllMoney,
            decimal AllWight, decimal AllVolumn, int AllNum, int ExpressStyle, ref bool IsXs)
        {
            // IsXs is passed by ref, so after the call the caller's variable holds whatever the
            // DAL set; the decimal charge is returned unchanged.
            return ExpressDAL.Instance.GetExpressMponey(SiteID, ProductCode, AreaCode, AllMoney,
            AllWight, AllVolumn, AllNum, ExpressStyle, ref IsXs);
        }
        /// <summary>
        /// 获得当前店铺相同运费模版的
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="ProductCodeList"></param>
        /// <returns></returns>
        public List<ExpressDetailModel> GetSameExpress(int SiteID, string ProductCodeList)
        {
            // ProductCodeList is one string passed as is; its separator is whatever
            // ExpressDAL.GetSameExpress expects.
            return ExpressDAL.Instance.GetSameExpress(SiteID, ProductCodeList);
        }

        #endregion  ExtensionMethod
    }
}
