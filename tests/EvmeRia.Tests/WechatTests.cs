/*
 * Tests the WeChat client WechatApi and the two template-notice helpers. The calls cover access
 * tokens, JS and card tickets, the JS-SDK signature, QR codes, short URLs, users and remarks, web
 * OAuth, customer, mass and template messages, media upload, cards, third-party component
 * authorization, callback parsing and XML replies. Sha1 recomputes the signatures independently.
 * Tokens and tickets are shared through HttpRuntime.Cache, so some tests clear an entry first to
 * force a real request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Linq;
using ALRITRA.ClassLibrary;
using EvmeRia.Core;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The WeChat client (WechatApi) and the template notices, against the outside stand-in.</summary>
    public class WechatTests
    {
        /// <summary>
        /// Gives lowercase hex of the SHA-1 of the UTF-8 bytes, the form the signature checks below
        /// expect.
        /// </summary>
        private static string Sha1(string s)
        {
            return string.Concat(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        [Fact]
        public void AccessTokenIsCachedPerAppAndAnErrorComesBackAsText()
        {
            // Clearing the entry makes the first call go out, and with a wrong secret it answers
            // the error text rather than "".
            HttpRuntime.Cache.Remove(Wx.Branch);
            Assert.Equal("invalid appsecret", WechatApi.GetAccessToken(Wx.Branch, "wrong"));
            string token = WechatApi.GetAccessToken(Wx.Branch, Wx.BranchSecret);
            Assert.Matches("^[0-9a-f]{128}$", token);
            // Once a token is cached for the AppId, even a wrong secret gets it back: the cache
            // key is the AppId alone.
            Assert.Equal(token, WechatApi.GetAccessToken(Wx.Branch, "wrong"));
            Assert.NotEqual(token, Wx.Token());

            string errcode = null;
            int expiresIn = 0;
            // The ref overload does not use the cache. It returns a new 128-character token, and
            // on failure it answers "" with the error code in errcode instead of error text.
            string fresh = WechatApi.GetAccessToken(Wx.Branch, Wx.BranchSecret, ref errcode, ref expiresIn);
            Assert.True(fresh.Length == 128 && fresh != token && errcode == "" && expiresIn == 7200);
            Assert.Equal("", WechatApi.GetAccessToken(Wx.Branch, "wrong", ref errcode, ref expiresIn));
            Assert.Equal("40125", errcode);
        }

        [Fact]
        public void TicketsAreCachedPerTokenAndJsConfigIsSignedOverThePageUrl()
        {
            string token = Wx.Token();
            // Both tickets are 86 characters long, and the card ticket is cached under "card_"
            // followed by the token.
            string ticket = WechatApi.GetTicket(token), cardTicket = WechatApi.GetCardTicket(token);
            Assert.True(ticket.Length == 86 && cardTicket.Length == 86 && ticket != cardTicket);
            Assert.Equal(cardTicket, HttpRuntime.Cache["card_" + token]);
            // A bad token answers the error text, and no cache entry is left under that token.
            Assert.Equal("invalid credential", WechatApi.GetTicket("no-such-token"));
            Assert.Null(HttpRuntime.Cache["no-such-token"]);

            // Inside this block the current request URL ends with "/pay.aspx?order=500", and the
            // signature must cover it, query included.
            using (new FakeRequest("pay.aspx", "order=500"))
            {
                JObject config = JObject.Parse(WechatApi.GetJsConfigJson(false, Wx.App, ticket, "chooseWXPay", "scanQRCode"));
                string url = HttpContext.Current.Request.Url.ToString();
                Assert.EndsWith("/pay.aspx?order=500", url);
                Assert.Matches("^[0-9A-Za-z]{20}$", (string)config["nonceStr"]);
                // The fields are joined in alphabetical key order. The returned signature is
                // lowered before comparing, so uppercase hex also passes.
                string signed = string.Format("jsapi_ticket={0}&noncestr={1}&timestamp={2}&url={3}", ticket, config["nonceStr"], config["timestamp"], url);
                Assert.Equal(Sha1(signed), ((string)config["signature"]).ToLower());
                Assert.Equal(new[] { "chooseWXPay", "scanQRCode" }, config["jsApiList"].ToObject<string[]>());
            }
        }

        [Fact]
        public void QrCodesAndShortUrls()
        {
            string token = Wx.Token();
            // The temporary code lasts 600 seconds and uses the numeric scene "500". The permanent
            // one passes 0 and a text scene.
            QrcodeParameter temporary = WechatApi.CreateQrCode(token, 600, QrcodeActionName.qr_scene, "500");
            QrcodeParameter permanent = WechatApi.CreateQrCode(token, 0, QrcodeActionName.qr_limit_str_scene, "mall_qrshop_500");
            Assert.Equal(600, temporary.expire_seconds);
            // The same permanent text scene gives the same ticket again.
            Assert.Equal(permanent.ticket, WechatApi.CreateQrCode(token, 0, QrcodeActionName.qr_limit_str_scene, "mall_qrshop_500").ticket);
            Assert.NotEqual(temporary.ticket, permanent.ticket);
            // GetQrCode only puts the showqrcode address in front of the ticket.
            Assert.Equal("https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + permanent.ticket, WechatApi.GetQrCode(permanent.ticket));
            // A text scene on a numeric-scene code goes out as scene_id 0, which WeChat refuses.
            Assert.Null(WechatApi.CreateQrCode(token, 0, QrcodeActionName.qr_limit_scene, "mall_qrshop_500").ticket);

            // The same long URL gives the same short URL again. A relative address answers "".
            string shortUrl = WechatApi.GetShortUrl(token, "http://shop.example/goods?id=500");
            Assert.StartsWith("https://w.url.cn/s/", shortUrl);
            Assert.Equal(shortUrl, WechatApi.GetShortUrl(token, "http://shop.example/goods?id=500"));
            Assert.Equal("", WechatApi.GetShortUrl(token, "goods?id=500"));
        }

        [Fact]
        public void UsersRemarksAndWebOauth()
        {
            string token = Wx.Token();
            // The remark update answers 0, and the remark is read back on the user.
            Assert.Equal(0, WechatApi.UpdateWechatUserRemark(token, Wx.Fan, "老客户500"));
            WechatUser fan = WechatApi.GetWechatUser(token, Wx.Fan);
            Assert.True(fan.nickname == "张小明" && fan.remark == "老客户500" && fan.subscribe == 1);
            Assert.Equal(new[] { 2, 101 }, fan.tagid_list);
            Assert.Equal("李美丽", WechatApi.GetWechatUser(token, Wx.Fan2).nickname);
            // An unknown openid comes back as errcode 40003 on the user object, without an
            // exception.
            Assert.Equal(40003, WechatApi.GetWechatUser(token, "oUnknown").errcode);

            // The redirect address is passed already escaped. The code that comes back is then
            // exchanged for tokens whose openid is the first fan's.
            string authorize = WechatApi.GetOauthUrl(Wx.App, Uri.EscapeDataString("http://shop.example/cb?site=500"), OauthScope.snsapi_userinfo, "s500");
            string code = Wx.Redirected(authorize, "code");
            OauthParameter oauth = WechatApi.GetOauthParameter(Wx.App, Wx.Secret, code);
            Assert.Equal(Wx.Fan, oauth.openid);
            // The OAuth token checks as 0 only for its own openid and gives 40003 for another.
            Assert.Equal(0, WechatApi.CheckOauthAccessToken(oauth.access_token, Wx.Fan));
            Assert.Equal(40003, WechatApi.CheckOauthAccessToken(oauth.access_token, Wx.Fan2));
            // The refresh gives a new access token, and that token reads the user's privilege
            // list.
            OauthParameter refreshed = WechatApi.RefreshOauthParameter(Wx.App, oauth.refresh_token);
            Assert.NotEqual(oauth.access_token, refreshed.access_token);
            Assert.Equal(new[] { "chinaunicom" }, WechatApi.GetOauthWechatUser(refreshed.access_token, Wx.Fan).privilege);
            // A code is good once.
            Assert.Null(WechatApi.GetOauthParameter(Wx.App, Wx.Secret, code).access_token);
        }

        [Fact]
        public void CustomMassAndTemplateMessages()
        {
            string token = Wx.Token();
            List<NewsData> news = new List<NewsData> { new NewsData { title = "新品", url = "http://shop.example/1" }, new NewsData { title = "特价", url = "http://shop.example/2" } };
            // Customer-service sends answer 0, while the NotFan recipient gets 43004.
            Assert.Equal(0, WechatApi.SendServiceTextMessage(token, Wx.Fan, "您的订单500已发货"));
            Assert.Equal(0, WechatApi.SendServiceNewsMessage(token, Wx.Fan2, news));
            Assert.Equal(43004, WechatApi.SendServiceTextMessage(token, Wx.NotFan, "hi"));
            Assert.Equal(0, WechatApi.SendMessageByGroup(token, true, "", "周末满100减20", InitiativeMsgType.text));
            Assert.Equal(0, WechatApi.SendMessageByOpenid(token, "会员日", InitiativeMsgType.text, new List<string> { Wx.Fan, Wx.Fan2 }));

            Assert.Equal(0, WechatApi.SetIndustry(token, 1, 2));
            string templateId = WechatApi.GetTemplateId(token, TmpMsgTypeHelper.ShortIdOrderStatusUpdate);
            // A template id is 43 characters, and an empty short id answers "".
            Assert.Equal(43, templateId.Length);
            Assert.Equal("", WechatApi.GetTemplateId(token, ""));
            JObject data = new JObject(new JProperty("first", new JObject(new JProperty("value", "订单更新"))));
            // SendTemplateMessage answers an int code, while SendTmpMsg answers the code as text,
            // such as "40037" for an unknown template.
            Assert.Equal(0, WechatApi.SendTemplateMessage(token, Wx.Fan, templateId, "http://shop.example/o/500", "#FFF", data));
            Assert.Equal("0", WechatApi.SendTmpMsg(token, Wx.Fan2, templateId, "", "#FFF", data));
            Assert.Equal("40037", WechatApi.SendTmpMsg(token, Wx.Fan, "no-such-template", "", "#FFF", data));
        }

        [Fact]
        public void MediaIsUploadedFromTheSiteFolder()
        {
            // The files are written under the app base directory at upload/500, which the
            // site-relative "/upload/500/..." paths resolve to inside the request block.
            string token = Wx.Token(), folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload", "500");
            Directory.CreateDirectory(folder);
            using (Bitmap bitmap = new Bitmap(64, 64)) bitmap.Save(Path.Combine(folder, "cover.png"), System.Drawing.Imaging.ImageFormat.Png);
            File.WriteAllBytes(Path.Combine(folder, "clip.mp4"), new byte[] { 0, 0, 0, 24, 0x66, 0x74, 0x79, 0x70 });
            using (new FakeRequest("admin.aspx"))
            {
                // Media ids are 64 lowercase hex characters. A bad token gives the error text
                // instead.
                string image = WechatApi.UploadFile(token, "/upload/500/cover.png", MediaType.image);
                string video = WechatApi.UploadFile(token, "/upload/500/clip.mp4", MediaType.video);
                Assert.Matches("^[0-9a-f]{64}$", image);
                Assert.Equal("invalid credential", WechatApi.UploadFile("bad-token", "/upload/500/cover.png", MediaType.image));
                // UploadImage answers an image URL, not a media id.
                Assert.StartsWith("http://mmbiz.qpic.cn/mmbiz_png/", WechatApi.UploadImage(token, "/upload/500/cover.png"));

                // The uploaded image's media id serves as the cover. An unknown thumb id makes the
                // article upload answer "".
                string article = WechatApi.UploadMpNews(token, new List<MpnewsData> { new MpnewsData { thumb_media_id = image, title = "新品", content = "<p>500</p>", show_cover_pic = 1 } });
                Assert.Matches("^[0-9a-f]{64}$", article);
                Assert.Equal("", WechatApi.UploadMpNews(token, new List<MpnewsData> { new MpnewsData { thumb_media_id = "none", title = "x", content = "x" } }));
                // Only a video media id is accepted, and an image id answers "".
                Assert.Matches("^[0-9a-f]{64}$", WechatApi.UploadMpVideo(token, video, "开箱", "500"));
                Assert.Equal("", WechatApi.UploadMpVideo(token, image, "开箱", "500"));
                Assert.Equal(0, WechatApi.SendServiceImageMessage(token, Wx.Fan, image));
                Assert.Equal(0, WechatApi.SendMessageByGroup(token, false, "2", article, InitiativeMsgType.mpnews));
            }
        }

        [Fact]
        public void CardsFromCreationToTheUsersCode()
        {
            string token = Wx.Token();
            // fixed_term 30 is what makes end_time minus begin_time equal 30 × 86400 seconds
            // below.
            CardInfo card = new CardInfo
            {
                card_type = CardType.CASH, logo_url = "http://mmbiz.qpic.cn/logo", brand_name = "易美商城", code_type = CodeType.CODE_TYPE_QRCODE,
                title = "满100减20", color = "Color010", notice = "请出示二维码", description = "全场通用", type = "DATE_TYPE_FIX_TERM",
                fixed_term = 30, quantity = 500, get_limit = 1, least_cost = 10000, reduce_cost = 2000,
            };
            string cardId = WechatApi.CreateCard(token, card);

            Assert.Equal(0, WechatApi.SendServiceWxcard(token, Wx.Fan2, cardId, WechatApi.GetCardTicket(token)));
            // Single requires the user to hold exactly one card with this id, and its code feeds
            // GetCardInfo.
            CardList held = WechatApi.GetCardList(token, Wx.Fan2).Single(c => c.card_id == cardId);
            CardUserInfo info = WechatApi.GetCardInfo(token, held.code);
            Assert.True(info.openid == Wx.Fan2 && info.card_id == cardId && info.user_card_status == "NORMAL" && info.can_consume);
            Assert.Equal(30 * 86400, info.end_time - info.begin_time);
            // SetPayCell answers the raw JSON reply text.
            Assert.Contains("\"errcode\":0", WechatApi.SetPayCell(token, cardId));
            // Unlike the calls that answer codes, GetCardInfo throws an Exception whose message
            // carries the error code 40056.
            Assert.Contains("40056", Assert.Throws<Exception>(() => WechatApi.GetCardInfo(token, "000")).Message);
        }

        [Fact]
        public void ComponentAuthorizationAndItsOauth()
        {
            const string component = "wxd17df98b1325c98e", secret = "c0ffee00c0ffee11c0ffee22c0ffee33";
            // The chain runs from the component token to a pre-auth code, then the authorization
            // code, QueryAuth, and finally the authorizer's own token and details.
            string token = WechatApi.GetComponentAccessToken(component, secret, "ticket@@@Zm9yLXRlc3RzLW9ubHk");
            string preAuth = WechatApi.GetPreauthCode(component, token);
            string authCode = Wx.Redirected("https://mp.weixin.qq.com/cgi-bin/componentloginpage?component_appid=" + component
                + "&pre_auth_code=" + preAuth + "&authorizer_appid=" + Wx.Branch + "&redirect_uri=http://shop.example/auth", "auth_code");
            AuthorizationInfo auth = WechatApi.QueryAuth(component, authCode, token);
            Assert.Equal(Wx.Branch, auth.authorizer_appid);
            // A used code: the error reply has no authorization_info, so the lookup throws.
            Assert.Throws<NullReferenceException>(() => WechatApi.QueryAuth(component, authCode, token));
            // The refresh uses the authorizer_refresh_token from QueryAuth and returns a
            // 128-character token with expires_in 7200.
            AuthorizationInfo renewed = WechatApi.GetAuthorizerToken(component, Wx.Branch, auth.authorizer_refresh_token, token);
            Assert.True(renewed.authorizer_access_token.Length == 128 && renewed.expires_in == 7200);
            AuthorizerInfo account = WechatApi.GetAuthorizerInfo(component, Wx.Branch, token);
            Assert.True(account.nick_name == "易美分店" && account.service_type_info == 2 && account.appid == Wx.Branch);
            // The authorizer token works with the plain user call for an account user.
            Assert.Equal("王强", WechatApi.GetWechatUser(renewed.authorizer_access_token, "oBfEzUv1QlBm0118652513560008").nickname);

            string url = WechatApi.GetComponentOauthUrl(Wx.Branch, "http://shop.example/cb", OauthScope.snsapi_userinfo, "s500", component);
            OauthParameter oauth = WechatApi.GetComponentOauthParameter(Wx.Branch, Wx.Redirected(url, "code"), component, token);
            Assert.Equal("oBfEzUv1QlBm0118652513560008", oauth.openid);
            Assert.Equal(0, WechatApi.CheckComponentOauthAccessToken(oauth.access_token, oauth.openid));
            OauthParameter refreshed = WechatApi.RefreshComponentOauthParameter(Wx.Branch, oauth.refresh_token, component, token);
            Assert.Equal("广州", WechatApi.GetComponentOauthWechatUser(refreshed.access_token, oauth.openid).city);
            // Refreshing with another app's id gives an object with a null access_token rather
            // than an exception.
            Assert.Null(WechatApi.RefreshComponentOauthParameter(Wx.App, oauth.refresh_token, component, token).access_token);
        }

        [Fact]
        public void CallbackSignatureParsingAndReplies()
        {
            // The three parts are already in ascending order, so joining them sorted or unsorted
            // gives the same string here. Changing only the timestamp makes the check fail.
            Assert.True(WechatApi.CheckSignature(Sha1("1500000000" + "500777" + "evmeria"), "1500000000", "500777", "evmeria"));
            Assert.False(WechatApi.CheckSignature(Sha1("1500000000500777evmeria"), "1500000001", "500777", "evmeria"));

            // A shared XML head, with each request body below closing it differently.
            const string head = "<xml><ToUserName><![CDATA[gh_5f3a9c1e7b2d]]></ToUserName><FromUserName><![CDATA[" + Wx.Fan + "]]></FromUserName><CreateTime>1500000000</CreateTime>";
            CallbackData scan, text;
            using (new FakeRequest("wx.ashx", body: head + "<MsgType><![CDATA[event]]></MsgType><Event><![CDATA[SCAN]]></Event><EventKey><![CDATA[mall_qrshop_500]]></EventKey></xml>"))
            {
                scan = WechatApi.GetCallbackData(HttpContext.Current);
            }
            using (new FakeRequest("wx.ashx", body: head + "<MsgType><![CDATA[text]]></MsgType><Content><![CDATA[订单500]]></Content><MsgId>500</MsgId></xml>"))
            {
                text = WechatApi.GetCallbackData(HttpContext.Current);
            }
            using (new FakeRequest("wx.ashx", body: head + "</xml>"))
            {
                // A body with no MsgType makes the parse throw NullReferenceException.
                Assert.Throws<NullReferenceException>(() => WechatApi.GetCallbackData(HttpContext.Current));
            }
            Assert.True(scan.MsgType == CallbackMsgType._event && scan.Event == CallbackEvent.scan && scan.EventKey == "mall_qrshop_500");
            // A text message has Event _null, and MsgId is parsed as a number.
            Assert.True(text.MsgType == CallbackMsgType.text && text.Event == CallbackEvent._null && text.Content == "订单500" && text.MsgId == 500);

            XElement reply = XElement.Parse(WechatApi.AutoRespondTextMessage(text, "已收到"));
            // The reply swaps the sender and the receiver of the incoming message.
            Assert.Equal(new[] { Wx.Fan, "gh_5f3a9c1e7b2d", "text", "已收到" }, new[] { "ToUserName", "FromUserName", "MsgType", "Content" }.Select(n => reply.Element(n).Value));
            XElement news = XElement.Parse(WechatApi.AutoRespondNewsMessage(scan, new List<NewsData> { new NewsData { title = "a" }, new NewsData { title = "b" } }));
            // ArticleCount matches the two items given.
            Assert.Equal("2", news.Element("ArticleCount").Value);
            Assert.Equal(2, news.Element("Articles").Elements("item").Count());
            Assert.Equal("transfer_customer_service", XElement.Parse(WechatApi.TransferCustomerService(text)).Element("MsgType").Value);
        }

        [Fact]
        public void TemplateNoticesOfBothHelpersAreSentAndTheirResultsLogged()
        {
            // One template id serves every helper call below.
            string token = Wx.Token(), templateId = WechatApi.GetTemplateId(token, TmpMsgTypeHelper.ShortIdUserReg2);
            string log = Wx.Logged(() =>
            {
                TmpMsgSendHelper.UserRegSuc(token, Wx.Fan, templateId, "注册成功", "user500", "pw500", "欢迎", "http://shop.example/");
                TmpMsgSendHelper.InviteRegSuc(token, Wx.Fan, templateId, "邀请成功", "user501", DateTime.Now, "", "");
                TmpMsgSendHelper.OrderStatus(token, Wx.Fan2, templateId, "订单更新", "500", "已发货", "", "");
                TmpMsgSendHelper.CommonTmp(token, Wx.Fan2, templateId, "通知", "", "", "k1", "k2", "k3");
                TempSendMsgHelper.CommonTmp(token, Wx.Fan, templateId, "通知", "", "", DateTime.Now, "k1", "", "k3", "k4");
                TempSendMsgHelper.DirCHangeTmp(token, Wx.Fan, templateId, "变更", "", "", DateTime.Now, "k1", "k2");
                TempSendMsgHelper.UserRegSuc(token, Wx.Fan2, templateId, "注册成功", "user502", DateTime.Now, "", "");
                TempSendMsgHelper.OrderStatus(token, Wx.Fan2, templateId, "订单更新", "501", "已签收", "", "");
                TempSendMsgHelper.OrderStatus(token, Wx.NotFan, templateId, "订单更新", "502", "已签收", "", "");
            });
            // Nine sends are made, and all but the one to NotFan log "result=0", hence 8. The
            // split is on '\n' alone, so the count relies on log lines not ending in '\r'.
            Assert.Equal(8, log.Split('\n').Count(l => l.Contains("发送模版消息") && l.EndsWith("result=0")));
            // The failed send logs its fields followed by result=43004.
            Assert.Contains("orderSn=502,orderStatus=已签收,remark=,url=)，result=43004", log);
            // The access token itself never appears in the log text.
            Assert.DoesNotContain(token, log);
        }
    }
}
