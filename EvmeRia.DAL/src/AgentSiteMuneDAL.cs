/*
 * Reads and writes rows of the agent site menu table, whose name is the configured table prefix
 * followed by AgentSiteMune. Each row is identified by the pair SiteID and ModuleID. Callers reach
 * the methods through the shared Instance. Every method builds its SQL text with named parameters
 * and runs it through SQLHelper on the configured connection string. Errors are caught and logged
 * along with the SQL text, and the method then returns false or null, so no exception reaches the
 * caller.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
namespace EvmeRia.DAL
{
	/// <summary>
	/// 代理商站点菜单设置 数据访问类
	/// </summary>
	public class AgentSiteMuneDAL
	{
         /// <summary>
        /// 获取单例
        /// </summary>
        public  static AgentSiteMuneDAL Instance
        {
            // The shared instance comes from DALFactory, so callers use AgentSiteMuneDAL.Instance
            // rather than creating their own objects.
            get { return  DALFactory<AgentSiteMuneDAL>.Instance; }
        }
		#region  增加一条数据
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(AgentSiteMuneModel model)
		{
			StringBuilder strSql=new StringBuilder();
            // The table prefix is read from configuration on each call, so every statement targets
            // the prefixed table; for a prefix "x_" the statement begins "insert into
            // x_AgentSiteMune(".
            strSql.Append(string.Format("insert into {0}AgentSiteMune(",ConfigHelper.GetRDBSConfig().RDBSTablePre));
			strSql.Append("AgentSiteMenuId,SiteID,ModuleID,Type,AddTime,ModTime)");
			strSql.Append(" values (");
			strSql.Append("@AgentSiteMenuId,@SiteID,@ModuleID,@Type,@AddTime,@ModTime)");
			// AgentSiteMenuId is inserted with the value the caller supplies, so the model must
			// already carry it. The parameters are matched to the SQL by name.
			SqlParameter[] parameters = {
					new SqlParameter("@AgentSiteMenuId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ModuleID", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
			parameters[0].Value = model.AgentSiteMenuId;
			parameters[1].Value = model.SiteID;
			parameters[2].Value = model.ModuleID;
			parameters[3].Value = model.Type;
			parameters[4].Value = model.AddTime;
			parameters[5].Value = model.ModTime;

            try
            {
                // The result is true only when at least one row was inserted.
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (i > 0)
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
                // Only the SQL text is logged, not the parameter values. A failure returns false,
                // just as a zero row count does, so callers cannot tell the two apart.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
		}
		#endregion
		
		#region 更新一条数据
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(AgentSiteMuneModel model)
		{
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0}AgentSiteMune set ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
			strSql.Append("AgentSiteMenuId=@AgentSiteMenuId,");
			strSql.Append("SiteID=@SiteID,");
			strSql.Append("ModuleID=@ModuleID,");
			strSql.Append("Type=@Type,");
			strSql.Append("AddTime=@AddTime,");
			strSql.Append("ModTime=@ModTime");
			// The row is found by SiteID and ModuleID. The SET list writes those same two values
			// back, so the keys do not change, while AgentSiteMenuId, Type and both timestamps are
			// overwritten from the model. If several rows share the pair, all of them are updated.
			strSql.Append(" where SiteID=@SiteID and ModuleID=@ModuleID");
			SqlParameter[] parameters = {
					new SqlParameter("@AgentSiteMenuId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ModuleID", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.TinyInt,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
			parameters[0].Value = model.AgentSiteMenuId;
			parameters[1].Value = model.SiteID;
			parameters[2].Value = model.ModuleID;
			parameters[3].Value = model.Type;
			parameters[4].Value = model.AddTime;
			parameters[5].Value = model.ModTime;

            try
            {
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Returns false when no row matches the pair, so an update of a menu entry that
                // does not exist shows up here as false.
                if (i > 0)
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
		#endregion
	

		#region  删除一条数据
		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteID,int ModuleID)
		{
			
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("delete from {0}AgentSiteMune ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
			// Removes every row that matches both SiteID and ModuleID. Returns true if at least
			// one was deleted.
			strSql.Append(" where SiteID=@SiteID and ModuleID=@ModuleID");

			SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ModuleID", SqlDbType.Int,4),          };
			parameters[0].Value = SiteID;
			parameters[1].Value = ModuleID;

            try
            {
                int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (i > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
             catch(Exception ex)
            {
                Log.Error(ex,"strSql="+ strSql.ToString());
                return false;
            }
		}
		
		#endregion
		
		#region  得到一个对象实体
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public AgentSiteMuneModel GetModel(int SiteID,int ModuleID)
		{

            StringBuilder strSql = new StringBuilder();
            try
            {
                // "top 1" limits the result to a single row even if duplicates of the pair exist.
                // The SQL is built inside the try block, so a configuration failure is logged with
                // partly built text.
                strSql.Append(string.Format("select  top 1 AgentSiteMenuId,SiteID,ModuleID,Type,AddTime,ModTime from {0}AgentSiteMune ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
                strSql.Append(" where SiteID=@SiteID and ModuleID=@ModuleID");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@ModuleID", SqlDbType.Int,4)			};
                parameters[0].Value = SiteID;
                parameters[1].Value = ModuleID;

                AgentSiteMuneModel model=new AgentSiteMuneModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // A database NULL comes back as DBNull, whose ToString is empty, so the
                    // empty-string check is what skips NULL columns and leaves the model's default
                    // for them.
                    if (ds.Tables[0].Rows[0]["AgentSiteMenuId"] != null && ds.Tables[0].Rows[0]["AgentSiteMenuId"].ToString() != "")
                    {
                        model.AgentSiteMenuId = int.Parse(ds.Tables[0].Rows[0]["AgentSiteMenuId"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
                    {
                        model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ModuleID"] != null && ds.Tables[0].Rows[0]["ModuleID"].ToString() != "")
                    {
                        model.ModuleID = int.Parse(ds.Tables[0].Rows[0]["ModuleID"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["Type"] != null && ds.Tables[0].Rows[0]["Type"].ToString() != "")
                    {
                        // Type is stored as a TinyInt and read back by parsing its text into an
                        // int.
                        model.Type = int.Parse(ds.Tables[0].Rows[0]["Type"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                    {
                        model.AddTime = DateTime.Parse(ds.Tables[0].Rows[0]["AddTime"].ToString());
                    }
                    if (ds.Tables[0].Rows[0]["ModTime"] != null && ds.Tables[0].Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(ds.Tables[0].Rows[0]["ModTime"].ToString());
                    }
                    return model;
                }
                else
                {
                    // A missing row gives null, so callers must check before using the result.
                    return null;
                }
            }
            catch(Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // Query or parse failures are logged and also give null, which is
                // indistinguishable from a missing row.
                return null;
            }
		}
		
		#endregion
		
	}
}
