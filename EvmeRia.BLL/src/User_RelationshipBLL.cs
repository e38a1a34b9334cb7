/*
 * Keeps the parent links between users of a site. Single records are added, updated, deleted and
 * read through User_RelationshipDAL. A user's parent code, or the parent's openid, can be looked
 * up by user code. GetUserRelationshipList is static and builds its models from DataTable rows
 * here rather than in the DAL.
 */
using System.Collections.Generic;
using System.Data;
using EvmeRia.Core; 
using EvmeRia.DAL;

namespace EvmeRia.BLL
{
	public  class User_RelationshipBLL
	{
        /// <summary>
        /// 单例
        /// </summary>
        public static User_RelationshipBLL Instance
        {
            get { return DALFactory<User_RelationshipBLL>.Instance; }
        }

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(User_RelationshipModel model)
		{
			// Returns the DAL's int result as is, unlike User_RanksBLL.Add, which turns its result
			// into a bool.
			return User_RelationshipDAL.Instance.Add(model);
		}
		
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(User_RelationshipModel model)
		{
			return User_RelationshipDAL.Instance.Update(model);
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string UserCode,int SiteID)
		{
			return User_RelationshipDAL.Instance.Delete(UserCode,SiteID);
		}
	
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public User_RelationshipModel GetModel(string UserCode,int SiteID)
		{
			return User_RelationshipDAL.Instance.GetModel(UserCode,SiteID);
		}
        /// <summary>
        /// 获取父级编号
        /// </summary>
        public string GetUser_RelationPartendCode(string UserCode, int SiteId)
        {
            // The parent code comes back as a string straight from the DAL.
            return User_RelationshipDAL.Instance.GetUser_RelationPartendCode(UserCode,SiteId);
        }
        
        /// <summary>
        /// 获取父级openid 
        /// </summary>
        public string GetParentOpenidByUsercode(string UserCode, int SiteId)
        {
            return User_RelationshipDAL.Instance.GetParentOpenidByUsercode(UserCode, SiteId);
        }


        /// <summary>
        /// 获取列表集合
        /// </summary>
        public static List<User_RelationshipModel> GetUserRelationshipList(int SiteId, string PartendCode)
        {
            // The list starts empty, so when no rows match the caller gets an empty list, never
            // null.
            List<User_RelationshipModel> datalist = new List<User_RelationshipModel>();
            DataTable dtlist = User_RelationshipDAL.Instance.GetUserRelationshipList(SiteId, PartendCode);
            if (dtlist.Rows.Count > 0)
            {
                foreach (DataRow dr in dtlist.Rows)
                {
                    User_RelationshipModel dataInfo = new  User_RelationshipModel();
                    // Int columns go through TypeHelper.ObjectToInt and string columns through
                    // ToString. Only these four fields are filled; every other field keeps its
                    // default.
                    dataInfo.AgentsId = TypeHelper.ObjectToInt(dr["AgentsId"]);
                    dataInfo.PartendCode = dr["PartendCode"].ToString();
                    dataInfo.SiteID = TypeHelper.ObjectToInt(dr["SiteID"]);
                    dataInfo.UserCode =dr["UserCode"].ToString();
                    datalist.Add(dataInfo);
                }
            }
            return datalist;
        }

        /// <summary>
        /// 更新父级编码
        /// </summary>
        public bool UpdateUser_RelationshipPartendCode(string UserCode, int SiteId, string PartendCode)
        {
            // Changes the parent code of one user in one site, forwarding the new code unchanged.
            return User_RelationshipDAL.Instance.UpdateUser_RelationshipPartendCode(UserCode,SiteId,PartendCode);
        }
    }
}
