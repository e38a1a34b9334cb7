/*
 * Reads and writes rows of the Distribution_Time table, whose name is the configured table prefix
 * plus "Distribution_Time", using parameterized SQL sent through SQLHelper with the connection
 * string from ConfigHelper. Add, Update and Delete each build one statement and report true only
 * when the returned count is above zero. DeleteList first turns a comma-separated id string into
 * one integer parameter per id. GetModel fetches a row by site and hands it to DataRowToModel,
 * which copies each non-empty column into a new Distribution_TimeModel. Every method that runs SQL
 * catches all exceptions, logs them with the SQL text built so far, and returns false or null
 * instead of throwing.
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
	/// 数据访问类:Distribution_Time
	/// </summary>  
	public class Distribution_TimeDAL
	{

        /// <summary>
        /// Callers reach the data methods through this property; the object comes from DALFactory
        /// for this type rather than from a constructor call here.
        /// </summary>
        public static Distribution_TimeDAL Instance
        {
            get { return DALFactory<Distribution_TimeDAL>.Instance; }
        }



        /// <summary>
        /// 添加
        /// </summary>  
        /// <param name="model"></param> 
        /// <returns></returns>
		public bool Add(EvmeRia.Core.Distribution_TimeModel model)
		{
            
            // Declared before the try so that the catch block can log whatever SQL text had been
            // built when the failure happened.
            StringBuilder strSql = new StringBuilder();
            try
            {
                 // The table name is built from the configured prefix on every call, so it is
                 // concatenated into the text; only the column values below go in as parameters.
                 strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Distribution_Time(");
                 strSql.Append("AgentsId,SiteId,Name,IsEnable,DistributionType,TimeSlotWay,BufferTime,EffectiveTime,NextDayService,DayStartTime,DayEndTime,WeekWay,PresetWeek,CustomWeek,DisplayOrder,AddTime)");
                 strSql.Append(" values (");
                 strSql.Append("@AgentsId,@SiteId,@Name,@IsEnable,@DistributionType,@TimeSlotWay,@BufferTime,@EffectiveTime,@NextDayService,@DayStartTime,@DayEndTime,@WeekWay,@PresetWeek,@CustomWeek,@DisplayOrder,@AddTime)");
                 // The identity select runs in the same batch, but this method only looks at the
                 // count returned by ExecuteNonQuery, not at the new row's id.
                 strSql.Append(";select @@IDENTITY");
                // Parameter order must match the index assignments below, with index 0 for
                // AgentsId and 15 for AddTime. The sizes cap the text fields, e.g. Name at 20
                // characters and DayStartTime and DayEndTime at 5.
                SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.NVarChar,20),
					new SqlParameter("@IsEnable", SqlDbType.Bit,1),
					new SqlParameter("@DistributionType", SqlDbType.TinyInt,1),
					new SqlParameter("@TimeSlotWay", SqlDbType.TinyInt,1),
					new SqlParameter("@BufferTime", SqlDbType.SmallInt,2),
					new SqlParameter("@EffectiveTime", SqlDbType.SmallInt,2),
					new SqlParameter("@NextDayService", SqlDbType.TinyInt,1),
					new SqlParameter("@DayStartTime", SqlDbType.NVarChar,5),
					new SqlParameter("@DayEndTime", SqlDbType.NVarChar,5),
					new SqlParameter("@WeekWay", SqlDbType.TinyInt,1),
					new SqlParameter("@PresetWeek", SqlDbType.NVarChar,10),
					new SqlParameter("@CustomWeek", SqlDbType.NVarChar,10),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
			
					parameters[0].Value = model.AgentsId;
					parameters[1].Value = model.SiteId;
					parameters[2].Value = model.Name;
					parameters[3].Value = model.IsEnable;
					parameters[4].Value = model.DistributionType;
					parameters[5].Value = model.TimeSlotWay;
					parameters[6].Value = model.BufferTime;
					parameters[7].Value = model.EffectiveTime;
					parameters[8].Value = model.NextDayService;
					parameters[9].Value = model.DayStartTime;
					parameters[10].Value = model.DayEndTime;
					parameters[11].Value = model.WeekWay;
					parameters[12].Value = model.PresetWeek;
					parameters[13].Value = model.CustomWeek;
					parameters[14].Value = model.DisplayOrder;
					parameters[15].Value = model.AddTime;

                    // A count above zero gives true; zero, or an exception caught below, gives
                    // false.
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
		        // The log carries the SQL text only, not the parameter values, so the model values
		        // involved are not recorded.
		        Log.Error(ex,"strSql="+strSql.ToString());
				return false;
		    }	            
		}

		/// <summary> 
		/// 更新一条数据
		/// </summary> 
		public bool Update(EvmeRia.Core.Distribution_TimeModel model)
		{

            StringBuilder strSql = new StringBuilder();
            try
            {
                // The WHERE clause uses SiteId alone, so every row carrying that SiteId gets the
                // same values. AgentsId and AddTime are not in the SET list and keep their stored
                // values.
                strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Distribution_Time set ");
                strSql.Append("Name=@Name,");
                strSql.Append("IsEnable=@IsEnable,");
                strSql.Append("DistributionType=@DistributionType,");
                strSql.Append("TimeSlotWay=@TimeSlotWay,");
                strSql.Append("BufferTime=@BufferTime,");
                strSql.Append("EffectiveTime=@EffectiveTime,");
                strSql.Append("NextDayService=@NextDayService,");
                strSql.Append("DayStartTime=@DayStartTime,");
                strSql.Append("DayEndTime=@DayEndTime,");
                strSql.Append("WeekWay=@WeekWay,");
                strSql.Append("PresetWeek=@PresetWeek,");
                strSql.Append("CustomWeek=@CustomWeek,");
                strSql.Append("DisplayOrder=@DisplayOrder");
                strSql.Append(" where SiteId=@SiteId");
                // Index 0 is SiteId, used only for matching, and indexes 1 to 13 follow the SET
                // columns in order; reordering either list means reordering the assignments too.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.NVarChar,20),
					new SqlParameter("@IsEnable", SqlDbType.Bit,1),
					new SqlParameter("@DistributionType", SqlDbType.TinyInt,1),
					new SqlParameter("@TimeSlotWay", SqlDbType.TinyInt,1),
					new SqlParameter("@BufferTime", SqlDbType.SmallInt,2),
					new SqlParameter("@EffectiveTime", SqlDbType.SmallInt,2),
					new SqlParameter("@NextDayService", SqlDbType.TinyInt,1),
					new SqlParameter("@DayStartTime", SqlDbType.NVarChar,5),
					new SqlParameter("@DayEndTime", SqlDbType.NVarChar,5),
					new SqlParameter("@WeekWay", SqlDbType.TinyInt,1),
					new SqlParameter("@PresetWeek", SqlDbType.NVarChar,10),
					new SqlParameter("@CustomWeek", SqlDbType.NVarChar,10),
					new SqlParameter("@DisplayOrder", SqlDbType.Int,4)};
					parameters[0].Value = model.SiteId;
					parameters[1].Value = model.Name;
					parameters[2].Value = model.IsEnable;
					parameters[3].Value = model.DistributionType;
					parameters[4].Value = model.TimeSlotWay;
					parameters[5].Value = model.BufferTime;
					parameters[6].Value = model.EffectiveTime;
					parameters[7].Value = model.NextDayService;
					parameters[8].Value = model.DayStartTime;
					parameters[9].Value = model.DayEndTime;
					parameters[10].Value = model.WeekWay;
					parameters[11].Value = model.PresetWeek;
					parameters[12].Value = model.CustomWeek;
					parameters[13].Value = model.DisplayOrder;

                    // True when at least one row matched the SiteId; a site with no row yields
                    // false, and no row is inserted.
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
		        Log.Error(ex,"strSql="+strSql.ToString());
				return false;
		    }	   
		
		}

        /// <summary>
        /// 删除物流配送方式 
        /// </summary>  
        /// <param name="Tid"></param>
        /// <returns></returns>
		public bool Delete(int SiteID,int Tid)
		{
            
            // Rows are matched on SiteID alone, so every row for that site is removed in one
            // statement.
            StringBuilder strSql=new StringBuilder();
            try
            {
                strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Distribution_Time ");
                strSql.Append(" where SiteID=@SiteID");
			    SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)					};
			    parameters[0].Value = SiteID;

                    // True when at least one row was deleted; a SiteID with no rows gives false.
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
		        Log.Error(ex,"strSql="+strSql.ToString());
				return false;
		    }	  
		}
        /// <summary>
        /// 批量删除物流配送方式
        /// </summary> 
        /// <param name="Tidlist"></param>
        /// <returns></returns>
		public bool DeleteList(string Tidlist )
		{

            StringBuilder strSql = new StringBuilder();
            try
            {
                // Each id becomes its own Int parameter named @Tid0, @Tid1 and so on, so the IN
                // list holds placeholders and never the raw caller text.
                List<SqlParameter> parameters = new List<SqlParameter>();
                List<string> names = new List<string>();
                // A null list is treated as empty; "".Split(',') yields one empty string, which
                // fails TryParse, so null or empty input returns false without touching the
                // database.
                foreach (string id in (Tidlist ?? string.Empty).Split(','))
                {
                    int tid;
                    // Any piece that is not an integer aborts the whole batch, e.g. "4,x,9"
                    // returns false before any SQL runs. Spaces around an id are allowed because
                    // each piece is trimmed.
                    if (!int.TryParse(id.Trim(), out tid))
                        return false;
                    names.Add("@Tid" + names.Count);
                    parameters.Add(new SqlParameter(names[names.Count - 1], SqlDbType.Int, 4) { Value = tid });
                }
                strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Distribution_Time ");
                // Worked example: "3, 7" gives the names @Tid0 and @Tid1 and the clause where Tid
                // in (@Tid0,@Tid1). A repeated id just adds another placeholder with the same
                // value. This delete has no SiteID condition.
                strSql.Append(" where Tid in (" + string.Join(",", names) + ")  ");
              

                    // True when at least one listed Tid existed and was removed; ids that match
                    // nothing are ignored as long as one does match.
                    int retval = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters.ToArray());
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
        /// <param name="SiteID"></param>
        /// <returns></returns>
		public EvmeRia.Core.Distribution_TimeModel GetModel(int SiteID)
		{
			
            StringBuilder strSql=new StringBuilder();
            try
            {
                // The column list is what DataRowToModel reads. A column dropped here would make
                // that method's indexer throw, and the catch below would turn that into null.
                strSql.Append("select  top 1 AgentsId,SiteId,Name,IsEnable,DistributionType,TimeSlotWay,BufferTime,EffectiveTime,NextDayService,DayStartTime,DayEndTime,WeekWay,PresetWeek,CustomWeek,DisplayOrder,AddTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Distribution_Time ");
                strSql.Append(" where SiteID=@SiteID");
			    SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
			    parameters[0].Value = SiteID;

			    EvmeRia.Core.Distribution_TimeModel model=new EvmeRia.Core.Distribution_TimeModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
				// Null comes back both when no row exists for the site and when the query fails,
				// so a caller cannot tell the two apart from the result alone.
				if(ds.Tables[0].Rows.Count>0)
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
                Log.Error(ex,"strSql="+strSql.ToString());
                return null;
			}
		}

		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public EvmeRia.Core.Distribution_TimeModel DataRowToModel(DataRow row)
		{
			EvmeRia.Core.Distribution_TimeModel model=new EvmeRia.Core.Distribution_TimeModel();
			// A null row gives a model with default field values, not null.
			if (row != null)
			{
				// An empty database column arrives as DBNull, whose ToString() is the empty
				// string, so the second test is what skips database nulls; the field then keeps
				// its model default.
				if(row["AgentsId"]!=null && row["AgentsId"].ToString()!="")
				{
					model.AgentsId=int.Parse(row["AgentsId"].ToString());
				}
				if(row["SiteId"]!=null && row["SiteId"].ToString()!="")
				{
					model.SiteId=int.Parse(row["SiteId"].ToString());
				}
				// Text columns have no empty-string test, so a database null becomes an empty
				// string rather than leaving the model's default.
				if(row["Name"]!=null)
				{
					model.Name=row["Name"].ToString();
				}
				if(row["IsEnable"]!=null && row["IsEnable"].ToString()!="")
				{
					// A bit column arrives as a bool whose ToString() is "True", and lower-casing
					// turns it into "true". The "1" test covers a numeric value; any other
					// non-empty value sets false.
					if((row["IsEnable"].ToString()=="1")||(row["IsEnable"].ToString().ToLower()=="true"))
					{
						model.IsEnable=true;
					}
					else
					{
						model.IsEnable=false;
					}
				}
				if(row["DistributionType"]!=null && row["DistributionType"].ToString()!="")
				{
					// int.Parse works through the text form of the value. This method has no
					// catch, so a parse failure goes to the caller; from GetModel it is logged and
					// turned into null.
					model.DistributionType=int.Parse(row["DistributionType"].ToString());
				}
				if(row["TimeSlotWay"]!=null && row["TimeSlotWay"].ToString()!="")
				{
					model.TimeSlotWay=int.Parse(row["TimeSlotWay"].ToString());
				}
				if(row["BufferTime"]!=null && row["BufferTime"].ToString()!="")
				{
					model.BufferTime=int.Parse(row["BufferTime"].ToString());
				}
				if(row["EffectiveTime"]!=null && row["EffectiveTime"].ToString()!="")
				{
					model.EffectiveTime=int.Parse(row["EffectiveTime"].ToString());
				}
				if(row["NextDayService"]!=null && row["NextDayService"].ToString()!="")
				{
					model.NextDayService=int.Parse(row["NextDayService"].ToString());
				}
				if(row["DayStartTime"]!=null)
				{
					model.DayStartTime=row["DayStartTime"].ToString();
				}
				if(row["DayEndTime"]!=null)
				{
					model.DayEndTime=row["DayEndTime"].ToString();
				}
				if(row["WeekWay"]!=null && row["WeekWay"].ToString()!="")
				{
					model.WeekWay=int.Parse(row["WeekWay"].ToString());
				}
				if(row["PresetWeek"]!=null)
				{
					model.PresetWeek=row["PresetWeek"].ToString();
				}
				if(row["CustomWeek"]!=null)
				{
                    model.CustomWeek = row["CustomWeek"].ToString();
				}
				if(row["DisplayOrder"]!=null && row["DisplayOrder"].ToString()!="")
				{
					model.DisplayOrder=int.Parse(row["DisplayOrder"].ToString());
				}
				if(row["AddTime"]!=null && row["AddTime"].ToString()!="")
				{
					// DateTime.Parse reads text that ToString() produced with the current culture,
					// so both steps depend on the same culture settings.
					model.AddTime=DateTime.Parse(row["AddTime"].ToString());
				}
			}
			return model;
		}

	}
}
