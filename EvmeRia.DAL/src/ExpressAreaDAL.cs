/*
 * Reads and writes per-region shipping fee rows in the ExpressArea table for a given site, Eid and
 * SendTyle; the table name gets the configured table prefix. The methods ending in Trans, plus the
 * ref-command overloads of GetModelbyArea and GetModelbyProvince, only fill in CommandText and
 * parameters on a SqlCommand that the caller supplies. TransAdd owns the connection and
 * transaction and runs those builders in sequence. For each submitted row it counts existing
 * matches, then updates or inserts, and finally deletes the stored rows of that site, Eid and
 * SendTyle that the submission does not name, committing only if every write succeeds.
 * GetModelbyArea, GetModelList and Delete open their own connection through SQLHelper, and
 * DataRowToModel maps result rows back to ExpressAreaModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AooFu.Tools;
using EvmeRia.Core;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 运费区域数据库操作
    /// </summary>
    public class ExpressAreaDAL
    {
        /// <summary>
        /// Shared instance supplied by DALFactory; TransAdd calls the command builders through it.
        /// </summary>
        public static ExpressAreaDAL Instance
        {
            get { return DALFactory<ExpressAreaDAL>.Instance; }
        }
        /// <summary>
        /// 添加省市区运费事务
        /// </summary>
        public void AddTrans(ref SqlCommand cmd,ExpressAreaModel model)
        {
            // Declared outside the try so the catch can log whatever SQL text had been built
            // before a failure.
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // The column list and the placeholder list pair up by position, while values reach
                // the placeholders by name. A new column therefore needs an entry in both lists
                // plus a parameter whose index matches its assignment below.
                sqlstr.AppendFormat("insert into {0}ExpressArea(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append("SiteId,AgentsId,Eid,SendTyle,ProvinceCode,CityCode,AreaCode,EStyle,FistCount,FirstMoney,SecondCount,SecondMoney,UniteMoney,IsManFree,MinFreeMoney,ModTime,AddTime)");
                sqlstr.Append(" values (");
                sqlstr.Append("@SiteId,@AgentsId,@Eid,@SendTyle,@ProvinceCode,@CityCode,@AreaCode,@EStyle,@FistCount,@FirstMoney,@SecondCount,@SecondMoney,@UniteMoney,@IsManFree,@MinFreeMoney,@ModTime,@AddTime)");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId",SqlDbType.Int,4),
					new SqlParameter("@AgentsId",SqlDbType.Int,4),
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1),
					new SqlParameter("@ProvinceCode",SqlDbType.NVarChar,6),
					new SqlParameter("@CityCode",SqlDbType.NVarChar,6),
					new SqlParameter("@AreaCode",SqlDbType.NVarChar,6),
					new SqlParameter("@EStyle",SqlDbType.TinyInt,1),
					new SqlParameter("@FistCount",SqlDbType.Int,4),
					new SqlParameter("@FirstMoney",SqlDbType.Decimal,9),
					new SqlParameter("@SecondCount",SqlDbType.Int,4),
					new SqlParameter("@SecondMoney",SqlDbType.Decimal,9),
					new SqlParameter("@UniteMoney",SqlDbType.Decimal,9),
					new SqlParameter("@IsManFree",SqlDbType.Bit,1),
					new SqlParameter("@MinFreeMoney",SqlDbType.Decimal,9),
					new SqlParameter("@ModTime",SqlDbType.DateTime),
					new SqlParameter("@AddTime",SqlDbType.DateTime)};
                // Indexes follow the array declaration order, from index 0 for @SiteId to index 16
                // for @AddTime. A mismatch binds a value to the wrong column with no error, as
                // long as the types convert.
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.AgentsId;
                parameters[2].Value = model.Eid;
                parameters[3].Value = model.SendTyle;
                parameters[4].Value = model.ProvinceCode;
                parameters[5].Value = model.CityCode;
                parameters[6].Value = model.AreaCode;
                parameters[7].Value = model.EStyle;
                parameters[8].Value = model.FistCount;
                parameters[9].Value = model.FirstMoney;
                parameters[10].Value = model.SecondCount;
                parameters[11].Value = model.SecondMoney;
                parameters[12].Value = model.UniteMoney;
                parameters[13].Value = model.IsManFree;
                parameters[14].Value = model.MinFreeMoney;
                parameters[15].Value = model.ModTime;
                parameters[16].Value = model.AddTime;
                // Only sets the text and parameters; the caller executes the command inside its
                // transaction. The caller must also clear cmd.Parameters first, because AddRange
                // appends to whatever is already there.
                cmd.CommandText = sqlstr.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                // Errors are logged together with the SQL built so far and are not rethrown, so
                // the method returns normally either way.
                Log.Error(ex, "strSql=" + sqlstr.ToString());
            }
        }
        /// <summary>
        /// 更新省市区运费事务
        /// </summary>
        public void UpdateTrans(ref SqlCommand cmd, ExpressAreaModel model)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // The where clause matches on the same @ProvinceCode or @AreaCode value that the
                // set list writes, so that key column keeps its value on matched rows. The other
                // code columns, such as CityCode in the AreaCode case, can still change.
                sqlstr.AppendFormat("update {0}ExpressArea set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append("SiteId=@SiteId,");
                sqlstr.Append("ProvinceCode=@ProvinceCode,");
                sqlstr.Append("CityCode=@CityCode,");
                sqlstr.Append("AreaCode=@AreaCode,");
                sqlstr.Append("EStyle=@EStyle,");
                sqlstr.Append("FistCount=@FistCount,");
                sqlstr.Append("FirstMoney=@FirstMoney,");
                sqlstr.Append("SecondCount=@SecondCount,");
                sqlstr.Append("SecondMoney=@SecondMoney,");
                sqlstr.Append("UniteMoney=@UniteMoney,");
                sqlstr.Append("IsManFree=@IsManFree,");
                sqlstr.Append("MinFreeMoney=@MinFreeMoney,");
                sqlstr.Append("ModTime=@ModTime ");
                // The row is found by Eid, SendTyle and AreaCode (ProvinceCode for the three
                // special provinces), not SiteId. AgentsId and AddTime are not changed by an update.
                if ((model.ProvinceCode == "710000") || (model.ProvinceCode == "810000") || (model.ProvinceCode == "820000"))
                {
                    // Example: a model with ProvinceCode 810000 matches every row of that Eid and
                    // SendTyle that carries this province code, whatever its AreaCode.
                    sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and ProvinceCode=@ProvinceCode");
                }
                else
                {
                    // All other provinces are matched at AreaCode level; for example, AreaCode
                    // 100001 touches only rows with that exact code.
                    sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and AreaCode=@AreaCode");
                }
                // Fifteen parameters cover both the set and the where placeholders. @Eid and
                // @SendTyle come last here, unlike in AddTrans, so the index assignments below
                // must follow this array and not the insert one.
                SqlParameter[] parameters = {
					new SqlParameter("@SiteId",SqlDbType.Int,4),
					new SqlParameter("@ProvinceCode",SqlDbType.NVarChar,6),
					new SqlParameter("@CityCode",SqlDbType.NVarChar,6),
					new SqlParameter("@AreaCode",SqlDbType.NVarChar,6),
					new SqlParameter("@EStyle",SqlDbType.TinyInt,1),
					new SqlParameter("@FistCount",SqlDbType.Int,4),
					new SqlParameter("@FirstMoney",SqlDbType.Decimal,9),
					new SqlParameter("@SecondCount",SqlDbType.Int,4),
					new SqlParameter("@SecondMoney",SqlDbType.Decimal,9),
					new SqlParameter("@UniteMoney",SqlDbType.Decimal,9),
					new SqlParameter("@IsManFree",SqlDbType.Bit,1),
					new SqlParameter("@MinFreeMoney",SqlDbType.Decimal,9),
					new SqlParameter("@ModTime",SqlDbType.DateTime),
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1)};
                parameters[0].Value = model.SiteId;
                parameters[1].Value = model.ProvinceCode;
                parameters[2].Value = model.CityCode;
                parameters[3].Value = model.AreaCode;
                parameters[4].Value = model.EStyle;
                parameters[5].Value = model.FistCount;
                parameters[6].Value = model.FirstMoney;
                parameters[7].Value = model.SecondCount;
                parameters[8].Value = model.SecondMoney;
                parameters[9].Value = model.UniteMoney;
                parameters[10].Value = model.IsManFree;
                parameters[11].Value = model.MinFreeMoney;
                parameters[12].Value = model.ModTime;
                parameters[13].Value = model.Eid;
                parameters[14].Value = model.SendTyle;
                cmd.CommandText = sqlstr.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
            }
        }
        /// <summary>
        /// 删除省市区运费事务
        /// </summary>
        public void DeleteTrans(ref SqlCommand cmd,int SiteID,int Eid,int SendTyle,string areacodelist,string parentcodelist)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // Removes the rows of this site, Eid and SendTyle that were not part of the latest
                // submission. A row is deleted only when both not-in tests hold, so it survives if
                // its AreaCode is in areacodelist or its ProvinceCode is in parentcodelist.
                sqlstr.AppendFormat("delete from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                List<SqlParameter> codeparameters = new List<SqlParameter>();
                // Both lists fill one shared parameter list, and the distinct prefixes keep the
                // names apart, for example @AreaCodeIn0 and @ProvinceCodeIn0.
                string areaparams = BuildInParams(areacodelist, "@AreaCodeIn", codeparameters);
                string parentparams = BuildInParams(parentcodelist, "@ProvinceCodeIn", codeparameters);
                // Example: areacodelist "0,100001" and parentcodelist "0,810000" produce AreaCode
                // not in(@AreaCodeIn0,@AreaCodeIn1) and ProvinceCode not
                // in(@ProvinceCodeIn0,@ProvinceCodeIn1). The codes travel as parameter values
                // rather than being placed in the text.
                sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID and AreaCode not in(" + areaparams + ") and ProvinceCode not in(" + parentparams + ")");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID",SqlDbType.Int,4),
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1)};
                parameters[0].Value = SiteID;
                parameters[1].Value = Eid;
                parameters[2].Value = SendTyle;
                cmd.CommandText = sqlstr.ToString();
                cmd.Parameters.AddRange(parameters);
                // The fixed parameters and the generated in-list parameters are appended together;
                // the caller clears cmd.Parameters beforehand.
                cmd.Parameters.AddRange(codeparameters.ToArray());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
            }
        }
        /// <summary>
        /// 将逗号分隔的编码列表转换成参数列表
        /// </summary>
        private static string BuildInParams(string codelist, string prefix, List<SqlParameter> codeparameters)
        {
            // A null list is treated as empty. Splitting an empty string still yields one element,
            // so at least one parameter is always produced and the in() list is never
            // syntactically empty.
            string[] codes = (codelist ?? "").Split(',');
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < codes.Length; i++)
            {
                // Each name is the prefix plus the zero-based position, so "0,100001" with prefix
                // @AreaCodeIn yields @AreaCodeIn0 and @AreaCodeIn1.
                string name = prefix + i;
                if (i > 0)
                {
                    names.Append(",");
                }
                names.Append(name);
                // Each code is trimmed before binding, so "0, 100001" matches the same rows as
                // "0,100001".
                SqlParameter parameter = new SqlParameter(name, SqlDbType.NVarChar);
                parameter.Value = codes[i].Trim();
                codeparameters.Add(parameter);
            }
            // Returns only the comma-joined names; the values travel in codeparameters, which the
            // caller adds to the command.
            return names.ToString();
        }
        /// <summary>
        /// 根据地区编码查询对应多少条目
        /// </summary>
        public void GetModelbyArea(ref SqlCommand cmd, int Eid, int SendTyle, int SiteID, string AreaCode)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // TransAdd runs this count form through ExecuteScalar to choose between
                // UpdateTrans and AddTrans. It filters on SiteID, Eid, SendTyle and the exact
                // AreaCode.
                sqlstr.Append("select count(1) ");
                sqlstr.AppendFormat(" from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID and AreaCode=@AreaCode");
                SqlParameter[] parameters = {
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1),
					new SqlParameter("@AreaCode",SqlDbType.NVarChar,6),
					new SqlParameter("@SiteID",SqlDbType.Int,4)							};
                // Values are assigned by index in the declared order Eid, SendTyle, AreaCode,
                // SiteID, which differs from the order in the where clause; the binding itself is
                // by name.
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = AreaCode;
                parameters[3].Value = SiteID;
                cmd.CommandText = sqlstr.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
            }
        }
        /// <summary>
        /// 根据地区编码查询对应实体
        /// </summary>
        public ExpressAreaModel GetModelbyArea(int Eid, int SendTyle, int SiteID, string AreaCode)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // Unlike the ref overload, this one runs the query itself on a new connection via
                // SQLHelper and maps the result.
                sqlstr.Append("select * ");
                sqlstr.AppendFormat(" from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID and AreaCode=@AreaCode");
                SqlParameter[] parameters = {
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1),
					new SqlParameter("@AreaCode",SqlDbType.NVarChar,6),
					new SqlParameter("@SiteID",SqlDbType.Int,4)							};
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = AreaCode;
                parameters[3].Value = SiteID;
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlstr.ToString(), parameters);
                // No match returns null; when several rows match, only the first row of the result
                // set is mapped and the rest are ignored.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    return DataRowToModel(ds.Tables[0].Rows[0]);
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
                // A failure is logged and also yields null, the same result as no match.
                return null;
            }
        }
        /// <summary>
        /// 根据一级地区编码查询对应多少条目
        /// </summary>
        public void GetModelbyProvince(ref SqlCommand cmd, int Eid, int SendTyle, int SiteID, string ProvinceCode)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // Province-level count, used by TransAdd for the three listed province codes; it
                // matches ProvinceCode instead of AreaCode and is read with ExecuteScalar.
                sqlstr.Append("select count(1) ");
                sqlstr.AppendFormat(" from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID and ProvinceCode=@ProvinceCode");
                SqlParameter[] parameters = {
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1),
					new SqlParameter("@ProvinceCode",SqlDbType.NVarChar,6),
					new SqlParameter("@SiteID",SqlDbType.Int,4)							};
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = ProvinceCode;
                parameters[3].Value = SiteID;
                cmd.CommandText = sqlstr.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
            }
        }
        /// <summary>
        /// 查询商户配送方式的邮费列表
        /// </summary>
        public List<ExpressAreaModel> GetModelList(int Eid, int SendTyle, int SiteID)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // DataRowToModel reads each of these columns by name, and the DataRow indexer
                // throws for a column missing from the result, so the two lists must stay in step.
                sqlstr.Append("select SiteId,AgentsId,Eid,SendTyle,ProvinceCode,CityCode,AreaCode,EStyle,FistCount,FirstMoney,SecondCount,SecondMoney,UniteMoney,IsManFree,MinFreeMoney,ModTime,AddTime ");
                sqlstr.AppendFormat(" from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1),
					new SqlParameter("@SiteID",SqlDbType.Int,4)							};
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = SiteID;
                List<ExpressAreaModel> list = new List<ExpressAreaModel>();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlstr.ToString(), parameters);
                // No matching rows returns null rather than an empty list, so callers must check
                // for null.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ExpressAreaModel model;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        model = new ExpressAreaModel();
                        model = DataRowToModel(dr);
                        list.Add(model); 
                    }
                    return list;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
                // Errors are logged and also return null.
                return null;
            }
        }
        /// <summary>
        /// 将DataRow转换成ExpressAreaModel对象
        /// </summary>
        /// <param name="row">行数据源</param>
        /// <returns>返回转换后的ExpressAreaModel</returns>
        public ExpressAreaModel DataRowToModel(DataRow row){
            // Properties not set below keep ExpressAreaModel's defaults; a null row returns such a
            // default model, not null.
            ExpressAreaModel model = new ExpressAreaModel();
            if (row != null)
            {
                // A database NULL arrives as DBNull, whose ToString is empty. The != "" test is
                // therefore what skips NULL columns; the != null test alone would not.
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                if (row["Eid"] != null && row["Eid"].ToString() != "")
                {
                    model.Eid = int.Parse(row["Eid"].ToString());
                }
                if (row["SendTyle"] != null && row["SendTyle"].ToString() != "")
                {
                    // SendTyle is read through its string form, so a tinyint column value becomes
                    // an int without a cast.
                    model.SendTyle = int.Parse(row["SendTyle"].ToString());
                }
                // The string codes have no empty check, so a NULL column sets the property to an
                // empty string instead of leaving it untouched.
                if (row["ProvinceCode"] != null)
                {
                    model.ProvinceCode = row["ProvinceCode"].ToString();
                }
                if (row["CityCode"] != null)
                {
                    model.CityCode = row["CityCode"].ToString();
                }
                if (row["AreaCode"] != null)
                {
                    model.AreaCode = row["AreaCode"].ToString();
                }
                if (row["EStyle"] != null && row["EStyle"].ToString() != "")
                {
                    model.EStyle = int.Parse(row["EStyle"].ToString());
                }
                if (row["FistCount"] != null && row["FistCount"].ToString() != "")
                {
                    model.FistCount = int.Parse(row["FistCount"].ToString());
                }
                if (row["FirstMoney"] != null && row["FirstMoney"].ToString() != "")
                {
                    // decimal.Parse and DateTime.Parse in this method use the current culture,
                    // which is also the culture ToString used to format the value, so the round
                    // trip holds within one process.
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
                if (row["IsManFree"] != null && row["IsManFree"].ToString() != "")
                {
                    // A bit column comes back as a bool whose ToString is "True", so the lowercase
                    // comparison catches it. "1" covers integer-typed values, and any other
                    // non-empty text maps to false.
                    if ((row["IsManFree"].ToString() == "1") || (row["IsManFree"].ToString().ToLower() == "true"))
                    {
                        model.IsManFree = true;
                    }
                    else
                    {
                        model.IsManFree = false;
                    }
                }
                if (row["MinFreeMoney"] != null && row["MinFreeMoney"].ToString() != "")
                {
                    model.MinFreeMoney = decimal.Parse(row["MinFreeMoney"].ToString());
                }
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
            }
            return model;
        }
        /// <summary>
        /// 删除指定配送方式的所有邮费(固定邮费模式用)
        /// </summary>
        public void DeleteAreaTrans(ref SqlCommand cmd,int SiteID, int Eid, int SendTyle)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // Removes every fee row for this site, Eid and SendTyle with no code filter; it
                // only prepares cmd for the caller's transaction.
                sqlstr.AppendFormat("delete from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append(" where Eid=@Eid and SiteID=@SiteID and SendTyle=@SendTyle");
                SqlParameter[] parameters = {
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SiteID",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.Int,1)					};
                parameters[0].Value = Eid;
                parameters[1].Value = SiteID;
                parameters[2].Value = SendTyle;
                cmd.CommandText = sqlstr.ToString();
                cmd.Parameters.AddRange(parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
            }
        }
        /// <summary>
        /// 删除指定配送方式的所有邮费(固定邮费模式用)
        /// </summary>
        public bool Delete(int SiteID, int Eid, int SendTyle)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                // Same delete as DeleteAreaTrans, but executed at once on its own connection
                // rather than inside a transaction.
                sqlstr.AppendFormat("delete from {0}ExpressArea ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sqlstr.Append(" where Eid=@Eid and SendTyle=@SendTyle and SiteID=@SiteID");
                SqlParameter[] parameters = {
					new SqlParameter("@Eid",SqlDbType.Int,4),
					new SqlParameter("@SendTyle",SqlDbType.TinyInt,1),
					new SqlParameter("@SiteID",SqlDbType.Int,4)							};
                parameters[0].Value = Eid;
                parameters[1].Value = SendTyle;
                parameters[2].Value = SiteID;
                int num = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sqlstr.ToString(), parameters);
                // Returns true only when at least one row was removed; deleting from an empty set
                // returns false, the same as an error does.
                if (num > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sqlstr.ToString());
                return false;
            }
        }
        /// <summary>
        /// 批量添加省市区运费
        /// </summary>
        /// <returns>-10出错 -6更新未通过 1成功</returns>
        public int TransAdd(List<ExpressAreaModel> ExpressArealist,int SiteID,int Eid,int SendTyle)
        {
            // Result code: 1 after commit, -10 when an exception is caught; the -6 case returns
            // directly from inside the loop.
            int num = 0;
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                // Opened outside the try, so a failure to connect or begin the transaction
                // propagates to the caller instead of becoming -10.
                conn.Open();
                SqlTransaction sqlTran = conn.BeginTransaction("SaveToOfficialDB");
                // One command and one transaction are shared by every statement below. Each
                // builder call replaces CommandText, and the parameters are cleared between steps.
                SqlCommand cmd = conn.CreateCommand();
                cmd.Connection = conn;
                cmd.Transaction = sqlTran;
                try
                {
                    int result = 0;
                    // Both lists start with "0", so the in() lists built by DeleteTrans have at
                    // least one entry even when the submission is empty or has no rows of one
                    // kind.
                    string areacodelist = "0";
                    string parentcodelist = "0";
                    // Example: rows with AreaCode 100001 and ProvinceCode 810000 leave
                    // areacodelist "0,100001" and parentcodelist "0,810000". The first row is
                    // checked and saved by area, the second by province.
                    foreach (ExpressAreaModel model in ExpressArealist)
                    {
                        // Same three province codes as in UpdateTrans. The two checks must agree;
                        // otherwise the count is taken on one key and the update matches on the
                        // other.
                        if ((model.ProvinceCode == "710000") || (model.ProvinceCode == "810000") || (model.ProvinceCode == "820000"))
                        {
                            parentcodelist = parentcodelist + "," + model.ProvinceCode;
                            cmd.Parameters.Clear();
                            Instance.GetModelbyProvince(ref cmd, Eid, SendTyle, SiteID, model.ProvinceCode);
                            // ExecuteScalar returns the count(1) value; a result above zero means
                            // a row already exists for the key.
                            result = int.Parse(cmd.ExecuteScalar().ToString());
                        }
                        else
                        {
                            areacodelist = areacodelist + "," + model.AreaCode;
                            cmd.Parameters.Clear();
                            Instance.GetModelbyArea(ref cmd, Eid, SendTyle, SiteID, model.AreaCode);
                            result = int.Parse(cmd.ExecuteScalar().ToString());
                        }
                        // Clearing here is needed because AddRange appends, and the count query's
                        // parameters would otherwise remain on the command for the write.
                        cmd.Parameters.Clear();
                        if (result > 0)
                        {
                            Instance.UpdateTrans(ref cmd, model);
                        }
                        else
                        {
                            Instance.AddTrans(ref cmd, model);
                        }
                        // Number of rows affected by the update or insert; zero means nothing was
                        // written.
                        result = cmd.ExecuteNonQuery();
                        if ((result.ToString().Trim().Length <= 0) || (result <= 0))
                        {
                            // Any zero-row write aborts the whole batch. The transaction is rolled
                            // back and set to null so the finally block does not roll back a
                            // second time, and the method reports -6.
                            sqlTran.Rollback();
                            sqlTran = null;
                            return -6;
                        }
                    }
                    cmd.Parameters.Clear();
                    // Runs only after every row was saved and removes stored rows this submission
                    // no longer lists. Its row count is not checked, so deleting nothing still
                    // commits.
                    Instance.DeleteTrans(ref cmd, SiteID, Eid, SendTyle, areacodelist, parentcodelist);
                    result = cmd.ExecuteNonQuery();

                    sqlTran.Commit();
                    // Setting sqlTran to null after commit tells the finally block there is
                    // nothing left to roll back.
                    sqlTran = null;
                    num = 1;
                }
                catch (Exception ex)
                {
                    // Any exception ends up here, including a failure to parse the scalar count.
                    // The transaction is still set, so the finally block rolls it back.
                    Log.Error(ex, "");
                    num = -10;
                }
                finally
                {
                    // A non-null transaction here means neither the commit nor the -6 rollback
                    // happened, which is only the exception path.
                    if (sqlTran != null)
                    {
                        sqlTran.Rollback();
                        sqlTran = null;
                    }
                    if (conn != null)
                    {
                        // Close runs on every path out of the try, and the using block also
                        // disposes the connection.
                        conn.Close();
                    }
                }
            }
            return num;
        }
    }
}
