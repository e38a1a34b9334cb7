/*
 * Builds catalogue rows for other tests through the BLL. AddCategory stores a category with one
 * attribute and returns its ids; NewProduct builds an unsaved product model wired to those ids,
 * which the caller saves itself. Every code comes from CodeHelper.GetCode with one shared Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;

namespace EvmeRia.Tests
{
    /// <summary>
    /// Catalogue rows made through the BLL for the catalogue and shipping tests: a category with one
    /// attribute and its values, and a product with two SKUs of that attribute.
    /// </summary>
    public static class ProductData
    {
        /// <summary>
        /// One shared instance, so successive codes come from one sequence rather than from Randoms
        /// created moments apart with the same time-based seed.
        /// </summary>
        private static readonly Random R = new Random();

        public static string Code(int site)
        {
            return CodeHelper.GetCode(site, R);
        }

        /// <summary>Adds a top-level category with attribute 颜色; returns its CateId and AttrId.</summary>
        public static int[] AddCategory(int site, string title, params string[] colours)
        {
            CateGoriesBLL.Instance.TransAdd(new AddCateGoriesModel
            {
                CateGories = new CateGoriesModel { SiteId = site, Title = title },
                AttributeGroups = new AttributeGroupsModel { SiteId = site, Title = "规格" },
                Attributes = new List<AttributesModel> { new AttributesModel { SiteId = site, Title = "颜色" } },
                AttributeValuesList = new List<List<AttributeValuesModel>> { colours.Select(c => new AttributeValuesModel { SiteId = site, AttrValue = c }).ToList() }
            });
            // Finds the category just added by site and title and takes the first row of its model
            // list, which carries both the category id and the attribute id. If that title is
            // already used on the site, it takes whichever category GetCateGories lists first.
            ComCatemodel row = CateGoriesBLL.Instance.GetCateGories(site, title).Select(c => CateGoriesBLL.Instance.GetModelList(c.CateId, site)[0]).First();
            return new[] { row.CateID, row.AttrID };
        }

        /// <summary>A product (stock 15, warning at 8) with SKUs 红 (price 10, stock 5) and 黑 (price 20, stock 10).</summary>
        public static AddProductModel NewProduct(int site, string title, int cate, int attr, int brand, int eid)
        {
            // One timestamp for every row that sets AddTime or ModTime. Products gets only
            // ModTime, so its AddTime is left at the model's default.
            DateTime now = DateTime.Now;
            // The product's SkuCode is the red SKU's code. Each SKU uses its own code as both
            // PCode and SkuCode, and the level-price rows refer to that PCode.
            string pc = Code(site), red = Code(site), black = Code(site);
            // The stock total of 15 equals 5 + 10 from the two SKUs, and the low and high shop
            // prices equal the two SKU prices. The level-price lists follow ProductSkusList order:
            // one entry for red and two user levels for black.
            return new AddProductModel
            {
                Products = new ProductsModel { ProductCode = pc, SiteID = site, Title = title, FirstCateid = cate, SecondCateid = cate, Brandid = brand, EID = eid, ShopLowPrice = 10, ShopHighPrice = 20, MarketPrice = 30, IsShow = true, StoreAllNumber = 15, WarnStore = 8, SkuCode = red, ShowImg = "main.jpg", ModTime = now },
                ProductImagesList = new List<ProductImagesModel> {
                    new ProductImagesModel { PimgCode = Code(site), SiteID = site, ProductCode = pc, ShowImg = "a.jpg", ISMainImg = true, AddTime = now, ModTime = now },
                    new ProductImagesModel { PimgCode = Code(site), SiteID = site, ProductCode = pc, ShowImg = "b.jpg", DisplayOrder = 1, AddTime = now, ModTime = now } },
                ProductSkusTeamList = new List<ProductSkusTeamModel> {
                    new ProductSkusTeamModel { SkuCode = red, SiteID = site, AttrId = attr, AttrValueName = "红", AddTime = now },
                    new ProductSkusTeamModel { SkuCode = black, SiteID = site, AttrId = attr, AttrValueName = "黑", AddTime = now } },
                ProductSkusList = new List<ProductSkusModel> {
                    new ProductSkusModel { PCode = red, SkuCode = red, ProductCode = pc, SiteID = site, StoreNumber = 5, ShopPrice = 10, MarketPrice = 30, ClassImg = "red.jpg", AddTime = now, ModTime = now },
                    new ProductSkusModel { PCode = black, SkuCode = black, ProductCode = pc, SiteID = site, StoreNumber = 10, ShopPrice = 20, MarketPrice = 30, AddTime = now, ModTime = now } },
                ProductLevelPriceList = new List<List<ProductLevelPriceModel>> {
                    new List<ProductLevelPriceModel> { new ProductLevelPriceModel { SiteID = site, PCode = red, UserRid = 1, VipPrice = 9 } },
                    new List<ProductLevelPriceModel> { new ProductLevelPriceModel { SiteID = site, PCode = black, UserRid = 1, VipPrice = 18 }, new ProductLevelPriceModel { SiteID = site, PCode = black, UserRid = 2, VipPrice = 17 } } }
            };
        }
    }
}
