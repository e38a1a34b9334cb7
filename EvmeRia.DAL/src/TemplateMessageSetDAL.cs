/*
 * Reads and writes the per-site template-message settings table, whose name is the configured
 * prefix plus TemplateMessageSet; each row ties a SiteID and ListID to a ShortID, a TemplateId and
 * the SendSeller, SendDistr and SendBuyer flags. Rows are looked up by site and list and mapped
 * through DataRowToModel, and the three flag updaters change one flag per call while stamping
 * ModTime. AddTemplateMessageSetTranMessage inserts three models in one transaction, with
 * AddTemplateMessageSet only filling the shared command it executes. GetTmpId prefers a stored
 * template ID and otherwise asks WechatApi. Every method but GetTmpId and DataRowToModel catches,
 * logs and returns a fallback value instead of throwing.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using System.Collections.Generic;
using ALRITRA.ClassLibrary;
namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:TemplateMessageSet
    /// </summary>
    public class TemplateMessageSetDAL
    {
        /// <summary>
        /// Shared instance comes from DALFactory, as with the list DAL.
        /// </summary>
        public static TemplateMessageSetDAL Instance
        {
            // The class has no fields, so the shared instance carries no state from one call to
            // the next.
            get { return DALFactory<TemplateMessageSetDAL>.Instance; }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(EvmeRia.Core.TemplateMessageSetModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The SQL building sits inside the try here, so even a failure to load the RDBS config
            // is logged and reported as false.
            try
            {
                // This insert uses the configured table prefix.
                strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet(");
                strSql.Append("AgentsID,SiteID,ListID,ShortID,TemplateId,SendSeller,SendDistr,SendBuyer,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@AgentsID,@SiteID,@ListID,@ShortID,@TemplateId,@SendSeller,@SendDistr,@SendBuyer,@AddTime,@ModTime)");
                // ExecuteNonQuery discards the identity result set, so only the insert's row count
                // decides the return value.
                strSql.Append(";select @@IDENTITY");
                // Each parameter's position must match the index used in the assignments below;
                // ListID is typed TinyInt, so its value must fit in 0 to 255.
                SqlParameter[] parameters = {
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ListID", SqlDbType.TinyInt,1),
					new SqlParameter("@ShortID", SqlDbType.NVarChar,50),
					new SqlParameter("@TemplateId", SqlDbType.NVarChar,100),
					new SqlParameter("@SendSeller", SqlDbType.Bit,1),
					new SqlParameter("@SendDistr", SqlDbType.Bit,1),
					new SqlParameter("@SendBuyer", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = model.AgentsID;
                parameters[1].Value = model.SiteID;
                parameters[2].Value = model.ListID;
                parameters[3].Value = model.ShortID;
                parameters[4].Value = model.TemplateId;
                parameters[5].Value = model.SendSeller;
                parameters[6].Value = model.SendDistr;
                parameters[7].Value = model.SendBuyer;
                // AddTime and ModTime are always stamped with the server's local time here; any
                // times set on the model are ignored.
                parameters[8].Value = DateTime.Now;
                parameters[9].Value = DateTime.Now;

                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // A successful single-row insert affects exactly one row, so true means the row
                // was written.
                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged without the SQL text and reported as false.
                AooFu.Tools.Log.Error(ex + "");
                return false;
            }
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        public bool ISExist(string SiteID, int ShortID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select count(1) from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet ");
                strSql.Append(" where ShortID=@ShortID and SiteId=@SiteId");
                // SqlClient converts each value to the declared type when the command runs, so
                // SiteID must be a string holding an integer, or the call logs the error and
                // returns false.
                SqlParameter[] parameters = {
						new SqlParameter("@ShortID", SqlDbType.NVarChar,50),
                     new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
                parameters[0].Value = ShortID;
                parameters[1].Value = SiteID;

                TemplateMessageSetModel model = new TemplateMessageSetModel();
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // count(1) always yields one scalar row, even with no matches, so the converted
                // count is 0 when nothing matches.
                int cmdresult = TypeHelper.ObjectToInt(obj);
                // True when at least one row matches; duplicates count as existing too.
                if (cmdresult > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public  EvmeRia.Core.TemplateMessageSetModel GetModel(int SiteId,int ListID)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select  top 1 ID,AgentsID,SiteID,ListID,ShortID,TemplateId,SendSeller,SendDistr,SendBuyer,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet ");
                // Rows are found by site and list entry, not by their own ID, so the same ListID
                // under another site is never returned.
                strSql.Append(" where ListID=@ListID and SiteId=@SiteId");
                SqlParameter[] parameters = {
						new SqlParameter("@ListID", SqlDbType.TinyInt,1),
                     new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
                parameters[0].Value = ListID;
                parameters[1].Value = SiteId;

                TemplateMessageSetModel model = new TemplateMessageSetModel();
                 // The command produces one result set, so only Tables[0] is read.
                 DataSet dt = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Only the first row is used; with duplicate settings rows for a site and list,
                // which one comes back is not defined.
                if (dt.Tables[0].Rows.Count > 0)
                {
                    // Mapping is shared with DataRowToModel, so GetModel fills exactly the columns
                    // the select lists.
                    return DataRowToModel(dt.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.TemplateMessageSetModel DataRowToModel(DataRow row)
        {
            // A null row yields an empty model rather than null, so callers of this method cannot
            // use null to detect a missing row.
            TemplateMessageSetModel model = new TemplateMessageSetModel();
            if (row != null)
            {
                // Indexing a column the row's table lacks throws, so the row must come from a
                // query selecting all of these columns, as GetModel's does; a NULL column prints
                // as an empty string and leaves the model default, while an int column such as 42
                // becomes "42" and parses back to 42.
                if (row["ID"] != null && row["ID"].ToString() != "")
                {
                    model.ID = int.Parse(row["ID"].ToString());
                }
                if (row["AgentsID"] != null && row["AgentsID"].ToString() != "")
                {
                    model.AgentsID = int.Parse(row["AgentsID"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                if (row["ListID"] != null && row["ListID"].ToString() != "")
                {
                    model.ListID = int.Parse(row["ListID"].ToString());
                }
                // Unlike the numeric columns there is no empty check, so a NULL ShortID or
                // TemplateId becomes an empty string rather than the model's default.
                if (row["ShortID"] != null)
                {
                    model.ShortID = row["ShortID"].ToString();
                }
                if (row["TemplateId"] != null)
                {
                    model.TemplateId = row["TemplateId"].ToString();
                }
                if (row["SendSeller"] != null && row["SendSeller"].ToString() != "")
                {
                    // Bit values may arrive as "True" or "1"; anything else non-empty counts as
                    // false.
                    if ((row["SendSeller"].ToString() == "1") || (row["SendSeller"].ToString().ToLower() == "true"))
                    {
                        model.SendSeller = true;
                    }
                    else
                    {
                        model.SendSeller = false;
                    }
                }
                if (row["SendDistr"] != null && row["SendDistr"].ToString() != "")
                {
                    if ((row["SendDistr"].ToString() == "1") || (row["SendDistr"].ToString().ToLower() == "true"))
                    {
                        model.SendDistr = true;
                    }
                    else
                    {
                        model.SendDistr = false;
                    }
                }
                if (row["SendBuyer"] != null && row["SendBuyer"].ToString() != "")
                {
                    if ((row["SendBuyer"].ToString() == "1") || (row["SendBuyer"].ToString().ToLower() == "true"))
                    {
                        model.SendBuyer = true;
                    }
                    else
                    {
                        model.SendBuyer = false;
                    }
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The DateTime.Parse round trip depends on the current culture matching the
                    // one used by ToString.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 更新发货下单通知是否关闭
        /// </summary>
        public bool IsSendSeller(int siteId, int listId, int sendseller)
        {
            // The update changes every row matching the site and list, not one row by ID, and
            // stamps ModTime with the server's local time.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet set ");
            strSql.Append("SendSeller=@SendSeller,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where ListID=@ListID  and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@SendSeller", SqlDbType.Bit,1),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ListID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = sendseller;
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = listId;
            parameters[3].Value = siteId;

            try
            {
                // Only SendSeller and ModTime are written; the other flags and TemplateId keep
                // their stored values.
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text, strSql.ToString(), parameters);

                // Zero rows updated, for example when no settings row exists yet for this site and
                // list, gives false; the update never creates a row.
                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新代理商通知是否关闭
        /// </summary>
        public bool IsSendDistr(int siteId, int listId, int isdistr)
        {
            // Same shape as IsSendSeller, but only SendDistr and ModTime are written.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet set ");
            strSql.Append("SendDistr=@SendDistr,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where ListID=@ListID  and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@SendDistr", SqlDbType.Bit,1),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ListID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = isdistr;
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = listId;
            parameters[3].Value = siteId;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False when no row matches the site and list, as well as after a logged
                // exception.
                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新用户通知是否关闭
        /// </summary>
        public bool IsSendBuyer(int siteId, int listId, int sendbuyer)
        {
            // Same shape as IsSendSeller, but only SendBuyer and ModTime are written.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet set ");
            strSql.Append("SendBuyer=@SendBuyer,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where ListID=@ListID  and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@SendBuyer", SqlDbType.Bit,1),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ListID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = sendbuyer;
            parameters[1].Value = DateTime.Now;
            parameters[2].Value = listId;
            parameters[3].Value = siteId;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False when no row matches the site and list, as well as after a logged
                // exception.
                if (result > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        public int AddTemplateMessageSetTranMessage(EvmeRia.Core.TemplateMessageSetModel model1, EvmeRia.Core.TemplateMessageSetModel model2, EvmeRia.Core.TemplateMessageSetModel model3)
        {
            // Ends as 1 after a commit or -10 after a caught exception.
            int result = 0;
            SqlTransaction tran = null;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // Opening the transaction inside the using makes sure the connection is disposed
                // even when the rollback below throws.
                tran = conn.BeginTransaction("SaveToOfficialDB");
                // One command object carries all three inserts, each bound to the same connection
                // and transaction so they commit or roll back together.
                SqlCommand cmd = conn.CreateCommand();

                cmd.Connection = conn;
                cmd.Transaction = tran;
                try
                {
                    object cmdResult = null;
                    // The same command is reused for each insert, so its parameters must be
                    // cleared first or AddRange would add duplicate names.
                    cmd.Parameters.Clear();
                    // AddTemplateMessageSet only loads text and parameters into cmd; nothing
                    // reaches the database until ExecuteNonQuery on the next line.
                    TemplateMessageSetDAL.Instance.AddTemplateMessageSet(ref cmd, model1);
                    // ExecuteNonQuery returns an int row count, never null or empty, so these
                    // checks do not catch a failed insert; a database error surfaces as an
                    // exception instead.
                    cmdResult = cmd.ExecuteNonQuery();
                    if (cmdResult == null || cmdResult.ToString().Trim().Length <= 0)
                    {
                        tran.Rollback();
                        tran = null;
                        result = -6;
                    }
                    else
                    {
                        // Parameters from the first insert are still attached here, and the next
                        // AddRange reuses the same names, so this Clear must stay before it.
                        cmd.Parameters.Clear();
                        TemplateMessageSetDAL.Instance.AddTemplateMessageSet(ref cmd, model2);
                        cmdResult = cmd.ExecuteNonQuery();
                        if (cmdResult == null || cmdResult.ToString().Trim().Length <= 0)
                        {
                            tran.Rollback();
                            tran = null;
                            result = -6;
                        }

                        // Cleared again for the same reason before the third model's parameters
                        // are added.
                        cmd.Parameters.Clear();
                        TemplateMessageSetDAL.Instance.AddTemplateMessageSet(ref cmd, model3);
                        cmdResult = cmd.ExecuteNonQuery();
                        if (cmdResult == null || cmdResult.ToString().Trim().Length <= 0)
                        {
                            tran.Rollback();
                            tran = null;
                            result = -6;
                        }
                    }
                    // Every path that reaches here commits, so the -6 result set above is always
                    // replaced by 1.
                    tran.Commit();
                    tran = null;
                    result = 1;
                }
                catch (Exception ex)
                {
                    // The log entry carries no SQL text or model values, so the failing row is not
                    // recorded.
                    AooFu.Tools.Log.Error(ex, "");
                    // Any exception before Commit leaves tran set, so this rollback undoes every
                    // insert already run; for example, if the second insert throws, the first row
                    // is also removed and the result is -10.
                    tran.Rollback();
                    tran = null;
                    result = -10;
                }
                finally
                {
                    // After a commit or rollback tran is set to null, so this only fires when
                    // neither ran.
                    if (tran != null)
                    {
                        tran.Rollback();
                        tran = null;
                    }
                    // conn cannot be null inside its using block; Close runs here and the using
                    // still disposes it afterwards.
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only fills the shared command with the insert text and parameters; the caller executes
        /// it inside its transaction. Unlike Add, it keeps the model's AddTime and ModTime.
        /// </summary>
        public void AddTemplateMessageSet(ref SqlCommand cmd, EvmeRia.Core.TemplateMessageSetModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageSet(");
            strSql.Append("AgentsID,SiteID,ListID,ShortID,TemplateId,SendSeller,SendDistr,SendBuyer,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@AgentsID,@SiteID,@ListID,@ShortID,@TemplateId,@SendSeller,@SendDistr,@SendBuyer,@AddTime,@ModTime)");
            // The identity select runs as part of the batch, but the caller uses ExecuteNonQuery,
            // so the new IDs are never read.
            strSql.Append(";select @@IDENTITY");
            // A new parameter array is built on every call, so no SqlParameter object is shared
            // between the three inserts.
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ListID", SqlDbType.TinyInt,1),
					new SqlParameter("@ShortID", SqlDbType.NVarChar,50),
					new SqlParameter("@TemplateId", SqlDbType.NVarChar,100),
					new SqlParameter("@SendSeller", SqlDbType.Bit,1),
					new SqlParameter("@SendDistr", SqlDbType.Bit,1),
					new SqlParameter("@SendBuyer", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = model.AgentsID;
            parameters[1].Value = model.SiteID;
            parameters[2].Value = model.ListID;
            parameters[3].Value = model.ShortID;
            parameters[4].Value = model.TemplateId;
            parameters[5].Value = model.SendSeller;
            parameters[6].Value = model.SendDistr;
            parameters[7].Value = model.SendBuyer;
            // Both times are written as given; a default DateTime is outside the SQL datetime
            // range, so callers must set AddTime and ModTime before passing the model.
            parameters[8].Value = model.AddTime;
            parameters[9].Value = model.ModTime;
            try
            {
                // Setting CommandText replaces the previous insert's text on the reused command.
                cmd.CommandText = strSql.ToString();
                // If building the command fails, the error is only logged, and the caller then
                // runs whatever text and parameters the command already had.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());

            }
        }
        /// <summary>
        /// 获取默认模板id
        /// </summary>
        public static string GetTmpId(int siteId, int listId, string shortId, string accToken)
        {
            // Stays empty only if neither the table nor WechatApi supplies a value.
            string tmpId = "";
            try
            {
                //查询数据库中是否含有模板
                string sql = string.Format("select TemplateId  from {0}TemplateMessageSet where ListID=@ListID and ShortID=@ShortID and siteid=@SiteID and isnull(TemplateId,'')<>'' ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The query's isnull filter skips rows whose TemplateId is NULL or empty, so only
                // rows holding some text reach the checks below.
                SqlParameter[] parameters = {
					new SqlParameter("@ListID", SqlDbType.Int,4),
					new SqlParameter("@ShortID", SqlDbType.NVarChar,50),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = listId;
                // A null shortId is matched as an empty string, but the null itself is still
                // passed to the fallback lookup.
                parameters[1].Value = shortId ?? "";
                parameters[2].Value = siteId;
                // Only the first returned row is read; with several matching rows, which one that
                // is is not defined.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sql, parameters);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The SQL filter does not trim, so an ID made only of spaces still comes back;
                    // trimming it here sends that case to the fallback.
                    if (TypeHelper.To_String(dt.Rows[0][0], "").Trim().Length>0)
                    {
                        // For example, a stored " T1 " is returned as "T1".
                        tmpId = TypeHelper.To_String(dt.Rows[0][0], "").Trim();
                    }
                    else
                    {
                        // The value from WechatApi is returned as is and is not stored in the
                        // table here, so later calls for the same site and list repeat the lookup.
                        tmpId = WechatApi.GetTemplateId(accToken, shortId);
                    }
                }
                else
                {
                    // Also reached when the query returns no rows, which covers a missing settings
                    // row as well as one with an empty TemplateId.
                    tmpId = WechatApi.GetTemplateId(accToken, shortId);
                }
                return tmpId; 
            }
            catch (Exception ex)
            {
                // Unlike the other methods, errors here are logged and then thrown on, so callers
                // must handle exceptions from both the query and WechatApi.
                AooFu.Tools.Log.Error(ex, ex.ToString());
                // The rethrow resets the stack trace, but the log line above already holds the
                // full exception.
                throw ex;
            }
        }
    }
}
