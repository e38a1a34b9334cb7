/*
 * Reads, inserts, updates and deletes rows of the ExpressDetail table, whose name takes the
 * configured table prefix; rows are picked by template id (Eid), site id and send type. The read
 * methods build parameterized SQL, run it through SQLHelper on the configured connection string,
 * and map rows with DataRowToModel or DataRowToSomeModel; on an exception they log the SQL text
 * and return null. The ...Trans methods run no SQL themselves: they only fill CommandText and
 * Parameters of a SqlCommand supplied by the caller, which must clear the parameters first and
 * execute the command inside its own transaction. TransDelete is such a caller. In one transaction
 * it deletes area rows, then the detail row, then counts the detail rows left for the template and
 * removes the parent Express row when none remain.
 */
using System;
using System.Data;
using System.Text;
using EvmeRia.Core;
using System.Data.SqlClient;
using System.Collections.Generic;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:ExpressDetailDAL
    /// </summary>
    public class ExpressDetailDAL
    {
        /// <summary>
        /// Returns the object held by DALFactory; the class has no fields, so every call behaves
        /// the same whichever instance is used.
        /// </summary>
        public static ExpressDetailDAL Instance
        {
            get { return DALFactory<ExpressDetailDAL>.Instance; }
        }

        #region  BasicMethod

        /// <summary>
        /// 获取物流信息
        /// </summary>
        /// <param name="Eid"></param>
        /// <param name="SendTyle"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public ExpressDetailModel GetModel(int Eid, int SendTyle, int SiteID)
        {
            // Declared outside the try so the catch block can log whatever SQL text was built
            // before the failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only the table prefix from config is spliced into the text with AppendFormat;
                // all key values go through parameters. "top 1" limits the result to a single row
                // for the three-part key.
                strSql.AppendFormat("select top 1 Eid,SiteId,AgentsId,SendTyle,FistCount,FirstMoney,SecondCount,SecondMoney,UniteMoney,AddTime,ModTime from {0}ExpressDetail ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID ");
                
                // SendTyle is bound as TinyInt, so the send type must fit the range 0–255.
                SqlParameter[] parameters = {
					new SqlParameter("@Eid", SqlDbType.Int,4),
					new SqlParameter("@SendTyle", SqlDbType.TinyInt,1),
                    new SqlParameter("@SiteID",SqlDbType.Int,4)
			};
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = SiteID;

                ExpressDetailModel model = new ExpressDetailModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // An empty result gives null, the same value the catch returns, so callers cannot
                // tell "no such row" from a failed query.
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
                // The logged text holds the placeholders such as @Eid, not the bound values.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;

            }
        }
        /// <summary>
        /// 获取模板信息
        /// </summary>
        /// <param name="Eid"></param>
        /// <param name="SendTyle"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public ExpressDetailModel GetSendModel(int Eid, int SendTyle, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Joins detail rows (a) to Express (b) on eid, adding b's Title, EStyle and
                // IsActive and a correlated count of ExpressArea rows with the same Eid and
                // SendTyle, named areacount. A detail row with no matching Express row yields no
                // result, so the method returns null.
                strSql.AppendFormat("select top 1 a.Eid,b.Title,a.SendTyle,b.EStyle,a.FistCount,a.FirstMoney,a.SecondCount,a.SecondMoney,b.IsActive,(select count(*) from {0}ExpressArea c where a.Eid=c.Eid and a.SendTyle=c.SendTyle) as areacount from {0}ExpressDetail a,{0}Express b", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where a.Eid=@Eid and a.SendTyle=@SendTyle and a.SiteID=@SiteID and a.eid=b.eid");

                SqlParameter[] parameters = {
					new SqlParameter("@Eid", SqlDbType.Int,4),
					new SqlParameter("@SendTyle", SqlDbType.TinyInt,1),
                    new SqlParameter("@SiteID",SqlDbType.Int,4)
			    };
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = SiteID;

                ExpressDetailModel model = new ExpressDetailModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // This needs DataRowToSomeModel because the row lacks SiteId, AgentsId,
                    // UniteMoney, AddTime and ModTime; DataRowToModel reads those by name, and a
                    // DataRow indexer throws ArgumentException for a column it does not have.
                    return DataRowToSomeModel(ds.Tables[0].Rows[0]);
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
        /// 根据模板id与站点ID获取物流信息集合
        /// </summary>
        /// <param name="Eid"></param>
        /// <returns></returns>
        public List<ExpressDetailModel> GetModelList(int Eid,int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Rows come back ordered by SendTyle ascending, so the list follows send-type
                // order.
                strSql.AppendFormat("select Eid,SiteId,AgentsId,SendTyle,FistCount,FirstMoney,SecondCount,SecondMoney,UniteMoney,AddTime,ModTime from {0}ExpressDetail ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Eid=@Eid  and SiteID=@SiteID order by SendTyle asc");

                SqlParameter[] parameters = {
					new SqlParameter("@Eid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID",SqlDbType.Int,4)
			    };
                parameters[0].Value = Eid;
                parameters[1].Value = SiteID;

                List<ExpressDetailModel> list = new List<ExpressDetailModel>();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // When no rows match, the method returns null rather than an empty list, so
                // callers must check for null before iterating.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        ExpressDetailModel model = new ExpressDetailModel();
                        model = DataRowToModel(row);
                        list.Add(model);
                    }
                    return list;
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
        /// This overload runs no query and builds no list. It loads cmd with a count(*) of detail
        /// rows for one template and site, and the caller runs it with ExecuteScalar. TransDelete
        /// uses it after its deletes to decide whether the parent Express row must go too.
        /// </summary>
        public void GetModelList(ref SqlCommand cmd, int Eid,int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select count(*) from {0}ExpressDetail ",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Eid=@Eid  and SiteID=@SiteID");

                SqlParameter[] parameters = {
					new SqlParameter("@Eid", SqlDbType.Int,4),
                    new SqlParameter("@SiteID",SqlDbType.Int,4)
			    };
                parameters[0].Value = Eid;
                parameters[1].Value = SiteID;

                cmd.CommandText = strSql.ToString();
                // AddRange appends to the existing collection; without a prior Parameters.Clear a
                // reused command would hold @Eid and @SiteID twice.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and nothing tells the caller that cmd was
                // not prepared.
                Log.Error(ex, "strSql=" + strSql.ToString());


            }
        }

        /// <summary>
        /// 根据数据实体类、获取实体信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public ExpressDetailModel DataRowToModel(DataRow row)
        {
            // A null row yields a model with default values, not null. Each column is copied only
            // when its text is non-empty; DBNull.Value.ToString() returns "", so database NULLs
            // leave the property at its default.
            ExpressDetailModel model = new ExpressDetailModel();
            if (row != null)
            {
                if (row["Eid"] != null && row["Eid"].ToString() != "")
                {
                    model.Eid = int.Parse(row["Eid"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SendTyle"] != null && row["SendTyle"].ToString() != "")
                {
                    // The tinyint column arrives as a byte; going through ToString and int.Parse
                    // widens it to int.
                    model.SendTyle = int.Parse(row["SendTyle"].ToString());
                }
                if (row["FistCount"] != null && row["FistCount"].ToString() != "")
                {
                    model.FistCount = int.Parse(row["FistCount"].ToString());
                }
                if (row["FirstMoney"] != null && row["FirstMoney"].ToString() != "")
                {
                    // Money columns round-trip through text; ToString and decimal.Parse both use
                    // the current culture, so the value survives, e.g. 12.50 stays 12.50.
                    model.FirstMoney = decimal.Parse(row["FirstMoney"].ToString());
                }
                if (row["SecondCount"] != null && row["SecondCount"].ToString() != "")
                {
                    model.SecondCount = int.Parse(row["SecondCount"].ToString());
                }
                if (row["SecondMoney"] != null && row["SecondMoney"].ToString() != "")
                {
                    model.SecondMoney = decimal.Parse(row["SecondMoney"].ToString());
                }
                if (row["UniteMoney"] != null && row["UniteMoney"].ToString() != "")
                {
                    model.UniteMoney = decimal.Parse(row["UniteMoney"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // Dates round-trip through the current culture's text form, in the same way as
                    // the money columns.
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
        /// 根据数据实体类、获取实体信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public ExpressDetailModel DataRowToSomeModel(DataRow row)
        {
            // Maps the column set selected by GetSendModel. It also fills the display fields
            // SendName and EStyleName through GetName, and reads IsActive as a boolean flag.
            ExpressDetailModel model = new ExpressDetailModel();
            if (row != null)
            {
                if (row["Eid"] != null && row["Eid"].ToString() != "")
                {
                    model.Eid = int.Parse(row["Eid"].ToString());
                }
                if (row["SendTyle"] != null && row["SendTyle"].ToString() != "")
                {
                    model.SendTyle = int.Parse(row["SendTyle"].ToString());
                    // Type 2 selects the send-type label table in GetName; a SendTyle of 3, for
                    // example, picks case 3 of that table.
                    model.SendName = GetName(model.SendTyle, 2);
                }
                if (row["FistCount"] != null && row["FistCount"].ToString() != "")
                {
                    model.FistCount = int.Parse(row["FistCount"].ToString());
                }
                if (row["FirstMoney"] != null && row["FirstMoney"].ToString() != "")
                {
                    model.FirstMoney = decimal.Parse(row["FirstMoney"].ToString());
                }
                if (row["SecondCount"] != null && row["SecondCount"].ToString() != "")
                {
                    model.SecondCount = int.Parse(row["SecondCount"].ToString());
                }
                if (row["SecondMoney"] != null && row["SecondMoney"].ToString() != "")
                {
                    model.SecondMoney = decimal.Parse(row["SecondMoney"].ToString());
                }
                // Title is only null-checked, so a database NULL title becomes an empty string
                // rather than staying at its default.
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["EStyle"] != null && row["EStyle"].ToString() != "")
                {
                    model.EStyle = int.Parse(row["EStyle"].ToString());
                    // Type 1 selects the charge-style label table; an EStyle of 2 gives the label
                    // for case 2 of that table.
                    model.EStyleName = GetName(model.EStyle, 1);
                }
                if (row["areacount"] != null && row["areacount"].ToString() != "")
                {
                    // areacount comes from count(*), which is never NULL, so a send type with no
                    // area rows gets 0.
                    model.AreaCount = int.Parse(row["areacount"].ToString());
                }
                if (row["IsActive"] != null && row["IsActive"].ToString() != "")
                {
                    // A bit column reads back as a bool whose text is "True", and lowering it
                    // matches "true"; the "1" branch covers a column read as a number. Any other
                    // non-empty text sets false.
                    if ((row["IsActive"].ToString() == "1") || (row["IsActive"].ToString().ToLower() == "true"))
                    {
                        model.IsActive = true;
                    }
                    else
                    {
                        model.IsActive = false;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// Turns a numeric code into display text. With type 1, codes 1–3 map to charge-basis
        /// labels; with type 2, codes 1–6 map to delivery-method labels. Any other code under a
        /// known type gets the "other" label, and any other type returns an empty string. For
        /// example, GetName(2, 1) gives the case-2 charge label, while GetName(2, 3) returns "".
        /// </summary>
        public string GetName(int style,int type)
        {
            string chargeText = "";
            if (type == 1)
            {
                switch (style)
                {
                    case 1:
                        chargeText = "按件数";
                        break;
                    case 2:
                        chargeText = "按重量";
                        break;
                    case 3:
                        chargeText = "按体积";
                        break;
                    default:
                        chargeText = "其他";
                        break;
                }
            }

            // The two blocks are separate ifs, but type cannot equal both 1 and 2, so at most one
            // of them assigns chargeText.
            if (type == 2)
            {
                switch (style)
                {
                    case 1:
                        chargeText = "货到付款";
                        break;
                    case 2:
                        chargeText = "普通快递";
                        break;
                    case 3:
                        chargeText = "EMS";
                        break;
                    case 4:
                        chargeText = "顺丰";
                        break;
                    case 5:
                        chargeText = "平邮";
                        break;
                    case 6:
                        chargeText = "全国平邮";
                        break;
                    default:
                        chargeText = "其他";
                        break;
                }
            }
            return chargeText;
        }
        #endregion  BasicMethod

        #region  ExtensionMethod

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, ExpressDetailModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}ExpressDetail(",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("Eid,SiteId,AgentsId,SendTyle,FistCount,FirstMoney,SecondCount,SecondMoney,UniteMoney,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@Eid,@SiteId,@AgentsId,@SendTyle,@FistCount,@FirstMoney,@SecondCount,@SecondMoney,@UniteMoney,@AddTime,@ModTime)");
                // The appended "select @@IDENTITY" returns the last identity value made in the
                // session when the command runs with ExecuteScalar; ExecuteNonQuery discards it.
                strSql.Append(";select @@IDENTITY");

                SqlParameter[] parameters = {
					new SqlParameter("@Eid", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SendTyle", SqlDbType.TinyInt,1),
					new SqlParameter("@FistCount", SqlDbType.Int,4),
					new SqlParameter("@FirstMoney", SqlDbType.Decimal,9),
					new SqlParameter("@SecondCount", SqlDbType.Int,4),
					new SqlParameter("@SecondMoney", SqlDbType.Decimal,9),
					new SqlParameter("@UniteMoney", SqlDbType.Decimal,9),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                // Values are assigned by array index, so any change to the parameter array order
                // above must be mirrored here.
                parameters[0].Value = model.Eid;
                parameters[1].Value = model.SiteId;
                parameters[2].Value = model.AgentsId;
                parameters[3].Value = model.SendTyle;
                parameters[4].Value = model.FistCount;
                parameters[5].Value = model.FirstMoney;
                parameters[6].Value = model.SecondCount;
                parameters[7].Value = model.SecondMoney;
                parameters[8].Value = model.UniteMoney;
                parameters[9].Value = model.AddTime;
                parameters[10].Value = model.ModTime;

                cmd.CommandText = strSql.ToString();
                // The command is only prepared here; the caller must clear the parameters
                // beforehand and execute the command inside its own transaction.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, ExpressDetailModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Only the pricing columns and ModTime change. Eid, SendTyle and SiteId serve as
                // the key, and AgentsId and AddTime keep their stored values.
                strSql.AppendFormat("update {0}ExpressDetail set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("FistCount=@FistCount,");
                strSql.Append("FirstMoney=@FirstMoney,");
                strSql.Append("SecondCount=@SecondCount,");
                strSql.Append("SecondMoney=@SecondMoney,");
                strSql.Append("UniteMoney=@UniteMoney,");
				strSql.Append("ModTime=@ModTime");
                // If no row matches the key, zero rows are updated and no error is raised.
                strSql.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteId=@SiteId");

                // SqlClient binds parameters by name, so this array's order need not follow the
                // SQL text. The index assignments below must still follow this array.
                SqlParameter[] parameters = {
				    new SqlParameter("@SiteId", SqlDbType.Int,4),
				    new SqlParameter("@FistCount", SqlDbType.Int,4),
					new SqlParameter("@FirstMoney", SqlDbType.Decimal,9),
					new SqlParameter("@SecondCount", SqlDbType.Int,4),
					new SqlParameter("@SecondMoney", SqlDbType.Decimal,9),
					new SqlParameter("@UniteMoney", SqlDbType.Decimal,9),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@Eid", SqlDbType.Int,4),
				    new SqlParameter("@SendTyle", SqlDbType.TinyInt,1)};
                
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.FistCount;
                parameters[2].Value = model.FirstMoney;
                parameters[3].Value = model.SecondCount;
                parameters[4].Value = model.SecondMoney;
                parameters[5].Value = model.UniteMoney;
                parameters[6].Value = model.ModTime;
                parameters[7].Value = model.Eid;
                parameters[8].Value = model.SendTyle;
               
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
       
        /// <summary>
        /// 删除一条特定数据
        /// </summary>
        public void DeleteDetailTrans(ref SqlCommand cmd, int SiteID,int Eid,int SendStyle)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Removes the single detail row for one site, template and send type; its area
                // rows are deleted separately by ExpressAreaDAL within TransDelete.
                strSql.AppendFormat("delete from {0}ExpressDetail ",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Eid=@Eid and SiteID=@SiteID and SendTyle=@SendTyle");
                SqlParameter[] parameters = {
					        new SqlParameter("@Eid", SqlDbType.Int,4),
                            new SqlParameter("@SiteID",SqlDbType.Int,4),
                            new SqlParameter("@SendTyle",SqlDbType.Int,4)
                        };
                parameters[0].Value = Eid;
                parameters[1].Value = SiteID;
                // The parameters arrive as SiteID, Eid, SendStyle, unlike GetModel's order of Eid,
                // SendTyle, SiteID, so callers passing positional arguments must follow this
                // signature.
                parameters[2].Value = SendStyle;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }
        #endregion  ExtensionMethod

        /// <summary>
        /// 删除配送方式
        /// </summary>
        /// <returns></returns>
        public int TransDelete(int SiteID, int Eid,int SendStyle)
        {
            // The result is 1 once the commit succeeds and -10 when any step throws; an exception
            // inside the try block is logged rather than rethrown.
            int iResult = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // Every statement below runs on the same connection under this one transaction, so
                // the area, detail and parent deletes either all commit or all roll back.
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                // SqlClient requires the command's Transaction to be set when its connection has a
                // pending local transaction; without it, the execute calls throw.
                cmd.Connection = conn; cmd.Transaction = trans;
                try
                {
                    object result = null;
                    //地区
                    cmd.Parameters.Clear();
                    // Area rows for the same site, template and send type are deleted first, then
                    // the detail row, and each step reuses the one command after clearing its
                    // parameters.
                    ExpressAreaDAL.Instance.DeleteAreaTrans(ref cmd, SiteID, Eid, SendStyle);
                    // ExecuteNonQuery returns the affected-row count as an int; a count of 0 still
                    // has non-empty text, so deleting nothing continues to the next step.
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback(); trans = null;
                        iResult = -6;
                    }
                    //配送方式
                    cmd.Parameters.Clear();
                    Instance.DeleteDetailTrans(ref cmd, SiteID, Eid, SendStyle);
                    result = cmd.ExecuteNonQuery();
                    if (result == null || result.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback(); trans = null;
                        iResult = -6;
                    }
                    //如果为0  配送方式为空 同时删除主表 
                    cmd.Parameters.Clear();
                    // Reuses the counting overload of GetModelList to see how many send types the
                    // template still has for this site, after the delete above within the same
                    // transaction.
                    Instance.GetModelList(ref cmd, Eid, SiteID);
                    result = cmd.ExecuteScalar();
                    // A count of 0 means the template has no send types left, so the parent
                    // Express row is deleted too. For example, with send types 2 and 3, deleting 2
                    // leaves a count of 1 and keeps the parent, and deleting 3 afterwards leaves 0
                    // and removes it.
                    if (int.Parse(result.ToString()) == 0)
                    { 
                        //主表
                        cmd.Parameters.Clear();
                        ExpressDAL.Instance.DeleteExpressTrans(ref cmd, SiteID, Eid);
                        result = cmd.ExecuteNonQuery();
                        if (result == null || result.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback(); trans = null;
                            iResult = -6;
                        }
                    }
                    // trans is set to null after the commit so the finally block does not try to
                    // roll back a committed transaction.
                    trans.Commit(); trans = null;
                    iResult = 1;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    iResult = -10;
                }
                finally
                {
                    // A non-null trans here means the commit was not reached, so the pending
                    // deletes are undone before the connection closes.
                    if (trans != null)
                    {
                        trans.Rollback(); trans = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            return iResult;
        }
    }
}
