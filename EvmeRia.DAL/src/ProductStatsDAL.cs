/*
 * Reads and writes ProductStats rows, each keyed by a record code and holding a category, a value
 * and a count for a product on a site. Add and Update run their SQL at once and treat at least one
 * affected row as success, while GetModel fetches one row and maps it through DataRowToModel. Each
 * table name is the configured prefix plus a GeneralRoute suffix: writes derive the suffix from
 * the product code, and GetModel derives it from the record code. Errors are logged with the SQL
 * text and come back as false or null.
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
    /// 数据访问类:ProductStats
    /// </summary>
    public class ProductStatsDAL
    {
        #region SingleModel

        /// <summary>
        /// Callers use this accessor, which returns the object DALFactory holds for this type.
        /// </summary>
        public static ProductStatsDAL Instance
        {
            get
            {
                return DALFactory<ProductStatsDAL>.Instance;
            }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(ProductStatsModel model)
        {
            // Inserts one stats row into the table chosen by model.ProductCode. Returns true when
            // the insert reports at least one affected row. It returns false otherwise, and also
            // when anything throws, so a key or constraint violation shows up only in the log.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}ProductStats{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.ProductCode));

                strSql.Append("RecordCode,AgentsId,SiteID,ProductCode,Category,Value,Count)");
                strSql.Append(" values (");
                strSql.Append("@RecordCode,@AgentsId,@SiteID,@ProductCode,@Category,@Value,@Count)");
                SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
					new SqlParameter("@Category", SqlDbType.NVarChar,10),
					new SqlParameter("@Value", SqlDbType.NVarChar,20),
					new SqlParameter("@Count", SqlDbType.Int,4)};
                parameters[0].Value = model.RecordCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.ProductCode;
                parameters[4].Value = model.Category;
                parameters[5].Value = model.Value;
                parameters[6].Value = model.Count;
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return false;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ProductStatsModel model)
        {
            // Overwrites SiteID, ProductCode, Category, Value and Count on the row whose
            // RecordCode matches; AgentsId is never written. The table is chosen from the model's
            // ProductCode. Zero matched rows return false, and so does an error.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}ProductStats{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.ProductCode));

                strSql.Append("SiteID=@SiteID,");
                strSql.Append("ProductCode=@ProductCode,");
                strSql.Append("Category=@Category,");
                strSql.Append("Value=@Value,");
                strSql.Append("Count=@Count");
                // The match is on RecordCode alone, so SiteID in this statement is a column being
                // set, not a filter.
                strSql.Append(" where RecordCode=@RecordCode ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
					new SqlParameter("@Category", SqlDbType.NVarChar,10),
					new SqlParameter("@Value", SqlDbType.NVarChar,20),
					new SqlParameter("@Count", SqlDbType.Int,4),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30)};
                // Values are assigned by array index, so they must follow the order of the
                // parameter array above, which puts @RecordCode last; SqlClient binds the
                // parameters to the SQL by name.
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.ProductCode;
                parameters[2].Value = model.Category;
                parameters[3].Value = model.Value;
                parameters[4].Value = model.Count;
                parameters[5].Value = model.RecordCode;

                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Core.ProductStatsModel GetModel(string RecordCode, int SiteID)
        {

            // Fetches the row for a record code on a site, with the table chosen from the record
            // code. If several rows match, TOP 1 without ORDER BY returns any one of them. Null
            // means either no match or a failed query.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  top 1 RecordCode,AgentsId,SiteID,ProductCode,Category,Value,Count from {0}ProductStats{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(RecordCode));

                strSql.Append(" where RecordCode=@RecordCode and SiteID=@SiteID");

                SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = RecordCode;
                parameters[1].Value = SiteID;

                Core.ProductStatsModel model = new Core.ProductStatsModel();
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
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// Copies the seven selected columns onto a model. DBNull text columns become "" and DBNull
        /// numeric columns keep their defaults; a null row gives a model with every property at its
        /// default.
        /// </summary>
        public ProductStatsModel DataRowToModel(DataRow row)
        {
            ProductStatsModel model = new ProductStatsModel();
            if (row != null)
            {
                if (row["RecordCode"] != null)
                {
                    model.RecordCode = row["RecordCode"].ToString();
                }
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
                if (row["Category"] != null)
                {
                    model.Category = row["Category"].ToString();
                }
                if (row["Value"] != null)
                {
                    model.Value = row["Value"].ToString();
                }
                if (row["Count"] != null && row["Count"].ToString() != "")
                {
                    model.Count = int.Parse(row["Count"].ToString());
                }
            }
            return model;
        }

        #endregion  BasicMethod
    }
}
