/*
 * Reads and writes user-info records kept in per-site tables, using parameterized SQL run through
 * SQLHelper against the configured connection string. Each method builds its table name from the
 * configured prefix, the word "userinfo" and a number GeneralRoute derives from the site id, so
 * one SiteId always maps to one physical table. Every method catches any exception, logs it with
 * the SQL text, and returns a failure value (0, false or null) instead of throwing. The class
 * keeps no fields, so calls share nothing but configuration.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
namespace EvmeRia.DAL
{
   public class UsersinfoDAL
    {
       /// <summary>
       /// Returns whatever DALFactory holds for this type; callers reach the data methods through
       /// it.
       /// </summary>
       public static UsersinfoDAL Instance
       {
           get { return DALFactory<UsersinfoDAL>.Instance; }
       }

       /// <summary>
       /// Inserts one record into the table for model.SiteId and returns the affected-row count
       /// from ExecuteNonQuery, normally 1, or 0 when an exception was caught and logged.
       /// </summary>
       public int Add(UsersinfoModel model)
       {
           StringBuilder strSql = new StringBuilder();
           // Only values are parameterized; the prefix and table number are formatted straight
           // into the SQL. For example, a prefix "t_" and a table number 3 give "insert into
           // t_userinfo3(".
           strSql.Append(string.Format("insert into {0}userinfo{1}(",ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(model.SiteId)));
           // The column list and the value placeholders must stay in the same order so each column
           // receives its matching parameter.
           strSql.Append("AgentsId,SiteId,UserCode,UserName,Phoner,RegionCode,DetialAddress,Poestion,Comanty,Buessiness,AddTime)");
           strSql.Append(" values (");
           strSql.Append("@AgentsId,@SiteId,@UserCode,@UserName,@Phoner,@RegionCode,@DetialAddress,@Poestion,@Comanty,@Buessiness,@AddTime)");
           // The parameters are filled by index below, so their order in this array is the order
           // the value assignments rely on.
           SqlParameter[] parameters =
						{
							new SqlParameter("@AgentsId", SqlDbType.Int,4),
                            new SqlParameter("@SiteId", SqlDbType.Int,4),
                            new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
							new SqlParameter("@UserName", SqlDbType.NVarChar,20),
							new SqlParameter("@Phoner", SqlDbType.NVarChar,15),
							new SqlParameter("@RegionCode", SqlDbType.Int,4),
							new SqlParameter("@DetialAddress", SqlDbType.NVarChar,50),
                            new SqlParameter("@Poestion", SqlDbType.NVarChar,50),
                            new SqlParameter("@Comanty", SqlDbType.NVarChar,50),
                            new SqlParameter("@Buessiness", SqlDbType.NVarChar,50),
                            new SqlParameter("@AddTime", SqlDbType.DateTime)};

           // Indexes 0 to 10 follow the array declaration exactly; inserting or reordering a
           // parameter means shifting every later index too.
           parameters[0].Value = model.AgentsId;
           parameters[1].Value = model.SiteId;
           parameters[2].Value = model.UserCode;
           parameters[3].Value = model.UserName;
           parameters[4].Value = model.Phone;
           parameters[5].Value = model.RegionCode;
           parameters[6].Value = model.DetailAddress;
           parameters[7].Value = model.Position;
           parameters[8].Value = model.Company;
           parameters[9].Value = model.Business;
           // AddTime comes from the model, so the caller must set it before calling Add.
           parameters[10].Value = model.AddTime;

           try
           {
               int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
               return i;
           }
           catch (Exception ex)
           {
               // Only the SQL text is logged, not the parameter values, so the log shows which
               // table was targeted but not the record.
               Log.Error(ex, "strSql=" + strSql.ToString());
               return 0;
           }
       }
         /// <summary>
       ///  修改用户信息
       /// </summary>
       public bool Update(UsersinfoModel model)
       {
           // Updates the row matching UserCode and SiteId in the table chosen by model.SiteId. UserCode and
           // AddTime are not written; ModTime is set from the model instead.
           StringBuilder strSql = new StringBuilder();
           strSql.Append(string.Format("update {0}userinfo{1} set ",ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(model.SiteId)));
           strSql.Append("AgentsId=@AgentsId,");
           strSql.Append("SiteId=@SiteId,");
           strSql.Append("UserName=@UserName,");
           strSql.Append("Phoner=@Phoner,");
           strSql.Append("RegionCode=@RegionCode,");
           strSql.Append("DetialAddress=@DetialAddress,");
           // The placeholders @Position, @Company and @Business differ from their column names;
           // they must match the parameter names declared below, since SQL Server binds parameters
           // by name.
           strSql.Append("Poestion=@Position,");
           strSql.Append("Comanty=@Company,");
           strSql.Append("Buessiness=@Business,");
           strSql.Append("ModTime=@ModTime");
           strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId ");
           SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
							new SqlParameter("@SiteId", SqlDbType.Int,4),
							new SqlParameter("@UserName", SqlDbType.NVarChar,20),
							new SqlParameter("@Phoner", SqlDbType.NVarChar,15),
							new SqlParameter("@RegionCode", SqlDbType.NVarChar,6),
							new SqlParameter("@DetialAddress", SqlDbType.NVarChar,50),
							new SqlParameter("@Position", SqlDbType.NVarChar,50),
							new SqlParameter("@Company", SqlDbType.NVarChar,50),
							new SqlParameter("@Business", SqlDbType.NVarChar,50),
                            new SqlParameter("@ModTime", SqlDbType.DateTime),
                             new SqlParameter("@UserCode", SqlDbType.NVarChar,30)};

            // Here the array order is not the SQL order: ModTime sits at index 9 and UserCode at
            // 10. These indexes must follow the array declaration, not the SET list.
            parameters[0].Value = model.AgentsId;
            parameters[1].Value = model.SiteId;
            parameters[2].Value = model.UserName;
            parameters[3].Value = model.Phone;
            parameters[4].Value = model.RegionCode;
            parameters[5].Value = model.DetailAddress;
            parameters[6].Value = model.Position;
            parameters[7].Value = model.Company;
            parameters[8].Value = model.Business;
            parameters[9].Value = model.ModTime;
            parameters[10].Value = model.UserCode;
           try
           {
               int i = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
               // False covers both no matching row and any count of zero, so a missing record and
               // a failed update look alike to the caller.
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
       /// <summary>
       /// Removes the rows matching UserCode and SiteId from the site's table; returns true when at
       /// least one row went, false when none matched or an exception was logged.
       /// </summary>
       public bool Delete(string UserCode, int SiteId)
       {
           StringBuilder strSql = new StringBuilder();
           // The same SiteId picks the table and filters the rows, so a record can only be found
           // in the table its site maps to.
           strSql.Append(string.Format("delete from {0}userinfo{1} ",ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(SiteId)));
           strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
           SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
                    };
           parameters[0].Value = UserCode;
           parameters[1].Value = SiteId;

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
           catch (Exception ex)
           {
               Log.Error(ex, "strSql=" + strSql.ToString());
               return false;
           }
       }
          /// <summary>
       /// 得到用户信息
       /// </summary>
       public UsersinfoModel GetModel(string UserCode, int SiteId)
       {
           // Declared outside the try so the catch block can still log whatever SQL had been built
           // when the exception occurred.
           StringBuilder strSql = new StringBuilder();
           try
           {
               // This column list includes Head and Email but not Poestion, Comanty or Buessiness,
               // so the returned model leaves Position, Company and Business at their defaults.
               strSql.Append(string.Format("select  top 1 AgentsId,SiteId,UserCode,UserName,Head,Phoner,RegionCode,DetialAddress,Email,AddTime from {0}userinfo{1} ",ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(SiteId)));
               strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
               SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
               parameters[0].Value = UserCode;
               parameters[1].Value = SiteId;
               // Created before the query, but only returned when a row exists.
               UsersinfoModel model = new UsersinfoModel();

               DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

               // No matching row gives null, and so does any exception, so callers cannot tell a
               // missing user from a failed query.
               if (ds.Tables[0].Rows.Count > 0)
               {
                   // A database NULL arrives as DBNull, whose ToString is an empty string, so this
                   // check skips NULL columns and leaves the model's default value in place.
                   if (ds.Tables[0].Rows[0]["AgentsId"] != null && ds.Tables[0].Rows[0]["AgentsId"].ToString() != "")
                   {
                       // The value is parsed from its string form; any column that parses as text
                       // but not as a number ends in the catch block and a null result.
                       model.AgentsId = int.Parse(ds.Tables[0].Rows[0]["AgentsId"].ToString());
                   }

                   if (ds.Tables[0].Rows[0]["SiteId"] != null && ds.Tables[0].Rows[0]["SiteId"].ToString() != "")
                   {
                       model.SiteId = int.Parse(ds.Tables[0].Rows[0]["SiteId"].ToString());

                   }
                   if (ds.Tables[0].Rows[0]["UserCode"] != null && ds.Tables[0].Rows[0]["UserCode"].ToString() != "")
                   {
                       model.UserCode = ds.Tables[0].Rows[0]["UserCode"].ToString();
                   }

                   if (ds.Tables[0].Rows[0]["UserName"] != null && ds.Tables[0].Rows[0]["UserName"].ToString() != "")
                   {
                       model.UserName = ds.Tables[0].Rows[0]["UserName"].ToString();
                   }
                   if (ds.Tables[0].Rows[0]["Head"] != null && ds.Tables[0].Rows[0]["Head"].ToString() != "")
                   {
                       model.HeadPortrait = ds.Tables[0].Rows[0]["Head"].ToString();
                   }
                   if (ds.Tables[0].Rows[0]["Phoner"] != null && ds.Tables[0].Rows[0]["Phoner"].ToString() != "")
                   {
                       model.Phone = ds.Tables[0].Rows[0]["Phoner"].ToString();
                   }
                   if (ds.Tables[0].Rows[0]["RegionCode"] != null && ds.Tables[0].Rows[0]["RegionCode"].ToString() != "")
                   {
                       // RegionCode is copied as a string here, whatever its column type.
                       model.RegionCode = ds.Tables[0].Rows[0]["RegionCode"].ToString();
                   }
                   if (ds.Tables[0].Rows[0]["DetialAddress"] != null && ds.Tables[0].Rows[0]["DetialAddress"].ToString() != "")
                   {
                       model.DetailAddress = ds.Tables[0].Rows[0]["DetialAddress"].ToString();
                   }
                   if (ds.Tables[0].Rows[0]["Email"] != null && ds.Tables[0].Rows[0]["Email"].ToString() != "")
                   {
                       model.Email = ds.Tables[0].Rows[0]["Email"].ToString();
                   }

                    if (ds.Tables[0].Rows[0]["AddTime"] != null && ds.Tables[0].Rows[0]["AddTime"].ToString() != "")
                   {
                       // The DateTime is turned into text and parsed back, which relies on both
                       // steps using the same current culture.
                       model.AddTime = DateTime.Parse(ds.Tables[0].Rows[0]["AddTime"].ToString());
                   }


                   return model;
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
       /// Reads the same record as GetModel but returns the raw DataTable, which also carries the
       /// Poestion, Comanty and Buessiness columns that GetModel does not select.
       /// </summary>
       public DataTable GetUserInfoDetial(string  UserCode,int SiteId)
       {
           StringBuilder strSql = new StringBuilder();
           try
           {
               strSql.Append(string.Format("select  top 1 AgentsId,SiteId,UserCode,UserName,Head,Phoner,RegionCode,DetialAddress,Email,Poestion,Comanty,Buessiness,AddTime from {0}userinfo{1} ",ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNumBySiteId(SiteId)));
               strSql.Append(" where UserCode=@UserCode and SiteId=@SiteId");
               SqlParameter[] parameters = {
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),new SqlParameter("@SiteId", SqlDbType.Int,4)
			};
               parameters[0].Value = UserCode;
               parameters[1].Value=SiteId ;

              DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
               // Both branches return the table, so an empty table means no match, while null only
               // means an exception was logged.
               if (dt.Rows.Count > 0)
               {
                   return dt;
               }
               else
               {
                   return dt;
               }
           }
           catch (Exception ex)
           {
               Log.Error(ex, "strSql=" + strSql.ToString());
               return null;
           }
       }
   }
}
