/*
 * Reads and writes rows of the site-scoped AttributeValues table, whose name is the configured
 * RDBSTablePre prefix plus "AttributeValues". GetModel(int, int) and GetList run their queries at
 * once through SQLHelper with the configured connection string, and DataRowToModel turns the
 * returned rows into AttributeValuesModel objects. The methods that take a SqlCommand by ref
 * execute nothing: they overwrite its CommandText and append their parameters, so the caller owns
 * the connection, transaction and execution. Every method catches exceptions and logs them with
 * the SQL text built so far; query methods then return null.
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
	///  ---索性数据类
	public class AttributeValuesDAL
	{
        //实例化接口
        public static AttributeValuesDAL Instance
        {
            get
            {
                // Callers reach the methods through this property; the instance comes from
                // DALFactory and is not constructed here.
                return DALFactory<AttributeValuesDAL>.Instance;
            }
        }
        #region  BasicMethod
        /// <summary>
		/// 得到一个对象实体
		/// </summary>
        public AttributeValuesModel GetModel(int Attrvalueid, int SiteID)
        {
            // The builder is declared outside the try so the catch block can log whatever SQL had
            // been assembled when the failure happened; every method below follows this pattern.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  top 1 Attrvalueid,AgentsId,SiteId,AttrId,AttrValue,IsInput,DisplayOrder,AddTime,ModTime from {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Both keys must match, so an id that exists under another site yields null, the
                // same as a missing id.
                strSql.Append(" where Attrvalueid=@Attrvalueid and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@Attrvalueid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = Attrvalueid;
                parameters[1].Value = SiteID;

                AttributeValuesModel model = new AttributeValuesModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Only the first row is mapped; "top 1" already limits the result to one row.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                return null;
            }
            catch (Exception ex)
            {
                // The log holds the SQL text but not the parameter values, and the null returned
                // here looks the same to callers as "not found".
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// Prepares a lookup of Attrvalueid by attribute, site and value, and returns nothing; the
        /// caller executes the command and reads the id from its result.
        /// </summary>
        public void GetModel(ref SqlCommand cmd,int Attrid,int SiteID,string AttrValue)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  Attrvalueid from {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Attrid=@Attrid and SiteID=@SiteID and AttrValue=@AttrValue");
                SqlParameter[] parameters = {
                    new SqlParameter("@Attrid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@AttrValue", SqlDbType.NVarChar,255)
                                            };
                parameters[0].Value = Attrid;
                parameters[1].Value = SiteID;
                // The value is compared for equality against AttrValue and bound as NVarChar(255),
                // the same type AddTrans and UpdateTrans use when writing it.
                parameters[2].Value = AttrValue;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public AttributeValuesModel DataRowToModel(DataRow row)
        {
            // Each column is copied only when it is non-empty, so columns holding database NULL
            // (whose ToString is "") leave the model's default values; a null row yields a model
            // with all defaults.
            AttributeValuesModel model = new AttributeValuesModel();
            if (row != null)
            {
                if (row["Attrvalueid"] != null && row["Attrvalueid"].ToString() != "")
                {
                    model.Attrvalueid = int.Parse(row["Attrvalueid"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["AttrId"] != null && row["AttrId"].ToString() != "")
                {
                    model.AttrId = int.Parse(row["AttrId"].ToString());
                }
                // Unlike the other columns, an empty value is still copied, so a NULL AttrValue
                // becomes "" rather than staying unset.
                if (row["AttrValue"] != null)
                {
                    model.AttrValue = row["AttrValue"].ToString();
                }
                if (row["IsInput"] != null && row["IsInput"].ToString() != "")
                {
                    // A bit column read through a DataSet arrives as a bool whose ToString is
                    // "True"; lowercased it matches "true", and "1" covers integer storage. Any
                    // other non-empty text sets false.
                    if ((row["IsInput"].ToString() == "1") || (row["IsInput"].ToString().ToLower() == "true"))
                    {
                        model.IsInput = true;
                    }
                    else
                    {
                        model.IsInput = false;
                    }
                }
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // The date is turned into text and parsed back, both with the current culture,
                    // so the round trip relies on that culture staying the same between the two
                    // steps.
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select Attrvalueid,AgentsId,SiteId,AttrId,AttrValue,IsInput,DisplayOrder,AddTime,ModTime ");
                strSql.AppendFormat(" FROM {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // strWhere goes into the SQL verbatim after "where"; an empty or whitespace-only
                // string returns every row. A null strWhere throws at Trim, which the catch turns
                // into a null result.
                if (strWhere.Trim() != "")
                {
                    strSql.Append(" where " + strWhere);
                }

                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, AttributeValuesModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Attrvalueid is left out of the column list because the database generates it.
                strSql.AppendFormat("insert into {0}AttributeValues(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("AgentsId,SiteId,AttrId,AttrValue,IsInput,DisplayOrder,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@AgentsId,@SiteId,@AttrId,@AttrValue,@IsInput,@DisplayOrder,@AddTime,@ModTime)");
                // The trailing select makes the batch return the identity value just generated, so
                // a caller running it as a scalar gets the new Attrvalueid.
                strSql.Append(";select @@IDENTITY");
                SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AttrId", SqlDbType.Int,4),
					new SqlParameter("@AttrValue", SqlDbType.NVarChar,255),
					new SqlParameter("@IsInput", SqlDbType.Bit,1),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = model.AgentsId;
                parameters[1].Value = model.SiteId;
                parameters[2].Value = model.AttrId;
                parameters[3].Value = model.AttrValue;
                parameters[4].Value = model.IsInput;
                parameters[5].Value = model.DisplayOrder;
                parameters[6].Value = model.AddTime;
                parameters[7].Value = model.ModTime;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, AttributeValuesModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only AttrId, AttrValue, IsInput, DisplayOrder and ModTime are changed; AgentsId
                // and AddTime stay as stored, and SiteId serves only in the WHERE clause.
                strSql.AppendFormat("update {0}AttributeValues set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("AttrId=@AttrId,");
                strSql.Append("AttrValue=@AttrValue,");
                strSql.Append("IsInput=@IsInput,");
                strSql.Append("DisplayOrder=@DisplayOrder,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where Attrvalueid=@Attrvalueid and SiteId=@SiteId ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AttrId", SqlDbType.Int,4),
					new SqlParameter("@AttrValue", SqlDbType.NVarChar,255),
					new SqlParameter("@IsInput", SqlDbType.Bit,1),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@Attrvalueid", SqlDbType.Int,4)};
                // The array order differs from the order in the SQL text, which is harmless
                // because SqlClient binds parameters by name.
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.AttrId;
                parameters[2].Value = model.AttrValue;
                parameters[3].Value = model.IsInput;
                parameters[4].Value = model.DisplayOrder;
                parameters[5].Value = model.ModTime;
                parameters[6].Value = model.Attrvalueid;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        public void DeleteByAttridTrans(ref SqlCommand cmd, int SiteID,int AttrID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The subquery matches AttrId only among attributes of the same site, so an
                // attribute id that belongs to another site deletes nothing. The one @SiteID
                // parameter serves both places it appears.
                strSql.AppendFormat(" where SiteID=@SiteID and Attrid in( select attrid FROM {0}Attributes where SiteID=@SiteID and AttrId=@AttrId)", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                SqlParameter[] parameters = {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@AttrId", SqlDbType.Int,4)
                                            };
                parameters[0].Value = SiteID;
                parameters[1].Value = AttrID;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        public void DeleteByCateIDTrans(ref SqlCommand cmd, int SiteID, int CateId)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Deletes the values of every attribute in every attribute group of category
                // CateId, with each of the three levels filtered by the same site.
                strSql.AppendFormat(" where attrid in (select attrid from {0}Attributes where AttrGroupId in (select ID from {0}AttributeGroups where SiteID=@SiteID and CateId=@CateId) and SiteID=@SiteID ) and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                SqlParameter[] parameters = {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@CateId", SqlDbType.Int,4)
                                            };

                parameters[0].Value = SiteID;
                parameters[1].Value = CateId;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        public void DeleteByIDListTrans(ref SqlCommand cmd, int SiteID,string idlist,int groupid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                List<string> ids = new List<string>();
                // A null list counts as empty; each piece is trimmed and kept only if it parses as
                // an int. For example, "12, x,7," keeps 12 and 7 and drops "x" and the empty tail.
                foreach (string id in (idlist ?? "").Split(','))
                {
                    int value;
                    if (int.TryParse(id.Trim(), out value))
                    {
                        // The parsed value is written back with int.ToString, so only digits and
                        // an optional minus sign reach the SQL text that is concatenated below.
                        ids.Add(value.ToString());
                    }
                }
                strSql.AppendFormat("delete from {0}AttributeValues ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The listed ids are the values to keep: every other value of the group's
                // attributes in this site is deleted. With ids 12 and 7 the clause reads
                // "attrvalueid not in (12,7) and SiteID=…". When no id parses, the not-in part is
                // left out and every value of the group is deleted.
                strSql.AppendFormat(" where " + (ids.Count > 0 ? "attrvalueid not in (" + string.Join(",", ids) + ") and " : "") + "SiteID=@SiteID and attrid in (select attrid from {0}Attributes where AttrGroupId=@AttrGroupId and SiteID=@SiteID)", ConfigHelper.GetRDBSConfig().RDBSTablePre);

                SqlParameter[] parameters = {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@AttrGroupId", SqlDbType.Int,4)
                                            };
                parameters[0].Value = SiteID;
                // groupid is bound to @AttrGroupId, which selects the attributes whose values the
                // statement may delete.
                parameters[1].Value = groupid;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        #endregion  BasicMethod
	}
}
