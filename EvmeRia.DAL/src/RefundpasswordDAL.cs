/*
 * Reads and writes rows of the prefixed refundpassword table, matched by SiteId, through
 * parameterized SQL that SQLHelper runs against the connection string from ConfigHelper. Each
 * method builds its statement, binds values from the model by position, and on any exception logs
 * the SQL text and returns 0, false or null instead of throwing. Add writes AddTime but not
 * ModTime, and Update writes ModTime but leaves AddTime alone, so the caller sets whichever
 * timestamp applies. Callers reach the class through Instance.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using AooFu.Tools;
using EvmeRia.Core;
namespace EvmeRia.DAL
{
	 public class RefundpasswordDAL
	{
		public static RefundpasswordDAL Instance
		{
			// Returns the object DALFactory keeps for this type; the class has no fields, so each
			// call depends only on its arguments and the current configuration.
			get { return DALFactory<RefundpasswordDAL>.Instance; }
		}
		
		#region BaseMethod
      
      /// <summary>
		/// 增加一条数据
		/// </summary>	
		public int Add(RefundpasswordModel model)
		{
			StringBuilder strSql=new StringBuilder();
			// Only the configured prefix is concatenated into the SQL, e.g. prefix "ev_" gives
			// ev_refundpassword; every value goes in as a parameter.
			strSql.Append("insert into "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"refundpassword(");
			strSql.Append("SiteId,AgentsId,PassWord,DayTimes,AddTime)");
			strSql.Append(" values (");
			strSql.Append("@SiteId,@AgentsId,@PassWord,@DayTimes,@AddTime)");
			
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@PassWord", SqlDbType.NVarChar,32),
					new SqlParameter("@DayTimes", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
						// Values are assigned by array index, so this order must match the order
						// in which the parameters were declared above.
						parameters[0].Value = model.SiteId;
						parameters[1].Value = model.AgentsId;
						parameters[2].Value = model.PassWord;
						parameters[3].Value = model.DayTimes;
						parameters[4].Value = model.AddTime;
			
			try{
			   // Returns the affected-row count, normally 1 for one inserted row; any failure is
			   // logged and becomes 0, so callers test for a positive result.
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
		public bool Update(RefundpasswordModel model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"refundpassword set ");
			strSql.Append("AgentsId=@AgentsId,");
			strSql.Append("PassWord=@PassWord,");
			strSql.Append("DayTimes=@DayTimes,");
			strSql.Append("ModTime=@ModTime");
			// SiteId is only the filter and cannot be changed here, while AgentsId is rewritten
			// like the other columns.
			strSql.Append(" where SiteId=@SiteId ");
			
			SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@PassWord", SqlDbType.NVarChar,32),
					new SqlParameter("@DayTimes", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
						parameters[0].Value = model.AgentsId;
						parameters[1].Value = model.PassWord;
						parameters[2].Value = model.DayTimes;
						parameters[3].Value = model.ModTime;
						parameters[4].Value = model.SiteId;
			
			try{
				int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(),parameters);
			    // True when at least one row matched SiteId; no match gives false, the same result
			    // as an error.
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
			strSql.Append("delete from "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"refundpassword ");
			strSql.Append(" where  SiteId=@SiteId");
			
			SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4)};
			parameters[0].Value = SiteId;
			
			try{
				// A SiteId with no row gives false, which callers cannot tell apart from a failed
				// command.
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
		public RefundpasswordModel GetModel(int SiteId)
		{
			StringBuilder strSql=new StringBuilder();
			try{
				// top 1 returns one row if several share a SiteId; without ORDER BY, which one is
				// not fixed.
				strSql.Append("select  top 1 SiteId,AgentsId,PassWord,DayTimes,AddTime,ModTime from "+ConfigHelper.GetRDBSConfig().RDBSTablePre+"refundpassword ");
				strSql.Append(" where  SiteId=@SiteId");
				
				SqlParameter[] parameters = {
						new SqlParameter("@SiteId", SqlDbType.Int,4)			};
				parameters[0].Value = SiteId;
				
				RefundpasswordModel model=new RefundpasswordModel();
				DataTable dt=SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text,strSql.ToString(),parameters);
				if(dt.Rows.Count>0)
				{
					// A NULL column arrives as DBNull, whose ToString is an empty string, so such
					// columns are skipped and the model keeps its default value.
					if(dt.Rows[0]["SiteId"]!=null && dt.Rows[0]["SiteId"].ToString()!="")
					{
						model.SiteId=int.Parse(dt.Rows[0]["SiteId"].ToString());
					}
					if(dt.Rows[0]["AgentsId"]!=null && dt.Rows[0]["AgentsId"].ToString()!="")
					{
						model.AgentsId=int.Parse(dt.Rows[0]["AgentsId"].ToString());
					}
					if(dt.Rows[0]["PassWord"]!=null && dt.Rows[0]["PassWord"].ToString()!="")
					{
						model.PassWord=dt.Rows[0]["PassWord"].ToString();
					}
					if(dt.Rows[0]["DayTimes"]!=null && dt.Rows[0]["DayTimes"].ToString()!="")
					{
						model.DayTimes=int.Parse(dt.Rows[0]["DayTimes"].ToString());
					}
					if(dt.Rows[0]["AddTime"]!=null && dt.Rows[0]["AddTime"].ToString()!="")
					{
						// The time is read back from its text form, so ToString and DateTime.Parse
						// both use the current culture.
						model.AddTime=DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
					}
					if(dt.Rows[0]["ModTime"]!=null && dt.Rows[0]["ModTime"].ToString()!="")
					{
						model.ModTime=DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
					}
					return model;
				}
				else
				{
					// No matching row gives null, which is also what an error returns, so callers
					// must check for null.
					return null;
				}
			}catch(Exception ex){
				Log.Error(ex,"strSql="+strSql.ToString());
				return null;
			}
		}
		
		#endregion
   
 }
}
