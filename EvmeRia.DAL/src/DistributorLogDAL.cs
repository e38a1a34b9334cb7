/*
 * Reads and writes rows of a DistributorLog table whose physical name joins a configured prefix,
 * the literal DistributorLog and a table number from GeneralRoute. The number comes from the site
 * id in Add, Update, GetList and the paged search, and from the log code in Delete, DeleteList and
 * GetModel. For those to reach a row that Add wrote, GetTableNum on its code must give the same
 * number as GetTableNumBySiteId on its site. Each method builds SQL text and runs it on the
 * connection string from ConfigHelper. Most log failures with the SQL text and return false or
 * null; the paged search logs and rethrows.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;

using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:DistributorLog
    /// </summary>
    public class DistributorLogDAL
    {
        #region  public static DistributorLogDAL Instance {get;}
        /// <summary>
        /// Hands back whatever DALFactory keeps for this type instead of constructing a new object.
        /// </summary>
        public static DistributorLogDAL Instance
        {
            get { return DALFactory<DistributorLogDAL>.Instance; }
        }
        #endregion

        #region  public bool Add(DistributorLogModel model)
        public bool Add(DistributorLogModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // SiteId is nullable and its Value is read outside the try block, so a model without a
            // site id throws InvalidOperationException to the caller instead of returning false.
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "DistributorLog" + GeneralRoute.GetTableNumBySiteId(model.SiteId.Value) + "(");
            strSql.Append("LogCode,AgentsId,SiteId,UId,Operator,ActionType,ActionDes,ActionTime,OpperIP)");
            strSql.Append(" values (");
            strSql.Append("@LogCode,@AgentsId,@SiteId,@UId,@Operator,@ActionType,@ActionDes,@ActionTime,@OpperIP)");
            // Values are assigned by array index below, so reordering or inserting entries here
            // means shifting every assignment that follows.
            SqlParameter[] parameters = {
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@UId", SqlDbType.Int,4),
					new SqlParameter("@Operator", SqlDbType.NVarChar,20),
					new SqlParameter("@ActionType", SqlDbType.TinyInt,1),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,500),
					new SqlParameter("@ActionTime", SqlDbType.DateTime),
					new SqlParameter("@OpperIP", SqlDbType.NVarChar,20)};
            parameters[0].Value = model.LogCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteId;
            parameters[3].Value = model.UId;
            parameters[4].Value = model.Operator;
            parameters[5].Value = model.ActionType;
            parameters[6].Value = model.ActionDes;
            parameters[7].Value = model.ActionTime;
            parameters[8].Value = model.OpperIP;

            try
            {
                // The result is the affected-row count: one inserted row gives 1 and true, and a
                // null or non-positive count gives false. Database errors are logged together with
                // the statement text and also give false.
                object obj = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (obj == null || (int)obj <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        #endregion

        #region  public bool Update(DistributorLogModel model)
        public bool Update(DistributorLogModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table is chosen from the model's current SiteId but the row is found by LogCode
            // alone. If the site maps to a different table number than the one holding the row, no
            // row matches and the method returns false.
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "DistributorLog" + GeneralRoute.GetTableNumBySiteId(model.SiteId.Value) + " set ");
            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("SiteId=@SiteId,");
            strSql.Append("UId=@UId,");
            strSql.Append("Operator=@Operator,");
            strSql.Append("ActionType=@ActionType,");
            strSql.Append("ActionDes=@ActionDes,");
            strSql.Append("ActionTime=@ActionTime,");
            strSql.Append("OpperIP=@OpperIP");
            // Every column except LogCode is overwritten, so the model must carry all current
            // values, not only the changed ones.
            strSql.Append(" where LogCode=@LogCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@UId", SqlDbType.Int,4),
					new SqlParameter("@Operator", SqlDbType.NVarChar,20),
					new SqlParameter("@ActionType", SqlDbType.TinyInt,1),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,250),
					new SqlParameter("@ActionTime", SqlDbType.DateTime),
					new SqlParameter("@OpperIP", SqlDbType.NVarChar,20),
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.UId;
            parameters[3].Value = model.Operator;
            parameters[4].Value = model.ActionType;
            parameters[5].Value = model.ActionDes;
            parameters[6].Value = model.ActionTime;
            parameters[7].Value = model.OpperIP;
            parameters[8].Value = model.LogCode;

            try
            {
                object obj = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Zero matched rows (unknown LogCode) and a caught exception both end in false, so
                // callers cannot tell them apart.
                if (obj == null || (int)obj <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        #endregion

        #region  public bool Delete(string LogCode)
        public bool Delete(string LogCode)
        {
            StringBuilder strSql = new StringBuilder();
            // The table suffix is derived from the code itself, so no site id is needed to delete.
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "DistributorLog" + GeneralRoute.GetTableNum(LogCode));
            strSql.Append(" where LogCode=@LogCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30)			};
            parameters[0].Value = LogCode;

            try
            {
                object obj = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True only when at least one row was removed; an absent code yields false.
                if (obj == null || (int)obj <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        public bool DeleteList(string LogCodelist)
        {
            StringBuilder strSql = new StringBuilder();
            // The first code is stripped of whitespace and all surrounding quote characters just
            // to pick the table; the loop below unquotes the codes it binds separately.
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "DistributorLog" + GeneralRoute.GetTableNum(LogCodelist.Split(',')[0].Trim().Trim('\'')));
            string[] codes = LogCodelist.Split(',');
            string[] names = new string[codes.Length];
            SqlParameter[] parameters = new SqlParameter[codes.Length];
            for (int i = 0; i < codes.Length; i++)
            {
                string code = codes[i].Trim();
                // The length check keeps a lone quote character as a literal code, since stripping
                // both ends would index past it.
                if (code.Length > 1 && code.StartsWith("'") && code.EndsWith("'"))
                {
                    code = code.Substring(1, code.Length - 2).Replace("''", "'");
                }
                names[i] = "@LogCode" + i;
                parameters[i] = new SqlParameter(names[i], SqlDbType.NVarChar, 30);
                parameters[i].Value = code;
            }
            strSql.Append(" where LogCode in (" + string.Join(",", names) + ")  ");
            try
            {
                object obj = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True when any listed code was deleted, even if others were not found.
                if (obj == null || (int)obj <= 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        #endregion

        #region  public DistributorLogModel GetModel(string LogCode)
        public DistributorLogModel GetModel(string LogCode)
        {
            StringBuilder strSql = new StringBuilder();
            // LogCode is expected to be unique; top 1 takes the first match if it is not.
            strSql.Append("select " + "  top 1 LogCode,AgentsId,SiteId,UId,Operator,ActionType,ActionDes,ActionTime,OpperIP");
            strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "DistributorLog" + GeneralRoute.GetTableNum(LogCode));
            strSql.Append(" where LogCode=@LogCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30)			};
            parameters[0].Value = LogCode;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // A code with no row returns null, and so does a caught exception.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// Maps a result row to a model by column name, so the row must contain all nine columns or
        /// the indexer throws. A null row gives a model with default values. SQL NULL arrives as
        /// DBNull, which passes the null checks and stringifies to an empty string. As a result,
        /// numeric and time fields keep their defaults while text fields become empty.
        /// </summary>
        public DistributorLogModel DataRowToModel(DataRow row)
        {
            EvmeRia.Core.DistributorLogModel model = new EvmeRia.Core.DistributorLogModel();
            if (row != null)
            {
                if (row["LogCode"] != null)
                {
                    model.LogCode = row["LogCode"].ToString();
                }
                // Numbers are round-tripped through strings and parsed; a non-numeric value would
                // throw FormatException here, which this method does not catch.
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["UId"] != null && row["UId"].ToString() != "")
                {
                    model.UId = int.Parse(row["UId"].ToString());
                }
                if (row["Operator"] != null)
                {
                    model.Operator = row["Operator"].ToString();
                }
                if (row["ActionType"] != null && row["ActionType"].ToString() != "")
                {
                    model.ActionType = int.Parse(row["ActionType"].ToString());
                }
                if (row["ActionDes"] != null)
                {
                    model.ActionDes = row["ActionDes"].ToString();
                }
                if (row["ActionTime"] != null && row["ActionTime"].ToString() != "")
                {
                    // The date is formatted and reparsed under the current culture.
                    model.ActionTime = DateTime.Parse(row["ActionTime"].ToString());
                }
                if (row["OpperIP"] != null)
                {
                    model.OpperIP = row["OpperIP"].ToString();
                }
            }
            return model;
        }
        #endregion

        #region  public DataTable GetList(int siteId, string strWhere)
        /// <summary>
        /// strWhere is spliced in as raw SQL text and must be a full condition without the where
        /// keyword. Empty or whitespace means all rows of the site's table, and a null strWhere
        /// throws before the try block.
        /// </summary>
        public DataTable GetList(int siteId, string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select LogCode,AgentsId,SiteId,UId,Operator,ActionType,ActionDes,ActionTime,OpperIP ");
            strSql.Append(" FROM " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "DistributorLog" + GeneralRoute.GetTableNumBySiteId(siteId));
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }
        #endregion

        #region  public DataTable GetDistributorLogListBySiteId(int siteId, string operatorName, int actionType, string startTime,
        /// <summary>
        /// Returns one page of a site's log ordered by newest action first, with record passed by
        /// reference to FYHelper.GetPageList3 alongside the page size and index. A negative
        /// actionType disables that filter, and empty or null operator and time strings disable
        /// theirs.
        /// </summary>
        public DataTable GetDistributorLogListBySiteId(int siteId, string operatorName, int actionType,
            string startTime, string endTime, int pageSize, int pageIndex, ref int record)
        {
            operatorName = FitInput.CheckStr(operatorName);
            // Null bounds become empty and embedded quotes are doubled because the times are
            // pasted into literals below.
            startTime = startTime == null ? "" : startTime.Replace("'", "''");
            endTime = endTime == null ? "" : endTime.Replace("'", "''");
            string tableNames = string.Format("{0}DistributorLog{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string columns = " LogCode,AgentsId,SiteId,UId,Operator,ActionType,ActionDes,ActionTime,OpperIP ";
            string Where = " 1=1 ";
            // The site id both picks the table number and filters rows, since one routed table may
            // hold several sites.
            Where += string.Format(" and SiteId={0}", siteId);

            if (actionType >= 0)
            {
                Where += string.Format(" and ActionType={0}", actionType);
            }

            if (operatorName.Trim().Length > 0)
            {
                // A prefix match: operatorName ab produces Operator like 'ab%'.
                Where += string.Format(" and Operator like '{0}%'   ", operatorName);
            }

            // Both bounds are inclusive. With only a start the range is open-ended upward; with
            // only an end it is open-ended downward. The strings are compared by SQL Server as
            // date literals, so they must be in a form it can convert.
            if (startTime != "" || endTime != "")
            {
                if ((startTime != "") && (endTime != ""))
                {
                    Where += " and ActionTime >='" + startTime + "' and ActionTime<='" + endTime + "'";
                }
                else if (startTime == "" && (endTime) != "")
                {
                    Where = Where + " and ActionTime<='" + endTime + "'";
                }
                else if (startTime != "" && endTime == "")
                {
                    Where = Where + " and ActionTime >='" + startTime + "'";
                }
            }
            string connectionString;
            try
            {
                connectionString = EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString;
                DataTable dt = FYHelper.GetPageList3(connectionString, tableNames, columns, Where,
                    "order by ActionTime desc", "order by LogCode desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, (GetType().ToString() + ex.ToString()));
                // Unlike the other methods, a failure here reaches the caller as an exception
                // rather than a null result.
                throw ex;
            }
        }
        #endregion



        
    }
}
