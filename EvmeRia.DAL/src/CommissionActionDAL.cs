/*
 * Reads and writes commission action records for an order, kept in per-site tables whose name is
 * built from the configured table prefix, "CommissionAction" and a table number routed from the
 * site id. Inserts run either on their own connection or on a command the caller passes in.
 * Lookups by site id and Osn return either one mapped model or the raw table of all matches. The
 * insert and both lookups catch database errors, log them with the SQL text and return false or
 * null instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    public class CommissionActionDAL
    {

        /// <summary>
        /// Shared instance obtained through DALFactory and created on first access.
        /// </summary>
        public static CommissionActionDAL Instance { get { return DALFactory<CommissionActionDAL>.Instance; } }

        #region  佣金连接信息

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool AddCommissionActionInfo(CommissionActionModel model, SqlCommand cmd = null)
        {
            StringBuilder strSql = new StringBuilder();
            // SiteId must hold a value, because .Value is read before the try and a null SiteId
            // therefore throws instead of being logged and returning false. The same site id both
            // picks the table and is stored in the row.
            strSql.AppendFormat("insert into {0}CommissionAction{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId.Value));
            strSql.Append("AgentsId,SiteId,UId,Osn,RealName,ActionTime,ActionDes)");
            strSql.Append(" values (");
            strSql.Append("@AgentsId,@SiteId,@UId,@Osn,@RealName,@ActionTime,@ActionDes)");
            // The values below are assigned by index, so positions 0 to 6 must stay in the same
            // order as the declarations in this array.
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@UId", SqlDbType.Int,4),
					new SqlParameter("@Osn", SqlDbType.NVarChar,30),
					new SqlParameter("@RealName", SqlDbType.NVarChar,10),
					new SqlParameter("@ActionTime", SqlDbType.DateTime),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,250)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.UId;
            parameters[3].Value = model.Osn;
            parameters[4].Value = model.RealName;
            parameters[5].Value = model.ActionTime;
            parameters[6].Value = model.ActionDes;

            try
            {
                // Returns true only when a row was inserted; any exception is logged with the SQL
                // and reported as false, not rethrown.
                // A given command writes inside its caller's transaction.
                int rows = cmd == null ? SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters) : SQLHelper.ExecuteNonQuery(cmd, CommandType.Text, strSql.ToString(), parameters);
                return rows > 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public CommissionActionModel GetModel(int siteId, string osn)
        {

            StringBuilder strSql = new StringBuilder();
            // The table is chosen from siteId, so the lookup must use the same site id the row was
            // inserted with, or the row is not found.
            strSql.AppendFormat("select  top 1 AgentsId,SiteId,UId,Osn,RealName,ActionTime,ActionDes from {0}CommissionAction{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append(" where SiteId=@SiteId and Osn=@Osn");
            SqlParameter[] parameters = {
					new SqlParameter("SiteId", SqlDbType.Int,8),
					new SqlParameter("Osn", SqlDbType.NVarChar,30)};
            parameters[0].Value = siteId;
            parameters[1].Value = osn;

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty result gives null, just as a failed query does, so callers cannot tell
                // a missing record from a database error.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is mapped; top 1 already limits the result to one row
                    // even when several actions share the same Osn.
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
        /// 得到一个对象实体
        /// </summary>
        public CommissionActionModel DataRowToModel(DataRow row)
        {
            // A null row yields a model holding only default property values rather than null.
            CommissionActionModel model = new CommissionActionModel();
            if (row != null)
            {
                // Database NULLs arrive as DBNull, whose ToString() is empty, so this empty-string
                // check leaves numeric and date properties unset for NULL columns.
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
                // Text columns have no empty check, so a NULL Osn, RealName or ActionDes becomes
                // an empty string rather than staying null.
                if (row["Osn"] != null)
                {
                    model.Osn = row["Osn"].ToString();
                }
                if (row["RealName"] != null)
                {
                    model.RealName = row["RealName"].ToString();
                }
                if (row["ActionTime"] != null && row["ActionTime"].ToString() != "")
                {
                    // The date is round-tripped through its string form, so DateTime.Parse depends
                    // on the current culture reading back what ToString produced.
                    model.ActionTime = DateTime.Parse(row["ActionTime"].ToString());
                }
                if (row["ActionDes"] != null)
                {
                    model.ActionDes = row["ActionDes"].ToString();
                }
            }
            return model;
        }
        #endregion  佣金连接信息

        /// <summary>
        /// Returns every action for the order, unlike GetModel's single row. An empty table means
        /// no matches, and null means the query failed.
        /// </summary>
        public DataTable GetDistriCommissionInfoList(int siteId, string osn)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  AgentsId,SiteId,UId,Osn,RealName,ActionTime,ActionDes from {0}CommissionAction{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append(" where SiteId=@SiteId and Osn=@Osn");
            SqlParameter[] parameters = {
					new SqlParameter("SiteId", SqlDbType.Int,8),
					new SqlParameter("Osn", SqlDbType.NVarChar,30)};
            parameters[0].Value = siteId;
            parameters[1].Value = osn;

            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }

    }
}
