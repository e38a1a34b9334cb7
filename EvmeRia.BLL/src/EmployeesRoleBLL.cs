using System;
using System.Data;
using System.Collections.Generic;

using EvmeRia.Core;
using EvmeRia.DAL;


namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类EmployeesRoleBLL 的摘要说明。
    /// </summary>
    public class EmployeesRoleBLL
    {
        /// <summary>
        /// Callers reach this class through the instance returned by DALFactory rather than by
        /// constructing it.
        /// </summary>
        public static EmployeesRoleBLL Instance
        {
            get
            {
                return DALFactory<EmployeesRoleBLL>.Instance;
            }
        }

        #region 自定义方法

        /// <summary>
        /// 添加角色和权限
        /// </summary>
        /// <param name="model"></param>
        /// <param name="rolelist"></param>
        /// <returns></returns>
        public int TransAdd(EmployeesRoleModel model, List<RoleModuleModel> rolelist)
        {
            // Role and permission rows are passed to the data layer together in one call, so both
            // are written by the same operation.
            return EmployeesRoleDAL.Instance.TransAdd(model,rolelist);
        }
        /// <summary>
        /// 修改角色和权限
        /// </summary>
        /// <param name="model"></param>
        /// <param name="rolelist"></param>
        /// <returns></returns>
        public int TransUpdate(EmployeesRoleModel model, List<RoleModuleModel> rolelist,string menulist)
        {
            // The menu list travels with the role and permission rows so all three are updated in
            // one data-layer call.
            return EmployeesRoleDAL.Instance.TransUpdate(model, rolelist,menulist);
        }
        /// <summary>
        /// 删除角色和对应的权限
        /// </summary>
        /// <param name="Roleid"></param>
        /// <returns></returns>
        public int TransDelete(int Roleid, int SiteID)
        {
            // SiteID goes with the role id so the delete is scoped to one site's role.
            return EmployeesRoleDAL.Instance.TransDelete(Roleid, SiteID);
        }
        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="Roleid"></param>
        /// <returns></returns>
        public EmployeesRoleModel GetModel(int SiteID, int Roleid)
        {
            return EmployeesRoleDAL.Instance.GetModel(SiteID,Roleid);
        }
        /// <summary>
        /// 得到所有角色
        /// </summary>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public DataTable GetAllRole(int SiteID)
        {
            return EmployeesRoleDAL.Instance.GetAllRole(SiteID);
        }
        /// <summary>
        /// 后台角色管理分页
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="where"></param>
        /// <param name="orderby"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public DataTable GetPageList2(string tb, string where, string orderby, int pagesize, int page, ref int records)
        {
            // The connection string is read from configuration on every call, so a configuration
            // change applies to the next query.
            string connstr = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // The caller supplies the table name; only the listed columns come back, so a new role
            // column must be added here to appear in the page.
            return FYHelper.GetPageList2(connstr, tb, "Roleid,SiteID,AgentsId,Type,RoleName,RoleDesc,State,AddTime,ModTime", where, orderby, pagesize, page, ref records);

        }
        #endregion
        /// <summary>
        /// 角色列表
        /// </summary>
        /// <param name="where"></param>
        /// <param name="orderby"></param>
        /// <param name="orderbyo"></param>
        /// <param name="pagesize"></param>
        /// <param name="page"></param>
        /// <param name="records"></param>
        /// <returns></returns>
        public DataTable GetRollList(string where, string orderby, string orderbyo, int pagesize, int page, ref int records)
        {
            string connstr = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // The table name is the configured prefix plus EmployeesRole, so this list follows
            // whichever prefix the configuration sets.
            string tb = ConfigHelper.GetRDBSConfig().RDBSTablePre +
                "EmployeesRole";
            string arrlist = "Roleid,SiteID,AgentsId,Type,RoleName,RoleDesc,State,AddTime,ModTime";

            // This uses two order-by strings: orderby for the inner query and orderbyo for the
            // outer one. records receives the total count through ref.
            return FYHelper.GetPageList3(connstr, tb, arrlist, where, orderby, orderbyo, pagesize, page, ref records);
        }
    }
}
