/*
 * Reads, writes and deletes product variant rows in a table whose name is the configured prefix
 * plus a suffix from GeneralRoute, and renders one product's variants as a JSON string. The
 * lookups run their own queries through SQLHelper and turn rows into models with DataRowToModel.
 * Most methods taking a ref SqlCommand only load its text and parameters, so the caller runs them
 * on its own connection and transaction; GetSkuImg is different and runs its reader on that
 * command at once. TransUpdateSku opens its own transaction, drives UpdateSkuTrans for each
 * variant and then a ProductsDAL update. Failures are logged and come back as null, false, an
 * empty string or a negative status.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;
using System.Collections.Generic;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 商品SKU
    /// </summary>
    public class ProductSkusDAL
    {
        #region 单例模式
        /// <summary>
        /// Every caller shares the one instance handed out by DALFactory, so this class must not
        /// keep per-call state in fields.
        /// </summary>
        public static ProductSkusDAL Instance
        {
            get
            {
                return DALFactory<ProductSkusDAL>.Instance;
            }
        }
        #endregion

        #region 商品SKU
        /// <summary>
        /// 根据商品编码获得数据实体
        /// </summary>
        public ProductSkusModel GetModel(string PCode, int SiteID)
        {
            // The builder is declared outside the try so the catch can log whatever SQL text was
            // built before the failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // DataRowToModel indexes each of these 17 columns by name, so dropping one from
                // this list makes the mapping throw, and the catch below turns that into null.
                strSql.Append("select  top 1 PCode,AgentsId,SiteID,ProductCode,SkuCode,Psn,StoreNumber,LimitNumber,MarketPrice,ShopPrice,CostPrice,ClassImg,SalesCount,Wight,Volumn,AddTime,ModTime ");
                // The table name is the configured prefix plus a suffix derived from SiteID, so
                // SiteID decides both which table is read and which rows match.
                strSql.AppendFormat(" from {0}ProductSkus{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // Without an ORDER BY, "top 1" returns an arbitrary row if several rows share
                // PCode and SiteID.
                strSql.Append(" where PCode=@PCode and SiteID=@SiteID ");
                // The NVarChar size caps the text sent at 30 characters.
                SqlParameter[] parameters = {
                    new SqlParameter("@PCode", SqlDbType.NVarChar,30),					
                    new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = PCode;
                parameters[1].Value = SiteID;

                ProductSkusModel model = new ProductSkusModel();
                // The single select fills Tables[0]; an empty result still gives a table with zero
                // rows, not a missing table.
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No match and a caught error both give null, so a caller cannot tell "not found"
                // from "failed".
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
                // Only the SQL text is logged, not the parameter values, so the log shows the
                // table but not which codes were sought.
                Log.Error(e, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 根据商编和sku编码获得数据实体
        /// </summary>
        public ProductSkusModel GetModel(string ProductCode, string SkuCode, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // This select uses the same column list as the lookup by PCode, because both feed
                // DataRowToModel.
                strSql.Append("select  top 1 PCode,AgentsId,SiteID,ProductCode,SkuCode,Psn,StoreNumber,LimitNumber,MarketPrice,ShopPrice,CostPrice,ClassImg,SalesCount,Wight,Volumn,AddTime,ModTime ");
                strSql.AppendFormat(" from {0}ProductSkus{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID and SkuCode=@SkuCode");
                // Parameters bind by name, so their order in this array need not follow their
                // order in the SQL.
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),			
                    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),					
                    new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = ProductCode;
                parameters[1].Value = SkuCode;
                parameters[2].Value = SiteID;

                ProductSkusModel model = new ProductSkusModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // A product code and SKU code pair that matches no row gives null here, just as an
                // exception does.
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
        /// 根据商编和sku编码获得数据实体（前台是否存在）
        /// </summary>
        public ProductSkusModel GetOnShowModel(string ProductCode, string SkuCode, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // This select uses the same columns as GetModel, so the result maps through the
                // same DataRowToModel.
                strSql.Append("select  top 1 PCode,AgentsId,SiteID,ProductCode,SkuCode,Psn,StoreNumber,LimitNumber,MarketPrice,ShopPrice,CostPrice,ClassImg,SalesCount,Wight,Volumn,AddTime,ModTime ");
                strSql.AppendFormat(" from {0}ProductSkus{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // The variant is returned only when its product has IsShow=1 and State=0, so
                // hidden or non-zero-state products yield null.
                strSql.AppendFormat(" where ProductCode=@ProductCode and SiteID=@SiteID and SkuCode=@SkuCode and ProductCode in(select top 1 ProductCode from {0}ProductS{1} where IsShow=1 and State=0 and ProductCode=@ProductCode and SiteID=@SiteID)", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // @ProductCode and @SiteID each appear twice in the SQL, in the outer filter and
                // in the subquery; one parameter object binds every use of its name.
                SqlParameter[] parameters = {
					new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),			
                    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),					
                    new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = ProductCode;
                parameters[1].Value = SkuCode;
                parameters[2].Value = SiteID;

                ProductSkusModel model = new ProductSkusModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Null therefore covers three cases: no such variant, a product that is not shown,
                // and a query error.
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
        /// 得到一个对象实体
        /// </summary>
        public ProductSkusModel DataRowToModel(DataRow row)
        {
            // A null row still yields a new model with default values, not null, so callers that
            // pass null get an empty model back.
            ProductSkusModel model = new ProductSkusModel();
            if (row != null)
            {
                if (row["PCode"] != null)
                {
                    // A DBNull string column becomes "" through ToString, so string properties
                    // hold "" rather than null for empty columns.
                    model.PCode = row["PCode"].ToString();
                }
                // DBNull turns into "" through ToString, so this check skips null columns and
                // leaves the model's default value in place.
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    // Numeric columns go through their text form and back; int.Parse reads the
                    // digits that ToString wrote, so the value is unchanged.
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
                if (row["SkuCode"] != null)
                {
                    model.SkuCode = row["SkuCode"].ToString();
                }
                if (row["Psn"] != null)
                {
                    model.Psn = row["Psn"].ToString();
                }
                if (row["StoreNumber"] != null && row["StoreNumber"].ToString() != "")
                {
                    model.StoreNumber = int.Parse(row["StoreNumber"].ToString());
                }
                if (row["LimitNumber"] != null && row["LimitNumber"].ToString() != "")
                {
                    model.LimitNumber = int.Parse(row["LimitNumber"].ToString());
                }
                if (row["MarketPrice"] != null && row["MarketPrice"].ToString() != "")
                {
                    // Decimal columns use ToString and decimal.Parse under the same current
                    // culture, so the decimal separator round-trips.
                    model.MarketPrice = decimal.Parse(row["MarketPrice"].ToString());
                }
                if (row["ShopPrice"] != null && row["ShopPrice"].ToString() != "")
                {
                    model.ShopPrice = decimal.Parse(row["ShopPrice"].ToString());
                }
                if (row["CostPrice"] != null && row["CostPrice"].ToString() != "")
                {
                    model.CostPrice = decimal.Parse(row["CostPrice"].ToString());
                }
                if (row["ClassImg"] != null)
                {
                    model.ClassImg = row["ClassImg"].ToString();
                }
                if (row["SalesCount"] != null && row["SalesCount"].ToString() != "")
                {
                    model.SalesCount = int.Parse(row["SalesCount"].ToString());
                }
                if (row["Wight"] != null && row["Wight"].ToString() != "")
                {
                    model.Wight = decimal.Parse(row["Wight"].ToString());
                }
                if (row["Volumn"] != null && row["Volumn"].ToString() != "")
                {
                    model.Volumn = decimal.Parse(row["Volumn"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // DateTime.ToString with no format drops fractions of a second, so
                    // 12:00:00.750 comes back as 12:00:00.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            // Columns skipped above because they were DBNull keep whatever default the model gives
            // them.
            return model;
        }

        /// <summary>
        /// 修改库存
        /// </summary>
        public int TransUpdateSku(List<ProductSkusModel> psmodellist, int oldkuncun, decimal oldminmoney, decimal oldmaxmoney, int type)
        {
            // Return codes are 1 for committed, -6 for the rollback branch and -10 for an
            // exception.
            int status = 0;
            // conn.Open and BeginTransaction sit before the try, so a connection failure throws to
            // the caller instead of returning -10.
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // One connection and one transaction cover every variant update and the product
                // total, so either all of them persist or none do.
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                // A command on a connection with an open transaction must carry that transaction,
                // so cmd is bound to tx before any statement runs.
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    // obj holds the boxed row count from each ExecuteNonQuery.
                    object obj = null;
                    cmd.Parameters.Clear();
                    // The price range starts from the product's stored range, so it can only widen
                    // here: a variant priced inside the old range leaves it unchanged. For
                    // example, with old range 10–20 and prices 8 and 25, the result is 8–25.
                    decimal minmoney = oldminmoney;
                    decimal maxmoney = oldmaxmoney;
                    int kuncun = 0;
                    foreach (ProductSkusModel model in psmodellist)
                    {
                        // kuncun is rebuilt from zero as the sum of the submitted variants, so the
                        // product total reflects only the variants in psmodellist. For example,
                        // stocks 5, 0 and 12 give 23.
                        kuncun += model.StoreNumber;
                        // Because of the else-if, one price can move only one bound. That is
                        // enough when the bounds are seeded from a valid old range with min not
                        // above max.
                        if (model.ShopPrice < minmoney)
                        {
                            minmoney = model.ShopPrice;
                        }
                        else if (model.ShopPrice > maxmoney)
                        {
                            maxmoney = model.ShopPrice;
                        }
                        // UpdateSkuTrans only fills in the command text and parameters; the
                        // ExecuteNonQuery below is what writes the row, inside tx.
                        cmd.Parameters.Clear();
                        // UpdateSkuTrans is called through the shared instance, so it is the same
                        // object as this one.
                        Instance.UpdateSkuTrans(ref cmd, model);
                        obj = cmd.ExecuteNonQuery();
                        // ExecuteNonQuery returns the affected row count, so a variant whose
                        // PCode, SkuCode and SiteID match no row gives 0. That one miss rolls back
                        // every update made earlier in the loop and returns -6.
                        if (obj == null || obj.ToString().Trim().Length <= 0 || Convert.ToInt32(obj) <= 0)
                        {
                            // Returning inside the using still runs the finally; tx is null by
                            // then, so only the connection is closed there.
                            tx.Rollback();
                            tx = null;
                            status = -6;
                            return status;
                        }
                    }
                    // Whether the product row is updated depends only on type and on the values
                    // computed from the list, not on how many variants were updated.
                    bool go = false;
                    // Type 1 pushes the product row only when total stock changed, and type 2 only
                    // when either price bound moved. Any other type never touches the product row.
                    if (type == 1 && kuncun != oldkuncun)
                    {
                        go = true;
                    }
                    if (type == 2 && (maxmoney != oldmaxmoney || minmoney != oldminmoney))
                    {
                        go = true;
                    }
                    if (go)
                    {
                        // The variant's parameters are cleared first because UpdatePsSomeTrans
                        // adds its own set to the same command.
                        cmd.Parameters.Clear();
                        // The product row is addressed through the first variant, so all variants
                        // in the list are expected to share one SiteID and ProductCode. With an
                        // empty list and a go of true, this index throws, and the catch returns
                        // -10.
                        ProductsDAL.Instance.UpdatePsSomeTrans(ref cmd, psmodellist[0].SiteID, psmodellist[0].ProductCode, kuncun, minmoney, maxmoney);
                        // The product update runs on the same command and therefore inside tx, so
                        // it commits or rolls back with the variant updates.
                        obj = cmd.ExecuteNonQuery();
                        // Unlike the variant check, this test does not look at the count, so a
                        // product update that matches zero rows still proceeds to commit.
                        if (obj == null || obj.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            status = -6;
                        }
                    }
                    // Status is 1 after commit and -10 on any exception. Setting tx to null after
                    // commit keeps the finally block from rolling back a committed transaction.
                    tx.Commit();
                    tx = null;
                    status = 1;
                }
                catch (Exception e)
                {
                    // The exception is logged with an empty message, so the log has no SQL text
                    // for this method.
                    Log.Error(e, "");
                    // Returning -10 covers any exception thrown after the transaction began,
                    // whether from a variant update, the product update or the commit.
                    status = -10;
                }
                finally
                {
                    // Any path that leaves the transaction open, including an exception before
                    // commit, is rolled back here before the connection closes.
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }
                    if (conn != null)
                    {
                        // Close here comes before the using disposes the same connection, so the
                        // connection is closed twice on every path.
                        conn.Close();
                    }
                }
            }
            // Status stays 0 only if no branch sets it; every branch shown sets 1, -6 or -10.
            return status;
        }

        /// <summary>
        /// 更新库存
        /// </summary>
        public void UpdateSkuTrans(ref SqlCommand cmd, ProductSkusModel model)
        {
            // Only the command is prepared here; nothing runs until the caller calls
            // ExecuteNonQuery on cmd.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table suffix here comes from the SkuCode, while the lookups in this class
                // pick it from the SiteID. Callers must keep both routes pointing at the same
                // table for a variant.
                strSql.AppendFormat("update {0}ProductSkus{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.SkuCode));
                // ProductCode is written from the model, so this update can change a variant's
                // product code, while PCode and SkuCode appear only in the WHERE and stay fixed.
                strSql.Append("ProductCode=@ProductCode,");
                strSql.Append("Psn=@Psn,");
                strSql.Append("StoreNumber=@StoreNumber,");
                strSql.Append("LimitNumber=@LimitNumber,");
                strSql.Append("MarketPrice=@MarketPrice,");
                strSql.Append("ShopPrice=@ShopPrice,");
                strSql.Append("CostPrice=@CostPrice,");
                strSql.Append("ClassImg=@ClassImg,");
                strSql.Append("SalesCount=@SalesCount,");
                strSql.Append("Wight=@Wight,");
                strSql.Append("Volumn=@Volumn,");
                strSql.Append("ModTime=@ModTime");
                // The row is matched on PCode, SkuCode and SiteID together. SiteID, AgentsId and
                // AddTime are never changed by this statement.
                strSql.Append(" where PCode=@PCode and SkuCode=@SkuCode and SiteID=@SiteID");
                // Fifteen parameters cover the twelve SET values and the three WHERE keys; the
                // array index is used for assignment only, since binding goes by name.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),			
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),			
                    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),					
                    new SqlParameter("@Psn", SqlDbType.NVarChar,30),			
                    new SqlParameter("@StoreNumber", SqlDbType.Int,4),			
                    new SqlParameter("@LimitNumber", SqlDbType.Int,4),			
                    new SqlParameter("@MarketPrice", SqlDbType.Decimal,5),			
                    new SqlParameter("@ShopPrice", SqlDbType.Decimal,5),			
                    new SqlParameter("@CostPrice", SqlDbType.Decimal,5),					
                    new SqlParameter("@ClassImg", SqlDbType.NVarChar,255),			
                    new SqlParameter("@SalesCount", SqlDbType.Int,4),			
                    new SqlParameter("@Wight", SqlDbType.Decimal,9),			
                    new SqlParameter("@Volumn", SqlDbType.Decimal,9),					
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@PCode", SqlDbType.NVarChar,30)};
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.ProductCode;
                parameters[2].Value = model.SkuCode;
                parameters[3].Value = model.Psn;
                parameters[4].Value = model.StoreNumber;
                parameters[5].Value = model.LimitNumber;
                parameters[6].Value = model.MarketPrice;
                parameters[7].Value = model.ShopPrice;
                parameters[8].Value = model.CostPrice;
                parameters[9].Value = model.ClassImg;
                parameters[10].Value = model.SalesCount;
                parameters[11].Value = model.Wight;
                parameters[12].Value = model.Volumn;
                // ModTime is sent exactly as the model holds it; this method does not stamp the
                // current time.
                parameters[13].Value = model.ModTime;
                parameters[14].Value = model.PCode;
                cmd.CommandText = strSql.ToString();
                // AddRange appends to what is already on cmd, so callers clear Parameters first,
                // as TransUpdateSku does, or leftover parameters from an earlier statement would
                // be sent too.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller learns of a failure only from
                // what the later ExecuteNonQuery on cmd does.
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 修改商品sku的库存
        /// </summary>
        public void UpdateStoreTrans(ref SqlCommand cmd, int SiteID, int BuyCount, string SkuCode, string ProductCode, int Type)
        {
            // This overload only prepares cmd inside the caller's transaction; the bool overload
            // below runs the same statement on its own connection.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // This table is chosen by SiteID, like the lookups and unlike UpdateSkuTrans and
                // AddTrans, which route by SkuCode.
                strSql.AppendFormat("update {0}ProductSkus{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // The change is applied as an expression on the current column value, so
                // concurrent calls each add or subtract their own count rather than overwriting
                // one another.
                if (Type == 1)
                {
                    //增加
                    strSql.Append("StoreNumber=StoreNumber+@BuyCount");
                }
                else
                {
                    //减少
                    strSql.Append("StoreNumber=StoreNumber-@BuyCount");
                }
                // ProductCode, SkuCode and SiteID together select the variant, so one call changes
                // at most the rows of that one variant.
                strSql.Append(" where ProductCode=@ProductCode and SkuCode=@SkuCode and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),			
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),			
                    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@BuyCount", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                parameters[1].Value = ProductCode;
                parameters[2].Value = SkuCode;
                parameters[3].Value = BuyCount;
                // The parameters are not cleared here, so the caller must clear cmd.Parameters
                // before calling.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                // This line is logged when the command is prepared, not when it runs, so it does
                // not show that stock actually changed.
                Log.Info("siteid:" + SiteID + ",ProductCode:" + ProductCode + ",SkuCode:" + SkuCode + ",Type:" + Type + ",Num:" + BuyCount);
            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the exception object, so the stack trace is
                // lost.
                Log.Error("修改商品sku的库存失败；" + ex.Message + "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 修改商品sku的库存
        /// </summary>
        public bool UpdateStoreTrans(int SiteID, int BuyCount, string SkuCode, string ProductCode, int Type)
        {
            // The statement matches the cmd overload above, but runs at once through SQLHelper on
            // a separate connection, outside any caller transaction.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}ProductSkus{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                if (Type == 1)
                {
                    //增加
                    strSql.Append("StoreNumber=StoreNumber+@BuyCount");
                }
                else
                {
                    //减少
                    strSql.Append("StoreNumber=StoreNumber-@BuyCount");
                }
                strSql.Append(" where ProductCode=@ProductCode and SkuCode=@SkuCode and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),			
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),			
                    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@BuyCount", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                parameters[1].Value = ProductCode;
                parameters[2].Value = SkuCode;
                parameters[3].Value = BuyCount;
                // rows counts the variant rows changed; it is 0 when no row matches the product
                // code, SKU code and site.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // This log is written after the update runs and includes the SQL text.
                Log.Info("siteid:" + SiteID + ",ProductCode:" + ProductCode + ",SkuCode:" + SkuCode + ",Type:" + Type + ",Num:" + BuyCount + ",strsql:" + strSql.ToString());
                // False covers both "no matching variant" and the exception path below.
                if (rows > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error("修改商品sku的库存失败；" + ex.Message + "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ProductSkusModel model)
        {
            // The insert is only prepared on cmd; the caller executes it, normally inside its own
            // transaction.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table is routed by SkuCode, as in UpdateSkuTrans, so an inserted variant
                // lands where that update looks for it.
                strSql.AppendFormat("insert into {0}ProductSkus{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.SkuCode));
                // The column list and the VALUES list each hold 17 names in the same order; adding
                // a column means adding it to both and to the parameter array.
                strSql.Append("PCode,AgentsId,SiteID,ProductCode,SkuCode,Psn,StoreNumber,LimitNumber,MarketPrice,ShopPrice,CostPrice,ClassImg,SalesCount,Wight,Volumn,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@PCode,@AgentsId,@SiteID,@ProductCode,@SkuCode,@Psn,@StoreNumber,@LimitNumber,@MarketPrice,@ShopPrice,@CostPrice,@ClassImg,@SalesCount,@Wight,@Volumn,@AddTime,@ModTime)");
                SqlParameter[] parameters = {
					new SqlParameter("@PCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4),			
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),			
                    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),					
                    new SqlParameter("@Psn", SqlDbType.NVarChar,30),			
                    new SqlParameter("@StoreNumber", SqlDbType.Int,4),			
                    new SqlParameter("@LimitNumber", SqlDbType.Int,4),			
                    new SqlParameter("@MarketPrice", SqlDbType.Decimal,5),			
                    new SqlParameter("@ShopPrice", SqlDbType.Decimal,5),			
                    new SqlParameter("@CostPrice", SqlDbType.Decimal,5),					
                    new SqlParameter("@ClassImg", SqlDbType.NVarChar,255),			
                    new SqlParameter("@SalesCount", SqlDbType.Int,4),			
                    new SqlParameter("@Wight", SqlDbType.Decimal,9),			
                    new SqlParameter("@Volumn", SqlDbType.Decimal,9),					
                    new SqlParameter("@AddTime", SqlDbType.DateTime),			
                    new SqlParameter("@ModTime", SqlDbType.DateTime)};
                // AddTime and ModTime come from the model as given, and so do all other values; no
                // defaults are filled in here.
                parameters[0].Value = model.PCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.ProductCode;
                parameters[4].Value = model.SkuCode;
                parameters[5].Value = model.Psn;
                parameters[6].Value = model.StoreNumber;
                parameters[7].Value = model.LimitNumber;
                parameters[8].Value = model.MarketPrice;
                parameters[9].Value = model.ShopPrice;
                parameters[10].Value = model.CostPrice;
                parameters[11].Value = model.ClassImg;
                parameters[12].Value = model.SalesCount;
                parameters[13].Value = model.Wight;
                parameters[14].Value = model.Volumn;
                parameters[15].Value = model.AddTime;
                parameters[16].Value = model.ModTime;
                cmd.CommandText = strSql.ToString();
                // As with the update, AddRange appends, so cmd must arrive with its Parameters
                // cleared.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }


        /// <summary>
        /// 获取删除SKU图片的目录文件
        /// </summary>		
        public void DeleteSkuTrans(ref SqlCommand cmd, int SiteID, string ProductCode, ref List<string> oldskuimg)
        {
            // cmd must already have an open connection, and its transaction if one is active,
            // because GetSkuImg runs a query on it right away.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The clears matter because the read and the delete reuse the same parameter names
                // on one command.
                cmd.Parameters.Clear();
                // Image paths are appended to oldskuimg, not replaced, so the caller receives any
                // earlier entries plus these. The files themselves are not removed here.
                GetSkuImg(ref cmd, SiteID, ProductCode, ref oldskuimg);
                cmd.Parameters.Clear();
                // The delete removes every variant of the product on this site, not a single SKU;
                // it is only prepared, and the caller executes it.
                strSql.AppendFormat("delete from {0}ProductSkus{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                parameters[0].Value = SiteID;
                parameters[1].Value = ProductCode;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception e)
            {
                // If the image read throws, this catch logs it and cmd never receives the delete
                // text.
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 获取删除SKU图片的目录文件
        /// </summary>		
        public void GetSkuImg(ref SqlCommand cmd, int SiteID, string ProductCode, ref List<string> oldskuimg)
        {
            StringBuilder strSql = new StringBuilder();
            // This method has no try, so any error on the query goes to the caller; DeleteSkuTrans
            // catches and logs it.
            strSql.AppendFormat("select ClassImg from {0}ProductSkus{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
            strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID ");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = SiteID;
            parameters[1].Value = ProductCode;
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
            DataTable dt = new DataTable("dt");
            SqlDataReader sd = null;
            // The reader runs under whatever transaction cmd already carries, so it sees rows the
            // caller changed in that transaction.
            sd = cmd.ExecuteReader();
            // DataTable.Load reads the reader to the end and closes it. Without that, the next
            // command on the same connection could not run.
            dt.Load(sd);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A DBNull ClassImg is added as "", so the list can hold empty entries, one
                    // for each variant row.
                    oldskuimg.Add(dt.Rows[i]["ClassImg"].ToString());
                }
            }
        }

        /// <summary>
        /// 获取商品SKU的json字符串
        /// </summary>
        public string JsonStr(int SiteID, string ProductCode)
        {
            StringBuilder strSql = new StringBuilder();
            // With no variant rows sku stays "", not "[]", so a product without variants and a
            // failed query both return "".
            string sku = "";
            try
            {
                strSql.Append("select  PCode,AgentsId,SiteID,ProductCode,SkuCode,Psn,StoreNumber,LimitNumber,MarketPrice,ShopPrice,CostPrice,ClassImg,SalesCount,Wight,Volumn,AddTime,ModTime ");
                strSql.AppendFormat(" from {0}ProductSkus{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),					
                    new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = ProductCode;
                parameters[1].Value = SiteID;

                ProductSkusModel model = new ProductSkusModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Each variant is wrapped as
                    // [{"SkuCode":...,"left":[[attributes]],"right":[[inputs]]}] inside an outer
                    // array, so one variant gives [[{...}]] and two give [[{...}],[{...}]].
                    sku += "[";
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        if (i == 0)
                            sku += "[{\"SkuCode\":\"" + JsonEscape(ds.Tables[0].Rows[i]["SkuCode"].ToString()) + "\",\"left\":[[";
                        else
                            sku += ",[{\"SkuCode\":\"" + JsonEscape(ds.Tables[0].Rows[i]["SkuCode"].ToString()) + "\",\"left\":[[";
                        // After this reset the catch logs an empty SQL string for any failure
                        // inside the loop.
                        strSql = new StringBuilder();
                        // Each variant costs two further queries, one here for attributes and one
                        // below for member prices, so N variants mean 2N extra round trips.
                        List<ProductSkusTeamModel> model2 = ProductSkusTeamDAL.Instance.GetModel(TypeHelper.To_String(ds.Tables[0].Rows[i]["SkuCode"], ""), SiteID);
                        if (model2 != null)
                        {
                            // Attribute names and values are trimmed and escaped, while the IDs
                            // are written as quoted strings without escaping.
                            for (int k = 0; k < model2.Count; k++)
                            {
                                // The first attribute gets no leading comma, and later ones do. A
                                // variant with no attributes produces "left":[[]].
                                if (k == 0)
                                    sku += "{\"AttrID\":\"" + model2[k].AttrId + "\",\"AttrName\":\"" + JsonEscape(model2[k].AttrName.Trim()) + "\",\"AttrValueID\":\"" + model2[k].AttrvalueId + "\",\"AttrValue\":\"" + JsonEscape(model2[k].AttrValueName.Trim()) + "\"}";
                                else
                                    sku += ",{\"AttrID\":\"" + model2[k].AttrId + "\",\"AttrName\":\"" + JsonEscape(model2[k].AttrName.Trim()) + "\",\"AttrValueID\":\"" + model2[k].AttrvalueId + "\",\"AttrValue\":\"" + JsonEscape(model2[k].AttrValueName.Trim()) + "\"}";
                            }
                        }
                        // The attribute list is always closed, so "left" is present even when
                        // model2 is null.
                        sku += "]]";
                        sku += ",\"right\":[[";
                        // The order of the "right" inputs is fixed: CostPrice, MarketPrice,
                        // StoreNumber, LimitNumber, Wight, Volumn, Psn, the member price list,
                        // then ClassImg. Readers of this string go by position, so do not reorder
                        // them.
                        sku += "{\"InputValue\":\"" + ds.Tables[0].Rows[i]["CostPrice"] + "\"}";
                        sku += ",{\"InputValue\":\"" + ds.Tables[0].Rows[i]["MarketPrice"] + "\"}";
                        sku += ",{\"InputValue\":\"" + ds.Tables[0].Rows[i]["StoreNumber"] + "\"}";
                        sku += ",{\"InputValue\":\"" + ds.Tables[0].Rows[i]["LimitNumber"] + "\"}";
                        sku += ",{\"InputValue\":\"" + ds.Tables[0].Rows[i]["Wight"] + "\"}";
                        sku += ",{\"InputValue\":\"" + ds.Tables[0].Rows[i]["Volumn"] + "\"}";
                        sku += ",{\"InputValue\":\"" + JsonEscape(ds.Tables[0].Rows[i]["Psn"].ToString()) + "\"}";

                        List<ProductLevelPriceModel> Pricemodels = new List<ProductLevelPriceModel>();
                        // Member prices are looked up by the variant's PCode, not by its SkuCode.
                        Pricemodels = ProductLevelPriceDAL.Instance.GetModel(TypeHelper.To_String(ds.Tables[0].Rows[i]["Pcode"], ""), SiteID);
                        // A null result leaves Pricestr at "", but an empty list gives "[]", which
                        // is inserted as an empty unquoted array.
                        string Pricestr = "";
                        if (Pricemodels != null)
                        {
                            Pricestr += "[";
                            for (int k = 0; k < Pricemodels.Count; k++)
                            {
                                if (k == 0)
                                    Pricestr += "{\"value\":\"" + Pricemodels[k].UserRid + "\",\"price\":\"" + Pricemodels[k].VipPrice + "\"}";
                                else
                                    Pricestr += ",{\"value\":\"" + Pricemodels[k].UserRid + "\",\"price\":\"" + Pricemodels[k].VipPrice + "\"}";
                            }
                            Pricestr += "]";
                        }
                        // When there is no price list, the slot holds the quoted empty string "".
                        // When a list is found, it is inserted as an unquoted JSON array, so the
                        // slot's type differs between the two cases.
                        if (Pricestr == "")
                        {
                            sku += ",{\"InputValue\":\"" + Pricestr + "\"}";
                        }
                        else
                        {
                            sku += ",{\"InputValue\":" + Pricestr + "}";
                        }
                        // ClassImg is the ninth and last input of "right".
                        sku += ",{\"InputValue\":\"" + JsonEscape(ds.Tables[0].Rows[i]["ClassImg"].ToString()) + "\"}";
                        // This closes the inputs, the variant object and the variant's wrapping
                        // array.
                        sku += "]]}]";
                    }
                    // The outer array is closed only when rows existed, matching the opening
                    // bracket added before the loop.
                    sku += "]";
                }
                return sku;
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return "";
            }
        }

        /// <summary>
        /// Escapes the backslash before the quote; in the other order, the backslashes added for
        /// quotes would be doubled. For example, a"b\c becomes a\"b\\c. A null input yields "".
        /// </summary>
        private static string JsonEscape(string value)
        {
            if (value == null) return "";
            return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
        #endregion
    }
}
