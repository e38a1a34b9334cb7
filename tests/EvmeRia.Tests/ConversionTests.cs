/*
 * Checks the helper library. It covers extension conversions with fallbacks, list and table
 * conversion with paging, expression combinators and regex validators. It also covers object and
 * JSON conversion, string utilities and hashes, random values, record codes with the routes
 * derived from them, and the labels for stored status codes. Besides successful conversions, most
 * checks pin down what happens on bad input: a default, null, an empty string or an unknown-value
 * label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using ALRITRA.ClassLibrary;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Conversions, validation, strings, JSON, random values, record codes and status labels.</summary>
    public class ConversionTests
    {
        /// <summary>
        /// A small row type with a nullable decimal, used to see how missing values travel through
        /// tables, object conversion and JSON.
        /// </summary>
        public class Line
        {
            public string Sku { get; set; }
            public int Qty { get; set; }
            public decimal? Price { get; set; }
        }

        [Fact]
        public void ConvertsValuesOrFallsBackToTheDefault()
        {
            // Bad text, null and a dotted number all fall back to the given default, here 7 or 3.
            Assert.Equal(new[] { 42, 7, 3, 7 }, new[] { "42".ToInt(), "4x".ToInt(7), ((object)null).ToInt(3), "a.b".ToInt(7) });
            // ToLong_ returns a nullable long: 9000000000 is past the int range yet parses, and
            // "x" gives null rather than a default.
            Assert.Equal(new long?[] { 9000000000L, null }, new[] { "9000000000".ToLong_(), "x".ToLong_() });
            // The argument is the number of decimals kept, so 3.14159 becomes 3.14.
            Assert.Equal(3.14, "3.14159".ToDouble(2));
            Assert.Equal(12.50m, "12.50".ToDecimal());
            Assert.True("True".ToBool());
            // Only boolean text counts as true, so "yes" converts to false.
            Assert.False("yes".ToBool());
            Assert.Equal(new DateTime(2024, 5, 6), "2024-05-06".ToDateTime(DateTime.MinValue));
            Assert.Equal(DateTime.MinValue, "not a date".ToDateTime(DateTime.MinValue));
            Assert.Equal(DayOfWeek.Friday, "Friday".ToEnum(DayOfWeek.Monday));
            Assert.Equal(DayOfWeek.Monday, "Someday".ToEnum(DayOfWeek.Monday));
            Assert.Equal("-", ((object)null).To_String("-"));
            // IsNull covers whitespace-only strings and empty arrays alike.
            Assert.True("  ".IsNull());
            Assert.True(new int[0].IsNull());
        }

        [Fact]
        public void TurnsListsIntoTablesAndPagesThem()
        {
            List<Line> lines = new List<Line> { new Line { Sku = "A1", Qty = 3, Price = 9.5m }, new Line { Sku = "B2", Qty = 1 }, new Line { Sku = "C3", Qty = 2, Price = 1m } };
            // The nullable Price becomes a decimal column, and B2's missing price is stored as
            // DBNull.
            DataTable table = lines.ToDataTable();
            Assert.Equal(typeof(decimal), table.Columns["Price"].DataType);
            Assert.Equal(DBNull.Value, table.Rows[1]["Price"]);
            List<Line> back = table.ToList<Line>();
            // Back in the list, DBNull becomes a null Price, which prints as nothing, giving
            // "B2:1:".
            Assert.Equal(new[] { "A1:3:9.5", "B2:1:", "C3:2:1" }, back.Select(l => l.Sku + ":" + l.Qty + ":" + l.Price));

            int total = 0;
            // The page index here is zero-based and the size comes second. So (1, 2) skips A1 and
            // B2 and returns C3, while total gets the full count of 3.
            Assert.Equal(new[] { "C3" }, lines.ListPage(1, 2, ref total).Select(l => l.Sku));
            Assert.Equal(3, total);
            Assert.Equal(new[] { "A1", "B2" }, lines.AsQueryable().ListPage(0, 2, ref total).Select(l => l.Sku));
            DataTable page = table.GetPagedTable(1, 2, ref total);
            Assert.Equal("C3", page.Rows.Cast<DataRow>().Single()["Sku"]);
            // A page past the end yields an empty table.
            Assert.Empty(table.GetPagedTable(5, 2, ref total).Rows);

            Expression<Func<Line, bool>> many = l => l.Qty > 2;
            // Or keeps A1 (Qty 3) and B2 (no price). And keeps only A1, the one line with Qty
            // above 2 and Price above 5.
            Assert.Equal(new[] { "A1", "B2" }, lines.Where(many.Or(l => l.Price == null).Compile()).Select(l => l.Sku));
            Assert.Equal(new[] { "A1" }, lines.Where(many.And(l => l.Price > 5).Compile()).Select(l => l.Sku));
        }

        [Fact]
        public void PatternsAcceptTheirFormatsOnly()
        {
            Assert.True(RegexHelper.IsMatchMail("buyer.one@shop.example"));
            Assert.False(RegexHelper.IsMatchMail("buyer@shop"));
            Assert.True(RegexHelper.IsMatchMobilePhone("13812345678"));
            // Mobile numbers are checked on their leading digits as well as length: 138... passes
            // and 128... fails.
            Assert.False(RegexHelper.IsMatchMobilePhone("12812345678"));
            Assert.True(RegexHelper.IsMatchTelephone("010-12345678"));
            Assert.True(RegexHelper.IsMatchUrl("http://shop.example/p?id=3"));
            Assert.True(RegexHelper.IsMatchIp("192.168.1.254"));
            Assert.False(RegexHelper.IsMatchIp("256.1.1.1"));
            // Age is accepted at 120 and rejected at 130. A space fails the password pattern, and
            // a leading digit fails the account pattern.
            Assert.True(RegexHelper.IsMatchAge("120"));
            Assert.False(RegexHelper.IsMatchAge("130"));
            Assert.True(RegexHelper.IsMatchPassword("p@ss_w0rd!"));
            Assert.False(RegexHelper.IsMatchPassword("pass word"));
            Assert.True(RegexHelper.IsMatchAccount("shop_01"));
            Assert.False(RegexHelper.IsMatchAccount("1shop"));
            Assert.True(RegexHelper.IsMatchHanzi("订单"));
            // Hanzi needs every character to be Chinese, so one digit fails it, and IsMatchInt
            // accepts leading zeros.
            Assert.False(RegexHelper.IsMatchHanzi("订单1"));
            Assert.True(RegexHelper.IsMatchInt("0042"));
            Assert.True(RegexHelper.IsMatchFloat("-3.5"));
            Assert.False(RegexHelper.IsMatchFloat("x3"));
            // Match returns the first hit, which is 138 from the phone number. Matches honours the
            // options, so IgnoreCase finds both A1 and b2.
            Assert.Equal("138", RegexHelper.Match("tel 13812345678", @"1\d\d").Value);
            Assert.Equal(2, RegexHelper.Matches("A1 b2", @"[a-z]\d", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Count);
        }

        [Fact]
        public void ConvertsObjectsReadsSettingsAndJson()
        {
            // ConvertObject falls back to 0 for a non-nullable int but to null for int?. It reads
            // enums by name and treats an empty string as null for a nullable enum.
            Assert.Equal(42, SystemHelper.ConvertObject("42", typeof(int)));
            Assert.Equal(0, SystemHelper.ConvertObject("abc", typeof(int)));
            Assert.Null(SystemHelper.ConvertObject("abc", typeof(int?)));
            Assert.Equal(DayOfWeek.Friday, SystemHelper.ConvertObject("Friday", typeof(DayOfWeek)));
            Assert.Null(SystemHelper.ConvertObject("", typeof(DayOfWeek?)));
            // An anonymous object converts by property name: the text "3" becomes Qty and the
            // double 2.5 becomes the decimal Price.
            Line copy = (Line)SystemHelper.ConvertObject(new { Sku = "A1", Qty = "3", Price = 2.5 }, typeof(Line));
            Assert.Equal("A1:3:2.5", copy.Sku + ":" + copy.Qty + ":" + copy.Price);
            // Missing config entries return the given default.
            Assert.Equal("none", SystemHelper.GetAppSettings("NoSuchSetting", "none"));
            Assert.Equal("none", SystemHelper.GetConnectionStrings("NoSuchConnection", "none"));

            string json = "{\"errcode\":0,\"data\":{\"name\":\"茶\"}}";
            // GetJsonResult walks the given keys into nested objects and returns numbers as text.
            // It gives an empty string for any key missing at its level.
            Assert.Equal("0", JsonHelper.GetJsonResult(json, "errcode"));
            Assert.Equal("茶", JsonHelper.GetJsonResult(json, "data", "name"));
            Assert.Equal("", JsonHelper.GetJsonResult(json, "errmsg"));
            Assert.Equal("", JsonHelper.GetJsonResult(json, "data", "price"));
            // A JSON round trip keeps an unset Price as null.
            Line line = JsonHelper.JsonToObject<Line>(JsonHelper.ObjectToJson(new Line { Sku = "B2", Qty = 4 }));
            Assert.Equal("B2:4:", line.Sku + ":" + line.Qty + ":" + line.Price);
            // Quotes inside the message are escaped in the errmsg field.
            Assert.Equal("{\"errmsg\":\"bad \\\"sku\\\"\"}", JsonHelper.ErrMsgToJson("bad \"sku\""));
        }

        [Fact]
        public void StringsSplitCutHashAndEncrypt()
        {
            Assert.Equal(new[] { "a", "b", "c" }, StringHelper.SplitString("a,b,c"));
            // The separator may be more than one character.
            Assert.Equal(new[] { "a", "b" }, StringHelper.SplitString("aXYb", "XY"));
            // A length past the end is cut down, so from index 1 of "abc" only "bc" remains.
            Assert.Equal("bc", StringHelper.SubString("abc", 1, 5));
            Assert.Equal("order", StringHelper.Trim("#order#", "#"));
            Assert.Equal("list", StringHelper.TrimStart("/list", "/"));
            // The text has three dashes, so the count is 3, and IndexOf's expected 3 is where the
            // second dash sits.
            Assert.Equal(3, StringHelper.GetCharCount("a-b-c-d", '-'));
            Assert.Equal(3, StringHelper.IndexOf("a-b-c-d", 2));
            // Digests come out as upper-case hex.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", "abc".GetMD5Hash());
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", "abc".GetSHA1Hash());
            // The round trip keeps a space and Chinese characters intact.
            string sealedText = StringHelper.RC2Encrypt("王 小明", "key");
            Assert.Equal("王 小明", StringHelper.RC2Decrypt(sealedText, "key", " "));
        }

        [Fact]
        public void RandomValuesCodesAndTheirRoutes()
        {
            RandomHelper random = new RandomHelper();
            // A second argument of 0 gives digits only, while a string argument supplies the
            // character set.
            Assert.Matches("^[0-9]{6}$", random.GetRandomString(6, 0));
            Assert.Matches("^[xyz]{5}$", random.GetRandomString(5, "xyz"));
            // The upper bound is excluded, so 3 to 5 yields 3 or 4.
            Assert.InRange(random.GetRandomInt(3, 5), 3, 4);
            Assert.Matches("^[0-9a-f]{32}$", random.GetGuid(false));
            int[] cards = { 1, 2, 3, 4, 5 };
            // GetRandomArray shuffles in place, and sorting shows that no element is lost or
            // added.
            random.GetRandomArray(cards);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, cards.OrderBy(c => c));

            // A record code is the site id padded to eight digits, an underscore, the current
            // year, 13 digits and 4 upper-case letters or digits.
            string code = CodeHelper.GetCode(601, new Random());
            Assert.Matches("^00000601_" + DateTime.Now.Year + @"\d{13}[0-9A-Z]{4}$", code);
            // Table suffixes follow the site in the code: sites 601 and 603 give _01, 602 gives
            // _00, and text that is not a code also gives _00. The database suffix is the code's
            // year.
            Assert.Equal("_01", GeneralRoute.GetTableNum(code));
            Assert.Equal("bsp_Users_00", GeneralRoute.GetTableName(CodeHelper.GetCode(602, new Random()), "bsp_Users"));
            Assert.Equal("_" + DateTime.Now.Year, GeneralRoute.GetDataBaseNum(code));
            Assert.Equal("ShoppingOrder_" + DateTime.Now.Year, GeneralRoute.GetDataBaseName(code, "ShoppingOrder"));
            Assert.Equal("_01", GeneralRoute.GetTableNumBySiteId(603));
            Assert.Equal("_00", GeneralRoute.GetTableNum("not-a-code"));
        }

        [Fact]
        public void LabelsNameTheValuesTheDatabaseStores()
        {
            // Each label helper maps stored numbers to display text and anything unlisted to an
            // unknown-status or unknown-type label. Here 170 is the line state the cart exchange
            // test writes.
            Assert.Equal(new[] { "已完成(交易完成)", "退货中", "换货中", "取消", "未知状态" }, new[] { 140, 160, 170, 200, 5 }.Select(OrderStateText.GetText));
            Assert.Equal(new[] { "通过销售商品赚取佣金", "提现", "未知类型" }, new[] { 10, 100, 1 }.Select(CommissionActionTypeText.GetText));
            Assert.Equal(new[] { "审核中", "使用中", "商家拒绝发放", "未知状态" }, new[] { 0, 1, 11, 4 }.Select(CommissionStatusText.GetText));
            Assert.Equal(new[] { "微信", "银行卡", "未知类型" }, new[] { 10, 30, 1 }.Select(DistriAccoutTypeText.GetText));
            Assert.Equal(new[] { "审核中", "提现失败", "未知状态" }, new[] { 1, 10, 0 }.Select(CommissionCashStateText.GetText));
            Assert.Equal(new[] { "正常", "未知类型" }, new[] { 2, 0 }.Select(DistributorStateText.GetText));
            Assert.Equal(new[] { "新分销商注册", "未知类型" }, new[] { 2, 7 }.Select(DistributorLogTypeText.GetText));
        }
    }
}
