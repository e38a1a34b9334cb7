/*
 * Reads and writes back-office employee rows in the Employees table, using the table prefix and
 * main-database connection from ConfigHelper.GetRDBSConfig(). The private Add, Update and
 * DeleteByRoleIDList only load SQL text and parameters into a caller's command. TransAdd and
 * TransUpdate run them in turn on one connection and one named transaction, so all role rows of a
 * change are committed or rolled back together. The single-statement methods go through SQLHelper,
 * log failures with Log.Error, and return null, false or 0 instead of throwing. DataRowToModel
 * turns each selected row into an EmployeesModel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///员工表(用于登录管理平台)数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for back-office staff. A member of staff holds one row per role: the rows
    /// share UserCode, LoginName and MaxNum (the number UserCode is made from) and differ in
    /// RoleId. The Trans methods return 1 on success, -6 when a statement changed no row and -10
    /// on an exception, like EmployeesRoleDAL.
    /// </summary>
    public class EmployeesDAL
    {
        public static EmployeesDAL Instance
        {
            get { return DALFactory<EmployeesDAL>.Instance; }
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        private void Add(ref SqlCommand cmd, EmployeesModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table name is the prefix plus 'Employees', for example 'bsp_Employees' with
            // prefix bsp_; it is read through GetRDBSConfig on every call.
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees(");
            strSql.Append("SiteID,AgentsId,RoleId,UserCode,MaxNum,Type,State,LoginName,PassWord,TrueName,Tel,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsId,@RoleId,@UserCode,@MaxNum,@Type,@State,@LoginName,@PassWord,@TrueName,@Tel,@AddTime,@ModTime)");
            // The order of this array must match the index assignments below.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RoleId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@MaxNum", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@State", SqlDbType.Int,4),
					new SqlParameter("@LoginName", SqlDbType.NVarChar,30),
					new SqlParameter("@PassWord", SqlDbType.NVarChar,32),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@Tel", SqlDbType.NVarChar,20),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsId;
            // Values that may be null are sent as DBNull.Value, because a parameter whose Value is
            // null counts as not supplied and the insert fails.
            parameters[2].Value = (object)model.RoleId ?? DBNull.Value;
            parameters[3].Value = (object)model.UserCode ?? DBNull.Value;
            parameters[4].Value = (object)model.MaxNum ?? DBNull.Value;
            parameters[5].Value = model.Type;
            parameters[6].Value = model.State;
            parameters[7].Value = (object)model.LoginName ?? DBNull.Value;
            parameters[8].Value = (object)model.PassWord ?? DBNull.Value;
            parameters[9].Value = (object)model.TrueName ?? DBNull.Value;
            parameters[10].Value = (object)model.Tel ?? DBNull.Value;
            // AddTime and ModTime come from the model; nothing here stamps the current time.
            parameters[11].Value = (object)model.AddTime ?? DBNull.Value;
            parameters[12].Value = (object)model.ModTime ?? DBNull.Value;
            // Only the text and parameters are set. The caller must clear cmd.Parameters first, or
            // the second row would add duplicate parameter names and fail.
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// 事务添加员工的各角色行
        /// </summary>
        public int TransAdd(List<EmployeesModel> modellist)
        {
            // 0 means still running. It ends as 1, -6 or -10, and only a value still at 0 after
            // the loop allows the commit.
            int result = 0;
            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                con.Open();
                SqlTransaction trans = con.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = con.CreateCommand();
                cmd.Connection = con;
                // SqlClient requires a command on a connection with an open local transaction to
                // carry that transaction, or ExecuteNonQuery throws.
                cmd.Transaction = trans;
                try
                {
                    object obj = null;
                    foreach (EmployeesModel item in modellist)
                    {
                        // Every row reuses the same command, so the previous row's parameters are
                        // removed first.
                        cmd.Parameters.Clear();
                        Add(ref cmd, item);
                        obj = cmd.ExecuteNonQuery();
                        // ExecuteNonQuery returns the number of rows affected, so an insert
                        // reporting 0 rows stops the loop with -6.
                        if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                        {
                            // Rolled back here and trans cleared, so finally does not roll back a
                            // second time.
                            trans.Rollback();
                            trans = null;
                            result = -6;
                            break;
                        }
                    }
                    //事务
                    if (result == 0)
                    {
                        // An empty modellist skips the loop and commits nothing, and the method
                        // still returns 1.
                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }
                catch (Exception e)
                {
                    // The catch does not roll back; trans is still set on this path, so finally
                    // does it. The logged text is the last statement attempted.
                    Log.Error(e, "strSql=" + cmd.CommandText);
                    result = -10;
                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (con != null)
                    {
                        con.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        private void Update(ref SqlCommand cmd, EmployeesModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees set ");
            // SiteID and AddTime are not in the set list, so they keep their stored values.
            strSql.Append("AgentsId=@AgentsId,RoleId=@RoleId,UserCode=@UserCode,MaxNum=@MaxNum,Type=@Type,State=@State,LoginName=@LoginName,PassWord=@PassWord,TrueName=@TrueName,Tel=@Tel,ModTime=@ModTime");
            // Matching SiteID as well as Id means a row of another site stays unchanged and
            // reports 0 rows.
            strSql.Append(" where Id=@Id and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RoleId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@MaxNum", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@State", SqlDbType.Int,4),
					new SqlParameter("@LoginName", SqlDbType.NVarChar,30),
					new SqlParameter("@PassWord", SqlDbType.NVarChar,32),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@Tel", SqlDbType.NVarChar,20),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@Id", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = (object)model.RoleId ?? DBNull.Value;
            parameters[2].Value = (object)model.UserCode ?? DBNull.Value;
            parameters[3].Value = (object)model.MaxNum ?? DBNull.Value;
            parameters[4].Value = model.Type;
            parameters[5].Value = model.State;
            parameters[6].Value = (object)model.LoginName ?? DBNull.Value;
            parameters[7].Value = (object)model.PassWord ?? DBNull.Value;
            parameters[8].Value = (object)model.TrueName ?? DBNull.Value;
            parameters[9].Value = (object)model.Tel ?? DBNull.Value;
            parameters[10].Value = (object)model.ModTime ?? DBNull.Value;
            // Id and SiteID come last because they only feed the where clause.
            parameters[11].Value = model.Id;
            parameters[12].Value = model.SiteID;
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// 删除员工不在 RoleIDList 中的角色行（非数字的项被忽略，没有数字时删除全部）
        /// </summary>
        private void DeleteByRoleIDList(ref SqlCommand cmd, int SiteID, string UserCode, string RoleIDList)
        {
            // For example, RoleIDList '3, x,5' keeps 3 and 5, while null or '' yields no IDs.
            List<int> rids = new List<int>();
            foreach (string item in (RoleIDList ?? "").Split(','))
            {
                int rid;
                if (int.TryParse(item.Trim(), out rid))
                {
                    rids.Add(rid);
                }
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees");
            strSql.Append(" where SiteID=@SiteID and UserCode=@UserCode");
            // One parameter per ID keeps the values out of the SQL text; the first two slots hold
            // SiteID and UserCode.
            string[] names = new string[rids.Count];
            SqlParameter[] parameters = new SqlParameter[rids.Count + 2];
            parameters[0] = new SqlParameter("@SiteID", SqlDbType.Int, 4);
            parameters[1] = new SqlParameter("@UserCode", SqlDbType.NVarChar, 30);
            parameters[0].Value = SiteID;
            parameters[1].Value = (object)UserCode ?? DBNull.Value;
            for (int i = 0; i < rids.Count; i++)
            {
                names[i] = "@Rid" + i;
                parameters[i + 2] = new SqlParameter(names[i], SqlDbType.Int, 4);
                parameters[i + 2].Value = rids[i];
            }
            if (rids.Count > 0)
            {
                // With IDs 3 and 5 the statement ends 'and RoleId not in(@Rid0,@Rid1)'. With no
                // IDs it removes every row of that UserCode in the site.
                strSql.Append(" and RoleId not in(" + string.Join(",", names) + ")");
            }
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// 事务更新：RoleIDList 为员工现有角色的逗号分隔 ID，不在其中的角色行被删除；
        /// 列表中 Id 大于 0 的行被更新，其余作为新角色行添加
        /// </summary>
        public int TransUpdate(List<EmployeesModel> modellist, string RoleIDList)
        {
            if (modellist == null || modellist.Count == 0)
            {
                // An empty list returns -6 before any connection is opened, unlike TransAdd.
                return -6;
            }
            int result = 0;
            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                con.Open();
                SqlTransaction trans = con.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = con.CreateCommand();
                cmd.Connection = con;
                cmd.Transaction = trans;
                try
                {
                    object obj = null;
                    //1、删除不在 RoleIDList 中的角色行
                    cmd.Parameters.Clear();
                    // SiteID and UserCode come from the first row only, so every row in modellist
                    // must belong to the same employee and site.
                    DeleteByRoleIDList(ref cmd, modellist[0].SiteID, modellist[0].UserCode, RoleIDList);
                    // The delete count is not checked, because removing no rows is normal when no
                    // role was dropped.
                    cmd.ExecuteNonQuery();
                    //2、更新或添加角色行
                    foreach (EmployeesModel item in modellist)
                    {
                        cmd.Parameters.Clear();
                        // Id above 0 marks an existing role row to update; 0 or below inserts a
                        // new one. If the delete above already removed that row because its RoleId
                        // is missing from RoleIDList, the update reports 0 rows and the whole
                        // change rolls back with -6.
                        if (item.Id > 0)
                        {
                            Update(ref cmd, item);
                        }
                        else
                        {
                            Add(ref cmd, item);
                        }
                        obj = cmd.ExecuteNonQuery();
                        if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                            break;
                        }
                    }
                    //事务
                    if (result == 0)
                    {
                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }
                catch (Exception e)
                {
                    // As in TransAdd, the rollback for this path happens in finally.
                    Log.Error(e, "strSql=" + cmd.CommandText);
                    result = -10;
                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (con != null)
                    {
                        con.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int Id, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees ");
            strSql.Append(" where Id=@Id and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@Id", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = Id;
            parameters[1].Value = SiteID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False both when no row matched Id within SiteID and when the statement threw.
                return rows > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 根据id获取实体
        /// </summary>
        public EmployeesModel GetModel(int Id, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select  top 1 Id,SiteID,AgentsId,RoleId,UserCode,MaxNum,Type,State,LoginName,PassWord,TrueName,Tel,AddTime,ModTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees");
                strSql.Append(" where Id=@Id and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@Id", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = Id;
                parameters[1].Value = SiteID;
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No row gives null, and so does an exception after logging, so callers cannot
                // tell the two apart.
                if (dt.Rows.Count > 0)
                {
                    return DataRowToModel(dt.Rows[0]);
                }
                else
                {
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
        /// 根据登录名获取员工的各角色行
        /// </summary>
        public List<EmployeesModel> GetModelByLoginName(int SiteID, string LoginName)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select Id,SiteID,AgentsId,RoleId,UserCode,MaxNum,Type,State,LoginName,PassWord,TrueName,Tel,AddTime,ModTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees");
                // Ordered by Id so the employee's role rows come back in a stable order.
                strSql.Append(" where SiteID=@SiteID and LoginName=@LoginName order by Id");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@LoginName", SqlDbType.NVarChar,30)};
                parameters[0].Value = SiteID;
                parameters[1].Value = LoginName;
                List<EmployeesModel> list = new List<EmployeesModel>();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                foreach (DataRow row in dt.Rows)
                {
                    list.Add(DataRowToModel(row));
                }
                // No match gives an empty list; null is returned only after an exception.
                return list;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 根据登录名和角色获取员工
        /// </summary>
        public EmployeesModel GetModelByRid(int SiteID, string LoginName, int RoleID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select  top 1 Id,SiteID,AgentsId,RoleId,UserCode,MaxNum,Type,State,LoginName,PassWord,TrueName,Tel,AddTime,ModTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees");
                // If several rows share SiteID, LoginName and RoleId, top 1 without an order
                // returns any one of them.
                strSql.Append(" where SiteID=@SiteID and LoginName=@LoginName and RoleId=@RoleId");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@LoginName", SqlDbType.NVarChar,30),
					new SqlParameter("@RoleId", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                parameters[1].Value = LoginName;
                parameters[2].Value = RoleID;
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {
                    return DataRowToModel(dt.Rows[0]);
                }
                else
                {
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
        /// 获取站点最大的员工编号（MaxNum），没有员工时为 0
        /// </summary>
        public int GetMaxUserCode(int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            // Takes the maximum of MaxNum, the number UserCode is built from, not of UserCode
            // itself; max over no rows returns SQL NULL.
            strSql.Append("select max(MaxNum) from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees");
            strSql.Append(" where SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = SiteID;
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return TypeHelper.ObjectToInt(obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // An exception also gives 0, the same value as a site with no employees.
                return 0;
            }
        }

        /// <summary>
        /// 检查登录名是否已存在
        /// </summary>
        public bool CheckLoginNameIsExit(int SiteID, string LoginName)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts role rows, so an employee with three roles gives 3; only whether the count is
            // above 0 matters.
            strSql.Append("select count(1) from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Employees");
            strSql.Append(" where SiteID=@SiteID and LoginName=@LoginName");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@LoginName", SqlDbType.NVarChar,30)};
            parameters[0].Value = SiteID;
            parameters[1].Value = LoginName;
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return TypeHelper.ObjectToInt(obj) > 0;
            }
            catch (Exception ex)
            {
                // A failed query reports the name as not taken.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 由DataRow得到一个对象实体
        /// </summary>
        private EmployeesModel DataRowToModel(DataRow row)
        {
            EmployeesModel model = new EmployeesModel();
            // A DataRow indexer returns DBNull.Value, not null, for SQL NULL, and its text is
            // empty, so the empty-string test is what skips NULL columns. A column missing from
            // the select throws ArgumentException, which the calling methods catch and log.
            if (row["Id"] != null && row["Id"].ToString() != "")
            {
                model.Id = int.Parse(row["Id"].ToString());
            }
            if (row["SiteID"] != null && row["SiteID"].ToString() != "")
            {
                model.SiteID = int.Parse(row["SiteID"].ToString());
            }
            if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
            {
                model.AgentsId = int.Parse(row["AgentsId"].ToString());
            }
            if (row["RoleId"] != null && row["RoleId"].ToString() != "")
            {
                model.RoleId = int.Parse(row["RoleId"].ToString());
            }
            if (row["UserCode"] != null)
            {
                // String columns have no empty test, so a NULL becomes '' rather than null.
                model.UserCode = row["UserCode"].ToString();
            }
            if (row["MaxNum"] != null && row["MaxNum"].ToString() != "")
            {
                model.MaxNum = int.Parse(row["MaxNum"].ToString());
            }
            if (row["Type"] != null && row["Type"].ToString() != "")
            {
                model.Type = int.Parse(row["Type"].ToString());
            }
            if (row["State"] != null && row["State"].ToString() != "")
            {
                model.State = int.Parse(row["State"].ToString());
            }
            if (row["LoginName"] != null)
            {
                model.LoginName = row["LoginName"].ToString();
            }
            if (row["PassWord"] != null)
            {
                model.PassWord = row["PassWord"].ToString();
            }
            if (row["TrueName"] != null)
            {
                model.TrueName = row["TrueName"].ToString();
            }
            if (row["Tel"] != null)
            {
                model.Tel = row["Tel"].ToString();
            }
            if (row["AddTime"] != null && row["AddTime"].ToString() != "")
            {
                // The value passes through its text form in the current culture, so fractions of a
                // second are lost.
                model.AddTime = DateTime.Parse(row["AddTime"].ToString());
            }
            if (row["ModTime"] != null && row["ModTime"].ToString() != "")
            {
                model.ModTime = DateTime.Parse(row["ModTime"].ToString());
            }
            return model;
        }
        #endregion  BasicMethod
    }
}
