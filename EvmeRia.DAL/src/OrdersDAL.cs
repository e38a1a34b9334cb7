/*
 * Reads and writes shop orders kept in SQL Server tables split by site and by year, and runs the
 * order workflows (placing, paying, shipping, editing and returning) as single transactions. Each
 * order table name joins a year database prefix from ConfigHelper.GetKu, the configured table
 * prefix and a per-site table number from GeneralRoute. The year comes from four characters of the
 * OSN, or from AddTime on insert. A workflow method opens a connection on OrderConnectString,
 * begins a transaction and hands one SqlCommand by ref to builder methods that only set
 * CommandText and append parameters; the workflow then executes that command itself, so its
 * Parameters are cleared before every builder call. Workflows report an int: 1 is set after
 * Commit, -6 when a step's result makes it roll back, and -10 in the catch, while stock, sale
 * counts, cart rows, item rows and commissions are changed through other DAL classes, and
 * UpdateUserPayBalance uses its own connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:OrdersDAL
    /// </summary>
    public class OrdersDAL 
    {
        /// <summary>
        /// DAL层接口对象实例
        /// </summary>
        public static OrdersDAL Instance
        {
            // All instance calls inside the class go through this shared instance from DALFactory.
            get { return DALFactory<OrdersDAL>.Instance; }
        }

        /// <summary>
        /// The class has no fields, so any instance behaves the same; every method works only from
        /// its arguments, the configuration and the command it is handed.
        /// </summary>
        public OrdersDAL()
        { }

        /// <summary>
        /// Reads one order by OSN and site on a new connection, outside any workflow transaction,
        /// and maps the row with DataToModel, returning null when nothing matches. The OSN must be
        /// at least 13 characters long, with characters 9 to 12 parsing as an int, because they
        /// pick the year database before the query is sent; the exceptions from a bad OSN are not
        /// caught in this method and reach the caller.
        /// </summary>
        public OrdersModel GetModel(string OSN,int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            // Placeholders are filled by position: {0} is the table prefix, {1} the per-site table
            // number and {2} the GetKu result, so the name reads GetKu part, then prefix, then
            // Orders, then the number. For example, with GetKu giving K, prefix P and table number
            // 3, the query reads from KPOrders3. This column list must keep every column that
            // DataToModel reads.
            strSql.AppendFormat(@"select  top 1 OSN,AgentsId,SiteID,UserCode,OrderState,ProductAmount,OrderAmount,SurplusMoney,Is_Review,ShipSN,ShipSystemName,ShipFriendName,DistributionTime,PaySN,
                                    PaySystemName,PayFriendName,PayMode,PayTime,Regioncode,Consignee,Mobile,Phone,Email,Zipcode,Address,BestTime,ShipFee,PayFee,FullCut,VipPrice,Discount,PaycreditCount,
                                    PaycreditMoney,CouponMoney,Weight,Buyerremark,Ip,DistroId1,DistroId2,DistroId3,CommissionLev1,CommissionLev2,CommissionLev3,IsSL,SinceType,SinceLinkMan,SinceLinkTel,
                                    SinceAddress,AddTime,ModTime from {2}{0}Orders{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,
          GeneralRoute.GetTableNumBySiteId(SiteID),ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9,4))));
            // OSN and SiteID are bound as parameters; only the routing parts of the table name are
            // spliced into the SQL text.
            strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");
            SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
            parameters[0].Value = OSN;
            parameters[1].Value = SiteID;


            OrdersModel model = new OrdersModel();
            // ExecuteDataset runs on its own connection to OrderConnectString, so code already
            // inside a workflow transaction reads through the overload that takes the command
            // instead.
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);

            // With no match this returns null, unlike the GetModel overload that takes a command.
            if (ds.Tables[0].Rows.Count > 0)
            {
                model = DataToModel(ds.Tables[0].Rows[0]);
                return model;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Runs the same query on the caller's command, so it shares that command's connection and
        /// transaction and sees changes made earlier in it. Parameters are appended, not replaced,
        /// so the caller clears them first, as both callers in this class do; CommandText is simply
        /// overwritten.
        /// </summary>
        public OrdersModel GetModel(ref SqlCommand cmd, string OSN, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            // Same query text and routing as the GetModel above; when columns change, both copies
            // and DataToModel have to change together.
            strSql.AppendFormat(@"select  top 1 OSN,AgentsId,SiteID,UserCode,OrderState,ProductAmount,OrderAmount,SurplusMoney,Is_Review,ShipSN,ShipSystemName,ShipFriendName,DistributionTime,PaySN,
                                    PaySystemName,PayFriendName,PayMode,PayTime,Regioncode,Consignee,Mobile,Phone,Email,Zipcode,Address,BestTime,ShipFee,PayFee,FullCut,VipPrice,Discount,PaycreditCount,
                                    PaycreditMoney,CouponMoney,Weight,Buyerremark,Ip,DistroId1,DistroId2,DistroId3,CommissionLev1,CommissionLev2,CommissionLev3,IsSL,SinceType,SinceLinkMan,SinceLinkTel,
                                    SinceAddress,AddTime,ModTime from {2}{0}Orders{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,
          GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9, 4))));
            strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");
            SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
            parameters[0].Value = OSN;
            parameters[1].Value = SiteID;

            cmd.Parameters.AddRange(parameters);
            cmd.CommandText = strSql.ToString();

            OrdersModel model = new OrdersModel();
            DataTable dsc = new DataTable("dt");
            SqlDataReader sdrForm = null;
            sdrForm = cmd.ExecuteReader();//传值给datatable进行序列化   
            // Load copies the result set into memory, and the mapping below then works on the
            // copied rows.
            dsc.Load(sdrForm);

            // With several rows the last one wins, although `top 1` limits the result to one. With
            // no rows, an empty model is returned, not null.
            if (dsc.Rows.Count > 0)
            {
                for (int i = 0; i < dsc.Rows.Count; i++)
                {
                    // DataToModel leaves a property unset when its column is DBNull, because
                    // DBNull.ToString() is empty. A non-numeric value in a numeric column throws
                    // FormatException.
                    model = DataToModel(dsc.Rows[i]);
                }
            }

            // Callers that need to know whether the order exists have to look at a field such as
            // OSN or UserCode on the returned model, because no match still gives back a model
            // object.
            return model;

        }

        /// <summary>
        /// DataRowToModel
        /// </summary>
        /// <param name="rows"></param>
        /// <returns></returns>
        public EvmeRia.Core.OrdersModel DataToModel(DataRow rows)
        {
            // Builds a fresh model and copies each column of the order select into the matching
            // property by way of text: the cell is turned into a string and parsed back as int,
            // decimal, DateTime or bool. Every column named here must be present in the row,
            // because indexing a DataRow by a missing column name throws ArgumentException, so a
            // select that leaves any of them out cannot use this mapper.
            EvmeRia.Core.OrdersModel model = new EvmeRia.Core.OrdersModel();
            if (rows["OSN"] != null && rows["OSN"].ToString() != "")
            {
                // Text columns are copied as they are; an empty string stored in the database is
                // treated the same as null and leaves the property unset.
                model.OSN = rows["OSN"].ToString();
            }
            if (rows["AgentsId"] != null && rows["AgentsId"].ToString() != "")
            {
                // Integer columns round-trip through ToString and int.Parse; for example a stored
                // 42 becomes the text 42 and then the int 42 again.
                model.AgentsId = int.Parse(rows["AgentsId"].ToString());
            }
            if (rows["SiteID"] != null && rows["SiteID"].ToString() != "")
            {
                model.SiteID = int.Parse(rows["SiteID"].ToString());
            }
            if (rows["UserCode"] != null && rows["UserCode"].ToString() != "")
            {
                model.UserCode = rows["UserCode"].ToString();
            }
            if (rows["OrderState"] != null && rows["OrderState"].ToString() != "")
            {
                // OrderState is written through a TinyInt parameter in this class, so stored
                // values lie between 0 and 255 and always parse as an int.
                model.OrderState = int.Parse(rows["OrderState"].ToString());
            }
            if (rows["ProductAmount"] != null && rows["ProductAmount"].ToString() != "")
            {
                // Decimal columns use ToString and decimal.Parse under the same current culture,
                // so the scale is kept; for example 12.50 comes back as 12.50, not 12.5.
                model.ProductAmount = decimal.Parse(rows["ProductAmount"].ToString());
            }
            if (rows["OrderAmount"] != null && rows["OrderAmount"].ToString() != "")
            {
                model.OrderAmount = decimal.Parse(rows["OrderAmount"].ToString());
            }
            if (rows["SurplusMoney"] != null && rows["SurplusMoney"].ToString() != "")
            {
                model.SurplusMoney = decimal.Parse(rows["SurplusMoney"].ToString());
            }
            if (rows["Is_Review"] != null && rows["Is_Review"].ToString() != "")
            {
                // Is_Review is true for either "1" or "True", the ways a bit column can show up
                // once turned into text.
                if ((rows["Is_Review"].ToString() == "1") || (rows["Is_Review"].ToString().ToLower() == "true"))
                {
                    model.Is_Review = true;
                }
                else
                {
                    model.Is_Review = false;
                }
            }
            if (rows["ShipSN"] != null && rows["ShipSN"].ToString() != "")
            {
                model.ShipSN = rows["ShipSN"].ToString();
            }
            if (rows["ShipSystemName"] != null && rows["ShipSystemName"].ToString() != "")
            {
                model.ShipSystemName = rows["ShipSystemName"].ToString();
            }
            if (rows["ShipFriendName"] != null && rows["ShipFriendName"].ToString() != "")
            {
                model.ShipFriendName = rows["ShipFriendName"].ToString();
            }
            if (rows["DistributionTime"] != null && rows["DistributionTime"].ToString() != "")
            {
                // DistributionTime is kept as text on the model; whatever string the column holds
                // is copied without being parsed as a date.
                model.DistributionTime = rows["DistributionTime"].ToString();
            }
            if (rows["PaySN"] != null && rows["PaySN"].ToString() != "")
            {
                model.PaySN = rows["PaySN"].ToString();
            }
            if (rows["PaySystemName"] != null && rows["PaySystemName"].ToString() != "")
            {
                model.PaySystemName = rows["PaySystemName"].ToString();
            }
            if (rows["PayFriendName"] != null && rows["PayFriendName"].ToString() != "")
            {
                model.PayFriendName = rows["PayFriendName"].ToString();
            }
            if (rows["PayMode"] != null && rows["PayMode"].ToString() != "")
            {
                // PayMode 0 is the value AddOrder and SelectedShoppingCarPay test before they
                // lower stock.
                model.PayMode = int.Parse(rows["PayMode"].ToString());
            }
            if (rows["PayTime"] != null && rows["PayTime"].ToString() != "")
            {
                // Dates go through DateTime.ToString and DateTime.Parse in the current culture.
                // The default format has no fractional seconds, so for example a stored
                // 10:15:30.250 comes back as 10:15:30.
                model.PayTime = DateTime.Parse(rows["PayTime"].ToString());
            }
            if (rows["Regioncode"] != null && rows["Regioncode"].ToString() != "")
            {
                model.Regioncode = rows["Regioncode"].ToString();
            }
            if (rows["Consignee"] != null && rows["Consignee"].ToString() != "")
            {
                model.Consignee = rows["Consignee"].ToString();
            }
            if (rows["Mobile"] != null && rows["Mobile"].ToString() != "")
            {
                model.Mobile = rows["Mobile"].ToString();
            }
            if (rows["Phone"] != null && rows["Phone"].ToString() != "")
            {
                model.Phone = rows["Phone"].ToString();
            }
            if (rows["Email"] != null && rows["Email"].ToString() != "")
            {
                model.Email = rows["Email"].ToString();
            }
            if (rows["Zipcode"] != null && rows["Zipcode"].ToString() != "")
            {
                model.Zipcode = rows["Zipcode"].ToString();
            }
            if (rows["Address"] != null && rows["Address"].ToString() != "")
            {
                model.Address = rows["Address"].ToString();
            }
            if (rows["BestTime"] != null && rows["BestTime"].ToString() != "")
            {
                // BestTime takes the same text round trip as PayTime, so it also loses any
                // fraction of a second.
                model.BestTime = DateTime.Parse(rows["BestTime"].ToString());
            }
            if (rows["ShipFee"] != null && rows["ShipFee"].ToString() != "")
            {
                model.ShipFee = decimal.Parse(rows["ShipFee"].ToString());
            }
            if (rows["PayFee"] != null && rows["PayFee"].ToString() != "")
            {
                model.PayFee = decimal.Parse(rows["PayFee"].ToString());
            }
            if (rows["FullCut"] != null && rows["FullCut"].ToString() != "")
            {
                model.FullCut = int.Parse(rows["FullCut"].ToString());
            }
            if (rows["VipPrice"] != null && rows["VipPrice"].ToString() != "")
            {
                model.VipPrice = decimal.Parse(rows["VipPrice"].ToString());
            }
            if (rows["Discount"] != null && rows["Discount"].ToString() != "")
            {
                model.Discount = decimal.Parse(rows["Discount"].ToString());
            }
            if (rows["PaycreditCount"] != null && rows["PaycreditCount"].ToString() != "")
            {
                model.PaycreditCount = int.Parse(rows["PaycreditCount"].ToString());
            }
            if (rows["PaycreditMoney"] != null && rows["PaycreditMoney"].ToString() != "")
            {
                model.PaycreditMoney = decimal.Parse(rows["PaycreditMoney"].ToString());
            }
            if (rows["CouponMoney"] != null && rows["CouponMoney"].ToString() != "")
            {
                // CouponMoney is parsed as int, in step with the Int parameter AddOrderTrans uses
                // for it; a column holding a value such as 5.50 would throw FormatException here.
                model.CouponMoney = int.Parse(rows["CouponMoney"].ToString());
            }
            if (rows["Weight"] != null && rows["Weight"].ToString() != "")
            {
                model.Weight = int.Parse(rows["Weight"].ToString());
            }
            if (rows["Buyerremark"] != null && rows["Buyerremark"].ToString() != "")
            {
                model.Buyerremark = rows["Buyerremark"].ToString();
            }
            if (rows["Ip"] != null && rows["Ip"].ToString() != "")
            {
                model.Ip = rows["Ip"].ToString();
            }
            if (rows["DistroId1"] != null && rows["DistroId1"].ToString() != "")
            {
                // The three distributor codes stay strings; SetCommission compares their length
                // with zero to decide which distributor levels exist.
                model.DistroId1 = rows["DistroId1"].ToString();
            }
            if (rows["DistroId2"] != null && rows["DistroId2"].ToString() != "")
            {
                model.DistroId2 = rows["DistroId2"].ToString();
            }
            if (rows["DistroId3"] != null && rows["DistroId3"].ToString() != "")
            {
                model.DistroId3 = rows["DistroId3"].ToString();
            }
            if (rows["CommissionLev1"] != null && rows["CommissionLev1"].ToString() != "")
            {
                // The three commission levels are kept per order as decimals; UpdatePayFee and
                // UpdateStatusMoney later subtract from them in place.
                model.CommissionLev1 = decimal.Parse(rows["CommissionLev1"].ToString());
            }
            if (rows["CommissionLev2"] != null && rows["CommissionLev2"].ToString() != "")
            {
                model.CommissionLev2 = decimal.Parse(rows["CommissionLev2"].ToString());
            }
            if (rows["CommissionLev3"] != null && rows["CommissionLev3"].ToString() != "")
            {
                model.CommissionLev3 = decimal.Parse(rows["CommissionLev3"].ToString());
            }
            if (rows["IsSL"] != null && rows["IsSL"].ToString() != "")
            {
                // IsSL and SinceType are written as TinyInt and are read back here as plain ints.
                model.IsSL = int.Parse(rows["IsSL"].ToString());
            }
            if (rows["SinceType"] != null && rows["SinceType"].ToString() != "")
            {
                model.SinceType = int.Parse(rows["SinceType"].ToString());
            }
            if (rows["SinceLinkMan"] != null && rows["SinceLinkMan"].ToString() != "")
            {
                model.SinceLinkMan = rows["SinceLinkMan"].ToString();
            }
            if (rows["SinceLinkTel"] != null && rows["SinceLinkTel"].ToString() != "")
            {
                model.SinceLinkTel = rows["SinceLinkTel"].ToString();
            }
            if (rows["SinceAddress"] != null && rows["SinceAddress"].ToString() != "")
            {
                model.SinceAddress = rows["SinceAddress"].ToString();
            }
            if (rows["AddTime"] != null && rows["AddTime"].ToString() != "")
            {
                // AddTime is also the value AddOrderTrans uses to pick the year database for the
                // insert.
                model.AddTime = DateTime.Parse(rows["AddTime"].ToString());
            }
            if (rows["ModTime"] != null && rows["ModTime"].ToString() != "")
            {
                // ModTime is read here but the insert does not write it; each update method in
                // this class sets it to DateTime.Now.
                model.ModTime = DateTime.Parse(rows["ModTime"].ToString());
            }
            return model;
        }
        #region 保存至数据库主表
        /// <summary>
        /// 提交订单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="promodel"></param>
        /// <returns></returns>
        public int AddOrder(OrdersModel model, OrderDetailsModel promodel)
        {
            // Places an order with one item. Inside one transaction it inserts the order row, then
            // the item row, then, only when PayMode is 0, lowers stock through ProductsDAL, and
            // last writes an action row built from the current request's cookies. flag is set to 1
            // after Commit, to -6 when a step's result makes it roll back, and to -10 when an
            // exception reaches the catch.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                // Each workflow in this class connects with OrderConnectString, and every order,
                // item and action statement runs on that connection.
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                // The name passed to BeginTransaction is only a label; the parameterless Rollback
                // calls below undo the whole transaction.
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                // SqlClient requires a command on a connection with an open local transaction to
                // carry that transaction, or executing it throws InvalidOperationException. Every
                // builder reuses this one command, so all their statements run inside tx.
                cmd.Transaction = tx;
                try
                {
                    object returnvalue = null;

                    // Builders append with AddRange, so parameters left from an earlier step would
                    // stay on the command next to new ones of the same name; clearing first keeps
                    // each statement's parameter set exact.
                    cmd.Parameters.Clear();
                    // Calls go through the shared Instance rather than this; since the class keeps
                    // no state, the result is the same either way.
                    Instance.AddOrderTrans(ref cmd, model);
                    returnvalue = cmd.ExecuteNonQuery();
                    // ExecuteNonQuery returns a boxed int and is never null, so this check passes
                    // even when 0 rows were affected. It is only a guard against a null or empty
                    // result.
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        cmd.Parameters.Clear();
                        // promodel.OSN routes the item insert through its year characters, so it
                        // has to carry the same OSN as the order for both rows to land in the same
                        // year database.
                        Instance.AddOrderDetailTrans(ref cmd, promodel); 
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }
                        else
                        {
                            // A fresh action model is built here. If ActionDes starts as null, C#
                            // string concatenation treats it as empty, so stock notes can be
                            // appended to it directly.
                            OrderActionsModel actions = new OrderActionsModel();
                            // Stock is lowered only when PayMode is 0. A stock failure does not
                            // roll back the order; it only adds a note to the action text.
                            if (model.PayMode == 0)
                            {
                                // IsOver is filled by reference by the stock call; a true value is
                                // handled like a false return and only adds a note, without
                                // stopping the order.
                                bool IsOver = false;
                                if (TypeHelper.To_String(promodel.SkuCode, "") != "")
                                {
                                    // An item with a SkuCode updates stock for that SKU and the
                                    // product total. An item without one updates only the product
                                    // total.
                                    if (!ProductsDAL.Instance.TransUpdateAllStore(model.SiteID, promodel.BuyCount, promodel.SkuCode, promodel.PCode, 2, false, ref IsOver) || IsOver == true)
                                    {
                                        // The note joins the item name, the SKU code and the
                                        // bought count into a fixed text; for example an item
                                        // named Cup with SkuCode S1 and BuyCount 2 appends
                                        // ",(商品[CupS1]库存已下单2件,修改库存失败请核对库存)".
                                        actions.ActionDes = actions.ActionDes + ",(商品[" + promodel.Name + promodel.SkuCode + "]库存已下单" + promodel.BuyCount + "件,修改库存失败请核对库存)";
                                    }
                                }
                                else
                                {

                                    cmd.Parameters.Clear();
                                    if (!ProductsDAL.Instance.TransUpdateStore(model.SiteID, promodel.BuyCount, promodel.PCode, false, 2, ref IsOver) || IsOver == true)
                                    {
                                        // Without a SKU the note carries PCode where the SKU
                                        // branch puts the SKU code.
                                        actions.ActionDes = actions.ActionDes + ",(商品[" + promodel.Name + promodel.PCode + "]库存已下单" + promodel.BuyCount + "件,修改库存失败请核对库存)";
                                    }
                                }
                            }
                            // Seeding with the current millisecond gives only 1000 possible seeds.
                            // Two orders created in the same millisecond get the same sequence
                            // passed to CodeHelper.
                            Random Rnd = new Random(DateTime.Now.Millisecond);
                            // The code for the action row is made by CodeHelper from the site and
                            // the generator seeded just above.
                            actions.ACode = CodeHelper.GetCode(model.SiteID, Rnd);
                            // Agent and operator names come from the current request's cookies. A
                            // missing or non-numeric agentsID cookie throws here and rolls back
                            // the order with -10.
                            actions.AgentsId = Convert.ToInt32(WebHelper.GetCookie("agentsID"));
                            actions.SiteID = model.SiteID;
                            actions.OSN = model.OSN;
                            // RealName comes from the headname cookie and is bound as NVarChar(10)
                            // by AddOrderActionsTrans.
                            actions.RealName = WebHelper.GetCookie("headname");
                            // Empty strings keep these parameters supplied: a SqlParameter whose
                            // Value is C# null is not sent at all, and the parameterized insert
                            // then fails for the missing value.
                            actions.ExpressNo = "";
                            actions.ExpressName = "";
                            // ActionType 1 is the type this method writes for a submitted order.
                            actions.ActionType = 1;
                            // Earlier stock-failure notes were appended to ActionDes before this
                            // line. Here the operator text is put in front of them.
                            actions.ActionDes = WebHelper.GetCookie("headname") + "已提交订单" + actions.ActionDes;
                            // ActionTime is local server time, like the ModTime values the update
                            // methods write.
                            actions.ActionTime = System.DateTime.Now;
                            cmd.Parameters.Clear();
                            Instance.AddOrderActionsTrans(ref cmd, actions);
                            returnvalue = cmd.ExecuteNonQuery();
                            // A failed action insert is only logged; the order and its item still
                            // commit.
                            if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                            {
                                // The log line carries the site and OSN so the order that lacks an
                                // action row can be found.
                                AooFu.Tools.Log.Info("siteid:" + model.SiteID + ",OSN:" + model.OSN + "提交订单成功，订单动作记录失败");
                            }
                        }

                    }
                    // Commit makes the order, the item and the action row durable together; the
                    // ProductsDAL stock calls above are not given this command.
                    tx.Commit();
                    // Setting tx to null tells the finally block that nothing is left to roll
                    // back.
                    tx = null;
                    flag = 1;
                }
                catch (Exception E)
                {
                    // The exception is logged with an empty message; the caller sees only -10.
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    // tx is still set only when neither Commit nor an explicit Rollback ran, which
                    // means an exception was thrown. This rolls back that open transaction.
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        // Close returns the connection; leaving the using block would also dispose
                        // it.
                        conn.Close();
                    }
                }
            }

            // Only the value 1 shows that Commit ran, because flag is set to 1 right after it.
            return flag;
        }
        /// <summary>
        /// 添加到数据库OSN
        /// </summary>
        /// <returns></returns>
        public void AddOrderTrans(ref SqlCommand cmd, OrdersModel model)
        {

            // Builds the order insert on cmd without running it. The column list, the VALUES
            // placeholders and the parameter array each name the same 49 fields, and values are
            // then set by array index, so adding a field means changing all four places in the
            // same order. ModTime is not among the inserted columns.
            StringBuilder strSql = new StringBuilder();
            // Any exception while building the command is logged and swallowed. The caller then
            // runs whatever text and parameters were already on cmd.
            try
            {
                // The year database is picked from model.AddTime.Year here, while reads take the
                // year from the OSN. The two have to agree, or later lookups miss the row.
                strSql.AppendFormat("insert into {2}{0}Orders{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID), ConfigHelper.GetKu(model.AddTime.Year));
                strSql.AppendFormat(@"OSN,AgentsId,SiteID,UserCode,OrderState,ProductAmount,OrderAmount,SurplusMoney,Is_Review,ShipSN,ShipSystemName,ShipFriendName,DistributionTime,PaySN,PaySystemName
                                ,PayFriendName,PayMode,PayTime,Regioncode,Consignee,Mobile,Phone,Email,Zipcode,Address,BestTime,ShipFee,PayFee,FullCut,VipPrice,Discount,PaycreditCount,PaycreditMoney,CouponMoney,Weight
                                ,Buyerremark,Ip,DistroId1,DistroId2,DistroId3,CommissionLev1,CommissionLev2,CommissionLev3,IsSL,SinceType,SinceLinkMan,SinceLinkTel,SinceAddress,AddTime)");
                strSql.Append(" values (");
                strSql.AppendFormat(@"@OSN,@AgentsId,@SiteID,@UserCode,@OrderState,@ProductAmount,@OrderAmount,@SurplusMoney,@Is_Review,@ShipSN,@ShipSystemName,@ShipFriendName,@DistributionTime,@PaySN,@PaySystemName
                                ,@PayFriendName,@PayMode,@PayTime,@Regioncode,@Consignee,@Mobile,@Phone,@Email,@Zipcode,@Address,@BestTime,@ShipFee
                                ,@PayFee,@FullCut,@VipPrice,@Discount,@PaycreditCount,@PaycreditMoney,@CouponMoney,@Weight,@Buyerremark,@Ip,@DistroId1,@DistroId2,@DistroId3
                                ,@CommissionLev1,@CommissionLev2,@CommissionLev3,@IsSL,@SinceType,@SinceLinkMan,@SinceLinkTel,@SinceAddress,@AddTime)");

                // SqlClient binds parameters by name, so their order in this array matters only
                // for the index assignments that follow.
                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@OrderState", SqlDbType.TinyInt,1),
					new SqlParameter("@ProductAmount", SqlDbType.Decimal,9),
					new SqlParameter("@OrderAmount", SqlDbType.Decimal,9),
					new SqlParameter("@SurplusMoney", SqlDbType.Decimal,9),
					new SqlParameter("@Is_Review", SqlDbType.Bit,1),
					new SqlParameter("@ShipSN", SqlDbType.NVarChar,30),
					new SqlParameter("@ShipSystemName", SqlDbType.NVarChar,20),
					new SqlParameter("@ShipFriendName", SqlDbType.NVarChar,30),
					new SqlParameter("@DistributionTime", SqlDbType.NVarChar,50),
					new SqlParameter("@PaySN", SqlDbType.NVarChar,30),
					new SqlParameter("@PaySystemName", SqlDbType.NVarChar,20),
					new SqlParameter("@PayFriendName", SqlDbType.NVarChar,30),
					new SqlParameter("@PayMode", SqlDbType.TinyInt,1),
					new SqlParameter("@PayTime", SqlDbType.DateTime),
					new SqlParameter("@Regioncode", SqlDbType.NVarChar,6),
					new SqlParameter("@Consignee", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@Phone", SqlDbType.NVarChar,12),
					new SqlParameter("@Email", SqlDbType.NVarChar,30),
					new SqlParameter("@Zipcode", SqlDbType.NVarChar,6),
					new SqlParameter("@Address", SqlDbType.NVarChar,150),
					new SqlParameter("@BestTime", SqlDbType.DateTime),
					new SqlParameter("@ShipFee", SqlDbType.Decimal,9),
					new SqlParameter("@PayFee", SqlDbType.Decimal,9),
					new SqlParameter("@FullCut", SqlDbType.Int,4),
					new SqlParameter("@VipPrice", SqlDbType.Decimal,5),
					new SqlParameter("@Discount", SqlDbType.Decimal,9),
					new SqlParameter("@PaycreditCount", SqlDbType.Int,4),
					new SqlParameter("@PaycreditMoney", SqlDbType.Decimal,9),
					new SqlParameter("@CouponMoney", SqlDbType.Int,4),
					new SqlParameter("@Weight", SqlDbType.Int,4),
					new SqlParameter("@Buyerremark", SqlDbType.NVarChar,200),
					new SqlParameter("@Ip", SqlDbType.NVarChar,15),
					new SqlParameter("@DistroId1", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroId2", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroId3", SqlDbType.NVarChar,30),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@IsSL", SqlDbType.TinyInt,1),
					new SqlParameter("@SinceType", SqlDbType.TinyInt,1),
					new SqlParameter("@SinceLinkMan", SqlDbType.NVarChar,15),
					new SqlParameter("@SinceLinkTel", SqlDbType.NVarChar,12),
					new SqlParameter("@SinceAddress", SqlDbType.NVarChar,100),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
                // Index n here must be the n-th entry of the array above; for example index 4 is
                // @OrderState and index 48 is @AddTime.
                parameters[0].Value = model.OSN;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.UserCode;
                // OrderState, PayMode, IsSL and SinceType are bound as TinyInt, so their values
                // must lie between 0 and 255.
                parameters[4].Value = model.OrderState;
                parameters[5].Value = model.ProductAmount;
                parameters[6].Value = model.OrderAmount;
                parameters[7].Value = model.SurplusMoney;
                // The bool is sent as a bit, which DataToModel later reads back as the text True
                // or False.
                parameters[8].Value = model.Is_Review;
                parameters[9].Value = model.ShipSN;
                parameters[10].Value = model.ShipSystemName;
                parameters[11].Value = model.ShipFriendName;
                parameters[12].Value = model.DistributionTime;
                parameters[13].Value = model.PaySN;
                parameters[14].Value = model.PaySystemName;
                parameters[15].Value = model.PayFriendName;
                parameters[16].Value = model.PayMode;
                // If PayTime holds DateTime.MinValue, the value is below the range of the SQL
                // datetime type and the insert fails when it runs.
                parameters[17].Value = model.PayTime;
                parameters[18].Value = model.Regioncode;
                parameters[19].Value = model.Consignee;
                parameters[20].Value = model.Mobile;
                parameters[21].Value = model.Phone;
                parameters[22].Value = model.Email;
                parameters[23].Value = model.Zipcode;
                parameters[24].Value = model.Address;
                parameters[25].Value = model.BestTime;
                parameters[26].Value = model.ShipFee;
                parameters[27].Value = model.PayFee;
                parameters[28].Value = model.FullCut;
                // VipPrice is a decimal here and on the item row; ReturnOrderProduct multiplies
                // the item's VipPrice by BuyCount to get the amount taken off PayFee.
                parameters[29].Value = model.VipPrice;
                parameters[30].Value = model.Discount;
                parameters[31].Value = model.PaycreditCount;
                parameters[32].Value = model.PaycreditMoney;
                parameters[33].Value = model.CouponMoney;
                parameters[34].Value = model.Weight;
                parameters[35].Value = model.Buyerremark;
                parameters[36].Value = model.Ip;
                parameters[37].Value = model.DistroId1;
                parameters[38].Value = model.DistroId2;
                parameters[39].Value = model.DistroId3;
                parameters[40].Value = model.CommissionLev1;
                parameters[41].Value = model.CommissionLev2;
                parameters[42].Value = model.CommissionLev3;
                parameters[43].Value = model.IsSL;
                parameters[44].Value = model.SinceType;
                parameters[45].Value = model.SinceLinkMan;
                parameters[46].Value = model.SinceLinkTel;
                parameters[47].Value = model.SinceAddress;
                parameters[48].Value = model.AddTime;



                // CommandText is replaced and the parameters appended; running the statement is
                // left to the caller.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }

        }
        /// <summary>
        /// 保存到数据库子表
        /// </summary>
        /// <returns></returns>
        public void AddOrderDetailTrans(ref SqlCommand cmd, OrderDetailsModel model)
        {

            // Builds the insert for one order item, with 34 fields listed in the same order in the
            // column list, the VALUES list, the parameter array and the index assignments below.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The year database comes from the item's OSN, characters 9 to 12, and the insert
                // goes into the OrderDetails table.
                strSql.AppendFormat("insert into {2}{0}OrderDetails{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(model.SiteID), ConfigHelper.GetKu(Convert.ToInt32(model.OSN.Substring(9, 4))));
                strSql.Append("RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,IsReview,RealCount,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,AddTime,SkuCode,OrderPState,OrderChangeCount)");
                strSql.Append(" values (");
                strSql.Append("@RecordCode,@AgentsId,@SiteID,@OSN,@UserCode,@PCode,@Name,@CateId,@Brandid,@SpecInfo,@ShowImg,@DiscountPrice,@ShopPrice,@CostPrice,@MarketPrice,@VipPrice,@Weight,@IsReview,@RealCount,@BuyCount,@SendCount,@Type,@CommissionMode,@IsDistr,@CommissionLev1,@CommissionLev2,@CommissionLev3,@BonusLev1,@BonusLev2,@BonusLev3,@AddTime,@SkuCode,@OrderPState,@OrderChangeCount)");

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
					new SqlParameter("@Weight", SqlDbType.Int,4),
					new SqlParameter("@IsReview", SqlDbType.Bit,1),
					new SqlParameter("@RealCount", SqlDbType.Int,4),
					new SqlParameter("@BuyCount", SqlDbType.Int,4),
					new SqlParameter("@SendCount",SqlDbType.Int,4),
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
                    new SqlParameter("@OrderPState", SqlDbType.Int, 4),
                    new SqlParameter("@OrderChangeCount", SqlDbType.Int, 4)};
                // RecordCode is the item's own code; ReturnOrderProduct later passes such a code
                // to set the state of a single item.
                parameters[0].Value = model.RecordCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.OSN;
                parameters[4].Value = model.UserCode;
                parameters[5].Value = model.PCode;
                parameters[6].Value = model.Name;
                parameters[7].Value = model.CateId;
                parameters[8].Value = model.Brandid;
                // A null SpecInfo is stored as an empty string.
                if (model.SpecInfo == null)
                {
                    // A SqlParameter whose Value is null is not sent, which would make the
                    // parameterized insert fail, so the empty string keeps the statement valid.
                    parameters[9].Value = "";

                }
                else
                {
                    parameters[9].Value = model.SpecInfo;
                }
                parameters[10].Value = model.ShowImg;
                parameters[11].Value = model.DiscountPrice;
                parameters[12].Value = model.ShopPrice;
                parameters[13].Value = model.CostPrice;
                parameters[14].Value = model.MarketPrice;
                parameters[15].Value = model.VipPrice;
                parameters[16].Value = model.Weight;
                // IsDistr is a bool bound as bit, and Type and CommissionMode go in as TinyInt, so
                // they must be within 0 to 255.
                parameters[17].Value = model.IsReview;
                parameters[18].Value = model.RealCount;
                parameters[19].Value = model.BuyCount;
                parameters[20].Value = model.SendCount;
                parameters[21].Value = model.Type;
                parameters[22].Value = model.CommissionMode;
                parameters[23].Value = model.IsDistr;
                parameters[24].Value = model.CommissionLev1;
                parameters[25].Value = model.CommissionLev2;
                parameters[26].Value = model.CommissionLev3;
                parameters[27].Value = model.BonusLev1;
                parameters[28].Value = model.BonusLev2;
                parameters[29].Value = model.BonusLev3;
                parameters[30].Value = model.AddTime;
                // A null SkuCode is stored as an empty string. Stock logic checks for an empty
                // string to decide between SKU stock and product stock.
                if (model.SkuCode == null)
                {
                    parameters[31].Value = "";
                }
                else
                {
                    parameters[31].Value = model.SkuCode;
                }
                // OrderPState and OrderChangeCount are inserted as given; nothing in this builder
                // sets a starting value for them.
                parameters[32].Value = model.OrderPState;
                parameters[33].Value = model.OrderChangeCount;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);


            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 选中购物车下单
        /// </summary>
        /// <param name="model"></param>
        /// <param name="RecordCodelist"></param>
        /// <param name="osn"></param>
        /// <param name="SiteID"></param>
        /// <param name="orderlist"></param>
        /// <param name="oamodel"></param>
        /// <returns></returns>
        public int SelectedShoppingCarPay(OrdersModel model, string RecordCodelist, string osn, int SiteID, List<OrderDetailsModel> orderlist, OrderActionsModel oamodel, ref bool IsOver)
        {
            // Turns the cart rows named in RecordCodelist into an order. In one transaction it
            // inserts the order, marks those cart rows through OrderProductsDAL, inserts each item
            // in orderlist, lowers stock per item when PayMode is 0, then writes oamodel as the
            // action and commits only if no step has set flag. IsOver is passed by reference into
            // the stock calls, so the caller sees the last value they set. Unlike the other
            // workflows in this class, each step here checks the affected row count.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    int ret = 0;

                    cmd.Parameters.Clear();
                    Instance.AddOrderTrans(ref cmd, model);
                    ret = cmd.ExecuteNonQuery();
                    // ExecuteNonQuery returns rows affected, so 0 means nothing was inserted and
                    // the order is abandoned.
                    if (ret <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        ////更新购物车状态 0正常下单 1 已删除
                        cmd.Parameters.Clear();
                        // The cart rows named in RecordCodelist are marked deleted inside the same
                        // transaction as the order insert, so if the order rolls back the cart is
                        // left as it was.
                        OrderProductsDAL.Instance.DeleteRCode(ref cmd, RecordCodelist, SiteID);
                        // DeleteRCode built this statement on cmd; 0 rows affected means none of
                        // the listed cart rows were changed, and the order is abandoned.
                        ret = cmd.ExecuteNonQuery();

                        if (ret <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }
                        else
                        {
                            // Each item row is inserted on its own. A failed insert does not break
                            // the loop, so later items still run after the rollback.
                            foreach (OrderDetailsModel item in orderlist)
                            {
                                cmd.Parameters.Clear();
                                // OrderDetailsDAL.Add builds each item's insert on the shared
                                // command, so every item row joins this transaction.
                                OrderDetailsDAL.Instance.Add(ref cmd, item);
                                ret = cmd.ExecuteNonQuery();

                                if (ret <= 0)
                                {
                                    tx.Rollback();
                                    tx = null;
                                    flag = -6;
                                }
                                else
                                {
                                    if (model.PayMode == 0)
                                    {
                                        // A SKU code that is null or empty sends the item down the
                                        // product-total branch instead.
                                        if (!ReferenceEquals(item.SkuCode, null) && item.SkuCode != "")
                                        {
                                            // Stock is lowered using RealCount and IsShow true
                                            // here, while AddOrder uses BuyCount and false. A
                                            // failed update, or IsOver set to true, rolls back the
                                            // whole order.
                                            if (!ProductsDAL.Instance.TransUpdateAllStore(SiteID, item.RealCount, item.SkuCode, item.PCode, 2, true, ref IsOver) || IsOver == true)
                                            {
                                                tx.Rollback();
                                                tx = null;
                                                flag = -6;
                                                // break leaves the item loop, so items after the
                                                // failing one are neither inserted nor have their
                                                // stock changed.
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            cmd.Parameters.Clear();
                                            if (!ProductsDAL.Instance.TransUpdateStore(SiteID, item.RealCount, item.PCode, true, 2, ref IsOver) || IsOver == true)
                                            {
                                                tx.Rollback();
                                                tx = null;
                                                flag = -6;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // This action row is written even after a rollback above. The command then
                        // has no live transaction, so the insert may fail and jump to the catch
                        // with -10.
                        cmd.Parameters.Clear();
                        Instance.AddOrderActionsTrans(ref cmd, oamodel);
                        ret = cmd.ExecuteNonQuery();
                    }

                    // Commit happens only while flag is still 0. If any step set -6 and rolled
                    // back, the finally block finds tx null and does not roll back a second time.
                    if (flag == 0)
                    {
                        tx.Commit();
                        tx = null;
                        flag = 1;
                    }
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return flag;
        }
        /// <summary>
        /// 选中购物车下单,修改RecordCode,OSN
        /// </summary>
        /// <returns></returns>
        public void UpdateShoppingCarTrans(ref SqlCommand cmd, string RecordCodelist, string osn, int siteid)
        {
            // Builds an update that sets OSN and ModTime on the OrderProducts rows whose
            // RecordCode is in the comma-separated list. Unlike the Orders tables, the table name
            // has no GetKu part, only the prefix and the site's table number.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // A null list becomes one empty code. Each comma-separated code gets its own
                // parameter, @RecordCode0, @RecordCode1 and so on, so the values are never spliced
                // into the SQL.
                string[] codes = (RecordCodelist ?? "").Split(',');
                List<string> codeNames = new List<string>();
                // An empty entry, as in "A1,,B2", still gets its own parameter, and that parameter
                // holds an empty string.
                for (int i = 0; i < codes.Length; i++)
                {
                    codeNames.Add("@RecordCode" + i);
                }
                strSql.AppendFormat("update {0}OrderProducts{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteid));
                strSql.Append("OSN=@OSN,");
                strSql.Append("ModTime=@ModTime");
                // For the list "A1,B2" the clause becomes where RecordCode in
                // (@RecordCode0,@RecordCode1), with one parameter for each code.
                strSql.AppendFormat(" where RecordCode in ({0}) ", string.Join(",", codeNames));

                SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = osn;
                // ModTime is the local time when the command is built, not when it runs.
                parameters[1].Value = DateTime.Now;



                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                // The code parameters are added after the fixed ones, named from codeNames, so
                // every placeholder in the IN list has a value.
                for (int i = 0; i < codes.Length; i++)
                {
                    SqlParameter codeParameter = new SqlParameter(codeNames[i], SqlDbType.NVarChar, 30);
                    // Spaces and single quotes around each code are removed, so input such as
                    // 'A1','B2' matches A1 and B2.
                    codeParameter.Value = codes[i].Trim().Trim('\'');
                    cmd.Parameters.Add(codeParameter);
                }


            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        #region 订单关闭相关（修改订单实付金额，更改订单状态，更改订单状态和返还积分和余额，优惠券，拆红包）

        /// <summary>
        /// 修改订单实付金额
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="osn"></param>
        /// <param name="siteid"></param>
        public void UpdatePayFee(ref SqlCommand cmd, string osn, int siteid, decimal money,decimal BonusLev1, decimal BonusLev2, decimal BonusLev3)
        {
            // Builds an update that lowers an order's PayFee and its three commission levels.
            // money is taken from PayFee and BonusLev1 to BonusLev3 are taken from CommissionLev1
            // to CommissionLev3; for example PayFee 100.00 with money 37.50 leaves 62.50.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The year database is taken from the OSN. The amounts are subtracted from what is
                // already in the row, so running this twice for the same item lowers PayFee and
                // the commissions twice.
                strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteid), ConfigHelper.GetKu(Convert.ToInt32(osn.Substring(9, 4))));
                strSql.Append("PayFee=PayFee-@PayFee,");
                strSql.Append("CommissionLev1=CommissionLev1-@CommissionLev1,");
                strSql.Append("CommissionLev2=CommissionLev2-@CommissionLev2,");
                strSql.Append("CommissionLev3=CommissionLev3-@CommissionLev3,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where siteid=@SiteID and OSN=@OSN ");

                SqlParameter[] parameters = {
					new SqlParameter("@PayFee", SqlDbType.Decimal,9),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
                    new SqlParameter("@CommissionLev1", SqlDbType.Decimal,9),
                    new SqlParameter("@CommissionLev2", SqlDbType.Decimal,9),
                    new SqlParameter("@CommissionLev3", SqlDbType.Decimal,9)};
                // Values follow the array order: money, the current time, the site, the OSN, then
                // the three bonus amounts.
                parameters[0].Value = money;
                parameters[1].Value = System.DateTime.Now;
                parameters[2].Value = siteid;
                parameters[3].Value = osn;
                parameters[4].Value = BonusLev1;
                parameters[5].Value = BonusLev2;
                parameters[6].Value = BonusLev3;



                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 支付宝支付完成，修改订单状态
        /// </summary>
        /// <param name="OSN"></param>
        /// <param name="OrderState"></param>
        /// <returns></returns>
        public int UpdateOrderStatus(string OSN, int SiteID, int OrderState, decimal payfree, OrderActionsModel model)
        {
            // Sets an order to a new state and writes an action row in one transaction. When the
            // new state is Completed it also reads the order back through the same command, adds
            // payfree to the buyer's PayBalance through UpdateUserPayBalance, and raises each
            // item's sale count through ProductsDAL. flag is set to 1 after Commit, -6 by a failed
            // step and -10 in the catch.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    object returnvalue = null;
                    cmd.Parameters.Clear();

                    ////////修改订单状态
                    Instance.UpdateOrderStatusTrans(ref cmd, OSN, SiteID, OrderState);
                    returnvalue = cmd.ExecuteNonQuery();
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        // Only the Completed state starts the balance and sale count steps; every
                        // other state goes straight to the action row.
                        if (OrderState == (int)EvmeRia.Core.OrderState.Completed)
                        {
                            cmd.Parameters.Clear();
                            // This read reuses the transaction command, so it sees the state
                            // update made just above, which has not been committed yet.
                            OrdersModel orderInfo = Instance.GetModel(ref cmd, OSN, SiteID);
                            // The ref-cmd GetModel gives back an empty model rather than null, so
                            // this branch runs even when the read found no row.
                            if (orderInfo != null)
                            {

                                // usercode comes from the row read back inside this transaction.
                                string usercode = orderInfo.UserCode;

                                // The balance update commits on its own connection. The
                                // tx.Rollback below does not undo it.
                                if (!OrdersDAL.Instance.UpdateUserPayBalance(SiteID, usercode, payfree))
                                {
                                    tx.Rollback();
                                    tx = null;
                                    flag = -6;
                                }
                                if (orderInfo.DistroId3 != "" && orderInfo.CommissionLev3 > 0)
                                {
                                    cmd.Parameters.Clear();
                                }
                            }

                            /////////////////////修改商品的购买总数量
                            List<OrderDetailsModel> pmlist = OrderDetailsDAL.Instance.GetProductsbyOSN(OSN, SiteID);
                            // A null list skips the sale count loop without setting flag.
                            if (pmlist != null)
                            {
                                foreach (OrderDetailsModel item in pmlist)
                                {
                                    /////////修改商品的购买总数量
                                    cmd.Parameters.Clear();
                                    // UpdateSaleCountTrans also takes no command; each call gets
                                    // the product code and that item's BuyCount.
                                    bool isTrue = ProductsDAL.Instance.UpdateSaleCountTrans(SiteID, item.PCode, item.BuyCount);
                                    if (!isTrue)
                                    {
                                        tx.Rollback();
                                        tx = null;
                                        flag = -6;
                                        // break stops at the first failed sale count update, so
                                        // later items are not updated.
                                        break;
                                    }

                                }
                            }
                        }

                        ////////////////////////////保存订单动作
                        cmd.Parameters.Clear();
                        // The action row is written for every state, after the Completed steps.
                        Instance.AddOrderActionsTrans(ref cmd, model);
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }

                    }
                    // This Commit runs even after an earlier branch has rolled back and set tx to
                    // null. In that case it throws, and the caller gets -10 rather than -6.
                    tx.Commit();
                    tx = null;
                    flag = 1;
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return flag;
        }
        /// <summary>
        /// 支付宝支付完成，修改订单状态
        /// </summary>
        /// <returns></returns>
        public void UpdateOrderStatusTrans(ref SqlCommand cmd, string OSN, int SiteID, int OrderState)
        {
            // Builds the update that sets OrderState and ModTime for one order; UpdateOrderStatus
            // and UpdaterOrderStatusAndUpdateLessStock both use it.
            StringBuilder strSql = new StringBuilder();
            // The table name is built from three parts: the per-year database prefix from GetKu,
            // the configured table prefix, and the per-site table number. The year is read from
            // characters 9 to 12 of the OSN, so an OSN shorter than 13 characters throws
            // ArgumentOutOfRangeException, and non-digits there throw FormatException.
            strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9, 4))));
            strSql.Append("OrderState=@OrderState,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");

            SqlParameter[] parameters = {
					new SqlParameter("@OrderState", SqlDbType.TinyInt,1),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            // OrderState is bound as TinyInt, so it must lie between 0 and 255.
            parameters[0].Value = OrderState;
            parameters[1].Value = System.DateTime.Now;
            parameters[2].Value = OSN;
            parameters[3].Value = SiteID;
            // The SQL text and values are logged on every call, before the command is assigned.
            AooFu.Tools.Log.Info("strsql=" + strSql.ToString() + ",OrderState=" + OrderState + ",siteid=" + SiteID + ",OSN=" + OSN);
            // Only the command assignment sits inside this try. Building the table name and
            // parameters happens above it, so an OSN that cannot be parsed throws straight into
            // the calling workflow, whose catch sets -10.
            try
            {
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 将订单如果是已发货状态或者完成交易状态修改成交易关闭状态，退还优惠券，订单商品退款
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="OSN"></param>
        /// <param name="SiteID"></param>
        public void UpdateStatusMoney(ref SqlCommand cmd, string OSN, int SiteID, int OrderState, decimal returnmoney1, decimal returnmoney2, decimal returnmoney3)
        {
            // Builds an update that sets OrderState and subtracts three amounts from
            // CommissionLev1 to CommissionLev3. The table name is built outside the try, so a bad
            // OSN throws into the caller.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9, 4))));
            strSql.Append("OrderState=@OrderState,");
            // For example CommissionLev1 10.00 with returnmoney1 4.00 leaves 6.00.
            strSql.Append("CommissionLev1=CommissionLev1-@returnmoney1,");
            strSql.Append("CommissionLev2=CommissionLev2-@returnmoney2,");
            strSql.Append("CommissionLev3=CommissionLev3-@returnmoney3,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");

            SqlParameter[] parameters = {
					new SqlParameter("@OrderState", SqlDbType.TinyInt,1),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@returnmoney1", SqlDbType.Decimal,9),
                    new SqlParameter("@returnmoney2", SqlDbType.Decimal,9),
                    new SqlParameter("@returnmoney3", SqlDbType.Decimal,9)};
            parameters[0].Value = OrderState;
            parameters[1].Value = System.DateTime.Now;
            parameters[2].Value = OSN;
            parameters[3].Value = SiteID;
            parameters[4].Value = returnmoney1;
            parameters[5].Value = returnmoney2;
            parameters[6].Value = returnmoney3;
            try
            {
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 获取订单详情列表，主要用于订单详情
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="osn"></param>
        /// <returns></returns>
        public DataTable GetOrderProcuctListByOsn(int siteId, string osn)
        {
            // Returns the item rows of one order from the OrderProducts table in the year database
            // taken from the OSN, so the OSN has to meet the same length and digit rule as the
            // order reads.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(@"select RecordCode,AgentsId,SiteID,OSN,UserCode,PCode,Name,CateId,Brandid,SpecInfo,ShowImg,DiscountPrice,ShopPrice,CostPrice,MarketPrice,VipPrice,Weight,IsReview,RealCount
                                ,BuyCount,SendCount,Type,CommissionMode,IsDistr,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3
                                ,AddTime,ModTime from {2}{0}OrderProducts{1} "
              , ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId), ConfigHelper.GetKu(Convert.ToInt32(osn.Substring(9, 4))));
            strSql.Append(" where SiteID=@SiteID and OSN=@OSN ");
            // Size is ignored for fixed-length types such as Int, so the 8 here has the same
            // effect as the 4 used elsewhere.
            SqlParameter[] parameters = {
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)			};
            parameters[0].Value = osn;
            parameters[1].Value = siteId;
            // ExecuteDataTable runs on its own connection to OrderConnectString, outside any
            // workflow transaction.
            DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);

            // Callers get an empty DataTable rather than null when the order has no items.
            if (dt.Rows.Count > 0)
            {
                return dt;
            }
            else
            {
                // A new DataTable has no columns, so callers cannot read column names from the
                // empty result either.
                dt = new DataTable();
                return dt;
            }
        }
        /// <summary>
        /// 发货操作
        /// </summary>
        /// <param name="OSN"></param>
        /// <param name="SiteID"></param>
        /// <param name="OrderState"></param>
        /// <param name="ShipSN"></param>
        /// <param name="ShipSystemName"></param>
        /// <param name="ShipFriendName"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public int SendDelivery(string OSN, int SiteID, int OrderState, string ShipSN, string ShipSystemName, string ShipFriendName, OrderActionsModel model)
        {


            // Records a shipment: in one transaction it sets the order's state and shipping
            // fields, then writes the action row. flag is set to 1 after Commit, -6 when a step
            // rolls back and -10 when an exception is caught.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    object returnvalue = null;
                    cmd.Parameters.Clear();

                    ////////修改订单状态
                    Instance.SendDeliveryTrans(ref cmd, OSN, SiteID, OrderState, ShipSN, ShipSystemName, ShipFriendName);
                    returnvalue = cmd.ExecuteNonQuery();
                    // As in the other writers, a row count of 0 still counts as success, so a
                    // wrong OSN writes only the action row.
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        ////////////////////////////保存订单动作
                        cmd.Parameters.Clear();
                        Instance.AddOrderActionsTrans(ref cmd, model);
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }
                    }
                    tx.Commit();
                    tx = null;
                    flag = 1;
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return flag;
        }
        /// <summary>
        /// 发货操作
        /// </summary>
        /// <returns></returns>
        public void SendDeliveryTrans(ref SqlCommand cmd, string OSN, int SiteID, int OrderState, string ShipSN, string ShipSystemName, string ShipFriendName)
        {

            // Builds the update that sets the state, the shipment code, both carrier names,
            // DistributionTime and ModTime for one order. Only the command assignment is inside
            // the try, so a bad OSN throws into SendDelivery.
            StringBuilder strSql = new StringBuilder();

            strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9, 4))));
            strSql.Append("OrderState=@OrderState,");
            strSql.Append("ShipSN=@ShipSN,");
            strSql.Append("ShipSystemName=@ShipSystemName,");
            strSql.Append("ShipFriendName=@ShipFriendName,");
            strSql.Append("DistributionTime=@DistributionTime,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");

            SqlParameter[] parameters = {
					new SqlParameter("@OrderState", SqlDbType.TinyInt,1),
                    new SqlParameter("@ShipSN", SqlDbType.NVarChar,30),
					new SqlParameter("@ShipSystemName", SqlDbType.NVarChar,30),
                    new SqlParameter("@ShipFriendName", SqlDbType.NVarChar,30),
					new SqlParameter("@DistributionTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
            parameters[0].Value = OrderState;
            parameters[1].Value = ShipSN;
            parameters[2].Value = ShipSystemName;
            parameters[3].Value = ShipFriendName;
            // DistributionTime is sent as DateTime although the insert defines the column as
            // NVarChar(50). SQL Server converts the value when it is stored.
            parameters[4].Value = System.DateTime.Now;
            parameters[5].Value = System.DateTime.Now;
            parameters[6].Value = OSN;
            parameters[7].Value = SiteID;
            try
            {
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 修改订单地址以及动作
        /// </summary>
        /// <param name="OSN"></param>
        /// <param name="SiteID"></param>
        /// <param name="Consignee"></param>
        /// <param name="Mobile"></param>
        /// <param name="Address"></param>
        /// <param name="Regioncode"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpdateOrderAddress(string OSN, int SiteID, string Consignee, string Mobile, string Address, string Regioncode, OrderActionsModel model)
        {


            // Changes the delivery details of an order and writes the action row in one
            // transaction, with the same result codes as SendDelivery.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    object returnvalue = null;
                    cmd.Parameters.Clear();

                    ////////修改订单状态
                    Instance.UpdateOrderAddressTrans(ref cmd, OSN, SiteID, Consignee, Mobile, Address, Regioncode);
                    returnvalue = cmd.ExecuteNonQuery();
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        ////////////////////////////保存订单动作
                        cmd.Parameters.Clear();
                        Instance.AddOrderActionsTrans(ref cmd, model);
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }
                    }
                    tx.Commit();
                    tx = null;
                    flag = 1;
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return flag;
        }
        /// <summary>
        /// 修改订单地址
        /// </summary>
        /// <returns></returns>
        public void UpdateOrderAddressTrans(ref SqlCommand cmd, string OSN, int SiteID, string Consignee, string Mobile, string Address, string Regioncode)
        {

            // Builds the update for consignee, mobile, address and region code. Here the whole
            // build is inside the try, so a bad OSN is logged and cmd keeps what it held before
            // the call.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9, 4))));
                strSql.Append("Consignee=@Consignee,");
                strSql.Append("Mobile=@Mobile,");
                strSql.Append("Address=@Address,");
                strSql.Append("Regioncode=@Regioncode,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");

                SqlParameter[] parameters = {
					new SqlParameter("@Consignee", SqlDbType.NVarChar,30),
                    new SqlParameter("@Mobile", SqlDbType.NVarChar,30),
					new SqlParameter("@Address", SqlDbType.NVarChar,150),
                     new SqlParameter("@Regioncode", SqlDbType.NVarChar,30),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = Consignee;
                parameters[1].Value = Mobile;
                parameters[2].Value = Address;
                parameters[3].Value = Regioncode;
                parameters[4].Value = System.DateTime.Now;
                parameters[5].Value = OSN;
                parameters[6].Value = SiteID;


                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }

        }
        /// <summary>
        /// 修改订单备注
        /// </summary>
        /// <param name="OSN"></param>
        /// <param name="SiteID"></param>
        /// <param name="Note"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public int UpdateOrderNote(string OSN, int SiteID, string Note, OrderActionsModel model)
        {


            // Replaces the buyer remark of an order and writes the action row in one transaction,
            // with the same result codes as the other workflows.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    object returnvalue = null;
                    cmd.Parameters.Clear();

                    ////////修改订单状态
                    Instance.UpdateOrderNoteTrans(ref cmd, OSN, SiteID, Note);
                    returnvalue = cmd.ExecuteNonQuery();
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        ////////////////////////////保存订单动作
                        cmd.Parameters.Clear();
                        Instance.AddOrderActionsTrans(ref cmd, model);
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }
                    }
                    tx.Commit();
                    tx = null;
                    flag = 1;
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return flag;
        }
        /// <summary>
        /// 添加订单动作
        /// </summary>
        /// <returns></returns>
        public void AddOrderActionsTrans(ref SqlCommand cmd, OrderActionsModel model)
        {

            // Builds the insert for one action row. OrderActions is named from only the table
            // prefix and the site's table number, with no year part, and every workflow in this
            // class calls this builder as its last step.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}OrderActions{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
                strSql.Append("ACode,AgentsId,SiteID,OSN,RealName,ExpressNo,ExpressName,ActionType,ActionDes,ActionTime)");
                strSql.Append(" values (");
                strSql.Append("@ACode,@AgentsId,@SiteID,@OSN,@RealName,@ExpressNo,@ExpressName,@ActionType,@ActionDes,@ActionTime)");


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
                // ACode is the action's own code; AddOrder fills it through CodeHelper.
                parameters[0].Value = model.ACode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.OSN;
                parameters[4].Value = model.RealName;
                parameters[5].Value = model.ExpressNo;
                parameters[6].Value = model.ExpressName;
                // ActionType is bound as TinyInt, so it must be within 0 to 255.
                parameters[7].Value = model.ActionType;
                parameters[8].Value = model.ActionDes;
                parameters[9].Value = model.ActionTime;



                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }

        }

        /// <summary>
        /// 修改订单备注
        /// </summary>
        /// <returns></returns>
        public void UpdateOrderNoteTrans(ref SqlCommand cmd, string OSN, int SiteID, string Note)
        {

            // Builds the update that overwrites Buyerremark with Note for one order and stamps
            // ModTime.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // As in the other order updates, the GetKu database prefix picks the year-based
                // database from the OSN.
                strSql.AppendFormat("update {2}{0}Orders{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), ConfigHelper.GetKu(Convert.ToInt32(OSN.Substring(9, 4))));
                strSql.Append("Buyerremark=@Buyerremark,");
                strSql.Append("ModTime=@ModTime ");
                strSql.Append(" where OSN=@OSN and SiteID=@SiteID ");

                SqlParameter[] parameters = {
					new SqlParameter("@Buyerremark", SqlDbType.NVarChar,30),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@OSN", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = Note;
                parameters[1].Value = System.DateTime.Now;
                parameters[2].Value = OSN;
                parameters[3].Value = SiteID;


                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
            }

        }

        /// <summary>
        /// 根据用户编号得到用户订单列表，用户订单列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="userCode"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="record"></param>
        /// <returns></returns>
        public DataTable GetOrderListByUserCode(int siteId, string userCode, int pageSize, int pageIndex, ref int record, int Year)
        {
            // Year picks the database through GetKu, so a listing covers only one year's orders.
            string tablename = string.Format("{2}{0}Orders{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId), ConfigHelper.GetKu(Year));
            // Pages through one user's orders for a single year. string1 is the column list,
            // string2 the filter and the two order-by clauses go with pageSize and pageIndex to
            // FYHelper.GetPageList3, which also receives record by reference.
            string string1 = " OSN,SiteID,UserCode,OrderState,Consignee,ProductAmount,OrderAmount,SurplusMoney,AddTime ";
            // The filter starts as 1=1 so each condition can be appended with and; for site 5 and
            // user code ab'c it ends as 1=1 and SiteId=5 and UserCode='ab''c'.
            string string2 = " 1=1 ";
            // UserCode is embedded in the filter text because FYHelper takes a raw where clause.
            // Doubling single quotes keeps it inside the string literal. siteId is an int.
            string2 += string.Format(" and SiteId={0} and UserCode='{1}'", siteId, (userCode ?? "").Replace("'", "''"));
            string cmdOrderby = "order by AddTime desc";
            string cmdOrderbyDesc = "order by OSN desc";
            try
            {
                string connectstring = ConfigHelper.GetRDBSConfig().OrderConnectString;
                // The helper gets the full routed table name and runs on OrderConnectString.
                DataTable dt = FYHelper.GetPageList3(connectstring, tablename, string1, string2, cmdOrderby, cmdOrderbyDesc, pageSize, pageIndex, ref record);

                return dt;
            }
            catch (Exception E)
            {

                AooFu.Tools.Log.Error(E, GetType().ToString() + E.ToString());
                // `throw E` resets the stack trace to this method. The full trace is in the log
                // written just above.
                throw E;
            }

        }

        /// <summary>
        /// 订单状态失败改成创建成功并修改库存
        /// </summary>
        /// <param name="OSN"></param>
        /// <param name="SiteID"></param>
        /// <param name="OrderState"></param>
        /// <param name="orderlist"></param>
        /// <param name="model"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public int UpdaterOrderStatusAndUpdateLessStock(string OSN, int SiteID, int OrderState, List<OrderDetailsModel> orderlist, int type, bool IsShow, OrderActionsModel model, ref bool flag)
        {
            // Moves an order to a new state and lowers stock for every item in one transaction,
            // then writes the action row. type and IsShow are passed to ProductsDAL unchanged, and
            // flag returns by reference the overflow value the stock calls set. ret is set to 1
            // after Commit, -6 by a failed step and -10 in the catch.
            int ret = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    // The OSN is logged at the start so the stock log lines below can be matched
                    // to this order.
                    AooFu.Tools.Log.Info("微信支付完成修改订单状态：OSN--" + OSN);
                    object returnvalue = null;
                    cmd.Parameters.Clear();
                    ////////修改订单状态为正常
                    Instance.UpdateOrderStatusTrans(ref cmd, OSN, SiteID, OrderState);
                    returnvalue = cmd.ExecuteNonQuery();
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        ret = -6;
                    }
                    else
                    {
                        // Stock failures here do not roll back the transaction; they only append a
                        // note to the action text. flag is shared by reference across every item.
                        foreach (OrderDetailsModel item in orderlist)
                        {
                            // Each item logs its RecordCode before its stock change.
                            AooFu.Tools.Log.Info("修改库存开始RecordCode:" + item.RecordCode);

                            if (TypeHelper.To_String(item.SkuCode, "") != "")
                            {
                                // The caller chooses type and IsShow here; other callers hard-code
                                // them, such as 2 with false or true.
                                if (!ProductsDAL.Instance.TransUpdateAllStore(SiteID, item.BuyCount, item.SkuCode, item.PCode, type, IsShow, ref flag) || flag == true)
                                {
                                    AooFu.Tools.Log.Info("(商品[" + item.Name + item.SkuCode + "]库存已下单" + item.BuyCount + "件,修改库存失败请核对库存)");
                                    model.ActionDes = model.ActionDes + ",(商品[" + item.Name + item.SkuCode + "]库存已下单" + item.BuyCount + "件,修改库存失败请核对库存)";
                                }
                            }
                            else
                            {
                                // The command is cleared before each TransUpdateStore, just as in
                                // the other callers, even though TransUpdateStore does not take
                                // cmd.
                                cmd.Parameters.Clear();
                                if (!ProductsDAL.Instance.TransUpdateStore(SiteID, item.BuyCount, item.PCode, IsShow, type, ref flag) || flag == true)
                                {
                                    AooFu.Tools.Log.Info("(商品[" + item.Name + item.SkuCode + "]库存已下单" + item.BuyCount + "件,修改库存失败请核对库存)");
                                    model.ActionDes = model.ActionDes + ",(商品[" + item.Name + item.PCode + "]库存已下单" + item.BuyCount + "件,修改库存失败请核对库存)";
                                }
                            }
                        }
                        cmd.Parameters.Clear();
                        // The action row now carries any stock notes added in the loop.
                        Instance.AddOrderActionsTrans(ref cmd, model);
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            ret = -6;
                        }
                    }
                    tx.Commit();
                    tx = null;
                    ret = 1;
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    ret = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return ret;

        }
        /// <summary>
        /// 申请换货或退货，订单退货数量,单个退货商品
        /// </summary>
        /// <param name="OSN"></param>
        /// <param name="ReCode"></param>
        /// <param name="OrderState"></param>
        /// <param name="model"></param>
        /// <param name="SiteID"></param>
        /// <param name="detailModel"></param>
        /// <returns></returns>
        public int ReturnOrderProduct(string OSN, string ReCode, int OrderState, OrderActionsModel model, int SiteID, OrderDetailsModel detailModel)
        {
            // Records a return or exchange of one item. In one transaction it updates SKU and
            // product stock by the item's BuyCount, sets the item's state, and for the Cancelled
            // state takes the item's share off the order. When no return is left open it moves the
            // order to 240 and then 140, raises sale counts, adds PayFee to the buyer's balance
            // and may set up commissions, and it ends by writing the action row.
            int flag = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().OrderConnectString;
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = tx;
                try
                {
                    object returnvalue = null;
                    #region 更新商品库存


                    // A null detailModel skips the stock update, but detailModel is still used below when
                    // OrderState is 200.
                    if (detailModel != null)
                    {
                        ProductsModel promodel = null;
                        ProductSkusModel skumodel = null;
                        // The product and its SKU are read without this command, before any write
                        // in this transaction.
                        promodel = ProductsDAL.Instance.GetModel(detailModel.PCode, SiteID);
                        skumodel = ProductSkusDAL.Instance.GetModel(detailModel.PCode, detailModel.SkuCode, SiteID);
                        // Without a product row the stock steps are skipped, but the item state
                        // update below still runs.
                        if (promodel != null)
                        {
                            #region 更新商品库存
                            // The product's current warning flag and state are the starting
                            // values; the checks below may change both.
                            bool iswarring = promodel.ISWarring;
                            int sta = promodel.State;
                            // When all stock is being returned this way (StoreAllNumber equal to
                            // BuyCount), the state becomes 2. A product that was already in state
                            // 2 goes back to 1.
                            if (promodel.StoreAllNumber - detailModel.BuyCount == 0)
                            {
                                // For example StoreAllNumber 5 and BuyCount 5 give 0 and state 2;
                                // StoreAllNumber 8 and BuyCount 3 on a product in state 2 give
                                // state 1.
                                sta = 2;
                            }
                            else if (sta == 2)
                            {
                                sta = 1;
                            }
                            // The warning flag is set when the remaining stock is at or below
                            // WarnStore. When there is a SKU, its LimitNumber check replaces the
                            // product's result.
                            if ((promodel.StoreAllNumber - detailModel.BuyCount) > promodel.WarnStore)
                            {
                                // For example StoreAllNumber 10, BuyCount 3 and WarnStore 5 leave
                                // 7, above 5, so no warning; with WarnStore 7 the result 7 is not
                                // above it, so the warning is set.
                                iswarring = false;
                            }
                            else
                            {
                                iswarring = true;
                            }
                            if (skumodel != null)
                            {
                                // For example StoreNumber 4, BuyCount 1 and LimitNumber 3 leave 3,
                                // which is not above 3, so the warning is set even when the
                                // product check cleared it.
                                if ((skumodel.StoreNumber - detailModel.BuyCount) > skumodel.LimitNumber)
                                {
                                    iswarring = false;
                                }
                                else
                                {
                                    iswarring = true;
                                }
                            }

                            //单个属性库存
                            if (TypeHelper.To_String(detailModel.SkuCode, "") != "")
                            {
                                cmd.Parameters.Clear();
                                // For a SKU item, SKU stock is changed first and the product total
                                // second, with the same sta and iswarring values worked out above.
                                bool success = ProductSkusDAL.Instance.UpdateStoreTrans(SiteID, detailModel.BuyCount, detailModel.SkuCode, detailModel.PCode, 1);
                                // A failed SKU update rolls back and skips the product total
                                // update.
                                if (!success)
                                {
                                    tx.Rollback();
                                    tx = null;
                                    flag = -6;
                                }
                                else
                                {
                                    cmd.Parameters.Clear();
                                    success = ProductsDAL.Instance.UpdateAllStoreTrans(SiteID, detailModel.BuyCount, detailModel.PCode, 1, sta, iswarring);
                                    if (!success)
                                    {
                                        tx.Rollback();
                                        tx = null;
                                        flag = -6;
                                    }
                                }
                            }
                            else
                            {
                                //更新总库存
                                cmd.Parameters.Clear();
                                // An item without a SKU changes only the product total, with the
                                // same sta and iswarring values.
                                bool success = ProductsDAL.Instance.UpdateAllStoreTrans(SiteID, detailModel.BuyCount, detailModel.PCode, 1, sta, iswarring);
                                if (!success)
                                {
                                    tx.Rollback();
                                    tx = null;
                                    flag = -6;
                                }
                            }
                            #endregion
                        }
                    }

                    cmd.Parameters.Clear();
                    // The item named by ReCode gets OrderState as its own state, whether or not
                    // the stock steps above ran.
                    OrderDetailsDAL.Instance.UpdateOrderProductsProductState(ref cmd, ReCode, SiteID, OrderState, OSN);
                    returnvalue = cmd.ExecuteNonQuery();
                    if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                    {
                        tx.Rollback();
                        tx = null;
                        flag = -6;
                    }
                    else
                    {
                        #region 判断是不是都退款完成了，如果是退成功了，为退款状态则修改订单状态
                        // State 200 takes this item's share off the order's PayFee and its three
                        // commission levels.
                        if (OrderState == (int)EvmeRia.Core.OrderState.Cancelled)
                        {
                            ////修改订单支付金额
                            cmd.Parameters.Clear();
                            // Each amount is the unit value times BuyCount. For example, VipPrice
                            // 12.50 with BuyCount 3 removes 37.50 from PayFee. BonusLev1 2.00 with
                            // BuyCount 3 removes 6.00 from CommissionLev1.
                            OrdersDAL.Instance.UpdatePayFee(ref cmd, OSN, SiteID, detailModel.VipPrice * detailModel.BuyCount, detailModel.BonusLev1 * detailModel.BuyCount, detailModel.BonusLev2 * detailModel.BuyCount, detailModel.BonusLev3 * detailModel.BuyCount);
                            returnvalue = cmd.ExecuteNonQuery();
                            if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                            {
                                tx.Rollback();
                                tx = null;
                                flag = -6;
                            }
                        }


                        cmd.Parameters.Clear();
                        // GetNotOKReturn counts the items whose return has not finished. Only when
                        // that count is 0 does the order move on through states 240 and then 140,
                        // and only then are the balance and commissions applied.
                        OrderDetailsDAL.Instance.GetNotOKReturn(ref cmd, OSN, SiteID);
                        // ExecuteScalar gives the first column of the first row, and ObjectToInt
                        // turns it into the count tested here.
                        returnvalue = cmd.ExecuteScalar();
                        if (TypeHelper.ObjectToInt(returnvalue) == 0)
                        {
                            ////退款成功则修改订单状态
                            cmd.Parameters.Clear();
                            // The same order is written twice in a row. The second write, to 140,
                            // leaves state 140 in the row. Passing zero amounts leaves the
                            // commission columns unchanged.
                            OrdersDAL.Instance.UpdateStatusMoney(ref cmd, OSN, SiteID, 240, 0, 0, 0);
                            returnvalue = cmd.ExecuteNonQuery();
                            if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                            {
                                tx.Rollback();
                                tx = null;
                                flag = -6;
                            }
                            else
                            {
                                cmd.Parameters.Clear();
                                OrdersDAL.Instance.UpdateStatusMoney(ref cmd, OSN, SiteID, 140, 0, 0, 0);
                                returnvalue = cmd.ExecuteNonQuery();
                                if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                                {
                                    tx.Rollback();
                                    tx = null;
                                    flag = -6;
                                }
                                ///////修改商品的购买总数量
                                cmd.Parameters.Clear();
                                // GetOKProductsbyOSN takes the command, so this list is read
                                // inside the transaction.
                                List<OrderDetailsModel> pmlist = OrderDetailsDAL.Instance.GetOKProductsbyOSN(ref cmd, OSN, SiteID);
                                if (pmlist != null)
                                {
                                    foreach (OrderDetailsModel item in pmlist)
                                    {
                                        /////////修改商品的购买总数量
                                        cmd.Parameters.Clear();
                                        // Sale counts rise by each listed item's BuyCount; the
                                        // first failure stops the loop.
                                        bool isTrue = ProductsDAL.Instance.UpdateSaleCountTrans(SiteID, item.PCode, item.BuyCount);
                                        if (!isTrue)
                                        {
                                            tx.Rollback();
                                            tx = null;
                                            flag = -6;
                                            break;
                                        }

                                    }
                                }

                                #region 收回积分等
                                cmd.Parameters.Clear();
                                // GetModel(ref cmd, ...) returns an empty model, not null, when no
                                // row matches. In that case UserCode is unset.
                                OrdersModel orderInfo = OrdersDAL.Instance.GetModel(ref cmd, OSN, SiteID);

                                // UpdateUserPayBalance runs on its own connection,
                                // RDBSConnectString, outside this transaction. A rollback here
                                // does not undo a balance change that has already been made.
                                if (!OrdersDAL.Instance.UpdateUserPayBalance(SiteID, orderInfo.UserCode, orderInfo.PayFee))
                                {
                                    tx.Rollback();
                                    tx = null;
                                    flag = -6;
                                }
                                // Commission is set up only when the order has a level-3
                                // distributor and a positive level-3 commission.
                                if (orderInfo.DistroId3 != "" && orderInfo.CommissionLev3 > 0)
                                {
                                    cmd.Parameters.Clear();
                                    // SetCommission writes commission logs and distributor totals through
                                    // other DAL calls. It does not use this command's transaction,
                                    // so those writes survive a rollback of this one.
                                    SetCommission(orderInfo, ref cmd, orderInfo.PayFee);
                                }
                                #endregion
                            }
                        }
                        #endregion

                        ////////////////////////////保存订单动作
                        cmd.Parameters.Clear();
                        // The action row is written whether or not the order-level steps above
                        // ran.
                        Instance.AddOrderActionsTrans(ref cmd, model);
                        returnvalue = cmd.ExecuteNonQuery();
                        if (returnvalue == null || returnvalue.ToString().Trim().Length <= 0)
                        {
                            tx.Rollback();
                            tx = null;
                            flag = -6;
                        }

                    }
                    #endregion
                    tx.Commit();
                    tx = null;
                    flag = 1;
                }
                catch (Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    flag = -10;
                }
                finally
                {
                    if (tx != null)
                    {
                        tx.Rollback();
                        tx = null;
                    }

                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return flag;
        }
        /// <summary>
        /// 设置佣金
        /// </summary>
        /// <param name="orderInfo"></param>
        /// <param name="sqlcmd"></param>
        /// <param name="payfee"></param>
        public void SetCommission(OrdersModel orderInfo, ref SqlCommand sqlcmd, decimal payfee)
        {
            // Records the commission for a finished order and updates distributor totals through
            // other DAL classes. A commission log built from the order is written first, and the
            // distributors are touched only when that log is saved. With checking on, only the
            // level-3 distributor's sales total grows; with checking off, each level's distributor
            // gains its commission and level 3 also gains balance and sales. A CommissionAction
            // row is added last and its result is only logged.
            CommissionLogsModel model = new CommissionLogsModel();
            // Everything below depends on setInfo. A null result from GetDistrShopInfo throws
            // NullReferenceException on IsCheckCommission.
            Set_DistrShopModel setInfo = Set_DistrShopDAL.Instance.GetDistrShopInfo(orderInfo.SiteID);
            model.AgentsId = orderInfo.AgentsId;
            model.SiteId = orderInfo.SiteID;
            model.ActionType = (int)CommissionActionType.Sales;
            model.Osn = orderInfo.OSN;
            // OrderPayFee comes from the order, while the payfee argument is what is added to
            // CountSales; ReturnOrderProduct passes the order's PayFee for both.
            model.OrderPayFee = orderInfo.PayFee;
            model.Distribution1Code = orderInfo.DistroId1;
            model.Distribution2Code = orderInfo.DistroId2;
            model.Distribution3Code = orderInfo.DistroId3;
            model.CommissionLev1 = orderInfo.CommissionLev1;
            model.CommissionLev2 = orderInfo.CommissionLev2;
            model.CommissionLev3 = orderInfo.CommissionLev3;
            // The Bonus fields are filled with the order's Commission values, so the BonusLev
            // checks below test the same amounts as the commissions.
            model.BonusLev1 = orderInfo.CommissionLev1;
            model.BonusLev2 = orderInfo.CommissionLev2;
            model.BonusLev3 = orderInfo.CommissionLev3;

            // When commissions need checking, each status starts at 0. Otherwise they start at 1,
            // and the distributor totals are credited right away in the else branch.
            if (setInfo.IsCheckCommission)
            {
                model.CommissionStatus1 = (int)CommissionStatus.Checking;
                model.CommissionStatus2 = (int)CommissionStatus.Checking;
                model.CommissionStatus3 = (int)CommissionStatus.Checking;
            }
            else
            {
                model.CommissionStatus1 = (int)CommissionStatus.Using;
                model.CommissionStatus2 = (int)CommissionStatus.Using;
                model.CommissionStatus3 = (int)CommissionStatus.Using;
            }
            #region 先添加佣金记录
            // When the log insert fails nothing else changes; only the log line at the end is
            // written.
            if (CommissionLogsDAL.Instance.AddCommissionLog(model) == true)
            {
                if (setInfo.IsCheckCommission)
                {
                    // DistroId3 must not be null here; an empty string means there is no level-3
                    // distributor.
                    DistributorsModel CurDis3 = orderInfo.DistroId3.Length > 0 ? DistributorsDAL.Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId3) : null;

                    if (orderInfo.DistroId3.Length > 0 && model.BonusLev3 > 0)
                    {
                        if (CurDis3 != null)
                        {
                            CurDis3.ModTime = DateTime.Now;
                            // On the checking path only level 3's sales total grows. Commission
                            // totals stay unchanged until the commission is approved.
                            CurDis3.CountSales += payfee;
                            DistributorsDAL.Instance.Update(CurDis3);
                        }



                    }
                    #region CommissionAction  表添加记录
                    CommissionActionModel ca = new CommissionActionModel();
                    ca.ActionDes = "订单交易完成，佣金产生记录";
                    ca.ActionTime = DateTime.Now;
                    ca.AgentsId = orderInfo.AgentsId;
                    ca.Osn = orderInfo.OSN;
                    ca.RealName = "系统自动产生";
                    ca.SiteId = orderInfo.SiteID;
                    ca.UId = 0;

                    // A failed action insert is only logged; the distributor update above stays.
                    if (CommissionActionDAL.Instance.AddCommissionActionInfo(ca))
                    {
                        AooFu.Tools.Log.Info("佣金记录添加成功动作添加成功");
                    }
                    else
                    {
                        AooFu.Tools.Log.Error("佣金记录添加成功动作记录失败CulcalationDistributionCommison()" + "+BrnShop.Services.DistroWithDraw.InsertCommissionAction()");

                    }
                    #endregion
                }
                else
                {
                    // Each distributor is looked up only when its code is not empty. For example
                    // with CommissionLev1 5, CommissionLev2 3, CommissionLev3 2, payfee 100 and
                    // ProductAmount 90, level 1 gains 5 and level 2 gains 3 in CountCommissions,
                    // and level 3 gains 2 in CountCommissions, 90 in DistrBalance and 100 in
                    // CountSales.
                    DistributorsModel CurDis1 = orderInfo.DistroId1.Length > 0 ? DistributorsDAL.Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId1) : null;
                    DistributorsModel CurDis2 = orderInfo.DistroId2.Length > 0 ? DistributorsDAL.Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId2) : null;
                    DistributorsModel CurDis3 = orderInfo.DistroId3.Length > 0 ? DistributorsDAL.Instance.GetDistributorInfoByCode(orderInfo.SiteID, orderInfo.DistroId3) : null;
                    // A level whose commission is zero or negative leaves its distributor
                    // unchanged, even when its code is set.
                    if (orderInfo.DistroId1.Length > 0 && model.BonusLev1 > 0)
                    {
                        if (CurDis1 != null)
                        {
                            CurDis1.ModTime = DateTime.Now;
                            CurDis1.CountCommissions += model.CommissionLev1;
                            // Update writes the whole distributor model back, including the new
                            // ModTime.
                            DistributorsDAL.Instance.Update(CurDis1);
                        }
                    }
                    if (orderInfo.DistroId2.Length > 0 && model.BonusLev2 > 0)
                    {
                        if (CurDis2 != null)
                        {
                            CurDis2.ModTime = DateTime.Now;
                            CurDis2.CountCommissions += model.CommissionLev2;
                            DistributorsDAL.Instance.Update(CurDis2);
                        }
                    }
                    if (orderInfo.DistroId3.Length > 0 && model.BonusLev3 > 0)
                    {
                        if (CurDis3 != null)
                        {
                            CurDis3.ModTime = DateTime.Now;
                            // CommissionStatus3 is always 1 on this path, so the commission is
                            // always added.
                            CurDis3.CountCommissions = (model.CommissionStatus3 == 1 ? CurDis3.CountCommissions + model.CommissionLev3 : CurDis3.CountCommissions);
                            ///分销商累计销售额加上商品总价
                            CurDis3.DistrBalance += orderInfo.ProductAmount;
                            CurDis3.CountSales += payfee;
                            DistributorsDAL.Instance.Update(CurDis3);
                        }



                    }

                    #region CommissionAction  表添加记录
                    CommissionActionModel ca = new CommissionActionModel();
                    ca.ActionDes = "订单交易完成，佣金产生记录,系统设置不审核，佣金自动审核通过。";
                    ca.ActionTime = DateTime.Now;
                    ca.AgentsId = orderInfo.AgentsId;
                    ca.Osn = orderInfo.OSN;
                    ca.RealName = "系统自动产生";
                    ca.SiteId = orderInfo.SiteID;
                    ca.UId = 0;

                    // As on the checking path, a failed action insert is only logged and the
                    // distributor updates above stay.
                    if (CommissionActionDAL.Instance.AddCommissionActionInfo(ca))
                    {
                        AooFu.Tools.Log.Info("佣金记录添加成功动作添加成功");
                    }
                    else
                    {
                        AooFu.Tools.Log.Error("佣金记录添加成功动作记录失败CulcalationDistributionCommison()" + "+BrnShop.Services.DistroWithDraw.InsertCommissionAction()");

                    }
                    #endregion
                }
            }
            else
            {
                // The log line carries the OSN so the order without a commission log can be found.
                AooFu.Tools.Log.Info("佣金记录添加失败,时间：" + DateTime.Now.ToString() + "订单编号:" + orderInfo.OSN);
            }

            #endregion
        }
        /// <summary>
        /// 修改会员冻结金额，余额
        /// </summary>
        /// <returns></returns>
        public bool UpdateUserPayBalance(int SiteID, string userCode, decimal PayBalance)
        {
            // Adds an amount to one user's PayBalance and counts one more trade, outside any
            // workflow transaction. Returns true when at least one user row matched, and false
            // when none matched or an exception was logged.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}Users{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
            // Each call adds one to TradeCount and adds PayBalance to the running total. A
            // negative amount lowers the balance.
            strSql.Append("TradeCount=TradeCount+1, ");
            // For example PayBalance 100.00 and TradeCount 4 with an amount of 25.50 become 125.50
            // and 5.
            strSql.Append("PayBalance=PayBalance+@PayBalance, ");
            strSql.Append("ModTime=@ModTime ");
            strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID ");

            SqlParameter[] parameters = {
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@PayBalance", SqlDbType.Decimal,9)};
            parameters[0].Value = System.DateTime.Now;
            parameters[1].Value = userCode;
            parameters[2].Value = SiteID;
            parameters[3].Value = PayBalance;

            try
            {

                // This runs on the main RDBS connection, not the order connection, and commits
                // right away.
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (i > 0)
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
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }


        }
        /// <summary>
        /// 获取用户累计消费金额
        /// </summary>
        /// <returns></returns>
        public decimal GetAllUserPayBalance(string userCode, int SiteID)
        {
            // Sums PayFee over a user's orders on one site and returns the total, 0 when the user
            // has none and -1 after a logged error.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  sum(PayFee) from {0}Orders{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where Usercode=@Usercode and SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@Usercode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteID", SqlDbType.Int,8)			};
                parameters[0].Value = userCode;
                parameters[1].Value = SiteID;
                object objres = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                // SUM over no rows returns DBNull, whose ToString is empty, so a user with no
                // orders gets 0. The -1 in the catch marks an error.
                if (objres.ToString() == "")
                {
                    return 0;
                }
                else
                {
                    // There is no GetKu prefix here, so the sum covers only the Orders table
                    // reached without the year-based part.
                    return TypeHelper.ObjectToDecimal(objres);
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex + strSql.ToString());
                return -1;
            }
        }
    }
}
