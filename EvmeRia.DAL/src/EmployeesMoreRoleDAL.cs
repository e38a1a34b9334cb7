/*
 * Reads and writes rows of the EmployeesMoreRole table, whose name is prefixed at each call with
 * the configured RDBSTablePre, by building parameterised SQL text and passing it with the
 * configured connection string to SQLHelper. Add inserts, Update rewrites every column of the row
 * matching ID, and Delete and GetModel target a row only when both ID and SiteID match. No method
 * throws: each catches any exception, logs it with the SQL text, and returns 0, false or null
 * instead.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///多角色绑定关系表数据访问类
///</summary>
namespace EvmeRia.DAL
{
    public class EmployeesMoreRoleDAL
    {
        /// <summary>
        /// Callers reach the class through this property, which returns whatever DALFactory
        /// supplies for this type; the methods keep no state, so every call reads the configuration
        /// afresh.
        /// </summary>
        public static EmployeesMoreRoleDAL Instance
        {
            get { return DALFactory<EmployeesMoreRoleDAL>.Instance; }
        }

        #region  BasicMethod


        /// <summary>
        /// 增加一条数据，返回受影响的行数
        /// </summary>
        public int Add(EmployeesMoreRoleModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table prefix is read from configuration and spliced into the text; only the
            // prefix is formatted in, while every row value travels as a parameter.
            strSql.Append(string.Format("insert into {0}EmployeesMoreRole(", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("SiteID,AgentsId,UserCode,RoleName,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsId,@UserCode,@RoleName,@AddTime,@ModTime)");
            strSql.Append(";select @@IDENTITY");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,10),
					new SqlParameter("@RoleName", SqlDbType.NVarChar,20),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            // The values fill the parameter array by position, so their order must match the
            // declarations above: SiteID, AgentsId, UserCode, RoleName, AddTime, ModTime.
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.UserCode;
            parameters[3].Value = model.RoleName;
            parameters[4].Value = model.AddTime;
            parameters[5].Value = model.ModTime;
            try
            {
                // The result is the count that SQLHelper.ExecuteNonQuery reports for the
                // statement, so a successful single insert is expected to give 1.
                int row = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return row;
            }
            catch (Exception E)
            {
                // A failure is logged with the full SQL text and reported as 0, the same value a
                // caller would see if no row were affected.
                Log.Error(E, "strSql=" + strSql.ToString());
                return 0;
            }

        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(EmployeesMoreRoleModel model)
        {
            // Every column, AddTime included, is overwritten from the model, so a caller must load
            // the existing row first or the stored AddTime is replaced by whatever the model
            // holds.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0}EmployeesMoreRole set ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("SiteID=@SiteID,");
            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("UserCode=@UserCode,");
            strSql.Append("RoleName=@RoleName,");
            strSql.Append("AddTime=@AddTime,");
            strSql.Append("ModTime=@ModTime");
            // The row is matched on ID alone, unlike Delete and GetModel, which also require
            // SiteID; the model's SiteID is written as a new value, not used as a filter.
            strSql.Append(" where ID=@ID");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,10),
					new SqlParameter("@RoleName", SqlDbType.NVarChar,20),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ID", SqlDbType.Int,4)};
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.UserCode;
            parameters[3].Value = model.RoleName;
            parameters[4].Value = model.AddTime;
            parameters[5].Value = model.ModTime;
            // ID occupies the last slot because it appears last in the declared array, after the
            // six column values.
            parameters[6].Value = model.ID;
            try
            {
                int row = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Zero rows affected, meaning no row had that ID, gives false, as does any
                // exception below, so callers cannot tell the two apart.
                if (row > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID, int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0}EmployeesMoreRole ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            // Both keys must match, so for example ID 7 under SiteID 2 is left untouched by a call
            // with SiteID 3, which returns false.
            strSql.Append(" where ID=@ID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = ID;
            parameters[1].Value = SiteID;
            try
            {
                int row = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (row > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EmployeesMoreRoleModel GetModel(int ID, int SiteID)
        {

            // The builder is declared outside the try so the catch can still log whatever SQL text
            // was built before a failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Selecting only the top row means one model is returned even if several rows
                // shared an ID and SiteID.
                strSql.Append(string.Format("select  top 1 ID,SiteID,AgentsId,UserCode,RoleName,AddTime,ModTime from {0}EmployeesMoreRole ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
                strSql.Append(" where ID=@ID and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = ID;
                parameters[1].Value = SiteID;

                EmployeesMoreRoleModel model = new EmployeesMoreRoleModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty result means no matching row and yields null, the same value returned
                // on an exception.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A database NULL arrives as DBNull, whose ToString is an empty string, so
                    // each such column is skipped and the model property keeps its default value.
                    if (ds.Tables[0].Rows[0]["ID"] != null && ds.Tables[0].Rows[0]["ID"].ToString() != "")
                    {
                        model.ID = int.Parse(ds.Tables[0].Rows[0]["ID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
                    {
                        model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AgentsId"] != null && ds.Tables[0].Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(ds.Tables[0].Rows[0]["AgentsId"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["UserCode"] != null && ds.Tables[0].Rows[0]["UserCode"].ToString() != "")
                    {
                        model.UserCode = ds.Tables[0].Rows[0]["UserCode"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["RoleName"] != null && ds.Tables[0].Rows[0]["RoleName"].ToString() != "")
                    {
                        model.RoleName = ds.Tables[0].Rows[0]["RoleName"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                    {
                        // Date columns round-trip through their string form and DateTime.Parse
                        // under the current culture; a parse failure lands in the catch and the
                        // whole call returns null.
                        model.AddTime = DateTime.Parse(ds.Tables[0].Rows[0]["AddTime"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ModTime"] != null && ds.Tables[0].Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(ds.Tables[0].Rows[0]["ModTime"].ToString());
                    }
                    return model;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception E)
            {
                // Any exception, whether from the query or from parsing a column, is logged with
                // the SQL text and turned into null.
                Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
        }



        #endregion  BasicMethod


    }
}
