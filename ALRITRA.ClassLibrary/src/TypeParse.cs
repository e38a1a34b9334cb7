/*
 * Supplies extension methods that turn loosely typed values into typed ones and back. The scalar
 * converters work on the value's ToString text and return the caller's default on null or
 * unparseable input instead of throwing; the integer ones round text containing a dot through
 * double. The collection helpers move data between sequences and DataTable by matching property
 * names to column names. The paging helpers take a zero-based page index and report the unpaged
 * count through a ref parameter. The remaining methods combine predicate expressions and pass
 * timestamps and strings on to DateTimeHelper and StringHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 类型解析帮助静态类
    /// </summary>
    public static class TypeParse
    {
        #region 类型转换,object转为其他类型

        /// <summary>
        /// object转bool
        /// </summary>
        /// <param name="aim">目标</param>
        /// <param name="defaultValue">默认值</param>
        public static bool ToBool(this object aim, bool defaultValue = false)
        {
            // Only text that bool.TryParse accepts, such as "True" or "false" in any letter case,
            // gives a parsed value; "1" or "yes" gives defaultValue.
            if (aim == null)
            {
                return defaultValue;
            }
            bool result = defaultValue;
            if (bool.TryParse(aim.ToString(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转int，可接受类型string,其他类型保证可用ToString()
        /// </summary>
        /// <param name="aim">目标</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>成功返回int类型，失败返回defaultValue默认值</returns>
        public static int ToInt(this object aim, int defaultValue = 0)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            int result = defaultValue;
            var str = aim.ToString();
            // Text without a dot goes to int.TryParse, which rejects exponent forms like "1e3" and
            // values past the int range such as "3000000000", giving defaultValue. Parsing uses
            // the current culture.
            if (str.Contains("."))
            {
                // Text with a dot is parsed as double and then rounded by Convert.ToInt32 using
                // banker's rounding, e.g. "2.5" gives 2 and "3.5" gives 4. Unparseable text such
                // as "a.b" and values beyond the int range give defaultValue.
                double d;
                // The bounds keep Convert.ToInt32 from throwing. -2147483648.5 rounds to even at
                // -2147483648 and is allowed, while 2147483647.5 would round to 2147483648 and is
                // excluded.
                if (double.TryParse(str, out d) && d >= -2147483648.5 && d < 2147483647.5)
                {
                    return Convert.ToInt32(d);
                }
                return defaultValue;
            }
            if (int.TryParse(str, out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转int，含null保留
        /// </summary>
        /// <param name="aim">目标类型</param>
        public static int? ToInt_(this object aim, int? defaultValue = null)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            // Mirrors ToInt, except that the fallback is a nullable default, so null or
            // unparseable input yields null unless a default is given.
            int result = 0;
            var str = aim.ToString();
            if (str.Contains("."))
            {
                // Same rounding and range rules as ToInt; "a.b" gives the null default.
                double d;
                if (double.TryParse(str, out d) && d >= -2147483648.5 && d < 2147483647.5)
                {
                    return Convert.ToInt32(d);
                }
                return defaultValue;
            }
            if (int.TryParse(str, out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转long，可接受类型string,其他类型保证可用ToString()
        /// </summary>
        /// <param name="aim">目标</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>成功返回long类型，失败返回defaultValue默认值</returns>
        public static long ToLong(this object aim, long defaultValue = 0L)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            long result = defaultValue;
            var str = aim.ToString();
            if (str.Contains("."))
            {
                // Dotted text rounds half to even through double, so integers above 2^53 can lose
                // precision; unparseable and out-of-range values give defaultValue.
                double d;
                // The bounds are -2^63 inclusive and 2^63 exclusive, the range Convert.ToInt64
                // accepts after rounding, so "9.3e18" gives defaultValue instead of throwing.
                if (double.TryParse(str, out d) && d >= -9223372036854775808.0 && d < 9223372036854775808.0)
                {
                    return Convert.ToInt64(d);
                }
                return defaultValue;
            }
            // Undotted text must fit a long exactly; "9223372036854775808" fails and yields
            // defaultValue.
            if (long.TryParse(str, out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转long，含null保留
        /// </summary>
        /// <param name="aim">目标类型</param>
        public static long? ToLong_(this object aim, long? defaultValue = null)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            long result = 0L;
            var str = aim.ToString();
            if (str.Contains("."))
            {
                // Same rule as ToLong: dotted text rounds through double, and unparseable dotted
                // text gives the null default.
                double d;
                if (double.TryParse(str, out d) && d >= -9223372036854775808.0 && d < 9223372036854775808.0)
                {
                    return Convert.ToInt64(d);
                }
                return defaultValue;
            }
            // As in ToLong, undotted text that long.TryParse rejects returns the nullable default,
            // which is null unless one is given.
            if (long.TryParse(str, out result))
            {
                return result;
            }
            return defaultValue;

        }

        /// <summary>
        /// object转double，可接受类型string,其他类型保证可用ToString()
        /// </summary>
        /// <param name="aim">目标</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>成功返回double类型，失败返回defaultValue默认值</returns>
        public static double ToDouble(this object aim, double defaultValue = 0)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            double result = defaultValue;
            // double.TryParse accepts exponent notation, so "1e3" gives 1000; the text is read in
            // the current culture.
            if (double.TryParse(aim.ToString(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转double，含null保留
        /// </summary>
        /// <param name="aim">目标类型</param>
        public static double? ToDouble_(this object aim, double? defaultValue = null)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            double result = 0d;
            if (double.TryParse(aim.ToString(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转double,按指定位数保留小数
        /// </summary>
        /// <param name="aim">目标</param>
        /// <param name="digits">保留小数位数,四舍五入；注意使用场景，一般计算可保留6位，显示保留2位</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>成功返回double类型，目标为null返回defaultValue默认值</returns>
        public static double ToDouble(this object aim, int digits, double defaultValue = 0)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            // defaultValue applies only to null; a non-null value that does not parse becomes 0
            // before rounding. Math.Round rounds half to even, so 0.125 with 2 digits gives 0.12,
            // and a digits value outside 0 to 15 throws ArgumentOutOfRangeException.
            return Math.Round(aim.ToDouble(0d), digits);
        }

        /// <summary>
        /// object转double，含null保留
        /// </summary>
        /// <param name="aim">目标类型</param>
        /// <param name="digits">保留小数位数,四舍五入；注意使用场景，一般计算可保留6位，显示保留2位</param>
        public static double? ToDouble_(this object aim, int digits, double? defaultValue = null)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            // As in the non-nullable overload, unparseable non-null input gives 0 rather than the
            // null default, so null comes back only for a null aim.
            return Math.Round(aim.ToDouble(0d), digits);
        }


        /// <summary>
        /// string转Decimal
        /// </summary>
        /// <param name="aim">目标值</param>
        /// <param name="digits">保留小数位数(不参与转换)</param>
        /// <param name="defaultValue">转换失败默认值</param>
        /// <returns>如果传入值为null，转换失败则返回默认值defaultValue否则返回转换结果</returns>
        public static decimal ToDecimal(this string aim, int digits = 2, decimal defaultValue = 0)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            decimal result = defaultValue;
            // All decimal places are kept whatever digits is, so "1.2345" parses to 1.2345; the
            // text is read in the current culture.
            if (decimal.TryParse(aim.ToString(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// object转string
        /// </summary>
        /// <param name="aim">目标值</param>
        /// <param name="defaultValue">默认值</param>
        public static string To_String(this object aim, string defaultValue = "")
        {
            if (aim == null)
            {
                return defaultValue;
            }
            // Only null maps to defaultValue, and an empty string is returned as it is.
            // SystemHelper relies on this to give configuration lookups their fallback.
            return aim.ToString();
        }

        /// <summary>
        /// object转DateTime
        /// </summary>
        /// <param name="aim">目标值</param>
        /// <param name="defaultValue">转换失败默认值</param>
        /// <returns>如果传入值为null，转换失败则返回默认值defaultValue否则返回转换结果</returns>
        public static DateTime ToDateTime(this object aim, DateTime defaultValue)
        {
            if (aim == null)
            {
                return defaultValue;
            }
            DateTime result = defaultValue;
            // DateTime.TryParse reads the text in the current culture, so a value that is already
            // a DateTime makes a round trip through its own ToString text.
            if (DateTime.TryParse(aim.ToString(), out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// string转泛型Enum枚举
        /// </summary>
        /// <typeparam name="T">Enum枚举</typeparam>
        /// <param name="aim">具有枚举键值的目标值</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>无法转换返回默认值</returns>
        public static T ToEnum<T>(this string aim, T defaultValue) where T : struct
        {
            if (aim == null)
            {
                return defaultValue;
            }
            T result = defaultValue;
            // Enum.TryParse matches member names case-sensitively and also accepts numeric text,
            // including numbers with no named member such as "99". If T is not an enum type, it
            // throws ArgumentException.
            if (Enum.TryParse<T>(aim, out result))
            {
                return result;
            }
            return defaultValue;
        }

        #endregion

        #region 集合转换,可用于对象集合、泛型集合转换

        /// <summary>
        /// 泛型集合转DataTable(暂支持对象)
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> aim)
        {
            IEnumerable<T> srcdata = aim;
            DataTable dt = new DataTable();
            PropertyInfo[] propertys = null;
            foreach (T i in srcdata)
            {
                // Columns are built once, from the first element's runtime type, and every later
                // element must be non-null and of that type for p.GetValue to read it. An empty
                // sequence gives a table with no columns and no rows.
                if (dt.Columns.Count == 0)
                {
                    propertys = i.GetType().GetProperties();
                    foreach (PropertyInfo p in propertys)
                    {
                        //获取泛型类型定义,如果为null或者不等于泛型Nullable类型则返回请求的泛型类型
                        Type colType = p.PropertyType;
                        if (colType.IsGenericType && colType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            // A DataColumn cannot take Nullable<T> as its type, so an int?
                            // property becomes an int column, and its null values are stored as
                            // DBNull below.
                            colType = colType.GetGenericArguments()[0];
                        }
                        dt.Columns.Add(p.Name, colType);
                    }
                }
                DataRow row = dt.NewRow();
                foreach (PropertyInfo p in propertys)
                {
                    row[p.Name] = p.GetValue(i, null) ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            // AcceptChanges marks the added rows Unchanged, so the table does not report them as
            // pending inserts.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// DataTable转泛型集合
        /// </summary>
        public static List<T> ToList<T>(this DataTable aim) where T : class,new()
        {
            List<T> dlist = new List<T>();
            Type t = typeof(T);
            List<PropertyInfo> propertys = new List<PropertyInfo>();
            // Only properties with a matching column are set; the others keep the value the
            // parameterless constructor gave them.
            foreach (PropertyInfo p in t.GetProperties())
            {
                //当列名存在时再进行赋值
                if (aim.Columns.IndexOf(p.Name) != -1)
                {
                    propertys.Add(p);
                }
            }
            foreach (DataRow dr in aim.Rows)
            {
                T info = new T();
                foreach (PropertyInfo p in propertys)
                {
                    // DBNull cells are skipped, leaving the property's default. Other cell values
                    // are assigned as they come from the row without any conversion, so each
                    // matched property must be writable and its type must accept the column's
                    // value type.
                    if (dr[p.Name] != DBNull.Value)
                    {
                        p.SetValue(info, dr[p.Name], null);
                    }
                }
                dlist.Add(info);
            }
            return dlist;
        }

        #endregion

        #region 分页--LINQ解析分页查询

        /// <summary>
        /// IQueryable分页方法
        /// </summary>
        ///<param name="aim">IQueryable类型</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">页长</param>
        /// <param name="totalCount">总数量</param>
        /// <typeparam name="T">泛型类型</typeparam>
        public static IQueryable<T> ListPage<T>(this IQueryable<T> aim, int pageIndex, int pageSize, ref int totalCount)
        {
            // pageIndex is zero-based, so pageIndex 2 with pageSize 10 skips 20 items and takes
            // items 21 to 30. The count runs as a separate query on the full source before paging.
            totalCount = aim.Count();
            return aim.Skip(pageIndex * pageSize).Take(pageSize);
        }

        /// <summary>
        /// IEnumerable分页方法
        /// </summary>
        ///<param name="aim">IEnumerable类型</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">页长</param>
        /// <param name="totalCount">总数量</param>
        /// <typeparam name="T">泛型类型</typeparam>
        public static IEnumerable<T> ListPage<T>(this IEnumerable<T> aim, int pageIndex, int pageSize, ref int totalCount)
        {
            // Count walks the whole source unless it is a collection, and the returned page is
            // deferred, so the source is walked again when the page is read.
            totalCount = aim.Count();
            return aim.Skip(pageIndex * pageSize).Take(pageSize);
        }

        /// <summary>
        /// DataTable分页方法
        /// </summary>
        ///<param name="aim">DataTable类型</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">页长</param>
        /// <param name="totalCount">总数量</param>
        public static DataTable GetPagedTable(this DataTable aim, int pageIndex, int pageSize, ref int totalCount)
        {
            totalCount = aim.Rows.Count;
            // Copy followed by Clear leaves an empty table with the same columns, ready to receive
            // the page.
            DataTable table = aim.Copy();
            table.Clear();
            int minRow = pageIndex * pageSize;
            int maxRow = (pageIndex + 1) * pageSize;
            // With 25 rows, pageIndex 2 and pageSize 10, minRow is 20 and maxRow 30 is cut to 25,
            // so rows 20 to 24 are copied. pageIndex 3 gives minRow 30 and an empty table.
            if (minRow >= aim.Rows.Count)
            {
                return table;
            }
            if (maxRow > aim.Rows.Count)
            {
                maxRow = aim.Rows.Count;
            }
            for (int i = minRow; i <= maxRow - 1; i++)
            {
                DataRow row = table.NewRow();
                DataRow row2 = aim.Rows[i];
                foreach (DataColumn column in aim.Columns)
                {
                    // Values are copied column by column into new rows of the copied table, so the
                    // source table's rows stay where they are.
                    row[column.ColumnName] = row2[column.ColumnName];
                }
                table.Rows.Add(row);
            }
            return table;
        }

        #endregion

        #region 根据linq动态组合查询lambda,运算符Or\And

        /// <summary>
        /// 关系型or动态lambda
        /// </summary>
        /// <typeparam name="T">集合类型</typeparam>
        /// <param name="aim">判断方法</param>
        /// <param name="expr">判断表达式</param>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> aim, Expression<Func<T, bool>> expr)
        {
            // Invoke applies expr to aim's own parameters, so the combined lambda keeps a single
            // parameter list. For example, (p => p.A > 1).Or(q => q.B) becomes p => (p.A > 1) |
            // Invoke(q => q.B, p).
            var invokedExpr = Expression.Invoke(expr, aim.Parameters.Cast<Expression>());
            // Expression.Or on bool operands is a logical or that evaluates both sides rather than
            // short-circuiting.
            return Expression.Lambda<Func<T, bool>>(Expression.Or(aim.Body, invokedExpr), aim.Parameters);
        }

        /// <summary>
        /// 关系型and动态lambda
        /// </summary>
        /// <typeparam name="T">集合类型</typeparam>
        /// <param name="aim">判断方法</param>
        /// <param name="expr">判断表达式</param>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> aim, Expression<Func<T, bool>> expr)
        {
            var invokedExpr = Expression.Invoke(expr, aim.Parameters.Cast<Expression>());
            // Expression.And likewise evaluates both sides, combining them as a logical and
            // without short-circuiting.
            return Expression.Lambda<Func<T, bool>>(Expression.And(aim.Body, invokedExpr), aim.Parameters);
        }

        #endregion

        #region long类型时间戳处理----可用于处理时间戳

        /// <summary>
        /// DateTime转换为Unix时间戳
        /// </summary>
        /// <param name="aim">目标DateTime</param>
        public static long ToTimestamp(this DateTime aim)
        {
            return DateTimeHelper.ConvertTimestamp(aim);
        }

        /// <summary>
        /// 时间戳转换为DateTime时间
        /// </summary>
        /// <param name="aim">目标时间戳</param>
        public static DateTime ToDateTime(this long aim)
        {
            return DateTimeHelper.ConvertDateTime(aim);
        }

        /// <summary>
        /// 时间戳转换为格式时间
        /// </summary>
        /// <param name="aim">目标时间戳</param>
        /// <param name="format">DateTime格式化format格式</param>
        public static string ToTimeFormat(this long aim, string format = "")
        {
            // An empty format gives the general date and time pattern, the same text as
            // ToString().
            return aim.ToDateTime().ToString(format);
        }

        #endregion

        #region object处理系列扩展方法

        /// <summary>
        /// 判断为null
        /// </summary>
        /// <param name="aim">object目标类型</param>
        public static bool IsNull(this object aim)
        {
            return aim == null;
        }

        /// <summary>
        /// 判断IEnumerable为null或没有元素
        /// </summary>
        /// <param name="aim">IEnumerable目标类型</param>
        public static bool IsNull<T>(this IEnumerable<T> aim)
        {
            if (aim == null)
            {
                return true;
            }
            // Count() walks the whole sequence unless it is a collection, so a lazy source is
            // fully enumerated just to test whether it has elements.
            if (aim.Count() == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断字符串为空或全是空格
        /// </summary>
        /// <param name="aim">目标值</param>
        public static bool IsNull(this string aim)
        {
            // For a string argument the compiler picks this overload over the object and
            // IEnumerable ones, so whitespace such as "  " counts as null here.
            return string.IsNullOrWhiteSpace(aim);
        }

        #endregion

        #region string类型转换----可用于对字符串替换转义的处理

        /// <summary>
        /// 把全角转成半角
        /// </summary>
        /// <param name="aim">数据转换源</param>
        public static string ConvertSemiangle(this string aim)
        {
            // These wrappers pass straight through to StringHelper, so their behaviour, including
            // on null input, is that of the StringHelper methods.
            return StringHelper.ConvertSemiangle(aim);
        }

        /// <summary>
        /// 转换成全角
        /// </summary>
        public static string ConvertHolomorph(this string aim)
        {
            return StringHelper.ConvertHolomorph(aim);
        }

        /// <summary>
        /// HTML转换成文本格式
        /// </summary>
        /// <param name="aim">数据转换源</param>
        /// <returns>文本</returns>
        public static string ConvertText(this string aim)
        {
            return StringHelper.ConvertText(aim);
        }

        /// <summary>
        /// 去除空格/换行/制表符等
        /// </summary>
        /// <param name="aim">转换目标</param>
        /// <returns>替换完成后的文本</returns>
        public static string FilterSpace(this string aim)
        {
            return StringHelper.FilterSpace(aim);
        }

        /// <summary>
        /// 转义转换[把文本转换成HTML格式]
        /// </summary>
        /// <param name="aim">转换目标</param>
        /// <returns>替换完成后的字符串</returns>
        public static string ConvertHtmlCode(this string aim)
        {
            return StringHelper.ConvertHtmlCode(aim);
        }

        /// <summary>
        /// 还原HTML代码为文本格式
        /// </summary>
        /// <param name="aim">要还原的字符串</param>
        /// <returns>正常文本</returns>
        public static string ConvertHtmlFormat(this string aim)
        {
            return StringHelper.ConvertHtmlFormat(aim);
        }

        /// <summary>
        /// 检查字符串是否包含指定字符串，不允许为空元素字符
        /// </summary>
        /// <param name="aim">主体字符串</param>
        /// <param name="IsCaseSensitive">是否区分大小写 ,默认false</param>
        /// <param name="arr">字符数组</param>
        /// <returns>bool</returns>
        public static bool IsContains(this string aim, bool IsCaseSensitive = false, params string[] arr)
        {
            // Because IsCaseSensitive comes before the params array, callers must pass the flag in
            // order to supply any strings, as in s.IsContains(false, "a", "b").
            return StringHelper.IsContains(aim, IsCaseSensitive, arr);
        }

        /// <summary>
        /// MD5 字符串加密
        /// </summary>
        /// <param name="aim">摘要</param>
        public static string GetMD5Hash(this string aim)
        {
            return StringHelper.GetMD5Hash(aim);
        }

        /// <summary>
        /// SHA1 字符串加密
        /// </summary>
        /// <param name="aim">摘要</param>
        public static string GetSHA1Hash(this string aim)
        {
            return StringHelper.GetSHA1Hash(aim);
        }

        /// <summary>
        /// 截取字符串方法 可适合多种字符
        /// </summary>
        /// <param name="aim">预处理字符串</param>
        /// <param name="startIndex">开始位置</param>
        /// <param name="length">长度</param>
        /// <param name="ellipsis">末位是否"..."</param>
        public static string CutString(this string aim, int startIndex, Int32? length = null, bool ellipsis = false)
        {
            // The overload is chosen by argument types: CutString(0, 5) binds here, while
            // CutString(5, true) binds to the two-argument overload below.
            return StringHelper.CutString(aim, startIndex, length, ellipsis);
        }

        /// <summary>
        /// 截取字符串方法 可适合多种字符
        /// </summary>
        /// <param name="aim">预处理字符串</param>
        /// <param name="length">长度</param>
        /// <param name="ellipsis">末位是否"..."</param>
        public static string CutString(this string aim, int length, bool ellipsis)
        {
            return StringHelper.CutString(aim, length, ellipsis);
        }

        #endregion
    }
}
