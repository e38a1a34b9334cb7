/*
 * Reads and writes shipping-address rows in a table whose name is the configured prefix plus
 * "ShipAddresses", using parameterized SQL text run through SQLHelper. The single-row methods
 * build a command, bind values, run it once and turn the affected-row count or first result row
 * into a bool, a model or a DataTable. Every result row is mapped back to a model through
 * DataRowToModel. Changing the default address is the one multi-step path: UpdateDefaultAddress
 * opens its own connection and transaction and lets UpdateNotDefaultTrans and UpdateDefaultTrans
 * fill in the shared SqlCommand before each execution. Most methods catch exceptions, log the SQL
 * text built so far and return false, null or a negative code instead of throwing.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;
using System.Text;

using EvmeRia.Core;


namespace EvmeRia.DAL
{
	/// <summary>
	/// ShipAddresses数据访问类:ShipAddresses
	/// </summary>
	public class ShipAddressesDAL
	{

        public static ShipAddressesDAL Instance
        {
            // The object comes from the generic DALFactory for this type; UpdateDefaultAddress
            // goes through it to reach the command-building helpers.
            get { return DALFactory<ShipAddressesDAL>.Instance; }
        }

		  
				
		/// <summary>
		/// 增加一条数据
		/// </summary>
		public bool Add(ShipAddressesModel model)
		{
			// The builder is declared outside the try so the catch block can log whatever SQL text
			// had been assembled when the failure happened.
			System.Text.StringBuilder strSql=new System.Text.StringBuilder();
              try
              {
                  // The table prefix is read from configuration on each call, so every statement
                  // in this class targets the same prefixed table.
                  strSql.AppendFormat("insert into {0}ShipAddresses(",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                  strSql.Append("ShipAddressCode,AgentsId,SiteId,UserCode,IsDefault,Consignee,Mobile,Phone,Email,Regioncode,Address,ZipCode,AddTime)");
                  strSql.Append(" values (");
                  strSql.Append("@ShipAddressCode,@AgentsId,@SiteId,@UserCode,@IsDefault,@Consignee,@Mobile,@Phone,@Email,@Regioncode,@Address,@ZipCode,@AddTime)");
                  // Parameter order must match the index assignments below; the sizes declare each
                  // column's width to SqlClient.
                  SqlParameter[] parameters = {
					new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar,30),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@IsDefault", SqlDbType.Bit,1),
					new SqlParameter("@Consignee", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@Phone", SqlDbType.NVarChar,12),
					new SqlParameter("@Email", SqlDbType.NVarChar,30),
					new SqlParameter("@Regioncode", SqlDbType.NVarChar,6),
					new SqlParameter("@Address", SqlDbType.NVarChar,150),
					new SqlParameter("@ZipCode", SqlDbType.NVarChar,6),
					new SqlParameter("@AddTime", SqlDbType.DateTime)};
					parameters[0].Value = model.ShipAddressCode;
					parameters[1].Value = model.AgentsId;
					parameters[2].Value = model.SiteId;
					parameters[3].Value = model.UserCode;
					parameters[4].Value = model.IsDefault;
					parameters[5].Value = model.Consignee;
					parameters[6].Value = model.Mobile;
					parameters[7].Value = model.Phone;
					parameters[8].Value = model.Email;
					parameters[9].Value = model.Regioncode;
					parameters[10].Value = model.Address;
					parameters[11].Value = model.ZipCode;
					// ModTime is not part of the insert, so a new row gets whatever the database
					// supplies for that column.
					parameters[12].Value = model.AddTime;

                  int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                  // True only when the insert affected at least one row; a database error is
                  // logged and also yields false.
                  if (rows > 0)
                  {
                      return true;
                  }
                  else
                  {
                      return false;
                  }
              }
              catch (System.Exception E)
              {
                  AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                  return false;
              }
		}
		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(ShipAddressesModel model)
		{
			StringBuilder strSql=new StringBuilder();
              try
              {
                  // Rows are matched on ShipAddressCode alone; AgentsId and AddTime are not in the
                  // set list and keep their stored values.
                  strSql.AppendFormat("update {0}ShipAddresses set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                  strSql.Append("SiteId=@SiteId,");
                  strSql.Append("UserCode=@UserCode,");
                  strSql.Append("IsDefault=@IsDefault,");
                  strSql.Append("Consignee=@Consignee,");
                  strSql.Append("Mobile=@Mobile,");
                  strSql.Append("Phone=@Phone,");
                  strSql.Append("Email=@Email,");
                  strSql.Append("Regioncode=@Regioncode,");
                  strSql.Append("Address=@Address,");
                  strSql.Append("ZipCode=@ZipCode,");
                  strSql.Append("ModTime=@ModTime");
                  strSql.Append(" where ShipAddressCode=@ShipAddressCode ");
                  // The key parameter sits last here because it belongs to the where clause, so
                  // index 11 carries model.ShipAddressCode.
                  SqlParameter[] parameters = {
					new SqlParameter("@SiteId", SqlDbType.Int,4),
					new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
					new SqlParameter("@IsDefault", SqlDbType.Bit,1),
					new SqlParameter("@Consignee", SqlDbType.NVarChar,20),
					new SqlParameter("@Mobile", SqlDbType.NVarChar,15),
					new SqlParameter("@Phone", SqlDbType.NVarChar,12),
					new SqlParameter("@Email", SqlDbType.NVarChar,30),
					new SqlParameter("@Regioncode", SqlDbType.NVarChar,6),
					new SqlParameter("@Address", SqlDbType.NVarChar,150),
					new SqlParameter("@ZipCode", SqlDbType.NVarChar,6),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar,30)};
					parameters[0].Value = model.SiteId;
					parameters[1].Value = model.UserCode;
					parameters[2].Value = model.IsDefault;
					parameters[3].Value = model.Consignee;
					parameters[4].Value = model.Mobile;
					parameters[5].Value = model.Phone;
					parameters[6].Value = model.Email;
					parameters[7].Value = model.Regioncode;
					parameters[8].Value = model.Address;
					parameters[9].Value = model.ZipCode;
					parameters[10].Value = model.ModTime;
					parameters[11].Value = model.ShipAddressCode;

                  int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                  if (rows > 0)
                  {
                      return true;
                  }
                  else
                  {
                      return false;
                  }
              }
              catch (System.Exception E)
              {
                  AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                  return false;
              }
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		public bool Delete(string ShipAddressCode, int SiteId)
		{
			
			StringBuilder strSql=new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}ShipAddresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Both the code and the site must match, so a code that exists only under another
                // site deletes nothing and returns false.
                strSql.Append(" where ShipAddressCode=@ShipAddressCode and SiteId=@SiteId");
                SqlParameter[] parameters = {
					new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar,30),new SqlParameter("@SiteId", SqlDbType.Int, 4)			};
                parameters[0].Value = ShipAddressCode;
                parameters[1].Value = SiteId;

                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                return false;
            }
		}
        /// <summary>
        /// 批量删除数据
        /// </summary>
        public bool DeleteList(string ShipAddressCodelist)
		{
			StringBuilder strSql=new StringBuilder();
            try
            {
                strSql.AppendFormat("delete from {0}ShipAddresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                List<SqlParameter> parameters = new List<SqlParameter>();
                List<string> names = new List<string>();
                // The list is split on commas, and each item is trimmed of spaces and single
                // quotes; for example "A1, 'B2',,C3" yields A1, B2 and C3 bound as
                // @ShipAddressCode0, @ShipAddressCode1 and @ShipAddressCode2, while the empty item
                // is skipped.
                foreach (string code in (ShipAddressCodelist ?? "").Split(','))
                {
                    string value = code.Trim().Trim('\'');
                    if (value == "")
                    {
                        continue;
                    }
                    // Naming each parameter by the current count keeps names unique and in step
                    // with the names list used in the in clause.
                    string name = "@ShipAddressCode" + parameters.Count;
                    names.Add(name);
                    parameters.Add(new SqlParameter(name, SqlDbType.NVarChar, 30) { Value = value });
                }
                // A null, empty or all-blank list returns false before any SQL runs, so no delete
                // without a where clause is issued.
                if (parameters.Count == 0)
                {
                    return false;
                }
                // Unlike Delete, this where clause has no SiteId condition.
                strSql.Append(" where ShipAddressCode in (" + string.Join(",", names) + ")  ");
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters.ToArray());
                if (rows > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                return false;
            }
		}

		
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ShipAddressesModel GetModel(string ShipAddressCode,int SiteID)
        {
			StringBuilder strSql=new StringBuilder();
            try
            {
                // The top 1 limit means that if several rows match, the first one the server
                // returns is mapped.
                strSql.AppendFormat("select top 1 ShipAddressCode,AgentsId,SiteId,UserCode,IsDefault,Consignee,Mobile,Phone,Email,Regioncode,Address,ZipCode,AddTime,ModTime from {0}ShipAddresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where ShipAddressCode=@ShipAddressCode and SiteID=@SiteID ");
                SqlParameter[] parameters = { 
										new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar,30),new SqlParameter("@SiteID", SqlDbType.Int, 4)			};
                parameters[0].Value = ShipAddressCode;
                parameters[1].Value = SiteID;
                ShipAddressesModel model = new ShipAddressesModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // No matching row gives null, which callers cannot tell apart from the null
                // returned after a logged exception.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
		}


        public bool IsExcitDefaultAddress(string UserCode, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("select top 1 ShipAddressCode,AgentsId,SiteId,UserCode,IsDefault,Consignee,Mobile,Phone,Email,Regioncode,Address,ZipCode,AddTime,ModTime from {0}ShipAddresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Only the presence of a row matters here; the selected columns are never read.
                strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID  and IsDefault=1");
                SqlParameter[] parameters = { 
										new SqlParameter("@UserCode", SqlDbType.NVarChar,30),new SqlParameter("@SiteID", SqlDbType.Int, 4)			};
                parameters[0].Value = UserCode;
                parameters[1].Value = SiteID;
                ShipAddressesModel model = new ShipAddressesModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                return false;
            }
        }	
		/// <summary>
		/// 得到一个对象实体
		/// </summary>
		public ShipAddressesModel DataRowToModel(DataRow row)
		{
			// A null row yields a model with every property at its default value.
			ShipAddressesModel model=new ShipAddressesModel();
			if (row != null)
			{
				// A DBNull value passes the null check and turns into "" through ToString, so
				// nullable text columns come back as empty strings.
				if(row["ShipAddressCode"]!=null)
				{
					model.ShipAddressCode=row["ShipAddressCode"].ToString();
				}
				// The empty-string test skips DBNull for numeric and date columns, leaving the
				// model's default value in place instead of letting int.Parse fail.
				if(row["AgentsId"]!=null && row["AgentsId"].ToString()!="")
				{
					model.AgentsId=int.Parse(row["AgentsId"].ToString());
				}
				if(row["SiteId"]!=null && row["SiteId"].ToString()!="")
				{
					model.SiteId=int.Parse(row["SiteId"].ToString());
				}
				if(row["UserCode"]!=null)
				{
					model.UserCode=row["UserCode"].ToString();
				}
				if(row["IsDefault"]!=null && row["IsDefault"].ToString()!="")
				{
					// A bit column prints as "True" or "False", and ToLower makes the first match
					// "true"; the "1" case covers values stored as numbers or text.
					if((row["IsDefault"].ToString()=="1")||(row["IsDefault"].ToString().ToLower()=="true"))
					{
						model.IsDefault=true;
					}
					else
					{
						model.IsDefault=false;
					}
				}
				if(row["Consignee"]!=null)
				{
					model.Consignee=row["Consignee"].ToString();
				}
				if(row["Mobile"]!=null)
				{
					model.Mobile=row["Mobile"].ToString();
				}
				if(row["Phone"]!=null)
				{
					model.Phone=row["Phone"].ToString();
				}
				if(row["Email"]!=null)
				{
					model.Email=row["Email"].ToString();
				}
				if(row["Regioncode"]!=null)
				{
					model.Regioncode=row["Regioncode"].ToString();
				}
				if(row["Address"]!=null)
				{
					model.Address=row["Address"].ToString();
				}
				if(row["ZipCode"]!=null)
				{
					model.ZipCode=row["ZipCode"].ToString();
				}
				// DateTime.Parse reads the text form produced by ToString, so it depends on the
				// current culture formatting and parsing the same way.
				if(row["AddTime"]!=null && row["AddTime"].ToString()!="")
				{
					model.AddTime=DateTime.Parse(row["AddTime"].ToString());
				}
				if(row["ModTime"]!=null && row["ModTime"].ToString()!="")
				{
					model.ModTime=DateTime.Parse(row["ModTime"].ToString());
				}
			}
			return model;
		}

		#region  扩展方法
        /// <summary>
        /// 获取默认收货地址
        /// </summary>
        /// <param name="UserCode"></param>
        /// <param name="SiteID"></param>
        /// <returns></returns>
        public DataTable GetDefaultShipAddressByUserCode(string UserCode, int SiteID, string ShipAddressCode)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                DataTable dt = new DataTable();
                AooFu.Tools.Log.Info("357行 用户编号UserCode:" + UserCode + ",站点编号:" + SiteID + ",ShipAddressCode" + ShipAddressCode);
                // An empty ShipAddressCode selects the user's default address on the site; any
                // other value selects that exact address, still limited to the user and site.
                if (ShipAddressCode == "")
                {
                    strSql.AppendFormat("select top 1 ShipAddressCode,AgentsId,SiteId,UserCode,IsDefault,Consignee,Mobile,Phone,Email,Regioncode,Address,ZipCode,AddTime,ModTime from {0}ShipAddresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID and IsDefault=1");
                    SqlParameter[] parameters = { 
										new SqlParameter("@UserCode", SqlDbType.NVarChar,30),new SqlParameter("@SiteID", SqlDbType.Int, 4)			};
                    parameters[0].Value = UserCode;
                    parameters[1].Value = SiteID;
                    dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                }
                else
                {
                    strSql.AppendFormat("select top 1 ShipAddressCode,AgentsId,SiteId,UserCode,IsDefault,Consignee,Mobile,Phone,Email,Regioncode,Address,ZipCode,AddTime,ModTime from {0}ShipAddresses ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                    strSql.Append(" where UserCode=@UserCode and SiteID=@SiteID and ShipAddressCode=@ShipAddressCode");
                    SqlParameter[] parameters = { 
										new SqlParameter("@UserCode", SqlDbType.NVarChar,30),
                                        new SqlParameter("@SiteID", SqlDbType.Int, 4),
                                        new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar,30)
                                        };
                    parameters[0].Value = UserCode;
                    parameters[1].Value = SiteID;
                    parameters[2].Value = ShipAddressCode;
                    dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                }
                // An empty table is turned into null, so callers test for null rather than for a
                // zero row count.
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        return dt;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 修改默认地址
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="ShipAddressCode"></param>
        /// <returns></returns>
        public int UpdateDefaultAddress(int SiteID, string ShipAddressCode)
        {
            // Result codes: 1 when both updates run and the transaction commits, -6 when a step
            // rolls back, -10 when an exception is thrown.
            int result = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                conn.Open();

                // Both updates share this transaction, so the cleared flags and the newly set flag
                // become visible together or not at all.
                SqlTransaction transaction = conn.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = transaction;

                try
                {
                    Object execRow = null;
                    cmd.Parameters.Clear();
                    // The order matters: every default flag of the address owner on the site is
                    // cleared first, then the chosen address is set. Doing it the other way round
                    // would clear the newly chosen default as well.
                    Instance.UpdateNotDefaultTrans(ref cmd, SiteID);
                    // UpdateNotDefaultTrans leaves a where clause covering the whole site; the
                    // appended subquery narrows it to the rows of the user who owns the chosen
                    // address on that site. Example: a user owns A1 (default) and B2 on site 3,
                    // and the call is (3, "B2"); this step clears both A1 and B2.
                    cmd.CommandText += " and UserCode in (select UserCode from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "ShipAddresses where SiteID=@SiteID and ShipAddressCode=@ShipAddressCode)";
                    cmd.Parameters.Add(new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar, 30) { Value = ShipAddressCode });
                    execRow = cmd.ExecuteNonQuery();
                    // ExecuteNonQuery returns a boxed int, and the affected-row count of this
                    // first update is not compared with zero, so an owner with no flagged rows
                    // still proceeds.
                    if ((execRow == null) || (execRow.ToString().Trim().Length <= 0))
                    {

                        transaction.Rollback();
                        transaction = null;
                        result = -6;
                    }
                    else
                    {
                        // The parameters must be cleared because UpdateDefaultTrans adds its own
                        // @SiteID, which would otherwise sit next to the one left from the first
                        // statement.
                        cmd.Parameters.Clear();
                        Instance.UpdateDefaultTrans(ref cmd, SiteID, ShipAddressCode);
                        execRow = cmd.ExecuteNonQuery();
                        // Continuing the example, B2 gets IsDefault=1, one row is affected, and
                        // the commit follows. An unknown code affects zero rows in both steps and
                        // ends here with a rollback and -6.
                        if ((execRow == null) || (execRow.ToString().Trim().Length <= 0) || ((int)execRow <= 0))
                        {
                            transaction.Rollback();
                            transaction = null;
                            result = -6;
                        }
                    }
                    if (transaction != null)
                    {
                        transaction.Commit();
                        // Setting the transaction to null after Commit or Rollback tells the
                        // finally block that nothing is left to undo.
                        transaction = null;
                        result = 1;
                    }
                }
                catch (System.Exception E)
                {
                    AooFu.Tools.Log.Error(E, "");
                    result = -10;
                }
                finally
                {
                    // This covers the exception path: the catch only logs and sets -10, so any
                    // transaction still open is rolled back here.
                    if (transaction != null)
                    {
                        transaction.Rollback();
                        transaction = null;
                    }
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }

            }
            return result;
        }


        public void UpdateNotDefaultTrans(ref SqlCommand cmd, int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}ShipAddresses set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("IsDefault=0");
                strSql.Append(" where  SiteID=@SiteID ");
                SqlParameter[] parameters = { 
										new SqlParameter("@SiteID", SqlDbType.Int, 4)};
                parameters[0].Value = SiteID;
                
                // CommandText is replaced, not appended, but parameters are added to whatever the
                // command already holds, which is why the caller clears them first.
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
            }
        }
        /// <summary>
        /// The caller executes this statement and checks its affected-row count to confirm that the
        /// address exists on the site.
        /// </summary>
        public void UpdateDefaultTrans(ref SqlCommand cmd, int SiteID, string ShipAddressCode)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.AppendFormat("update {0}ShipAddresses set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("IsDefault=1");
                strSql.Append(" where  SiteID=@SiteID and ShipAddressCode=@ShipAddressCode");
                SqlParameter[] parameters = { 
										new SqlParameter("@SiteID", SqlDbType.Int, 4),
                                        new SqlParameter("@ShipAddressCode", SqlDbType.NVarChar, 30)};
                parameters[0].Value = SiteID;
                parameters[1].Value = ShipAddressCode;
                cmd.CommandText = strSql.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (System.Exception E)
            {
                AooFu.Tools.Log.Error(E, "strSql=" + strSql.ToString());
            }
        }

        #endregion
	} 
}
