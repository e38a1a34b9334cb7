using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace EvmeRia.Tests
{
    /// <summary>
    /// Calls the started site (scripts/start.sh) the way its callers do: SOAP 1.1 to
    /// ImageService.asmx and plain HTTP to Api.ashx.
    /// </summary>
    public static class Site
    {
        public static readonly string Root = "http://127.0.0.1:" + (System.Environment.GetEnvironmentVariable("SITE_PORT") ?? "8080") + "/";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        public static readonly XNamespace Tempuri = "http://tempuri.org/";

        /// <summary>The checkout, found from the test output folder (tests/EvmeRia.Tests/bin/Release/net48).</summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

        /// <summary>
        /// The site's folder on disk (ImageWebService): SITE_ROOT, or the one in the checkout.
        /// </summary>
        public static readonly string Folder = System.Environment.GetEnvironmentVariable("SITE_ROOT") ?? Path.Combine(Repo, "ImageWebService");

        /// <summary>
        /// Sends a SOAP call and returns the envelope of the reply.
        /// </summary>
        public static XDocument SoapCall(string method, params object[] nameValues)
        {
            return SoapCallWithCookie(null, method, nameValues);
        }

        /// <summary>
        /// SoapCall with a Cookie header; byte[] values go as base64.
        /// </summary>
        public static XDocument SoapCallWithCookie(string cookie, string method, params object[] nameValues)
        {
            XElement call = new XElement(Tempuri + method);
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                object value = nameValues[i + 1] is byte[] ? System.Convert.ToBase64String((byte[])nameValues[i + 1]) : nameValues[i + 1];
                call.Add(new XElement(Tempuri + (string)nameValues[i], value));
            }
            XDocument envelope = new XDocument(new XElement(Soap + "Envelope", new XElement(Soap + "Body", call)));
            string reply = Send("ImageService.asmx", "text/xml; charset=utf-8", envelope.ToString(), "\"http://tempuri.org/" + method + "\"", cookie);
            return XDocument.Parse(reply);
        }

        /// <summary>
        /// The &lt;method&gt;Response element: &lt;method&gt;Result and any ref values (e.g. htmlText).
        /// </summary>
        public static XElement SoapReply(string method, params object[] nameValues)
        {
            return SoapCall(method, nameValues).Root.Element(Soap + "Body").Element(Tempuri + method + "Response");
        }

        /// <summary>
        /// The text of &lt;method&gt;Result, or null when the method returns nothing.
        /// </summary>
        public static string SoapResult(string method, params object[] nameValues)
        {
            XElement result = SoapReply(method, nameValues).Element(Tempuri + method + "Result");
            return result == null ? null : result.Value;
        }

        public static string Send(string path, string contentType, string body, string soapAction = null, string cookie = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Root + path);
            request.Method = body == null ? "GET" : "POST";
            if (soapAction != null)
            {
                request.Headers["SOAPAction"] = soapAction;
            }
            if (cookie != null)
            {
                request.Headers["Cookie"] = cookie;
            }
            if (body != null)
            {
                request.ContentType = contentType;
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream s = request.GetRequestStream())
                {
                    s.Write(bytes, 0, bytes.Length);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
