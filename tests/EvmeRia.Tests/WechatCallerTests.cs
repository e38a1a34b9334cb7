/*
 * Tests BLL and DAL code that joins site rows to the WeChat client. A site's access token comes
 * from its stored AppId and AppSecret and is cached in HttpRuntime.Cache under the AppId. A
 * template id is taken from the settings table when one is saved there and fetched from WeChat
 * otherwise. Distributor QR codes are made with the site's account and then combined into image
 * files on disk. AddSite deletes the site row before inserting it, so the tests can run again on
 * the same ids.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Web;
using ALRITRA.ClassLibrary;
using EvmeRia.BLL;
using EvmeRia.Core;
using EvmeRia.DAL;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The callers joined to the WeChat client: the site's token, template ids, distributor QR codes.</summary>
    public class WechatCallerTests
    {
        private static void AddSite(int id, string appId, string appSecret)
        {
            // The delete first lets the fixed id be inserted again when the tests run a second
            // time. Only the name and the app credentials are written.
            SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().WeiSiteConnectString, CommandType.Text,
                "delete from W_Sites where ID=@ID; SET IDENTITY_INSERT W_Sites ON; insert into W_Sites(ID,SiteName,AppId,AppSecret) values(@ID,@Name,@AppId,@AppSecret); SET IDENTITY_INSERT W_Sites OFF",
                new SqlParameter("@ID", id), new SqlParameter("@Name", "店" + id), new SqlParameter("@AppId", appId), new SqlParameter("@AppSecret", appSecret));
        }

        [Fact]
        public void SiteAccessTokenComesFromTheStoredAppIdAndIsSharedThroughTheCache()
        {
            AddSite(501, Wx.App, Wx.Secret);
            AddSite(502, Wx.App, "wrong-secret");
            // Both sites share one AppId and so one cache entry, which is why the failing site 502
            // is asked first while the entry is empty.
            HttpRuntime.Cache.Remove(Wx.App);
            // A wrong secret answers "" and logs errcode 40125 with expires_in 0. The success line
            // below shows the token as "***".
            Assert.Contains("accToken:,errcode:40125,expires_in:0", Wx.Logged(() => Assert.Equal("", W_SitesBLL.Instance.GetAccessToken(502))));
            Assert.Contains("accToken:***,errcode:,expires_in:7200", Wx.Logged(() =>
            {
                string token = W_SitesBLL.Instance.GetAccessToken(501);
                Assert.Equal("张小明", WechatApi.GetWechatUser(token, Wx.Fan).nickname);
                // Cached under the site's AppId: the same token again, and the client finds this one.
                Assert.Equal(token, W_SitesBLL.Instance.GetAccessToken(501));
                // Passing an empty secret still gives the same token, because the client finds it
                // cached under the AppId.
                Assert.Equal(token, WechatApi.GetAccessToken(Wx.App, ""));
            }));
        }

        [Fact]
        public void TemplateIdComesFromTheTableOrElseFromWechat()
        {
            string token = Wx.Token();
            // Add answers a bool here, not a count.
            Assert.True(TemplateMessageSetBLL.Instance.Add(new TemplateMessageSetModel { SiteID = 503, ListID = 1, ShortID = "TM00017", TemplateId = "saved-template-503" }));
            // A TemplateId of a single space counts as not saved, so the lookup below fetches the
            // id from WeChat.
            Assert.True(TemplateMessageSetBLL.Instance.Add(new TemplateMessageSetModel { SiteID = 503, ListID = 2, ShortID = "OPENTM202238091", TemplateId = " " }));
            Assert.Equal("saved-template-503", TemplateMessageSetDAL.GetTmpId(503, 1, "TM00017", token));
            string fetched = TemplateMessageSetDAL.GetTmpId(503, 2, "OPENTM202238091", token);
            Assert.Equal(WechatApi.GetTemplateId(token, "OPENTM202238091"), fetched);
            // Site 504 has no saved row and a different short id, so its fetched id differs from
            // the one fetched for OPENTM202238091.
            Assert.NotEqual(fetched, TemplateMessageSetDAL.GetTmpId(504, 1, "TM00017", token));
            // With no saved row and a bad token, the lookup answers "".
            Assert.Equal("", TemplateMessageSetDAL.GetTmpId(503, 3, "TM00017", "bad-token"));
        }

        [Fact]
        public void PromoteQrCodeIsMadeWithTheSitesAccountAndCombinedOnDisk()
        {
            AddSite(504, Wx.Branch, Wx.BranchSecret);
            // One call passes a shop code and the other passes an empty one, which gives two
            // different codes for the same site.
            string shop = DistributorsBLL.Instance.CreatePromoteQrCode(504, "c5040A8"), site = DistributorsBLL.Instance.CreatePromoteQrCode(504, "");
            Assert.Matches("^https://mp.weixin.qq.com/cgi-bin/showqrcode\\?ticket=gQ[-_0-9A-Za-z]{40}$", shop);
            // The same site and code give the same URL again.
            Assert.Equal(shop, DistributorsBLL.Instance.CreatePromoteQrCode(504, "c5040A8"));
            Assert.NotEqual(shop, site);

            // The answer is a file name of the form "re_" plus 20 digits plus ".png". Substring(3)
            // strips "re_" to name the thumbnail.
            string name = DistributorsBLL.Instance.CreateNewQrCodePromote(shop, 504);
            Assert.Matches("^re_[0-9]{20}\\.png$", name);
            // The thumbnail path uses today's date, so creating the file and checking it must
            // happen on the same day.
            string thumb = IOHelper.GetMapPath("/cache_images/" + DateTime.Now.ToString("yyyyMMdd") + "/504/tn_" + name.Substring(3));
            // The using blocks release the image files once the sizes have been read.
            using (Image combined = Image.FromFile(IOHelper.GetMapPath("/upload/504/promoteqrcode/" + name)))
            using (Image small = Image.FromFile(thumb))
            {
                Assert.Equal(new Size(420, 200), combined.Size);
                Assert.Equal(new Size(180, 180), small.Size);
            }

            // A site without a WeChat account gets no ticket, and the empty code is not downloaded.
            string none = DistributorsBLL.Instance.CreatePromoteQrCode(505, "c5050A8");
            Assert.Equal("https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=", none);
            Assert.Equal("", DistributorsBLL.Instance.CreateNewQrCodePromote(none, 505));
        }
    }
}
