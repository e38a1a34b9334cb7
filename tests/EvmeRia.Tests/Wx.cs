using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using ALRITRA.ClassLibrary;

namespace EvmeRia.Tests
{
    /// <summary>
    /// What the outside-services stand-in knows (stubs/Outside/data.json) and what the tests read
    /// back: the code's own log, and the stand-in's data folder (.run/outside).
    /// </summary>
    public static class Wx
    {
        public const string App = "wx5f3a9c1e7b2d4068", Secret = "3b8e1f6a9c2d4e7f0a1b2c3d4e5f6a7b";
        public const string Branch = "wx81c2d3e4f5a6b7c8", BranchSecret = "9a8b7c6d5e4f3a2b1c0d9e8f7a6b5c4d";
        public const string Fan = "oAbC1dEf2GhI3jKl4MnO5pQr6StU", Fan2 = "oXyZ9wVu8TsR7qPo6NmL5kJi4HgF", NotFan = "oNoTfOlLoWeR000000000000000A";
        public const string Mch = "1490000101", MchKey = "Q7wE9rT2yU4iO6pA8sD0fG1hJ3kL5zX7", SubMch = "1490000202";
        public static readonly string Data = Path.Combine(Site.Repo, ".run", "outside");

        public static string Token(string app = App, string secret = Secret)
        {
            return WechatApi.GetAccessToken(app, secret);
        }

        /// <summary>The lines the code logged while the action ran.</summary>
        public static string Logged(Action action)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "logs", DateTime.Now.ToString("yyyyMMdd") + ".log");
            long start = File.Exists(file) ? new FileInfo(file).Length : 0;
            action();
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(start, SeekOrigin.Begin);
                return new StreamReader(fs, Encoding.UTF8).ReadToEnd();
            }
        }

        /// <summary>Plays the user's browser: opens the page and returns a parameter of where it redirects.</summary>
        public static string Redirected(string url, string parameter)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.AllowAutoRedirect = false;
            using (WebResponse response = request.GetResponse())
            {
                return HttpUtility.ParseQueryString(new Uri(response.Headers["Location"]).Query)[parameter];
            }
        }
    }
}
