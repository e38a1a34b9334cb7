// The WeChat public-platform API (api.weixin.qq.com, file.api.weixin.qq.com) and the two pages a browser
// visits (mp.weixin.qq.com showqrcode / componentloginpage, open.weixin.qq.com OAuth authorize).
// Every answer is worked out from the request and the store; errors are WxError -> HTTP 200 errcode JSON.
using System.Text.Json.Nodes;
using QRCoder;

namespace Outside;

public class Wechat(Store s)
{
    // ---- credentials -------------------------------------------------------------------------------

    App CheckApp(string appid, string secret)
    {
        if (string.IsNullOrEmpty(appid)) throw new WxError(41002, "appid missing");
        var app = s.AppById(appid) ?? throw new WxError(40013, "invalid appid");
        if (string.IsNullOrEmpty(secret)) throw new WxError(41004, "appsecret missing");
        if (app.Secret != secret) throw new WxError(40125, "invalid appsecret");
        return app;
    }

    // The app behind ?access_token= (a client_credential token or an authorizer token).
    string AppOf(Req r) =>
        s.Find(r.Q("access_token"), "app")?.Appid ?? throw new WxError(40001, "invalid credential");

    Grant ComponentOf(Req r, string componentAppid)
    {
        var g = s.Find(r.Q("component_access_token"), "component") ?? throw new WxError(40001, "invalid credential");
        if (componentAppid != null && componentAppid != g.Component) throw new WxError(40013, "invalid appid");
        return g;
    }

    User Follower(string appid, string openid)
    {
        var u = s.UserOf(appid, openid) ?? throw new WxError(40003, "invalid openid");
        if (u.Subscribe != 1) throw new WxError(43004, "require subscribe");
        return u;
    }

    void CheckMedia(string appid, string mediaId, params string[] types)
    {
        if (string.IsNullOrEmpty(mediaId) || !s.St.Media.TryGetValue(mediaId, out var m) || m.Appid != appid
            || (types.Length > 0 && !types.Contains(m.Type)))
            throw new WxError(40007, "invalid media_id");
    }

    JsonObject Sns(string token, string refresh, Grant g)
    {
        var json = new JsonObject
        {
            ["access_token"] = token,
            ["expires_in"] = 7200,
            ["refresh_token"] = refresh,
            ["openid"] = g.Openid,
            ["scope"] = g.Scope,
        };
        var u = s.UserOf(g.Appid, g.Openid);
        if (!string.IsNullOrEmpty(u?.Unionid)) json["unionid"] = u.Unionid;
        return json;
    }

    // ---- access token, tickets --------------------------------------------------------------------

    public Reply Token(Req r)
    {
        if (r.Q("grant_type") != "client_credential") throw new WxError(40002, "invalid grant_type");
        var app = CheckApp(r.Q("appid"), r.Q("secret"));
        string token = s.Issue(new Grant { Kind = "app", Appid = app.Appid }, 128);
        // No "errcode" in a success reply: the client takes any reply containing that text as a failure.
        return Reply.Json(new JsonObject { ["access_token"] = token, ["expires_in"] = 7200 });
    }

    public Reply Ticket(Req r)
    {
        string appid = AppOf(r), type = r.Q("type");
        if (type != "jsapi" && type != "wx_card") throw new WxError(40097, "invalid args");
        string key = appid + "|" + type;
        if (!s.St.Tickets.TryGetValue(key, out var ticket)) s.St.Tickets[key] = ticket = Store.RandomHex(86);
        return Reply.Ok(new JsonObject { ["ticket"] = ticket, ["expires_in"] = 7200 });
    }

    // ---- QR codes, short urls ---------------------------------------------------------------------

