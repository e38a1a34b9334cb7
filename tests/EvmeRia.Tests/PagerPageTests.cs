/*
 * Checks PagerPage in two ways. GetListByPage and GetDatas page through bsp_Brands rows seeded for
 * site 629, and OutPager renders navigation HTML from PageIndex, PageCount and the Show switches.
 * The query test reuses one pager, so the page size of 2, the total of 5 and the filter set at the
 * start carry into the later GetDatas calls.
 */
using System.Data;
using System.Linq;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>PagerPage's page query on the SQL Server stand-in and its pager HTML.</summary>
    public class PagerPageTests
    {
        [Fact]
        public void PagesRowsOfATable()
        {
            string db = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // Clears this site's earlier rows so the five inserts are the only ones.
            SQLHelper.ExecuteNonQuery(db, CommandType.Text, "delete from bsp_Brands where SiteID = 629");
            // Rows are inserted out of order so that sorted results show Order_g is applied.
            foreach (int order in new[] { 5, 1, 4, 2, 3 })
            {
                SQLHelper.ExecuteNonQuery(db, CommandType.Text, "insert into bsp_Brands (SiteID, Title, DisplyOrder) values (629, 'brand " + order + "', " + order + ")");
            }
            PagerPage pager = new PagerPage { TableName = "bsp_Brands", WhereCondition = "SiteID = 629", SelectStr = "Title, DisplyOrder", Order_g = "DisplyOrder", PageSize = 2, PageIndex = 1, RecordCount = 5 };
            // Page 1 of size 2, sorted by DisplyOrder, gives brands 1 and 2; the pager itself is
            // passed by ref.
            DataTable page = pager.GetListByPage(ref pager).Tables[0];
            Assert.Equal(new[] { "brand 1", "brand 2" }, page.Rows.Cast<DataRow>().Select(r => (string)r["Title"]));

            // pages count from 1; the page count comes from the total, not from the page's rows
            pager.OrderType = false;
            // OrderType false reverses the sort, giving 5,4 | 3,2 | 1, so page 3 holds only brand
            // 1. RowCount is then 1, and PageCount is ceil(5 / 2) = 3.
            page = pager.GetDatas(3);
            Assert.Equal(new[] { "brand 1" }, page.Rows.Cast<DataRow>().Select(r => (string)r["Title"]));
            Assert.Equal(new[] { 1, 3 }, new[] { pager.RowCount, pager.PageCount });
            // Page 4 lies past the last page and returns an empty table.
            Assert.Empty(pager.GetDatas(4).Rows);
        }

        [Fact]
        public void OutPagerLinksPagesAroundTheCurrentOne()
        {
            // 45 records at 10 per page, shown on page 3 of 5, with both previous and next
            // enabled.
            PagerPage pager = new PagerPage { RecordCount = 45, PageSize = 10, PageCount = 5, PageIndex = 3, HasPrePage = true, HasNextPage = true };
            // OutPager renders the pager passed as its argument; the final assert calls it on one
            // pager to render another.
            string html = pager.OutPager(pager);
            Assert.StartsWith("<div class=\"summary\">当前3/5页&nbsp;共45条记录</div>&nbsp;每页:<input type=\"text\" value=\"10\"", html);
            Assert.Contains("<a href=\"#\" page=\"1\" class=\"bt\">首页</a><a href=\"#\" page=\"2\" class=\"bt\">上一页</a>"
                + "<a href=\"#\" page=\"1\" class=\"bt\">1</a><a href=\"#\" page=\"2\" class=\"bt\">2</a><a href=\"\" class=\"hot\">3</a>"
                + "<a href=\"#\" page=\"4\" class=\"bt\">4</a><a href=\"#\" page=\"5\" class=\"bt\">5</a>"
                + "<a href=\"#\" page=\"4\" class=\"bt\">下一页</a><a href=\"#\" page=\"5\" class=\"bt\">末页</a>", html);
            Assert.EndsWith("totalPages=\"5\" name=\"pageNumber\" size=\"1\"/>页", html);

            // seven numbered links centred on the current page; the first page shows no live first/previous links
            pager = new PagerPage { RecordCount = 200, PageSize = 10, PageCount = 20, PageIndex = 10, IsFirstPage = true }
                .ShowSummary(false).ShowPageSize(false).ShowGoPage(false).ShowNext(false).ShowLast(false);
            // Page 10 of 20 gives links 7 through 13, that is 10 - 3 to 10 + 3
            // (Enumerable.Range(7, 7)). The current page gets class hot and no page attribute.
            Assert.Equal("<a href=\"#\">首页</a><a href=\"#\">上一页</a>" + string.Concat(Enumerable.Range(7, 7).Select(i => i == 10
                ? "<a href=\"\" class=\"hot\">10</a>" : "<a href=\"#\" page=\"" + i + "\" class=\"bt\">" + i + "</a>")), pager.OutPager(pager));

            // one page of records needs no pager
            Assert.Null(pager.OutPager(new PagerPage { RecordCount = 8, PageSize = 10 }));
        }
    }
}
