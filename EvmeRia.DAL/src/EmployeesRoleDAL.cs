/*
 * Reads and writes the prefixed EmployeesRole table. Add, Update and Delete put SQL text and
 * parameters onto a SqlCommand that the caller supplies. TransAdd, TransUpdate and TransDelete
 * each open their own connection and start a transaction on one shared command. They then
 * alternate these loaders with RoleModuleDAL's permission loaders, and the parameters must be
 * cleared before each loader is called. They return 1 after a commit, -6 when a step reports too
 * few rows, and -10 when an exception is logged. GetModel and GetAllRole query through SQLHelper
 * instead, and return null on failure.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///角色表数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for roles. Add, Update and Delete only load a command; the Trans methods run
    /// them inside one transaction with the role's menu permissions.
    /// </summary>
    public class EmployeesRoleDAL
    {
        /// <summary>
        /// The Trans methods reach Add, Update and Delete through this shared instance rather than
        /// through this. The class has no fields, so the two behave alike.
        /// </summary>
        public static EmployeesRoleDAL Instance
        {
            get { return DALFactory<EmployeesRoleDAL>.Instance; }
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(ref SqlCommand cmd, EmployeesRoleModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The configured prefix is read again on every call and placed directly in front of
            // the table name.
            strSql.Append(string.Format("insert into {0}EmployeesRole(", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            // ModTime is not part of the insert, so a new role's ModTime is left to the database.
            strSql.Append("SiteID,AgentsId,Type,RoleName,RoleDesc,State,AddTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsId,@Type,@RoleName,@RoleDesc,@State,@AddTime)");
            // The identity select makes ExecuteScalar return the new Roleid; SQL Server reports it
            // as a decimal.
            strSql.Append(";select @@IDENTITY");
            // The sizes mirror the columns. Type is sent as a TinyInt, so model.Type has to fit
            // between 0 and 255 or executing the command fails.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@RoleName", SqlDbType.NVarChar,20),
					new SqlParameter("@RoleDesc", SqlDbType.NVarChar,255),
					new SqlParameter("@State", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.Type;
            parameters[3].Value = model.RoleName;
            parameters[4].Value = model.RoleDesc;
            parameters[5].Value = model.State;
            parameters[6].Value = model.AddTime;
            // Appends to the command's parameters, so calling this twice without clearing them
            // adds duplicate parameter names.
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);

        }
        /// <summary>
        /// 事务添加
        /// </summary>
        public int TransAdd(EmployeesRoleModel model, List<RoleModuleModel> rolelist)
        {
            // Stays 0 while every step succeeds, which is what lets the final check commit. Any
            // step that fails moves it to -6 or -10 instead.
            int result = 0;
            // The using block disposes the connection even if Open or BeginTransaction throws,
            // because those two calls sit outside the try.
            using (SqlConnection con = new SqlConnection())
            {
                con.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // The connection has to be open before BeginTransaction can be called on it.
                con.Open();
                // Every command below must run on this transaction, or its writes would fall
                // outside the rollback.
                SqlTransaction trans = con.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = con.CreateCommand();
                cmd.Connection = con;
                // SqlClient refuses to run a command on a connection with a pending local
                // transaction unless the command's Transaction is that transaction.
                cmd.Transaction = trans;
                try
                {
                    // Holds either the identity from ExecuteScalar or the boxed row count from
                    // ExecuteNonQuery. Both are read back through ObjectToInt on their string
                    // form.
                    object obj = null;
                    //1、添加角色表
                    cmd.Parameters.Clear();
                    // Add only fills in CommandText and the parameters; the command itself runs on
                    // the next line.
                    Instance.Add(ref cmd, model);
                    // The insert returns no rows, so the first value ExecuteScalar sees is the
                    // trailing identity select. For example, a decimal 57 becomes "57" and then
                    // 57.
                    obj = cmd.ExecuteScalar();
                    // A missing or non-positive identity means the insert failed, so nothing is
                    // written.
                    if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                    else
                    {
                        // The new Roleid is parsed again here and copied into every permission
                        // item, so the caller's list objects are changed too.
                        int rid = TypeHelper.ObjectToInt(obj.ToString().Trim());
                        //条件时必须赋值给外部变量(访问修改的闭包变量)
                        rolelist.ForEach(x => { x.RoleID = rid; });
                        //2、添加功能菜单权限表
                        foreach (RoleModuleModel item in rolelist)
                        {
                            // Each AddTrans adds its own parameters, so they are cleared first to
                            // keep one item's names from clashing with the previous item's.
                            cmd.Parameters.Clear();
                            // An empty rolelist skips this loop, and the role is committed with no
                            // permission rows.
                            RoleModuleDAL.Instance.AddTrans(ref cmd, item);
                            obj = cmd.ExecuteNonQuery();
                            // After a rollback here the loop keeps going and runs later inserts on
                            // a command whose transaction has ended; the exception that follows is
                            // caught and gives -10.
                            if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                            {
                                trans.Rollback();
                                trans = null;
                                result = -6;
                            }
                        }

                    }
                    //事务
                    if (result == 0)
                    {
                        // Reached with result 0 only when the role insert returned an identity and
                        // each permission insert affected at least one row.
                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }
                catch (Exception e)
                {
                    // The message is empty, so the log holds only the exception itself and not the
                    // SQL.
                    Log.Error(e, "");
                    result = -10;
                }
                finally
                {
                    // Rolls back anything still open, which is the exception path, because every
                    // completed path sets trans to null.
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
            // The caller receives 1 after a commit, -6 after a rollback in the method's own code,
            // or -10 after an exception.
            return result;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Update(ref SqlCommand cmd, EmployeesRoleModel model)
        {
            // Only Type, RoleName, RoleDesc, State and ModTime change. SiteID, AgentsId and
            // AddTime keep their stored values whatever the model holds.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0}EmployeesRole set ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("Type=@Type,");
            strSql.Append("RoleName=@RoleName,");
            strSql.Append("RoleDesc=@RoleDesc,");
            strSql.Append("State=@State,");
            strSql.Append("ModTime=@ModTime");
            // The role is matched by Roleid alone, whereas Delete and GetModel also require the
            // SiteID to match.
            strSql.Append(" where Roleid=@Roleid");
            SqlParameter[] parameters = {					
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@RoleName", SqlDbType.NVarChar,20),
					new SqlParameter("@RoleDesc", SqlDbType.NVarChar,255),
					new SqlParameter("@State", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@Roleid", SqlDbType.Int,4)};
            parameters[0].Value = model.Type;
            parameters[1].Value = model.RoleName;
            parameters[2].Value = model.RoleDesc;
            parameters[3].Value = model.State;
            // The caller has to set model.ModTime, because this method does not fill in a time of
            // its own.
            parameters[4].Value = model.ModTime;
            parameters[5].Value = model.Roleid;
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }
        /// <summary>
        /// Updates the role and replaces its permissions by deleting them and inserting rolelist
        /// again, all in one transaction. Return codes are the same as TransAdd. MenuList is not
        /// read.
        /// </summary>
        public int TransUpdate(EmployeesRoleModel model, List<RoleModuleModel> rolelist,string MenuList)
        {
            // Follows the same result codes as TransAdd: 0 while running, then 1, -6 or -10.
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
                    //1、修改角色表
                    cmd.Parameters.Clear();
                    Instance.Update(ref cmd, model);
                    // Affects 0 rows when no role has model.Roleid, which leads to -6 and a
                    // rollback.
                    obj = cmd.ExecuteNonQuery();
                    if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                    else
                    {
                        //2、修改功能菜单权限表
                        //先删后加
                        cmd.Parameters.Clear();
                        // The update matched on Roleid alone, but the permission delete also uses
                        // model.SiteID. A wrong SiteID therefore clears nothing, and the new
                        // permissions are inserted next to the old ones.
                        RoleModuleDAL.Instance.DelRoleModule(ref cmd, model.Roleid, model.SiteID);
                        obj = cmd.ExecuteNonQuery();
                        // A role that has no permission rows yet makes this delete affect 0 rows,
                        // which is allowed.
                        if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) < 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                        }
                        else
                        {
                            //条件时必须赋值给外部变量(访问修改的闭包变量)
                            rolelist.ForEach(x => { x.RoleID = model.Roleid; });
                            // Every item has already been given model.Roleid. An empty list
                            // commits the role with its permissions removed.
                            foreach (RoleModuleModel item in rolelist)
                            {
                                cmd.Parameters.Clear();
                                RoleModuleDAL.Instance.AddTrans(ref cmd, item);
                                obj = cmd.ExecuteNonQuery();
                                // Each permission insert must affect at least one row, or the
                                // whole update, the role row included, is rolled back.
                                if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                                {
                                    trans.Rollback();
                                    trans = null;
                                    result = -6;
                                }
                            }
                        }

                    }
                    //事务
                    if (result == 0)
                    {
                        // Commits the role update, the permission delete and all of the inserts
                        // together.
                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }

                catch (Exception e)
                {
                    Log.Error(e, "");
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
        public void Delete(ref SqlCommand cmd, int Roleid, int SiteID)
        {

            // This only loads the command; TransDelete runs it after it has removed the role's
            // permissions.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0}EmployeesRole ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            // Matching on both Roleid and SiteID means a role from another site is left in place,
            // and the command then affects 0 rows.
            strSql.Append(" where Roleid=@Roleid and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@Roleid", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = Roleid;
            parameters[1].Value = SiteID;
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }
        #endregion
        /// <summary>
        /// Deletes the permission rows first and then the role, in one transaction. Returns 1, -6
        /// or -10, the same as TransAdd.
        /// </summary>
        public int TransDelete(int Roleid, int SiteID)
        {
            // Follows the same result codes as TransAdd and TransUpdate.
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
                    //1、删除与角色关联的
                    cmd.Parameters.Clear();
                    // Permissions are removed first, and the role is deleted afterwards on the
                    // same transaction.
                    RoleModuleDAL.Instance.DelRoleModule(ref cmd, Roleid, SiteID);
                    obj = cmd.ExecuteNonQuery();
                    // A role with no permission rows makes this delete affect 0 rows, which is
                    // allowed.
                    if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) < 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                    else
                    {
                        //2、删除角色表
                        cmd.Parameters.Clear();
                        // Parameters were cleared just above, so only @Roleid and @SiteID from
                        // Delete remain on the command.
                        Instance.Delete(ref cmd, Roleid, SiteID);
                        obj = cmd.ExecuteNonQuery();
                        // Returns -6 when no role matches Roleid and SiteID, even after its
                        // permissions were deleted, because the rollback undoes that delete too.
                        if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                        }
                    }
                    //事务
                    if (result == 0)
                    {
                        // Commits both deletes together, so a role is never left without its
                        // permissions having been removed in the same step.
                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }

                catch (Exception e)
                {
                    Log.Error(e, "");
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
        /// 得到一个对象实体
        /// </summary>
        public EmployeesRoleModel GetModel(int SiteID, int Roleid)
        {

            // The parameter order is SiteID, Roleid, which is the reverse of Delete and
            // TransDelete, so callers have to pass the arguments in this order.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append(string.Format("select  top 1 Roleid,SiteID,AgentsId,Type,RoleName,RoleDesc,State,AddTime,ModTime from {0}EmployeesRole ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
                // @SiteID=SiteID is the same filter as SiteID=@SiteID. Together with Roleid it
                // picks out at most one row.
                strSql.Append(" where Roleid=@Roleid and @SiteID=SiteID");
                SqlParameter[] parameters = {					
					new SqlParameter("@Roleid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = Roleid;
                parameters[1].Value = SiteID;
                EmployeesRoleModel model = new EmployeesRoleModel();
                // SQLHelper opens its own connection here, outside any transaction from the Trans
                // methods.
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Numbers are parsed from their string form, so a value that cannot be parsed
                    // throws, and the catch turns that into null.
                    if (ds.Tables[0].Rows[0]["Roleid"] != null && ds.Tables[0].Rows[0]["Roleid"].ToString() != "")
                    {
                        model.Roleid = int.Parse(ds.Tables[0].Rows[0]["Roleid"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
                    {
                        model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AgentsId"] != null && ds.Tables[0].Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(ds.Tables[0].Rows[0]["AgentsId"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Type"] != null && ds.Tables[0].Rows[0]["Type"].ToString() != "")
                    {
                        // The TinyInt column comes back as a byte, and its text parses into the
                        // int Type property.
                        model.Type = int.Parse(ds.Tables[0].Rows[0]["Type"].ToString());
                    }
                    // A DBNull RoleName or RoleDesc becomes an empty string instead of keeping the
                    // default.
                    if (ds.Tables[0].Rows[0]["RoleName"] != null)
                    {
                        model.RoleName = ds.Tables[0].Rows[0]["RoleName"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["RoleDesc"] != null)
                    {
                        model.RoleDesc = ds.Tables[0].Rows[0]["RoleDesc"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["State"] != null && ds.Tables[0].Rows[0]["State"].ToString() != "")
                    {
                        model.State = int.Parse(ds.Tables[0].Rows[0]["State"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                    {
                        // DateTime.Parse reads the text that ToString produced under the same
                        // culture, so the value round-trips.
                        model.AddTime = DateTime.Parse(ds.Tables[0].Rows[0]["AddTime"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ModTime"] != null && ds.Tables[0].Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(ds.Tables[0].Rows[0]["ModTime"].ToString());
                    }
                    // Columns that were skipped because they were empty keep the defaults of a new
                    // EmployeesRoleModel.
                    return model;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 根据站点ID查询所有启用角色
        /// </summary>
        public DataTable GetAllRole(int SiteID)
        {
            // Returns only Roleid and RoleName for roles with State 1, that is, the site's enabled
            // roles. On an exception it returns null instead of an empty table.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only two columns are selected, so callers can read Roleid and RoleName but
                // nothing else.
                strSql.Append(string.Format("select  Roleid ,RoleName from {0}EmployeesRole ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
                strSql.Append(" where SiteID=@SiteID and State=1");
                SqlParameter[] parameters = {					                   
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};               
                parameters[0].Value = SiteID;
                EmployeesRoleModel model = new EmployeesRoleModel();
                // A site with no enabled roles gives an empty table here, not null. Null comes
                // only from the catch.
                DataTable ds = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return ds;
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return null;
            }
        }
    }
}
