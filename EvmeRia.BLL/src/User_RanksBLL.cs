/*
 * Manages user rank records per site by delegating to User_RanksDAL, and most methods return the
 * DAL result as is. UsersBLL relies on GetModel and IsExitUserRankById to resolve a user's stored
 * rank.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core; 
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	public  class User_RanksBLL
	{
        /// <summary>
        /// 单例
        /// </summary>
        public static User_RanksBLL Instance
        {
            get { return DALFactory<User_RanksBLL>.Instance; }
        }

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(User_RanksModel model)
		{
			// The DAL returns an int here. Any value above zero counts as success, so zero or a
			// negative result gives false.
			return User_RanksDAL.Instance.Add(model)>0;
		}
		
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(User_RanksModel model)
		{
			return User_RanksDAL.Instance.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int UserRd,int SiteID)
		{
			return User_RanksDAL.Instance.Delete(UserRd,SiteID);
		}
	
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public User_RanksModel GetModel(int UserRd,int SiteID)
		{
			return User_RanksDAL.Instance.GetModel(UserRd,SiteID);
		}

		/// <summary>
		/// 得到等级列表
		/// </summary>
		public List<User_RanksModel> GetModelList(int SiteID)
		{
			return User_RanksDAL.Instance.GetModelList(SiteID);
		}

        public DataTable GetUserRanksListBySiteId(int siteId)
        {
            return User_RanksDAL.Instance.GetUserRanksListBySiteId(siteId);
        }

        public DataTable GetUserLevelInfoByLevelId(int siteId, int levelId)
        {
            return User_RanksDAL.Instance.GetUserLevelInfoByLevelId(siteId, levelId);
        }

        /// <summary>
        /// Checks a rank ID against the site. UsersBLL calls this before GetModel whenever a user
        /// has a nonzero stored rank.
        /// </summary>
        public bool IsExitUserRankById(int siteId, int rankId)
        {
            return User_RanksDAL.Instance.IsExitUserRankById(siteId,rankId);
        }
	}
}
