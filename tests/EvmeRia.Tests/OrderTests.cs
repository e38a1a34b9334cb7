/*
 * Drives order placement and after-sales flows through the business layer, with one site ID per
 * test. Helpers build a product (optionally with one SKU), an order number, an order, its detail
 * lines and an action record. Each test then places an order and checks stock, the cart, buyer
 * totals, distributor commissions or the action log. Calls that write action records run inside a
 * Staff() scope, whose headname cookie supplies the staff name the log shows. Stock is read back
 * after each step because when it falls depends on the payment mode and on whether the order is
 * kept or rolled back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using System.Web;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Orders from the cart, their states, delivery, returns and refunds.</summary>
    public class OrderTests
    {
        /// <summary>Makes a product with the given stock; with a SKU, returns its code (a site code, as the program makes them).</summary>
        internal static string Product(int siteId, string code, int stock, bool withSku = false)
        {
            // A SKU code is made only on request. Otherwise the product stores an empty SkuCode
            // and Stock() reads the product-level count.
            string skuCode = withSku ? CodeHelper.GetCode(siteId, new Random()) : null;
            AddProductModel add = new AddProductModel
            {
                Products = new ProductsModel { ProductCode = code, AgentsId = 1, SiteID = siteId, Title = "商品" + code, State = 0, IsShow = true, ShowImg = "", StoreAllNumber = stock, WarnStore = 1, SkuCode = skuCode ?? "", AddTime = DateTime.Now, ModTime = DateTime.Now },
                ProductImagesList = new List<ProductImagesModel>(),
                ProductSkusTeamList = new List<ProductSkusTeamModel>(),
                ProductSkusList = new List<ProductSkusModel>(),
                ProductLevelPriceList = new List<List<ProductLevelPriceModel>>()
            };
            // The product and its single SKU start with the same stock, which is why later asserts
            // expect both counts to move together.
            if (skuCode != null)
            {
                add.ProductSkusList.Add(new ProductSkusModel { PCode = CodeHelper.GetCode(siteId, new Random()), AgentsId = 1, SiteID = siteId, ProductCode = code, SkuCode = skuCode, Psn = "", StoreNumber = stock, LimitNumber = 1, ClassImg = "", AddTime = DateTime.Now, ModTime = DateTime.Now });
            }
            // TransAdd saves the product with all its lists in one call and must report 1.
            Assert.Equal(1, ProductsBLL.Instance.TransAdd(add));
            return skuCode;
        }

        internal static int Stock(int siteId, string code, string skuCode = null)
        {
            // With a SKU code this reads that SKU's count; without one it reads the product's
            // overall count.
            return skuCode == null ? ProductsBLL.Instance.GetModel(code, siteId).StoreAllNumber : ProductSkusBLL.Instance.GetModel(code, skuCode, siteId).StoreNumber;
        }

        internal static string Osn(int siteId, int year)
        {
            // Replaces the four characters starting at index 9 of a generated code with the year.
            // Order() parses the year back from the same position, so Osn(site, 2024) yields an
            // order dated in 2024.
            return CodeHelper.GetCode(siteId, new Random()).Remove(9, 4).Insert(9, year.ToString());
        }

        internal static OrdersModel Order(int siteId, string osn, string userCode, decimal payFee, int payMode = 0)
        {
            // The year comes from the order number, the month and day from today, and the time is
            // fixed at 10:00. The same value fills the pay, best, add and mod times.
            DateTime at = new DateTime(int.Parse(osn.Substring(9, 4)), DateTime.Now.Month, DateTime.Now.Day, 10, 0, 0);
            // Every order starts in state 30, with product amount, order amount and pay fee all
            // equal. PayMode defaults to 0, and the tests pass 1 for the online-payment case.
            return new OrdersModel { OSN = osn, AgentsId = 1, SiteID = siteId, UserCode = userCode, OrderState = 30, ProductAmount = payFee, OrderAmount = payFee, PayFee = payFee, PayMode = payMode, ShipSN = "", ShipSystemName = "", ShipFriendName = "", DistributionTime = "", PaySN = "", PaySystemName = "", PayFriendName = "", PayTime = at, Regioncode = "110101", Consignee = "张三", Mobile = "13800000000", Phone = "", Email = "", Zipcode = "", Address = "一号", BestTime = at, Buyerremark = "", Ip = "", DistroId1 = "", DistroId2 = "", DistroId3 = "", SinceLinkMan = "", SinceLinkTel = "", SinceAddress = "", AddTime = at, ModTime = at };
        }

        internal static OrderDetailsModel Line(OrdersModel order, string pCode, string skuCode, int count, decimal price)
        {
            // Each line gets its own record code. VipPrice and ShopPrice both take the given
            // price, RealCount and BuyCount both take the count, and a null SKU becomes an empty
            // SkuCode.
            return new OrderDetailsModel { RecordCode = CodeHelper.GetCode(order.SiteID, new Random()), AgentsId = 1, SiteID = order.SiteID, OSN = order.OSN, UserCode = order.UserCode, PCode = pCode, Name = "商品" + pCode, SpecInfo = "", ShowImg = "", SkuCode = skuCode ?? "", VipPrice = price, ShopPrice = price, RealCount = count, BuyCount = count, AddTime = order.AddTime, ModTime = order.AddTime };
        }

        internal static OrderActionsModel Action(OrdersModel order, string text)
        {
            return new OrderActionsModel { ACode = CodeHelper.GetCode(order.SiteID, new Random()), AgentsId = 1, SiteID = order.SiteID, OSN = order.OSN, RealName = "店长", ExpressNo = "", ExpressName = "", ActionType = 1, ActionDes = text, ActionTime = DateTime.Now };
        }

        private static FakeRequest Staff()
        {
            // The staff name is URL-encoded so it can travel in the cookie header. The order log
            // later shows this name.
            return new FakeRequest("order.aspx", cookie: "agentsID=1; headname=" + HttpUtility.UrlEncode("店长"));
        }

        [Fact]
        public void CartLinesBecomeAnOrderAndLowerTheStock()
        {
            const int site = 421;
            string user = "00000421_buyer", skb = Product(site, "PB", 5, true);
            using (Staff())
            {
                OrderProductsModel cart = CartTests.CartLine(site, user, "PB", "大", 2, 15m);
                OrdersModel order = Order(site, Osn(site, DateTime.Now.Year), user, 30m);
                bool over = false;
                // Returns 1: the cart line is removed, and the line of 2 lowers both the SKU count
                // and the product count from 5 to 3.
                Assert.Equal(1, OrdersBLL.Instance.SelectedShoppingCarPay(order, cart.RecordCode, order.OSN, site, new List<OrderDetailsModel> { Line(order, "PB", skb, 2, 15m) }, Action(order, "下单"), ref over));
                Assert.Null(OrderProductsBLL.Instance.GetModel(cart.RecordCode, site));
                Assert.Equal(new[] { 3, 3 }, new[] { Stock(site, "PB", skb), Stock(site, "PB") });
                Assert.Equal(user, OrdersBLL.Instance.GetModel(order.OSN, site).UserCode);
            }
        }

        [Fact]
        public void StockFallsOnOrderWhenPaidOnDeliveryAndOnPaymentWhenPaidOnline()
        {
            const int site = 433;
            string user = "00000433_buyer";
            Product(site, "PA", 10);
            using (Staff())
            {
                OrdersModel cod = Order(site, Osn(site, DateTime.Now.Year), user, 20m);
                // With PayMode 0, stock is taken when the order is added: 10 - 2 = 8.
                Assert.Equal(1, OrdersBLL.Instance.AddOrder(cod, Line(cod, "PA", null, 2, 10m)));
                Assert.Equal(8, Stock(site, "PA"));
                OrdersModel online = Order(site, Osn(site, DateTime.Now.Year), user, 10m, 1);
                OrderDetailsModel line = Line(online, "PA", null, 1, 10m);
                Assert.Equal(1, OrdersBLL.Instance.AddOrder(online, line));
                // With PayMode 1, adding the order leaves stock unchanged at 8.
                Assert.Equal(8, Stock(site, "PA"));
                bool over = false;
                // Moving the online order to state 40 with its line lowers stock at that point: 8
                // - 1 = 7.
                Assert.Equal(1, OrdersBLL.Instance.UpdaterOrderStatusAndUpdateLessStock(online.OSN, site, 40, new List<OrderDetailsModel> { line }, 2, false, Action(online, "已付款"), ref over));
                Assert.Equal(7, Stock(site, "PA"));
                int records = 0;
                // A page size of 1 gives a single row, while records still reports both of this
                // year's orders.
                Assert.Single(OrdersBLL.Instance.GetOrderListByUserCode(site, user, 1, 1, ref records, DateTime.Now.Year).Rows);
                Assert.Equal(2, records);
            }
        }

        [Fact]
        public void CompletedOrderCountsForTheBuyerAndTheProductAndTheLogNamesTheStaff()
        {
            const int site = 435;
            string user = MemberTests.NewUser(site, "买家", DateTime.Now).UserCode;
            Product(site, "PA", 10);
            using (Staff())
            {
                OrdersModel order = Order(site, Osn(site, DateTime.Now.Year), user, 20m);
                Assert.Equal(1, OrdersBLL.Instance.AddOrder(order, Line(order, "PA", null, 2, 10m)));
                // Setting state 140 with an amount of 20 credits the buyer: PayBalance becomes 20,
                // TradeCount 1, and the product's SaleCount takes the line's 2.
                Assert.Equal(1, OrdersBLL.Instance.UpdateOrderStatus(order.OSN, site, 140, 20m, Action(order, "完成")));
                UsersModel buyer = UsersBLL.Instance.GetModel(user, site);
                Assert.Equal(new object[] { 20m, 1, 2 }, new object[] { buyer.PayBalance, buyer.TradeCount, ProductsBLL.Instance.GetModel("PA", site).SaleCount });
                int records = 0;
                // The log holds the entry written by AddOrder, which begins with the staff name
                // from the cookie, and the one passed here. Sorting both sides makes the
                // comparison independent of row order.
                DataTable actions = OrderActionsBLL.Instance.GetOrderActionsByOsn("bsp_OrderActions_01", "OSN='" + order.OSN + "'", "order by ActionTime", "order by ActionTime", 10, 1, ref records);
                Assert.Equal(new[] { "店长已提交订单", "完成" }.OrderBy(x => x), actions.Rows.Cast<DataRow>().Select(r => (string)r["ActionDes"]).OrderBy(x => x));
            }
        }

        [Fact]
        public void StockNeverGoesBelowZero()
        {
            const int site = 423;
            string user = "00000423_buyer";
            Product(site, "PA", 2);
            string skb = Product(site, "PB", 3, true);
            using (Staff())
            {
                // more than the SKU holds: the whole order is rolled back and the cart kept
                OrderProductsModel cart = CartTests.CartLine(site, user, "PB", "", 4, 15m);
                OrdersModel order = Order(site, Osn(site, DateTime.Now.Year), user, 60m);
                bool over = false;
                // Asking for 4 from a SKU holding 3 returns -6 and sets over to true.
                Assert.Equal(-6, OrdersBLL.Instance.SelectedShoppingCarPay(order, cart.RecordCode, order.OSN, site, new List<OrderDetailsModel> { Line(order, "PB", skb, 4, 15m) }, Action(order, "下单"), ref over));
                Assert.True(over);
                Assert.Null(OrdersBLL.Instance.GetModel(order.OSN, site));
                Assert.NotNull(OrderProductsBLL.Instance.GetModel(cart.RecordCode, site));
                Assert.Equal(3, Stock(site, "PB", skb));

                // a single-item order is kept; the stock is left and the action notes it
                OrdersModel single = Order(site, Osn(site, DateTime.Now.Year), user, 30m);
                // With 2 in stock and 3 ordered, 2 - 3 would be -1. AddOrder still returns 1 and
                // the count stays at 2.
                Assert.Equal(1, OrdersBLL.Instance.AddOrder(single, Line(single, "PA", null, 3, 10m)));
                Assert.Equal(2, Stock(site, "PA"));
                int records = 0;
                // Only this order's actions are selected; the first row is the one carrying the
                // stock-failure note.
                string note = (string)OrderActionsBLL.Instance.GetOrderActionsByOsn("bsp_OrderActions_01", "OSN='" + single.OSN + "'", "order by ActionTime", "order by ActionTime", 10, 1, ref records).Rows[0]["ActionDes"];
                Assert.Contains("修改库存失败", note);
            }
        }

        [Fact]
        public void ReturnedLineIsRestockedAndOnlyTheRestCountsAsSpendingAndCommission()
        {
            const int site = 425;
            string user = MemberTests.NewUser(site, "退货人", DateTime.Now).UserCode;
            // Distributor settings are written for the site first, then a first-level shop and a
            // third-level shop whose parent is the first.
            DistributorTests.Settings(site, false);
            DistributorsModel shop1 = DistributorTests.Member(site, "一级", "", "一级店");
            DistributorsModel shop3 = DistributorTests.Member(site, "三级", shop1.UserCode, "三级店");
            Product(site, "PA", 10);
            string skb = Product(site, "PB", 10, true);
            using (Staff())
            {
                // Total 50 = line A (2 × 10) + line B (1 × 30). Order-level commissions of 3 and 6
                // go to levels 1 and 3.
                OrdersModel order = Order(site, Osn(site, DateTime.Now.Year), user, 50m, 1);
                order.DistroId1 = shop1.DistributionCode;
                order.DistroId3 = shop3.DistributionCode;
                order.CommissionLev1 = 3m;
                order.CommissionLev3 = 6m;
                OrderDetailsModel a = Line(order, "PA", null, 2, 10m);
                OrderDetailsModel b = Line(order, "PB", skb, 1, 30m);
                // Line B carries bonuses of 1 and 2 for levels 1 and 3; these are what is taken
                // off when B is returned.
                b.BonusLev1 = 1m;
                b.BonusLev3 = 2m;
                bool over = false;
                // The only cart line passed is for PA; line B is placed without one.
                Assert.Equal(1, OrdersBLL.Instance.SelectedShoppingCarPay(order, CartTests.CartLine(site, user, "PA", "", 2, 10m).RecordCode, order.OSN, site, new List<OrderDetailsModel> { a, b }, Action(order, "下单"), ref over));
                // Puts line B in state 160 before the return call moves it to 200.
                Assert.Equal(1, OrderDetailsBLL.Instance.UpdateOrderProductsProductState(order.OSN, b.RecordCode, site, 160, "退货", b.Name));
                Assert.Equal(160, OrderDetailsBLL.Instance.GetModel(b.RecordCode, site, order.OSN).OrderPState);

                // The returned unit goes back into stock: both the SKU and the product end at 11,
                // one above their starting 10.
                Assert.Equal(1, OrdersBLL.Instance.ReturnOrderProduct(order.OSN, b.RecordCode, 200, Action(order, "退款完成"), site, b));
                Assert.Equal(11, Stock(site, "PB", skb));
                Assert.Equal(11, Stock(site, "PB"));
                OrdersModel done = OrdersBLL.Instance.GetModel(order.OSN, site);
                // The order ends in state 140, and its pay fee falls by B's 30: 50 - 30 = 20,
                // which is also the amount credited to the buyer.
                Assert.Equal(140, done.OrderState);
                Assert.Equal(20m, done.PayFee);
                Assert.Equal(20m, UsersBLL.Instance.GetModel(user, site).PayBalance);
                // commission is paid on what was kept: the returned line's share is taken off each level
                Assert.Equal(new[] { 2m, 4m }, new[] { shop1, shop3 }.Select(d => DistributorsBLL.Instance.GetDistributorInfoByCode(site, d.DistributionCode).CountCommissions));
                // Commissions above work out as 3 - 1 = 2 and 6 - 2 = 4. The third-level shop's
                // sales count only the 20 that was kept.
                Assert.Equal(20m, DistributorsBLL.Instance.GetDistributorInfoByCode(site, shop3.DistributionCode).CountSales);
            }
        }

        [Fact]
        public void BoughtProductIsFoundInAnEarlierYearsCatalog()
        {
            const int site = 427;
            string user = MemberTests.NewUser(site, "老客", DateTime.Now).UserCode;
            Product(site, "PZ", 10);
            using (Staff())
            {
                // Osn with 2024 dates this order in that year, and the purchase lookup must still
                // find it there.
                OrdersModel old = Order(site, Osn(site, 2024), user, 10m, 1);
                Assert.Equal(1, OrdersBLL.Instance.AddOrder(old, Line(old, "PZ", null, 1, 10m)));
                // The purchase is not found while the order is only placed. After state 140 it is
                // found, and a product never ordered is still not found.
                Assert.False(OrderDetailsBLL.Instance.IsExitOrderProcuct(site, user, "PZ"));
                Assert.Equal(1, OrdersBLL.Instance.UpdateOrderStatus(old.OSN, site, 140, 10m, Action(old, "完成")));
                Assert.True(OrderDetailsBLL.Instance.IsExitOrderProcuct(site, user, "PZ"));
                Assert.False(OrderDetailsBLL.Instance.IsExitOrderProcuct(site, user, "PY"));
            }
        }

        [Fact]
        public void RefundRecordsAreKeptPerSite()
        {
            const int site = 429;
            string osn = Osn(site, DateTime.Now.Year);
            // The record starts in state 1, with 50 paid and 30 to be refunded.
            OrderRefundsModel refund = new OrderRefundsModel { RefundCode = CodeHelper.GetCode(site, new Random()), AgentsId = 1, SiteID = site, Osn = osn, state = 1, ApplyTime = DateTime.Now, PayMoney = 50m, RefundMoney = 30m, RefundSN = "", RefundSystemName = "", RefundFriendname = "", RefundTime = DateTime.Now, PaySN = "", PaySystemName = "", PayFriendName = "" };
            Assert.True(OrderRefundsBLL.Instance.Add(refund));
            refund.state = 2;
            refund.RefundSN = "R001";
            Assert.True(OrderRefundsBLL.Instance.Update(refund));
            OrderRefundsModel read = OrderRefundsBLL.Instance.GetModel(refund.RefundCode, site);
            Assert.Equal(new object[] { 2, "R001", 30m }, new object[] { read.state, read.RefundSN, read.RefundMoney });
            // Site 431 neither sees nor deletes the record; only the site that owns it does.
            Assert.Null(OrderRefundsBLL.Instance.GetModel(refund.RefundCode, 431));
            Assert.False(OrderRefundsBLL.Instance.Delete(refund.RefundCode, 431));
            Assert.True(OrderRefundsBLL.Instance.Delete(refund.RefundCode, site));
        }
    }
}
