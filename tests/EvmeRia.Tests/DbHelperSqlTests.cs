/*
 * Exercises DbHelperSql directly against bsp_Brands. It covers batch, parameterised and dictionary
 * writes, plain and paged reads, scalar and count queries, a reader, existence checks, a failing
 * batch and the injection check. Each test first deletes the rows for the site numbers it uses, so
 * it can be rerun on the same database.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ALRITRA.ClassLibrary;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>DbHelperSql on the SQL Server stand-in.</summary>
    public class DbHelperSqlTests
    {
        /// <summary>
        /// One helper instance for all tests, built from the configured connection string.
        /// </summary>
        private static readonly DbHelperSql Db = new DbHelperSql(ConfigHelper.GetRDBSConfig().RDBSConnectString);

        /// <summary>
        /// Returns a new parameter object on each call, so each command gets its own.
        /// </summary>
        private static SqlParameter Site(int siteId)
        {
            return new SqlParameter("@site", siteId);
        }

        private static string[] Titles(DataTable table)
        {
            return table.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).ToArray();
        }

        [Fact]
        public void WritesReadsPagesCountsAndLooksUp()
        {
            Db.ExecuteCommand("delete from bsp_Brands where SiteID in (623, 625)");
            // The string-list overload runs all four inserts and returns the summed row count, 4.
            Assert.Equal(4, Db.ExecuteCommand(
                "insert into bsp_Brands (SiteID, Title, DisplyOrder) values (625, 'other site', 5)",
                "insert into bsp_Brands (SiteID, Title, DisplyOrder) values (623, 'one', 1)",
                "insert into bsp_Brands (SiteID, Title, DisplyOrder) values (623, 'two', 2)",
                "insert into bsp_Brands (SiteID, Title, DisplyOrder) values (623, 'three', 3)"));
            Assert.Equal(1, Db.ExecuteCommand("insert into bsp_Brands (SiteID, Title, DisplyOrder) values (@site, @title, 4)", CommandType.Text, Site(623), new SqlParameter("@title", "four")));
            // In the dictionary overload, the first update hits one and two (DisplyOrder 1 and 2)
            // and the second hits the fourth row: 2 + 1 = 3.
            Assert.Equal(3, Db.ExecuteCommand(new Dictionary<string, SqlParameter[]>
            {
                { "update bsp_Brands set Logo = @logo where SiteID = @site and DisplyOrder < 3", new[] { Site(623), new SqlParameter("@logo", "a.png") } },
                { "update bsp_Brands set Title = @title where SiteID = @site and DisplyOrder = 4", new[] { Site(623), new SqlParameter("@title", "four!") } }
            }));

            Assert.Equal(new[] { "one", "two", "three", "four!" }, Titles(Db.ExecuteQuery("select Title from bsp_Brands where SiteID = @site order by DisplyOrder", CommandType.Text, Site(623))));
            // With four rows, (1, 2) in descending order gives two, one, and (1, 3) in ascending
            // order gives only four!. So the first number counts whole pages skipped and the
            // second is the page size.
            Assert.Equal(new[] { "two", "one" }, Titles(Db.ExecuteQuery("bsp_Brands", 1, 2, "DisplyOrder desc", "SiteID = 623")));
            Assert.Equal(new[] { "four!" }, Titles(Db.ExecuteQuery("bsp_Brands", 1, 3, "DisplyOrder", "SiteID = @site", Site(623))));
            Assert.Equal(4, Db.ExecuteScalar("select count(*) from bsp_Brands where SiteID = 623"));
            // Row 4 never got a Logo, and its NULL comes back as null.
            Assert.Null(Db.ExecuteScalar("select Logo from bsp_Brands where SiteID = @site and DisplyOrder = 4", CommandType.Text, Site(623)));
            Assert.Equal(4, Db.TableRowsCount("bsp_Brands", "SiteID = 623"));
            // Only one and two got a.png, so the count is 2.
            Assert.Equal(2, Db.TableRowsCount("bsp_Brands", "SiteID = @site and Logo = 'a.png'", Site(623)));
            // one parameter array for the count and then the page
            SqlParameter[] site623 = { Site(623) };
            Assert.Equal(4, Db.TableRowsCount("bsp_Brands", "SiteID = @site", site623));
            Assert.Equal(new[] { "four!" }, Titles(Db.ExecuteQuery("bsp_Brands", 1, 3, "DisplyOrder", "SiteID = @site", site623)));
            using (SqlDataReader reader = Db.ExecuteReader("select Title from bsp_Brands where SiteID = @site and DisplyOrder = 3", CommandType.Text, Site(623)))
            {
                Assert.True(reader.Read());
                Assert.Equal("three", reader.GetString(0));
            }
            Assert.True(Db.RecordIsExists("select 1 from bsp_Brands where SiteID = 623 and Title = 'two'"));
            Assert.False(Db.RecordIsExists("select 1 from bsp_Brands where SiteID = @site and Title = 'five'", CommandType.Text, Site(623)));
            Assert.True(Db.TableIsExists("bsp_Brands"));
            Assert.False(Db.TableIsExists("bsp_Colours"));
            Assert.True(Db.ColumnIsExists("bsp_Brands", "DisplyOrder"));
            Assert.False(Db.ColumnIsExists("bsp_Brands", "Colour"));
        }

        [Fact]
        public void FailingBatchRollsBackAndInjectionIsFlagged()
        {
            Db.ExecuteCommand("delete from bsp_Brands where SiteID = @site", CommandType.Text, Site(626));
            // The second insert names a table that does not exist and throws a SqlException.
            Assert.ThrowsAny<SqlException>(() => Db.ExecuteCommand(
                "insert into bsp_Brands (SiteID, Title) values (626, 'kept?')",
                "insert into bsp_Colours (SiteID) values (626)"));
            // Zero rows at site 626 shows that the first insert of the failed batch was undone as
            // well.
            Assert.Equal(0, Db.TableRowsCount("bsp_Brands", "SiteID = 626"));

            // A statement separator followed by DROP, and a lone single quote, are both flagged;
            // ordinary text with digits is not.
            Assert.True(Db.DataIsInjection("1; DROP TABLE bsp_Brands"));
            Assert.True(Db.DataIsInjection("O'Brien"));
            Assert.False(Db.DataIsInjection("Summer sale 2024"));
        }
    }
}
