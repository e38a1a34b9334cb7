/*
 * Reads and writes commission log rows in a per-site table whose name is the configured prefix,
 * "CommissionLogs" and the table number GeneralRoute gives for the site id; each method computes
 * that name from its own site id argument. A row carries an order's amounts plus three distributor
 * levels, each with its own code, commission, bonus and status columns. AddCommissionLog and
 * UpdateCommissionState use bound parameters, log failures and return false. The list queries
 * build literal WHERE text with SqlEscape for strings, then log and rethrow on failure. GetModel
 * hands its row to DataRowToModel.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 佣金记录数据访问类
    /// </summary>
    public class CommissionLogsDAL
    {
        /// <summary>
        /// 获取当前对象实体
        /// </summary>
        public static CommissionLogsDAL Instance
        {
            // Returns whatever DALFactory supplies for this type; the class keeps no fields, so
            // all state lives in the database.
            get { return DALFactory<CommissionLogsDAL>.Instance; }
        }

        /// <summary>
        ///  添加一条数据 
        /// </summary>
        public bool AddCommissionLog(CommissionLogsModel model, SqlCommand cmd = null)
        {
            // The table number comes from model.SiteId, so a model with the wrong SiteId is
            // written to another site's table.
            StringBuilder strSql = new StringBuilder();
            // The table name is formatted into the text because SQL parameters cannot stand for
            // identifiers.
            strSql.AppendFormat("insert into {0}CommissionLogs{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("AgentsId,SiteId,Osn,OrderPayFee,ProductCode,ProductPrice,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,Distribution1Code,Distribution2Code,Distribution3Code,BonusLev1,BonusLev2,BonusLev3,CommissionStatus1,CommissionStatus2,CommissionStatus3,ActionType,ActionTime,ActionDes,Operator,OperatorName)");
            strSql.Append(" values (");
            strSql.Append("@AgentsId,@SiteId,@Osn,@OrderPayFee,@ProductCode,@ProductPrice,@CommissionMode,@CommissionLev1,@CommissionLev2,@CommissionLev3,@Distribution1Code,@Distribution2Code,@Distribution3Code,@BonusLev1,@BonusLev2,@BonusLev3,@CommissionStatus1,@CommissionStatus2,@CommissionStatus3,@ActionType,@ActionTime,@ActionDes,@Operator,@OperatorName)");

            // The array order must match the assignments below index by index; adding a column
            // means updating the column list, the values list, this array and the indexes
            // together.
            SqlParameter[] param = new SqlParameter[24]
                    {
                        new SqlParameter("@AgentsId",SqlDbType.Int,4),
                        new SqlParameter("@SiteId",SqlDbType.Int,4),
                        new SqlParameter("@Osn",SqlDbType.VarChar,30),
                        new SqlParameter("@OrderPayFee",SqlDbType.Decimal,5),
                        new SqlParameter("@ProductCode",SqlDbType.VarChar,30),
                        new SqlParameter("@ProductPrice",SqlDbType.Decimal,5),
                        new SqlParameter("@CommissionMode",SqlDbType.TinyInt ,1),
                        new SqlParameter("@CommissionLev1",SqlDbType.Decimal,5),
                        new SqlParameter("@CommissionLev2",SqlDbType.Decimal,5),
                        new SqlParameter("@CommissionLev3",SqlDbType.Decimal,5),
                        new SqlParameter("@Distribution1Code",SqlDbType.NVarChar,30),
                        new SqlParameter("@Distribution2Code",SqlDbType.NVarChar,30),
                        new SqlParameter("@Distribution3Code",SqlDbType.NVarChar,30),
                        new SqlParameter("@BonusLev1",SqlDbType.Decimal,5),
                        new SqlParameter("@BonusLev2",SqlDbType.Decimal,5),
                        new SqlParameter("@BonusLev3",SqlDbType.Decimal,5),
                        new SqlParameter("@CommissionStatus1",SqlDbType.TinyInt,1),
                        new SqlParameter("@CommissionStatus2",SqlDbType.TinyInt,1),
                        new SqlParameter("@CommissionStatus3",SqlDbType.TinyInt,1),
                        new SqlParameter("@ActionType",SqlDbType.TinyInt,1),
                        new SqlParameter("@ActionTime",SqlDbType.DateTime),
                        new SqlParameter("@ActionDes",SqlDbType.NVarChar,300),
                        new SqlParameter("@Operator",SqlDbType.Int,4),
                        new SqlParameter("@OperatorName",SqlDbType.NVarChar,20)
                    };
            // Values are assigned positionally, so param[6] must stay @CommissionMode, param[20]
            // @ActionTime, and so on.
            param[0].Value = model.AgentsId;
            param[1].Value = model.SiteId;
            param[2].Value = model.Osn;
            param[3].Value = model.OrderPayFee;
            param[4].Value = model.ProductCode;
            param[5].Value = model.ProductPrice;
            param[6].Value = model.CommissionMode;
            param[7].Value = model.CommissionLev1;
            param[8].Value = model.CommissionLev2;
            param[9].Value = model.CommissionLev3;
            param[10].Value = model.Distribution1Code;
            param[11].Value = model.Distribution2Code;
            param[12].Value = model.Distribution3Code;
            param[13].Value = model.BonusLev1;
            param[14].Value = model.BonusLev2;
            param[15].Value = model.BonusLev3;
            param[16].Value = model.CommissionStatus1;
            param[17].Value = model.CommissionStatus2;
            param[18].Value = model.CommissionStatus3;
            param[19].Value = model.ActionType;
            param[20].Value = model.ActionTime;
            param[21].Value = model.ActionDes;
            param[22].Value = model.Operator;
            param[23].Value = model.OperatorName;
            // Success means at least one affected row. Any exception is logged with the SQL text
            // and becomes false, so callers cannot tell a failed insert from a thrown one.
            try
            {
                // A given command writes inside its caller's transaction.
                int i = cmd == null ? SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), param) : SQLHelper.ExecuteNonQuery(cmd, CommandType.Text, strSql.ToString(), param);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // Only the SQL text is logged, not the parameter values.
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public CommissionLogsModel GetModel(int siteId)
        {
            // Looks up by site id alone, so the result is the first row the database returns for
            // that site. The query has no ORDER BY, which means no particular log entry is picked.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 AgentsId,SiteId,Osn,OrderPayFee,ProductCode,ProductPrice,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,Distribution1Code,Distribution2Code,Distribution3Code,BonusLev1,BonusLev2,BonusLev3,CommissionStatus1,CommissionStatus2,CommissionStatus3,ActionType,ActionTime,ActionDes,Operator,OperatorName from {0}CommissionLogs{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append(" where SiteId=@SiteId");
            SqlParameter[] parameters ={ new SqlParameter("@SiteId", SqlDbType.Int, 4) };
            parameters[0].Value = siteId;

            try
            {
                // The connection string is re-read from configuration on every call rather than
                // kept by the class.
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                // An empty result and a thrown exception both return null, so null does not tell
                // the caller which one happened.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public CommissionLogsModel DataRowToModel(DataRow row)
        {
            // A new model is always returned. A null row gives one with only default values, so
            // callers cannot use null to detect a missing row.
            CommissionLogsModel model = new CommissionLogsModel();
            // Indexing a column name the row lacks throws, so the row must hold every column read
            // below, as the select lists in this class do.
            if (row != null)
            {
                // A database NULL arrives as DBNull, whose ToString() is empty, so the
                // empty-string test leaves the model's default in place instead of calling Parse.
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["Osn"] != null && row["Osn"].ToString() != "")
                {
                    model.Osn = row["Osn"].ToString();
                }
                if (row["OrderPayFee"] != null && row["OrderPayFee"].ToString() != "")
                {
                    model.OrderPayFee = decimal.Parse(row["OrderPayFee"].ToString());
                }
                if (row["ProductCode"] != null && row["ProductCode"].ToString() != "")
                {
                    model.ProductCode = row["ProductCode"].ToString();
                }
                if (row["ProductPrice"] != null && row["ProductPrice"].ToString() != "")
                {
                    model.ProductPrice = decimal.Parse(row["ProductPrice"].ToString());
                }
                if (row["CommissionMode"] != null && row["CommissionMode"].ToString() != "")
                {
                    model.CommissionMode = int.Parse(row["CommissionMode"].ToString());
                }
                if (row["CommissionLev1"] != null && row["CommissionLev1"].ToString() != "")
                {
                    model.CommissionLev1 = decimal.Parse(row["CommissionLev1"].ToString());
                }
                if (row["CommissionLev2"] != null && row["CommissionLev2"].ToString() != "")
                {
                    model.CommissionLev2 = decimal.Parse(row["CommissionLev2"].ToString());
                }
                if (row["CommissionLev3"] != null && row["CommissionLev3"].ToString() != "")
                {
                    model.CommissionLev3 = decimal.Parse(row["CommissionLev3"].ToString());
                }
                // String columns skip the empty check, so a NULL code becomes an empty string
                // rather than staying unset.
                if (row["Distribution1Code"] != null)
                {
                    model.Distribution1Code = row["Distribution1Code"].ToString();
                }
                if (row["Distribution2Code"] != null)
                {
                    model.Distribution2Code = row["Distribution2Code"].ToString();
                }
                if (row["Distribution3Code"] != null)
                {
                    model.Distribution3Code = row["Distribution3Code"].ToString();
                }
                if (row["BonusLev1"] != null && row["BonusLev1"].ToString() != "")
                {
                    model.BonusLev1 = decimal.Parse(row["BonusLev1"].ToString());
                }
                if (row["BonusLev2"] != null && row["BonusLev2"].ToString() != "")
                {
                    model.BonusLev2 = decimal.Parse(row["BonusLev2"].ToString());
                }
                if (row["BonusLev3"] != null && row["BonusLev3"].ToString() != "")
                {
                    model.BonusLev3 = decimal.Parse(row["BonusLev3"].ToString());
                }
                if (row["CommissionStatus1"] != null && row["CommissionStatus1"].ToString() != "")
                {
                    model.CommissionStatus1 = int.Parse(row["CommissionStatus1"].ToString());
                }
                if (row["CommissionStatus2"] != null && row["CommissionStatus2"].ToString() != "")
                {
                    model.CommissionStatus2 = int.Parse(row["CommissionStatus2"].ToString());
                }
                if (row["CommissionStatus3"] != null && row["CommissionStatus3"].ToString() != "")
                {
                    model.CommissionStatus3 = int.Parse(row["CommissionStatus3"].ToString());
                }
                if (row["ActionType"] != null && row["ActionType"].ToString() != "")
                {
                    model.ActionType = int.Parse(row["ActionType"].ToString());
                }
                // Each numeric and date value goes through ToString() and Parse, so both
                // conversions use the current culture.
                if (row["ActionTime"] != null && row["ActionTime"].ToString() != "")
                {
                    model.ActionTime = DateTime.Parse(row["ActionTime"].ToString());
                }
                if (row["ActionDes"] != null)
                {
                    model.ActionDes = row["ActionDes"].ToString();
                }
                if (row["Operator"] != null && row["Operator"].ToString() != "")
                {
                    model.Operator = int.Parse(row["Operator"].ToString());
                }
                if (row["OperatorName"] != null)
                {
                    model.OperatorName = row["OperatorName"].ToString();
                }
            }
            // Properties with no usable column value keep their defaults, for example 0 for
            // numbers.
            return model;
        }
        /// <summary>
        /// 根据分销商编号获取其对应的佣金
        /// </summary>
        public DataTable GetCommissionLogByDistriCode(int siteId, string distriCode, int pageSize, int pageIndex, ref int record)
        {
            // The table name is resolved from siteId the same way as in AddCommissionLog, so a
            // distributor's logs are only found in the table for the site passed here.
            string tableNames = string.Format("{0}CommissionLogs{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            string colums = " AgentsId,SiteId,Osn,OrderPayFee,ProductCode,ProductPrice,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,Distribution1Code,Distribution2Code,Distribution3Code,BonusLev1,BonusLev2,BonusLev3,CommissionStatus1,CommissionStatus2,CommissionStatus3,ActionType,ActionTime,ActionDes,Operator,OperatorName ";
            // " 1=1" gives the later clauses a base that each " and ..." can follow.
            string whereStr = " 1=1";
            whereStr += string.Format(" and SiteId={0}", siteId);
            // The same escaped code is compared against all three level columns, so a row appears
            // if the distributor sits at any level. For example, code "D7" matches a row whose
            // Distribution3Code is "D7" even when levels 1 and 2 are other distributors.
            whereStr += string.Format(" and (Distribution1Code='{0}' or Distribution2Code='{0}' or Distribution3Code='{0}')", SqlEscape(distriCode));

            try
            {
                string connectString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // Paging and the total count are done by FYHelper.GetPageList3, which writes the
                // count into record. Results are newest first by ActionTime.
                DataTable dt = FYHelper.GetPageList3(connectString, tableNames, colums, whereStr, "order by ActionTime desc", "order by ActionTime desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (System.Exception ex)
            {
                // Unlike the insert and update methods, the list queries log and then rethrow, so
                // callers must handle the exception.
                Log.Error(ex, this.GetType() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 获取待佣金调整列表
        /// </summary>
        public DataTable GetWaitAdjustCommission(int siteId, string shopName, string osn, int state, string startTime, string endTime, int pageSize, int pageIndex, ref int record)
        {
            // The Distributors table is left-joined three times, once per level code, so each row
            // gets up to three shop names. A missing distributor yields NULL rather than dropping
            // the row.
            string tableNames = string.Format("{0}CommissionLogs{1} com left join {0}Distributors{1} dis1 on dis1.DistributionCode=com.Distribution1Code left join {0}Distributors{1} dis2 on dis2.DistributionCode=com.Distribution2Code left join {0}Distributors{1} dis3 on dis3.DistributionCode=com.Distribution3Code", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            // The shop names are aliased dis1ShopName to dis3ShopName so the three joined ShopName
            // columns stay apart in the result.
            string colums = " com.AgentsId,com.SiteId,com.Osn,com.OrderPayFee,com.ProductCode,com.ProductPrice,com.CommissionMode,com.CommissionLev1,com.CommissionLev2,com.CommissionLev3,com.Distribution1Code,com.Distribution2Code,com.Distribution3Code,com.BonusLev1,com.BonusLev2,com.BonusLev3,com.CommissionStatus1,com.CommissionStatus2,com.CommissionStatus3,com.ActionType,com.ActionTime,com.ActionDes,com.Operator,com.OperatorName,dis1.ShopName dis1ShopName,dis2.ShopName dis2ShopName,dis3.ShopName dis3ShopName ";
            string whereStr = " 1=1";
            // Only rows with a non-empty Osn are listed.
            whereStr += string.Format(" and com.SiteId={0} and com.Osn !=''", siteId);
            // Null or blank-only filters add no clause. A given value is a prefix match, for
            // example "abc" becomes like 'abc%', and it matches a shop name at any of the three
            // levels.
            if ((shopName ?? "").Trim() != "")
            {
                whereStr += string.Format("  and ( dis1.ShopName like '{0}%' or dis2.ShopName like '{0}%' or dis3.ShopName like '{0}%' )", SqlEscape(shopName));
            }
            if ((osn ?? "").Trim() != "")
            {
                whereStr += string.Format(" and com.Osn like '{0}%'", SqlEscape(osn));
            }
            // state 0 keeps rows where at least one level has a non-empty code and status 0.
            // Levels with an empty code are ignored, so a row with only level 1 filled and
            // CommissionStatus1 = 0 is listed.
            if (state == 0) //等待结算状态
            {
                whereStr += string.Format(" and ((com.Distribution1Code<>'' and com.CommissionStatus1 = '{0}') or (com.Distribution2Code<>'' and com.CommissionStatus2 = '{0}') or (com.Distribution3Code<>'' and com.CommissionStatus3 = '{0}'))", state);
            }
            else
            {//已结算或者取消的状态
                // Any non-zero state is formatted as the literal 0 here, so 1, 2 and any other
                // value all select rows where some filled level has a status greater than 0.
                whereStr += string.Format(" and ((com.Distribution1Code<>'' and com.CommissionStatus1 > '{0}') or (com.Distribution2Code<>'' and com.CommissionStatus2 > '{0}') or (com.Distribution3Code<>'' and com.CommissionStatus3 > '{0}'))", 0);
            }
            // The bounds are sent as escaped string literals and converted to dates by SQL Server.
            // Both bounds are inclusive, and either one can be given alone.
            if (startTime != "" || endTime != "")
            {
                if (startTime != "" && endTime != "")
                {
                    whereStr += " and com.ActionTime >='" + SqlEscape(startTime) + "' and com.ActionTime<='" + SqlEscape(endTime) + "'";
                }
                else if (startTime == "" && endTime != "")
                {
                    whereStr += " and com.ActionTime<='" + SqlEscape(endTime) + "'";
                }
                else if (startTime != "" && endTime == "")
                {
                    whereStr += " and com.ActionTime >='" + SqlEscape(startTime) + "'";
                }
            }
            try
            {
                string connectString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // The first order clause uses the com alias and the second does not; both are
                // passed as-is to GetPageList3.
                DataTable dt = FYHelper.GetPageList3(connectString, tableNames, colums, whereStr, "order by com.ActionTime desc", "order by ActionTime desc", pageSize, pageIndex, ref record);
                return dt;
            }
            catch (System.Exception ex)
            {
                // Logged and rethrown as in GetCommissionLogByDistriCode, so callers see the
                // exception.
                Log.Error(ex, this.GetType() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 调整佣金状态(佣金结算)
        /// </summary>
        /// <param name="siteId">站点id</param>
        /// <param name="osn">订单编号</param>
        /// <param name="state">要修改的状态</param>
        /// <param name="level">等级</param>
        /// <returns></returns>
        public bool UpdateCommissionState(int siteId, string osn, int state, int level)
        {
            StringBuilder strSql = new StringBuilder();
            // The SET clause is chosen by level below, because each level keeps its status in its
            // own column.
            strSql.AppendFormat("update {0}CommissionLogs{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            SqlParameter[] param;
            // level 1, 2 or 3 picks CommissionStatus1, 2 or 3. For example, level 2 with state 1
            // runs "set CommissionStatus2=@CommissionStatus2" with the value 1.
            if (level == 1)
            {
                strSql.Append("CommissionStatus1=@CommissionStatus1");
                strSql.Append(" where SiteId=@SiteId and Osn=@Osn");
                // Each branch builds the array in the same order (status, Osn, SiteId), which lets
                // the shared assignments below fill it by index.
                param = new SqlParameter[]{
                    new SqlParameter("@CommissionStatus1",SqlDbType.TinyInt,4),
                    new SqlParameter("@Osn",SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId",SqlDbType.Int,8)};
            }
            else if (level == 2)
            {
                strSql.Append("CommissionStatus2=@CommissionStatus2");
                strSql.Append(" where SiteId=@SiteId and Osn=@Osn");
                param = new SqlParameter[]{
                    new SqlParameter("@CommissionStatus2",SqlDbType.TinyInt,4),
                    new SqlParameter("@Osn",SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId",SqlDbType.Int,8)};
            }
            else if (level == 3)
            {
                strSql.Append("CommissionStatus3=@CommissionStatus3");
                strSql.Append(" where SiteId=@SiteId and Osn=@Osn");
                param = new SqlParameter[]{
                    new SqlParameter("@CommissionStatus3",SqlDbType.TinyInt,4),
                    new SqlParameter("@Osn",SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId",SqlDbType.Int,8)};
            }
            else
            {
                // Any other level returns false without touching the database.
                return false;
            }
            // The WHERE clause matches on SiteId and Osn only, so every log row for that order on
            // the site has the chosen level's status set.
            param[0].Value = state;
            param[1].Value = osn;
            param[2].Value = siteId;
            try
            {
                // True only when at least one row changed. An unknown Osn and a failed statement
                // both give false.
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), param);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 根据状态得到其佣金列表
        /// </summary>
        /// <param name="distriCode"></param>
        /// <param name="state">佣金状态</param>
        /// <returns></returns>
        public DataTable GetDistriCommissionByDistriCodeAndState(int siteId, string distriCode, int state)
        {
            // The whole matching set is returned with no paging, unlike the two paged list methods
            // above.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" select AgentsId,SiteId,Osn,OrderPayFee,ProductCode,ProductPrice,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,Distribution1Code,Distribution2Code,Distribution3Code,BonusLev1,BonusLev2,BonusLev3,CommissionStatus1,CommissionStatus2,CommissionStatus3,ActionType,ActionTime,ActionDes,Operator,OperatorName from {0}CommissionLogs{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.AppendFormat(" where SiteId={0}", siteId);
            // Each level is checked together with its own status column. For example, code "D7"
            // with state 1 returns a row where Distribution2Code = "D7" and CommissionStatus2 = 1,
            // whatever CommissionStatus1 holds. state is an int, so it can be formatted into the
            // text directly.
            strSql.AppendFormat(" and ((Distribution1Code='{0}' and CommissionStatus1={1}) or (Distribution2Code='{0}' and CommissionStatus2={1}) or (Distribution3Code='{0}' and CommissionStatus3={1}))", SqlEscape(distriCode), state);
            try
            {
                // Called without parameters because every value is already in the SQL text.
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, this.GetType() + ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, for example
            // "a'b" becomes "a''b". Null becomes an empty string, so a null filter compares
            // against ''.
            return (value ?? "").Replace("'", "''");
        }
    }
}
