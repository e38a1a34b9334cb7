/*
 * Reads and writes per-site settings kept in the W_Sites table, along with the site's row in
 * W_SiteWechatType, its Payment_WeiXinConfig payment row and the password of the sys_users account
 * that owns the site. Most methods build a parameterized SQL statement and fill a SqlParameter
 * array by position. They run it through SQLHelper against the WeiSiteConnectString from
 * ConfigHelper.GetRDBSConfig(), so all calls share that one configured database. Update methods
 * report a positive affected count as true. Getters return a DataTable, a reader or a scalar, or
 * copy column values into ref arguments, which they leave untouched when no row matches. No state
 * is kept between calls; CheckWechatType builds on GetSiteWechatType, and GetWeiXinMchInfo
 * consumes the reader from GetWeiXinInfo.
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
    /// 数据访问类:W_SitesDAL
    /// </summary>
    public partial class W_SitesDAL
    {
        /// <summary>
        /// Callers reach the methods through Instance, which returns whatever
        /// DALFactory&lt;W_SitesDAL&gt;.Instance supplies; the class declares no fields, so each
        /// call below stands alone.
        /// </summary>
        public static W_SitesDAL Instance
        {
            get { return EvmeRia.DAL.DALFactory<EvmeRia.DAL.W_SitesDAL>.Instance; }
        }

        /// <summary>
        /// 更新微信号资料
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="tel"></param>
        /// <param name="address"></param>
        /// <param name="Longitude"></param>
        /// <param name="Latitude"></param>
        /// <param name="Title"></param>
        /// <param name="Keywords"></param>
        /// <param name="Description"></param>
        /// <param name="BakImgIndex"></param>
        /// <param name="BakImg"></param>
        /// <param name="BakMusic"></param>
        /// <param name="IsBakImg"></param>
        /// <param name="IsBakMusic"></param>
        /// <param name="StatCode">第三方统计代码</param>
        /// <param name="IsShowTel"></param>
        /// <param name="IsShortcutMenu"></param>
        /// <param name="IsButtonMenu"></param>
        /// <param name="Open_Animation">开场动画</param>
        /// <param name="BG_Animation">背景动画</param>
        /// <returns></returns>
        public bool Update_UserInfo(int ID, string tel, string address, decimal Longitude, decimal Latitude, string Title, string Keywords, string Description, string BakImgIndex, string BakImg, string BakMusic, bool IsBakImg, bool IsBakMusic, string StatCode, bool IsShowTel, bool IsShortcutMenu, bool IsButtonMenu, int Open_Animation, int BG_Animation, string QR_Code, string WeChaNo, string WeChaName)
        {
            // Overwrites 21 profile columns of one W_Sites row in a single statement keyed by ID.
            // An ID with no row changes nothing and makes the method return false.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET tel=@tel, address=@address, Longitude=@Longitude, Latitude=@Latitude, ");
            strSql.Append(" Title=@Title, Keywords=@Keywords, Description=@Description, BakImgIndex=@BakImgIndex, BakImg=@BakImg, BakMusic=@BakMusic, ");
            strSql.Append(" IsBakImg=@IsBakImg, IsBakMusic=@IsBakMusic, StatCode=@StatCode, IsShowTel=@IsShowTel, ");
            strSql.Append(" IsShortcutMenu=@IsShortcutMenu, IsButtonMenu=@IsButtonMenu, Open_Animation=@Open_Animation, BG_Animation=@BG_Animation, ");
            // Each fragment begins or ends with a space or comma so the pieces join into one valid
            // statement; a new column needs its separating comma here and a matching entry in the
            // parameter array below.
            strSql.Append(" QR_Code=@QR_Code,WeChaNo=@WeChaNo,WeChaName=@WeChaName ");
            strSql.Append(" WHERE ID=@ID ");

            // The order of this array is what ties values to placeholders. The assignments below
            // write by index, from 0 for @tel through 21 for @ID, so inserting a parameter
            // anywhere but the end shifts every later index.
            SqlParameter[] parameters = {		
                                        new SqlParameter("@tel", SqlDbType.NVarChar),
                                        new SqlParameter("@address", SqlDbType.NVarChar),
                                        new SqlParameter("@Longitude", SqlDbType.Float,8),
                                        new SqlParameter("@Latitude", SqlDbType.Float,8),
                                        new SqlParameter("@Title", SqlDbType.NVarChar),
                                        new SqlParameter("@Keywords", SqlDbType.NVarChar),
                                        new SqlParameter("@Description", SqlDbType.NVarChar),
                                        new SqlParameter("@BakImgIndex", SqlDbType.NVarChar),  
                                        new SqlParameter("@BakImg", SqlDbType.NVarChar),
                                        new SqlParameter("@BakMusic", SqlDbType.NVarChar),
                                        new SqlParameter("@IsBakImg", SqlDbType.Bit),
                                        new SqlParameter("@IsBakMusic", SqlDbType.Bit),
                                        new SqlParameter("@StatCode", SqlDbType.NVarChar),
                                        new SqlParameter("@IsShowTel", SqlDbType.Bit),
                                        new SqlParameter("@IsShortcutMenu", SqlDbType.Bit),
                                        new SqlParameter("@IsButtonMenu", SqlDbType.Bit),
                                        new SqlParameter("@Open_Animation", SqlDbType.SmallInt),
                                        new SqlParameter("@BG_Animation", SqlDbType.SmallInt),
                                        new SqlParameter("@QR_Code", SqlDbType.NVarChar),
                                        new SqlParameter("@WeChaNo", SqlDbType.NVarChar),
                                        new SqlParameter("@WeChaName", SqlDbType.NVarChar),  
                                        new SqlParameter("@ID", SqlDbType.Int)};
            // Strings go in exactly as passed; no trimming or length check happens in this method.
            parameters[0].Value = tel;
            parameters[1].Value = address;
            parameters[2].Value = Longitude;
            parameters[3].Value = Latitude;
            parameters[4].Value = Title;
            parameters[5].Value = Keywords;
            parameters[6].Value = Description;
            parameters[7].Value = BakImgIndex;
            parameters[8].Value = BakImg;
            parameters[9].Value = BakMusic;
            // The bool flags are sent as 1 or 0 to the Bit parameters, so true is stored as 1 and
            // false as 0.
            parameters[10].Value = IsBakImg ? 1 : 0;
            parameters[11].Value = IsBakMusic ? 1 : 0;
            parameters[12].Value = StatCode;
            parameters[13].Value = IsShowTel ? 1 : 0;
            parameters[14].Value = IsShortcutMenu ? 1 : 0;
            parameters[15].Value = IsButtonMenu ? 1 : 0;
            // Both animation values are int here but bound as SmallInt, which limits them to the
            // range -32768 to 32767.
            parameters[16].Value = Open_Animation;
            parameters[17].Value = BG_Animation;
            parameters[18].Value = QR_Code;
            parameters[19].Value = WeChaNo;
            parameters[20].Value = WeChaName;
            parameters[21].Value = ID;

            // The affected count becomes a bool: 1 for the matched row gives true, and 0 when no
            // W_Sites row has this ID gives false. Exceptions from the call are not caught here
            // and reach the caller.
            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新头像
        /// </summary>
        /// <param name="HeadImg">头像</param>
        /// <returns></returns>
        public bool Update_HeadImg(int siteid, string HeadImg)
        {
            // Replaces only the HeadImg column of the site row whose ID is siteid; true when at
            // least one row was updated.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update W_Sites set HeadImg=@HeadImg WHERE ID=@ID");
            SqlParameter[] parameters = {		
                                            new SqlParameter("@HeadImg", SqlDbType.NVarChar),
                                            new SqlParameter("@ID", SqlDbType.Int)};
            parameters[0].Value = HeadImg;
            parameters[1].Value = siteid;
            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 获取登陆账号信息
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public DataTable Login_UserName_Password(string username, string password, int SiteID)
        {
            // Looks up a login by joining W_Sites to sys_users on UserID, matching LoginName and
            // Password exactly and requiring sys_users.State = 1.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The result carries the site's ID, State and sitename plus the user's AgentsID,
                // UserID and LoginName, one row per site owned by the matched user.
                strSql.Append("select ID,a.State,a.sitename,b.AgentsID,b.UserID,b.LoginName FROM W_Sites a,sys_users b WHERE b.LoginName=@LoginName AND b.Password=@Password and a.UserID=b.UserID and b.State=1");
                // A SiteID of 0 or less leaves this filter off, so a user owning three sites gets
                // three rows; a positive SiteID narrows the result to that one site, or to none if
                // the user does not own it.
                if (SiteID > 0)
                    strSql.Append(" and Id=@SiteID");
                // @SiteID is always supplied even when the filter text is not appended, so one
                // array serves both forms of the query.
                SqlParameter[] parameters = {		
                        new SqlParameter("@LoginName", SqlDbType.NVarChar),		
				        new SqlParameter("@Password", SqlDbType.NVarChar),
				        new SqlParameter("@SiteID", SqlDbType.Int)};
                parameters[0].Value = username;
                parameters[1].Value = password;
                parameters[2].Value = SiteID;

                // An empty table means no active user matched the name and password, or the user
                // owns no matching site.
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                // Only the message text is logged, and null comes back instead of a table, so
                // callers must tell null (the query failed) apart from an empty table (no match).
                Log.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 自己网站绑定微信
        /// </summary>
        public void GetPublic_Accounts_Token(int ID, ref string Public_Accounts, ref string Token)
        {
            // Copies the site's Public_Accounts and Token into the ref arguments; when no row has
            // this ID both keep whatever the caller passed in.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Public_Accounts,Token from W_Sites WHERE ID=@ID ");

            SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = ID;

            // Errors while opening the reader are raised outside the inner try and reach the
            // caller, unlike errors while reading the row.
            using (SqlDataReader reader = SQLHelper.ExecuteReader(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters))
            {
                try
                {
                    if (reader.Read())
                    {
                        // DBNull becomes an empty string and other values are trimmed, so stored
                        // padding does not come back to the caller.
                        Token = reader["Token"] == DBNull.Value || reader["Token"] == null ? "" : reader["Token"].ToString().Trim();
                        Public_Accounts = reader["Public_Accounts"] == DBNull.Value || reader["Public_Accounts"] == null ? "" : reader["Public_Accounts"].ToString().Trim();
                    }
                }
                catch (Exception ex)
                {
                    // A read failure is logged and swallowed. Because Token is assigned before
                    // Public_Accounts, a failure on the second column leaves Token updated and
                    // Public_Accounts as passed in.
                    Log.Error(ex, "");
                }
                finally
                {
                    // The reader is closed on both the success and error paths before the using
                    // block disposes it.
                    if (reader != null) reader.Close();
                }
            }
        }

        /// <summary>
        /// 获取微信AppId和AppSecret
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="AppId"></param>
        /// <param name="AppSecret"></param>
        public void GetAppId_AppSecret(int SiteID, ref string AppId, ref string AppSecret)
        {
            // The inner catch logs and rethrows so that its finally still closes the reader; the
            // outer catch logs again with the SiteID and swallows the error. On failure the caller
            // gets no exception, only ref values that may be unchanged.
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append("select AppId,AppSecret from W_Sites WHERE ID=@ID ");

                SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int)					};
                parameters[0].Value = SiteID;

                using (SqlDataReader reader = SQLHelper.ExecuteReader(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters))
                {
                    try
                    {
                        if (reader.Read())
                        {
                            // Values are trimmed and NULL becomes empty. AppId is assigned first,
                            // so a failure reading AppSecret leaves AppId already overwritten.
                            AppId = reader["AppId"] == DBNull.Value || reader["AppId"] == null ? "" : reader["AppId"].ToString().Trim();
                            AppSecret = reader["AppSecret"] == DBNull.Value || reader["AppSecret"] == null ? "" : reader["AppSecret"].ToString().Trim();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "");
                        throw ex;
                    }
                    finally
                    {
                        if (reader != null) reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SiteID=" + SiteID);
            }
        }

        /// <summary>
        /// 获取第三方平台的access_token
        /// </summary>
        public void GetAccess_token(int ID, ref string Access_token, ref DateTime Access_tokenTime)
        {
            // Reads the stored token and its timestamp for the site; with no matching row both ref
            // values stay as the caller passed them.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select Access_token, Access_tokenTime from W_Sites WHERE ID=@ID ");

            SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = ID;

            using (SqlDataReader reader = SQLHelper.ExecuteReader(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters))
            {
                try
                {
                    if (reader.Read())
                    {
                        Access_token = reader["Access_token"] == DBNull.Value || reader["Access_token"] == null ? "" : reader["Access_token"].ToString().Trim();
                        // A NULL Access_tokenTime is replaced by the fixed text 2000-1-1 before
                        // parsing, so the caller gets an early timestamp rather than an error. A
                        // non-null value is turned to text and parsed back, both using the current
                        // culture.
                        Access_tokenTime = DateTime.Parse(reader["Access_tokenTime"] == DBNull.Value || reader["Access_tokenTime"] == null ? "2000-1-1" : reader["Access_tokenTime"].ToString().Trim());
                    }
                }
                catch (Exception ex)
                {
                    // A read or parse failure is logged and swallowed. Access_token may then
                    // already hold the stored token while Access_tokenTime keeps the caller's
                    // value.
                    Log.Error(ex, "");
                }
                finally
                {
                    if (reader != null) reader.Close();
                }
            }
        }

        /// <summary>
        /// 获取会员列表读取地址
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="MemberInfo"></param>
        public void GetMemberInfo(int ID, ref string MemberInfo)
        {
            // Copies the site's MemberInfo into the ref argument. NULL becomes empty, values are
            // trimmed, the argument is unchanged when no row matches, and read errors are logged
            // and swallowed.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select MemberInfo from W_Sites WHERE ID=@ID ");

            SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = ID;

            using (SqlDataReader reader = SQLHelper.ExecuteReader(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters))
            {
                try
                {
                    if (reader.Read())
                    {
                        MemberInfo = reader["MemberInfo"] == DBNull.Value || reader["MemberInfo"] == null ? "" : reader["MemberInfo"].ToString().Trim();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                }
                finally
                {
                    if (reader != null) reader.Close();
                }
            }
        }

        /// <summary>
        /// 更新会员列表读取地址
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="MemberInfo"></param>
        public bool Update_MemberInfo(int ID, string MemberInfo)
        {
            // Writes the MemberInfo column that GetMemberInfo reads; true when a row was updated.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET MemberInfo=@MemberInfo WHERE ID=@ID ");

            SqlParameter[] parameters = {
					        new SqlParameter("@MemberInfo", SqlDbType.NVarChar),
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = MemberInfo;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新微信接口Token码（绑定验证码）
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Token"></param>
        public bool Update_Token(int ID, string Token)
        {
            // Writes only Token. Update_AppId_AppSecret also writes this column, so whichever of
            // the two runs last decides the stored value.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET Token=@Token WHERE ID=@ID ");

            SqlParameter[] parameters = {
					        new SqlParameter("@Token", SqlDbType.NVarChar),
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Token;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Password"></param>
        public int Update_Password(int ID, string Password, string old_Psw)
        {
            // Returns -1 when old_Psw does not match the stored password of the site's owner, 1
            // when the new password was written, and 0 when the update touched no row.
            StringBuilder strSql = new StringBuilder();
            // The subquery resolves the owning user through W_Sites.UserID. The password lives on
            // that sys_users row, so it changes for every site the same user owns.
            strSql.Append("UPDATE sys_users SET Password=@Password WHERE UserID=(SELECT UserID FROM W_Sites WHERE ID=@ID) ");

            SqlParameter[] parameters = {
					        new SqlParameter("@Password", SqlDbType.NVarChar),
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Password;
            parameters[1].Value = ID;

            // The check uses its own parameter objects with old_Psw in place of the new password,
            // so the check query and the update never share SqlParameter instances.
            SqlParameter[] parameters1 = {
					        new SqlParameter("@Password", SqlDbType.NVarChar),
					        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters1[0].Value = old_Psw;
            parameters1[1].Value = ID;

            // count(*) is positive only when the owner of site ID has old_Psw as password. For
            // example, with a stored password abc, passing abc gives 1 and the update runs, while
            // xyz gives 0 and -1 is returned without writing. The scalar is parsed from its text
            // form, and the check and the update are separate round trips.
            int count = int.Parse(SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, "select count(*) from W_Sites a,sys_users b where b.Password=@Password and a.ID=@ID and a.UserID=b.UserID ", parameters1).ToString());
            if (count <= 0)
            {
                return -1;
            }
            else
            {
                return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? 1 : 0;
            }
        }        

        /// <summary>
        /// 更新第三方平台的access_token
        /// </summary>
        public bool Update_Access_token(int ID, string Access_token, DateTime Access_tokenTime)
        {
            // Stores the token and its time in one statement, so GetAccess_token reads back the
            // pair written together here.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET Access_token=@Access_token, Access_tokenTime=@Access_tokenTime WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@Access_token", SqlDbType.NVarChar),	
					                        new SqlParameter("@Access_tokenTime", SqlDbType.DateTime),
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Access_token;
            parameters[1].Value = Access_tokenTime;
            parameters[2].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新微信AppId和AppSecret
        /// </summary>
        public bool Update_AppId_AppSecret(int ID, string AppId, string AppSecret, string Public_Accounts, string Token)
        {
            // Overwrites four credential columns at once: AppId and AppSecret, read by
            // GetAppId_AppSecret, plus Public_Accounts and Token, read by
            // GetPublic_Accounts_Token. Passing empty strings blanks them.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET AppId=@AppId, AppSecret=@AppSecret ,Public_Accounts=@Public_Accounts , Token=@Token  WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@AppId", SqlDbType.NVarChar),	
					                        new SqlParameter("@AppSecret", SqlDbType.NVarChar),
					                        new SqlParameter("@Public_Accounts", SqlDbType.NVarChar),
					                        new SqlParameter("@Token", SqlDbType.NVarChar),
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = AppId;
            parameters[1].Value = AppSecret;
            parameters[2].Value = Public_Accounts;
            parameters[3].Value = Token;
            parameters[4].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新微信默认图片地址DefaultPic
        /// </summary>
        public bool Update_DefaultPic(int ID, string DefaultPic)
        {
            // Sets DefaultPic for the site; true when one or more rows changed.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET DefaultPic=@DefaultPic WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@DefaultPic", SqlDbType.NVarChar),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = DefaultPic;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        #region 支持微信二级域名对接处理(初始化，处理微信配置信息)
        /// <summary>
        /// 更新微信ToUserName
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="ToUserName"></param>
        /// <returns></returns>
        public bool Update_ToUserName(int SiteID, string ToUserName)
        {
            // Stores ToUserName, which GetToken_ToUserName later reads back together with Token.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET ToUserName=@ToUserName WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@ToUserName", SqlDbType.NVarChar),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = ToUserName;
            parameters[1].Value = SiteID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 设置首页
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Index">模板索引值</param>
        /// <returns></returns>
        public bool Update_HomeIndex(int ID, int Index)
        {
            // Stores a template index in HomeIndex. This setter and the other index and navigation
            // setters below bind the int as SmallInt, so the value must fit in -32768 to 32767.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET HomeIndex=@HomeIndex WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@HomeIndex", SqlDbType.SmallInt),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Index;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }
        /// <summary>
        /// 设置频道
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Index">模板索引值</param>
        /// <returns></returns>
        public bool Update_ChannelIndex(int ID, int Index)
        {
            // Same single-column pattern as Update_HomeIndex, applied to ChannelIndex.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET ChannelIndex=@ChannelIndex WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@ChannelIndex", SqlDbType.SmallInt),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Index;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }
        /// <summary>
        /// 设置列表页面
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Index">模板索引值</param>
        /// <returns></returns>
        public bool Update_ListIndex(int ID, int Index)
        {
            // Same pattern again for ListIndex; false when no W_Sites row has this ID.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET ListIndex=@ListIndex WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@ListIndex", SqlDbType.SmallInt),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Index;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 设置详细页面
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public bool Update_DetailIndex(int ID, int Index)
        {
            // Writes DetailIndex, the last of the four template index columns set in this group.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET DetailIndex=@DetailIndex WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@DetailIndex", SqlDbType.SmallInt),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Index;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新首页导航样式
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        public bool Update_HomeNav(int ID, int Index)
        {
            // Stores the HomeNav style index for the site, bound as SmallInt like the template
            // indexes.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET HomeNav=@HomeNav WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@HomeNav", SqlDbType.SmallInt),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Index;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新频道首页内页导航样式
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Index"></param>
        /// <returns></returns>
        public bool Update_InsideNav(int ID, int Index)
        {
            // Stores the InsideNav style index; only that column of the site row changes.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET InsideNav=@InsideNav WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@InsideNav", SqlDbType.SmallInt),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Index;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        #endregion


        /// <summary>
        /// 更新微信站点费用
        /// </summary>
        public bool Update_Cost(int ID, decimal Cost)
        {
            // Writes the site's Cost through a Decimal parameter; true when a row was updated.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET Cost=@Cost WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@Cost", SqlDbType.Decimal),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = Cost;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        /// <summary>
        /// 更新微信站点版本类型PackageType
        /// </summary>
        public bool Update_PackageType(int ID, int PackageType)
        {
            // PackageType is bound as Int, so unlike the SmallInt setters above the full int range
            // passes through.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_Sites SET PackageType=@PackageType WHERE ID=@ID ");

            SqlParameter[] parameters = {	
                                            new SqlParameter("@PackageType", SqlDbType.Int),	
					                        new SqlParameter("@ID", SqlDbType.Int)					};
            parameters[0].Value = PackageType;
            parameters[1].Value = ID;

            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }



        /// <summary>
        /// Reads Token and ToUserName of one site into the ref arguments and reports whether the
        /// row was found: true when found, false when absent or on any error.
        /// </summary>
        public bool GetToken_ToUserName(int SiteID, ref string Token, ref string ToUserName)
        {
            // This method opens its own connection, passes it to SQLHelper.ExecuteReader, and
            // closes both the reader and the connection itself.
            using (SqlConnection conn = new SqlConnection())
            {
                SqlDataReader dr = null;
                try
                {
                    conn.ConnectionString = ConfigHelper.GetRDBSConfig().WeiSiteConnectString;
                    conn.Open();

                    StringBuilder strSql = new StringBuilder();
                    // With top 1, and a return inside the loop, at most one row is consumed, so
                    // the while loop below acts as an if.
                    strSql.Append("select  top 1 Token,ToUserName from W_Sites where ID=@ID");

                    SqlParameter[] parameters = {
					                        new SqlParameter("@ID", SqlDbType.Int,4)
			                                };
                    parameters[0].Value = SiteID;

                    dr = SQLHelper.ExecuteReader(conn, CommandType.Text, strSql.ToString(), parameters);
                    while (dr.Read())
                    {
                        // Unlike the other getters, these values are not trimmed; NULL still
                        // becomes an empty string.
                        Token = dr["Token"] == null || dr["Token"] == DBNull.Value ? "" : dr["Token"].ToString();
                        ToUserName = dr["ToUserName"] == null || dr["ToUserName"] == DBNull.Value ? "" : dr["ToUserName"].ToString();
                        return true;
                    }
                    // Reached only when the query returned no row; both ref arguments keep the
                    // caller's values.
                    return false;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    // Errors, including a failed Open, are logged and turned into false, the same
                    // result as a missing site.
                    return false;
                }
                finally
                {
                    // finally also runs after the return inside the loop, so the reader and
                    // connection are closed on every path.
                    if (dr != null)
                    {
                        dr.Close();
                        dr.Dispose();
                    }
                    if (conn != null) conn.Close();
                }

            }
        }

        /// <summary>
        /// Returns the site's SiteID, WechatType and IsTransfer from W_SiteWechatType. An empty
        /// table means the site has no row there, and UpdateSiteWechatType would then change
        /// nothing.
        /// </summary>
        public DataTable GetSiteWechatType(int siteID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select [SiteID],[WechatType],[IsTransfer] from  W_SiteWechatType WHERE SiteID=@SiteID ");
            SqlParameter[] parameters = { 
                                    new SqlParameter("@SiteID",SqlDbType.Int)
                                    };
            parameters[0].Value = siteID;
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                // Logged at Info level with the full exception text and rethrown, so this getter
                // never returns null on failure.
                Log.Info(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Adds a W_SiteWechatType row for the site. tid is bound as TinyInt, so it must lie in 0
        /// to 255.
        /// </summary>
        public bool InsertSiteWechatType(int siteID, int tid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert W_SiteWechatType ( wechattype,SiteID) values (@TID,@SiteID) ");
            strSql.Append(";select @@IDENTITY");
            SqlParameter[] parameters = {
                                    new SqlParameter("@TID",SqlDbType.TinyInt),
                                    new SqlParameter("@SiteID",SqlDbType.Int) 
                                        };
            parameters[0].Value = tid;
            parameters[1].Value = siteID;
            bool result = false;
            try
            {
                // True when the batch reports an affected row; failures are logged at Info level
                // and rethrown to the caller.
                result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                Log.Info(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Changes WechatType on every W_SiteWechatType row with this SiteID; false when the site
        /// has no row yet, which is the case InsertSiteWechatType covers.
        /// </summary>
        public bool UpdateSiteWechatType(int siteID, int tid)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE W_SiteWechatType SET wechattype=@TID WHERE SiteID=@SiteID ");
            SqlParameter[] parameters = { 
                                    new SqlParameter("@TID",SqlDbType.TinyInt),
                                    new SqlParameter("@SiteID",SqlDbType.Int) 
                                        };
            parameters[0].Value = tid;
            parameters[1].Value = siteID;
            bool result = false;
            try
            {
                result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                Log.Info(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// True only when the first W_SiteWechatType row for the site holds WechatType 4. For
        /// example, 4 gives true, while 2, no row, or a NULL all give false. Exceptions from
        /// GetSiteWechatType are not caught here.
        /// </summary>
        public bool CheckWechatType(int siteid)
        {
            bool flag = false;
            DataTable dt = this.GetSiteWechatType(siteid);
            if (dt != null && dt.Rows.Count > 0)
            {
                int v = 0;
                // A DataRow yields DBNull rather than null for a NULL column, so this test passes;
                // the empty text of DBNull then fails TryParse and leaves the parsed value at 0,
                // giving false.
                if (dt.Rows[0]["WechatType"] != null)
                {
                    int.TryParse(dt.Rows[0]["WechatType"].ToString(), out v);
                    if (v == 4)
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 通过微信站点ID获取站点名称
        /// </summary>
        /// <param name="nW_SitesId"></param>
        /// <returns>站点名称，后台登录账号</returns>
        public string GetW_SiteInf(int nW_SitesId)
        {
            // Returns the site name and the owner's LoginName joined by a comma. A site named Shop
            // owned by login admin gives Shop,admin, and a NULL name gives ,admin. With no
            // matching row, or on error, the result is an empty string with no comma.
            SqlDataReader dr = null;
            try
            {
                string strReturn = string.Empty;
                StringBuilder strSql = new StringBuilder();
                strSql.Append("select a.SiteName,b.LoginName from W_Sites a,Sys_Users b where a.ID=@ID and a.UserID=b.UserID");
                SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int,4)
			    };
                parameters[0].Value = nW_SitesId;
                // The reader is opened from the connection string and is closed in the finally
                // block whether the read succeeds or throws.
                dr = SQLHelper.ExecuteReader(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dr.Read())
                {
                    strReturn = (dr["SiteName"] == null || dr["SiteName"] == DBNull.Value ? "" : dr["SiteName"].ToString()) + ",";
                    strReturn += dr["LoginName"] == null || dr["LoginName"] == DBNull.Value ? "" : dr["LoginName"].ToString();
                }
                return strReturn;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "");
                return "";
            }
            finally
            {
                if (dr != null)
                    dr.Close();
            }
        }


        /// <summary>
        /// 通过ID获取站点名称
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetSiteName(int ID)
        {
            // Returns the SiteName, or an empty string when the scalar is null or DBNull, covering
            // both a missing row and a NULL column. Errors are not caught and reach the caller.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select  top 1 SiteName from W_Sites ");
            strSql.Append(" where ID=@ID ");
            SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int,4)
			};
            parameters[0].Value = ID;

            object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters);
            if (obj == null || obj == DBNull.Value)
            {
                return "";
            }
            else
            {
                return obj.ToString();
            }
        }


        /// <summary>
        /// 获取站点的二维码信息
        /// </summary>
        /// <param name="siteid">站点ID</param>
        /// <returns></returns>
        public DataTable GetQRCode(int siteid)
        {

            // Returns the ID, WeChaName, WeChaNo and QR_Code of the site, the same QR and account
            // columns that Update_UserInfo and Update_QRCode write.
            string strSql = "SELECT ID,WeChaName,WeChaNo,QR_Code FROM W_Sites WHERE ID = @ID";

            SqlParameter[] parameters = { new SqlParameter("@ID", SqlDbType.Int, 4) };

            parameters[0].Value = siteid;

            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters);
                return dt;
            }
            catch (Exception ex)
            {
                // Logged with the exception and rethrown, so callers get either a table or an
                // exception.
                Log.Error(ex, "");
                throw ex;
            }
        }

        /// <summary>
        /// 更新站点二维码
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="QR_Code"></param>
        /// <returns></returns>
        public bool Update_QRCode(int siteid, string QR_Code)
        {
            // Writes only QR_Code; Update_UserInfo also sets this column, so whichever call runs
            // later decides the stored value.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update W_Sites set QR_Code=@QR_Code WHERE ID=@ID");
            SqlParameter[] parameters = {		
                                            new SqlParameter("@QR_Code", SqlDbType.NVarChar),
                                            new SqlParameter("@ID", SqlDbType.Int)};
            parameters[0].Value = QR_Code;
            parameters[1].Value = siteid;
            return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters) > 0 ? true : false;
        }

        #region 获取公众号和微信支付账号信息

        /// <summary>
        /// 微信支付账号信息
        /// </summary>
        /// <param name="siteId">站点id</param>
        /// <returns></returns>
        public WechatMchInfo GetWeiXinMchInfo(int siteId)
        {
            // Builds a WechatMchInfo from the site's Payment_WeiXinConfig rows via GetWeiXinInfo.
            // With no row the model is returned as its constructor left it, with SiteID unset;
            // with several rows the last row read wins, because each pass overwrites every field.
            WechatMchInfo model = new WechatMchInfo();
            IDataReader reader = null;
            try
            {
                reader = GetWeiXinInfo(siteId);
                while (reader.Read())
                {
                    model.SiteID = siteId;
                    // Text columns use ToString without a null check, so a NULL becomes an empty
                    // string. IsSLOpen goes through Convert.ToInt32, which throws on DBNull, and
                    // that error is logged and rethrown below.
                    model.AppID = reader["AppID"].ToString();
                    model.AppSecret = reader["AppSecret"].ToString();
                    model.MCHID = reader["mchid"].ToString();
                    model.APIClient_key = reader["APIClient_key"].ToString();
                    model.PartnerKey = reader["PartnerKey"].ToString();
                    model.PCName = reader["PCName"].ToString();
                    model.IsSLOpen = Convert.ToInt32(reader["IsSLOpen"]);
                }
                return model;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "");
                throw ex;
            }
            finally
            {
                // This method owns the reader that GetWeiXinInfo returned and closes it on every
                // path.
                if (reader != null) reader.Close();
            }
        }

        /// <summary>
        /// 微信支付账号信息
        /// </summary>
        /// <param name="siteId">站点id</param>
        /// <returns></returns>
        public IDataReader GetWeiXinInfo(int siteId)
        {
            // Returns a reader over all columns of the site's Payment_WeiXinConfig rows. The
            // reader is still open when this method returns, so the caller must close it, as
            // GetWeiXinMchInfo does.
            string strSql = "select * from Payment_WeiXinConfig where [siteid]=@siteid";
            SqlParameter[] parameters = { 
                     new SqlParameter("@siteid", SqlDbType.Int)
                                        };
            parameters[0].Value = siteId;
            try
            {
                return SQLHelper.ExecuteReader(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql, parameters);
            }
            catch (Exception ex)
            {
                // The log text is the class's type name followed by the full exception text; the
                // exception is then rethrown.
                Log.Error(ex, this.GetType().ToString() + ex.ToString());
                throw ex;
            }
        }

        #endregion



        /// <summary>
        /// 根据站点ID获取代理商ID
        /// </summary>
        /// <param name="siteid">站点ID</param>
        /// <returns>代理商ID</returns>
        public int GetAgentsID(int siteid)
        {
            // Returns the site's AgentsID, or 0 when there is no row, the column is NULL, or the
            // query or conversion throws; none of these cases can be told apart from a stored 0.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select  top 1 AgentsID from W_Sites ");
                strSql.Append(" where ID=@ID ");
                SqlParameter[] parameters = {
					        new SqlParameter("@ID", SqlDbType.Int,4)
			    };
                parameters[0].Value = siteid;

                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (obj == null || obj == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    // Convert.ToInt32 accepts any numeric column type; a value beyond the int
                    // range throws OverflowException, which the catch below turns into 0.
                    return Convert.ToInt32(obj);
                }
            }
            catch (Exception ex)
            {
                // The exception is concatenated into the message, so its full text, stack trace
                // included, is what gets logged.
                Log.Error("根据站点ID获取代理商ID:" + ex);
                return 0;
            }
        }
    }
}
