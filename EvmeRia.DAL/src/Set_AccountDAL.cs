/*
 * Reads and writes rows of the prefixed Set_Account table, matched by SiteId, using the same
 * pattern of parameterized SQL run by SQLHelper with errors logged and returned as 0, false or
 * null. Unlike the refundpassword update, Update here rewrites AddTime as well as ModTime. So a
 * model passed to Update should carry the stored AddTime, for example one loaded by GetModel and
 * then changed. Several columns are narrower SQL types than the int values the model supplies and
 * gets back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using AooFu.Tools;
using EvmeRia.Core;
namespace EvmeRia.DAL
{
	 public class Set_AccountDAL
	{
		public static Set_AccountDAL Instance
		{
			get { return DALFactory<Set_AccountDAL>.Instance; }
		}
		
		#region BaseMethod
      
      /// <summary>
		/// 增加一条数据
		/// </summary>	
		public int Add(Set_AccountModel model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("insert into "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Account(");
			strSql.Append("SiteId,AgentsId,RegType,RegtiMespan,LoginType,IsRemember,LoginfailTimes,AddTime)");
			strSql.Append(" values (");
			strSql.Append("@SiteId,@AgentsId,@RegType,@RegtiMespan,@LoginType,@IsRemember,@LoginfailTimes,@AddTime)");
			
			// RegType and LoginType go as TinyInt (0 to 255), and LoginfailTimes goes as SmallInt
			// (-32768 to 32767). A model value outside these ranges is rejected when the command
			// runs, and the catch below turns that into 0.
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RegType", SqlDbType.TinyInt,1),
					new SqlParameter("@RegtiMespan", SqlDbType.Int,4),
					new SqlParameter("@LoginType", SqlDbType.TinyInt,1),
					new SqlParameter("@IsRemember", SqlDbType.Bit,1),
					new SqlParameter("@LoginfailTimes", SqlDbType.SmallInt,2),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
						// Assignment is by index, so these eight lines must follow the declaration
						// order above; inserting a column means changing both lists and the SQL
						// text.
						parameters[0].Value = model.SiteId;
						parameters[1].Value = model.AgentsId;
						parameters[2].Value = model.RegType;
						parameters[3].Value = model.RegtiMespan;
						parameters[4].Value = model.LoginType;
						parameters[5].Value = model.IsRemember;
						parameters[6].Value = model.LoginfailTimes;
						parameters[7].Value = model.AddTime;
			
			try{
			   // The affected-row count, normally 1; 0 means either no insert or a logged
			   // exception.
			   int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(),parameters);
			   return result;
			}catch(Exception ex){
				Log.Error(ex,"strSql="+strSql.ToString());
				return 0;
			}	
		}
		
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(Set_AccountModel model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Account set ");
			strSql.Append("AgentsId=@AgentsId,");
			strSql.Append("RegType=@RegType,");
			strSql.Append("RegtiMespan=@RegtiMespan,");
			strSql.Append("LoginType=@LoginType,");
			strSql.Append("IsRemember=@IsRemember,");
			strSql.Append("LoginfailTimes=@LoginfailTimes,");
			// AddTime is overwritten from the model, so a model built from scratch replaces the
			// stored creation time with whatever it holds, such as DateTime's default.
			strSql.Append("AddTime=@AddTime,");
			strSql.Append("ModTime=@ModTime");
			strSql.Append(" where SiteId=@SiteId ");
			
			SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RegType", SqlDbType.TinyInt,1),
					new SqlParameter("@RegtiMespan", SqlDbType.Int,4),
					new SqlParameter("@LoginType", SqlDbType.TinyInt,1),
					new SqlParameter("@IsRemember", SqlDbType.Bit,1),
					new SqlParameter("@LoginfailTimes", SqlDbType.SmallInt,2),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
						// Nine values in the declaration order, with SiteId last because it only
						// feeds the where clause.
						parameters[0].Value = model.AgentsId;
						parameters[1].Value = model.RegType;
						parameters[2].Value = model.RegtiMespan;
						parameters[3].Value = model.LoginType;
						parameters[4].Value = model.IsRemember;
						parameters[5].Value = model.LoginfailTimes;
						parameters[6].Value = model.AddTime;
						parameters[7].Value = model.ModTime;
						parameters[8].Value = model.SiteId;
			
			try{
				int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(),parameters);
			    // True when at least one row matched SiteId; a missing row and a failed command
			    // both give false.
			    if (result > 0)
                { 
                   return true;
                }
                else
                {
                   return false;
                }
			}
			catch(Exception ex){
				Log.Error(ex,"strSql="+strSql.ToString());
				return false;
			}
		}
		
		
		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteId)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Account ");
			strSql.Append(" where SiteId=@SiteId ");
			
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)			};
			parameters[0].Value = SiteId;
			
			try{
				// The same true or false rule as Update, with a missing SiteId reported as false.
				int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(),parameters);
				if (result > 0)
                { 
                   return true;
                }
                else
                {
                   return false;
                }
			}
			catch(Exception ex){
				Log.Error(ex,"strSql="+strSql.ToString());
				return false;
			}
		}
		
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public Set_AccountModel GetModel(int SiteId)
		{
			StringBuilder strSql=new StringBuilder();
			try{
				// top 1 without ORDER BY takes an unspecified row if SiteId is not unique in the
				// table.
				strSql.Append("select  top 1 SiteId,AgentsId,RegType,RegtiMespan,LoginType,IsRemember,LoginfailTimes,AddTime,ModTime from "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"Set_Account ");
				strSql.Append(" where SiteId=@SiteId ");
				
				SqlParameter[] parameters = {
						new SqlParameter("@SiteId", SqlDbType.Int,4)			};
				parameters[0].Value = SiteId;
				
				Set_AccountModel model=new Set_AccountModel();
				DataTable dt=SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(),parameters);
				if(dt.Rows.Count>0)
				{
					// NULL columns are DBNull, whose ToString is empty, so they are skipped and
					// the matching model property keeps its default.
					if(dt.Rows[0]["SiteId"]!=null && dt.Rows[0]["SiteId"].ToString()!="")
					{
						model.SiteId=int.Parse(dt.Rows[0]["SiteId"].ToString());
					}
					if(dt.Rows[0]["AgentsId"]!=null && dt.Rows[0]["AgentsId"].ToString()!="")
					{
						model.AgentsId=int.Parse(dt.Rows[0]["AgentsId"].ToString());
					}
					if(dt.Rows[0]["RegType"]!=null && dt.Rows[0]["RegType"].ToString()!="")
					{
						// TinyInt and SmallInt columns are read back through their text, so a
						// stored 3 becomes "3" and parses to the int 3.
						model.RegType=int.Parse(dt.Rows[0]["RegType"].ToString());
					}
					if(dt.Rows[0]["RegtiMespan"]!=null && dt.Rows[0]["RegtiMespan"].ToString()!="")
					{
						model.RegtiMespan=int.Parse(dt.Rows[0]["RegtiMespan"].ToString());
					}
					if(dt.Rows[0]["LoginType"]!=null && dt.Rows[0]["LoginType"].ToString()!="")
					{
						model.LoginType=int.Parse(dt.Rows[0]["LoginType"].ToString());
					}
					if(dt.Rows[0]["IsRemember"]!=null && dt.Rows[0]["IsRemember"].ToString()!="")
					{
						// A Bit column's ToString gives "True" or "False", so the lowercase
						// comparison catches true. "1" covers a value that arrives as a number or
						// as text, and anything else, such as "False", sets false.
						if((dt.Rows[0]["IsRemember"].ToString()=="1")||(dt.Rows[0]["IsRemember"].ToString().ToLower()=="true"))
						{
						model.IsRemember=true;
						}
						else
						{
						model.IsRemember=false;
						}
					}
					if(dt.Rows[0]["LoginfailTimes"]!=null && dt.Rows[0]["LoginfailTimes"].ToString()!="")
					{
						model.LoginfailTimes=int.Parse(dt.Rows[0]["LoginfailTimes"].ToString());
					}
					if(dt.Rows[0]["AddTime"]!=null && dt.Rows[0]["AddTime"].ToString()!="")
					{
						model.AddTime=DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
					}
					if(dt.Rows[0]["ModTime"]!=null && dt.Rows[0]["ModTime"].ToString()!="")
					{
						model.ModTime=DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
					}
					// The filled model is returned even if some columns were NULL and left at
					// their defaults.
					return model;
				}
				else
				{
					return null;
				}
			}catch(Exception ex){
				// Any error, including a parse failure on one column, discards the partly filled
				// model and returns null after logging the SQL.
				Log.Error(ex,"strSql="+strSql.ToString());
				return null;
			}
		}
		
		#endregion
   
 }
}
