/*
 * Drives WechatApi's payment, order-query, red-packet, coupon and MD5 signing calls and checks
 * each reply field. No gives each call a fresh trade number. SignedPackage recomputes the paySign
 * of the client payment JSON and only then hands back the package, so a failure there points at
 * the signature and not at the prepay id. The order-query test marks its order paid with a direct
 * HTTP POST between two rounds of queries, so those steps must stay in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Linq;
using ALRITRA.ClassLibrary;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>WeChat Pay through the stand-in, which answers unpaid and refuses red packets and coupons.</summary>
    public class PayTests
    {
        /// <summary>
        /// Path to the merchant PKCS#12 certificate under the checkout's stubs folder. It is passed
        /// to the red-packet and coupon calls, which take a certificate file.
        /// </summary>
        private static readonly string Cert = Path.Combine(Site.Repo, "stubs", "Outside", ".certs", "apiclient_cert.p12");

        /// <summary>
        /// Joins the prefix 500, the caller's tag and the local time as yyyyMMddHHmmssfff. Tag "a"
        /// gives "500a" followed by 17 digits. Two calls with the same tag in the same millisecond
        /// would repeat a number.
        /// </summary>
        private static string No(string tag)
        {
            return "500" + tag + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>The package of the client's payment JSON, once its paySign is checked.</summary>
        private static string SignedPackage(string json, string key = Wx.MchKey)
        {
            JObject pay = JObject.Parse(json);
            Dictionary<string, string> signed = new Dictionary<string, string>();
            // Only these five fields enter the recomputed hash, so paySign itself and any other
            // member of the JSON are left out.
            foreach (string name in new[] { "appId", "timeStamp", "nonceStr", "package", "signType" })
            {
                signed[name] = (string)pay[name];
            }
            // The key defaults to Wx.MchKey. The wrong-key case passes its own key, so the
            // signature still matches and the package text can then be compared.
            Assert.Equal(WechatApi.CreateMD5Sign(signed, key), (string)pay["paySign"]);
            return (string)pay["package"];
        }

        [Fact]
        public void EveryPaymentFormGetsAPrepayIdAndAWrongKeyIsReported()
        {
            string error = null, xml = null;
            // The overload without a ref error returns only the JSON, so a failure can show only
            // inside the package.
            string json = WechatApi.RequestPayment(Wx.App, Wx.Mch, "n500a", "商品500", No("a"), 1990, "127.0.0.1", "http://shop.example/notify", Wx.Fan, Wx.MchKey, "site=500");
            Assert.Matches("^prepay_id=wx[0-9]{14}[0-9a-f]{22}$", SignedPackage(json));
            // The ref overload reports through error, where an empty string, not null, means
            // success.
            WechatApi.RequestPayment(Wx.App, Wx.Mch, "n500b", "商品500", No("b"), 1990, "127.0.0.1", "http://shop.example/notify", Wx.Fan, Wx.MchKey, "", ref error);
            Assert.Equal("", error);
            // The sub-merchant overload also hands back the raw XML reply, whose result_code is
            // read directly.
            WechatApi.RequestPayment(Wx.App, Wx.Mch, Wx.SubMch, "n500c", "商品500", No("c"), 1990, "127.0.0.1", "http://shop.example/notify", Wx.Fan2, Wx.MchKey, "", "", ref xml, ref error);
            Assert.True(error == "" && XElement.Parse(xml).Element("result_code").Value == "SUCCESS");
            // Service-provider form with trade type NATIVE and an empty openid; device_info and
            // product_id are optional arguments passed by name.
            WechatApi.RequestSLPayment(Wx.App, Wx.Mch, Wx.SubMch, "n500d", "商品500", No("d"), 1990, "127.0.0.1", "http://shop.example/notify", "NATIVE", "", "", Wx.MchKey, ref xml, ref error, device_info: "WEB", product_id: "500");
            Assert.True(error == "" && XElement.Parse(xml).Element("trade_type").Value == "NATIVE");

            // A wrong merchant key: the refusal text takes the prepay id's place, or comes back as error.
            Assert.Equal("prepay_id=签名错误", SignedPackage(WechatApi.RequestPayment(Wx.App, Wx.Mch, "n500e", "商品500", No("e"), 1990, "127.0.0.1", "http://shop.example/notify", Wx.Fan, "wrong-key", ""), "wrong-key"));
            // With the ref overload, a wrong key leaves the prepay id empty and puts the refusal
            // text in error instead.
            json = WechatApi.RequestPayment(Wx.App, Wx.Mch, "n500f", "商品500", No("f"), 1990, "127.0.0.1", "http://shop.example/notify", Wx.Fan, "wrong-key", "", ref error);
            Assert.True(error == "签名错误" && (string)JObject.Parse(json)["package"] == "prepay_id=");
            // A total fee of 0, sent here with a blank trade type, is answered with the total_fee
            // parameter error through error.
            WechatApi.RequestSLPayment(Wx.App, Wx.Mch, Wx.SubMch, "n500g", "商品500", No("g"), 0, "127.0.0.1", "http://shop.example/notify", " ", Wx.Fan, "", Wx.MchKey, ref xml, ref error);
            Assert.Equal("total_fee参数错误", error);
        }

        [Fact]
        public void OrderQueryReportsUnpaidUntilTheTestsOwnCallPaysIt()
        {
            string no = No("q"), error = null;
            WechatApi.RequestPayment(Wx.App, Wx.Mch, "n500q", "商品500", no, 2500, "127.0.0.1", "http://shop.example/notify", Wx.Fan, Wx.MchKey, "site=500", ref error);
            // Before payment OrderQuery is false, and the order info shows NOTPAY with the full
            // total fee but zero cash fee, plus the openid and attach given when ordering.
            Assert.False(WechatApi.OrderQuery(Wx.App, Wx.Mch, no, "n1", Wx.MchKey));
            WechatOrderInfo unpaid = WechatApi.GetWechatOrderInfo(Wx.App, Wx.Mch, no, "n2", Wx.MchKey);
            Assert.True(unpaid.trade_state == "NOTPAY" && unpaid.total_fee == 2500 && unpaid.cash_fee == 0 && unpaid.openid == Wx.Fan && unpaid.attach == "site=500" && unpaid.is_subscribe == 1);
            Assert.Equal("未支付", WechatApi.GetOrderStatusStr(unpaid.trade_state));
            // An unknown trade number also gives false; its info object is not null, but
            // trade_state is unset.
            Assert.False(WechatApi.OrderQuery(Wx.App, Wx.Mch, "500none", "n3", Wx.MchKey));
            Assert.Null(WechatApi.GetWechatOrderInfo(Wx.App, Wx.Mch, "500none", "n4", Wx.MchKey).trade_state);

            // This POST to the payment service's test pay path marks the order paid. ContentLength
            // 0 sends the header for the empty body, and closing the response releases the
            // connection.
            WebRequest pay = WebRequest.Create("http://api.mch.weixin.qq.com/_test/pay?out_trade_no=" + no);
            pay.Method = "POST";
            pay.ContentLength = 0;
            pay.GetResponse().Close();
            // After payment the same queries see SUCCESS, a cash fee equal to the 2500 total, and
            // a 14-character end time.
            Assert.True(WechatApi.OrderQuery(Wx.App, Wx.Mch, no, "n5", Wx.MchKey));
            WechatOrderInfo paid = WechatApi.GetWechatOrderInfo(Wx.App, Wx.Mch, no, "n6", Wx.MchKey);
            Assert.True(paid.trade_state == "SUCCESS" && paid.cash_fee == 2500 && paid.transaction_id.StartsWith("4200") && paid.time_end.Length == 14);
        }

        [Fact]
        public void RedPacketsAndCouponsAreRefusedForAWrongKeyOrCertificatePassword()
        {
            // A wrong key on the red-packet call still returns an XML reply, with the refusal text
            // in return_msg.
            XElement wrongKey = XElement.Parse(WechatApi.SendRedPacket(Wx.App, Wx.Mch, No("r"), "易美商城", Wx.Fan, 500, "开业", "恭喜", "备注", "127.0.0.1", "wrong-key", Cert, Wx.Mch));
            Assert.Equal("签名错误", wrongKey.Element("return_msg").Value);
            // A wrong certificate password makes the coupon call throw rather than return a reply.
            Assert.ThrowsAny<CryptographicException>(() => WechatApi.SendCoupon("500001", No("c"), Wx.Fan2, Wx.App, Wx.Mch, Wx.MchKey, Cert, "wrong-password"));
        }

        [Fact]
        public void Md5SignSortsTheKeysAndLeavesOutSignKeyAndEmptyValues()
        {
            // Worked case: sign is dropped, attach (only a space) counts as empty, and KEY is
            // dropped despite its case. That leaves appid and mch_id sorted, with key=k appended.
            Dictionary<string, string> fields = new Dictionary<string, string> { { "mch_id", "10" }, { "sign", "x" }, { "attach", " " }, { "appid", "wx1" }, { "KEY", "y" } };
            // BitConverter gives uppercase hex pairs joined by dashes, and the dashes are removed.
            string expected = BitConverter.ToString(MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes("appid=wx1&mch_id=10&key=k"))).Replace("-", "");
            Assert.Equal(expected, WechatApi.CreateMD5Sign(fields, "k"));
            // The status lookup is case-sensitive: lower-case success maps to an empty string.
            Assert.Equal("", WechatApi.GetOrderStatusStr("success"));
        }
    }
}
