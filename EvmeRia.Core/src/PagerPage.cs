/*
 * Fetches one page of rows from a SQL table or view and renders HTML pager links for it. The
 * caller sets the table, columns, filter, sort column, page size and total record count, then
 * calls GetDatas with a 1-based page number. GetDatas runs GetListByPage on this same instance and
 * then fills in RowCount and PageCount. OutPager writes the links using the style flags set
 * through the chainable Show… methods and a window of page numbers from GetStartPageNumber and
 * GetEndPageNumber. It reads HasPrePage, HasNextPage, IsFirstPage and IsLastPage as already set,
 * because nothing in this class assigns them.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace EvmeRia.Core
{
    /// <summary>
    /// 分页
    /// </summary>
    public class PagerPage
    {
        #region 变量
        //当前页码
        private int pageIndex = 0;
        //记录总数
        private int recordCount = 0;
        //一页显示的记录数
        private int pageSize = 20;
        //总页数
        private int pageCount = 0;
        //返回的记录数
        private int rowCount = 0;
        //表名或视图名
        private string tableName = "";
        //查询条件
        private string whereCondition = "1=1";
        //查询指定列
        private string selectStr = "*";
        //排序
        private string order = "";
        //group by
        private string group = "";
        //gridView排序
        private string order_g = "";
        //存储过程名
        private string procedure = "[Pager]";
        //排序方式
        private bool orderType = true;
        //分页方式
        private PageMode pageMode = PageMode.Num;
        //数据库所有者
        private string databaseOwner = "";
        //主键名
        private string primary = "";
        //上一页是否必要
        private bool _hasprepage;
        //下一页是否必要
        private bool _hasnextpage;
        //是否为首页
        private bool _isfirstpage;
        //是否为末页
        private bool _islastpage;
        #endregion
        #region 外观属性
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex
        {
            set { this.pageIndex = value; }
            get { return this.pageIndex; }
        }
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            set { this.pageCount = value; }
            get { return this.pageCount; }
        }
        /// <summary>
        /// 返回的总记录数
        /// </summary>
        public int RecordCount
        {
            set { this.recordCount = value; }
            get { return this.recordCount; }
        }
        /// <summary>
        /// 一页显示的记录数
        /// </summary>
        public int PageSize
        {
            set { this.pageSize = value; }
            get { return this.pageSize; }
        }
        /// <summary>
        /// 表名或视图名
        /// </summary>
        public string TableName
        {
            set { this.tableName = value; }
            get { return this.tableName; }
        }
        /// <summary>
        /// 查询语句的WHERE部分,WHERE不必输入
        /// </summary>
        public string WhereCondition
        {
            set { this.whereCondition = value; }
            get { return this.whereCondition; }
        }
        /// <summary>
        /// 查询的字段
        /// </summary>
        public string SelectStr
        {
            set { this.selectStr = value; }
            get { return this.selectStr; }
        }
        /// <summary>
        /// 排序字段
        /// </summary>
        public string Order
        {
            set { this.order = value; }
            get { return this.order; }
        }
        /// <summary>
        /// 排序字段-gridView
        /// </summary>
        public string Order_g
        {
            set { this.order_g = value; }
            get { return this.order_g; }
        }
        /// <summary>
        /// 排序方式(true:升序/false:降序)
        /// </summary>
        public bool OrderType
        {
            set { this.orderType = value; }
            get { return this.orderType; }
        }
        /// <summary>
        /// 主键名
        /// </summary>
        public string Primary
        {
            set { this.primary = value; }
            get { return this.primary; }

        }
        /// <summary>
        /// 分页方式（数值/字符串,没有输入的情况）
        /// </summary>
        public PageMode PageMode
        {
            set { this.pageMode = value; }
            get { return this.pageMode; }
        }
        /// <summary>
        /// 返回的记录数
        /// </summary>
        public int RowCount
        {
            // Read-only; assigned in GetDatas after the page query runs.
            get { return this.rowCount; }
        }
        /// <summary>
        /// 分组
        /// </summary>
        public string Groupby
        {
            set { this.group = value; }
            get { return this.group; }
        }
        #endregion
        #region 样式属性
        /// <summary>
        /// 是否显示总页数信息
        /// </summary>
        protected bool _showsummary = true;
        /// <summary>
        /// 是否显示数字格式分页
        /// </summary>
        protected bool _showitems = true;
        /// <summary>
        /// 数字格式显示的数量
        /// </summary>
        protected int _itemcount = 7;
        /// <summary>
        /// 首页
        /// </summary>
        protected bool _showfirst = true;
        /// <summary>
        /// 上一页
        /// </summary>
        protected bool _showpre = true;
        /// <summary>
        /// 下一页
        /// </summary>
        protected bool _shownext = true;
        /// <summary>
        /// 未页
        /// </summary>
        protected bool _showlast = true;
        /// <summary>
        /// 调整每页显示
        /// </summary>
        protected bool _showpagesize = true;
        /// <summary>
        /// 输入跳转页
        /// </summary>
        protected bool _showgopage = true;

        /// <summary>设定是否显示总页数信息
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowSummary(bool value)
        {
            // Each style setter returns this same instance so calls can be chained, e.g.
            // pager.ShowSummary(false).ShowGoPage(false).
            this._showsummary = value;
            return this;
        }
        /// <summary>
        /// 设定是否显示数字格式分页
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>pager</returns>
        public PagerPage ShowItems(bool value)
        {
            this._showitems = value;
            return this;
        }
        /// <summary>
        /// 设定数字格式显示的数量
        /// </summary>
        /// <param name="count">数量</param>
        /// <returns>PagerPage</returns>
        public PagerPage ItemCount(int count)
        {
            // Width of the numbered-link window used by GetStartPageNumber and GetEndPageNumber.
            // It should be at least 1.
            this._itemcount = count;
            return this;
        }
        /// <summary>
        /// 显示首页
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowFirst(bool value)
        {
            this._showfirst = value;
            return this;
        }
        /// <summary>
        /// 显示上一页
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowPre(bool value)
        {
            this._showpre = value;
            return this;
        }
        /// <summary>
        ///显示下一页
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowNext(bool value)
        {
            this._shownext = value;
            return this;
        }
        /// <summary>
        /// 显示末页
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowLast(bool value)
        {
            this._showlast = value;
            return this;
        }
        /// <summary>
        /// 显示每页显示的记录数
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowPageSize(bool value)
        {
            this._showpagesize = value;
            return this;
        }
        /// <summary>
        /// 显示输入跳转页
        /// </summary>
        /// <param name="value">true/false</param>
        /// <returns>PagerPage</returns>
        public PagerPage ShowGoPage(bool value)
        {
            this._showgopage = value;
            return this;
        }
        #endregion
        /// <summary>
        /// 上一页是否必要
        /// </summary>
        public bool HasPrePage
        {
            set { this._hasprepage = value; }
            get { return this._hasprepage; }
        }
        /// <summary>
        /// 下一页是否必要
        /// </summary>
        public bool HasNextPage
        {
            set { this._hasnextpage = value; }
            get { return this._hasnextpage; }
        }
        /// <summary>
        /// 是否为首页
        /// </summary>
        public bool IsFirstPage
        {
            set { this._isfirstpage = value; }
            get { return this._isfirstpage; }
        }
        /// <summary>
        /// 是否为末页
        /// </summary>
        public bool IsLastPage
        {
            set { this._islastpage = value; }
            get { return this._islastpage; }

        }
        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="pageIndex">页码</param>
        /// <returns>DataTable</returns>
        public DataTable GetDatas(int pageIndex)
        {
            // Stores the requested page before the query, because GetListByPage computes its row
            // range from this instance's pageIndex and pageSize.
            this.pageIndex = pageIndex;
            PagerPage pager = this;
            DataTable dt = GetListByPage(ref pager).Tables[0];
            this.rowCount = dt.Rows.Count;
            // PageCount comes from RecordCount, which GetDatas does not set, so the caller must
            // assign it first. Example: 45 records at 20 per page gives 2.25, rounded up to 3
            // pages.
            this.pageCount = TypeHelper.ObjectToInt(Math.Ceiling(Convert.ToDouble(this.recordCount) / Convert.ToDouble(this.pageSize)));
            return dt;
        }
        /// <summary>
        /// 分页方式一
        /// </summary>
        /// <param name="pager"></param>
        /// <returns></returns>
        public DataSet GetListByPage(ref PagerPage pager)
        {
            StringBuilder cmdText = new StringBuilder();
            cmdText.Append("select * ");
            // Numbers every matching row in sort order inside a derived table, so that the outer
            // query can select one contiguous slice by rowid.
            cmdText.Append(" FROM (select row_number() over (");
            cmdText.Append(" order by " + pager.Order_g);
            if (pager.OrderType)
            {
                cmdText.Append(" asc ");
            }
            else
            {
                cmdText.Append(" desc ");
            }
            cmdText.Append(") as rowid," + this.SelectStr + " from " + TableName);
            // Trim is called on the condition, so WhereCondition must not be null.
            if (pager.whereCondition.Trim() != "")
            {
                cmdText.Append(" where " + pager.whereCondition);
            }
            // Inclusive 1-based row range. Example: page 3 with 20 per page gives rows 41 through
            // 60.
            int startIndex = (pageIndex - 1) * pageSize + 1;
            int endIndex = pageIndex * pageSize;
            cmdText.Append(")tt where rowid between " + startIndex + " and " + endIndex + " ");
            // The connection string comes from the RDBS configuration. Tables[0] of the returned
            // set is what GetDatas uses.
            DataSet DS = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, cmdText.ToString());
            return DS;
        }
        /// <summary>
        /// 输出分页html
        /// </summary>
        /// <param name="pager"></param>
        /// <returns></returns>
        public string OutPager(PagerPage pager)
        {
            // Returns null instead of markup when there are no records or all of them fit on a
            // single page.
            if (pager.RecordCount == 0 || pager.RecordCount <= pager.PageSize)
                return null;
            StringBuilder html = new StringBuilder();
            if (_showsummary)
            {
                // Format arguments are {0} records, {1} pages and {2} current page, so the text
                // reads current/total.
                html.Append(string.Format("<div class=\"summary\">当前{2}/{1}页&nbsp;共{0}条记录</div>", pager.RecordCount, pager.PageCount, pager.PageIndex));
                html.Append("&nbsp;");
            }

            if (_showpagesize)
            {
                html.AppendFormat("每页:<input type=\"text\" value=\"{0}\" id=\"pageSize\" name=\"pageSize\" size=\"1\"/>", pager.PageSize);
            }
            if (_showfirst)
            {
                // Disabled links are written without a page attribute. Active links carry page="n"
                // and class "bt", which the page's script presumably reads.
                if (pager.IsFirstPage)
                    html.Append("<a href=\"#\">首页</a>");
                else
                    html.Append("<a href=\"#\" page=\"1\" class=\"bt\">首页</a>");
            }

            if (_showpre)
            {
                if (pager.HasPrePage)
                    html.AppendFormat("<a href=\"#\" page=\"{0}\" class=\"bt\">上一页</a>", pager.PageIndex - 1);
                else
                    html.Append("<a href=\"#\">上一页</a>");
            }

            if (_showitems)
            {
                // The window bounds come from this instance's pageIndex and pageCount, not from
                // the pager argument.
                int startPageNo = this.GetStartPageNumber();
                int endPageNo = this.GetEndPageNumber();
                for (int i = startPageNo; i <= endPageNo; i++)
                {
                    if (pager.PageIndex != i)
                        html.AppendFormat("<a href=\"#\" page=\"{0}\" class=\"bt\">{0}</a>", i);
                    else
                        html.AppendFormat("<a href=\"\" class=\"hot\">{0}</a>", i);
                }
            }

            if (_shownext)
            {
                if (pager.HasNextPage)
                    html.AppendFormat("<a href=\"#\" page=\"{0}\" class=\"bt\">下一页</a>", pager.PageIndex + 1);
                else
                    html.Append("<a href=\"#\">下一页</a>");
            }

            if (_showlast)
            {
                if (pager.IsLastPage)
                    html.Append("<a href=\"#\">末页</a>");
                else
                    html.AppendFormat("<a href=\"#\" page=\"{0}\" class=\"bt\">末页</a>", pager.PageCount);
            }
            if (_showgopage)
            {
                html.AppendFormat("跳转到:<input type=\"text\" value=\"{0}\" id=\"pageNumber\" totalPages=\"{1}\" name=\"pageNumber\" size=\"1\"/>页", pager.PageIndex, pager.PageCount);
            }

            return html.ToString();

        }
        /// <summary>
        /// 得到数字格式分页的开始页
        /// </summary>
        /// <returns></returns>
        protected int GetStartPageNumber()
        {
            // Half the window width, rounded down; with the default 7, p is 3.
            int p = this._itemcount / 2;
            // Example with 20 pages and width 7: page 2 returns 1, page 10 returns 7, and page 19
            // returns 20−7+1 = 14 so the window ends on the last page.
            if (pageCount < this._itemcount || pageIndex - p < 1)
            {
                return 1;
            }
            else if (pageIndex + p > pageCount)
            {
                return pageCount - this._itemcount + 1;
            }
            else
                return pageIndex - p;
        }
        /// <summary>
        /// 得到数字格式分页的结束页
        /// </summary>
        /// <returns></returns>
        protected int GetEndPageNumber()
        {
            int p = this._itemcount / 2;
            // For an even width the right side gets one page fewer, so width 6 on page 10 spans
            // 7..12, which is six pages.
            if (this._itemcount % 2 == 0)
            {
                p--;
            }
            // Example with 20 pages and width 7: page 10 returns 13, and page 18 reaches 21 ≥ 20
            // and returns 20.
            if (pageCount < this._itemcount || pageIndex + p >= pageCount)
            {
                return pageCount;
            }
            else if (pageIndex - this._itemcount / 2 < 1)
            {
                return this._itemcount;
            }
            else
                return pageIndex + p;
        }
    }
}
