using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///会员推荐关系表数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for the parent (referrer) of each user. The table is split per site through
    /// GeneralRoute, like the Users table it points into.
    /// </summary>
    public class User_RelationshipDAL
    {
        public static User_RelationshipDAL Instance
        {
            get { return DALFactory<User_RelationshipDAL>.Instance; }
        }

        private static string Table(int siteId)
        {
            return ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(siteId);
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据，返回受影响的行数
        /// </summary>
        public int Add(User_RelationshipModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0}(", Table(model.SiteID));
            strSql.Append("UserCode,PartendCode,SiteID,AgentsId,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@UserCode,@PartendCode,@SiteID,@AgentsId,@AddTime,@ModTime)");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PartendCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = model.UserCode;
            parameters[1].Value = model.PartendCode;
            parameters[2].Value = model.SiteID;
            parameters[3].Value = model.AgentsId;
            parameters[4].Value = model.AddTime;
            parameters[5].Value = model.ModTime;
            try
            {
                return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(User_RelationshipModel model)
        {
            string strSql = string.Format("update {0} set PartendCode=@PartendCode,AgentsId=@AgentsId,ModTime=@ModTime where UserCode=@UserCode and SiteID=@SiteID", Table(model.SiteID));
            SqlParameter[] parameters = {
					new SqlParameter("@PartendCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = model.PartendCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.ModTime;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.SiteID;
            return Execute(strSql, parameters);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string UserCode, int SiteID)
        {
            string strSql = string.Format("delete from {0} where UserCode=@UserCode and SiteID=@SiteID", Table(SiteID));
            return Execute(strSql, Key(UserCode, SiteID));
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public User_RelationshipModel GetModel(string UserCode, int SiteID)
        {
            string strSql = string.Format("select  top 1 UserCode,PartendCode,SiteID,AgentsId,AddTime,ModTime from {0} where UserCode=@UserCode and SiteID=@SiteID", Table(SiteID));
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, Key(UserCode, SiteID));
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                DataRow row = dt.Rows[0];
                User_RelationshipModel model = new User_RelationshipModel();
                model.UserCode = row["UserCode"].ToString();
                model.PartendCode = row["PartendCode"].ToString();
                model.SiteID = TypeHelper.ObjectToInt(row["SiteID"]);
                model.AgentsId = TypeHelper.ObjectToInt(row["AgentsId"]);
                if (row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                return model;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }

        /// <summary>
        /// 获取父级编号；没有父级时返回 null
        /// </summary>
        public string GetUser_RelationPartendCode(string UserCode, int SiteId)
        {
            string strSql = string.Format("select  top 1 PartendCode from {0} where UserCode=@UserCode and SiteID=@SiteID", Table(SiteId));
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, Key(UserCode, SiteId));
                string code = TypeHelper.To_String(obj, "");
                return code == "" ? null : code;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }

        /// <summary>
        /// 获取父级会员的 openid；没有时返回空串
        /// </summary>
        public string GetParentOpenidByUsercode(string UserCode, int SiteId)
        {
            string strSql = string.Format("select  top 1 users.Openid from {0} ship inner join {1}Users{2} users on users.UserCode=ship.PartendCode and users.SiteID=ship.SiteID where ship.UserCode=@UserCode and ship.SiteID=@SiteID",
                Table(SiteId), ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteId));
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, Key(UserCode, SiteId));
                return TypeHelper.To_String(obj, "");
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return "";
            }
        }

        /// <summary>
        /// 获取父级下的直接下级；出错时返回空表
        /// </summary>
        public DataTable GetUserRelationshipList(int SiteId, string PartendCode)
        {
            string strSql = string.Format("select AgentsId,PartendCode,SiteID,UserCode from {0} where PartendCode=@PartendCode and SiteID=@SiteID order by AddTime", Table(SiteId));
            try
            {
                SqlParameter[] parameters = {
					new SqlParameter("@PartendCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = PartendCode;
                parameters[1].Value = SiteId;
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters);
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return new DataTable();
            }
        }

        /// <summary>
        /// 更新父级编码
        /// </summary>
        public bool UpdateUser_RelationshipPartendCode(string UserCode, int SiteId, string PartendCode)
        {
            string strSql = string.Format("update {0} set PartendCode=@PartendCode,ModTime=@ModTime where UserCode=@UserCode and SiteID=@SiteID", Table(SiteId));
            SqlParameter[] key = Key(UserCode, SiteId);
            return Execute(strSql, key[0], key[1],
                new SqlParameter("@PartendCode", SqlDbType.NVarChar, 30) { Value = PartendCode },
                new SqlParameter("@ModTime", SqlDbType.DateTime) { Value = DateTime.Now });
        }

        private static SqlParameter[] Key(string UserCode, int SiteID)
        {
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = UserCode;
            parameters[1].Value = SiteID;
            return parameters;
        }

        private static bool Execute(string strSql, params SqlParameter[] parameters)
        {
            try
            {
                return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters) > 0;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return false;
            }
        }
        #endregion  BasicMethod
    }
}
