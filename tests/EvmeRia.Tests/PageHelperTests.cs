/*
 * Runs PageHelper's static request, cookie, cache, session and response helpers inside FakeRequest
 * scopes, each supplying the current HTTP context for the length of its using block. Cookie values
 * written in one scope are copied from its response into the next scope's cookie header, which is
 * how the encrypted round trip is checked. The second test writes a file under App_Data first and
 * deletes it at the end. It also adds a session to the context before any session call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using ALRITRA.ClassLibrary;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>PageHelper inside a web request.</summary>
    public class PageHelperTests
    {
        [Fact]
        public void ReadsTheRequestAndRoundTripsEncryptedCookies()
        {
            string user, basket;
            // The query string supplies id and name, and the percent-encoded body supplies title
            // and qty, as the GetString and GetInt asserts below show.
            using (FakeRequest request = new FakeRequest("shop/list.aspx", "id=3&name=tea", "theme=dark; cart=n=2", "title=%E8%8C%B6&qty=2"))
            {
                Assert.Equal("shop.example:8080", PageHelper.GetFullHost());
                Assert.Equal("http://shop.example:8080", PageHelper.GetDomain());
                Assert.Equal("http://shop.example:8080/shop/list.aspx", PageHelper.GetUrl());
                Assert.Equal("http://shop.example:8080/shop/list.aspx?id=3&name=tea", PageHelper.GetFullUrl());
                Assert.Equal("?id=3&name=tea", PageHelper.GetUrlQuery());
                Assert.Equal("10.1.2.3", PageHelper.GetIp());
                Assert.Equal("utf-8", PageHelper.GetPageEncode().WebName);
                Assert.Equal("tea", PageHelper.GetString("name"));
                Assert.Equal("茶", PageHelper.GetString("title"));
                // A missing key returns the given default rather than null.
                Assert.Equal("none", PageHelper.GetString("colour", "none"));
                Assert.Equal(3, PageHelper.GetInt("id"));
                Assert.Equal(2, PageHelper.GetInt("qty"));
                Assert.Equal(5, PageHelper.GetInt("page", 5));

                Assert.True(PageHelper.ExistsCookies("theme"));
                // The two-argument form looks inside a multi-value cookie: cart holds n but not m.
                Assert.True(PageHelper.ExistsCookies("cart", "n"));
                Assert.False(PageHelper.ExistsCookies("cart", "m"));
                Assert.False(PageHelper.ExistsCookies("lang"));
                PageHelper.RemoveCooikes("theme");
                // Removal writes an already-expired cookie to the response rather than touching
                // the request cookie.
                Assert.True(request.Context.Response.Cookies["theme"].Expires < DateTime.Now);

                PageHelper.SetCookies("user", "王 小明");
                PageHelper.SetCookies("basket", new Dictionary<string, string> { { "sku", "A1" }, { "qty", "3" } });
                user = request.Context.Response.Cookies["user"].Value;
                basket = request.Context.Response.Cookies["basket"].Value;
                // The stored value is upper-case hex, not the plain text, so the next scope has to
                // decrypt it.
                Assert.Matches("^[0-9A-F]+$", user);
            }
            // A new scope sends both encrypted values back as request cookies.
            using (new FakeRequest("shop/cart.aspx", cookie: "user=" + user + "; basket=" + basket))
            {
                Assert.Equal("王 小明", PageHelper.GetCookies("user"));
                // The dictionary cookie is read back one key at a time.
                Assert.Equal("3", PageHelper.GetCookies("basket", "qty"));
                Assert.Null(PageHelper.GetCookies("lang"));
            }
            using (new FakeRequest("api.ashx", body: "{\"sku\":\"A1\"}", contentType: "application/json", remoteAddress: "::1"))
            {
                Assert.Equal("{\"sku\":\"A1\"}", PageHelper.GetPostData());
                // The IPv6 loopback address is reported as 127.0.0.1.
                Assert.Equal("127.0.0.1", PageHelper.GetIp());
            }
        }

        [Fact]
        public void KeepsCacheAndSessionAndSendsFiles()
        {
            string file = Path.Combine(FakeRequest.AppDir, "App_Data", "j28-report.txt");
            File.WriteAllText(file, "sku,qty\nA1,3\n");
            using (FakeRequest request = new FakeRequest("report.aspx"))
            {
                PageHelper.SetCache("j28-a", 1);
                // Setting the same key again replaces the value, so 1 becomes 2.
                PageHelper.SetCache("j28-a", 2);
                PageHelper.SetCache("j28-b", "b", TimeSpan.FromMinutes(5));
                Assert.Equal(2, PageHelper.GetCache("j28-a"));
                Assert.True(PageHelper.ExistsCache("j28-b"));
                PageHelper.RemoveCache("j28-a");
                // After removal the supplied default comes back.
                Assert.Equal("gone", PageHelper.GetCache("j28-a", "gone"));

                // Attaches an in-process session container to the context, because the session
                // helpers below need context.Session.
                SessionStateUtility.AddHttpSessionStateToContext(request.Context, new HttpSessionStateContainer("j28", new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
                // The third argument becomes the session timeout, which is read back as 30.
                PageHelper.SetSession("basket", 3, 30);
                Assert.Equal(3, PageHelper.GetSession("basket"));
                Assert.Equal(30, request.Context.Session.Timeout);
                PageHelper.RemoveSession("basket");
                Assert.False(PageHelper.ExistsSession("basket"));
                Assert.Equal(0, PageHelper.GetSession("basket", 0));

                // The site-relative path is mapped to the file, whose text is sent with an
                // attachment disposition and an octet-stream type.
                PageHelper.DownloadFile("/App_Data/j28-report.txt");
                Assert.Equal("sku,qty\nA1,3\n", request.Sent);
                Assert.Equal("attachment;filename=j28-report.txt", request.Headers["Content-Disposition"]);
                Assert.Equal("application/octet-stream", request.Headers["Content-Type"]);
            }
            using (FakeRequest request = new FakeRequest("report.aspx"))
            {
                DataTable table = new DataTable();
                table.Columns.Add("Sku");
                table.Columns.Add("Qty", typeof(int));
                table.Rows.Add("A1", 3);
                table.Rows.Add("茶", 5);
                // A null table produces no workbook, and the content type stays text/html.
                PageHelper.ExportToExcel(null, "none");
                Assert.Equal("text/html", request.Context.Response.ContentType);
                PageHelper.ExportToExcel(table, "订单");
                string sent = request.Sent;
                // Tabs and line breaks are removed so the cell check does not depend on how the
                // markup is laid out.
                Assert.Contains("<td>A1</td><td>3</td>", sent.Replace("\t", "").Replace("\n", "").Replace("\r", ""));
                Assert.Contains("<td>茶</td><td>5</td>", sent.Replace("\t", "").Replace("\n", "").Replace("\r", ""));
                // The sheet name is URL-encoded into the file name with .xls appended.
                Assert.Equal("attachment;filename=%e8%ae%a2%e5%8d%95.xls", request.Headers["content-disposition"]);
                Assert.StartsWith("application/vnd.ms-excel", request.Headers["Content-Type"]);
            }
            // Removes the report file written at the start.
            File.Delete(file);
        }
    }
}
