/*
 * Builds and runs SQL for ProductSkusTeam rows, each tying a SKU on a site to one attribute and a
 * chosen attribute value. Reads join these rows to the Attributes and AttributeValues tables and
 * map each result row to a ProductSkusTeamModel through DataRowToModel. Most write and check
 * methods execute nothing: they put SQL text and parameters onto a SqlCommand passed in by the
 * caller, so the caller decides when and on which connection or transaction it runs. Each team
 * table name is the configured prefix plus a GeneralRoute suffix, taken from a SKU or product code
 * in some methods and from a site ID in others. Errors are logged together with the SQL built so
 * far and are not rethrown.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
using System.Collections.Generic;
namespace EvmeRia.DAL
{
    public class ProductSkusTeamDAL
    {

        /// <summary>
        /// Callers reach the data access methods through this accessor, which hands back the object
        /// DALFactory keeps for this type instead of constructing one here.
        /// </summary>
        public static ProductSkusTeamDAL Instance
        {
            get
            {
                return DALFactory<ProductSkusTeamDAL>.Instance;
            }
        }

        /// <summary>
        /// Cleans a comma-separated id list before it is pasted into SQL text: each piece is
        /// trimmed and kept only if int.TryParse accepts it. For example " 12, abc,+7" becomes
        /// "12,7". Null, empty or all-invalid input yields an empty string, which ISAttrValue and
        /// the list overload of DeletePSkuTeamTrans test before they add a NOT IN clause.
        /// </summary>
        private static string ToIdList(string idlist)
        {
            List<string> ids = new List<string>();
            if (!string.IsNullOrEmpty(idlist))
            {
                foreach (string item in idlist.Split(','))
                {
                    int id;
                    // Writing back id.ToString() instead of the raw piece drops padding and a
                    // leading plus sign. It also means the result holds only digits, minus signs
                    // and commas, with no braces that the later AppendFormat calls would read as
                    // format placeholders.
                    if (int.TryParse(item.Trim(), out id))
                    {
                        ids.Add(id.ToString());
                    }
                }
            }
            return string.Join(",", ids);
        }

        #region  ExtensionMethod
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public List<ProductSkusTeamModel> GetModel(string SkuCode, int SiteID)
        {
            // Returns every team row of the SKU on the site, normally one per stored attribute.
            // The left joins add the attribute title and value text, and a row still appears when
            // its attribute or value record is missing. The result is null both when nothing
            // matches and when the query fails, never an empty list.
            StringBuilder strSql = new StringBuilder();
            try
            {

                // The team table suffix comes from the SKU code, which is the same routing
                // AddTrans uses when it writes the row. The two joined lookup tables carry only
                // the prefix.
                strSql.AppendFormat(" select a.SkuCode,a.AgentsId,a.SiteID,a.AttrId,a.AttrvalueId,a.AddTime,a.ModTime,b.Title,c.AttrValue from {0}ProductSkusTeam{1} a ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(SkuCode)); strSql.AppendFormat(" left join {0}Attributes b on a.AttrId=b.AttrId left join {0}AttributeValues c on c.Attrvalueid=a.AttrvalueId", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where a.SkuCode=@SkuCode and a.SiteID=@SiteID ");

                SqlParameter[] parameters = {		
				    new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
			        new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = SkuCode;
                parameters[1].Value = SiteID;


                List<ProductSkusTeamModel> teammodel = new List<ProductSkusTeamModel>();

                // The query runs at once on its own connection from the configured connection
                // string, unlike the command-building methods below.
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ProductSkusTeamModel model;
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        model = new ProductSkusTeamModel();
                        model = DataRowToModel(row);
                        teammodel.Add(model);
                    }
                    return teammodel;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any failure, including a row that DataRowToModel cannot parse, is logged with
                // the SQL text and turned into null.
                Log.Error(e, "strSql=" + strSql.ToString());
                return null;
            }

        }


        /// <summary>
        /// Prepares, without running it, a count of team rows for one SKU and one attribute on a
        /// site. After the caller executes cmd, a non-zero scalar means that attribute is already
        /// stored for the SKU. The table suffix here comes from the site ID, not from the SKU code.
        /// </summary>
        public void GetModel(ref SqlCommand cmd, int SiteID, string SkuCode, int AttrId)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {



                strSql.AppendFormat("select count(1) from {0}ProductSkusTeam{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.Append(" where AttrId=@AttrId and SiteID=@SiteID and SkuCode=@SkuCode");

                SqlParameter[] parameters = {		
				    new SqlParameter("@AttrId", SqlDbType.Int,4),
			        new SqlParameter("@SiteID", SqlDbType.Int,4),
			        new SqlParameter("@SkuCode", SqlDbType.NVarChar,30)};
                parameters[0].Value = AttrId;
                parameters[1].Value = SiteID;
                parameters[2].Value = SkuCode;

                // AddRange appends to whatever parameters cmd already holds rather than replacing
                // them, so each call expects a command that does not already carry these parameter
                // names. If an exception is thrown before this point, cmd keeps its earlier text.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// Prepares a count of team rows whose attribute value belongs to an attribute of group
        /// groupid on the site, leaving out the value ids in idlist. A non-zero result from the
        /// caller's execution means some SKU still uses a value of that group outside the list.
        /// When idlist cleans to empty, the NOT IN test is dropped and every value of the group
        /// counts.
        /// </summary>
        public void ISAttrValue(ref SqlCommand cmd, int SiteID, string idlist, int groupid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {


                strSql.AppendFormat("select count(1) from {0}ProductSkusTeam{1} where AttrValueID in(select attrvalueid from {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(SiteID));
                // The cleaned list is joined into the format string itself, which works only
                // because ToIdList leaves no braces. For example, idlist "3,4" gives "where
                // attrvalueid not in (3,4) and SiteID=@SiteID and attrid in (...)". @SiteID
                // appears twice in the text, and a single parameter serves both places.
                strSql.AppendFormat(" where " + (ToIdList(idlist) == "" ? "" : "attrvalueid not in (" + ToIdList(idlist) + ") and ") + "SiteID=@SiteID and attrid in (select attrid from {0}Attributes where AttrGroupId=@AttrGroupId and SiteID=@SiteID))", ConfigHelper.GetRDBSConfig().RDBSTablePre);



                SqlParameter[] parameters = {		
				    new SqlParameter("@SiteID", SqlDbType.Int,4),
			        new SqlParameter("@AttrGroupId", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                parameters[1].Value = groupid;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// Prepares a count of team rows whose attribute belongs to group groupid on the site and
        /// is not one of the attribute ids in idlist. A non-zero result means SKUs still use some
        /// other attribute of that group. The table is routed by site ID.
        /// </summary>
        public void ISAttr(ref SqlCommand cmd, int SiteID, string idlist, int groupid)
        {
           
                StringBuilder strSql = new StringBuilder();
                try
                {


                    strSql.AppendFormat("select count(1) from {0}ProductSkusTeam{1} where AttrID in(select AttrId from {0}Attributes ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                    // idlist is expected to hold at least one parsable integer, because its
                    // cleaned text fills the NOT IN parentheses directly.
                    strSql.Append(" where AttrId not in (" + ToIdList(idlist) + ") and SiteID=@SiteID and AttrGroupId=@AttrGroupId)");

                    SqlParameter[] parameters = {		
				    new SqlParameter("@SiteID", SqlDbType.Int,4),
			        new SqlParameter("@AttrGroupId", SqlDbType.Int,4)};
                    parameters[0].Value = SiteID;
                    parameters[1].Value = groupid;

                    cmd.CommandText = strSql.ToString();
                    cmd.Parameters.AddRange(parameters);

                }
                catch (Exception e)
                {
                    Log.Error(e, "strSql=" + strSql.ToString());
                }
            }
        /// <summary>
        /// Maps one row from the GetModel query onto a model, so the row must carry the joined
        /// Title and AttrValue columns as well as the table's own columns, or the indexer throws. A
        /// database NULL arrives as DBNull, whose ToString is empty. Text fields therefore become
        /// "" and numeric and date fields keep their defaults. A null row yields a model with every
        /// property at its default.
        /// </summary>
        public ProductSkusTeamModel DataRowToModel(DataRow row)
        {
            ProductSkusTeamModel model = new ProductSkusTeamModel();
            if (row != null)
            {
                if (row["SkuCode"] != null)
                {
                    model.SkuCode = row["SkuCode"].ToString();
                }
                if (row["Title"] != null)
                {
                    model.AttrName = row["Title"].ToString();
                }
                if (row["AttrValue"] != null)
                {
                    model.AttrValueName = row["AttrValue"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteID"] != null && row["SiteID"].ToString() != "")
                {
                    model.SiteID = int.Parse(row["SiteID"].ToString());
                }
                if (row["AttrId"] != null && row["AttrId"].ToString() != "")
                {
                    model.AttrId = int.Parse(row["AttrId"].ToString());
                }
                if (row["AttrvalueId"] != null && row["AttrvalueId"].ToString() != "")
                {
                    model.AttrvalueId = int.Parse(row["AttrvalueId"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The dates are parsed back from their string form, so they follow the current
                    // culture's date format.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            return model;
        }



        #endregion

        #region  OperationMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ProductSkusTeamModel model)
        {
            // Prepares an insert of one team row with all seven columns taken from the model. The
            // table suffix comes from model.SkuCode, so GetModel reads the row back from the same
            // table.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}ProductSkusTeam{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.SkuCode));
                strSql.Append("SkuCode,AgentsId,SiteID,AttrId,AttrvalueId,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@SkuCode,@AgentsId,@SiteID,@AttrId,@AttrvalueId,@AddTime,@ModTime)");
                SqlParameter[] parameters = {
					        new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                            new SqlParameter("@AgentsId", SqlDbType.Int,4),
                            new SqlParameter("@SiteID", SqlDbType.Int,4),
                            new SqlParameter("@AttrId", SqlDbType.Int,4),
                            new SqlParameter("@AttrvalueId", SqlDbType.Int,4),
                            new SqlParameter("@AddTime", SqlDbType.DateTime),
                            new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = model.SkuCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteID;
                parameters[3].Value = model.AttrId;
                parameters[4].Value = model.AttrvalueId;
                parameters[5].Value = model.AddTime;
                parameters[6].Value = model.ModTime;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }


        public void UpdateTrans(ref SqlCommand cmd, ProductSkusTeamModel model)
        {
            // Prepares an update that changes only AttrvalueId on rows matching SkuCode, SiteID
            // and AttrId; AgentsId, AddTime and ModTime keep their stored values. If no row
            // matches, the command affects zero rows when the caller runs it, and no row is
            // inserted.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}ProductSkusTeam{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(model.SkuCode));
                strSql.Append(" set AttrvalueId=@AttrvalueId ");
                strSql.Append("where SkuCode=@SkuCode and SiteID=@SiteID and AttrId=@AttrId");


                SqlParameter[] parameters = {
                            new SqlParameter("@SkuCode", SqlDbType.NVarChar,30),
                            new SqlParameter("@SiteID", SqlDbType.Int,4),
                            new SqlParameter("@AttrId", SqlDbType.Int,4),
                            new SqlParameter("@AttrvalueId", SqlDbType.Int,4)};
                parameters[0].Value = model.SkuCode;
                parameters[1].Value = model.SiteID;
                parameters[2].Value = model.AttrId;
                parameters[3].Value = model.AttrvalueId;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);

            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void DeletePSkuTeamTrans(ref SqlCommand cmd, int SiteID, string ProductCode)
        {
            // Prepares a delete of the team rows of every SKU listed for the product on the site,
            // with the SKUs found through the ProductSkus table. Both the team table and the
            // ProductSkus table take their suffix from the product code, so only SKU rows stored
            // under that suffix are removed.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}ProductSkusTeam{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ProductCode));
                strSql.AppendFormat(" where SiteID=@SiteID and SkuCode in(select SkuCode from {0}ProductSkus{1} where SiteID=@SiteID and ProductCode=@ProductCode) ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(ProductCode));


                SqlParameter[] parameters = {
                        new SqlParameter("@SiteID", SqlDbType.Int,4),
                        new SqlParameter("@ProductCode", SqlDbType.NVarChar,30)			};
                parameters[0].Value = SiteID;
                parameters[1].Value = ProductCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }


        /// <summary>
        /// 删除一条数据
        /// </summary>
        public void DeletePSkuTeamTrans(ref SqlCommand cmd, int SiteID, string SkuCode, string attrvalueidlist)
        {
            // Prepares a delete of one SKU's team rows on the site, keeping only rows whose value
            // id is in attrvalueidlist. For example, "8,9" deletes every row of the SKU except
            // those with values 8 and 9. An empty or unparsable list drops the filter and deletes
            // all of the SKU's rows. The table is routed by site ID.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}ProductSkusTeam{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                strSql.AppendFormat(" where SiteID=@SiteID and SkuCode =@SkuCode" + (ToIdList(attrvalueidlist) == "" ? "" : " and AttrValueID not in(" + ToIdList(attrvalueidlist) + ")"), ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));

                SqlParameter[] parameters = {
                        new SqlParameter("@SiteID", SqlDbType.Int,4),
                        new SqlParameter("@SkuCode", SqlDbType.NVarChar,30)			};
                parameters[0].Value = SiteID;
                parameters[1].Value = SkuCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
            }
        }



        /// <summary>
        /// 是否存在该属性值
        /// </summary>
        public Boolean CheckAttrIsUse(int SiteID, int AttrID)
        {
            // Unlike the command builders, this runs its count at once and reports whether any
            // team row on the site uses the attribute. A null or DBNull scalar, or a count of 0,
            // gives false. Any error also gives false and is only logged, so a failed query and an
            // unused attribute look the same to the caller.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select count(1) from {0}ProductSkusTeam{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));

                strSql.Append(" where AttrID=@AttrID and SiteID=@SiteID ");
                SqlParameter[] parameters = {		
				    new SqlParameter("@AttrID", SqlDbType.Int,4),
			        new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = AttrID;
                parameters[1].Value = SiteID;
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (object.Equals(obj, null) || object.Equals(obj, DBNull.Value) || Convert.ToInt32(obj) == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "strSql=" + strSql.ToString());
                return false;
            }
        }
        #endregion
    }
}
