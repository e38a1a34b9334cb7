/*
 * Reads and writes rows of the DistrShopLogs table for one site. The physical table name is the
 * configured prefix, then DistrShopLogs, then a suffix that GeneralRoute derives from the site id,
 * so each method needs the right SiteId, passed in or carried by the model. Add and Update send
 * parameterised statements and report success as at least one affected row. GetModel runs a
 * single-row query and hands the row to DataRowToModel, which is public so rows from the list
 * methods can be mapped too. Database errors are logged with the SQL text and turned into false,
 * an empty model or an empty DataSet.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
	/// <summary>
	/// 数据访问类:DistrShopLogsDAL
	/// </summary>
	public class DistrShopLogsDAL
	{
		public DistrShopLogsDAL()
		{}
		#region  BasicMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(DistrShopLogsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // The target table is prefix + DistrShopLogs + a suffix chosen by model.SiteId; for
            // example, prefix P and suffix 2 give PDistrShopLogs2. A row written under one SiteId
            // can later be found only through that same SiteId.
            strSql.AppendFormat("insert into {0}DistrShopLogs{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("Agentsid,SiteId,DistributorCode,PardentShopName,CreateTime,DistrRegMode,Mobile,UserName,Openid,ActionType,ActionTime,ActionDes,OpperIP)");
            strSql.Append(" values (");
            strSql.Append("@Agentsid,@SiteId,@DistributorCode,@PardentShopName,@CreateTime,@DistrRegMode,@Mobile,@UserName,@Openid,@ActionType,@ActionTime,@ActionDes,@OpperIP)");
            // The assignments below fill these parameters by index. When adding a column, insert
            // its parameter here and shift every following index together.
            SqlParameter[] parameters = {
					new SqlParameter("@Agentsid", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@DistributorCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PardentShopName", SqlDbType.NVarChar,50),
					new SqlParameter("@CreateTime", SqlDbType.DateTime),
					new SqlParameter("@DistrRegMode", SqlDbType.TinyInt,1),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,20),
					new SqlParameter("@UserName", SqlDbType.NVarChar,20),
					new SqlParameter("@Openid", SqlDbType.NVarChar,128),
					new SqlParameter("@ActionType", SqlDbType.TinyInt,1),
					new SqlParameter("@ActionTime", SqlDbType.DateTime),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,250),
					new SqlParameter("@OpperIP", SqlDbType.NVarChar,20)};
            parameters[0].Value = model.Agentsid;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.DistributorCode;
            parameters[3].Value = model.PardentShopName;
            parameters[4].Value = model.CreateTime;
            parameters[5].Value = model.DistrRegMode;
            parameters[6].Value = model.Mobile;
            parameters[7].Value = model.UserName;
            parameters[8].Value = model.Openid;
            parameters[9].Value = model.ActionType;
            parameters[10].Value = model.ActionTime;
            parameters[11].Value = model.ActionDes;
            parameters[12].Value = model.OpperIP;
            // A null string property leaves its parameter without a value, which SQL Server
            // reports as a missing parameter. That failure, like any other, is caught below and
            // returns false.
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False covers both zero affected rows and a caught exception, so callers cannot
                // tell the two apart.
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
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// Overwrites every column of the rows that match both SiteId and Openid with the model's
        /// values. If several rows share that pair, all of them are updated.
        /// </summary>
        public bool Update(DistrShopLogsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("update {0}DistrShopLogs{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteId));
            strSql.Append("Agentsid=@Agentsid,");
            strSql.Append("SiteId=@SiteId,");
            strSql.Append("DistributorCode=@DistributorCode,");
            strSql.Append("PardentShopName=@PardentShopName,");
            strSql.Append("CreateTime=@CreateTime,");
            strSql.Append("DistrRegMode=@DistrRegMode,");
            strSql.Append("Mobile=@Mobile,");
            strSql.Append("UserName=@UserName,");
            strSql.Append("Openid=@Openid,");
            strSql.Append("ActionType=@ActionType,");
            strSql.Append("ActionTime=@ActionTime,");
            strSql.Append("ActionDes=@ActionDes,");
            strSql.Append("OpperIP=@OpperIP");
            // The key pair comes from the same model properties as the SET values. SiteId and
            // Openid are therefore written back unchanged, and this statement cannot move a row to
            // another site or openid.
            strSql.Append(" where SiteId=@SiteId and Openid=@Openid");
            SqlParameter[] parameters = {
					new SqlParameter("@Agentsid", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@DistributorCode", SqlDbType.NVarChar,30),
					new SqlParameter("@PardentShopName", SqlDbType.NVarChar,50),
					new SqlParameter("@CreateTime", SqlDbType.DateTime),
					new SqlParameter("@DistrRegMode", SqlDbType.TinyInt,1),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,20),
					new SqlParameter("@UserName", SqlDbType.NVarChar,20),
					new SqlParameter("@Openid", SqlDbType.NVarChar,128),
					new SqlParameter("@ActionType", SqlDbType.TinyInt,1),
					new SqlParameter("@ActionTime", SqlDbType.DateTime),
					new SqlParameter("@ActionDes", SqlDbType.NVarChar,250),
					new SqlParameter("@OpperIP", SqlDbType.NVarChar,20)
					};
            parameters[0].Value = model.Agentsid;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.DistributorCode;
            parameters[3].Value = model.PardentShopName;
            parameters[4].Value = model.CreateTime;
            parameters[5].Value = model.DistrRegMode;
            parameters[6].Value = model.Mobile;
            parameters[7].Value = model.UserName;
            parameters[8].Value = model.Openid;
            parameters[9].Value = model.ActionType;
            parameters[10].Value = model.ActionTime;
            parameters[11].Value = model.ActionDes;
            parameters[12].Value = model.OpperIP;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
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
                Log.Error(ex, strSql.ToString());
                return false;
            }
        }


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public DistrShopLogsModel GetModel(int siteId, string openId)
		{
            // Looks up one log row by site and openid. TOP 1 has no ORDER BY, so when several rows
            // share the pair, which one comes back is not defined. On a miss or a failure the
            // method returns a fresh empty model, not null, so callers must inspect a field such
            // as Openid to tell a miss from a hit.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 Agentsid,SiteId,DistributorCode,PardentShopName,CreateTime,DistrRegMode,Mobile,UserName,Openid,ActionType,ActionTime,ActionDes,OpperIP from {0}DistrShopLogs{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            strSql.Append(" where SiteId=@SiteId and Openid=@Openid");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int, 4),
                    new SqlParameter("@Openid",SqlDbType.NVarChar,128)			};
			parameters[0].Value = siteId;
            parameters[1].Value = openId;

            DistrShopLogsModel model = new DistrShopLogsModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return model;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return model;
            }
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public DistrShopLogsModel DataRowToModel(DataRow row)
		{
			// Copies each column into a new model. The DataRow indexer returns DBNull for SQL NULL
			// rather than null, and DBNull's text is empty. The != "" checks therefore skip NULLs
			// for numeric and date fields, which keep their model defaults, while string fields
			// receive an empty string. A null row yields an all-default model. A row lacking any
			// listed column throws.
			DistrShopLogsModel model=new DistrShopLogsModel();
			if (row != null)
			{
				if(row["Agentsid"]!=null && row["Agentsid"].ToString()!="")
				{
					model.Agentsid=int.Parse(row["Agentsid"].ToString());
				}
				if(row["SiteId"]!=null && row["SiteId"].ToString()!="")
				{
					model.SiteId=int.Parse(row["SiteId"].ToString());
				}
				if(row["DistributorCode"]!=null)
				{
					model.DistributorCode=row["DistributorCode"].ToString();
				}
				if(row["PardentShopName"]!=null)
				{
					model.PardentShopName=row["PardentShopName"].ToString();
				}
				if(row["CreateTime"]!=null && row["CreateTime"].ToString()!="")
				{
					// Dates make a round trip through text: DateTime.Parse reads back the
					// current-culture form that ToString produced.
					model.CreateTime=DateTime.Parse(row["CreateTime"].ToString());
				}
				if(row["DistrRegMode"]!=null && row["DistrRegMode"].ToString()!="")
				{
					// DistrRegMode and ActionType are tinyint columns, so their text form parses
					// directly to int.
					model.DistrRegMode=int.Parse(row["DistrRegMode"].ToString());
				}
				if(row["Mobile"]!=null)
				{
					model.Mobile=row["Mobile"].ToString();
				}
				if(row["UserName"]!=null)
				{
					model.UserName=row["UserName"].ToString();
				}
				if(row["Openid"]!=null)
				{
					model.Openid=row["Openid"].ToString();
				}
				if(row["ActionType"]!=null && row["ActionType"].ToString()!="")
				{
					model.ActionType=int.Parse(row["ActionType"].ToString());
				}
				if(row["ActionTime"]!=null && row["ActionTime"].ToString()!="")
				{
					model.ActionTime=DateTime.Parse(row["ActionTime"].ToString());
				}
				if(row["ActionDes"]!=null)
				{
					model.ActionDes=row["ActionDes"].ToString();
				}
				if(row["OpperIP"]!=null)
				{
					model.OpperIP=row["OpperIP"].ToString();
				}
			}
			return model;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
        public DataSet GetList(int siteId, string strWhere)
		{
			// Returns every row of the site's table that matches strWhere, placed verbatim after
			// WHERE. It must be valid SQL using this table's column names. Blank or
			// whitespace-only text adds no filter. A null strWhere throws NullReferenceException
			// from Trim, before the try block.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select Agentsid,SiteId,DistributorCode,PardentShopName,CreateTime,DistrRegMode,Mobile,UserName,Openid,ActionType,ActionTime,ActionDes,OpperIP ");
            strSql.AppendFormat(" FROM {0}DistrShopLogs{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
            try
            {
                // On failure the method returns a DataSet with no tables, so callers that index
                // Tables[0] must first check Tables.Count.
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
		}

		/// <summary>
		/// 获得前几行数据
		/// </summary>
        public DataSet GetList(int siteId, int Top, string strWhere, string filedOrder)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("select ");
			// A Top of zero or less omits TOP and returns all matching rows. For example, Top 10
			// produces "select  top 10 Agentsid,...".
			if(Top>0)
			{
				strSql.Append(" top "+Top.ToString());
			}
            strSql.Append(" Agentsid,SiteId,DistributorCode,PardentShopName,CreateTime,DistrRegMode,Mobile,UserName,Openid,ActionType,ActionTime,ActionDes,OpperIP ");
            strSql.AppendFormat(" FROM {0}DistrShopLogs{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
			if(strWhere.Trim()!="")
			{
				strSql.Append(" where "+strWhere);
			}
			// filedOrder is always appended, so it must be a non-empty ORDER BY list. An empty
			// value leaves a bare "order by", which fails and comes back as an empty DataSet.
			strSql.Append(" order by " + filedOrder);
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
		}

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
        public DataSet GetListByPage(int siteId, string strWhere, string orderby, int startIndex, int endIndex)
		{
			// Numbers the filtered rows with ROW_NUMBER in the requested order and keeps those
			// whose number lies between startIndex and endIndex, both inclusive. Numbering starts
			// at 1, so startIndex 11 and endIndex 20 return the second page of ten. Each returned
			// row carries an extra Row column.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("SELECT * FROM ( ");
			strSql.Append(" SELECT ROW_NUMBER() OVER (");
			if (!string.IsNullOrEmpty(orderby.Trim()))
			{
				// Only the first column name gets the T. alias: "CreateTime desc, Mobile" becomes
				// "T.CreateTime desc, Mobile". The rest still resolve because the inner query
				// reads a single table.
				strSql.Append("order by T." + orderby );
			}
			else
			{
				// With no order given, rows are numbered by DistributorCode descending. Rows tied
				// on that column have no fixed order, so they may land on either side of a page
				// boundary.
				strSql.Append("order by T.DistributorCode desc");
			}
            strSql.AppendFormat(")AS Row, T.*  from {0}DistrShopLogs{1} T ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
			// The filter sits inside the derived table, so row numbers are counted after filtering
			// and each page holds only matching rows.
			if (!string.IsNullOrEmpty(strWhere.Trim()))
			{
				strSql.Append(" WHERE " + strWhere);
			}
			strSql.Append(" ) TT");
			strSql.AppendFormat(" WHERE TT.Row between {0} and {1}", startIndex, endIndex);
            try
            {
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return new DataSet();
            }
		}

		#endregion  BasicMethod
	}
}
