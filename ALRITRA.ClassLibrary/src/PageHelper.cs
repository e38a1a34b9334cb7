/*
 * Static helpers for the current ASP.NET request. Nearly every method reads HttpContext.Current,
 * so they only work on a request thread; the cache methods use the application-wide
 * HttpRuntime.Cache. They cover request details and parameters (query string before form), alert
 * and redirect scripts written to the response or registered on a Page, cache and session access,
 * file download and upload, and Excel export. Excel export renders a GridView as HTML under an
 * Excel content type. Every cookie value is passed through StringHelper.RC2Encrypt with m_key when
 * stored and through RC2Decrypt in GetCookies. Each cookie setter first expires an existing cookie
 * of the same name through RemoveCooikes and then adds the new one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 网页工具类
    /// </summary>
    public sealed class PageHelper
    {
        #region 属性

        /// <summary>
        /// 加密解密密钥
        /// </summary>
        private static string m_key = "<COOKIE_ENCRYPTION_KEY>";

        #endregion


        #region 方法

        #region 基本方法

        /// <summary>
        /// 获取Post的数据（UTF8编码）
        /// </summary>
        public static string GetPostData()
        {
            // Delegates with UTF-8 as the body encoding.
            return GetPostData(Encoding.UTF8);
        }

        /// <summary>
        /// 获取Post的数据
        /// </summary>
        /// <param name="encode">编码</param>
        public static string GetPostData(Encoding encode)
        {
            // The framework may already have read InputStream (for example to fill Form), so the
            // position is reset to 0 here and again after reading so other code can read the body
            // too.
            Stream stream = HttpContext.Current.Request.InputStream;
            // The length is cast to int, so the method assumes a body under 2 GB. An empty body
            // returns "" without touching the stream.
            int num = (int)stream.Length;
            if (num == 0)
            {
                return "";
            }
            stream.Position = 0;
            Byte[] bytes = new Byte[num];
            int read = 0;
            // Read may return fewer bytes than requested, so the loop keeps reading until num
            // bytes arrive or Read returns 0; only the bytes actually read are decoded.
            while (read < num)
            {
                int n = stream.Read(bytes, read, num - read);
                if (n <= 0)
                {
                    break;
                }
                read += n;
            }
            stream.Position = 0;
            string postData = encode.GetString(bytes, 0, read);
            return postData;
        }		

        /// <summary>
        /// 获取页面编码
        /// </summary>
        public static Encoding GetPageEncode()
        {
            var request = HttpContext.Current.Request;
            // The encoding ASP.NET uses to decode the request body and form fields.
            Encoding encode = request.ContentEncoding;
            return encode;
        }

        /// <summary>
        /// 获取站点的Host及端口
        /// </summary>
        public static string GetFullHost()
        {
            var request = HttpContext.Current.Request;
            if (!request.Url.IsDefaultPort)
            {
                return string.Format("{0}:{1}",request.Url.Host,request.Url.Port.ToString());
            }
            return request.Url.Host;
        }
        
        /// <summary>
        /// 获取站点域名
        /// </summary>
        public static string GetDomain()
        {
            var url = HttpContext.Current.Request.Url;
            string domain = url.Scheme + "://" + url.Authority.ToString();
            return domain;
        }

        /// <summary>
        /// 获取访问的Url参数
        /// </summary>
        public static string GetUrlQuery()
        {
            // Includes the leading "?", or is an empty string when the URL has no query.
            string param = HttpContext.Current.Request.Url.Query;
            return param;
        }
        
        /// <summary>
        /// 获取访问的Url地址
        /// </summary>
        public static string GetUrl()
        {
            string url = GetDomain() + HttpContext.Current.Request.Url.LocalPath;
            return url;
        }
        
        /// <summary>
        /// 获取访问的完整Url地址
        /// </summary>
        public static string GetFullUrl()
        {
            // Uri.ToString returns the unescaped form of the full URL, query string included.
            string url = HttpContext.Current.Request.Url.ToString();
            return url;
        }

        /// <summary>
        /// 获取访问者IP
        /// </summary>
        public static string GetIp()
        {
            string ip = HttpContext.Current.Request.UserHostAddress;
            if(ip.Length<6)
            {
                ip = "127.0.0.1";
            }
            return ip;
        }
        
        /// <summary>
        /// URL编码
        /// </summary>
        /// <param name="url">需编码的字符串</param>
        public static string UrlEncode(string url)
        {
            // HttpUtility.UrlEncode uses UTF-8 and turns spaces into "+": "a b&c" becomes
            // "a+b%26c".
            return HttpUtility.UrlEncode(url);
        }

        /// <summary>
        /// URL解码
        /// </summary>
        /// <param name="url">需解码的字符串</param>
        public static string UrlDecode(string url)
        {
            // Reverses UrlEncode, turning "+" back into a space and %XX sequences into UTF-8
            // characters.
            return HttpUtility.UrlDecode(url);
        }
        
        #endregion
        

        #region Request方法

        /// <summary>
        /// 获取String类型的Request参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="defaultValue">默认值</param>
        public static string GetString(string name, string defaultValue = "")
        {
            // The query string wins over the form, and the form is consulted only when the key is
            // absent from the query string. With "?id=" in the URL and id=5 posted,
            // QueryString["id"] is "", not null, so the form is never read and defaultValue is
            // returned.
            HttpRequest request = HttpContext.Current.Request;
            string value = defaultValue;
            if (request.QueryString[name] == null)
            {
                value = request.Form[name];
            }
            else
            {
                value = request.QueryString[name];
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// 获取Int类型的Request参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="defaultValue">默认值</param>
        public static int GetInt(string name, int defaultValue = 0)
        {
            HttpRequest request = HttpContext.Current.Request;
            string value = "";
            if (request.QueryString[name] == null)
            {
                value = request.Form[name];
            }
            else
            {
                value = request.QueryString[name];
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }
            // Any non-blank text, numeric or not, goes to TypeParse.ToInt; defaultValue covers
            // only a missing or blank parameter.
            return TypeParse.ToInt(value);
        }

        #endregion


        #region 页面输出

        /// <summary>
        /// 输出弹出提示框
        /// </summary>
        /// <param name="msg">提示信息</param>
        /// <param name="page">当前页面对象</param>
        public static void ShowMessage(string msg, System.Web.UI.Page page = null)
        {
            // Without a page, the script is written into the response at the current output
            // position. With a page, it is registered as a startup script emitted near the end of
            // the form.
            if (TypeParse.IsNull(page))
            {
                HttpContext.Current.Response.Write("<script language='javascript' defer>alert('" + msg + "');</script>");
            }
            else
            {
                // ClientScript treats scripts with the same type and key as duplicates. All the
                // page branches in this region use the page's type and an empty key, so only the
                // first registration in a request is emitted; e.g. ShowMessage followed by
                // RedirectUrl on one page shows only the alert.
                page.ClientScript.RegisterStartupScript(page.GetType(), "", "<script>alert('" + msg + "')</script>");
            }
        }

        /// <summary>
        /// 客户端页面转向
        /// <para>添加页面参数会出现问题</para>
        /// </summary>
        /// <param name="url">转向地址</param>
        /// <param name="page">当前页面对象</param>
        public static void RedirectUrl(string url, System.Web.UI.Page page = null)
        {
            if (TypeParse.IsNull(page))
            {
                // top.location navigates the outermost window, leaving any frames, whereas the
                // page branch below uses window.location and navigates only the current frame.
                HttpContext.Current.Response.Write("<script language='javascript' defer>top.location.href='" + url + "';</script>");
            }
            else
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), "", "<script>window.location.href='" + url + "'</script>");
            }
        }

        /// <summary>
        /// 输出弹出提示框并转向页面
        /// </summary>
        /// <param name="msg">提示信息</param>
        /// <param name="url">转向地址</param>
        /// <param name="page">当前页面对象</param>
        public static void ShowMessageRedirectUrl(string msg, string url, System.Web.UI.Page page = null)
        {
            if (TypeParse.IsNull(page))
            {
                // alert blocks the script, so navigation happens only after the user closes the
                // dialog.
                HttpContext.Current.Response.Write("<script language='javascript' defer>alert('" + msg.ToString() + "');top.location.href='" + url + "';</script>");
            }
            else
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), "", "<script>alert('" + msg + "');window.location.href='" + url + "'</script>");
            }
        }

        /// <summary>
        /// 执行客户端JavaScript脚本
        /// </summary>
        /// <param name="script">脚本</param>
        public static void ExecuteJavaScript(string script, System.Web.UI.Page page = null)
        {
            // script is the bare JavaScript body; the script tags are added here.
            if (TypeParse.IsNull(page))
            {
                HttpContext.Current.Response.Write("<script language='javascript' defer>" + script + "</script>");
            }
            else
            {
                page.ClientScript.RegisterStartupScript(page.GetType(), "", "<script>" + script + "</script>");
            }
        }

        #endregion
        
        
        #region Cache方法

        /// <summary>
        /// Cache是否存在
        /// </summary>
        /// <param name="key">健</param>
        public static bool ExistsCache(string key)
        {
            // HttpRuntime.Cache is shared by every request and user of the application, and items
            // may be dropped by expiry or memory pressure at any time.
            var cache = HttpRuntime.Cache;
            return cache[key] != null;
        }

        /// <summary>
        /// 获取Cache
        /// </summary>
        /// <param name="key">健</param>
        /// <param name="defaultValue">默认值</param>
        public static object GetCache(string key, object defaultValue = null)
        {
            var cache = HttpRuntime.Cache;
            // The cache cannot hold null values, so a null lookup always means the key is missing
            // and defaultValue is returned.
            if (cache[key] == null)
            {
                return defaultValue;
            }
            return cache[key];
        }

        /// <summary>
        /// 设置Cache
        /// </summary>
        /// <param name="key">健</param>
        /// <param name="value">值</param>
        public static void SetCache(string key, object value)
        {
            var cache = HttpRuntime.Cache;
            if (cache[key] == null)
            {
                // Inserted with no expiration, so the item stays until removed or evicted. A null
                // value makes Insert throw ArgumentNullException.
                cache.Insert(key, value);
            }
            else
            {
                // The indexer setter also stores the item without expiration, replacing the old
                // entry and its old expiration policy.
                cache[key] = value;
            }
        }

        /// <summary>
        /// 设置Cache
        /// </summary>
        /// <param name="key">健</param>
        /// <param name="value">值</param>
        /// <param name="slidingExpiration">距离最后访问的超时时间</param>
        public static void SetCache(string key, object value, TimeSpan slidingExpiration)
        {
            var cache = HttpRuntime.Cache;
            if (cache[key] != null)
            {
                cache.Remove(key);
            }
            // DateTime.MaxValue is the cache's "no absolute expiration", so only the sliding
            // window applies: with 20 minutes the item is dropped 20 minutes after its last read.
            cache.Insert(key, value, null, DateTime.MaxValue, slidingExpiration);
        }

        /// <summary>
        /// 设置Cache
        /// </summary>
        /// <param name="key">健</param>
        /// <param name="value">值</param>
        /// <param name="absoluteExpiration">绝对超时时间</param>
        /// <param name="slidingExpiration">距离最后访问的超时时间</param>
        public static void SetCache(string key, object value, DateTime absoluteExpiration, TimeSpan slidingExpiration)
        {
            var cache = HttpRuntime.Cache;
            if (cache[key] != null)
            {
                cache.Remove(key);
            }
            // Cache.Insert throws ArgumentException when both expirations are active, so callers
            // pass either DateTime.MaxValue with a sliding window or a real time with
            // TimeSpan.Zero.
            cache.Insert(key, value, null, absoluteExpiration, slidingExpiration);
        }

        /// <summary>
        /// 移除Cache
        /// </summary>
        /// <param name="key">健</param>
        public static void RemoveCache(string key)
        {
            var cache = HttpRuntime.Cache;
            if (cache[key] != null)
            {
                cache.Remove(key);
            }
        }

        /// <summary>
        /// 移除所有Cache
        /// </summary>
        public static void RemoveCache()
        {
            var cache = HttpRuntime.Cache;
            // Walks every entry in the application cache, so items stored by any code are removed,
            // not only those set through SetCache.
            var itr = cache.GetEnumerator();
            while (itr.MoveNext())
            {
                cache.Remove(itr.Key.ToString());
            }
        }
        
        #endregion


        #region Cookies方法

        /// <summary>
        /// Cookies是否存在
        /// </summary>
        /// <param name="name">Cookies名</param>
        public static bool ExistsCookies(string name , string key = null)
        {
            // Reads only the cookies sent with the request. With a key, it checks one subkey of a
            // multi-value cookie.
            var cookies = HttpContext.Current.Request.Cookies[name];
            if (cookies == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(key))
            {
                return true;
            }
            // A cookie present without the given subkey reports false.
            return cookies[key] != null;
        }

        /// <summary>
        /// 获取Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        public static string GetCookies(string name , string key = null)
        {
            var cookies = HttpContext.Current.Request.Cookies[name];
            if (cookies != null)
            {
                if (string.IsNullOrWhiteSpace(key))
                {
                    // Without a key, the whole Value is decrypted; for a multi-value cookie that
                    // is the combined "k1=v1&k2=v2" text, whose values were encrypted one by one.
                    return StringHelper.RC2Decrypt(cookies.Value, m_key);
                }
                return StringHelper.RC2Decrypt(cookies[key], m_key);
            }
            // null, not an empty string, when the browser sent no cookie of that name.
            return null;
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="value">值</param>
        public static void SetCookies(string name, string value)
        {
            // Response.Cookies.Add does not replace same-named entries, so the response carries
            // the expired old cookie first and then the new one.
            if (ExistsCookies(name))
            {
                RemoveCooikes(name);
            }
            // The stored value is the encrypted text; only GetCookies turns it back into the
            // original.
            value = StringHelper.RC2Encrypt(value, m_key);
            var cookies = new HttpCookie(name);
            cookies.Value = value;
            // DateTime.MaxValue makes a persistent cookie with the furthest possible expiry.
            cookies.Expires = DateTime.MaxValue;
            HttpContext.Current.Response.Cookies.Add(cookies);
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="value">值</param>
        /// <param name="expires">过期时间</param>
        public static void SetCookies(string name, string value, DateTime expires)
        {
            if (ExistsCookies(name))
            {
                RemoveCooikes(name);
            }
            value = StringHelper.RC2Encrypt(value, m_key);
            var cookies = new HttpCookie(name);
            cookies.Value = value;
            // An expires in the past makes the browser drop the new cookie at once.
            cookies.Expires = expires;
            HttpContext.Current.Response.Cookies.Add(cookies);
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="key">健</param>
        /// <param name="value">值</param>
        public static void SetCookies(string name,string key, string value)
        {
            if (ExistsCookies(name))
            {
                RemoveCooikes(name);
            }
            value = StringHelper.RC2Encrypt(value, m_key);
            var cookies = new HttpCookie(name);
            // The new cookie holds only this subkey. If the old cookie had a=1&b=2, calling with
            // key "a" and value "9" leaves only a, so b is lost.
            cookies.Values.Add(key, value);
            cookies.Expires = DateTime.MaxValue;
            HttpContext.Current.Response.Cookies.Add(cookies);
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="key">健</param>
        /// <param name="value">值</param>
        /// <param name="expires">过期时间</param>
        public static void SetCookies(string name, string key, string value, DateTime expires)
        {
            if (ExistsCookies(name))
            {
                RemoveCooikes(name);
            }
            value = StringHelper.RC2Encrypt(value, m_key);
            var cookies = new HttpCookie(name);
            cookies.Values.Add(key, value);
            cookies.Expires = expires;
            HttpContext.Current.Response.Cookies.Add(cookies);
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="data">数据集合</param>
        public static void SetCookies(string name, Dictionary<string, string> data)
        {
            if (ExistsCookies(name))
            {
                RemoveCooikes(name);
            }
            var cookies = new HttpCookie(name);
            foreach (var keyValue in data)
            {
                // Only the values are encrypted, each separately, so GetCookies(name, key) can
                // decrypt one subkey; the key names are stored as given.
                cookies.Values.Add(keyValue.Key, StringHelper.RC2Encrypt(keyValue.Value, m_key));
            }
            cookies.Expires = DateTime.MaxValue;
            HttpContext.Current.Response.Cookies.Add(cookies);
        }

        /// <summary>
        /// 设置Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="data">数据集合</param>
        /// <param name="expires">过期时间</param>
        public static void SetCookies(string name, Dictionary<string, string> data, DateTime expires)
        {
            if (ExistsCookies(name))
            {
                RemoveCooikes(name);
            }
            var cookies = new HttpCookie(name);
            foreach (var keyValue in data)
            {
                cookies.Values.Add(keyValue.Key, StringHelper.RC2Encrypt(keyValue.Value, m_key));
            }
            cookies.Expires = expires;
            HttpContext.Current.Response.Cookies.Add(cookies);
        }

        /// <summary>
        /// 移除Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        public static void RemoveCooikes(string name)
        {
            if (ExistsCookies(name))
            {
                var cookies = HttpContext.Current.Request.Cookies[name];
                // Re-sending the request's cookie with an expiry a year back makes the browser
                // delete it.
                cookies.Expires = DateTime.Now.AddYears(-1);
                HttpContext.Current.Response.Cookies.Add(cookies);
            }
        }
        
        /// <summary>
        /// 移除Cookies
        /// </summary>
        /// <param name="name">Cookies名</param>
        /// <param name="key">健</param>
        public static void RemoveCooikes(string name, string key)
        {
            if (ExistsCookies(name, key))
            {
                var cookies = HttpContext.Current.Request.Cookies[name];
                // Set replaces any same-named cookie already in the response. Cookies read from a
                // request carry no expiry, so the rewritten cookie has no Expires and lasts only
                // for the browser session.
                cookies.Values.Remove(key);
                HttpContext.Current.Response.Cookies.Set(cookies);
            }
        }

        #endregion


        #region Session方法

        /// <summary>
        /// Session是否存在
        /// </summary>
        /// <param name="name">健</param>
        public static bool ExistsSession(string name)
        {
            // Requires session state to be enabled for the current handler, since Session is
            // otherwise null.
            return HttpContext.Current.Session[name] != null;
        }

        /// <summary>
        /// 获取Session
        /// </summary>
        /// <param name="name">健</param>
        /// <param name="defaultValue">默认值</param>
        public static object GetSession(string name, object defaultValue = null)
        {
            // An item whose value is null counts as missing and returns defaultValue.
            if (ExistsSession(name))
            {
                return HttpContext.Current.Session[name];
            }
            return defaultValue;
        }

        /// <summary>
        /// 设置Session
        /// </summary>
        /// <param name="name">健</param>
        /// <param name="value">值</param>
        /// <param name="expires">过期时间</param>
        public static void SetSession(string name, object value, int expires = 120)
        {
            HttpContext.Current.Session[name] = value;
            // Timeout is in minutes and applies to the whole session, not this item; each call
            // resets it for all values (default 120, two hours).
            HttpContext.Current.Session.Timeout = expires;
        }

        /// <summary>
        /// 移除Session
        /// </summary>
        /// <param name="name">健</param>
        public static void RemoveSession(string name)
        {
            // Setting null keeps the key in Session.Keys with a null value, which ExistsSession
            // then reports as missing.
            HttpContext.Current.Session[name] = null;
        }

        #endregion


        #region FILE方法

        /// <summary>
        /// 文件下载
        /// <para>不支持文件过大</para>
        /// </summary>
        public static void DownloadFile(string fileName)
        {
            // fileName is a virtual path, mapped to a file under the application.
            string filePath = HttpContext.Current.Server.MapPath(fileName);
            FileInfo fi = new FileInfo(filePath);
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ClearHeaders();
            // With buffering off, the file is streamed to the client as it is written.
            HttpContext.Current.Response.Buffer = false;
            // The name is URL-encoded with UTF-8 so non-ASCII names survive the header; spaces
            // become "+".
            HttpContext.Current.Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(Path.GetFileName(filePath), System.Text.Encoding.UTF8));
            HttpContext.Current.Response.AppendHeader("Content-Length", fi.Length.ToString());
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            HttpContext.Current.Response.WriteFile(filePath);
            HttpContext.Current.Response.Flush();
            // Response.End stops the request by raising ThreadAbortException, so code after a call
            // to this method does not run.
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// 文件下载
        /// </summary>
        public static void DownLoadBlockFile(string fileName)
        {
            string filePath = HttpContext.Current.Server.MapPath(fileName);
            // Chunks of 204800 bytes (200 KB) are read and flushed one at a time, so the whole
            // file is never held in memory.
            int BlockSize = 204800;
            byte[] Buffer = new byte[BlockSize];//缓冲区大小
            FileStream iStream = null;
            try
            {
                iStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                long dataLengthToRead = iStream.Length;
                HttpContext.Current.Response.ContentType = "application/octet-stream";
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachement;filename=" + HttpUtility.UrlEncode(Path.GetFileName(filePath)));
                HttpContext.Current.Response.AddHeader("Content-Length", dataLengthToRead.ToString());
                while (dataLengthToRead > 0)
                {
                    // If the client disconnects, dataLengthToRead is set to -1 so the loop ends
                    // without reading the rest of the file.
                    if (HttpContext.Current.Response.IsClientConnected)//验证客户端与服务端连接是否正常
                    {
                        // The last Read may return less than BlockSize; the actual length is what
                        // gets written and subtracted.
                        int length = iStream.Read(Buffer, 0, Convert.ToInt32(BlockSize));
                        HttpContext.Current.Response.OutputStream.Write(Buffer, 0, length);//写入到客户端缓冲区
                        HttpContext.Current.Response.Flush(); //将缓冲区数据输出到客户端
                        HttpContext.Current.Response.Clear();
                        dataLengthToRead = dataLengthToRead - length;//减去已经完成的
                    }
                    else
                    {
                        dataLengthToRead = -1;//结束循环发送
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (iStream != null)
                {
                    iStream.Close();
                }
                // The connection is closed whether the transfer finished or threw.
                HttpContext.Current.Response.Close();
            }
        }

        /// <summary>
        /// 文件上传
        /// <para>只判断文件拓展名</para>
        /// </summary>
        /// <param name="upload">上传控件</param>
        /// <param name="savePath">保存路径</param>
        public static string UploadFile(FileUpload upload, string savePath)
        {
            // The saved name is savePath plus the original extension: savePath "~/up/123" and
            // upload "a.JPG" save to the mapped path of "~/up/123.JPG", and ".JPG" is returned.
            string extend = Path.GetExtension(upload.PostedFile.FileName);
            upload.SaveAs(HttpContext.Current.Server.MapPath(savePath + extend));
            return extend;
        }

        /// <summary>
        /// 文件上传
        /// <para>只判断文件拓展名是否为支持的文件</para>
        /// </summary>
        /// <param name="upload">上传控件</param>
        /// <param name="savePath">保存路径</param>
        /// <param name="extens">支持的文件扩展名</param>
        public static string UploadFile(FileUpload upload, string savePath, params string[] extens)
        {
            // The extension is lowercased and compared exactly, so extens entries must be
            // lowercase and include the dot: ".jpg" matches "Photo.JPG", "jpg" does not.
            string extend = Path.GetExtension(upload.PostedFile.FileName).ToLower();
            if (extens.Contains(extend))
            {
                upload.SaveAs(HttpContext.Current.Server.MapPath(savePath + extend));
                return extend;
            }
            // When the extension is not allowed, nothing is saved.
            throw new Exception("文件格式不符合");
        }
        
        #endregion


        #region EXCEL方法

        /// <summary>
        /// 导出DataTable数据到EXCEL
        /// </summary>
        /// <param name="dtData">数据</param>
        /// <param name="fileName">导出文件名称</param>
        public static void ExportToExcel(DataTable dtData, string fileName)
        {
            GridView dgExport;
            HttpContext context;
            StringWriter strWriter;
            HtmlTextWriter htmlWriter;
            // A null table writes nothing and leaves the response untouched.
            if (dtData != null)
            {
                HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8);
                context = HttpContext.Current;
                // ".xls" is appended to the encoded name. The body is the HTML table rendered by
                // the GridView below, sent with an Excel content type.
                context.Response.AddHeader("content-disposition", "attachment;filename=" + HttpUtility.UrlEncode(fileName, System.Text.Encoding.UTF8) + ".xls");
                context.Response.ContentType = "application/vnd.ms-excel";
                context.Response.ContentEncoding = System.Text.Encoding.UTF8;
                context.Response.Charset = "GB2312";
                strWriter = new StringWriter();
                htmlWriter = new HtmlTextWriter(strWriter);
                // A temporary GridView not placed on any page, bound to the table's default view
                // with paging off so every row is rendered.
                dgExport = new GridView();
                dgExport.DataSource = dtData.DefaultView;
                dgExport.AllowPaging = false;
                dgExport.DataBind();
                dgExport.RenderControl(htmlWriter);
                context.Response.Write(strWriter.ToString());
                // Ends the request through Response.End, which raises ThreadAbortException.
                context.Response.End();
            }
        }

        /// <summary>
        /// 导出GridView数据到EXCEL
        /// </summary>
        /// <param name="grid">数据</param>
        /// <param name="fileName">导出文件名称</param>
        public static void ExportData(GridView grid, string fileName)
        {
            string character = "";
            if (grid.Rows.Count > 0)
            {
                // Defines a style class that formats cells as text in Excel; it applies only to
                // cells whose markup carries class "text".
                character = "<style> .text { mso-number-format:\\@; } </style> ";//中文导出之后不会乱码
            }
            else
            {
                // With no rows, "no data." is written before the grid's markup.
                character = "no data.";//没有数据的时候 输出no data
            }
            HttpContext.Current.Response.ClearContent();
            // Unlike ExportToExcel, fileName goes into the header without URL encoding.
            HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=" + fileName + ".xls");
            HttpContext.Current.Response.ContentType = "application/ms-excel";//:EXCEL类型
            HttpContext.Current.Response.Charset = "GB2312";
            HttpContext.Current.Response.ContentEncoding = Encoding.GetEncoding("GB2312");
            StringWriter stringWrite = new StringWriter();
            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
            // Rendering a GridView that belongs to a page outside the page's own render pass makes
            // ASP.NET demand a runat=server form, unless the page overrides
            // VerifyRenderingInServerForm.
            grid.RenderControl(htmlWrite);
            HttpContext.Current.Response.Write(character);
            HttpContext.Current.Response.Write(stringWrite.ToString());
            HttpContext.Current.Response.End();
        }
        
        #endregion
        

        #endregion
    }
}
