/*
 * Reads and writes rows of the prefixed DistriLevel table in SQL Server and maps them to
 * DistriLevelModel objects, with queries keyed by level code and site id. Each database method
 * builds parameterized SQL text, reads the connection string and table prefix from
 * ConfigHelper.GetRDBSConfig() on every call, and runs the text through SQLHelper. Write methods
 * return true only when at least one row changed. Query methods return a DataTable or model, or
 * null when nothing matched or the call threw. Exceptions are not rethrown: each database method
 * logs the error with its SQL text through Log.Error and returns false or null, so a caller cannot
 * tell a failure from a miss. GetModel and GetDistriLevelModelById both turn their row into a
 * model through DataRowToModel, and the class holds no fields, so calls need no particular order.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
namespace EvmeRia.DAL
{
	/// <summary>
	/// 数据访问类:DistriLevelDAL
	/// </summary>
	public class DistriLevelDAL
	{
        /// <summary>
        /// Shared instance handed out by DALFactory; callers use this rather than constructing the
        /// class.
        /// </summary>
        public static DistriLevelDAL Instance
        {
            // The class itself keeps no fields, so every method works only on its arguments and
            // the config it reads; sharing one instance adds no state between calls.
            get { return DALFactory<DistriLevelDAL>.Instance; }
        }
		#region 基本方法
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(DistriLevelModel model)
		{
			// Builds an insert of all fifteen columns; the column list, the value placeholders and
			// the parameter array name the fields in the same order.
			StringBuilder strSql=new StringBuilder();
			// The table name carries the configured prefix, so every statement in this class reads
			// the prefix from the same RDBS config.
			strSql.AppendFormat("insert into {0}DistriLevel(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// Adding a column means changing this list, the values list below, the parameter array
			// and the index assignments together.
			strSql.Append("DistriLevel,SiteId,AgentsId,LevelName,LevelWeight,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,UpgradeBonus,TotalCommission,TotalOrderMoney,TotalDistrOrderMoney,SubDistrAllCount,SubDistrCount)");
			strSql.Append(" values (");
			strSql.Append("@DistriLevel,@SiteId,@AgentsId,@LevelName,@LevelWeight,@CommissionMode,@CommissionLev1,@CommissionLev2,@CommissionLev3,@UpgradeBonus,@TotalCommission,@TotalOrderMoney,@TotalDistrOrderMoney,@SubDistrAllCount,@SubDistrCount)");
			SqlParameter[] parameters = {
					new SqlParameter("@DistriLevel", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@LevelName", SqlDbType.NVarChar,30),
					new SqlParameter("@LevelWeight", SqlDbType.Int,4),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@UpgradeBonus", SqlDbType.Decimal,5),
					new SqlParameter("@TotalCommission", SqlDbType.Decimal,5),
					new SqlParameter("@TotalOrderMoney", SqlDbType.Decimal,5),
					new SqlParameter("@TotalDistrOrderMoney", SqlDbType.Decimal,5),
					new SqlParameter("@SubDistrAllCount", SqlDbType.Int,4),
					new SqlParameter("@SubDistrCount", SqlDbType.Int,4)};
			// Values are assigned by array index, so this order must match the parameter
			// declarations above.
			parameters[0].Value = model.DistriLevel;
			parameters[1].Value = model.SiteId;
			parameters[2].Value = model.AgentsId;
			parameters[3].Value = model.LevelName;
			parameters[4].Value = model.LevelWeight;
			parameters[5].Value = model.CommissionMode;
			parameters[6].Value = model.CommissionLev1;
			parameters[7].Value = model.CommissionLev2;
			parameters[8].Value = model.CommissionLev3;
			parameters[9].Value = model.UpgradeBonus;
			parameters[10].Value = model.TotalCommission;
			parameters[11].Value = model.TotalOrderMoney;
			parameters[12].Value = model.TotalDistrOrderMoney;
			parameters[13].Value = model.SubDistrAllCount;
			parameters[14].Value = model.SubDistrCount;
            try
            {
                // The affected row count decides the result, so one inserted row gives true.
                int rows=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(System.Exception e)
            {
                // Any exception from building or running the command ends here; it is logged with
                // the SQL text and reported as false, like a zero row count.
                Log.Error(e, strSql.ToString());
                return false;
            }
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(DistriLevelModel model)
		{
			// Rewrites every column except DistriLevel. SiteId is set to the same value the where
			// clause filters on, so in practice it stays unchanged.
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("update {0}DistriLevel set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			strSql.Append("SiteId=@SiteId,");
			strSql.Append("AgentsId=@AgentsId,");
			strSql.Append("LevelName=@LevelName,");
			strSql.Append("LevelWeight=@LevelWeight,");
			strSql.Append("CommissionMode=@CommissionMode,");
			strSql.Append("CommissionLev1=@CommissionLev1,");
			strSql.Append("CommissionLev2=@CommissionLev2,");
			strSql.Append("CommissionLev3=@CommissionLev3,");
			strSql.Append("UpgradeBonus=@UpgradeBonus,");
			strSql.Append("TotalCommission=@TotalCommission,");
			strSql.Append("TotalOrderMoney=@TotalOrderMoney,");
			strSql.Append("TotalDistrOrderMoney=@TotalDistrOrderMoney,");
			strSql.Append("SubDistrAllCount=@SubDistrAllCount,");
			strSql.Append("SubDistrCount=@SubDistrCount");
			// The filter uses both DistriLevel and SiteId, so only the row of the model's own site
			// receives the new values.
			strSql.Append(" where DistriLevel=@DistriLevel and SiteId=@SiteId ");
			// Unlike Add, this array puts SiteId first and DistriLevel last, so the index
			// assignments below differ from Add's by one position.
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@LevelName", SqlDbType.NVarChar,30),
					new SqlParameter("@LevelWeight", SqlDbType.Int,4),
					new SqlParameter("@CommissionMode", SqlDbType.TinyInt,1),
					new SqlParameter("@CommissionLev1", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev2", SqlDbType.Decimal,5),
					new SqlParameter("@CommissionLev3", SqlDbType.Decimal,5),
					new SqlParameter("@UpgradeBonus", SqlDbType.Decimal,5),
					new SqlParameter("@TotalCommission", SqlDbType.Decimal,5),
					new SqlParameter("@TotalOrderMoney", SqlDbType.Decimal,5),
					new SqlParameter("@TotalDistrOrderMoney", SqlDbType.Decimal,5),
					new SqlParameter("@SubDistrAllCount", SqlDbType.Int,4),
					new SqlParameter("@SubDistrCount", SqlDbType.Int,4),
					new SqlParameter("@DistriLevel", SqlDbType.NVarChar,30)};
			parameters[0].Value = model.SiteId;
			parameters[1].Value = model.AgentsId;
			parameters[2].Value = model.LevelName;
			parameters[3].Value = model.LevelWeight;
			parameters[4].Value = model.CommissionMode;
			parameters[5].Value = model.CommissionLev1;
			parameters[6].Value = model.CommissionLev2;
			parameters[7].Value = model.CommissionLev3;
			parameters[8].Value = model.UpgradeBonus;
			parameters[9].Value = model.TotalCommission;
			parameters[10].Value = model.TotalOrderMoney;
			parameters[11].Value = model.TotalDistrOrderMoney;
			parameters[12].Value = model.SubDistrAllCount;
			parameters[13].Value = model.SubDistrCount;
			// The code parameter is last in the array here because it was moved to the where
			// clause; the positions above must stay in step with the parameter list.
			parameters[14].Value = model.DistriLevel;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(), parameters);
                // Zero rows, meaning no row has that code on that site, gives false, the same
                // result as a caught error.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return false;
            }
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteId, string DistriLevel)
		{
			
			// Removes at most the rows matching one code-and-site pair, and returns false when
			// none matched.
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("delete from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			strSql.Append(" where DistriLevel=@DistriLevel and SiteId=@SiteId");
			SqlParameter[] parameters = {
					new SqlParameter("@DistriLevel", SqlDbType.NVarChar,30),
			        new SqlParameter("@SiteId",SqlDbType.Int,4)};
			// Index 0 is the level code and index 1 the site, following the order of the array
			// above.
			parameters[0].Value = DistriLevel;
			parameters[1].Value = SiteId;

            try
            {
                int rows=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return false;
            }
		}
		/// <summary>
		/// 批量删除数据
		/// </summary>
		public bool DeleteList(string DistriLevellist )
		{
			StringBuilder strSql=new StringBuilder();
			strSql.AppendFormat("delete from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			// A null list is treated as empty and blank entries between commas are dropped, so
			// "a,,b" gives two items; an empty list yields "in ()" which fails and is logged,
			// returning false.
			string[] items = (DistriLevellist ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			// The array is sized to the item count, and each slot is filled inside the loop before
			// the command runs.
			SqlParameter[] parameters = new SqlParameter[items.Length];
			StringBuilder names = new StringBuilder();
			// Example: "a, 'b'" splits into "a" and " 'b'", giving the in-list
			// "@DistriLevel0,@DistriLevel1" bound to a and b.
			for (int i = 0; i < items.Length; i++)
			{
				// Parameters are numbered by position, @DistriLevel0, @DistriLevel1 and so on, and
				// the in-list names must match the array built alongside them.
				string name = "@DistriLevel" + i;
				if (i > 0)
				{
					names.Append(",");
				}
				names.Append(name);
				parameters[i] = new SqlParameter(name, SqlDbType.NVarChar, 30);
				// Each item is trimmed of spaces and then of single quotes, so both "a, b" and
				// "'a','b'" bind the values a and b as separate parameters.
				parameters[i].Value = items[i].Trim().Trim('\'');
			}
			// This delete filters only by level code and not by SiteId, so a code shared by
			// several sites is removed from all of them.
			strSql.Append(" where DistriLevel in (" + names + ")  ");
            try
            {
                // The count covers every deleted row. True if any code matched, even when other
                // codes in the list matched nothing.
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return false;
            }
		}
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public DistriLevelModel GetModel(int siteId, string DistriLevel)
		{
			
		 // Top 1 together with the code-and-site filter returns at most one row.
		 StringBuilder strSql=new StringBuilder();
         strSql.AppendFormat("select  top 1 DistriLevel,SiteId,AgentsId,LevelName,LevelWeight,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,UpgradeBonus,TotalCommission,TotalOrderMoney,TotalDistrOrderMoney,SubDistrAllCount,SubDistrCount from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
		 strSql.Append(" where DistriLevel=@DistriLevel and SiteId=@SiteId");
			SqlParameter[] parameters = {
					new SqlParameter("@DistriLevel", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId",SqlDbType.Int,8)};
			parameters[0].Value = DistriLevel;
			parameters[1].Value = siteId;

		 DistriLevelModel model=new DistriLevelModel();
            try
            {
                // The first table of the DataSet holds the result, and its first row is mapped
                // through DataRowToModel.
                DataSet ds=SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    // No matching row gives null, the same value a caught exception gives.
                    return null;
                }
            }
            catch(System.Exception e)
            {
            Log.Error(e, strSql.ToString());
                return null;
            }
		}
		
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public DistriLevelModel DataRowToModel(DataRow row)
		{
			// Indexing the row by column name needs each column to exist in the row's table. A row
			// from GetDistriLevelCodeAndNameList, which selects only four columns, throws at
			// LevelWeight.
			DistriLevelModel model=new DistriLevelModel();
			// A null row gives back a model with all default values rather than null.
			if (row != null)
			{
				if(row["DistriLevel"]!=null)
				{
					// DBNull here becomes an empty string, since the null check does not catch
					// DBNull.
					model.DistriLevel=row["DistriLevel"].ToString();
				}
				// Numeric columns are converted from their string form. DBNull.ToString() is
				// empty, so a null column is skipped and the model keeps the property's default.
				if(row["SiteId"]!=null && row["SiteId"].ToString()!="")
				{
					model.SiteId=int.Parse(row["SiteId"].ToString());
				}
				if(row["AgentsId"]!=null && row["AgentsId"].ToString()!="")
				{
					model.AgentsId=int.Parse(row["AgentsId"].ToString());
				}
				if(row["LevelName"]!=null)
				{
					model.LevelName=row["LevelName"].ToString();
				}
				if(row["LevelWeight"]!=null && row["LevelWeight"].ToString()!="")
				{
					model.LevelWeight=int.Parse(row["LevelWeight"].ToString());
				}
				if(row["CommissionMode"]!=null && row["CommissionMode"].ToString()!="")
				{
					// CommissionMode, sent as TinyInt by Add and Update, is read back with
					// int.Parse from its text, so a stored 2 gives 2.
					model.CommissionMode=int.Parse(row["CommissionMode"].ToString());
				}
				if(row["CommissionLev1"]!=null && row["CommissionLev1"].ToString()!="")
				{
					// Decimal columns go through ToString() and decimal.Parse, and both use the
					// current culture, so the text round-trips to the same value.
					model.CommissionLev1=decimal.Parse(row["CommissionLev1"].ToString());
				}
				if(row["CommissionLev2"]!=null && row["CommissionLev2"].ToString()!="")
				{
					model.CommissionLev2=decimal.Parse(row["CommissionLev2"].ToString());
				}
				if(row["CommissionLev3"]!=null && row["CommissionLev3"].ToString()!="")
				{
					model.CommissionLev3=decimal.Parse(row["CommissionLev3"].ToString());
				}
				if(row["UpgradeBonus"]!=null && row["UpgradeBonus"].ToString()!="")
				{
					model.UpgradeBonus=decimal.Parse(row["UpgradeBonus"].ToString());
				}
				if(row["TotalCommission"]!=null && row["TotalCommission"].ToString()!="")
				{
					model.TotalCommission=decimal.Parse(row["TotalCommission"].ToString());
				}
				if(row["TotalOrderMoney"]!=null && row["TotalOrderMoney"].ToString()!="")
				{
					model.TotalOrderMoney=decimal.Parse(row["TotalOrderMoney"].ToString());
				}
				if(row["TotalDistrOrderMoney"]!=null && row["TotalDistrOrderMoney"].ToString()!="")
				{
					model.TotalDistrOrderMoney=decimal.Parse(row["TotalDistrOrderMoney"].ToString());
				}
				if(row["SubDistrAllCount"]!=null && row["SubDistrAllCount"].ToString()!="")
				{
					model.SubDistrAllCount=int.Parse(row["SubDistrAllCount"].ToString());
				}
				if(row["SubDistrCount"]!=null && row["SubDistrCount"].ToString()!="")
				{
					model.SubDistrCount=int.Parse(row["SubDistrCount"].ToString());
				}
			}
			// Columns not listed above, such as the DistriLevelCount column from
			// GetDistriLevelListByCondition, are ignored by this mapping.
			return model;
		}

		/// <summary>
		/// 根据站点获取一个列表
		/// </summary>
		public DataTable GetDistriLevelListBySiteId(int siteId)
		{
		 // Lists every level of the site with the highest LevelWeight first. Levels with equal
		 // weight come in the server's order.
		 StringBuilder strSql=new StringBuilder();
		 strSql.AppendFormat("select DistriLevel,SiteId,AgentsId,LevelName,LevelWeight,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,UpgradeBonus,TotalCommission,TotalOrderMoney,TotalDistrOrderMoney,SubDistrAllCount,SubDistrCount from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
		 strSql.Append(" where SiteId=@SiteId order by LevelWeight desc");
            // The site id is bound as text and compared to SiteId on the server.
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.NVarChar,30)
                                       };
            parameters[0].Value = siteId;
            try
            {
                // The table is handed back as SQLHelper returns it with no row-count check, unlike
                // GetDistriLevelById, so a site with no levels is not turned into null here.
                DataTable dt=SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
                return dt;
            }
            catch(System.Exception e)
            {
            Log.Error(e, strSql.ToString());
                return null;
            }
		}

        /// <summary>
        /// 根据站点获取一个列表
        /// </summary>
        public DataTable GetDistriLevelListByCondition(int siteId,int condition)
        {
            StringBuilder strSql = new StringBuilder();
            // The subquery counts distributors whose DistroLev equals this level, read from the
            // per-site table whose suffix comes from GeneralRoute.GetTableNumBySiteId; siteId is
            // an int, so formatting it into the text yields only digits.
            strSql.AppendFormat("select DistriLevel,SiteId,AgentsId,LevelName,LevelWeight,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,UpgradeBonus,TotalCommission,TotalOrderMoney,TotalDistrOrderMoney,SubDistrAllCount,SubDistrCount,(select count(*)from {0}Distributors{1} where SiteId={2} and DistroLev=Distrilevel)DistriLevelCount from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId), siteId);
			// SiteId is used twice: formatted into the subquery as digits and bound as @SiteId for
			// the outer filter.
			strSql.Append(" where SiteId=@SiteId ");
            // Only 0 to 4 choose a sort column; any other value leaves the rows in whatever order
            // the server returns.
            if (condition == 0)
            {
                // Sorting is descending on each choice, so the level with the largest total
                // commission comes first.
                strSql.Append(" order by TotalCommission desc "); 
            }
            else if (condition == 1)
            {
                strSql.Append(" order by TotalOrderMoney desc ");
            }
            else if (condition == 2)
            {
                strSql.Append(" order by TotalDistrOrderMoney desc ");
            }
            else if (condition == 3)
            {
                strSql.Append(" order by SubDistrAllCount desc ");
            }
            else if (condition == 4)
            {
                strSql.Append(" order by SubDistrCount desc ");
            } 
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.NVarChar,30)
                                       };
            parameters[0].Value = siteId;
            try
            {
                // Each returned row carries the fifteen level columns plus DistriLevelCount from
                // the subquery.
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return dt;
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return null;
            }
		}

        /// <summary>
        /// 根据等级编号获取数据
        /// </summary>
        public DataTable GetDistriLevelById(int siteId,string distriLevel)
        {
            // Same filter and columns as GetDistriLevelModelById, but the single row is returned
            // as a raw table.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 DistriLevel,SiteId,AgentsId,LevelName,LevelWeight,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,UpgradeBonus,TotalCommission,TotalOrderMoney,TotalDistrOrderMoney,SubDistrAllCount,SubDistrCount from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            strSql.Append(" where DistriLevel=@DistriLevel and SiteId=@SiteId ");
            SqlParameter[] parameters = {
					new SqlParameter("@DistriLevel", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
                                       };
            parameters[0].Value = distriLevel;
            parameters[1].Value = siteId;
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty result becomes null, so callers test for null rather than for zero
                // rows.
                if(dt.Rows.Count>0)
                {
                    return dt;
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return null;
            }
        }

        /// <summary>
        ///  根据等级编号得到一个对象实体
        /// </summary>
        public DistriLevelModel GetDistriLevelModelById(int siteId, string distriLevel)
        {

            // Uses the same query text as GetModel, with the same code-and-site filter and top 1.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 DistriLevel,SiteId,AgentsId,LevelName,LevelWeight,CommissionMode,CommissionLev1,CommissionLev2,CommissionLev3,UpgradeBonus,TotalCommission,TotalOrderMoney,TotalDistrOrderMoney,SubDistrAllCount,SubDistrCount from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            strSql.Append(" where DistriLevel=@DistriLevel and SiteId=@SiteId ");
            SqlParameter[] parameters = {
					new SqlParameter("@DistriLevel", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId",SqlDbType.Int,4)};
            parameters[0].Value = distriLevel;
            parameters[1].Value = siteId;
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is mapped; top 1 means there is never a second.
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception e)
            {
                Log.Error(e, strSql.ToString());
                return null;
            }
        }

		/// <summary>
		/// 获取等级编号和名称
		/// </summary>
		public DataTable GetDistriLevelCodeAndNameList(int siteId)
		{
		 // Returns a lighter four-column list of the site's levels, ordered by LevelWeight even
		 // though that column is not selected.
		 StringBuilder strSql=new StringBuilder();
		 // The extra format arguments are not referenced by the format text and do not change the
		 // query.
		 strSql.AppendFormat("select DistriLevel,SiteId,AgentsId,LevelName from {0}DistriLevel ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId),siteId);
		 strSql.Append(" where SiteId=@SiteId order by LevelWeight desc");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.NVarChar,30)
                                       };
            parameters[0].Value = siteId;
            try
            {
                // Rows from this table lack most level columns, so they cannot be passed to
                // DataRowToModel.
                DataTable dt=SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
                return dt;
            }
            catch(System.Exception e)
            {
                Log.Error(e, strSql.ToString());
            // Null here comes from a caught exception, which has already been logged with the SQL
            // text.
            return null;
            }
		}
		#endregion  BasicMethod
	}
}
