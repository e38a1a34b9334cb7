/*
 * Exercises the product BLL and its child tables on the database. Each test uses its own site id,
 * so one test's rows never enter another's counts or lists. Each test first builds a product with
 * ProductData and saves it with TransAdd, then checks listing, show state, update, deletion or
 * stock against the values NewProduct set. Count queries a sharded table directly to prove that
 * deletion leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>The product catalogue with its SKUs, SKU teams, images, level prices, keywords and stock.</summary>
    public class ProductTests
    {
        private static readonly ProductsBLL Products = ProductsBLL.Instance;

        private static string Titles(List<ProductsModel> list)
        {
            return string.Join(",", list.Select(p => p.Title));
        }

        /// <summary>
        /// The table name is bsp_ plus the given name plus the shard number GeneralRoute picks for
        /// the site; the count covers only that site's rows.
        /// </summary>
        private static int Count(string table, int site)
        {
            return TypeHelper.ObjectToInt(SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,
                "select count(*) from bsp_" + table + GeneralRoute.GetTableNumBySiteId(site) + " where SiteID=" + site));
        }

        [Fact]
        public void ProductIsAddedWithItsSkusImagesAndLevelPrices()
        {
            int site = 321;
            int[] cate = ProductData.AddCategory(site, "鞋" + site, "红");
            AddProductModel run = ProductData.NewProduct(site, "跑鞋", cate[0], cate[1], 0, 0);
            string pc = run.Products.ProductCode, black = run.ProductSkusList[1].SkuCode;
            // TransAdd saves the product with its images, SKUs, SKU teams and level prices, and
            // the following lookups read each part back.
            Assert.Equal(1, Products.TransAdd(run));
            ProductsModel added = Products.GetModel(pc, site);
            // Prices come back with two decimals, so 10 and 20 read as 10.00 and 20.00.
            Assert.Equal("跑鞋 15 10.00-20.00", added.Title + " " + added.StoreAllNumber + " " + added.ShopLowPrice + "-" + added.ShopHighPrice);
            Assert.Equal("红,黑", string.Join(",", run.ProductSkusList.Select(s => ProductSkusTeamBLL.Instance.GetModel(s.SkuCode, site).Single().AttrValueName)));
            Assert.Equal(10, ProductSkusBLL.Instance.GetModel(pc, black, site).StoreNumber);
            // The black SKU's two level prices read back as 18.00 and then 17.00, the order
            // NewProduct listed them.
            Assert.Equal("18.00,17.00", string.Join(",", ProductLevelPriceBLL.Instance.GetModel(black, site).Select(p => p.VipPrice)));
            Assert.Equal("a.jpg,b.jpg", string.Join(",", ProductImagesBLL.Instance.GetProductImagesListByCode(pc, site).Select(i => i.ShowImg)));
        }

        [Fact]
        public void ListsFindByTitleKeywordOrCategoryAndOnlyShownProductsOnSaleAreOnShow()
        {
            int site = 325;
            int[] cate = ProductData.AddCategory(site, "鞋" + site, "红");
            AddProductModel run = ProductData.NewProduct(site, "跑鞋", cate[0], cate[1], 0, 0), ball = ProductData.NewProduct(site, "篮球鞋", cate[0], cate[1], 0, 0);
            string pc = run.Products.ProductCode, pc2 = ball.Products.ProductCode, black = run.ProductSkusList[1].SkuCode;
            // The ball product is stamped one second later, which fixes the orderings below: the
            // newer product sorts first.
            ball.Products.AddTime = run.Products.AddTime.AddSeconds(1);
            Assert.Equal(1, Products.TransAdd(run));
            Assert.Equal(1, Products.TransAdd(ball));

            int count = 0;
            // Page 2 with a page size of 1. count still reports both products, and the single row
            // is the older one because the newer sorts first. The row also carries its SKU codes
            // joined by commas and its category name.
            List<ProductsModel> page = Products.GetModelList(site, "", 0, 0, 2, 1, ref count, 0, 0);
            Assert.Equal(2, count);
            Assert.Equal("跑鞋", page.Single().Title);
            Assert.Equal(run.ProductSkusList[0].SkuCode + "," + black, page.Single().SkuCodeList);
            Assert.Equal("鞋" + site, page.Single().CateName);
            Assert.Equal("篮球鞋", Titles(Products.GetModelList(site, "篮球", cate[0], 0, 1, 10, ref count, 0, 0)));
            // After a keyword is added, the second product can be found by a word that is not in
            // its title.
            Assert.True(ProductKeywordsBLL.Instance.TransAdd(new List<ProductKeywordsModel> { new ProductKeywordsModel { KeywordCode = ProductData.Code(site), SiteID = site, ProductCode = pc2, Keyword = "慢跑", AddTime = DateTime.Now } }));
            Assert.Equal("篮球鞋", Titles(Products.GetModelList(site, "慢跑", 0, 0, 1, 10, ref count, 0, 0)));
            Assert.Equal("跑鞋", Titles(Products.GetHModelList(site, "跑鞋", 0, 0, 1, 10, 0, ref count)));
            Assert.Equal("篮球鞋,跑鞋", string.Join(",", Products.GetList(site, "", cate[0], 0).Rows.Cast<DataRow>().Select(r => r["Title"])));
            // With these arguments only the newer product of the category comes back.
            Assert.Equal("篮球鞋", Titles(Products.GetProductsByCateID(site, cate[0], 0, 1)));

            // Hiding one product takes it off show. Showing it again is not enough once
            // UpdateOutList takes both off sale, so the on-show count is 0 until UpdateUPList puts
            // both back on sale.
            Assert.True(Products.UpdateHide(site, pc));
            Assert.Null(Products.GetOnShowModel(pc, site));
            Assert.True(Products.UpdateShow(site, pc) && Products.UpdateOutList(site, pc + "," + pc2));
            Assert.Equal(0, Products.GetOnShowCount(site));
            Assert.True(Products.UpdateUPList(site, pc + "," + pc2));
            Assert.NotNull(Products.GetOnShowModel(pc, site));
            Assert.Equal(2, Products.GetOnShowCount(site));
        }

        [Fact]
        public void UpdateHandsBackTheImagesItDropsAndDeleteTakesEveryPart()
        {
            int site = 327;
            int[] cate = ProductData.AddCategory(site, "鞋" + site, "红");
            AddProductModel run = ProductData.NewProduct(site, "跑鞋", cate[0], cate[1], 0, 0);
            string pc = run.Products.ProductCode, black = run.ProductSkusList[1].SkuCode;
            Assert.Equal(1, Products.TransAdd(run));
            Assert.True(ProductKeywordsBLL.Instance.TransAdd(new List<ProductKeywordsModel> { new ProductKeywordsModel { KeywordCode = ProductData.Code(site), SiteID = site, ProductCode = pc, Keyword = "慢跑", AddTime = DateTime.Now } }));

            // The ref lists receive the image names that the update drops from the product and
            // from its SKUs.
            List<string> oldImg = new List<string>(), oldSkuImg = new List<string>(), description = new List<string>();
            // The update model is a fresh NewProduct with new SKU codes but the original product
            // code. With UpdateSku set, the old SKUs are replaced: c.jpg takes b.jpg's place, and
            // the old red SKU's red.jpg is handed back.
            AddProductModel update = ProductData.NewProduct(site, "跑鞋2", cate[0], cate[1], 0, 0);
            update.Products.ProductCode = pc;
            update.ProductImagesList.ForEach(i => i.ProductCode = pc);
            update.ProductImagesList[1].ShowImg = "c.jpg";
            update.ProductSkusList.ForEach(s => s.ProductCode = pc);
            update.ProductSkusTeamList[1].AttrValueName = "白";
            update.UpdateSku = true;
            Assert.Equal(1, Products.TransUpdate(update, new Random(), ref oldImg, ref oldSkuImg));
            // oldSkuImg holds one entry per old SKU, so the black SKU, which has no ClassImg, adds
            // an empty string: the trailing comma.
            Assert.Equal("b.jpg|red.jpg,", string.Join(",", oldImg) + "|" + string.Join(",", oldSkuImg));
            Assert.Equal("a.jpg,c.jpg", string.Join(",", ProductImagesBLL.Instance.GetProductImagesListByCode(pc, site).Select(i => i.ShowImg)));
            Assert.Equal("白", ProductSkusTeamBLL.Instance.GetModel(update.ProductSkusList[1].SkuCode, site).Single().AttrValueName);
            // The old black SKU code is gone, because the SKUs were rebuilt under new codes.
            Assert.Null(ProductSkusBLL.Instance.GetModel(pc, black, site));

            // TransDeleteList also removes the keywords; the counts then read all five tables
            // directly to confirm nothing remains for the site.
            Assert.True(Products.TransDeleteList(site, pc, ref oldImg, ref oldSkuImg, ref description));
            Assert.Empty(ProductKeywordsBLL.Instance.GetModelList(site, pc, ""));
            Assert.Equal("0 0 0 0 0", string.Join(" ", new[] { "Products", "ProductSkus", "ProductSkusTeam", "ProductImages", "ProductLevelPrice" }.Select(t => Count(t, site))));
        }

        [Fact]
        public void StockSalesReachTheWarnListAndARefundAboveStockIsRefused()
        {
            int[] cate = ProductData.AddCategory(322, "袜", "红");
            AddProductModel sock = ProductData.NewProduct(322, "棉袜", cate[0], cate[1], 0, 0);
            string pc = sock.Products.ProductCode, red = sock.ProductSkusList[0].SkuCode;
            Assert.Equal(1, Products.TransAdd(sock));
            int count = 0;
            bool over = false;
            Assert.True(Products.TransUpdateAllStore(322, 2, red, pc, 0, true, ref over));
            // A sale of 2 in mode 0 takes the red SKU from 5 to 3 and the product total from 15 to
            // 13, without setting over.
            Assert.Equal("3 13 False", ProductSkusBLL.Instance.GetModel(pc, red, 322).StoreNumber + " " + Products.GetModel(pc, 322).StoreAllNumber + " " + over);
            // 13 is still above the warning stock of 8, so the warn list is empty.
            Assert.Empty(Products.GetWarnList(322, "", 0, 1, 10, ref count));
            // selling down to the product's warning stock (8) puts it on the warn list
            Assert.True(Products.TransUpdateStore(322, 5, pc, true, 0, ref over));
            Assert.Equal("棉袜", Titles(Products.GetWarnList(322, "", 0, 1, 10, ref count)));
            // Mode 2 with quantity 4 exceeds the red SKU's stock of 3, so the call returns false,
            // sets over and leaves both stocks as they were.
            Assert.False(Products.TransUpdateAllStore(322, 4, red, pc, 2, true, ref over));
            Assert.True(over);
            Assert.Equal("3 8", ProductSkusBLL.Instance.GetModel(pc, red, 322).StoreNumber + " " + Products.GetModel(pc, 322).StoreAllNumber);
            over = false;
            // Mode 1 adds stock: 1 takes red from 3 to 4 and the total from 8 to 9.
            Assert.True(Products.TransUpdateAllStore(322, 1, red, pc, 1, true, ref over));
            Assert.Equal("4 9", ProductSkusBLL.Instance.GetModel(pc, red, 322).StoreNumber + " " + Products.GetModel(pc, 322).StoreAllNumber);
            // stock added back as much as is left marks nothing sold out
            int state = Products.GetModel(pc, 322).State;
            Assert.True(Products.TransUpdateStore(322, 9, pc, true, 1, ref over));
            Assert.Equal(state + " 18", Products.GetModel(pc, 322).State + " " + Products.GetModel(pc, 322).StoreAllNumber);
            // TransUpdateSku sums the submitted SKUs into the product stock and widens the price range
            ProductSkusModel black = ProductSkusBLL.Instance.GetModel(pc, sock.ProductSkusList[1].SkuCode, 322);
            black.StoreNumber = 40;
            black.ShopPrice = 50;
            // Black's 40 plus the 4 left on red gives 44, and the SKU prices 10 and 50 give the
            // range 10.00-50.00.
            Assert.Equal(1, ProductSkusBLL.Instance.TransUpdateSku(new List<ProductSkusModel> { black, ProductSkusBLL.Instance.GetModel(pc, red, 322) }, 9, 10, 20, 2));
            Assert.Equal("44 10.00-50.00", Products.GetModel(pc, 322).StoreAllNumber + " " + Products.GetModel(pc, 322).ShopLowPrice + "-" + Products.GetModel(pc, 322).ShopHighPrice);
        }

        [Fact]
        public void DeletingAProductFreesItsAttributeValues()
        {
            int[] cate = ProductData.AddCategory(323, "帽", "红");
            AddProductModel cap = ProductData.NewProduct(323, "棒球帽", cate[0], cate[1], 0, 0);
            Assert.Equal(1, Products.TransAdd(cap));
            bool inUse = false;
            // While a SKU team of the product still uses the attribute, TransDeleteAttr returns 0
            // and sets inUse.
            Assert.Equal(0, AttributesBLL.Instance.TransDeleteAttr(323, cate[1], ref inUse));
            Assert.True(inUse);
            List<string> a = new List<string>(), b = new List<string>(), c = new List<string>();
            // Deleting the product frees the attribute, so the second attempt deletes it and
            // clears inUse.
            Assert.Equal(1, Products.TransDelete(323, cap.Products.ProductCode, ref a, ref b, ref c));
            Assert.Equal(1, AttributesBLL.Instance.TransDeleteAttr(323, cate[1], ref inUse));
            Assert.False(inUse);
            Assert.Null(AttributesBLL.Instance.GetModel(cate[1], 323));
        }
    }
}
