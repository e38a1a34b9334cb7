/*
 * Adds, updates, deletes and fetches EmployeesMoreRoleModel rows by ID and site ID, each a direct
 * call to EmployeesMoreRoleDAL.
 */
using EvmeRia.Core;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
	/// <summary>
	/// 员工更多权限表业务类
	/// </summary>
	public class EmployeesMoreRoleBLL
	{
        public static EmployeesMoreRoleBLL Instance
        {
            get { return DALFactory<EmployeesMoreRoleBLL>.Instance; }
        }
        			

	  
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(EmployeesMoreRoleModel model)
		{
            // Add passes back the DAL's int, unlike Update and Delete, which return bool.
            return EmployeesMoreRoleDAL.Instance.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(EmployeesMoreRoleModel model)
		{
            return EmployeesMoreRoleDAL.Instance.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int ID,int SiteID)
		{
            return EmployeesMoreRoleDAL.Instance.Delete(ID, SiteID);
		}

        /// <summary>
        /// 根据id获取实体对应的对象
        /// </summary>
        /// <returns></returns>
        public EmployeesMoreRoleModel GetModel(int ID, int SiteID)
        {
            return EmployeesMoreRoleDAL.Instance.GetModel(ID, SiteID);
        }



	}
}
