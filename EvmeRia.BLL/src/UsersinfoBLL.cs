/*
 * Forwards add, update, delete and read calls for per-user detail records, keyed by user code and
 * site ID, to UsersinfoDAL. The results come back unchanged.
 */
using System.Data;
using EvmeRia.Core; 
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	public  class UsersinfoBLL
	{
        /// <summary>
        /// 单例
        /// </summary>
        public static UsersinfoBLL Instance
        {
            get { return DALFactory<UsersinfoBLL>.Instance; }
        }

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(UsersinfoModel model)
		{
			// Returns the DAL's int as is, with no conversion to bool.
			return UsersinfoDAL.Instance.Add(model);
		}
		
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(UsersinfoModel model)
		{
			return UsersinfoDAL.Instance.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string UserCode,int SiteID)
		{
			return UsersinfoDAL.Instance.Delete(UserCode,SiteID);
		}
	
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public UsersinfoModel GetModel(string UserCode,int SiteID)
		{
			return UsersinfoDAL.Instance.GetModel(UserCode,SiteID);
		}

        /// <summary>
        /// Returns the DAL's DataTable for the user directly, not a model as GetModel does.
        /// </summary>
        public DataTable GetUserInfoDetial(string UserCode, int SiteId)
        {
            return UsersinfoDAL.Instance.GetUserInfoDetial(UserCode,SiteId);
        }
		
	}
}
