/*
 * Stores the upload and watermark settings of a site in the table named by the configured prefix
 * followed by Set_Upload, keyed by SiteId. Add and Update write a subset of the columns through
 * SQLHelper.ExecuteNonQuery, and Delete removes rows by SiteId. GetModel reads a wider set of
 * columns, including image, opacity and size columns that neither Add nor Update writes. The class
 * has no fields and reads the configuration again on each call for the prefix and the connection
 * string. Failures are logged with the SQL text and turned into 0, false or null instead of being
 * thrown.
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
    /// 数据访问类:Set_Upload
    /// </summary>
    public class Set_UploadDAL
    {
    /// <summary>
    /// Callers use the object DALFactory supplies. Since the class has no fields, the methods
    /// behave the same on any instance.
    /// </summary>
    public static Set_UploadDAL Instance
    {
        get { return DALFactory<Set_UploadDAL>.Instance; }
    }
      
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int  Add(Set_UploadModel model)
        {
            // Inserts one settings row. SiteId comes from the model, so the caller picks the key,
            // and it is the same key that Update, Delete and GetModel filter on. ModTime is not
            // written here.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("insert into "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Upload(");
            // Any column not in this list gets the table's own default.
            strSql.Append("SiteId,AgentsId,UploadServer,UploadimgType,UploadimgSize,WatermarkType,WatermarkQuality,WatermarkPosition,WatermarkText,WatermarkTextFont,WatermarkTextSize,AddTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteId,@AgentsId,@UploadServer,@UploadimgType,@UploadimgSize,@WatermarkType,@WatermarkQuality,@WatermarkPosition,@WatermarkText,@WatermarkTextFont,@WatermarkTextSize,@AddTime)");
            // The three watermark settings go as SmallInt, a type that only holds -32768 to 32767.
            // WatermarkTextSize is sent as text of up to 50 characters. The string sizes cap how
            // many characters are sent, for example 180 for UploadServer.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@UploadServer", SqlDbType.NVarChar,180),
					new SqlParameter("@UploadimgType", SqlDbType.NVarChar,60),
					new SqlParameter("@UploadimgSize", SqlDbType.Int,4),
					new SqlParameter("@WatermarkType", SqlDbType.SmallInt,2),
					new SqlParameter("@WatermarkQuality", SqlDbType.SmallInt,2),
					new SqlParameter("@WatermarkPosition", SqlDbType.SmallInt,2),
					new SqlParameter("@WatermarkText", SqlDbType.NVarChar,50),
					new SqlParameter("@WatermarkTextFont", SqlDbType.NVarChar,20),
					new SqlParameter("@WatermarkTextSize", SqlDbType.NVarChar,50),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
            // Indices follow the array order above: parameters[0] is @SiteId and parameters[11] is
            // @AddTime. Model values are assigned as they are.
            parameters[0].Value = model.SiteId;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.UploadServer;
            parameters[3].Value = model.UploadimgType;
            parameters[4].Value = model.UploadimgSize;
            parameters[5].Value = model.WatermarkType;
            parameters[6].Value = model.WatermarkQuality;
            parameters[7].Value = model.WatermarkPosition;
            parameters[8].Value = model.WatermarkText;
            parameters[9].Value = model.WatermarkTextFont;
            parameters[10].Value = model.WatermarkTextSize;
            parameters[11].Value = model.AddTime;

            try
            {
                // Returns the count ExecuteNonQuery reports.
                int l_returnValue = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return l_returnValue;
            }
            catch (Exception ex)
            {
                // On an exception the SQL is logged and 0 is returned, the same value as a
                // statement that affected nothing.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(Set_UploadModel model)
        {
            // Changes the listed columns on the row with the model's SiteId. AddTime is not in the
            // SET list, so the stored creation time is kept. The image, opacity and size columns
            // that GetModel reads are not changed here either.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("update "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Upload set ");
            strSql.Append("AgentsId=@AgentsId,");
            strSql.Append("UploadServer=@UploadServer,");
            strSql.Append("UploadimgType=@UploadimgType,");
            strSql.Append("UploadimgSize=@UploadimgSize,");
            strSql.Append("WatermarkType=@WatermarkType,");
            strSql.Append("WatermarkQuality=@WatermarkQuality,");
            strSql.Append("WatermarkPosition=@WatermarkPosition,");
            strSql.Append("WatermarkText=@WatermarkText,");
            strSql.Append("WatermarkTextFont=@WatermarkTextFont,");
            strSql.Append("WatermarkTextSize=@WatermarkTextSize,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where SiteId=@SiteId ");
            // @SiteId is last, at parameters[11], and is used only in the WHERE clause, so the key
            // itself is never rewritten. ModTime sits at index 10.
            SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@UploadServer", SqlDbType.NVarChar,180),
					new SqlParameter("@UploadimgType", SqlDbType.NVarChar,60),
					new SqlParameter("@UploadimgSize", SqlDbType.Int,4),
					new SqlParameter("@WatermarkType", SqlDbType.SmallInt,2),
					new SqlParameter("@WatermarkQuality", SqlDbType.SmallInt,2),
					new SqlParameter("@WatermarkPosition", SqlDbType.SmallInt,2),
					new SqlParameter("@WatermarkText", SqlDbType.NVarChar,50),
					new SqlParameter("@WatermarkTextFont", SqlDbType.NVarChar,20),
					new SqlParameter("@WatermarkTextSize", SqlDbType.NVarChar,50),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.UploadServer;
            parameters[2].Value = model.UploadimgType;
            parameters[3].Value = model.UploadimgSize;
            parameters[4].Value = model.WatermarkType;
            parameters[5].Value = model.WatermarkQuality;
            parameters[6].Value = model.WatermarkPosition;
            parameters[7].Value = model.WatermarkText;
            parameters[8].Value = model.WatermarkTextFont;
            parameters[9].Value = model.WatermarkTextSize;
            parameters[10].Value = model.ModTime;
            parameters[11].Value = model.SiteId;
            try
            {
                int l_resultValue = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True only when a row matched. An unknown SiteId gives false without an
                // exception.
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
                // Exceptions are logged with the SQL and reported as false, the same result as an
                // unmatched SiteId.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }   
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int SiteId)
        {
            // Deletes by SiteId alone, so every row with that value is removed.
            StringBuilder strSql=new StringBuilder();
            strSql.Append("delete from "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Upload ");
            strSql.Append(" where SiteId=@SiteId ");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
            parameters[0].Value = SiteId;
            try
            {
                // A count above zero means at least one row went. None for that SiteId gives
                // false.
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
                // Failures are logged and reported as false.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Set_UploadModel GetModel(int SiteId)
        {
            // Declared before the try so that the catch can log the SQL text built up to the point
            // of failure.
            StringBuilder strSql=new StringBuilder();
            try
            {
                // Reads 22 columns, more than Add inserts, and top 1 keeps the result to at most
                // one row. Every column named here must exist in the table, or the query throws
                // and the method returns null.
                strSql.Append(@"select  top 1 SiteId,AgentsId,UploadServer,UploadimgType,UploadimgSize,WatermarkType,WatermarkQuality,WatermarkPosition,WatermarkImg,WatermarkImgopacity,WatermarkText,WatermarkTextFont,
                                            WatermarkTextSize,BrandthumbSize,ProductshowthumbSize,ListImgSize,DetailImgSize,CartImgSize,UserAvatarthumbSize,UserrankavatarthumbSize,AddTime,ModTime 
                                            from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Upload ");
                strSql.Append(" where SiteId=@SiteId ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
                parameters[0].Value = SiteId;

                // Starts from a default model. Fields whose column is NULL or empty are left at
                // those defaults.
                Set_UploadModel model = new Set_UploadModel();
                // The table is read into memory and only its first row is used.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No row for that SiteId gives null.
                if (dt.Rows.Count > 0)
                {

                    // DBNull turns into an empty string through ToString, so this test skips NULL
                    // columns as well as empty ones.
                    if (dt.Rows[0]["SiteId"] != null && dt.Rows[0]["SiteId"].ToString() != "")
                    {
                        // Integers are parsed from text. Text that int.Parse rejects throws, is
                        // caught below, and turns the whole result into null rather than a partly
                        // filled model.
                        model.SiteId = int.Parse(dt.Rows[0]["SiteId"].ToString());
                    }
                    if (dt.Rows[0]["AgentsId"] != null && dt.Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(dt.Rows[0]["AgentsId"].ToString());
                    }
                    if (dt.Rows[0]["UploadServer"] != null && dt.Rows[0]["UploadServer"].ToString() != "")
                    {
                        model.UploadServer = dt.Rows[0]["UploadServer"].ToString();
                    }
                    if (dt.Rows[0]["UploadimgType"] != null && dt.Rows[0]["UploadimgType"].ToString() != "")
                    {
                        model.UploadimgType = dt.Rows[0]["UploadimgType"].ToString();
                    }
                    if (dt.Rows[0]["UploadimgSize"] != null && dt.Rows[0]["UploadimgSize"].ToString() != "")
                    {
                        model.UploadimgSize = int.Parse(dt.Rows[0]["UploadimgSize"].ToString());
                    }
                    if (dt.Rows[0]["WatermarkType"] != null && dt.Rows[0]["WatermarkType"].ToString() != "")
                    {
                        // The SmallInt columns are read through their text into int fields, so for
                        // example a stored 3 becomes 3.
                        model.WatermarkType = int.Parse(dt.Rows[0]["WatermarkType"].ToString());
                    }
                    if (dt.Rows[0]["WatermarkQuality"] != null && dt.Rows[0]["WatermarkQuality"].ToString() != "")
                    {
                        model.WatermarkQuality = int.Parse(dt.Rows[0]["WatermarkQuality"].ToString());
                    }
                    if (dt.Rows[0]["WatermarkPosition"] != null && dt.Rows[0]["WatermarkPosition"].ToString() != "")
                    {
                        model.WatermarkPosition = int.Parse(dt.Rows[0]["WatermarkPosition"].ToString());
                    }
                    if (dt.Rows[0]["WatermarkImg"] != null && dt.Rows[0]["WatermarkImg"].ToString() != "")
                    {
                        // WatermarkImg is read here but is not written by Add or Update in this
                        // class.
                        model.WatermarkImg = dt.Rows[0]["WatermarkImg"].ToString();
                    }
                    if (dt.Rows[0]["WatermarkImgopacity"] != null && dt.Rows[0]["WatermarkImgopacity"].ToString() != "")
                    {
                        // The opacity value is parsed as an integer from its text.
                        model.WatermarkImgopacity = int.Parse(dt.Rows[0]["WatermarkImgopacity"].ToString());
                    }
                    if (dt.Rows[0]["WatermarkText"] != null && dt.Rows[0]["WatermarkText"].ToString() != "")
                    {
                        model.WatermarkText = dt.Rows[0]["WatermarkText"].ToString();
                    }
                    if (dt.Rows[0]["WatermarkTextFont"] != null && dt.Rows[0]["WatermarkTextFont"].ToString() != "")
                    {
                        model.WatermarkTextFont = dt.Rows[0]["WatermarkTextFont"].ToString();
                    }
                    if (dt.Rows[0]["WatermarkTextSize"] != null && dt.Rows[0]["WatermarkTextSize"].ToString() != "")
                    {
                        model.WatermarkTextSize = int.Parse(dt.Rows[0]["WatermarkTextSize"].ToString());
                    }
                    if (dt.Rows[0]["BrandthumbSize"] != null && dt.Rows[0]["BrandthumbSize"].ToString() != "")
                    {
                        // The brand, product, list, detail, cart and avatar size columns are kept
                        // as raw strings, with no parsing into numbers.
                        model.BrandthumbSize = dt.Rows[0]["BrandthumbSize"].ToString();
                    }
                    if (dt.Rows[0]["ProductshowthumbSize"] != null && dt.Rows[0]["ProductshowthumbSize"].ToString() != "")
                    {
                        model.ProductshowthumbSize = dt.Rows[0]["ProductshowthumbSize"].ToString();
                    }
                    if (dt.Rows[0]["ListImgSize"] != null && dt.Rows[0]["ListImgSize"].ToString() != "")
                    {
                        model.ListImgSize = dt.Rows[0]["ListImgSize"].ToString();
                    }
                    if (dt.Rows[0]["DetailImgSize"] != null && dt.Rows[0]["DetailImgSize"].ToString() != "")
                    {
                        model.DetailImgSize = dt.Rows[0]["DetailImgSize"].ToString();
                    }
                    if (dt.Rows[0]["CartImgSize"] != null && dt.Rows[0]["CartImgSize"].ToString() != "")
                    {
                        model.CartImgSize = dt.Rows[0]["CartImgSize"].ToString();
                    }
                    if (dt.Rows[0]["UserAvatarthumbSize"] != null && dt.Rows[0]["UserAvatarthumbSize"].ToString() != "")
                    {
                        model.UserAvatarthumbSize = dt.Rows[0]["UserAvatarthumbSize"].ToString();
                    }
                    if (dt.Rows[0]["UserrankavatarthumbSize"] != null && dt.Rows[0]["UserrankavatarthumbSize"].ToString() != "")
                    {
                        model.UserrankavatarthumbSize = dt.Rows[0]["UserrankavatarthumbSize"].ToString();
                    }
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        // The date round-trips through its default text form under the current
                        // culture, which drops fractional seconds.
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        // ModTime is set only when the column holds a value. A row that has never
                        // been updated may keep the model default here.
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }

                    // Reached only when a row was found. Both the else branch and the catch return
                    // null, so callers cannot tell a missing row from a failed read by the result.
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