    public Reply QrCreate(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        string action = Json.Str(body["action_name"]);
        var scene = body["action_info"]?["scene"];
        bool temporary = action is "QR_SCENE" or "QR_STR_SCENE";
        string sceneText;
        if (action is "QR_STR_SCENE" or "QR_LIMIT_STR_SCENE")
        {
            sceneText = Json.Str(scene?["scene_str"]);
            if (string.IsNullOrEmpty(sceneText) || sceneText.Length > 64) throw new WxError(40097, "invalid args");
        }
        else if (action is "QR_SCENE" or "QR_LIMIT_SCENE")
        {
            long? id = Json.Num(scene?["scene_id"]);
            bool ok = action == "QR_SCENE" ? id is > 0 and <= uint.MaxValue : id is >= 1 and <= 100000;
            if (!ok) throw new WxError(40097, "invalid args");
            sceneText = id.ToString();
        }
        else throw new WxError(40097, "invalid args");

        long expire = 0;
        if (temporary) expire = Math.Clamp(Json.Num(body["expire_seconds"]) ?? 60, 60, 2592000);
        // A permanent code is the same ticket for the same scene; a temporary one is new each time.
        string ticket = "gQ" + Store.Derive(40, appid, action, sceneText, temporary ? Store.RandomHex(16) : "");
        var qr = new Qr
        {
            Appid = appid, Action = action, Scene = sceneText,
            Url = "http://weixin.qq.com/q/" + Store.Derive(22, ticket),
            ExpiresAt = temporary ? Store.Now() + expire : 0,
        };
        s.St.Qrs[ticket] = qr;
        var reply = new JsonObject { ["ticket"] = ticket };
        if (temporary) reply["expire_seconds"] = expire;
        reply["url"] = qr.Url;
        return Reply.Json(reply);
    }

    public Reply ShowQrCode(Req r)
    {
        if (!s.St.Qrs.TryGetValue(r.Q("ticket"), out var qr) || (qr.ExpiresAt != 0 && qr.ExpiresAt < Store.Now()))
            return Reply.Text("invalid ticket");
        using var data = new QRCodeGenerator().CreateQrCode(qr.Url, QRCodeGenerator.ECCLevel.M);
        return Reply.Bytes(new PngByteQRCode(data).GetGraphic(10), "image/png");
    }

    public Reply ShortUrl(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        string longUrl = Json.Str(body["long_url"]);
        if (Json.Str(body["action"]) != "long2short") throw new WxError(40097, "invalid args");
        if (string.IsNullOrEmpty(longUrl) || !(longUrl.StartsWith("http://") || longUrl.StartsWith("https://") || longUrl.StartsWith("weixin://")))
            throw new WxError(40097, "invalid args");
        string shortUrl = "https://w.url.cn/s/" + Store.Derive(7, appid, longUrl);
        s.St.ShortUrls[shortUrl] = longUrl;
        return Reply.Ok(new JsonObject { ["short_url"] = shortUrl });
    }

    // ---- users --------------------------------------------------------------------------------------

    public Reply UserInfo(Req r)
    {
        string appid = AppOf(r);
        var u = s.UserOf(appid, r.Q("openid")) ?? throw new WxError(40003, "invalid openid");
        var json = new JsonObject { ["subscribe"] = u.Subscribe, ["openid"] = u.Openid };
        if (u.Subscribe == 1)
        {
            json["nickname"] = u.Nickname;
            json["sex"] = u.Sex;
            json["language"] = u.Language;
            json["city"] = u.City;
            json["province"] = u.Province;
            json["country"] = u.Country;
            json["headimgurl"] = u.Headimgurl;
            json["subscribe_time"] = u.SubscribeTime;
        }
        if (!string.IsNullOrEmpty(u.Unionid)) json["unionid"] = u.Unionid;
        if (u.Subscribe == 1)
        {
            json["remark"] = s.St.Remarks.GetValueOrDefault(appid + "|" + u.Openid, "");
            json["groupid"] = u.Groupid;
            json["tagid_list"] = new JsonArray(u.TagidList.Select(t => (JsonNode)t).ToArray());
            json["subscribe_scene"] = u.SubscribeScene ?? "";
            json["qr_scene"] = u.QrScene;
            json["qr_scene_str"] = u.QrSceneStr ?? "";
        }
        return Reply.Json(json);
    }

    public Reply UpdateRemark(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        var u = s.UserOf(appid, Json.Str(body["openid"])) ?? throw new WxError(40003, "invalid openid");
        string remark = Json.Str(body["remark"]) ?? "";
        if (remark.Length >= 30) throw new WxError(45009, "remark too long");
        s.St.Remarks[appid + "|" + u.Openid] = remark;
        return Reply.Ok();
    }

