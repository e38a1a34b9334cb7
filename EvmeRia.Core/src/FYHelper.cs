/*
 * Runs paged SQL Server queries. Count issues select count(*) with the same filter, and Page wraps
 * the query in a ROW_NUMBER() subquery that keeps one inclusive range of row numbers, ordered by
 * that number. The public variants differ only in how they choose the sort and the range. Every
 * statement is built by joining the table, field, filter and sort text into the SQL string, and
 * Where and OrderBy normalize the optional clauses.
 */
using System;
using System.Data;

namespace EvmeRia.Core
{
    /// <summary>
    /// 分页查询：ROW_NUMBER() 取一页，records 得到符合条件的总行数。
    /// pageIndex 从 1 开始，小于 1 按 1 处理；where 不含 WHERE 关键字，为空表示不过滤；
    /// 排序参数可带或不带 "order by"。
    /// </summary>
    public static class FYHelper
    {
        /// <summary>
        /// 按单个键排序分页。orderType 为 0 升序，否则降序；doCount 为 false 时不统计总数
        /// </summary>
        public static DataTable GetPageList1(string connectionString, string tableName, string fields, string where, string keyField, int orderType, bool doCount, int pageSize, int pageIndex, ref int records)
        {
            // With keyField 'Id' and orderType 1 this gives 'Id desc', and OrderBy later adds the
            // 'order by' prefix.
            string order = keyField + (orderType == 0 ? " asc" : " desc");
            // When doCount is false, records keeps whatever value the caller passed in.
            if (doCount)
            {
                records = Count(connectionString, tableName, where);
            }
            return Page(connectionString, tableName, fields, where, order, Start(pageSize, pageIndex), pageSize);
        }

        public static DataTable GetPageList2(string connectionString, string tableName, string fields, string where, string orderBy, int pageSize, int pageIndex, ref int records)
        {
            return GetPageList3(connectionString, tableName, fields, where, orderBy, orderBy, pageSize, pageIndex, ref records);
        }

        /// <summary>
        /// orderBy 决定行号（可引用表别名），每页按行号返回；outerOrderBy 不改变顺序
        /// </summary>
        public static DataTable GetPageList3(string connectionString, string tableName, string fields, string where, string orderBy, string outerOrderBy, int pageSize, int pageIndex, ref int records)
        {
            records = Count(connectionString, tableName, where);
            return Page(connectionString, tableName, fields, where, orderBy, Start(pageSize, pageIndex), pageSize);
        }

        /// <summary>
        /// 第 1 页取 firstPageSize 行，之后每页 pageSize 行
        /// </summary>
        public static DataTable GetPageList4(string connectionString, string tableName, string fields, string where, string orderBy, string outerOrderBy, int pageSize, int firstPageSize, int pageIndex, ref int records)
        {
            records = Count(connectionString, tableName, where);
            // With firstPageSize 5, pageSize 10 and pageIndex 3, start = 5 + 1*10 + 1 = 16, so
            // rows 16-25 are returned; page 2 covers rows 6-15.
            int start = pageIndex <= 1 ? 1 : firstPageSize + (pageIndex - 2) * pageSize + 1;
            return Page(connectionString, tableName, fields, where, orderBy, start, pageIndex <= 1 ? firstPageSize : pageSize);
        }

        private static int Start(int pageSize, int pageIndex)
        {
            // With pageSize 20 and pageIndex 3, start is 2*20+1 = 41, so the page holds rows
            // 41-60.
            return (Math.Max(pageIndex, 1) - 1) * pageSize + 1;
        }

        private static string Where(string where)
        {
            return string.IsNullOrWhiteSpace(where) ? "" : " where " + where;
        }

        private static string OrderBy(string order)
        {
            order = (order ?? "").Trim();
            // An empty order yields 'over ()', and SQL Server rejects ROW_NUMBER without ORDER BY,
            // so callers must always supply a sort.
            if (order.Length == 0 || order.StartsWith("order by", StringComparison.OrdinalIgnoreCase))
            {
                return order;
            }
            return "order by " + order;
        }

        private static int Count(string connectionString, string tableName, string where)
        {
            object obj = SQLHelper.ExecuteScalar(connectionString, CommandType.Text, "select count(*) from " + tableName + Where(where));
            return TypeHelper.ObjectToInt(obj);
        }

        private static DataTable Page(string connectionString, string tableName, string fields, string where, string orderBy, int start, int size)
        {
            // The derived table needs an alias, here fy. The between test is inclusive, so a page
            // holds at most size rows.
            string sql = string.Format("select * from (select row_number() over ({0}) as RowNumber,{1} from {2}{3}) fy where RowNumber between {4} and {5} order by RowNumber",
                OrderBy(orderBy), fields, tableName, Where(where), start, start + size - 1);
            return SQLHelper.ExecuteDataTable(connectionString, CommandType.Text, sql);
        }
    }
}
