/*
 * Business layer for products, where most methods forward to ProductsDAL unchanged. These include
 * the "List" updates that take a code list string and the Trans* methods, whose ref parameters
 * pass through to the DAL. GetHModelList and GetModelList build SQL text here from site, state,
 * keyword and category: a WHERE clause, a sort, a field list with two subqueries, and a table name
 * numbered by site. They hand these to FYHelper.GetPageList3 and map the returned rows with
 * DataTableToList. QuoteSqlLiteral doubles quotes in the keyword before it is spliced into LIKE
 * patterns.
 */
namespace EvmeRia.BLL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using AooFu.Tools;
    using EvmeRia.Core;
    using EvmeRia.DAL;
    using ALRITRA.ClassLibrary;

    public class ProductsBLL
    {
        /// <summary>
        /// Codelist goes to the DAL as one string; how it is split is decided there.
        /// </summary>
        public bool UpdateColletionList(int SiteID, string Codelist)
        {
            return ProductsDAL.Instance.UpdateColletionList(SiteID, Codelist);
        }

        public bool UpdateColletion(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateColletion(SiteID, ProductCode);
        }

        public bool UpdateDesp(int SiteID, string ProductCode, string description)
        {
            return ProductsDAL.Instance.UpdateDesp(SiteID, ProductCode, description);
        }

        public bool UpdateDown(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateDown(SiteID, ProductCode);
        }

        public bool UpdateDownList(int SiteID, string Codelist)
        {
            return ProductsDAL.Instance.UpdateDownList(SiteID, Codelist);
        }

        public bool UpdateHide(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateHide(SiteID, ProductCode);
        }

        public bool UpdateHideList(int SiteID, string Codelist)
        {
            return ProductsDAL.Instance.UpdateHideList(SiteID, Codelist);
        }

        public bool UpdateOrder(int SiteID, string ProductCode, int OrderNum)
        {
            return ProductsDAL.Instance.UpdateOrder(SiteID, ProductCode, OrderNum);
        }

        public bool UpdateOut(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateOut(SiteID, ProductCode);
        }

        public bool UpdateOutList(int SiteID, string Codelist)
        {
            return ProductsDAL.Instance.UpdateOutList(SiteID, Codelist);
        }

        public bool UpdateShow(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateShow(SiteID, ProductCode);
        }

        public bool UpdateShowList(int SiteID, string Codelist)
        {
            return ProductsDAL.Instance.UpdateShowList(SiteID, Codelist);
        }

        public bool UpdateUP(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateUP(SiteID, ProductCode);
        }

        public bool UpdateUPList(int SiteID, string Codelist)
        {
            return ProductsDAL.Instance.UpdateUPList(SiteID, Codelist);
        }

        public bool UpdateWarn(int SiteID, string ProductCode)
        {
            return ProductsDAL.Instance.UpdateWarn(SiteID, ProductCode);
        }

        public bool UpdateTitle(int SiteID, string ProductCode, string Title)
        {
            return ProductsDAL.Instance.UpdateTitle(SiteID, ProductCode, Title);
        }

        /// <summary>
        /// All three category ids are always passed. The paging queries below filter only on
        /// FirstCateid and SecondCateid.
        /// </summary>
        public bool UpdateCate(int SiteID, string ProductCode, int FirstCateid, int SecondCateid, int ThirdCateid)
        {
            return ProductsDAL.Instance.UpdateCate(SiteID, ProductCode, FirstCateid, SecondCateid, ThirdCateid);
        }

        public int TransAdd(AddProductModel addproductmodel)
        {
            return ProductsDAL.Instance.TransAdd(addproductmodel);
        }

        /// <summary>
        /// The three lists are passed by reference, so anything the DAL assigns to or adds into
        /// them is visible to the caller after the call.
        /// </summary>
        public int TransDelete(int SiteID, string ProductCode, ref List<string> oldimg, ref List<string> oldskuimg, ref List<string> description)
        {
            return ProductsDAL.Instance.TransDelete(SiteID, ProductCode, ref oldimg, ref oldskuimg, ref description);
        }

        public bool TransDeleteList(int SiteID, string ProductCodeList, ref List<string> oldimg, ref List<string> oldskuimg, ref List<string> desption)
        {
            return ProductsDAL.Instance.TransDeleteList(SiteID, ProductCodeList, ref oldimg, ref oldskuimg, ref desption);
        }

        /// <summary>
        /// Over is passed by reference, so the caller sees any value the DAL writes to it.
        /// </summary>
        public bool TransUpdateAllStore(int SiteID, int BuyCount, string SkuCode, string ProductCode, int Type, bool IsShow, ref bool Over)
        {
            return ProductsDAL.Instance.TransUpdateAllStore(SiteID, BuyCount, SkuCode, ProductCode, Type, IsShow, ref Over);
        }

        public bool TransUpdatePrice(ProductsModel pmodel, List<ProductSkusModel> ProductSkuslist)
        {
            return ProductsDAL.Instance.TransUpdatePrice(pmodel, ProductSkuslist);
        }

        /// <summary>
        /// Note the argument order: IsShow comes before Type here, while TransUpdateAllStore takes
        /// Type before IsShow.
        /// </summary>
        public bool TransUpdateStore(int SiteID, int BuyCount, string ProductCode, bool IsShow, int Type, ref bool Over)
        {
            return ProductsDAL.Instance.TransUpdateStore(SiteID, BuyCount, ProductCode, IsShow, Type, ref Over);
        }

        /// <summary>
        /// The caller's Random instance is passed along. oldimg and oldskuimg are by reference, as
        /// in TransDelete.
        /// </summary>
        public int TransUpdate(AddProductModel addproductmodel, Random r, ref List<string> oldimg, ref List<string> oldskuimg)
        {
            return ProductsDAL.Instance.TransUpdate(addproductmodel, r, ref oldimg, ref oldskuimg);
        }

        /// <summary>
        /// Maps rows in order with the product mapper DataRowToPModel, dropping null results. An
        /// empty table gives an empty list, and dt must not be null. Both paging methods and
        /// GetWarnList return through here.
        /// </summary>
        public List<ProductsModel> DataTableToList(DataTable dt)
        {
            List<ProductsModel> list = new List<ProductsModel>();
            int count = dt.Rows.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    ProductsModel item = ProductsDAL.Instance.DataRowToPModel(dt.Rows[i]);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Pages one site's products in one state, with optional keyword, category and shown-only
        /// filters. Unlike GetModelList, it adds IsShow=1 only when isshow is 1, and it always
        /// sorts by DisplayOrder then AddTime, both descending.
        /// </summary>
        public List<ProductsModel> GetHModelList(int SiteID, string Title, int CateId, int State, int PageIndex, int PageSize, int isshow, ref int count)
        {
            string rDBSConnectString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            // SiteID and State are ints, so they go into the SQL text unquoted; for example SiteID
            // 5 and State 1 give " SiteID=5 and State=1".
            string str2 = " SiteID=" + SiteID + " and State=" + State;
            // Title must not be null, since it is trimmed. An empty or all-whitespace title skips
            // the keyword filter.
            if (Title.Trim() != "")
            {
                // The keyword is checked by Utils.CheckSqlKeyword and then has each single quote
                // doubled, so a'b becomes a''b inside the '%...%' pattern.
                string keyword = QuoteSqlLiteral(Utils.CheckSqlKeyword(Title));
                string keywordTable = ConfigHelper.GetRDBSConfig().RDBSTablePre + "ProductKeywords" + GeneralRoute.GetTableNumBySiteId(SiteID);
                // A product matches if its title contains the keyword or if any row in the site's
                // ProductKeywords table for the same product and site does.
                str2 = str2 + " and  (Title like '%" + keyword + "%' or ProductCode in(select ProductCode  from " + keywordTable + " where Keyword like '%" + keyword + "%' and siteid=" + SiteID + "))";
            }
            // Zero means no category filter. Any other id matches products whose second- or
            // first-level category equals it.
            if (CateId != 0)
            {
                str2 = str2 + " and  (SecondCateid=" + CateId + " or FirstCateid=" + CateId + " )";
            }
            // Only 1 adds the shown filter; any other value keeps both shown and hidden products.
            if (isshow == 1)
            {
                str2 = str2 + " and isshow=1 ";
            }
            string strSort = "order by DisplayOrder desc,addtime desc ";
            // CateName is the title of the product's second-level category. SkuCodeList joins the
            // product's SKU codes from the site's ProductSkus table into ",A1,B2" via FOR XML
            // PATH, and STUFF removes the first character to give "A1,B2".
            string selectFields = "ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode,WarnStore," + ("(select Title from " + ConfigHelper.GetRDBSConfig().RDBSTablePre) + "CateGories where CateId=a.SecondCateid) as CateName, Stuff((Select ','+ convert(varchar(max),SkuCode) From " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ProductSkus" + GeneralRoute.GetTableNumBySiteId(SiteID) + " b Where b.ProductCode=a.ProductCode and b.SiteID=" + SiteID + "  For xml Path('')),1,1,'') as SkuCodeList ";
            // The trailing alias a is what both subqueries in selectFields refer to. Products,
            // SKUs and keywords all take their table suffix from GetTableNumBySiteId(SiteID).
            string tableName = "NewShopping.dbo." + ConfigHelper.GetRDBSConfig().RDBSTablePre + "products" + GeneralRoute.GetTableNumBySiteId(SiteID) + " a";
            // The same ordering is passed as the sort and as the helper's second order argument.
            // count is by reference, so whatever the helper writes reaches the caller.
            DataTable pageList = FYHelper.GetPageList3(rDBSConnectString, tableName, selectFields, str2, strSort, "order by DisplayOrder desc,addtime desc", PageSize, PageIndex, ref count);
            return this.DataTableToList(pageList);
        }

        /// <summary>
        /// Same query shape as GetHModelList, but always limited to IsShow=1. Pstyle picks an extra
        /// flag filter and Type picks the sort.
        /// </summary>
        public List<ProductsModel> GetModelList(int SiteID, string Title, int CateId, int State, int PageIndex, int PageSize, ref int count, int Type, int Pstyle)
        {
            string rDBSConnectString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
            string stringTemp = " SiteID=" + SiteID + " and State=" + State + " and IsShow=1";
            // Pstyle 1, 2 and 3 require IsBest, IsHot and IsNew respectively; any other value adds
            // no flag filter.
            if (Pstyle == 1)
            {
                stringTemp = stringTemp + " and IsBest=1";
            }
            else if (Pstyle == 2)
            {
                stringTemp = stringTemp + " and IsHot=1";
            }
            else if (Pstyle == 3)
            {
                stringTemp = stringTemp + " and IsNew=1";
            }
            if (Title.Trim() != "")
            {
                string keyword = QuoteSqlLiteral(Utils.CheckSqlKeyword(Title));
                string keywordTable = ConfigHelper.GetRDBSConfig().RDBSTablePre + "ProductKeywords" + GeneralRoute.GetTableNumBySiteId(SiteID);
                stringTemp = stringTemp + " and  (Title like '%" + keyword + "%' or ProductCode in(select ProductCode  from " + keywordTable + " where Keyword like '%" + keyword + "%' and siteid=" + SiteID + "))";
            }
            if (CateId != 0)
            {
                stringTemp = stringTemp + " and  (SecondCateid=" + CateId + " or FirstCateid=" + CateId + " )";
            }
            string strSort = "order by DisplayOrder desc,addtime desc ";
            // Type 1 sorts by SaleCount, 2 by ReviewCount and 3 by MarketPrice, all descending;
            // any other value keeps the DisplayOrder/AddTime default. The second order string
            // passed to GetPageList3 stays DisplayOrder/AddTime whatever Type is.
            switch (Type)
            {
                case 1:
                    strSort = "order by SaleCount desc ";
                    break;

                case 2:
                    strSort = "order by ReviewCount desc ";
                    break;

                case 3:
                    strSort = "order by MarketPrice desc ";
                    break;
            }
            string selectFields = "ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode,WarnStore," + ("(select Title from " + ConfigHelper.GetRDBSConfig().RDBSTablePre) + "CateGories where CateId=a.SecondCateid) as CateName, Stuff((Select ','+ convert(varchar(max),SkuCode) From " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ProductSkus" + GeneralRoute.GetTableNumBySiteId(SiteID) + " b Where b.ProductCode=a.ProductCode and b.SiteID=" + SiteID + "  For xml Path('')),1,1,'') as SkuCodeList ";
            string tableName = "NewShopping.dbo." + ConfigHelper.GetRDBSConfig().RDBSTablePre + "products" + GeneralRoute.GetTableNumBySiteId(SiteID) + " a";
            DataTable pageList = FYHelper.GetPageList3(rDBSConnectString, tableName, selectFields, stringTemp, strSort, "order by DisplayOrder desc,addtime desc", PageSize, PageIndex, ref count);
            return this.DataTableToList(pageList);
        }

        public int GetOnShowCount(int SiteID)
        {
            return ProductsDAL.Instance.GetOnShowCount(SiteID);
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, and turns
        /// null into an empty string.
        /// </summary>
        private static string QuoteSqlLiteral(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("'", "''");
        }

        public List<ProductsModel> GetProductsByCateID(int SiteID, int CateId, int State, int top)
        {
            return ProductsDAL.Instance.GetProductsByCateID(SiteID, CateId, State, top);
        }

        public List<ProductsModel> GetProductsBySome(int SiteID, string ProductCodeList, int State)
        {
            return ProductsDAL.Instance.GetProductsBySome(SiteID, ProductCodeList, State);
        }

        /// <summary>
        /// Unlike the paging queries above, the DAL builds and runs this query itself; only the
        /// mapping of its DataTable happens here.
        /// </summary>
        public List<ProductsModel> GetWarnList(int SiteID, string Title, int CateId, int PageIndex, int PageSize, ref int count)
        {
            DataTable warnList = ProductsDAL.Instance.GetWarnList(SiteID, Title, CateId, PageIndex, PageSize, ref count);
            return this.DataTableToList(warnList);
        }

        /// <summary>
        /// Returns the object held by DALFactory&lt;ProductsBLL&gt;.
        /// </summary>
        public static ProductsBLL Instance
        {
            get
            {
                return DALFactory<ProductsBLL>.Instance;
            }
        }

        public ProductsModel GetModel(string ProductCode, int SiteID)
        {
            return ProductsDAL.Instance.GetModel(ProductCode, SiteID);
        }

        public ProductsModel GetOnShowModel(string ProductCode, int SiteID)
        {
            return ProductsDAL.Instance.GetOnShowModel(ProductCode, SiteID);
        }

        /// <summary>
        /// Returns the DAL's DataTable without mapping; DataTableToList can convert it.
        /// </summary>
        public DataTable GetList(int SiteID, string Title, int CateId, int State)
        {
            return ProductsDAL.Instance.GetList(SiteID, Title, CateId, State);
        }
    }
}
