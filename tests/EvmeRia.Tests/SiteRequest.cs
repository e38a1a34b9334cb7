using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace EvmeRia.Tests
{
    /// <summary>
    /// HttpContext.Current as the site (an application at "/") gives it to a page: the page's URL,
    /// an optional posted body, and Server.MapPath under the application folder (the test folder).
    /// </summary>
    public sealed class SiteRequest : SimpleWorkerRequest, IDisposable
    {
        private readonly byte[] body;

        private SiteRequest(string page, string query, byte[] body)
            : base("/", AppDomain.CurrentDomain.BaseDirectory, page, query, new StringWriter())
        {
            this.body = body;
        }

        public static SiteRequest Begin(string page, string query = "", string body = null)
        {
            // What the hosting sets for an application at "/"; Mono's MapPath needs it.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            SiteRequest request = new SiteRequest(page, query, body == null ? null : Encoding.UTF8.GetBytes(body));
            HttpContext.Current = new HttpContext(request);
            return request;
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }

        public override string MapPath(string path)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'));
        }

        public override string GetHttpVerbName()
        {
            return body == null ? "GET" : "POST";
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return body;
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override string GetKnownRequestHeader(int index)
        {
            return index == HeaderContentLength && body != null ? body.Length.ToString() : base.GetKnownRequestHeader(index);
        }
    }
}
