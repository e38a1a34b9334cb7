/*
 * Wraps outbound HTTP requests and SMTP mail sending. The static methods fetch a URL and return
 * its body as a string. They use HttpWebRequest for a GET or a form-encoded POST (optionally with
 * a client certificate), or WebClient, and each one-argument overload defaults to UTF-8 decoding.
 * An instance holds the SMTP display name, account, password and host passed to the constructor.
 * Each mail method builds a MailMessage sent from that account as an HTML, high-priority message
 * through a new SmtpClient using those credentials. GetBelongIp and GetWanIp call
 * CreateGetHttpResult against external lookup pages and cut the returned text down, while GetLanIp
 * reads the local host's DNS addresses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 网络工具类
    /// </summary>
    public sealed class NetHelper
    {

        #region 属性

        /// <summary>
        /// SMTP服务器名称
        /// </summary>
        private string m_smtpName;

        /// <summary>
        /// SMTP服务器用户名
        /// </summary>
        private string m_smtpUser;

        /// <summary>
        /// SMTP密码
        /// </summary>
        private string m_smtpPassword;

        /// <summary>
        /// SMTP服务器
        /// </summary>
        private string m_smtpServer;

        #endregion


        #region 方法

        #region 静态方法

        /// <summary>
        /// 创建GET方式的HTTP请求并返回请求的结果
        /// </summary>
        /// <param name="url">请求URL</param>		
        public static string CreateGetHttpResult(string url)
        {
            // Delegates with UTF-8 as the encoding used to turn the response bytes into text.
            return CreateGetHttpResult(url, Encoding.UTF8);
        }

        /// <summary>
        /// 创建GET方式的HTTP请求并返回请求的结果
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="encode">字符编码</param>
        public static string CreateGetHttpResult(string url, Encoding encode)
        {
            // WebRequest.Create returns an HttpWebRequest only for http and https URLs; for other
            // schemes the cast yields null and the next line throws NullReferenceException.
            HttpWebRequest webrequest=WebRequest.Create(url) as HttpWebRequest;
            webrequest.Method = "GET";
            // GetResponse throws WebException for error status codes, so a string is only returned
            // for successful responses.
            HttpWebResponse webResponse=webrequest.GetResponse() as HttpWebResponse;
            // Disposing the reader closes the response stream; if encode does not match the
            // charset the server used, the text comes back garbled rather than failing.
            using (StreamReader stream = new StreamReader(webResponse.GetResponseStream(), encode))
            {
                string result = stream.ReadToEnd();
                return result;
            }
        }

        /// <summary>
        /// 创建POST方式的HTTP请求并返回请求的结果
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="data">请求数据</param>
        /// <returns></returns>
        public static string CreatePostHttpResult(string url, string data)
        {
            // Empty cert and password mean no client certificate is attached.
            return CreatePostHttpResult(url, data, Encoding.UTF8, "", "");
        }

        /// <summary>
        /// 创建POST方式的HTTP请求并返回请求的结果
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="data">请求数据</param>
        /// <param name="encode">字符编码</param>
        /// <param name="cert">请求证书</param>
        /// <param name="password">证书密码</param>
        public static string CreatePostHttpResult(string url, string data,  Encoding encode,string cert = "", string password = "")
        {
            HttpWebRequest webrequest = WebRequest.Create(url) as HttpWebRequest;
            webrequest.Method = "POST";
            // A certificate file is loaded only when cert passes the TypeParse.IsNull check.
            if (!TypeParse.IsNull(cert))
            {
                // cert is a path to a certificate file opened with password; MachineKeySet keeps
                // the private key in the machine key store instead of the user profile, which
                // matters for accounts running without a loaded profile.
                System.Security.Cryptography.X509Certificates.X509Certificate2 fx509Certificate2 = new System.Security.Cryptography.X509Certificates.X509Certificate2(cert, password, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet);
                webrequest.ClientCertificates.Add(fx509Certificate2);
            }
            // The body is declared form-urlencoded but data is sent as given, so callers must
            // supply already encoded key=value&key=value text.
            webrequest.ContentType = "application/x-www-form-urlencoded";
            // ContentLength must be the byte count, not the character count: "a=中" is 4 characters
            // but 5 bytes in UTF-8. The same encode is also used to read the response.
            byte[] buffer = encode.GetBytes(data);
            webrequest.ContentLength = buffer.Length;
            // The request stream has to be written and closed before GetResponse, otherwise the
            // request body is incomplete.
            using (Stream stream = webrequest.GetRequestStream())
            {
                stream.Write(buffer, 0, buffer.Length);
            }
            HttpWebResponse webResponse = webrequest.GetResponse() as HttpWebResponse;
            using (StreamReader stream = new StreamReader(webResponse.GetResponseStream(), encode))
            {
                string result = stream.ReadToEnd();
                return result;
            }
        }

        /// <summary>
        /// 获取请求页面Html代码
        /// </summary>
        /// <param name="url">请求URL</param>
        public static string GetHtmlClient(string url)
        {
            // Delegates with UTF-8 as the page encoding.
            return GetHtmlClient(url, Encoding.UTF8);
        }

        /// <summary>
        /// 获取请求页面Html代码
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="encode">页面编码</param>
        /// <returns></returns>
        public static string GetHtmlClient(string url, Encoding encode)
        {
            // WebClient.OpenRead performs a GET; the returned stream is closed when the reader
            // wrapping it is disposed.
            WebClient client = new WebClient();
            Stream stream = client.OpenRead(url);
            using (StreamReader sr = new StreamReader(stream, encode))
            {
                string htmlCode = sr.ReadToEnd();
                return htmlCode;
            }
        }

        /// <summary>
        /// 获取请求页面Html代码
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <returns></returns>
        public static string GetHtmlRequest(string url)
        {
            // Delegates with UTF-8 as the page encoding.
            return GetHtmlRequest(url, Encoding.UTF8);
        }

        /// <summary>
        /// 获取请求页面Html代码
        /// </summary>
        /// <param name="url">请求URL</param>
        /// <param name="encode">页面编码</param>
        /// <returns></returns>
        public static string GetHtmlRequest(string url, Encoding encode)
        {
            // new Uri throws UriFormatException for relative or malformed URLs before any network
            // access. There is no cast to HttpWebRequest, so any scheme WebRequest supports is
            // accepted.
            Uri uri = new Uri(url);
            WebRequest webrequest = WebRequest.Create(uri);
            // The response is disposed when the block exits, including on the early return below.
            using (WebResponse webResponse = webrequest.GetResponse())
            {
                Stream stream = webResponse.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream, encode))
                {
                    string htmlCode = sr.ReadToEnd();
                    return htmlCode;
                }
            }
        }

        #endregion		


        #region 公共方法

        /// <summary>
        /// 设置SMTP方式邮件发送用户
        /// </summary>
        /// <param name="smtpName">SMTP服务器名称</param>
        /// <param name="smtpUser">SMTP用户名</param>
        /// <param name="smtpPassword">SMTP密码</param>
        /// <param name="smtpServer">SMTP服务器</param>
        public NetHelper(string smtpName, string smtpUser, string smtpPassword, string smtpServer)
        {
            // Values are stored without checks; bad addresses or credentials only surface when a
            // mail method runs.
            m_smtpName = smtpName;
            m_smtpUser = smtpUser;
            m_smtpPassword = smtpPassword;
            m_smtpServer = smtpServer;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="acceptAddress">收件人邮箱</param>
        /// <param name="acceptName">收件人名称</param>
        /// <param name="subject">主题</param>
        /// <param name="body">内容</param>
        /// <param name="adjunct">附件</param>
        public void SendMail(string acceptAddress, string acceptName, string subject, string body, string adjunct = null)
        {
            // MailAddress throws FormatException for an invalid m_smtpUser or acceptAddress before
            // any connection is made.
            MailAddress send = new MailAddress(m_smtpUser, m_smtpName);
            MailAddress accept = new MailAddress(acceptAddress, acceptName);
            // Disposing the message also disposes its attachments, releasing the file handles they
            // opened.
            using (MailMessage message = new MailMessage(send, accept))
            {
                // A null, empty or whitespace-only path means no attachment.
                if (!string.IsNullOrWhiteSpace(adjunct))
                {
                    // Attachment opens the file immediately, so a missing path throws before
                    // anything is sent.
                    message.Attachments.Add(new Attachment(adjunct));
                }
                message.Subject = subject;
                message.Body = body;
                // The body is sent as HTML; only the subject encoding is set explicitly, so the
                // body keeps the MailMessage default.
                message.IsBodyHtml = true;
                message.SubjectEncoding = Encoding.UTF8;
                message.Priority = MailPriority.High;
                // A new client per call, sending over the network straight to m_smtpServer with
                // the stored account and password.
                SmtpClient client = new SmtpClient()
                {
                    Host = m_smtpServer,
                    Credentials = new NetworkCredential(m_smtpUser, m_smtpPassword),
                    DeliveryMethod = SmtpDeliveryMethod.Network
                };
                // Send blocks until the server accepts the message and throws SmtpException on
                // failure.
                client.Send(message);
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="acceptAddress">收件人邮箱</param>
        /// <param name="acceptName">收件人名称</param>
        /// <param name="subject">主题</param>
        /// <param name="body">内容</param>
        /// <param name="adjuncts">附件</param>
        public void SendMail(string acceptAddress, string acceptName, string subject, string body, params string[] adjuncts)
        {
            MailAddress send = new MailAddress(m_smtpUser, m_smtpName);
            MailAddress accept = new MailAddress(acceptAddress, acceptName);
            using (MailMessage message = new MailMessage(send, accept))
            {
                // Attachments follow the order of adjuncts, and blank entries are skipped. With no
                // paths the message is sent without attachments.
                foreach (string filePath in adjuncts)
                {
                    if (!string.IsNullOrWhiteSpace(filePath))
                    {
                        message.Attachments.Add(new Attachment(filePath));
                    }
                }
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = true;
                message.SubjectEncoding = Encoding.UTF8;
                message.Priority = MailPriority.High;
                SmtpClient client = new SmtpClient()
                {
                    Host = m_smtpServer,
                    Credentials = new NetworkCredential(m_smtpUser, m_smtpPassword),
                    DeliveryMethod = SmtpDeliveryMethod.Network
                };
                client.Send(message);
            }
        }

        /// <summary>
        /// 发送群发邮件
        /// </summary>
        /// <param name="subject">主题</param>
        /// <param name="body">内容</param>
        /// <param name="adjunct">附件</param>
        /// <param name="acceptAddresses">收件人邮箱</param>
        public void MassMail(string subject, string body, string adjunct = null, params string[] acceptAddresses)
        {
            MailAddress send = new MailAddress(m_smtpUser, m_smtpName);
            using (MailMessage message = new MailMessage())
            {
                // Only a null or empty path skips the attachment; any other string is handed to
                // Attachment.
                if (!string.IsNullOrEmpty(adjunct))
                {
                    message.Attachments.Add(new Attachment(adjunct));
                }
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = true;
                message.SubjectEncoding = Encoding.UTF8;
                message.Priority = MailPriority.High;
                // The parameterless MailMessage constructor leaves From unset, so the sender is
                // assigned here.
                message.From = send;
                // MailAddressCollection.Add(string) also accepts a comma-separated list in one
                // entry and throws FormatException for a malformed address. With no addresses,
                // Send throws InvalidOperationException because there is no recipient.
                foreach (string accept in acceptAddresses)
                {
                    message.To.Add(accept);
                }
                SmtpClient client = new SmtpClient()
                {
                    Host = m_smtpServer,
                    Credentials = new NetworkCredential(m_smtpUser, m_smtpPassword),
                    DeliveryMethod = SmtpDeliveryMethod.Network
                };

                client.Send(message);
            }
        }

        /// <summary>
        /// 获取IP地址对应的省份名
        /// </summary>
        /// <param name="ip">IP地址</param>
        public string GetBelongIp(string ip)
        {
            // ip is placed straight into the query string of the lookup page, and the reply is
            // decoded as gb2312.
            string url = string.Format("http://int.dpool.sina.com.cn/iplookup/iplookup.php?ip={0}", ip);
            String result = CreateGetHttpResult(url, Encoding.GetEncoding("gb2312"));
            RegexHelper regexHelper = new RegexHelper();
            // Removes every digit with an optional leading minus, then trims. Trim strips tabs
            // too, so only interior tabs survive: "1\t-1\t中国\t广东\t\t电信" becomes "中国\t广东\t\t电信".
            result = Regex.Replace(result, "-?\\d", "").Trim();
            result = result.Replace("...", "").Trim();
            // Tabs become commas, so the example turns into "中国,广东,,电信".
            result = result.Replace("\t", ",").Trim();
            // Cuts everything from the last ",," on: in "中国,广东,,电信" it is found at index 5,
            // leaving "中国,广东". A ",," at index 0 is left in place.
            int index = result.LastIndexOf(",,");
            if (index > 0)
            {
                result = result.Remove(index);
            }
            return result;
        }

        /// <summary>
        /// 获取外网IP地址
        /// </summary>
        public string GetWanIp()
        {
            string url = "http://city.ip138.com/ip2city.asp";
            string result = CreateGetHttpResult(url);
            Match m = RegexHelper.Match(result, "\\[(?<IP>[0-9\\.]*)\\]");
            return m.Value.Trim(new[] { '[', ']' });
        }

        /// <summary>
        /// 获取内网IP地址
        /// </summary>
        public string GetLanIp()
        {
            // Returns the last address DNS lists for this host, which may be IPv4 or IPv6
            // depending on that order. An empty list throws IndexOutOfRangeException.
            IPAddress[] adds = Dns.GetHostAddresses(Dns.GetHostName());
            return adds[adds.Count()-1].ToString();
        }
        #endregion
        #endregion
    }
}
