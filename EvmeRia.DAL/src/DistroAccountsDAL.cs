/*
 * Stores and fetches DistroAccounts rows, each identified by DistroAccountCode. Add, Update and
 * the list methods choose the table through a site id, while Delete and GetModel derive the table
 * suffix from the account code itself. A row is therefore reachable by code only when both routes
 * land on the same table. Writes return true when at least one row is affected; GetModel maps its
 * row through DataRowToModel. Database errors are logged with the SQL text and become false, null
 * or an empty DataSet, except in GetListByPage, where they reach the caller.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
	public class DistroAccountsDAL
	{
        /// <summary>
        /// Returns the instance DALFactory holds for this type. The class keeps no fields, so that
        /// instance and one made with the public constructor behave the same.
        /// </summary>
        public static DistroAccountsDAL Instance
        {
            get
            {
                return DALFactory<DistroAccountsDAL>.Instance;
            }
        }

        public DistroAccountsDAL()
        { }

        #region  BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(DistroAccountsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table comes from model.SiteId. AddTime is taken from the model, and ModTime is
            // not written here, so a new row's ModTime is left to the table's default or NULL.
            strSql.AppendFormat("insert into {0}DistroAccounts{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("DistroAccountCode,AgentsId,SiteId,AccType,UId,DistributionCode,TrueName,AccountNo,Mobile,BankName,IsDefault,AddTime)");
            strSql.Append(" values (");
            strSql.Append("@DistroAccountCode,@AgentsId,@SiteId,@AccType,@UId,@DistributionCode,@TrueName,@AccountNo,@Mobile,@BankName,@IsDefault,@AddTime)");
            // The assignments that follow fill these parameters by position. Keep the array and
            // the indexes aligned when adding a column.
            SqlParameter[] parameters = {
					new SqlParameter("@DistroAccountCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AccType", SqlDbType.TinyInt,1),
					new SqlParameter("@UId", SqlDbType.Int,4),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@AccountNo", SqlDbType.NVarChar,100),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@BankName", SqlDbType.NVarChar,100),
					new SqlParameter("@IsDefault", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
            parameters[0].Value = model.DistroAccountCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteId;
            parameters[3].Value = model.AccType;
            parameters[4].Value = model.UId;
            parameters[5].Value = model.DistributionCode;
            parameters[6].Value = model.TrueName;
            parameters[7].Value = model.AccountNo;
            parameters[8].Value = model.Mobile;
            parameters[9].Value = model.BankName;
            parameters[10].Value = model.IsDefault;
            parameters[11].Value = model.AddTime;
            // A null string property leaves its parameter unsent, so SQL Server rejects the
            // statement. The catch below turns that, like any other failure, into false.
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
        /// 更新一条数据
        /// </summary>
        public bool Update(DistroAccountsModel model)
        {
            // Rewrites only AccType, DistributionCode, TrueName, AccountNo, Mobile, BankName and
            // IsDefault, and sets ModTime from the model. AgentsId, SiteId, UId and AddTime stay
            // as stored. model.SiteId still picks the table, so it must be the site the account
            // was added under.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}DistroAccounts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("AccType=@AccType,");
            strSql.Append("DistributionCode=@DistributionCode,");
            strSql.Append("TrueName=@TrueName,");
            strSql.Append("AccountNo=@AccountNo,");
            strSql.Append("Mobile=@Mobile,");
            strSql.Append("BankName=@BankName,");
            strSql.Append("IsDefault=@IsDefault,");
            strSql.Append("ModTime=@ModTime");
            // The account code is the only key in the WHERE clause, so every row carrying that
            // code in the chosen table is changed.
            strSql.Append(" where DistroAccountCode=@DistroAccountCode");
            SqlParameter[] parameters = {
					new SqlParameter("@AccType", SqlDbType.TinyInt,1),
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@AccountNo", SqlDbType.NVarChar,100),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@BankName", SqlDbType.NVarChar,100),
					new SqlParameter("@IsDefault", SqlDbType.Bit,1),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@DistroAccountCode", SqlDbType.NVarChar, 30)};
            parameters[0].Value = model.AccType;
            parameters[1].Value = model.DistributionCode;
            parameters[2].Value = model.TrueName;
            parameters[3].Value = model.AccountNo;
            parameters[4].Value = model.Mobile;
            parameters[5].Value = model.BankName;
            parameters[6].Value = model.IsDefault;
            // The caller must set model.ModTime; this method does not fill in the current time.
            parameters[7].Value = model.ModTime;
            parameters[8].Value = model.DistroAccountCode;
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
        /// 删除一条数据
        /// </summary>
        public bool Delete(string DistroAccountCode)
        {

            // Removes the rows with this code from the table chosen by GeneralRoute.GetTableNum on
            // the code, with no site filter. It returns false both when no row had that code and
            // when the delete failed.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("delete from {0}DistroAccounts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(DistroAccountCode));
            strSql.Append(" where DistroAccountCode=@DistroAccountCode");
            SqlParameter[] parameters = {
					new SqlParameter("@DistroAccountCode", SqlDbType.NVarChar,30)			};
            parameters[0].Value = DistroAccountCode;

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
        /// 得到一个对象实体
        /// </summary>
        public DistroAccountsModel GetModel(string DistroAccountCode, int SiteId)
        {

            // Fetches one account by code, further restricted to SiteId, from the table chosen by
            // the code. A miss or an exception returns null, so callers must null-check the result
            // before use.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 DistroAccountCode,AgentsId,SiteId,AccType,UId,DistributionCode,TrueName,AccountNo,Mobile,BankName,IsDefault,AddTime,ModTime from {0}DistroAccounts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(DistroAccountCode));
            strSql.Append(" where DistroAccountCode=@DistroAccountCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@DistroAccountCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId",SqlDbType.Int,4)			};
            parameters[0].Value = DistroAccountCode;
            parameters[1].Value = SiteId;

            try
            {
                // The result is read as a single DataTable, and Rows[0] is the match that TOP 1
                // allows.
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
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public DistroAccountsModel DataRowToModel(DataRow row)
        {
            // Builds a model from one row. SQL NULLs arrive as DBNull, whose text is empty.
            // Numeric, date and flag fields therefore keep their defaults, while string fields
            // become empty strings. A null row gives an all-default model. A missing column
            // throws.
            DistroAccountsModel model = new DistroAccountsModel();
            if (row != null)
            {
                if (row["DistroAccountCode"] != null)
                {
                    model.DistroAccountCode = row["DistroAccountCode"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["AccType"] != null && row["AccType"].ToString() != "")
                {
                    model.AccType = int.Parse(row["AccType"].ToString());
                }
                if (row["UId"] != null && row["UId"].ToString() != "")
                {
                    model.UId = int.Parse(row["UId"].ToString());
                }
                if (row["DistributionCode"] != null)
                {
                    model.DistributionCode = row["DistributionCode"].ToString();
                }
                if (row["TrueName"] != null)
                {
                    model.TrueName = row["TrueName"].ToString();
                }
                if (row["AccountNo"] != null)
                {
                    model.AccountNo = row["AccountNo"].ToString();
                }
                if (row["Mobile"] != null)
                {
                    model.Mobile = row["Mobile"].ToString();
                }
                if (row["BankName"] != null)
                {
                    model.BankName = row["BankName"].ToString();
                }
                // A bit column arrives as a bool whose text is "True", hence the lower-cased
                // "true" test; "1" covers the value arriving as a number or string. Any other
                // text, such as "0" or "False", sets false, and NULL leaves the model default.
                if (row["IsDefault"] != null && row["IsDefault"].ToString() != "")
                {
                    if ((row["IsDefault"].ToString() == "1") || (row["IsDefault"].ToString().ToLower() == "true"))
                    {
                        model.IsDefault = true;
                    }
                    else
                    {
                        model.IsDefault = false;
                    }
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                // ModTime stays at the model default whenever the stored column is NULL.
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(int siteId, string strWhere)
        {
            // Returns every row of the site's table matching strWhere, inserted verbatim after
            // WHERE as SQL text. Blank or whitespace-only text adds no filter. A null strWhere
            // throws from Trim before the try block. A failure yields a DataSet with no tables.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select DistroAccountCode,AgentsId,SiteId,AccType,UId,DistributionCode,TrueName,AccountNo,Mobile,BankName,IsDefault,AddTime,ModTime ");
            strSql.AppendFormat(" FROM {0}DistroAccounts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        public DataSet GetList(int siteId, int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select ");
            // A Top of zero or less drops TOP and returns every matching row; for example, Top 5
            // gives "select  top 5 DistroAccountCode,...".
            if (Top > 0)
            {
                strSql.Append(" top " + Top.ToString());
            }
            strSql.Append(" DistroAccountCode,AgentsId,SiteId,AccType,UId,DistributionCode,TrueName,AccountNo,Mobile,BankName,IsDefault,AddTime,ModTime ");
            strSql.AppendFormat(" FROM {0}DistroAccounts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            // filedOrder must be non-empty. A blank value leaves "order by" with nothing after it,
            // the query fails, and the caught error returns an empty DataSet.
            strSql.Append(" order by " + filedOrder);
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        public DataSet GetListByPage(int siteId, string strWhere, string orderby, int startIndex, int endIndex)
        {
            // Pages through the filtered rows: ROW_NUMBER counts from 1 in the requested order,
            // and the outer WHERE keeps startIndex through endIndex inclusive. For example, 1 and
            // 20 return the first twenty rows, each with an extra Row column. This method has no
            // try/catch, so a bad orderby or strWhere, or a connection failure, raises its
            // exception to the caller instead of yielding an empty DataSet.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM ( ");
            strSql.Append(" SELECT ROW_NUMBER() OVER (");
            if (!string.IsNullOrEmpty(orderby.Trim()))
            {
                // Only the first column receives the T. prefix: "AddTime desc" becomes "T.AddTime
                // desc". A null orderby throws from Trim.
                strSql.Append("order by T." + orderby);
            }
            else
            {
                // With no order given, rows are numbered by DistributionCode descending. Rows tied
                // on it have no fixed order, so they may fall on either side of a page boundary.
                strSql.Append("order by T.DistributionCode desc");
            }
            strSql.AppendFormat(")AS Row, T.*  from {0}DistroAccounts{1} T ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            if (!string.IsNullOrEmpty(strWhere.Trim()))
            {
                // Filtering happens inside the numbered subquery, so row numbers are counted over
                // matching rows only.
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ) TT");
            strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
        }

        #endregion  BasicMethod
    }
}
