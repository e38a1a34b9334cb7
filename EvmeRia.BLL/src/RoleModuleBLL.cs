/*
 * Forwards role-to-module link operations to RoleModuleDAL.Instance, each call scoped by SiteID.
 * Single rows are identified by ID, while DelRoleModule and GetModuleCodeByRoleID select by
 * RoleID. Results come back exactly as the DAL returns them.
 */
using System.Data;

using EvmeRia.Core;
using EvmeRia.DAL;


namespace EvmeRia.BLL
{
    /// <summary>
    /// 业务逻辑类RoleModuleBLL 的摘要说明。
    /// </summary>
    public class RoleModuleBLL
    {
        public static RoleModuleBLL Instance
        {
            get
            {
                return DALFactory<RoleModuleBLL>.Instance;
            }
        }

        #region 自定义方法
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(RoleModuleModel model)
        {
            return RoleModuleDAL.Instance.Add(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(RoleModuleModel model)
        {
            return RoleModuleDAL.Instance.Update(model);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID, int SiteID)
        {

            // Delete removes by link ID, while DelRoleModule below removes by role ID; both are
            // scoped by SiteID.
            return RoleModuleDAL.Instance.Delete(ID, SiteID);
        }
        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public RoleModuleModel GetModel(int ID, int SiteID)
        {
            return RoleModuleDAL.Instance.GetModel(ID, SiteID);
        }
        /// <summary>
        /// 根据角色ID，删除角色模块
        /// </summary>
        /// <param name="RoleID"></param>
        /// <returns></returns>
        public bool DelRoleModule(int RoleID, int SiteID)
        {
            return RoleModuleDAL.Instance.DelRoleModule(RoleID, SiteID);
        }
        /// <summary>
        /// 根据角色ID，得到模块编码
        /// </summary>
        /// <param name="RoleID"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public DataTable GetModuleCodeByRoleID(int RoleID, int SiteID)
        {
            // Returns a DataTable rather than models; this class does no mapping for it.
            return RoleModuleDAL.Instance.GetModuleCodeByRoleID(RoleID, SiteID);
        }
        #endregion
      
    }
}
