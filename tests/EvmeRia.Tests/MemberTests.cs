/*
 * Exercises member storage end to end on a site ID of its own. NewUser and Relate insert rows and
 * assert that each insert reports one affected row. The main test then reads users, profiles and
 * parent links back, filters and pages the user list, assigns ranks from spending, and finally
 * deletes a parent. Order matters: ranks are looked up only after the rank rows and the balance
 * exist, and the deletion checks come last because they remove rows the earlier asserts read. A
 * second test checks that an unknown user code gives null, false and an empty list.
 */
using System;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Members, their profiles, ranks and referral relationships.</summary>
    public class MemberTests
    {
        /// <summary>
        /// Builds a user with a code from CodeHelper.GetCode and an Openid made from a new GUID,
        /// which the parent-link lookup later reads back. The nick fills both UserName and
        /// NickName, and the name search below matches on it.
        /// </summary>
        internal static UsersModel NewUser(int siteId, string nick, DateTime addTime)
        {
            UsersModel u = new UsersModel { UserCode = CodeHelper.GetCode(siteId, new Random()), SiteID = siteId, AgentsID = 1, Openid = "o-" + Guid.NewGuid().ToString("N"), UserName = nick, Email = "", Mobile = "", Password = "", NickName = nick, Avatar = "", Salt = "", ShareKey = "", AddTime = addTime };
            Assert.Equal(1, UsersBLL.Instance.Add(u));
            return u;
        }

        /// <summary>
        /// Stores one parent link and asserts one row was written. An empty parentCode gives a
        /// member with a relationship row but no parent.
        /// </summary>
        internal static void Relate(int siteId, string userCode, string parentCode)
        {
            Assert.Equal(1, User_RelationshipBLL.Instance.Add(new User_RelationshipModel { SiteID = siteId, AgentsId = 1, UserCode = userCode, PartendCode = parentCode, AddTime = DateTime.Now, ModTime = DateTime.Now }));
        }

        [Fact]
        public void MembersProfilesRanksAndRelationships()
        {
            const int site = 401;
            UsersModel parent = NewUser(site, "张三", new DateTime(2024, 3, 1));
            UsersModel child = NewUser(site, "张小", new DateTime(2024, 5, 1));
            UsersModel other = NewUser(site, "李四", new DateTime(2024, 5, 2));
            // The parent gets a row with an empty parent code so that it has a relationship record
            // of its own, which the delete checks at the end expect to disappear.
            Relate(site, parent.UserCode, "");
            Relate(site, child.UserCode, parent.UserCode);
            Relate(site, other.UserCode, parent.UserCode);
            Assert.Equal(1, UsersinfoBLL.Instance.Add(new UsersinfoModel { AgentsId = 1, SiteId = site, UserCode = parent.UserCode, UserName = "张三", Phone = "13800000000", RegionCode = "110101", DetailAddress = "一号", Position = "", Company = "", Business = "", AddTime = DateTime.Now }));

            Assert.Equal("张三", UsersBLL.Instance.GetModel(parent.UserCode, site).NickName);
            Assert.Equal("13800000000", UsersinfoBLL.Instance.GetModel(parent.UserCode, site).Phone);
            Assert.Equal(parent.UserCode, User_RelationshipBLL.Instance.GetUser_RelationPartendCode(child.UserCode, site));
            Assert.Equal(parent.Openid, User_RelationshipBLL.Instance.GetParentOpenidByUsercode(child.UserCode, site));
            // Both sides are sorted because the list's row order is not part of the contract; only
            // the set of children is compared.
            Assert.Equal(new[] { child.UserCode, other.UserCode }.OrderBy(x => x), User_RelationshipBLL.GetUserRelationshipList(site, parent.UserCode).Select(r => r.UserCode).OrderBy(x => x));

            int record = 0;
            // The name filter matches the two nicks that contain that character but not the third
            // user, so two rows come back, and record is set through ref to the total match count.
            Assert.Equal(2, UsersBLL.Instance.GetUserList(1, site, "张", 0, "", "", 10, 1, ref record).Rows.Count);
            Assert.Equal(2, record);
            // The date window ends at 23:59:59 on the child's add day and starts a month earlier.
            // The other user, added a day later, and the parent, added two months earlier, fall
            // outside it, so record drops to 1.
            Assert.Equal(child.UserCode, UsersBLL.Instance.GetUserList(1, site, "", 0, "2024-04-01", "2024-05-01 23:59:59", 10, 1, ref record).Rows[0]["UserCode"]);
            Assert.Equal(1, record);

            // ranks by spending: 0 and 500; a balance of 600 reaches the second
            Assert.Equal(1, Set_VshopBLL.Instance.Add(new Set_VshopModel { SiteId = site, AgentsId = 1, Osnformat = "", AddTime = DateTime.Now }));
            // Two ranks with Turnover thresholds of 0 and 500. Only the second sets LevelWeight
            // (1).
            Assert.True(User_RanksBLL.Instance.Add(new User_RanksModel { SiteID = site, AgentsID = 1, Title = "普通", Avatar = "", Turnover = 0, AddTime = DateTime.Now, ModTime = DateTime.Now }));
            Assert.True(User_RanksBLL.Instance.Add(new User_RanksModel { SiteID = site, AgentsID = 1, Title = "金卡", Avatar = "", Turnover = 500, LevelWeight = 1, AddTime = DateTime.Now, ModTime = DateTime.Now }));
            // Two top-ups accumulate: 600 + 0.5 = 600.5. This shows that AddUserPayBalance adds to
            // the balance rather than replacing it, and keeps the decimal part.
            Assert.True(UsersBLL.Instance.AddUserPayBalance(site, child.UserCode, 600m));
            Assert.True(UsersBLL.Instance.AddUserPayBalance(site, child.UserCode, 0.5m));
            Assert.Equal(600.5m, UsersBLL.Instance.GetModel(child.UserCode, site).PayBalance);
            // 600.5 is at least the 500 threshold, so the child gets the higher rank. The other
            // user has no balance and stays on the 0 rank.
            Assert.Equal("金卡", UsersBLL.Instance.GetUserRanksByUserCode(site, child.UserCode).Title);
            Assert.Equal("普通", UsersBLL.Instance.GetUserRanksByUserCode(site, other.UserCode).Title);
            // The rank's UserRd is read back from the stored list rather than assumed. Passed as
            // the rank filter, it returns only the child.
            int gold = User_RanksBLL.Instance.GetModelList(site).First(r => r.Title == "金卡").UserRd;
            Assert.Equal(child.UserCode, UsersBLL.Instance.GetUserList(1, site, "", gold, "", "", 10, 1, ref record).Rows[0]["UserCode"]);
            Assert.Equal(1, record);

            // Updates a subset of the other user's fields; only the mobile number is read back to
            // confirm the write.
            Assert.True(UsersBLL.Instance.UpdatePartUserInfo(site, other.UserCode, "lisi", "13900000000", "l@x.cn", "pw"));
            Assert.Equal("13900000000", UsersBLL.Instance.GetModel(other.UserCode, site).Mobile);

            // deleting the parent takes its profile and relationship and leaves its children without a parent
            Assert.True(UsersBLL.Instance.DeleteUserInfo(1, site, parent.UserCode));
            Assert.Null(UsersBLL.Instance.GetModel(parent.UserCode, site));
            Assert.Null(UsersinfoBLL.Instance.GetModel(parent.UserCode, site));
            Assert.Null(User_RelationshipBLL.Instance.GetModel(parent.UserCode, site));
            Assert.Null(User_RelationshipBLL.Instance.GetUser_RelationPartendCode(child.UserCode, site));
        }

        [Fact]
        public void UnknownMemberIsNotFoundAndGetsNoBalance()
        {
            // A code that was never added on site 401: the lookup returns null, the top-up returns
            // false and the child list is empty, all without throwing.
            Assert.Null(UsersBLL.Instance.GetModel("00000401_x", 401));
            Assert.False(UsersBLL.Instance.AddUserPayBalance(401, "00000401_x", 10m));
            Assert.Empty(User_RelationshipBLL.GetUserRelationshipList(401, "00000401_x"));
        }
    }
}
