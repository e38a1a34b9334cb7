using System;
using System.IO;
using System.Web;

namespace EvmeRia.Tests
{
    /// <summary>
    /// A web request as the site would give the DAL code that reads cookies (WebHelper.GetCookie):
    /// HttpContext.Current with the given cookies, until disposed.
    /// </summary>
    public sealed class FakeRequest : IDisposable
    {
        public FakeRequest(params string[] nameValues)
        {
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                context.Request.Cookies.Add(new HttpCookie(nameValues[i], HttpUtility.UrlEncode(nameValues[i + 1])));
            }
            HttpContext.Current = context;
        }

        public void Dispose()
        {
            HttpContext.Current = null;
        }
    }
}
