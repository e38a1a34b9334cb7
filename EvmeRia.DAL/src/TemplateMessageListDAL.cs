/*
 * Reads and writes rows of the TemplateMessageList table using parameterized SQL text run through
 * SQLHelper against the configured connection string. The table's name is the configured prefix
 * plus TemplateMessageList. Add, Update and Delete turn the helper's result into their return
 * value. GetModel copies one row into a TemplateMessageListModel, and GetTemplateMessageList
 * returns a joined DataTable as it comes back. Each method catches its own exceptions, logs them
 * with the SQL text built so far, and returns 0, false or null instead of throwing, so callers
 * must check those values.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
namespace EvmeRia.DAL
{
	/// <summary>
	/// 数据访问类:TemplateMessageList
	/// </summary>
	public class TemplateMessageListDAL
	{
        /// <summary>
        /// Returns whatever DALFactory supplies for this type; the property itself holds no state.
        /// </summary>
        public static TemplateMessageListDAL Instance
        {
            get { return DALFactory<TemplateMessageListDAL>.Instance; }
        }

        #region 

        /// <summary>
		/// 增加一条数据
		/// </summary>
        public int Add(EvmeRia.Core.TemplateMessageListModel model)
		{
			StringBuilder strSql=new StringBuilder();
			// Only the table name is concatenated into the text; every column value goes in as a
			// parameter.
			strSql.Append( "insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageList(" );
			strSql.Append("ShortID,Cid,CName,TempNo,Name,ISActive)");
			strSql.Append(" values (");
            strSql.Append("@ShortID,@Cid,@CName,@TempNo,@Name,@ISActive)");
			strSql.Append(";select @@IDENTITY");
			// Sizes follow the column types, tinyint for Cid and smallint for TempNo, so a model
			// Cid above 255 or a TempNo above 32767 fails when the command runs and ends up in the
			// catch below.
			SqlParameter[] parameters = {
					new SqlParameter("@ShortID", SqlDbType.NVarChar,50),
					new SqlParameter("@Cid", SqlDbType.TinyInt,1),
					new SqlParameter("@CName", SqlDbType.NVarChar,50),
					new SqlParameter("@TempNo", SqlDbType.SmallInt,2),
					new SqlParameter("@Name", SqlDbType.NVarChar,50),
                    new SqlParameter("@ISActive",SqlDbType.Bit,1)
                    };
			// Each value is set by array index, so it must stay in the same position as its
			// parameter declared above.
			parameters[0].Value = model.ShortID;
			parameters[1].Value = model.Cid;
			parameters[2].Value = model.CName;
			parameters[3].Value = model.TempNo;
			parameters[4].Value = model.Name;
            parameters[5].Value = model.ISActive;

			try
			{
				// The helper's result is returned unchanged; a caught exception also yields 0, so
				// a 0 result can mean an error.
				int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
				return result;
			}
			catch (Exception ex)
			{
				AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
				return 0;
			}
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
        public bool Update(EvmeRia.Core.TemplateMessageListModel model)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageList set " );
			strSql.Append("ShortID=@ShortID,");
			strSql.Append("Cid=@Cid,");
			strSql.Append("CName=@CName,");
			strSql.Append("TempNo=@TempNo,");
			strSql.Append("Name=@Name,");
            strSql.Append("ISActive=@ISActive");
			// Only the row whose ID equals model.ID is touched, and every listed column is
			// overwritten from the model.
			strSql.Append(" where ID=@ID");
			SqlParameter[] parameters={
					new SqlParameter("@ShortID", SqlDbType.NVarChar,50),
					new SqlParameter("@Cid", SqlDbType.TinyInt,1),
					new SqlParameter("@CName", SqlDbType.NVarChar,50),
					new SqlParameter("@TempNo", SqlDbType.SmallInt,2),
					new SqlParameter("@Name", SqlDbType.NVarChar,50),
					new SqlParameter("@ISActive", SqlDbType.Bit,1),
					new SqlParameter("@ID", SqlDbType.Int,4)};
			parameters[0].Value = model.ShortID;
			parameters[1].Value = model.Cid;
			parameters[2].Value = model.CName;
			parameters[3].Value = model.TempNo;
			parameters[4].Value = model.Name;
			parameters[5].Value = model.ISActive;
			parameters[6].Value = model.ID;

			try
			{
				int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
				// True means at least one row matched the ID; an unknown ID and a caught exception
				// both give false.
				if(result>0)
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
				AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
				return false;
			}
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int ID, int SiteId)
		{
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageList ");
			// Both ID and SiteId must match, so an ID that belongs to another site deletes nothing
			// and returns false.
			strSql.Append(" where ID=@ID AND SiteId=@SiteId" );
			SqlParameter[] parameters = {
                    new SqlParameter("@ID", SqlDbType.Int,4),
                    new SqlParameter("@SiteId", SqlDbType.Int,4)
            };
			parameters[0].Value = ID;
			parameters[1].Value = SiteId;

			try
			{
				int result=SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text,strSql.ToString(),parameters);
				if(result>0)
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
				AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
				return false;
			}
		}


		/// <summary>
		/// 得到一个对象实体
		/// </summary>
        public EvmeRia.Core.TemplateMessageListModel GetModel(int ID)
		{
			
			StringBuilder strSql=new StringBuilder();
			try
			{
				strSql.Append("select  top 1 ID,ShortID,Cid,CName,TempNo,Name,ISActive from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "TemplateMessageList ");
				strSql.Append(" where ID=@ID" );
				SqlParameter[] parameters = {
						new SqlParameter("@ID", SqlDbType.Int,4)
			};
				parameters[0].Value = ID;


                EvmeRia.Core.TemplateMessageListModel model=new EvmeRia.Core.TemplateMessageListModel();
				// TOP 1 with an ID filter yields at most one row; zero rows returns null, the same
				// result as an exception.
				DataTable dt=SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text, strSql.ToString(), parameters);
				if(dt.Rows.Count>0)
				{

					// A NULL column arrives as DBNull, whose ToString is empty, so this check
					// skips it and the model keeps its default for that field; each column below
					// follows the same pattern.
					if(dt.Rows[0]["ID"]!=null && dt.Rows[0]["ID"].ToString()!="")
					{
						model.ID=int.Parse(dt.Rows[0]["ID"].ToString());
					}
					if(dt.Rows[0]["ShortID"]!=null && dt.Rows[0]["ShortID"].ToString()!="")
					{
						model.ShortID=dt.Rows[0]["ShortID"].ToString();
					}

					if(dt.Rows[0]["Cid"]!=null && dt.Rows[0]["Cid"].ToString()!="")
					{
						model.Cid=int.Parse(dt.Rows[0]["Cid"].ToString());
					}
					if(dt.Rows[0]["CName"]!=null && dt.Rows[0]["CName"].ToString()!="")
					{
						model.CName=dt.Rows[0]["CName"].ToString();
					}
					if(dt.Rows[0]["TempNo"]!=null && dt.Rows[0]["TempNo"].ToString()!="")
					{
						model.TempNo=int.Parse(dt.Rows[0]["TempNo"].ToString());
					}
					if(dt.Rows[0]["Name"]!=null && dt.Rows[0]["Name"].ToString()!="")
					{
						model.Name=dt.Rows[0]["Name"].ToString();
					}
					if(dt.Rows[0]["ISActive"]!=null && dt.Rows[0]["ISActive"].ToString()!="")
					{
						// "1" or any casing of "true" sets true (a bit value read into a DataTable
						// prints as "True"); any other non-empty text, such as "False", sets
						// false.
						if((dt.Rows[0]["ISActive"].ToString()=="1")||(dt.Rows[0]["ISActive"].ToString().ToLower()=="true"))
						{
							model.ISActive=true;
						}
						else
						{
							model.ISActive=false;
						}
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
				AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
				return null;
			}
		}


        public DataTable GetTemplateMessageList(int siteid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // siteid is an int, so concatenating it into the text cannot inject SQL.
                strSql.Append(string.Format("select  top 10  mset.SendDistr,mset.SendBuyer,mset.SendSeller, list.ID,mset.ShortID,Cid,CName,TempNo,Name,ISActive from {0}TemplateMessageList list left join {0}TemplateMessageSet mset on list.ID=mset.ListID where mset.SiteID=" + siteid, ConfigHelper.GetRDBSConfig().RDBSTablePre));
                EvmeRia.Core.TemplateMessageListModel model = new EvmeRia.Core.TemplateMessageListModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
                // The table is passed back as the helper returned it; null signals a logged
                // exception.
                return dt;
            }
            catch (Exception ex)
            {
                AooFu.Tools.Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }

		#endregion 
	}
}
