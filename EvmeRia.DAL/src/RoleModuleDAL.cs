/*
 * Records which menu modules each role may use, with one RoleModule row per grant. Every update,
 * delete and lookup is filtered by SiteID as well as by ID or RoleID. Standalone methods build
 * parameterized SQL against the prefixed table, run it through SQLHelper, and turn any exception
 * into a logged false or null. AddTrans and the SqlCommand overload of DelRoleModule execute
 * nothing. They set CommandText and append parameters on a command the caller owns, so the caller
 * supplies the connection and transaction and runs each command itself.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///角色功能模块权限表数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for the menu modules granted to a role. The ref SqlCommand methods only load
    /// the command, for EmployeesRoleDAL to run inside its transactions.
    /// </summary>
    public class RoleModuleDAL
    {
        /// <summary>
        /// The instance comes from DALFactory&lt;RoleModuleDAL&gt;, so callers use this property
        /// instead of constructing the class.
        /// </summary>
        public static RoleModuleDAL Instance
        {
            get { return DALFactory<RoleModuleDAL>.Instance; }
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(RoleModuleModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule(");
            strSql.Append("SiteID,AgentsId,RoleID,ModuleCode,Type,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsId,@RoleID,@ModuleCode,@Type,@AddTime,@ModTime)");
            // ID is not in the column list, so the insert never sets it; the other seven columns
            // are bound by index in the order declared here.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@ModuleCode", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.RoleID;
            parameters[3].Value = model.ModuleCode;
            parameters[4].Value = model.Type;
            parameters[5].Value = model.AddTime;
            parameters[6].Value = model.ModTime;
            try
            {
                // True when the insert affected a row; an exception such as a constraint violation
                // is logged and gives false.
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
        /// 事务中增加一条数据：只设置命令文本和参数
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, RoleModuleModel item)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule(");
            strSql.Append("SiteID,AgentsId,RoleID,ModuleCode,Type,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsId,@RoleID,@ModuleCode,@Type,@AddTime,@ModTime)");
            // The statement is the same insert that Add builds, so both methods must be changed
            // together if the column list changes.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@ModuleCode", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = item.SiteID;
            parameters[1].Value = item.AgentsId;
            parameters[2].Value = item.RoleID;
            parameters[3].Value = item.ModuleCode;
            // When a value is null, DBNull.Value is sent instead, which is how ADO.NET writes SQL
            // NULL; a plain null value would leave the parameter without a value to send.
            parameters[4].Value = (object)item.Type ?? DBNull.Value;
            parameters[5].Value = (object)item.AddTime ?? DBNull.Value;
            parameters[6].Value = (object)item.ModTime ?? DBNull.Value;
            // CommandText is replaced, but the parameters are appended to whatever the command
            // already holds. A command reused after an earlier load needs its Parameters cleared
            // first, or the old @SiteID and the other names stay in the collection next to the new
            // ones.
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(RoleModuleModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule set ");
            strSql.Append("AgentsId=@AgentsId,RoleID=@RoleID,ModuleCode=@ModuleCode,Type=@Type,ModTime=@ModTime");
            // SiteID appears only in the WHERE clause, so an update can never move a row to
            // another site; a wrong SiteID matches nothing and returns false.
            strSql.Append(" where ID=@ID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@ModuleCode", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.RoleID;
            parameters[2].Value = model.ModuleCode;
            parameters[3].Value = model.Type;
            parameters[4].Value = model.ModTime;
            // ID and SiteID are bound after the SET values because they appear last in the
            // statement, in the WHERE clause.
            parameters[5].Value = model.ID;
            parameters[6].Value = model.SiteID;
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
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule ");
            // ID and SiteID must both match, so an ID that belongs to another site deletes nothing
            // and returns false.
            strSql.Append(" where ID=@ID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = ID;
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
        /// 根据角色ID删除角色模块
        /// </summary>
        public bool DelRoleModule(int RoleID, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule ");
            // Removes all of the role's module rows in that site in one statement. A role that had
            // no modules affects zero rows and also returns false, so false here does not always
            // mean an error.
            strSql.Append(" where RoleID=@RoleID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = RoleID;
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
        /// 事务中根据角色ID删除角色模块：只设置命令文本和参数
        /// </summary>
        public void DelRoleModule(ref SqlCommand cmd, int RoleID, int SiteID)
        {
            // The statement matches DelRoleModule(int, int), but the row count and any error
            // surface only where the caller executes the command.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule ");
            strSql.Append(" where RoleID=@RoleID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = RoleID;
            parameters[1].Value = SiteID;
            // As in AddTrans, the parameters are appended rather than replaced, so a reused
            // command must be cleared before this call.
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public RoleModuleModel GetModel(int ID, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // With both ID and SiteID in the WHERE clause, a row is only found from its own
                // site; top 1 limits the result to a single row.
                strSql.Append("select  top 1 ID,SiteID,AgentsId,RoleID,ModuleCode,Type,AddTime,ModTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule");
                strSql.Append(" where ID=@ID and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = ID;
                parameters[1].Value = SiteID;
                RoleModuleModel model = new RoleModuleModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {
                    // A NULL column comes back as DBNull.Value, which turns into an empty string.
                    // The empty-string test skips such columns, so int.Parse and DateTime.Parse
                    // never see an empty value and the model keeps its defaults.
                    if (dt.Rows[0]["ID"] != null && dt.Rows[0]["ID"].ToString() != "")
                    {
                        model.ID = int.Parse(dt.Rows[0]["ID"].ToString());
                    }
                    if (dt.Rows[0]["SiteID"] != null && dt.Rows[0]["SiteID"].ToString() != "")
                    {
                        model.SiteID = int.Parse(dt.Rows[0]["SiteID"].ToString());
                    }
                    if (dt.Rows[0]["AgentsId"] != null && dt.Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(dt.Rows[0]["AgentsId"].ToString());
                    }
                    if (dt.Rows[0]["RoleID"] != null && dt.Rows[0]["RoleID"].ToString() != "")
                    {
                        model.RoleID = int.Parse(dt.Rows[0]["RoleID"].ToString());
                    }
                    if (dt.Rows[0]["ModuleCode"] != null && dt.Rows[0]["ModuleCode"].ToString() != "")
                    {
                        model.ModuleCode = int.Parse(dt.Rows[0]["ModuleCode"].ToString());
                    }
                    if (dt.Rows[0]["Type"] != null && dt.Rows[0]["Type"].ToString() != "")
                    {
                        model.Type = int.Parse(dt.Rows[0]["Type"].ToString());
                    }
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }
                    // The model is returned only when a row came back; otherwise the method
                    // returns null.
                    return model;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // Parse errors and query errors both end here as a logged null, which is
                // indistinguishable from a missing row.
                return null;
            }
        }

        /// <summary>
        /// 根据角色ID得到模块编码（列 ModuleCode）
        /// </summary>
        public DataTable GetModuleCodeByRoleID(int RoleID, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only the ModuleCode column is selected, so the result is a single-column table
                // rather than full rows.
                strSql.Append("select ModuleCode from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "RoleModule");
                // Codes come back in ascending order. Joining them with commas gives the list
                // format that MenusDAL.GetMenusName(string) parses into MIDs.
                strSql.Append(" where RoleID=@RoleID and SiteID=@SiteID order by ModuleCode");
                SqlParameter[] parameters = {
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = RoleID;
                parameters[1].Value = SiteID;
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // A failure returns null, while a role with no modules in this site is not an
                // error, so callers must check for null before reading Rows.
                return null;
            }
        }
        #endregion  BasicMethod
    }
}
