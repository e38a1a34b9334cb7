/*
 * Builds template-message payloads and sends each one through WechatApi.SendTmpMsg, then logs the
 * call and its result. Each method puts together a JObject in which every field is an object
 * holding a value and a color; "first" carries the title in its own color and the other fields use
 * one shared color. The token, OpenId, template id, jump URL and "#FFF" are passed alongside the
 * payload, and the token is masked as "***" in the log. The methods share no state and differ only
 * in which fields they fill and which arguments are optional.
 */
using System;
using AooFu.Tools;
using Newtonsoft.Json.Linq;
using ALRITRA.ClassLibrary;

namespace EvmeRia.Core
{
    /// <summary>
    /// 发送模版消息帮助类
    /// </summary>
    public class TempSendMsgHelper
    {
        /// <summary>
        /// 提示通知通用模板
        /// </summary>
        /// <param name="accToken">令牌</param>
        /// <param name="openId">OpenId</param>
        /// <param name="tempId">模板编号</param>
        /// <param name="title">标题</param>
        /// <param name="remark">备注</param>
        /// <param name="url">跳转URL</param>
        /// <param name="addtime">时间</param>
        /// <param name="keyWord1">关键词1</param>
        /// <param name="keyWord2">关键词2</param>
        /// <param name="keyWord3">关键词3</param>
        /// <param name="keyWord4">关键词4</param>
        public static void CommonTmp(string accToken, string openId, string tempId, string title, string remark, string url, DateTime addtime, string keyWord1 = "", string keyWord2 = "", string keyWord3 = "", string keyWord4 = "")
        {
            // Every field except "first" uses this color.
            var color = "#173177";

            // In this template, keyword2 carries addtime converted by TypeParse.To_String; the
            // keyWord2 argument is written only to the log.
            var jObject = new JObject
            {
                new JProperty("first", new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"))), 
                new JProperty("keyword1", new JObject(new JProperty("value", keyWord1), new JProperty("color", color))), 
                new JProperty("keyword2", new JObject(new JProperty("value", TypeParse.To_String(addtime, "")), new JProperty("color", color)))
            };

            // keyword3 and keyword4 are added only when non-blank after Trim, so passing null for
            // them throws.
            if (keyWord3.Trim().Length > 0)
            {
                jObject.Add(new JProperty("keyword3", new JObject(new JProperty("value", keyWord3), new JProperty("color", color))));
            }

            if (keyWord4.Trim().Length > 0)
            {
                jObject.Add(new JProperty("keyword4", new JObject(new JProperty("value", keyWord4), new JProperty("color", color))));
            }

            // remark is added last, after the optional keywords.
            jObject.Add(new JProperty("remark", new JObject(new JProperty("value", remark), new JProperty("color", color))));

            // The send result is not checked here; it is only logged.
            var result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", jObject);
            // result is the ninth argument (index 8), so keyword3 and keyword4 use indexes 9 and
            // 10 and the placeholders run out of order.
            Log.Info(string.Format("发送模版消息，CommonTmp(accToken={0},openid={1},tempid={2},title={3},keyword1={4},keyword2={5},remark={6},url={7},keyword3={9},keyword4={10})，result={8}", "***", openId, tempId, title, keyWord1, keyWord2, remark, url, result, keyWord3, keyWord4));
        }

        /// <summary>
        /// 提示通知通用模板
        /// </summary>
        /// <param name="accToken">令牌</param>
        /// <param name="openId">OpenId</param>
        /// <param name="tempId">模板编号</param>
        /// <param name="title">标题</param>
        /// <param name="remark">备注</param>
        /// <param name="url">跳转URL</param>
        /// <param name="addtime">时间</param>
        /// <param name="keyWord1">关键词1</param>
        /// <param name="keyWord2">关键词2</param>
        /// <param name="keyWord3">关键词3</param>
        /// <param name="keyWord4">关键词4</param>
        public static void DirCHangeTmp(string accToken, string openId, string tempId, string title, string remark, string url, DateTime addtime, string keyWord1 = "", string keyWord2 = "", string keyWord3 = "", string keyWord4 = "")
        {
            var color = "#173177";

            // Here addtime goes into keyword3 and keyWord2 is sent as keyword2; the keyWord3
            // argument only reaches the log.
            var jObject = new JObject
            {
                new JProperty("first", new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"))), 
                new JProperty("keyword1", new JObject(new JProperty("value", keyWord1), new JProperty("color", color))), 
                new JProperty("keyword2", new JObject(new JProperty("value", keyWord2), new JProperty("color", color))), 
                new JProperty("keyword3", new JObject(new JProperty("value", TypeParse.To_String(addtime, "")), new JProperty("color", color)))
            };

            // Only keyword4 is optional; a null keyWord4 throws on Trim.
            if (keyWord4.Trim().Length > 0)
            {
                jObject.Add(new JProperty("keyword4", new JObject(new JProperty("value", keyWord4), new JProperty("color", color))));
            }

            jObject.Add(new JProperty("remark", new JObject(new JProperty("value", remark), new JProperty("color", color))));

            var result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", jObject);
            Log.Info(string.Format("发送模版消息，CommonTmp(accToken={0},openid={1},tempid={2},title={3},keyword1={4},keyword2={5},remark={6},url={7},keyword3={9},keyword4={10})，result={8}", "***", openId, tempId, title, keyWord1, keyWord2, remark, url, result, keyWord3, keyWord4));
        }

        public static void UserRegSuc(string accToken, string openId, string tempId, string title, string userName, DateTime date, string remark, string url)
        {
            var color = "#173177";

            // A fixed four-field payload: the title, userName as keyword1, the converted date as
            // keyword2, and the remark.
            var jObject = new JObject
            {
                new JProperty("first", new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"))),
                new JProperty("keyword1", new JObject(new JProperty("value", userName), new JProperty("color", color))),
				new JProperty("keyword2", new JObject(new JProperty("value", TypeParse.To_String(date,"")), new JProperty("color", color))),
				new JProperty("remark", new JObject(new JProperty("value", remark), new JProperty("color", color))),
            };

            var result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", jObject);
            // The raw DateTime is logged through string.Format, not the TypeParse text that was
            // sent.
            Log.Info(string.Format("发送模版消息，UserRegSuc(accToken={0},openid={1},tempid={2},title={3},username={4},date={5},remark={6},url={7})，result={8}", "***", openId, tempId, title, userName, date, remark, url, result));
        }

        public static void OrderStatus(string accToken, string openId, string tempId, string title, string orderSn, string orderStatus, string remark, string url)
        {
            var color = "#173177";

            // Uses the field names "OrderSn" and "OrderStatus" rather than keywordN, so the
            // template with tempId must define those names.
            var jObject = new JObject
            {
                new JProperty("first", new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"))),
                new JProperty("OrderSn", new JObject(new JProperty("value", orderSn), new JProperty("color", color))),
				new JProperty("OrderStatus", new JObject(new JProperty("value", orderStatus), new JProperty("color", color))),
				new JProperty("remark", new JObject(new JProperty("value", remark), new JProperty("color", color))),
            };

            // Sent with the same fixed "#FFF" color as the other methods; the result is only
            // logged.
            var result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", jObject);
            Log.Info(string.Format("发送模版消息，OrderStatus(accToken={0},openid={1},tempid={2},title={3},orderSn={4},orderStatus={5},remark={6},url={7})，result={8}", "***", openId, tempId, title, orderSn, orderStatus, remark, url, result));
        }
    }
}
