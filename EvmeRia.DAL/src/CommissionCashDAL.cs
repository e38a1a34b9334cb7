/*
 * Stores and reads commission withdrawal requests in SQL Server tables whose names join a
 * configured prefix, a base name and a suffix from GeneralRoute. The suffix is taken from the
 * request code for inserts and single lookups, and from the site id for lists and updates. Plain
 * reads and the single insert go through SQLHelper, and paged lists go through
 * FYHelper.GetPageList3. The apply and audit flows open one connection and transaction, then reuse
 * a single SqlCommand: they clear its parameters, let a helper fill its text and parameters,
 * execute it, and commit at the end. Those flows return 1, -6 or -10, while the other methods log
 * failures and then return false, null or an empty model, rethrow, or simply return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:CommissionCashDAL
    /// </summary>
    public class CommissionCashDAL
    {
        /// <summary>
        /// Callers reach this class through this property, which hands back what
        /// DALFactory&lt;CommissionCashDAL&gt;.Instance yields; the apply and audit flows also call
        /// their helpers through it.
        /// </summary>
        public static CommissionCashDAL Instance
        {
            get { return DALFactory<CommissionCashDAL>.Instance; }
        }

        #region  BasicMethod



        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(EvmeRia.Core.CommissionCashModel model)
        {

            // The table suffix comes from GeneralRoute.GetTableNum on the request's own code, so
            // GetModel and GetCommissionCashByCode, which route by the same code, look in the
            // table the row went to; UpdateCommissionCashState routes by site id instead.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0}CommissionCash{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre,
                GeneralRoute.GetTableNum(model.CommissionCashCode));
            strSql.Append("CommissionCashCode,AgentsId,SiteId,UserCode,DistroAccountCode,AccType,TrueName,AccountNo,Phone,CPrice,CTime,CStatus,CStatusDes,BankName,AddTime)");
            strSql.Append(" values (");
            strSql.Append("@CommissionCashCode,@AgentsId,@SiteId,@UserCode,@DistroAccountCode,@AccType,@TrueName,@AccountNo,@Phone,@CPrice,@CTime,@CStatus,@CStatusDes,@BankName,@AddTime)");
            // Parameters are matched by name to the placeholders above; AccType and CStatus go out
            // as TinyInt, so their model values must lie in 0–255.
            SqlParameter[] parameters = {
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroAccountCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AccType", SqlDbType.TinyInt,1),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@AccountNo", SqlDbType.NVarChar,100),
					new SqlParameter("@Phone", SqlDbType.NVarChar,15),
					new SqlParameter("@CPrice", SqlDbType.Decimal,5),
					new SqlParameter("@CTime", SqlDbType.DateTime),
					new SqlParameter("@CStatus", SqlDbType.TinyInt,1),
					new SqlParameter("@CStatusDes", SqlDbType.NVarChar,100),
                    new SqlParameter("@BankName", SqlDbType.NVarChar,100),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
            parameters[0].Value = model.CommissionCashCode;
            parameters[1].Value = model.AgentsId;
            parameters[2].Value = model.SiteId;
            parameters[3].Value = model.UserCode;
            parameters[4].Value = model.DistroAccountCode;
            parameters[5].Value = model.AccType;
            parameters[6].Value = model.TrueName;
            parameters[7].Value = model.AccountNo;
            parameters[8].Value = model.Phone;
            parameters[9].Value = model.CPrice;
            parameters[10].Value = model.CTime;
            parameters[11].Value = model.CStatus;
            parameters[12].Value = model.CStatusDes;
            parameters[13].Value = model.BankName;
            parameters[14].Value = model.AddTime;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                // Success means at least one row was inserted; any exception is logged with the
                // SQL text and also yields false, so a caller sees the same result for both.
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, strSql.ToString());
                return false;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.CommissionCashModel GetModel(string CommissionCashCode)
        {

            StringBuilder strSql = new StringBuilder();
            // Routed by the code, like Add, and top 1 caps the result at one row.
            strSql.AppendFormat("select  top 1 CommissionCashCode,AgentsId,SiteId,UserCode,DistroAccountCode,AccType,TrueName,AccountNo,Phone,CPrice,CTime,CStatus,CStatusDes,BankName,AddTime from {0}CommissionCash{1} ",ConfigHelper.GetRDBSConfig().RDBSTablePre,GeneralRoute.GetTableNum(CommissionCashCode));
            strSql.Append(" where CommissionCashCode=@CommissionCashCode ");
            SqlParameter[] parameters = {
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30)			};
            parameters[0].Value = CommissionCashCode;

            // This empty model is only returned from the catch block; a query that runs but finds
            // nothing returns null, so callers get null for "not found" and an all-default model
            // after an error.
            EvmeRia.Core.CommissionCashModel model = new EvmeRia.Core.CommissionCashModel();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,
                    CommandType.Text, strSql.ToString(), parameters);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, strSql.ToString());
                return model;
            }
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.CommissionCashModel DataRowToModel(DataRow row)
        {

            // For a SQL NULL the DataRow indexer returns DBNull, not null, and DBNull.ToString()
            // is empty, so the != "" checks are what skip NULL numeric and date columns and leave
            // their model defaults; string columns without that check receive "" for NULL. A null
            // row yields a default model.
            EvmeRia.Core.CommissionCashModel model = new EvmeRia.Core.CommissionCashModel();
            if (row != null)
            {
                if (row["CommissionCashCode"] != null)
                {
                    model.CommissionCashCode = row["CommissionCashCode"].ToString();
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    // Values are read back through their string form, e.g. a stored 3 becomes "3"
                    // and then 3; CPrice and the dates go through decimal.Parse and DateTime.Parse
                    // in the current culture, which is also the culture ToString used.
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["UserCode"] != null && row["UserCode"].ToString() != "")
                {
                    model.UserCode = row["UserCode"].ToString();
                }
                if (row["DistroAccountCode"] != null)
                {
                    model.DistroAccountCode = row["DistroAccountCode"].ToString();
                }
                if (row["AccType"] != null && row["AccType"].ToString() != "")
                {
                    model.AccType = int.Parse(row["AccType"].ToString());
                }
                if (row["TrueName"] != null)
                {
                    model.TrueName = row["TrueName"].ToString();
                }
                if (row["AccountNo"] != null)
                {
                    model.AccountNo = row["AccountNo"].ToString();
                }
                if (row["Phone"] != null)
                {
                    model.Phone = row["Phone"].ToString();
                }
                if (row["CPrice"] != null && row["CPrice"].ToString() != "")
                {
                    model.CPrice = decimal.Parse(row["CPrice"].ToString());
                }
                if (row["CTime"] != null && row["CTime"].ToString() != "")
                {
                    model.CTime = DateTime.Parse(row["CTime"].ToString());
                }
                if (row["CStatus"] != null && row["CStatus"].ToString() != "")
                {
                    model.CStatus = int.Parse(row["CStatus"].ToString());
                }
                if (row["CStatusDes"] != null)
                {
                    model.CStatusDes = row["CStatusDes"].ToString();
                }
                if (row["BankName"] != null)
                {
                    model.BankName = row["BankName"].ToString();
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
            }
            return model;
        }

        /// <summary>
        /// 分页取得佣金提现列表 按时间降序排列 遍历所有已经生成的临时佣金提现表
        /// </summary>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="record">返回总页数</param>
        public System.Data.DataTable GetCommissionCashByUserCode(int siteId,string userCode, int pageSize, int pageIndex, ref int record)
        {
            // Unlike GetModel, this list is routed by site id, so it only sees requests stored in
            // the table that GetTableNumBySiteId picks for that site.
            string tableName = string.Format("{0}CommissionCash{1}",ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            String strFileds = " CommissionCashCode,AgentsId,SiteId,UserCode,DistroAccountCode,AccType,TrueName,AccountNo,Phone,CPrice,CTime,CStatus,CStatusDes,BankName,AddTime ";
            string strCon = " 1=1";
            // userCode is placed in the SQL text, not passed as a parameter, so single quotes are
            // doubled, e.g. ab'c becomes 'ab''c'; a null userCode becomes '' and matches only
            // empty codes.
            strCon += string.Format(" and SiteId={0} and UserCode='{1}'",siteId,(userCode ?? "").Replace("'", "''"));
            try
            {
                String connectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // The same AddTime ordering is passed for both ordering arguments, and record is
                // passed by ref for GetPageList3 to fill.
                System.Data.DataTable dtPage = FYHelper.GetPageList3(connectionString, tableName, strFileds, strCon, "order by AddTime desc", "order by AddTime desc", pageSize, pageIndex, ref record);
                return dtPage;
            }
            catch (Exception e)
            {
                // The error is logged with the type name and full exception text and then
                // rethrown, so unlike the single-row reads this list passes failures on to its
                // caller.
                Log.Error(e, this.GetType().ToString() + e.ToString());
                throw e;
            }
        }
        /// <summary>
        /// 用户申请佣金提现
        /// 添加佣金提现记录
        /// 添加操作记录
        /// 更新用户的可提现总额
        /// </summary>
        /// <param name="cashmodel">佣金提现</param>
        /// <param name="actionmodel">佣金操作记录</param>
        /// <param name="siteId">站点Id</param>
        /// <param name="CountExtract">可提现总额</param>
        /// <param name="distriCode">分销员编码</param>
        /// <returns>1成功，-6失败，-10 异常</returns>
        public int ApplyCommissionCash(EvmeRia.Core.CommissionCashModel cashmodel, EvmeRia.Core.ExtractActionsModel actionmodel, int siteId, decimal CountExtract, string distriCode)
        {
            // Every path through the try or catch block assigns 1, -6 or -10 to result before it
            // is returned.
            int result = 0;
            SqlTransaction trans = null;
            using (SqlConnection cn = new SqlConnection())
            {
                cn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                cn.Open();
                // All three statements below run on this one connection under this transaction, so
                // the request, the action record and the new total commit or roll back together.
                trans = cn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = cn.CreateCommand();
                cmd.Connection = cn;
                // The one command object is reused for each step; the helpers AddRange their
                // parameters, so each step first clears the previous step's parameters, or
                // repeated names such as @AgentsId would collide.
                cmd.Transaction = trans;
                try
                {
                    object rowNum = null;
                    //添加佣金提现记录
                    cmd.Parameters.Clear();
                    // AddCommissionCashTrans only sets the text and parameters; nothing reaches
                    // the database until ExecuteNonQuery runs.
                    Instance.AddCommissionCashTrans(ref cmd, cashmodel);
                    rowNum = cmd.ExecuteNonQuery();
                    if (rowNum == null || rowNum.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }

                    //添加操作记录的相关信息
                    cmd.Parameters.Clear();
                    Instance.AddExtractActionsTrans(ref cmd, actionmodel);
                    rowNum = cmd.ExecuteNonQuery();
                    if (rowNum == null || rowNum.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                    // 更新用户的可提现总额
                    else
                    {
                        cmd.Parameters.Clear();
                        // CountExtract is written as the distributor's new total, not added,
                        // because byChange is left false; if 500 was available and 120 is
                        // withdrawn, the caller passes 380, and 380 is stored whatever the column
                        // held meanwhile.
                        Instance.UpdateDistributors(ref cmd, siteId, CountExtract, distriCode);
                        rowNum = cmd.ExecuteNonQuery();
                        // Unlike the insert checks, this check converts the row count, so an
                        // update that matches no distributor row (unknown code or other site)
                        // counts as a failure.
                        if (rowNum == null || Convert.ToInt32(rowNum) <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                        }
                    }

                    // After Commit, trans is set to null, which tells the finally block there is
                    // nothing left to roll back.
                    trans.Commit();
                    trans = null;
                    result = 1;

                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    // An exception raised inside the try block is logged and ends as -10; the
                    // finally block then rolls back the transaction if it is still open.
                    result = -10;
                }
                finally
                {
                    // trans is set to null after every commit or rollback above, so this rollback
                    // only runs for a transaction that is still open.
                    if (trans != null)
                    {
                        trans.Rollback();
                        trans = null;
                    }
                    // Close runs here, before the using block disposes the connection.
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 添加佣金提现记录
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="model"></param>
        public void AddCommissionCashTrans(ref SqlCommand cmd, CommissionCashModel model)
        {
            // Builds the same insert as Add but only loads it into the caller's command, so it can
            // run inside the caller's transaction; the caller must clear cmd.Parameters first and
            // execute the command itself.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("insert into {0}CommissionCash{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre,
                GeneralRoute.GetTableNum(model.CommissionCashCode));
                strSql.Append("CommissionCashCode,AgentsId,SiteId,UserCode,DistroAccountCode,AccType,TrueName,AccountNo,Phone,CPrice,CTime,CStatus,CStatusDes,BankName,AddTime)");
                strSql.Append(" values (");
                strSql.Append("@CommissionCashCode,@AgentsId,@SiteId,@UserCode,@DistroAccountCode,@AccType,@TrueName,@AccountNo,@Phone,@CPrice,@CTime,@CStatus,@CStatusDes,@BankName,@AddTime)");
                SqlParameter[] parameters = {
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@DistroAccountCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AccType", SqlDbType.TinyInt,1),
					new SqlParameter("@TrueName", SqlDbType.NVarChar,20),
					new SqlParameter("@AccountNo", SqlDbType.NVarChar,100),
					new SqlParameter("@Phone", SqlDbType.NVarChar,15),
					new SqlParameter("@CPrice", SqlDbType.Decimal,5),
					new SqlParameter("@CTime", SqlDbType.DateTime),
					new SqlParameter("@CStatus", SqlDbType.TinyInt,1),
					new SqlParameter("@CStatusDes", SqlDbType.NVarChar,100),
                    new SqlParameter("@BankName", SqlDbType.NVarChar,100),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
                parameters[0].Value = model.CommissionCashCode;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.SiteId;
                parameters[3].Value = model.UserCode;
                parameters[4].Value = model.DistroAccountCode;
                parameters[5].Value = model.AccType;
                parameters[6].Value = model.TrueName;
                parameters[7].Value = model.AccountNo;
                parameters[8].Value = model.Phone;
                parameters[9].Value = model.CPrice;
                parameters[10].Value = model.CTime;
                parameters[11].Value = model.CStatus;
                parameters[12].Value = model.CStatusDes;
                parameters[13].Value = model.BankName;
                parameters[14].Value = model.AddTime;

                cmd.CommandText = strSql.ToString();
                // AddRange appends to whatever parameters the command already holds, which is why
                // callers clear them first.
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the method returns normally either way.
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }


        /// <summary>
        /// 添加佣金操作记录
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="model"></param>
        public void AddExtractActionsTrans(ref SqlCommand cmd, ExtractActionsModel model)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // The action table is routed by model.SiteId, not by a code as the request insert
                // is.
                strSql.AppendFormat("insert into {0}ExtractActions{1}(", ConfigHelper.GetRDBSConfig().RDBSTablePre,
                GeneralRoute.GetTableNumBySiteId(model.SiteId));
                strSql.Append("AgentsId,SiteId,CommissionCashCode,UserCode,OperationName,OperationIdentity,StatusId,OperationDes,AddTime,ExtractActionsCode)");
                strSql.Append(" values (");
                strSql.Append("@AgentsId,@SiteId,@CommissionCashCode,@UserCode,@OperationName,@OperationIdentity,@StatusId,@OperationDes,@AddTime,@ExtractActionsCode)");
                SqlParameter[] parameters = {					
					new SqlParameter("@AgentsId", SqlDbType.Int,4),					
					new SqlParameter("@SiteId", SqlDbType.Int,8),
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@OperationName", SqlDbType.NVarChar,20),
					new SqlParameter("@OperationIdentity", SqlDbType.NVarChar,20),
					new SqlParameter("@StatusId", SqlDbType.TinyInt,1),
					new SqlParameter("@OperationDes", SqlDbType.NVarChar,200),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
                    new SqlParameter("@ExtractActionsCode", SqlDbType.NVarChar,30)};
               
                parameters[0].Value = model.AgentsId;
                parameters[1].Value = model.SiteId;
                parameters[2].Value = model.CommissionCashCode;
                parameters[3].Value = model.UserCode;
                parameters[4].Value = model.OperationName;
                parameters[5].Value = model.OperationIdentity;
                parameters[6].Value = model.StatusId;
                parameters[7].Value = model.OperationDes;
                parameters[8].Value = model.AddTime;
                // Each index here must match the position of its parameter in the array above,
                // e.g. index 9 is @ExtractActionsCode.
                parameters[9].Value = model.ExtractActionsCode;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 修改佣佣金状态-审核
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="CommissionCashCode"></param>
        /// <param name="state"></param>
        public void UpdateCommissionCashState(ref SqlCommand cmd, int siteId, string CommissionCashCode, int state)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Unlike the insert, this routes by site id. The code must live in the table that
                // GetTableNumBySiteId(siteId) picks, or zero rows are updated. A request already in
                // this state is not updated either, so the same audit is not made twice.
                strSql.AppendFormat("update {0}CommissionCash{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                strSql.Append("CStatus=@CStatus");
                strSql.Append(" where CommissionCashCode=@CommissionCashCode and SiteId=@SiteId and CStatus<>@CStatus");
                SqlParameter[] parameters = {					
					new SqlParameter("@CStatus", SqlDbType.TinyInt,4),					
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)
										};
                // state is sent as TinyInt, so it must lie in 0–255.
                parameters[0].Value = state;
                parameters[1].Value = CommissionCashCode;
                parameters[2].Value = siteId;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

         /// <summary>
        /// 审核佣金提现记录
        /// </summary>
        /// <param name="actionmodel"></param>
        /// <returns>1成功，-6失败，-10 异常</returns>
        public int AuditCommissionCash(ExtractActionsModel actionmodel, int siteId, int state, string commissionCode,bool isUpdateDistri,string distriCode)
        {
            // Both reads happen before the transaction below is opened, so their values are taken
            // outside it; the request row must exist, since Rows[0] is read directly.
            DistributorsModel distriModel = DistributorsDAL.Instance.GetModel(distriCode,siteId);
            System.Data.DataTable dt = Instance.GetCommissionCashByCode (siteId,commissionCode);
            //操作的佣金总额
            decimal opeSum = distriModel.CountExtract - TypeHelper.StringToDecimal(dt.Rows[0]["CPrice"].ToString());
            int result = 0;
            SqlTransaction trans = null;
            using (SqlConnection cn = new SqlConnection())
            {
                cn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                cn.Open();
                trans = cn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = cn.CreateCommand();
                cmd.Connection = cn;
                cmd.Transaction = trans;
                try
                {
                    object rowNum = null;

                    // 修改佣金提现状态
                    cmd.Parameters.Clear();
                    // An update of zero rows (another site's table, an unknown code, or a request
                    // already in this state) ends the audit here with -6 before anything else is
                    // written.
                    Instance.UpdateCommissionCashState(ref cmd, siteId, commissionCode, state);
                    rowNum = cmd.ExecuteNonQuery();
                    if (rowNum == null || Convert.ToInt32(rowNum) <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                        // Returning from inside try still runs the finally block, which closes the
                        // connection; trans is already null, so no second rollback happens.
                        return result;
                    }

                    //添加操作记录的相关信息
                    cmd.Parameters.Clear();
                    Instance.AddExtractActionsTrans(ref cmd, actionmodel);
                    rowNum = cmd.ExecuteNonQuery();
                    if (rowNum == null || rowNum.ToString().Trim().Length <= 0)
                    {
                        trans.Rollback();
                        trans = null;
                        result = -6;
                    }
                    //是否更新分销员的可提现总额
                    if (isUpdateDistri)
                    {
                        cmd.Parameters.Clear();
                        // The change from the total read above (that is, -CPrice) is added to the
                        // stored CountExtract, so a change made since that read is kept.
                        Instance.UpdateDistributors(ref cmd, siteId, opeSum - distriModel.CountExtract, distriCode, true);
                        // With 500 and 120 as above, -120 is sent; a stored total of 500 becomes
                        // 380, and one that changed to 450 after the read becomes 330.
                        rowNum = cmd.ExecuteNonQuery();
                        if (rowNum == null || rowNum.ToString().Trim().Length <= 0)
                        {
                            trans.Rollback();
                            trans = null;
                            result = -6;
                        }
                    }
                    // As in ApplyCommissionCash, setting trans to null after Commit stops the
                    // finally block from rolling back a committed transaction.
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
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 修改分销员
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="CountExtract"></param>
        /// <param name="distriCode"></param>
        public void UpdateDistributors(ref SqlCommand cmd,int siteId, decimal CountExtract, string distriCode, bool byChange = false)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Routed by site id; the where clause needs both the distribution code and the
                // site, so a code from another site updates no row.
                strSql.AppendFormat("update {0}Distributors{1} set ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
                // byChange adds CountExtract to the stored total; otherwise it is written as given.
                strSql.Append(byChange ? "CountExtract=CountExtract+@CountExtract" : "CountExtract=@CountExtract");
                strSql.Append(" where DistributionCode=@DistributionCode and SiteId=@SiteId");
                SqlParameter[] parameters = {					
					new SqlParameter("@CountExtract", SqlDbType.Decimal,9),					
					new SqlParameter("@DistributionCode", SqlDbType.NVarChar,30),
					new SqlParameter("@SiteId", SqlDbType.Int,8)
										};
                // With byChange the value may be negative, as the audit passes -CPrice to lower
                // the stored total.
                parameters[0].Value = CountExtract;
                parameters[1].Value = distriCode;
                parameters[2].Value = siteId;

                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
            }
        }

        /// <summary>
        /// 分页 佣金提现列表
        /// </summary>
        /// <param name="siteId">站点id</param>
        /// <param name="shopName">店铺名</param>
        /// <param name="state">提现状态</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="record">总页数</param>
        /// <returns></returns>
        public System.Data.DataTable GetCommissionCashList(int siteId, string shopName, int state, int pageSize, int pageIndex, ref int record)
        {
            // Both tables take the same site-based suffix and are joined on UserCode only; the
            // inner join leaves out requests with no matching distributor row.
            string tableName = string.Format("{0}CommissionCash{1} com  inner join {0}Distributors{1} distributor on com.UserCode = distributor.UserCode", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNumBySiteId(siteId));
            String strFileds = "  com.CommissionCashCode,com.AgentsId,com.SiteId,com.UserCode,com.DistroAccountCode,com.AccType,com.TrueName,com.AccountNo,com.Phone,com.CPrice,com.CTime,com.CStatus,com.CStatusDes,com.BankName,com.AddTime,distributor.ShopName,distributor.TrueName,distributor.Mobile ";
            string strCon = " 1=1 ";
            strCon += string.Format(" and com.SiteId={0}",siteId);
            // A state of -1 means no status filter; any other value keeps only rows with exactly
            // that CStatus.
            if (state != -1)
                strCon += string.Format(" and com.CStatus={0}", state);
            // An empty shopName skips this filter; otherwise the name is used as a LIKE pattern
            // with its quotes doubled and no wildcards added, so "abc" matches only that exact
            // name unless the caller includes %; a null shopName passes the check and becomes an
            // empty pattern.
            if (shopName!="")
                strCon += string.Format(" and distributor.ShopName like '{0}'", (shopName ?? "").Replace("'", "''"));
            try
            {
                String connectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                System.Data.DataTable dtPage = FYHelper.GetPageList3(connectionString, tableName, strFileds, strCon, "order by com.AddTime desc", "order by CommissionCashCode desc", pageSize, pageIndex, ref record);
                return dtPage;
            }
            catch (Exception e)
            {
                // As in GetCommissionCashByUserCode, the error is logged and then rethrown to the
                // caller.
                Log.Error(e, this.GetType().ToString() + e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 根据佣金编码和站点Id获取信息
        /// </summary>
        /// <param name="code">佣金编码</param>
        /// <returns></returns>
        public System.Data.DataTable GetCommissionCashByCode(int siteId, string code)
        {
            StringBuilder strSql = new StringBuilder();
            // Routed by the code, as Add stores it, while UpdateCommissionCashState routes by site
            // id, so the audit reads and updates the same row only when both routes name the same
            // table.
            strSql.AppendFormat("select  top 1 CommissionCashCode,AgentsId,SiteId,UserCode,DistroAccountCode,AccType,TrueName,AccountNo,Phone,CPrice,CTime,CStatus,CStatusDes,BankName,AddTime from {0}CommissionCash{1} ", ConfigHelper.GetRDBSConfig().RDBSTablePre, GeneralRoute.GetTableNum(code));
            strSql.Append(" where CommissionCashCode=@CommissionCashCode and SiteId=@SiteId");
            SqlParameter[] parameters = {
					new SqlParameter("@CommissionCashCode", SqlDbType.NVarChar,30),
                    new SqlParameter("@SiteId",SqlDbType.Int,8)};
            parameters[0].Value = code;
            parameters[1].Value = siteId;

            try
            {
                // After a logged exception this method returns null instead of a table.
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception e)
            {
                Log.Error(e, strSql.ToString());
                return null;
            }
        }
        #endregion  BasicMethod
    }
}
