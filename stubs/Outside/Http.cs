// The request as the handlers see it (read in full first, so handlers run synchronously under the store
// lock), the reply they return, and the two error types: WeChat errors become HTTP 200
// {"errcode":..,"errmsg":..}; Pay errors become <xml> with return_code FAIL.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace Outside;

public class WxError(int code, string message) : Exception(message)
{
    public int Code { get; } = code;
}

public class PayError(string message) : Exception(message);

public class Req
{
    public string Method, Host, Path, RemoteIp, Body = "";
    public bool Https;
    public IQueryCollection Query;
    public IFormCollection Form;

    public string Q(string name) => Query[name].ToString();

    public static async Task<Req> Read(HttpContext c)
    {
        var r = new Req
        {
            Method = c.Request.Method,
            Host = c.Request.Host.Host,
            Path = c.Request.Path.Value,
            Https = c.Request.IsHttps,
            Query = c.Request.Query,
            RemoteIp = c.Connection.RemoteIpAddress?.MapToIPv4().ToString() ?? "",
        };
        // Callers send JSON and XML with Content-Type application/x-www-form-urlencoded, so only a
        // multipart body is read as a form; everything else is kept as raw text.
        if ((c.Request.ContentType ?? "").StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
        {
            try { r.Form = await c.Request.ReadFormAsync(); } catch (Exception) { r.Form = null; }
        }
        else
            r.Body = await new StreamReader(c.Request.Body, Encoding.UTF8).ReadToEndAsync();
        return r;
    }

    // The JSON body as an object; WeChat's errors for an empty or unreadable body.
    public JsonObject Json()
    {
        if (string.IsNullOrWhiteSpace(Body)) throw new WxError(44002, "empty post data");
        try { return JsonNode.Parse(Body) as JsonObject ?? throw new WxError(47001, "data format error"); }
        catch (JsonException) { throw new WxError(47001, "data format error"); }
    }
}

public class Reply
{
    static readonly JsonSerializerOptions Compact = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public int Status = 200;
    public string ContentType, Location;
    public byte[] Body = [];

    public static Reply Json(JsonNode json) =>
        new() { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json.ToJsonString(Compact)) };

    public static Reply Ok(JsonObject more = null)
    {
        var json = new JsonObject { ["errcode"] = 0, ["errmsg"] = "ok" };
        foreach (var kv in more ?? new JsonObject()) json[kv.Key] = kv.Value?.DeepClone();
        return Json(json);
    }

    public static Reply Err(int code, string msg) => Json(new JsonObject { ["errcode"] = code, ["errmsg"] = msg });

    public static Reply Text(string text, int status = 200, string type = "text/plain; charset=utf-8", Encoding enc = null) =>
        new() { Status = status, ContentType = type, Body = (enc ?? Encoding.UTF8).GetBytes(text) };

    public static Reply Bytes(byte[] body, string type) => new() { ContentType = type, Body = body };

    public static Reply Redirect(string url) => new() { Status = 302, Location = url, ContentType = "text/plain" };

    public async Task Write(HttpContext c)
    {
        c.Response.StatusCode = Status;
        if (Location != null) c.Response.Headers.Location = Location;
        c.Response.ContentType = ContentType;
        c.Response.ContentLength = Body.Length;
        await c.Response.Body.WriteAsync(Body);
    }
}

public static class Json
{
    // A JSON string value, or the text of a number or bool; null when absent.
    public static string Str(JsonNode n)
    {
        if (n is not JsonValue v) return null;
        var e = v.GetValue<JsonElement>();
        return e.ValueKind switch
        {
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => e.GetRawText(),
            _ => null,
        };
    }

    // A JSON number, or a string holding one; null otherwise.
    public static long? Num(JsonNode n) => long.TryParse(Str(n), out var x) ? x : null;

    public static bool? Bool(JsonNode n) => n is JsonValue v && v.GetValue<JsonElement>() is var e
        && (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) ? e.GetBoolean() : null;
}
