/*
 * Builds and runs SQL Server statements for order line items, the orders they belong to and order
 * action records. Each table name is assembled at run time from a database part, a configured
 * prefix and a table suffix chosen from the site ID. The database part comes from
 * ConfigHelper.GetKu, which gets the four characters at positions 9 to 12 of the order number
 * parsed as an integer, or, in IsExitOrderProcuct, a year argument. Builder methods only load
 * CommandText and parameters into a caller's SqlCommand, while the other methods open their own
 * connection and execute. The two transactional methods chain three builders on one command, and
 * DataRowToModel turns each fetched row into an OrderDetailsModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using EvmeRia.Core;
using Tools = AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// Holds no fields, so calls do not depend on one another except where a builder fills a
    /// command that the caller then executes.
    /// </summary>
    public class OrderDetailsDAL
    {
        /// <summary>
        /// Returns whatever DALFactory supplies for this type; the transactional methods below
        /// reach the builders through this property rather than through this.
        /// </summary>
        public static OrderDetailsDAL Instance { get { return DALFactory<OrderDetailsDAL>.Instance; } }
        #region 增加
        /// <summary>
        /// Fills the caller's command with a parameterized insert of one line item but does not
        /// execute it, so the caller controls the connection, the transaction and when it runs.
        /// There is no try/catch here, so a short or non-numeric OSN throws straight out to the
        /// caller.
        /// </summary>
        public void Add(ref SqlCommand cmd, OrderDetailsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The target reads as the GetKu result, then the prefix, then OrderDetails, then the
            // table number. For example, an OSN of "ABCDEFGHI0123XYZ" yields the substring "0123",
            // which is parsed as 123 and handed to GetKu. An OSN under 13 characters throws
            // ArgumentOutOfRangeException, and non-digits in that slice throw FormatException.
            strSql.AppendFormat("insert into {2}{0}OrderDetails{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID),ConfigHelper.GetKu(Convert.ToInt32((model.OSN.Substring(9, 4)))));
            // The column list and the values list each hold 35 names in the same order, matching
            // the 35 entries of the parameter array. A column added to one list must be added at
            // the same position in the other list and in the array.
            strSql.AppendFormat(@"RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice
                                ,Weight,Volume,IsReview,RealCount,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,AddTime,SkuCode,OrderPState,OrderChangeCount)");
            strSql.Append(" values (");
            strSql.AppendFormat(@"@RecordCode,@AgentsId,@SiteID,@OSN,@UserCode,@PCode,@Name,@CateId,@Brandid,@SpecInfo,@ShowImg,@DiscountPrice,@ShopPrice,@CostPrice,@MarketPrice,@VipPrice
                                ,@Weight,@Volume,@IsReview,@RealCount,@BuyCount,@SendCount,@Type,@CommissionMode,@IsDistr,@CommissionLev1,@CommissionLev2,@CommissionLev3,@BonusLev1,@BonusLev2,@BonusLev3,@AddTime,@SkuCode,@OrderPState,@OrderChangeCount)");
            // The assignments below set Value by array index, so inserting or reordering a
            // parameter here means shifting every index that follows it.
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
    new SqlParameter("@OrderPState", SqlDbType.Int,4),
    new SqlParameter("@OrderChangeCount", SqlDbType.Int,4)};

            parameters[0].Value = model.RecordCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteID;
            parameters[3].Value = model.OSN;
            parameters[4].Value = model.UserCode;
            parameters[5].Value = model.PCode;
            parameters[6].Value = model.Name;
            parameters[7].Value = model.CateId;
            parameters[8].Value = model.Brandid;
            // SqlClient treats a parameter whose Value is null as not supplied, and the insert
            // then fails. SpecInfo and SkuCode are therefore turned into empty strings; the other
            // string fields have no such guard and need values from the caller.
            parameters[9].Value = model.SpecInfo == null ? "" : model.SpecInfo;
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
            parameters[32].Value = model.SkuCode == null ? "" : model.SkuCode;
            parameters[33].Value = model.OrderPState;
            parameters[34].Value = model.OrderChangeCount;
            // Only the command is prepared here; nothing reaches the server until the caller
            // executes cmd.
            cmd.CommandText = strSql.ToString();
            // AddRange appends, so a reused command needs its earlier parameters cleared first, as
            // the transactional methods do before each builder.
            cmd.Parameters.AddRange(parameters);
        } 
        #endregion

        #region 数据映射
        /// <summary>
        /// Maps one row to a model column by column through each column's string form. A null row
        /// gives back an empty model rather than null. A DBNull column has an empty ToString, so it
        /// is skipped and that property keeps its default. Every column read here must exist in the
        /// row's table, because the DataRow indexer throws ArgumentException for an unknown name.
        /// Volume is never read.
        /// </summary>
        public OrderDetailsModel DataRowToModel(DataRow row)
        {
            OrderDetailsModel model = new OrderDetailsModel();
            if (row != null)
            {
                // This null-and-empty guard repeats for every column, so only non-empty text
                // reaches Parse and a database null never causes a FormatException. Numbers and
                // dates are parsed in the current culture, the same culture their ToString used.
                if (row["RecordCode"] != null && row["RecordCode"].ToString() != "")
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
                    // Accepts "1" or any casing of "true" as true, and any other non-empty value,
                    // such as "False" or "0", as false. A bit column arrives as a bool whose
                    // ToString is "True", which the lowercase comparison catches.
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
                    model.Type = int.Parse(row["Type"].ToString());
                }
                if (row["CommissionMode"] != null && row["CommissionMode"].ToString() != "")
                {
                    model.CommissionMode = int.Parse(row["CommissionMode"].ToString());
                }
                // Uses the same true/false rule as IsReview.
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
                // DateTime.Parse reads back the text DateTime.ToString produced, so both steps run
                // under the current culture.
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                // ModTime is not part of Add's insert; this reads whatever the table holds, and a
                // null leaves the model's default.
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["OrderPState"] != null && row["OrderPState"].ToString() != "")
                {
                    model.OrderPState = int.Parse(row["OrderPState"].ToString());
                }
                if (row["OrderChangeCount"] != null && row["OrderChangeCount"].ToString() != "")
                {
                    model.OrderChangeCount = int.Parse(row["OrderChangeCount"].ToString());
                }
            }
            // The same model instance comes back whether or not row was null.
            return model;
        }
        #endregion

        #region 获取返回方式为退货换货为处理的商品列表
        /// <summary>
        /// Prepares, without executing, a count of this order's line items whose OrderPState is 160
        /// or 170, scoped by OSN and SiteID. The statement yields a single value for the caller to
        /// read once it runs the command.
        /// </summary>
        public void GetNotOKReturn(ref SqlCommand cmd, string OSN, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Uses the same database, prefix and suffix routing as Add, with the database part
                // again taken from characters 9 to 12 of the OSN.
                strSql.AppendFormat("select count(*) from {2}{0}OrderDetails{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
                strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");
                strSql.Append(" and (OrderPState=160 or OrderPState=170) ");
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OSN;
                parameters[1].Value = SiteID;
                cmd.Parameters.AddRange(parameters);
                cmd.CommandText = strSql.ToString();
            }
            catch (System.Exception e)
            {
                // Any failure, such as an OSN shorter than 13 characters, is logged and not
                // rethrown, and the method returns normally.
                Tools.Log.Error(e + "");
            }
        } 
        #endregion

        #region 根据OSN查询该订单中的所有商品
        /// <summary>
        /// 根据OSN查询该订单中的所有商品
        /// </summary>
        /// <param name="OSN"></param>
        /// <returns></returns>
        public List<OrderDetailsModel> GetProductsbyOSN(string OSN, int SiteID)
        {
            // Queries every line item of one order on a connection of its own and maps each row.
            // It returns a list, which is empty when the order has no rows, or null when SQLHelper
            // returns a null table or anything throws. Callers must therefore handle null
            // separately from an empty list.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The select includes Volume, which DataRowToModel ignores, and ModTime, which it
                // reads.
                strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,Volume,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {2}{0}OrderDetails{1} ", 
                                        ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID),ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
                strSql.Append(" where OSN=@OSN  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OSN;
                parameters[1].Value = SiteID;
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt != null)
                {

                    List<OrderDetailsModel> list = new List<OrderDetailsModel>();
                    OrderDetailsModel model;
                    foreach (DataRow row in dt.Rows)
                    {
                        model = new OrderDetailsModel();
                        model = DataRowToModel(row);
                        list.Add(model);
                    }
                    return list;
                }
                return null;
            }
            catch (System.Exception ex)
            {
                // Logs the SQL text built so far with the exception. The AppendFormat arguments
                // are evaluated before anything is appended, so when the OSN slice fails to parse,
                // the builder is still empty and the logged text is blank.
                Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        } 
        #endregion

        #region 根据OSN查询该订单中的所有未处理的商品
        /// <summary>
        /// 根据OSN查询该订单中的所有未处理的商品
        /// </summary>
        /// <param name="OSN"></param>
        /// <returns></returns>
        public List<OrderDetailsModel> GetOKProductsbyOSN(ref SqlCommand cmd, string OSN, int SiteID)
        {
            // Unlike GetProductsbyOSN, runs on the caller's command and so executes inside the
            // caller's connection and transaction. The command must already be bound to an open
            // connection. It overwrites CommandText and appends parameters, so parameters left
            // from a previous statement have to be cleared first.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,Volume,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {2}{0}OrderDetails{1} ",
                                        ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
                // Only line items whose OrderPState is 0 or '' are returned for this OSN and
                // SiteID. These are the values the state-update builders later overwrite with
                // ProductState.
                strSql.Append(" where OSN=@OSN  and SiteID=@SiteID and (OrderPState=0 or OrderPState='') and OrderPState<>200");
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = OSN;
                parameters[1].Value = SiteID;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                DataTable dt = new DataTable("dt");
                SqlDataReader dr = null;
                // ExecuteReader runs the select; dt.Load then reads every row, so the mapping loop
                // below works on an in-memory table.
                dr = cmd.ExecuteReader();
                List<OrderDetailsModel> list = new List<OrderDetailsModel>();
                dt.Load(dr);
                if (dt != null)
                {
                    OrderDetailsModel model;
                    foreach (DataRow row in dt.Rows)
                    {
                        model = new OrderDetailsModel();
                        model = DataRowToModel(row);
                        list.Add(model);
                    }
                }
                // Returns an empty list when nothing matches; null comes only from the catch
                // below.
                return list;
            }
            catch (System.Exception ex)
            {
                Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                // An exception, including one thrown by ExecuteReader, is logged with the SQL text
                // and turned into null.
                return null;
            }
        } 
        #endregion

        #region 更改订单中商品的处理状态
        /// <summary>
        /// 更改订单中商品的处理状态
        /// </summary>
        /// <param name="RecordCode"></param>
        /// <param name="ProductState"></param>
        /// <returns></returns>
        public int UpdateOrderDetailsProductState(string OSN, string RecordCode, int SiteID, int ProductState, string Note, string Pname)
        {
            // Applies a return or exchange request to one line item as a single transaction on its
            // own connection. First it sets the whole order's state to 230, with Note stored as
            // Buyerremark. Then it inserts an action record describing the request, and finally it
            // writes ProductState into the line item's ProductState and OrderPState. It returns 1
            // on commit, -6 when the order update or the line item update affects no row, and -10
            // when anything throws; no other value is returned.
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                // The transaction is started before the command exists and then attached to it.
                // SqlClient requires any command on a connection with a pending local transaction
                // to carry that transaction, or execution throws.
                SqlTransaction tran = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tran;
                try
                {
                    #region 更改订单状态
                    // Holds the boxed row count returned by each ExecuteNonQuery in turn.
                    object haveCount = null;
                    //更改订单状态
                    cmd.Parameters.Clear();
                    // 230 is passed as the new order state on every call, whatever ProductState
                    // is.
                    OrderDetailsDAL.Instance.UpdateOrderStateTrans(ref cmd, OSN, SiteID, 230, Note);
                    haveCount = cmd.ExecuteNonQuery();
                    // Example: if no Orders row matches this OSN and SiteID, ExecuteNonQuery
                    // returns 0. The transaction then rolls back and the method returns -6 before
                    // any action record is written.
                    if (haveCount == null || Convert.ToInt32(haveCount) <= 0)
                    {
                        //如果不成功事务回滚
                        tran.Rollback();
                        // Nulling tran after Rollback or Commit tells the finally block there is
                        // nothing left to roll back. Without it, the finally would call Rollback
                        // on a finished SqlTransaction, which throws InvalidOperationException.
                        tran = null;
                        return result = -6;
                    }
                    else
                    {
                        //增加订单操作信息
                        OrderActionsModel model = new OrderActionsModel();
                        // Seeded with the current millisecond, so the seed lies between 0 and 999;
                        // the generator is handed to CodeHelper.GetCode for the action code.
                        Random random = new Random(DateTime.Now.Millisecond);
                        model.ACode = CodeHelper.GetCode(SiteID, random);
                        // A null cookie value converts to 0 here. A non-numeric one throws
                        // FormatException, which the catch turns into -10 after the finally rolls
                        // back the order state already updated in this transaction.
                        model.AgentsId = Convert.ToInt32(WebHelper.GetCookie("agentsID"));
                        model.SiteID = SiteID;
                        model.OSN = OSN;
                        model.RealName = WebHelper.GetCookie("headname");
                        model.ExpressNo = "";
                        model.ExpressName = "";
                        model.ActionType = 1;
                        // The description is worded as a return request when ProductState equals
                        // OrderState.Returned, and as an exchange request for every other value.
                        if (ProductState == (int)OrderState.Returned)
                        {
                            model.ActionDes = WebHelper.GetCookie("headname") + "申请商品【" + Pname + "】退货";
                        }
                        else
                        {
                            model.ActionDes = WebHelper.GetCookie("headname") + "申请商品【" + Pname + "】换货";
                        }
                        model.ActionTime = DateTime.Now;
                        // Clearing matters because every builder appends its own parameters;
                        // without it, the order update's @OSN and @SiteID would still sit on the
                        // command.
                        cmd.Parameters.Clear();
                        OrderDetailsDAL.Instance.AddOrderActionsTrans(ref cmd, model);
                        haveCount = cmd.ExecuteNonQuery();
                        if (haveCount == null || haveCount.ToString().Trim().Length <= 0)
                        {
                            //如果不成功事务回滚
                            tran.Rollback();
                            tran = null;
                            return result = -6;
                        }
                        //更改订单商品中状态
                        cmd.Parameters.Clear();
                        // The line item is matched by RecordCode and SiteID only; the OSN passed
                        // here just selects the database and is not part of the where clause.
                        OrderDetailsDAL.Instance.UpdateOrderDetailsProductState(ref cmd, RecordCode, SiteID, ProductState, OSN);
                        haveCount = cmd.ExecuteNonQuery();
                        if (haveCount == null || Convert.ToInt32(haveCount) <= 0)
                        {
                            //如果不成功事务回滚
                            tran.Rollback();
                            tran = null;
                            return result = -6;
                        }
                    }
                    #endregion
                    // Commit makes all three writes visible together. Reaching it means the order
                    // update and the line item update each reported at least one affected row.
                    tran.Commit();
                    tran = null;
                    return result = 1;
                }
                catch (System.Exception ex)
                {
                    // After logging, the finally block rolls back, because tran is still set on
                    // this path; a failure in any step therefore undoes the earlier steps too.
                    Tools.Log.Error(ex, "");
                    return result = -10;
                }
                finally
                {
                    // Runs after every return in the try and the catch. Each return in the try
                    // clears tran first, so tran is non-null here only when an exception left the
                    // transaction open.
                    if (tran != null)
                    {
                        tran.Rollback();
                        tran = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
        } 
        #endregion

        #region 操作订单事务
        /// <summary>
        /// Prepares an insert into the routed OrderActions table from the model, without executing
        /// it. The model's OSN chooses the database just as in Add, and a failure while building is
        /// logged rather than thrown.
        /// </summary>
        public void AddOrderActionsTrans(ref SqlCommand cmd, OrderActionsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {2}{0}OrderActions{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID),ConfigHelper.GetKu(Convert.ToInt32((model.OSN.Substring(9, 4)))));
                strSql.Append("ACode,AgentsId,SiteID,OSN,RealName,ExpressNo,ExpressName,ActionType,ActionDes,ActionTime)");
                strSql.Append(" values (");
                strSql.Append("@ACode,@AgentsId,@SiteID,@OSN,@RealName,@ExpressNo,@ExpressName,@ActionType,@ActionDes,@ActionTime)");
                // With Size set, SqlClient sends at most that many characters of a string value. A
                // description longer than 250 characters, or a name longer than 10, is cut on
                // insert.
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
                // The caller gets the affected row count only by executing cmd after this returns.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (System.Exception ex)
            {
                Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 更改订单状态
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="OSN"></param>
        /// <param name="SiteID"></param>
        /// <param name="OrderState"></param>
        /// <param name="Note"></param>
        public void UpdateOrderStateTrans(ref SqlCommand cmd, string OSN, int SiteID, int OrderState, string Note)
        {
            // Prepares an update of the order row's state, Buyerremark and ModTime, matched by OSN
            // and SiteID. Inside this method the int parameter named OrderState hides the
            // OrderState enum.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID),ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
                strSql.Append("OrderState=@OrderState,");
                strSql.Append("Buyerremark=@Buyerremark,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@OrderState", SqlDbType.TinyInt,1),
					new SqlParameter("@Buyerremark", SqlDbType.NVarChar,30),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};

                // The int state goes into a TinyInt parameter, so only values from 0 to 255 can be
                // sent; 230, used by both transactional callers, fits.
                parameters[0].Value = OrderState;
                parameters[1].Value = Note;
                // ModTime comes from the web server's clock at build time, not from the
                // database's.
                parameters[2].Value = DateTime.Now;
                parameters[3].Value = OSN;
                parameters[4].Value = SiteID;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (System.Exception ex)
            {
                Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 更改订单商品状态
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="RecordCode"></param>
        /// <param name="SiteID"></param>
        /// <param name="ProductState"></param>
        public void UpdateOrderDetailsProductState(ref SqlCommand cmd, string RecordCode, int SiteID, int ProductState, string OSN)
        {
            // Prepares an update that writes the same ProductState value into both the
            // ProductState and OrderPState columns of one line item. OrderPState is the column
            // GetOKProductsbyOSN and GetNotOKReturn later filter on.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {2}{0}OrderDetails{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
                strSql.Append("ProductState=@ProductState ");
                strSql.Append(",OrderPState=@OrderPState ");
                // OSN is used only for routing, so the update touches one row only while
                // RecordCode and SiteID together identify a single line item in the routed table.
                strSql.Append(" where RecordCode=@RecordCode  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ProductState", SqlDbType.Int,4),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@OrderPState", SqlDbType.Int,4)};

                parameters[0].Value = ProductState;
                parameters[1].Value = RecordCode;
                parameters[2].Value = SiteID;
                // The OrderPState parameter receives the same value as ProductState.
                parameters[3].Value = ProductState;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (System.Exception ex)
            {
                Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 判断是否存在该订单产品
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <param name="pCode"></param>
        /// <param name="Year"></param>
        /// <returns></returns>
        public bool IsExitOrderProcuct(int siteId, string userCode, string pCode, int Year)
        {
            // Checks whether the user has any line item for the product in an order whose state is
            // 140. The database is chosen from Year rather than from an OSN, and the method
            // returns true when at least one joined row comes back.
            StringBuilder strSql = new StringBuilder();
            // Both tables in the join use the same database, prefix and table suffix, and are
            // joined on OSN alone.
            strSql.AppendFormat("select  top 1 op.RecordCode,op.PCode,op.SiteID,op.OSN,o.OrderState from {2}{0}OrderDetails{1} op inner join {2}{0}Orders{1} o on op.OSN=o.OSN", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId),ConfigHelper.GetKu(Year));
            // SiteID is compared only on the line item side of the join.
            strSql.Append(" where o.OrderState=140 and op.Pcode=@Pcode and op.Usercode=@Usercode and op.SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@Pcode", SqlDbType.NVarChar,30),
                    new SqlParameter("@Usercode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteID", SqlDbType.Int,8)
					};
            parameters[0].Value = pCode;
            parameters[1].Value = userCode;
            parameters[2].Value = siteId;
            OrderDetailsModel model = new OrderDetailsModel();
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
            // Only the row count is examined; the selected columns are never read.
            if (ds.Tables[0].Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 更改订单商品中状态
        /// <summary>
        /// 更改订单商品中状态
        /// </summary>
        /// <param name="RecordCode"></param>
        /// <param name="ProductState"></param>
        /// <returns></returns>
        public int UpdateOrderProductsProductState(string OSN, string RecordCode, int SiteID, int ProductState, string Note, string Pname)
        {
            // Runs the same three transactional steps as UpdateOrderDetailsProductState, with the
            // same 1, -6 and -10 results and the same rollback in finally. The last step goes
            // through the ref overload of UpdateOrderProductsProductState, which builds the same
            // statement as UpdateOrderDetailsProductState's builder.
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tran;
                try
                {
                    #region 更改订单状态
                    object haveCount = null;
                    //更改订单状态
                    cmd.Parameters.Clear();
                    OrderDetailsDAL.Instance.UpdateOrderStateTrans(ref cmd, OSN, SiteID, 230, Note);
                    haveCount = cmd.ExecuteNonQuery();
                    if (haveCount == null || haveCount.ToString().Trim().Length <= 0)
                    {
                        //如果不成功事务回滚
                        tran.Rollback();
                        tran = null;
                        return result = -6;
                    }
                    else
                    {
                        //增加订单操作信息
                        OrderActionsModel model = new OrderActionsModel();
                        Random random = new Random(DateTime.Now.Millisecond);
                        model.ACode = CodeHelper.GetCode(SiteID, random);
                        // As above, a null cookie value becomes 0, while a non-numeric value
                        // throws and ends in -10 with the order update rolled back.
                        model.AgentsId = Convert.ToInt32(WebHelper.GetCookie("agentsID"));
                        model.SiteID = SiteID;
                        model.OSN = OSN;
                        model.RealName = WebHelper.GetCookie("headname");
                        model.ExpressNo = "";
                        model.ExpressName = "";
                        model.ActionType = 1;
                        if (ProductState == (int)OrderState.Returned)
                        {
                            model.ActionDes = WebHelper.GetCookie("headname") + "申请商品【" + Pname + "】退货";
                        }
                        else
                        {
                            model.ActionDes = WebHelper.GetCookie("headname") + "申请商品【" + Pname + "】换货";
                        }
                        model.ActionTime = DateTime.Now;
                        cmd.Parameters.Clear();
                        OrderDetailsDAL.Instance.AddOrderActionsTrans(ref cmd, model);
                        haveCount = cmd.ExecuteNonQuery();
                        if (haveCount == null || haveCount.ToString().Trim().Length <= 0)
                        {
                            //如果不成功事务回滚
                            tran.Rollback();
                            tran = null;
                            return result = -6;
                        }
                        //更改订单商品中状态
                        cmd.Parameters.Clear();
                        // Overload resolution picks the builder below because of the leading ref
                        // argument, not this int-returning method of the same name.
                        OrderDetailsDAL.Instance.UpdateOrderProductsProductState(ref cmd, RecordCode, SiteID, ProductState, OSN);
                        haveCount = cmd.ExecuteNonQuery();
                        if (haveCount == null || haveCount.ToString().Trim().Length <= 0)
                        {
                            //如果不成功事务回滚
                            tran.Rollback();
                            tran = null;
                            return result = -6;
                        }
                    }
                    #endregion
                    // Nulling tran after Commit makes the finally block skip its rollback.
                    tran.Commit();
                    tran = null;
                    return result = 1;
                }
                catch (System.Exception ex)
                {
                    Tools.Log.Error(ex, "");
                    return result = -10;
                }
                finally
                {
                    if (tran != null)
                    {
                        tran.Rollback();
                        tran = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 更改订单商品状态
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="RecordCode"></param>
        /// <param name="SiteID"></param>
        /// <param name="ProductState"></param>
        public void UpdateOrderProductsProductState(ref SqlCommand cmd, string RecordCode, int SiteID, int ProductState, string OSN)
        {
            // Writes ProductState into both ProductState and OrderPState, matches rows by
            // RecordCode and SiteID, and uses the OSN only to pick the database.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {2}{0}OrderDetails{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID),ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
                strSql.Append("ProductState=@ProductState ");
                strSql.Append(",OrderPState=@OrderPState ");
                strSql.Append(" where RecordCode=@RecordCode  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ProductState", SqlDbType.Int,4),
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@OrderPState", SqlDbType.Int,4)};

                // The array order differs from the order in the SQL text; SqlClient binds
                // parameters by name, so only the indexes used here must follow the array.
                parameters[0].Value = ProductState;
                parameters[1].Value = RecordCode;
                parameters[2].Value = SiteID;
                parameters[3].Value = ProductState;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (System.Exception ex)
            {
                Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        } 
        #endregion

        #region 根据RecordCode查询该订单中的商品
        /// <summary>
        /// 根据RecordCode查询该订单中的商品
        /// </summary>
        /// <param name="RecordCode"></param>
        /// <returns></returns>
        public OrderDetailsModel GetModel(string RecordCode, int SiteID, string OSN)
        {
            // Fetches a single line item by RecordCode and SiteID from the database chosen by the
            // OSN, returning null when none is found. The OSN itself is not compared against the
            // row.
            StringBuilder strSql = new StringBuilder();
            // With top 1 and no order by, if several rows share this RecordCode and SiteID, the
            // server may return any one of them. Volume is left out of the select, which matches
            // DataRowToModel not reading it.
            strSql.AppendFormat(@"select  top 1 RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime,SkuCode,OrderPState,OrderChangeCount from {2}{0}OrderDetails{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID),ConfigHelper.GetKu(Convert.ToInt32((OSN.Substring(9, 4)))));
            strSql.Append(" where RecordCode=@RecordCode and SiteID=@SiteID ");
            SqlParameter[] parameters = {
					new SqlParameter("@RecordCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = RecordCode;
            parameters[1].Value = SiteID;
            OrderDetailsModel model = new OrderDetailsModel();
            // Runs on its own connection from OrderConnectString, outside any caller's
            // transaction.
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
          
            // Only the first row of the first table is mapped; an empty table falls through to
            // null.
            if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                model = DataRowToModel(ds.Tables[0].Rows[0]);
                return model;
            }
            else
            {
                return null;
            }
        } 
        #endregion
    }
}
