/*
 * Reads and deletes ExpressDetail rows through ExpressDetailDAL.Instance. GetPageList builds its
 * own paged query: it joins expressdetail (alias a) with express (alias b) on Eid for one site,
 * adds an areacount subquery over ExpressArea, and pages the result through FYHelper.GetPageList3.
 * Those rows are turned into models by DataTableToList, which uses DataRowToSomeModel instead of a
 * full-row mapper.
 */
using System.Data;
using System.Collections.Generic;

using EvmeRia.Core;
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	/// <summary>
	/// 业务逻辑类ExpressDetailBLL 的摘要说明。
	/// </summary>
	public class ExpressDetailBLL
	{
        public static ExpressDetailBLL Instance
        {
            get
            {
                return DALFactory<ExpressDetailBLL>.Instance;
            }
        }
		#region  ExtensionMethod
        /// <summary>
        /// 事务删除
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="Eid"></param>
        /// <param name="SendTyle"></param>
        /// <returns></returns>
        public int TransDelete(int SiteID, int Eid, int SendTyle)
        {
            // TransDelete returns the DAL's int instead of a bool.
            return ExpressDetailDAL.Instance.TransDelete(SiteID, Eid, SendTyle);
        }

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
        public ExpressDetailModel GetModel(int Eid, int SendTyle, int SiteID)
		{
			
			// GetModel and GetSendModel take the same three keys in the same order but call
			// different DAL methods.
			return ExpressDetailDAL.Instance.GetModel(Eid,SendTyle,SiteID);
		}

        public List<ExpressDetailModel> GetModelList(int Eid,int SiteID)
        {
            return ExpressDetailDAL.Instance.GetModelList(Eid,SiteID);
        }
        /// <summary>
        /// 运费模板列表
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<ExpressDetailModel> GetPageList(int SiteID, int PageSize, int PageIndex, ref int count)
        {
            string connstr = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // The tables are listed with a comma, so a.Eid=b.Eid in this text is the join
            // condition; without it every detail row would pair with every template. For site 3
            // the text reads " a.SiteID=3 and a.Eid=b.Eid".
            string where = " a.SiteID=" + SiteID + " and a.Eid=b.Eid";
            // areacount counts the ExpressArea rows with the same Eid and send type.
            string arrlist = "a.Eid,b.Title,a.SendTyle,b.EStyle,a.FistCount,a.FirstMoney,a.SecondCount,a.SecondMoney,b.IsActive,b.AddTime,"
                + "(select count(*) from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpressArea c where a.Eid=c.Eid and a.SendTyle=c.SendTyle) as areacount";
            // Two order clauses go to GetPageList3, one qualified with the alias b and one without
            // it. The select list names b.AddTime, which comes back as a column named AddTime.
            DataTable dt =FYHelper.GetPageList3(connstr, ConfigHelper.GetRDBSConfig().RDBSDataName + ConfigHelper.GetRDBSConfig().RDBSTablePre +
                "expressdetail a,"+ConfigHelper.GetRDBSConfig().RDBSDataName+ConfigHelper.GetRDBSConfig().RDBSTablePre+"express b", 
                arrlist , where, " order by b.AddTime desc", " order by AddTime desc ",
                 PageSize, PageIndex, ref count);
            return DataTableToList(dt);
        }
        /// <summary>
        /// 得到发货方式模型
        /// </summary>
        /// <param name="Eid"></param>
        /// <returns></returns>
        public ExpressDetailModel GetSendModel(int Eid, int SendTyle, int SiteID)
        {

            return ExpressDetailDAL.Instance.GetSendModel(Eid, SendTyle, SiteID);
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ExpressDetailModel> DataTableToList(DataTable dt)
        {
            List<ExpressDetailModel> modelList = new List<ExpressDetailModel>();
            // An empty page gives an empty list, not null.
            int rowsCount = dt.Rows.Count;
            if (rowsCount > 0)
            {
                ExpressDetailModel model;
                for (int n = 0; n < rowsCount; n++)
                {
                    // Rows are mapped with DataRowToSomeModel, and null results are dropped.
                    model = ExpressDetailDAL.Instance.DataRowToSomeModel(dt.Rows[n]);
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
