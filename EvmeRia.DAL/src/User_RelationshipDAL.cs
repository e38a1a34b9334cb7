/*
 * Reads and writes the rows that link a user code to a parent code within one site, in a table
 * whose name is the configured prefix, "User_Relationship" and GeneralRoute's suffix for that
 * site. Every method builds a parameterized SQL string and runs it through SQLHelper on the
 * configured connection string. Each method catches any exception, logs it with the SQL text, and
 * returns a neutral value (0, false, null, "" or an empty table) instead of throwing. Rows are
 * keyed by the pair (UserCode, SiteID). The class holds no fields, so calls share nothing but the
 * configuration they read.
 */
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
        /// <summary>
        /// Gets the instance through DALFactory; since the class has no fields, any instance
        /// behaves the same.
        /// </summary>
        public static User_RelationshipDAL Instance
        {
            get { return DALFactory<User_RelationshipDAL>.Instance; }
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据，返回受影响的行数
        /// </summary>
        public int Add(User_RelationshipModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table name is built by concatenation, so model.SiteID picks the physical table
            // as well as filling the SiteID column. For example, a prefix "T_" and a route suffix
            // "3" give T_User_Relationship3. Only the values go through parameters.
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(model.SiteID) + "(");
            strSql.Append("UserCode,PartendCode,SiteID,AgentsId,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@UserCode,@PartendCode,@SiteID,@AgentsId,@AddTime,@ModTime)");
            // Parameters follow the column order of the INSERT, and the codes are declared as
            // NVarChar(30). AddTime and ModTime come from the model, so the caller must set them;
            // an unset DateTime (year 1) is outside the SQL DateTime range, so the statement fails
            // and the method returns 0.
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
            catch (Exception ex)
            {
                // A failure is logged with the SQL text and reported as 0, the same value as an
                // insert that touched no rows, so callers can't tell the two apart.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(User_RelationshipModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // Only PartendCode, AgentsId and ModTime change; UserCode and SiteID are the key, and
            // AddTime keeps its inserted value.
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(model.SiteID) + " set ");
            strSql.Append("PartendCode=@PartendCode,AgentsId=@AgentsId,ModTime=@ModTime");
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@PartendCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            // ModTime comes from the model here, unlike UpdateUser_RelationshipPartendCode, which
            // stamps DateTime.Now itself.
            parameters[0].Value = model.PartendCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.ModTime;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.SiteID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False covers both a missing (UserCode, SiteID) row and a failed statement, since
                // the catch also returns false.
                return rows > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string UserCode, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            // Deletes by the same key pair. If the table held several rows for one key, all of
            // them are removed and the result is still just true.
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(SiteID));
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = UserCode;
            parameters[1].Value = SiteID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return rows > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public User_RelationshipModel GetModel(string UserCode, int SiteID)
        {
            // The StringBuilder is declared outside the try, so the catch can log whatever SQL had
            // been appended when the failure happened.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select  top 1 UserCode,PartendCode,SiteID,AgentsId,AddTime,ModTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = UserCode;
                parameters[1].Value = SiteID;
                User_RelationshipModel model = new User_RelationshipModel();
                // Because of top 1, only the first matching row is read even if the key is not
                // unique in the table.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {
                    // A NULL column reads as DBNull, never null, so these null tests always pass.
                    // DBNull's text is "", so the text columns become "", while the numeric and
                    // date columns are parsed only when that text is non-empty and otherwise keep
                    // the model's defaults.
                    if (dt.Rows[0]["UserCode"] != null)
                    {
                        model.UserCode = dt.Rows[0]["UserCode"].ToString();
                    }
                    if (dt.Rows[0]["PartendCode"] != null)
                    {
                        model.PartendCode = dt.Rows[0]["PartendCode"].ToString();
                    }
                    if (dt.Rows[0]["SiteID"] != null && dt.Rows[0]["SiteID"].ToString() != "")
                    {
                        // An int.Parse or DateTime.Parse failure lands in the catch, so the caller
                        // gets null just as for a missing row.
                        model.SiteID = int.Parse(dt.Rows[0]["SiteID"].ToString());
                    }
                    if (dt.Rows[0]["AgentsId"] != null && dt.Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(dt.Rows[0]["AgentsId"].ToString());
                    }
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }
                    return model;
                }
                else
                {
                    // No matching row gives null rather than an empty model.
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取父级编号；没有父级时返回 null
        /// </summary>
        public string GetUser_RelationPartendCode(string UserCode, int SiteId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 PartendCode");
            strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(SiteId));
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = UserCode;
            parameters[1].Value = SiteId;
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // The scalar goes through TypeHelper.To_String with "" as the default. Any empty
                // result is then turned into null, so callers test for null alone; an error also
                // gives null.
                string code = TypeHelper.To_String(obj, "");
                return code == "" ? null : code;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取父级会员的 openid；没有时返回空串
        /// </summary>
        public string GetParentOpenidByUsercode(string UserCode, int SiteId)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 users.Openid");
            // Both tables take the same site suffix. The inner join matches the parent's row in
            // Users by its UserCode equal to ship.PartendCode, within the same SiteID.
            strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(SiteId) + " ship");
            strSql.Append(" inner join " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Users" + GeneralRoute.GetTableNumBySiteId(SiteId) + " users");
            strSql.Append(" on users.UserCode=ship.PartendCode and users.SiteID=ship.SiteID");
            strSql.Append(" where ship.UserCode=@UserCode and ship.SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = UserCode;
            parameters[1].Value = SiteId;
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // If the user has no relationship row or the parent has no Users row, the join
                // yields nothing and the result is the "" fallback, the same value returned on
                // error.
                return TypeHelper.To_String(obj, "");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return "";
            }
        }

        /// <summary>
        /// 获取父级下的直接下级；出错时返回空表
        /// </summary>
        public DataTable GetUserRelationshipList(int SiteId, string PartendCode)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select AgentsId,PartendCode,SiteID,UserCode");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(SiteId));
                // Returns only direct children: rows whose PartendCode equals the given code,
                // oldest AddTime first. Grandchildren need a further call per child.
                strSql.Append(" where PartendCode=@PartendCode and SiteID=@SiteID order by AddTime");
                SqlParameter[] parameters = {
					new SqlParameter("@PartendCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = PartendCode;
                parameters[1].Value = SiteId;
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // An error returns a new DataTable with no columns and no rows, so by row count
                // callers cannot tell it from a parent with no children.
                return new DataTable();
            }
        }

        /// <summary>
        /// 更新父级编码
        /// </summary>
        public bool UpdateUser_RelationshipPartendCode(string UserCode, int SiteId, string PartendCode)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Relationship" + GeneralRoute.GetTableNumBySiteId(SiteId) + " set ");
            strSql.Append("PartendCode=@PartendCode,ModTime=@ModTime");
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@PartendCode", SqlDbType.NVarChar,30),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = PartendCode;
            // ModTime is stamped from the local clock here, and AgentsId and AddTime are left
            // untouched.
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = UserCode;
            parameters[3].Value = SiteId;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return rows > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }
        #endregion  BasicMethod
    }
}
