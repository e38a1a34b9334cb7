/*
 * Builds SQL for keyword rows in a table whose name is a configured prefix, "ProductKeywords" and
 * a number from GeneralRoute. Update, Delete, the single-row GetModel, GetKeyByCodeModel and
 * GetList run their SQL at once through SQLHelper on the configured connection string. AddTrans,
 * the count GetModel and DeleteKeyTrans only load text and parameters into a SqlCommand the caller
 * passes in, so the caller runs them on its own connection and transaction. TransAdd uses that
 * pattern in a single transaction: for each model it runs the count and inserts only when it is
 * zero, then commits. Errors are logged; methods that return something turn errors into false or
 * null.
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
    /// 数据访问类:ProductKeywords
    /// </summary>
    public class ProductKeywordsDAL
    {

        /// <summary>
        /// Returns the instance held by DALFactory for this type; TransAdd reaches the command
        /// builders through this property.
        /// </summary>
        public static ProductKeywordsDAL Instance
        {
            get { return DALFactory<ProductKeywordsDAL>.Instance; }
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ProductKeywordsModel model)
        {
            // Declared outside the try so the catch can log whatever SQL was built before the
            // failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table is picked by GeneralRoute.GetTableNum on the product code, as in the
                // count GetModel and Delete, while GetKeyByCodeModel, GetList and DeleteKeyTrans
                // pick it by GetTableNumBySiteId, and the single-row GetModel uses the keyword
                // code. A row is only found by those methods when the routings agree on the same
                // number.
                strSql.AppendFormat("insert into {0}ProductKeywords{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.ProductCode));
                strSql.Append("KeywordCode,AgentsId,SiteID,ProductCode,Keyword,ReleVancy,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@KeywordCode,@AgentsId,@SiteID,@ProductCode,@Keyword,@ReleVancy,@AddTime,@ModTime)");

                // The array order must match the index assignments below: index 0 is KeywordCode
                // through index 7 ModTime. The sizes, 30 for codes and 20 for the keyword, limit
                // how much of each string value is sent.
                SqlParameter[] parameters = {
					new SqlParameter("@KeywordCode", SqlDbType.NVarChar,30) ,            
                    new SqlParameter("@AgentsId", SqlDbType.Int,4) ,            
                    new SqlParameter("@SiteID", SqlDbType.Int,4) ,            
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30) ,            
                    new SqlParameter("@Keyword", SqlDbType.NVarChar,20) ,            
                    new SqlParameter("@ReleVancy", SqlDbType.Int,4) ,            
                    new SqlParameter("@AddTime", SqlDbType.DateTime) ,            
                    new SqlParameter("@ModTime", SqlDbType.DateTime)              
              
                   
                    };

                parameters[0].Value = model.KeywordCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.ProductCode;
                parameters[4].Value = model.Keyword;
                parameters[5].Value = model.ReleVancy;
                parameters[6].Value = model.AddTime;
                parameters[7].Value = model.ModTime;
             
                
                // The caller runs the command. AddRange appends, so the caller must clear
                // Parameters before reusing the command, as TransAdd does; otherwise the same
                // parameter names would be added twice.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller gets no signal and the command
                // keeps whatever text and parameters it had before.
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

       /// <summary>
       /// 事务，增加关键字
       /// </summary>
       /// <param name="modellist"></param>
       /// <returns></returns>
        public bool TransAdd(List<ProductKeywordsModel> modellist)
        {          

          
             // Set to 1 on commit and to -10 when an exception is caught; only a value above zero
             // makes the method return true.
             int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // The command is bound to this transaction, so every count and insert below
                // commits or rolls back together.
                SqlTransaction sqlTran = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = sqlTran;

              
                try
                {                    
                    object result1 = null;
                    foreach (ProductKeywordsModel model in modellist)
                    {
                        // Cleared before each builder call because one command is reused for every
                        // model and for both the count and the insert.
                        cmd.Parameters.Clear();
                        Instance.GetModel(ref cmd, model.SiteID, model.ProductCode, model.Keyword);
                        // The count covers rows with the same keyword, site and product. For
                        // example, if the list holds two models with identical values, the first
                        // is inserted; the second then sees a count of 1 inside the same
                        // transaction and is skipped.
                        result1 = cmd.ExecuteScalar();
                        if (TypeHelper.ObjectToInt(result1) == 0)
                        {
                            cmd.Parameters.Clear();
                            Instance.AddTrans(ref cmd, model);
                            result1 = cmd.ExecuteNonQuery();
                            if (result1 == null || result1.ToString().Trim().Length <= 0)
                            {
                                sqlTran.Rollback();
                                sqlTran = null;
                                result = -6;
                            }
                        }
                    
                    }
                   
                    // This is reached only when the loop finished without an exception. An empty
                    // list commits an empty transaction and returns true. A null list throws at
                    // the foreach, ends up at -10 and returns false.
                    sqlTran.Commit();
                    // Clearing the reference keeps the finally block from rolling back a committed
                    // transaction.
                    sqlTran = null;
                    result = 1;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    result = -10;
                }
                finally
                {
                    // Still set only when Commit was not reached, for example after an exception
                    // in the loop, so all inserts made so far are undone.
                    if (sqlTran != null)
                    {
                        sqlTran.Rollback();
                        sqlTran = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            if (result > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(ProductKeywordsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table number comes from the ProductCode being written. Only the row in the
                // table that value routes to can be matched.
                strSql.AppendFormat("update {0}ProductKeywords{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.ProductCode));
                strSql.Append("ProductCode=@ProductCode,");
                strSql.Append("ReleVancy=@ReleVancy,");
                strSql.Append("ModTime=@ModTime");
                // ProductCode is in the set list but not in the where clause, so this can move a
                // keyword row to another product code.
                strSql.Append(" where KeywordCode=@KeywordCode and SiteID=@SiteID and Keyword=@Keyword ");
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30) ,            
                    new SqlParameter("@ReleVancy", SqlDbType.Int,4) ,            
                    new SqlParameter("@ModTime", SqlDbType.DateTime) ,            
                    new SqlParameter("@KeywordCode", SqlDbType.NVarChar,30) ,            
                    new SqlParameter("@SiteID", SqlDbType.Int,4) ,            
                    new SqlParameter("@Keyword", SqlDbType.NVarChar,20)             
                   };
                parameters[0].Value = model.ProductCode;
                parameters[1].Value = model.ReleVancy;
                parameters[2].Value = model.ModTime;
                parameters[3].Value = model.KeywordCode;
                parameters[4].Value = model.SiteID;
                parameters[5].Value = model.Keyword;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True when at least one row matched. False means no row matched; a logged error
                // also returns false, from the catch.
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
        public bool Delete(int SiteID,string KeywordCode, string ProductCode)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table is picked from ProductCode, and all three values must match for a row
                // to be removed.
                strSql.AppendFormat("delete from {0}ProductKeywords{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ProductCode));
                strSql.Append(" where KeywordCode=@KeywordCode and SiteID=@SiteID and ProductCode=@ProductCode ");
                SqlParameter[] parameters = {
					new SqlParameter("@KeywordCode", SqlDbType.NVarChar,30) ,            
                new SqlParameter("@SiteID", SqlDbType.Int,4), 
                new SqlParameter("@ProductCode", SqlDbType.NVarChar,30) 
			};
                parameters[0].Value = KeywordCode;
                parameters[1].Value = SiteID;
                parameters[2].Value = ProductCode;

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
        /// 统计关键字是否存在
        /// </summary>
        public void GetModel(ref SqlCommand cmd, int SiteID, string ProductCode, string Keyword)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {

                // Despite its name, this only loads a count query into the caller's command.
                // ExecuteScalar on it returns the number of rows matching keyword, site and
                // product.
                strSql.AppendFormat("select count(*) from {0}ProductKeywords{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ProductCode));
                strSql.Append(" where Keyword=@Keyword and SiteID=@SiteID and ProductCode=@ProductCode");
                SqlParameter[] parameters = {
					new SqlParameter("@Keyword", SqlDbType.NVarChar,20),            
                new SqlParameter("@SiteID", SqlDbType.Int,4),
                new SqlParameter("@ProductCode", SqlDbType.NVarChar,30) 
			};
                parameters[0].Value = Keyword;
                parameters[1].Value = SiteID;
                parameters[2].Value = ProductCode;

                cmd.CommandText = strSql.ToString();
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
        public ProductKeywordsModel GetModel(string KeywordCode, int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
          
                // Table routing here uses KeywordCode. "top 1" returns a single row even if
                // several share the code and site, and with no order by it is not fixed which one.
                strSql.AppendFormat("select  top 1 KeywordCode,AgentsId,SiteID,ProductCode,Keyword,ReleVancy,AddTime,ModTime from {0}ProductKeywords{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(KeywordCode));
                strSql.Append(" where KeywordCode=@KeywordCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@KeywordCode", SqlDbType.NVarChar,30),            
                new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = KeywordCode;
                parameters[1].Value = SiteID;

                ProductKeywordsModel model = new ProductKeywordsModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No match returns null, as does any logged error, so callers must check for null.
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 得到商品的关键字列表
        /// </summary>
        public List<ProductKeywordsModel> GetKeyByCodeModel(int SiteID, string ProductCode)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {

                // Routed by site rather than product code. The result lists every keyword of one
                // product on one site.
                strSql.AppendFormat("select KeywordCode,AgentsId,SiteID,ProductCode,Keyword,ReleVancy,AddTime,ModTime from {0}ProductKeywords{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),            
                new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = ProductCode;
                parameters[1].Value = SiteID;

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty result gives null, not an empty list. Rows keep the order the database
                // returns; no order by is applied.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    List<ProductKeywordsModel> list = new List<ProductKeywordsModel>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        ProductKeywordsModel model = new ProductKeywordsModel();
                        model = DataRowToModel(ds.Tables[0].Rows[i]);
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductKeywordsModel DataRowToModel(DataRow row)
        {
            // A null row gives a model with default values. A missing column throws
            // ArgumentException from the indexer, and that exception is not caught here.
            ProductKeywordsModel model = new ProductKeywordsModel();
            if (row != null)
            {
                // DataRow returns DBNull.Value rather than null for a database NULL, so this check
                // passes and ToString() stores an empty string.
                if (row["KeywordCode"] != null)
                {
                    model.KeywordCode = row["KeywordCode"].ToString();
                }
                // For numeric and date columns, the empty-string test is what skips DBNull,
                // because DBNull.ToString() is "". For example, a NULL AgentsId leaves AgentsId at
                // its default.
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
                if (row["Keyword"] != null)
                {
                    model.Keyword = row["Keyword"].ToString();
                }
                if (row["ReleVancy"] != null && row["ReleVancy"].ToString() != "")
                {
                    model.ReleVancy = int.Parse(row["ReleVancy"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The value goes through a string and back with DateTime.Parse, so both steps
                    // use the current culture's date format.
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
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(int SiteID, string ProductCode, string title)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select KeywordCode,AgentsId,SiteID,ProductCode,Keyword,ReleVancy,AddTime,ModTime ");
                strSql.AppendFormat(" FROM {0}ProductKeywords{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where SiteID=@SiteID and ProductCode=@ProductCode ");
                // An empty title means no keyword filter. A null title is not equal to "", so the
                // like clause is added, and "%" + null + "%" gives "%%", which matches every
                // non-null keyword.
                if (title != "")
                {
                    strSql.Append(" and Keyword like @Keyword ");
                }

                // @Keyword is passed even when the like clause is absent; the query then does not
                // refer to it.
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),            
                new SqlParameter("@SiteID", SqlDbType.Int,4),
                new SqlParameter("@Keyword", SqlDbType.NVarChar)			};
                parameters[0].Value = ProductCode;
                parameters[1].Value = SiteID;
                // For example, title "abc" becomes "%abc%" and matches any keyword containing abc.
                // Characters such as % or _ in title act as LIKE wildcards because they are not
                // escaped.
                parameters[2].Value = "%" + title + "%";

                // Returns the first table of the result directly. It may have zero rows; null
                // comes back only after a logged error.
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters).Tables[0];
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// Loads a delete of every keyword row for one product on one site, routed by site, into
        /// the caller's command to run within its transaction. As with AddTrans, the caller must
        /// clear Parameters first, and a failure is only logged.
        /// </summary>
        public void DeleteKeyTrans(ref SqlCommand cmd, int SiteID, string ProductCode)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}ProductKeywords{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30) ,            
                new SqlParameter("@SiteID", SqlDbType.Int,4)

			};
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
