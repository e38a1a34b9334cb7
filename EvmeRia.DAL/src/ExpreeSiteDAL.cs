/*
 * Manages a site's courier company records in the ExpreeSite table through parameterized SQL sent
 * via SQLHelper, with the table name built from the configured prefix. Update, Delete, DeleteList,
 * GetModel, IsActive and GetList all filter on SiteID, while GetExpressModelList reads four fixed
 * courier values across all sites. DataRowToModel needs every column that GetModel selects.
 * DataRowToExpressModel reads only ExpreeName and ExpreeValue, the two columns GetExpressModelList
 * returns, and maps the value to an ExpressState number. Each method that runs SQL logs any
 * exception with its SQL text and returns 0, false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:ExpreeSite
    /// </summary>
    public class ExpreeSiteDAL
    {
        /// <summary>
        /// Callers reach the data methods through this property; the object comes from DALFactory
        /// for this type.
        /// </summary>
        public static ExpreeSiteDAL Instance
        {
            get { return DALFactory<ExpreeSiteDAL>.Instance; }
        }

        /// <summary>
        /// 添加
        /// </summary>  
        /// <param name="model"></param> 
        /// <returns></returns>
        public int Add(EvmeRia.Core.ExpreeSiteModel model)
        {
            

            // Kept outside the try so the catch can log the SQL built up to the point of failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite(");
                strSql.Append("SiteId,AgentsId,ExpreeCompany,ExpreeName,ExpreeValue,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@SiteId,@AgentsId,@ExpreeCompany,@ExpreeName,@ExpreeValue,@AddTime,@ModTime)");
                // Add returns the number that ExecuteNonQuery reports rather than reading this
                // select's value; a caught exception gives 0.
                strSql.Append(";select @@IDENTITY");
                // Index order is SiteId, AgentsId, ExpreeCompany, ExpreeName, ExpreeValue, AddTime
                // and ModTime, matching the assignments below. ExpreeValue is capped at 10
                // characters.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@ExpreeCompany", SqlDbType.NVarChar,20),
					new SqlParameter("@ExpreeName", SqlDbType.NVarChar,20),
					new SqlParameter("@ExpreeValue", SqlDbType.NVarChar,10),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};

                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.ExpreeCompany;
                parameters[3].Value = model.ExpreeName;
                parameters[4].Value = model.ExpreeValue;
                parameters[5].Value = model.AddTime;
                parameters[6].Value = model.ModTime;

                int retval = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return retval;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }	            
        }

        /// <summary> 
        /// 更新一条数据
        /// </summary> 
        public bool Update(EvmeRia.Core.ExpreeSiteModel model)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // The update matches on ECid and SiteId, so a site can only change its own
                // courier records. AgentsId and AddTime stay as they are.
                strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite set ");
                // SiteId is set to the same value it is matched on, so this statement never moves
                // a row to another site.
                strSql.Append("SiteId=@SiteId,");
                strSql.Append("ExpreeCompany=@ExpreeCompany,");
                strSql.Append("ExpreeName=@ExpreeName,");
                strSql.Append("ExpreeValue=@ExpreeValue,");
                strSql.Append("ModTime=@ModTime");
                strSql.Append(" where ECid=@ECid and SiteId=@SiteId");
                // ECid comes last here although it is used only in the WHERE clause. SqlClient
                // binds parameters by name, so array position matters only for the index
                // assignments below.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@ExpreeCompany", SqlDbType.NVarChar,20),
					new SqlParameter("@ExpreeName", SqlDbType.NVarChar,20),
					new SqlParameter("@ExpreeValue", SqlDbType.NVarChar,10),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ECid", SqlDbType.Int,4)};
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.ExpreeCompany;
                parameters[2].Value = model.ExpreeName;
                parameters[3].Value = model.ExpreeValue;
                parameters[4].Value = model.ModTime;
                parameters[5].Value = model.ECid;

                // False when no row has both the given ECid and SiteId, e.g. an ECid that belongs
                // to another site.
                int retval = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (retval > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }	   

        }

        /// <summary>
        /// 删除物流配送方式 
        /// </summary>  
        /// <param name="ECid"></param>
        /// <returns></returns>
        public bool Delete(int SiteID,int ECid)
        {
            

            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite ");
                // Both ids must match, so passing another site's ECid deletes nothing and returns
                // false.
                strSql.Append(" where ECid=@ECid and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ECid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)					};
                parameters[0].Value = ECid;
                parameters[1].Value = SiteID;

                int retval = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (retval > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }	  
        }
        /// <summary>
        /// 批量删除物流配送方式
        /// </summary> 
        /// <param name="SiteID"></param>
        /// <param name="ECidlist"></param>
        /// <returns></returns>
        public bool DeleteList(int SiteID, string ECidlist)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                List<string> names = new List<string>();
                // Null or empty input, or any non-integer piece such as "2,a", returns false
                // before any SQL runs; each piece is trimmed before parsing.
                foreach (string id in (ECidlist ?? string.Empty).Split(','))
                {
                    int ecid;
                    if (!int.TryParse(id.Trim(), out ecid))
                        return false;
                    // The names run @ECid0, @ECid1 and so on. They cannot collide with @SiteID,
                    // which is added after the loop.
                    names.Add("@ECid" + names.Count);
                    parameters.Add(new SqlParameter(names[names.Count - 1], SqlDbType.Int, 4) { Value = ecid });
                }
                strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite ");
                // Example: SiteID 5 with "10,11" gives where ECid in (@ECid0,@ECid1) and
                // SiteID=@SiteID, so ids owned by another site are not matched.
                strSql.Append(" where ECid in (" + string.Join(",", names) + ")  and SiteID=@SiteID ");

                parameters.Add(new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID });


                // True if at least one listed id belonged to the site and was removed.
                int retval = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(),parameters.ToArray());
                if (retval > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }	
        }

        /// <summary>
        /// 得到一个关联数据实体
        /// </summary>
        /// <param name="ECid"></param>
        /// <returns></returns>
        public EvmeRia.Core.ExpreeSiteModel GetModel(int ECid,int SiteID)
        {
            

            StringBuilder strSql = new StringBuilder();
            try
            {
                // The argument order is (ECid, SiteID), the reverse of Delete(SiteID, ECid). The
                // SELECT lists every column that DataRowToModel reads.
                strSql.Append("select  top 1 ECid,SiteId,AgentsId,ExpreeCompany,ExpreeName,ExpreeValue,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite ");
                strSql.Append(" where ECid=@ECid and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ECid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = ECid;
                parameters[1].Value = SiteID;

                EvmeRia.Core.ExpreeSiteModel model = new EvmeRia.Core.ExpreeSiteModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Null is returned both for no match and, through the catch, for a failed query.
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
        /// 判断物流公司是否已经启用
        /// </summary>
        /// <param name="CompanyValue"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public bool IsActive(string CompanyValue, int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only existence matters: any row for the site with this ExpreeValue makes the
                // result true, and the selected columns are not read.
                strSql.Append("select  top 1 ECid,SiteId,AgentsId,ExpreeCompany,ExpreeName,ExpreeValue,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite ");
                strSql.Append(" where ExpreeValue=@ExpreeValue and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@ExpreeValue", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = CompanyValue;
                parameters[1].Value = SiteID;

                EvmeRia.Core.ExpreeSiteModel model = new EvmeRia.Core.ExpreeSiteModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An exception also yields false, so a database failure looks the same as a
                // company that is not enabled.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql="+strSql.ToString());

                return false;
            }	
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.ExpreeSiteModel DataRowToModel(DataRow row)
        {
            EvmeRia.Core.ExpreeSiteModel model = new EvmeRia.Core.ExpreeSiteModel();
            // A null row gives a model with default values, not null.
            if (row != null)
            {
                // Numeric and date columns are parsed only when non-empty, because a database null
                // turns into an empty string; text columns take that empty string as is.
                if (row["ECid"] != null && row["ECid"].ToString() != "")
                {
                    model.ECid = int.Parse(row["ECid"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["ExpreeCompany"] != null)
                {
                    model.ExpreeCompany = row["ExpreeCompany"].ToString();
                }
                if (row["ExpreeName"] != null)
                {
                    model.ExpreeName = row["ExpreeName"].ToString();
                }
                if (row["ExpreeValue"] != null)
                {
                    model.ExpreeValue = row["ExpreeValue"].ToString();
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // DateTime.Parse reads text that ToString() produced with the current culture,
                    // so both steps use the same culture settings.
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
        /// 快递转换
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public EvmeRia.Core.ExpreeSiteModel DataRowToExpressModel(DataRow row)
        {
            // Reads just two columns, so it works on rows from GetExpressModelList. A row without
            // ExpreeName or ExpreeValue makes the indexer throw, and this method does not catch
            // that.
            EvmeRia.Core.ExpreeSiteModel model = new EvmeRia.Core.ExpreeSiteModel();
            if (row != null)
            {
                if (row["ExpreeName"] != null)
                {
                    model.ExpreeName = row["ExpreeName"].ToString();
                }
                if (row["ExpreeValue"] != null)
                {
                    model.ExpreeValue = row["ExpreeValue"].ToString();
                    // The match is exact and case-sensitive. Example: "shunfeng" gives
                    // (int)ExpressState.shunfeng, while "Shunfeng" falls to the default.
                    switch (model.ExpreeValue)
                    {
                        case "ems":
                            model.ExpreeInt = (int)ExpressState.ems;
                            break;
                        case "shunfeng":
                            model.ExpreeInt = (int)ExpressState.shunfeng;
                            break;
                        case "youzhengguoji":
                            model.ExpreeInt = (int)ExpressState.youzhengguoji;
                            break;
                        case "youzhengguonei":
                            model.ExpreeInt = (int)ExpressState.youzhengguonei;
                            break;
                        default:
                           
                            // Any other value, including the empty string from a database null,
                            // sets ExpreeInt to 0.
                            model.ExpreeInt = 0;
                            break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// 获取全部快递公司表
        /// </summary> 
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public DataTable GetList(int SiteID)
        {

            StringBuilder strSql = new StringBuilder();
            try
            {
                // Returns the first table of the result; null means the query threw and the error
                // was logged.
                strSql.Append("select ECid,SiteId,AgentsId,ExpreeCompany,ExpreeName,ExpreeValue,AddTime,ModTime ");

                strSql.Append(" FROM " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite ");
                strSql.Append(" where SiteID=@SiteID");

                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)					};
                parameters[0].Value = SiteID;

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

              
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql="+strSql.ToString());
                return null;
            }	
        }


        /// <summary>
        /// 获取物流公司表
        /// </summary>
        /// <returns></returns>
        public DataSet GetExpressModelList()
        {
           
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select ExpreeName,ExpreeValue");

                // The four courier values are literals in the SQL and no SiteID filter applies, so
                // the result covers every site and may hold the same value several times. The rows
                // are sorted by ExpreeValue.
                strSql.Append(" FROM " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ExpreeSite where (ExpreeValue='ems' or ExpreeValue='youzhengguonei' or ExpreeValue='youzhengguoji' or ExpreeValue='shunfeng')  order by ExpreeValue");
                // This call passes no parameters because nothing in the statement comes from the
                // caller.
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
                // The whole DataSet is returned; callers read Tables[0] and can map its rows with
                // DataRowToExpressModel.
                return ds;

            }
            catch (Exception ex)
            {
                Log.Error(ex,"strSql="+strSql.ToString());
                return null;
            }	
        }
    }
}
