/*
 * Checks NetHelper's HTTP, mail and IP-location calls and ImgDownLoaderHelper against the
 * endpoints the test environment answers on. GET and POST go through Site.Root, mail lands as
 * files in a folder under Wx.Data, and a QR image is fetched through WechatApi. The mail test
 * snapshots the folder before sending and compares afterwards, so only this run's messages are
 * counted.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using ALRITRA.ClassLibrary;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>NetHelper (HTTP, mail, IP look-ups) and ImgDownLoaderHelper.</summary>
    public class NetTests
    {
        [Fact]
        public void HttpHelpersGetAndPost()
        {
            // The GET endpoint answers with fixed JSON. The POST endpoint returns the posted text
            // unchanged, so the second assert also shows that the Chinese body survives encoding
            // in both directions.
            Assert.Equal("{\"success\":\"OK\"}", NetHelper.CreateGetHttpResult(Site.Root + "Api.ashx?Function=GetMessage"));
            Assert.Equal("订单 500 已付款", NetHelper.CreatePostHttpResult(Site.Root + "Api.ashx?Function=PostMessage", "订单 500 已付款"));
            Assert.Contains("您的IP是：[127.0.0.1]", NetHelper.GetHtmlClient("http://city.ip138.com/ip2city.asp"));
            Assert.Contains("您的IP是：[127.0.0.1]", NetHelper.GetHtmlRequest("http://city.ip138.com/ip2city.asp"));
            // A path the server does not have surfaces as a WebException with ProtocolError
            // status, not as an empty string.
            Assert.Equal(WebExceptionStatus.ProtocolError, Assert.Throws<WebException>(() => NetHelper.CreateGetHttpResult("http://city.ip138.com/nothing-here")).Status);
        }

        [Fact]
        public void MailGoesToTheSmtpServer()
        {
            string folder = Path.Combine(Wx.Data, "mail"), attachment = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "invoice500.txt");
            File.WriteAllText(attachment, "发票 500");
            Directory.CreateDirectory(folder);
            // Files already present are remembered so that the Except below leaves only files
            // written by this run.
            string[] before = Directory.GetFiles(folder);
            NetHelper mail = new NetHelper("易美商城", "shop500@evmeria.test", "pw500", "127.0.0.1");
            mail.SendMail("buyer500@evmeria.test", "买家", "订单500已发货", "<b>已发货</b>");
            mail.SendMail("buyer501@evmeria.test", "买家", "发票", "<p>附件</p>", attachment, "");
            mail.MassMail("会员日", "<p>全场八折</p>", null, "a500@evmeria.test", "b500@evmeria.test");
            // A malformed recipient throws FormatException, and the count of three below shows
            // that it writes no file.
            Assert.Throws<FormatException>(() => mail.SendMail("not-an-address", "买家", "x", "x"));

            // Sorting by file name is taken to follow send order: index 0 is the plain mail, 1 the
            // one with the attachment, and 2 the mass mail with both recipients.
            string[] sent = Directory.GetFiles(folder).Except(before).OrderBy(f => f).Select(File.ReadAllText).ToArray();
            Assert.Equal(3, sent.Length);
            Assert.Contains("X-Envelope-To: buyer500@evmeria.test", sent[0]);
            Assert.Contains("X-Auth-User: shop500@evmeria.test", sent[0]);
            // Quotes are removed so the check passes whether or not the filename parameter is
            // quoted in the header.
            Assert.Contains("filename=invoice500.txt", sent[1].Replace("\"", ""));
            Assert.Contains("X-Envelope-To: a500@evmeria.test, b500@evmeria.test", sent[2]);
        }

        [Fact]
        public void IpLookups()
        {
            NetHelper net = new NetHelper("", "", "", "");
            Assert.Equal("中国,广东,深圳", net.GetBelongIp("113.108.1.5"));
            Assert.Equal("美国,加利福尼亚州,山景城", net.GetBelongIp("8.8.8.8"));
            // A private-range address gets an empty location string rather than an exception.
            Assert.Equal("", net.GetBelongIp("10.0.5.0"));
            Assert.Equal("127.0.0.1", net.GetWanIp());
        }

        [Fact]
        public void DownloadPictureSavesAnImageAndRefusesAText()
        {
            string ticket = WechatApi.CreateQrCode(Wx.Token(), 0, QrcodeActionName.qr_limit_str_scene, "download500").ticket;
            string image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr500.png"), text = image + ".txt";
            // Removes any leftover file so the final File.Exists check proves this call wrote
            // nothing.
            File.Delete(text);
            Assert.True(ImgDownLoaderHelper.DownloadPicture(WechatApi.GetQrCode(ticket), image, 5000));
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, File.ReadAllBytes(image).Take(4));
            // An unknown ticket does not give an image: DownloadPicture returns false and leaves
            // no file at the target path.
            Assert.False(ImgDownLoaderHelper.DownloadPicture(WechatApi.GetQrCode("gQnone"), text, -1));
            Assert.False(File.Exists(text));
        }
    }
}
