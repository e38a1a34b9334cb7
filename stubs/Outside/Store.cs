// The registered accounts (data.json) and everything the stand-in has issued or received (state.json in
// the data folder). One lock guards all of it; every change is written back at once, so a restart keeps
// tokens, orders, media and cards valid.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Outside;

public class App
{
    public string Appid { get; set; }
    public string Secret { get; set; }
    public string NickName { get; set; }
    public string HeadImg { get; set; }
    public string UserName { get; set; }
    public string Alias { get; set; }
    public int ServiceType { get; set; }
    public int VerifyType { get; set; }
    public string QrcodeUrl { get; set; }
}

public class Component
{
    public string ComponentAppid { get; set; }
    public string ComponentAppsecret { get; set; }
    public string ComponentVerifyTicket { get; set; }
}

public class Merchant
{
    public string MchId { get; set; }
    public string Key { get; set; }
    public List<string> Appids { get; set; } = new();
    public List<string> SubMchIds { get; set; } = new();
}

public class User
{
    public string Appid { get; set; }
    public string Openid { get; set; }
    public string Nickname { get; set; }
    public int Sex { get; set; }
    public string Language { get; set; }
    public string City { get; set; }
    public string Province { get; set; }
    public string Country { get; set; }
    public string Headimgurl { get; set; }
    public int Subscribe { get; set; }
    public long SubscribeTime { get; set; }
    public string Unionid { get; set; }
    public int Groupid { get; set; }
    public int[] TagidList { get; set; } = [];
    public string SubscribeScene { get; set; }
    public int QrScene { get; set; }
    public string QrSceneStr { get; set; }
    public string[] Privilege { get; set; } = [];
}

public class IpRange
{
    public string Cidr { get; set; }
    public string Country { get; set; }
    public string Province { get; set; }
    public string City { get; set; }
    public string District { get; set; }
    public string Isp { get; set; }
}

public class Registry
{
    public List<App> Apps { get; set; } = new();
    public List<Component> Components { get; set; } = new();
    public List<Merchant> Merchants { get; set; } = new();
    public List<User> Users { get; set; } = new();
    public List<IpRange> IpRanges { get; set; } = new();
}

// A credential the stand-in issued. Kind: "app" (client_credential or authorizer token), "component",
// "sns" (web OAuth token), "sns_refresh", "code" (OAuth code), "preauth", "auth_code", "authorizer_refresh".
public class Grant
{
    public string Kind { get; set; }
    public string Appid { get; set; }
    public string Openid { get; set; }
    public string Scope { get; set; }
    public string Component { get; set; }
    public bool Used { get; set; }
}

public class Qr
{
    public string Appid { get; set; }
    public string Action { get; set; }
    public string Scene { get; set; }
    public string Url { get; set; }
    public long ExpiresAt { get; set; }   // unix seconds, 0 = permanent
}

public class Media
{
    public string Appid { get; set; }
    public string Type { get; set; }
    public string File { get; set; }
    public long CreatedAt { get; set; }
}

public class Card
{
    public string Appid { get; set; }
    public string CardType { get; set; }
    public string DateType { get; set; }
    public long BeginTimestamp { get; set; }
    public long EndTimestamp { get; set; }
    public int FixedTerm { get; set; }
    public int FixedBeginTerm { get; set; }
    public bool PayCell { get; set; }
}

public class CardCode
{
    public string CardId { get; set; }
    public string Openid { get; set; }
    public long BeginTime { get; set; }
    public long EndTime { get; set; }
    public string Status { get; set; }
}

public class Order
{
    public string MchId { get; set; }
    public string SubMchId { get; set; }
    public string Appid { get; set; }
    public string Openid { get; set; }
    public string OutTradeNo { get; set; }
    public string Body { get; set; }
    public string Attach { get; set; }
    public int TotalFee { get; set; }
    public string TradeType { get; set; }
    public string FeeType { get; set; }
    public string DeviceInfo { get; set; }
    public string NotifyUrl { get; set; }
    public string PrepayId { get; set; }
    public string TradeState { get; set; }
    public string TransactionId { get; set; }
    public string TimeEnd { get; set; }
}

public class State
{
    public long Seq { get; set; }
    public Dictionary<string, Grant> Grants { get; set; } = new();
    public Dictionary<string, string> Tickets { get; set; } = new();       // appid|type -> ticket
    public Dictionary<string, Qr> Qrs { get; set; } = new();               // ticket -> qr
    public Dictionary<string, string> ShortUrls { get; set; } = new();     // short url -> long url
    public Dictionary<string, string> Remarks { get; set; } = new();       // appid|openid -> remark
    public Dictionary<string, string> Industries { get; set; } = new();    // appid -> "id1,id2"
    public Dictionary<string, string> Templates { get; set; } = new();     // template_id -> appid|short id
    public Dictionary<string, Media> Media { get; set; } = new();          // media_id -> media
    public Dictionary<string, Card> Cards { get; set; } = new();           // card_id -> card
    public Dictionary<string, CardCode> CardCodes { get; set; } = new();   // code -> holder
    public HashSet<string> Authorizations { get; set; } = new();           // component|authorizer appid
    public Dictionary<string, Order> Orders { get; set; } = new();         // mch_id|out_trade_no -> order
}

public class Store
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        WriteIndented = true,
    };

    public readonly Registry Reg;
    public readonly State St;
    public readonly string DataDir;
    readonly string statePath;

    public Store(string registryFile, string dataDir)
    {
        Reg = JsonSerializer.Deserialize<Registry>(File.ReadAllText(registryFile), Json);
        DataDir = Path.GetFullPath(dataDir);
        Directory.CreateDirectory(DataDir);
        statePath = Path.Combine(DataDir, "state.json");
        St = File.Exists(statePath) ? JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), Json) : new State();
    }

    public void Save()
    {
        File.WriteAllText(statePath + ".tmp", JsonSerializer.Serialize(St, Json));
        File.Move(statePath + ".tmp", statePath, true);
    }

    public App AppById(string appid) => Reg.Apps.FirstOrDefault(a => a.Appid == appid);
    public User UserOf(string appid, string openid) => Reg.Users.FirstOrDefault(u => u.Appid == appid && u.Openid == openid);
    public Component ComponentById(string id) => Reg.Components.FirstOrDefault(c => c.ComponentAppid == id);
    public Merchant MerchantById(string id) => Reg.Merchants.FirstOrDefault(m => m.MchId == id);

    public Grant Find(string value, string kind) =>
        value != null && St.Grants.TryGetValue(value, out var g) && g.Kind == kind ? g : null;

    public string Issue(Grant g, int hexChars = 64)
    {
        string id = RandomHex(hexChars);
        St.Grants[id] = g;
        return id;
    }

    public long Next() => ++St.Seq;

    // Writes a received message or request to <data>/<folder>/<seq>-<name>.json and returns the file name.
    public string Keep(string folder, string name, JsonNode content)
    {
        string dir = Path.Combine(DataDir, folder);
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, $"{Next():D6}-{name}.json");
        File.WriteAllText(file, content.ToJsonString(Json));
        return file;
    }

    // Hex only: an id made of [0-9a-f] is URL-safe and can never contain the text "errcode".
    public static string RandomHex(int chars) => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes((chars + 1) / 2))[..chars];

    // A stable id derived from its inputs (URL-safe base64 of SHA-256).
    public static string Derive(int chars, params string[] parts)
    {
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(string.Join("\n", parts)));
        return Convert.ToBase64String(hash).Replace('+', '-').Replace('/', '_').TrimEnd('=')[..chars];
    }

    public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
}
