/*
 * Reads and prepares writes for product image rows in a table whose name is a configured prefix
 * plus a routing suffix. GetModel, GetList and GetProductImagesListByCode run at once through
 * SQLHelper on the configured connection string and hand back a model or DataTable, with
 * DataRowToModel turning rows into models. GetImgCodeModel, AddTrans, UpdateTrans and both
 * DeleteImgTrans overloads only load CommandText and parameters into a SqlCommand the caller owns
 * and runs, so several writes can share the caller's connection and transaction. The delete
 * overloads also run a select on that command first, to collect the ShowImg values of the rows
 * about to go. Errors are logged with the SQL text built so far and are not rethrown.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
using System.Collections.Generic;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:ProductImages
    /// </summary>
    public class ProductImagesDAL
    {
        /// <summary>
        /// 对象实体
        /// </summary>
        public static ProductImagesDAL Instance
        {
            // The object handed out comes from DALFactory<ProductImagesDAL>, and callers reach
            // every method through it.
            get
            {
                return DALFactory<ProductImagesDAL>.Instance;
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductImagesModel GetModel(string PimgCode, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table suffix here comes from GetTableNum(PimgCode), so the image code alone
                // picks the table and SiteID only filters rows inside it.
                strSql.AppendFormat("select  top 1 PimgCode,AgentsId,SiteID,ProductCode,ShowImg,ISMainImg,DisplayOrder,AddTime,ModTime from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNum(PimgCode));
                strSql.Append(" where PimgCode=@PimgCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@PimgCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = PimgCode;
                parameters[1].Value = SiteID;

                ProductImagesModel model = new ProductImagesModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Null comes back both when no row matches and when anything throws, so a null
                // result does not tell the caller which case happened.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Only the SQL text is logged; the parameter values are not part of the message.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 设置按图片地址查询图片编码的命令
        /// </summary>
        public void GetImgCodeModel(ref SqlCommand cmd, int SiteID, string ProductCode, string imgstr)
        {
            // Builds a lookup of one image code by product, site and exact ShowImg value, but does
            // not run it; the caller executes cmd and reads the single value.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Unlike GetModel, the suffix is chosen from SiteID, so the same site always maps
                // to the same table here.
                strSql.AppendFormat("select  top 1 PimgCode from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID and ShowImg=@ShowImg");
                SqlParameter[] parameters = {		
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@ShowImg",  SqlDbType.NVarChar,255)
                            };
                
                parameters[0].Value = ProductCode;
                parameters[1].Value = SiteID;
                parameters[2].Value = imgstr;               
                cmd.CommandText = strSql.ToString();
                // Parameters are appended, not replaced, so cmd's collection should be empty
                // first, as the delete methods ensure by clearing it between their two commands.
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductImagesModel DataRowToModel(DataRow row)
        {
            // A null row gives back an empty model rather than null, and every column named below
            // must exist in the row or the indexer throws.
            ProductImagesModel model = new ProductImagesModel();
            if (row != null)
            {
                // A database NULL arrives as DBNull, whose ToString is an empty string, so null
                // text columns become "" rather than null.
                if (row["PimgCode"] != null)
                {
                    model.PimgCode = row["PimgCode"].ToString();
                }
                // The empty-string test is what catches DBNull here; the property then keeps its
                // default. A value that is not an integer makes int.Parse throw out of this
                // method.
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                if (row["ProductCode"] != null)
                {
                    model.ProductCode = row["ProductCode"].ToString();
                }
                if (row["ShowImg"] != null)
                {
                    model.ShowImg = row["ShowImg"].ToString();
                }
                if (row["ISMainImg"] != null && row["ISMainImg"].ToString() != "")
                {
                    // A bit column reads back as a bool whose ToString is "True", so the
                    // lowercased comparison matches it; a stored 1 as text also counts, and
                    // anything else, such as "0" or "False", gives false.
                    if ((row["ISMainImg"].ToString() == "1") || (row["ISMainImg"].ToString().ToLower() == "true"))
                    { model.ISMainImg = true; }
                    else { model.ISMainImg = false; }
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The value is formatted and parsed again with the current culture, so both
                    // steps must run under the same culture settings.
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
        /// 根据站点，产品编码获取产品图片
        /// </summary>
        public DataTable GetList(int SiteID,string productcode)
        {
            // Returns every image for the product on the site ordered by DisplayOrder, smallest
            // first.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select PimgCode,AgentsId,SiteID,ProductCode,ShowImg,ISMainImg,DisplayOrder,AddTime,ModTime ");
                strSql.AppendFormat(" FROM {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where SiteID=@SiteID and ProductCode=@ProductCode order by DisplayOrder asc ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30) };
                parameters[0].Value = SiteID;
                parameters[1].Value = productcode;

                // When nothing matches this gives an empty table, not null; null comes back only
                // after an error.
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters).Tables[0];
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }


        #region  BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ProductImagesModel model)
        {
            // Only prepares the insert on cmd; nothing is written until the caller executes the
            // command, usually inside its transaction.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The target table is picked from model.SiteID, so SiteID must be set before this
                // call.
                strSql.AppendFormat("insert into {0}ProductImages{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
                strSql.Append("PimgCode,AgentsId,SiteID,ProductCode,ShowImg,ISMainImg,DisplayOrder,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@PimgCode,@AgentsId,@SiteID,@ProductCode,@ShowImg,@ISMainImg,@DisplayOrder,@AddTime,@ModTime)");
                SqlParameter[] parameters = {
					new SqlParameter("@PimgCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
					new SqlParameter("@ISMainImg", SqlDbType.Bit,1),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = model.PimgCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.ProductCode;
                parameters[4].Value = model.ShowImg;
                // The bool goes straight into the Bit parameter, true as 1 and false as 0.
                parameters[5].Value = model.ISMainImg;
                parameters[6].Value = model.DisplayOrder;
                // If AddTime or ModTime holds DateTime.MinValue, SQL Server's datetime type cannot
                // store it and execution fails.
                parameters[7].Value = model.AddTime;
                parameters[8].Value = model.ModTime;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, ProductImagesModel model)
        {
            // Rewrites product code, image path, main-image flag, order and ModTime; AgentsId and
            // AddTime are left as stored.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // As in GetModel, the table is chosen from the image code rather than from SiteID.
                strSql.AppendFormat("update {0}ProductImages{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.PimgCode));

                strSql.Append("ProductCode=@ProductCode,");
                strSql.Append("ShowImg=@ShowImg,");
                strSql.Append("ISMainImg=@ISMainImg,");
                strSql.Append("DisplayOrder=@DisplayOrder,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where PimgCode=@PimgCode and SiteID=@SiteID");
                SqlParameter[] parameters = {					
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
					new SqlParameter("@ISMainImg", SqlDbType.Bit,1),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@PimgCode", SqlDbType.NVarChar,30)};

                // Array order differs from the SQL text order, which is harmless because
                // parameters bind by name.
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.ProductCode;
                parameters[2].Value = model.ShowImg;
                parameters[3].Value = model.ISMainImg;
                parameters[4].Value = model.DisplayOrder;
                parameters[5].Value = model.ModTime;
                parameters[6].Value = model.PimgCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 把逗号分隔的图片编码列表转为参数
        /// </summary>
        private static string GetImgCodeParamNames(string imgcodelist, out List<SqlParameter> codeParams)
        {
            // Turns a comma list of image codes into numbered parameters. Example: "'A1', B2,,''"
            // yields "@ImgCode0,@ImgCode1" with values A1 and B2; the empty and quote-only items
            // are dropped. Null or empty input gives "" and an empty list.
            codeParams = new List<SqlParameter>();
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(imgcodelist))
            {
                foreach (string item in imgcodelist.Split(','))
                {
                    // Trimming spaces, then quotes, then spaces again turns "' A1 '" into "A1"; an
                    // item left empty is skipped.
                    string code = item.Trim().Trim('\'').Trim();
                    if (code == "")
                    {
                        continue;
                    }
                    // Numbering by names.Count rather than by position keeps the names gapless
                    // when items are skipped.
                    string name = "@ImgCode" + names.Count;
                    names.Add(name);
                    SqlParameter codeParam = new SqlParameter(name, SqlDbType.NVarChar, 30);
                    codeParam.Value = code;
                    codeParams.Add(codeParam);
                }
            }
            return string.Join(",", names);
        }

        /// <summary>
        /// Deletes the product's images on the site except those whose codes are in imgcodelist,
        /// first adding the ShowImg of each row to be removed to oldimg. cmd must already have an
        /// open connection because the select runs here; the delete is only prepared.
        /// </summary>
        public void DeleteImgTrans(ref SqlCommand cmd, string imgcodelist, string ProductCode, int SiteID, ref List<string> oldimg)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                List<SqlParameter> codeParams;
                string str = string.Format("select ShowImg from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // With an empty keep list the NOT IN part is left out, so the select and the
                // delete cover all of the product's images; with "A1,B2" the clause is "PimgCode
                // not in(@ImgCode0,@ImgCode1) and ".
                string keepNames = GetImgCodeParamNames(imgcodelist, out codeParams);
                str += " where " + (keepNames == "" ? "" : "PimgCode not in(" + keepNames + ") and ") + "SiteID=@SiteID and ProductCode=@ProductCode";
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};

                parameters[0].Value = SiteID;
                parameters[1].Value = ProductCode;

                cmd.CommandText = str;
                cmd.Parameters.AddRange(parameters);
                // The code parameters are appended after the site and product ones, matching the
                // names built into the text.
                cmd.Parameters.AddRange(codeParams.ToArray());
                DataTable dt = new DataTable("dt");
                SqlDataReader sdr = null;
                sdr = cmd.ExecuteReader();
                dt.Load(sdr);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Paths are appended to the caller's list, which must not be null; earlier
                        // entries stay.
                        oldimg.Add(dt.Rows[i]["ShowImg"].ToString());
                    }
                }
                // Clearing is needed because the delete re-adds parameters with the same names as
                // the select.
                cmd.Parameters.Clear();

                strSql.AppendFormat("delete from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // The keep list is parsed again so the delete gets new parameter objects with the
                // same names and values.
                keepNames = GetImgCodeParamNames(imgcodelist, out codeParams);
                strSql.Append(" where " + (keepNames == "" ? "" : "PimgCode not in(" + keepNames + ") and ") + "SiteID=@SiteID and ProductCode=@ProductCode");
                SqlParameter[] parameters2 = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                parameters2[0].Value = SiteID;
                parameters2[1].Value = ProductCode;


                // The delete reuses the select's WHERE clause, so oldimg lists the same rows the
                // delete removes when both run in the same transaction.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters2);
                cmd.Parameters.AddRange(codeParams.ToArray());

            }
            catch (Exception ex)
            {
                // The select text is held in str, not strSql, so a failure during the select logs
                // an empty statement.
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }


        /// <summary>
        /// 删除产品的全部图片
        /// </summary>
        public void DeleteImgTrans(ref SqlCommand cmd,int SiteID, string ProductCode,ref List<string> oldimg)
        {
            // Same two steps as the other overload but without a keep list: every image of the
            // product on the site is listed in oldimg, then its delete is prepared on cmd.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select ShowImg from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),//站点ID
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)//产品编码
                                             };

                parameters[0].Value = SiteID;
                parameters[1].Value = ProductCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                DataTable dt = new DataTable("dt");
                SqlDataReader sdr = null;
                sdr = cmd.ExecuteReader();
                dt.Load(sdr);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        oldimg.Add(dt.Rows[i]["ShowImg"].ToString());
                    }
                }
                // Clears the select's parameters so the delete can add @ProductCode and @SiteID
                // again without clashing.
                cmd.Parameters.Clear();

                // A new builder keeps the delete text from being appended to the select text.
                strSql = new StringBuilder();
                strSql.AppendFormat("delete from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] parameters2 = {
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),//产品编码
                    new SqlParameter("@SiteID", SqlDbType.Int,4)//站点ID
                                             };
                parameters2[0].Value = ProductCode;
                parameters2[1].Value = SiteID;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters2);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 根据产品编码得到产品图片集
        /// </summary>
        /// <param name="productcode">产品编码</param>
        /// <param name="SiteID">站点ID</param>
        public DataTable GetProductImagesListByCode(string productcode,int SiteID)
        {
            // No ORDER BY is given, so the order of the returned rows is not fixed; GetList is the
            // sorted variant.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select   PimgCode,AgentsId,SiteID,ProductCode,ShowImg,ISMainImg,DisplayOrder,AddTime,ModTime from {0}ProductImages{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                    };
                parameters[0].Value = productcode;
                parameters[1].Value = SiteID;
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No rows gives null, unlike GetList, which returns an empty table; callers must
                // check for null before reading Rows.
                if (dt.Rows.Count > 0)
                {
                    return dt;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        #endregion  BasicMethod
    }
}
