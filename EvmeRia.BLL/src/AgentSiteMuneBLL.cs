/*
 * Passes AgentSiteMuneModel rows straight to AgentSiteMuneDAL for insert, update, delete and
 * single lookup; each method returns the DAL's result unchanged.
 */
using EvmeRia.Core;
using EvmeRia.DAL;
namespace EvmeRia.BLL
{
	/// <summary>
	/// 业务类
	/// </summary>
	public class AgentSiteMuneBLL
	{
        public static AgentSiteMuneBLL Instance
        {
            get { return DALFactory<AgentSiteMuneBLL>.Instance; }
        }
        			

	  
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(AgentSiteMuneModel model)
		{
            return AgentSiteMuneDAL.Instance.Add(model);
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(AgentSiteMuneModel model)
		{
            return AgentSiteMuneDAL.Instance.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteID,int ModuleID)
		{
            // Delete and GetModel both take the SiteID and ModuleID pair, so a caller needs both
            // values to address one row.
            return AgentSiteMuneDAL.Instance.Delete(SiteID, ModuleID);
		}

        /// <summary>
        /// 根据id获取实体对应的对象
        /// </summary>
        /// <returns></returns>
        public AgentSiteMuneModel GetModel(int SiteID, int ModuleID)
        {
            return AgentSiteMuneDAL.Instance.GetModel(SiteID, ModuleID);
        }


	}
}
