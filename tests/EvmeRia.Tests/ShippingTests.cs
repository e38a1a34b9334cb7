/*
 * Checks freight templates, each with one row per send type, and area rules that override a
 * template row for one region. Also covers couriers, pickup points, buyer addresses, regions, and
 * the freight charged for a product. Each test works on its own site id (340 to 348), so rows made
 * by one test never appear in another's lists. Detail, Area, AddProduct and Fee build the models,
 * and Fee returns the charged fee as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Freight templates and their areas, couriers, delivery slots, pickup points, buyer addresses, regions.</summary>
    public class ShippingTests
    {
        private static readonly ExpressBLL Express = ExpressBLL.Instance;

        /// <summary>
        /// Builds a template row for one send type: FirstMoney covers the first FistCount units,
        /// and SecondMoney is charged for each further SecondCount units.
        /// </summary>
        private static ExpressDetailModel Detail(int site, int sendType, int first, decimal firstMoney, int second, decimal secondMoney)
        {
            return new ExpressDetailModel { SiteId = site, SendTyle = sendType, FistCount = first, FirstMoney = firstMoney, SecondCount = second, SecondMoney = secondMoney };
        }

        private static ExpressAreaModel Area(int site, int eid, string area, decimal firstMoney, decimal freeFrom)
        {
            // Province and city codes are cut from the area code, so "330106" gives 330000 and
            // 330100; the code needs at least four characters. Free shipping is on only when
            // freeFrom is above zero.
            return new ExpressAreaModel { SiteId = site, Eid = eid, SendTyle = 1, ProvinceCode = area.Substring(0, 2) + "0000", CityCode = area.Substring(0, 4) + "00", AreaCode = area, EStyle = 1, FistCount = 1, FirstMoney = firstMoney, SecondCount = 1, SecondMoney = 2, IsManFree = freeFrom > 0, MinFreeMoney = freeFrom };
        }

        private static string AddProduct(int site, int eid)
        {
            AddProductModel p = ProductData.NewProduct(site, "运费" + eid, 0, 0, 0, eid);
            // The SKU list is cleared so the product goes in without SKUs, and TransAdd must
            // report one product added.
            p.ProductSkusTeamList.Clear();
            Assert.Equal(1, ProductsBLL.Instance.TransAdd(p));
            return p.Products.ProductCode;
        }

        private static string Fee(int site, string pc, string area, decimal money, decimal weight, int num, int sendType)
        {
            bool limited = false;
            // limited comes back through ref. The "0.##" format drops zeros after the point, so a
            // fee of 12.00 reads "12".
            decimal fee = Express.GetExpressMponey(site, pc, area, money, weight, 0, num, sendType, ref limited);
            return fee.ToString("0.##") + (limited ? " limited" : "");
        }

        [Fact]
        public void FreightTemplateIsAddedWithItsDeliveryRows()
        {
            Assert.Equal(1, Express.TransAdd(new ExpressModel { SiteId = 340, Title = "按件", EStyle = 1, IsActive = true }, new List<ExpressDetailModel> { Detail(340, 1, 2, 10, 2, 3), Detail(340, 2, 1, 20, 1, 5) }));
            int eid = Express.GetModelList(340).Single().Eid;
            // Rows read as send type and first money, in send type order.
            Assert.Equal("1:10,2:20", string.Join(",", ExpressDetailBLL.Instance.GetModelList(eid, 340).Select(d => d.SendTyle + ":" + d.FirstMoney.Value.ToString("0"))));
            ExpressDetailModel post = ExpressDetailBLL.Instance.GetSendModel(eid, 2, 340);
            // GetSendModel joins the template's title with the send type's name.
            Assert.Equal("按件 普通快递", post.Title + " " + post.SendName);
        }

        [Fact]
        public void TheLastTemplateMadeOrChosenIsTheOnlyDefault()
        {
            Assert.Equal(1, Express.TransAdd(new ExpressModel { SiteId = 342, Title = "按件", EStyle = 1, IsActive = true }, new List<ExpressDetailModel> { Detail(342, 1, 2, 10, 2, 3) }));
            Assert.Equal(1, Express.TransAdd(new ExpressModel { SiteId = 342, Title = "按重", EStyle = 2, IsActive = true }, new List<ExpressDetailModel> { Detail(342, 1, 1, 8, 1, 4) }));
            List<ExpressModel> templates = Express.GetModelList(342);
            // Both templates were added active, but only the newer one stays active. The list
            // gives the earlier template first.
            Assert.Equal("False True", string.Join(" ", templates.Select(t => t.IsActive)));
            // Choosing the earlier template moves the default back to it.
            Assert.Equal(1, Express.UpdateMoren(342, templates[0].Eid));
            Assert.Equal("True False", string.Join(" ", Express.GetModelList(342).Select(t => t.IsActive)));
        }

        [Fact]
        public void SavingATemplateKeepsRowsItDoesNotNameSavingItsAreasDropsThem()
        {
            Assert.Equal(1, Express.TransAdd(new ExpressModel { SiteId = 344, Title = "按件", EStyle = 1 }, new List<ExpressDetailModel> { Detail(344, 1, 2, 10, 2, 3), Detail(344, 2, 1, 20, 1, 5) }));
            ExpressModel template = Express.GetModelList(344).Single();
            int eid = template.Eid;
            ExpressDetailModel first = ExpressDetailBLL.Instance.GetModel(eid, 1, 344);
            first.FirstMoney = 12;
            // Row 1 is changed and row 3 is added, while row 2 is not named. Row 2 is kept, so the
            // rows read 1:12,2:20,3:30.
            Assert.Equal(1, Express.TransUpdate(template, new List<ExpressDetailModel> { first, Detail(344, 3, 1, 30, 1, 1) }));
            Assert.Equal("1:12,2:20,3:30", string.Join(",", ExpressDetailBLL.Instance.GetModelList(eid, 344).Select(d => d.SendTyle + ":" + d.FirstMoney.Value.ToString("0"))));

            Assert.Equal(1, ExpressAreaBLL.Instance.TransAdd(new List<ExpressAreaModel> { Area(344, eid, "330106", 6, 50), Area(344, eid, "330108", 9, 0) }, 344, eid, 1));
            int count = 0;
            // AreaCount per row: two rules under send type 1, and none under send types 2 and 3.
            Assert.Equal("1 2,2 0,3 0", string.Join(",", ExpressDetailBLL.Instance.GetPageList(344, 10, 1, ref count).OrderBy(d => d.SendTyle).Select(d => d.SendTyle + " " + d.AreaCount)));
            // Saving the areas again replaces them all: 330108 is gone, and 330106 now costs 7.
            Assert.Equal(1, ExpressAreaBLL.Instance.TransAdd(new List<ExpressAreaModel> { Area(344, eid, "330106", 7, 50) }, 344, eid, 1));
            Assert.Equal("330106 7", string.Join(",", ExpressAreaBLL.Instance.GetModelList(eid, 1, 344).Select(a => a.AreaCode + " " + a.FirstMoney.ToString("0"))));
            // A product on this template is offered all three send types.
            Assert.Equal("1,2,3", string.Join(",", Express.GetSameExpress(344, AddProduct(344, eid)).Select(d => d.SendTyle)));
        }

        [Fact]
        public void CourierIsActiveByItsCode()
        {
            Assert.Equal(1, ExpreeSiteBLL.Instance.Add(new ExpreeSiteModel { SiteId = 346, ExpreeCompany = "顺丰", ExpreeName = "SF", ExpreeValue = "shunfeng" }));
            // Couriers are looked up by ExpreeValue, and a code never added counts as inactive.
            Assert.True(ExpreeSiteBLL.Instance.IsActive("shunfeng", 346));
            Assert.False(ExpreeSiteBLL.Instance.IsActive("ems", 346));
        }

        [Fact]
        public void PickupPointsAreFoundByContactOrDateAndOnlyEnabledOnesAreOffered()
        {
            Since_AddressesBLL pickup = Since_AddressesBLL.Instance;
            Assert.True(pickup.Add(new Since_AddressesModel { SiteId = 348, ShopName = "西湖店", LinkMan = "王五", LinkPhone = "0571-8888", IsEnable = true, Regioncode = "330106" }));
            // This point sets no IsEnable, so it stays out of the active list.
            Assert.True(pickup.Add(new Since_AddressesModel { SiteId = 348, ShopName = "滨江店", LinkMan = "赵六", LinkPhone = "13900001111", Regioncode = "330108" }));
            int count = 0;
            // The arguments are keyword, date from, date to, a zero-based page index, page size,
            // and the total count by ref. This keyword matches only the first point's contact.
            Since_AddressesModel westLake = pickup.GetModelListBySome(348, "王", "", "", 0, 10, ref count).Single();
            // The province and city codes were derived from Regioncode 330106 when the point was
            // saved.
            Assert.Equal("西湖店 330000 330100", westLake.ShopName + " " + westLake.Provincecode + " " + westLake.Citycode);
            Assert.Equal("滨江店", pickup.GetModelListBySome(348, "1390", "", "", 0, 10, ref count).Single().ShopName);
            // Both points were just added, so a range from yesterday to tomorrow holds them both.
            Assert.Equal(2, pickup.GetModelListBySome(348, "", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), 0, 10, ref count).Count);
            Assert.Empty(pickup.GetModelListBySome(348, "李", "", "", 0, 10, ref count));
            // one point a page: the second page holds one, and there are two pages
            Assert.Single(pickup.GetModelListBySome(348, "", "", "", 1, 1, ref count));
            Assert.Equal(2, count);
            Assert.Equal("西湖店", pickup.GetActiveModelList(348).Single().ShopName);
            Assert.True(pickup.UpdateActive(348, westLake.SID, false));
            // With no enabled point left, the list is null rather than empty.
            Assert.Null(pickup.GetActiveModelList(348));
        }

        [Fact]
        public void ABuyerHasOneDefaultAddress()
        {
            ShipAddressesBLL addresses = ShipAddressesBLL.Instance;
            string home = ProductData.Code(343), office = ProductData.Code(343), user = "00000343_buyer";
            Assert.True(addresses.Add(new ShipAddressesModel { ShipAddressCode = home, SiteId = 343, UserCode = user, Consignee = "张三", Mobile = "13800000000", Regioncode = "330106", Address = "文三路1号", IsDefault = true }));
            Assert.True(addresses.Add(new ShipAddressesModel { ShipAddressCode = office, SiteId = 343, UserCode = user, Consignee = "张三", Mobile = "13800000000", Regioncode = "110101", Address = "长安街1号" }));
            string neighbour = ProductData.Code(343);
            Assert.True(addresses.Add(new ShipAddressesModel { ShipAddressCode = neighbour, SiteId = 343, UserCode = "00000343_neighbour", Consignee = "李四", Mobile = "13900000000", Regioncode = "330106", Address = "文三路2号", IsDefault = true }));
            // The check is true for a buyer with a default address and false for a user with none.
            Assert.True(addresses.IsExcitDefaultAddress(user, 343));
            Assert.False(addresses.IsExcitDefaultAddress("00000343_nobody", 343));
            Assert.Equal("文三路1号", addresses.GetDefaultShipAddressByUserCode(user, 343, "").Rows[0]["Address"]);
            // Making the second address the default takes the flag away from the first address of
            // the same buyer.
            Assert.Equal(1, addresses.UpdateDefaultAddress(343, office));
            // another buyer's default stays, and an unknown address changes nothing
            Assert.Equal("False True True", addresses.GetModel(home, 343).IsDefault + " " + addresses.GetModel(office, 343).IsDefault + " " + addresses.GetModel(neighbour, 343).IsDefault);
            // An unknown address code answers -6.
            Assert.Equal(-6, addresses.UpdateDefaultAddress(343, "00000343_none"));
            Assert.True(addresses.GetModel(office, 343).IsDefault);
        }

        [Fact]
        public void RegionsByLevelAndParentAndTheirFullNames()
        {
            RegionBLL regions = RegionBLL.Instance;
            // This relies on the region table holding exactly these three provinces and these
            // level-2 rows, in this order.
            Assert.Equal("北京市,浙江省,台湾省", string.Join(",", regions.GetModelList(1).Select(r => r.Name)));
            Assert.Equal("市辖区,杭州市", string.Join(",", regions.GetModelList(2).Select(r => r.Name)));
            Assert.Equal("西湖区,滨江区", string.Join(",", regions.GetRegionListByParentCode("330100").Rows.Cast<DataRow>().Select(r => r["Name"])));
            Assert.Equal("330100", regions.GetRegionByCode("330106").ParentCode);
            // A full name joins province, city and area with spaces. A city code gives province
            // and city, a province code gives only the province, and a two-digit code gives an
            // empty string.
            Assert.Equal("浙江省 杭州市 西湖区|北京市 市辖区|浙江省|", regions.GetRegionNameInfoByCode("330106") + "|" + regions.GetRegionNameInfoByCode("110100") + "|" + regions.GetRegionNameInfoByCode("330000") + "|" + regions.GetRegionNameInfoByCode("33"));
        }

        [Fact]
        public void FreightFollowsTheAreaRuleElseTheCheapestTemplateRowAndFreeShipping()
        {
            Assert.Equal(1, Express.TransAdd(new ExpressModel { SiteId = 341, Title = "按件", EStyle = 1, IsLimit = false }, new List<ExpressDetailModel> { Detail(341, 1, 2, 10, 2, 3) }));
            Assert.Equal(1, Express.TransAdd(new ExpressModel { SiteId = 341, Title = "按重", EStyle = 2, IsLimit = true, IsManFree = true, MinFreePrice = 99 },
                new List<ExpressDetailModel> { Detail(341, 1, 1, 8, 1, 4), Detail(341, 2, 2, 5, 1, 10) }));
            // The earlier template is listed first: byCount, then byWeight.
            int byCount = Express.GetModelList(341)[0].Eid, byWeight = Express.GetModelList(341)[1].Eid;
            Assert.Equal(1, ExpressAreaBLL.Instance.TransAdd(new List<ExpressAreaModel> { Area(341, byCount, "330106", 6, 50) }, 341, byCount, 1));
            string countProduct = AddProduct(341, byCount), weightProduct = AddProduct(341, byWeight);

            // area rule 330106: first item 6, each further item 2, free from 50
            Assert.Equal("6", Fee(341, countProduct, "330106", 10, 0, 1, 1));
            // For four items under the area rule: 6 + 3 × 2 = 12.
            Assert.Equal("12", Fee(341, countProduct, "330106", 10, 0, 4, 1));
            // An order of exactly 50 already ships free.
            Assert.Equal("0", Fee(341, countProduct, "330106", 50, 0, 4, 1));
            // no rule for the area and the template is not limited to its areas: no fee, flagged
            Assert.Equal("0 limited", Fee(341, countProduct, "110101", 10, 0, 4, 1));
            // weight template: 8 for the first kg and 4 per started kg after it, or 5 for 2 kg and 10 per kg
            Assert.Equal("5", Fee(341, weightProduct, "110101", 10, 1, 1, 0));
            // Send type 0 takes the cheaper row. At 1 kg, row 1 gives 8 and row 2 gives 5, so the
            // fee is 5. At 3.5 kg, row 1 gives 8 + 3 × 4 = 20 and row 2 gives 5 + 2 × 10 = 25, so
            // the fee is 20.
            Assert.Equal("20", Fee(341, weightProduct, "110101", 10, 3.5m, 1, 0));
            // Send type 2 uses row 2 alone, so 3.5 kg costs 25.
            Assert.Equal("25", Fee(341, weightProduct, "110101", 10, 3.5m, 1, 2));
            // From an order of 99, the weight template ships free whatever the weight.
            Assert.Equal("0", Fee(341, weightProduct, "110101", 99, 3.5m, 1, 0));
        }
    }
}
