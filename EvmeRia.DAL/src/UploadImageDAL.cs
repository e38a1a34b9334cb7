/*
 * Reads and writes rows of the prefixed UploadImage table, where each image row carries an ImgCode
 * key, a SiteId and the FileCode of the album it belongs to. Most methods build SQL text with
 * SqlParameter values and run it through SQLHelper using the connection string from ConfigHelper,
 * logging failures and returning false or null instead of throwing. The write methods log only the
 * exception; the reads log the SQL text too. GetImageList differs: it builds its filter as literal
 * SQL, hands paging to FYHelper.GetPageList3 and rethrows after logging. An album's images can
 * either be deleted with DeleteImageCode or moved to FileCode '-1' with UpdateImageCode.
 */
using AooFu.Tools;
using EvmeRia.Core;
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ALRITRA.ClassLibrary;//Please add references
namespace EvmeRia.DAL
{
	/// <summary>
	/// 数据访问类:UploadImageDAL
	/// </summary>
	public class UploadImageDAL
	{
		/// <summary>
		/// Served from DALFactory rather than constructed by callers.
		/// </summary>
		public static UploadImageDAL Instance
		{
			get { return DALFactory<UploadImageDAL>.Instance; }
		}
		#region  BasicMethod

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(UploadImageModel model)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("insert into {0}UploadImage(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append("ImgCode,SiteId,ImgName,ImageFileName,FileCode,AddTime)");
			sqlStr.Append(" values (");
			sqlStr.Append("@ImgCode,@SiteId,@ImgName,@ImageFileName,@FileCode,@AddTime)");
			// The array order differs from the column list, with ImageFileName last. Because
			// parameters bind by name, the index assignments below must follow the array, not the
			// SQL.
			SqlParameter[] parameters = {
					new SqlParameter("@ImgCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@ImgName", SqlDbType.NVarChar,100),
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AddTime", SqlDbType.DateTime),new SqlParameter("@ImageFileName", SqlDbType.NVarChar,30)};
			parameters[0].Value = model.ImgCode;
			parameters[1].Value = model.SiteId;
			parameters[2].Value = model.ImgName;
			parameters[3].Value = model.FileCode;
			parameters[4].Value = model.AddTime;
			parameters[5].Value = model.ImageFileName;
			try
			{
				// True when the row was inserted; any exception from the insert is logged and
				// yields false.
				if (SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters) > 0)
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
				Log.Error(ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(UploadImageModel model)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("update {0}UploadImage set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append("SiteId=@SiteId,");
			sqlStr.Append("ImgName=@ImgName,");
			sqlStr.Append("FileCode=@FileCode,");
			sqlStr.Append("AddTime=@AddTime");
			// ImgCode identifies the row and is not changed. ImageFileName is not in the SET list,
			// so Update leaves the stored value as it is.
			sqlStr.Append(" where ImgCode=@ImgCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@ImgName", SqlDbType.NVarChar,100),
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ImgCode", SqlDbType.NVarChar,30)};
			parameters[0].Value = model.SiteId;
			parameters[1].Value = model.ImgName;
			parameters[2].Value = model.FileCode;
			parameters[3].Value = model.AddTime;
			parameters[4].Value = model.ImgCode;

			try
			{
				if (SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters) > 0)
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
				Log.Error(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string ImgCode)
		{

			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("delete from {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Deletes by ImgCode alone, without a SiteId check; the result is false when no row
			// has that code.
			sqlStr.Append(" where ImgCode=@ImgCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@ImgCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = ImgCode;

			try
			{
				if (SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters) > 0)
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
				Log.Error(ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string ImgCodelist)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("delete from {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Uses the same scheme as the album list delete: each comma-separated code is bound as
			// @ImgCode0, @ImgCode1 and so on. A null list binds a single empty code.
			string[] codes = (ImgCodelist ?? "").Split(',');
			string[] names = new string[codes.Length];
			SqlParameter[] parameters = new SqlParameter[codes.Length];
			for (int i = 0; i < codes.Length; i++)
			{
				names[i] = "@ImgCode" + i;
				parameters[i] = new SqlParameter(names[i], SqlDbType.NVarChar, 30);
				// Spaces are trimmed first and single quotes second, e.g. "x1, 'x2'" gives the
				// values x1 and x2.
				parameters[i].Value = codes[i].Trim().Trim('\'');
			}
			sqlStr.Append(" where ImgCode in (" + string.Join(",", names) + ")  ");
			try
			{
				if (SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters) > 0)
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
				Log.Error(ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool DeleteImageCode(string FileCode, int SiteID)
		{

			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("delete from {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Removes every image of one album within one site. The result is true if at least one
			// image was removed, so an empty album returns false.
			sqlStr.Append(" where FileCode=@FileCode and SiteID=@SiteID");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = SiteID;
			parameters[1].Value = FileCode;

			try
			{
				if (SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters) > 0)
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
				Log.Error(ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 更新一条数据的所属相册
		/// </summary>
		public bool UpdateImageCode(string FileCode, int SiteID)
		{

			StringBuilder sqlStr = new StringBuilder();
			// Instead of deleting, the album's images are reassigned to the literal FileCode '-1'.
			// GetImageList treats a fileCode of "-1" as no album filter, so these images are still
			// listed for the site.
			sqlStr.AppendFormat("update {0}UploadImage set FileCode='-1' ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append(" where FileCode=@FileCode and SiteID=@SiteID ");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = SiteID;
			parameters[1].Value = FileCode;

			try
			{
				if (SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters) > 0)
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
				Log.Error(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public UploadImageModel GetModel(string ImgCode)
		{

			StringBuilder sqlStr = new StringBuilder();
			// Selects one row by ImgCode; null is returned both when none matches and when the
			// query fails.
			sqlStr.AppendFormat("select  top 1 ImgCode,SiteId,ImgName,ImageFileName,FileCode,AddTime from {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append(" where ImgCode=@ImgCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@ImgCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = ImgCode;

			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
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
				Log.Error(ex, sqlStr.ToString());
				return null;
			}
		}



		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public UploadImageModel DataRowToModel(DataRow row)
		{
			UploadImageModel model = new UploadImageModel();
			if (row != null)
			{
				// DBNull cells are not null: string fields get an empty string, while SiteId and
				// AddTime stay at their defaults because their empty text is skipped. A missing
				// column makes the indexer throw, and int.Parse or DateTime.Parse errors reach the
				// caller because there is no catch here.
				if (row["ImgCode"] != null)
				{
					model.ImgCode = row["ImgCode"].ToString();
				}
				if (row["SiteId"] != null && row["SiteId"].ToString() != "")
				{
					model.SiteId = int.Parse(row["SiteId"].ToString());
				}
				if (row["ImgName"] != null)
				{
					model.ImgName = row["ImgName"].ToString();
				}
				if (row["ImageFileName"] != null)
				{
					model.ImageFileName = row["ImageFileName"].ToString();
				}
				if (row["FileCode"] != null)
				{
					model.FileCode = row["FileCode"].ToString();
				}
				if (row["AddTime"] != null && row["AddTime"].ToString() != "")
				{
					model.AddTime = DateTime.Parse(row["AddTime"].ToString());
				}
			}
			return model;
		}








		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataTable GetList(string strWhere)
		{

			StringBuilder sqlStr = new StringBuilder();
			sqlStr.Append("select ImgCode,SiteId,ImgName,ImageFileName,FileCode,AddTime ");
			sqlStr.AppendFormat(" FROM {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// strWhere is inserted verbatim after WHERE and must be non-null; blank text lists
			// every row of the table.
			if (strWhere.Trim() != "")
			{
				sqlStr.Append(" where " + strWhere);
			}
			try
			{
				return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString());
			}
			catch (Exception ex)
			{
				Log.Error(ex, sqlStr.ToString());
				return null;
			}
		}
		/// <summary>
		/// 依据站点id获取图片
		/// </summary>
		public DataTable GetImageListBySiteId(int siteId)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("select ImgCode,SiteId,ImgName,ImageFileName,FileCode,AddTime from {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Lists all images of the site across all albums; null on failure.
			sqlStr.Append(" where SiteId=@SiteId ");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
			parameters[0].Value = siteId;
			try
			{
				return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
			}
			catch (Exception ex)
			{
				Log.Error(ex, sqlStr.ToString());
				return null;
			}
		}
		/// <summary>
		/// 依据相册代码获取图片
		/// </summary>
		public DataTable GetImageListByFileCode(string FileCode)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("select ImgCode,SiteId,ImgName,ImageFileName,FileCode,AddTime from {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Filters by FileCode only, so a code shared between sites returns images of every
			// site. With "-1" it lists the images moved out of their albums by UpdateImageCode.
			sqlStr.Append(" where FileCode=@FileCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30)
			};
			parameters[0].Value = FileCode;
			try
			{
				return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
			}
			catch (Exception ex)
			{
				Log.Error(ex, sqlStr.ToString());
				return null;
			}
		}

		#endregion  BasicMethod

		/// <summary>
		/// Returns one page of a site's images, newest AddTime first, optionally narrowed to an
		/// album and to an image file name substring. fileCode and imgName must be non-null, since
		/// they are trimmed before the try block. record is passed by reference to
		/// FYHelper.GetPageList3 along with pageSize and pageIndex.
		/// </summary>
		public DataTable GetImageList(int siteId ,string fileCode ,string imgName
			,int pageSize, int pageIndex, ref int record)
		{
			string table = string.Format("{0}UploadImage", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			string columnList = " ImgCode,SiteId,ImgName,ImageFileName,FileCode,AddTime";
			// The filter starts as 1=1 so every later condition can be appended with "and". siteId
			// is an int formatted as a number, e.g. 12 gives " 1=1  and SiteId=12".
			string where = " 1=1 ";
			where += string.Format(" and SiteId={0}", siteId);
			// A blank fileCode or "-1" skips the album filter, so all of the site's images are
			// listed, including those reassigned to '-1'. Otherwise single quotes are doubled
			// before the value is placed in the literal, e.g. a'b becomes 'a''b'.
			if (fileCode.Trim().Length > 0 && fileCode != "-1")
			{
				where += string.Format(" and FileCode = '{0}'   ", fileCode.Replace("'", "''"));
			}
			// imgName is matched as a substring of ImageFileName through LIKE '%...%'. Quotes are
			// doubled, but % and _ in imgName still act as LIKE wildcards; blank text skips the
			// filter.
			if (imgName.Trim().Length > 0)
			{
				where += string.Format(" and ImageFileName like '%{0}%'  ", imgName.Replace("'", "''"));
			}
			try
			{
				string connectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
				// Both ordering arguments are AddTime desc. The table, column list and filter are
				// passed to FYHelper as plain strings.
				DataTable dt = FYHelper.GetPageList3(connectionString, table, columnList, where, "order by AddTime desc", "order by AddTime desc", pageSize, pageIndex, ref record);
				return dt;
			}
			catch (Exception ex)
			{
				// Unlike the other methods, this one logs the type name with the exception and
				// rethrows, so the caller sees paging failures.
				Log.Error(ex, GetType().ToString() + ex.ToString());
				throw ex;
			}
		}
	}
}
