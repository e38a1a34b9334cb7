/*
 * Exercises the catalogue layer on separate site ids. First it builds a category tree whose
 * attribute groups, attributes and values are created, read back, updated and deleted in
 * transactions. Next come brands with title checks, ordering and paging. Last are the refusals
 * when a product still uses a brand, attribute or value. Delete and update calls report through
 * ref flags, and the tests show that a return of 1 from TransDelete does not mean the row is gone;
 * only the flags and a follow-up read settle that.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EvmeRia.BLL;
using EvmeRia.Core;
using Xunit;

namespace EvmeRia.Tests
{
    /// <summary>Categories with their attribute groups, attributes and values, and brands.</summary>
    public class CatalogueTests
    {
        private static readonly CateGoriesBLL Cates = CateGoriesBLL.Instance;

        /// <summary>
        /// Flattens a category's attribute values into "name:value" pairs joined by commas, in the
        /// order GetModelList returns them. A whole attribute state can then be compared as one
        /// string such as "颜色:红,尺码:L".
        /// </summary>
        private static string Values(int cate, int site)
        {
            return string.Join(",", Cates.GetModelList(cate, site).Select(m => m.AttrName + ":" + m.AttrValue));
        }

        /// <summary>
        /// Only SiteId and AttrValue are set, so these models stand for values not yet stored,
        /// unlike those read back with ids.
        /// </summary>
        private static List<AttributeValuesModel> NewValues(int site, params string[] values)
        {
            return values.Select(v => new AttributeValuesModel { SiteId = site, AttrValue = v }).ToList();
        }

        [Fact]
        public void CategoriesKeepLevelsChildrenAndTheAttributesTheySave()
        {
            // AddCategory returns ids in an array, and element 0 is the new category, used here as
            // the parent.
            int top = ProductData.AddCategory(330, "服装", "红")[0];
            // Attributes and AttributeValuesList pair up by index: 颜色 gets 红 and 蓝, and 尺码 gets L.
            Assert.Equal(1, Cates.TransAdd(new AddCateGoriesModel
            {
                CateGories = new CateGoriesModel { SiteId = 330, Title = "T恤", ParentId = top },
                AttributeGroups = new AttributeGroupsModel { SiteId = 330, Title = "T恤规格" },
                Attributes = new List<AttributesModel> { new AttributesModel { SiteId = 330, Title = "颜色", IsFilter = true }, new AttributesModel { SiteId = 330, Title = "尺码" } },
                AttributeValuesList = new List<List<AttributeValuesModel>> { NewValues(330, "红", "蓝"), NewValues(330, "L") }
            }));
            CateGoriesModel shirt = Cates.GetCateGories(330, "T恤").Single();
            // A child of a top-level category is expected on layer 2, and the parent's Summ reads
            // 1 after one child is added.
            Assert.Equal("2 " + top, shirt.Layer + " " + shirt.ParentId);
            Assert.Equal(1, Cates.GetCateGories(330, "服装").Single().Summ);
            Assert.Equal("T恤", string.Join(",", Cates.GetLevelCateGories(330, "", top).Select(c => c.Title)));
            Assert.Equal("服装", Cates.GetModel(top, 330).Title);
            // Only the shirt's own values are listed; the 红 added with the parent category does
            // not appear for the child.
            Assert.Equal("颜色:红,颜色:蓝,尺码:L", Values(shirt.CateId, 330));
            int records = 0;
            // The paging call takes a table name, a where clause, two order-by strings, page size
            // 10 and page 1, and fills records with the total.
            DataTable children = Cates.GetCateGoriesListByParentId("bsp_CateGories", "SiteId=330 and ParentId=" + top, "order by CateId", "order by CateId", 10, 1, ref records);
            Assert.Equal("T恤", children.Rows.Cast<DataRow>().Single()["Title"]);

            AttributeGroupsModel group = AttributeGroupsBLL.Instance.GetModelByCate(shirt.CateId, 330);
            Assert.Equal("T恤规格", AttributeGroupsBLL.Instance.GetModel(group.ID, 330).Title);
            List<AttributesModel> attrs = AttributesBLL.Instance.GetModelbyGroup(group.ID, 330);
            // IsFilter reads False where it was not set, as on 尺码.
            Assert.Equal("颜色 True,尺码 False", string.Join(",", attrs.Select(a => a.Title + " " + a.IsFilter)));
            List<AttributeValuesModel> colours = AttributeValuesBLL.Instance.GetModelList("AttrId=" + attrs[0].AttrId);
            // Values keep insertion order, so index 0 is 红 and index 1 is 蓝.
            Assert.Equal("蓝", AttributeValuesBLL.Instance.GetModel(colours[1].Attrvalueid, 330).AttrValue);

            // keep 红, add 绿, drop 蓝 and the whole 尺码 attribute, add 材质:棉
            bool isParent = false;
            // The update acts as a full replacement. Listed items are kept or added: colours[0]
            // keeps its stored id, while 绿 and 材质 with 棉 are new. Anything left out, here 蓝 and
            // the whole 尺码 attribute, is removed, and the category is renamed in the same call.
            Assert.Equal(1, Cates.TransUpdate(new AddCateGoriesModel
            {
                CateGories = new CateGoriesModel { CateId = shirt.CateId, SiteId = 330, Title = "T恤衫", ParentId = top },
                AttributeGroups = group,
                Attributes = new List<AttributesModel> { attrs[0], new AttributesModel { SiteId = 330, Title = "材质" } },
                AttributeValuesList = new List<List<AttributeValuesModel>> { new List<AttributeValuesModel> { colours[0], NewValues(330, "绿")[0] }, NewValues(330, "棉") }
            }, ref isParent));
            Assert.True(isParent);
            Assert.Equal("颜色:红,颜色:绿,材质:棉", Values(shirt.CateId, 330));
            Assert.Equal("T恤衫", Cates.GetModel(shirt.CateId, 330).Title);
            bool inUse = false;
            // After the update the group's attributes read 颜色 then 材质, so index 1 is 材质; deleting
            // it leaves only the colours.
            Assert.Equal(1, AttributesBLL.Instance.TransDeleteAttr(330, AttributesBLL.Instance.GetModelbyGroup(group.ID, 330)[1].AttrId, ref inUse));
            Assert.Equal("颜色:红,颜色:绿", Values(shirt.CateId, 330));

            bool hasChild = false;
            string img = "";
            // Deleting a category that has a child still returns 1, but hasChild comes back true
            // and the row stays.
            Assert.Equal(1, Cates.TransDelete(330, top, ref hasChild, ref inUse, ref img));
            Assert.True(hasChild);
            Assert.NotNull(Cates.GetModel(top, 330));
            // hasChild was true from the previous call and now reads false, so TransDelete resets
            // its flags. Removing the category also removes its attribute group.
            Assert.Equal(1, Cates.TransDelete(330, shirt.CateId, ref hasChild, ref inUse, ref img));
            Assert.False(hasChild || inUse);
            Assert.Null(Cates.GetModel(shirt.CateId, 330));
            Assert.Null(AttributeGroupsBLL.Instance.GetModelByCate(shirt.CateId, 330));
        }

        [Fact]
        public void BrandsAreListedOrderedAndCheckedForDuplicateTitles()
        {
            // The second brand has the higher DisplyOrder, and it comes first in the unfiltered
            // list.
            BrandsBLL brands = BrandsBLL.Instance;
            Assert.True(brands.Add(new BrandsModel { SiteID = 331, Title = "耐克", Logo = "nike.png", DisplyOrder = 1 }));
            Assert.True(brands.Add(new BrandsModel { SiteID = 331, Title = "阿迪", Logo = "adidas.png", DisplyOrder = 2 }));
            // GetModelByKeys matches part of the title, so "耐" finds 耐克 alone.
            BrandsModel nike = brands.GetModelByKeys(331, "耐").Single();
            // The last argument is a brand id to leave out. With 0 every brand of the site is
            // checked, nike's own id lets a brand keep its title, and another site never
            // conflicts.
            Assert.True(brands.CheckTitleIsUse(331, "耐克", 0));
            Assert.False(brands.CheckTitleIsUse(331, "耐克", nike.BrandId));
            Assert.False(brands.CheckTitleIsUse(332, "耐克", 0));
            Assert.Equal("阿迪,耐克", string.Join(",", brands.GetModelByKeys(331, "").Select(b => b.Title)));
            // No match returns null, not an empty list.
            Assert.Null(brands.GetModelByKeys(331, "李宁"));
            Assert.True(brands.UpdateOrder(331, nike.BrandId, 9));
            nike = brands.GetModel(nike.BrandId, 331);
            nike.Title = "Nike";
            Assert.True(brands.Update(nike));
            int count = 0;
            // Once nike's order rises to 9 the order is Nike then 阿迪. Page size 1, page 2 gives
            // 阿迪, and count reports both brands.
            Assert.Equal("阿迪", brands.GetPageList(331, "", 1, 2, ref count).Single().Title);
            Assert.Equal(2, count);
            // The keyword "ik" matches only the renamed Nike.
            Assert.Equal("Nike", brands.GetPageList(331, "ik", 10, 1, ref count).Single().Title);
            Assert.Equal("Nike,阿迪", string.Join(",", brands.GetModelList(331).OrderByDescending(b => b.DisplyOrder).Select(b => b.Title)));
        }

        [Fact]
        public void BrandsAndAttributeValuesInUseByAProductAreNotDeleted()
        {
            // Element 0 is the category id and element 1 the id of its attribute, whose values are
            // 红 and 黑.
            int[] cate = ProductData.AddCategory(333, "帽", "红", "黑");
            BrandsBLL.Instance.Add(new BrandsModel { SiteID = 333, Title = "用中", Logo = "u.png" });
            BrandsBLL.Instance.Add(new BrandsModel { SiteID = 333, Title = "空闲", Logo = "f.png" });
            int used = BrandsBLL.Instance.GetModelByKeys(333, "用中")[0].BrandId, free = BrandsBLL.Instance.GetModelByKeys(333, "空闲")[0].BrandId;
            // The product links the category, its attribute and the brand used, and these links
            // later block the deletes.
            Assert.Equal(1, ProductsBLL.Instance.TransAdd(ProductData.NewProduct(333, "棒球帽", cate[0], cate[1], used, 0)));

            bool inUse = false;
            List<string> logos = new List<string>();
            // Deleting a list is all or nothing: one brand in use makes the call return false, set
            // inUse and leave both brands in place.
            Assert.False(BrandsBLL.Instance.DeleteListTrans(333, used + "," + free, ref inUse, ref logos));
            Assert.True(inUse);
            Assert.Equal(2, BrandsBLL.Instance.GetModelList(333).Count);
            string logo = "";
            // A single free brand is deleted, and its logo file name comes back through the ref
            // argument.
            Assert.True(BrandsBLL.Instance.DeleteTrans(333, free, ref inUse, ref logo));
            Assert.Equal("f.png", logo);
            // An attribute in use is refused with 0 and inUse set.
            Assert.Equal(0, AttributesBLL.Instance.TransDeleteAttr(333, cate[1], ref inUse));
            Assert.True(inUse);

            // dropping the value 黑 that a SKU uses rolls the whole update back: no new value, old title
            bool isParent = false;
            AttributeValuesModel red = AttributeValuesBLL.Instance.GetModelList("AttrId=" + cate[1] + " and AttrValue='红'").Single();
            // -1 marks the rollback. Because 黑 may not be removed, the rename to 帽子 and the new 蓝
            // value are undone with it.
            Assert.Equal(-1, CateGoriesBLL.Instance.TransUpdate(new AddCateGoriesModel
            {
                CateGories = new CateGoriesModel { CateId = cate[0], SiteId = 333, Title = "帽子" },
                AttributeGroups = AttributeGroupsBLL.Instance.GetModelByCate(cate[0], 333),
                Attributes = new List<AttributesModel> { AttributesBLL.Instance.GetModel(cate[1], 333) },
                AttributeValuesList = new List<List<AttributeValuesModel>> { new List<AttributeValuesModel> { red, NewValues(333, "蓝")[0] } }
            }, ref isParent));
            Assert.Equal("颜色:红,颜色:黑", Values(cate[0], 333));
            Assert.Equal("帽", CateGoriesBLL.Instance.GetModel(cate[0], 333).Title);
            Assert.Empty(AttributeValuesBLL.Instance.GetModelList("AttrValue='蓝' and SiteId=333"));
            bool hasChild = false;
            string img = "";
            // As with a parent category, 1 comes back while inUse is set and the category remains.
            Assert.Equal(1, CateGoriesBLL.Instance.TransDelete(333, cate[0], ref hasChild, ref inUse, ref img));
            Assert.True(inUse);
            Assert.NotNull(CateGoriesBLL.Instance.GetModel(cate[0], 333));
        }
    }
}
