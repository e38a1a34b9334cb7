/*
 * Reads and writes rows of the prefixed ImageFile table and counts rows of the prefixed
 * UploadImage table. Each method builds its own SQL text, binds SqlParameter values and runs it
 * through SQLHelper with the connection string from ConfigHelper. No state is kept between calls;
 * the table prefix and connection string are fetched from configuration on every call. Each method
 * that runs SQL catches exceptions from that execution, logs them with the SQL text and returns a
 * fallback instead of throwing: false for writes, null for reads, 0 for counts and true for
 * FileNameExists. A caller therefore cannot tell a failure from an empty or negative result by the
 * return value alone.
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
	/// 数据访问类:ImageFileDAL
	/// </summary>
	public class ImageFileDAL
	{
		/// <summary>
		/// Hands out the object held by DALFactory instead of constructing one, so callers reach
		/// the methods through ImageFileDAL.Instance.
		/// </summary>
		public static ImageFileDAL Instance
		{
			get { return DALFactory<ImageFileDAL>.Instance; }
		}
		#region BasicMethod

		/// <summary>
		/// 是否存在该记录
		/// </summary>
		public bool FileNameExists(string fileName, string parentCode)
		{
			StringBuilder sqlStr = new StringBuilder();
			// The configured table prefix is formatted in front of the table name, e.g. a prefix
			// of "t_" gives "t_ImageFile".
			sqlStr.AppendFormat("select count(*) from {0}ImageFile", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append(" where FileName=@FileName and  ParentCode=@ParentCode");
			SqlParameter[] parameters = {
					new SqlParameter("@FileName", SqlDbType.NVarChar,30),
					new SqlParameter("@ParentCode", SqlDbType.NVarChar,30)};
			parameters[0].Value = fileName;
			parameters[1].Value = parentCode;
			try
			{
				DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
				// COUNT(*) yields a single row, so the first cell is read directly. Any count
				// above zero means a row with the same FileName already exists under the same
				// ParentCode.
				if (TypeHelper.ObjectToInt(dt.Rows[0][0]) > 0)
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
				Log.Error(ex, sqlStr.ToString());
				// On a database error the name is reported as existing, so a failed check never
				// reads as "name is free".
				return true;
			}
		}


		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(ImageFileModel model)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("insert into {0}ImageFile(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append("FileCode,SiteId,FileName,ParentCode,AddTime)");
			sqlStr.Append(" values (");
			sqlStr.Append("@FileCode,@SiteId,@FileName,@ParentCode,@AddTime)");
			SqlParameter[] parameters = {
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@FileName", SqlDbType.NVarChar,30),
					new SqlParameter("@ParentCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
			parameters[0].Value = model.FileCode;
			parameters[1].Value = model.SiteId;
			parameters[2].Value = model.FileName;
			parameters[3].Value = model.ParentCode;
			parameters[4].Value = model.AddTime;

			try
			{
				// ExecuteNonQuery returns the affected row count, so one inserted row gives true.
				// An exception from the insert is logged and yields false.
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
				Log.Error(ex, sqlStr.ToString());
				return false;
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(ImageFileModel model)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("update {0}ImageFile set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append("SiteId=@SiteId,");
			sqlStr.Append("FileName=@FileName,");
			sqlStr.Append("ParentCode=@ParentCode,");
			sqlStr.Append("AddTime=@AddTime");
			// FileCode is the key for the update and is never changed; every other column, AddTime
			// included, is overwritten from the model.
			sqlStr.Append(" where FileCode=@FileCode ");
			// Parameters bind to the SQL by name, so their array order only has to agree with the
			// index assignments below, not with the order in the SQL text.
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@FileName", SqlDbType.NVarChar,30),
					new SqlParameter("@ParentCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30)};
			parameters[0].Value = model.SiteId;
			parameters[1].Value = model.FileName;
			parameters[2].Value = model.ParentCode;
			parameters[3].Value = model.AddTime;
			parameters[4].Value = model.FileCode;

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
				Log.Error(ex, sqlStr.ToString());
				return false;
			}
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string FileCode, int SiteID)
		{

			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("delete from {0}ImageFile ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Both FileCode and SiteID must match, so a code belonging to another site deletes
			// nothing and returns false.
			sqlStr.Append(" where FileCode=@FileCode and SiteID=@SiteID");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int),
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
				Log.Error(ex, sqlStr.ToString());
				return false;
			}
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string FileCodelist)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("delete from {0}ImageFile ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// The list is comma separated; a null list becomes an empty string, which splits into
			// one empty code.
			string[] codes = (FileCodelist ?? "").Split(',');
			string[] names = new string[codes.Length];
			SqlParameter[] parameters = new SqlParameter[codes.Length];
			for (int i = 0; i < codes.Length; i++)
			{
				names[i] = "@FileCode" + i;
				parameters[i] = new SqlParameter(names[i], SqlDbType.NVarChar, 30);
				// Each code is stripped of surrounding spaces and then of single quotes, and bound
				// as its own parameter. For example "'a', 'b'" splits into "'a'" and " 'b'",
				// giving the values a and b for @FileCode0 and @FileCode1.
				parameters[i].Value = codes[i].Trim().Trim('\'');
			}
			// The IN list holds only the generated parameter names, e.g. (@FileCode0,@FileCode1).
			// No SiteId condition is added, so matching codes are removed for every site; the
			// result is true if at least one row was deleted.
			sqlStr.Append(" where FileCode in (" + string.Join(",", names) + ")  ");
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
				Log.Error(ex, sqlStr.ToString());
				return false;
			}
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ImageFileModel GetModel(string FileCode)
		{

			StringBuilder sqlStr = new StringBuilder();
			// top 1 means that if several rows share a FileCode, only one of them is read.
			sqlStr.AppendFormat("select  top 1 FileCode,SiteId,FileName,ParentCode,AddTime from {0}ImageFile ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			sqlStr.Append(" where FileCode=@FileCode ");
			SqlParameter[] parameters = {
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30)			};
			parameters[0].Value = FileCode;
			ImageFileModel model = new ImageFileModel();
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString(), parameters);
				// Null is returned both when no row matches and when the query fails after
				// logging.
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
		public ImageFileModel DataRowToModel(DataRow row)
		{

			ImageFileModel model = new ImageFileModel();
			// A null row gives a model with default values. A DBNull cell is not null, so string
			// fields receive its ToString(), an empty string, while SiteId and AddTime stay at
			// their defaults because their empty text is skipped. Every column name must exist in
			// the row's table, otherwise the indexer throws.
			if (row != null)
			{
				if (row["FileCode"] != null)
				{
					model.FileCode = row["FileCode"].ToString();
				}
				if (row["SiteId"] != null && row["SiteId"].ToString() != "")
				{
					// The value is round-tripped through text. int.Parse throws on non-integer
					// text, and there is no catch here, so the exception reaches the caller;
					// inside GetModel it is logged and null is returned.
					model.SiteId = int.Parse(row["SiteId"].ToString());
				}
				if (row["FileName"] != null)
				{
					model.FileName = row["FileName"].ToString();
				}
				if (row["ParentCode"] != null)
				{
					model.ParentCode = row["ParentCode"].ToString();
				}
				if (row["AddTime"] != null && row["AddTime"].ToString() != "")
				{
					// The cell is formatted and parsed back with the current culture; fractional
					// seconds are not part of the default text form and are lost.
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
			sqlStr.Append("select FileCode,SiteId,FileName,ParentCode,AddTime ");
			sqlStr.AppendFormat(" FROM {0}ImageFile ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// strWhere is appended verbatim after WHERE, so it must be a complete SQL condition
			// without the keyword; blank text selects all rows. Trim runs before the try, so a
			// null strWhere throws to the caller.
			if (strWhere.Trim() != "")
			{
				sqlStr.Append(" where " + strWhere);
			}
			try
			{
				// Runs without parameters, so any values in strWhere must already be written as
				// SQL literals.
				return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlStr.ToString());
			}
			catch (Exception ex)
			{
				Log.Error(ex, sqlStr.ToString());
				return null;
			}
		}
		/// <summary>
		/// 根据上级编号获取记录列表
		/// </summary>
		public DataTable GetImageFileListByParentCode(int siteId, string parentCode)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("select FileCode,SiteId,FileName,ParentCode,AddTime from {0}ImageFile ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Only children of parentCode within the given site are returned: an empty table when
			// none match, null on failure.
			sqlStr.Append(" where ParentCode=@ParentCode and  SiteId=@SiteId");
			SqlParameter[] parameters = {
					new SqlParameter("@ParentCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
			parameters[0].Value = parentCode;
			parameters[1].Value = siteId;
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
		/// 获取相册中的图片数量
		/// </summary>
		public int GetFileImageCount(int siteId, string fileCode)
		{
			StringBuilder strSql = new StringBuilder();
			// The count is aliased num so the result can be read by column name below.
			strSql.Append("select COUNT(*) num ");
			strSql.AppendFormat(" FROM {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			strSql.Append(" where SiteId=@SiteId and FileCode=@FileCode");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@FileCode", SqlDbType.NVarChar,30)
					};
			parameters[0].Value = siteId;
			parameters[1].Value = fileCode;
			try
			{
				DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
				// Counts the UploadImage rows whose FileCode is this album's code. An error yields
				// 0, the same as an empty album.
				return TypeHelper.ObjectToInt(dt.Rows[0]["num"]);
			}
			catch (Exception ex)
			{
				Log.Error(ex, strSql.ToString());
				return 0;
			}
		}
		/// <summary>
		/// 获取相册中的图片数量
		/// </summary>
		public int GetFileImageCount(int siteId)
		{
			StringBuilder strSql = new StringBuilder();
			strSql.Append("select COUNT(*) num ");
			strSql.AppendFormat(" FROM {0}UploadImage ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Without a FileCode filter this counts every image of the site, whatever album it
			// belongs to.
			strSql.Append(" where SiteId=@SiteId");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,8)
					};
			parameters[0].Value = siteId;
			try
			{
				DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
				return TypeHelper.ObjectToInt(dt.Rows[0]["num"]);
			}
			catch (Exception ex)
			{
				Log.Error(ex, strSql.ToString());
				return 0;
			}
		}
		/// <summary>
		/// 获取所有相册
		/// </summary>
		public DataTable GetImageFileListBySiteId(int siteId)
		{
			StringBuilder sqlStr = new StringBuilder();
			sqlStr.AppendFormat("select FileCode,SiteId,FileName,ParentCode,AddTime from {0}ImageFile ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Returns every album of the site regardless of ParentCode.
			sqlStr.Append(" where SiteId=@SiteId");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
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
		#endregion  BasicMethod
	}
}
