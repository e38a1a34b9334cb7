/*
 * Tests the WeChat site account in W_SitesBLL on the WeiSite database. AddSite writes a site row
 * and a back-office user row with a chosen id. The first test chains many updates and reads each
 * value back: profile, QR code, login, password, app credentials, token, access token, WeChat type
 * and payment settings. The second test covers refused password changes and logins, and the empty
 * or zero answers returned for an unknown site.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The WeChat site account (W_SitesBLL) on the WeiSite catalog.</summary>
    public class WeChatSiteTests
    {
        /// <summary>
        /// One shared singleton serves every call in both tests.
        /// </summary>
        private static readonly W_SitesBLL Sites = W_SitesBLL.Instance;

        // No BLL creates a site or its back-office user: the rows go in as the platform would write them.
        private static void AddSite(int id, string oldPassword)
        {
            // Sites live on the WeiSite connection, not the RDBS one that the other test classes
            // use.
            string cs = ConfigHelper.GetRDBSConfig().WeiSiteConnectString;
            // IDENTITY_INSERT lets the site take the given id. UserID equals the site id, and
            // AgentsID 7 is what GetAgentsID later returns.
            SQLHelper.ExecuteNonQuery(cs, CommandType.Text,
                "SET IDENTITY_INSERT W_Sites ON;insert into W_Sites (ID,SiteName,State,UserID,AgentsID) values (@ID,@SiteName,1,@ID,7);SET IDENTITY_INSERT W_Sites OFF",
                new SqlParameter("@ID", id), new SqlParameter("@SiteName", "微店" + id));
            // The password is stored as the 32-character MD5 of the plain text, and the login name
            // is "boss" followed by the id.
            SQLHelper.ExecuteNonQuery(cs, CommandType.Text, "insert into Sys_Users (UserID,AgentsID,LoginName,Password,State) values (@UserID,7,@LoginName,@Password,1)",
                new SqlParameter("@UserID", id), new SqlParameter("@LoginName", "boss" + id), new SqlParameter("@Password", Security.MD5Encrypt(oldPassword, 32)));
        }

        [Fact]
        public void SiteAccountKeepsProfileCredentialsWechatTypeAndPaySettings()
        {
            AddSite(301, "old301");
            AddSite(302, "old302");
            // The last three arguments (QR image, WeChat number, WeChat name) are what GetQRCode
            // reads back below as "wx301|微信301|qr.png".
            Assert.True(Sites.Update_UserInfo(301, "0571-1", "文三路", 120.1m, 30.2m, "标题", "k", "d", "bi", "b", "m", true, false, "sc", true, false, true, 2, 3, "qr.png", "wx301", "微信301"));
            // && stops at the first false, so a failing update leaves the later ones uncalled and
            // the assert fails.
            Assert.True(Sites.Update_Cost(301, 99.5m) && Sites.Update_PackageType(301, 2) && Sites.Update_HeadImg(301, "h.png") && Sites.Update_DefaultPic(301, "d.png"));
            Assert.True(Sites.Update_HomeIndex(301, 1) && Sites.Update_ChannelIndex(301, 2) && Sites.Update_ListIndex(301, 3) && Sites.Update_DetailIndex(301, 4) && Sites.Update_HomeNav(301, 5) && Sites.Update_InsideNav(301, 6));
            DataRow qr = Sites.GetQRCode(301).Rows[0];
            Assert.Equal("wx301|微信301|qr.png", qr["WeChaNo"] + "|" + qr["WeChaName"] + "|" + qr["QR_Code"]);
            Assert.True(Sites.Update_QRCode(302, "q302.png"));
            Assert.Equal("q302.png", Sites.GetQRCode(302).Rows[0]["QR_Code"]);

            // Site 0 finds the account without naming a site. A nonzero site must match the
            // account's site, and the later test shows that 302 gives no row for boss303.
            DataTable login = Sites.Login_UserName_Password("boss302", Security.MD5Encrypt("old302", 32), 0);
            Assert.Equal("302|微店302|7", login.Rows[0]["ID"] + "|" + login.Rows[0]["SiteName"] + "|" + login.Rows[0]["AgentsID"]);
            Assert.Single(Sites.Login_UserName_Password("boss301", Security.MD5Encrypt("old301", 32), 301).Rows);
            // The new password comes first and the old one second, both in plain text. A matching
            // old password gives 1.
            Assert.Equal(1, Sites.Update_Password(301, "new301", "old301"));

            Assert.True(Sites.Update_AppId_AppSecret(301, "wxapp301", "secret301", "gh_301", "tok301"));
            string appId = "", secret = "", account = "", token = "", memberInfo = "";
            // Both getters fill their ref arguments, which start as "" so the assert sees only
            // what was read.
            Sites.GetAppId_AppSecret(301, ref appId, ref secret);
            Sites.GetPublic_Accounts_Token(301, ref account, ref token);
            Assert.Equal("wxapp301/secret301/gh_301/tok301", appId + "/" + secret + "/" + account + "/" + token);
            // Update_Token replaces the token that GetPublic_Accounts_Token returns. The account
            // value is read again but not asserted.
            Assert.True(Sites.Update_Token(301, "tok2") && Sites.Update_ToUserName(301, "gh_to") && Sites.Update_MemberInfo(301, "/m/list"));
            Sites.GetPublic_Accounts_Token(301, ref account, ref token);
            Sites.GetMemberInfo(301, ref memberInfo);
            Assert.Equal("tok2 /m/list", token + " " + memberInfo);
            // The times are compared through their string forms, so they agree only to the
            // precision of the default DateTime format.
            DateTime when = new DateTime(2024, 5, 6, 7, 8, 9), readWhen = DateTime.MinValue;
            string access = "";
            Assert.True(Sites.Update_Access_token(301, "acc301", when));
            Sites.GetAccess_token(301, ref access, ref readWhen);
            Assert.Equal("acc301 " + when, access + " " + readWhen);

            // No type row exists yet, so the check is false. Below, type 4 gives true and type 2
            // gives false.
            Assert.False(Sites.CheckWechatType(301));
            Assert.True(Sites.InsertSiteWechatType(301, 4) && Sites.InsertSiteWechatType(302, 2));
            Assert.True(Sites.CheckWechatType(301));
            Assert.False(Sites.CheckWechatType(302));
            // UpdateSiteWechatType changes an existing row, and it answers false for a site that
            // has none.
            Assert.True(Sites.UpdateSiteWechatType(302, 4));
            Assert.True(Sites.CheckWechatType(302));
            Assert.Equal("4", Sites.GetSiteWechatType(302).Rows[0]["WechatType"].ToString());

            // The answer is the site name and the login name joined by a comma.
            Assert.Equal("微店301,boss301", Sites.GetW_SiteInf(301));
            Assert.Equal("微店302", Sites.GetSiteName(302));
            Assert.Equal(7, Sites.GetAgentsID(302));

            // The payment settings are inserted directly, and GetWeiXinMchInfo reads them back
            // into a WechatMchInfo.
            SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text,
                "insert into Payment_WeiXinConfig (siteid,PCName,AppID,mchid,AppSecret,PartnerKey,APIClient_key,IsSLOpen) values (@siteid,@PCName,'wxapp301','1230000109','secret301','pk301','key.pem',1)",
                new SqlParameter("@siteid", 301), new SqlParameter("@PCName", "微店支付"));
            WechatMchInfo mch = Sites.GetWeiXinMchInfo(301);
            // Joining the fields with spaces lets one assert show all seven values, and IsSLOpen
            // reads back as 1.
            Assert.Equal("301 wxapp301 1230000109 pk301 key.pem 微店支付 1", string.Join(" ", mch.SiteID, mch.AppID, mch.MCHID, mch.PartnerKey, mch.APIClient_key, mch.PCName, mch.IsSLOpen));
        }

        [Fact]
        public void WrongOldPasswordOrLoginIsRefusedAndUnknownSiteGivesEmptyAnswers()
        {
            AddSite(303, "old303");
            // A wrong old password answers -1 and leaves the stored password as it was, so the
            // next call with the right one answers 1.
            Assert.Equal(-1, Sites.Update_Password(303, "new303", "wrong"));
            Assert.Equal(1, Sites.Update_Password(303, "new303", "old303"));
            // the stored hash is the MD5 of the new password, so the new one is now the old one
            Assert.Equal(-1, Sites.Update_Password(303, "x", "old303"));
            Assert.Equal(1, Sites.Update_Password(303, "x", "new303"));
            // the back-office login reads the changed password
            Assert.Single(Sites.Login_UserName_Password("boss303", Security.MD5Encrypt("x", 32), 0).Rows);
            Assert.Empty(Sites.Login_UserName_Password("boss303", Security.MD5Encrypt("old303", 32), 0).Rows);
            Assert.Empty(Sites.Login_UserName_Password("boss303", Security.MD5Encrypt("x", 32), 302).Rows);
            // An unknown site gives "" for text, 0 for numbers and for the SiteID of the payment
            // info, and false for the type update.
            Assert.Equal("", Sites.GetSiteName(399));
            Assert.Equal("", Sites.GetW_SiteInf(399));
            Assert.Equal(0, Sites.GetAgentsID(399));
            Assert.Equal(0, Sites.GetWeiXinMchInfo(399).SiteID);
            Assert.False(Sites.UpdateSiteWechatType(399, 4));
        }
    }
}
