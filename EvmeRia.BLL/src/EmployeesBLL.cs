/*
 * Handles employee accounts that sign in to the management platform, scoped by site ID. Inserts
 * and updates go to EmployeesDAL as batches and return the DAL's int. Deletes and lookups pass
 * site and id or login name through unchanged. GetPageList3 skips the DAL and pages a query
 * through FYHelper with the connection string from ConfigHelper.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EvmeRia.Core;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
	/// <summary>
	/// 员工表(用于登录管理平台)业务类
	/// </summary>
	public class EmployeesBLL
	{
        /// <summary>
        /// Shared instance taken from DALFactory for this type.
        /// </summary>
        public static EmployeesBLL Instance
        {
            get { return DALFactory<EmployeesBLL>.Instance; }
        }
    
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int TransAdd(List<EmployeesModel> modellist)
		{
            // The whole list goes to the DAL in one call; the int is the DAL's result, not a count
            // computed here.
            return EmployeesDAL.Instance.TransAdd(modellist);
		}

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public int TransUpdate(List<EmployeesModel> modellist, string RoleIDList)
        {
            // RoleIDList is a string forwarded with the models; its format is set by the DAL.
            return EmployeesDAL.Instance.TransUpdate(modellist,RoleIDList);
        }

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int Id,int SiteID)
		{
            return EmployeesDAL.Instance.Delete(Id, SiteID);
		}

        /// <summary>
        /// 根据id获取实体对应的对象
        /// </summary>
        /// <returns></returns>
        public EmployeesModel GetModel(int Id, int SiteID)
        {
            return EmployeesDAL.Instance.GetModel(Id, SiteID);
        }

        /// <summary>
        /// 根据LoginName获取实体对应的对象
        /// </summary>
        /// <returns></returns>
        public List<EmployeesModel> GetModelByLoginName(int SiteID, string LoginName)
        {
            // Returns a list, so callers must handle zero or several employees with the same login
            // name in a site.
            return EmployeesDAL.Instance.GetModelByLoginName(SiteID, LoginName);
        }
        /// <summary>
        /// 根据RoleID获取对象
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="LoginName"></param>
        /// <param name="RoleID"></param>
        /// <returns></returns>
        public EmployeesModel GetModelByRid(int SiteID, string LoginName ,int RoleID)
        {
             return EmployeesDAL.Instance.GetModelByRid(SiteID, LoginName ,RoleID);
        }
        /// <summary>
        /// 获取最大的uid
        /// </summary>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public int GetMaxUserCode(int SiteID)
        {
            return EmployeesDAL.Instance.GetMaxUserCode(SiteID); ;
        }

        /// <summary>
        /// 检查管理员是否存在
        /// </summary>
        public bool CheckLoginNameIsExit(int SiteID,string LoginName)
        {
            return EmployeesDAL.Instance.CheckLoginNameIsExit(SiteID, LoginName);
        }



        /// <summary>
        /// 分页查询的通用方法
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="where"></param>
        /// <param name="orderby"></param>
        /// <param name="orderbyo"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public DataTable GetPageList3(string tb, string where, string orderby, string orderbyo, int pagesize, int page, ref int records)
        {
            string DB = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // where_cmd is the select column list; it names the aliases emp and emprole, so tb
            // must provide both. orderby and orderbyo are both passed to GetPageList3 as given.
            string where_cmd =
           "emp.Id,emp.SiteID,emp.AgentsId,emp.RoleId,emp.UserCode,emp.MaxNum,emp.Type,emp.State,emp.LoginName,emp.PassWord,emp.TrueName,emp.Tel,emp.AddTime,emp.ModTime,emprole.RoleName";
                
            return FYHelper.GetPageList3(DB, tb, where_cmd, where, orderby, orderbyo, pagesize, page, ref records);
        }



	}
}
