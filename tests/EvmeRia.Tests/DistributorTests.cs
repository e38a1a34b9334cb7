/*
 * Covers distributors end to end through the BLL, using one DAL directly for shop logs. Settings
 * writes a site's distribution settings, including audit on or off and a relation rule. Member
 * creates a user related to a parent and registers it as a distributor only when a shop name is
 * given; CommissionTests reuses both helpers. Each test takes its own site number, builds a small
 * tree of members and shops, then checks the counts, lists and values left by registration,
 * approval, moves, deletes, commission and level changes. Read reloads a distributor so the checks
 * see stored values rather than the in-memory model.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using EvmeRia.DAL;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Distributors: registration, the tree, state, level, expiry, lists, shop QR code, settings, logs, payout accounts.</summary>
    public class DistributorTests
    {
        /// <summary>
        /// Writes the site's settings with registration open and fixed level nicknames.
        /// checkCommission sets IsCheckCommission, and relationRule sets RelationRule, which
        /// defaults to 1.
        /// </summary>
        internal static void Settings(int siteId, bool checkCommission, int relationRule = 1)
        {
            Assert.True(Set_DistrShopModelBLL.Instance.AddDistrShopInfo(new Set_DistrShopModel { AgentsId = 1, SiteId = siteId, IsOpenReg = true, IsCheckCommission = checkCommission, RelationRule = relationRule, Necessary = "", NickNameLev1 = "一级", NickNameLev2 = "二级", NickNameLev3 = "三级", RegRemark = "", RecruitRemark = "", PropagandaImg = "", AddTime = DateTime.Now, ModTime = DateTime.Now }));
        }

        /// <summary>A member with a parent, made a distributor (Add, status 1) when shopName is given.</summary>
        internal static DistributorsModel Member(int siteId, string nick, string parentUserCode, string shopName)
        {
            // The user is created and related to parentUserCode first; an empty parent code is
            // passed for members at the top of a tree.
            UsersModel user = MemberTests.NewUser(siteId, nick, DateTime.Now);
            MemberTests.Relate(siteId, user.UserCode, parentUserCode);
            DistributorsModel d = new DistributorsModel { DistributionCode = CodeHelper.GetCode(siteId, new Random()), AgentsId = 1, SiteId = siteId, UserCode = user.UserCode, ShopName = shopName, TrueName = nick, Mobile = "138" + siteId, DistroStatus = 1, RegisterTime = DateTime.Now };
            // Without a shop name, the model is returned unsaved, with status 1 and a fresh code,
            // for SetDistribution or DistributionAdd to register.
            if (shopName != null)
            {
                Assert.True(DistributorsBLL.Instance.Add(d));
            }
            return d;
        }

        /// <summary>
        /// Reloads the distributor by site and code; once it has been deleted this returns null.
        /// </summary>
        private static DistributorsModel Read(DistributorsModel d)
        {
            return DistributorsBLL.Instance.GetDistributorInfoByCode(d.SiteId, d.DistributionCode);
        }

        [Fact]
        public void MemberBecomesADistributorUnderItsFather()
        {
            const int site = 441;
            // Relation rule 0. Here the father passed to SetDistribution is already the member's
            // parent.
            Settings(site, false, 0);
            DistributorsModel top = Member(site, "甲", "", "甲店");
            DistributorsModel low = Member(site, "乙", top.UserCode, null);
            low.ShopName = "乙店";
            // low is registered under top, which now counts one direct sub-distributor, and low's
            // parent shop name is top's.
            Assert.True(DistributorsBLL.Instance.SetDistribution(1, site, top.UserCode, low));
            Assert.Equal(1, Read(top).CountSubDistro);
            Assert.Equal("甲店", DistributorsBLL.Instance.GetParentShopNameByUserCode(site, low.UserCode));
        }

        [Fact]
        public void TreeCountsAndListsFollowRegistrationApprovalMovesAndDeletes()
        {
            const int site = 445;
            Settings(site, false, 0);
            DistributorsModel top = Member(site, "甲", "", "甲店");
            DistributorsModel mid = Member(site, "乙", top.UserCode, "乙店");
            DistributorsModel buyer = Member(site, "丙", top.UserCode, null);

            // an applicant waits with status 0; SetDistribution makes a member a distributor under a father
            DistributorsModel applicant = Member(site, "丁", top.UserCode, null);
            applicant.ShopName = "丁店";
            applicant.DistroStatus = 0;
            // DistributionAdd stores the applicant with status 0.
            Assert.True(DistributorsBLL.Instance.DistributionAdd(applicant));
            DistributorsModel low = Member(site, "戊", mid.UserCode, null);
            low.ShopName = "戊店";
            // low becomes a shop under mid.
            Assert.True(DistributorsBLL.Instance.SetDistribution(1, site, mid.UserCode, low));
            // mid counts low as direct and second-level, and top counts it at the third level: mid
            // is (1, 1, 0) and top is (1, 0, 1).
            Assert.Equal(new[] { 1, 1, 0 }, new[] { Read(mid).CountSubDistro, Read(mid).CountDistro2, Read(mid).CountDistro3 });
            Assert.Equal(new[] { 1, 0, 1 }, new[] { Read(top).CountSubDistro, Read(top).CountDistro2, Read(top).CountDistro3 });
            // A distributor with no parent reports 总商城 as its parent shop name.
            Assert.Equal("总商城", DistributorsBLL.Instance.GetParentShopNameByUserCode(site, top.UserCode));

            int record = 0;
            // top's sub-list holds mid and the pending applicant, compared without regard to
            // order.
            Assert.Equal(new[] { "乙店", "丁店" }.OrderBy(x => x), DistributorsBLL.Instance.GetDistriSubList(1, site, top.UserCode, 10, 1, ref record).Rows.Cast<DataRow>().Select(r => (string)r["ShopName"]).OrderBy(x => x));
            // Three members were related directly under top (mid, buyer and applicant), and all
            // three are listed, with or without a shop.
            Assert.Equal(3, DistributorsBLL.Instance.GetDistriSubBuyers(1, site, top.UserCode, 10, 1, ref record).Rows.Count);
            // The result is a string of codes, each wrapped in single quotes; low, two levels
            // under top, is in it.
            Assert.Contains("'" + low.DistributionCode + "'", DistributorsBLL.Instance.GetDistriCodeLevel5ByDistriUserCode(1, site, top.UserCode));

            // moving the low shop from 乙 to 甲
            Assert.True(DistributorsBLL.Instance.AdjustDistriSubSup(1, site, low.UserCode, top.UserCode));
            // The move rewrites low's parent in the relationship data to top.
            Assert.Equal(top.UserCode, User_RelationshipBLL.Instance.GetUser_RelationPartendCode(low.UserCode, site));
            Assert.Equal(0, Read(mid).CountSubDistro);
            // top's counts shift from (1, 0, 1) to (1, 1, 0): low now counts at the second level
            // rather than the third.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { Read(top).CountSubDistro, Read(top).CountDistro2, Read(top).CountDistro3 });
            // a member who is no distributor cannot be moved
            Assert.False(DistributorsBLL.Instance.AdjustDistriSubSup(1, site, buyer.UserCode, mid.UserCode));

            // State 0 lists only the applicant; approving it to 1 empties that list.
            Assert.Equal(1, DistributorsBLL.Instance.GetDistributorsByState(1, site, "", "", "", "", 0, 10, 1, ref record).Rows.Count);
            Assert.True(DistributorsBLL.Instance.UpdateDistributorState(site, applicant.DistributionCode, 1));
            Assert.Equal(0, DistributorsBLL.Instance.GetDistributorsByState(1, site, "", "", "", "", 0, 10, 1, ref record).Rows.Count);
            // Searching by top's distribution code lists three rows once the move and the approval
            // are done.
            Assert.Equal(3, DistributorsBLL.Instance.GetDistriListByOtherDistriCode(1, site, top.DistributionCode, "", "", "", "", 10, 1, ref record).Rows.Count);

            // deleting a member who is a distributor takes the shop and its count at the parent
            Assert.True(UsersBLL.Instance.DeleteUserInfo(1, site, low.UserCode));
            Assert.Null(Read(low));
            // All three of top's counts drop to 0.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { Read(top).CountSubDistro, Read(top).CountDistro2, Read(top).CountDistro3 });
        }

        [Fact]
        public void LevelFollowsCommissionOrSalesAsTheSiteChooses()
        {
            const int site = 447;
            Settings(site, false, 0);
            DistributorsModel top = Member(site, "甲", "", "甲店");
            DistributorsModel mid = Member(site, "乙", top.UserCode, "乙店");
            // Silver needs no commission and has weight 1. Gold has thresholds of 100 commission
            // and 100 order money, and weight 2.
            DistriLevelModel silver = new DistriLevelModel { DistriLevel = CodeHelper.GetCode(site, new Random()), SiteId = site, AgentsId = 1, LevelName = "银牌", LevelWeight = 1, TotalCommission = 0 };
            Assert.True(DistriLevelBLL.Instance.AddDistriLevelInfo(silver));
            DistriLevelModel gold = new DistriLevelModel { DistriLevel = CodeHelper.GetCode(site, new Random()), SiteId = site, AgentsId = 1, LevelName = "金牌", LevelWeight = 2, TotalCommission = 100, TotalDistrOrderMoney = 100 };
            Assert.True(DistriLevelBLL.Instance.AddDistriLevelInfo(gold));
            // Levels come back heaviest first: gold, then silver.
            Assert.Equal(new[] { "金牌", "银牌" }, DistriLevelBLL.Instance.GetDistriLevelListBySiteId(site).Rows.Cast<DataRow>().Select(r => (string)r["LevelName"]));
            Assert.True(DistributorsBLL.Instance.UpdateDistriCommission(site, mid.DistributionCode, 150m));
            DistriLevelModel level = null;
            // TellDisLevel writes the level through ref. mid, with 150 commission, gets gold; top,
            // with 0, gets silver.
            DistributorsBLL.Instance.TellDisLevel(site, mid.DistributionCode, ref level);
            Assert.Equal("金牌", level.LevelName);
            DistributorsBLL.Instance.TellDisLevel(site, top.DistributionCode, ref level);
            Assert.Equal("银牌", level.LevelName);
            // top is set to gold by hand, without reaching either threshold.
            Assert.True(DistributorsBLL.Instance.UpdateDistriLevel(site, top.DistributionCode, gold.DistriLevel));

            // a shop given the level is listed under it whatever it earned
            int record = 0;
            // Under the commission rule both shops are listed as gold: mid by its 150 and top by
            // the manual level.
            Assert.Equal(new[] { "乙店", "甲店" }, DistributorsBLL.Instance.GetDistributorsList(1, site, "", "", gold.DistriLevel, "CountCommissions", "", "", 1, 10, 1, ref record).Rows.Cast<DataRow>().Select(r => (string)r["ShopName"]).OrderBy(x => x));
            // ranked by sales instead, 乙 (commission but no sales) is not gold
            Assert.True(Set_DistrShopModelBLL.Instance.UpdateDistrShopUpgradeCondition(site, 2));
            Assert.Equal("甲店", DistributorsBLL.Instance.GetDistributorsList(1, site, "", "", gold.DistriLevel, "", "", "", 1, 10, 1, ref record).Rows.Cast<DataRow>().Single()["ShopName"]);
            // With 100m in the fourth position, only mid at 150 is returned; top at 0 is not.
            Assert.Equal("乙店", DistributorsBLL.Instance.GetDistriCommissionInfo(1, site, "", 100m, 0m, 1, 10, 1, ref record).Rows.Cast<DataRow>().Single()["ShopName"]);
        }

        [Fact]
        public void ShopNumberQrCodeLogsSettingsAndAccounts()
        {
            const int site = 443;
            Settings(site, true, 0);
            DistributorsModel shop = Member(site, "甲", "", "甲店");
            string shopNo = DistributorsBLL.Instance.GetShopNo(site, "88");
            // For site 443 and "88" the shop number is c443088, which also names the QR file.
            Assert.Equal("c443088", shopNo);
            string file = DistributorsBLL.Instance.CreateShopQrCode(site, "http://shop/c443088", shopNo);
            Assert.Equal("c443088.png", file);
            // The image is written under /upload/443/shopqrcode/ and starts with the first four
            // bytes of the PNG signature.
            byte[] png = File.ReadAllBytes(IOHelper.GetMapPath("/upload/443/shopqrcode/c443088.png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));

            Set_DistrShopModel settings = Set_DistrShopModelBLL.Instance.GetDistrShopInfo(site);
            settings.MinCommission = 50m;
            Assert.True(Set_DistrShopModelBLL.Instance.UpdateDistrShopInfo(settings));
            // Changing the upgrade condition afterwards keeps the MinCommission of 50 that was
            // written just before.
            Assert.True(Set_DistrShopModelBLL.Instance.UpdateDistrShopUpgradeCondition(site, 2));
            settings = Set_DistrShopModelBLL.Instance.GetDistrShopInfo(site);
            Assert.Equal(new object[] { 50m, 2 }, new object[] { settings.MinCommission, settings.UpgrandCondition });

            foreach (string op in new[] { "管理员", "客服" })
            {
                Assert.True(DistributorLogBLL.Instance.AddDistributorLog(new DistributorLogModel { LogCode = CodeHelper.GetCode(site, new Random()), AgentsId = 1, SiteId = site, UId = 1, Operator = op, ActionType = 1, ActionDes = "审核", ActionTime = DateTime.Now, OpperIP = "127.0.0.1" }));
            }
            int record = 0;
            // "客" matches part of one operator name, so only that log is returned.
            Assert.Equal("客服", DistributorLogBLL.Instance.GetDistributorLogListBySiteId(site, "客", 1, "", "", 10, 1, ref record).Rows.Cast<DataRow>().Single()["Operator"]);
            // Both logs fall after a start date of yesterday, formatted yyyy-MM-dd.
            Assert.Equal(2, DistributorLogBLL.Instance.GetDistributorLogListBySiteId(site, "", -1, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"), "", 10, 1, ref record).Rows.Count);
            // Shop logs go through the DAL directly; GetModel finds one by site and Openid.
            DistrShopLogsDAL shopLogs = new DistrShopLogsDAL();
            DistrShopLogsModel shopLog = new DistrShopLogsModel { Agentsid = 1, SiteId = site, DistributorCode = shop.DistributionCode, PardentShopName = "", Mobile = "", UserName = "甲", Openid = "oShopLog443", ActionType = 1, ActionTime = DateTime.Now, ActionDes = "开店", OpperIP = "127.0.0.1" };
            Assert.True(shopLogs.Add(shopLog));
            shopLog.ActionDes = "关店";
            Assert.True(shopLogs.Update(shopLog));
            Assert.Equal("关店", shopLogs.GetModel(site, "oShopLog443").ActionDes);

            // A default bank account of type 30, plus a second account of type 20 with an
            // email-style number, both for the same shop.
            DistroAccountsModel account = new DistroAccountsModel { DistroAccountCode = CodeHelper.GetCode(site, new Random()), AgentsId = 1, SiteId = site, AccType = 30, UId = 0, DistributionCode = shop.DistributionCode, TrueName = "甲", AccountNo = "6222000011112222", Mobile = "13800000000", BankName = "工商银行", IsDefault = true, AddTime = DateTime.Now, ModTime = DateTime.Now };
            Assert.True(DistroAccountsBLL.Instance.Add(account));
            Assert.True(DistroAccountsBLL.Instance.Add(new DistroAccountsModel { DistroAccountCode = CodeHelper.GetCode(site, new Random()), AgentsId = 1, SiteId = site, AccType = 20, UId = 0, DistributionCode = shop.DistributionCode, TrueName = "甲", AccountNo = "a@b.cn", Mobile = "", BankName = "", AddTime = DateTime.Now, ModTime = DateTime.Now }));
            account.AccountNo = "6222000033334444";
            Assert.True(DistroAccountsBLL.Instance.Update(account));
            // GetModel takes the account code first and the site second, the reverse of most calls
            // here.
            Assert.Equal("6222000033334444", DistroAccountsBLL.Instance.GetModel(account.DistroAccountCode, site).AccountNo);
            // This list takes a table name, a raw where clause and an order clause; both of the
            // shop's accounts come back.
            Assert.Equal(2, DistroAccountsBLL.Instance.GetDistroAccountsList("bsp_DistroAccounts_01", "DistributionCode='" + shop.DistributionCode + "'", "order by AddTime desc", 10, 1, ref record).Rows.Count);
        }

        [Fact]
        public void SetDistributionUnderRelationRuleOneCountsAtTheNewFather()
        {
            const int site = 701;
            // Relation rule 1: sun's parent is li, but sun is made a shop under wang.
            Settings(site, false, 1);
            DistributorsModel li = Member(site, "李", "", "李店");
            DistributorsModel wang = Member(site, "王", "", "王店");
            DistributorsModel sun = Member(site, "孙", li.UserCode, null);
            sun.ShopName = "孙店";
            Assert.True(DistributorsBLL.Instance.SetDistribution(1, site, wang.UserCode, sun));
            // Under this rule the relationship parent becomes wang, the father passed in.
            Assert.Equal(wang.UserCode, User_RelationshipBLL.Instance.GetUser_RelationPartendCode(sun.UserCode, site));
            // wang counts sun as direct and second-level, while li, the former parent, counts
            // nothing.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { Read(wang).CountSubDistro, Read(wang).CountDistro2, Read(wang).CountDistro3 });
            Assert.Equal(0, Read(li).CountSubDistro);
        }

        [Fact]
        public void CommissionListComesBackInTheOrderAsked()
        {
            const int site = 702;
            Settings(site, false, 0);
            // Three shops with no parent, given commissions of 30, 10 and 20.
            foreach (var shop in new[] { Tuple.Create("甲店", 30m), Tuple.Create("乙店", 10m), Tuple.Create("丙店", 20m) })
            {
                Assert.True(DistributorsBLL.Instance.UpdateDistriCommission(site, Member(site, shop.Item1, "", shop.Item1).DistributionCode, shop.Item2));
            }
            int record = 0;
            // With 0 in the position after the two zero amounts, rows come back in ascending
            // commission order: 10, 20, 30.
            Assert.Equal(new[] { "乙店", "丙店", "甲店" }, DistributorsBLL.Instance.GetDistriCommissionInfo(1, site, "", 0m, 0m, 0, 10, 1, ref record).Rows.Cast<DataRow>().Select(r => (string)r["ShopName"]));
        }
    }
}
