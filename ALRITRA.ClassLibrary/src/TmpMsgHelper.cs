/*
 * Holds numeric codes and template id strings for notification messages, and sends those messages
 * through WechatApi.SendTmpMsg. Each send method builds a JObject whose fields are objects with a
 * value and a color, the title in #FF0000 and the rest in #173177. It passes this with the token,
 * recipient openId, template id, link and "#FFF", then writes the call and its result to Log.
 * Nothing is kept between calls, and the result string reaches only the log. The token, and the
 * password where there is one, appear in the log as "***".
 */
using System;
using Newtonsoft.Json.Linq;
using AooFu.Tools;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 模版消息类
    /// </summary>
    public sealed class TmpMsgTypeHelper
    {
        /// <summary>
        /// 审核通知 
        /// </summary>
        public enum CheckStatusTmpNo
        { 
            CheckStatus = 10
        }
        /// <summary>
        /// Nothing in this class links the enum value to the constant beside it.
        /// </summary>
        public const string CheckStatus = "OPENTM203804277";

        /// <summary>
        /// 创建门店通知 
        /// </summary>
        public enum CreateShopTmpNo
        {
            CreateShop = 10
        }
        public const string ShortIdCreateShop = "OPENTM202238091";

        /// <summary>
        /// 订单状态改变通知 
        /// </summary>
        public enum OrderStatusUpdate
        {
            OrderStatusUpdate = 10  //TM00017
        }
        public const string ShortIdOrderStatusUpdate = "TM00017";

        /// <summary>
        /// 注册成功通知 
        /// </summary>
        public enum UserTempNo 
        {
            RegSuc1 = 10,
            InviteRegSuc = 20,
            RegSuc2=30
        }
        public const string ShortIdUserReg2 = "OPENTM202024061";
    }
    /// <summary>
    /// 模版消息发送
    /// </summary>
    public sealed class TmpMsgSendHelper
    {
        /// <summary>
        /// 注册成功通知 
        /// </summary>     
        /// <param name="tempId">模板ID</param>
        /// <param name="title">标题</param>
        /// <param name="userName">用户名</param>
        /// <param name="pwd">登录密码</param>
        /// <param name="remark">备注</param>
        /// <param name="url">跳转链接</param>
        public static void UserRegSuc(string accToken,string openId,string tempId,string title, string userName, string pwd, string remark, string url)
        {
            string color = "#173177"; //统一的颜色
            JObject sendData = new JObject();
            sendData["first"] = new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"));
            sendData["keyword1"] = new JObject(new JProperty("value", userName), new JProperty("color", color));
            sendData["keyword2"] = new JObject(new JProperty("value", pwd), new JProperty("color", color));
            sendData["remark"] = new JObject(new JProperty("value", remark), new JProperty("color", color));
            // The result is not checked: whatever SendTmpMsg returns is only written to the log
            // below.
            string result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", sendData);

            // accToken and pwd are replaced by "***", so neither reaches the log, while the other
            // arguments appear as given.
            Log.Write(string.Format("发送模版消息，UserRegSuc(accToken={0},openid={1},tempid={2},title={3},username={4},pwd={5},remark={6},url={7})，result={8}", "***",openId,tempId,title,userName,"***",remark,url,result));
        }

        /// <summary>
        /// Takes a date in keyword2 instead of a password, and because both overloads have the same
        /// parameter count, the type of the sixth argument chooses between them.
        /// </summary>
        public static void UserRegSuc(string accToken, string openId, string tempId, string title, string userName, DateTime date, string remark, string url)
        {
            string color = "#173177"; //统一的颜色
            JObject sendData = new JObject();
            sendData["first"] = new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"));
            sendData["keyword1"] = new JObject(new JProperty("value", userName), new JProperty("color", color));
            sendData["keyword2"] = new JObject(new JProperty("value", TypeParse.To_String(date,"")), new JProperty("color", color));
            sendData["remark"] = new JObject(new JProperty("value", remark), new JProperty("color", color));
            string result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", sendData);

            // The log prints the date through string.Format, and that text can differ from the
            // TypeParse.To_String text sent in keyword2.
            Log.Write(string.Format("发送模版消息，UserRegSuc(accToken={0},openid={1},tempid={2},title={3},username={4},date={5},remark={6},url={7})，result={8}", "***", openId, tempId, title, userName, date, remark, url, result));
        }

        /// <summary>
        /// Builds the same four fields as the date overload of UserRegSuc, with name in keyword1,
        /// and only the log label differs.
        /// </summary>
        public static void InviteRegSuc(string accToken, string openId, string tempId, string title, string name, DateTime date, string remark, string url)
        {
            string color = "#173177"; //统一的颜色
            JObject sendData = new JObject();
            sendData["first"] = new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"));
            sendData["keyword1"] = new JObject(new JProperty("value", name), new JProperty("color", color));
            sendData["keyword2"] = new JObject(new JProperty("value", TypeParse.To_String(date, "")), new JProperty("color", color));
            sendData["remark"] = new JObject(new JProperty("value", remark), new JProperty("color", color));
            string result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", sendData);

            Log.Write(string.Format("发送模版消息，InviteRegSuc(accToken={0},openid={1},tempid={2},title={3},name={4},date={5},remark={6},url={7})，result={8}", "***", openId, tempId, title, name, date, remark, url, result));
        }


        /// <summary>
        /// 订单状态改变通知TM00017(note形式)
        /// </summary>
        /// <param name="tempId">模板ID</param>
        /// <param name="title">标题</param>
        /// <param name="orderSn">订单号</param>
        /// <param name="orderStatus">订单状态</param>
        /// <param name="remark">备注</param>
        /// <param name="url">跳转链接</param>
        public static void OrderStatus(string accToken, string openId, string tempId, string title, string orderSn, string orderStatus, string remark, string url)
        {
            string color = "#173177"; //统一的颜色
            JObject sendData = new JObject();
            sendData["first"] = new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"));
            sendData["OrderSn"] = new JObject(new JProperty("value", orderSn), new JProperty("color", color));
            sendData["OrderStatus"] = new JObject(new JProperty("value", orderStatus), new JProperty("color", color));
            sendData["remark"] = new JObject(new JProperty("value", remark), new JProperty("color", color));
            string result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", sendData);

            Log.Write(string.Format("发送模版消息，OrderStatus(accToken={0},openid={1},tempid={2},title={3},orderSn={4},orderStatus={5},remark={6},url={7})，result={8}", "***", openId, tempId, title, orderSn, orderStatus, remark, url, result));
        }

        /// <summary>
        /// 通用模版消息，键值1~5
        /// </summary>
        public static void CommonTmp(string accToken, string openId, string tempId, string title, string remark, string url, string keyWord1 = "", string keyWord2 = "", string keyWord3 = "", string keyWord4 = "", string keyWord5 = "")
        {
            string color = "#173177"; //统一的颜色
            JObject sendData = new JObject();
            sendData["first"] = new JObject(new JProperty("value", title), new JProperty("color", "#FF0000"));
            sendData["keyword1"] = new JObject(new JProperty("value", keyWord1), new JProperty("color", color));
            sendData["keyword2"] = new JObject(new JProperty("value", keyWord2), new JProperty("color", color));
            // keyword1 and keyword2 are always sent, even when empty, while keyword3 to keyword5
            // are sent only when they hold non-blank text, so a whitespace-only value is left out.
            // Passing null for any of those three throws at Trim.
            if (keyWord3.Trim().Length > 0) { 
                sendData["keyword3"] = new JObject(new JProperty("value", keyWord3), new JProperty("color", color));
            }
            if (keyWord4.Trim().Length > 0)
            {
                sendData["keyword4"] = new JObject(new JProperty("value", keyWord4), new JProperty("color", color));
            }
            if (keyWord5.Trim().Length > 0)
            {
                sendData["keyword5"] = new JObject(new JProperty("value", keyWord5), new JProperty("color", color));
            }
            sendData["remark"] = new JObject(new JProperty("value", remark), new JProperty("color", color));
            string result = WechatApi.SendTmpMsg(accToken, openId, tempId, url, "#FFF", sendData);

            // Indexes 9 to 11 follow result at 8, so keyword3 to keyword5 are logged even when
            // they were left out of the message.
            Log.Write(string.Format("发送模版消息，CommonTmp(accToken={0},openid={1},tempid={2},title={3},keyword1={4},keyword2={5},remark={6},url={7},keyword3={9},keyword4={10},keyword5={11})，result={8}", "***", openId, tempId, title, keyWord1, keyWord2, remark, url, result, keyWord3, keyWord4,keyWord5));
        }
    }
}
