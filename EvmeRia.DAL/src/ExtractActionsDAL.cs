/*
 * Reads and writes rows of an ExtractActions table in SQL Server. Each row is keyed by
 * ExtractActionsCode, and the physical table is picked on every call by joining a configured
 * prefix, the literal ExtractActions and a table number from GeneralRoute. Writes and list queries
 * pick the table by site id, while Delete and GetModel pick it from the code itself. Every call
 * builds its SQL text in a StringBuilder, reads the connection string from ConfigHelper and runs
 * the SQL through SQLHelper, and the class keeps no state between calls. Most methods catch
 * exceptions, log them with the SQL text, and return false, an empty DataSet or null instead of
 * throwing.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:ExtractActionsDAL
    /// </summary>
    public class ExtractActionsDAL
    {
        /// <summary>
        /// Returns whatever DALFactory holds for this type. The public constructor still lets
        /// callers create separate instances directly.
        /// </summary>
        public static ExtractActionsDAL Instance
        {
            get { return DALFactory<ExtractActionsDAL>.Instance; }
        }

        #region 构造函数
        public ExtractActionsDAL()
        { }
        #endregion

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(EvmeRia.Core.ExtractActionsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The target table name is built from config and routing. For example, with a prefix
            // of t_ and a table number of 3, the statement starts "insert into
            // t_ExtractActions3(". Because the table is chosen from model.SiteId, a row written
            // here is later found by Delete or GetModel only if GetTableNum on its code routes to
            // the same table.
            strSql.AppendFormat("insert into {0}ExtractActions{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("ExtractActionsCode,AgentsId,SiteId,CommissionCashCode,UserCode,OperationName,OperationIdentity,StatusId,OperationDes,AddTime)");
            strSql.Append(" values (");
            strSql.Append("@ExtractActionsCode,@AgentsId,@SiteId,@CommissionCashCode,@UserCode,@OperationName,@OperationIdentity,@StatusId,@OperationDes,@AddTime)");
            // The array order differs from the column list; ExtractActionsCode comes last here but
            // first in the SQL. SqlParameter binds by name, so only the index assignments below
            // must match this array's positions.
            SqlParameter[] parameters = {	new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@CommissionCashCode",  SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode",  SqlDbType.NVarChar,30),
					new SqlParameter("@OperationName",  SqlDbType.NVarChar,20),
					new SqlParameter("@OperationIdentity",  SqlDbType.NVarChar,20),
					new SqlParameter("@StatusId",  SqlDbType.TinyInt,1),
					new SqlParameter("@OperationDes",  SqlDbType.NVarChar,200),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
                    new SqlParameter("@ExtractActionsCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.CommissionCashCode;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.OperationName;
            parameters[5].Value = model.OperationIdentity;
            parameters[6].Value = model.StatusId;
            parameters[7].Value = model.OperationDes;
            parameters[8].Value = model.AddTime;
            // Index 9 is ExtractActionsCode, matching the last entry of the array above, not the
            // first column of the insert.
            parameters[9].Value = model.ExtractActionsCode;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Returns true only when the insert reports at least one affected row.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                // Any database error is logged together with the SQL text, and the caller sees
                // false, the same result as zero rows affected.
                Log.Error(e, strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(EvmeRia.Core.ExtractActionsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table is chosen from model.SiteId. If SiteId is set to a value that routes to
            // another table number, the update runs against that other table.
            strSql.AppendFormat("update {0}ExtractActions{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));

            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("SiteId=@SiteId,");
            strSql.Append("CommissionCashCode=@CommissionCashCode,");
            strSql.Append("UserCode=@UserCode,");
            strSql.Append("OperationName=@OperationName,");
            strSql.Append("OperationIdentity=@OperationIdentity,");
            strSql.Append("StatusId=@StatusId,");
            strSql.Append("OperationDes=@OperationDes,");
            strSql.Append("AddTime=@AddTime");
            // The row is matched only by ExtractActionsCode. Every other column, AddTime included,
            // is overwritten with the model's values, so the model must be fully populated before
            // calling.
            strSql.Append(" where ExtractActionsCode=@ExtractActionsCode");
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@OperationName", SqlDbType.NVarChar,20),
					new SqlParameter("@OperationIdentity", SqlDbType.NVarChar,20),
					new SqlParameter("@StatusId", SqlDbType.TinyInt,1),
					new SqlParameter("@OperationDes", SqlDbType.NVarChar,200),
					new SqlParameter("@AddTime", SqlDbType.DateTime),

                    new SqlParameter("@ExtractActionsCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.CommissionCashCode;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.OperationName;
            parameters[5].Value = model.OperationIdentity;
            parameters[6].Value = model.StatusId;
            parameters[7].Value = model.OperationDes;
            parameters[8].Value = model.AddTime;
            parameters[9].Value = model.ExtractActionsCode;

            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False means either no row had this code in the routed table or the statement
                // failed. Failures are told apart only in the log.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string ExtractActionsCode)
        {

            StringBuilder strSql = new StringBuilder();
            // Unlike Add and Update, the table number here is derived from the code through
            // GetTableNum rather than from a site id.
            strSql.AppendFormat("delete from {0}ExtractActions{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ExtractActionsCode));
            strSql.Append(" where ExtractActionsCode=@ExtractActionsCode");
            SqlParameter[] parameters = {
					new SqlParameter("@ExtractActionsCode", SqlDbType.NVarChar,30)			};
            parameters[0].Value = ExtractActionsCode;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    // No matching row in the routed table gives false, not an exception.
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.ExtractActionsModel GetModel(string ExtractActionsCode)
        {

            StringBuilder strSql = new StringBuilder();
            // "top 1" limits the result to a single row even if the code appears more than once in
            // the table.
            strSql.AppendFormat("select  top 1 ExtractActionsCode,AgentsId,SiteId,CommissionCashCode,UserCode,OperationName,OperationIdentity,StatusId,OperationDes,AddTime from {0}ExtractActions{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ExtractActionsCode));
            strSql.Append(" where ExtractActionsCode=@ExtractActionsCode");
            SqlParameter[] parameters = {
					new SqlParameter("@ExtractActionsCode", SqlDbType.NVarChar,30)			};
            parameters[0].Value = ExtractActionsCode;

            EvmeRia.Core.ExtractActionsModel model = new EvmeRia.Core.ExtractActionsModel();
            // There is no catch here, unlike in the write and list methods, so anything thrown
            // while running the query reaches the caller.
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return DataRowToModel(ds.Tables[0].Rows[0]);
            }
            else
            {
                // No row with this code gives null rather than an empty model.
                return null;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.ExtractActionsModel DataRowToModel(DataRow row)
        {
            EvmeRia.Core.ExtractActionsModel model = new EvmeRia.Core.ExtractActionsModel();
            // A null row yields a model with only its default values. Each named column must exist
            // in the row, because DataRow's string indexer throws for an unknown column.
            if (row != null)
            {
                // A database NULL arrives as DBNull, which is not null and whose ToString is
                // empty, so NULL string columns become empty strings here.
                if (row["ExtractActionsCode"] != null)
                {
                    model.ExtractActionsCode = row["ExtractActionsCode"].ToString();
                }
                // Numeric columns that are NULL convert to an empty string and are skipped,
                // leaving the model's default value. Any other non-numeric text would make
                // int.Parse throw.
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["CommissionCashCode"] != null)
                {
                    model.CommissionCashCode = row["CommissionCashCode"].ToString();
                }
                if (row["UserCode"] != null)
                {
                    model.UserCode = row["UserCode"].ToString();
                }
                if (row["OperationName"] != null)
                {
                    model.OperationName = row["OperationName"].ToString();
                }
                if (row["OperationIdentity"] != null)
                {
                    model.OperationIdentity = row["OperationIdentity"].ToString();
                }
                if (row["StatusId"] != null && row["StatusId"].ToString() != "")
                {
                    // StatusId is written as a TinyInt parameter by Add and Update, and is read
                    // back here through text into an int property.
                    model.StatusId = int.Parse(row["StatusId"].ToString());
                }
                if (row["OperationDes"] != null)
                {
                    model.OperationDes = row["OperationDes"].ToString();
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The date makes a round trip through text, so ToString and DateTime.Parse
                    // both use the current culture. A culture that cannot parse its own output
                    // would make this throw.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(int siteId, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ExtractActionsCode,AgentsId,SiteId,CommissionCashCode,UserCode,OperationName,OperationIdentity,StatusId,OperationDes,AddTime ");
            strSql.AppendFormat(" FROM {0}ExtractActions{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            // strWhere is appended as raw SQL after "where", and empty or whitespace text means no
            // filter. A null strWhere throws here, before the try block.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                // On failure the returned DataSet has no tables, so callers must check
                // Tables.Count before reading Tables[0].
                return new DataSet();
            }
        }

        public DataSet GetList(int siteId, int Top, string strWhere, string fieldOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // When Top is zero or negative, there is no TOP clause and all matching rows are
            // returned. With Top = 10 the text begins "select  top 10 ExtractActionsCode,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" ExtractActionsCode,AgentsId,SiteId,CommissionCashCode,UserCode,OperationName,OperationIdentity,StatusId,OperationDes,AddTime ");
            strSql.AppendFormat(" FROM {0}ExtractActions{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // "order by" is always appended, so fieldOrder must be a non-empty column list.
            // Otherwise the statement ends in "order by ", fails, and the catch returns an empty
            // DataSet.
            strSql.Append(" order by " + fieldOrder);
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return new DataSet();
            }
        }

        #endregion  BasicMethod
        #region  ExtensionMethod
        public DataTable GetExtactActionListByCashCode(int siteId, string cashCode)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ExtractActionsCode,AgentsId,SiteId,CommissionCashCode,UserCode,OperationName,OperationIdentity,StatusId,OperationDes,AddTime ");
            strSql.AppendFormat(" FROM {0}ExtractActions{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            // Rows are filtered on both SiteId and CommissionCashCode inside the table routed by
            // the same siteId, so a cash code stored under another site is not returned.
            strSql.Append(" where SiteId=@SiteId and CommissionCashCode=@CommissionCashCode");
            SqlParameter[] parameters = {
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId", SqlDbType.Int, 8)
					};
            parameters[0].Value = cashCode;
            parameters[1].Value = siteId;
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                // Unlike GetList, which returns an empty DataSet on failure, this method returns
                // null, so callers must check for null as well as for an empty table.
                return null;
            }
        }
        #endregion  ExtensionMethod
    }
}
