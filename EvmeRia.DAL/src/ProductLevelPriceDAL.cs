/*
 * Reads and writes VIP prices per site and user level, keyed by PCode, in a ProductLevelPrice
 * table whose numbered suffix is chosen from the product code. The list read runs at once through
 * SQLHelper and maps each row with DataRowToModel, giving null when no rows come back or on an
 * error. The other methods only put SQL text and parameters onto a command the caller owns: a
 * count for one PCode, SiteID and UserRid, an insert, a price update, and a delete of all prices
 * of a product's SKUs. The caller executes that command and must clear its parameters between
 * builds, because every builder appends with AddRange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:ProductLevelPrice
    /// </summary>
    public class ProductLevelPriceDAL
    {

        /// <summary>
        /// Shared instance handed out by DALFactory; the class has no fields, so callers share no
        /// state through it.
        /// </summary>
        public static ProductLevelPriceDAL Instance
        {
            get { return DALFactory<ProductLevelPriceDAL>.Instance; }
        }

        /// <summary>
        /// 得到对象实体列表
        /// </summary>
        public List<ProductLevelPriceModel> GetModel(string PCode, int SiteID)
        {

            // Declared outside the try so the catch can log whatever SQL text was built before the
            // failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Every method in this class routes by GeneralRoute.GetTableNum of the product
                // code, so rows for one code always land in the same numbered table.
                strSql.AppendFormat("select  AgentsId,SiteID,PCode,UserRid,VipPrice from {0}ProductLevelPrice{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(PCode));
                strSql.Append(" where PCode=@PCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@PCode", SqlDbType.NVarChar,30) ,
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
			      
			};
                parameters[0].Value = PCode;
                parameters[1].Value = SiteID;
                List<ProductLevelPriceModel> list = new List<ProductLevelPriceModel>();

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // The list is returned only when at least one row came back; otherwise callers get
                // null, the same value an exception yields, so they cannot tell a product with no
                // prices from a failed query.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    
                    foreach (DataRow drow in ds.Tables[0].Rows)
                    {
                        // The new model is discarded as soon as DataRowToModel returns its own.
                        ProductLevelPriceModel model = new ProductLevelPriceModel();
                        model = DataRowToModel(drow);
                        list.Add(model);
                    }
                    return list;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // The logged text includes the resolved table name but not the parameter values.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 统计价格记录是否存在
        /// </summary>
        public void GetModel(ref SqlCommand cmd, int SiteID, string PCode, int UserRid)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // count(1) without GROUP BY returns exactly one row, so the caller's ExecuteScalar
                // always gets a number; zero means no price exists yet for that product code, site
                // and user level.
                strSql.AppendFormat("select count(1) from {0}ProductLevelPrice{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(PCode));
                strSql.Append(" where PCode=@PCode and SiteID=@SiteID and UserRid=@UserRid");
                SqlParameter[] parameters = {
					new SqlParameter("@PCode", SqlDbType.NVarChar,30),new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@UserRid", SqlDbType.Int,4)
			};
                parameters[0].Value = PCode;
                parameters[1].Value = SiteID;
                parameters[2].Value = UserRid;


                // CommandText is replaced but parameters are appended, so reusing one command for
                // another build without clearing Parameters first leaves duplicate names such as
                // @PCode and @SiteID.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                // Errors are only logged; with no return value the caller gets no signal, and the
                // command keeps the text and parameters it had before this call.
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductLevelPriceModel DataRowToModel(DataRow row)
        {
            // A null row yields a model holding default values rather than null.
            ProductLevelPriceModel model = new ProductLevelPriceModel();
            if (row != null)
            {
                // A database NULL arrives as DBNull, whose ToString is the empty string, so a NULL
                // AgentsId, for example, skips the parse and leaves the property at its default.
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                // Only a C# null is tested here, so a database NULL in PCode becomes the empty
                // string.
                if (row["PCode"] != null)
                {
                    model.PCode = row["PCode"].ToString();
                }
                
                if (row["UserRid"] != null && row["UserRid"].ToString() != "")
                {
                    model.UserRid = int.Parse(row["UserRid"].ToString());
                }
                if (row["VipPrice"] != null && row["VipPrice"].ToString() != "")
                {
                    // decimal.Parse uses the current culture, so the decimal separator written by
                    // ToString and the one expected here come from the same thread culture.
                    model.VipPrice = decimal.Parse(row["VipPrice"].ToString());
                }
 
            }
            return model;
        }
        
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ProductLevelPriceModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Adds a row without checking for one with the same PCode, SiteID and UserRid, the
                // key that the count builder and UpdateTrans match on.
                strSql.AppendFormat("insert into {0}ProductLevelPrice{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.PCode));
                strSql.Append("AgentsId,SiteID,PCode,UserRid,VipPrice)");
                strSql.Append(" values (");
                strSql.Append("@AgentsId,@SiteID,@PCode,@UserRid,@VipPrice)");

                SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4) ,            
                    new SqlParameter("@SiteID", SqlDbType.Int,4) ,            
                    new SqlParameter("@PCode", SqlDbType.NVarChar,30) ,            
                    new SqlParameter("@UserRid", SqlDbType.Int,4) ,            
                    new SqlParameter("@VipPrice", SqlDbType.Decimal,9)             
                   
                    };

                parameters[0].Value = model.AgentsId;
                parameters[1].Value = model.SiteID;
                parameters[2].Value = model.PCode;
                parameters[3].Value = model.UserRid;
                parameters[4].Value = model.VipPrice;               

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
        public void UpdateTrans(ref SqlCommand cmd, ProductLevelPriceModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only VipPrice changes; AgentsId stays as inserted, and every row matching the
                // three-column key gets the new price.
                strSql.AppendFormat("update {0}ProductLevelPrice{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.PCode));
                strSql.Append("VipPrice=@VipPrice");
                strSql.Append(" where PCode=@PCode and UserRid=@UserRid and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					            
                    new SqlParameter("@SiteID", SqlDbType.Int,4),         
                    new SqlParameter("@VipPrice", SqlDbType.Decimal,9) ,            
                    new SqlParameter("@PCode", SqlDbType.NVarChar,30) ,            
                    new SqlParameter("@UserRid", SqlDbType.Int,4)             
                   };
                // The value indices follow the array order above, which differs from the order in
                // the SQL text; parameters are matched by name, so only the array order must stay
                // in step with these assignments.
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.VipPrice;
                parameters[2].Value = model.PCode;
                parameters[3].Value = model.UserRid;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 删除商品的等级价格
        /// </summary>
        public void DeletePCodePriceTrans(ref SqlCommand cmd, int SiteID, string ProductCode)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // Removes prices only for codes listed as PCode in ProductSkus under this product:
                // if ProductSkus lists S1 and S2 under product P1 on the site, rows with PCode S1
                // or S2 go, and a product with no SKU rows deletes nothing.
                strSql.AppendFormat("delete from {0}ProductLevelPrice{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ProductCode));
                // Both tables are numbered from the product code, so the prices of each SKU code
                // must be stored in the table chosen by its parent product code for this delete to
                // reach them.
                strSql.AppendFormat(" where SiteID=@SiteID and PCode in(select PCode from {0}ProductSkus{1} where SiteID=@SiteID and ProductCode=@ProductCode) ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ProductCode));
                // @SiteID appears twice in the text, in the outer filter and in the subquery, and
                // this one parameter supplies both.
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),            
                new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = ProductCode;
                parameters[1].Value = SiteID;


                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
    }
}
