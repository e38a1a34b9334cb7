/*
 * Reads and writes rows of a Home_Template table whose name carries a configured prefix, keyed by
 * site ID plus URL. Each row holds a main XML, three numbered copies with their own names and
 * modification times, and an Is_Moren flag marking a site's default row. Most methods run their
 * own statement through SQLHelper on the configured connection string. AddTrans, UpdateNotMoren
 * and UpdateMorenTrans only fill a caller's SqlCommand, and TransAdd and UpdateMoren execute them
 * in sequence on one transaction, so demoting the old default and writing the new one commit or
 * roll back together. Reads funnel through DataRowToModel, and caught exceptions are logged and
 * turned into false, null or negative codes.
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
	/// 数据访问类:Home_TemplateDAL
	/// </summary>
    public class Home_TemplateDAL
	{
        /// <summary>
        /// Shared instance obtained from DALFactory; TransAdd and UpdateMoren call the
        /// command-filling methods through this property rather than through the current object.
        /// </summary>
        public static Home_TemplateDAL Instance
        {
            get { return DALFactory<Home_TemplateDAL>.Instance; }
        }

        #region 添加/修改----------------------------------------------------------
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd ,EvmeRia.Core.Home_TemplateModel model)
        {
            // Declared outside the try so the catch can log whatever SQL text had been assembled
            // when the failure occurred.
            StringBuilder strSql=new StringBuilder();
            try
            {
                #region sql
                // The prefix is concatenated into the text because a table name cannot be passed
                // as a SqlParameter, e.g. a prefix of "ev_" yields "insert into
                // ev_Home_Template(".
                strSql.Append(string.Format("insert into {0}Home_Template(", ConfigHelper.GetRDBSConfig().RDBSTablePre));
                strSql.Append("SiteID,Url,AgentsID,XML,CopyXML1,CopyXML2,CopyXML3,Is_Moren,AddTime,ModTime,ModTime1,ModTime2,ModTime3,Name1,Name2,Name3)");
                strSql.Append(" values (");
                strSql.Append("@SiteID,@Url,@AgentsID,@XML,@CopyXML1,@CopyXML2,@CopyXML3,@Is_Moren,@AddTime,@ModTime,@ModTime1,@ModTime2,@ModTime3,@Name1,@Name2,@Name3)");
                // Array positions must match the index assignments below; a size of -1 on NVarChar
                // means nvarchar(max), used for the XML bodies.
                SqlParameter[] parameters ={
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Url", SqlDbType.NVarChar,255),
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@XML", SqlDbType.NVarChar,-1),
					new SqlParameter("@CopyXML1", SqlDbType.NVarChar,-1),
					new SqlParameter("@CopyXML2", SqlDbType.NVarChar,-1),
					new SqlParameter("@CopyXML3", SqlDbType.NVarChar,-1),
					new SqlParameter("@Is_Moren", SqlDbType.Bit,1),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime1", SqlDbType.DateTime),
					new SqlParameter("@ModTime2", SqlDbType.DateTime),
					new SqlParameter("@ModTime3", SqlDbType.DateTime),
					new SqlParameter("@Name1", SqlDbType.NVarChar,20),
					new SqlParameter("@Name2", SqlDbType.NVarChar,20),
					new SqlParameter("@Name3", SqlDbType.NVarChar,20)};
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.Url;
                parameters[2].Value = model.AgentsID;
                parameters[3].Value = model.XML;
                parameters[4].Value = model.CopyXML1;
                parameters[5].Value = model.CopyXML2;
                parameters[6].Value = model.CopyXML3;
                parameters[7].Value = model.Is_Moren;
                parameters[8].Value = model.AddTime;
                parameters[9].Value = model.ModTime;
                parameters[10].Value = model.ModTime1;
                parameters[11].Value = model.ModTime2;
                parameters[12].Value = model.ModTime3;
                parameters[13].Value = model.Name1;
                parameters[14].Value = model.Name2;
                parameters[15].Value = model.Name3;
                #endregion
                // Only prepares the command; the caller executes it. AddRange appends, so the
                // caller must clear cmd.Parameters first or the parameter names would be added
                // twice.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"strSql={strSql.ToString()}");
            }
        }
        /// <summary>
        /// Returns 1 after commit, -6 when a statement reports too few affected rows, and -10 when
        /// an exception is caught inside the try.
        /// </summary>
        public int TransAdd(Home_TemplateModel model)
        {
            // Zero means no step has failed yet; the commit below runs only while it is still
            // zero.
            int result=0;
            using (SqlConnection conn = new SqlConnection())
            {
               conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // The command is bound to this transaction so the demote and the insert share it
                // and commit or roll back as a unit.
                SqlTransaction trans =conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    object isOK = null;
                    // Only a row flagged as default first demotes the site's existing default
                    // rows, inside the same transaction as the insert.
                    if (model.Is_Moren == true)
                    {
                        cmd.Parameters.Clear();
                        Instance.UpdateNotMoren(ref cmd, model.SiteID);
                        isOK = cmd.ExecuteNonQuery();
                        // Uses < 0 rather than <= 0 because a site without a current default
                        // updates zero rows, which is not a failure here.
                        if (isOK == null || TypeHelper.ObjectToInt(isOK) < 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                        }
                    }

                    // The command still holds the @SiteID parameter from the demote statement, so
                    // it is cleared before AddTrans appends its sixteen parameters.
                    cmd.Parameters.Clear();
                    Instance.AddTrans(ref cmd, model);
                    isOK = cmd.ExecuteNonQuery();
                    // The insert must report at least one affected row to count as success.
                    if (isOK == null || TypeHelper.ObjectToInt(isOK) <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                   

					// Commits only when neither step set -6; trans is then nulled so the finally
					// block does not roll back committed work.
					if (result == 0)
                    {
                       
                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    result = -10;
                }
                finally
                {
                    // A transaction still referenced here was neither committed nor rolled back,
                    // which happens on the exception path, so it is rolled back now.
                    if(trans!=null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if(conn!=null)
                    {
                        // The using block also disposes the connection; closing first is harmless.
                        conn.Close();
                    }
                }
            }
            
            return result;
        }
        /// <summary>
        /// Updates by the composite key SiteID plus Url without a transaction; SiteID, Url,
        /// AgentsID and AddTime are not changed and other rows' Is_Moren flags are not touched.
        /// Returns true when at least one row changed, false when none matched or an exception was
        /// logged.
        /// </summary>
        public bool Update(EvmeRia.Core.Home_TemplateModel model)
        {
            StringBuilder strSql=new StringBuilder();
            try
            {
                #region sql
                strSql.Append(string.Format("update {0}Home_Template set ",ConfigHelper.GetRDBSConfig().RDBSTablePre));
                strSql.Append("XML=@XML,");
                strSql.Append("CopyXML1=@CopyXML1,");
                strSql.Append("CopyXML2=@CopyXML2,");
                strSql.Append("CopyXML3=@CopyXML3,");
                strSql.Append("Is_Moren=@Is_Moren,");
                strSql.Append("ModTime=@ModTime,");
                strSql.Append("ModTime1=@ModTime1,");
                strSql.Append("ModTime2=@ModTime2,");
                strSql.Append("ModTime3=@ModTime3,");
                strSql.Append("Name1=@Name1,");
                strSql.Append("Name2=@Name2,");
                strSql.Append("Name3=@Name3");
                strSql.Append(" where SiteID=@SiteID and Url=@Url ");
                // Parameter order differs from the SET order; SQL Server binds by name, so only
                // the index assignments below must line up with this array, e.g. index 6 is
                // @SiteID and index 7 is @Url.
                SqlParameter[] parameters ={
					new SqlParameter("@XML", SqlDbType.NVarChar,-1),
					new SqlParameter("@CopyXML1", SqlDbType.NVarChar,-1),
					new SqlParameter("@CopyXML2", SqlDbType.NVarChar,-1),
					new SqlParameter("@CopyXML3", SqlDbType.NVarChar,-1),
					new SqlParameter("@Is_Moren", SqlDbType.Bit,1),
					new SqlParameter("@ModTime", SqlDbType.DateTime),			
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Url", SqlDbType.NVarChar,255),
					new SqlParameter("@ModTime1", SqlDbType.DateTime),
					new SqlParameter("@ModTime2", SqlDbType.DateTime),
					new SqlParameter("@ModTime3", SqlDbType.DateTime),
					new SqlParameter("@Name1", SqlDbType.NVarChar,20),
					new SqlParameter("@Name2", SqlDbType.NVarChar,20),
					new SqlParameter("@Name3", SqlDbType.NVarChar,20)};
				
				parameters[0].Value = model.XML;
				parameters[1].Value = model.CopyXML1;
				parameters[2].Value = model.CopyXML2;
				parameters[3].Value = model.CopyXML3;
				parameters[4].Value = model.Is_Moren;
				parameters[5].Value = model.ModTime;				
				parameters[6].Value = model.SiteID;
				parameters[7].Value = model.Url;
				parameters[8].Value = model.ModTime1;
				parameters[9].Value = model.ModTime2;
				parameters[10].Value = model.ModTime3;
				parameters[11].Value = model.Name1;
				parameters[12].Value = model.Name2;
				parameters[13].Value = model.Name3;
                #endregion
								
				// Runs on its own connection through SQLHelper, independent of the transactional
				// methods.
				int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
				if(result>0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}catch(Exception ex)
			{
				Log.Error(ex, $"strSql={strSql.ToString()}");
				return false;
			}
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteID,string Url)
		{			
            // Removes the rows matching site and URL; false means nothing matched or an exception
            // was logged.
            StringBuilder strSql=new StringBuilder();
			try
			{
			    // The table name is padded with spaces so it can be appended directly after
			    // "delete from" and before "where".
			    string sqtable = string.Format(" {0}Home_Template ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
			    #region sql
				strSql.Append("delete from "+sqtable);
			    strSql.Append(" where SiteID=@SiteID and Url=@Url ");
                #endregion
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Url", SqlDbType.NVarChar,255)			};
				parameters[0].Value = SiteID;
				parameters[1].Value = Url;
				int result=EvmeRia.Core.SQLHelper.ExecuteNonQuery(EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
				if(result>0)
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
			    Log.Error(ex, $"strSql={strSql.ToString()}");
				return false;
			}
		}
        /// <summary>
        /// Blanks one backup slot of a template: order 1, 2 or 3 selects CopyXMLn and Namen, which
        /// are set to empty strings rather than NULL; the matching ModTimen is left unchanged.
        /// </summary>
        public bool ClearBF(int SiteID, string Url,int order)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                string sqtable = string.Format(" {0}Home_Template ",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                #region sql
                strSql.Append("update " + sqtable);
                // Each branch supplies its own " set " clause followed by the matching name
                // column.
                if (order == 1)
                {
                    strSql.Append(" set CopyXML1=''");
                    strSql.Append(" ,Name1=''");
                }
                else if (order == 2)
                {
                    strSql.Append(" set CopyXML2=''");
                    strSql.Append(" ,Name2=''");
                }
                else if (order == 3)
                {
                    strSql.Append(" set CopyXML3=''");
                    strSql.Append(" ,Name3=''");
                }

                
                // The same SiteID plus Url key as Delete and GetModel identifies the row.
                strSql.Append(" where SiteID=@SiteID and Url=@Url ");
                #endregion
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Url", SqlDbType.NVarChar,255)			};
                parameters[0].Value = SiteID;
                parameters[1].Value = Url;
                // True when at least one row was blanked, false when no row matched or an
                // exception was logged.
                int result = EvmeRia.Core.SQLHelper.ExecuteNonQuery(EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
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
                Log.Error(ex, $"strSql={strSql.ToString()}");
                return false;
            }
        }

        #endregion  添加/修改----------

		#region  获取数据
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public EvmeRia.Core.Home_TemplateModel GetModel(int SiteID,string Url)
		{			
            // Returns the row for the site and URL mapped to a model, or null when no row matches
            // or an exception was logged.
            StringBuilder strSql=new StringBuilder();
			try
			{
                string sqtable = string.Format(" {0}Home_Template ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                #region sql
				strSql.Append("select  top 1 SiteID,Url,AgentsID,XML,CopyXML1,CopyXML2,CopyXML3,Is_Moren,AddTime,ModTime,ModTime1,ModTime2,ModTime3,Name1,Name2,Name3 from "+sqtable);
			    strSql.Append(" where SiteID=@SiteID and Url=@Url ");
                #endregion
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Url", SqlDbType.NVarChar,255)			};
				parameters[0].Value = SiteID;
				parameters[1].Value = Url;
				EvmeRia.Core.Home_TemplateModel model=new EvmeRia.Core.Home_TemplateModel();
				DataSet ds=EvmeRia.Core.SQLHelper.ExecuteDataset(EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
				// Tables[0] is the single result set of the select; an empty set becomes null
				// instead of an empty model.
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
			    Log.Error(ex, $"strSql={strSql.ToString()}");
				return null;
			}
		}
        /// <summary>
        /// Returns the site's row flagged Is_Moren=1. TOP 1 has no ORDER BY, so if several rows
        /// carry the flag, which one comes back is left to the server.
        /// </summary>
        public EvmeRia.Core.Home_TemplateModel GetActiveModel(int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                string sqtable = string.Format(" {0}Home_Template ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                #region sql
                strSql.Append("select  top 1 SiteID,Url,AgentsID,XML,CopyXML1,CopyXML2,CopyXML3,Is_Moren,AddTime,ModTime,ModTime1,ModTime2,ModTime3,Name1,Name2,Name3 from " + sqtable);
                strSql.Append(" where SiteID=@SiteID and Is_Moren=1");
                #endregion
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                EvmeRia.Core.Home_TemplateModel model = new EvmeRia.Core.Home_TemplateModel();
                DataSet ds = EvmeRia.Core.SQLHelper.ExecuteDataset(EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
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
                Log.Error(ex, $"strSql={strSql.ToString()}");
                return null;
            }
        }
        /// <summary>
        /// Maps a selected row onto a new model. A null row gives a model with default values.
        /// Every column named here must be in the row, since indexing a missing column throws.
        /// </summary>
        public EvmeRia.Core.Home_TemplateModel DataRowToModel(DataRow row)
		{
			EvmeRia.Core.Home_TemplateModel model=new EvmeRia.Core.Home_TemplateModel();
			if (row != null)
			{
				// A NULL column comes back as DBNull, whose ToString is empty, so numeric and date
				// fields keep their defaults for NULL while string fields below become "".
				if(row["SiteID"]!=null && row["SiteID"].ToString()!="")
				{
					model.SiteID=int.Parse(row["SiteID"].ToString());
				}
				if(row["Url"]!=null)
				{
					model.Url=row["Url"].ToString();
				}
				if(row["AgentsID"]!=null && row["AgentsID"].ToString()!="")
				{
					model.AgentsID=int.Parse(row["AgentsID"].ToString());
				}
				if(row["XML"]!=null)
				{
					model.XML=row["XML"].ToString();
				}
				if(row["CopyXML1"]!=null)
				{
					model.CopyXML1=row["CopyXML1"].ToString();
				}
				if(row["CopyXML2"]!=null)
				{
					model.CopyXML2=row["CopyXML2"].ToString();
				}
				if(row["CopyXML3"]!=null)
				{
					model.CopyXML3=row["CopyXML3"].ToString();
				}
				// A bit column is read as a bool whose ToString is "True" or "False", so the
				// lower-case compare matches it, e.g. true gives "True", then "true", then
				// Is_Moren = true; "1" covers an integer representation.
				if(row["Is_Moren"]!=null && row["Is_Moren"].ToString()!="")
				{
					if((row["Is_Moren"].ToString()=="1")||(row["Is_Moren"].ToString().ToLower()=="true"))
					{
						model.Is_Moren=true;
					}
					else
					{
						model.Is_Moren=false;
					}
				}
				if(row["AddTime"]!=null && row["AddTime"].ToString()!="")
				{
					// Round-trips through text, so DateTime.Parse reads the value in the current
					// culture format that ToString produced.
					model.AddTime=DateTime.Parse(row["AddTime"].ToString());
				}
				if(row["ModTime"]!=null && row["ModTime"].ToString()!="")
				{
					model.ModTime=DateTime.Parse(row["ModTime"].ToString());
				}
				if(row["ModTime1"]!=null && row["ModTime1"].ToString()!="")
				{
					model.ModTime1=DateTime.Parse(row["ModTime1"].ToString());
				}
				if(row["ModTime2"]!=null && row["ModTime2"].ToString()!="")
				{
					model.ModTime2=DateTime.Parse(row["ModTime2"].ToString());
				}
				if(row["ModTime3"]!=null && row["ModTime3"].ToString()!="")
				{
					model.ModTime3=DateTime.Parse(row["ModTime3"].ToString());
				}
				if(row["Name1"]!=null)
				{
					model.Name1=row["Name1"].ToString();
				}
				if(row["Name2"]!=null)
				{
					model.Name2=row["Name2"].ToString();
				}
				if(row["Name3"]!=null)
				{
					model.Name3=row["Name3"].ToString();
				}
			}
			return model;
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataSet GetList(int SiteID)
		{
            // Returns every template of a site ordered by Url as a raw DataSet, or null when an
            // exception was logged.
            StringBuilder strSql=new StringBuilder();
			try
			{
				strSql.Append("select SiteID,Url,AgentsID,XML,CopyXML1,CopyXML2,CopyXML3,Is_Moren,AddTime,ModTime,ModTime1,ModTime2,ModTime3,Name1,Name2,Name3 ");
                strSql.Append(string.Format(" FROM {0}Home_Template ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
			    strSql.Append(" where SiteID=@SiteID order by Url");
                SqlParameter[] parameters ={
				    new SqlParameter("@SiteID", SqlDbType.Int,4)};
				parameters[0].Value = SiteID;
				return EvmeRia.Core.SQLHelper.ExecuteDataset(EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
			}
			catch(Exception ex)
			{
			    Log.Error(ex, $"strSql={strSql.ToString()}");
				return null;
			}
		}
        /// <summary>
        /// Fills the caller's command to clear the flag on every default row of the site; TransAdd
        /// and UpdateMoren execute it before setting a new default.
        /// </summary>
        public void UpdateNotMoren(ref SqlCommand cmd, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                #region sql
                string sqtable = string.Format(" {0}Home_Template ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // sqtable begins with a space, so "update" + sqtable yields "update
                // ev_Home_Template " for a prefix of "ev_".
                strSql.Append("update"+sqtable);
                strSql.Append(" set IS_Moren=0");
                strSql.Append(" where  SiteID=@SiteID and Is_Moren=1");
                #endregion
                SqlParameter[] parameters = {
                    new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
               cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"strSql={strSql.ToString()}");
               
            }
        }
        /// <summary>
        /// Fills the caller's command to flag the single row identified by site and URL as the
        /// default.
        /// </summary>
        public void UpdateMorenTrans(ref SqlCommand cmd, int SiteID, string url)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                #region sql
                string sqtable = string.Format(" {0}Home_Template ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("update" + sqtable);
                strSql.Append(" set IS_Moren=1");
                strSql.Append(" where  SiteID=@SiteID and Url=@Url");
                #endregion
                SqlParameter[] parameters = {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),new SqlParameter("@Url", SqlDbType.NVarChar,255)};
                parameters[0].Value = SiteID;
                parameters[1].Value = url;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"strSql={strSql.ToString()}");

            }
        }
        /// <summary>
        /// Moves a site's default to the given URL in one transaction: demote all current defaults,
        /// then promote the target row. Returns true only after a commit.
        /// </summary>
        public bool UpdateMoren(int SiteID, string url)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = EvmeRia.Core.ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = trans;
                try
                {
                    object isOK = null;
                    #region 去除默认
                    cmd.Parameters.Clear();
                    Instance.UpdateNotMoren(ref cmd, SiteID);

                    isOK = cmd.ExecuteNonQuery();
                    // ExecuteNonQuery returns a boxed int whose text is never empty, so this
                    // branch passes for any row count, including zero when the site had no
                    // default.
                    if (isOK == null || isOK.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                    #endregion
                    else
                    {
                        #region 修改默认模版
                        cmd.Parameters.Clear();
                        Instance.UpdateMorenTrans(ref cmd, SiteID, url);
                        isOK = cmd.ExecuteNonQuery();
                        // The promote must hit at least one row; if the URL does not exist for the
                        // site, the rollback also undoes the demotion, so the old default
                        // survives.
                        if (isOK == null || TypeHelper.ObjectToInt(isOK.ToString().Trim()) <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                        }
                        #endregion
                    }
                    // Reached with 0 only when both statements succeeded; nulling trans keeps the
                    // finally block from rolling back the commit.
                    if (result == 0)
                    {

                        trans.Commit();
                        trans = null;
                        result = 1;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    result = -10;
                }
                finally
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            // Collapses the status codes to a bool: 1 gives true, while -6 and -10 both give
            // false.
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion  BasicMethod
    }
}
