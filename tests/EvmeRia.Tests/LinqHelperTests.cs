/*
 * Runs the generic LinqHelper against bsp_Brands through a DataContext whose mapping comes from
 * the attributes on Brand. The test first clears this site's rows with a raw command, so it starts
 * empty whatever earlier runs left. It then adds, counts, pages, updates and deletes with
 * expression predicates, and commits two adds in a transaction. Last, it reads back through a
 * second helper to show that the changes reached the table.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using ALRITRA.ClassLibrary;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>LinqHelper on the SQL Server stand-in, through a context mapped by its caller.</summary>
    public class LinqHelperTests
    {
        /// <summary>
        /// The site id keeps this test's rows apart from other rows in the same table.
        /// </summary>
        private const int Site = 624;

        [Table(Name = "bsp_Brands")]
        public class Brand
        {
            /// <summary>
            /// The database fills BrandId on insert, which is why the test looks the row up again
            /// with Get to learn its id.
            /// </summary>
            [Column(IsPrimaryKey = true, IsDbGenerated = true)]
            public int BrandId { get; set; }
            [Column]
            public int? SiteID { get; set; }
            [Column]
            public string Title { get; set; }
            /// <summary>
            /// The Column attributes give no Name, so each property name must equal its column name
            /// exactly.
            /// </summary>
            [Column]
            public int? DisplyOrder { get; set; }
        }

        public class Shop : DataContext
        {
            /// <summary>
            /// AttributeMappingSource takes the table and column mapping from the Table and Column
            /// attributes.
            /// </summary>
            public Shop() : base(ConfigHelper.GetRDBSConfig().RDBSConnectString, new AttributeMappingSource())
            {
            }
        }

        private static string[] Titles(IEnumerable<Brand> brands)
        {
            return brands.Select(b => b.Title).ToArray();
        }

        [Fact]
        public void AddsPagesUpdatesDeletesAndCommits()
        {
            LinqHelper<Shop> helper = new LinqHelper<Shop>();
            helper.ExecuteCommand("delete from bsp_Brands where SiteID = {0}", Site);
            helper.Add(new Brand { SiteID = Site, Title = "a", DisplyOrder = 3 });
            helper.Add(new List<Brand>
            {
                new Brand { SiteID = Site, Title = "b", DisplyOrder = 1 },
                new Brand { SiteID = Site, Title = "c", DisplyOrder = 4 },
                new Brand { SiteID = Site, Title = "d", DisplyOrder = 2 }
            });
            Assert.Equal(4, helper.GetCount<Brand>(b => b.SiteID == Site));
            // The orders are a3, b1, c4 and d2. Descending (true) gives c, a, d, b, so page 2 of
            // size 2 is d and b.
            Assert.Equal(new[] { "d", "b" }, Titles(helper.GetList<Brand, int?>(2, 2, b => b.SiteID == Site, b => b.DisplyOrder, true)));
            // Ascending (false) with no paging gives b1, d2, a3, c4.
            Assert.Equal(new[] { "b", "d", "a", "c" }, Titles(helper.GetList<Brand, int?>(b => b.SiteID == Site, b => b.DisplyOrder, false)));

            Brand a = helper.Get<Brand>(b => b.SiteID == Site && b.Title == "a");
            Assert.True(helper.Update(new Brand { BrandId = a.BrandId, SiteID = Site, Title = "a2", DisplyOrder = 9 }, b => b.BrandId == a.BrandId));
            // Update returns false when the predicate matches no row.
            Assert.False(helper.Update(new Brand { BrandId = -1, SiteID = Site, Title = "x" }, b => b.BrandId == -1));
            // b (1) and d (2) are removed. a was renumbered to 9, so it stays.
            Assert.Equal(2, helper.Delete<Brand>(b => b.SiteID == Site && b.DisplyOrder < 3));
            Assert.Equal(0, helper.Delete<Brand>(b => b.SiteID == Site && b.Title == "b"));
            Assert.Null(helper.Get<Brand>(b => b.SiteID == Site && b.Title == "b"));

            // e and f are added inside the transaction and only count as stored after
            // CommitTransaction.
            helper.BeginTransaction();
            helper.Add(new Brand { SiteID = Site, Title = "e", DisplyOrder = 5 });
            helper.Add(new Brand { SiteID = Site, Title = "f", DisplyOrder = 6 });
            helper.CommitTransaction();
            // Logo is not mapped on Brand, so it is set with raw SQL. The count returned is the
            // rows changed: c, e, f and a2.
            Assert.Equal(4, helper.ExecuteCommand("update bsp_Brands set Logo = {0} where SiteID = {1}", "logo.png", Site));

            LinqHelper<Shop> fresh = new LinqHelper<Shop>();
            // A new helper means a new context with no entities held from earlier calls. Ordered
            // by DisplyOrder, the rows are c4, e5, f6, a2 9.
            Assert.Equal(new[] { "c", "e", "f", "a2" }, Titles(fresh.ExecuteQuery<Brand>("select * from bsp_Brands where SiteID = {0} and Logo = {1} order by DisplyOrder", Site, "logo.png")));
        }
    }
}
