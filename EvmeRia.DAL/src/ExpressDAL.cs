/*
 * Reads and writes shipping-fee templates in the Express table and works out a shipping charge for
 * an order. Each table name is the configured prefix plus a base name, and every query uses
 * SqlParameter values. The single-statement writers (UpdateNotMorenTrans, UpdateMorenTrans,
 * AddTrans, UpdateTrans, DeleteExpressTrans) only load SQL and parameters into a caller's
 * SqlCommand. The Trans* methods open one connection and transaction and run those builders in
 * order on one reused command, together with ExpressDetailDAL builders. GetExpressMponey reads
 * template and detail rows for a product, prefers an ExpressAreaModel from ExpressAreaDAL for the
 * destination, and returns the lowest computed fee.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using EvmeRia.Core;
using AooFu.Tools;

#endregion


namespace EvmeRia.DAL
{
    /// <summary>
    /// Has no fields, so each call builds its own SQL and connection and keeps no state between
    /// calls.
    /// </summary>
    public class ExpressDAL
    {
        /// <summary>
        /// Returns whatever DALFactory&lt;ExpressDAL&gt;.Instance supplies; the transaction methods
        /// call their command builders through this property rather than through this.
        /// </summary>
        public static ExpressDAL Instance
        {
            get { return DALFactory<ExpressDAL>.Instance; }
        }
        /// <summary>
        /// Loads one template by Eid within SiteID and returns null both when no row matches and
        /// when any exception is thrown, so callers cannot tell a missing row from a database
        /// failure.
        /// </summary>
        public ExpressModel GetModel(int Eid, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // RDBSTablePre is put straight into the SQL text because a table name cannot be a
                // parameter; Eid and SiteID go in as parameters.
                strSql.AppendFormat("select  top 1 Eid,SiteId,AgentsId,Title,EStyle,IsLimit,IsManFree,MinFreePrice,IsActive,AddTime,ModTime from {0}Express ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Eid=@Eid and SiteID=@SiteID");
                SqlParameter[] parameters ={
					new SqlParameter("@Eid", SqlDbType.Int,4),
			new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = Eid;
                parameters[1].Value = SiteID;
                ExpressModel model = new ExpressModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                // "top 1" means at most one row comes back, so only the first row is ever mapped.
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
                // The failing SQL text is logged before null is returned.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }
        /// <summary>
        /// Maps a row with every Express column onto a new ExpressModel; a null row gives an
        /// ExpressModel with default property values rather than null.
        /// </summary>
        public ExpressModel DataRowToModel(DataRow row)
        {
            ExpressModel model = new ExpressModel();
            if (row != null)
            {
                // A database NULL comes back as DBNull, whose ToString() is "", so the "" test is
                // what skips NULL columns and leaves the model default; the != null test alone
                // would not catch them.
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
                // Title has no "" check, so a NULL title becomes an empty string rather than
                // staying unset.
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                if (row["EStyle"] != null && row["EStyle"].ToString() != "")
                {
                    model.EStyle = int.Parse(row["EStyle"].ToString());
                }
                if (row["IsLimit"] != null && row["IsLimit"].ToString() != "")
                {
                    // A bit column arrives as a bool whose ToString() is "True", which the
                    // case-insensitive "true" test accepts; "1" covers integer columns, and any
                    // other non-empty text gives false.
                    if ((row["IsLimit"].ToString() == "1") || (row["IsLimit"].ToString().ToLower() == "true"))
                    {
                        model.IsLimit = true;
                    }
                    else
                    {
                        model.IsLimit = false;
                    }
                }
                if (row["IsManFree"] != null && row["IsManFree"].ToString() != "")
                {
                    if ((row["IsManFree"].ToString() == "1") || (row["IsManFree"].ToString().ToLower() == "true"))
                    {
                        model.IsManFree = true;
                    }
                    else
                    {
                        model.IsManFree = false;
                    }
                }
                if (row["MinFreePrice"] != null && row["MinFreePrice"].ToString() != "")
                {
                    // decimal.Parse and DateTime.Parse use the current culture, so values are
                    // turned into text and read back under the same culture settings.
                    model.MinFreePrice = decimal.Parse(row["MinFreePrice"].ToString());
                }
                if (row["IsActive"] != null && row["IsActive"].ToString() != "")
                {
                    if ((row["IsActive"].ToString() == "1") || (row["IsActive"].ToString().ToLower() == "true"))
                    {
                        model.IsActive = true;
                    }
                    else
                    {
                        model.IsActive = false;
                    }
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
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
        /// Returns every template row for SiteID as a raw DataTable, which may be empty; on any
        /// exception it logs the SQL and returns null.
        /// </summary>
        public DataTable GetList(int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select Eid,SiteId,AgentsId,Title,EStyle,IsLimit,IsManFree,MinFreePrice,IsActive,AddTime,ModTime ");
                strSql.AppendFormat(" FROM {0}Express ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where  SiteID=@SiteID");
                SqlParameter[] parameters ={
				new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = SiteID;
                return SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters).Tables[0];


            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }
        /// <summary>
        /// Loads cmd with an UPDATE that clears IsActive on every active template of SiteID, but
        /// does not run it; the caller executes it inside its own transaction.
        /// </summary>
        public void UpdateNotMorenTrans(ref SqlCommand cmd, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Express set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("IsActive=0");
                strSql.Append(" where  SiteID=@SiteID and IsActive=1");
                SqlParameter[] parameters ={
						 new SqlParameter("@SiteID", SqlDbType.Int,4)
					 };
                parameters[0].Value = SiteID;
                cmd.CommandText = strSql.ToString();
                // AddRange appends to whatever parameters cmd already holds, so callers clear
                // cmd.Parameters first; a second @SiteID would make execution fail.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                // An exception is only logged, so cmd may be left with old or partial SQL and the
                // caller's next Execute call decides what happens.
                Log.Error(ex, "strSql=" + strSql.ToString());

            }



        }
        /// <summary>
        /// Loads cmd with an UPDATE that sets IsActive on the one template matching both SiteID and
        /// Eid; it is meant to run after UpdateNotMorenTrans so that at most one template of the
        /// site is active.
        /// </summary>
        public void UpdateMorenTrans(ref SqlCommand cmd, int SiteID, int Eid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Express set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("IsActive=1");
                strSql.Append(" where  SiteID=@SiteID and Eid=@Eid");
                SqlParameter[] parameters ={
						 new SqlParameter("@SiteID", SqlDbType.Int,4),
						  new SqlParameter("@Eid", SqlDbType.Int,4)
					 };
                parameters[0].Value = SiteID;
                parameters[1].Value = Eid;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());

            }



        }
        /// <summary>
        /// Makes Eid the only active template of SiteID in one transaction: first clear every
        /// active flag, then set the chosen one. Returns 1 after commit and -10 when an exception
        /// is caught and logged.
        /// </summary>
        public int TransUpdateMoren(int SiteID, int Eid)
        {
            int reint = 0;

            //--------------------------启动sql事务-------------------------
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                // The command below is bound to this transaction, so both UPDATEs commit or roll
                // back together.
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand sqlcmd = conn.CreateCommand();
                sqlcmd.Connection = conn;
                sqlcmd.Transaction = trans;
                try
                {
                    object result = null;

                    // The same command object is reused for each statement, so its parameters are
                    // cleared before each builder appends its own.
                    sqlcmd.Parameters.Clear();
                    // Clearing runs before setting; in the other order the chosen row would be
                    // cleared again.
                    Instance.UpdateNotMorenTrans(ref sqlcmd, SiteID);
                    result = sqlcmd.ExecuteNonQuery();
                    if ((result == null) || (result.ToString().Trim().Length <= 0))
                    {
                        trans.Rollback();
                        trans = null;
                        reint = -6;

                    }
                    else
                    {
                        sqlcmd.Parameters.Clear();
                        Instance.UpdateMorenTrans(ref sqlcmd, SiteID, Eid);
                        result = sqlcmd.ExecuteNonQuery();
                        if ((result == null) || (result.ToString().Trim().Length <= 0))
                        {
                            trans.Rollback();
                            trans = null;
                            reint = -6;

                        }
                    }

                    // Commit happens even when the second UPDATE matched no row, which leaves the
                    // site with no active template.
                    trans.Commit();
                    trans = null;
                    reint = 1;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    // Any exception, including a failed open or SQL error, ends with -10 and
                    // leaves the transaction to the finally block.
                    reint = -10;
                }
                finally
                {
                    // trans is set to null right after Commit or Rollback, so a non-null value
                    // here means neither ran and the work is rolled back.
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
            return reint;

        }
        /// <summary>
        /// Inserts a template and its detail rows in one transaction. If the new template is
        /// active, every other active template of the site is cleared first. Returns 1 after commit
        /// or -10 after a logged exception.
        /// </summary>
        public int TransAdd(ExpressModel emodel, List<ExpressDetailModel> dmodellist)
        {
            int result = 0;

            //--------------------------启动sql事务-------------------------
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand sqlcmd = conn.CreateCommand();
                sqlcmd.Connection = conn;
                sqlcmd.Transaction = trans;
                try
                {
                    object result1 = null;
                    // Clearing runs before the INSERT, so the new row, inserted with IsActive set,
                    // is not itself cleared.
                    if (emodel.IsActive == true)
                    {
                        sqlcmd.Parameters.Clear();
                        Instance.UpdateNotMorenTrans(ref sqlcmd, emodel.SiteId);
                        result1 = sqlcmd.ExecuteNonQuery();
                        if ((result1 == null) || (result1.ToString().Trim().Length <= 0))
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;

                        }
                    }
                    sqlcmd.Parameters.Clear();
                    Instance.AddTrans(ref sqlcmd, emodel);
                    // ExecuteScalar is used because AddTrans appends "select @@IDENTITY", so
                    // result1 holds the new Eid.
                    result1 = sqlcmd.ExecuteScalar();
                    if ((result1 == null) || (result1.ToString().Trim().Length <= 0))
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;

                    }
                    else
                    {
                        // @@IDENTITY comes back as a numeric value, so Convert.ToInt32 turns it
                        // into the int Eid set on every detail; emodel.Eid itself is not updated.
                        dmodellist.ForEach(x => x.Eid = Convert.ToInt32(result1));
                        foreach (ExpressDetailModel model in dmodellist)
                        {
                            sqlcmd.Parameters.Clear();
                            // Each detail insert reuses the command, so parameters are cleared
                            // first and ExpressDetailDAL.AddTrans loads that detail's INSERT.
                            ExpressDetailDAL.Instance.AddTrans(ref sqlcmd, model);
                            result1 = sqlcmd.ExecuteNonQuery();
                            if ((result1 == null) || (result1.ToString().Trim().Length <= 0))
                            {
                                trans.Rollback();
                                trans = null;
                                result = -6;

                            }
                        }
                    }
                    trans.Commit();
                    trans = null;
                    result = 1;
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
            return result;
        }
        public void AddTrans(ref SqlCommand cmd, ExpressModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}Express(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("SiteId,AgentsId,Title,EStyle,IsLimit,IsManFree,MinFreePrice,IsActive,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@SiteId,@AgentsId,@Title,@EStyle,@IsLimit,@IsManFree,@MinFreePrice,@IsActive,@AddTime,@ModTime)");
                // @@IDENTITY returns the last identity made on this connection in any scope, so a
                // trigger that inserts elsewhere would change the value read back.
                strSql.Append(";select @@IDENTITY");
                SqlParameter[] parameters ={
						new SqlParameter("@SiteId", SqlDbType.Int,4),
						new SqlParameter("@AgentsId", SqlDbType.Int,4),
						new SqlParameter("@Title", SqlDbType.NVarChar,30),
						new SqlParameter("@EStyle", SqlDbType.TinyInt,1),
						new SqlParameter("@IsLimit", SqlDbType.Bit,1),
						new SqlParameter("@IsManFree", SqlDbType.Bit,1),
						new SqlParameter("@MinFreePrice", SqlDbType.Decimal,9),
						new SqlParameter("@IsActive", SqlDbType.Bit,1),
						new SqlParameter("@AddTime", SqlDbType.DateTime),
						new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.AgentsId;
                // The NVarChar size of 30 makes ADO.NET send at most the first 30 characters of
                // Title.
                parameters[2].Value = model.Title;
                parameters[3].Value = model.EStyle;
                parameters[4].Value = model.IsLimit;
                parameters[5].Value = model.IsManFree;
                parameters[6].Value = model.MinFreePrice;
                parameters[7].Value = model.IsActive;
                parameters[8].Value = model.AddTime;
                parameters[9].Value = model.ModTime;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());

            }



        }
        /// <summary>
        /// Updates a template and adds or updates its details in one transaction, clearing other
        /// active templates first when emodel.IsActive is set. Returns 1 after commit or -10 after
        /// a logged exception.
        /// </summary>
        public int TransUpdate(ExpressModel emodel, List<ExpressDetailModel> dmodellist)
        {
            int result = 0;

            //--------------------------启动sql事务-------------------------
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();
                SqlTransaction trans = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand sqlcmd = conn.CreateCommand();
                sqlcmd.Connection = conn;
                sqlcmd.Transaction = trans;
                try
                {
                    object result1 = null;
                    // Clearing runs before UpdateTrans, so when emodel is active its own row is
                    // cleared and then set again by the UPDATE.
                    if (emodel.IsActive == true)
                    {
                        sqlcmd.Parameters.Clear();
                        Instance.UpdateNotMorenTrans(ref sqlcmd, emodel.SiteId);
                        result1 = sqlcmd.ExecuteNonQuery();
                        if ((result1 == null) || (result1.ToString().Trim().Length <= 0))
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;

                        }
                    }
                    sqlcmd.Parameters.Clear();
                    // ExecuteNonQuery returns the number of affected rows; an Eid/SiteId pair that
                    // matches nothing gives 0 and the details are still written.
                    Instance.UpdateTrans(ref sqlcmd, emodel);
                    result1 = sqlcmd.ExecuteNonQuery();
                    if ((result1 == null) || (result1.ToString().Trim().Length <= 0))
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;

                    }
                    else
                    {
                        foreach (ExpressDetailModel model in dmodellist)
                        {
                            sqlcmd.Parameters.Clear();
                            // A detail whose Eid is 0 is treated as new: it takes emodel.Eid and
                            // is inserted. Any other detail is passed to
                            // ExpressDetailDAL.UpdateTrans.
                            if (model.Eid == 0)
                            {
                                model.Eid = emodel.Eid;
                                ExpressDetailDAL.Instance.AddTrans(ref sqlcmd, model);
                            }
                            else
                            {

                                ExpressDetailDAL.Instance.UpdateTrans(ref sqlcmd, model);
                            }
                            result1 = sqlcmd.ExecuteNonQuery();
                            if ((result1 == null) || (result1.ToString().Trim().Length <= 0))
                            {
                                trans.Rollback();
                                trans = null;
                                result = -6;

                            }
                        }
                    }
                    trans.Commit();
                    trans = null;
                    result = 1;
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
            return result;
        }
        /// <summary>
        /// Loads cmd with an UPDATE of the editable columns of the row matching Eid and SiteId;
        /// AgentsId and AddTime are left unchanged.
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, ExpressModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}Express set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("Title=@Title,");
                strSql.Append("EStyle=@EStyle,");
                strSql.Append("IsLimit=@IsLimit,");
                strSql.Append("IsManFree=@IsManFree,");
                strSql.Append("MinFreePrice=@MinFreePrice,");
                strSql.Append("IsActive=@IsActive,");
                strSql.Append("ModTime=@ModTime");
                // Parameters are matched by name, so their order in the array does not have to
                // follow the SQL text.
                strSql.Append(" where Eid=@Eid and SiteId=@SiteId");
                SqlParameter[] parameters ={
						new SqlParameter("@SiteId", SqlDbType.Int,4),
						new SqlParameter("@Title", SqlDbType.NVarChar,30),
						new SqlParameter("@EStyle", SqlDbType.TinyInt,1),
						new SqlParameter("@IsLimit", SqlDbType.Bit,1),
						new SqlParameter("@IsManFree", SqlDbType.Bit,1),
						new SqlParameter("@MinFreePrice", SqlDbType.Decimal,9),
						new SqlParameter("@IsActive", SqlDbType.Bit,1),
						new SqlParameter("@ModTime", SqlDbType.DateTime),
						new SqlParameter("@Eid", SqlDbType.Int,4)};
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.Title;
                parameters[2].Value = model.EStyle;
                parameters[3].Value = model.IsLimit;
                parameters[4].Value = model.IsManFree;
                parameters[5].Value = model.MinFreePrice;
                parameters[6].Value = model.IsActive;
                parameters[7].Value = model.ModTime;
                parameters[8].Value = model.Eid;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());

            }



        }
        /// <summary>
        /// Loads cmd with a DELETE of the template matching Eid and SiteID; it does not run it and
        /// does not touch ExpressDetail rows.
        /// </summary>
        public void DeleteExpressTrans(ref SqlCommand cmd, int SiteID, int Eid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {

                strSql.AppendFormat("delete from {0}Express ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where Eid=@Eid and  SiteID=@SiteID ");
                SqlParameter[] parameters ={
						    new SqlParameter("@Eid", SqlDbType.Int,4),
                           new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value =  Eid;
                parameters[1].Value = SiteID;
                cmd.CommandText = strSql.ToString(); 
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());

            }


        }
        /// <summary>
        /// Returns the shipping fee for one product sent to AreaCode, from the order total, weight,
        /// volume and item count. When ExpressStyle is 0, every detail row of the product's
        /// templates is read. Otherwise only the first row whose SendTyle equals ExpressStyle is
        /// read. It returns 0 when nothing matches or when an exception is logged. IsXs is only
        /// ever set to true, so the caller sets its starting value.
        /// </summary>
        public decimal GetExpressMponey(int SiteID, string ProductCode, string AreaCode, decimal AllMoney, decimal AllWight, decimal AllVolumn, int AllNum, int ExpressStyle,ref bool IsXs)
        {
            StringBuilder strSql = new StringBuilder();
            decimal Mymoney = 0;
            decimal minMymoney = 0;
            try
            {
                DataSet ds = null;
                SqlParameter[] parameters;
                // ExpressStyle 0 reads every detail row of every template linked to the product,
                // so the loop below can pick the cheapest one.
                if (ExpressStyle==0)
                {
                    strSql.AppendFormat("select a.Eid, a.EStyle,a.IsLimit,a.IsManFree,a.MinFreePrice,b.FistCount,b.FirstMoney,b.SecondCount,b.SecondMoney from {0}Express a,{0}ExpressDetail b ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    // The Products table name also gets a suffix from
                    // GeneralRoute.GetTableNumBySiteId, so the lookup reads that site's products
                    // table.
                    strSql.AppendFormat(" where a.Eid in(select Eid from {0}Products{1} where ProductCode=@ProductCode and SiteID=@SiteID) and a.SiteID=@SiteID and a.Eid=b.Eid", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                    parameters = new SqlParameter[] {  
				      new SqlParameter("@SiteID", SqlDbType.Int,4),
                      new SqlParameter("@ProductCode",SqlDbType.NVarChar,30)
                    };
                    parameters[0].Value = SiteID;
                    parameters[1].Value = ProductCode;
                    ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                }
                else
                {
                    // "top 1" with no ORDER BY returns whichever matching row the server gives
                    // first.
                    strSql.AppendFormat("select top 1 a.Eid, a.EStyle,a.IsLimit,a.IsManFree,a.MinFreePrice,b.FistCount,b.FirstMoney,b.SecondCount,b.SecondMoney from {0}Express a,{0}ExpressDetail b ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    strSql.AppendFormat(" where a.Eid in(select Eid from {0}Products{1} where ProductCode=@ProductCode and SiteID=@SiteID) and a.SiteID=@SiteID and a.Eid=b.Eid and b.SendTyle=@SendTyle", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                    parameters = new SqlParameter[] {  
				      new SqlParameter("@SiteID", SqlDbType.Int,4),
                      new SqlParameter("@ProductCode",SqlDbType.NVarChar,30),
				      new SqlParameter("@SendTyle", SqlDbType.TinyInt,1)
                      
                    };
                    parameters[0].Value = SiteID;
                    parameters[1].Value = ProductCode;
                    parameters[2].Value = ExpressStyle;
                    ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

                }

                // Logs the SQL and the key inputs on every call, not only on failure.
                Log.Info("630行 GetExpressMponey() strSql=" + strSql.ToString() + ",siteid=" + SiteID + ",ProductCode=" + ProductCode + ",SendTyle=" + ExpressStyle);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //目的地指定运费模板
                    ExpressAreaModel areamodel = ExpressAreaDAL.Instance.GetModelbyArea(TypeHelper.ObjectToInt(ds.Tables[0].Rows[0]["Eid"]), ExpressStyle, SiteID, AreaCode);
                    // The area override is looked up with the Eid of the first row only. When that
                    // template's IsLimit is false and no area override exists, IsXs is set and the
                    // fee stays 0.
                    if ((ds.Tables[0].Rows[0]["IsLimit"].ToString() == "False") && areamodel == null)
                    {
                        IsXs = true;

                    }
                    else if (areamodel != null)
                    {
                        // Free shipping applies when the area override allows it and AllMoney is
                        // at least MinFreeMoney; the equal case counts as free.
                        if ((areamodel.IsManFree == true) && (AllMoney >= areamodel.MinFreeMoney))
                        {
                            Mymoney = 0;
                        }
                        else
                        {
                            // EStyle 1 charges by item count: FirstMoney covers the first
                            // FistCount items and each started block of SecondCount extra items
                            // adds SecondMoney. For example, AllNum 5, FistCount 1, SecondCount 2,
                            // FirstMoney 10 and SecondMoney 4 give ceil(4/2)=2 blocks, so
                            // 10+2*4=18.
                            if ((areamodel.EStyle == 1))
                            {
                                if ((AllNum > areamodel.FistCount))
                                {
                                    Mymoney = areamodel.FirstMoney;
                                    // A SecondCount of 0 makes the double division infinite, so
                                    // Convert.ToInt32 throws, the catch logs it, and the fee
                                    // returned is whatever minMymoney held.
                                    int X = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(AllNum - areamodel.FistCount) / Convert.ToDouble(areamodel.SecondCount)));
                                    Mymoney += X * areamodel.SecondMoney;

                                }
                                else
                                {
                                    Mymoney = areamodel.FirstMoney;
                                }
                            }
                            else if ((areamodel.EStyle == 2))
                            {
                                // EStyle 2 uses the same first-plus-blocks rule on AllWight and
                                // EStyle 3 uses it on AllVolumn; a part-block is rounded up by
                                // Math.Ceiling.
                                if ((AllWight > areamodel.FistCount))
                                {
                                    Mymoney = areamodel.FirstMoney;
                                    int X = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Convert.ToDouble(AllWight - areamodel.FistCount)) / areamodel.SecondCount));
                                    Mymoney += X * areamodel.SecondMoney;

                                }
                                else
                                {
                                    Mymoney = areamodel.FirstMoney;
                                }
                            }
                            else if ((areamodel.EStyle == 3))
                            {
                                if ((AllVolumn > areamodel.FistCount))
                                {
                                    Mymoney = areamodel.FirstMoney;
                                    int X = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Convert.ToDouble(AllVolumn - areamodel.FistCount)) / areamodel.SecondCount));
                                    Mymoney += X * areamodel.SecondMoney;

                                }
                                else
                                {
                                    Mymoney = areamodel.FirstMoney;
                                }
                            }
                        }
                        // With an area override only one fee is computed, so it is the result.
                        minMymoney = Mymoney;
                    }
                    else
                    {
                        // Without an override, each detail row is priced with the same rules and
                        // the lowest fee is kept. With ExpressStyle other than 0 there is at most
                        // one row.
                        int i = 0;
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // This test compares against the exact text "True" that a bit column
                            // gives as a bool, unlike DataRowToModel, which also accepts "1".
                            if ((row["IsManFree"].ToString() == "True") && (AllMoney >= TypeHelper.ObjectToDecimal(row["MinFreePrice"])))
                            {
                                Mymoney = 0;
                            }
                            else
                            {
                                // A row whose EStyle is not 1, 2 or 3 leaves Mymoney at the value
                                // from the previous row, or 0 on the first row, and that value
                                // still takes part in the minimum.
                                if ((TypeHelper.ObjectToInt(row["EStyle"]) == 1))
                                {
                                    if ((AllNum > TypeHelper.ObjectToInt(row["FistCount"])))
                                    {
                                        Mymoney = TypeHelper.ObjectToDecimal(row["FirstMoney"]);
                                        int X = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(AllNum - TypeHelper.ObjectToInt(row["FistCount"])) / Convert.ToDouble(TypeHelper.ObjectToInt(row["SecondCount"]))));
                                        Mymoney += X * TypeHelper.ObjectToDecimal(row["SecondMoney"]);

                                    }
                                    else
                                    {
                                        Mymoney = TypeHelper.ObjectToDecimal(row["FirstMoney"]);
                                    }
                                }
                                else if ((TypeHelper.ObjectToInt(row["EStyle"]) == 2))
                                {
                                    if ((AllWight > TypeHelper.ObjectToInt(row["FistCount"])))
                                    {
                                        Mymoney = TypeHelper.ObjectToDecimal(row["FirstMoney"]);
                                        int X = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Convert.ToDouble(AllWight - TypeHelper.ObjectToInt(row["FistCount"]))) / TypeHelper.ObjectToInt(row["SecondCount"])));
                                        Mymoney += X * TypeHelper.ObjectToDecimal(row["SecondMoney"]);

                                    }
                                    else
                                    {
                                        Mymoney = TypeHelper.ObjectToDecimal(row["FirstMoney"]);
                                    }
                                }
                                else if ((TypeHelper.ObjectToInt(row["EStyle"]) == 3))
                                {
                                    if ((AllVolumn > TypeHelper.ObjectToInt(row["FistCount"])))
                                    {
                                        Mymoney = TypeHelper.ObjectToDecimal(row["FirstMoney"]);
                                        int X = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Convert.ToDouble(AllVolumn - TypeHelper.ObjectToInt(row["FistCount"]))) / TypeHelper.ObjectToInt(row["SecondCount"])));
                                        Mymoney += X * TypeHelper.ObjectToDecimal(row["SecondMoney"]);

                                    }
                                    else
                                    {
                                        Mymoney = TypeHelper.ObjectToDecimal(row["FirstMoney"]);
                                    }
                                }
                            }
                            // The first row sets the starting minimum, so a fee of 0 from free
                            // shipping is kept as the cheapest. For example, fees 18, 12 and 15
                            // leave 12.
                            i++;
                            if (i == 1)
                            {
                                minMymoney = Mymoney;
                            }
                            else
                            {
                                if (Mymoney < minMymoney)
                                {
                                    minMymoney = Mymoney;
                                }
                            }
                        }
                    }



                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());

            }
            // Only minMymoney is returned; it stays 0 when there are no rows, in the IsXs case, or
            // when an exception is thrown before any fee is computed.
            return minMymoney;
        }
        /// <summary>
        /// 获得获取相同货到付款的配送方式列表
        /// </summary> 
        /// <returns>获得获取相同货到付款的配送方式列表</returns>
        public List<ExpressDetailModel> GetSameExpress(int SiteID, string ProductCodeList)
        {
            // Returns one ExpressDetailModel per distinct SendTyle found on the templates of the
            // listed products. Only SendTyle and SendName are filled in. Returns null after a
            // logged exception.
            StringBuilder strSql = new StringBuilder();
            try
            {
                List<SqlParameter> parameterList = new List<SqlParameter>();
                SqlParameter siteParameter = new SqlParameter("@SiteID", SqlDbType.Int, 4);
                siteParameter.Value = SiteID;
                parameterList.Add(siteParameter);
                StringBuilder codeNames = new StringBuilder();
                // ProductCodeList is split on commas, and spaces and single quotes are trimmed
                // from each code, so "'A', 'B'" gives A and B; a null list is treated as empty.
                string[] codes = (ProductCodeList ?? "").Split(',');
                for (int i = 0; i < codes.Length; i++)
                {
                    string code = codes[i].Trim().Trim('\'').Trim();
                    if (code.Length == 0)
                    {
                        continue;
                    }
                    // Each name uses the code's position in the split array, so skipped empty
                    // entries leave gaps, but every name is unique. Each code is bound as its own
                    // parameter rather than written into the SQL.
                    string name = "@ProductCode" + i;
                    if (codeNames.Length > 0)
                    {
                        codeNames.Append(",");
                    }
                    codeNames.Append(name);
                    SqlParameter codeParameter = new SqlParameter(name, SqlDbType.NVarChar, 30);
                    codeParameter.Value = code;
                    parameterList.Add(codeParameter);
                }

                // Only the generated parameter names go into the IN list. If no code survives
                // trimming, the list is empty, the SQL fails, and the catch returns null.
                strSql.AppendFormat("select distinct SendTyle from {0}ExpressDetail where Eid in(select Eid from {0}Products{1} where ProductCode in(" + codeNames.ToString() + ") and SiteID=@SiteID)", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(SiteID));
                SqlParameter[] parameters = parameterList.ToArray();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                List<ExpressDetailModel> nclist = new List<ExpressDetailModel>();
                if (ds.Tables[0].Rows.Count > 0)
                {

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        ExpressDetailModel model = new ExpressDetailModel();
                        // SendTyle is parsed from its text, and its display name comes from
                        // ExpressDetailDAL.GetName with the argument 2.
                        model.SendTyle = int.Parse(dr["SendTyle"].ToString());
                        model.SendName = ExpressDetailDAL.Instance.GetName(model.SendTyle, 2);
                        nclist.Add(model);


                    }
                }
                // An empty list, not null, means the query ran but found no SendTyle.
                return nclist;

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;
            }

        }
    }
}
