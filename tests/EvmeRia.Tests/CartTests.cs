using System;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using System.Web;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The shopping cart (OrderProducts rows with OSN '0').</summary>
    public class CartTests
    {
        /// <summary>
        /// Inserts one OrderProducts row and returns its model. RecordCode comes from
        /// CodeHelper.GetCode for the site. Name is "商品" plus the product code, and the exchange
        /// log text checked at the end depends on that name.
        /// </summary>
        internal static OrderProductsModel CartLine(int siteId, string userCode, string pCode, string spec, int count, decimal price, string osn = "0")
        {
            OrderProductsModel m = new OrderProductsModel { RecordCode = CodeHelper.GetCode(siteId, new Random()), AgentsId = 1, SiteID = siteId, OSN = osn, UserCode = userCode, PCode = pCode, Name = "商品" + pCode, SpecInfo = spec, ShowImg = "", SkuCode = "", VipPrice = price, ShopPrice = price, RealCount = count, BuyCount = count, AddTime = DateTime.Now, ModTime = DateTime.Now };
            Assert.True(OrderProductsBLL.Instance.Add(m));
            return m;
        }

        [Fact]
        public void CartAddsCountsChangesAndLists()
        {
            const int site = 411;
            string user = "00000411_buyer";
            // The shop settings row for the site is added first, since GetModel(site) supplies the
            // shop passed to ShoppingCarHasChooseProduct.
            Assert.Equal(1, Set_VshopBLL.Instance.Add(new Set_VshopModel { SiteId = site, AgentsId = 1, MembersCount = 10, Osnformat = "", AddTime = DateTime.Now }));
            Set_VshopModel shop = Set_VshopBLL.Instance.GetModel(site);
            OrderProductsModel red = CartLine(site, user, "P1", "红色", 1, 10m);
            OrderProductsModel blue = CartLine(site, user, "P2", "蓝色", 1, 20m);

            // This line has the same product and spec as red but a non-cart OSN, so it checks that
            // merging and counting ignore placed orders.
            OrderProductsModel bought = CartLine(site, user, "P1", "红色", 1, 10m, "placed");

            // the same product and spec again adds to its line, not to a placed order's; a new one is not in the cart yet
            Assert.True(OrderProductsBLL.Instance.ShoppingCarHasChooseProduct("P1", user, "红色", site, 2, shop, "", "P1"));
            Assert.Equal(1, OrderProductsBLL.Instance.GetModel(bought.RecordCode, site).RealCount);
            Assert.False(OrderProductsBLL.Instance.ShoppingCarHasChooseProduct("P3", user, "", site, 1, shop, "", "P3"));
            // Red went from 1 to 1+2=3. The cart total of 4 is red's 3 plus blue's 1, with the
            // placed line's 1 left out.
            Assert.Equal(3, OrderProductsBLL.Instance.GetModel(red.RecordCode, site).RealCount);
            Assert.Equal(4, OrderProductsBLL.Instance.GetMySohoppingCarCount(site, user));

            // The asserts fit 1 adding one and 2 taking one away: blue goes from 1 to 2 and back
            // to 1, and the third call, which would reach 0, is refused.
            Assert.True(OrderProductsBLL.Instance.UpdateShoppingCarByCount(blue.RecordCode, site, 1));
            Assert.True(OrderProductsBLL.Instance.UpdateShoppingCarByCount(blue.RecordCode, site, 2));
            // a line never goes below one
            Assert.False(OrderProductsBLL.Instance.UpdateShoppingCarByCount(blue.RecordCode, site, 2));
            Assert.Equal(1, OrderProductsBLL.Instance.GetModel(blue.RecordCode, site).RealCount);

            blue.SpecInfo = "绿色";
            blue.VipPrice = 18m;
            Assert.True(OrderProductsBLL.Instance.UpdateShoppingCarSpecInfo(blue));
            OrderProductsModel changed = OrderProductsBLL.Instance.GetModel(blue.RecordCode, site);
            Assert.Equal("绿色", changed.SpecInfo);
            Assert.Equal(18m, changed.VipPrice);

            // Record codes are passed as one comma-separated string, and the rows come back in P1,
            // P2 order.
            var selected = OrderProductsBLL.Instance.GetSelectedShoppingCar(red.RecordCode + "," + blue.RecordCode, site);
            Assert.Equal(new[] { "P1", "P2" }, selected.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["PCode"]));

            int records = 0;
            // The last two numbers read as page size 1, page 2. With PCode descending the rows are
            // P2 then P1, so page two holds only P1, while records reports both lines.
            var page = OrderProductsBLL.Instance.GetPageList2("bsp_OrderProducts_01", "SiteID=411 and OSN='0' and UserCode='" + user + "'", "order by PCode desc", 1, 2, ref records);
            Assert.Equal(2, records);
            Assert.Equal("P1", page.Rows.Cast<System.Data.DataRow>().Single()["PCode"]);

            // asking to exchange a line marks the line and its order and records who asked
            using (new FakeRequest("cart.aspx", cookie: "agentsID=1; headname=" + HttpUtility.UrlEncode("张三")))
            {
                // Inside the fake request the order is added and the red line is marked by record
                // code with line state 170 and kind 换货. The order's state is then expected at 230,
                // and its action log should hold the decoded headname cookie, 申请商品, the line name
                // in 【】 and 换货.
                OrdersModel order = OrderTests.Order(site, OrderTests.Osn(site, DateTime.Now.Year), user, 10m, 1);
                Assert.Equal(1, OrdersBLL.Instance.AddOrder(order, OrderTests.Line(order, "P1", null, 1, 10m)));
                Assert.Equal(1, OrderProductsBLL.Instance.UpdateOrderProductsProductState(order.OSN, red.RecordCode, site, 170, "换货", red.Name));
                Assert.Equal(170, OrderProductsBLL.Instance.GetModel(red.RecordCode, site).OrderPState);
                Assert.Equal(230, OrdersBLL.Instance.GetModel(order.OSN, site).OrderState);
                var actions = OrderActionsBLL.Instance.GetOrderActionsByOsn("bsp_OrderActions_01", "OSN='" + order.OSN + "'", "order by ActionTime desc", "order by ActionTime desc", 10, 1, ref records);
                Assert.Contains("张三申请商品【商品P1】换货", actions.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["ActionDes"]));
            }
        }
    }
}
