/*
 * Reads and writes rows of the site settings table, whose name is the configured table prefix
 * followed by Set_Site, with each row keyed by SiteID. Add, Update and Delete each build a
 * parameterized SQL statement and hand it to SQLHelper.ExecuteNonQuery. GetModel runs a select
 * through SQLHelper.ExecuteDataTable and copies the single row into a Set_SiteModel. The class has
 * no fields, and every method reads the configuration again for the table prefix and the
 * connection string. No method lets an exception escape: each logs it with the SQL text and
 * returns 0, false or null instead.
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
    /// 数据访问类:Set_Site
    /// </summary>
    public class Set_SiteDAL
    {
    /// <summary>
    /// Callers reach the methods through the object DALFactory supplies for this type. Because the
    /// class has no fields, the methods behave the same on whichever instance they are called.
    /// </summary>
    public static Set_SiteDAL Instance
    {
        get { return DALFactory<Set_SiteDAL>.Instance; }
    }
      
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int  Add(Set_SiteModel model)
        {
            // Inserts one row. SiteID is taken from the model and written explicitly, so the
            // caller chooses the key rather than the database. ModTime is not in the column list,
            // so the table decides its value on insert.
            StringBuilder strSql=new StringBuilder();
            // Only the configured prefix is concatenated into the SQL text. Every value travels as
            // a parameter, so the text itself never changes between calls.
            strSql.Append("insert into "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Site(");
            strSql.Append("SiteID,AgentsID,ShopTitle,SiteUrl,ErweimaUrl,ShopName,ShopPhone,ShopDesp,SiteTitle,ShopLogo,SeoKeyword,SeoDescription,icp,Script,Islicensed,AddTime,Unit)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsID,@ShopTitle,@SiteUrl,@ErweimaUrl,@ShopName,@ShopPhone,@ShopDesp,@SiteTitle,@ShopLogo,@SeoKeyword,@SeoDescription,@icp,@Script,@Islicensed,@AddTime,@Unit)");
            // The array order must match the index assignments below: parameters[0] is @SiteID and
            // parameters[16] is @Unit. For these string types the sizes cap how many characters
            // are sent, for example 2 for Unit, 20 for ShopName and 4000 for Script.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@ShopTitle", SqlDbType.NVarChar,50),
					new SqlParameter("@SiteUrl", SqlDbType.NVarChar,200),
					new SqlParameter("@ErweimaUrl", SqlDbType.NVarChar,200),
					new SqlParameter("@ShopName", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopPhone", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopDesp", SqlDbType.NVarChar,255),
					new SqlParameter("@SiteTitle", SqlDbType.NVarChar,50),
					new SqlParameter("@ShopLogo", SqlDbType.NVarChar,200),
					new SqlParameter("@SeoKeyword", SqlDbType.NVarChar,50),
					new SqlParameter("@SeoDescription", SqlDbType.NVarChar,200),
					new SqlParameter("@icp", SqlDbType.NVarChar,50),
					new SqlParameter("@Script", SqlDbType.NVarChar,4000),
					new SqlParameter("@Islicensed", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@Unit", SqlDbType.NVarChar,2)};
            // Each model property is copied as it is, with no conversion of null strings to DBNull
            // before the values are sent.
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.AgentsID;
            parameters[2].Value = model.ShopTitle;
            parameters[3].Value = model.SiteUrl;
            parameters[4].Value = model.ErweimaUrl;
            parameters[5].Value = model.ShopName;
            parameters[6].Value = model.ShopPhone;
            parameters[7].Value = model.ShopDesp;
            parameters[8].Value = model.SiteTitle;
            parameters[9].Value = model.ShopLogo;
            parameters[10].Value = model.SeoKeyword;
            parameters[11].Value = model.SeoDescription;
            parameters[12].Value = model.icp;
            parameters[13].Value = model.Script;
            parameters[14].Value = model.Islicensed;
            parameters[15].Value = model.AddTime;
            parameters[16].Value = model.Unit;
            try
            {
                // The method returns whatever count ExecuteNonQuery reports, so callers can test
                // the result against zero.
                int l_returnValue = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return l_returnValue;
            }
            catch (Exception ex)
            {
                // Any exception is logged together with the SQL text, and the method then returns
                // 0. That is the same value as a statement that affected nothing, so a caller that
                // needs the difference must look at the log.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(Set_SiteModel model)
        {
            // Rewrites every column except SiteID on the row whose SiteID matches the model.
            // AddTime is in the SET list too, so a caller that only means to change other fields
            // must pass the stored AddTime back in (for example taken from GetModel), or the
            // creation time is replaced by whatever the model holds.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("update "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Site set ");
            strSql.Append("AgentsID=@AgentsID,");
            strSql.Append("ShopTitle=@ShopTitle,");
            strSql.Append("SiteUrl=@SiteUrl,");
            strSql.Append("ErweimaUrl=@ErweimaUrl,");
            strSql.Append("ShopName=@ShopName,");
            strSql.Append("ShopPhone=@ShopPhone,");
            strSql.Append("ShopDesp=@ShopDesp,");
            strSql.Append("SiteTitle=@SiteTitle,");
            strSql.Append("ShopLogo=@ShopLogo,");
            strSql.Append("SeoKeyword=@SeoKeyword,");
            strSql.Append("SeoDescription=@SeoDescription,");
            strSql.Append("icp=@icp,");
            strSql.Append("Script=@Script,");
            strSql.Append("Islicensed=@Islicensed,");
            strSql.Append("AddTime=@AddTime,");
            strSql.Append("ModTime=@ModTime,");
            strSql.Append("Unit=@Unit");
            strSql.Append(" where SiteID=@SiteID ");
            // The key parameter comes last: parameters[17] is @SiteID and is set from
            // model.SiteID. Indices 0 to 16 follow the order of the SET list, with ModTime at 15.
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@ShopTitle", SqlDbType.NVarChar,50),
					new SqlParameter("@SiteUrl", SqlDbType.NVarChar,200),
					new SqlParameter("@ErweimaUrl", SqlDbType.NVarChar,200),
					new SqlParameter("@ShopName", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopPhone", SqlDbType.NVarChar,20),
					new SqlParameter("@ShopDesp", SqlDbType.NVarChar,255),
					new SqlParameter("@SiteTitle", SqlDbType.NVarChar,50),
					new SqlParameter("@ShopLogo", SqlDbType.NVarChar,200),
					new SqlParameter("@SeoKeyword", SqlDbType.NVarChar,50),
					new SqlParameter("@SeoDescription", SqlDbType.NVarChar,200),
					new SqlParameter("@icp", SqlDbType.NVarChar,50),
					new SqlParameter("@Script", SqlDbType.NVarChar,4000),
					new SqlParameter("@Islicensed", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@Unit", SqlDbType.NVarChar,2),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = model.AgentsID;
            parameters[1].Value = model.ShopTitle;
            parameters[2].Value = model.SiteUrl;
            parameters[3].Value = model.ErweimaUrl;
            parameters[4].Value = model.ShopName;
            parameters[5].Value = model.ShopPhone;
            parameters[6].Value = model.ShopDesp;
            parameters[7].Value = model.SiteTitle;
            parameters[8].Value = model.ShopLogo;
            parameters[9].Value = model.SeoKeyword;
            parameters[10].Value = model.SeoDescription;
            parameters[11].Value = model.icp;
            parameters[12].Value = model.Script;
            parameters[13].Value = model.Islicensed;
            parameters[14].Value = model.AddTime;
            parameters[15].Value = model.ModTime;
            parameters[16].Value = model.Unit;
            parameters[17].Value = model.SiteID;
            try
            {
                int l_resultValue = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True only when at least one row changed. A SiteID with no row gives false
                // without any exception.
                if (l_resultValue > 0)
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
                // Exceptions are logged with the SQL and reported as false, the same result a
                // missing row gives.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteID)
        {
            // Removes rows by SiteID. The statement filters on nothing else, so every row carrying
            // that value is deleted.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("delete from " +ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Site ");
            strSql.Append(" where SiteID=@SiteID ");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
            parameters[0].Value = SiteID;
            try
            {
                // A count above zero means something was removed. Deleting an id that is not
                // present returns false.
                int l_resultValue = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (l_resultValue > 0)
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
                // Failures are logged and mapped to false, just as in Update.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Set_SiteModel GetModel(int SiteID)
        {
            // The builder is declared outside the try so that the catch can still log whatever SQL
            // text had been built before the failure.
            StringBuilder strSql=new StringBuilder();
            try
            {
                // top 1 limits the result to at most one row. This select also reads ModTime,
                // which Add never writes.
                strSql.Append(@"select  top 1 SiteID,AgentsID,ShopTitle,SiteUrl,ErweimaUrl,ShopName,ShopPhone
                                            ,ShopDesp,SiteTitle,ShopLogo,SeoKeyword,SeoDescription,icp,Script,Islicensed,AddTime,ModTime,Unit
                                            from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Site ");
                strSql.Append(" where SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = SiteID;

                // A fresh model is filled field by field below. Any column that is skipped keeps
                // the model's default value.
                Set_SiteModel model = new Set_SiteModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty table means there is no site with that id, and the method returns null.
                if (dt.Rows.Count > 0)
                {

                    // A database NULL arrives as DBNull, whose ToString is an empty string, so the
                    // != "" test skips NULL columns. A column holding an empty string is skipped
                    // the same way and keeps the model default.
                    if (dt.Rows[0]["SiteID"] != null && dt.Rows[0]["SiteID"].ToString() != "")
                    {
                        // Numbers are parsed from their text form. A value that cannot be parsed
                        // throws, lands in the catch, and makes the whole read return null.
                        model.SiteID = int.Parse(dt.Rows[0]["SiteID"].ToString());
                    }
                    if (dt.Rows[0]["AgentsID"] != null && dt.Rows[0]["AgentsID"].ToString() != "")
                    {
                        model.AgentsID = int.Parse(dt.Rows[0]["AgentsID"].ToString());
                    }
                    if (dt.Rows[0]["ShopTitle"] != null && dt.Rows[0]["ShopTitle"].ToString() != "")
                    {
                        // String columns are copied as text with no trimming or length check.
                        model.ShopTitle = dt.Rows[0]["ShopTitle"].ToString();
                    }
                    if (dt.Rows[0]["SiteUrl"] != null && dt.Rows[0]["SiteUrl"].ToString() != "")
                    {
                        model.SiteUrl = dt.Rows[0]["SiteUrl"].ToString();
                    }
                    if (dt.Rows[0]["ErweimaUrl"] != null && dt.Rows[0]["ErweimaUrl"].ToString() != "")
                    {
                        model.ErweimaUrl = dt.Rows[0]["ErweimaUrl"].ToString();
                    }
                    if (dt.Rows[0]["ShopName"] != null && dt.Rows[0]["ShopName"].ToString() != "")
                    {
                        model.ShopName = dt.Rows[0]["ShopName"].ToString();
                    }
                    if (dt.Rows[0]["ShopPhone"] != null && dt.Rows[0]["ShopPhone"].ToString() != "")
                    {
                        model.ShopPhone = dt.Rows[0]["ShopPhone"].ToString();
                    }
                    if (dt.Rows[0]["ShopDesp"] != null && dt.Rows[0]["ShopDesp"].ToString() != "")
                    {
                        model.ShopDesp = dt.Rows[0]["ShopDesp"].ToString();
                    }
                    if (dt.Rows[0]["SiteTitle"] != null && dt.Rows[0]["SiteTitle"].ToString() != "")
                    {
                        model.SiteTitle = dt.Rows[0]["SiteTitle"].ToString();
                    }
                    if (dt.Rows[0]["ShopLogo"] != null && dt.Rows[0]["ShopLogo"].ToString() != "")
                    {
                        model.ShopLogo = dt.Rows[0]["ShopLogo"].ToString();
                    }
                    if (dt.Rows[0]["SeoKeyword"] != null && dt.Rows[0]["SeoKeyword"].ToString() != "")
                    {
                        model.SeoKeyword = dt.Rows[0]["SeoKeyword"].ToString();
                    }
                    if (dt.Rows[0]["SeoDescription"] != null && dt.Rows[0]["SeoDescription"].ToString() != "")
                    {
                        model.SeoDescription = dt.Rows[0]["SeoDescription"].ToString();
                    }
                    if (dt.Rows[0]["icp"] != null && dt.Rows[0]["icp"].ToString() != "")
                    {
                        model.icp = dt.Rows[0]["icp"].ToString();
                    }
                    if (dt.Rows[0]["Script"] != null && dt.Rows[0]["Script"].ToString() != "")
                    {
                        model.Script = dt.Rows[0]["Script"].ToString();
                    }
                    // A bit column comes back as a bool whose text is True or False, so ToLower
                    // turns it into true or false. For example, True becomes true and sets the
                    // flag. The text 1 is also accepted, and any other non-empty text sets false.
                    if (dt.Rows[0]["Islicensed"] != null && dt.Rows[0]["Islicensed"].ToString() != "")
                    {
                        if ((dt.Rows[0]["Islicensed"].ToString() == "1") || (dt.Rows[0]["Islicensed"].ToString().ToLower() == "true"))
                        {
                            model.Islicensed = true;
                        }
                        else
                        {
                            model.Islicensed = false;
                        }
                    }
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        // The value round-trips through its default text form under the current
                        // culture. That form has no fractional seconds, so for example
                        // 10:15:30.250 comes back as 10:15:30.
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }
                    if (dt.Rows[0]["Unit"] != null && dt.Rows[0]["Unit"].ToString() != "")
                    {
                        // Unit is read as text, matching the two-character parameter used on
                        // write.
                        model.Unit = dt.Rows[0]["Unit"].ToString();
                    }

                    // Reached only when a row was found. Both the else branch and the catch return
                    // null, so a null result means either no row or a failed read.
                    return model;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Parse, conversion and database errors all end here, logged with the SQL built so
                // far.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }


    }
}
