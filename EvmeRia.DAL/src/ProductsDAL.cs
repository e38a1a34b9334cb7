/*
 * Reads and changes product rows. Each site's products live in a table named by the configured
 * prefix, the word Products and the number GeneralRoute.GetTableNumBySiteId gives for the site,
 * and statements filter on SiteID as well. Single reads and updates run on their own connection
 * through SQLHelper; on an exception they log the SQL text and return null, 0 or false instead of
 * throwing. Builders such as AddTrans, UpdateTrans and UpdateAllStoreTrans set text and parameters
 * on a caller's SqlCommand without running it. The Trans workflows (TransAdd, TransUpdate,
 * TransDelete, TransDeleteList, TransUpdatePrice and the two store methods) open one connection
 * and transaction, clear the command's parameters before each step, execute it, and report 1 or
 * true on success and a negative code or false otherwise. DataRowToModel and its two variants map
 * result rows into ProductsModel objects, and each needs the column set its matching queries
 * select.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:ProductsDAL
    /// </summary>
    public class ProductsDAL
    {
        public static ProductsDAL Instance
        {
            // Returns the object DALFactory holds for this type. Methods below reach helpers
            // through Instance rather than through this, for example Instance.DataRowToPSModel and
            // Instance.AddTrans, so those calls go to the factory's object whichever instance the
            // outer call started on.
            get { return DALFactory<ProductsDAL>.Instance; }
        }

        /// <summary>
        /// 将逗号分隔的列表转换为参数占位符
        /// </summary>
        private static string BuildInList(string list, string prefix, SqlDbType dbType, int size, List<SqlParameter> paras)
        {
            // Turns a comma-separated list into numbered placeholders, one SqlParameter per item,
            // and returns the placeholder text for an IN (...) clause. A null list is treated as
            // an empty string, which still splits into one item, an empty string. Example: list
            // "'A1', 'B''2'" with prefix "@Code" adds @Code0 = A1 and @Code1 = B'2 and returns
            // "@Code0,@Code1". Duplicate items get separate parameters, and IN still matches a row
            // once.
            string[] items = (list ?? "").Split(',');
            string[] names = new string[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                // A value wrapped in single quotes loses the outer quotes, and each doubled quote
                // inside becomes one. A list written as SQL literals and a bare list therefore
                // bind the same values.
                if (item.Length >= 2 && item[0] == '\'' && item[item.Length - 1] == '\'')
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                // Names depend only on the prefix and the position, so one command can hold a
                // given prefix once. UpdateDownList calls this twice with "@Code", but it gives
                // the second call a new parameter list for a second command.
                names[i] = prefix + i;
                SqlParameter p = new SqlParameter(names[i], dbType, size);
                // The value stays a string even when dbType is Int. SqlClient converts it when the
                // command runs, so a non-numeric item fails at execution and ends in the caller's
                // catch.
                p.Value = item;
                paras.Add(p);
            }
            // The placeholders are joined in list order. The parameters were added to paras in
            // that same order, but binding is by name, so order has no effect on the query.
            return string.Join(",", names);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductsModel GetModel(string ProductCode, int SiteID)
        {
            // Loads one product by code from the site's table and maps the first row with
            // DataRowToModel. It returns null both when no row matches and when the query or the
            // mapping throws; in the second case it first logs the SQL text. The column list
            // includes WarnStore, which DataRowToModel reads.
            StringBuilder strSql = new StringBuilder();

            try
            {
                //2012-04-28 取消取details字段
                strSql.Append("select  top 1 ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode,WarnStore ");
                // The table name is built from configuration and the site's table number. For
                // example, a prefix "t_" and number 3 give t_Products3. Only the values in the
                // where clause are parameters.
                strSql.AppendFormat(" from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // Filtering on SiteID as well as routing on it keeps the lookup to this site's
                // rows, whatever other sites share the same numbered table.
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@SiteID", SqlDbType.Int,4)};
                para[0].Value = ProductCode;
                para[1].Value = SiteID;
                ProductsModel model = new ProductsModel();
                // This runs on its own connection through SQLHelper, outside any caller's
                // transaction. TransUpdateStore and TransUpdateAllStore use this method for their
                // current-stock read.
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The query has top 1, so there is at most one row; an empty table gives null
                    // below.
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Errors from the query and from the Parse calls inside DataRowToModel both end
                // here. A column value that fails to parse therefore also reads as "not found" to
                // the caller.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductsModel GetOnShowModel(string ProductCode, int SiteID)
        {
            // Same lookup as GetModel, with IsShow=1 and State=0 added. A hidden product, or one
            // in any other state, returns null just as a missing one does. TransUpdateStore and
            // TransUpdateAllStore take this path when their IsShow argument is true.
            StringBuilder strSql = new StringBuilder();

            try
            {
                //2012-04-28 取消取details字段
                strSql.AppendFormat(@"select  top 1 ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber
                  ,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime
                 ,ModTime,Eid,ProductStyle,SkuCode,WarnStore ");
                // The table is routed by site exactly as in GetModel, so both lookups read the
                // same table for a given SiteID.
                strSql.AppendFormat(" from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID and IsShow=1 and State=0 ");
                SqlParameter[] para ={
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@SiteID", SqlDbType.Int,4)};
                para[0].Value = ProductCode;
                para[1].Value = SiteID;
                ProductsModel model = new ProductsModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取上架的商品数
        /// </summary>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public int GetOnShowCount(int SiteID)
        {
            // Counts the site's products that pass the same IsShow=1 and State=0 filter as
            // GetOnShowModel. On any error it logs and returns 0, so a failure looks the same as a
            // site with nothing on show.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat(@"select count(*) ");
                strSql.AppendFormat(" from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where SiteID=@SiteID and IsShow=1 and State=0 ");
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4)};

                para[0].Value = SiteID;
                // count(*) without grouping returns exactly one row, so the scalar is the count
                // itself; TypeHelper.ObjectToInt turns it into the return value.
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);

                return TypeHelper.ObjectToInt(obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 得到一个list对象
        /// </summary>
        public DataTable GetListModel(string ProductCode, int SiteID)
        {
            // Returns the matching row as a DataTable rather than a model, or null when nothing
            // matches or the query fails. Its column list stops at SkuCode and has no WarnStore.
            // DataRowToModel reads WarnStore, so it cannot map these rows.
            StringBuilder strSql = new StringBuilder();

            try
            {
                //2012-04-28 取消取details字段
                strSql.Append("select  top 1 ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode ");
                strSql.AppendFormat(" from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@SiteID", SqlDbType.Int,4)};
                para[0].Value = ProductCode;
                para[1].Value = SiteID;
                ProductsModel model = new ProductsModel();
                // A match gives a table with one row because of top 1; an empty result is turned
                // into null below rather than returned as an empty table.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (dt.Rows.Count > 0)
                {
                    return dt;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductsModel DataRowToModel(DataRow row)
        {
            // Copies each column into a new ProductsModel and leaves a property at its default
            // when the column is empty. The != null tests do not catch database nulls, because
            // DataRow returns DBNull.Value; the ToString() != "" test skips them, since DBNull
            // formats as an empty string. Every column named here must exist in the row, or the
            // indexer throws ArgumentException. A null row gives a model with all defaults.
            ProductsModel model = new ProductsModel();
            if (row != null)
            {
                if (row["ProductCode"] != null)
                {
                    // String columns have no empty-text test, so a database null becomes "" on the
                    // model rather than null.
                    model.ProductCode = row["ProductCode"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    // Numbers round-trip through text: the typed value is formatted and parsed
                    // back with the current culture, so both steps agree. A Parse failure is not
                    // caught here and reaches the caller, whose catch returns null.
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["SecondCateid"] != null && row["SecondCateid"].ToString() != "")
                {
                    model.SecondCateid = int.Parse(row["SecondCateid"].ToString());
                }
                if (row["FirstCateid"] != null && row["FirstCateid"].ToString() != "")
                {
                    model.FirstCateid = int.Parse(row["FirstCateid"].ToString());
                }
                if (row["Brandid"] != null && row["Brandid"].ToString() != "")
                {
                    model.Brandid = int.Parse(row["Brandid"].ToString());
                }
                if (row["ShopLowPrice"] != null && row["ShopLowPrice"].ToString() != "")
                {
                    // Decimal columns follow the same text round trip; the parsed value keeps the
                    // digits that ToString produced for the stored decimal.
                    model.ShopLowPrice = decimal.Parse(row["ShopLowPrice"].ToString());
                }
                if (row["ShopHighPrice"] != null && row["ShopHighPrice"].ToString() != "")
                {
                    model.ShopHighPrice = decimal.Parse(row["ShopHighPrice"].ToString());
                }
                if (row["MarketPrice"] != null && row["MarketPrice"].ToString() != "")
                {
                    model.MarketPrice = decimal.Parse(row["MarketPrice"].ToString());
                }
                if (row["IsVipActive"] != null && row["IsVipActive"].ToString() != "")
                {
                    // Bit columns come back as bool and format as "True" or "False"; the
                    // lower-case comparison accepts that, and "1" covers integer columns. Any
                    // other non-empty text gives false, so "0" and "False" both clear the flag.
                    if ((row["IsVipActive"].ToString() == "1") || (row["IsVipActive"].ToString().ToLower() == "true"))
                    {
                        model.IsVipActive = true;
                    }
                    else
                    {
                        model.IsVipActive = false;
                    }
                }
                if (row["CostPrice"] != null && row["CostPrice"].ToString() != "")
                {
                    model.CostPrice = decimal.Parse(row["CostPrice"].ToString());
                }
                if (row["Wight"] != null && row["Wight"].ToString() != "")
                {
                    model.Wight = decimal.Parse(row["Wight"].ToString());
                }
                if (row["Volumn"] != null && row["Volumn"].ToString() != "")
                {
                    model.Volumn = decimal.Parse(row["Volumn"].ToString());
                }
                if (row["State"] != null && row["State"].ToString() != "")
                {
                    // State is a TinyInt in the writers below, and it reaches the model as an int.
                    // The queries here filter on 0, and the stock methods set it to 1 or 2.
                    model.State = int.Parse(row["State"].ToString());
                }
                if (row["ISWarring"] != null && row["ISWarring"].ToString() != "")
                {
                    if ((row["ISWarring"].ToString() == "1") || (row["ISWarring"].ToString().ToLower() == "true"))
                    {
                        model.ISWarring = true;
                    }
                    else
                    {
                        model.ISWarring = false;
                    }
                }
                if (row["IsBest"] != null && row["IsBest"].ToString() != "")
                {
                    if ((row["IsBest"].ToString() == "1") || (row["IsBest"].ToString().ToLower() == "true"))
                    {
                        model.IsBest = true;
                    }
                    else
                    {
                        model.IsBest = false;
                    }
                }
                if (row["IsHot"] != null && row["IsHot"].ToString() != "")
                {
                    if ((row["IsHot"].ToString() == "1") || (row["IsHot"].ToString().ToLower() == "true"))
                    {
                        model.IsHot = true;
                    }
                    else
                    {
                        model.IsHot = false;
                    }
                }
                if (row["IsNew"] != null && row["IsNew"].ToString() != "")
                {
                    if ((row["IsNew"].ToString() == "1") || (row["IsNew"].ToString().ToLower() == "true"))
                    {
                        model.IsNew = true;
                    }
                    else
                    {
                        model.IsNew = false;
                    }
                }
                if (row["IsShow"] != null && row["IsShow"].ToString() != "")
                {
                    if ((row["IsShow"].ToString() == "1") || (row["IsShow"].ToString().ToLower() == "true"))
                    {
                        model.IsShow = true;
                    }
                    else
                    {
                        model.IsShow = false;
                    }
                }
                if (row["ShowImg"] != null)
                {
                    model.ShowImg = row["ShowImg"].ToString();
                }
                // StoreAllNumber is the total stock that TransUpdateStore and TransUpdateAllStore
                // compare and adjust; it is parsed the same way as the other counters.
                if (row["StoreAllNumber"] != null && row["StoreAllNumber"].ToString() != "")
                {
                    model.StoreAllNumber = int.Parse(row["StoreAllNumber"].ToString());
                }
                if (row["SaleCount"] != null && row["SaleCount"].ToString() != "")
                {
                    model.SaleCount = int.Parse(row["SaleCount"].ToString());
                }
                if (row["VisitCount"] != null && row["VisitCount"].ToString() != "")
                {
                    model.VisitCount = int.Parse(row["VisitCount"].ToString());
                }
                if (row["ReviewCount"] != null && row["ReviewCount"].ToString() != "")
                {
                    model.ReviewCount = int.Parse(row["ReviewCount"].ToString());
                }
                if (row["Star1Count"] != null && row["Star1Count"].ToString() != "")
                {
                    model.Star1Count = int.Parse(row["Star1Count"].ToString());
                }
                if (row["Star2Count"] != null && row["Star2Count"].ToString() != "")
                {
                    model.Star2Count = int.Parse(row["Star2Count"].ToString());
                }
                if (row["Star3Count"] != null && row["Star3Count"].ToString() != "")
                {
                    model.Star3Count = int.Parse(row["Star3Count"].ToString());
                }
                if (row["Star4Count"] != null && row["Star4Count"].ToString() != "")
                {
                    model.Star4Count = int.Parse(row["Star4Count"].ToString());
                }
                if (row["Star5Count"] != null && row["Star5Count"].ToString() != "")
                {
                    model.Star5Count = int.Parse(row["Star5Count"].ToString());
                }
                if (row["IsDistr"] != null && row["IsDistr"].ToString() != "")
                {
                    if ((row["IsDistr"].ToString() == "1") || (row["IsDistr"].ToString().ToLower() == "true"))
                    {
                        model.IsDistr = true;
                    }
                    else
                    {
                        model.IsDistr = false;
                    }
                }
                if (row["CommissionMode"] != null && row["CommissionMode"].ToString() != "")
                {
                    model.CommissionMode = int.Parse(row["CommissionMode"].ToString());
                }
                if (row["CommissionLev1"] != null && row["CommissionLev1"].ToString() != "")
                {
                    model.CommissionLev1 = decimal.Parse(row["CommissionLev1"].ToString());
                }
                if (row["CommissionLev2"] != null && row["CommissionLev2"].ToString() != "")
                {
                    model.CommissionLev2 = decimal.Parse(row["CommissionLev2"].ToString());
                }
                if (row["CommissionLev3"] != null && row["CommissionLev3"].ToString() != "")
                {
                    model.CommissionLev3 = decimal.Parse(row["CommissionLev3"].ToString());
                }
                if (row["BonusLev1"] != null && row["BonusLev1"].ToString() != "")
                {
                    model.BonusLev1 = decimal.Parse(row["BonusLev1"].ToString());
                }
                if (row["BonusLev2"] != null && row["BonusLev2"].ToString() != "")
                {
                    model.BonusLev2 = decimal.Parse(row["BonusLev2"].ToString());
                }
                if (row["BonusLev3"] != null && row["BonusLev3"].ToString() != "")
                {
                    model.BonusLev3 = decimal.Parse(row["BonusLev3"].ToString());
                }
                if (row["description"] != null)
                {
                    model.description = row["description"].ToString();
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // Dates also round-trip through the current culture's default format, which
                    // stops at seconds, so the model's AddTime and ModTime lose any milliseconds
                    // that were stored.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["Eid"] != null && row["Eid"].ToString() != "")
                {
                    // The row column is Eid, but the model property is EID; AddTrans and
                    // UpdateTrans map the same pair the other way.
                    model.EID = int.Parse(row["Eid"].ToString());
                }
                if (row["ProductStyle"] != null && row["ProductStyle"].ToString() != "")
                {
                    model.ProductStyle = int.Parse(row["ProductStyle"].ToString());
                }
                if (row["SkuCode"] != null)
                {
                    model.SkuCode = row["SkuCode"].ToString();
                }
                if (row["WarnStore"] != null && row["WarnStore"].ToString() != "")
                {
                    // WarnStore is the threshold that TransUpdateStore compares the new stock
                    // against. Rows without this column, such as those from GetListModel, make
                    // this line throw.
                    model.WarnStore = int.Parse(row["WarnStore"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public ProductsModel DataRowToPModel(DataRow row)
        {
            // Same mapping as DataRowToModel, plus CateName and SkuCodeList. These are the two
            // computed columns that GetList and GetWarnList add, so this method needs rows that
            // include them. MarketPrice, CostPrice, Wight and Volumn go through
            // TypeHelper.ObjectToDecimal here instead of decimal.Parse. The other numeric columns
            // still use Parse and throw on bad text.
            ProductsModel model = new ProductsModel();
            if (row != null)
            {
                // CateName comes from a subquery on the categories table. When no category row
                // matches, the value is DBNull and becomes an empty string.
                if (row["CateName"] != null)
                {
                    model.CateName = row["CateName"].ToString();
                }
                if (row["ProductCode"] != null)
                {
                    model.ProductCode = row["ProductCode"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["SecondCateid"] != null && row["SecondCateid"].ToString() != "")
                {
                    model.SecondCateid = int.Parse(row["SecondCateid"].ToString());
                }
                if (row["FirstCateid"] != null && row["FirstCateid"].ToString() != "")
                {
                    model.FirstCateid = int.Parse(row["FirstCateid"].ToString());
                }
                if (row["Brandid"] != null && row["Brandid"].ToString() != "")
                {
                    model.Brandid = int.Parse(row["Brandid"].ToString());
                }
                if (row["ShopLowPrice"] != null && row["ShopLowPrice"].ToString() != "")
                {
                    model.ShopLowPrice = decimal.Parse(row["ShopLowPrice"].ToString());
                }
                if (row["ShopHighPrice"] != null && row["ShopHighPrice"].ToString() != "")
                {
                    model.ShopHighPrice = decimal.Parse(row["ShopHighPrice"].ToString());
                }
                if (row["MarketPrice"] != null && row["MarketPrice"].ToString() != "")
                {
                    // The text form of the value is handed to TypeHelper.ObjectToDecimal rather
                    // than parsed directly, unlike the same column in DataRowToModel.
                    model.MarketPrice = TypeHelper.ObjectToDecimal(row["MarketPrice"].ToString());
                }
                if (row["IsVipActive"] != null && row["IsVipActive"].ToString() != "")
                {
                    if ((row["IsVipActive"].ToString() == "1") || (row["IsVipActive"].ToString().ToLower() == "true"))
                    {
                        model.IsVipActive = true;
                    }
                    else
                    {
                        model.IsVipActive = false;
                    }
                }
                if (row["CostPrice"] != null && row["CostPrice"].ToString() != "")
                {
                    model.CostPrice = TypeHelper.ObjectToDecimal(row["CostPrice"].ToString());
                }
                if (row["Wight"] != null && row["Wight"].ToString() != "")
                {
                    model.Wight = TypeHelper.ObjectToDecimal(row["Wight"].ToString());
                }
                if (row["Volumn"] != null && row["Volumn"].ToString() != "")
                {
                    model.Volumn = TypeHelper.ObjectToDecimal(row["Volumn"].ToString());
                }
                if (row["State"] != null && row["State"].ToString() != "")
                {
                    model.State = int.Parse(row["State"].ToString());
                }
                if (row["ISWarring"] != null && row["ISWarring"].ToString() != "")
                {
                    if ((row["ISWarring"].ToString() == "1") || (row["ISWarring"].ToString().ToLower() == "true"))
                    {
                        model.ISWarring = true;
                    }
                    else
                    {
                        model.ISWarring = false;
                    }
                }
                if (row["IsBest"] != null && row["IsBest"].ToString() != "")
                {
                    if ((row["IsBest"].ToString() == "1") || (row["IsBest"].ToString().ToLower() == "true"))
                    {
                        model.IsBest = true;
                    }
                    else
                    {
                        model.IsBest = false;
                    }
                }
                if (row["IsHot"] != null && row["IsHot"].ToString() != "")
                {
                    if ((row["IsHot"].ToString() == "1") || (row["IsHot"].ToString().ToLower() == "true"))
                    {
                        model.IsHot = true;
                    }
                    else
                    {
                        model.IsHot = false;
                    }
                }
                if (row["IsNew"] != null && row["IsNew"].ToString() != "")
                {
                    if ((row["IsNew"].ToString() == "1") || (row["IsNew"].ToString().ToLower() == "true"))
                    {
                        model.IsNew = true;
                    }
                    else
                    {
                        model.IsNew = false;
                    }
                }
                if (row["IsShow"] != null && row["IsShow"].ToString() != "")
                {
                    if ((row["IsShow"].ToString() == "1") || (row["IsShow"].ToString().ToLower() == "true"))
                    {
                        model.IsShow = true;
                    }
                    else
                    {
                        model.IsShow = false;
                    }
                }
                if (row["ShowImg"] != null)
                {
                    model.ShowImg = row["ShowImg"].ToString();
                }
                if (row["StoreAllNumber"] != null && row["StoreAllNumber"].ToString() != "")
                {
                    model.StoreAllNumber = int.Parse(row["StoreAllNumber"].ToString());
                }
                if (row["SaleCount"] != null && row["SaleCount"].ToString() != "")
                {
                    model.SaleCount = int.Parse(row["SaleCount"].ToString());
                }
                if (row["VisitCount"] != null && row["VisitCount"].ToString() != "")
                {
                    model.VisitCount = int.Parse(row["VisitCount"].ToString());
                }
                if (row["ReviewCount"] != null && row["ReviewCount"].ToString() != "")
                {
                    model.ReviewCount = int.Parse(row["ReviewCount"].ToString());
                }
                if (row["Star1Count"] != null && row["Star1Count"].ToString() != "")
                {
                    model.Star1Count = int.Parse(row["Star1Count"].ToString());
                }
                if (row["Star2Count"] != null && row["Star2Count"].ToString() != "")
                {
                    model.Star2Count = int.Parse(row["Star2Count"].ToString());
                }
                if (row["Star3Count"] != null && row["Star3Count"].ToString() != "")
                {
                    model.Star3Count = int.Parse(row["Star3Count"].ToString());
                }
                if (row["Star4Count"] != null && row["Star4Count"].ToString() != "")
                {
                    model.Star4Count = int.Parse(row["Star4Count"].ToString());
                }
                if (row["Star5Count"] != null && row["Star5Count"].ToString() != "")
                {
                    model.Star5Count = int.Parse(row["Star5Count"].ToString());
                }
                if (row["IsDistr"] != null && row["IsDistr"].ToString() != "")
                {
                    if ((row["IsDistr"].ToString() == "1") || (row["IsDistr"].ToString().ToLower() == "true"))
                    {
                        model.IsDistr = true;
                    }
                    else
                    {
                        model.IsDistr = false;
                    }
                }
                if (row["CommissionMode"] != null && row["CommissionMode"].ToString() != "")
                {
                    model.CommissionMode = int.Parse(row["CommissionMode"].ToString());
                }
                if (row["CommissionLev1"] != null && row["CommissionLev1"].ToString() != "")
                {
                    model.CommissionLev1 = decimal.Parse(row["CommissionLev1"].ToString());
                }
                if (row["CommissionLev2"] != null && row["CommissionLev2"].ToString() != "")
                {
                    model.CommissionLev2 = decimal.Parse(row["CommissionLev2"].ToString());
                }
                if (row["CommissionLev3"] != null && row["CommissionLev3"].ToString() != "")
                {
                    model.CommissionLev3 = decimal.Parse(row["CommissionLev3"].ToString());
                }
                if (row["BonusLev1"] != null && row["BonusLev1"].ToString() != "")
                {
                    model.BonusLev1 = decimal.Parse(row["BonusLev1"].ToString());
                }
                if (row["BonusLev2"] != null && row["BonusLev2"].ToString() != "")
                {
                    model.BonusLev2 = decimal.Parse(row["BonusLev2"].ToString());
                }
                if (row["BonusLev3"] != null && row["BonusLev3"].ToString() != "")
                {
                    model.BonusLev3 = decimal.Parse(row["BonusLev3"].ToString());
                }
                if (row["description"] != null)
                {
                    model.description = row["description"].ToString();
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["Eid"] != null && row["Eid"].ToString() != "")
                {
                    model.EID = int.Parse(row["Eid"].ToString());
                }
                if (row["ProductStyle"] != null && row["ProductStyle"].ToString() != "")
                {
                    model.ProductStyle = int.Parse(row["ProductStyle"].ToString());
                }
                if (row["SkuCode"] != null)
                {
                    model.SkuCode = row["SkuCode"].ToString();
                }
                if (row["WarnStore"] != null && row["WarnStore"].ToString() != "")
                {
                    model.WarnStore = int.Parse(row["WarnStore"].ToString());
                }
                // SkuCodeList is the comma-joined list of SKU codes that the list queries build
                // with STUFF and FOR XML PATH. A product with no SKU rows gets DBNull there and so
                // an empty string here.
                if (row["SkuCodeList"] != null)
                {
                    model.SkuCodeList = row["SkuCodeList"].ToString();
                }
            }
            return model;
        }

        /// <summary>
        /// 得到一个对象实体  列表使用
        /// </summary>
        public ProductsModel DataRowToPSModel(DataRow row)
        {
            // Fills just the eleven columns that GetProductsByCateID and GetProductsBySome select,
            // so those lighter rows map without missing-column errors. Every other model property
            // keeps its default, so callers should not rely on stock, state or category from these
            // models.
            ProductsModel model = new ProductsModel();
            if (row != null)
            {
                if (row["ProductCode"] != null)
                {
                    model.ProductCode = row["ProductCode"].ToString();
                }
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["MarketPrice"] != null && row["MarketPrice"].ToString() != "")
                {
                    // Prices use decimal.Parse here as in DataRowToModel, so text that fails to
                    // parse surfaces as an exception in the calling list method and makes it
                    // return null.
                    model.MarketPrice = decimal.Parse(row["MarketPrice"].ToString());
                }
                if (row["CostPrice"] != null && row["CostPrice"].ToString() != "")
                {
                    model.CostPrice = decimal.Parse(row["CostPrice"].ToString());
                }
                if (row["IsBest"] != null && row["IsBest"].ToString() != "")
                {
                    if ((row["IsBest"].ToString() == "1") || (row["IsBest"].ToString().ToLower() == "true"))
                    {
                        model.IsBest = true;
                    }
                    else
                    {
                        model.IsBest = false;
                    }
                }
                if (row["IsHot"] != null && row["IsHot"].ToString() != "")
                {
                    if ((row["IsHot"].ToString() == "1") || (row["IsHot"].ToString().ToLower() == "true"))
                    {
                        model.IsHot = true;
                    }
                    else
                    {
                        model.IsHot = false;
                    }
                }
                if (row["IsNew"] != null && row["IsNew"].ToString() != "")
                {
                    if ((row["IsNew"].ToString() == "1") || (row["IsNew"].ToString().ToLower() == "true"))
                    {
                        model.IsNew = true;
                    }
                    else
                    {
                        model.IsNew = false;
                    }
                }
                if (row["ShowImg"] != null)
                {
                    model.ShowImg = row["ShowImg"].ToString();
                }
                if (row["SaleCount"] != null && row["SaleCount"].ToString() != "")
                {
                    // The three counters use the same int.Parse round trip as DataRowToModel and
                    // stay 0 when the column is null.
                    model.SaleCount = int.Parse(row["SaleCount"].ToString());
                }
                if (row["VisitCount"] != null && row["VisitCount"].ToString() != "")
                {
                    model.VisitCount = int.Parse(row["VisitCount"].ToString());
                }
                if (row["ReviewCount"] != null && row["ReviewCount"].ToString() != "")
                {
                    model.ReviewCount = int.Parse(row["ReviewCount"].ToString());
                }

            }
            return model;
        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataTable GetList(int SiteID, string Title, int CateID, int State)
        {
            // Returns every product of a site in a given State, highest DisplayOrder first, with a
            // category title and the product's SKU codes attached. A non-blank Title and a
            // non-zero CateID narrow the result. The rows carry CateName and SkuCodeList, the
            // shape DataRowToPModel reads. On error it logs and returns null.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.Append(@"select ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode,WarnStore,");
                // The category table name uses only the prefix, with no site table number, and the
                // subquery matches on the second-level category id alone.
                strSql.AppendFormat("(select Title from {0}CateGories where CateId=a.SecondCateid) as CateName,", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // STUFF(... FOR XML PATH('') ..., 1, 1, '') joins the SKU codes into one string:
                // each code is prefixed with a comma, the pieces are concatenated, and STUFF
                // removes the first character. Example: codes S1 and S2 give ",S1,S2" and then
                // "S1,S2". No codes give NULL. Codes containing XML-special characters such as &
                // come out entity-encoded.
                strSql.AppendFormat(" Stuff((Select ','+ convert(varchar(max),SkuCode) From {0}ProductSkus{1} b ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("Where b.ProductCode=a.ProductCode and b.SiteID=@SiteID  ");
                strSql.AppendFormat(" For xml Path('')),1,1,'') As SkuCodeList");
                strSql.AppendFormat(" from {0}products{1} a where a.SiteID=@SiteID and State=@State", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // A null Title throws here, and the catch returns null; a blank Title skips the
                // filter.
                if (Title.Trim() != "")
                {
                    // The LIKE value is wrapped in % below, so the text can match anywhere in the
                    // title. A % or _ inside Title also acts as a wildcard.
                    strSql.Append(" and  Title like @Title");
                }
                if (CateID != 0)
                {
                    // CateID is an int, so appending it as text adds only digits. The product
                    // matches when either its first-level or its second-level category equals
                    // CateID.
                    strSql.Append(" and  (SecondCateid=" + CateID + " or FirstCateid=" + CateID + " )");
                }
                // Ties on DisplayOrder fall back to the newest AddTime. The other list queries
                // here sort the same way.
                strSql.Append(" order by a.DisplayOrder desc,AddTime desc");
                // @Title is supplied even when the filter is skipped, and SQL Server accepts a
                // parameter the text does not use. The parameter has no size, so SqlClient sizes
                // it from the value.
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@State", SqlDbType.TinyInt,1),
                     new SqlParameter("@Title", SqlDbType.NVarChar)};

                para[0].Value = SiteID;
                // State binds as TinyInt, so a value outside 0 to 255 fails when the command runs,
                // and the method returns null.
                para[1].Value = State;
                para[2].Value = "%" + Title + "%";

                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para).Tables[0];
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获得预警列表
        /// </summary>
        public DataTable GetWarnList(int SiteID, string Title, int CateID, int PageIndex, int PageSize, ref int count)
        {
            // Pages through the site's products that have ISWarring=1 and State=0, with the same
            // extra columns as GetList, using FYHelper.GetPageList3. That helper takes the field
            // list, the where clause and the ordering as text. count is passed to it by reference
            // together with PageIndex and PageSize.
            StringBuilder strSql = new StringBuilder();

            try
            {
                string strFields = @"ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,description,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode,WarnStore,";
                // SiteID is formatted into the SKU subquery as a number, because the paging helper
                // receives plain text with no parameter list.
                strFields += string.Format("(select Title from {0}CateGories where CateId=a.SecondCateid) as CateName,Stuff((Select ','+ convert(varchar(max),SkuCode) From {0}ProductSkus{1} b Where b.ProductCode=a.ProductCode and b.SiteID={2}  For xml Path('')),1,1,'') As SkuCodeList ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID), SiteID);

                // The base filter keeps only flagged products in State 0; UpdateWarn,
                // UpdateNotWarnTrans and the store methods are what move products in and out of
                // this list.
                string strWhere = "a.SiteID=" + SiteID + " and ISWarring=1 and State=0";

                if (Title.Trim() != "")
                {
                    // Title goes through Utils.CheckSqlKeyword and is then written inside a quoted
                    // LIKE literal, so the match is anywhere in the title.
                    strWhere = strWhere + " and  Title like '%" + Utils.CheckSqlKeyword(Title) + "%'";
                }
                if (CateID != 0)
                {
                    // The category test matches either level, as in GetList.
                    strWhere = strWhere + " and  (SecondCateid=" + CateID + " or FirstCateid=" + CateID + " )";
                }
                string orderByCommand = "order by DisplayOrder desc,AddTime desc";

                // The table argument carries a fixed database and schema prefix and the alias a,
                // which the field list's subqueries refer to as a.SecondCateid and a.ProductCode.
                // The alias must stay in step with those references.
                DataTable dt = FYHelper.GetPageList3(ConfigHelper.GetRDBSConfig().RDBSConnectString, "NewShopping.dbo." + ConfigHelper.GetRDBSConfig().RDBSTablePre + "products" + GeneralRoute.GetTableNumBySiteId(SiteID) + " a", strFields, strWhere, orderByCommand, "order by DisplayOrder desc,addtime desc", PageSize, PageIndex, ref count);

                return dt;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ProductsModel> GetProductsByCateID(int SiteID, int CateId, int State, int top)
        {
            // Returns up to top visible products (IsShow=1) of one category and State, each mapped
            // with DataRowToPSModel. An empty list means no match, and null means the query
            // failed.
            StringBuilder strSql = new StringBuilder();

            try
            {
                // top is an int written into the text. A value of 0 returns no rows, and a
                // negative value makes SQL Server reject the statement, which the catch turns into
                // null.
                strSql.Append(@"select top " + top + " ProductCode,Title,MarketPrice,CostPrice,IsBest,IsHot,IsNew,ShowImg,SaleCount,VisitCount,ReviewCount");
                strSql.AppendFormat(" from {0}products{1} where SiteID=@SiteID and IsShow=1 and State=@State", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // One @CateId parameter is used twice, so the category matches at either level.
                strSql.Append(" and  (SecondCateid=@CateId or FirstCateid=@CateId)");

                strSql.Append(" order by DisplayOrder desc,AddTime desc");
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@State", SqlDbType.TinyInt,1),
                     new SqlParameter("@CateId", SqlDbType.Int,4)};

                para[0].Value = SiteID;
                para[1].Value = State;
                para[2].Value = CateId;
                DataTable dt = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para).Tables[0];

                // The list is created before the row check, so a query with no rows returns an
                // empty list rather than null.
                List<ProductsModel> li = new List<ProductsModel>();
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {

                        li.Add(Instance.DataRowToPSModel(dr));

                    }
                }
                return li;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<ProductsModel> GetProductsBySome(int SiteID, string ProductCodeList, int State)
        {
            // Loads the visible products in a given State whose codes appear in ProductCodeList.
            // The result follows DisplayOrder and AddTime, not the order of the list, and codes
            // that match nothing simply produce no row.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.Append(@"select ProductCode,Title,MarketPrice,CostPrice,IsBest,IsHot,IsNew,ShowImg,SaleCount,VisitCount,ReviewCount");
                strSql.AppendFormat(" from {0}products{1} where SiteID=@SiteID and IsShow=1 and State=@State", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                List<SqlParameter> codeParas = new List<SqlParameter>();
                // BuildInList adds one @CodeN parameter per item, so the IN list can be as long as
                // the server accepts. A null or empty list binds one empty code.
                strSql.Append(" and ProductCode in(" + BuildInList(ProductCodeList, "@Code", SqlDbType.NVarChar, 30, codeParas) + ")");

                strSql.Append(" order by DisplayOrder desc,AddTime desc");
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@State", SqlDbType.TinyInt,1)};

                para[0].Value = SiteID;
                para[1].Value = State;
                // The fixed parameters and the list parameters are joined into one array; their
                // order does not matter, because they bind by name.
                DataTable dt = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray()).Tables[0];

                List<ProductsModel> li = new List<ProductsModel>();
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {

                        li.Add(Instance.DataRowToPSModel(dr));

                    }
                }
                return li;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 更新顺序
        /// </summary>
        public bool UpdateOrder(int SiteID, string ProductCode, int OrderNum)
        {
            // Sets DisplayOrder, which every list query here sorts on in descending order, so a
            // larger number puts the product earlier. Returns true when at least one row changed,
            // and false when none matched or on error.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("DisplayOrder=@DisplayOrder");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = OrderNum;
                para[2].Value = ProductCode;
                // ExecuteNonQuery's row count is the only success signal, so an unknown code and a
                // database error both give false.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量下架
        /// </summary>
        public bool UpdateOutList(int SiteID, string Codelist)
        {
            // Sets State=2 for each listed code of the site in one statement. True means at least
            // one row changed, not that every listed code was found.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=2");
                List<SqlParameter> codeParas = new List<SqlParameter>();
                strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas) + ") and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                     };
                para[0].Value = SiteID;

                // The SiteID parameter is joined with the @CodeN parameters into one array for the
                // single statement.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray());
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 下架
        /// </summary>
        public bool UpdateOut(int SiteID, string ProductCode)
        {
            // Single-code form of UpdateOutList. UpdateSold writes the same State=2.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=2");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量上架
        /// </summary>
        public bool UpdateShowList(int SiteID, string Codelist)
        {
            // Sets IsShow=1 for the listed codes without touching State. GetOnShowModel and
            // GetOnShowCount need both IsShow=1 and State=0, so a product outside State 0 stays
            // off those results after this call.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("IsShow=1");
                List<SqlParameter> codeParas = new List<SqlParameter>();
                strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas) + ") and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                     };
                para[0].Value = SiteID;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray());
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 上架
        /// </summary>
        public bool UpdateShow(int SiteID, string ProductCode)
        {
            // Single-code form of UpdateShowList; it changes IsShow only.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("IsShow=1");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量隐藏
        /// </summary>
        public bool UpdateHideList(int SiteID, string Codelist)
        {
            // Clears IsShow for the listed codes. The products keep their State but drop out of
            // every query filtered on IsShow=1, including GetProductsByCateID and
            // GetProductsBySome.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("IsShow=0");
                List<SqlParameter> codeParas = new List<SqlParameter>();
                strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas) + ") and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                     };
                para[0].Value = SiteID;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray());
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public bool UpdateHide(int SiteID, string ProductCode)
        {
            // Single-code form of UpdateHideList.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("IsShow=0");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量上架
        /// </summary>
        public bool UpdateUPList(int SiteID, string Codelist)
        {
            // Sets State=0 for the listed codes, the state that the on-show and warning queries
            // filter on. It does not change IsShow.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=0");
                List<SqlParameter> codeParas = new List<SqlParameter>();
                strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas) + ") and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                     };
                para[0].Value = SiteID;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray());
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 上架
        /// </summary>
        public bool UpdateUP(int SiteID, string ProductCode)
        {
            // Single-code form of UpdateUPList.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=0");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量下架
        /// </summary>
        public bool UpdateDownList(int SiteID, string Codelist)
        {
            // Sets State=1 for the listed codes. Then, for those whose StoreAllNumber is 0, it
            // overwrites the state with 2, the value the stock methods use when stock reaches
            // zero.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=1");
                List<SqlParameter> codeParas = new List<SqlParameter>();
                strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas) + ") and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                     };
                para[0].Value = SiteID;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray());

                if (rows > 0)
                {
                    // The second statement runs only when the first changed rows. It is a separate
                    // SQLHelper call on its own connection, not in a transaction with the first,
                    // and its row count is not checked, so the method returns true once the first
                    // update succeeds.
                    strSql = new StringBuilder();
                    strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                    strSql.Append("State=2");
                    // A new parameter list and array are built instead of reusing the first ones.
                    // A SqlParameter that still belongs to one command's collection throws
                    // ArgumentException when added to another.
                    List<SqlParameter> codeParas1 = new List<SqlParameter>();
                    strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas1) + ") and SiteID=@SiteID and StoreAllNumber=0");
                    para = new SqlParameter[]{
                       new SqlParameter("@SiteID", SqlDbType.Int,4)
                         };
                    para[0].Value = SiteID;

                    int rows1 = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas1).ToArray());

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 下架
        /// </summary>
        public bool UpdateDown(int SiteID, string ProductCode)
        {
            // Single-code State=1. Unlike UpdateDownList, it does not then move zero-stock
            // products to State 2.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=1");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量收藏
        /// </summary>
        public bool UpdateColletionList(int SiteID, string Codelist)
        {
            // Sets State=3 for the listed codes. Products in State 3 fall outside the State 0
            // filters of GetOnShowModel, GetOnShowCount and GetWarnList; GetList can still return
            // them when given State 3.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=3");
                List<SqlParameter> codeParas = new List<SqlParameter>();
                strSql.Append(" where ProductCode in(" + BuildInList(Codelist, "@Code", SqlDbType.NVarChar, 30, codeParas) + ") and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                     };
                para[0].Value = SiteID;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(codeParas).ToArray());
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 收藏
        /// </summary>
        public bool UpdateColletion(int SiteID, string ProductCode)
        {
            // Single-code form of UpdateColletionList.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=3");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 售罄
        /// </summary>
        public bool UpdateSold(int SiteID, string ProductCode)
        {
            // Writes State=2 directly, without checking stock. The stock methods also set 2 when
            // stock reaches 0, and they move it back to 1 when stock returns, so a later stock
            // increase can undo this call.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("State=2");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 设置警示库存
        /// </summary>
        public bool UpdateWarn(int SiteID, string ProductCode)
        {
            // Sets ISWarring=1, which puts the product into GetWarnList as long as its State is 0.
            // The store methods can set the same flag from stock levels.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("ISWarring=1");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 取消警示库存
        /// </summary>
        public void UpdateNotWarnTrans(ref SqlCommand cmd, int SiteID, string ProductCode)
        {
            // Fills the caller's command with an update that clears ISWarring; the caller executes
            // it inside its own transaction. Parameters are appended rather than replaced, so the
            // caller clears cmd.Parameters first, as the transaction methods here do before each
            // builder.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("ISWarring=0");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 累加销售量
        /// </summary>
        public bool UpdateSaleCountTrans(int SiteID, string ProductCode, int Count)
        {
            // Runs directly on its own connection through SQLHelper rather than on a caller's
            // command. The addition happens in SQL, so concurrent calls each add their share, and
            // a negative Count lowers the total. Example: SaleCount 10 with Count 3 leaves 13.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("SaleCount=SaleCount+@Count");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     	new SqlParameter("@Count", SqlDbType.Int,4)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                para[2].Value = Count;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新简单商品信息
        /// </summary>
        public void UpdatePsSomeTrans(ref SqlCommand cmd, int SiteID, string ProductCode, int kuncun, decimal minmoney, decimal maxmoney)
        {
            // Fills the caller's command with an update of total stock and the low and high shop
            // prices: kuncun goes to StoreAllNumber, minmoney to ShopLowPrice and maxmoney to
            // ShopHighPrice. It does not touch State or ISWarring, so those stay as they were even
            // when the new stock is 0.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("StoreAllNumber=@StoreAllNumber,");
                strSql.Append("ShopLowPrice=@ShopLowPrice,");
                strSql.Append("ShopHighPrice=@ShopHighPrice");
                strSql.Append(" where ProductCode =@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                         new SqlParameter("@StoreAllNumber", SqlDbType.Int,4),
                          new SqlParameter("@ShopLowPrice", SqlDbType.Decimal,9),
                           new SqlParameter("@ShopHighPrice", SqlDbType.Decimal,9)
                    };
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                para[2].Value = kuncun;
                para[3].Value = minmoney;
                para[4].Value = maxmoney;

                // Only text and parameters are set; executing, and checking the row count, is left
                // to the caller's transaction.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 更新商品标题
        /// </summary>
        public bool UpdateTitle(int SiteID, string ProductCode, string Title)
        {
            // Title binds as NVarChar(100), the same size that AddTrans and UpdateTrans use for
            // this column.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("Title=@Title");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@Title", SqlDbType.NVarChar,100),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = Title;
                para[2].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 3、更新分类信息
        /// </summary>
        public bool UpdateCate(int SiteID, string ProductCode, int FirstCateid, int SecondCateid, int ThirdCateid)
        {
            // Writes the first-level and second-level category ids. Both bind as SmallInt, so an
            // id above 32767 fails at execution, and the catch returns false.
            StringBuilder strSql = new StringBuilder();

            try
            {

                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("FirstCateid=@FirstCateid,");
                strSql.Append("SecondCateid=@SecondCateid");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@FirstCateid", SqlDbType.SmallInt,2),
                     new SqlParameter("@SecondCateid", SqlDbType.SmallInt,2)};

                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                para[2].Value = FirstCateid;
                para[3].Value = SecondCateid;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 添加商品事务
        /// </summary>
        public int TransAdd(AddProductModel addproductmodel)
        {
            // Inserts a product with its images, SKU attribute rows, SKUs and member-level prices
            // inside one transaction on one connection. Each step reuses the same SqlCommand: the
            // parameters are cleared, a DAL builder sets the text and parameters, and the code
            // here executes it. Returns 1 after commit, -6 when the main insert or a child insert
            // reports no rows, and -10 on an exception.
            int obj = 0;

            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // Open and BeginTransaction sit outside the try, so a connection failure
                // propagates to the caller instead of becoming -10; the using block still disposes
                // the connection.
                conn.Open();
                // The transaction name is only a label sent to SQL Server; every transaction
                // method here uses the same one.
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                // The command must carry the transaction, or SqlClient refuses to run it on a
                // connection that has a pending local transaction.
                cmd.Transaction = trans;
                try
                {
                    object result = null;

                    //产品主表
                    cmd.Parameters.Clear();
                    // AddTrans only prepares the insert; the next line runs it.
                    Instance.AddTrans(ref cmd, addproductmodel.Products);
                    // ExecuteNonQuery returns the affected-row count. The identity selected by the
                    // trailing statement in AddTrans is not read here.
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        // Rolling back and setting trans to null keeps the finally block from
                        // rolling back a second time.
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    else
                    {
                        //顺序展示图片表
                        AddImg(ref cmd, addproductmodel, ref trans, ref obj, result);

                        //属性表
                        AddSkuTeam(ref cmd, addproductmodel, ref trans, ref obj, result);

                        //商品规格表
                        AddSku(ref cmd, addproductmodel, ref trans, ref obj, result);

                        //会员等级价格表
                        AddLevelPrice(ref cmd, addproductmodel, ref trans, ref obj, result);
                    }
                    // The four helpers run in the order images, attribute rows, SKUs, prices. Each
                    // can roll back, clear trans through its ref parameter and set obj to -6.
                    // Commit happens only when obj is still 0, and that test also covers a failed
                    // main insert.
                    if (obj == 0)
                    {
                        trans.Commit();
                        trans = null;
                        obj = 1;
                    }

                }
                catch (Exception ex)
                {
                    // Any exception, including one raised inside another DAL class, ends the whole
                    // add with -10 and leaves the rollback to the finally block.
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    // The using block's Dispose also closes the connection, and closing twice is
                    // harmless.
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// 添加顺序展示图片表
        /// </summary>
        public void AddImg(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Inserts each image of the product through ProductImagesDAL on the shared command. A
            // row count of 0 rolls back, clears the caller's trans through the ref parameter and
            // sets obj to -6. The result parameter is only a scratch variable, and the caller's
            // value is not changed.
            foreach (ProductImagesModel v in addproductmodel.ProductImagesList)
            {
                sqlcmd.Parameters.Clear();
                ProductImagesDAL.Instance.AddTrans(ref sqlcmd, v);
                result = sqlcmd.ExecuteNonQuery();
                // The affected count is turned into text and back into an int; any value not above
                // zero counts as a failure.
                if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -6;
                }
            }
        }


        /// <summary>
        /// 添加属性表
        /// </summary>
        public void AddSkuTeam(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {

            // For each SKU attribute row, first resolves AttrvalueId when it is 0. It looks the
            // value up by attribute, site and name, and inserts a new attribute value when none
            // exists. The resolved id is written back onto the model object, so later steps and
            // the caller see it. The attribute row itself is inserted after that.
            foreach (ProductSkusTeamModel v in addproductmodel.ProductSkusTeamList)
            {

                if (v.AttrvalueId == 0)
                {
                    //先查此属性中是否已存在此属性值
                    sqlcmd.Parameters.Clear();
                    AttributeValuesDAL.Instance.GetModel(ref sqlcmd, v.AttrId, v.SiteID, v.AttrValueName);
                    // ExecuteScalar returns the first column of the first row. A positive int is
                    // taken as the existing value's id; anything else, including no row, counts as
                    // not found.
                    result = sqlcmd.ExecuteScalar();
                    if (TypeHelper.ObjectToInt(result) > 0)
                    {
                        //存在
                        v.AttrvalueId = TypeHelper.ObjectToInt(result);
                    }
                    else
                    {
                        //不存在，先添加属性
                        sqlcmd.Parameters.Clear();
                        AttributeValuesModel amodel = new AttributeValuesModel();
                        amodel.SiteId = v.SiteID;
                        amodel.AttrId = v.AttrId;
                        amodel.AttrValue = v.AttrValueName;
                        AttributeValuesDAL.Instance.AddTrans(ref sqlcmd, amodel);
                        // The scalar that the insert returns is taken as the new value's id; a
                        // result of 0 or a non-number counts as a failed insert.
                        result = sqlcmd.ExecuteScalar();
                        if (TypeHelper.ObjectToInt(result) > 0)
                        {
                            v.AttrvalueId = TypeHelper.ObjectToInt(result);
                        }
                        else
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            obj = -6;

                        }
                    }
                }
                // Runs whether AttrvalueId came from the model, from the lookup or from the new
                // insert. After a failed insert above, the id is still 0 at this point.
                sqlcmd.Parameters.Clear();
                //添加SKU属性
                ProductSkusTeamDAL.Instance.AddTrans(ref sqlcmd, v);
                result = sqlcmd.ExecuteNonQuery();
                if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -6;
                }

            }
        }

        /// <summary>
        /// 添加商品规格表
        /// </summary>
        public void AddSku(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Inserts each SKU on the shared command, applying the same zero-rows rule as AddImg.
            foreach (ProductSkusModel v in addproductmodel.ProductSkusList)
            {
                sqlcmd.Parameters.Clear();
                ProductSkusDAL.Instance.AddTrans(ref sqlcmd, v);
                result = sqlcmd.ExecuteNonQuery();
                if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -6;
                }
            }
        }

        /// <summary>
        /// 插入会员价格表
        /// </summary>
        public void AddLevelPrice(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {

            // ProductLevelPriceList is a list of lists, one inner list per price group, and every
            // price in every group is inserted here. The outer position is the index that
            // UpdateSku and ReAddSku pair with SKU order.
            foreach (List<ProductLevelPriceModel> list in addproductmodel.ProductLevelPriceList)
            {
                foreach (ProductLevelPriceModel v in list)
                {
                    sqlcmd.Parameters.Clear();
                    ProductLevelPriceDAL.Instance.AddTrans(ref sqlcmd, v);
                    result = sqlcmd.ExecuteNonQuery();
                    if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                        obj = -6;
                    }
                }
            }
        }

        /// <summary>
        /// 插入多规格会员价格表
        /// </summary>
        public void AddSinglePrice(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            //插入单规格独有的会员价格
            foreach (List<ProductLevelPriceModel> list in addproductmodel.ProductLevelPriceList)
            {
                // Handles only the prices whose PCode equals the product's own code, which are the
                // prices UpdateSku and ReAddSku skip. For each one it looks up an existing row by
                // site, code and member rid, updates it when found and inserts it otherwise.
                foreach (ProductLevelPriceModel v in list)
                {
                    if (v.PCode == addproductmodel.Products.ProductCode)
                    {
                        sqlcmd.Parameters.Clear();
                        ProductLevelPriceDAL.Instance.GetModel(ref sqlcmd, addproductmodel.Products.SiteID, v.PCode, v.UserRid);
                        // The builder only sets text and parameters. The scalar it returns is read
                        // as an int, and any value above 0 means a row exists.
                        result = sqlcmd.ExecuteScalar();
                        sqlcmd.Parameters.Clear();
                        if (TypeHelper.ObjectToInt(result) > 0)
                        {
                            //修改
                            ProductLevelPriceDAL.Instance.UpdateTrans(ref sqlcmd, v);
                        }
                        else
                        {
                            //新增
                            ProductLevelPriceDAL.Instance.AddTrans(ref sqlcmd, v);
                        }
                        result = sqlcmd.ExecuteNonQuery();
                        // Here only a null or empty result stops the step. The count is a boxed
                        // int whose text is never empty, so a statement that changes zero rows
                        // passes, unlike in AddImg and AddSku, where zero counts as a failure.
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            obj = -6;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 添加商品基础信息
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ProductsModel model)
        {
            // Fills the caller's command with an insert of every product column except
            // description, followed by select @@IDENTITY; nothing is executed here. UpdateDesp
            // writes description separately.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The target table follows model.SiteID, so the model's site must be set before
                // this call or the row goes to another site's table.
                strSql.AppendFormat("insert into {0}Products{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
                strSql.Append(@"ProductCode,AgentsId,SiteID,Title,SecondCateid,FirstCateid,Brandid,ShopLowPrice,ShopHighPrice,MarketPrice,IsVipActive,CostPrice,Wight,Volumn,State,ISWarring,IsBest,IsHot,IsNew,IsShow,ShowImg,StoreAllNumber,SaleCount,VisitCount,ReviewCount,Star1Count,Star2Count,Star3Count,Star4Count,Star5Count,IsDistr,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,BonusLev1,BonusLev2,BonusLev3,DisplayOrder,AddTime,ModTime,Eid,ProductStyle,SkuCode,WarnStore)");

                strSql.Append(@" values (");
                strSql.Append(@"@ProductCode,@AgentsId,@SiteID,@Title,@SecondCateid,@FirstCateid,@Brandid,@ShopLowPrice,@ShopHighPrice,@MarketPrice,@IsVipActive,@CostPrice,@Wight,@Volumn,@State,@ISWarring,@IsBest,@IsHot,@IsNew,@IsShow,@ShowImg,@StoreAllNumber,@SaleCount,@VisitCount,@ReviewCount,@Star1Count,@Star2Count,@Star3Count,@Star4Count,@Star5Count,@IsDistr,@CommissionMode,@CommissionLev1,@CommissionLev2,@CommissionLev3,@BonusLev1,@BonusLev2,@BonusLev3,@DisplayOrder,@AddTime,@ModTime,@Eid,@ProductStyle,@SkuCode,@WarnStore)");
                // @@IDENTITY is the last identity produced in the session, including one made by a
                // trigger. TransAdd runs this text with ExecuteNonQuery, so the value is not read.
                strSql.Append(@";select @@IDENTITY");
                // Entries in this array are matched by position: para[i] below must be the
                // placeholder at entry i here. A new column therefore needs an entry in the column
                // list, the values list, this array and the assignments, all at the same index.
                SqlParameter[] para ={
                    new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@AgentsId", SqlDbType.Int,4),
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@Title", SqlDbType.NVarChar,100),
                     new SqlParameter("@SecondCateid", SqlDbType.SmallInt,2),
                     new SqlParameter("@FirstCateid", SqlDbType.SmallInt,2),
                     new SqlParameter("@Brandid", SqlDbType.Int,4),
                     new SqlParameter("@ShopLowPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@ShopHighPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@MarketPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@IsVipActive", SqlDbType.Bit,1),
                     new SqlParameter("@CostPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@Wight", SqlDbType.Decimal,9),
                     new SqlParameter("@Volumn", SqlDbType.Decimal,9),
                     new SqlParameter("@State", SqlDbType.TinyInt,1),
                     new SqlParameter("@ISWarring", SqlDbType.Bit,1),
                     new SqlParameter("@IsBest", SqlDbType.Bit,1),
                     new SqlParameter("@IsHot", SqlDbType.Bit,1),
                     new SqlParameter("@IsNew", SqlDbType.Bit,1),
                     new SqlParameter("@IsShow", SqlDbType.Bit,1),
                     new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
                     new SqlParameter("@StoreAllNumber", SqlDbType.Int,4),
                     new SqlParameter("@SaleCount", SqlDbType.Int,4),
                     new SqlParameter("@VisitCount", SqlDbType.Int,4),
                     new SqlParameter("@ReviewCount", SqlDbType.Int,4),
                     new SqlParameter("@Star1Count", SqlDbType.Int,4),
                     new SqlParameter("@Star2Count", SqlDbType.Int,4),
                     new SqlParameter("@Star3Count", SqlDbType.Int,4),
                     new SqlParameter("@Star4Count", SqlDbType.Int,4),
                     new SqlParameter("@Star5Count", SqlDbType.Int,4),
                     new SqlParameter("@IsDistr", SqlDbType.Bit,1),
                     new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
                     new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
                     new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
                     new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
                     new SqlParameter("@BonusLev1", SqlDbType.Decimal,5),
                     new SqlParameter("@BonusLev2", SqlDbType.Decimal,5),
                     new SqlParameter("@BonusLev3", SqlDbType.Decimal,5),
                     new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
                     new SqlParameter("@AddTime", SqlDbType.DateTime),
                     new SqlParameter("@ModTime", SqlDbType.DateTime),
                     new SqlParameter("@Eid", SqlDbType.Int,4),
                       new SqlParameter("@ProductStyle", SqlDbType.TinyInt,1),
                      new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                        new SqlParameter("@WarnStore", SqlDbType.Int,4)

                };
                para[0].Value = model.ProductCode;
                para[1].Value = model.AgentsId;
                para[2].Value = model.SiteID;
                para[3].Value = model.Title;
                para[4].Value = model.SecondCateid;
                para[5].Value = model.FirstCateid;
                para[6].Value = model.Brandid;
                para[7].Value = model.ShopLowPrice;
                para[8].Value = model.ShopHighPrice;
                para[9].Value = model.MarketPrice;
                para[10].Value = model.IsVipActive;
                para[11].Value = model.CostPrice;
                para[12].Value = model.Wight;
                para[13].Value = model.Volumn;
                para[14].Value = model.State;
                // State, ISWarring and IsShow come straight from the model; nothing here derives
                // them from StoreAllNumber or WarnStore as the store methods do.
                para[15].Value = model.ISWarring;
                para[16].Value = model.IsBest;
                para[17].Value = model.IsHot;
                para[18].Value = model.IsNew;
                para[19].Value = model.IsShow;
                para[20].Value = model.ShowImg;
                para[21].Value = model.StoreAllNumber;
                para[22].Value = model.SaleCount;
                para[23].Value = model.VisitCount;
                para[24].Value = model.ReviewCount;
                para[25].Value = model.Star1Count;
                para[26].Value = model.Star2Count;
                para[27].Value = model.Star3Count;
                para[28].Value = model.Star4Count;
                para[29].Value = model.Star5Count;
                para[30].Value = model.IsDistr;
                para[31].Value = model.CommissionMode;
                para[32].Value = model.CommissionLev1;
                para[33].Value = model.CommissionLev2;
                para[34].Value = model.CommissionLev3;
                para[35].Value = model.BonusLev1;
                para[36].Value = model.BonusLev2;
                para[37].Value = model.BonusLev3;
                para[38].Value = model.DisplayOrder;
                // AddTime and ModTime are taken from the model as they are. A default DateTime is
                // below the minimum year 1753 of SQL datetime, and the insert fails.
                para[39].Value = model.AddTime;
                para[40].Value = model.ModTime;
                para[41].Value = model.EID;
                para[42].Value = model.ProductStyle;
                para[43].Value = model.SkuCode;
                para[44].Value = model.WarnStore;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }

        }


        /// <summary>
        /// 更新顺序展示图片表
        /// </summary>
        public void UpdateImg(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result, Random r, ref List<string> oldimg)
        {
            // Syncs the product's images. Each image in the model is matched to a stored row by
            // site, product code and ShowImg path; a match keeps its PimgCode and is updated,
            // otherwise a new code is generated and the image inserted. The kept codes are
            // collected in codelist and passed, with oldimg by reference, to DeleteImgTrans at the
            // end.
            string codelist = "'0'";
            foreach (ProductImagesModel v in addproductmodel.ProductImagesList)
            {
                //判断是否存在已有编码
                sqlcmd.Parameters.Clear();
                ProductImagesDAL.Instance.GetImgCodeModel(ref sqlcmd, v.SiteID, v.ProductCode, v.ShowImg);
                result = sqlcmd.ExecuteScalar();
                sqlcmd.Parameters.Clear();
                // A null or empty scalar means no stored image has this path, so the image takes
                // the insert branch.
                if (TypeHelper.To_String(result, "") != "")
                {
                    v.PimgCode = TypeHelper.To_String(result, "");
                    ProductImagesDAL.Instance.UpdateTrans(ref sqlcmd, v);
                }
                else
                {
                    // CodeHelper.GetCode receives the same Random for every image in the call, so
                    // all new codes come from one sequence.
                    v.PimgCode = CodeHelper.GetCode(v.SiteID, r);
                    ProductImagesDAL.Instance.AddTrans(ref sqlcmd, v);
                }

                result = sqlcmd.ExecuteNonQuery();
                // Only zero counts as a failure here; TypeHelper.ObjectToInt reads the boxed
                // count.
                if (result == null || TypeHelper.ObjectToInt(result) == 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -6;
                }
                // codelist starts as '0', so the list is never empty even when the model has no
                // images. With two images coded A and B it ends as '0','A','B'.
                codelist += ",'" + v.PimgCode + "'";
            }
            sqlcmd.Parameters.Clear();
            //删除指定之外的图片
            ProductImagesDAL.Instance.DeleteImgTrans(ref sqlcmd, codelist, addproductmodel.Products.ProductCode, addproductmodel.Products.SiteID, ref oldimg);
            // The delete's row count is not checked, so removing no images does not stop the
            // update.
            result = sqlcmd.ExecuteNonQuery();
        }
        /// <summary>
        /// 更新商品属性
        /// </summary>
        public void UpdateSkuTeam(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Inserts attribute rows for every SKU except the product's primary SkuCode, resolving
            // missing attribute value ids the same way AddSkuTeam does. Rows of the primary SKU
            // are left to UpdateSkuCS, which updates them in place.
            foreach (ProductSkusTeamModel v in addproductmodel.ProductSkusTeamList)
            {
                if (v.SkuCode != addproductmodel.Products.SkuCode)
                {
                    if (v.AttrvalueId == 0)
                    {
                        //先查此属性中是否已存在此属性值
                        sqlcmd.Parameters.Clear();
                        AttributeValuesDAL.Instance.GetModel(ref sqlcmd, v.AttrId, v.SiteID, v.AttrValueName);
                        result = sqlcmd.ExecuteScalar();
                        if (TypeHelper.ObjectToInt(result) > 0)
                        {
                            //存在
                            v.AttrvalueId = TypeHelper.ObjectToInt(result);
                        }
                        else
                        {
                            //不存在，先添加属性
                            sqlcmd.Parameters.Clear();
                            AttributeValuesModel amodel = new AttributeValuesModel();
                            amodel.SiteId = v.SiteID;
                            amodel.AttrId = v.AttrId;
                            amodel.AttrValue = v.AttrValueName;
                            AttributeValuesDAL.Instance.AddTrans(ref sqlcmd, amodel);
                            result = sqlcmd.ExecuteScalar();
                            if (TypeHelper.ObjectToInt(result) > 0)
                            {
                                v.AttrvalueId = TypeHelper.ObjectToInt(result);
                            }
                            else
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                obj = -6;

                            }
                        }

                    }
                    sqlcmd.Parameters.Clear();
                    //添加SKU属性
                    ProductSkusTeamDAL.Instance.AddTrans(ref sqlcmd, v);
                    // As in AddSinglePrice, a zero row count is not caught by this test; only a
                    // null or empty result rolls back.
                    result = sqlcmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                        obj = -6;
                    }
                }
            }
        }

        /// <summary>
        /// 更新商品规格表
        /// </summary>
        public void UpdateSku(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result, ref int num, ref List<string> oldskuimg)
        {
            //删除多规格商品非primary规格的图片
            sqlcmd.Parameters.Clear();
            // Before any SKU changes, GetSkuImg receives oldskuimg by reference for the SKU
            // images. Each SKU is then updated with UpdateSkuTrans, and num advances once per SKU
            // so that ProductLevelPriceList[num] is that SKU's price group.
            ProductSkusDAL.Instance.GetSkuImg(ref sqlcmd, addproductmodel.Products.SiteID, addproductmodel.Products.ProductCode, ref oldskuimg);
            foreach (ProductSkusModel v in addproductmodel.ProductSkusList)
            {
                // num starts at -1 in TransUpdate, so three SKUs use groups 0, 1 and 2.
                // ProductLevelPriceList needs at least one group per SKU; otherwise the index
                // throws and TransUpdate returns -10.
                num = num + 1;
                sqlcmd.Parameters.Clear();
                ProductSkusDAL.Instance.UpdateSkuTrans(ref sqlcmd, v);
                result = sqlcmd.ExecuteNonQuery();
                if (result == null || result.ToString().Trim().Length <= 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -6;
                }

                //updatemoney
                foreach (ProductLevelPriceModel v1 in addproductmodel.ProductLevelPriceList[num])
                {
                    // Prices carrying the product's own code are skipped here and left to
                    // AddSinglePrice. The rest are inserted as new rows, after DeleteLevelPrice
                    // has run earlier in the same transaction.
                    if (v1.PCode != addproductmodel.Products.ProductCode)
                    {
                        sqlcmd.Parameters.Clear();
                        ProductLevelPriceDAL.Instance.AddTrans(ref sqlcmd, v1);
                        result = sqlcmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            obj = -6;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 更新primary规格信息
        /// </summary>
        public void UpdateSkuCS(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Handles the attribute rows of the primary SKU, the one whose SkuCode equals
            // Products.SkuCode. Each row is resolved to a value id, then updated if the SKU
            // already has a row for that attribute and inserted otherwise. ids gathers the value
            // id of every row in the model and goes with the primary SkuCode to
            // DeletePSkuTeamTrans. It starts at "0" so it is never empty; rows with values 5 and 9
            // give "0,5,9".
            string ids = "0";
            foreach (ProductSkusTeamModel v in addproductmodel.ProductSkusTeamList)
            {
                if (v.SkuCode == addproductmodel.Products.SkuCode)
                {
                    if (v.AttrvalueId == 0)
                    {
                        //先查此属性中是否已存在此属性值
                        sqlcmd.Parameters.Clear();
                        AttributeValuesDAL.Instance.GetModel(ref sqlcmd, v.AttrId, v.SiteID, v.AttrValueName);
                        result = sqlcmd.ExecuteScalar();
                        if (TypeHelper.ObjectToInt(result) > 0)
                        {
                            //存在
                            v.AttrvalueId = TypeHelper.ObjectToInt(result);
                        }
                        else
                        {
                            //不存在，先添加属性
                            sqlcmd.Parameters.Clear();
                            AttributeValuesModel amodel = new AttributeValuesModel();
                            amodel.SiteId = v.SiteID;
                            amodel.AttrId = v.AttrId;
                            amodel.AttrValue = v.AttrValueName;
                            AttributeValuesDAL.Instance.AddTrans(ref sqlcmd, amodel);
                            result = sqlcmd.ExecuteScalar();
                            if (TypeHelper.ObjectToInt(result) > 0)
                            {
                                v.AttrvalueId = TypeHelper.ObjectToInt(result);
                            }
                            else
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                obj = -6;

                            }
                        }

                    }
                    sqlcmd.Parameters.Clear();
                    //判断原商品是否含有此属性
                    ProductSkusTeamDAL.Instance.GetModel(ref sqlcmd, v.SiteID, v.SkuCode, v.AttrId);
                    result = sqlcmd.ExecuteScalar();
                    sqlcmd.Parameters.Clear();
                    // The id is appended before the update or insert runs, so it is in the list
                    // even if that statement later fails.
                    ids += "," + v.AttrvalueId;
                    if (TypeHelper.ObjectToInt(result) > 0)
                    {
                        //存在,更改
                        ProductSkusTeamDAL.Instance.UpdateTrans(ref sqlcmd, v);
                    }
                    else
                    {
                        //不存在,新添加
                        ProductSkusTeamDAL.Instance.AddTrans(ref sqlcmd, v);
                    }

                    result = sqlcmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                        obj = -6;
                    }
                }
                else
                {
                    // Rows of other SKUs add their ids too. TransUpdate calls this after
                    // UpdateSkuTeam or ReAddSkuTeam, which have already written resolved ids back
                    // onto these models.
                    ids += "," + v.AttrvalueId;
                }
            }
            //删除单规格的多余属性
            sqlcmd.Parameters.Clear();
            // The primary SkuCode and the collected ids go to DeletePSkuTeamTrans. This is the
            // overload with an id list, unlike the product-wide one that DeleteSkuteam uses.
            ProductSkusTeamDAL.Instance.DeletePSkuTeamTrans(ref sqlcmd, addproductmodel.Products.SiteID, addproductmodel.Products.SkuCode, ids);
            result = sqlcmd.ExecuteNonQuery();
            if (result == null || result.ToString().Trim().Length <= 0)
            {
                sqltrans.Rollback();
                sqltrans = null;
                obj = -6;
            }
        }

        /// <summary>
        /// 删除商品属性
        /// </summary>
        public void DeleteSkuteam(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Prepares and runs the product-wide DeletePSkuTeamTrans overload, keyed by site and
            // product code, on the shared command and transaction.
            sqlcmd.Parameters.Clear();
            ProductSkusTeamDAL.Instance.DeletePSkuTeamTrans(ref sqlcmd, addproductmodel.Products.SiteID, addproductmodel.Products.ProductCode);
            result = sqlcmd.ExecuteNonQuery();
            if (result == null || result.ToString().Trim().Length <= 0)
            {
                sqltrans.Rollback();
                sqltrans = null;
                obj = -6;
            }
        }

        /// <summary>
        /// 删除商品价格
        /// </summary>
        public void DeleteLevelPrice(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Clears the product's member-level prices through ProductLevelPriceDAL, so the SKU
            // steps that follow insert them as new rows.
            sqlcmd.Parameters.Clear();
            ProductLevelPriceDAL.Instance.DeletePCodePriceTrans(ref sqlcmd, addproductmodel.Products.SiteID, addproductmodel.Products.ProductCode);
            result = sqlcmd.ExecuteNonQuery();
            if (result == null || result.ToString().Trim().Length <= 0)
            {
                sqltrans.Rollback();
                sqltrans = null;
                obj = -6;
            }
        }

        /// <summary>
        /// 删除商品规格表
        /// </summary>
        public void DeleteSku(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result, ref List<string> oldskuimg)
        {
            // Deletes the product's SKUs. oldskuimg is passed by reference, so the SKU image list
            // comes back to the caller.
            sqlcmd.Parameters.Clear();
            ProductSkusDAL.Instance.DeleteSkuTrans(ref sqlcmd, addproductmodel.Products.SiteID, addproductmodel.Products.ProductCode, ref oldskuimg);
            result = sqlcmd.ExecuteNonQuery();
            if (result == null || result.ToString().Trim().Length <= 0)
            {
                sqltrans.Rollback();
                sqltrans = null;
                obj = -6;
            }
        }

        /// <summary>
        /// 重新添加规格属性
        /// </summary>
        public void ReAddSku(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result, ref int num)
        {
            // Inserts each SKU as a new row after DeleteSku, pairing each SKU with
            // ProductLevelPriceList[num] exactly as UpdateSku does. It inserts that group's prices
            // except those carrying the product's own code.
            foreach (ProductSkusModel v in addproductmodel.ProductSkusList)
            {
                num = num + 1;
                sqlcmd.Parameters.Clear();
                ProductSkusDAL.Instance.AddTrans(ref sqlcmd, v);
                result = sqlcmd.ExecuteNonQuery();
                if (result == null || result.ToString().Trim().Length <= 0)
                {
                    sqltrans.Rollback();
                    sqltrans = null;
                    obj = -6;
                }

                //updatemoney
                foreach (ProductLevelPriceModel v1 in addproductmodel.ProductLevelPriceList[num])
                {
                    if (v1.PCode != addproductmodel.Products.ProductCode)
                    {
                        sqlcmd.Parameters.Clear();
                        ProductLevelPriceDAL.Instance.AddTrans(ref sqlcmd, v1);
                        result = sqlcmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            sqltrans.Rollback();
                            sqltrans = null;
                            obj = -6;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 重新添加商品属性
        /// </summary>
        public void ReAddSkuTeam(ref SqlCommand sqlcmd, AddProductModel addproductmodel, ref SqlTransaction sqltrans, ref int obj, object result)
        {
            // Same steps as UpdateSkuTeam: inserts attribute rows for every SKU other than the
            // primary one, resolving missing value ids first. TransUpdate calls it after
            // DeleteSkuteam has removed the old rows.
            foreach (ProductSkusTeamModel v in addproductmodel.ProductSkusTeamList)
            {
                if (v.SkuCode != addproductmodel.Products.SkuCode)
                {
                    if (v.AttrvalueId == 0)
                    {
                        //先查此属性中是否已存在此属性值
                        sqlcmd.Parameters.Clear();
                        AttributeValuesDAL.Instance.GetModel(ref sqlcmd, v.AttrId, v.SiteID, v.AttrValueName);
                        result = sqlcmd.ExecuteScalar();
                        if (TypeHelper.ObjectToInt(result) > 0)
                        {
                            //存在
                            v.AttrvalueId = TypeHelper.ObjectToInt(result);
                        }
                        else
                        {
                            //不存在，先添加属性
                            sqlcmd.Parameters.Clear();
                            AttributeValuesModel amodel = new AttributeValuesModel();
                            amodel.SiteId = v.SiteID;
                            amodel.AttrId = v.AttrId;
                            amodel.AttrValue = v.AttrValueName;
                            AttributeValuesDAL.Instance.AddTrans(ref sqlcmd, amodel);
                            result = sqlcmd.ExecuteScalar();
                            if (TypeHelper.ObjectToInt(result) > 0)
                            {
                                v.AttrvalueId = TypeHelper.ObjectToInt(result);
                            }
                            else
                            {
                                sqltrans.Rollback();
                                sqltrans = null;
                                obj = -6;

                            }
                        }

                    }
                    sqlcmd.Parameters.Clear();
                    //添加SKU属性
                    ProductSkusTeamDAL.Instance.AddTrans(ref sqlcmd, v);
                    result = sqlcmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        sqltrans.Rollback();
                        sqltrans = null;
                        obj = -6;
                    }
                }
            }
        }

        /// <summary>
        /// 更新商品基础信息
        /// </summary>
        public int TransUpdate(AddProductModel addproductmodel, Random r, ref List<string> oldimg, ref List<string> oldskuimg)
        {
            // Updates a product and its dependent rows in one transaction, starting with the main
            // row and then the images. When UpdateSku is true, it deletes attribute rows, prices
            // and SKUs and then re-adds attribute rows and SKUs with their prices. Otherwise it
            // adds the other SKUs' attribute rows, clears prices, updates SKUs with their prices
            // and upserts the own-code prices. Both paths end with UpdateSkuCS. oldimg and
            // oldskuimg come back filled for the caller, and r supplies new image codes.
            int obj = 0;

            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // As in TransAdd, opening the connection and starting the transaction happen
                // outside the try, so failures there propagate to the caller.
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    object result = null;

                    //产品主表
                    cmd.Parameters.Clear();
                    Instance.UpdateTrans(ref cmd, addproductmodel.Products);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    else
                    {
                        // num starts at -1 because UpdateSku and ReAddSku increment it before
                        // indexing; the first SKU therefore uses price group 0.
                        int num = -1;
                        UpdateImg(ref cmd, addproductmodel, ref trans, ref obj, result, r, ref oldimg);
                        //类型选择多规格,先删除多规格属性和会员价格，再修改商品规格
                        if (addproductmodel.UpdateSku == true)
                        {
                            DeleteSkuteam(ref cmd, addproductmodel, ref trans, ref obj, result);
                            DeleteLevelPrice(ref cmd, addproductmodel, ref trans, ref obj, result);
                            DeleteSku(ref cmd, addproductmodel, ref trans, ref obj, result, ref oldskuimg);
                            ReAddSkuTeam(ref cmd, addproductmodel, ref trans, ref obj, result);
                            ReAddSku(ref cmd, addproductmodel, ref trans, ref obj, result, ref num);
                        }
                        else
                        {
                            //类型还是单规格，只修改属性
                            UpdateSkuTeam(ref cmd, addproductmodel, ref trans, ref obj, result);
                            DeleteLevelPrice(ref cmd, addproductmodel, ref trans, ref obj, result);
                            //是单规格,更新，不删除
                            UpdateSku(ref cmd, addproductmodel, ref trans, ref obj, result, ref num, ref oldskuimg);
                            AddSinglePrice(ref cmd, addproductmodel, ref trans, ref obj, result);
                        }

                        //修改primary规格的属性
                        UpdateSkuCS(ref cmd, addproductmodel, ref trans, ref obj, result);
                    }

                    // Commit runs without checking obj. If a helper rolled back, it has set trans
                    // to null through its ref parameter, so this call throws and the catch returns
                    // -10. A clean pass returns 1.
                    trans.Commit();
                    trans = null;
                    obj = 1;

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// 更新商品描述
        /// </summary>
        public bool UpdateDesp(int SiteID, string ProductCode, string description)
        {
            // Writes only the description column. It binds as NText, so long text is not cut to a
            // fixed size; AddTrans and UpdateTrans leave this column alone.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append("description=@description");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@description", SqlDbType.NText),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = description;
                para[2].Value = ProductCode;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }



        /// <summary>
        /// 更新商品基础信息
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, ProductsModel model)
        {
            // Fills the caller's command with an update of every column except ProductCode,
            // SiteID, AgentsId, AddTime and description, keyed on ProductCode and SiteID. The
            // whole row is overwritten from the model, including SaleCount and StoreAllNumber, so
            // callers pass a fully loaded model.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table follows model.SiteID, the same routing AddTrans uses, so a model moved
                // to another site would update the other site's table.
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
                strSql.Append("Title=@Title,");
                strSql.Append("SecondCateid=@SecondCateid,");
                strSql.Append("FirstCateid=@FirstCateid,");
                strSql.Append("Brandid=@Brandid,");
                strSql.Append("ShopLowPrice=@ShopLowPrice,");
                strSql.Append("ShopHighPrice=@ShopHighPrice,");
                strSql.Append("MarketPrice=@MarketPrice,");
                strSql.Append("IsVipActive=@IsVipActive,");
                strSql.Append("CostPrice=@CostPrice,");
                strSql.Append("Wight=@Wight,");
                strSql.Append("Volumn=@Volumn,");
                strSql.Append("State=@State,");
                strSql.Append("ISWarring=@ISWarring,");
                strSql.Append("IsBest=@IsBest,");
                strSql.Append("IsHot=@IsHot,");
                strSql.Append("IsNew=@IsNew,");
                strSql.Append("IsShow=@IsShow,");
                strSql.Append("ShowImg=@ShowImg,");
                strSql.Append("StoreAllNumber=@StoreAllNumber,");
                strSql.Append("SaleCount=@SaleCount,");
                strSql.Append("VisitCount=@VisitCount,");
                strSql.Append("ReviewCount=@ReviewCount,");
                strSql.Append("Star1Count=@Star1Count,");
                strSql.Append("Star2Count=@Star2Count,");
                strSql.Append("Star3Count=@Star3Count,");
                strSql.Append("Star4Count=@Star4Count,");
                strSql.Append("Star5Count=@Star5Count,");
                strSql.Append("IsDistr=@IsDistr,");
                strSql.Append("CommissionMode=@CommissionMode,");
                strSql.Append("CommissionLev1=@CommissionLev1,");
                strSql.Append("CommissionLev2=@CommissionLev2,");
                strSql.Append("CommissionLev3=@CommissionLev3,");
                strSql.Append("BonusLev1=@BonusLev1,");
                strSql.Append("BonusLev2=@BonusLev2,");
                strSql.Append("BonusLev3=@BonusLev3,");
                strSql.Append("DisplayOrder=@DisplayOrder,");
                strSql.Append("ModTime=@ModTime,");
                strSql.Append("Eid=@Eid,");
                strSql.Append("ProductStyle=@ProductStyle,");
                strSql.Append("SkuCode=@SkuCode,");
                strSql.Append("WarnStore=@WarnStore");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");

                // The array order differs from the SET order: WarnStore comes first and
                // ProductCode near the end. Names bind the SQL, but the index assignments below
                // must follow this array.
                SqlParameter[] para ={
                     new SqlParameter("@WarnStore", SqlDbType.Int,4),
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@Title", SqlDbType.NVarChar,100),
                     new SqlParameter("@SecondCateid", SqlDbType.SmallInt,2),
                     new SqlParameter("@FirstCateid", SqlDbType.SmallInt,2),
                     new SqlParameter("@Brandid", SqlDbType.Int,4),
                     new SqlParameter("@ShopLowPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@ShopHighPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@MarketPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@IsVipActive", SqlDbType.Bit,1),
                     new SqlParameter("@CostPrice", SqlDbType.Decimal,9),
                     new SqlParameter("@Wight", SqlDbType.Decimal,9),
                     new SqlParameter("@Volumn", SqlDbType.Decimal,9),
                     new SqlParameter("@State", SqlDbType.TinyInt,1),
                     new SqlParameter("@ISWarring", SqlDbType.Bit,1),
                     new SqlParameter("@IsBest", SqlDbType.Bit,1),
                     new SqlParameter("@IsHot", SqlDbType.Bit,1),
                     new SqlParameter("@IsNew", SqlDbType.Bit,1),
                     new SqlParameter("@IsShow", SqlDbType.Bit,1),
                     new SqlParameter("@ShowImg", SqlDbType.NVarChar,255),
                     new SqlParameter("@StoreAllNumber", SqlDbType.Int,4),
                     new SqlParameter("@SaleCount", SqlDbType.Int,4),
                     new SqlParameter("@VisitCount", SqlDbType.Int,4),
                     new SqlParameter("@ReviewCount", SqlDbType.Int,4),
                     new SqlParameter("@Star1Count", SqlDbType.Int,4),
                     new SqlParameter("@Star2Count", SqlDbType.Int,4),
                     new SqlParameter("@Star3Count", SqlDbType.Int,4),
                     new SqlParameter("@Star4Count", SqlDbType.Int,4),
                     new SqlParameter("@Star5Count", SqlDbType.Int,4),
                     new SqlParameter("@IsDistr", SqlDbType.Bit,1),
                     new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
                     new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
                     new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
                     new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
                     new SqlParameter("@BonusLev1", SqlDbType.Decimal,5),
                     new SqlParameter("@BonusLev2", SqlDbType.Decimal,5),
                     new SqlParameter("@BonusLev3", SqlDbType.Decimal,5),
                     new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
                     new SqlParameter("@ModTime", SqlDbType.DateTime),
                     new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@Eid", SqlDbType.Int,4),
                     new SqlParameter("@ProductStyle", SqlDbType.TinyInt,1),
                       new SqlParameter("@SkuCode", SqlDbType.NVarChar,30)
                };

                para[0].Value = model.WarnStore;
                para[1].Value = model.SiteID;
                para[2].Value = model.Title;
                para[3].Value = model.SecondCateid;
                para[4].Value = model.FirstCateid;
                para[5].Value = model.Brandid;
                para[6].Value = model.ShopLowPrice;
                para[7].Value = model.ShopHighPrice;
                para[8].Value = model.MarketPrice;
                para[9].Value = model.IsVipActive;
                para[10].Value = model.CostPrice;
                para[11].Value = model.Wight;
                para[12].Value = model.Volumn;
                para[13].Value = model.State;
                para[14].Value = model.ISWarring;
                para[15].Value = model.IsBest;
                para[16].Value = model.IsHot;
                para[17].Value = model.IsNew;
                para[18].Value = model.IsShow;
                para[19].Value = model.ShowImg;
                para[20].Value = model.StoreAllNumber;
                para[21].Value = model.SaleCount;
                para[22].Value = model.VisitCount;
                para[23].Value = model.ReviewCount;
                para[24].Value = model.Star1Count;
                para[25].Value = model.Star2Count;
                para[26].Value = model.Star3Count;
                para[27].Value = model.Star4Count;
                para[28].Value = model.Star5Count;
                para[29].Value = model.IsDistr;
                para[30].Value = model.CommissionMode;
                para[31].Value = model.CommissionLev1;
                para[32].Value = model.CommissionLev2;
                para[33].Value = model.CommissionLev3;
                para[34].Value = model.BonusLev1;
                para[35].Value = model.BonusLev2;
                para[36].Value = model.BonusLev3;
                para[37].Value = model.DisplayOrder;
                para[38].Value = model.ModTime;
                para[39].Value = model.ProductCode;
                para[40].Value = model.EID;
                para[41].Value = model.ProductStyle;
                para[42].Value = model.SkuCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }

        }

        /// <summary>
        /// 查看该分类下是否有产品
        /// </summary>
        public bool CheckIsUse(int SiteID, int CateId)
        {
            // Counts the site's products in the category at either level and returns true when the
            // count is above zero. A failed query also returns false, the same answer as an unused
            // category.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("select count(1) from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where SiteID=@SiteID and (FirstCateid=@CateId or SecondCateid=@CateId)");
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@CateId", SqlDbType.Int,4)};
                para[0].Value = SiteID;
                para[1].Value = CateId;

                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);

                // count(1) comes back as a boxed int, so object.Equals(obj, 0) matches zero; null
                // and DBNull are checked as well.
                if (object.Equals(obj, null) || object.Equals(obj, System.DBNull.Value) || object.Equals(obj, 0))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查看该品牌是否有产品在用
        /// </summary>
        public bool CheckBrandIsUse(int SiteID, int BrandId)
        {
            // Same count test as CheckIsUse, applied to one brand id.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("select count(1) from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where SiteID=@SiteID and  BrandId=@BrandId");
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4),
                     new SqlParameter("@BrandId", SqlDbType.Int,4)};

                para[0].Value = SiteID;
                para[1].Value = BrandId;

                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);

                if (object.Equals(obj, null) || object.Equals(obj, System.DBNull.Value) || object.Equals(obj, 0))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查看该品牌是否有产品在用
        /// </summary>
        public bool CheckBrandListIsUse(int SiteID, string BrandIdlist)
        {
            // True when any product of the site uses any brand in BrandIdlist. The ids bind as Int
            // parameters from their text, so an item that is not a number fails at execution and
            // the method returns false.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("select count(1) from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                List<SqlParameter> brandParas = new List<SqlParameter>();
                strSql.Append(" where SiteID=@SiteID and  BrandId in(" + BuildInList(BrandIdlist, "@Brand", SqlDbType.Int, 4, brandParas) + ")");
                SqlParameter[] para ={
                     new SqlParameter("@SiteID", SqlDbType.Int,4)};

                para[0].Value = SiteID;

                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para.Concat(brandParas).ToArray());

                if (object.Equals(obj, null) || object.Equals(obj, System.DBNull.Value) || object.Equals(obj, 0))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 商品删除事务
        /// </summary>
        public int TransDelete(int SiteID, string ProductCode, ref List<string> oldimg, ref List<string> oldskuimg, ref List<string> description)
        {
            // Removes a product and its dependent rows in one transaction: images, keywords,
            // member prices, attribute rows, SKUs and finally the product row, so each dependent
            // row goes before the row it belongs to. oldimg, oldskuimg and description come back
            // to the caller with what the builders collected.
            int obj = 0;

            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    object result = null;

                    cmd.Parameters.Clear();
                    ProductImagesDAL.Instance.DeleteImgTrans(ref cmd, SiteID, ProductCode, ref oldimg);
                    result = cmd.ExecuteNonQuery();
                    // Only a null or empty result counts as a failure, so steps that delete
                    // nothing, such as a product without keywords, do not stop the delete.
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    cmd.Parameters.Clear();
                    ProductKeywordsDAL.Instance.DeleteKeyTrans(ref cmd, SiteID, ProductCode);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    cmd.Parameters.Clear();
                    ProductLevelPriceDAL.Instance.DeletePCodePriceTrans(ref cmd, SiteID, ProductCode);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    cmd.Parameters.Clear();
                    ProductSkusTeamDAL.Instance.DeletePSkuTeamTrans(ref cmd, SiteID, ProductCode);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }

                    cmd.Parameters.Clear();
                    ProductSkusDAL.Instance.DeleteSkuTrans(ref cmd, SiteID, ProductCode, ref oldskuimg);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    cmd.Parameters.Clear();
                    // DeleteProductTrans runs its own select on this command before preparing the
                    // delete, so the description list is filled before the product row goes.
                    Instance.DeleteProductTrans(ref cmd, SiteID, ProductCode, ref description);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }
                    // Commit runs without checking obj. After any rollback above, trans is null,
                    // so the call throws and the catch returns -10.
                    trans.Commit();
                    trans = null;
                    obj = 1;

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }


            return obj;

        }

        /// <summary>
        /// 商品批量事务
        /// </summary>
        public bool TransDeleteList(int SiteID, string ProductCodeList, ref List<string> oldimg, ref List<string> oldskuimg, ref List<string> description)
        {
            // Batch form of TransDelete that returns true only after a commit. A null list throws
            // inside the try and gives false.
            int obj = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    object result = null;
                    // Splits on commas without trimming or quote handling, unlike BuildInList, so
                    // "A1, B2" deletes A1 and " B2", space included. Every code goes through the
                    // same six steps as TransDelete in one transaction, so one failure undoes all
                    // of them.
                    String[] aList = ProductCodeList.Split(',');
                    for (int i = 0; i < aList.Length; i++)
                    {
                        String strId = aList[i];
                        cmd.Parameters.Clear();
                        // The same oldimg, oldskuimg and description lists collect values for all
                        // codes in the batch, in loop order.
                        ProductImagesDAL.Instance.DeleteImgTrans(ref cmd, SiteID, strId, ref oldimg);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }
                        cmd.Parameters.Clear();
                        ProductKeywordsDAL.Instance.DeleteKeyTrans(ref cmd, SiteID, strId);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }
                        cmd.Parameters.Clear();
                        ProductLevelPriceDAL.Instance.DeletePCodePriceTrans(ref cmd, SiteID, strId);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }
                        cmd.Parameters.Clear();
                        ProductSkusTeamDAL.Instance.DeletePSkuTeamTrans(ref cmd, SiteID, strId);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }
                        cmd.Parameters.Clear();
                        ProductSkusDAL.Instance.DeleteSkuTrans(ref cmd, SiteID, strId, ref oldskuimg);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }

                        cmd.Parameters.Clear();
                        Instance.DeleteProductTrans(ref cmd, SiteID, strId, ref description);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }
                    }
                    // The single commit covers every code in the loop; as in TransDelete, a
                    // rollback inside the loop leaves trans null and makes this call throw.
                    trans.Commit();
                    trans = null;
                    obj = 1;

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            if (obj > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 删除基础商品
        /// </summary>
        public void DeleteProductTrans(ref SqlCommand cmd, int SiteID, string ProductCode, ref List<string> description)
        {
            // Reads the product's description on the caller's command and transaction and appends
            // each value to the description list. It then leaves the command prepared with the
            // delete for the caller to run. It clears the parameters itself, unlike the other
            // builders.
            StringBuilder strSql = new StringBuilder();
            try
            {
                cmd.Parameters.Clear();
                strSql.AppendFormat("select description from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)};
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para);
                DataTable dtimg = new DataTable("dt");
                SqlDataReader reader = null;
                // DataTable.Load reads to the end and, when no further result set follows, closes
                // the reader, which frees the connection for the delete that the caller runs next.
                reader = cmd.ExecuteReader();
                dtimg.Load(reader);
                if (dtimg.Rows.Count > 0)
                {
                    for (int i = 0; i < dtimg.Rows.Count; i++)
                    {
                        // A missing product gives no row and adds nothing. A match adds one entry,
                        // with a database null added as an empty string.
                        description.Add(dtimg.Rows[i]["description"].ToString());
                    }
                }

                strSql = new StringBuilder();
                cmd.Parameters.Clear();
                strSql.AppendFormat("delete from {0}Products{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                // The delete uses a new parameter array, since the select's parameters were
                // cleared from the command just above.
                SqlParameter[] para1 ={
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                    	new SqlParameter("@SiteID", SqlDbType.Int,4)};
                para1[0].Value = ProductCode;
                para1[1].Value = SiteID;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para1);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }


        /// <summary>
        /// 商品同步店仓库存及价格
        /// </summary>
        /// <returns></returns>
        public bool TransUpdatePrice(ProductsModel pmodel, List<ProductSkusModel> ProductSkuslist)
        {
            // Writes a product's stock and prices, and each listed SKU's, in one transaction,
            // first deriving State from the new stock. Example: StoreAllNumber 0 sets State 2;
            // stock 5 with State 2 sets 1; stock 5 with State 0 or 3 keeps it. Returns true only
            // after a commit.
            int obj = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;

                try
                {
                    object result = null;

                    //修改商品表
                    cmd.Parameters.Clear();

                    //更改下架，售罄商品状态
                    if (pmodel.StoreAllNumber == 0)
                    {
                        pmodel.State = 2;
                    }
                    else
                    {
                        if (pmodel.State == 2)
                        {
                            pmodel.State = 1;
                        }
                    }
                    // UpdateTrans rewrites the full row from pmodel, so pmodel needs every field
                    // loaded, not just stock and prices.
                    ProductsDAL.Instance.UpdateTrans(ref cmd, pmodel);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        obj = -6;
                    }

                    foreach (ProductSkusModel pm in ProductSkuslist)
                    {
                        cmd.Parameters.Clear();

                        //更新商品规格表
                        ProductSkusDAL.Instance.UpdateSkuTrans(ref cmd, pm);
                        // Each SKU update applies the same null-or-empty test, so a SKU row that
                        // matches nothing does not roll back the batch.
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            obj = -6;
                        }


                    }


                    // Commit runs without checking obj. A rollback above leaves trans null, so
                    // Commit throws and the method returns false.
                    trans.Commit();
                    trans = null;
                    obj = 1;

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            if (obj > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 付款成功商品减库存 退款商品加库存
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="SiteID"></param>
        /// <param name="BuyCount"></param>
        /// <param name="ProductCode"></param>
        /// <param name="Type"></param>
        public void UpdateAllStoreTrans(ref SqlCommand cmd, int SiteID, int BuyCount, string ProductCode, int Type, int State, bool iswarn)
        {
            // Fills the caller's command with a relative stock change plus a new State and
            // ISWarring: Type 1 adds BuyCount, and any other Type subtracts it. The arithmetic
            // runs in SQL against the stored value at execution time, while the caller supplies
            // State and ISWarring already worked out. It logs the call and the SQL text at info
            // level.
            StringBuilder strSql = new StringBuilder();

            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                // BuyCount is an int written as text; for example, Type 1 with BuyCount 4 gives
                // StoreAllNumber=StoreAllNumber+4.
                if (Type == 1)
                    //加
                    strSql.Append("StoreAllNumber=StoreAllNumber+" + BuyCount);
                else
                    //减
                    strSql.Append("StoreAllNumber=StoreAllNumber-" + BuyCount);
                strSql.Append(",State=@State");
                strSql.Append(",ISWarring=@ISWarring");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                        new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@State", SqlDbType.TinyInt,1),
                       new SqlParameter("@ISWarring", SqlDbType.Bit,1)
                         };
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                para[2].Value = State;
                para[3].Value = iswarn;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(para);
                // The statement is logged before the caller executes it, so the log shows the
                // intended change even if execution later fails.
                AooFu.Tools.Log.Info("siteid:" + SiteID + ",ProductCode:" + ProductCode + ",Type:" + Type + ",Num:" + BuyCount + ",strsql=" + strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// Same statement, run directly on its own connection through SQLHelper and outside any
        /// transaction; true when a row changed. The caller supplies State and ISWarring already
        /// worked out, and this overload logs after executing, without the SQL text.
        /// </summary>
        public bool UpdateAllStoreTrans(int SiteID, int BuyCount, string ProductCode, int Type, int State, bool iswarn)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Products{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                if (Type == 1)
                    //加
                    strSql.Append("StoreAllNumber=StoreAllNumber+" + BuyCount);
                else
                    //减
                    strSql.Append("StoreAllNumber=StoreAllNumber-" + BuyCount);
                strSql.Append(",State=@State");
                strSql.Append(",ISWarring=@ISWarring");
                strSql.Append(" where ProductCode=@ProductCode and SiteID=@SiteID");
                SqlParameter[] para ={
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    	new SqlParameter("@ProductCode", SqlDbType.NVarChar,30),
                     new SqlParameter("@State", SqlDbType.TinyInt,1),
                       new SqlParameter("@ISWarring", SqlDbType.Bit,1)
                         };
                para[0].Value = SiteID;
                para[1].Value = ProductCode;
                para[2].Value = State;
                para[3].Value = iswarn;
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), para);

                AooFu.Tools.Log.Info("siteid:" + SiteID + ",ProductCode:" + ProductCode + ",Type:" + Type + ",Num:" + BuyCount);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 付款成功商品减库存
        /// </summary>
        /// <returns></returns>
        public bool TransUpdateStore(int SiteID, int BuyCount, string ProductCode, bool IsShow, int Type, ref bool Over)
        {

            // Changes a product's total stock by BuyCount inside a transaction and adjusts State
            // and the warning flag from the result. Type 1 adds and any other Type subtracts; a
            // Type 2 call is refused when BuyCount exceeds the current stock. Over is set when the
            // product is not found (or is not on show when IsShow is true) or the count is
            // refused. A product that is not found still commits an empty transaction and returns
            // true, so callers check Over.
            int obj = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // As in the other transaction methods, a failure to open or begin escapes the
                // method rather than returning false.
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;

                try
                {
                    object result = null;

                    //锁定商品行，同一商品的库存变更依次执行
                    cmd.Parameters.Clear();
                    // The select takes an update lock on the product row and holds it until the
                    // transaction ends. A second call for the same product waits here, so the
                    // stock changes run one at a time.
                    cmd.CommandText = string.Format("select StoreAllNumber from {0}Products{1} with (updlock, rowlock) where ProductCode=@ProductCode and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                    cmd.Parameters.Add(new SqlParameter("@ProductCode", SqlDbType.NVarChar, 30)).Value = ProductCode;
                    cmd.Parameters.Add(new SqlParameter("@SiteID", SqlDbType.Int, 4)).Value = SiteID;
                    cmd.ExecuteScalar();

                    ProductsModel pmodel = null;
                    if (!IsShow)
                    {
                        // GetModel and GetOnShowModel use their own connection. An update lock
                        // still allows shared reads, so this read is not blocked by the lock
                        // above, and competing calls of this method cannot change the stock until
                        // this one ends.
                        pmodel = ProductsDAL.Instance.GetModel(ProductCode, SiteID);
                    }
                    else
                    {
                        pmodel = ProductsDAL.Instance.GetOnShowModel(ProductCode, SiteID);
                    }

                    // When IsShow is true, a hidden product or one outside State 0 counts as
                    // missing, because GetOnShowModel filters on both.
                    if (pmodel == null)
                    {
                        // obj stays 0 here, so the empty transaction commits and the method
                        // returns true with Over set.
                        Over = true;
                    }
                    else
                    {

                        //退款时
                        if (Type == 2)
                        {
                            //退款数量大于库存
                            if (BuyCount > pmodel.StoreAllNumber)
                            {
                                // -10 skips the update and the commit; the finally block rolls
                                // back, and the method returns false.
                                obj = -10;
                                Over = true;
                            }
                        }

                        if (obj == 0)
                        {
                            bool iswarn = pmodel.ISWarring;
                            int state = pmodel.State;
                            // Example: stock 3, Type 2, BuyCount 3 gives 0 and State 2. Stock 0 in
                            // State 2 with Type 1 and BuyCount 5 gives 5 and State 1. Other states
                            // stay as they are unless stock reaches 0.
                            int newStore = Type == 1 ? pmodel.StoreAllNumber + BuyCount : pmodel.StoreAllNumber - BuyCount;
                            if (newStore == 0)
                            {
                                //改售罄
                                state = 2;

                            }
                            else if (state == 2)
                            {
                                state = 1;
                            }

                            //判断是否在警示库存区间
                            if (!(newStore > pmodel.WarnStore))
                            {
                                //进入警示区间
                                iswarn = true;

                            }
                            cmd.Parameters.Clear();
                            //加库存
                            ProductsDAL.Instance.UpdateAllStoreTrans(ref cmd, SiteID, BuyCount, ProductCode, Type, state, iswarn);
                            result = cmd.ExecuteNonQuery();
                            // A row count of zero rolls back with -6, and the method returns
                            // false.
                            if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                            {
                                trans.Rollback();
                                trans = null;
                                obj = -6;
                            }
                        }

                    }

                    // Commit only when obj is still 0; the -10 path and the -6 path both leave
                    // commit out and return false.
                    if (obj == 0)
                    {
                        trans.Commit();
                        trans = null;
                        obj = 1;
                    }

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            if (obj > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 付款成功商品减库存
        /// </summary>
        /// <returns></returns>
        public bool TransUpdateAllStore(int SiteID, int BuyCount, string SkuCode, string ProductCode, int Type, bool IsShow, ref bool Over)
        {
            // Changes one SKU's stock and the product's total stock by the same BuyCount in one
            // transaction, after logging the inputs in parameter order. Both rows are looked up,
            // and only on-show ones count when IsShow is true. A Type 2 call is refused when
            // BuyCount exceeds either the SKU stock or the product total. State follows the
            // product total as in TransUpdateStore, but the warning flag follows the SKU: it is
            // set when the SKU's new stock is at or below LimitNumber and cleared otherwise.
            AooFu.Tools.Log.Info(SiteID + "," + BuyCount + "," + SkuCode + "," + ProductCode + "," + Type + "," + IsShow);
            int obj = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;

                try
                {
                    object result = null;

                    //锁定商品行，同一商品的库存变更依次执行
                    cmd.Parameters.Clear();
                    // Only the product row is locked. Every call also updates that row, so calls
                    // for any SKU of the same product run one at a time.
                    cmd.CommandText = string.Format("select StoreAllNumber from {0}Products{1} with (updlock, rowlock) where ProductCode=@ProductCode and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                    cmd.Parameters.Add(new SqlParameter("@ProductCode", SqlDbType.NVarChar, 30)).Value = ProductCode;
                    cmd.Parameters.Add(new SqlParameter("@SiteID", SqlDbType.Int, 4)).Value = SiteID;
                    cmd.ExecuteScalar();

                    ProductsModel pmodel = null;
                    ProductSkusModel psmodel = null;
                    if (!IsShow)
                    {
                        pmodel = ProductsDAL.Instance.GetModel(ProductCode, SiteID);
                        // The SKU is read through ProductSkusDAL on its own connection, after the
                        // product lock has been taken.
                        psmodel = ProductSkusDAL.Instance.GetModel(ProductCode, SkuCode, SiteID);
                    }
                    else
                    {
                        pmodel = ProductsDAL.Instance.GetOnShowModel(ProductCode, SiteID);
                        psmodel = ProductSkusDAL.Instance.GetOnShowModel(ProductCode, SkuCode, SiteID);
                    }

                    // A missing product or SKU sets Over and commits an empty transaction, so the
                    // method returns true.
                    if (pmodel == null || psmodel == null)
                    {
                        Over = true;
                    }
                    else
                    {
                        //退款时
                        if (Type == 2)
                        {
                            //退款数量大于库存
                            if (BuyCount > psmodel.StoreNumber)
                            {
                                obj = -10;
                                Over = true;
                            }

                            // Both checks can fire; either one alone is enough to refuse the call
                            // with -10.
                            if (BuyCount > pmodel.StoreAllNumber)
                            {
                                obj = -10;
                                Over = true;
                            }
                        }
                        if (obj == 0)
                        {
                            cmd.Parameters.Clear();
                            //加库存
                            bool iswarn = pmodel.ISWarring;
                            int state = pmodel.State;

                            // Example: a product total of 10 with Type 2 and BuyCount 10 gives 0
                            // and State 2. A product in State 2 that receives Type 1 stock moves
                            // to 1.
                            if (((Type == 1 ? pmodel.StoreAllNumber + BuyCount : pmodel.StoreAllNumber - BuyCount) == 0))
                            {
                                //改售罄
                                state = 2;

                            }
                            else if (state == 2)
                            {
                                state = 1;
                            }
                            //sku判断是否在警示库存区间
                            if (!((Type == 1 ? psmodel.StoreNumber + BuyCount : psmodel.StoreNumber - BuyCount) > psmodel.LimitNumber))
                            {
                                //进入警示区间
                                iswarn = true;

                            }
                            else
                            {
                                iswarn = false;
                            }

                            //修改商品sku表
                            ProductSkusDAL.Instance.UpdateStoreTrans(ref cmd, SiteID, BuyCount, SkuCode, ProductCode, Type);
                            result = cmd.ExecuteNonQuery();
                            if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                            {
                                trans.Rollback();
                                trans = null;
                                obj = -6;
                            }
                            else
                            {
                                //修改商品库存及状态
                                cmd.Parameters.Clear();
                                // Passes the same Type and BuyCount, so the product total moves by
                                // exactly the amount the SKU moved.
                                ProductsDAL.Instance.UpdateAllStoreTrans(ref cmd, SiteID, BuyCount, ProductCode, Type, state, iswarn);
                                result = cmd.ExecuteNonQuery();
                                if (result == null || TypeHelper.ObjectToInt(result.ToString().Trim()) <= 0)
                                {
                                    trans.Rollback();
                                    trans = null;
                                    obj = -6;
                                }

                            }

                        }

                    }
                    // Commit only when obj is still 0. A -10 from the Type 2 checks or a -6 from a
                    // failed update leaves the transaction either already rolled back or to the
                    // finally block.
                    if (obj == 0)
                    {
                        trans.Commit();
                        trans = null;
                        obj = 1;
                    }

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    obj = -10;

                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }

            if (obj > 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }



    }
}
