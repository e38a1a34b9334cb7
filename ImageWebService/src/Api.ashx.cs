/*
 * Routes each request by its Function query value: PostMessage echoes the raw request body back as
 * plain text, GetMessage answers with a fixed JSON success object, and any other or missing value
 * writes an empty response.
 */
using AooFu.Tools;
using System.IO;
using System.Web;

namespace ImageWebService
{
    /// <summary>
    ///功  能：Api及回复消息处理
    ///类  名： Api
    /// </summary>

    public class Api : IHttpHandler
    {
        /// <summary>
        /// Api方法
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // Starts empty so that a missing Function parameter falls through to the default case.
            string functionName = "";
            if (context.Request.QueryString["Function"] != null)
            {
                functionName = context.Request.QueryString["Function"];
            }

            switch (functionName)
            {
                case "PostMessage":
                    context.Response.ContentType = "text/plain";
                    // Along with text/plain, nosniff tells browsers not to treat the echoed body
                    // as some other content type.
                    context.Response.AddHeader("X-Content-Type-Options", "nosniff");
                    context.Response.Write(PostMessage(context));  //发送消息 
                    break;

                case "GetMessage":
                    context.Response.Write(GetMessage(context));  //接收消息 
                    break;

                default:
                    break;
            }

        }
        #region



        #region 用户发送消息
        /// <summary>
        /// 用户发送消息
        /// </summary>
        /// <param name="context">The context.</param>
        public string PostMessage(HttpContext context)
        {
            // Takes the body from HttpContext.Current rather than from the context parameter.
            Stream postData = HttpContext.Current.Request.InputStream;
            using (StreamReader sr = new StreamReader(postData, System.Text.Encoding.UTF8))
            {
                // Reads the whole body as UTF-8; an empty body yields an empty string.
                string Message = sr.ReadToEnd();
                return Message;
            }
        }

        #endregion

        #region 平台回复消息接口 
        /// <summary>
        /// 平台回复消息接口
        /// </summary>
        /// <param name="context">The context.</param>
        public string GetMessage(HttpContext context)
        {
            // Returns the same JSON on every call, with no content type set here.
            return "{\"success\":\"OK\"}";
        }
        #endregion










        #endregion

        public bool IsReusable
        {
            get
            {
                // False means ASP.NET does not reuse this handler instance for another request.
                return false;
            }
        }

    }
}
