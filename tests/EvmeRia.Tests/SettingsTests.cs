/*
 * Round-trips the per-site settings models through their BLL singletons: each row is added, read
 * back, changed, read again and deleted. Each test works on its own site ids, so the duplicate
 * insert on site 101 and the deletes never touch rows another test reads. Within a test, reads
 * follow the writes they check, and the final steps delete rows and confirm they are gone.
 */
using System;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>One settings row per site, through the BLL on the SQL Server stand-in (sites 100-109).</summary>
    public class SettingsTests
    {
        [Fact]
        public void SiteSettingsAreAddedReadUpdatedAndDeleted()
        {
            // Two sites, so the later read of site 100 shows that the update of site 101 changed
            // only its own row.
            foreach (int site in new[] { 100, 101 })
            {
                // A 3000-character Script is stored here and later read back at full length.
                Assert.Equal(1, Set_SiteBLL.Instance.Add(new Set_SiteModel { SiteID = site, AgentsID = 1, ShopTitle = "店铺" + site, ShopName = "Shop" + site, Islicensed = true, Script = new string('s', 3000), AddTime = DateTime.Now }));
            }
            // A second row for the same site is refused by the database: the DAL logs the failed
            // statement and returns 0, and the first row stays as it was.
            string logged = Wx.Logged(() => Assert.Equal(0, Set_SiteBLL.Instance.Add(new Set_SiteModel { SiteID = 101, AgentsID = 1, ShopTitle = "重复", AddTime = DateTime.Now })));
            Assert.Contains("insert into bsp_Set_Site", logged);
            Set_SiteModel model = Set_SiteBLL.Instance.GetModel(101);
            Assert.Equal("店铺101", model.ShopTitle);
            Assert.True(model.Islicensed);
            Assert.Equal(3000, model.Script.Length);
            model.ShopTitle = "新店铺";
            model.ModTime = DateTime.Now;
            Assert.True(Set_SiteBLL.Instance.Update(model));
            Assert.Equal("新店铺", Set_SiteBLL.Instance.GetModel(101).ShopTitle);
            Assert.Equal("店铺100", Set_SiteBLL.Instance.GetModel(100).ShopTitle);
            Assert.True(Set_SiteBLL.Instance.Delete(101));
            Assert.Null(Set_SiteBLL.Instance.GetModel(101));
            // Deleting a row that is already gone returns false rather than throwing.
            Assert.False(Set_SiteBLL.Instance.Delete(101));
        }

        [Fact]
        public void AccountCreditUploadShopAndRefundSettingsRoundTrip()
        {
            // All five settings kinds share site 102. Each one is added, has one field updated and
            // re-read, and is deleted at the end.
            const int site = 102;
            Assert.Equal(1, Set_AccountBLL.Instance.Add(new Set_AccountModel { SiteId = site, AgentsId = 1, RegType = 2, RegtiMespan = 30, LoginType = 1, IsRemember = true, LoginfailTimes = 5, AddTime = DateTime.Now }));
            Set_AccountModel account = Set_AccountBLL.Instance.GetModel(site);
            Assert.Equal(30, account.RegtiMespan);
            account.LoginfailTimes = 3;
            Assert.True(Set_AccountBLL.Instance.Update(account));
            Assert.Equal(3, Set_AccountBLL.Instance.GetModel(site).LoginfailTimes);

            // PaycreditPrice is a decimal, so 0.05 and then 1.25 must read back exactly.
            Assert.Equal(1, Set_CreditBLL.Instance.Add(new Set_CreditModel { SiteID = site, AgentsId = 1, PaycreditName = "积分", PaycreditPrice = 0.05m, DayMaxPcredits = 100, IsEnablepay = true, RankcreditName = "经验", AddTime = DateTime.Now }));
            Set_CreditModel credit = Set_CreditBLL.Instance.GetModel(site);
            Assert.Equal(0.05m, credit.PaycreditPrice);
            credit.PaycreditPrice = 1.25m;
            Assert.True(Set_CreditBLL.Instance.Update(credit));
            Assert.Equal(1.25m, Set_CreditBLL.Instance.GetModel(site).PaycreditPrice);

            Assert.Equal(1, Set_UploadBLL.Instance.Add(new Set_UploadModel { SiteId = site, AgentsId = 1, UploadimgType = ".jpg,.png", UploadimgSize = 204800, WatermarkType = 0, AddTime = DateTime.Now }));
            Set_UploadModel upload = Set_UploadBLL.Instance.GetModel(site);
            Assert.Equal(".jpg,.png", upload.UploadimgType);
            upload.UploadimgSize = 1024;
            Assert.True(Set_UploadBLL.Instance.Update(upload));
            Assert.Equal(1024, Set_UploadBLL.Instance.GetModel(site).UploadimgSize);

            Assert.Equal(1, Set_VshopBLL.Instance.Add(new Set_VshopModel { SiteId = site, AgentsId = 1, IsOpenDistro = true, GuestsCount = 5, MembersCount = 20, Scexpire = 7, Osnformat = "yyyyMMdd", AddTime = DateTime.Now, ModTime = DateTime.Now }));
            // UpdateShoppingCar sets the members count to 30 from its second argument and leaves
            // IsOpenDistro as it was inserted.
            Assert.True(Set_VshopBLL.Instance.UpdateShoppingCar(site, 6, 30, 1, 3));
            Set_VshopModel shop = Set_VshopBLL.Instance.GetModel(site);
            Assert.True(shop.IsOpenDistro);
            Assert.Equal(30, shop.MembersCount);
            // Member rights are kept as one comma-joined string and read back unchanged.
            Assert.True(Set_VshopBLL.Instance.UpdateMemberRightsBySiteId(site, "包邮,折扣"));
            Assert.Equal("包邮,折扣", Set_VshopBLL.Instance.GetModel(site).MemberRights);

            Assert.Equal(1, RefundpasswordBLL.Instance.Add(new RefundpasswordModel { SiteId = site, AgentsId = 1, PassWord = "E1DB6F0379E148A24BE84916D1457BD0", DayTimes = 3, AddTime = DateTime.Now, ModTime = DateTime.Now }));
            RefundpasswordModel refund = RefundpasswordBLL.Instance.GetModel(site);
            Assert.Equal(3, refund.DayTimes);
            refund.DayTimes = 5;
            Assert.True(RefundpasswordBLL.Instance.Update(refund));
            Assert.Equal(5, RefundpasswordBLL.Instance.GetModel(site).DayTimes);

            // Each Delete returns true because its row was added above. GetModel then gives null
            // for a site with no row.
            Assert.True(Set_AccountBLL.Instance.Delete(site));
            Assert.True(Set_CreditBLL.Instance.Delete(site));
            Assert.True(Set_UploadBLL.Instance.Delete(site));
            Assert.True(Set_VshopBLL.Instance.Delete(site));
            Assert.True(RefundpasswordBLL.Instance.Delete(site));
            Assert.Null(Set_UploadBLL.Instance.GetModel(site));
            Assert.Null(RefundpasswordBLL.Instance.GetModel(site));
        }
    }
}
