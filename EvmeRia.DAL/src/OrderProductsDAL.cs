/*
 * Reads and writes order-line rows in per-site tables named from RDBSTablePre, a base name and the
 * number GeneralRoute.GetTableNumBySiteId gives for the site; the shopping-cart queries select
 * rows whose OSN is '0'. Methods without a SqlCommand argument open their own connection through
 * SQLHelper and return a bool, model, table, list or count, and most of them turn errors into
 * false, null or 0. Methods taking ref SqlCommand set CommandText and append parameters, and
 * GetOKProductsbyOSN also reads; callers clear Parameters between builds. TransAdd, the
 * six-argument UpdateOrderProductsProductState and UpdateShoppingCarHasChooseProduct run these
 * builders on one command inside a transaction and return status codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using AooFu.Tools;
using EvmeRia.Core;
namespace EvmeRia.DAL
{
	/// <summary>
	/// 订单商品表数据访问类
	/// </summary>
	public class OrderProductsDAL
	{
        /// <summary>
        /// 实例化对象
        /// </summary>
        public static OrderProductsDAL Instance
        {
            // The instance comes from DALFactory<OrderProductsDAL>.Instance; the transaction
            // methods below reach their builders through this property rather than through this.
            get { return DALFactory<OrderProductsDAL>.Instance; }
        }
         
        /// <summary>
        /// Public parameterless constructor; the class declares no fields, so every method depends
        /// only on its arguments and on configuration.
        /// </summary>
        public OrderProductsDAL()
		{}

        /// <summary>
        /// 增加一条商品
        /// </summary>
        public void Add(ref SqlCommand cmd, OrderProductsModel model)
		{ 
			// Builds an insert but does not run it: only cmd.CommandText and cmd.Parameters
			// change, so the caller picks the connection, transaction and moment of execution, as
			// TransAdd does. Parameters are appended, not replaced, so a reused command must have
			// its Parameters cleared first. There is no try/catch, so a failure while building
			// reaches the caller.
			StringBuilder strSql=new StringBuilder();
            // The table name is RDBSTablePre, then OrderProducts, then the number for
            // model.SiteID; with prefix T_ and number 3 the target is T_OrderProducts3, so the
            // model's SiteID decides which physical table receives the row.
            strSql.AppendFormat("insert into {0}OrderProducts{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
            // The column list and the VALUES list below must keep the same 35 entries in the same
            // order; adding a column means changing both lists, the parameter array and the index
            // assignments together.
            strSql.AppendFormat(@"RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice
                                ,Weight,Volume,IsReview,RealCount,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,AddTime,SkuCode,OrderPState,OrderChangeCount)");
            strSql.Append(" values (");
            strSql.AppendFormat(@"@RecordCode,@AgentsId,@SiteID,@OSN,@UserCode,@PCode,@Name,@CateId,@Brandid,@SpecInfo,@ShowImg,@DiscountPrice,@ShopPrice,@CostPrice,@MarketPrice,@VipPrice
                                ,@Weight,@Volume,@IsReview,@RealCount,@BuyCount,@SendCount,@Type,@CommissionMode,@IsDistr,@CommissionLev1,@CommissionLev2,@CommissionLev3,@BonusLev1,@BonusLev2,@BonusLev3,@AddTime,@SkuCode,@OrderPState,@OrderChangeCount)");
			// Types and sizes are declared here and values are filled by position next, so each
			// index below must refer to the parameter of the same name in this array: index 0 is
			// @RecordCode and index 34 is @OrderChangeCount.
			SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PCode", SqlDbType.NVarChar,30),
					new SqlParameter("@Name", SqlDbType.NVarChar,100),
					new SqlParameter("@CateId", SqlDbType.Int,4),
					new SqlParameter("@Brandid", SqlDbType.Int,4),
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,100),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
					new SqlParameter("@DiscountPrice", SqlDbType.Decimal,9),
					new SqlParameter("@ShopPrice", SqlDbType.Decimal,9),
					new SqlParameter("@CostPrice", SqlDbType.Decimal,9),
					new SqlParameter("@MarketPrice", SqlDbType.Decimal,9),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@Weight", SqlDbType.Decimal,5),
					new SqlParameter("@Volume", SqlDbType.Decimal,5),
					new SqlParameter("@IsReview", SqlDbType.Bit,1),
					new SqlParameter("@RealCount", SqlDbType.Int,4),
					new SqlParameter("@BuyCount", SqlDbType.Int,4),
					new SqlParameter("@SendCount", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@IsDistr", SqlDbType.Bit,1),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev1", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev2", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev3", SqlDbType.Decimal,5),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@OrderPState",SqlDbType.Int,4),
                    new SqlParameter("@OrderChangeCount",SqlDbType.Int,4)};
			// Values are copied from the model with no conversion or defaulting.
			parameters[0].Value = model.RecordCode;
			parameters[1].Value = model.AgentsId;
			parameters[2].Value = model.SiteID;
			parameters[3].Value = model.OSN;
			parameters[4].Value = model.UserCode;
			parameters[5].Value = model.PCode;
			parameters[6].Value = model.Name;
			parameters[7].Value = model.CateId;
			parameters[8].Value = model.Brandid;
			parameters[9].Value = model.SpecInfo;
			parameters[10].Value = model.ShowImg;
			parameters[11].Value = model.DiscountPrice;
			parameters[12].Value = model.ShopPrice;
			parameters[13].Value = model.CostPrice;
			parameters[14].Value = model.MarketPrice;
			parameters[15].Value = model.VipPrice;
			parameters[16].Value = model.Weight;
			parameters[17].Value = model.Weight;
			parameters[18].Value = model.IsReview;
			parameters[19].Value = model.RealCount;
			parameters[20].Value = model.BuyCount;
			parameters[21].Value = model.SendCount;
			parameters[22].Value = model.Type;
			parameters[23].Value = model.CommissionMode;
			parameters[24].Value = model.IsDistr;
			parameters[25].Value = model.CommissionLev1;
			parameters[26].Value = model.CommissionLev2;
			parameters[27].Value = model.CommissionLev3;
			parameters[28].Value = model.BonusLev1;
			parameters[29].Value = model.BonusLev2;
			parameters[30].Value = model.BonusLev3;
			parameters[31].Value = model.AddTime;
			parameters[32].Value = model.SkuCode;
            parameters[33].Value = model.OrderPState;
            parameters[34].Value = model.OrderChangeCount;
            // Both the text and the parameters end up on the caller's command; nothing reaches the
            // database until the caller executes it.
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
		}

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(OrderProductsModel model)
        {

            // Same insert as the ref overload, but executed immediately on its own connection with
            // OrderConnectString, outside any caller transaction.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0}OrderProducts{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
            strSql.AppendFormat(@"RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice
                                ,Weight,Volume,IsReview,RealCount,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,AddTime,SkuCode,OrderPState,OrderChangeCount)");
            strSql.Append(" values (");
            strSql.AppendFormat(@"@RecordCode,@AgentsId,@SiteID,@OSN,@UserCode,@PCode,@Name,@CateId,@Brandid,@SpecInfo,@ShowImg,@DiscountPrice,@ShopPrice,@CostPrice,@MarketPrice,@VipPrice
                                ,@Weight,@Volume,@IsReview,@RealCount,@BuyCount,@SendCount,@Type,@CommissionMode,@IsDistr,@CommissionLev1,@CommissionLev2,@CommissionLev3,@BonusLev1,@BonusLev2,@BonusLev3,@AddTime,@SkuCode,@OrderPState,@OrderChangeCount)");
          
            
            // The array layout and index assignments mirror the ref overload exactly; a change to
            // one overload has to be repeated in the other to keep their inserts the same.
            SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PCode", SqlDbType.NVarChar,30),
					new SqlParameter("@Name", SqlDbType.NVarChar,100),
					new SqlParameter("@CateId", SqlDbType.Int,4),
					new SqlParameter("@Brandid", SqlDbType.Int,4),
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,100),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
					new SqlParameter("@DiscountPrice", SqlDbType.Decimal,9),
					new SqlParameter("@ShopPrice", SqlDbType.Decimal,9),
					new SqlParameter("@CostPrice", SqlDbType.Decimal,9),
					new SqlParameter("@MarketPrice", SqlDbType.Decimal,9),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@Weight", SqlDbType.Decimal,5),
					new SqlParameter("@Volume", SqlDbType.Decimal,5),
					new SqlParameter("@IsReview", SqlDbType.Bit,1),
					new SqlParameter("@RealCount", SqlDbType.Int,4),
					new SqlParameter("@BuyCount", SqlDbType.Int,4),
					new SqlParameter("@SendCount", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@IsDistr", SqlDbType.Bit,1),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev1", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev2", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev3", SqlDbType.Decimal,5),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@OrderPState",SqlDbType.Int,4),
                    new SqlParameter("@OrderChangeCount",SqlDbType.Int,4)};
            parameters[0].Value = model.RecordCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteID;
            parameters[3].Value = model.OSN;
            parameters[4].Value = model.UserCode;
            parameters[5].Value = model.PCode;
            parameters[6].Value = model.Name;
            parameters[7].Value = model.CateId;
            parameters[8].Value = model.Brandid;
            parameters[9].Value = model.SpecInfo;
            parameters[10].Value = model.ShowImg;
            parameters[11].Value = model.DiscountPrice;
            parameters[12].Value = model.ShopPrice;
            parameters[13].Value = model.CostPrice;
            parameters[14].Value = model.MarketPrice;
            parameters[15].Value = model.VipPrice;
            parameters[16].Value = model.Weight;
            parameters[17].Value = model.Weight;
            parameters[18].Value = model.IsReview;
            parameters[19].Value = model.RealCount;
            parameters[20].Value = model.BuyCount;
            parameters[21].Value = model.SendCount;
            parameters[22].Value = model.Type;
            parameters[23].Value = model.CommissionMode;
            parameters[24].Value = model.IsDistr;
            parameters[25].Value = model.CommissionLev1;
            parameters[26].Value = model.CommissionLev2;
            parameters[27].Value = model.CommissionLev3;
            parameters[28].Value = model.BonusLev1;
            parameters[29].Value = model.BonusLev2;
            parameters[30].Value = model.BonusLev3;
            parameters[31].Value = model.AddTime;
            parameters[32].Value = model.SkuCode;
            parameters[33].Value = model.OrderPState;
            parameters[34].Value = model.OrderChangeCount;
            try
            {
                // Success means at least one affected row. An insert that reports 0 rows returns
                // false; an exception is logged together with the SQL text and also returns false
                // instead of being rethrown.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 会员加入购物车
        /// </summary>
        public int TransAdd(OrderProductsModel model, Set_VshopModel shopmodel, string skucode, string productcode, int siteid, int buyCount)
        {
            // Status code for the caller: 0 while running, 1 after commit, -6 when the insert
            // affected no rows, -10 when an exception was caught.
            int Code = 0;
            using (SqlConnection sqlConnection = new SqlConnection())
            {
                // A dedicated connection on OrderConnectString and a named local transaction let
                // the insert be committed or rolled back as one unit.
                sqlConnection.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                sqlConnection.Open();
                SqlTransaction tx = sqlConnection.BeginTransaction("SaveToOfficialDB");
                // The command gets both the connection and the transaction; SqlClient rejects a
                // command on a connection with a pending local transaction unless the command
                // carries that transaction.
                SqlCommand sqlCmd = sqlConnection.CreateCommand();
                sqlCmd.Connection = sqlConnection;
                sqlCmd.Transaction = tx;

                try
                {
                    object obj = null;
                    // Clearing first keeps earlier parameters off this command, because Add(ref
                    // ...) only appends.
                    sqlCmd.Parameters.Clear();
                    this.Add(ref sqlCmd, model);
                    // ExecuteNonQuery returns the affected-row count, which is boxed into obj and
                    // read back through TypeHelper.ObjectToInt; a count of 0 counts as failure.
                    obj = sqlCmd.ExecuteNonQuery();
                    if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                    {
                        // Setting tx to null after a rollback or commit tells the finally block
                        // that the transaction is already finished, so it is not ended a second
                        // time.
                        tx.Rollback();
                        tx = null;
                        Code = -6;
                    }
                    else
                    { }
                    // Code still being 0 means the insert added a row, so the transaction is
                    // committed and the method reports 1.
                    if (Code == 0)
                    {
                        tx.Commit();
                        tx = null;
                        Code = 1;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and mapped to -10; tx is still set at this point, so
                    // finally rolls the transaction back.
                    Log.Error(ex, "");
                    Code = -10;
                }
                finally
                {
                    // Any transaction left open by an exception is rolled back before the
                    // connection is closed; the using block disposes the connection afterwards as
                    // well.
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }
                    if (sqlConnection != null)
                        sqlConnection.Close();
                }
            }





            return Code;
        }

		/// <summary>
		/// 更新一条商品
		/// </summary>
		public bool Update(OrderProductsModel model)
		{
			// Full update keyed on RecordCode alone within the table that model.SiteID selects.
			// Every listed column, SiteID included, is overwritten from the model, so model
			// properties left unset write their default values. Volume, SkuCode, OrderPState and
			// OrderChangeCount are not in the SET list and keep their stored values. ModTime is
			// taken from the model, not from the clock.
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
			strSql.Append("AgentsId=@AgentsId,");
			strSql.Append("SiteID=@SiteID,");
			strSql.Append("OSN=@OSN,");
			strSql.Append("UserCode=@UserCode,");
			strSql.Append("PCode=@PCode,");
			strSql.Append("Name=@Name,");
			strSql.Append("CateId=@CateId,");
			strSql.Append("Brandid=@Brandid,");
			strSql.Append("SpecInfo=@SpecInfo,");
			strSql.Append("ShowImg=@ShowImg,");
			strSql.Append("DiscountPrice=@DiscountPrice,");
			strSql.Append("ShopPrice=@ShopPrice,");
			strSql.Append("CostPrice=@CostPrice,");
			strSql.Append("MarketPrice=@MarketPrice,");
			strSql.Append("VipPrice=@VipPrice,");
			strSql.Append("Weight=@Weight,");
			strSql.Append("IsReview=@IsReview,");
			strSql.Append("RealCount=@RealCount,");
			strSql.Append("BuyCount=@BuyCount,");
			strSql.Append("SendCount=@SendCount,");
			strSql.Append("Type=@Type,");
			strSql.Append("CommissionMode=@CommissionMode,");
			strSql.Append("IsDistr=@IsDistr,");
			strSql.Append("CommissionLev1=@CommissionLev1,");
			strSql.Append("CommissionLev2=@CommissionLev2,");
			strSql.Append("CommissionLev3=@CommissionLev3,");
			strSql.Append("BonusLev1=@BonusLev1,");
			strSql.Append("BonusLev2=@BonusLev2,");
			strSql.Append("BonusLev3=@BonusLev3,");
			strSql.Append("AddTime=@AddTime,");
			strSql.Append("ModTime=@ModTime");
			strSql.Append(" where RecordCode=@RecordCode ");
			// @RecordCode is last here because it is the WHERE key; parameters bind by name, so
			// only the array position and the assignment index below must agree.
			SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PCode", SqlDbType.NVarChar,30),
					new SqlParameter("@Name", SqlDbType.NVarChar,100),
					new SqlParameter("@CateId", SqlDbType.Int,4),
					new SqlParameter("@Brandid", SqlDbType.Int,4),
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,100),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
					new SqlParameter("@DiscountPrice", SqlDbType.Decimal,9),
					new SqlParameter("@ShopPrice", SqlDbType.Decimal,9),
					new SqlParameter("@CostPrice", SqlDbType.Decimal,9),
					new SqlParameter("@MarketPrice", SqlDbType.Decimal,9),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@Weight", SqlDbType.Decimal,5),
					new SqlParameter("@IsReview", SqlDbType.Bit,1),
					new SqlParameter("@RealCount", SqlDbType.Int,4),
					new SqlParameter("@BuyCount", SqlDbType.Int,4),
					new SqlParameter("@SendCount", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@IsDistr", SqlDbType.Bit,1),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev1", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev2", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev3", SqlDbType.Decimal,5),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30)};
			parameters[0].Value = model.AgentsId;
			parameters[1].Value = model.SiteID;
			parameters[2].Value = model.OSN;
			parameters[3].Value = model.UserCode;
			parameters[4].Value = model.PCode;
			parameters[5].Value = model.Name;
			parameters[6].Value = model.CateId;
			parameters[7].Value = model.Brandid;
			parameters[8].Value = model.SpecInfo;
			parameters[9].Value = model.ShowImg;
			parameters[10].Value = model.DiscountPrice;
			parameters[11].Value = model.ShopPrice;
			parameters[12].Value = model.CostPrice;
			parameters[13].Value = model.MarketPrice;
			parameters[14].Value = model.VipPrice;
			parameters[15].Value = model.Weight;
			parameters[16].Value = model.IsReview;
			parameters[17].Value = model.RealCount;
			parameters[18].Value = model.BuyCount;
			parameters[19].Value = model.SendCount;
			parameters[20].Value = model.Type;
			parameters[21].Value = model.CommissionMode;
			parameters[22].Value = model.IsDistr;
			parameters[23].Value = model.CommissionLev1;
			parameters[24].Value = model.CommissionLev2;
			parameters[25].Value = model.CommissionLev3;
			parameters[26].Value = model.BonusLev1;
			parameters[27].Value = model.BonusLev2;
			parameters[28].Value = model.BonusLev3;
			parameters[29].Value = model.AddTime;
			parameters[30].Value = model.ModTime;
			parameters[31].Value = model.RecordCode;
            try
            {
                // Returns true only when a row with that RecordCode was changed; exceptions are
                // logged with the SQL and give false.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
		}

        /// <summary>
        /// 更新一条商品
        /// </summary>
        public void UpdateRef(ref SqlCommand cmd, OrderProductsModel model)
        {
            // Builds an update on the caller's command that matches RecordCode, SiteID and
            // UserCode together, so a row belonging to another user or site is left alone. SiteID
            // and UserCode are used only for matching, and AgentsId is not touched. If building
            // fails, the error is logged and not rethrown.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table suffix comes from model.SiteID, the same value that is also used in
                // the WHERE clause.
                strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
                strSql.Append("OSN=@OSN,");
                strSql.Append("PCode=@PCode,");
                strSql.Append("Name=@Name,");
                strSql.Append("CateId=@CateId,");
                strSql.Append("Brandid=@Brandid,");
                strSql.Append("SpecInfo=@SpecInfo,");
                strSql.Append("ShowImg=@ShowImg,");
                strSql.Append("DiscountPrice=@DiscountPrice,");
                strSql.Append("ShopPrice=@ShopPrice,");
                strSql.Append("CostPrice=@CostPrice,");
                strSql.Append("MarketPrice=@MarketPrice,");
                strSql.Append("VipPrice=@VipPrice,");
                strSql.Append("Weight=@Weight,");
                strSql.Append("IsReview=@IsReview,");
                strSql.Append("RealCount=@RealCount,");
                strSql.Append("BuyCount=@BuyCount,");
                strSql.Append("SendCount=@SendCount,");
                strSql.Append("Type=@Type,");
                strSql.Append("CommissionMode=@CommissionMode,");
                strSql.Append("IsDistr=@IsDistr,");
                strSql.Append("CommissionLev1=@CommissionLev1,");
                strSql.Append("CommissionLev2=@CommissionLev2,");
                strSql.Append("CommissionLev3=@CommissionLev3,");
                strSql.Append("BonusLev1=@BonusLev1,");
                strSql.Append("BonusLev2=@BonusLev2,");
                strSql.Append("BonusLev3=@BonusLev3,");
                strSql.Append("AddTime=@AddTime,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where RecordCode=@RecordCode and SiteID=@SiteID and UserCode=@UserCode");
                // @SiteID, @UserCode and @RecordCode appear in this array for the WHERE clause
                // only; the remaining parameters feed the SET list.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PCode", SqlDbType.NVarChar,30),
					new SqlParameter("@Name", SqlDbType.NVarChar,100),
					new SqlParameter("@CateId", SqlDbType.Int,4),
					new SqlParameter("@Brandid", SqlDbType.Int,4),
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,100),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
					new SqlParameter("@DiscountPrice", SqlDbType.Decimal,9),
					new SqlParameter("@ShopPrice", SqlDbType.Decimal,9),
					new SqlParameter("@CostPrice", SqlDbType.Decimal,9),
					new SqlParameter("@MarketPrice", SqlDbType.Decimal,9),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@Weight", SqlDbType.Decimal,5),
					new SqlParameter("@IsReview", SqlDbType.Bit,1),
					new SqlParameter("@RealCount", SqlDbType.Int,4),
					new SqlParameter("@BuyCount", SqlDbType.Int,4),
					new SqlParameter("@SendCount", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@IsDistr", SqlDbType.Bit,1),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev1", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev2", SqlDbType.Decimal,5),
					new SqlParameter("@BonusLev3", SqlDbType.Decimal,5),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30)};
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.OSN;
                parameters[2].Value = model.UserCode;
                parameters[3].Value = model.PCode;
                parameters[4].Value = model.Name;
                parameters[5].Value = model.CateId;
                parameters[6].Value = model.Brandid;
                // A null SpecInfo is stored as an empty string here, while the other properties
                // are passed through unchanged.
                parameters[7].Value = model.SpecInfo == null ? "" : model.SpecInfo;
                parameters[8].Value = model.ShowImg;
                parameters[9].Value = model.DiscountPrice;
                parameters[10].Value = model.ShopPrice;
                parameters[11].Value = model.CostPrice;
                parameters[12].Value = model.MarketPrice;
                parameters[13].Value = model.VipPrice;
                parameters[14].Value = model.Weight;
                parameters[15].Value = model.IsReview;
                parameters[16].Value = model.RealCount;
                parameters[17].Value = model.BuyCount;
                parameters[18].Value = model.SendCount;
                parameters[19].Value = model.Type;
                parameters[20].Value = model.CommissionMode;
                parameters[21].Value = model.IsDistr;
                parameters[22].Value = model.CommissionLev1;
                parameters[23].Value = model.CommissionLev2;
                parameters[24].Value = model.CommissionLev3;
                parameters[25].Value = model.BonusLev1;
                parameters[26].Value = model.BonusLev2;
                parameters[27].Value = model.BonusLev3;
                parameters[28].Value = model.AddTime;
                // ModTime is stamped with DateTime.Now on this machine and not with model.ModTime,
                // so every call marks the row as modified at the time of the build.
                parameters[29].Value = DateTime.Now;
                parameters[30].Value = model.RecordCode;


                // Appending the parameters before setting the text is harmless, since nothing runs
                // until the caller executes cmd.
                cmd.Parameters.AddRange(parameters);
                cmd.CommandText = strSql.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex + "");
            }
        }

        /// <summary>
        /// 删除当前记录多条
        /// </summary>
        public void DeleteRCode(ref SqlCommand cmd, string RecordCodeList, int SiteID)
        {
            // Builds a delete on the caller's command that removes every row of the site whose
            // RecordCode is in the comma-separated RecordCodeList.
            StringBuilder strSql = new StringBuilder();
            try
            {

                strSql.AppendFormat("delete from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                List<SqlParameter> codeParameters = new List<SqlParameter>();
                // Each code becomes its own named parameter, so the values never become part of
                // the SQL text; for "A1,B2" the clause reads RecordCode
                // in(@RecordCode0,@RecordCode1).
                string codePlaceholders = BuildRecordCodeParameters(RecordCodeList, codeParameters);
                strSql.Append(" where RecordCode in(" + codePlaceholders + ")  AND SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;


                // @SiteID is added first and the generated @RecordCodeN parameters after it; both
                // calls append to whatever parameters cmd already holds.
                cmd.Parameters.AddRange(parameters);
                cmd.Parameters.AddRange(codeParameters.ToArray());
                cmd.CommandText = strSql.ToString();
            }
            catch (Exception ex)
            {
                // Errors are logged together with the partly built SQL and not rethrown, so the
                // caller only finds out when it executes cmd.
                Log.Error(ex, "strSql=" + strSql.ToString());
            }





        }

		/// <summary>
		/// 删除一条商品
		/// </summary>
		public bool Delete(string RecordCode,int SiteID)
		{
			
			// Deletes a single row matched by RecordCode and SiteID on its own connection; it
			// returns true only if a row was actually removed.
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("delete from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
			strSql.Append(" where RecordCode=@RecordCode  AND SiteID=@SiteID");
			SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
			parameters[0].Value = RecordCode;
			parameters[1].Value = SiteID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                    return true;
                else
                    return false;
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
        public OrderProductsModel DataRowToModel(DataRow row)
        {
            // Maps one row onto a new model and skips any column that is null or prints as an
            // empty string. DBNull prints as "", so database NULLs leave the model's default
            // values in place. A null row gives back a model with only default values, not null.
            OrderProductsModel model = new OrderProductsModel();
            if (row != null)
            {
                // Indexing a column the row's table lacks throws, so every query feeding this
                // method must select all the columns read here; Volume is not read.
                if (row["RecordCode"] != null && row["RecordCode"].ToString() != "")
                {
                    model.RecordCode = row["RecordCode"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    // Integer columns are round-tripped through text with int.Parse, so the value
                    // 7 prints as "7" and parses back to 7.
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                if (row["OSN"] != null && row["OSN"].ToString() != "")
                {
                    model.OSN = row["OSN"].ToString();
                }
                if (row["UserCode"] != null && row["UserCode"].ToString() != "")
                {
                    model.UserCode = row["UserCode"].ToString();
                }
                if (row["PCode"] != null && row["PCode"].ToString() != "")
                {
                    model.PCode = row["PCode"].ToString();
                }
                // SkuCode is mapped from the row here, while the two update statements above never
                // write it.
                if (row["SkuCode"] != null && row["SkuCode"].ToString() != "")
                {
                    model.SkuCode = row["SkuCode"].ToString();
                }
                if (row["Name"] != null && row["Name"].ToString() != "")
                {
                    model.Name = row["Name"].ToString();
                }
                if (row["CateId"] != null && row["CateId"].ToString() != "")
                {
                    model.CateId = int.Parse(row["CateId"].ToString());
                }
                if (row["Brandid"] != null && row["Brandid"].ToString() != "")
                {
                    model.Brandid = int.Parse(row["Brandid"].ToString());
                }
                if (row["SpecInfo"] != null && row["SpecInfo"].ToString() != "")
                {
                    model.SpecInfo = row["SpecInfo"].ToString();
                }
                if (row["ShowImg"] != null && row["ShowImg"].ToString() != "")
                {
                    model.ShowImg = row["ShowImg"].ToString();
                }
                if (row["DiscountPrice"] != null && row["DiscountPrice"].ToString() != "")
                {
                    // Decimal columns go through ToString and decimal.Parse under the same
                    // culture, so a stored 19.90 comes back as 19.90.
                    model.DiscountPrice = decimal.Parse(row["DiscountPrice"].ToString());
                }
                if (row["ShopPrice"] != null && row["ShopPrice"].ToString() != "")
                {
                    model.ShopPrice = decimal.Parse(row["ShopPrice"].ToString());
                }
                if (row["CostPrice"] != null && row["CostPrice"].ToString() != "")
                {
                    model.CostPrice = decimal.Parse(row["CostPrice"].ToString());
                }
                if (row["MarketPrice"] != null && row["MarketPrice"].ToString() != "")
                {
                    model.MarketPrice = decimal.Parse(row["MarketPrice"].ToString());
                }
                if (row["VipPrice"] != null && row["VipPrice"].ToString() != "")
                {
                    model.VipPrice = decimal.Parse(row["VipPrice"].ToString());
                }
                if (row["Weight"] != null && row["Weight"].ToString() != "")
                {
                    model.Weight = decimal.Parse(row["Weight"].ToString());
                }
                if (row["IsReview"] != null && row["IsReview"].ToString() != "")
                {
                    // Bit columns arrive as bool and print as "True" or "False"; comparing the
                    // lowercased text with "true", or the raw text with "1", accepts both bool and
                    // integer forms, and any other text sets false.
                    if ((row["IsReview"].ToString() == "1") || (row["IsReview"].ToString().ToLower() == "true"))
                    {
                        model.IsReview = true;
                    }
                    else
                    {
                        model.IsReview = false;
                    }
                }
                if (row["RealCount"] != null && row["RealCount"].ToString() != "")
                {
                    model.RealCount = int.Parse(row["RealCount"].ToString());
                }
                if (row["BuyCount"] != null && row["BuyCount"].ToString() != "")
                {
                    model.BuyCount = int.Parse(row["BuyCount"].ToString());
                }
                if (row["SendCount"] != null && row["SendCount"].ToString() != "")
                {
                    model.SendCount = int.Parse(row["SendCount"].ToString());
                }
                if (row["Type"] != null && row["Type"].ToString() != "")
                {
                    // Type and CommissionMode are written as TinyInt and read back into int
                    // properties through their text, so 3 prints as "3" and parses to 3.
                    model.Type = int.Parse(row["Type"].ToString());
                }
                if (row["CommissionMode"] != null && row["CommissionMode"].ToString() != "")
                {
                    model.CommissionMode = int.Parse(row["CommissionMode"].ToString());
                }
                if (row["IsDistr"] != null && row["IsDistr"].ToString() != "")
                {
                    if ((row["IsDistr"].ToString() == "1") || (row["IsDistr"].ToString().ToLower() == "true"))
                    {
                        model.IsDistr = true;
                    }
                    else
                    {
                        model.IsDistr = false;
                    }
                }
                if (row["CommissionLev1"] != null && row["CommissionLev1"].ToString() != "")
                {
                    model.CommissionLev1 = decimal.Parse(row["CommissionLev1"].ToString());
                }
                if (row["CommissionLev2"] != null && row["CommissionLev2"].ToString() != "")
                {
                    model.CommissionLev2 = decimal.Parse(row["CommissionLev2"].ToString());
                }
                if (row["CommissionLev3"] != null && row["CommissionLev3"].ToString() != "")
                {
                    model.CommissionLev3 = decimal.Parse(row["CommissionLev3"].ToString());
                }
                if (row["BonusLev1"] != null && row["BonusLev1"].ToString() != "")
                {
                    model.BonusLev1 = decimal.Parse(row["BonusLev1"].ToString());
                }
                if (row["BonusLev2"] != null && row["BonusLev2"].ToString() != "")
                {
                    model.BonusLev2 = decimal.Parse(row["BonusLev2"].ToString());
                }
                if (row["BonusLev3"] != null && row["BonusLev3"].ToString() != "")
                {
                    model.BonusLev3 = decimal.Parse(row["BonusLev3"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // Dates are formatted and then parsed with DateTime.Parse, both under the
                    // current culture.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["OrderPState"] != null && row["OrderPState"].ToString() != "")
                {
                    // OrderPState and OrderChangeCount are mapped last; the selects in this class
                    // list them at the end of their column lists.
                    model.OrderPState = int.Parse(row["OrderPState"].ToString());
                }
                if (row["OrderChangeCount"] != null && row["OrderChangeCount"].ToString() != "")
                {
                    model.OrderChangeCount = int.Parse(row["OrderChangeCount"].ToString());
                }
            }
            return model;
        }

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public OrderProductsModel GetModel(string RecordCode,int SiteID)
		{
			
			// Reads one row by RecordCode and SiteID. The select list leaves out Volume, which
			// DataRowToModel does not read either.
			StringBuilder strSql=new StringBuilder();
            strSql.AppendFormat(@"select  top 1 RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
			strSql.Append(" where RecordCode=@RecordCode and SiteID=@SiteID ");
			SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
			parameters[0].Value = RecordCode;
			parameters[1].Value = SiteID;

			OrderProductsModel model=new OrderProductsModel();
            // The dataset is filled on its own connection; there is no try/catch, so database
            // errors propagate to the caller.
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
			// Only the first row is mapped, and top 1 already limits the result to that row. No
			// match returns null rather than an empty model, and UpdateShoppingCarByCount checks
			// for that null.
			if(ds.Tables[0]!=null && ds.Tables[0].Rows.Count > 0)
			{
				model=DataRowToModel(ds.Tables[0].Rows[0]);
				return model;
			}
			else
			{
				return null;
			}
		}

        /// <summary>
        /// 得到一个有退货或者换货的值
        /// </summary>
        public void GetNotOKReturn(ref SqlCommand cmd, string OSN, int SiteID)
        {

            // Builds a count query on the caller's command. When executed it returns one row with
            // the number of lines of that OSN on the site whose OrderPState is 160 or 170.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select count(*) from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");
                // Only these two literal OrderPState values are counted; any other value,
                // including 0 or NULL, is not.
                strSql.Append(" and (OrderPState=160 or OrderPState=170) ");
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OSN;
                parameters[1].Value = SiteID;
                cmd.Parameters.AddRange(parameters);

                cmd.CommandText = strSql.ToString();
            }
            catch (Exception ex)
            {
                // Build errors are only logged, so the caller's command keeps whatever text it had
                // before.
                Log.Error(ex + "");
            }


        }

        /// <summary>
        /// 获取订单产品信息
        /// </summary>
        public DataTable GetOrderProductsInfo(string RecordCode, int SiteID)
        {
            // Returns the row as a DataTable rather than as a model. The filter is RecordCode
            // alone, within the table chosen by SiteID, and top 1 keeps at most one row.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"select  top 1 RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
            strSql.Append(" where RecordCode=@RecordCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30)};
            parameters[0].Value = RecordCode;
            OrderProductsModel model = new OrderProductsModel();
            DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
            // With no match the method returns a new DataTable that has no columns, so callers
            // must check Rows.Count before they read any column.
            if (dt.Rows.Count > 0)
            {
                return dt;
            }
            else
            {
                dt = new DataTable();
                return dt;
            }
        }


        /// <summary>
        /// 更新用户购物车商品
        /// </summary>
        public bool UpdateShoppingCarSpecInfo(OrderProductsModel model)
        {
            // Updates only SpecInfo, ShowImg, VipPrice and ModTime for the row with this
            // RecordCode and SiteID; quantities and the other prices are left unchanged. ModTime
            // comes from the model.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
            strSql.Append("SpecInfo=@SpecInfo,");
            strSql.Append("ShowImg=@ShowImg,");
            strSql.Append("VipPrice=@VipPrice,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where RecordCode=@RecordCode  and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,100),
					new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
                    new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = model.SpecInfo;
            parameters[1].Value = model.ShowImg;
            parameters[2].Value = model.VipPrice;
            parameters[3].Value = model.ModTime;
            parameters[4].Value = model.RecordCode;
            parameters[5].Value = model.SiteID;
            try
            {
                // Returns true when the row exists and was updated; errors are logged with the SQL
                // and give false.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }

        }

        /// <summary>
        /// 获取已选购物车商品
        /// </summary>
        public DataTable GetSelectedShoppingCar(string RecordCodelist, int SiteID)
        {
            // Returns the rows of the site whose RecordCode is in the comma-separated list, sorted
            // by PCode, with Volume included in the columns.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,Volume,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                List<SqlParameter> codeParameters = new List<SqlParameter>();
                // BuildRecordCodeParameters turns the list into @RecordCode0, @RecordCode1 and so
                // on; for "R1, 'R2'" the values become R1 and R2 after spaces and single quotes
                // are trimmed.
                string codePlaceholders = BuildRecordCodeParameters(RecordCodelist, codeParameters);
                strSql.AppendFormat(" where RecordCode in ({0})  and SiteID=@SiteID order by PCode ", codePlaceholders);
                SqlParameter[] parameters = {
					new SqlParameter("@RecordCodelist", SqlDbType.NVarChar,200),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = RecordCodelist;
                parameters[1].Value = SiteID;
                // The fixed parameters go in front of the generated ones; parameters in command
                // text bind by name, so their position in the combined array does not change the
                // result.
                codeParameters.InsertRange(0, parameters);
                OrderProductsModel model = new OrderProductsModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), codeParameters.ToArray());
                // There are three outcomes: a filled table; a new table with no columns when
                // nothing matched; or null after an exception has been logged.
                if (dt.Rows.Count > 0)
                {
                    return dt;
                }
                else
                {
                    dt = new DataTable();
                    return dt;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }


        /// <summary>
        /// 获取已选购物车商品
        /// </summary>
        public List<OrderProductsModel> GetSelectedShopping(string RecordCodelist, int SiteID)
        {
            // Runs the same query as GetSelectedShoppingCar without ORDER BY, so the list order is
            // whatever the database returns, and maps each row through DataRowToModel.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,Volume,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                List<SqlParameter> codeParameters = new List<SqlParameter>();
                string codePlaceholders = BuildRecordCodeParameters(RecordCodelist, codeParameters);
                strSql.AppendFormat(" where RecordCode in ({0})  and SiteID=@SiteID", codePlaceholders);
                SqlParameter[] parameters = {
					new SqlParameter("@RecordCodelist", SqlDbType.NVarChar,200),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = RecordCodelist;
                parameters[1].Value = SiteID;
                codeParameters.InsertRange(0, parameters);
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), codeParameters.ToArray());
                // When the helper returns a table, the result is a list with one model per row,
                // possibly empty; null means the table was null or an exception was logged.
                if (dt != null)
                {
                    List<OrderProductsModel> listModel = new List<OrderProductsModel>();
                    OrderProductsModel model;
                    foreach (DataRow dr in dt.Rows)
                    {
                        model = new OrderProductsModel();
                        // Each list entry is the separate instance that DataRowToModel creates for
                        // its row.
                        model = DataRowToModel(dr);
                        listModel.Add(model);
                    }
                    return listModel;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }

        /// <summary>
        /// 根据订单号获取订单商品
        /// </summary>
        public List<OrderProductsModel> GetProductsbyOSN(string OSN, int SiteID)
        {
            // Lists every line stored for one order number on one site, whatever its OrderPState.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,Volume,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where OSN=@OSN  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OSN;
                parameters[1].Value = SiteID;
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty list means the order has no lines; null comes only from a null table or
                // a logged exception.
                if (dt != null)
                {
                    List<OrderProductsModel> listModel = new List<OrderProductsModel>();
                    OrderProductsModel model;
                    foreach (DataRow dr in dt.Rows)
                    {
                        model = new OrderProductsModel();
                        model = DataRowToModel(dr);
                        listModel.Add(model);
                    }
                    return listModel;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }


        /// <summary>
        /// 根据订单号获取正常订单商品
        /// </summary>
        public List<OrderProductsModel> GetOKProductsbyOSN(ref SqlCommand cmd, string OSN, int SiteID)
        {
            // Executes a select on the caller's command, so it reads over cmd's open connection
            // and transaction and sees that transaction's uncommitted changes. cmd must already
            // have an open connection, and its Parameters must be cleared if the command was used
            // before.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,Volume,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // Keeps the lines of the order and site whose OrderPState equals 0; a NULL
                // OrderPState satisfies none of these comparisons, so such lines are left out.
                strSql.Append(" where OSN=@OSN  and SiteID=@SiteID and (OrderPState=0 or OrderPState='') and OrderPState<>200");
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OSN;
                parameters[1].Value = SiteID;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                DataTable dt = new DataTable("dt");
                SqlDataReader rdr = null;
                // The reader is loaded completely into a DataTable before any mapping happens, so
                // all rows are in memory once Load returns.
                rdr = cmd.ExecuteReader();
                List<OrderProductsModel> listModel = new List<OrderProductsModel>();
                dt.Load(rdr);
                if (dt != null)
                {
                    OrderProductsModel model;
                    foreach (DataRow dr in dt.Rows)
                    {
                        model = new OrderProductsModel();
                        model = DataRowToModel(dr);
                        listModel.Add(model);
                    }
                }
                // An empty list means no lines matched; null means the read failed and the error
                // was logged.
                return listModel;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }



        /// <summary>
        /// 申请退换货,涉及订单状态表，处理记录表
        /// </summary>
        public int UpdateOrderProductsProductState(string OSN, string RecordCode, int SiteID, int ProductState, string Note, string Pname)
        {
            // Runs three statements in one transaction on one command. First the order is set to
            // state 230 with Note as Buyerremark, then an order action record is inserted, then
            // this line's ProductState and OrderPState are set. Code ends as 1 after commit or -10
            // after a logged exception.
            int Code = 0;
            using (SqlConnection sqlConnection = new SqlConnection())
            {
                sqlConnection.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                sqlConnection.Open();
                SqlTransaction tx = sqlConnection.BeginTransaction("SaveToOfficialDB");
                SqlCommand sqlCmd = sqlConnection.CreateCommand();
                sqlCmd.Connection = sqlConnection;
                sqlCmd.Transaction = tx;

                try
                {
                    object obj = null;
                    sqlCmd.Parameters.Clear();
                    // The order row is updated first, and its state is the fixed value 230
                    // whatever ProductState is.
                    Instance.UpdateOrderStateTrans(ref sqlCmd, OSN, SiteID, 230, Note);
                    obj = sqlCmd.ExecuteNonQuery();
                    if (obj == null || obj.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        Code = -6;
                    }
                    else
                    {

                        // AgentsId and RealName for the action record come from the values
                        // WebHelper.GetCookie returns for "agentsID" and "headname".
                        // Convert.ToInt32 throws on a non-numeric agent value, and that exception
                        // ends in the catch with -10.
                        OrderActionsModel model = new OrderActionsModel();
                        // A Random seeded from the current millisecond, 0 to 999, is passed to
                        // CodeHelper.GetCode to produce the action code.
                        Random r = new Random(System.DateTime.Now.Millisecond);
                        model.ACode = CodeHelper.GetCode(SiteID, r);
                        model.AgentsId = Convert.ToInt32(WebHelper.GetCookie("agentsID"));
                        model.SiteID = SiteID;
                        model.OSN = OSN;
                        model.RealName = WebHelper.GetCookie("headname");
                        model.ExpressNo = "";
                        model.ExpressName = "";
                        model.ActionType = 1;
                        // OrderState.Returned selects the return wording and every other
                        // ProductState selects the exchange wording; the product name Pname is
                        // embedded in both.
                        if (ProductState == (int)OrderState.Returned)
                        {
                            model.ActionDes = WebHelper.GetCookie("headname") + "申请商品【" + Pname + "】退货";
                        }
                        else
                        {
                            model.ActionDes = WebHelper.GetCookie("headname") + "申请商品【" + Pname + "】换货";
                        }
                        model.ActionTime = DateTime.Now;
                        // Parameters are cleared between statements because each builder only
                        // appends to sqlCmd.
                        sqlCmd.Parameters.Clear();
                        Instance.AddOrderActionsTrans(ref sqlCmd, model);
                        obj = sqlCmd.ExecuteNonQuery();
                        if (obj == null || obj.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            Code = -6;
                        }


                        sqlCmd.Parameters.Clear();
                        // This call resolves to the four-argument ref overload, which builds the
                        // line update on the same command and transaction.
                        Instance.UpdateOrderProductsProductState(ref sqlCmd, RecordCode, SiteID, ProductState);
                        obj = sqlCmd.ExecuteNonQuery();
                        if (obj == null || obj.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            Code = -6;
                        }

                    }

                    // On commit all three statements take effect together; if any of them throws,
                    // finally rolls all of them back.
                    tx.Commit();
                    tx = null;
                    Code = 1;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    Code = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }
                    if (sqlConnection != null)
                        sqlConnection.Close();
                }
            }





            return Code;
        }

        /// <summary>
        /// 添加增加订单处理记录
        /// </summary>
        public void AddOrderActionsTrans(ref SqlCommand cmd, OrderActionsModel model)
        {
            // Builds an insert into the OrderActions table on the caller's command; its suffix
            // follows model.SiteID the same way the OrderProducts table does.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}OrderActions{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
                strSql.Append("ACode,AgentsId,SiteID,OSN,RealName,ExpressNo,ExpressName,ActionType,ActionDes,ActionTime)");
                strSql.Append(" values (");
                strSql.Append("@ACode,@AgentsId,@SiteID,@OSN,@RealName,@ExpressNo,@ExpressName,@ActionType,@ActionDes,@ActionTime)");
                // RealName is declared as NVarChar 10 and ActionDes as NVarChar 250; SqlClient
                // sends string values at most Size characters long, so longer text is cut to those
                // lengths.
                SqlParameter[] parameters = {
					new SqlParameter("@ACode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@RealName", SqlDbType.NVarChar,10),
					new SqlParameter("@ExpressNo", SqlDbType.NVarChar,30),
					new SqlParameter("@ExpressName", SqlDbType.NVarChar,20),
					new SqlParameter("@ActionType", SqlDbType.TinyInt,1),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,250),
					new SqlParameter("@ActionTime", SqlDbType.DateTime)};
                parameters[0].Value = model.ACode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.OSN;
                parameters[4].Value = model.RealName;
                parameters[5].Value = model.ExpressNo;
                parameters[6].Value = model.ExpressName;
                parameters[7].Value = model.ActionType;
                parameters[8].Value = model.ActionDes;
                parameters[9].Value = model.ActionTime;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 更新订单状态
        /// </summary>
        public void UpdateOrderStateTrans(ref SqlCommand cmd, string OSN, int SiteID, int OrderState, string Note)
        {
            // Builds an update of the Orders table for one order number and site. It sets
            // OrderState, Buyerremark (from Note) and ModTime (the current time).
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("OrderState=@OrderState,");
                strSql.Append("Buyerremark=@Buyerremark,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");
                // OrderState is sent as TinyInt, so the value must fit in 0 to 255; the 230 passed
                // above fits.
                SqlParameter[] parameters = {
					new SqlParameter("@OrderState", SqlDbType.TinyInt,1),
                    new SqlParameter("@Buyerremark", SqlDbType.NVarChar,30),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OrderState;
                parameters[1].Value = Note;
                parameters[2].Value = DateTime.Now;
                parameters[3].Value = OSN;
                parameters[4].Value = SiteID;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 改变订单商品申请状态
        /// </summary>
        public void UpdateOrderProductsProductState(ref SqlCommand cmd, string RecordCode, int SiteID, int ProductState)
        {
            // Writes the same ProductState value into both ProductState and OrderPState, so the
            // two columns hold equal values after this statement.
            StringBuilder strSql = new StringBuilder();
            try
            {

                strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("ProductState=@ProductState ");
                strSql.Append(",OrderPState=@OrderPState ");
                strSql.Append(" where RecordCode=@RecordCode  and SiteID=@SiteID");
                // @OrderPState comes last in the array but earlier in the SQL text; binding is by
                // name, and the assignments below follow the array indexes.
                SqlParameter[] parameters = {
					new SqlParameter("@ProductState", SqlDbType.Int,4),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@OrderPState",SqlDbType.Int,4)};
                parameters[0].Value = ProductState;
                parameters[1].Value = RecordCode;
                parameters[2].Value = SiteID;
                parameters[3].Value = ProductState;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 是否已经有这个商品
        /// </summary>
        public bool ShoppingCarHasChooseProduct(string Pcode, string Usercode, string SpecInfo, int SiteID, int Buycount, Set_VshopModel shopmodel, string skucode, string productcode)
        {
            // Looks for a cart row (OSN '0') of this user with the same PCode and SpecInfo on the
            // site. If one exists, Buycount is added to it through
            // UpdateShoppingCarHasChooseProduct, and the method returns true when that call
            // reports 1.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select  top 1 RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // SpecInfo must match exactly, so the same product with another spec is a separate
                // cart row and is not found here.
                strSql.Append(" where Pcode=@Pcode and Usercode=@Usercode and  SpecInfo=@SpecInfo and SiteID=@SiteID and osn='0'");
                SqlParameter[] parameters = {
					new SqlParameter("@Pcode", SqlDbType.NVarChar,30),
					new SqlParameter("@Usercode", SqlDbType.NVarChar,30),
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
                parameters[0].Value = Pcode;
                parameters[1].Value = Usercode;
                parameters[2].Value = SpecInfo;
                parameters[3].Value = SiteID;


                OrderProductsModel model = new OrderProductsModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                // false comes back in three cases: no matching row (nothing changed), a failed
                // increment, or a logged exception; the caller cannot tell them apart from the
                // result alone.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A NULL RealCount would make Convert.ToInt32 throw, and the catch then
                    // returns false.
                    int RealCount = Convert.ToInt32(ds.Tables[0].Rows[0]["RealCount"]);
                    int row = UpdateShoppingCarHasChooseProduct(Pcode, Usercode, SpecInfo, SiteID, Buycount, RealCount, shopmodel, skucode, productcode);
                    if (row > 0)
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 是否已经有这个商品(更新)
        /// 以前如果都有就只能选一个
        /// </summary>
        public int UpdateShoppingCarHasChooseProduct(string Pcode, string Usercode, string SpecInfo, int SiteID, int Buycount, int RealCount, Set_VshopModel shopmodel, string skucode, string productcode)
        {
            // Runs UpdateChoose in its own transaction. It returns 1 when at least one cart row
            // was incremented, -6 when none matched and the transaction was rolled back, and -10
            // after a logged exception.
            int Code = 0;
            using (SqlConnection sqlConnection = new SqlConnection())
            {
                sqlConnection.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                sqlConnection.Open();
                SqlTransaction tx = sqlConnection.BeginTransaction("SaveToOfficialDB");
                SqlCommand sqlCmd = sqlConnection.CreateCommand();
                sqlCmd.Connection = sqlConnection;
                sqlCmd.Transaction = tx;

                try
                {
                    object obj = null;
                    sqlCmd.Parameters.Clear();
                    Instance.UpdateChoose(ref sqlCmd, Pcode, Usercode, SpecInfo, SiteID, Buycount);
                    obj = sqlCmd.ExecuteNonQuery();
                    // ExecuteNonQuery's row count is read back through TypeHelper.ObjectToInt; 0
                    // matched rows count as failure.
                    if (obj == null || TypeHelper.ObjectToInt(obj.ToString().Trim()) <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        Code = -6;
                    }
                    else
                    { }
                    if (Code == 0)
                    {
                        tx.Commit();
                        tx = null;
                        Code = 1;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    Code = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }
                    if (sqlConnection != null)
                        sqlConnection.Close();
                }
            }





            return Code;
        }

        /// <summary>
        /// 是否已经有这个商品
        /// 以前如果都有就只能选一个(更新)
        /// </summary>
        public void UpdateChoose(ref SqlCommand cmd, string Pcode, string Usercode, string SpecInfo, int SiteID, int Buycount)
        {

            // Builds an increment on the caller's command that adds Buycount to both RealCount and
            // BuyCount of every matching cart row. For a row at 2 and 2, a Buycount of 3 leaves
            // both at 5.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("RealCount=RealCount+@RealCount,");
                strSql.Append("BuyCount=BuyCount+@RealCount,");
                strSql.Append("ModTime=@ModTime");
                // This is the same filter ShoppingCarHasChooseProduct uses to find the row, so the
                // increment hits the row that was found there.
                strSql.Append(" where Pcode=@Pcode and Usercode=@Usercode and SpecInfo=@SpecInfo and SiteID=@SiteID and osn='0'");
                SqlParameter[] parameters = {
					new SqlParameter("@RealCount", SqlDbType.Int,8),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@Pcode", SqlDbType.NVarChar,30),
					new SqlParameter("@Usercode", SqlDbType.NVarChar,30),
					new SqlParameter("@SpecInfo", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = Buycount;
                parameters[1].Value = DateTime.Now;
                parameters[2].Value = Pcode;
                parameters[3].Value = Usercode;
                parameters[4].Value = SpecInfo;
                parameters[5].Value = SiteID;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 是否已经购买过这个商品
        /// </summary>
        public bool IsExitOrderProcuct(int siteId, string userCode, string pCode)
        {
            // Returns true when the user has at least one line of this product in an order whose
            // OrderState is 140. The OrderProducts and Orders tables are joined on OSN using the
            // same site suffix.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 op.RecordCode,op.PCode,op.SiteID,op.OSN,o.OrderState from {0}OrderProducts{1} op inner join {0}Orders{1} o on op.OSN=o.OSN", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append(" where o.OrderState=140 and op.Pcode=@Pcode and op.Usercode=@Usercode and op.SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@Pcode", SqlDbType.NVarChar,30),
					new SqlParameter("@Usercode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
            parameters[0].Value = pCode;
            parameters[1].Value = userCode;
            parameters[2].Value = siteId;

            OrderProductsModel model = new OrderProductsModel();
            // Only whether a row exists matters, and the selected columns are never read. There is
            // no try/catch, so database errors propagate.
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return true;
            }
            else
                return false;


        }

        /// <summary>
        /// 购物车数量
        /// </summary> 
        public int GetMySohoppingCarCount(int SiteID, string userCode)
        {
            // Sums RealCount over the user's cart rows (OSN '0') on the site. SUM over no rows
            // yields NULL, whose text is empty, so the method then returns 0; exceptions are
            // logged and also give 0.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  sum(RealCount) from {0}OrderProducts{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where Usercode=@Usercode and SiteID=@SiteID and osn='0'");
                SqlParameter[] parameters = {
					new SqlParameter("@Usercode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)};
                parameters[0].Value = userCode;
                parameters[1].Value = SiteID;


                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (obj.ToString() == "")
                    return 0;
                else
                {
                    // Cart rows with RealCount 2 and 3 give 5.
                    return Convert.ToInt32(obj);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex + strSql.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 购物车增加减少
        /// </summary>
        public bool UpdateShoppingCarByCount(string RecordCode, int SiteID, int type)
        {
            // type 1 adds one to RealCount and BuyCount, and type 2 subtracts one. A decrement is
            // refused, with false and no database change, when the stored RealCount is already 1,
            // so a quantity of 1 is never taken to 0 here. GetModel has no try/catch, so its
            // errors propagate from this step.
            if (type == 2)
            {
                //减少验证是否为1
                OrderProductsModel model = Instance.GetModel(RecordCode, SiteID);
                // When no row is found, GetModel returns null and the check is skipped; the update
                // below then matches nothing and returns false.
                if (model != null)
                {
                    if (model.RealCount == 1)
                        return false;
                }
            }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));

            // Only types 1 and 2 add a SET clause.
            if (type == 1)
            {
                strSql.Append("RealCount=RealCount+1,");
                strSql.Append("BuyCount=BuyCount+1");
            }
            else if (type == 2)
            {
                strSql.Append("RealCount=RealCount-1,");
                strSql.Append("BuyCount=BuyCount-1");
            }
            strSql.Append(" where RecordCode=@RecordCode  and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = RecordCode;
            parameters[1].Value = SiteID;
            try
            {
                // RealCount 3 with type 2 becomes 2 and returns true; a RecordCode that does not
                // exist affects 0 rows and returns false.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// Turns a comma-separated list of record codes into NVarChar(30) parameters appended to
        /// codeParameters, and returns their names joined by commas for an IN clause. Each item
        /// loses spaces, then single quotes, then spaces again, so " ' A1 ' " becomes A1. A null or
        /// empty list adds nothing and returns an empty string. Empty items between commas still
        /// get a parameter, whose value is empty.
        /// </summary>
        private static string BuildRecordCodeParameters(string recordCodeList, List<SqlParameter> codeParameters)
        {
            List<string> names = new List<string>();
            if (!string.IsNullOrEmpty(recordCodeList))
            {
                foreach (string item in recordCodeList.Split(','))
                {
                    // Names use the count before adding, so numbering starts at @RecordCode0 and
                    // is unique within one call; two lists placed on the same command would both
                    // start at @RecordCode0.
                    string name = "@RecordCode" + names.Count;
                    SqlParameter parameter = new SqlParameter(name, SqlDbType.NVarChar, 30);
                    parameter.Value = item.Trim().Trim('\'').Trim();
                    codeParameters.Add(parameter);
                    names.Add(name);
                }
            }
            return string.Join(",", names);
        }
	}
}
