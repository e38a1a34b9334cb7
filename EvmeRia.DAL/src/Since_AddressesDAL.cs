/*
 * Reads and writes rows of the Since_Addresses table, always scoped by SiteId. Every query builds
 * its table names from the configured RDBSTablePre and runs against RDBSConnectString through
 * SQLHelper. Write methods return true only when at least one row was affected. Read methods turn
 * each row into a Since_AddressesModel through DataRowToModel. Every public method except
 * DataRowToModel catches exceptions, logs them with the SQL text built so far, and returns false
 * or null. The read queries also derive Citycode as the Regions parent of Regioncode, and
 * ProvinceCode as the parent of that Citycode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;
namespace EvmeRia.DAL
{
	/// <summary>
	/// 数据访问类:Since_AddressesDAL
	/// </summary>
	public class Since_AddressesDAL
	{

        /// <summary>
        /// Hands out the object supplied by DALFactory for this type. Callers go through this
        /// property rather than creating their own instance.
        /// </summary>
        public static Since_AddressesDAL Instance
        {
            get { return DALFactory<Since_AddressesDAL>.Instance; }
        }

		#region  BasicMethod
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(EvmeRia.Core.Since_AddressesModel model)
		{
			// Declared outside the try so the catch block can log whatever SQL text was built
			// before the failure.
			StringBuilder strSql=new StringBuilder();
			try
			{
				// The table name is the configured prefix glued to Since_Addresses. With prefix
				// "p_" the statement targets p_Since_Addresses.
				strSql.AppendFormat("insert into {0}Since_Addresses(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
				strSql.Append("SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime)");
				strSql.Append(" values (");
                strSql.Append("@SiteId,@AgentsId,@ShopName,@IsEnable,@LinkMan,@LinkPhone,@LinkMobile,@Regioncode,@Address,@JingDu,@WeiDu,@AddressImg,@Remark,@DisplayOrder,@AddTime,@ModTime)");
				// The SQL binds these by name, but the value assignments below go by array index.
				// Adding or reordering a parameter means changing both lists together.
				SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@ShopName", SqlDbType.NVarChar,20),
					new SqlParameter("@IsEnable", SqlDbType.Bit,1),
					new SqlParameter("@LinkMan", SqlDbType.NVarChar,10),
					new SqlParameter("@LinkPhone", SqlDbType.NVarChar,20),
					new SqlParameter("@LinkMobile", SqlDbType.NVarChar,20),
					new SqlParameter("@Regioncode", SqlDbType.NVarChar,6),
					new SqlParameter("@Address", SqlDbType.NVarChar,100),
					new SqlParameter("@JingDu", SqlDbType.NVarChar,50),
					new SqlParameter("@WeiDu", SqlDbType.NVarChar,50),
					new SqlParameter("@AddressImg", SqlDbType.NVarChar,255),
					new SqlParameter("@Remark", SqlDbType.NVarChar,100),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
				// SID is not part of the insert. Add returns only a bool, so the caller's model
				// does not learn the SID of the new row.
				parameters[0].Value = model.SiteId;
				parameters[1].Value = model.AgentsId;
				parameters[2].Value = model.ShopName;
				parameters[3].Value = model.IsEnable;
				parameters[4].Value = model.LinkMan;
				parameters[5].Value = model.LinkPhone;
				parameters[6].Value = model.LinkMobile;
				parameters[7].Value = model.Regioncode;
				parameters[8].Value = model.Address;
				parameters[9].Value = model.JingDu;
				parameters[10].Value = model.WeiDu;
                parameters[11].Value = model.AddressImg;
				parameters[12].Value = model.Remark;
				parameters[13].Value = model.DisplayOrder;
				parameters[14].Value = model.AddTime;
				parameters[15].Value = model.ModTime;

				// ExecuteNonQuery returns the affected row count. Any count above zero is treated
				// as success.
				int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
				if (result > 0)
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
				// Failures from configuration, connection or SQL are logged and swallowed. The
				// caller cannot tell an exception apart from an insert that affected no rows.
				Log.Error(ex, "strSql=" + strSql.ToString());
				return false;
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(EvmeRia.Core.Since_AddressesModel model)
		{
			// Update overwrites the editable columns and ModTime. SiteId, AgentsId and AddTime are
			// never changed here, and SiteId serves only as a filter.
			StringBuilder strSql=new StringBuilder();
			try
			{
                strSql.AppendFormat("update {0}Since_Addresses set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
				strSql.Append("ShopName=@ShopName,");
				strSql.Append("IsEnable=@IsEnable,");
				strSql.Append("LinkMan=@LinkMan,");
				strSql.Append("LinkPhone=@LinkPhone,");
				strSql.Append("LinkMobile=@LinkMobile,");
				strSql.Append("Regioncode=@Regioncode,");
				strSql.Append("Address=@Address,");
				strSql.Append("JingDu=@JingDu,");
				strSql.Append("WeiDu=@WeiDu,");
				strSql.Append("AddressImg=@AddressImg,");
				strSql.Append("Remark=@Remark,");
				strSql.Append("DisplayOrder=@DisplayOrder,");
				strSql.Append("ModTime=@ModTime");
				// The row must match both SiteId and Sid. A Sid belonging to another site updates
				// nothing, and the method returns false.
				strSql.Append(" where SiteId=@SiteId and Sid=@Sid");
				SqlParameter[] parameters = {
					new SqlParameter("@ShopName", SqlDbType.NVarChar,20),
					new SqlParameter("@IsEnable", SqlDbType.Bit,1),
					new SqlParameter("@LinkMan", SqlDbType.NVarChar,10),
					new SqlParameter("@LinkPhone", SqlDbType.NVarChar,20),
					new SqlParameter("@LinkMobile", SqlDbType.NVarChar,20),
					new SqlParameter("@Regioncode", SqlDbType.NVarChar,6),
					new SqlParameter("@Address", SqlDbType.NVarChar,100),
					new SqlParameter("@JingDu", SqlDbType.NVarChar,50),
					new SqlParameter("@WeiDu", SqlDbType.NVarChar,50),
					new SqlParameter("@AddressImg", SqlDbType.NVarChar,255),
					new SqlParameter("@Remark", SqlDbType.NVarChar,100),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@Sid", SqlDbType.Int,4)};
				parameters[0].Value = model.ShopName;
				parameters[1].Value = model.IsEnable;
				parameters[2].Value = model.LinkMan;
				parameters[3].Value = model.LinkPhone;
				parameters[4].Value = model.LinkMobile;
				parameters[5].Value = model.Regioncode;
				parameters[6].Value = model.Address;
				parameters[7].Value = model.JingDu;
				parameters[8].Value = model.WeiDu;
				parameters[9].Value = model.AddressImg;
				parameters[10].Value = model.Remark;
				parameters[11].Value = model.DisplayOrder;
				parameters[12].Value = model.ModTime;
				// Indexes 13 and 14 carry the key values used only in the where clause, not in the
				// set list.
				parameters[13].Value = model.SiteId;
				parameters[14].Value = model.SID;

				int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
				if (result > 0)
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


        public bool UpdateActive(int SiteID, int Sid, bool isenble)
        {
            // Changes only the IsEnable flag of a single row, using the same SiteId plus Sid guard
            // as Update.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Since_Addresses set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("IsEnable=@IsEnable");
                strSql.Append(" where SiteId=@SiteId and Sid=@Sid");

                // The array order (Sid, IsEnable, SiteId) differs from the order in the SQL text.
                // The indexed assignments below follow this array.
                SqlParameter[] parameters = {
					new SqlParameter("@Sid", SqlDbType.Int,4),
                    new SqlParameter("@IsEnable", SqlDbType.Bit,1),
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
                parameters[0].Value = Sid;
                parameters[1].Value = isenble;
                parameters[2].Value = SiteID;
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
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
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteId,int SID)
		{
			
			// Removes one row, and only if both SiteId and SID match. A missing row or a row from
			// another site gives false.
			StringBuilder strSql=new StringBuilder();
            try
			{
                strSql.AppendFormat("delete from {0}Since_Addresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteId=@SiteId and SID=@SID");
				SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@SID", SqlDbType.Int,4)
				};
				parameters[0].Value = SiteId;
				parameters[1].Value = SID;

				int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(),parameters);
				if (result > 0)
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
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(int SiteID, string Sidlist)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Sidlist is split on commas. Each piece is trimmed and kept only if it parses as
                // an int, and null is treated as an empty list. For example, "3, x,7 " becomes [3,
                // 7].
                List<string> sids = new List<string>();
                foreach (string item in (Sidlist ?? "").Split(','))
                {
                    int sid;
                    if (int.TryParse(item.Trim(), out sid))
                    {
                        // Each kept value is written back from the parsed int. The IN list built
                        // later therefore holds only the integer text, not the caller's raw
                        // pieces.
                        sids.Add(sid.ToString());
                    }
                }
                // When no valid ID remains, the method returns false without touching the
                // database.
                if (sids.Count == 0)
                {
                    return false;
                }
                strSql.AppendFormat("delete from {0}Since_Addresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The ID list goes into the SQL text directly, while SiteID stays a parameter.
                // Rows with matching SIDs on other sites are left alone.
                strSql.Append(" where SID in (" + string.Join(",", sids) + ")  and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			
				};
                parameters[0].Value = SiteID;
                // Success means at least one row was deleted. Passing three IDs of which one
                // exists still returns true.
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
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
		/// 得到一个对象实体
		/// </summary>
		public EvmeRia.Core.Since_AddressesModel GetModel(int SiteId,int Sid)
		{
			
			// Returns one model for SiteId plus Sid, or null both when no row matches and when an
			// error occurs.
			StringBuilder strSql=new StringBuilder();
            try
            {
                // The query has two levels. The inner query t looks up Citycode as the ParentCode
                // of the row's Regioncode in Regions. The outer query then looks up ProvinceCode
                // as the ParentCode of that Citycode. So Regioncode R with parent C, whose parent
                // is P, yields Citycode C and ProvinceCode P.
                strSql.Append(" select top 1 SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,Citycode,");
                // Regions is read with the same table prefix. If a code has no Regions row, the
                // scalar subquery yields NULL and the model gets an empty string.
                strSql.AppendFormat("(select ParentCode from {0}Regions where t.Citycode=Code) as ProvinceCode from ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("(select  SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,");
                strSql.AppendFormat("(select ParentCode from {0}Regions where {0}Since_Addresses.Regioncode=Code) as Citycode ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.AppendFormat("from {0}Since_Addresses  where SiteId=@SiteId and SID=@SID )t", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			
				SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@SID", SqlDbType.Int,4)			};
				parameters[0].Value = SiteId;
				parameters[1].Value = Sid;

				EvmeRia.Core.Since_AddressesModel model=new EvmeRia.Core.Since_AddressesModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
				// Only the first row is mapped. The top 1 together with the key filter means at
				// most one row comes back.
				if(ds.Tables[0].Rows.Count>0)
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
        /// 获取站点的自提点列表
        /// </summary>
        public List<EvmeRia.Core.Since_AddressesModel> GetModelList(int SiteId)
        {
            // Returns every row for the site with the same region lookups as GetModel. There is no
            // order by, so row order is whatever SQL Server returns.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append(" select SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,Citycode,");
                strSql.AppendFormat("(select ParentCode from {0}Regions where t.Citycode=Code) as ProvinceCode from ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("(select  SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,");
                strSql.AppendFormat("(select ParentCode from {0}Regions where {0}Since_Addresses.Regioncode=Code) as Citycode ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Unlike GetActiveModelList, this filter does not look at IsEnable, so disabled
                // rows are included.
                strSql.AppendFormat("from {0}Since_Addresses  where SiteId=@SiteId)t", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)	};
                parameters[0].Value = SiteId;


                List<EvmeRia.Core.Since_AddressesModel> list = new List<Core.Since_AddressesModel>();
                Core.Since_AddressesModel model;
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty result gives null, not an empty list. Callers must check for null
                // before iterating.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        model = new Core.Since_AddressesModel();
                        model = DataRowToModel(row);
                        list.Add(model);
                    }
                    return list;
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


        public List<EvmeRia.Core.Since_AddressesModel> GetActiveModelList(int SiteId)
        {
            // Same query and mapping as GetModelList, with an extra IsEnable=1 condition in the
            // inner filter.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append(" select SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,Citycode,");
                strSql.AppendFormat("(select ParentCode from {0}Regions where t.Citycode=Code) as ProvinceCode from ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("(select  SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,");
                strSql.AppendFormat("(select ParentCode from {0}Regions where {0}Since_Addresses.Regioncode=Code) as Citycode ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Only the inner query t filters on IsEnable. The outer query just adds
                // ProvinceCode to the rows that pass.
                strSql.AppendFormat("from {0}Since_Addresses  where SiteId=@SiteId and IsEnable=1)t", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)	};
                parameters[0].Value = SiteId;


                List<EvmeRia.Core.Since_AddressesModel> list = new List<Core.Since_AddressesModel>();
                Core.Since_AddressesModel model;
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        model = new Core.Since_AddressesModel();
                        model = DataRowToModel(row);
                        list.Add(model);
                    }
                    return list;
                }
                else
                {
                    // No enabled rows for the site gives null, the same result as an exception.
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
		public EvmeRia.Core.Since_AddressesModel DataRowToModel(DataRow row)
		{
			// A null row yields a model with default values. Every column is read by name, so a
			// row missing any of them throws. That includes Provincecode and Citycode, which only
			// the region-joined queries in this class supply.
			EvmeRia.Core.Since_AddressesModel model=new EvmeRia.Core.Since_AddressesModel();
			if (row != null)
			{
				// A database NULL comes back as DBNull, whose ToString is empty. The empty-string
				// check therefore leaves the model's default value in place instead of calling
				// int.Parse on it.
				if(row["SID"]!=null && row["SID"].ToString()!="")
				{
					model.SID=int.Parse(row["SID"].ToString());
				}
				if(row["SiteId"]!=null && row["SiteId"].ToString()!="")
				{
					model.SiteId=int.Parse(row["SiteId"].ToString());
				}
				if(row["AgentsId"]!=null && row["AgentsId"].ToString()!="")
				{
					model.AgentsId=int.Parse(row["AgentsId"].ToString());
				}
				// String columns skip the empty check, so a NULL ShopName becomes an empty string
				// rather than null.
				if(row["ShopName"]!=null)
				{
					model.ShopName=row["ShopName"].ToString();
				}
				if(row["IsEnable"]!=null && row["IsEnable"].ToString()!="")
				{
					// A bit column's ToString gives "True" or "False". Comparing in lower case,
					// and also accepting "1", covers both forms. Any other non-empty text maps to
					// false.
					if((row["IsEnable"].ToString()=="1")||(row["IsEnable"].ToString().ToLower()=="true"))
					{
						model.IsEnable=true;
					}
					else
					{
						model.IsEnable=false;
					}
				}
				if(row["LinkMan"]!=null)
				{
					model.LinkMan=row["LinkMan"].ToString();
				}
				if(row["LinkPhone"]!=null)
				{
					model.LinkPhone=row["LinkPhone"].ToString();
				}
				if(row["LinkMobile"]!=null)
				{
					model.LinkMobile=row["LinkMobile"].ToString();
				}
				if(row["Regioncode"]!=null)
				{
					model.Regioncode=row["Regioncode"].ToString();
				}

                // The queries alias this column as ProvinceCode. The lookup still works because
                // DataRow column names are matched case-insensitively when no other column differs
                // only by case.
                if (row["Provincecode"] != null)
                {
                    model.Provincecode = row["Provincecode"].ToString();
                }

                if (row["Citycode"] != null)
                {
                    model.Citycode = row["Citycode"].ToString();
                }
				if(row["Address"]!=null)
				{
					model.Address=row["Address"].ToString();
				}
				if(row["JingDu"]!=null)
				{
					model.JingDu=row["JingDu"].ToString();
				}
				if(row["WeiDu"]!=null)
				{
					model.WeiDu=row["WeiDu"].ToString();
				}
                if (row["AddressImg"] != null)
				{
                    model.AddressImg = row["AddressImg"].ToString();
				}
				if(row["Remark"]!=null)
				{
					model.Remark=row["Remark"].ToString();
				}
				if(row["DisplayOrder"]!=null && row["DisplayOrder"].ToString()!="")
				{
					model.DisplayOrder=int.Parse(row["DisplayOrder"].ToString());
				}
				if(row["AddTime"]!=null && row["AddTime"].ToString()!="")
				{
					// The DateTime goes through ToString and then DateTime.Parse, both using the
					// current culture.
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
        /// 根据条件获取店铺自提点列表
        /// </summary>
        public DataSet GetModelListBySome(int SiteID, string NamepHone, string fromTime,string toTime, int pageIndex, int pageSize)
        {
            // Returns one page of the site's rows as a raw DataSet. Each row carries RecordCount,
            // the number of rows matching the filters before paging, which callers can use for
            // page counts.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,Citycode,RecordCount,(select ParentCode from {0}Regions where tt.Citycode=Code) as ProvinceCode from (", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // row_number numbers the filtered rows by DisplayOrder ascending, then SID
                // descending. count(1) over () repeats the total filtered count on every row.
                strSql.AppendFormat("select row_number() over (order by DisplayOrder,SID desc) as rowid, count(1) over () as RecordCount, SID,SiteId,AgentsId,ShopName,IsEnable,LinkMan,LinkPhone,LinkMobile,Regioncode,Address,JingDu,WeiDu,AddressImg,Remark,DisplayOrder,AddTime,ModTime,(select ParentCode from {0}Regions where {0}Since_Addresses.Regioncode=Code) as Citycode ", ConfigHelper.GetRDBSConfig().RDBSTablePre);

                strSql.AppendFormat(" FROM {0}Since_Addresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where SiteID=@SiteID ");
                // The name/phone filter is a substring match on LinkMan or LinkPhone. The
                // parameter receives the untrimmed input, so surrounding spaces become part of the
                // pattern. A null NamepHone throws here, which is caught, and the method returns
                // null.
                if (NamepHone.Trim() != "")
                {
                    strSql.Append(" and (LinkMan like '%'+@NamePhone+'%' or LinkPhone like '%'+@NamePhone+'%') ");
                }
                // The lower bound fromTime is inclusive and the upper bound toTime is exclusive.
                // Either bound alone adds only its own condition. Both are sent as NVarChar text
                // for SQL Server to convert against AddTime.
                if (fromTime != "" || toTime != "")
                {
                    if (fromTime != "" && toTime == "")
                    {
                        strSql.Append(" and AddTime>=@FromTime");
                    }
                    else if (fromTime == "" && toTime != "")
                    {
                        strSql.Append(" and AddTime<@ToTime");
                    }
                    else if (fromTime != "" && toTime != "")
                    {
                        strSql.Append(" and AddTime>=@FromTime and AddTime<@ToTime ");
                    }
                }
                // pageIndex is zero-based. With pageIndex 2 and pageSize 10, startI is 21 and
                // lastI is 30, so rows 21 to 30 are returned.
                int startI = pageIndex * pageSize + 1;
                int lastI = (pageIndex + 1) * pageSize;
                // The bounds are ints computed above and are concatenated into the outer filter on
                // rowid.
                strSql.Append(")tt where rowid between " + startI + " and " + lastI + " ");

                // All four parameters are sent even when the SQL text uses only some of them.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@NamePhone", SqlDbType.NVarChar,100),
					new SqlParameter("@FromTime", SqlDbType.NVarChar,50),
					new SqlParameter("@ToTime", SqlDbType.NVarChar,50)			};
                parameters[0].Value = SiteID;
                parameters[1].Value = NamepHone;
                // A null time string is passed as DBNull rather than null.
                parameters[2].Value = (object)fromTime ?? DBNull.Value;
                parameters[3].Value = (object)toTime ?? DBNull.Value;

                // The DataSet is returned without mapping through DataRowToModel. Callers read
                // columns such as RecordCount and ProvinceCode directly.
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                // On any exception the SQL text is logged and null is returned, so callers must
                // check for null before reading Tables.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

		#endregion  BasicMethod
	}
}
