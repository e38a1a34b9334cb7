using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace EvmeRia.Tests
{
    /// <summary>
    /// A web request made inside the test process for code that reads HttpContext.Current: the
    /// query, a posted form or body, a Cookie header and the caller's address go in; the response's
    /// headers and body are kept. The application folder is the test output folder.
    /// Dispose ends the request (HttpContext.Current = null).
    /// </summary>
    public sealed class FakeRequest : SimpleWorkerRequest, IDisposable
    {
        public static readonly string AppDir = AppDomain.CurrentDomain.BaseDirectory;
        private readonly byte[] body;
        private readonly string contentType, cookie, remoteAddress;
        private readonly MemoryStream sent = new MemoryStream();
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly HttpContext Context;

        static FakeRequest()
        {
            // Where System.Web looks for the application (the values ApplicationHost sets), so it can read its configuration.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".appPath", AppDir);
        }

        public FakeRequest(string page, string query = "", string cookie = null, string body = null,
            string contentType = "application/x-www-form-urlencoded; charset=utf-8", string remoteAddress = "10.1.2.3")
            : base("/", AppDir, page, query, TextWriter.Null)
        {
            this.body = body == null ? null : Encoding.UTF8.GetBytes(body);
            this.contentType = contentType;
            this.cookie = cookie;
            this.remoteAddress = remoteAddress;
            Context = new HttpContext(this);
            HttpContext.Current = Context;
        }

        /// <summary>What the response has sent (flushed first, as the end of a request would).</summary>
        public string Sent
        {
            get
            {
                Context.Response.Flush();
                return Encoding.UTF8.GetString(sent.ToArray());
            }
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }

        public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override string GetServerName() { return "shop.example"; }
        public override int GetLocalPort() { return 8080; }
        public override string GetRemoteAddress() { return remoteAddress; }
        public override string MapPath(string virtualPath) { return Path.Combine(AppDir, virtualPath.TrimStart('/')); }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            switch (index)
            {
                case HeaderCookie: return cookie;
                case HeaderContentType: return body == null ? null : contentType;
                case HeaderContentLength: return body == null ? null : body.Length.ToString();
                default: return null;
            }
        }

        public override void SendKnownResponseHeader(int index, string value) { Headers[GetKnownResponseHeaderName(index)] = value; }
        public override void SendUnknownResponseHeader(string name, string value) { Headers[name] = value; }
        public override void SendResponseFromMemory(byte[] data, int length) { sent.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            byte[] data = File.ReadAllBytes(filename);
            sent.Write(data, (int)offset, length < 0 ? data.Length - (int)offset : (int)length);
        }
    }
}
