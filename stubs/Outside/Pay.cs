// WeChat Pay (api.mch.weixin.qq.com): XML in, XML out with CDATA, MD5 sign with the merchant key.
// It is billing, so it answers unpaid: unifiedorder records the order as NOTPAY, orderquery reports the
// recorded state, red packets and coupons are refused. Only the test control POST /_test/pay (plain HTTP)
// marks an order paid.
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Outside;

public class Pay(Store s)
{
    static DateTime Beijing => DateTime.UtcNow.AddHours(8);

    // MD5 over the non-empty fields except sign, sorted by name (ASCII), as k=v&..&key=<merchant key>.
    public static string Sign(IEnumerable<KeyValuePair<string, string>> fields, string key)
    {
        var sb = new StringBuilder();
        foreach (var kv in fields.Where(f => f.Key != "sign" && !string.IsNullOrEmpty(f.Value)).OrderBy(f => f.Key, StringComparer.Ordinal))
            sb.Append(kv.Key).Append('=').Append(kv.Value).Append('&');
        sb.Append("key=").Append(key);
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(sb.ToString())));
    }

    static Reply Xml(List<KeyValuePair<string, string>> fields) =>
        Reply.Text(new XElement("xml", fields.Select(f => new XElement(f.Key, new XCData(f.Value ?? "")))).ToString(),
            type: "application/xml; charset=utf-8");

    public static Reply Fail(string msg) => Xml([new("return_code", "FAIL"), new("return_msg", msg)]);

    // return_code SUCCESS reply, signed with the merchant key.
    static Reply Signed(Merchant m, params (string, string)[] fields)
    {
        var list = fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)).ToList();
        list.Insert(0, new("return_code", "SUCCESS"));
        list.Insert(1, new("return_msg", "OK"));
        list.Add(new("nonce_str", Store.RandomHex(32)));
        list.Add(new("sign", Sign(list, m.Key)));
        return Xml(list);
    }

    // Parses the request, checks mch_id, sign and that the app belongs to the merchant.
    (Dictionary<string, string>, Merchant) Read(Req r, string appField, params string[] required)
    {
        Dictionary<string, string> f;
        try { f = XDocument.Parse(r.Body).Root.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value); }
        catch (Exception e) when (e is XmlException or ArgumentException or NullReferenceException) { throw new PayError("XML格式错误"); }
        foreach (var name in required.Append(appField).Append("mch_id").Append("nonce_str").Append("sign"))
            if (string.IsNullOrEmpty(f.GetValueOrDefault(name))) throw new PayError("缺少参数" + name);
        var m = s.MerchantById(f["mch_id"]) ?? throw new PayError("mch_id参数格式错误");
        // The signature is always checked with MD5 and sign_type is never read, unlike WeChat Pay,
        // which also accepts sign_type HMAC-SHA256. Such a request is hashed with MD5, with
        // sign_type counted as one of the fields, and fails as 签名错误.
        if (!string.Equals(Sign(f, m.Key), f["sign"], StringComparison.OrdinalIgnoreCase)) throw new PayError("签名错误");
        if (!m.Appids.Contains(f[appField])) throw new PayError("appid和mch_id不匹配");
        if (f.TryGetValue("sub_mch_id", out var sub) && sub != "" && !m.SubMchIds.Contains(sub)) throw new PayError("sub_mch_id与mch_id不匹配");
        return (f, m);
    }

    static Reply Refused(Merchant m, string code, string desc, params (string, string)[] fields) =>
        Signed(m, fields.Prepend(("result_code", "FAIL")).Append(("err_code", code)).Append(("err_code_des", desc)).ToArray());

    public Reply UnifiedOrder(Req r)
    {
        var (f, m) = Read(r, "appid", "body", "out_trade_no", "total_fee", "spbill_create_ip", "notify_url", "trade_type");
        string appid = f["appid"], openid = f.GetValueOrDefault("openid", "");
        var echo = new[] { ("appid", appid), ("mch_id", m.MchId) };
        if (!int.TryParse(f["total_fee"], out int fee) || fee <= 0) return Refused(m, "PARAM_ERROR", "total_fee参数错误", echo);
        if (f["trade_type"] is not ("JSAPI" or "NATIVE" or "APP" or "MWEB")) return Refused(m, "PARAM_ERROR", "trade_type参数错误", echo);
        if (f["trade_type"] == "JSAPI" && openid == "") return Refused(m, "PARAM_ERROR", "JSAPI支付必须传openid", echo);
        if (openid != "" && s.UserOf(appid, openid) == null) return Refused(m, "PARAM_ERROR", "appid和openid不匹配", echo);

        string key = m.MchId + "|" + f["out_trade_no"];
        if (s.St.Orders.TryGetValue(key, out var old))
        {
            if (old.TradeState == "SUCCESS") return Refused(m, "ORDERPAID", "该订单已支付", echo);
            if (old.Appid != appid || old.Openid != openid || old.TotalFee != fee || old.Body != f["body"])
                return Refused(m, "INVALID_REQUEST", "201 商户订单号重复", echo);
        }
        else
        {
            s.St.Orders[key] = old = new Order
            {
                MchId = m.MchId, SubMchId = f.GetValueOrDefault("sub_mch_id", ""), Appid = appid, Openid = openid,
                OutTradeNo = f["out_trade_no"], Body = f["body"], Attach = f.GetValueOrDefault("attach", ""), TotalFee = fee,
                TradeType = f["trade_type"], FeeType = f.GetValueOrDefault("fee_type", "CNY"), DeviceInfo = f.GetValueOrDefault("device_info", ""),
                NotifyUrl = f["notify_url"], TradeState = "NOTPAY",
                PrepayId = "wx" + Beijing.ToString("yyyyMMddHHmmss") + Store.RandomHex(22),
            };
        }
        return Signed(m, ("appid", appid), ("mch_id", m.MchId), ("result_code", "SUCCESS"),
            ("prepay_id", old.PrepayId), ("trade_type", old.TradeType));
    }

    public Reply OrderQuery(Req r)
    {
        var (f, m) = Read(r, "appid");
        string appid = f["appid"], no = f.GetValueOrDefault("out_trade_no", ""), tx = f.GetValueOrDefault("transaction_id", "");
        if (no == "" && tx == "") throw new PayError("缺少参数out_trade_no");
        var o = s.St.Orders.Values.FirstOrDefault(x => x.MchId == m.MchId && x.Appid == appid
            && (no != "" ? x.OutTradeNo == no : x.TransactionId == tx));
        if (o == null) return Refused(m, "ORDERNOTEXIST", "此交易订单号不存在", ("appid", appid), ("mch_id", m.MchId));
        bool paid = o.TradeState == "SUCCESS";
        var fields = new List<(string, string)>
        {
            ("appid", appid), ("mch_id", m.MchId), ("result_code", "SUCCESS"),
            ("openid", o.Openid), ("is_subscribe", s.UserOf(appid, o.Openid)?.Subscribe == 1 ? "Y" : "N"),
            ("trade_type", o.TradeType), ("bank_type", paid ? "CFT" : ""), ("total_fee", o.TotalFee.ToString()),
            ("fee_type", o.FeeType), ("cash_fee", paid ? o.TotalFee.ToString() : "0"), ("cash_fee_type", "CNY"),
            ("transaction_id", o.TransactionId ?? ""), ("out_trade_no", o.OutTradeNo), ("time_end", o.TimeEnd ?? ""),
            ("trade_state", o.TradeState), ("trade_state_desc", paid ? "支付成功" : "订单未支付"),
        };
        if (o.SubMchId != "") fields.Insert(2, ("sub_mch_id", o.SubMchId));
        if (o.Attach != "") fields.Add(("attach", o.Attach));
        if (o.DeviceInfo != "") fields.Add(("device_info", o.DeviceInfo));
        return Signed(m, fields.ToArray());
    }

    void KeepRefused(string kind, Dictionary<string, string> f)
    {
        var json = new System.Text.Json.Nodes.JsonObject { ["received_at"] = Store.Now() };
        foreach (var kv in f) json[kv.Key] = kv.Value;
        s.Keep("pay", kind, json);
    }

    public Reply SendRedPack(Req r)
    {
        var (f, m) = Read(r, "wxappid", "mch_billno", "re_openid", "total_amount", "send_name", "client_ip");
        KeepRefused("sendredpack", f);
        // NOTENOUGH is returned whatever the amount, unlike WeChat Pay, which sends the red packet
        // when the merchant balance covers it.
        return Refused(m, "NOTENOUGH", "帐号余额不足，请到商户平台充值后再重试",
            ("mch_billno", f["mch_billno"]), ("mch_id", m.MchId), ("wxappid", f["wxappid"]),
            ("re_openid", f["re_openid"]), ("total_amount", f["total_amount"]));
    }

    public Reply SendCoupon(Req r)
    {
        var (f, m) = Read(r, "appid", "coupon_stock_id", "openid_count", "partner_trade_no", "openid");
        KeepRefused("send_coupon", f);
        return Refused(m, "NOTENOUGH", "代金券批次预算不足",
            ("appid", f["appid"]), ("mch_id", m.MchId), ("coupon_stock_id", f["coupon_stock_id"]),
            ("openid", f["openid"]), ("partner_trade_no", f["partner_trade_no"]));
    }

    // Test control, plain HTTP only: POST /_test/pay?out_trade_no=..[&mch_id=..] marks that order paid.
    public Reply TestPay(Req r)
    {
        if (r.Https) return Reply.Text("not found", 404);
        string no = r.Q("out_trade_no"), mch = r.Q("mch_id");
        var orders = s.St.Orders.Values.Where(o => o.OutTradeNo == no && (mch == "" || o.MchId == mch)).ToList();
        if (orders.Count != 1) return Reply.Text(orders.Count == 0 ? "ORDERNOTEXIST" : "AMBIGUOUS: give mch_id", 404);
        var order = orders[0];
        if (order.TradeState != "SUCCESS")
        {
            order.TradeState = "SUCCESS";
            order.TransactionId = "4200" + Beijing.ToString("yyyyMMdd") + Random.Shared.NextInt64(1_000_000_000_000_000, 9_999_999_999_999_999);
            order.TimeEnd = Beijing.ToString("yyyyMMddHHmmss");
        }
        return Reply.Text("SUCCESS");
    }
}
