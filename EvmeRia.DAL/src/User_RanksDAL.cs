/*
 * Reads and writes the rows of the prefixed User_Ranks table. Each row is one member rank of a
 * site, with a title, a weight, an avatar, turnover and trading-count figures, a VIP price and
 * timestamps. Every method builds its SQL with the table prefix read from
 * ConfigHelper.GetRDBSConfig() at call time, binds values as SqlParameter objects, and runs the
 * command through SQLHelper on the configured connection string. Reads either return DataTables as
 * they come or turn rows into User_RanksModel objects, through DataRowToModel or the matching
 * inline mapping in GetModel. Apart from DataRowToModel, each database method catches every
 * exception, logs it together with its SQL, and returns 0, false or null instead of throwing.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using System.Collections.Generic;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 会员等级积分设置
    /// </summary>
    public class User_RanksDAL
    {
        /// <summary>
        /// Callers reach these methods through this property, which hands back whatever instance
        /// DALFactory keeps for this type; the class holds no fields, so all state comes from the
        /// configuration and the arguments of each call.
        /// </summary>
        public static User_RanksDAL Instance
        {
            get
            {
                return DALFactory<User_RanksDAL>.Instance;
            }
        }



        #region  BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(EvmeRia.Core.User_RanksModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The prefix is read from configuration on every call, so the final table name is the
            // prefix followed by User_Ranks, for example a prefix of "ev_" gives ev_User_Ranks.
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks");
            // UserRd is not in the column list, so the insert never sets the rank key; the model's
            // UserRd value is ignored here.
            strSql.Append("(AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@AgentsID,@SiteID,@Title,@LevelWeight,@Avatar,@Turnover,@TradingTimes,@VipPrice,@AddTime,@ModTime)");
            // The array positions must match the indexes assigned below, so adding or removing a
            // column means changing the SQL text, this array and the assignments together.
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,30),
					new SqlParameter("@LevelWeight", SqlDbType.Int,4),
					new SqlParameter("@Avatar", SqlDbType.NVarChar,255),
					new SqlParameter("@Turnover", SqlDbType.Decimal,5),
					new SqlParameter("@TradingTimes", SqlDbType.Int,4),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = model.AgentsID;
            parameters[1].Value = model.SiteID;
            parameters[2].Value = model.Title;
            parameters[3].Value = model.LevelWeight;
            parameters[4].Value = model.Avatar;
            parameters[5].Value = model.Turnover;
            parameters[6].Value = model.TradingTimes;
            parameters[7].Value = model.VipPrice;
            parameters[8].Value = model.AddTime;
            parameters[9].Value = model.ModTime;
            try
            {
                // The result is the affected-row count reported by ExecuteNonQuery, which is 1
                // when the single insert succeeds, not the key of the new row.
                int intResult = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return intResult;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // Any failure, such as a connection or constraint error, is logged with the SQL
                // and reported as 0, the same value a caller would read as "nothing inserted".
                return 0;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(EvmeRia.Core.User_RanksModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // Every listed column is overwritten from the model, so a caller must load the full
            // row first (for example with GetModel) and change only what it needs, or unset model
            // fields overwrite stored values.
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks set ");
            strSql.Append("AgentsID=@AgentsID,");
            strSql.Append("SiteID=@SiteID,");
            strSql.Append("Title=@Title,");
            strSql.Append("LevelWeight=@LevelWeight,");
            strSql.Append("Avatar=@Avatar,");
            strSql.Append("Turnover=@Turnover,");
            strSql.Append("TradingTimes=@TradingTimes,");
            strSql.Append("VipPrice=@VipPrice,");
            // AddTime is left out of the SET list, so an update keeps the original creation time
            // and only ModTime changes.
            strSql.Append("ModTime=@ModTime");
            // The row is matched on UserRd alone; SiteID from the model is written as a value, not
            // used as a filter, unlike Delete and GetModel, which also require the site.
            strSql.Append(" where UserRd=@UserRd");
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,30),
					new SqlParameter("@LevelWeight", SqlDbType.Int,4),
					new SqlParameter("@Avatar", SqlDbType.NVarChar,255),
					new SqlParameter("@Turnover", SqlDbType.Decimal,5),
					new SqlParameter("@TradingTimes", SqlDbType.Int,4),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@UserRd", SqlDbType.Int,4)};
            parameters[0].Value = model.AgentsID;
            parameters[1].Value = model.SiteID;
            parameters[2].Value = model.Title;
            parameters[3].Value = model.LevelWeight;
            parameters[4].Value = model.Avatar;
            parameters[5].Value = model.Turnover;
            parameters[6].Value = model.TradingTimes;
            parameters[7].Value = model.VipPrice;
            parameters[8].Value = model.ModTime;
            parameters[9].Value = model.UserRd;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True means at least one row matched UserRd; an unknown key gives 0 rows and
                // therefore false, the same answer as an exception.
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int UserRd, int SiteId)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
            // Both keys must match, so a rank id that belongs to another site deletes nothing and
            // the method returns false.
            strSql.Append(" where UserRd=@UserRd and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserRd", SqlDbType.Int,4),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
            parameters[0].Value = UserRd;
            parameters[1].Value = SiteId;
            try
            {
                // With UserRd and SiteId both in the filter, the count is 0 or 1 for a unique rank
                // key, so true means the rank existed for that site and is now gone.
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.User_RanksModel GetModel(int UserRd, int SiteId)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // The SQL is built inside the try block, so if reading the configuration fails,
                // the logged text is whatever had been appended so far.
                strSql.Append("select  top 1 UserRd,AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
                strSql.Append(" where UserRd=@UserRd and SiteId=@SiteId");
                SqlParameter[] parameters = {
					new SqlParameter("@UserRd", SqlDbType.Int,4),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
			    };
                parameters[0].Value = UserRd;
                parameters[1].Value = SiteId;
                EvmeRia.Core.User_RanksModel model = new EvmeRia.Core.User_RanksModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No matching row returns null, not an empty model, so callers must check for null
                // before using the result.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A database NULL arrives as DBNull.Value, which is not null but whose
                    // ToString() is an empty string; the second test is what actually skips
                    // parsing and leaves the model's default value.
                    if (ds.Tables[0].Rows[0]["UserRd"] != null && ds.Tables[0].Rows[0]["UserRd"].ToString() != "")
                    {
                        model.UserRd = int.Parse(ds.Tables[0].Rows[0]["UserRd"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AgentsID"] != null && ds.Tables[0].Rows[0]["AgentsID"].ToString() != "")
                    {
                        model.AgentsID = int.Parse(ds.Tables[0].Rows[0]["AgentsID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
                    {
                        model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
                    }
                    // Title and Avatar only test for null, so a database NULL becomes an empty
                    // string rather than staying null.
                    if (ds.Tables[0].Rows[0]["Title"] != null)
                    {
                        model.Title = ds.Tables[0].Rows[0]["Title"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["LevelWeight"] != null && ds.Tables[0].Rows[0]["LevelWeight"].ToString() != "")
                    {
                        model.LevelWeight = int.Parse(ds.Tables[0].Rows[0]["LevelWeight"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Avatar"] != null)
                    {
                        model.Avatar = ds.Tables[0].Rows[0]["Avatar"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Turnover"] != null && ds.Tables[0].Rows[0]["Turnover"].ToString() != "")
                    {
                        model.Turnover = decimal.Parse(ds.Tables[0].Rows[0]["Turnover"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["TradingTimes"] != null && ds.Tables[0].Rows[0]["TradingTimes"].ToString() != "")
                    {
                        model.TradingTimes = int.Parse(ds.Tables[0].Rows[0]["TradingTimes"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["VipPrice"] != null && ds.Tables[0].Rows[0]["VipPrice"].ToString() != "")
                    {
                        model.VipPrice = decimal.Parse(ds.Tables[0].Rows[0]["VipPrice"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                    {
                        // The value is turned into text with the current culture and parsed back
                        // with the same culture, so the round trip keeps the date; a parse failure
                        // falls through to the catch and the method returns null.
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
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // Null here covers both a failed query and a value that could not be parsed, so it
                // cannot be told apart from "not found" without the log.
                return null;
            }
        }

        /// <summary>
        /// 获得会员等级列表
        /// </summary>
        public List<User_RanksModel> GetModelList(int SiteId)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select UserRd,AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
                // Rows are sorted by Turnover, highest first; for ranks with turnover 5000, 1000
                // and 0 the list comes back in that order.
                strSql.Append(" where SiteId=@SiteId order by Turnover desc");

                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4) };
                parameters[0].Value = SiteId;

                List<User_RanksModel> li = new List<User_RanksModel>();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    User_RanksModel model;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        model = new User_RanksModel();
                        // DataRowToModel builds its own new object, so the instance created on the
                        // line above is replaced straight away.
                        model = DataRowToModel(dr);
                        if (model != null)
                        {
                            li.Add(model);
                        }
                    }
                    return li;
                }
                else
                {
                    // An empty result gives null rather than an empty list, so callers must handle
                    // null both for "no ranks" and for a failed query.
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
        /// 获得会员等级列表
        /// </summary>
        public List<User_RanksModel> GetModelByContion(int SiteId, int Contion)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select UserRd,AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime from " +
                    ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
                strSql.Append(" where SiteId=@SiteId ");
                // Contion chooses the sort: 0 orders by Turnover descending, 1 by TradingTimes
                // descending, and any other value appends no ORDER BY, leaving row order to the
                // server.
                if (Contion == 0)
                {
                    strSql.Append(" order by Turnover desc");
                }
                else if (Contion == 1)
                {
                    strSql.Append(" order by TradingTimes desc");
                }
                // Only SiteId is bound; Contion never reaches the database as a value, it only
                // picks one of the two fixed ORDER BY clauses, so no caller text ends up in the
                // SQL.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
                parameters[0].Value = SiteId;

                List<User_RanksModel> li = new List<User_RanksModel>();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    User_RanksModel model;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        model = new User_RanksModel();
                        model = DataRowToModel(dr);
                        if (model != null)
                        {
                            li.Add(model);
                        }
                    }
                    // Each row goes through DataRowToModel, so a value that cannot be parsed
                    // throws inside the loop, is caught below, and the whole call returns null
                    // instead of a partial list.
                    return li;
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
        /// 获得数据列表
        /// </summary>
        public List<EvmeRia.Core.User_RanksModel> GetModelList(int SiteId, int orderBy)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select UserRd,AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
                // The filter is SiteId only and no ORDER BY is appended, so rows come back in the
                // order the server returns them.
                strSql.Append(" where SiteId=@SiteId");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4) };
                parameters[0].Value = SiteId;

                List<EvmeRia.Core.User_RanksModel> li = new List<EvmeRia.Core.User_RanksModel>();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    EvmeRia.Core.User_RanksModel model;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        model = new EvmeRia.Core.User_RanksModel();
                        model = DataRowToModel(dr);
                        if (model != null)
                        {
                            li.Add(model);
                        }
                    }
                    return li;
                }
                else
                {
                    // Same contract as the other list readers: null for no rows or for any error,
                    // never an empty list.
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
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.User_RanksModel DataRowToModel(DataRow rows)
        {

            EvmeRia.Core.User_RanksModel model = new EvmeRia.Core.User_RanksModel();
            // A null row still yields a new model with default values rather than null, so callers
            // get an object either way.
            if (rows != null)
            {
                // Each column is converted only when its value is not DBNull (its ToString() is
                // then non-empty); otherwise the model keeps its default, for example 0 for an int
                // column that is NULL.
                if (rows["UserRd"] != null && rows["UserRd"].ToString() != "")
                {
                    model.UserRd = int.Parse(rows["UserRd"].ToString());
                }
                if (rows["AgentsID"] != null && rows["AgentsID"].ToString() != "")
                {
                    model.AgentsID = int.Parse(rows["AgentsID"].ToString());
                }
                if (rows["SiteID"] != null && rows["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(rows["SiteID"].ToString());
                }
                if (rows["Title"] != null)
                {
                    model.Title = rows["Title"].ToString();
                }
                if (rows["LevelWeight"] != null && rows["LevelWeight"].ToString() != "")
                {
                    model.LevelWeight = int.Parse(rows["LevelWeight"].ToString());
                }
                if (rows["Avatar"] != null)
                {
                    model.Avatar = rows["Avatar"].ToString();
                }
                if (rows["Turnover"] != null && rows["Turnover"].ToString() != "")
                {
                    // decimal.Parse reads the culture-formatted text of the stored decimal, so a
                    // value such as 1234.50 comes back as the same number under the same culture.
                    model.Turnover = decimal.Parse(rows["Turnover"].ToString());
                }
                if (rows["TradingTimes"] != null && rows["TradingTimes"].ToString() != "")
                {
                    model.TradingTimes = int.Parse(rows["TradingTimes"].ToString());
                }
                if (rows["VipPrice"] != null && rows["VipPrice"].ToString() != "")
                {
                    model.VipPrice = decimal.Parse(rows["VipPrice"].ToString());
                }
                if (rows["AddTime"] != null && rows["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(rows["AddTime"].ToString());
                }
                if (rows["ModTime"] != null && rows["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(rows["ModTime"].ToString());
                }

            }
            // This method has no try/catch, so a parse error throws FormatException to the caller;
            // the list readers above catch it and return null.
            return model;
        }

        /// <summary>
        /// 查询网站的会员等级列表
        /// </summary>
        public DataTable GetUserRanksListBySiteId(int siteId)
        {
            StringBuilder sqlStr = new StringBuilder();
            // Each rank row also gets a UsersCount column: the number of users whose PayCredits
            // equals this rank's UserRd, counted in the site's own Users table, whose name is the
            // prefix plus Users plus the suffix GeneralRoute.GetTableNumBySiteId returns for
            // siteId.
            sqlStr.Append("select UserRd,AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime" +
                ",(select count(*) from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Users" + GeneralRoute.GetTableNumBySiteId(siteId) + " where PayCredits=UserRd)UsersCount" +
                " from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
            // Ranks are ordered by LevelWeight, highest first, so weights 30, 20 and 10 appear in
            // that order, unlike the model lists, which sort by Turnover or TradingTimes.
            sqlStr.Append(" where SiteId=@SiteId order by LevelWeight desc");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4) };
            parameters[0].Value = siteId;
            try
            {
                // The DataTable goes back to the caller as is, including the computed UsersCount
                // column, which User_RanksModel has no property for.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, sqlStr.ToString());
                // Unlike the other catches, only the SQL text is logged, without the "strSql="
                // label; the caller gets null.
                return null;
            }
        }


        //获取某个会员等级对象
        public DataTable GetUserLevelInfoByLevelId(int siteId, int levelId)
        {
            StringBuilder sqlStr = new StringBuilder();
            // Returns the raw row as a DataTable rather than a model, with zero or one row because
            // of TOP 1, so the caller reads the columns by name.
            sqlStr.Append("select  top 1 UserRd,AgentsID,SiteID,Title,LevelWeight,Avatar,Turnover,TradingTimes,VipPrice,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
            sqlStr.Append(" where UserRd=@UserRd and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserRd", SqlDbType.Int,4),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
			    };
            parameters[0].Value = levelId;
            parameters[1].Value = siteId;
            try
            {
                // No match gives an empty table rather than null; null comes back only when the
                // query throws.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, sqlStr.ToString());
                return null;
            }
        }

        /// <summary>
        /// 是否存在某个网站的某个会员等级
        /// </summary>
        public bool IsExitUserRankById(int siteId, int rankId)
        {
            StringBuilder sqlStr = new StringBuilder();
            // Only the key column is selected because the result is used just to test whether a
            // row exists.
            sqlStr.Append("select  top 1 UserRd from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "User_Ranks ");
            sqlStr.Append(" where UserRd=@UserRd and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserRd", SqlDbType.Int,4),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
			    };
            parameters[0].Value = rankId;
            parameters[1].Value = siteId;
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
                // One returned row means the rank exists for that site; a rank id from another
                // site gives no rows and false.
                if (dt.Rows.Count > 0)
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
                Log.Error(ex, sqlStr.ToString());
                // Errors also return false, so a failed query looks the same as a missing rank
                // unless the log is checked.
                return false;
            }
        }


        #endregion  BasicMethod

    }
}
