/*
 * Stores and reads order refund records in SQL Server tables that are split by site. Each method
 * builds a table name from a configured prefix and a table number that GeneralRoute derives from
 * the site id, then runs a parameterized statement on the order connection string. Add, Update and
 * Delete turn the affected-row count into a bool, and they log and swallow any exception, so false
 * covers both "no row matched" and "the command failed". GetModel reads one row by refund code and
 * site id and maps it, field by field, to an OrderRefundsModel, or returns null. Add alone puts a
 * value derived from ApplyTime's year in front of the table name; the other three methods build
 * the name without that part.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
using ALRITRA.ClassLibrary;
namespace EvmeRia.DAL
{
	/// <summary>
	/// 数据访问类:OrderRefunds
	/// </summary>
	public class OrderRefundsDAL
	{
        /// <summary>
        /// Callers reach the class through DALFactory here, and the public constructor also allows
        /// direct creation. The class keeps no fields, so any instance behaves the same.
        /// </summary>
        public static OrderRefundsDAL Instance
        {
            get
            {
                return DALFactory<OrderRefundsDAL>.Instance;
            }
        }
		public OrderRefundsDAL()
		{}
		#region  BasicMethod

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(EvmeRia.Core.OrderRefundsModel model)
		{
			StringBuilder strSql=new StringBuilder();
            // The target is {2}{0}OrderRefunds{1}: the GetKu result for ApplyTime's year, then the
            // configured table prefix, then the site's table number. For example, with prefix P
            // and table number 3 for the site, the table part reads POrderRefunds3. ApplyTime must
            // be set before Add is called, because its year chooses the leading part.
            strSql.AppendFormat("insert into {2}{0}OrderRefunds{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID),ConfigHelper.GetKu(model.ApplyTime.Year));
			// The column list must match the values list below position for position. The
			// parameters themselves are bound by name, so the array order only has to agree with
			// the index assignments that follow.
			strSql.Append("RefundCode,AgentsId,SiteID,Osn,state,ApplyTime,PayMoney,RefundMoney,RefundSN,RefundSystemName,RefundFriendname,RefundTime,PaySN,PaySystemName,PayFriendName)");
			strSql.Append(" values (");
			strSql.Append("@RefundCode,@AgentsId,@SiteID,@Osn,@state,@ApplyTime,@PayMoney,@RefundMoney,@RefundSN,@RefundSystemName,@RefundFriendname,@RefundTime,@PaySN,@PaySystemName,@PayFriendName)");
			SqlParameter[] parameters = {
					new SqlParameter("@RefundCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Osn", SqlDbType.NVarChar,30),
					new SqlParameter("@state", SqlDbType.TinyInt,1),
					new SqlParameter("@ApplyTime", SqlDbType.DateTime),
					new SqlParameter("@PayMoney", SqlDbType.Decimal,9),
					new SqlParameter("@RefundMoney", SqlDbType.Decimal,9),
					new SqlParameter("@RefundSN", SqlDbType.NVarChar,30),
					new SqlParameter("@RefundSystemName", SqlDbType.NVarChar,20),
					new SqlParameter("@RefundFriendname", SqlDbType.NVarChar,30),
					new SqlParameter("@RefundTime", SqlDbType.DateTime),
					new SqlParameter("@PaySN", SqlDbType.NVarChar,30),
					new SqlParameter("@PaySystemName", SqlDbType.NVarChar,20),
					new SqlParameter("@PayFriendName", SqlDbType.NVarChar,30)};
			// Each index refers to a position in the array above. Reordering the array without
			// also reordering these assignments would put values into the wrong parameters.
			parameters[0].Value = model.RefundCode;
			parameters[1].Value = model.AgentsId;
			parameters[2].Value = model.SiteID;
			parameters[3].Value = model.Osn;
			parameters[4].Value = model.state;
			parameters[5].Value = model.ApplyTime;
			parameters[6].Value = model.PayMoney;
			parameters[7].Value = model.RefundMoney;
			parameters[8].Value = model.RefundSN;
			parameters[9].Value = model.RefundSystemName;
			parameters[10].Value = model.RefundFriendname;
			parameters[11].Value = model.RefundTime;
			parameters[12].Value = model.PaySN;
			parameters[13].Value = model.PaySystemName;
			parameters[14].Value = model.PayFriendName;

            int rows;
            try
            {
                // Writes always go to OrderConnectString; the site id selects only the table, not
                // the connection.
                rows = SQLHelper.ExecuteNonQuery(EvmeRia.Core.ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                // One inserted row gives rows = 1 and returns true; zero rows returns false.
                if (rows > 0)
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
                // The exception is logged together with the SQL text, which holds placeholders
                // rather than parameter values, and is then swallowed. A caller therefore sees
                // false both here and when no row was written.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(EvmeRia.Core.OrderRefundsModel model)
		{
			StringBuilder strSql=new StringBuilder();
            // This name has no year-based leading part; it is only the prefix, OrderRefunds and
            // the site's table number.
            strSql.AppendFormat("update {0}OrderRefunds{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(model.SiteID));
			strSql.Append("AgentsId=@AgentsId,");
			strSql.Append("SiteID=@SiteID,");
			strSql.Append("Osn=@Osn,");
			strSql.Append("state=@state,");
			strSql.Append("ApplyTime=@ApplyTime,");
			strSql.Append("PayMoney=@PayMoney,");
			strSql.Append("RefundMoney=@RefundMoney,");
			strSql.Append("RefundSN=@RefundSN,");
			strSql.Append("RefundSystemName=@RefundSystemName,");
			strSql.Append("RefundFriendname=@RefundFriendname,");
			strSql.Append("RefundTime=@RefundTime,");
			strSql.Append("PaySN=@PaySN,");
			strSql.Append("PaySystemName=@PaySystemName,");
			strSql.Append("PayFriendName=@PayFriendName");
            // RefundCode and SiteID together select the row here; SiteID also picks the table and
            // is written back as a column value.
            strSql.Append(" where RefundCode=@RefundCode AND SiteID=@SiteID ");
			// RefundCode appears only in the WHERE clause and is never assigned. An existing
			// refund code cannot be changed through this method.
			SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Osn", SqlDbType.NVarChar,30),
					new SqlParameter("@state", SqlDbType.TinyInt,1),
					new SqlParameter("@ApplyTime", SqlDbType.DateTime),
					new SqlParameter("@PayMoney", SqlDbType.Decimal,9),
					new SqlParameter("@RefundMoney", SqlDbType.Decimal,9),
					new SqlParameter("@RefundSN", SqlDbType.NVarChar,30),
					new SqlParameter("@RefundSystemName", SqlDbType.NVarChar,20),
					new SqlParameter("@RefundFriendname", SqlDbType.NVarChar,30),
					new SqlParameter("@RefundTime", SqlDbType.DateTime),
					new SqlParameter("@PaySN", SqlDbType.NVarChar,30),
					new SqlParameter("@PaySystemName", SqlDbType.NVarChar,20),
					new SqlParameter("@PayFriendName", SqlDbType.NVarChar,30),
					new SqlParameter("@RefundCode", SqlDbType.NVarChar,30)};
			// These indexes follow this array's own order, which differs from Add's, so they
			// cannot be copied between the two methods.
			parameters[0].Value = model.AgentsId;
			parameters[1].Value = model.SiteID;
			parameters[2].Value = model.Osn;
			parameters[3].Value = model.state;
			parameters[4].Value = model.ApplyTime;
			parameters[5].Value = model.PayMoney;
			parameters[6].Value = model.RefundMoney;
			parameters[7].Value = model.RefundSN;
			parameters[8].Value = model.RefundSystemName;
			parameters[9].Value = model.RefundFriendname;
			parameters[10].Value = model.RefundTime;
			parameters[11].Value = model.PaySN;
			parameters[12].Value = model.PaySystemName;
			parameters[13].Value = model.PayFriendName;
			parameters[14].Value = model.RefundCode;

            // True means at least one row matched both the code and the site. A missing row
            // returns false without raising an exception.
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(EvmeRia.Core.ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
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
		/// 删除一条数据
		/// </summary>
		public bool Delete(string RefundCode,int SiteID)
		{
			
			StringBuilder strSql=new StringBuilder();
            // The site id chooses both the table and the row filter, in the same way as Update and
            // GetModel, so all three address the same row. A wrong SiteID finds nothing and the
            // method returns false.
            strSql.AppendFormat("delete from {0}OrderRefunds{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
			strSql.Append(" where RefundCode=@RefundCode AND SiteID=@SiteID");
			SqlParameter[] parameters = {
					new SqlParameter("@RefundCode", SqlDbType.NVarChar,30),
			        new SqlParameter("@SiteID", SqlDbType.Int,4)};
			parameters[0].Value = RefundCode;
            parameters[1].Value = SiteID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(EvmeRia.Core.ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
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
		/// 得到一个对象实体
		/// </summary>
		public EvmeRia.Core.OrderRefundsModel GetModel(string RefundCode,int SiteID)
		{
			
			StringBuilder strSql=new StringBuilder();
			// top 1 keeps only the first match if the code and site pair is not unique in the
			// table.
			strSql.AppendFormat(@"select  top 1 RefundCode,AgentsId,SiteID,Osn,state,ApplyTime,PayMoney,RefundMoney,RefundSN,RefundSystemName,RefundFriendname,RefundTime,PaySN
                                ,PaySystemName,PayFriendName from {0}OrderRefunds{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
			strSql.Append(" where RefundCode=@RefundCode AND SiteID=@SiteID");
			SqlParameter[] parameters = {
					new SqlParameter("@RefundCode", SqlDbType.NVarChar,30),
			        new SqlParameter("@SiteID", SqlDbType.Int,4)};
			parameters[0].Value = RefundCode;
            parameters[1].Value = SiteID;


            EvmeRia.Core.OrderRefundsModel model = new EvmeRia.Core.OrderRefundsModel();
            // Unlike the write methods, this call has no try/catch, so SQL or connection errors
            // propagate to the caller.
            DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().OrderConnectString, CommandType.Text, strSql.ToString(), parameters);
            // An empty result means no refund exists for this code and site, and the method then
            // returns null rather than an empty model.
            if (ds.Tables[0].Rows.Count > 0)
			{
                // A database NULL arrives as DBNull, whose ToString is empty. These checks
                // therefore skip NULL columns, and the model keeps its default value for that
                // property.
                if (ds.Tables[0].Rows[0]["RefundCode"] != null && ds.Tables[0].Rows[0]["RefundCode"].ToString() != "")
				{
                    model.RefundCode =ds.Tables[0].Rows[0]["RefundCode"].ToString();
				}
                if (ds.Tables[0].Rows[0]["AgentsId"] != null && ds.Tables[0].Rows[0]["AgentsId"].ToString() != "")
				{
                    model.AgentsId = int.Parse(ds.Tables[0].Rows[0]["AgentsId"].ToString());
				}
                if (ds.Tables[0].Rows[0]["SiteID"] != null && ds.Tables[0].Rows[0]["SiteID"].ToString() != "")
				{
                    model.SiteID = int.Parse(ds.Tables[0].Rows[0]["SiteID"].ToString());
				}
                if (ds.Tables[0].Rows[0]["Osn"] != null && ds.Tables[0].Rows[0]["Osn"].ToString() != "")
				{
                    model.Osn =ds.Tables[0].Rows[0]["Osn"].ToString();
				}
                if (ds.Tables[0].Rows[0]["state"] != null && ds.Tables[0].Rows[0]["state"].ToString() != "")
				{
                    // state is sent and read as a tinyint, so its text is a value from 0 to 255
                    // and always fits int.
                    model.state = int.Parse(ds.Tables[0].Rows[0]["state"].ToString());
				}
                if (ds.Tables[0].Rows[0]["ApplyTime"] != null && ds.Tables[0].Rows[0]["ApplyTime"].ToString() != "")
				{
                    // Dates and decimals make a round trip through text. ToString and Parse both
                    // use the current culture, so the text produced here parses back within the
                    // same thread.
                    model.ApplyTime = DateTime.Parse(ds.Tables[0].Rows[0]["ApplyTime"].ToString());
				}
                if (ds.Tables[0].Rows[0]["PayMoney"] != null && ds.Tables[0].Rows[0]["PayMoney"].ToString() != "")
				{
                    model.PayMoney = decimal.Parse(ds.Tables[0].Rows[0]["PayMoney"].ToString());
				}
                if (ds.Tables[0].Rows[0]["RefundMoney"] != null && ds.Tables[0].Rows[0]["RefundMoney"].ToString() != "")
				{
                    model.RefundMoney = decimal.Parse(ds.Tables[0].Rows[0]["RefundMoney"].ToString());
				}
                if (ds.Tables[0].Rows[0]["RefundSN"] != null && ds.Tables[0].Rows[0]["RefundSN"].ToString() != "")
				{
                    model.RefundSN =ds.Tables[0].Rows[0]["RefundSN"].ToString();
				}
                if (ds.Tables[0].Rows[0]["RefundSystemName"] != null && ds.Tables[0].Rows[0]["RefundSystemName"].ToString() != "")
				{
                    model.RefundSystemName =ds.Tables[0].Rows[0]["RefundSystemName"].ToString();
				}
                if (ds.Tables[0].Rows[0]["RefundFriendname"] != null && ds.Tables[0].Rows[0]["RefundFriendname"].ToString() != "")
				{
                    model.RefundFriendname =ds.Tables[0].Rows[0]["RefundFriendname"].ToString();
				}
                if (ds.Tables[0].Rows[0]["RefundTime"] != null && ds.Tables[0].Rows[0]["RefundTime"].ToString() != "")
				{
                    model.RefundTime = DateTime.Parse(ds.Tables[0].Rows[0]["RefundTime"].ToString());
				}
                if (ds.Tables[0].Rows[0]["PaySN"] != null && ds.Tables[0].Rows[0]["PaySN"].ToString() != "")
				{
                    model.PaySN =ds.Tables[0].Rows[0]["PaySN"].ToString();
				}
                if (ds.Tables[0].Rows[0]["PaySystemName"] != null && ds.Tables[0].Rows[0]["PaySystemName"].ToString() != "")
				{
                    model.PaySystemName =ds.Tables[0].Rows[0]["PaySystemName"].ToString();
				}
                if (ds.Tables[0].Rows[0]["PayFriendName"] != null && ds.Tables[0].Rows[0]["PayFriendName"].ToString() != "")
				{
                    model.PayFriendName =ds.Tables[0].Rows[0]["PayFriendName"].ToString();
				}

				return model;
			}
			else
			{
				return null;
			}
		}

		#endregion  BasicMethod
	}
}
