/*
 * Reads and writes rows of the brand table for one site at a time, building parameterised SQL,
 * running it through SQLHelper with the connection string from ConfigHelper, and mapping result
 * rows to BrandsModel through DataRowToModel. Every statement puts the configured table prefix in
 * front of "Brands" and filters on SiteID, so a caller can't touch another site's brands by id
 * alone. Each public method logs any exception together with the SQL text built so far and returns
 * a fallback value (0, false, null, or true for the title check) instead of throwing. The two
 * delete methods first ask ProductsDAL whether any product still uses the brands, then read the
 * logos to hand back before deleting the rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
	/// <summary>
    /// 数据访问类:BrandsDAL
    /// 品牌表
	/// </summary>
	public class BrandsDAL
	{
        /// <summary>
        /// Callers, including this class's own delete methods, get their BrandsDAL object through
        /// DALFactory&lt;BrandsDAL&gt;.Instance, not by calling the constructor.
        /// </summary>
        public static BrandsDAL Instance { get { return DALFactory<BrandsDAL>.Instance; } }
		#region  BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(BrandsModel model)
        {
            // The builder is declared outside the try so the catch block can log whatever SQL had
            // been built when the failure happened.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The table name is the configured prefix followed by "Brands", so a prefix of
                // "er_" gives "er_Brands"; the other methods build the name the same way.
                strSql.AppendFormat("insert into {0}Brands(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("AgentsId,SiteID,Title,Logo,DisplyOrder,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@AgentsId,@SiteID,@Title,@Logo,@DisplyOrder,@AddTime,@ModTime)");
                strSql.Append(";select @@IDENTITY");
                SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,20),
					new SqlParameter("@Logo", SqlDbType.NVarChar,255),
					new SqlParameter("@DisplyOrder", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                // The array order must match the SqlParameter declarations above, because values
                // are assigned by index while SQL binds them by name.
                parameters[0].Value = model.AgentsId;
                parameters[1].Value = model.SiteID;
                parameters[2].Value = model.Title;
                parameters[3].Value = model.Logo;
                parameters[4].Value = model.DisplyOrder;
                parameters[5].Value = model.AddTime;
                parameters[6].Value = model.ModTime;
                // The method returns whatever SQLHelper.ExecuteNonQuery reports; a caught
                // exception returns 0.
                int retVal = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                return retVal;
            }
            catch (Exception ex)
            {
                // Only the SQL text is logged; parameter values are not part of it.
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(BrandsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only Title, Logo, DisplyOrder and ModTime are overwritten; AgentsId and AddTime
                // keep their stored values.
                strSql.AppendFormat("update {0}Brands set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("Title=@Title,");
                strSql.Append("Logo=@Logo,");
                strSql.Append("DisplyOrder=@DisplyOrder,");
                strSql.Append("ModTime=@ModTime");
                // Matching on both BrandId and SiteID means an id that belongs to another site
                // changes no rows, and the method returns false.
                strSql.Append(" where BrandId=@BrandId and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,20),
					new SqlParameter("@Logo", SqlDbType.NVarChar,255),
					new SqlParameter("@DisplyOrder", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@BrandId", SqlDbType.Int,4)};
                // The array order (SiteID first, BrandId last) differs from the order in the SQL
                // text, which is fine because parameters bind by name.
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.Title;
                parameters[2].Value = model.Logo;
                parameters[3].Value = model.DisplyOrder;
                parameters[4].Value = model.ModTime;
                parameters[5].Value = model.BrandId;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                // True means at least one row changed; zero rows, for example a missing brand or
                // wrong site, gives false, and so does a caught exception.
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
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }
         /// <summary>
        /// 更新排序一条数据
        /// </summary>
        public bool UpdateOrder(int SiteID, int BrandId, int DisplyOrder)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Brands set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("DisplyOrder=@DisplyOrder,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where BrandId=@BrandId and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@DisplyOrder", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@BrandId", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                parameters[1].Value = DisplyOrder;
                // The modification time is the local clock of the machine running this code, not
                // of the database server.
                parameters[2].Value = DateTime.Now;
                parameters[3].Value = BrandId;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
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
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public BrandsModel GetModel(int BrandId,int SiteID)
		{
			StringBuilder strSql=new StringBuilder();
			try
            {
                // "top 1" limits the result to one row even if the BrandId and SiteID pair were
                // ever duplicated.
                strSql.AppendFormat("select  top 1 BrandId,AgentsId,SiteID,Title,Logo,DisplyOrder,AddTime,ModTime from {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where BrandId=@BrandId and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@BrandId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = BrandId;
                parameters[1].Value = SiteID;

                BrandsModel model = new BrandsModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
				// Only the first table of the DataSet is read; with no matching row the caller
				// gets null rather than an empty model.
				if(ds.Tables[0].Rows.Count>0)
				{
					return DataRowToModel(ds.Tables[0].Rows[0]);
				}
				else
				{
					return null;
				}
			}
			catch(Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
			    return null;
			}
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public BrandsModel DataRowToModel(DataRow row)
		{
			// A null row gives back a BrandsModel with default values, not null.
			BrandsModel model=new BrandsModel();
			if (row != null)
			{
				// A database NULL arrives as DBNull, whose ToString() is "", so the empty-string
				// test leaves the model's default in place instead of letting int.Parse throw.
				if(row["BrandId"]!=null && row["BrandId"].ToString()!="")
				{
					model.BrandId=int.Parse(row["BrandId"].ToString());
				}
				if(row["AgentsId"]!=null && row["AgentsId"].ToString()!="")
				{
					model.AgentsId=int.Parse(row["AgentsId"].ToString());
				}
				if(row["SiteID"]!=null && row["SiteID"].ToString()!="")
				{
					model.SiteID=int.Parse(row["SiteID"].ToString());
				}
				// Text columns skip the empty check, so a NULL Title or Logo becomes "" in the
				// model.
				if(row["Title"]!=null)
				{
					model.Title=row["Title"].ToString();
				}
				if(row["Logo"]!=null)
				{
					model.Logo=row["Logo"].ToString();
				}
				if(row["DisplyOrder"]!=null && row["DisplyOrder"].ToString()!="")
				{
					model.DisplyOrder=int.Parse(row["DisplyOrder"].ToString());
				}
				if(row["AddTime"]!=null && row["AddTime"].ToString()!="")
				{
					// The date goes through ToString and back through DateTime.Parse, so both
					// conversions use the same current culture.
					model.AddTime=DateTime.Parse(row["AddTime"].ToString());
				}
				if(row["ModTime"]!=null && row["ModTime"].ToString()!="")
				{
					model.ModTime=DateTime.Parse(row["ModTime"].ToString());
				}
			}
			return model;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataTable GetList(int SiteID)
		{
			StringBuilder strSql=new StringBuilder();
			try
            {
                // Unlike GetModelByKeys, this query has no ORDER BY and returns the raw DataTable,
                // or null if the query throws.
                strSql.Append("select BrandId,AgentsId,SiteID,Title,Logo,DisplyOrder,AddTime,ModTime ");
                strSql.AppendFormat(" FROM {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = SiteID;

                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters).Tables[0];
			}
			catch(Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
			    return null;
			}
		}
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<BrandsModel> GetModelByKeys(int SiteID,string keys)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  BrandId,AgentsId,SiteID,Title,Logo,DisplyOrder,AddTime,ModTime from {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteID=@SiteID");
                // Whitespace-only keys count as present here, because only an empty result from
                // To_String turns the title filter off.
                bool hasKeys = TypeHelper.To_String(keys, "") != "";
                if (hasKeys)
                {
                    // The LIKE clause is added only when keys are given; without it every brand of
                    // the site is returned.
                    strSql.Append(" and Title like @Keys");
                }
                // Higher DisplyOrder comes first, and ties are broken by the newest AddTime.
                strSql.Append(" order by DisplyOrder desc,addtime desc");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Keys", SqlDbType.NVarChar)			};
                parameters[0].Value = SiteID;
                if (hasKeys)
                {
                    // The cleaned keys are wrapped in % on both sides for a substring match, so
                    // keys "ab" become the pattern "%ab%".
                    parameters[1].Value = "%" + AooFu.Tools.Utils.CheckSqlKeyword(keys) + "%";
                }
                else
                {
                    parameters[1].Value = DBNull.Value;
                }

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                List<BrandsModel> modelList = new List<BrandsModel>();
                // With no matching rows the method returns null rather than an empty list, so
                // callers must test for null.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int n = 0; n < ds.Tables[0].Rows.Count; n++)
                    {
                        BrandsModel model = new BrandsModel();
                        model = DataRowToModel(ds.Tables[0].Rows[n]);
                        modelList.Add(model);
                    }
                    return modelList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 获得数据列表
        /// </summary>
        public List<BrandsModel> GetModelByIDlist(int SiteID, string Idlist)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select  BrandId,AgentsId,SiteID,Title,Logo,DisplyOrder,AddTime,ModTime from {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The id list is put straight into the SQL text, but only after ToIdList has
                // reduced it to comma-separated integers.
                strSql.Append(" where SiteID=@SiteID and BrandId in(" + ToIdList(Idlist) + ")");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = SiteID;

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                List<BrandsModel> modelList = new List<BrandsModel>();
                // As in GetModelByKeys, no rows gives null instead of an empty list.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int n = 0; n < ds.Tables[0].Rows.Count; n++)
                    {
                        BrandsModel model = new BrandsModel();
                        model = DataRowToModel(ds.Tables[0].Rows[n]);
                        modelList.Add(model);
                    }
                    return modelList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }
        /// <summary>
		/// 删除一条数据
        /// IsUse=0 未被使用
        /// IsUse=1 已被使用
		/// </summary>
		public bool DeleteTrans(int SiteID,int BrandId,ref bool IsUse,ref string imgsrc)
		{
            // IsUse is written before anything else, so the caller learns why the delete was
            // refused even when false is returned.
            IsUse = ProductsDAL.Instance.CheckBrandIsUse(SiteID, BrandId);
            // Brands still used by a product are never deleted; in that case the method returns
            // false without running any SQL.
            if (!IsUse)
            {
                StringBuilder strSql = new StringBuilder();
                try
                {
                    // The logo path is read before the delete, because after the row is gone there
                    // is nothing left to read it from.
                    BrandsModel model = BrandsDAL.Instance.GetModel(BrandId, SiteID);
                    if (model != null)
                    {
                        // imgsrc is left as the caller passed it when no brand matches.
                        imgsrc = model.Logo;
                    }
                    strSql.AppendFormat("delete from {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    strSql.Append(" where BrandId=@BrandId and SiteID=@SiteID");
                    SqlParameter[] parameters = {
					new SqlParameter("@BrandId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                    parameters[0].Value = BrandId;
                    parameters[1].Value = SiteID;

                    int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                        CommandType.Text, strSql.ToString(), parameters);
                    // False can mean the brand was in use, no row matched the id and site, or an
                    // exception was caught; IsUse tells the first case apart.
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
                    AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
		}
         /// <summary>
		/// 删除多条数据
        /// IsUse=0 未被使用
        /// IsUse=1 已被使用
		/// </summary>
		public bool DeleteListTrans(int SiteID, string BrandIdlist, ref bool IsUse, ref List<string> imgsrclist)
		{
            // The whole list is checked at once; if any brand in it is in use, none is deleted.
            IsUse = ProductsDAL.Instance.CheckBrandListIsUse(SiteID, BrandIdlist);
            if (!IsUse)
            {
                StringBuilder strSql = new StringBuilder();
                try
                {
                    // The logos are collected before the delete so the caller gets the image paths
                    // of the rows that are about to be removed.
                    List<BrandsModel> models = BrandsDAL.Instance.GetModelByIDlist(SiteID, BrandIdlist);
                    // imgsrclist is replaced with a new list, so anything the caller passed in is
                    // discarded.
                    imgsrclist = new List<string>();
                    foreach (BrandsModel model in models)
                    {
                        imgsrclist.Add(model.Logo);
                    }
                    strSql.AppendFormat("delete from {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    // The list passes through ToIdList again here, so the deleted set matches the
                    // set whose logos were gathered.
                    strSql.Append(" where BrandId in(" + ToIdList(BrandIdlist) + ") and SiteID=@SiteID");
                    SqlParameter[] parameters = {
					        new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                    parameters[0].Value = SiteID;

                    int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                        CommandType.Text, strSql.ToString(), parameters);
                    // True only says at least one row was deleted, not that every id in the list
                    // was found.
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
                    AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 重复性验证
        /// </summary>
        public bool CheckTitleIsUse(int SiteID, string Title, int Bid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // This counts other brands of the same site that already have this title.
                strSql.AppendFormat("select  count(1) from {0}Brands ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteID=@SiteID and Title=@Title ");
                // Excluding the brand's own id lets an edit keep its current title without
                // counting as a duplicate.
                strSql.Append(" and BrandID<>@BrandID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Title", SqlDbType.NVarChar,20),
					new SqlParameter("@BrandID", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                parameters[1].Value = Title;
                parameters[2].Value = Bid;

                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // A null, DBNull or zero count means the title is free; any other count means it
                // is taken.
                if (object.Equals(obj, null) || object.Equals(obj, DBNull.Value) || object.Equals(obj, 0))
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
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                // On an exception the title is reported as taken, so a failed check can't let a
                // duplicate through.
                return true;
            }
        }

        /// <summary>
        /// 只保留逗号分隔列表中的整数编号
        /// </summary>
        private static string ToIdList(string idlist)
        {
            // Each comma-separated item is trimmed and kept only if it parses as an int, and it is
            // written back in normalised form: " 3, x,007" becomes "3,7".
            List<string> ids = new List<string>();
            if (!string.IsNullOrEmpty(idlist))
            {
                foreach (string item in idlist.Split(','))
                {
                    int id;
                    // Items that overflow an int or are not numbers are dropped without notice,
                    // and negative numbers such as "-2" are kept.
                    if (int.TryParse(item.Trim(), out id))
                    {
                        ids.Add(id.ToString());
                    }
                }
            }
            // A null or empty input, or one with no valid ids, gives an empty string.
            return string.Join(",", ids);
        }

		#endregion  BasicMethod
	}
}
