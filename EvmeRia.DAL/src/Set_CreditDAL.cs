/*
 * Reads and writes credit settings in the Set_Credit table, one row per SiteID: insert, update,
 * delete and a single-row read into a Set_CreditModel. Each method builds SQL text with the table
 * prefix from ConfigHelper.GetRDBSConfig(), binds values through a SqlParameter array, and runs it
 * with SQLHelper against the configured connection string. Errors never leave a method: they are
 * written to Log.Error with the SQL text and turned into 0, false or null. Callers must check
 * those return values, because a failure looks the same as a missing row. The class keeps no
 * fields, so its calls can come in any order.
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
	/// 数据访问类:Set_CreditDAL
	/// </summary>
	public class Set_CreditDAL
	{
        /// <summary>
        /// Callers reach every method through this property. The object comes from DALFactory.
        /// Because the class holds no state, any instance gives the same results.
        /// </summary>
        public static Set_CreditDAL Instance
        {
            get { return DALFactory<Set_CreditDAL>.Instance; }
        }

		#region  BasicMethod

		#region  BasicMethod

		/// <summary>
		/// 增加一条数据
		/// </summary>
		public int Add(Set_CreditModel model)
		{
			// Inserts one row from all 25 model properties, including SiteID. None of the shown
			// code generates SiteID or checks it first. It returns the count from
			// SQLHelper.ExecuteNonQuery, or 0 when an exception was logged. A caller therefore
			// treats 0 as failure without knowing the cause.
			StringBuilder strSql=new StringBuilder();
			// The table name is the configured prefix joined to "Set_Credit". For example, a
			// prefix of "ev_" targets ev_Set_Credit, and an empty prefix targets Set_Credit
			// itself. Every method in this class builds the name the same way, so they all hit the
			// same table.
			strSql.Append("insert into "+ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Credit(");
			// The column list and the @ list below are matched by position. A new column must go
			// into both lists at the same place, or values land in the wrong columns.
			strSql.Append("SiteID,AgentsId,PaycreditName,PaycreditPrice,DayMaxPcredits,OrderMaxPcredits,RegisterPaycredits,LoginPaycredits,EmailPcredits,MobilePcredits,MessagesPcredits,OrdersrPcredits,ReviewPcredits,IsEnablepay,RankcreditName,DayMaxRankcredits,Registerrankcredits,Loginrankcredits,EmailRankcredits,MobileRankcredits,MessagesRankcredits,OrderRankcredits,ReviewRankcredits,AddTime,ModTime)");
			strSql.Append(" values (");
			strSql.Append("@SiteID,@AgentsId,@PaycreditName,@PaycreditPrice,@DayMaxPcredits,@OrderMaxPcredits,@RegisterPaycredits,@LoginPaycredits,@EmailPcredits,@MobilePcredits,@MessagesPcredits,@OrdersrPcredits,@ReviewPcredits,@IsEnablepay,@RankcreditName,@DayMaxRankcredits,@Registerrankcredits,@Loginrankcredits,@EmailRankcredits,@MobileRankcredits,@MessagesRankcredits,@OrderRankcredits,@ReviewRankcredits,@AddTime,@ModTime)");
			// This array's order is the contract for the index assignments that follow. For
			// example, @SiteID is [0], @IsEnablepay is [13] and @ModTime is [24]. Inserting a
			// parameter here shifts every later index, so those assignments must move with it.
			SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@PaycreditName", SqlDbType.NVarChar,20),
					new SqlParameter("@PaycreditPrice", SqlDbType.Decimal,5),
					new SqlParameter("@DayMaxPcredits", SqlDbType.Int,4),
					new SqlParameter("@OrderMaxPcredits", SqlDbType.Int,4),
					new SqlParameter("@RegisterPaycredits", SqlDbType.Int,4),
					new SqlParameter("@LoginPaycredits", SqlDbType.Int,4),
					new SqlParameter("@EmailPcredits", SqlDbType.Int,4),
					new SqlParameter("@MobilePcredits", SqlDbType.Int,4),
					new SqlParameter("@MessagesPcredits", SqlDbType.Int,4),
					new SqlParameter("@OrdersrPcredits", SqlDbType.Int,4),
					new SqlParameter("@ReviewPcredits", SqlDbType.Int,4),
					new SqlParameter("@IsEnablepay", SqlDbType.Bit,1),
					new SqlParameter("@RankcreditName", SqlDbType.NVarChar,20),
					new SqlParameter("@DayMaxRankcredits", SqlDbType.Int,4),
					new SqlParameter("@Registerrankcredits", SqlDbType.Int,4),
					new SqlParameter("@Loginrankcredits", SqlDbType.Int,4),
					new SqlParameter("@EmailRankcredits", SqlDbType.Int,4),
					new SqlParameter("@MobileRankcredits", SqlDbType.Int,4),
					new SqlParameter("@MessagesRankcredits", SqlDbType.Int,4),
					new SqlParameter("@OrderRankcredits", SqlDbType.Int,4),
					new SqlParameter("@ReviewRankcredits", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
			// Each slot gets the model property with the same name. Slot 0 carries SiteID here,
			// unlike Update, where SiteID is the last slot.
			parameters[0].Value = model.SiteID;
			parameters[1].Value = model.AgentsId;
			parameters[2].Value = model.PaycreditName;
			parameters[3].Value = model.PaycreditPrice;
			parameters[4].Value = model.DayMaxPcredits;
			parameters[5].Value = model.OrderMaxPcredits;
			parameters[6].Value = model.RegisterPaycredits;
			parameters[7].Value = model.LoginPaycredits;
			parameters[8].Value = model.EmailPcredits;
			parameters[9].Value = model.MobilePcredits;
			parameters[10].Value = model.MessagesPcredits;
			parameters[11].Value = model.OrdersrPcredits;
			parameters[12].Value = model.ReviewPcredits;
			// A bool model value is sent to the Bit parameter as 1 or 0.
			parameters[13].Value = model.IsEnablepay;
			parameters[14].Value = model.RankcreditName;
			parameters[15].Value = model.DayMaxRankcredits;
			parameters[16].Value = model.Registerrankcredits;
			parameters[17].Value = model.Loginrankcredits;
			parameters[18].Value = model.EmailRankcredits;
			parameters[19].Value = model.MobileRankcredits;
			parameters[20].Value = model.MessagesRankcredits;
			parameters[21].Value = model.OrderRankcredits;
			parameters[22].Value = model.ReviewRankcredits;
			// AddTime and ModTime are taken from the model as they are. This method stamps neither
			// time, so the caller decides both.
			parameters[23].Value = model.AddTime;
            parameters[24].Value = model.ModTime;

            // Everything that can fail at run time sits inside this try: the connection, the SQL
            // and the conversion of parameter values.
            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return result;
            }
            catch (Exception ex)
            {
                // The log entry holds the exception and the SQL text with @ placeholders, but not
                // the bound values.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(Set_CreditModel model)
		{
			// Rewrites every column except SiteID, which serves only as the WHERE key. Update
			// therefore cannot move a row to another SiteID. AddTime is overwritten too, so the
			// caller must carry the stored AddTime in the model to keep it.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Credit set ");
			strSql.Append("AgentsId=@AgentsId,");
			strSql.Append("PaycreditName=@PaycreditName,");
			strSql.Append("PaycreditPrice=@PaycreditPrice,");
			strSql.Append("DayMaxPcredits=@DayMaxPcredits,");
			strSql.Append("OrderMaxPcredits=@OrderMaxPcredits,");
			strSql.Append("RegisterPaycredits=@RegisterPaycredits,");
			strSql.Append("LoginPaycredits=@LoginPaycredits,");
			strSql.Append("EmailPcredits=@EmailPcredits,");
			strSql.Append("MobilePcredits=@MobilePcredits,");
			strSql.Append("MessagesPcredits=@MessagesPcredits,");
			strSql.Append("OrdersrPcredits=@OrdersrPcredits,");
			strSql.Append("ReviewPcredits=@ReviewPcredits,");
			strSql.Append("IsEnablepay=@IsEnablepay,");
			strSql.Append("RankcreditName=@RankcreditName,");
			strSql.Append("DayMaxRankcredits=@DayMaxRankcredits,");
			strSql.Append("Registerrankcredits=@Registerrankcredits,");
			strSql.Append("Loginrankcredits=@Loginrankcredits,");
			strSql.Append("EmailRankcredits=@EmailRankcredits,");
			strSql.Append("MobileRankcredits=@MobileRankcredits,");
			strSql.Append("MessagesRankcredits=@MessagesRankcredits,");
			strSql.Append("OrderRankcredits=@OrderRankcredits,");
			strSql.Append("ReviewRankcredits=@ReviewRankcredits,");
			strSql.Append("AddTime=@AddTime,");
			// ModTime is the last SET item and has no trailing comma; the WHERE clause appended
			// next starts with its own space.
			strSql.Append("ModTime=@ModTime");
			// Every row with this SiteID is changed. When none matches, the count is 0 and the
			// method reports false.
			strSql.Append(" where SiteID=@SiteID ");
			// Here @SiteID comes last, so each other parameter sits one index lower than in Add.
			// For example, @AgentsId is [0] here but [1] in Add. Copying index lines between the
			// two methods breaks the mapping.
			SqlParameter[] parameters = {
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@PaycreditName", SqlDbType.NVarChar,20),
					new SqlParameter("@PaycreditPrice", SqlDbType.Decimal,5),
					new SqlParameter("@DayMaxPcredits", SqlDbType.Int,4),
					new SqlParameter("@OrderMaxPcredits", SqlDbType.Int,4),
					new SqlParameter("@RegisterPaycredits", SqlDbType.Int,4),
					new SqlParameter("@LoginPaycredits", SqlDbType.Int,4),
					new SqlParameter("@EmailPcredits", SqlDbType.Int,4),
					new SqlParameter("@MobilePcredits", SqlDbType.Int,4),
					new SqlParameter("@MessagesPcredits", SqlDbType.Int,4),
					new SqlParameter("@OrdersrPcredits", SqlDbType.Int,4),
					new SqlParameter("@ReviewPcredits", SqlDbType.Int,4),
					new SqlParameter("@IsEnablepay", SqlDbType.Bit,1),
					new SqlParameter("@RankcreditName", SqlDbType.NVarChar,20),
					new SqlParameter("@DayMaxRankcredits", SqlDbType.Int,4),
					new SqlParameter("@Registerrankcredits", SqlDbType.Int,4),
					new SqlParameter("@Loginrankcredits", SqlDbType.Int,4),
					new SqlParameter("@EmailRankcredits", SqlDbType.Int,4),
					new SqlParameter("@MobileRankcredits", SqlDbType.Int,4),
					new SqlParameter("@MessagesRankcredits", SqlDbType.Int,4),
					new SqlParameter("@OrderRankcredits", SqlDbType.Int,4),
					new SqlParameter("@ReviewRankcredits", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
			// These slots follow the order of the array above: [0] through [23] are the SET
			// columns and [24] is the WHERE key.
			parameters[0].Value = model.AgentsId;
			parameters[1].Value = model.PaycreditName;
			parameters[2].Value = model.PaycreditPrice;
			parameters[3].Value = model.DayMaxPcredits;
			parameters[4].Value = model.OrderMaxPcredits;
			parameters[5].Value = model.RegisterPaycredits;
			parameters[6].Value = model.LoginPaycredits;
			parameters[7].Value = model.EmailPcredits;
			parameters[8].Value = model.MobilePcredits;
			parameters[9].Value = model.MessagesPcredits;
			parameters[10].Value = model.OrdersrPcredits;
			parameters[11].Value = model.ReviewPcredits;
			parameters[12].Value = model.IsEnablepay;
			parameters[13].Value = model.RankcreditName;
			parameters[14].Value = model.DayMaxRankcredits;
			parameters[15].Value = model.Registerrankcredits;
			parameters[16].Value = model.Loginrankcredits;
			parameters[17].Value = model.EmailRankcredits;
			parameters[18].Value = model.MobileRankcredits;
			parameters[19].Value = model.MessagesRankcredits;
			parameters[20].Value = model.OrderRankcredits;
			parameters[21].Value = model.ReviewRankcredits;
			parameters[22].Value = model.AddTime;
			parameters[23].Value = model.ModTime;
			// SiteID fills the final slot and binds only to the WHERE condition.
			parameters[24].Value = model.SiteID;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // True as soon as at least one row changed. A count of 2, from duplicate SiteIDs,
                // also gives true.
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                // An exception gives the same false as "no matching row". Only the log tells the
                // two apart.
                return false;
            }
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(int SiteID)
		{
			// Removes every row whose SiteID matches. It returns true if at least one row went,
			// and false both for no match and for a logged error.
			StringBuilder strSql=new StringBuilder();
			strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Credit ");
			strSql.Append(" where SiteID=@SiteID ");
			SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
			parameters[0].Value = SiteID;

            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                return false;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Set_CreditModel GetModel(int SiteID)
        {
            // The builder is declared before the try so the catch block can still log whatever SQL
            // text was built.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // top 1 limits the result to a single row. With no ORDER BY, the row picked is up
                // to the server whenever several rows share a SiteID. The embedded line breaks and
                // spaces are only whitespace inside the SQL.
                strSql.Append("select  top 1 SiteID,AgentsId,PaycreditName,PaycreditPrice,DayMaxPcredits,OrderMaxPcredits,RegisterPaycredits,LoginPaycredits\r\n                                            ,EmailPcredits,MobilePcredits,MessagesPcredits,OrdersrPcredits,ReviewPcredits,IsEnablepay,RankcreditName,DayMaxRankcredits\r\n                                            ,Registerrankcredits,Loginrankcredits,EmailRankcredits,MobileRankcredits,MessagesRankcredits,OrderRankcredits\r\n                                            ,ReviewRankcredits,AddTime,ModTime from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Set_Credit ");
                strSql.Append(" where SiteID=@SiteID ");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4)			};
                parameters[0].Value = SiteID;

                // The model is created before the query runs, but it is returned only when a row
                // is found.
                EvmeRia.Core.Set_CreditModel model = new EvmeRia.Core.Set_CreditModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No row gives null, the same value the catch block returns on error.
                if (dt.Rows.Count > 0)
                {
                    // Each column passes a null check and an empty-text check before it is
                    // assigned. A SQL NULL arrives as DBNull, whose ToString() is "", so a NULL
                    // column is skipped and the property keeps the model's default value. The same
                    // pattern repeats for every column below.
                    if (dt.Rows[0]["SiteID"] != null && dt.Rows[0]["SiteID"].ToString() != "")
                    {
                        // The value goes through text and int.Parse rather than a direct cast. If
                        // the text fails to parse, the exception reaches the catch block and the
                        // whole call returns null, not a partly filled model.
                        model.SiteID = int.Parse(dt.Rows[0]["SiteID"].ToString());
                    }
                    if (dt.Rows[0]["AgentsId"] != null && dt.Rows[0]["AgentsId"].ToString() != "")
                    {
                        model.AgentsId = int.Parse(dt.Rows[0]["AgentsId"].ToString());
                    }
                    if (dt.Rows[0]["PaycreditName"] != null && dt.Rows[0]["PaycreditName"].ToString() != "")
                    {
                        // String columns are copied as text. Because of the check above, an empty
                        // string in the database leaves the property at its default, just like
                        // NULL.
                        model.PaycreditName = dt.Rows[0]["PaycreditName"].ToString();
                    }
                    if (dt.Rows[0]["PaycreditPrice"] != null && dt.Rows[0]["PaycreditPrice"].ToString() != "")
                    {
                        // ToString() and decimal.Parse both use the current culture, so the round
                        // trip reads the same decimal separator it wrote.
                        model.PaycreditPrice = decimal.Parse(dt.Rows[0]["PaycreditPrice"].ToString());
                    }
                    if (dt.Rows[0]["DayMaxPcredits"] != null && dt.Rows[0]["DayMaxPcredits"].ToString() != "")
                    {
                        model.DayMaxPcredits = int.Parse(dt.Rows[0]["DayMaxPcredits"].ToString());
                    }
                    if (dt.Rows[0]["OrderMaxPcredits"] != null && dt.Rows[0]["OrderMaxPcredits"].ToString() != "")
                    {
                        model.OrderMaxPcredits = int.Parse(dt.Rows[0]["OrderMaxPcredits"].ToString());
                    }
                    if (dt.Rows[0]["RegisterPaycredits"] != null && dt.Rows[0]["RegisterPaycredits"].ToString() != "")
                    {
                        model.RegisterPaycredits = int.Parse(dt.Rows[0]["RegisterPaycredits"].ToString());
                    }
                    if (dt.Rows[0]["LoginPaycredits"] != null && dt.Rows[0]["LoginPaycredits"].ToString() != "")
                    {
                        model.LoginPaycredits = int.Parse(dt.Rows[0]["LoginPaycredits"].ToString());
                    }
                    if (dt.Rows[0]["EmailPcredits"] != null && dt.Rows[0]["EmailPcredits"].ToString() != "")
                    {
                        model.EmailPcredits = int.Parse(dt.Rows[0]["EmailPcredits"].ToString());
                    }
                    if (dt.Rows[0]["MobilePcredits"] != null && dt.Rows[0]["MobilePcredits"].ToString() != "")
                    {
                        model.MobilePcredits = int.Parse(dt.Rows[0]["MobilePcredits"].ToString());
                    }
                    if (dt.Rows[0]["MessagesPcredits"] != null && dt.Rows[0]["MessagesPcredits"].ToString() != "")
                    {
                        model.MessagesPcredits = int.Parse(dt.Rows[0]["MessagesPcredits"].ToString());
                    }
                    if (dt.Rows[0]["OrdersrPcredits"] != null && dt.Rows[0]["OrdersrPcredits"].ToString() != "")
                    {
                        model.OrdersrPcredits = int.Parse(dt.Rows[0]["OrdersrPcredits"].ToString());
                    }
                    if (dt.Rows[0]["ReviewPcredits"] != null && dt.Rows[0]["ReviewPcredits"].ToString() != "")
                    {
                        model.ReviewPcredits = int.Parse(dt.Rows[0]["ReviewPcredits"].ToString());
                    }
                    // The bit column's text is checked separately because it is not a number to
                    // parse. For example, a bool column gives "True", which matches after
                    // ToLower(), and a column read as a number gives "1". Any other non-empty text
                    // sets false.
                    if (dt.Rows[0]["IsEnablepay"] != null && dt.Rows[0]["IsEnablepay"].ToString() != "")
                    {
                        if ((dt.Rows[0]["IsEnablepay"].ToString() == "1") || (dt.Rows[0]["IsEnablepay"].ToString().ToLower() == "true"))
                        {
                            model.IsEnablepay = true;
                        }
                        else
                        {
                            model.IsEnablepay = false;
                        }
                    }
                    // The second name column follows the same text rule as PaycreditName above.
                    if (dt.Rows[0]["RankcreditName"] != null && dt.Rows[0]["RankcreditName"].ToString() != "")
                    {
                        model.RankcreditName = dt.Rows[0]["RankcreditName"].ToString();
                    }
                    if (dt.Rows[0]["DayMaxRankcredits"] != null && dt.Rows[0]["DayMaxRankcredits"].ToString() != "")
                    {
                        model.DayMaxRankcredits = int.Parse(dt.Rows[0]["DayMaxRankcredits"].ToString());
                    }
                    if (dt.Rows[0]["Registerrankcredits"] != null && dt.Rows[0]["Registerrankcredits"].ToString() != "")
                    {
                        model.Registerrankcredits = int.Parse(dt.Rows[0]["Registerrankcredits"].ToString());
                    }
                    if (dt.Rows[0]["Loginrankcredits"] != null && dt.Rows[0]["Loginrankcredits"].ToString() != "")
                    {
                        model.Loginrankcredits = int.Parse(dt.Rows[0]["Loginrankcredits"].ToString());
                    }
                    if (dt.Rows[0]["EmailRankcredits"] != null && dt.Rows[0]["EmailRankcredits"].ToString() != "")
                    {
                        model.EmailRankcredits = int.Parse(dt.Rows[0]["EmailRankcredits"].ToString());
                    }
                    if (dt.Rows[0]["MobileRankcredits"] != null && dt.Rows[0]["MobileRankcredits"].ToString() != "")
                    {
                        model.MobileRankcredits = int.Parse(dt.Rows[0]["MobileRankcredits"].ToString());
                    }
                    if (dt.Rows[0]["MessagesRankcredits"] != null && dt.Rows[0]["MessagesRankcredits"].ToString() != "")
                    {
                        model.MessagesRankcredits = int.Parse(dt.Rows[0]["MessagesRankcredits"].ToString());
                    }
                    if (dt.Rows[0]["OrderRankcredits"] != null && dt.Rows[0]["OrderRankcredits"].ToString() != "")
                    {
                        model.OrderRankcredits = int.Parse(dt.Rows[0]["OrderRankcredits"].ToString());
                    }
                    if (dt.Rows[0]["ReviewRankcredits"] != null && dt.Rows[0]["ReviewRankcredits"].ToString() != "")
                    {
                        model.ReviewRankcredits = int.Parse(dt.Rows[0]["ReviewRankcredits"].ToString());
                    }
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        // Like the decimal case, the date is formatted and parsed in the same
                        // culture. If the text cannot be read back, the exception sends the method
                        // to the catch block and null.
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }

                    // Only the first row is read; the top 1 in the query means there is no other
                    // row.
                    return model;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with the SQL text and gives null: connection errors,
                // unknown column names in dt.Rows[0][...], and parse errors alike. A caller cannot
                // tell this apart from "not found".
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }
        }	
		#endregion  BasicMethod
		#endregion  BasicMethod
	}
}
