/*
 * Reads and writes commission adjustment log rows in a table whose name is the configured prefix
 * plus a number from GeneralRoute. Add, GetList and the paged search get that number from a site
 * id, while Delete, DeleteList and GetModel get it from the log code. Add, Delete, DeleteList,
 * GetModel and GetList catch database exceptions, log them with the SQL text and return false or
 * null. The paged search logs and rethrows instead. No state is kept between calls apart from what
 * ConfigHelper returns.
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
	/// 分销手续费调整记录表数据访问类
	/// </summary>
    public class DistriCommissionAdjustLogDAL
	{
        /// <summary>
        /// Hands back whatever DALFactory&lt;DistriCommissionAdjustLogDAL&gt;.Instance holds for
        /// this type.
        /// </summary>
        public static DistriCommissionAdjustLogDAL Instance
        {
            get
            {
                return DAL.DALFactory<DistriCommissionAdjustLogDAL>.Instance;
            }
        }

		/// <summary>
		/// Inserts one log row into the table chosen by the model's site id and returns true when
		/// the insert affects at least one row.
		/// </summary>
		public bool Add(DistriCommissionAdjustLogModel model)
		{
			StringBuilder strSql=new StringBuilder();
			// SiteId.Value is read here, outside the try block, so any exception from it reaches
			// the caller instead of being logged.
			strSql.AppendFormat("insert into {0}DistriCommissionAdjustLog{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(model.SiteId.Value));
			strSql.Append("LogCode,SiteId,AgentsId,UserCode,DistributorCode,BeforeAdjust,AfteAdjust,AdjustMoney,AdjustTime,AdjustReason,Operator,OperatorId,OpperIP)");
			strSql.Append(" values (");
			strSql.Append("@LogCode,@SiteId,@AgentsId,@UserCode,@DistributorCode,@BeforeAdjust,@AfteAdjust,@AdjustMoney,@AdjustTime,@AdjustReason,@Operator,@OperatorId,@OpperIP)");
			// The parameter order matches the column list above, and the values below are assigned
			// by index, so adding a column means changing the column list, this array and the
			// assignments together.
			SqlParameter[] parameters = {
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@DistributorCode", SqlDbType.NVarChar,30),
					new SqlParameter("@BeforeAdjust", SqlDbType.Decimal,5),
					new SqlParameter("@AfteAdjust", SqlDbType.Decimal,5),
					new SqlParameter("@AdjustMoney", SqlDbType.Decimal,5),
					new SqlParameter("@AdjustTime", SqlDbType.DateTime),
					new SqlParameter("@AdjustReason", SqlDbType.NVarChar,250),
					new SqlParameter("@Operator", SqlDbType.NVarChar,20),
					new SqlParameter("@OperatorId", SqlDbType.Int,8),
					new SqlParameter("@OpperIP", SqlDbType.NVarChar,20)};
			parameters[0].Value = model.LogCode;
			parameters[1].Value = model.SiteId;
			parameters[2].Value = model.AgentsId;
			parameters[3].Value = model.UserCode;
			parameters[4].Value = model.DistributorCode;
			parameters[5].Value = model.BeforeAdjust;
			parameters[6].Value = model.AfteAdjust;
			parameters[7].Value = model.AdjustMoney;
			parameters[8].Value = model.AdjustTime;
			parameters[9].Value = model.AdjustReason;
			parameters[10].Value = model.Operator;
			parameters[11].Value = model.OperatorId;
			parameters[12].Value = model.OpperIP;

            try
            {
                // ExecuteNonQuery returns the affected row count, and that count decides the
                // boolean result.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                if (rows > 0)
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
                Log.Error(ex, strSql.ToString());
                return false;
            }
		}
		/// <summary>
		/// Deletes by log code in the table numbered from the code itself, returning false when no
		/// row matched or the command failed.
		/// </summary>
		public bool Delete(string LogCode)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("delete from {0}DistriCommissionAdjustLog{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNum(LogCode));
			strSql.Append(" where LogCode=@LogCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = LogCode;

            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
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
                Log.Error(ex, strSql.ToString());
                return false;
            }
		}
		/// <summary>
		/// Takes comma-separated codes, each optionally wrapped in single quotes with inner quotes
		/// doubled, and deletes them with one IN query.
		/// </summary>
		public bool DeleteList(string LogCodelist )
		{
			StringBuilder strSql=new StringBuilder();
			// Only the first entry, trimmed of spaces and quotes, picks the table, so every code
			// in the list is deleted from that one table.
			strSql.AppendFormat("delete from {0}DistriCommissionAdjustLog{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNum(LogCodelist.Split(',')[0].Trim().Trim('\'')));
			// Empty entries such as the one in "A1,,B2" are dropped here.
			string[] codes = LogCodelist.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			SqlParameter[] parameters = new SqlParameter[codes.Length];
			StringBuilder names = new StringBuilder();
			for (int i = 0; i < codes.Length; i++)
			{
				string code = codes[i].Trim();
				// Quotes are stripped only when the code both starts and ends with one. For
				// example, 'B''2' becomes B''2 and then B'2, while an unquoted A1 is left as it
				// is.
				if (code.Length > 1 && code.StartsWith("'") && code.EndsWith("'"))
				{
					code = code.Substring(1, code.Length - 2).Replace("''", "'");
				}
				// Each code gets its own parameter, so three codes produce
				// "@LogCode0,@LogCode1,@LogCode2" inside the IN list.
				string name = "@LogCode" + i;
				if (i > 0)
				{
					names.Append(",");
				}
				names.Append(name);
				parameters[i] = new SqlParameter(name, SqlDbType.NVarChar, 30);
				parameters[i].Value = code;
			}
			strSql.Append(" where LogCode in (" + names.ToString() + ")  ");
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // The method returns true if any row was deleted, even when some of the listed
                // codes matched nothing.
                if (rows > 0)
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
                Log.Error(ex, strSql.ToString());
                return false;
            }
		}


		/// <summary>
		/// Fetches at most one row by log code. It returns null both when nothing matches and when
		/// the query fails, so callers cannot tell those cases apart.
		/// </summary>
		public DistriCommissionAdjustLogModel GetModel(string LogCode)
		{
			
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("select  top 1 LogCode,SiteId,AgentsId,UserCode,DistributorCode,BeforeAdjust,AfteAdjust,AdjustMoney,AdjustTime,AdjustReason,Operator,OperatorId,OpperIP from {0}DistriCommissionAdjustLog{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNum(LogCode));
			strSql.Append(" where LogCode=@LogCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@LogCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = LogCode;

			DistriCommissionAdjustLogModel model=new DistriCommissionAdjustLogModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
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
		/// Maps a row to a model by column name, so the row must contain all thirteen columns or
		/// the indexer throws. A null row gives a model with no fields set.
		/// </summary>
		public DistriCommissionAdjustLogModel DataRowToModel(DataRow row)
		{
			DistriCommissionAdjustLogModel model=new DistriCommissionAdjustLogModel();
			// For a database NULL the indexer returns DBNull, whose ToString is "". The numeric
			// and date checks therefore skip it and leave the model default, while string fields
			// receive "".
			if (row != null)
			{
				if(row["LogCode"]!=null)
				{
					model.LogCode=row["LogCode"].ToString();
				}
				if(row["SiteId"]!=null && row["SiteId"].ToString()!="")
				{
					model.SiteId=int.Parse(row["SiteId"].ToString());
				}
				if(row["AgentsId"]!=null && row["AgentsId"].ToString()!="")
				{
					model.AgentsId=int.Parse(row["AgentsId"].ToString());
				}
				if(row["UserCode"]!=null)
				{
					model.UserCode=row["UserCode"].ToString();
				}
				if(row["DistributorCode"]!=null)
				{
					model.DistributorCode=row["DistributorCode"].ToString();
				}
				if(row["BeforeAdjust"]!=null && row["BeforeAdjust"].ToString()!="")
				{
					// Values go through ToString and Parse, so they are converted with the current
					// culture's number and date formats.
					model.BeforeAdjust=decimal.Parse(row["BeforeAdjust"].ToString());
				}
				if(row["AfteAdjust"]!=null && row["AfteAdjust"].ToString()!="")
				{
					model.AfteAdjust=decimal.Parse(row["AfteAdjust"].ToString());
				}
				if(row["AdjustMoney"]!=null && row["AdjustMoney"].ToString()!="")
				{
					model.AdjustMoney=decimal.Parse(row["AdjustMoney"].ToString());
				}
				if(row["AdjustTime"]!=null && row["AdjustTime"].ToString()!="")
				{
					model.AdjustTime=DateTime.Parse(row["AdjustTime"].ToString());
				}
				if(row["AdjustReason"]!=null)
				{
					model.AdjustReason=row["AdjustReason"].ToString();
				}
				if(row["Operator"]!=null)
				{
					model.Operator=row["Operator"].ToString();
				}
				if(row["OperatorId"]!=null && row["OperatorId"].ToString()!="")
				{
					model.OperatorId=int.Parse(row["OperatorId"].ToString());
				}
				if(row["OpperIP"]!=null)
				{
					model.OpperIP=row["OpperIP"].ToString();
				}
			}
			return model;
		}

		/// <summary>
		/// Returns all columns from the site's table, with strWhere appended as is after "where"
		/// when it is not blank.
		/// </summary>
		public DataTable GetList(int siteId,string strWhere)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select LogCode,SiteId,AgentsId,UserCode,DistributorCode,BeforeAdjust,AfteAdjust,AdjustMoney,AdjustTime,AdjustReason,Operator,OperatorId,OpperIP ");
            strSql.AppendFormat(" FROM {0}DistriCommissionAdjustLog{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
			// The site id only selects the table here and adds no SiteId filter. A null strWhere
			// throws before the try block.
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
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

        /// <summary>
        /// 分页获取按搜索条件
        /// </summary>
        public DataTable GetDistriCommissionAdjustLogBySiteId(int siteId, string userName, string mobile, string startTime, string endTime,int pageSize, int pageIndex, ref int record)
        {
            // Name and mobile pass through FitInput.CheckStr before they are placed inside the
            // quoted LIKE patterns below.
            userName = FitInput.CheckStr(userName);
            mobile = FitInput.CheckStr(mobile);
            // Both tables use the suffix from the site id. Because of the inner join, logs whose
            // DistributorCode has no matching Distributors.DistributionCode are left out.
            string e_from = string.Format("{0}DistriCommissionAdjustLog{1} dca inner join {0}Distributors{1} dis on dca.DistributorCode=dis.DistributionCode",
                  ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));//表名
            string e_selectedFields = " dca.LogCode,dca.SiteId,dca.AgentsId,dca.UserCode,dca.DistributorCode,dca.BeforeAdjust,dca.AfteAdjust,dca.AdjustMoney,dca.AdjustTime,dca.AdjustReason,dca.Operator,dca.OperatorId,dca.OpperIP,dis.TrueName,dis.Mobile,dis.ShopName ";//读取字段

            string e_where = " 1=1 ";

            // Unlike GetList, this filters explicitly on the site id.
            e_where += string.Format(" and dca.SiteId={0}", siteId);

            if (userName.Trim().Length > 0)
            {
                // This is a prefix match, so the input "Li" becomes like 'Li%'.
                e_where += string.Format(" and dis.TrueName like '{0}%'   ", userName);
            }
            if (mobile.Trim().Length > 0)
            {
                e_where += string.Format(" and dis.Mobile like '{0}%'   ", mobile);
            }
            // A null bound becomes empty, and single quotes are doubled so the value stays one SQL
            // string literal.
            startTime = startTime == null ? "" : startTime.Replace("'", "''");
            endTime = endTime == null ? "" : endTime.Replace("'", "''");
            // Both bounds are inclusive. With only a start the query uses AdjustTime >= start,
            // with only an end it uses AdjustTime <= end, and with neither there is no time
            // filter.
            if (startTime != "" || endTime!="")
            {
                if (startTime != "" && endTime != "")
                {
                    e_where += " and dca.AdjustTime >='" + startTime + "' and dca.AdjustTime<='" + endTime + "'";

                }
                else if (startTime == "" && endTime != "")
                {
                    e_where += " and dca.AdjustTime<='"+endTime + "'";
                }
                else if (startTime != "" && endTime == "")
                {
                    e_where += " and dca.AdjustTime >='" + startTime+"'";
                }
            }

            // The two orderings, AdjustTime descending and LogCode descending, are passed to
            // FYHelper.GetPageList3 as separate arguments.
            string e_orderby = "order by dca.AdjustTime desc";
            string e_outerOrderBy = "order by LogCode desc";

            try
            {
                string database_1 = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                //获取分页的数据
                DataTable result = FYHelper.GetPageList3(database_1, e_from, e_selectedFields, e_where, e_orderby, e_outerOrderBy, pageSize, pageIndex, ref record);
                return result;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this one logs the exception and then rethrows it, so
                // the caller has to handle failures.
                Log.Error(ex, GetType().ToString() + ex.ToString());
                throw ex;
            }
        }
	}
}
