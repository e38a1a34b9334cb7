using System;
using System.Web;

namespace EvmeRia.Core
{
    /// <summary>
    /// 当前 Web 请求的 Cookie 与应用缓存
    /// </summary>
    public static class WebHelper
    {
        /// <summary>
        /// 读取 Cookie 值（URL 解码）；没有请求或没有该 Cookie 时返回空串
        /// </summary>
        public static string GetCookie(string name)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Request.Cookies[name] == null)
            {
                return string.Empty;
            }
            return HttpUtility.UrlDecode(context.Request.Cookies[name].Value ?? string.Empty);
        }

        public static object GetCache(string key, object defaultValue)
        {
            return HttpRuntime.Cache[key] ?? defaultValue;
        }

        /// <summary>
        /// 缓存 timeout 时长后过期
        /// </summary>
        public static void SetCache(string key, object value, TimeSpan timeout)
        {
            HttpRuntime.Cache.Insert(key, value, null, DateTime.Now.Add(timeout), System.Web.Caching.Cache.NoSlidingExpiration);
        }
    }
}
