/*
 * Wraps the WeChat official-account, JS-SDK, payment, open-platform and card HTTP interfaces as
 * static methods. Each method builds a JSON or XML request body, sends it through NetHelper, and
 * pulls one or more fields out of the reply. Most methods take an access token that the caller
 * obtained earlier from GetAccessToken, or a component token from GetComponentAccessToken.
 * GetAccessToken, GetTicket and GetCardTicket share the PageHelper cache under separate keys.
 * Payment calls sign their parameter dictionaries with CreateMD5Sign before serialising them.
 * GetCallbackData parses inbound push XML into CallbackData, which the AutoRespond methods then
 * answer with reply XML.
 */
using AooFu.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Linq;
using System.IO;
using System.Net;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// Stateless wrapper: every member is a public static method and no field is declared. The only
    /// state shared between calls is the external PageHelper cache, which the three token and
    /// ticket getters use.
    /// </summary>
    public class WechatApi
    {
        /// <summary>
        /// 获取基础AccessToken
        /// </summary>
        /// <param name="appid">公众号的唯一标识</param>
        /// <param name="secret">公众号的secret</param>
        /// <returns></returns>
        public static string GetAccessToken(string appid, string secret)
        {
            // The cache key is the appid itself, so two different secrets for the same appid share
            // one cached token. A cache hit skips the network call entirely, and the secret is not
            // looked at in that case.
            object obj = PageHelper.GetCache(appid);
            if (TypeParse.IsNull(obj))
            {
                string url = string.Format("https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", appid, secret);
                string result = NetHelper.CreateGetHttpResult(url);
                string access_token;
                // Any response text containing the substring errcode takes this branch. The method
                // then returns the errmsg value in place of a token and caches nothing, so the
                // next call retries the request. Both outcomes come back through the same string
                // return value.
                if (result.Contains("errcode"))
                {
                    access_token = JsonHelper.GetJsonResult(result, "errmsg");
                }
                else
                {
                    access_token = JsonHelper.GetJsonResult(result, "access_token");
                    // The token is cached for a fixed 1 h 30 min (5400 s), whatever expires_in the
                    // server reports. GetTicket and GetCardTicket use the same span.
                    PageHelper.SetCache(appid, access_token, new TimeSpan(1, 30, 0));
                }
                return access_token;
            }
            // On a cache hit the stored object is converted to a string, with an empty string as
            // the fallback value for the conversion.
            return TypeParse.To_String(obj, "");
        }

        /// <summary>
        /// 获取基础AccessToken，不读写缓存；失败时返回空串，errcode 为微信返回的错误码
        /// </summary>
        /// <param name="appid">公众号的唯一标识</param>
        /// <param name="secret">公众号的secret</param>
        /// <param name="errcode">错误码，成功时为空</param>
        /// <param name="expiresIn">有效期（秒）</param>
        public static string GetAccessToken(string appid, string secret, ref string errcode, ref int expiresIn)
        {
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid={0}&secret={1}", appid, secret);
            string result = NetHelper.CreateGetHttpResult(url);
            // Unlike the cached overload, failure is judged by the numeric errcode, and nothing is
            // read from or written to the cache. A missing or non-numeric errcode converts to 0
            // and counts as success. Example: a reply with errcode 40013 makes ToInt return 40013,
            // so the method returns an empty string and leaves expiresIn unchanged.
            errcode = JsonHelper.GetJsonResult(result, "errcode");
            if (TypeParse.ToInt(errcode, 0) != 0)
            {
                return "";
            }
            // expiresIn is written only on the success path, and it is 0 when the field is absent
            // or not numeric. The token is read from the same reply text.
            expiresIn = TypeParse.ToInt(JsonHelper.GetJsonResult(result, "expires_in"), 0);
            return JsonHelper.GetJsonResult(result, "access_token");
        }

        /// <summary>
        /// 验证微信签名。
        /// </summary>
        /// <param name="signature">微信加密签名。signature结合了开发者填写的token参数和请求中的timestamp参数、nonce参数。</param>
        /// <param name="timestamp">时间戳。</param>
        /// <param name="nonce">随机数</param>
        /// <returns></returns>
        public static bool CheckSignature(string signature, string timestamp, string nonce, string token = null)
        {
            // Token, timestamp and nonce are sorted with the default string ordering and joined
            // without separators, and the joined text is then SHA-1 hashed over its UTF-8 bytes.
            // Example: token "abc", timestamp "123" and nonce "xyz" sort to "123","abc","xyz", so
            // the hashed text is "123abcxyz".
            string[] array = new string[] { token, timestamp, nonce };
            string[] arrTmp = array.OrderBy(z => z).ToArray();
            string tmpStr = string.Join("", arrTmp);
            SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
            byte[] hashbytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(tmpStr));
            StringBuilder builder = new StringBuilder();
            foreach (var b in hashbytes)
            {
                // X2 writes each of the 20 hash bytes as two uppercase hex digits, which gives a
                // 40-character string. The incoming signature is upper-cased before the
                // comparison, so a lowercase hex signature still matches.
                builder.AppendFormat("{0:X2}", b);
            }
            // A null signature makes ToUpper throw a NullReferenceException instead of returning
            // false. Any difference in length or digits returns false.
            if (builder.ToString().Equals(signature.ToUpper()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 提交文件到微信服务器
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="filePath">文件服务器相对路径，从网站根目录算起，如：/image/test.jpg</param>
        /// <returns></returns>
        public static string UploadFile(string access_token, string filePath, MediaType mediaType)
        {
            // MapPath turns the site-relative path into a physical path, so this method needs a
            // live HttpContext.Current request. The whole file is read into memory, and the (int)
            // cast limits the file to 2 GB.
            string path = HttpContext.Current.Server.MapPath(filePath);
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
            byte[] picture = r.ReadBytes((int)fs.Length);
            //获取图片的输入流
            String strBoundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

            //发送至微信服务器的地址
            System.Net.WebRequest webrequest = System.Net.WebRequest.Create(string.Format("http://file.api.weixin.qq.com/cgi-bin/media/upload?access_token={0}&type={1}", access_token, mediaType.ToString()));

            // The boundary is built from the current tick count in hex and must not appear inside
            // the file bytes. The same string is used in the Content-Type header, in the opening
            // part header and in the closing separator written below.
            webrequest.Method = "POST";
            webrequest.ContentType = "multipart/form-data; boundary=" + strBoundary;

            // Build up the post message header
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(strBoundary);
            sb.Append("\r\n");
            sb.Append("Content-Disposition: form-data; name=\"");
            sb.Append("media");
            sb.Append("\"; filename=\"");
            // The filename parameter carries the full physical path produced by MapPath, not the
            // relative path the caller passed in.
            sb.Append(path);
            sb.Append("\"; filelength=\"");
            // filelength repeats the file's byte count as an extra parameter of the
            // Content-Disposition line.
            sb.Append(fs.Length);
            sb.Append("\"");
            sb.Append("\r\n");
            sb.Append("Content-Type: application/octet-stream");
            sb.Append("\r\n");
            // The blank line made by the two CRLFs ends the part headers, and the raw file bytes
            // follow immediately after it.
            sb.Append("\r\n");
            string postHeader = sb.ToString();
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postHeader);

            // Build the trailing boundary string as a byte array
            // ensuring the boundary appears on a line by itself

            byte[] boundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + strBoundary + "--\r\n");

            // ContentLength must equal exactly the number of bytes written: header, then file,
            // then trailing boundary. Example: a 150-byte header, a 1000-byte file and a 40-byte
            // trailer give 1190. If more or fewer bytes are written, the request fails.
            webrequest.ContentLength = postHeaderBytes.Length + boundaryBytes.Length + fs.Length;
            Stream requestStream = webrequest.GetRequestStream();
            // Write out our post header
            requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);

            // Write out the file contents
            requestStream.Write(picture, 0, picture.Length);

            // Write out the trailing boundary
            requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
            // Closing the request stream completes the body before GetResponse reads the reply.
            // The file stream is disposed here, after its bytes have been copied into the picture
            // array.
            requestStream.Close();
            fs.Dispose();
            WebResponse response = webrequest.GetResponse();
            Stream s = response.GetResponseStream();
            StreamReader sr = new StreamReader(s, Encoding.UTF8);
            string content = sr.ReadToEnd();
            sr.Close();
            string result;
            // A reply containing the text errcode is treated as an error and its errmsg is
            // returned. Otherwise media_id is returned, so both outcomes arrive as the same
            // string. The media_id can be passed to the SendService image, voice or video methods.
            if (content.Contains("errcode"))
            {
                result = JsonHelper.GetJsonResult(content, "errmsg");
            }
            else
            {
                result = JsonHelper.GetJsonResult(content, "media_id");
            }
            return result;
        }

        /// <summary>
        /// 【群发消息接口】上传图片文件
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="filePath">文件服务器相对路径，从网站根目录算起，如：/image/test.jpg</param>
        /// <returns></returns>
        public static string UploadImage(string access_token, string filePath)
        {
            // Same multipart upload as UploadFile, but sent to the uploadimg endpoint. The query
            // carries only the access token and no media type.
            string path = HttpContext.Current.Server.MapPath(filePath);
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.BinaryReader r = new System.IO.BinaryReader(fs);
            byte[] picture = r.ReadBytes((int)fs.Length);
            String strBoundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // The request shape matches UploadFile line for line. The two methods differ only in
            // the endpoint and in how the reply is read.
            System.Net.WebRequest webrequest = System.Net.WebRequest.Create(string.Format("https://api.weixin.qq.com/cgi-bin/media/uploadimg?access_token={0}", access_token));
            webrequest.Method = "POST";
            webrequest.ContentType = "multipart/form-data; boundary=" + strBoundary;
            StringBuilder sb = new StringBuilder();
            sb.Append("--");
            sb.Append(strBoundary);
            sb.Append("\r\n");
            sb.Append("Content-Disposition: form-data; name=\"");
            sb.Append("media");
            sb.Append("\"; filename=\"");
            sb.Append(path);
            sb.Append("\"; filelength=\"");
            sb.Append(fs.Length);
            sb.Append("\"");
            sb.Append("\r\n");
            sb.Append("Content-Type: application/octet-stream");
            sb.Append("\r\n");
            sb.Append("\r\n");
            string postHeader = sb.ToString();
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postHeader);
            byte[] boundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + strBoundary + "--\r\n");
            webrequest.ContentLength = postHeaderBytes.Length + boundaryBytes.Length + fs.Length;
            Stream requestStream = webrequest.GetRequestStream();
            requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
            requestStream.Write(picture, 0, picture.Length);
            requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
            requestStream.Close();
            fs.Dispose();
            WebResponse response = webrequest.GetResponse();
            Stream s = response.GetResponseStream();
            StreamReader sr = new StreamReader(s, Encoding.UTF8);
            string content = sr.ReadToEnd();
            sr.Close();
            // Success is judged by the presence of a url field. When that field is missing, the
            // raw reply body becomes the exception message; UploadFile instead returns errmsg as a
            // string.
            string result = JsonHelper.GetJsonResult(content, "url");
            if (TypeParse.IsNull(result))
            {
                throw new Exception(content);
            }
            return result;
        }

        /// <summary>
        /// 获取JSAPI的ticket
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <returns></returns>
        public static string GetTicket(string access_token)
        {
            // The cache key is the access token itself. A new access token therefore misses the
            // cache and fetches a fresh ticket, and tickets for different tokens never share an
            // entry.
            string result = TypeParse.To_String(PageHelper.GetCache(access_token), "");
            if (TypeParse.IsNull(result))
            {
                string url = string.Format("https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token={0}&type=jsapi", access_token);
                string content = NetHelper.CreateGetHttpResult(url);
                // The error test is numeric: an errcode that is absent or 0 counts as success. Any
                // other value returns the errmsg text and caches nothing.
                if (TypeParse.ToInt(JsonHelper.GetJsonResult(content, "errcode"), 0) != 0)
                {
                    result = JsonHelper.GetJsonResult(content, "errmsg");
                }
                else
                {
                    result = JsonHelper.GetJsonResult(content, "ticket");
                    // The ticket is stored for 1 h 30 min under the bare access-token key.
                    PageHelper.SetCache(access_token, result, new TimeSpan(1, 30, 0));
                }
            }
            return result;
        }

        /// <summary>
        /// 获取卡券的ticket
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <returns></returns>
        public static string GetCardTicket(string access_token)
        {
            // The "card_" prefix keeps the card ticket apart from the JS-SDK ticket that GetTicket
            // caches under the bare token; without it the two would overwrite each other. Example:
            // token "T" is cached at "T" by GetTicket and at "card_T" here.
            string result = TypeParse.To_String(PageHelper.GetCache("card_" + access_token), "");
            if (TypeParse.IsNull(result))
            {
                // type=wx_card asks for the card ticket. Error handling and caching otherwise
                // match GetTicket.
                string url = string.Format("https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token={0}&type=wx_card", access_token);
                string content = NetHelper.CreateGetHttpResult(url);
                if (TypeParse.ToInt(JsonHelper.GetJsonResult(content, "errcode"), 0) != 0)
                {
                    result = JsonHelper.GetJsonResult(content, "errmsg");
                }
                else
                {
                    result = JsonHelper.GetJsonResult(content, "ticket");
                    PageHelper.SetCache("card_" + access_token, result, new TimeSpan(1, 30, 0));
                }
            }
            return result;
        }

        /// <summary>
        /// 获取JS-SDK的配置参数
        /// </summary>
        /// <param name="debug">开启调试模式,调用的所有api的返回值会在客户端alert出来，若要查看传入的参数，可以在pc端打开，参数信息会通过log打出，仅在pc端时才会打印。</param>
        /// <param name="appId">公众号的唯一标识</param>
        /// <param name="ticket">JSAPI的ticket</param>
        /// <param name="jsApiList">需要使用的JS接口列表</param>
        /// <returns></returns>
        public static string GetJsConfigJson(bool debug, string appId, string ticket, params string[] jsApiList)
        {
            // Timestamp and nonce are generated fresh on each call and returned in the JSON next
            // to the signature, because the page has to present exactly the values that were
            // signed.
            long timestamp = TypeParse.ToTimestamp(DateTime.Now);//生成签名的时间戳
            string nonceStr = new RandomHelper().GetRandomString(20);//生成签名的随机串
            // The signed string lists jsapi_ticket, noncestr, timestamp and url in key order and
            // is hashed by TypeParse.GetSHA1Hash. The url is the current request's full URL from
            // PageHelper, so the config matches the page being served. Example: ticket "t", nonce
            // "n", timestamp 1500000000 and url "u" give
            // "jsapi_ticket=t&noncestr=n&timestamp=1500000000&url=u".
            string signature = TypeParse.GetSHA1Hash(string.Format("jsapi_ticket={0}&noncestr={1}&timestamp={2}&url={3}", ticket, nonceStr, timestamp, PageHelper.GetFullUrl()));//签名
            JObject json = new JObject();
            json["debug"] = debug;
            json["appId"] = appId;
            json["timestamp"] = timestamp;
            json["nonceStr"] = nonceStr;
            json["signature"] = signature;
            // With no jsApiList arguments the params array is empty, and an empty JSON array is
            // sent.
            json["jsApiList"] = new JArray(jsApiList);
            return json.ToString();
        }

        /// <summary>
        /// 发送客服消息（文本）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="content">文本信息内容</param>
        public static int SendServiceTextMessage(string access_token, string openid, string content)
        {
            // Builds {"touser":openid,"msgtype":"text","text":{"content":...}} and posts it to the
            // customer-service send endpoint. The int returned is the errcode from the reply. It
            // is 0 both on success and when the reply carries no numeric errcode.
            JObject json = new JObject();
            json["touser"] = openid;
            json["msgtype"] = "text";
            json["text"] = new JObject(new JProperty("content", content));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送客服消息（图片）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="media_id">上传到微信服务器的媒体文件</param>
        public static int SendServiceImageMessage(string access_token, string openid, string media_id)
        {
            // Same flow as SendServiceTextMessage. Here the payload object is keyed "image" and
            // carries a media_id, such as the one UploadFile returns.
            JObject json = new JObject();
            json["touser"] = openid;
            json["msgtype"] = "image";
            json["image"] = new JObject(new JProperty("media_id", media_id));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送客服消息（语音）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="media_id">上传到微信服务器的媒体文件</param>
        public static int SendServiceVoiceMessage(string access_token, string openid, string media_id)
        {
            // Same flow again, with the payload object keyed "voice" holding a single media_id.
            JObject json = new JObject();
            json["touser"] = openid;
            json["msgtype"] = "voice";
            json["voice"] = new JObject(new JProperty("media_id", media_id));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送客服消息（视频）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="media_id">上传到微信服务器的媒体文件</param>
        /// <param name="thumb_media_id">缩略图媒体ID</param>
        /// <param name="title">视频标题（非必须）</param>
        /// <param name="description">视频描述（非必须）</param>
        public static int SendServiceVideoMessage(string access_token, string openid, string media_id, string thumb_media_id, string title, string description)
        {
            // The video payload carries four fields. A null title or description is still sent, as
            // a JSON null value.
            JObject json = new JObject();
            json["touser"] = openid;
            json["msgtype"] = "video";
            json["video"] = new JObject(new JProperty("media_id", media_id), new JProperty("thumb_media_id", thumb_media_id), new JProperty("title", title), new JProperty("description", description));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送客服消息（音乐）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="title">音乐标题（非必须）</param>
        /// <param name="description">音乐描述（非必须）</param>
        /// <param name="musicurl">音乐链接</param>
        /// <param name="hqmusicurl">高品质音乐链接，wifi环境优先使用该链接播放音乐</param>
        /// <param name="thumb_media_id">缩略图的媒体ID</param>
        public static int SendServiceMusicMessage(string access_token, string openid, string title, string description, string musicurl, string hqmusicurl, string thumb_media_id)
        {
            // The music payload carries five fields under "music". The URLs are passed through
            // unchanged, and the result is the numeric errcode.
            JObject json = new JObject();
            json["touser"] = openid;
            json["msgtype"] = "music";
            json["music"] = new JObject(new JProperty("title", title), new JProperty("description", description), new JProperty("musicurl", musicurl), new JProperty("hqmusicurl", hqmusicurl), new JProperty("thumb_media_id", thumb_media_id));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送客服消息（图文消息）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="list_news">图文数据</param>
        public static int SendServiceNewsMessage(string access_token, string openid, List<NewsData> list_news)
        {
            // list_news.Count is read first, so a null list throws a NullReferenceException. An
            // empty list sends an empty articles array. Each NewsData becomes one {title,
            // description, url, picurl} object, in list order.
            int count = list_news.Count;
            JObject[] news = new JObject[count];
            for (int i = 0; i < count; i++)
            {
                news[i] = new JObject(new JProperty("title", list_news[i].title), new JProperty("description", list_news[i].description), new JProperty("url", list_news[i].url), new JProperty("picurl", list_news[i].picurl));
            }
            // The nested shape is {"touser":...,"msgtype":"news","news":{"articles":[...]}}, built
            // in a single expression.
            JObject json = new JObject(new JProperty("touser", openid), new JProperty("msgtype", "news"), new JProperty("news", new JObject(new JProperty("articles", new JArray(news)))));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送响应客服消息（卡券）
        /// </summary>
        /// <param name="openid">用户openid</param>
        /// <param name="card_id">卡券ID</param>
        /// <param name="api_ticket">调用JS接口临时票据</param>
        public static int SendServiceWxcard(string access_token, string openid, string card_id, string api_ticket)
        {
            // The timestamp comes from the local clock shifted forward 8 hours before
            // TypeParse.ToTimestamp converts it. The same value is both signed and sent in
            // card_ext, so the two always agree.
            long timestamp = TypeParse.ToTimestamp(DateTime.Now.AddHours(8));
            // The card signature sorts openid, the timestamp text, card_id and api_ticket with the
            // default string ordering, then SHA-1 hashes their concatenation. Example: "o",
            // "1500000000", "c" and "t" sort to "1500000000","c","o","t", so the hashed text is
            // "1500000000cot".
            string[] array = new string[] { openid, timestamp.ToString(), card_id, api_ticket };
            string[] arrTmp = array.OrderBy(z => z).ToArray();
            string tmpStr = string.Join("", arrTmp);
            string signature = TypeParse.GetSHA1Hash(tmpStr);
            JObject json = new JObject();
            json["touser"] = openid;
            json["msgtype"] = "wxcard";
            // card_ext is sent as a nested JSON object holding timestamp and signature, next to
            // card_id.
            json["wxcard"] = new JObject(new JProperty("card_id", card_id), new JProperty("card_ext", new JObject(new JProperty("timestamp", timestamp), new JProperty("signature", signature))));
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/custom/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 上传图文消息素材
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="list_news">图文消息内容</param>
        /// <returns></returns>
        public static string UploadMpNews(string access_token, List<MpnewsData> list_news)
        {
            // Each MpnewsData maps to one article object, in list order, and a null list throws on
            // Count(). The media_id from the reply is returned with no error check. On failure the
            // caller gets whatever GetJsonResult yields for a missing key.
            int count = list_news.Count();
            JObject[] news = new JObject[count];
            for (int i = 0; i < count; i++)
            {
                news[i] = new JObject(new JProperty("thumb_media_id", list_news[i].thumb_media_id), new JProperty("author", list_news[i].author), new JProperty("title", list_news[i].title), new JProperty("content_source_url", list_news[i].content_source_url), new JProperty("content", list_news[i].content), new JProperty("digest", list_news[i].digest), new JProperty("show_cover_pic", list_news[i].show_cover_pic));
            }
            JObject json = new JObject();
            json["articles"] = new JArray(news);
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/media/uploadnews?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string media_id = JsonHelper.GetJsonResult(result, "media_id");
            return media_id;
        }

        /// <summary>
        /// 上传视频消息素材
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="media_id">通过基础支持中的上传下载接口获取到的素材ID</param>
        /// <param name="title">视频素材的标题</param>
        /// <param name="description">视频素材的描述</param>
        /// <returns></returns>
        public static string UploadMpVideo(string access_token, string media_id, string title, string description)
        {
            // Posts an existing media_id with a title and description to the uploadvideo endpoint.
            // The media_id from the reply is returned without an error check.
            JObject json = new JObject();
            json["media_id"] = media_id;
            json["title"] = title;
            json["description"] = description;
            string url = string.Format("https://file.api.weixin.qq.com/cgi-bin/media/uploadvideo?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string result_media_id = JsonHelper.GetJsonResult(result, "media_id");
            return result_media_id;
        }

        /// <summary>
        /// 根据标签进行群发消息
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="is_to_all">用于设定是否向全部用户发送，值为true或false，选择true该消息群发给所有用户，选择false可根据group_id发送给指定群组的用户</param>
        /// <param name="group_id">群发到的分组的group_id，参加用户管理中用户分组接口，若is_to_all值为true，可不填写group_id</param>
        /// <param name="media_id">媒体文件ID，文本消息时为文本内容</param>
        /// <param name="msgtype">群发的消息类型，图文消息为mpnews，视频为mpvideo，音频为voice，图片为image，文本为text</param>
        /// <returns></returns>
        public static int SendMessageByGroup(string access_token, bool is_to_all, string group_id, string media_id, InitiativeMsgType msgtype)
        {
            // The filter holds both is_to_all and group_id, and group_id is written even when
            // is_to_all is true. The enum name of msgtype is used both as the msgtype value and as
            // the key of the payload object.
            JObject json = new JObject();
            json["filter"] = new JObject(new JProperty("is_to_all", is_to_all), new JProperty("group_id", group_id));
            // For text, the media_id argument is the message text itself and goes under "content".
            // Every other type sends it as "media_id". Example: msgtype mpnews gives
            // {"filter":{...},"mpnews":{"media_id":"M"},"msgtype":"mpnews"}, while msgtype text
            // with "hi" gives "text":{"content":"hi"}.
            if (msgtype != InitiativeMsgType.text)
            {
                json[msgtype.ToString()] = new JObject(new JProperty("media_id", media_id));
            }
            else
            {
                json[msgtype.ToString()] = new JObject(new JProperty("content", media_id));
            }
            json["msgtype"] = msgtype.ToString();
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/mass/sendall?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 根据OpenID列表群发消息
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="media_id">群发媒体文件，用于群发的消息的media_id，文本消息时为文本内容</param>
        /// <param name="msgtype">群发媒体文件类型，图文消息为mpnews，视频为mpvideo，音频为voice，图片为image，文本为text</param>
        /// <param name="touser">openid列表（订阅号不可用，服务号认证后可用）</param>
        /// <returns></returns>
        public static int SendMessageByOpenid(string access_token, string media_id, InitiativeMsgType msgtype, List<string> touser)
        {
            // Same payload rules as SendMessageByGroup, but the message is addressed by a JSON
            // array of openids instead of a filter, and it is posted to the mass send endpoint.
            JObject json = new JObject();
            json["touser"] = new JArray(touser);
            if (msgtype != InitiativeMsgType.text)
            {
                json[msgtype.ToString()] = new JObject(new JProperty("media_id", media_id));
            }
            else
            {
                json[msgtype.ToString()] = new JObject(new JProperty("content", media_id));
            }
            json["msgtype"] = msgtype.ToString();
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/message/mass/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 设置所属行业
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="industry_id1">公众号模板消息所属行业编号</param>
        /// <param name="industry_id2">公众号模板消息所属行业编号</param>
        /// <returns></returns>
        public static int SetIndustry(string access_token, int industry_id1, int industry_id2)
        {
            JObject json = new JObject();
            // The industry ids are sent as JSON strings, not numbers; for example 1 becomes "1".
            json["industry_id1"] = industry_id1.ToString();
            json["industry_id2"] = industry_id2.ToString();
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/template/api_set_industry?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 获取模板ID
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="shortId">模板库中模板的编号，有“TM**”和“OPENTMTM**”等形式</param>
        /// <returns></returns>
        public static string GetTemplateId(string access_token, string shortId)
        {
            JObject json = new JObject();
            json["template_id_short"] = shortId;
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/template/api_add_template?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            // The raw reply is written to the log before template_id is extracted. There is no
            // error check, so a failed call returns whatever GetJsonResult gives for the missing
            // key.
            Log.Write(result);
            string template_id = JsonHelper.GetJsonResult(result, "template_id");
            return template_id;
        }

        /// <summary>
        /// 发送模板消息
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <param name="template_id">模板ID</param>
        /// <param name="url">跳转链接</param>
        /// <param name="topcolor">模板内容颜色</param>
        /// <param name="data">模板内容</param>
        /// <returns></returns>
        public static int SendTemplateMessage(string access_token, string openid, string template_id, string url, string topcolor, JObject data)
        {
            JObject json = new JObject();
            json["touser"] = openid;
            json["template_id"] = template_id;
            // The url parameter is first stored in the body as the jump link, and only then
            // reassigned to the API endpoint. Moving the reassignment above this line would send
            // the endpoint as the link.
            json["url"] = url;
            json["topcolor"] = topcolor;
            // data is attached as given, so the template field structure is entirely up to the
            // caller.
            json["data"] = data;
            url = string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 发送模板消息
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <param name="template_id">模板ID</param>
        /// <param name="url">跳转链接</param>
        /// <param name="topcolor">模板内容颜色</param>
        /// <param name="data">模板内容</param>
        /// <returns></returns>
        public static string SendTmpMsg(string access_token, string openid, string template_id, string url, string topcolor, JObject data)
        {
            // Same request body and endpoint as SendTemplateMessage, including the reuse of url
            // first as jump link and then as endpoint.
            JObject json = new JObject();
            json["touser"] = openid;
            json["template_id"] = template_id;
            json["url"] = url;
            json["topcolor"] = topcolor;
            json["data"] = data;
            url = string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            // Returns the raw errcode string instead of converting it to an int, so a missing or
            // non-numeric value stays visible to the caller.
            return errcode;
        }

        /// <summary>
        /// 自动响应文本消息
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <param name="content">响应内容</param>
        /// <returns></returns>
        public static string AutoRespondTextMessage(CallbackData data, string content)
        {
            XDocument xdoc = new XDocument();
            // The reply swaps the two user names of the incoming message. ToUserName gets the
            // sender (data.FromUserName) and FromUserName gets the account (data.ToUserName), so
            // the reply goes back to whoever wrote. CreateTime is the local time converted by
            // TypeParse.ToTimestamp, and the text values are wrapped as CDATA.
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("text")), new XElement("Content", new XCData(content)));
            xdoc.Add(xml);
            // XDocument.ToString omits the XML declaration, so the result starts directly with the
            // xml element.
            return xdoc.ToString();
        }

        /// <summary>
        /// 自动响应图片消息
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <param name="media_id">媒体文件的ID</param>
        /// <returns></returns>
        public static string AutoRespondImageMessage(CallbackData data, string media_id)
        {
            XDocument xdoc = new XDocument();
            // Same envelope as the text reply. The media id goes into a nested Image/MediaId
            // element.
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("image")), new XElement("Image", new XElement("MediaId", new XCData(media_id))));
            xdoc.Add(xml);
            return xdoc.ToString();
        }

        /// <summary>
        /// 自动响应语音消息
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <param name="media_id">媒体文件的ID</param>
        /// <returns></returns>
        public static string AutoRespondVoiceMessage(CallbackData data, string media_id)
        {
            XDocument xdoc = new XDocument();
            // Same envelope, with the media id inside a nested Voice/MediaId element.
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("voice")), new XElement("Voice", new XElement("MediaId", new XCData(media_id))));
            xdoc.Add(xml);
            return xdoc.ToString();
        }

        /// <summary>
        /// 自动响应视频消息
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <param name="media_id">媒体文件的ID</param>
        /// <param name="title">标题</param>
        /// <param name="description">描述</param>
        /// <returns></returns>
        public static string AutoRespondVideoMessage(CallbackData data, string media_id, string title, string description)
        {
            XDocument xdoc = new XDocument();
            // XCData does not accept null, so a null media_id, title or description throws here.
            // The news reply avoids this by substituting empty strings.
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("video")), new XElement("Video", new XElement("MediaId", new XCData(media_id)), new XElement("Title", new XCData(title)), new XElement("Description", new XCData(description))));
            xdoc.Add(xml);
            return xdoc.ToString();
        }

        /// <summary>
        /// 自动响应音乐消息
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <param name="title">音乐标题（非必须）</param>
        /// <param name="description">音乐描述（非必须）</param>
        /// <param name="musicurl">音乐链接</param>
        /// <param name="hqmusicurl">高品质音乐链接，wifi环境优先使用该链接播放音乐</param>
        /// <param name="thumb_media_id">缩略图的媒体ID</param>
        /// <returns></returns>
        public static string AutoRespondMusicMessage(CallbackData data, string title, string description, string musicurl, string hqmusicurl, string thumb_media_id)
        {
            XDocument xdoc = new XDocument();
            // Element names mix cases (MusicURL, HQMusicUrl) and are sent exactly as written here.
            // Every value, including the thumb media id, is wrapped as CDATA.
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("music")), new XElement("Music", new XElement("Title", new XCData(title)), new XElement("Description", new XCData(description)), new XElement("MusicURL", new XCData(musicurl)), new XElement("HQMusicUrl", new XCData(hqmusicurl)), new XElement("ThumbMediaId", new XCData(thumb_media_id))));
            xdoc.Add(xml);
            return xdoc.ToString();
        }

        /// <summary>
        /// 自动响应图文消息
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <param name="list_news">图文集合</param>
        /// <returns></returns>
        public static string AutoRespondNewsMessage(CallbackData data, List<NewsData> list_news)
        {
            XDocument xdoc = new XDocument();
            // ArticleCount is the list size, and one item element is added per NewsData, in list
            // order. A null list throws on Count().
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("news")), new XElement("ArticleCount", list_news.Count()));
            XElement articles = new XElement("Articles");
            foreach (NewsData l in list_news)
            {
                // Each field goes through To_String with an empty default, so a missing value
                // becomes an empty CDATA section instead of reaching XCData as null. Within an
                // item the element order is Title, Description, PicUrl, Url.
                articles.Add(new XElement("item", new XElement("Title", new XCData(TypeParse.To_String(l.title, ""))), new XElement("Description", new XCData(TypeParse.To_String(l.description, ""))), new XElement("PicUrl", new XCData(TypeParse.To_String(l.picurl, ""))), new XElement("Url", new XCData(TypeParse.To_String(l.url, "")))));
            }
            xml.Add(articles);
            xdoc.Add(xml);
            return xdoc.ToString();
        }

        /// <summary>
        /// 转到多客服系统
        /// </summary>
        /// <param name="data">回调时返回的数据</param>
        /// <returns></returns>
        public static string TransferCustomerService(CallbackData data)
        {
            XDocument xdoc = new XDocument();
            // Only the envelope and MsgType transfer_customer_service are sent, with no content
            // element.
            XElement xml = new XElement("xml", new XElement("ToUserName", new XCData(data.FromUserName)), new XElement("FromUserName", new XCData(data.ToUserName)), new XElement("CreateTime", TypeParse.ToTimestamp(DateTime.Now)), new XElement("MsgType", new XCData("transfer_customer_service")));
            xdoc.Add(xml);
            return xdoc.ToString();
        }

        /// <summary>
        /// 获取微信服务器数据
        /// </summary>
        /// <param name="context">HttpContext</param>
        /// <returns></returns>
        public static CallbackData GetCallbackData(HttpContext context)
        {
            // Reads the push body of the current request and maps the direct children of its XML
            // root onto a new CallbackData.
            System.IO.Stream s = context.Request.InputStream;
            // The whole body is read from its start, sized from the stream length, and the stream
            // is rewound for later readers. The (int) cast limits the body to 2 GB.
            int count = (int)s.Length;
            s.Position = 0;
            byte[] b = new byte[count];
            int read = 0;
            // Read may return fewer bytes than requested, so the loop repeats until count bytes
            // are in or Read returns 0. read then holds the actual byte count used for decoding.
            while (read < count)
            {
                int n = s.Read(b, read, count - read);
                if (n <= 0)
                {
                    break;
                }
                read += n;
            }
            s.Position = 0;
            string reqStr = Encoding.UTF8.GetString(b, 0, read);
            CallbackData cdata = new CallbackData();
            // Parsing throws on a body that is not well-formed XML. Only the root's direct
            // children are searched, so nested elements are not seen.
            XDocument xdoc = XDocument.Parse(reqStr);
            IEnumerable<XElement> elements = xdoc.Root.Elements();
            // ToUserName, FromUserName, CreateTime and MsgType are read with
            // FirstOrDefault(...).Value, so a message missing any of them throws a
            // NullReferenceException. Every later field uses Where/Select/FirstOrDefault and falls
            // back to null text or 0.
            cdata.ToUserName = elements.FirstOrDefault(p => p.Name == "ToUserName").Value;//开发者微信号
            cdata.FromUserName = elements.FirstOrDefault(p => p.Name == "FromUserName").Value;//发送方帐号（一个OpenID）
            cdata.CreateTime = TypeParse.ToLong(elements.FirstOrDefault(p => p.Name == "CreateTime").Value, 0);//消息创建时间 （整型）
            // MsgType is lower-cased before enum parsing, so "Text" and "text" map to the same
            // member.
            string msgtype = elements.FirstOrDefault(p => p.Name == "MsgType").Value.ToLower();
            if (msgtype == "event")
            {
                // An event message is parsed under the enum name "_event". Its Event element,
                // which must be present on this path, is lower-cased and parsed into CallbackEvent
                // with _null as the fallback. Non-event messages get Event _null.
                msgtype = "_event";
                cdata.Event = TypeParse.ToEnum(elements.FirstOrDefault(p => p.Name == "Event").Value.ToLower(), CallbackEvent._null);
            }
            else
            {
                cdata.Event = CallbackEvent._null;
            }
            // ToEnum receives _null as its fallback, so a MsgType that does not name a
            // CallbackMsgType member maps to that value.
            cdata.MsgType = TypeParse.ToEnum(msgtype, CallbackMsgType._null);//消息类型
            cdata.Content = elements.Where(p => p.Name == "Content").Select(p => p.Value).FirstOrDefault();//文本消息内容
            // Numeric fields go through TypeParse with a 0 default, so absent and unparsable
            // values both read as 0.
            cdata.MsgId = TypeParse.ToLong(elements.Where(p => p.Name == "MsgId").Select(p => p.Value).FirstOrDefault(), 0);//消息id，64位整型
            cdata.EventKey = elements.Where(p => p.Name == "EventKey").Select(p => p.Value).FirstOrDefault();//事件KEY值，qrscene_为前缀，后面为二维码的参数值
            cdata.Description = elements.Where(p => p.Name == "Description").Select(p => p.Value).FirstOrDefault();//通知内容
            cdata.ErrorCount = TypeParse.ToInt(elements.Where(p => p.Name == "ErrorCount").Select(p => p.Value).FirstOrDefault(), 0);//发送状态为error的数量
            cdata.FilterCount = TypeParse.ToInt(elements.Where(p => p.Name == "FilterCount").Select(p => p.Value).FirstOrDefault(), 0);//因设置用户分组等原因，被过滤账号数量，因客户端版本过低，无法接收图文消息，而被过滤的账号
            cdata.Format = elements.Where(p => p.Name == "Format").Select(p => p.Value).FirstOrDefault();//数据格式，json/xml
            cdata.Label = elements.Where(p => p.Name == "Label").Select(p => p.Value).FirstOrDefault();//地理位置信息（文本）
            cdata.Latitude = TypeParse.ToDouble(elements.Where(p => p.Name == "Latitude").Select(p => p.Value).FirstOrDefault(), 0);//地理位置纬度
            cdata.Longitude = TypeParse.ToDouble(elements.Where(p => p.Name == "Longitude").Select(p => p.Value).FirstOrDefault(), 0);//地理位置经度
            cdata.Location_X = TypeParse.ToDouble(elements.Where(p => p.Name == "Location_X").Select(p => p.Value).FirstOrDefault(), 0);//地理位置维度
            cdata.Location_Y = TypeParse.ToDouble(elements.Where(p => p.Name == "Location_Y").Select(p => p.Value).FirstOrDefault(), 0);//地理位置经度
            cdata.MediaId = elements.Where(p => p.Name == "MediaId").Select(p => p.Value).FirstOrDefault();//图片消息媒体id，可以调用多媒体文件下载接口拉取数据。
            cdata.PicUrl = elements.Where(p => p.Name == "PicUrl").Select(p => p.Value).FirstOrDefault();
            cdata.Precision = TypeParse.ToDouble(elements.Where(p => p.Name == "Precision").Select(p => p.Value).FirstOrDefault(), 0);//地理位置精度
            cdata.Recognition = elements.Where(p => p.Name == "Recognition").Select(p => p.Value).FirstOrDefault();//语音识别结果，UTF8编码
            cdata.Scale = TypeParse.ToInt(elements.Where(p => p.Name == "Scale").Select(p => p.Value).FirstOrDefault(), 0);//地图缩放大小
            cdata.SentCount = TypeParse.ToInt(elements.Where(p => p.Name == "SentCount").Select(p => p.Value).FirstOrDefault(), 0);//发送成功的数量
            cdata.Status = elements.Where(p => p.Name == "Status").Select(p => p.Value).FirstOrDefault();//群发的结果，为“send success”或“send fail”或“err(num)”。但send success时，也有可能因用户拒收公众号的消息、系统错误等原因造成少量用户接收失败。err(num)是审核失败的具体原因，可能的情况如下：err(10001), //涉嫌广告 err(20001), //涉嫌政治 err(20004), //涉嫌社会 err(20002), //涉嫌色情 err(20006), //涉嫌违法犯罪 err(20008), //涉嫌欺诈 err(20013), //涉嫌版权 err(22000), //涉嫌互推(互相宣传) err(21000), //涉嫌其他
            cdata.ThumbMediaId = elements.Where(p => p.Name == "ThumbMediaId").Select(p => p.Value).FirstOrDefault();//视频消息缩略图的媒体ID
            cdata.Ticket = elements.Where(p => p.Name == "Ticket").Select(p => p.Value).FirstOrDefault();//用于请求二维码图片
            cdata.Title = elements.Where(p => p.Name == "Title").Select(p => p.Value).FirstOrDefault();//消息标题
            cdata.KfAccount = elements.Where(p => p.Name == "KfAccount").Select(p => p.Value).FirstOrDefault();//客服帐号 
            cdata.FromKfAccount = elements.Where(p => p.Name == "FromKfAccount").Select(p => p.Value).FirstOrDefault();//多客服系统的客服账号
            cdata.ToKfAccount = elements.Where(p => p.Name == "ToKfAccount").Select(p => p.Value).FirstOrDefault();//多客服系统的客服账号
            return cdata;
        }

        /// <summary>
        /// 获取用户基本信息
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <returns></returns>
        public static WechatUser GetWechatUser(string access_token, string openid)
        {
            // lang=zh_CN is fixed in the query. The JSON reply is deserialized straight into
            // WechatUser with no errcode check.
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/user/info?access_token={0}&openid={1}&lang=zh_CN", access_token, openid);
            string result = NetHelper.CreateGetHttpResult(url);
            WechatUser wu = JsonHelper.JsonToObject<WechatUser>(result);
            return wu;
        }

        /// <summary>
        /// 修改设置用户备注
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <param name="remark">备注名</param>
        /// <returns></returns>
        public static int UpdateWechatUserRemark(string access_token, string openid, string remark)
        {
            // Posts openid and remark as JSON and returns the reply's errcode as an int, with 0
            // when it is absent.
            JObject json = new JObject();
            json["openid"] = openid;
            json["remark"] = remark;
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/user/info/updateremark?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 获取Oauth授权跳转地址
        /// </summary>
        /// <param name="appid">用户唯一凭证</param>
        /// <param name="redirect_uri">授权后重定向的回调链接地址，请使用urlencode对链接进行处理</param>
        /// <param name="scope">应用授权作用域，snsapi_base （不弹出授权页面，直接跳转，只能获取用户openid），snsapi_userinfo （弹出授权页面，可通过openid拿到昵称、性别、所在地。并且， 即使在未关注的情况下，只要用户授权，也能获取其信息）</param>
        /// <param name="state">重定向后会带上state参数，开发者可以填写a-zA-Z0-9的参数值，最多128字节</param>
        /// <returns></returns>
        public static string GetOauthUrl(string appid, string redirect_uri, OauthScope scope, string state)
        {
            // Pure string formatting with no network call. The arguments are inserted unchanged,
            // with no URL encoding; scope is the OauthScope enum name; and the fixed
            // #wechat_redirect fragment is appended.
            string url = string.Format("https://open.weixin.qq.com/connect/oauth2/authorize?appid={0}&redirect_uri={1}&response_type=code&scope={2}&state={3}#wechat_redirect", appid, redirect_uri, scope, state);
            return url;
        }

        /// <summary>
        /// 通过code换取网页授权access_token
        /// </summary>
        /// <param name="appid">用户唯一凭证</param>
        /// <param name="secret">用户唯一凭证密钥，即appsecret</param>
        /// <param name="code">填写第一步获取的code参数</param>
        /// <returns></returns>
        public static OauthParameter GetOauthParameter(string appid, string secret, string code)
        {
            // Exchanges the one-time code for a web access token. The reply is deserialized into
            // OauthParameter without an errcode check, so a failed exchange yields an object with
            // whatever fields the error reply shares.
            string url = string.Format("https://api.weixin.qq.com/sns/oauth2/access_token?appid={0}&secret={1}&code={2}&grant_type=authorization_code", appid, secret, code);
            string result = NetHelper.CreateGetHttpResult(url);
            OauthParameter parameter = JsonHelper.JsonToObject<OauthParameter>(result);
            return parameter;
        }

        /// <summary>
        /// 检验授权凭证（access_token）是否有效
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <returns></returns>
        public static int CheckOauthAccessToken(string access_token, string openid)
        {
            // Returns 0 for a valid token. A reply without a numeric errcode also yields 0.
            string url = string.Format("https://api.weixin.qq.com/sns/auth?access_token={0}&openid={1}", access_token, openid);
            string result = NetHelper.CreateGetHttpResult(url);
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 刷新access_token（如果需要）
        /// </summary>
        /// <param name="appid">用户唯一凭证</param>
        /// <param name="refresh_token">填写通过access_token获取到的refresh_token参数</param>
        /// <returns></returns>
        public static OauthParameter RefreshOauthParameter(string appid, string refresh_token)
        {
            // Uses only appid and refresh_token, with no secret. The reply is deserialized without
            // an errcode check.
            string url = string.Format("https://api.weixin.qq.com/sns/oauth2/refresh_token?appid={0}&grant_type=refresh_token&refresh_token={1}", appid, refresh_token);
            string result = NetHelper.CreateGetHttpResult(url);
            OauthParameter parameter = JsonHelper.JsonToObject<OauthParameter>(result);
            return parameter;
        }

        /// <summary>
        /// 拉取用户信息(需scope为 snsapi_userinfo)
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <returns></returns>
        public static WechatUser GetOauthWechatUser(string access_token, string openid)
        {
            // Uses the web access token from GetOauthParameter and deserializes the profile
            // straight into WechatUser.
            string url = string.Format("https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}&lang=zh_CN", access_token, openid);
            string result = NetHelper.CreateGetHttpResult(url);
            WechatUser wu = JsonHelper.JsonToObject<WechatUser>(result);
            return wu;
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="expire_seconds">临时二维码的有效时间，以秒为单位，永久二维码不使用此值</param>
        /// <param name="action_name">二维码的类型，临时二维码时写入有效时间；字符串场景值时使用scene_str，其余使用整数scene_id</param>
        /// <param name="scene_id">场景值，二维码类型为字符串场景时为字符串，否则按整数处理</param>
        /// <returns></returns>
        public static QrcodeParameter CreateQrCode(string access_token, int expire_seconds, QrcodeActionName action_name, string scene_id)
        {
            JObject json = new JObject();
            // expire_seconds is written only for qr_scene. The other action names leave it out of
            // the body.
            if (action_name == QrcodeActionName.qr_scene)
            {
                json["expire_seconds"] = expire_seconds;
            }
            // action_name is the enum name upper-cased; for example qr_limit_str_scene becomes
            // QR_LIMIT_STR_SCENE.
            json["action_name"] = action_name.ToString().ToUpper();
            // qr_limit_str_scene sends scene_str with the text as given. Every other action
            // converts scene_id to an int, with 0 for non-numeric text. Example: qr_scene, 600 and
            // "42" give
            // {"expire_seconds":600,"action_name":"QR_SCENE","action_info":{"scene":{"scene_id":42}}},
            // while "abc" would send scene_id 0.
            if (action_name == QrcodeActionName.qr_limit_str_scene)
            {
                json["action_info"] = new JObject(new JProperty("scene", new JObject(new JProperty("scene_str", scene_id))));
            }
            else
            {
                json["action_info"] = new JObject(new JProperty("scene", new JObject(new JProperty("scene_id", TypeParse.ToInt(scene_id, 0)))));
            }
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/qrcode/create?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            // The reply is deserialized into QrcodeParameter without an error check. Its ticket is
            // what GetQrCode expects.
            QrcodeParameter qrParameter = JsonHelper.JsonToObject<QrcodeParameter>(result);
            return qrParameter;
        }

        /// <summary>
        /// 换取二维码地址
        /// </summary>
        /// <param name="ticket">获取的二维码ticket，换取二维码地址</param>
        /// <returns></returns>
        public static string GetQrCode(string ticket)
        {
            // Builds the image address locally, with no network call. The ticket is inserted as
            // given, with no URL encoding.
            string result = string.Format("https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket={0}", ticket);
            return result;
        }

        /// <summary>
        /// 长链接转短链接接口
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="long_url">需要转换的长链接</param>
        /// <returns></returns>
        public static string GetShortUrl(string access_token, string long_url)
        {
            // Posts action long2short with the long URL and returns short_url from the reply
            // without an error check.
            JObject json = new JObject();
            json["action"] = "long2short";
            json["long_url"] = long_url;
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/shorturl?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string short_url = JsonHelper.GetJsonResult(result, "short_url");
            return short_url;
        }

        /// <summary>
        /// "微信支付"创建MD5签名
        /// </summary>
        /// <param name="dic">参数集合</param>
        /// <param name="key">商户钥匙</param>
        /// <returns></returns>
        public static string CreateMD5Sign(Dictionary<string, string> dic, string key)
        {
            // The keys are copied into an ArrayList and sorted with the default comparer, a
            // culture-aware string comparison, before the query string is built.
            StringBuilder sb = new StringBuilder();
            ArrayList al = new ArrayList(dic.Keys);
            al.Sort();
            foreach (string k in al)
            {
                // Three kinds of entry are skipped: the key named key, the key named sign (both
                // matched case-insensitively), and any entry whose value TypeParse.IsNull flags.
                // Skipping sign means a dictionary that already holds its signature produces the
                // same string as before sign was added.
                if (!(k.Equals("key", StringComparison.CurrentCultureIgnoreCase) || TypeParse.IsNull(dic[k]) || k.Equals("sign", StringComparison.CurrentCultureIgnoreCase)))
                {
                    sb.AppendFormat("{0}={1}&", k, dic[k]);
                }
            }
            // The merchant key always goes last. Example: {"mch_id":"10","appid":"wx","sign":"X"}
            // with key "K" yields "appid=wx&mch_id=10&key=K", which GetMD5Hash then hashes; the
            // sign entry is left out.
            sb.AppendFormat("{0}={1}", "key", key);
            return TypeParse.GetMD5Hash(sb.ToString());
        }

        /// <summary>
        /// “微信支付”发红包
        /// </summary>
        /// <param name="wxappid">公众账号ID</param>
        /// <param name="mch_id">微信支付分配的商户号</param>
        /// <param name="mch_billno">商户订单号（每个订单号必须唯一。组成：mch_id+yyyymmdd+10位一天内不能重复的数字）</param>
        /// <param name="send_name">商户名称</param>
        /// <param name="re_openid">接受红包的用户用户在wxappid下的openid</param>
        /// <param name="total_amount">付款金额（单位分）</param>
        /// <param name="act_name">活动名称</param>
        /// <param name="wishing">红包祝福语</param>
        /// <param name="remark">备注信息</param>
        /// <param name="client_ip">调用接口的机器IP地址</param>
        /// <param name="key">商户秘钥</param>
        /// <param name="cert">cert路径地址</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static string SendRedPacket(string wxappid, string mch_id, string mch_billno, string send_name, string re_openid, int total_amount, string act_name, string wishing, string remark, string client_ip, string key, string cert, string password)
        {
            // Builds the red-packet parameter set. nick_name repeats send_name; total_amount is
            // also used as min_value and max_value; and total_num is fixed at 1. The request
            // therefore asks for one packet of exactly the given amount, in cents.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("wxappid", wxappid);
            dic.Add("mch_id", mch_id);
            dic.Add("mch_billno", mch_billno);
            dic.Add("nick_name", send_name);
            dic.Add("send_name", send_name);
            dic.Add("re_openid", re_openid);
            dic.Add("total_amount", total_amount.ToString());
            dic.Add("min_value", total_amount.ToString());
            dic.Add("max_value", total_amount.ToString());
            dic.Add("total_num", "1");
            dic.Add("act_name", act_name);
            dic.Add("wishing", wishing);
            dic.Add("remark", remark);
            dic.Add("client_ip", client_ip);
            // A fresh 30-character nonce is generated on every call.
            dic.Add("nonce_str", new RandomHelper().GetRandomString(30));
            // The signature is computed before sign is added, over the sorted parameters plus the
            // key. The dictionary's own order matters only for the XML layout.
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            // Every parameter, sign included, becomes a CDATA child of the xml root in the
            // dictionary's enumeration order. A null argument value throws in XCData at this
            // point.
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/mmpaymkttransfers/sendredpack";
            // Logs the full request XML and the certificate path before sending.
            Log.Write("ALRITRA.ClassLibrary.WechatApi() 876 xdoc=" + doc.ToString() + ", cert=" + cert);
            // Sent through the NetHelper overload that also takes the certificate path and
            // password. The raw reply XML is returned unparsed.
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString(), System.Text.Encoding.UTF8, cert, password);
            return result;
        }

        /// <summary>
        /// “微信支付”发优惠券
        /// </summary>
        /// <param name="coupon_stock_id">代金券批次ID</param>
        /// <param name="partner_trade_no">商家自定义的订单号</param>
        /// <param name="openid">指定发放向的微信用户openid</param>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">微信支付分配的商户号</param>
        /// <param name="key">商户秘钥</param>
        /// <param name="cert">cert路径地址</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static string SendCoupon(string coupon_stock_id, string partner_trade_no, string openid, string appid, string mch_id, string key, string cert, string password)
        {
            // openid_count is fixed at 1 to match the single openid, and a new 26-character nonce
            // is made per call. Signing, XML building and the certificate post follow
            // SendRedPacket, and the raw reply is returned.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("coupon_stock_id", coupon_stock_id);//代金券批次ID
            dic.Add("openid_count", "1");//openid列表长度，目前只支持1
            dic.Add("partner_trade_no", partner_trade_no);//商家自定义的订单号
            dic.Add("openid", openid);//指定发放向的微信用户openid
            dic.Add("appid", appid);//公众账号ID
            dic.Add("mch_id", mch_id);//微信支付分配的商户号
            dic.Add("nonce_str", new RandomHelper().GetRandomString(26));//随机字符串
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/mmpaymkttransfers/send_coupon";
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString(), System.Text.Encoding.UTF8, cert, password);
            return result;
        }

        /// <summary>
        /// “微信支付”预支付申请
        /// </summary>
        /// <param name="key">商户钥匙</param>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">商户ID</param>
        /// <param name="nonceStr">随机字符串</param>
        /// <param name="body">商品描述</param>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="total_fee">总金额（单位分）</param>
        /// <param name="spbill_create_ip">终端IP</param>
        /// <param name="notify_url">通知地址</param>
        /// <param name="openid">购买者OpenId</param>
        /// <param name="attach">附加数据，在查询API和支付通知中原样返回，可作为自定义参数使用</param>
        /// <returns></returns>
        public static string RequestPayment(string appid, string mch_id, string nonceStr, string body, string out_trade_no, int total_fee, string spbill_create_ip, string notify_url, string openid, string key, string attach)
        {
            // Unified-order request for JSAPI payment: trade_type is fixed to JSAPI. The caller's
            // nonceStr is used both in this request and in the returned pay JSON.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", appid);
            dic.Add("mch_id", mch_id);
            dic.Add("nonce_str", nonceStr);
            dic.Add("body", body);
            dic.Add("out_trade_no", out_trade_no);
            dic.Add("trade_type", "JSAPI");
            dic.Add("total_fee", total_fee.ToString());
            dic.Add("spbill_create_ip", spbill_create_ip);
            dic.Add("notify_url", notify_url);
            dic.Add("openid", openid);
            if (!TypeParse.IsNull(attach))
            {
                dic.Add("attach", attach);
            }
            // The sign covers every non-empty parameter above, attach included when present, and
            // is added after the computation.
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/pay/unifiedorder";
            // This post uses the NetHelper overload without a certificate.
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString());
            // The reply must be XML with an xml root and a return_code element; otherwise parsing
            // or .Value throws.
            XDocument xdoc = XDocument.Parse(result);
            string return_code = xdoc.Element("xml").Element("return_code").Value;
            string prepay_id = string.Empty;
            // return_code reports whether the call itself went through, and result_code the
            // business outcome. prepay_id is read only when both equal SUCCESS in any letter case.
            // Otherwise the err_code_des or return_msg text is stored in prepay_id and flows into
            // package below.
            if (return_code.ToUpper() == "SUCCESS")
            {
                string result_code = xdoc.Element("xml").Element("result_code").Value;
                if (result_code.ToUpper() == "SUCCESS")
                {
                    prepay_id = xdoc.Element("xml").Element("prepay_id").Value;
                }
                else
                {
                    prepay_id = xdoc.Element("xml").Element("err_code_des").Value;
                }
            }
            else
            {
                prepay_id = xdoc.Element("xml").Element("return_msg").Value;
            }
            // timeStamp is the local clock plus 8 hours converted by ToTimestamp, and it is sent
            // as text.
            string timeStamp = TypeParse.ToTimestamp(DateTime.Now.AddHours(8)).ToString();
            // package is "prepay_id=" followed by the value above, for example prepay_id=wx123.
            string package = string.Format("prepay_id={0}", prepay_id);
            Dictionary<string, string> paydic = new Dictionary<string, string>();
            paydic.Add("appId", appid);
            paydic.Add("timeStamp", timeStamp);
            paydic.Add("nonceStr", nonceStr);
            paydic.Add("package", package);
            paydic.Add("signType", "MD5");
            // paySign signs the five front-end fields with the same key. Sorted, they read appId,
            // nonceStr, package, signType, timeStamp, so the hashed text looks like
            // "appId=A&nonceStr=N&package=prepay_id=P&signType=MD5&timeStamp=T&key=K".
            string paySign = CreateMD5Sign(paydic, key);
            JObject json = new JObject();
            json["appId"] = appid;
            json["timeStamp"] = timeStamp;
            json["nonceStr"] = nonceStr;
            json["package"] = package;
            json["signType"] = "MD5";
            json["paySign"] = paySign;
            // The JSON is built and returned even when the order failed. In this overload a
            // failure shows up only as error text inside package.
            return json.ToString();
        }

        /// <summary>
        /// “微信支付”预支付申请
        /// </summary>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">商户ID</param>
        /// <param name="nonceStr">随机字符串</param>
        /// <param name="body">商品描述</param>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="total_fee">总金额（单位分）</param>
        /// <param name="spbill_create_ip">终端IP</param>
        /// <param name="notify_url">通知地址</param>
        /// <param name="openid">购买者OpenId</param>
        /// <param name="key">商户钥匙</param>
        /// <param name="attach">附加数据，在查询API和支付通知中原样返回，可作为自定义参数使用</param>
        /// <param name="error">微信返回的错误信息</param>
        /// <returns></returns>
        public static string RequestPayment(string appid, string mch_id, string nonceStr, string body, string out_trade_no, int total_fee, string spbill_create_ip, string notify_url, string openid, string key, string attach, ref string error)
        {
            // error starts empty and stays empty only when both status codes are SUCCESS. An empty
            // error therefore means package holds a real prepay_id.
            error = "";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", appid);
            dic.Add("mch_id", mch_id);
            dic.Add("nonce_str", nonceStr);
            dic.Add("body", body);
            dic.Add("out_trade_no", out_trade_no);
            dic.Add("trade_type", "JSAPI");
            dic.Add("total_fee", total_fee.ToString());
            dic.Add("spbill_create_ip", spbill_create_ip);
            dic.Add("notify_url", notify_url);
            dic.Add("openid", openid);
            if (!TypeParse.IsNull(attach))
            {
                dic.Add("attach", attach);
            }
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/pay/unifiedorder";
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString());
            XDocument xdoc = XDocument.Parse(result);
            string return_code = xdoc.Element("xml").Element("return_code").Value;
            string prepay_id = string.Empty;
            if (return_code.ToUpper() == "SUCCESS")
            {
                string result_code = xdoc.Element("xml").Element("result_code").Value;
                if (result_code.ToUpper() == "SUCCESS")
                {
                    prepay_id = xdoc.Element("xml").Element("prepay_id").Value;
                }
                else
                {
                    prepay_id = xdoc.Element("xml").Element("err_code_des").Value;
                    // A business failure copies err_code_des into both prepay_id and error.
                    error = prepay_id;
                }
            }
            else
            {
                // A return_code failure sets error to return_msg but leaves prepay_id empty, so
                // package becomes just "prepay_id=".
                error = xdoc.Element("xml").Element("return_msg").Value;
            }
            string timeStamp = TypeParse.ToTimestamp(DateTime.Now.AddHours(8)).ToString();
            string package = string.Format("prepay_id={0}", prepay_id);
            Dictionary<string, string> paydic = new Dictionary<string, string>();
            paydic.Add("appId", appid);
            paydic.Add("timeStamp", timeStamp);
            paydic.Add("nonceStr", nonceStr);
            paydic.Add("package", package);
            paydic.Add("signType", "MD5");
            string paySign = CreateMD5Sign(paydic, key);
            JObject json = new JObject();
            json["appId"] = appid;
            json["timeStamp"] = timeStamp;
            json["nonceStr"] = nonceStr;
            json["package"] = package;
            json["signType"] = "MD5";
            json["paySign"] = paySign;
            return json.ToString();
        }

        /// <summary>
        /// “微信支付”预支付申请
        /// </summary>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">商户ID</param>
        /// <param name="sub_mch_id">子商户号</param>
        /// <param name="nonceStr">随机字符串</param>
        /// <param name="body">商品描述</param>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="total_fee">总金额（单位分）</param>
        /// <param name="spbill_create_ip">终端IP</param>
        /// <param name="notify_url">通知地址</param>
        /// <param name="openid">购买者OpenId</param>
        /// <param name="key">商户钥匙</param>
        /// <param name="attach">附加数据，在查询API和支付通知中原样返回，可作为自定义参数使用</param>
        /// <param name="error">微信返回的错误信息</param>
        /// <returns></returns>
        public static string RequestPayment(string appid, string mch_id, string sub_mch_id, string nonceStr, string body, string out_trade_no, int total_fee, string spbill_create_ip, string notify_url, string openid, string key, string attach, string goods_tag, ref string resultXmlStr, ref string error)
        {
            // Variant for a sub-merchant: sub_mch_id and goods_tag are added unconditionally, and
            // the raw reply XML is handed back through resultXmlStr. Status handling matches the
            // overload with error.
            error = "";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", appid);
            dic.Add("mch_id", mch_id);
            dic.Add("sub_mch_id", sub_mch_id);
            dic.Add("nonce_str", nonceStr);
            dic.Add("goods_tag", goods_tag);
            dic.Add("body", body);
            dic.Add("out_trade_no", out_trade_no);
            dic.Add("trade_type", "JSAPI");
            dic.Add("total_fee", total_fee.ToString());
            dic.Add("spbill_create_ip", spbill_create_ip);
            dic.Add("notify_url", notify_url);
            dic.Add("openid", openid);
            if (!TypeParse.IsNull(attach))
            {
                dic.Add("attach", attach);
            }
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/pay/unifiedorder";
            // The request XML, including sign, is logged before the post.
            Log.Write("微信支付请求xml，" + doc.ToString());
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString());
            // resultXmlStr is a ref parameter assigned before parsing, so the caller's variable
            // already holds the reply if XDocument.Parse or a later .Value throws.
            resultXmlStr = result;
            XDocument xdoc = XDocument.Parse(result);
            string return_code = xdoc.Element("xml").Element("return_code").Value;
            string prepay_id = string.Empty;
            if (return_code.ToUpper() == "SUCCESS")
            {
                string result_code = xdoc.Element("xml").Element("result_code").Value;
                if (result_code.ToUpper() == "SUCCESS")
                {
                    prepay_id = xdoc.Element("xml").Element("prepay_id").Value;
                }
                else
                {
                    prepay_id = xdoc.Element("xml").Element("err_code_des").Value;
                    error = prepay_id;
                }
            }
            else
            {
                // As in the other overloads, this path leaves prepay_id empty while error carries
                // return_msg.
                error = xdoc.Element("xml").Element("return_msg").Value;
            }
            string timeStamp = TypeParse.ToTimestamp(DateTime.Now.AddHours(8)).ToString();
            string package = string.Format("prepay_id={0}", prepay_id);
            Dictionary<string, string> paydic = new Dictionary<string, string>();
            paydic.Add("appId", appid);
            paydic.Add("timeStamp", timeStamp);
            paydic.Add("nonceStr", nonceStr);
            paydic.Add("package", package);
            paydic.Add("signType", "MD5");
            string paySign = CreateMD5Sign(paydic, key);
            JObject json = new JObject();
            json["appId"] = appid;
            json["timeStamp"] = timeStamp;
            json["nonceStr"] = nonceStr;
            json["package"] = package;
            json["signType"] = "MD5";
            json["paySign"] = paySign;
            return json.ToString();
        }

        /// <summary>
        /// [新]微信支付（JSAPI、NATIVE、APP）
        /// </summary>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">微信支付分配的商户号</param>
        /// <param name="sub_mch_id">微信支付分配的子商户号，受理模式下必填</param>
        /// <param name="nonceStr">随机校验码</param>
        /// <param name="body">商品简单描述</param>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="total_fee">总金额（单位分）</param>
        /// <param name="spbill_create_ip">终端IP</param>
        /// <param name="notify_url">通知地址</param>
        /// <param name="trade_type">交易类型：JSAPI,NATIVE,APP</param>
        /// <param name="openid">购买者openid</param>
        /// <param name="sub_openid">微信支付分配的子商户openid，受理模式下必填</param>
        /// <param name="key">商户密钥</param>
        /// <param name="sub_appid">微信分配的子商户公众账号ID，如需在支付完成后获取sub_openid则此参数必传</param>
        /// <param name="device_info">终端设备号(门店号或收银设备ID)，注意：PC网页或公众号内支付请传"WEB"</param>
        /// <param name="detail">商品详情</param>
        /// <param name="attach">附加数据，在查询API和支付通知中原样返回，可作为自定义参数使用</param>
        /// <param name="fee_type">符合ISO 4217标准的三位字母代码，默认人民币：CNY，其他值列表详见货币类型</param>
        /// <param name="time_start">订单生成时间，格式为yyyyMMddHHmmss</param>
        /// <param name="time_expire">订单失效时间，格式为yyyyMMddHHmmss</param>
        /// <param name="goods_tag">商品标记，代金券或立减优惠功能的参数</param>
        /// <param name="product_id">trade_type=NATIVE时，此参数必传。此参数为二维码中包含的商品ID，商户自行定义</param>
        /// <param name="limit_pay">no_credit--指定不能使用信用卡支付</param>
        /// <param name="error">微信返回的错误信息</param>
        /// <param name="resultXmlStr">微信返回完整的结果xml字符串</param>
        /// <returns>返回与前端对接的支付参数json</returns>
        public static string RequestSLPayment(string appid, string mch_id, string sub_mch_id, string nonceStr, string body, string out_trade_no, int total_fee, string spbill_create_ip, string notify_url, string trade_type, string openid, string sub_openid, string key, ref string resultXmlStr, ref string error, string attach = "", string sub_appid = "", string device_info = "", string detail = "", string fee_type = "CNY", string time_start = "", string time_expire = "", string goods_tag = "", string product_id = "", string limit_pay = "")
        {
            // A blank trade_type defaults to JSAPI. Trim is called on the value directly, so null
            // is not accepted. Example: "  " trims to length 0 and becomes JSAPI, while "NATIVE"
            // is kept.
            trade_type = trade_type.Trim().Length < 1 ? "JSAPI" : trade_type;
            error = "";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", appid);
            dic.Add("mch_id", mch_id);
            // Optional fields are added only when TypeParse.IsNull does not flag them, so a
            // skipped field is left out of both the signature and the XML. sub_mch_id, nonce_str,
            // body, out_trade_no, trade_type, total_fee, spbill_create_ip, notify_url and openid
            // are added unconditionally.
            if (!TypeParse.IsNull(sub_appid))
            {
                dic.Add("sub_appid", sub_appid);
            }
            if (!TypeParse.IsNull(sub_openid))
            {
                dic.Add("sub_openid", sub_openid);
            }
            dic.Add("sub_mch_id", sub_mch_id);
            if (!TypeParse.IsNull(device_info))
            {
                dic.Add("device_info", device_info);
            }
            dic.Add("nonce_str", nonceStr);
            dic.Add("body", body);
            if (!TypeParse.IsNull(detail))
            {
                dic.Add("detail", detail);
            }
            if (!TypeParse.IsNull(fee_type))
            {
                // fee_type has the default CNY, so it is sent unless the caller passes a value
                // that IsNull flags.
                dic.Add("fee_type", fee_type);
            }
            dic.Add("out_trade_no", out_trade_no);
            dic.Add("trade_type", trade_type);
            dic.Add("total_fee", total_fee.ToString());
            dic.Add("spbill_create_ip", spbill_create_ip);
            if (!TypeParse.IsNull(time_start))
            {
                dic.Add("time_start", time_start);
            }
            if (!TypeParse.IsNull(time_expire))
            {
                dic.Add("time_expire", time_expire);
            }
            if (!TypeParse.IsNull(goods_tag))
            {
                dic.Add("goods_tag", goods_tag);
            }
            if (!TypeParse.IsNull(product_id))
            {
                dic.Add("product_id", product_id);
            }
            if (!TypeParse.IsNull(limit_pay))
            {
                dic.Add("limit_pay", limit_pay);
            }
            dic.Add("notify_url", notify_url);
            dic.Add("openid", openid);
            if (!TypeParse.IsNull(attach))
            {
                dic.Add("attach", attach);
            }
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/pay/unifiedorder";
            Log.Write("微信支付请求xml，" + doc.ToString());
            // Same unified-order endpoint and uncertified post as RequestPayment. The raw reply is
            // stored in resultXmlStr before parsing.
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString());
            resultXmlStr = result;
            XDocument xdoc = XDocument.Parse(result);
            string return_code = xdoc.Element("xml").Element("return_code").Value;
            string prepay_id = string.Empty;
            if (return_code.ToUpper() == "SUCCESS")
            {
                string result_code = xdoc.Element("xml").Element("result_code").Value;
                if (result_code.ToUpper() == "SUCCESS")
                {
                    prepay_id = xdoc.Element("xml").Element("prepay_id").Value;
                }
                else
                {
                    prepay_id = xdoc.Element("xml").Element("err_code_des").Value;
                    error = prepay_id;
                }
            }
            else
            {
                error = xdoc.Element("xml").Element("return_msg").Value;
            }
            // The returned JSON has the JSAPI front-end shape whatever trade_type was used. The
            // full reply, including fields such as a code URL, remains available in resultXmlStr.
            string timeStamp = TypeParse.ToTimestamp(DateTime.Now.AddHours(8)).ToString();
            string package = string.Format("prepay_id={0}", prepay_id);
            Dictionary<string, string> paydic = new Dictionary<string, string>();
            paydic.Add("appId", appid);
            paydic.Add("timeStamp", timeStamp);
            paydic.Add("nonceStr", nonceStr);
            paydic.Add("package", package);
            paydic.Add("signType", "MD5");
            string paySign = CreateMD5Sign(paydic, key);
            JObject json = new JObject();
            json["appId"] = appid;
            json["timeStamp"] = timeStamp;
            json["nonceStr"] = nonceStr;
            json["package"] = package;
            json["signType"] = "MD5";
            json["paySign"] = paySign;
            return json.ToString();
        }

        /// <summary>
        /// “微信支付”订单查询
        /// </summary>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">商户ID</param>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="nonce_str">随机字符串</param>
        /// <param name="key">商户钥匙</param>
        /// <param name="sub_mch_id">子商户ID</param>
        /// <returns></returns>
        public static bool OrderQuery(string appid, string mch_id, string out_trade_no, string nonce_str, string key, string sub_mch_id = "")
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", appid);
            dic.Add("mch_id", mch_id);
            // sub_mch_id defaults to an empty string and is added only when its length is
            // non-zero. A null value throws on Length.
            if (sub_mch_id.Length > 0)
            {
                dic.Add("sub_mch_id", sub_mch_id);
            }
            dic.Add("out_trade_no", out_trade_no);
            dic.Add("nonce_str", nonce_str);
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/pay/orderquery";
            // Posted without a certificate. The reply must contain xml/return_code, or .Value
            // throws.
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString());
            XDocument xdoc = XDocument.Parse(result);
            string return_code = xdoc.Element("xml").Element("return_code").Value;
            Log.Write(string.Format("微信支付订单查询：return_code={0}", return_code));
            // Returns true only when return_code, result_code and trade_state all upper-case to
            // SUCCESS, and each step is logged. Any other trade_state, such as NOTPAY or REFUND,
            // gives false.
            if (return_code.ToUpper() == "SUCCESS")
            {
                string result_code = xdoc.Element("xml").Element("result_code").Value;
                Log.Write(string.Format("微信支付订单查询：result_code={0}", result_code));
                if (result_code.ToUpper() == "SUCCESS")
                {
                    string trade_state = xdoc.Element("xml").Element("trade_state").Value;
                    Log.Write(string.Format("微信支付订单查询：trade_state={0}", trade_state));
                    if (trade_state.ToUpper() == "SUCCESS")
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 获取微信订单信息
        /// </summary>
        /// <param name="appid">公众账号ID</param>
        /// <param name="mch_id">商户ID</param>
        /// <param name="out_trade_no">商户订单号</param>
        /// <param name="nonce_str">随机字符串</param>
        /// <param name="key">商户钥匙</param>
        /// <param name="sub_mch_id">子商户ID</param>
        /// <returns></returns>
        public static WechatOrderInfo GetWechatOrderInfo(string appid, string mch_id, string out_trade_no, string nonce_str, string key, string sub_mch_id = "")
        {
            // Sends the same signed order-query request as OrderQuery, but maps the reply fields
            // into a WechatOrderInfo and logs the raw reply.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("appid", appid);
            dic.Add("mch_id", mch_id);
            if (sub_mch_id.Length > 0)
            {
                dic.Add("sub_mch_id", sub_mch_id);
            }
            dic.Add("out_trade_no", out_trade_no);
            dic.Add("nonce_str", nonce_str);
            string sign = CreateMD5Sign(dic, key);
            dic.Add("sign", sign);
            XDocument doc = new XDocument();
            XElement root = new XElement("xml");
            foreach (KeyValuePair<string, string> kv in dic)
            {
                XElement item = new XElement(kv.Key, new XCData(kv.Value));
                root.Add(item);
            }
            doc.Add(root);
            string url = "https://api.mch.weixin.qq.com/pay/orderquery";
            string result = NetHelper.CreatePostHttpResult(url, doc.ToString());
            Log.Write(result);
            XDocument xdoc = XDocument.Parse(result);
            string return_code = xdoc.Element("xml").Element("return_code").Value;
            Log.Write(string.Format("微信支付订单查询：return_code={0}", return_code));
            // The object is created before the status checks and returned with its default field
            // values when either status code is not SUCCESS.
            WechatOrderInfo wei = new WechatOrderInfo();
            if (return_code.ToUpper() == "SUCCESS")
            {
                string result_code = xdoc.Element("xml").Element("result_code").Value;
                Log.Write(string.Format("微信支付订单查询：result_code={0}", TypeParse.To_String(result_code, "")));
                if (result_code.ToUpper() == "SUCCESS")
                {
                    // Elements read without a null check must exist, or .Value throws:
                    // trade_state, bank_type, cash_fee, openid, out_trade_no, time_end, total_fee,
                    // trade_type and transaction_id. The other elements are tested for null and
                    // fall back to an empty string or 0.
                    string trade_state = TypeParse.To_String(xdoc.Element("xml").Element("trade_state").Value, "");
                    Log.Write(string.Format("微信支付订单查询：trade_state={0}", TypeParse.To_String(trade_state, "")));
                    wei.attach = xdoc.Element("xml").Element("attach") != null ? TypeParse.To_String(xdoc.Element("xml").Element("attach").Value, "") : "";
                    Log.Write(string.Format("微信支付订单查询：attach={0}", TypeParse.To_String(wei.attach, "")));
                    wei.bank_type = TypeParse.To_String(xdoc.Element("xml").Element("bank_type").Value, "");
                    // Amounts are integers in cents; unparsable text gives 0.
                    wei.cash_fee = TypeParse.ToInt(xdoc.Element("xml").Element("cash_fee").Value, 0);
                    wei.cash_fee_type = xdoc.Element("xml").Element("cash_fee_type") != null ? TypeParse.To_String(xdoc.Element("xml").Element("cash_fee_type").Value, "") : "";
                    wei.coupon_count = xdoc.Element("xml").Element("coupon_count") != null ? TypeParse.ToInt(xdoc.Element("xml").Element("coupon_count").Value, 0) : 0;
                    wei.coupon_fee = xdoc.Element("xml").Element("coupon_fee") != null ? TypeParse.ToInt(xdoc.Element("xml").Element("coupon_fee").Value, 0) : 0;
                    wei.device_info = xdoc.Element("xml").Element("device_info") != null ? TypeParse.To_String(xdoc.Element("xml").Element("device_info").Value, "") : "";
                    wei.fee_type = xdoc.Element("xml").Element("fee_type") != null ? TypeParse.To_String(xdoc.Element("xml").Element("fee_type").Value, "") : "";
                    // is_subscribe maps "Y" to 1, and anything else, including a missing element,
                    // to 0.
                    wei.is_subscribe = xdoc.Element("xml").Element("is_subscribe") != null ? TypeParse.To_String(xdoc.Element("xml").Element("is_subscribe").Value, "").Equals("Y") ? 1 : 0 : 0;
                    wei.openid = TypeParse.To_String(xdoc.Element("xml").Element("openid").Value, "");
                    wei.out_trade_no = TypeParse.To_String(xdoc.Element("xml").Element("out_trade_no").Value, "");
                    wei.time_end = TypeParse.To_String(xdoc.Element("xml").Element("time_end").Value, "");
                    wei.total_fee = TypeParse.ToInt(xdoc.Element("xml").Element("total_fee").Value, 0);
                    wei.trade_state = trade_state;
                    wei.trade_state_desc = xdoc.Element("xml").Element("trade_state_desc") != null ? TypeParse.To_String(xdoc.Element("xml").Element("trade_state_desc").Value, "") : "";
                    wei.trade_type = TypeParse.To_String(xdoc.Element("xml").Element("trade_type").Value, "");
                    wei.transaction_id = TypeParse.To_String(xdoc.Element("xml").Element("transaction_id").Value, "");
                    Log.Write(string.Format("微信支付订单查询：9"));
                }
            }
            return wei;
        }

        /// <summary>
        /// 将微信订单状态转换成汉字
        /// </summary>
        /// <param name="code">订单状码</param>
        /// <returns></returns>
        public static string GetOrderStatusStr(string code)
        {
            string result = "";
            // Exact, case-sensitive match on the trade_state codes. Any other code, including
            // null, falls through the switch and returns an empty string.
            switch (code)
            {
                case "SUCCESS": result = "支付成功"; break;
                case "REFUND": result = "转入退款"; break;
                case "NOTPAY": result = "未支付"; break;
                case "CLOSED": result = "已关闭"; break;
                case "REVOKED": result = "已撤销（刷卡支付）"; break;
                case "USERPAYING": result = "用户支付中"; break;
                case "PAYERROR": result = "支付失败(其他原因，如银行返回失败)"; break;
            }
            return result;
        }

        /// <summary>
        /// 获取第三方平台component_access_token
        /// </summary>
        /// <param name="appid">第三方平台appid</param>
        /// <param name="appsecret">第三方平台appsecret</param>
        /// <param name="ticket">微信后台推送的ticket</param>
        /// <returns>返回token，失败则会抛出异常</returns>
        public static string GetComponentAccessToken(string appid, string appsecret, string ticket)
        {
            string url = "https://api.weixin.qq.com/cgi-bin/component/api_component_token";
            JObject json = new JObject();
            json["component_appid"] = appid;
            json["component_appsecret"] = appsecret;
            json["component_verify_ticket"] = ticket;
            // No token goes in the query; the three credentials travel in the JSON body. A reply
            // without component_access_token throws an Exception whose message is the raw reply.
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string access_token = JsonHelper.GetJsonResult(result, "component_access_token");
            if (TypeParse.IsNull(access_token))
            {
                throw new Exception(result);
            }
            return access_token;
        }

        /// <summary>
        /// 获取预授权码pre_auth_code
        /// </summary>
        /// <param name="appid">第三方平台appid</param>
        /// <param name="token">令牌(component_access_token)</param>
        /// <returns></returns>
        public static string GetPreauthCode(string appid, string token)
        {
            // The component token goes in the query and the component appid in the body. A missing
            // pre_auth_code throws with the raw reply as message.
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/component/api_create_preauthcode?component_access_token={0}", token);
            JObject json = new JObject();
            json["component_appid"] = appid;
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            string pre_auth_code = JsonHelper.GetJsonResult(result, "pre_auth_code");
            if (TypeParse.IsNull(pre_auth_code))
            {
                throw new Exception(result);
            }
            return pre_auth_code;
        }

        /// <summary>
        /// 使用授权码换取公众号的授权信息
        /// </summary>
        /// <param name="appid">第三方平台appid</param>
        /// <param name="code">授权码,比如对应参数中的：auth_code=xxxxx</param>
        /// <param name="token">令牌(component_access_token)</param>
        /// <returns>功能授权集</returns>
        public static AuthorizationInfo QueryAuth(string appid, string code, string token)
        {
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/component/api_query_auth?component_access_token={0}", token);
            JObject json = new JObject();
            json["component_appid"] = appid;
            json["authorization_code"] = code;
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            // The reply is parsed as a JSON object, and the values are read from its nested
            // authorization_info object. An empty authorizer_appid throws with the raw reply as
            // message before the remaining fields are read.
            json = JObject.Parse(result);
            AuthorizationInfo parameter = new AuthorizationInfo();
            parameter.authorizer_appid = TypeParse.To_String(json["authorization_info"]["authorizer_appid"], "");
            if (TypeParse.IsNull(parameter.authorizer_appid))
            {
                throw new Exception(result);
            }
            parameter.authorizer_access_token = TypeParse.To_String(json["authorization_info"]["authorizer_access_token"], "");
            parameter.authorizer_refresh_token = TypeParse.To_String(json["authorization_info"]["authorizer_refresh_token"], "");
            // expires_in converts to an int with 0 as the fallback.
            parameter.expires_in = TypeParse.ToInt(json["authorization_info"]["expires_in"], 0);
            return parameter;
        }

        /// <summary>
        /// 获取（刷新）授权公众号的接口调用凭据（令牌）
        /// </summary>
        /// <param name="appid">第三方平台appid</param>
        /// <param name="authorizer_appid">授权公众号的appid</param>
        /// <param name="refresh_token">授权方的刷新令牌</param>
        /// <param name="token">令牌(component_access_token)</param>
        /// <returns></returns>
        public static AuthorizationInfo GetAuthorizerToken(string appid, string authorizer_appid, string refresh_token, string token)
        {
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/component/api_authorizer_token?component_access_token={0}", token);
            JObject json = new JObject();
            json["component_appid"] = appid;
            json["authorizer_appid"] = authorizer_appid;
            json["authorizer_refresh_token"] = refresh_token;
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            json = JObject.Parse(result);
            AuthorizationInfo parameter = new AuthorizationInfo();
            // Here the token fields sit at the top level of the reply, not under
            // authorization_info as in QueryAuth. authorizer_appid is copied from the argument
            // because the reply is not read for it.
            parameter.authorizer_access_token = TypeParse.To_String(json["authorizer_access_token"], "");
            if (TypeParse.IsNull(parameter.authorizer_access_token))
            {
                throw new Exception(result);
            }
            parameter.authorizer_appid = authorizer_appid;
            parameter.authorizer_refresh_token = TypeParse.To_String(json["authorizer_refresh_token"], "");
            parameter.expires_in = TypeParse.ToInt(json["expires_in"], 0);
            return parameter;
        }

        /// <summary>
        /// 获取授权方的帐号基本信息
        /// </summary>
        /// <param name="appid">第三方平台方appid</param>
        /// <param name="authorizer_appid">授权方appid</param>
        /// <param name="token">令牌(component_access_token)</param>
        /// <returns></returns>
        public static AuthorizerInfo GetAuthorizerInfo(string appid, string authorizer_appid, string token)
        {
            string url = string.Format("https://api.weixin.qq.com/cgi-bin/component/api_get_authorizer_info?component_access_token={0}", token);
            JObject json = new JObject();
            json["component_appid"] = appid;
            json["authorizer_appid"] = authorizer_appid;
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            AuthorizerInfo parameter = new AuthorizerInfo();
            json = JObject.Parse(result);
            // Most values come from the nested authorizer_info object. service_type_info and
            // verify_type_info are objects whose id is read as an int, with 0 when it is not
            // numeric. appid is read from authorization_info.
            parameter.nick_name = TypeParse.To_String(json["authorizer_info"]["nick_name"], "");
            if (TypeParse.IsNull(parameter))
            {
                throw new Exception(result);
            }
            parameter.head_img = TypeParse.To_String(json["authorizer_info"]["head_img"], "");
            parameter.service_type_info = TypeParse.ToInt(json["authorizer_info"]["service_type_info"]["id"], 0);
            parameter.verify_type_info = TypeParse.ToInt(json["authorizer_info"]["verify_type_info"]["id"], 0);
            parameter.user_name = TypeParse.To_String(json["authorizer_info"]["user_name"], "");
            parameter.alias = TypeParse.To_String(json["authorizer_info"]["alias"], "");
            parameter.qrcode_url = TypeParse.To_String(json["qrcode_url"], "");
            parameter.appid = TypeParse.To_String(json["authorization_info"]["appid"], "");
            return parameter;
        }

        /// <summary>
        /// 获取授权页面的链接地址
        /// </summary>
        /// <param name="appid">授权方公众号的appid</param>
        /// <param name="redirect_uri">授权后重定向的回调链接地址</param>
        /// <param name="scope">应用授权作用域</param>
        /// <param name="state">重定向后会带上state参数，开发者可以填写a-zA-Z0-9的参数值，最多128字节</param>
        /// <param name="component_appid">第三方平台方appid</param>
        /// <returns></returns>
        public static string GetComponentOauthUrl(string appid, string redirect_uri, OauthScope scope, string state, string component_appid)
        {
            // Same as GetOauthUrl, plus component_appid before the fragment. The values are
            // inserted unencoded, and no network call is made.
            string url = string.Format("https://open.weixin.qq.com/connect/oauth2/authorize?appid={0}&redirect_uri={1}&response_type=code&scope={2}&state={3}&component_appid={4}#wechat_redirect", appid, redirect_uri, scope, state, component_appid);
            return url;
        }

        /// <summary>
        /// 获取用户授权token(请注意授权scope为snsapi_userinfo时只能通过获取授权公众号的Token)
        /// </summary>
        /// <param name="appid">授权方公众号的appid</param>
        /// <param name="code">授权码,比如对应参数中的：auth_code=xxxxx</param>
        /// <param name="component_appid">第三方平台方appid</param>
        /// <param name="component_access_token">令牌(component_access_token)</param>
        /// <returns></returns>
        public static OauthParameter GetComponentOauthParameter(string appid, string code, string component_appid, string component_access_token)
        {
            //返回参数说明
            //access_token 授权方公众号的网页授权接口调用凭证
            //expires_in access_token接口的有效时间，单位秒
            //refresh_token 授权方公众号的刷新令牌
            //openid 授权用户唯一标识
            //scope 用户授权的作用域，使用逗号（,）分隔

            string url = string.Format("https://api.weixin.qq.com/sns/oauth2/component/access_token?appid={0}&code={1}&grant_type=authorization_code&component_appid={2}&component_access_token={3}", appid, code, component_appid, component_access_token);
            // The component code exchange is a GET. The reply is deserialized into OauthParameter
            // without an errcode check.
            string result = NetHelper.CreateGetHttpResult(url);
            OauthParameter parameter = JsonHelper.JsonToObject<OauthParameter>(result);
            return parameter;
        }

        /// <summary>
        /// 检验授权凭证（access_token）是否有效
        /// </summary>
        /// <param name="access_token">access_token(请注意授权scope为snsapi_userinfo时只能通过获取授权公众号的Token)</param>
        /// <param name="openid">openid</param>
        /// <returns></returns>
        public static int CheckComponentOauthAccessToken(string access_token, string openid)
        {
            // Same request and result mapping as CheckOauthAccessToken: 0 for a valid token or a
            // reply without a numeric errcode.
            string url = string.Format("https://api.weixin.qq.com/sns/auth?access_token={0}&openid={1}", access_token, openid);
            string result = NetHelper.CreateGetHttpResult(url);
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            return TypeParse.ToInt(errcode, 0);
        }

        /// <summary>
        /// 刷新access_token（如果需要）
        /// </summary>
        /// <param name="appid">授权方公众号的appid</param>
        /// <param name="refresh_token">授权方公众号的刷新令牌</param>
        /// <param name="component_appid">第三方平台appid</param>
        /// <param name="component_access_token">令牌(component_access_token)</param>
        /// <returns></returns>
        public static OauthParameter RefreshComponentOauthParameter(string appid, string refresh_token, string component_appid, string component_access_token)
        {
            //返回参数说明
            //access_token 授权方公众号的网页授权接口调用凭证
            //expires_in access_token接口的有效时间，单位秒
            //refresh_token 授权方公众号的刷新令牌
            //openid 授权用户唯一标识
            //scope 用户授权的作用域，使用逗号（,）分隔

            string url = string.Format("https://api.weixin.qq.com/sns/oauth2/component/refresh_token?appid={0}&grant_type=refresh_token&component_appid={1}&component_access_token={2}&refresh_token={3}", appid, component_appid, component_access_token, refresh_token);
            // refresh_token is placed last in the query. The reply is deserialized without an
            // errcode check.
            string result = NetHelper.CreateGetHttpResult(url);
            OauthParameter parameter = JsonHelper.JsonToObject<OauthParameter>(result);
            return parameter;
        }

        /// <summary>
        /// 拉取用户信息(需scope为 snsapi_userinfo)
        /// </summary>
        /// <param name="access_token">access_token</param>
        /// <param name="openid">openid</param>
        /// <returns></returns>
        public static WechatUser GetComponentOauthWechatUser(string access_token, string openid)
        {
            // Same userinfo request as GetOauthWechatUser, using the web token obtained through
            // the component flow.
            string url = string.Format("https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}&lang=zh_CN", access_token, openid);
            string result = NetHelper.CreateGetHttpResult(url);
            WechatUser wu = JsonHelper.JsonToObject<WechatUser>(result);
            return wu;
        }

        /// <summary>
        /// 获取卡券列表
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        public static List<CardList> GetCardList(string access_token, string openid)
        {
            //获取用户已领取卡券接口
            string url = string.Format("https://api.weixin.qq.com/card/user/getcardlist?access_token={0}", access_token);
            JObject json = new JObject();
            json["openid"] = openid;
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            json = JObject.Parse(result);
            // An errcode that is absent or 0 counts as success: card_list is turned back into JSON
            // text and deserialized into the list. Any other errcode throws with the raw reply as
            // message.
            if (TypeParse.ToInt(json["errcode"], 0) == 0)
            {
                return JsonConvert.DeserializeObject<List<CardList>>(TypeParse.To_String(json["card_list"], ""));
            }
            else
            {
                throw new Exception(result);
            }
        }

        /// <summary>
        /// 创建卡券
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="card"></param>
        /// <returns></returns>
        public static string CreateCard(string access_token, CardInfo card)
        {
            // base_info is built first from the common CardInfo fields and then nested as
            // inner["base_info"]. For a CASH card the final body is
            // {"card":{"card_type":"CASH","cash":{"base_info":{...},"least_cost":...,"reduce_cost":...}}}.
            JObject json = new JObject();
            json["logo_url"] = card.logo_url;//商家logo的URL，需调用文件接口写入底层后返回的URL，不能引用外部链接。参考《卡券开发指南 》。
            json["brand_name"] = card.brand_name;//商家名称，不允许带有“测试”等字样。
            json["code_type"] = card.code_type.ToString();//码型：枚举值：CODE_TYPE_TEXT，文本； CODE_TYPE_BARCODE，一维码； CODE_TYPE_QRCODE，二维码；CODE_TYPE_ONLY_QRCODE,二维码无code显示； CODE_TYPE_ONLY_BARCODE,一维码无code显示；CODE_TYPE_NONE，不显示code和条形码类型
            json["title"] = card.title;//券名
            json["sub_title"] = card.sub_title;//券标题，最多12个字。
            json["color"] = card.color;//券背景色，需要为Color010……、Color020……格式。
            json["notice"] = card.notice;//使用提醒，字数上限是16个汉字；当cardtype为“GENERAL_COUPON”类型的时候为必填， 例如：请出示二维码完成核销。
            json["service_phone"] = card.service_phone;//服务电话
            json["description"] = card.description;//使用说明，长文本描述，建议分条罗列，做到言简意赅，上限为1000字。当cardtype为“GENERAL_COUPON”类型的时候为必填，显示在卡券详情页底部，按换行符分行显示
            // Only the exact string DATE_TYPE_FIX_TIME_RANGE selects absolute begin and end
            // timestamps. Any other type value sends fixed_term and fixed_begin_term instead.
            if (card.type == "DATE_TYPE_FIX_TIME_RANGE")
            {
                json["date_info"] = new JObject(new JProperty("type", card.type), new JProperty("begin_timestamp", card.begin_timestamp), new JProperty("end_timestamp", card.end_timestamp));//时间类型：枚举值：DATE_TYPE_FIX_TIME_RANGE;DATE_TYPE_FIX_TERM
            }
            else
            {
                json["date_info"] = new JObject(new JProperty("type", card.type), new JProperty("fixed_term", card.fixed_term), new JProperty("fixed_begin_term", card.fixed_begin_term));//时间类型：枚举值：DATE_TYPE_FIX_TIME_RANGE;DATE_TYPE_FIX_TERM
            }
            // sku holds only the stock quantity.
            json["sku"] = new JObject(new JProperty("quantity", card.quantity));//商品信息：库存数量
            json["get_limit"] = card.get_limit;//每人可领取次数
            json["can_share"] = card.can_share;//卡券是否可分享
            json["can_give_friend"] = card.can_give_friend;//微信卡券是否支持转赠
            JObject usecard = new JObject();
            usecard["card_type"] = card.card_type.ToString();
            JObject inner = new JObject();
            inner["base_info"] = json;
            // Per-type fields: GROUPON, GIFT and GENERAL_COUPON each put card.detail under their
            // own key; CASH adds least_cost and reduce_cost; DISCOUNT adds discount. Any other
            // CardType is sent with base_info alone.
            if (card.card_type == CardType.GROUPON)
            {
                inner["deal_detail"] = card.detail;//套餐详情
            }
            else if (card.card_type == CardType.CASH)
            {
                inner["least_cost"] = card.least_cost;//Int	必填	最低消费金额。 0代表无最低金额限制
                inner["reduce_cost"] = card.reduce_cost;//Int	必填	减免金额
            }
            else if (card.card_type == CardType.DISCOUNT)
            {
                inner["discount"] = card.discount;
            }
            else if (card.card_type == CardType.GIFT)
            {
                inner["gift"] = card.detail;//礼品信息
            }
            else if (card.card_type == CardType.GENERAL_COUPON)
            {
                inner["default_detail"] = card.detail;//优惠券专有详情， 字数上限为1000个汉字
            }
            // The wrapper key is the lower-cased enum name, while card_type keeps the enum name as
            // it is, for example GROUPON and groupon.
            usecard[card.card_type.ToString().ToLower()] = inner;
            JObject newjson = new JObject(new JProperty("card", usecard));
            string url = string.Format("https://api.weixin.qq.com/card/create?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, newjson.ToString());
            Log.Write("卡券数据提交" + newjson.ToString());
            Log.Write("卡券数据返回" + result);
            // Success requires errcode to be exactly the string "0". A reply with no errcode
            // throws like an error, with the raw reply as message. The request and the reply are
            // both logged before this check.
            string errcode = JsonHelper.GetJsonResult(result, "errcode");
            if (errcode == "0")
            {
                return JsonHelper.GetJsonResult(result, "card_id");
            }
            else
            {
                throw new Exception(result);
            }
        }

        /// <summary>
        /// 获取用户获得卡券的详细信息
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static CardUserInfo GetCardInfo(string access_token, string code)
        {
            string url = string.Format("https://api.weixin.qq.com/card/code/get?access_token={0}", access_token);
            JObject json = new JObject();
            json["code"] = code;
            // Looks up a single card code, with check_consume sent as false.
            json["check_consume"] = false;
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            json = JObject.Parse(result);
            // An errcode that is absent or 0 maps the reply: openid from the top level and the
            // rest from the nested card object. The times are read as long with a 0 fallback, and
            // can_consume as bool with a false fallback. Any other errcode throws with the raw
            // reply.
            int errcode = TypeParse.ToInt(json["errcode"], 0);
            if (errcode == 0)
            {
                CardUserInfo user = new CardUserInfo();
                user.openid = TypeParse.To_String(json["openid"], "");
                user.card_id = TypeParse.To_String(json["card"]["card_id"], "");
                user.begin_time = TypeParse.ToLong(json["card"]["begin_time"], 0);
                user.end_time = TypeParse.ToLong(json["card"]["end_time"], 0);
                user.user_card_status = TypeParse.To_String(json["card"]["user_card_status"], "");
                user.can_consume = TypeParse.ToBool(json["card"]["can_consume"], false);
                return user;
            }
            else
            {
                throw new Exception(result);
            }
        }

        /// <summary>
        /// 设置买单后的跳转
        /// </summary>
        /// <param name="access_token"></param>
        /// <param name="card_Id"></param>
        /// <returns></returns>
        public static string SetPayCell(string access_token, string card_Id)
        {
            JObject json = new JObject();
            json["card_id"] = card_Id;
            // is_open is fixed to true, so this method can only switch the pay cell on. The raw
            // reply is returned without an errcode check.
            json["is_open"] = true;
            string url = string.Format("https://api.weixin.qq.com/card/paycell/set?access_token={0}", access_token);
            string result = NetHelper.CreatePostHttpResult(url, json.ToString());
            return result;
        }

    }
}
