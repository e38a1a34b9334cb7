/*
 * Reads and writes member rows in a site-partitioned users table. Every method names its table
 * from the configured prefix, a base table name and a suffix that GeneralRoute picks from the site
 * id, then runs through SQLHelper on the configured connection string. Single-row readers copy
 * DataRow columns into UsersModel one field at a time, and the list method builds a WHERE clause
 * from name, date and rank filters before passing it to a paging helper. Most methods catch
 * exceptions, log the SQL text and return 0, false, null or an empty string, but GetUserList
 * rethrows. DeleteUserInfo runs several statements in one transaction, clearing distributor,
 * card-info and relationship rows before the user row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for member records. It holds no fields, so each call reads configuration and
    /// builds its SQL afresh, and calls do not depend on one another's state.
    /// </summary>
    public class UsersDAL
    {
        public static UsersDAL Instance
        {
            // Returns the instance that DALFactory supplies for this type. The other DAL classes
            // used below, such as Set_VshopDAL, User_RanksDAL and DistributorsDAL, are reached the
            // same way through their own Instance properties.
            get { return DALFactory<UsersDAL>.Instance; }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(UsersModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table is the prefix plus Users plus the suffix that GeneralRoute returns for
            // model.SiteID, so a row lands in its site's table. Reading it back must use the same
            // site id, or the lookup goes to a different table. The class keeps no copy of the
            // configuration and calls GetRDBSConfig again each time.
            strSql.Append(string.Format("insert into {0}Users{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID)));
            // LiftbanTime, ModTime, UserRd and TradeCount are not in this column list, so the
            // insert leaves them to whatever the table supplies.
            strSql.Append("UserCode,SiteID,AgentsID,Openid,UserName,Email,Mobile,Password,NickName,Avatar,PayCredits,RankCredits,PayBalance,RestBalance,ISVerifyEmail,ISVerifyMobile,Salt,ShareKey,RegType,Isdisable,AddTime)");
            strSql.Append(" values (");
            strSql.Append("@UserCode,@SiteID,@AgentsID,@Openid,@UserName,@Email,@Mobile,@Password,@NickName,@Avatar,@PayCredits,@RankCredits,@PayBalance,@RestBalance,@ISVerifyEmail,@ISVerifyMobile,@Salt,@ShareKey,@RegType,@Isdisable,@AddTime)");
            // Values are assigned by array index below, so the order here must match those
            // assignments. When adding a column, put it in the SQL text and in this array, then
            // renumber the assignments. On the NVarChar entries the Size argument limits how many
            // characters SqlClient sends.
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8),
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@Openid", SqlDbType.NVarChar,128),
					new SqlParameter("@UserName", SqlDbType.NVarChar,20),
					new SqlParameter("@Email", SqlDbType.NVarChar,30),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,20),
					new SqlParameter("@Password", SqlDbType.NVarChar,32),
					new SqlParameter("@NickName", SqlDbType.NVarChar,20),
					new SqlParameter("@Avatar", SqlDbType.NVarChar,255),
					new SqlParameter("@PayCredits", SqlDbType.Int,4),
					new SqlParameter("@RankCredits", SqlDbType.Int,4),
					new SqlParameter("@PayBalance", SqlDbType.Decimal,5),
					new SqlParameter("@RestBalance", SqlDbType.Decimal,5),
					new SqlParameter("@ISVerifyEmail", SqlDbType.TinyInt,1),
					new SqlParameter("@ISVerifyMobile", SqlDbType.TinyInt,1),
					new SqlParameter("@Salt", SqlDbType.NVarChar,6),
					new SqlParameter("@ShareKey", SqlDbType.NVarChar,30),
					new SqlParameter("@RegType", SqlDbType.TinyInt,1),
					new SqlParameter("@Isdisable", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
            parameters[0].Value = model.UserCode;
            parameters[1].Value = model.SiteID;
            parameters[2].Value = model.AgentsID;
            parameters[3].Value = model.Openid;
            parameters[4].Value = model.UserName;
            parameters[5].Value = model.Email;
            parameters[6].Value = model.Mobile;
            parameters[7].Value = model.Password;
            parameters[8].Value = model.NickName;
            parameters[9].Value = model.Avatar;
            parameters[10].Value = model.PayCredits;
            parameters[11].Value = model.RankCredits;
            parameters[12].Value = model.PayBalance;
            parameters[13].Value = model.RestBalance;
            parameters[14].Value = model.ISVerifyEmail;
            parameters[15].Value = model.ISVerifyMobile;
            parameters[16].Value = model.Salt;
            parameters[17].Value = model.ShareKey;
            parameters[18].Value = model.RegType;
            parameters[19].Value = model.Isdisable;
            parameters[20].Value = model.AddTime;

            try
            {
                // The integer from the helper is returned unchanged. Any exception is logged and
                // turned into 0, so 0 is what callers see on failure.
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return result;
            }
            catch (Exception ex)
            {
                // The logged text holds the statement with its @ placeholders only, not the
                // parameter values.
                Log.Error(ex,"strSql=" + strSql.ToString());
                return 0;
            }

        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(UsersModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The table is chosen from model.SiteID, but the WHERE clause matches on UserCode
            // alone. UserCode must be unique within that table for exactly one row to change.
            strSql.Append(string.Format("update {0}Users{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID)));
            // Every column except UserCode, UserRd and TradeCount is overwritten from the model,
            // including Password, Salt and AddTime. Callers should pass a fully loaded model, for
            // example from GetModel, with only the intended fields changed.
            strSql.Append("SiteID=@SiteID,");
            strSql.Append("AgentsID=@AgentsID,");
            strSql.Append("Openid=@Openid,");
            strSql.Append("UserName=@UserName,");
            strSql.Append("Email=@Email,");
            strSql.Append("Mobile=@Mobile,");
            strSql.Append("Password=@Password,");
            strSql.Append("NickName=@NickName,");
            strSql.Append("Avatar=@Avatar,");
            strSql.Append("PayCredits=@PayCredits,");
            strSql.Append("RankCredits=@RankCredits,");
            strSql.Append("PayBalance=@PayBalance,");
            strSql.Append("RestBalance=@RestBalance,");
            strSql.Append("ISVerifyEmail=@ISVerifyEmail,");
            strSql.Append("ISVerifyMobile=@ISVerifyMobile,");
            strSql.Append("LiftbanTime=@LiftbanTime,");
            strSql.Append("Salt=@Salt,");
            strSql.Append("ShareKey=@ShareKey,");
            strSql.Append("RegType=@RegType,");
            strSql.Append("Isdisable=@Isdisable,");
            strSql.Append("AddTime=@AddTime,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where UserCode=@UserCode ");
            // Parameters bind by name, so their order in the SQL text does not matter. The values
            // are assigned by position, though, which is why @UserCode is last here and receives
            // parameters[22].
            SqlParameter[] parameters = {					new SqlParameter("@SiteID", SqlDbType.Int,8),
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@Openid", SqlDbType.NVarChar,128),
					new SqlParameter("@UserName", SqlDbType.NVarChar,20),
					new SqlParameter("@Email", SqlDbType.NVarChar,30),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,20),
					new SqlParameter("@Password", SqlDbType.NVarChar,32),
					new SqlParameter("@NickName", SqlDbType.NVarChar,20),
					new SqlParameter("@Avatar", SqlDbType.NVarChar,255),
					new SqlParameter("@PayCredits", SqlDbType.Int,4),
					new SqlParameter("@RankCredits", SqlDbType.Int,4),
					new SqlParameter("@PayBalance", SqlDbType.Decimal,5),
					new SqlParameter("@RestBalance", SqlDbType.Decimal,5),
					new SqlParameter("@ISVerifyEmail", SqlDbType.TinyInt,1),
					new SqlParameter("@ISVerifyMobile", SqlDbType.TinyInt,1),
					new SqlParameter("@LiftbanTime", SqlDbType.DateTime),
					new SqlParameter("@Salt", SqlDbType.NVarChar,6),
					new SqlParameter("@ShareKey", SqlDbType.NVarChar,30),
					new SqlParameter("@RegType", SqlDbType.TinyInt,1),
					new SqlParameter("@Isdisable", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsID;
            parameters[2].Value = model.Openid;
            parameters[3].Value = model.UserName;
            parameters[4].Value = model.Email;
            parameters[5].Value = model.Mobile;
            parameters[6].Value = model.Password;
            parameters[7].Value = model.NickName;
            parameters[8].Value = model.Avatar;
            parameters[9].Value = model.PayCredits;
            parameters[10].Value = model.RankCredits;
            parameters[11].Value = model.PayBalance;
            parameters[12].Value = model.RestBalance;
            parameters[13].Value = model.ISVerifyEmail;
            parameters[14].Value = model.ISVerifyMobile;
            parameters[15].Value = model.LiftbanTime;
            parameters[16].Value = model.Salt;
            parameters[17].Value = model.ShareKey;
            parameters[18].Value = model.RegType;
            parameters[19].Value = model.Isdisable;
            parameters[20].Value = model.AddTime;
            // ModTime and LiftbanTime come straight from the model. Unlike the narrower update
            // methods further down, this one does not stamp ModTime with the current time.
            parameters[21].Value = model.ModTime;
            parameters[22].Value = model.UserCode;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Returns true only when at least one row matched the UserCode. A missing user and
                // a failed statement both give false.
                if (result > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql=" + strSql.ToString());
                return false;
            }

        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(string UserCode, int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            // Both UserCode and SiteID must match, and the site id also picks the table. A wrong
            // site therefore deletes nothing and returns false.
            strSql.Append(string.Format("delete from {0}Users{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID)));
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
            parameters[0].Value = UserCode;
            parameters[1].Value = SiteID;

            try
            {
                // The affected-row count decides the result: more than zero gives true, zero or an
                // exception gives false.
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql=" + strSql.ToString());
                return false;
            }

        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public UsersModel GetModel(string UserCode, int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // TOP 1 caps the result at one row. If several rows match, only one is mapped, and
                // no ORDER BY decides which one.
                strSql.Append(string.Format(@"select  top 1 UserCode,SiteID,AgentsID,Openid,UserName,UserRd,Email,Mobile,Password,NickName,Avatar,PayCredits,RankCredits
                                            ,PayBalance,TradeCount,RestBalance,ISVerifyEmail,ISVerifyMobile,LiftbanTime,Salt,ShareKey,RegType,Isdisable,AddTime,ModTime 
                                            from {0}Users{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID)));
                strSql.Append(" where UserCode=@UserCode  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
                parameters[0].Value = UserCode;
                parameters[1].Value = SiteID;

                // The model is created before the query but is returned only when a row exists.
                UsersModel model = new UsersModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                // No matching row gives null rather than an empty model, so callers test for null
                // to detect an unknown user.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A column is copied only when its text is non-empty. A database NULL arrives
                    // as DBNull, whose ToString is an empty string, so NULL columns leave the
                    // model's default value in place.
                    if (ds.Tables[0].Rows[0]["UserCode"] != null && ds.Tables[0].Rows[0]["UserCode"].ToString() != "")
                    {
                        model.UserCode = ds.Tables[0].Rows[0]["UserCode"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
                    {
                        // Numeric columns are converted through their string form with int.Parse.
                        // A value that fails to parse throws, and the catch below turns that into
                        // a null result for the whole lookup.
                        model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AgentsID"] != null && ds.Tables[0].Rows[0]["AgentsID"].ToString() != "")
                    {
                        model.AgentsID = int.Parse(ds.Tables[0].Rows[0]["AgentsID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Openid"] != null && ds.Tables[0].Rows[0]["Openid"].ToString() != "")
                    {
                        model.Openid = ds.Tables[0].Rows[0]["Openid"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["UserName"] != null && ds.Tables[0].Rows[0]["UserName"].ToString() != "")
                    {
                        model.UserName = ds.Tables[0].Rows[0]["UserName"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["UserRd"] != null && ds.Tables[0].Rows[0]["UserRd"].ToString() != "")
                    {
                        // UserRd and TradeCount are read here even though no method in this class
                        // writes them.
                        model.UserRd = int.Parse(ds.Tables[0].Rows[0]["UserRd"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Email"] != null && ds.Tables[0].Rows[0]["Email"].ToString() != "")
                    {
                        model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Mobile"] != null && ds.Tables[0].Rows[0]["Mobile"].ToString() != "")
                    {
                        model.Mobile = ds.Tables[0].Rows[0]["Mobile"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Password"] != null && ds.Tables[0].Rows[0]["Password"].ToString() != "")
                    {
                        model.Password = ds.Tables[0].Rows[0]["Password"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["NickName"] != null && ds.Tables[0].Rows[0]["NickName"].ToString() != "")
                    {
                        model.NickName = ds.Tables[0].Rows[0]["NickName"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Avatar"] != null && ds.Tables[0].Rows[0]["Avatar"].ToString() != "")
                    {
                        model.Avatar = ds.Tables[0].Rows[0]["Avatar"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["PayCredits"] != null && ds.Tables[0].Rows[0]["PayCredits"].ToString() != "")
                    {
                        model.PayCredits = int.Parse(ds.Tables[0].Rows[0]["PayCredits"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["RankCredits"] != null && ds.Tables[0].Rows[0]["RankCredits"].ToString() != "")
                    {
                        model.RankCredits = int.Parse(ds.Tables[0].Rows[0]["RankCredits"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["TradeCount"] != null && ds.Tables[0].Rows[0]["TradeCount"].ToString() != "")
                    {
                        // TradeCount is the column GetUserList compares against rank TradingTimes
                        // when ranks are based on trade counts.
                        model.TradeCount = int.Parse(ds.Tables[0].Rows[0]["TradeCount"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["PayBalance"] != null && ds.Tables[0].Rows[0]["PayBalance"].ToString() != "")
                    {
                        // decimal.Parse and the preceding ToString both use the current culture,
                        // so the text round trip keeps the value within one culture setting.
                        model.PayBalance = decimal.Parse(ds.Tables[0].Rows[0]["PayBalance"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["RestBalance"] != null && ds.Tables[0].Rows[0]["RestBalance"].ToString() != "")
                    {
                        model.RestBalance = decimal.Parse(ds.Tables[0].Rows[0]["RestBalance"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ISVerifyEmail"] != null && ds.Tables[0].Rows[0]["ISVerifyEmail"].ToString() != "")
                    {
                        model.ISVerifyEmail = int.Parse(ds.Tables[0].Rows[0]["ISVerifyEmail"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ISVerifyMobile"] != null && ds.Tables[0].Rows[0]["ISVerifyMobile"].ToString() != "")
                    {
                        model.ISVerifyMobile = int.Parse(ds.Tables[0].Rows[0]["ISVerifyMobile"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["LiftbanTime"] != null && ds.Tables[0].Rows[0]["LiftbanTime"].ToString() != "")
                    {
                        // DateTime.Parse reads back text that ToString produced in the same
                        // culture. A null LiftbanTime is skipped by the empty check and keeps the
                        // model default.
                        model.LiftbanTime = DateTime.Parse(ds.Tables[0].Rows[0]["LiftbanTime"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Salt"] != null && ds.Tables[0].Rows[0]["Salt"].ToString() != "")
                    {
                        model.Salt = ds.Tables[0].Rows[0]["Salt"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["ShareKey"] != null && ds.Tables[0].Rows[0]["ShareKey"].ToString() != "")
                    {
                        model.ShareKey = ds.Tables[0].Rows[0]["ShareKey"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["RegType"] != null && ds.Tables[0].Rows[0]["RegType"].ToString() != "")
                    {
                        model.RegType = int.Parse(ds.Tables[0].Rows[0]["RegType"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Isdisable"] != null && ds.Tables[0].Rows[0]["Isdisable"].ToString() != "")
                    {
                        // A bit column comes back as a Boolean whose text is True or False.
                        // Lower-casing handles that form, and the "1" test handles a numeric
                        // column. For example, True becomes true and sets the flag, while False or
                        // 0 clears it.
                        if ((ds.Tables[0].Rows[0]["Isdisable"].ToString() == "1") || (ds.Tables[0].Rows[0]["Isdisable"].ToString().ToLower() == "true"))
                        {
                            model.Isdisable = true;
                        }
                        else
                        {
                            model.Isdisable = false;
                        }
                    }
                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                    {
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
                // Any failure, including a parse error in the mapping above, is logged and
                // reported as null, the same result as a missing user.
                Log.Error(ex,"strSql=" + strSql.ToString());
                return null;
            }
        }

        public string GetModelByDisCode(string DisCode, int SiteID)
        {

            // Finds the Openid of the user linked to a distribution code. The subquery collects
            // usercodes from the site's Distributors table that carry that code, and the outer
            // query takes one matching user's Openid.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select top 1 Openid from {0}Users{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // The Distributors table uses the same site suffix as Users, and @SiteID is
                // applied in both the outer and the inner query.
                strSql.AppendFormat(" where SiteID=@SiteID and usercode in(select usercode from {0}Distributors{1} where SiteID=@SiteID and DistributionCode=@DistributionCode)", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));

                SqlParameter[] parameters = {
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
                parameters[0].Value = DisCode;
                parameters[1].Value = SiteID;

                // The scalar result goes to TypeHelper.To_String with an empty string as its
                // second argument. A thrown error also ends in an empty string, so callers test
                // for empty rather than null.
                object x = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return TypeHelper.To_String(x, "");
            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql=" + strSql.ToString());
                return "";
            }
        }

        /// <summary>
        /// 根据openid得到一个对象实体
        /// </summary>
        public UsersModel GeUserstModel(string Openid, int SiteID)
        {

            // Looks a user up by Openid within a site instead of by UserCode. It uses the same
            // column list and field mapping as GetModel.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append(@"select  top 1 UserCode,SiteID,AgentsID,Openid,UserName,UserRd,Email,Mobile,Password,NickName,Avatar,PayCredits,RankCredits");
                strSql.Append(" ,PayBalance,TradeCount,RestBalance,ISVerifyEmail,ISVerifyMobile,LiftbanTime,Salt,ShareKey,RegType,Isdisable,AddTime,ModTime");
                strSql.AppendFormat(" from {0}Users{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where Openid=@Openid  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,8),
					new SqlParameter("@Openid", SqlDbType.NVarChar,128)};
                parameters[0].Value = SiteID;
                // A null Openid is bound as an empty string so the parameter always carries a
                // value. SqlClient does not send a parameter whose Value is null, and the query
                // would then fail.
                parameters[1].Value = Openid ?? "";

                UsersModel model = new UsersModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                // No row gives null. Otherwise the same NULL-skipping, parse-through-text mapping
                // as GetModel applies, so a bad value makes the catch return null.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    if (ds.Tables[0].Rows[0]["UserCode"] != null && ds.Tables[0].Rows[0]["UserCode"].ToString() != "")
                    {
                        model.UserCode = ds.Tables[0].Rows[0]["UserCode"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
                    {
                        model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AgentsID"] != null && ds.Tables[0].Rows[0]["AgentsID"].ToString() != "")
                    {
                        model.AgentsID = int.Parse(ds.Tables[0].Rows[0]["AgentsID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Openid"] != null && ds.Tables[0].Rows[0]["Openid"].ToString() != "")
                    {
                        model.Openid = ds.Tables[0].Rows[0]["Openid"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["UserName"] != null && ds.Tables[0].Rows[0]["UserName"].ToString() != "")
                    {
                        model.UserName = ds.Tables[0].Rows[0]["UserName"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["UserRd"] != null && ds.Tables[0].Rows[0]["UserRd"].ToString() != "")
                    {
                        model.UserRd = int.Parse(ds.Tables[0].Rows[0]["UserRd"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Email"] != null && ds.Tables[0].Rows[0]["Email"].ToString() != "")
                    {
                        model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Mobile"] != null && ds.Tables[0].Rows[0]["Mobile"].ToString() != "")
                    {
                        model.Mobile = ds.Tables[0].Rows[0]["Mobile"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Password"] != null && ds.Tables[0].Rows[0]["Password"].ToString() != "")
                    {
                        model.Password = ds.Tables[0].Rows[0]["Password"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["NickName"] != null && ds.Tables[0].Rows[0]["NickName"].ToString() != "")
                    {
                        model.NickName = ds.Tables[0].Rows[0]["NickName"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["Avatar"] != null && ds.Tables[0].Rows[0]["Avatar"].ToString() != "")
                    {
                        model.Avatar = ds.Tables[0].Rows[0]["Avatar"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["PayCredits"] != null && ds.Tables[0].Rows[0]["PayCredits"].ToString() != "")
                    {
                        model.PayCredits = int.Parse(ds.Tables[0].Rows[0]["PayCredits"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["RankCredits"] != null && ds.Tables[0].Rows[0]["RankCredits"].ToString() != "")
                    {
                        model.RankCredits = int.Parse(ds.Tables[0].Rows[0]["RankCredits"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["PayBalance"] != null && ds.Tables[0].Rows[0]["PayBalance"].ToString() != "")
                    {
                        model.PayBalance = decimal.Parse(ds.Tables[0].Rows[0]["PayBalance"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["TradeCount"] != null && ds.Tables[0].Rows[0]["TradeCount"].ToString() != "")
                    {
                        model.TradeCount = int.Parse(ds.Tables[0].Rows[0]["TradeCount"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["RestBalance"] != null && ds.Tables[0].Rows[0]["RestBalance"].ToString() != "")
                    {
                        model.RestBalance = decimal.Parse(ds.Tables[0].Rows[0]["RestBalance"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ISVerifyEmail"] != null && ds.Tables[0].Rows[0]["ISVerifyEmail"].ToString() != "")
                    {
                        model.ISVerifyEmail = int.Parse(ds.Tables[0].Rows[0]["ISVerifyEmail"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ISVerifyMobile"] != null && ds.Tables[0].Rows[0]["ISVerifyMobile"].ToString() != "")
                    {
                        model.ISVerifyMobile = int.Parse(ds.Tables[0].Rows[0]["ISVerifyMobile"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["LiftbanTime"] != null && ds.Tables[0].Rows[0]["LiftbanTime"].ToString() != "")
                    {
                        model.LiftbanTime = DateTime.Parse(ds.Tables[0].Rows[0]["LiftbanTime"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Salt"] != null && ds.Tables[0].Rows[0]["Salt"].ToString() != "")
                    {
                        model.Salt = ds.Tables[0].Rows[0]["Salt"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["ShareKey"] != null && ds.Tables[0].Rows[0]["ShareKey"].ToString() != "")
                    {
                        model.ShareKey = ds.Tables[0].Rows[0]["ShareKey"].ToString();
                    }
                    if (ds.Tables[0].Rows[0]["RegType"] != null && ds.Tables[0].Rows[0]["RegType"].ToString() != "")
                    {
                        model.RegType = int.Parse(ds.Tables[0].Rows[0]["RegType"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Isdisable"] != null && ds.Tables[0].Rows[0]["Isdisable"].ToString() != "")
                    {
                        // Same flag rule as GetModel: "1" or any casing of "true" sets Isdisable,
                        // and any other non-empty text clears it.
                        if ((ds.Tables[0].Rows[0]["Isdisable"].ToString() == "1") || (ds.Tables[0].Rows[0]["Isdisable"].ToString().ToLower() == "true"))
                        {
                            model.Isdisable = true;
                        }
                        else
                        {
                            model.Isdisable = false;
                        }
                    }
                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                    {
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
                // Errors are logged and reported as null, just like a missing Openid.
                Log.Error(ex,"strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 得到一个对象实体（行数据）
        /// </summary>
        public DataTable GetUserInfo(string UserCode, int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // Same query as GetModel, but it returns the raw DataTable so callers read columns
                // by name instead of through UsersModel.
                strSql.Append(string.Format(@"select  top 1 UserCode,SiteID,AgentsID,Openid,UserName,UserRd,Email,Mobile,Password,NickName,Avatar,PayCredits,RankCredits
                                            ,PayBalance,TradeCount,RestBalance,ISVerifyEmail,ISVerifyMobile,LiftbanTime,Salt,ShareKey,RegType,Isdisable,AddTime,ModTime 
                                            from {0}Users{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID)));
                strSql.Append(" where UserCode=@UserCode  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
                parameters[0].Value = UserCode;
                parameters[1].Value = SiteID;

                DataTable dbase = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                // An empty table becomes null, so a non-null result always holds exactly one row
                // because of TOP 1.
                if (dbase.Rows.Count > 0)
                {
                    return dbase;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql=" + strSql.ToString());
                return null;
            }
        }

        #region 会员管理的方法

        /// <summary>
        /// 获取会员的列表
        /// </summary>
        public DataTable GetUserList(int agentsId, int siteId, string nickName, int userLevel, string startTime, string endTime, int pageSize, int pageIndex, ref int record)
        {
            // The cleaned nickname is later written straight into the WHERE text as a prefix
            // pattern.
            nickName = FitInput.CheckStr(nickName);
            // The site settings supply UpgrandCondition, which decides what ranks are measured by.
            // The full rank list and the selected rank supply the thresholds used when userLevel
            // is non-zero. All three are loaded even when userLevel is 0.
            EvmeRia.Core.Set_VshopModel model = Set_VshopDAL.Instance.GetModel(siteId);
            List<User_RanksModel> ranksList = User_RanksDAL.Instance.GetModelList(siteId);
            User_RanksModel model2 = User_RanksDAL.Instance.GetModel(userLevel, siteId);

            // paySection is the lower bound, taken from the selected rank. paySection2 is the
            // upper bound and stays 0 when no higher threshold is found, which later means no
            // upper bound.
            decimal paySection = 0, paySection2 = 0;

            //分表
            string tableName = string.Format("{0}Users{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            //fields
            string fields = " UserCode,SiteID,AgentsID,Openid,UserName,UserRd,Email,Mobile,Password,NickName,Avatar,PayCredits,RankCredits,PayBalance,TradeCount,RestBalance,ISVerifyEmail,ISVerifyMobile,LiftbanTime,Salt,ShareKey,RegType,Isdisable,AddTime,ModTime";
            //where语句
            string query = " 1=1 ";
            // Site and agent ids are ints formatted into the text, so only digits can appear
            // there.
            query += string.Format(" and SiteId={0} and AgentsId={1}", siteId, agentsId);
            if (nickName.Trim().Length > 0)
            {
                // Matches nicknames that begin with the given text. For example, ab finds abc and
                // ab1 but not xab.
                query += string.Format(" and NickName like '{0}%'  ", nickName);
            }
            //时间处理
            startTime = startTime == null ? "" : startTime.Replace("'", "''");
            // Doubling single quotes stops a quote inside the value from ending the SQL string
            // literal. A null time is treated as empty.
            endTime = endTime == null ? "" : endTime.Replace("'", "''");
            // Both bounds are inclusive. With both times given, AddTime must lie between them.
            // With only endTime, just AddTime <= endTime is added. With neither, no time filter
            // applies.
            if (startTime != "" || endTime != "")
            {
                if (startTime != "" && endTime != "")
                {
                    query += " and AddTime >='" + startTime + "' and AddTime<='" + endTime + "'";
                }
                else if (startTime == "" && endTime != "")
                {
                    query += " and AddTime<='" + endTime + "'";
                }
                else if (startTime != "" && endTime == "")
                {
                    query += " and AddTime >='" + startTime + "'";
                }
            }
            // userLevel 0 means no rank filter. Otherwise UpgrandCondition 0 compares PayBalance
            // with rank Turnover thresholds, 1 compares TradeCount with TradingTimes thresholds,
            // and any other value adds nothing.
            if (userLevel != 0)
            {
                if (model.UpgrandCondition == 0)
                {
                    paySection = model2.Turnover;
                    // Scans ranksList from the last entry backwards and stops at the first one
                    // whose Turnover exceeds the selected rank's. Example: with Turnover values 0,
                    // 100, 500 in list order and a selected rank of 100, j=2 finds 500 > 100, so
                    // paySection2 becomes 500 and the loop ends.
                    for (int j = ranksList.Count() - 1; j >= 0; j--)
                    {
                        if (ranksList[j].Turnover > model2.Turnover)
                        {
                            paySection2 = ranksList[j].Turnover;
                            break;
                        }
                    }
                    if (paySection2 > 0)
                    {
                        // For that example with userLevel 2, this matches users with PayBalance
                        // from 100 up to but not including 500 whose RankCredits is 2 or 0. It
                        // also matches every user with RankCredits 2 regardless of balance. A
                        // RankCredits of 0 thus falls back to the balance range.
                        query += " and ((PayBalance >=" + paySection + " and PayBalance<" + paySection2 + " and (RankCredits=" + userLevel + " or RankCredits=0)) or RankCredits=" + userLevel + ")";
                    }
                    else
                    {
                        // With no higher threshold the range is open-ended: only PayBalance >=
                        // paySection, with the same RankCredits rule.
                        query += " and ((PayBalance >=" + paySection + " and (RankCredits=" + userLevel + " or RankCredits=0)) or RankCredits=" + userLevel + ")";
                    }
                }
                else if (model.UpgrandCondition == 1)
                {
                    // Same backward scan as the turnover case, but TradingTimes gives the
                    // thresholds and TradeCount is the compared column.
                    paySection = model2.TradingTimes;
                    for (int j = ranksList.Count() - 1; j >= 0; j--)
                    {
                        if (ranksList[j].TradingTimes > model2.TradingTimes)
                        {
                            paySection2 = ranksList[j].TradingTimes;
                            break;
                        }
                    }
                    if (paySection2 > 0)
                    {
                        // Example: selected TradingTimes 5 and a higher entry of 10 give
                        // TradeCount from 5 up to but not including 10 for users with RankCredits
                        // equal to the level or 0.
                        query += " and ((TradeCount >=" + paySection + " and TradeCount<" + paySection2 + " and (RankCredits=" + userLevel + " or RankCredits=0)) or RankCredits=" + userLevel + ")";
                    }
                    else
                    {
                        query += " and ((TradeCount >=" + paySection + " and (RankCredits=" + userLevel + " or RankCredits=0)) or RankCredits=" + userLevel + ")";
                    }
                }

            }
            try
            {
                string strcon = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // The same ordering, newest AddTime first, is passed in both order arguments.
                // pageSize, pageIndex and the ref record argument go to FYHelper.GetPageList3
                // unchanged.
                DataTable tempdt = FYHelper.GetPageList3(strcon, tableName, fields, query, "order by AddTime desc", "order by AddTime desc", pageSize, pageIndex, ref record);

                return tempdt;
            }
            catch (Exception e)
            {
                // Unlike the other methods, this one logs a failure and then rethrows it, so
                // callers of the list must handle exceptions themselves.
                Log.Error(e, this.GetType().ToString() + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 修改用户等级（根据userCode）
        /// </summary>
        public bool UpdateUserRankByUserCode(int siteId, string userCode, int userRank)
        {
            StringBuilder strSql = new StringBuilder();
            // Sets RankCredits, the column GetUserList compares with the requested level, and
            // stamps ModTime. A userRank of 0 returns the user to threshold-based matching in that
            // list.
            strSql.AppendFormat("update {0}Users{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("RankCredits=@RankCredits,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@RankCredits", SqlDbType.Int,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@ModTime", SqlDbType.DateTime,8)};
            parameters[0].Value = userRank;
            parameters[1].Value = userCode;
            parameters[2].Value = siteId;
            // ModTime is the local time of the machine running this code, not a database clock.
            parameters[3].Value = DateTime.Now;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 修改会员的部分用户信息（根据userCode）
        /// </summary>
        public bool UpdatePartUserInfo(int siteId, string userCode, string userName, string mobile, string email, string password)
        {
            StringBuilder strSql = new StringBuilder();
            // Overwrites exactly four profile columns plus ModTime. Every argument is written as
            // given, so pass the current value to leave a column unchanged. Password is stored
            // exactly as passed in.
            strSql.AppendFormat("update {0}Users{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("UserName=@UserName,");
            strSql.Append("Mobile=@Mobile,");
            strSql.Append("Password=@Password,");
            strSql.Append("Email=@Email,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@UserName", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,20),
					new SqlParameter("@Password", SqlDbType.NVarChar,32),
					new SqlParameter("@Email", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@ModTime", SqlDbType.DateTime,8),
                    new SqlParameter("@UserCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = userName;
            parameters[1].Value = mobile;
            parameters[2].Value = password;
            parameters[3].Value = email;
            parameters[4].Value = siteId;
            parameters[5].Value = DateTime.Now;
            // The array order differs from the SQL text without effect because names bind the
            // values, but each index assignment must follow the array.
            parameters[6].Value = userCode;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        public bool DeleteUserInfo(int agentsId, int siteId, string userCode)
        {
            // Opens its own connection and transaction instead of using SQLHelper, so every delete
            // and counter update below commits or rolls back together. Open and BeginTransaction
            // run before the try, so a failure there reaches the caller as an exception rather
            // than false.
            SqlConnection currentConn = new SqlConnection(ConfigHelper.GetRDBSConfig().RDBSConnectString);
            currentConn.Open();
            SqlTransaction trans = currentConn.BeginTransaction();
            // One command is reused for every statement. Parameters are only ever added, so
            // @UserCode stays bound throughout and each later step just swaps CommandText. Added
            // names must therefore stay distinct, as with @PDistributionCode and
            // @PPDistributionCode.
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = currentConn;
            cmd.Transaction = trans;
            // A null userCode is bound as an empty string.
            cmd.Parameters.Add("@UserCode", SqlDbType.NVarChar, 30).Value = userCode ?? "";
            try
            {
                /////////////DELETE分销商/////////////

                //DELETE 分销商
                var distro = DistributorsDAL.Instance.GetDistributionModel(userCode, siteId);

                //DELETE 父分销商的子分销商统计
                string pUserCode = User_RelationshipDAL.Instance.GetUser_RelationPartendCode(userCode, siteId) == null ? "" : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(userCode, siteId);
                // The user's, parent's and grandparent's distributor rows are all looked up
                // through other DAL classes before any statement runs on this transaction. A
                // missing parent code becomes an empty string and is looked up like any other
                // code.
                var pDist = DistributorsDAL.Instance.GetDistributionModel(pUserCode, siteId);

                //DELETE 父父分销商的子分销商统计
                string ppUserCode = User_RelationshipDAL.Instance.GetUser_RelationPartendCode(pUserCode, siteId) == null ? "" : User_RelationshipDAL.Instance.GetUser_RelationPartendCode(pUserCode, siteId);
                var ppDist = DistributorsDAL.Instance.GetDistributionModel(ppUserCode, siteId);

                // Distributor cleanup happens only when the user is a distributor. Otherwise the
                // parent and grandparent counters are left alone even if those rows exist.
                if (distro != null)
                {
                    StringBuilder strSql1 = new StringBuilder();
                    strSql1.AppendFormat("delete {0}Distributors{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                    // Removes the user's distributor row by its DistributionCode within this site
                    // and agent.
                    strSql1.AppendFormat(" where DistributionCode=@DistributionCode and SiteID={0} and AgentsId={1}", siteId, agentsId);
                    cmd.Parameters.Add("@DistributionCode", SqlDbType.NVarChar, 30).Value = distro.DistributionCode ?? "";
                    cmd.CommandText = strSql1.ToString();
                    cmd.ExecuteNonQuery();

                    //父分销商
                    if (pDist != null)
                    {
                        StringBuilder update1 = new StringBuilder();
                        update1.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The parent's counters shrink by the removed branch. Example: if the
                        // deleted distributor has CountDistro2 = 3, the parent gets CountSubDistro
                        // minus 4 (3 + 1), CountDistro2 minus 1 and CountDistro3 minus 3.
                        update1.AppendFormat(" set CountSubDistro=CountSubDistro-{0},CountDistro2=CountDistro2-{1},CountDistro3=CountDistro3-{2} where DistributionCode=@PDistributionCode and SiteID={3} and AgentsId={4}", distro.CountDistro2 + 1, 1, distro.CountDistro2, siteId, agentsId);
                        cmd.Parameters.Add("@PDistributionCode", SqlDbType.NVarChar, 30).Value = pDist.DistributionCode ?? "";
                        cmd.CommandText = update1.ToString();
                        cmd.ExecuteNonQuery();
                    }

                    //父父分销商
                    if (ppDist != null)
                    {
                        StringBuilder update1 = new StringBuilder();
                        update1.AppendFormat("update {0}Distributors{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                        // The grandparent loses 1 from CountSubDistro and CountDistro3 and nothing
                        // from CountDistro2. These amounts do not depend on the deleted
                        // distributor's own counts.
                        update1.AppendFormat(" set CountSubDistro=CountSubDistro-{0},CountDistro2=CountDistro2-{1},CountDistro3=CountDistro3-{2} where DistributionCode=@PPDistributionCode and SiteID={3} and AgentsId={4}", 1, 0, 1, siteId, agentsId);
                        cmd.Parameters.Add("@PPDistributionCode", SqlDbType.NVarChar, 30).Value = ppDist.DistributionCode ?? "";
                        cmd.CommandText = update1.ToString();
                        cmd.ExecuteNonQuery();
                    }
                }

                // 删除贵宾卡信息
                var usersinfo = UsersinfoDAL.Instance.GetModel(userCode, siteId);

                // The UserInfo row is deleted only if UsersinfoDAL finds one for this user and
                // site. It is matched on @UserCode, which is still bound on the command.
                if (usersinfo != null)
                {
                    StringBuilder strSql3 = new StringBuilder();
                    strSql3.AppendFormat("delete {0}UserInfo{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                    strSql3.AppendFormat(" where UserCode=@UserCode and SiteID={0} and AgentsId={1}", siteId, agentsId);
                    cmd.CommandText = strSql3.ToString();
                    cmd.ExecuteNonQuery();
                }

                //更新分销关系表中该会员的用户名设为""                
                StringBuilder strSqlPartendCode = new StringBuilder();
                strSqlPartendCode.AppendFormat("update {0}User_Relationship{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                // Users whose PartendCode is this user have it cleared to an empty string, which
                // detaches them instead of deleting them. This runs before the user's own
                // relationship row is removed.
                strSqlPartendCode.AppendFormat(" set PartendCode='{0}' where PartendCode=@UserCode and SiteID={1} and AgentsId={2}", "", siteId, agentsId);
                cmd.CommandText = strSqlPartendCode.ToString();
                cmd.ExecuteNonQuery();

                //删除分销关系表中该会员
                StringBuilder strSql2 = new StringBuilder();
                strSql2.AppendFormat("delete from {0}User_Relationship{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                // Removes the user's own relationship row within this site and agent.
                strSql2.AppendFormat(" where UserCode=@UserCode and SiteID={0} and AgentsId={1}", siteId, agentsId);
                cmd.CommandText = strSql2.ToString();
                cmd.ExecuteNonQuery();

                //删除该会员
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat("delete {0}Users{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                // The Users row goes last, after the rows that refer to it have been deleted or
                // updated.
                strSql.AppendFormat(" where UserCode=@UserCode and SiteID={0} and AgentsId={1}", siteId, agentsId);
                cmd.CommandText = strSql.ToString();
                cmd.ExecuteNonQuery();

                // Commit makes every statement above permanent together. The true result does not
                // depend on any statement matching a row, so an unknown user in this site still
                // returns true.
                trans.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception inside the try rolls back every statement run so far, including
                // the counter updates, and returns false.
                trans.Rollback();
                Log.Error(ex, "分销商关系修改失败了！！");
                return false;
            }
            finally
            {
                // The connection is closed whether the transaction committed or rolled back.
                currentConn.Close();
            }
        }

        /// <summary>
        /// 会员充值
        /// </summary>
        public bool AddUserPayBalance(int siteId, string userCode, decimal payFree)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0}Users{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId)));
            // The balance is raised inside the database with the T-SQL += operator, so the new
            // value comes from the stored one rather than a value read earlier. Example: a stored
            // PayBalance of 50.00 and payFree of 20 give 70.00. A negative payFree lowers the
            // balance.
            strSql.Append("PayBalance += @PayFree");
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID ");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,8),
					new SqlParameter("@PayFree", SqlDbType.Decimal,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = siteId;
            parameters[1].Value = payFree;
            parameters[2].Value = userCode;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False means no row matched this user and site, or the statement failed.
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新会员昵称和头像
        /// </summary>
        public bool UpdateUserHeadImg(int siteId, string userCode, string nickname, string headimg)
        {
            StringBuilder strSql = new StringBuilder();
            // Writes nickname and avatar together with a ModTime stamp of the local time of the
            // machine running this code. The user is matched on both UserCode and SiteId.
            strSql.AppendFormat("update {0}Users{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append("NickName=@NickName,");
            strSql.Append("Avatar=@Avatar,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@NickName", SqlDbType.NVarChar,20),
					new SqlParameter("@Avatar", SqlDbType.NVarChar,255),
					new SqlParameter("@ModTime", SqlDbType.DateTime,8),
                    new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId", SqlDbType.Int,8)};
            parameters[0].Value = nickname;
            parameters[1].Value = headimg;
            parameters[2].Value = DateTime.Now;
            parameters[3].Value = userCode;
            parameters[4].Value = siteId;

            try
            {
                // Returns true when at least one row changed. No match or an exception gives
                // false, and the exception is logged with the statement text.
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }
        #endregion 会员管理
    }
}