    // ---- web OAuth ----------------------------------------------------------------------------------

    // The user's browser: it "logs in" as ?openid= (default: the app's first user) and is redirected to
    // redirect_uri?code=..&state=..
    public Reply OauthAuthorize(Req r)
    {
        var app = s.AppById(r.Q("appid"));
        if (app == null) return Reply.Text("appid参数错误");
        string redirect = r.Q("redirect_uri"), scope = r.Q("scope"), component = r.Q("component_appid");
        if (string.IsNullOrEmpty(redirect)) return Reply.Text("redirect_uri参数错误");
        if (r.Q("response_type") != "code") return Reply.Text("response_type参数错误");
        if (scope != "snsapi_base" && scope != "snsapi_userinfo") return Reply.Text("scope参数错误");
        if (component != "" && s.ComponentById(component) == null) return Reply.Text("component_appid参数错误");
        string openid = r.Q("openid");
        var user = openid == "" ? s.Reg.Users.FirstOrDefault(u => u.Appid == app.Appid) : s.UserOf(app.Appid, openid);
        if (user == null) return Reply.Text("openid参数错误");
        string code = s.Issue(new Grant { Kind = "code", Appid = app.Appid, Openid = user.Openid, Scope = scope, Component = component == "" ? null : component }, 32);
        return Reply.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + "code=" + code + "&state=" + Uri.EscapeDataString(r.Q("state")));
    }

    Reply ExchangeCode(Req r, string appid, string component)
    {
        if (r.Q("grant_type") != "authorization_code") throw new WxError(40002, "invalid grant_type");
        var code = s.Find(r.Q("code"), "code");
        if (code == null || code.Appid != appid || code.Component != component) throw new WxError(40029, "invalid code");
        if (code.Used) throw new WxError(40163, "code been used");
        code.Used = true;
        var g = new Grant { Kind = "sns", Appid = appid, Openid = code.Openid, Scope = code.Scope, Component = component };
        string token = s.Issue(g, 96);
        string refresh = s.Issue(new Grant { Kind = "sns_refresh", Appid = appid, Openid = g.Openid, Scope = g.Scope, Component = component }, 96);
        return Reply.Json(Sns(token, refresh, g));
    }

    Reply Refresh(Req r, string appid, string component)
    {
        if (r.Q("grant_type") != "refresh_token") throw new WxError(40002, "invalid grant_type");
        string refresh = r.Q("refresh_token");
        var old = s.Find(refresh, "sns_refresh");
        if (old == null || old.Appid != appid || old.Component != component) throw new WxError(40030, "invalid refresh_token");
        var g = new Grant { Kind = "sns", Appid = appid, Openid = old.Openid, Scope = old.Scope, Component = component };
        return Reply.Json(Sns(s.Issue(g, 96), refresh, g));
    }

    public Reply SnsAccessToken(Req r) => ExchangeCode(r, CheckApp(r.Q("appid"), r.Q("secret")).Appid, null);

    public Reply SnsRefresh(Req r) =>
        Refresh(r, (s.AppById(r.Q("appid")) ?? throw new WxError(40013, "invalid appid")).Appid, null);

    string AuthorizedApp(Req r)
    {
        string component = r.Q("component_appid");
        ComponentOf(r, component);
        var app = s.AppById(r.Q("appid")) ?? throw new WxError(40013, "invalid appid");
        if (!s.St.Authorizations.Contains(component + "|" + app.Appid)) throw new WxError(61003, "component is not authorized by this account");
        return app.Appid;
    }

    public Reply SnsComponentAccessToken(Req r) => ExchangeCode(r, AuthorizedApp(r), r.Q("component_appid"));

    public Reply SnsComponentRefresh(Req r) => Refresh(r, AuthorizedApp(r), r.Q("component_appid"));

    public Reply SnsAuth(Req r)
    {
        var g = s.Find(r.Q("access_token"), "sns") ?? throw new WxError(40001, "invalid credential");
        if (g.Openid != r.Q("openid")) throw new WxError(40003, "invalid openid");
        return Reply.Ok();
    }

    public Reply SnsUserInfo(Req r)
    {
        var g = s.Find(r.Q("access_token"), "sns") ?? throw new WxError(40001, "invalid credential");
        if (g.Openid != r.Q("openid")) throw new WxError(40003, "invalid openid");
        if (g.Scope != "snsapi_userinfo") throw new WxError(48001, "api unauthorized");
        var u = s.UserOf(g.Appid, g.Openid);
        var json = new JsonObject
        {
            ["openid"] = u.Openid,
            ["nickname"] = u.Nickname,
            ["sex"] = u.Sex,
            ["province"] = u.Province,
            ["city"] = u.City,
            ["country"] = u.Country,
            ["headimgurl"] = u.Headimgurl,
            ["privilege"] = new JsonArray(u.Privilege.Select(p => (JsonNode)p).ToArray()),
        };
        if (!string.IsNullOrEmpty(u.Unionid)) json["unionid"] = u.Unionid;
        return Reply.Json(json);
    }

    // ---- messages -------------------------------------------------------------------------------------

    static readonly string[] CustomTypes = ["text", "image", "voice", "video", "music", "news", "mpnews", "wxcard"];

    public Reply CustomSend(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        var user = Follower(appid, Json.Str(body["touser"]));
        string type = Json.Str(body["msgtype"]);
        if (!CustomTypes.Contains(type)) throw new WxError(40008, "invalid message type");
        var inner = body[type] as JsonObject ?? throw new WxError(47001, "data format error");
        switch (type)
        {
            case "text":
                if (string.IsNullOrEmpty(Json.Str(inner["content"]))) throw new WxError(44004, "empty content");
                break;
            case "image": CheckMedia(appid, Json.Str(inner["media_id"]), "image"); break;
            case "voice": CheckMedia(appid, Json.Str(inner["media_id"]), "voice"); break;
            case "mpnews": CheckMedia(appid, Json.Str(inner["media_id"]), "news"); break;
            case "video":
                CheckMedia(appid, Json.Str(inner["media_id"]), "video");
                CheckMedia(appid, Json.Str(inner["thumb_media_id"]), "thumb", "image");
                break;
            case "music": CheckMedia(appid, Json.Str(inner["thumb_media_id"]), "thumb", "image"); break;
            case "news":
                if (inner["articles"] is not JsonArray { Count: >= 1 and <= 8 }) throw new WxError(47001, "data format error");
                break;
            case "wxcard":
                // The user receives one code of the card; card/user/getcardlist and card/code/get see it.
                string cardId = Json.Str(inner["card_id"]);
                if (cardId == null || !s.St.Cards.TryGetValue(cardId, out var card) || card.Appid != appid)
                    throw new WxError(40073, "invalid card id");
                long begin = card.DateType == "DATE_TYPE_FIX_TIME_RANGE" ? card.BeginTimestamp : Store.Now() + card.FixedBeginTerm * 86400L;
                long end = card.DateType == "DATE_TYPE_FIX_TIME_RANGE" ? card.EndTimestamp : begin + card.FixedTerm * 86400L;
                string code = Random.Shared.NextInt64(100_000_000_000, 999_999_999_999).ToString();
                s.St.CardCodes[code] = new CardCode { CardId = cardId, Openid = user.Openid, BeginTime = begin, EndTime = end, Status = "NORMAL" };
                body["_code_issued"] = code;
                break;
        }
        s.Keep("messages", "custom", new JsonObject { ["appid"] = appid, ["received_at"] = Store.Now(), ["body"] = body.DeepClone() });
        return Reply.Ok();
    }

    static readonly string[] MassTypes = ["mpnews", "text", "voice", "image", "mpvideo", "wxcard"];

    JsonObject MassContent(string appid, JsonObject body)
    {
        string type = Json.Str(body["msgtype"]);
        if (!MassTypes.Contains(type)) throw new WxError(40008, "invalid message type");
        var inner = body[type] as JsonObject ?? throw new WxError(47001, "data format error");
        switch (type)
        {
            case "text":
                if (string.IsNullOrEmpty(Json.Str(inner["content"]))) throw new WxError(44004, "empty content");
                break;
            case "wxcard":
                if (!s.St.Cards.TryGetValue(Json.Str(inner["card_id"]) ?? "", out var c) || c.Appid != appid) throw new WxError(40073, "invalid card id");
                break;
            default:
                CheckMedia(appid, Json.Str(inner["media_id"]), type == "mpnews" ? "news" : type);
                break;
        }
        return inner;
    }

    Reply KeepMass(string appid, JsonObject body, IEnumerable<User> to)
    {
        long id = s.Next();
        var rec = new JsonObject
        {
            ["appid"] = appid, ["received_at"] = Store.Now(), ["msg_id"] = id,
            ["recipients"] = new JsonArray(to.Select(u => (JsonNode)u.Openid).ToArray()),
            ["body"] = body.DeepClone(),
        };
        s.Keep("messages", "mass", rec);
        return Reply.Json(new JsonObject { ["errcode"] = 0, ["errmsg"] = "send job submission success", ["msg_id"] = id, ["msg_data_id"] = id });
    }

    public Reply MassSendAll(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        var filter = body["filter"] as JsonObject ?? throw new WxError(47001, "data format error");
        MassContent(appid, body);
        var followers = s.Reg.Users.Where(u => u.Appid == appid && u.Subscribe == 1);
        if (Json.Bool(filter["is_to_all"]) != true)
        {
            // group_id (older API) or tag_id: the followers in that group or carrying that tag.
            long? group = Json.Num(filter["group_id"]) ?? Json.Num(filter["tag_id"]);
            if (group == null) throw new WxError(40050, "invalid group id");
            followers = followers.Where(u => u.Groupid == group || u.TagidList.Contains((int)group));
        }
        return KeepMass(appid, body, followers.ToList());
    }

    public Reply MassSend(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        var list = body["touser"] as JsonArray ?? throw new WxError(47001, "data format error");
        if (list.Count < 2) throw new WxError(40130, "invalid openid list size, at least two openid");
        var to = list.Select(n => s.UserOf(appid, Json.Str(n)) ?? throw new WxError(40003, "invalid openid")).ToList();
        MassContent(appid, body);
        return KeepMass(appid, body, to.Where(u => u.Subscribe == 1));
    }

    public Reply SetIndustry(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        long? a = Json.Num(body["industry_id1"]), b = Json.Num(body["industry_id2"]);
        if (a is not (>= 1 and <= 41) || b is not (>= 1 and <= 41)) throw new WxError(40102, "invalid industry id");
        s.St.Industries[appid] = a + "," + b;
        return Reply.Ok();
    }

    // The template_id is derived from the app and the short id, so adding the same short id twice gives
    // the same template_id.
    public Reply AddTemplate(Req r)
    {
        string appid = AppOf(r);
        string shortId = Json.Str(r.Json()["template_id_short"]);
        if (string.IsNullOrWhiteSpace(shortId)) throw new WxError(40037, "invalid template_id");
        string templateId = Store.Derive(43, appid, "template", shortId);
        s.St.Templates[templateId] = appid + "|" + shortId;
        return Reply.Ok(new JsonObject { ["template_id"] = templateId });
    }

    public Reply TemplateSend(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        string templateId = Json.Str(body["template_id"]) ?? "";
        if (!s.St.Templates.TryGetValue(templateId, out var owner) || !owner.StartsWith(appid + "|"))
            throw new WxError(40037, "invalid template_id");
        Follower(appid, Json.Str(body["touser"]));
        if (body["data"] is not JsonObject) throw new WxError(47001, "data format error");
        long id = s.Next();
        s.Keep("messages", "template", new JsonObject
        {
            ["appid"] = appid, ["received_at"] = Store.Now(), ["msgid"] = id,
            ["template_id_short"] = owner[(appid.Length + 1)..], ["body"] = body.DeepClone(),
        });
        return Reply.Ok(new JsonObject { ["msgid"] = id });
    }

    // ---- media ----------------------------------------------------------------------------------------

    string SaveMedia(string appid, string type, byte[] bytes)
    {
        string id = Store.RandomHex(64);
        string dir = Path.Combine(s.DataDir, "media");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, id), bytes);
        s.St.Media[id] = new Media { Appid = appid, Type = type, File = "media/" + id, CreatedAt = Store.Now() };
        return id;
    }

    byte[] MediaPart(Req r)
    {
        var file = r.Form?.Files["media"] ?? throw new WxError(41005, "media data missing");
        using var ms = new MemoryStream();
        file.CopyTo(ms);
        if (ms.Length == 0) throw new WxError(44001, "empty media data");
        return ms.ToArray();
    }

    public Reply MediaUpload(Req r)
    {
        string appid = AppOf(r), type = r.Q("type");
        if (type is not ("image" or "voice" or "video" or "thumb")) throw new WxError(40004, "invalid media type");
        string id = SaveMedia(appid, type, MediaPart(r));
        var json = new JsonObject { ["type"] = type, ["media_id"] = id, ["created_at"] = Store.Now() };
        if (type == "thumb") json["thumb_media_id"] = id;
        return Reply.Json(json);
    }

    public Reply UploadImg(Req r)
    {
        string appid = AppOf(r);
        var bytes = MediaPart(r);
        bool png = bytes.Length > 8 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
        bool jpg = bytes.Length > 3 && bytes[0] == 0xFF && bytes[1] == 0xD8;
        if (!png && !jpg) throw new WxError(40005, "invalid file type");
        string id = SaveMedia(appid, "image", bytes);
        return Reply.Json(new JsonObject { ["url"] = $"http://mmbiz.qpic.cn/mmbiz_{(png ? "png" : "jpg")}/{id}/0" });
    }

    public Reply UploadNews(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        if (body["articles"] is not JsonArray { Count: >= 1 and <= 8 } articles) throw new WxError(47001, "data format error");
        foreach (var a in articles)
        {
            CheckMedia(appid, Json.Str(a?["thumb_media_id"]), "thumb", "image");
            if (string.IsNullOrEmpty(Json.Str(a["title"])) || string.IsNullOrEmpty(Json.Str(a["content"]))) throw new WxError(47001, "data format error");
        }
        string id = SaveMedia(appid, "news", System.Text.Encoding.UTF8.GetBytes(body.ToJsonString()));
        return Reply.Json(new JsonObject { ["type"] = "news", ["media_id"] = id, ["created_at"] = Store.Now() });
    }

    public Reply UploadVideo(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        string source = Json.Str(body["media_id"]);
        CheckMedia(appid, source, "video");
        string id = SaveMedia(appid, "mpvideo", File.ReadAllBytes(Path.Combine(s.DataDir, s.St.Media[source].File)));
        return Reply.Json(new JsonObject { ["type"] = "video", ["media_id"] = id, ["created_at"] = Store.Now() });
    }

    // ---- cards --------------------------------------------------------------------------------------

    static readonly Dictionary<string, string[]> CardDetail = new()
    {
        ["GROUPON"] = ["deal_detail"],
        ["CASH"] = ["least_cost", "reduce_cost"],
        ["DISCOUNT"] = ["discount"],
        ["GIFT"] = ["gift"],
        ["GENERAL_COUPON"] = ["default_detail"],
    };

    static readonly string[] BaseInfoKeys = ["logo_url", "brand_name", "code_type", "title", "color", "notice", "description", "date_info", "sku"];

    public Reply CardCreate(Req r)
    {
        string appid = AppOf(r);
        var card = r.Json()["card"] as JsonObject ?? throw new WxError(47001, "data format error");
        string type = Json.Str(card["card_type"]) ?? "";
        if (!CardDetail.TryGetValue(type, out var detailKeys)) throw new WxError(40072, "invalid card type");
        var inner = card[type.ToLowerInvariant()] as JsonObject ?? throw new WxError(47001, "data format error");
        var info = inner["base_info"] as JsonObject ?? throw new WxError(47001, "data format error");
        foreach (var k in BaseInfoKeys.Concat(detailKeys.Select(d => "@" + d)))
        {
            var node = k[0] == '@' ? inner[k[1..]] : info[k];
            if (node == null || (node is JsonValue && string.IsNullOrEmpty(Json.Str(node)))) throw new WxError(47001, "data format error");
        }
        var date = info["date_info"];
        var c = new Card { Appid = appid, CardType = type, DateType = Json.Str(date["type"]) };
        if (c.DateType == "DATE_TYPE_FIX_TIME_RANGE")
        {
            c.BeginTimestamp = Json.Num(date["begin_timestamp"]) ?? 0;
            c.EndTimestamp = Json.Num(date["end_timestamp"]) ?? 0;
            if (c.BeginTimestamp <= 0 || c.EndTimestamp <= c.BeginTimestamp) throw new WxError(40079, "invalid expire time");
        }
        else if (c.DateType == "DATE_TYPE_FIX_TERM")
        {
            c.FixedTerm = (int)(Json.Num(date["fixed_term"]) ?? 0);
            c.FixedBeginTerm = (int)(Json.Num(date["fixed_begin_term"]) ?? 0);
            if (c.FixedTerm <= 0 || c.FixedBeginTerm < 0) throw new WxError(40079, "invalid expire time");
        }
        else throw new WxError(40079, "invalid expire time");
        if (Json.Num(info["sku"]?["quantity"]) is not >= 0) throw new WxError(40080, "invalid sku");
        string cardId = "p" + Store.Derive(27, appid, "card", Store.RandomHex(16));
        s.St.Cards[cardId] = c;
        return Reply.Ok(new JsonObject { ["card_id"] = cardId });
    }

    public Reply CardList(Req r)
    {
        string appid = AppOf(r);
        var u = s.UserOf(appid, Json.Str(r.Json()["openid"])) ?? throw new WxError(40003, "invalid openid");
        var list = s.St.CardCodes
            .Where(kv => kv.Value.Openid == u.Openid && s.St.Cards.TryGetValue(kv.Value.CardId, out var c) && c.Appid == appid)
            .Select(kv => (JsonNode)new JsonObject { ["code"] = kv.Key, ["card_id"] = kv.Value.CardId });
        return Reply.Ok(new JsonObject { ["card_list"] = new JsonArray(list.ToArray()), ["has_share_card"] = false });
    }

    public Reply CardCodeGet(Req r)
    {
        string appid = AppOf(r);
        string code = Json.Str(r.Json()["code"]) ?? "";
        if (!s.St.CardCodes.TryGetValue(code, out var cc) || s.St.Cards[cc.CardId].Appid != appid)
            throw new WxError(40056, "invalid serial code");
        long now = Store.Now();
        return Reply.Ok(new JsonObject
        {
            ["openid"] = cc.Openid,
            ["card"] = new JsonObject
            {
                ["card_id"] = cc.CardId,
                ["begin_time"] = cc.BeginTime,
                ["end_time"] = cc.EndTime,
                ["user_card_status"] = cc.Status,
                ["can_consume"] = cc.Status == "NORMAL" && now >= cc.BeginTime && now <= cc.EndTime,
            },
        });
    }

    public Reply PayCellSet(Req r)
    {
        string appid = AppOf(r);
        var body = r.Json();
        if (!s.St.Cards.TryGetValue(Json.Str(body["card_id"]) ?? "", out var c) || c.Appid != appid) throw new WxError(40073, "invalid card id");
        c.PayCell = Json.Bool(body["is_open"]) ?? false;
        return Reply.Ok();
    }

    // ---- third-party platform (component) -----------------------------------------------------------

    public Reply ComponentToken(Req r)
    {
        var body = r.Json();
        var c = s.ComponentById(Json.Str(body["component_appid"]) ?? "") ?? throw new WxError(40013, "invalid appid");
        if (c.ComponentAppsecret != Json.Str(body["component_appsecret"])) throw new WxError(40125, "invalid appsecret");
        if (c.ComponentVerifyTicket != Json.Str(body["component_verify_ticket"])) throw new WxError(61006, "component ticket is invalid");
        string token = s.Issue(new Grant { Kind = "component", Component = c.ComponentAppid }, 128);
        return Reply.Json(new JsonObject { ["component_access_token"] = token, ["expires_in"] = 7200 });
    }

    public Reply PreAuthCode(Req r)
    {
        var g = ComponentOf(r, Json.Str(r.Json()["component_appid"]) ?? "");
        string code = "preauthcode@@@" + Store.RandomHex(48);
        s.St.Grants[code] = new Grant { Kind = "preauth", Component = g.Component };
        return Reply.Json(new JsonObject { ["pre_auth_code"] = code, ["expires_in"] = 600 });
    }

    // The account owner's browser: the app ?authorizer_appid= (default: the first app) authorizes the
    // component, and the browser is sent to redirect_uri?auth_code=..&expires_in=3600.
    public Reply ComponentLoginPage(Req r)
    {
        string component = r.Q("component_appid"), redirect = r.Q("redirect_uri");
        var pre = s.Find(r.Q("pre_auth_code"), "preauth");
        if (pre == null || pre.Component != component || pre.Used) return Reply.Text("pre_auth_code参数错误");
        if (string.IsNullOrEmpty(redirect)) return Reply.Text("redirect_uri参数错误");
        string appid = r.Q("authorizer_appid");
        var app = appid == "" ? s.Reg.Apps.FirstOrDefault() : s.AppById(appid);
        if (app == null) return Reply.Text("authorizer_appid参数错误");
        pre.Used = true;
        string code = "queryauthcode@@@" + Store.RandomHex(64);
        s.St.Grants[code] = new Grant { Kind = "auth_code", Appid = app.Appid, Component = component };
        return Reply.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + "auth_code=" + code + "&expires_in=3600");
    }

    public Reply QueryAuth(Req r)
    {
        var body = r.Json();
        var comp = ComponentOf(r, Json.Str(body["component_appid"]) ?? "");
        var code = s.Find(Json.Str(body["authorization_code"]), "auth_code");
        if (code == null || code.Component != comp.Component || code.Used) throw new WxError(61009, "code is invalid");
        code.Used = true;
        s.St.Authorizations.Add(comp.Component + "|" + code.Appid);
        string token = s.Issue(new Grant { Kind = "app", Appid = code.Appid, Component = comp.Component }, 128);
        string refresh = "refreshtoken@@@" + Store.RandomHex(48);
        s.St.Grants[refresh] = new Grant { Kind = "authorizer_refresh", Appid = code.Appid, Component = comp.Component };
        return Reply.Json(new JsonObject
        {
            ["authorization_info"] = new JsonObject
            {
                ["authorizer_appid"] = code.Appid,
                ["authorizer_access_token"] = token,
                ["expires_in"] = 7200,
                ["authorizer_refresh_token"] = refresh,
            },
        });
    }

    // The authorized account named in the body, with the component that asks for it.
    (Grant comp, App app) Authorized(Req r, JsonObject body)
    {
        var comp = ComponentOf(r, Json.Str(body["component_appid"]) ?? "");
        var app = s.AppById(Json.Str(body["authorizer_appid"]) ?? "") ?? throw new WxError(40013, "invalid appid");
        if (!s.St.Authorizations.Contains(comp.Component + "|" + app.Appid)) throw new WxError(61003, "component is not authorized by this account");
        return (comp, app);
    }

    // Refreshes the authorizer's token with its authorizer_refresh_token.
    public Reply AuthorizerToken(Req r)
    {
        var body = r.Json();
        var (comp, app) = Authorized(r, body);
        string refresh = Json.Str(body["authorizer_refresh_token"]);
        var g = s.Find(refresh, "authorizer_refresh");
        if (g == null || g.Appid != app.Appid || g.Component != comp.Component) throw new WxError(61023, "refresh_token is invalid");
        string token = s.Issue(new Grant { Kind = "app", Appid = app.Appid, Component = comp.Component }, 128);
        return Reply.Json(new JsonObject { ["authorizer_access_token"] = token, ["expires_in"] = 7200, ["authorizer_refresh_token"] = refresh });
    }

    // The authorizer's account details.
    public Reply AuthorizerInfo(Req r)
    {
        var (_, app) = Authorized(r, r.Json());
        return Reply.Json(new JsonObject
        {
            ["authorizer_info"] = new JsonObject
            {
                ["nick_name"] = app.NickName,
                ["head_img"] = app.HeadImg,
                ["service_type_info"] = new JsonObject { ["id"] = app.ServiceType },
                ["verify_type_info"] = new JsonObject { ["id"] = app.VerifyType },
                ["user_name"] = app.UserName,
                ["alias"] = app.Alias,
            },
            ["qrcode_url"] = app.QrcodeUrl,
            ["authorization_info"] = new JsonObject { ["appid"] = app.Appid, ["authorizer_appid"] = app.Appid },
        });
    }
}
