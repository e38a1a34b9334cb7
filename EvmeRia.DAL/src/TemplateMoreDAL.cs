/*
 * Stores and reads TemplateMore rows on the main RDBS connection, in the table named by the
 * configured prefix. Each row holds a name and phone tied to a site, an agent, a list number and a
 * seller open ID. Add inserts a row and returns its new identity. Update and Delete act on one row
 * matched by both ID and SiteID, so a call made for one site cannot change another site's row.
 * GetModel and GetModelList read rows back through DataRowToModel, which turns each DataRow into a
 * TemplateMoreModel. Errors are logged and reported as 0, false or null.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
using System.Collections.Generic;

namespace EvmeRia.DAL
{
    public class TemplateMoreDAL
    {
        public static TemplateMoreDAL Instance
        {
            get { return DALFactory<TemplateMoreDAL>.Instance; }
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(TemplateMoreModel model)
        {
            StringBuilder strSql=new StringBuilder();
            // The outer catch covers failures while the SQL and parameters are built, such as
            // reading the configuration. It logs without the SQL text, because the text may be
            // incomplete.
            try
            {
                strSql.AppendFormat("insert into {0}TemplateMore(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append("SiteID,AgentsID,ListID,Name,Phone,SellerOpenId,AddTime,ModTime)");
                strSql.Append(" values (");
                strSql.Append("@SiteID,@AgentsID,@ListID,@Name,@Phone,@SellerOpenId,@AddTime,@ModTime)");
                // The appended select returns the identity value just generated in this session,
                // so ExecuteScalar yields the new ID instead of a row count.
                strSql.Append(";select @@IDENTITY");
                SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsID", SqlDbType.Int,4),
					new SqlParameter("@ListID", SqlDbType.TinyInt,1),
					new SqlParameter("@Name", SqlDbType.NVarChar,20),
					new SqlParameter("@Phone", SqlDbType.NVarChar,20),
                    new SqlParameter("@SellerOpenId",SqlDbType.NVarChar,128),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
                parameters[0].Value = model.SiteID;
                parameters[1].Value = model.AgentsID;
                // ListID is sent as TinyInt, so a value outside 0 to 255 does not fit and the
                // insert ends in the catch, returning 0.
                parameters[2].Value = model.ListID;
                parameters[3].Value = model.Name;
                parameters[4].Value = model.Phone;
                parameters[5].Value = model.SellerOpenId;
                // AddTime and ModTime are both stamped with the server clock here, and the model's
                // own values are ignored. The two separate Now calls can differ slightly.
                parameters[6].Value = DateTime.Now;
                parameters[7].Value = DateTime.Now;
                int result;                
                try
                {
                    // Convert.ToInt32 turns the decimal identity into an int. A DBNull result
                    // throws and ends in the catch, so 0 means no row was added.
                    result = Convert.ToInt32(SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters));
                    return result;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "strSql=" + strSql.ToString());
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                return 0;
            }
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(TemplateMoreModel model)
        {
            StringBuilder strSql = new StringBuilder();
            // Only Name, Phone and ModTime change. SiteID, AgentsID, ListID, SellerOpenId and
            // AddTime keep their stored values.
            strSql.AppendFormat("update {0}TemplateMore set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            strSql.Append("Name=@Name,");
            strSql.Append("Phone=@Phone,");
            strSql.Append("ModTime=@ModTime");
            strSql.Append(" where ID=@ID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@Name", SqlDbType.NVarChar,20),
					new SqlParameter("@Phone", SqlDbType.NVarChar,20),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@ID", SqlDbType.Int,4)};
            parameters[0].Value = model.SiteID;
            parameters[1].Value = model.Name;
            parameters[2].Value = model.Phone;
            // Unlike Add, ModTime comes from the model, so the caller must set it.
            // DateTime.MinValue is below the SQL DateTime range, and the call then returns false.
            parameters[3].Value =model.ModTime;
            parameters[4].Value = model.ID;
            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text, strSql.ToString(), parameters);
                // False covers both an exception and no row matching this ID within this SiteID.
                if (result > 0)
                {
                    return true;
                }
                return false;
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
        public bool Delete(int ID,int SiteID)
        {
            StringBuilder strSql = new StringBuilder();
            // The ID alone is not enough: the row must also belong to SiteID, or nothing is
            // deleted and the result is false.
            strSql.Append(string.Format("delete from {0}TemplateMore ",ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append(" where ID=@ID and SiteID=@SiteID");
            SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID",SqlDbType.Int,4)
                    };
            parameters[0].Value = ID;
            parameters[1].Value = SiteID;
            try
            {
                int result = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text, strSql.ToString(), parameters);
                if (result > 0)
                {
                    return true;
                }
                return false;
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
        public TemplateMoreModel GetModel(int ID,int SiteId)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // ID and SiteId together select at most one row. The nine listed columns are
                // exactly the ones DataRowToModel reads.
                strSql.AppendFormat("select  top 1 ID,SiteID,AgentsID,ListID,Name,Phone,SellerOpenId,AddTime,ModTime from {0}TemplateMore ",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where ID=@ID and SiteId=@SiteId");
                SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
                    new SqlParameter("@SiteId",SqlDbType.Int,4)
                    };
                parameters[0].Value = ID;
                parameters[1].Value = SiteId;
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString,CommandType.Text, strSql.ToString(), parameters);
                // A missing row returns null, the same value as a failed query, so callers cannot
                // tell the two apart.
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
                Log.Error(ex, "strSql=" + strSql.ToString());
                return null;

            }
        }

        public List<TemplateMoreModel> GetModelList(int SiteId, int ListID)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // Returns every row of the given list for one site, in the order the database
                // returns them, since there is no ORDER BY.
                strSql.AppendFormat("select  ID,SiteID,AgentsID,ListID,Name,Phone,SellerOpenId,AddTime,ModTime from {0}TemplateMore ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                strSql.Append(" where ListID=@ListID and SiteId=@SiteId");
                SqlParameter[] parameters = {
                    new SqlParameter("@ListID",SqlDbType.TinyInt,1),
                    new SqlParameter("@SiteId", SqlDbType.Int, 4)
                    };
                parameters[0].Value = ListID;
                parameters[1].Value = SiteId;
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // When there are no rows the result is null, not an empty list, so callers must
                // check for null before iterating.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    List<TemplateMoreModel> list = new List<TemplateMoreModel>();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        TemplateMoreModel model = new TemplateMoreModel();
                        model = DataRowToModel(ds.Tables[0].Rows[i]);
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
        /// 对象实体绑定数据
        /// </summary>
        public TemplateMoreModel DataRowToModel(DataRow row)
        {
            // A null row yields a model with only default values. The row must contain all nine
            // columns, because indexing a missing column throws.
            TemplateMoreModel model=new TemplateMoreModel();
            if (row != null)
            {
                // DBNull.ToString() is "", so null numeric and date columns are skipped and keep
                // the model's defaults. For example, a null ModTime leaves ModTime unchanged.
                if(row["ID"]!=null && row["ID"].ToString()!="")
                {
                    model.ID=int.Parse(row["ID"].ToString());
                }
                if(row["SiteID"]!=null && row["SiteID"].ToString()!="")
                {
                    model.SiteID=int.Parse(row["SiteID"].ToString());
                }
                if (row["AgentsID"] != null && row["AgentsID"].ToString() != "")
                {
                    model.AgentsID = int.Parse(row["AgentsID"].ToString());
                }
                if (row["ListID"] != null && row["ListID"].ToString() != "")
                {
                    model.ListID = int.Parse(row["ListID"].ToString());
                }
                // Text columns have no empty check, so a DBNull Name, Phone or SellerOpenId
                // becomes "" rather than null.
                if(row["Name"]!=null)
                {
                    model.Name=row["Name"].ToString();
                }
                if(row["Phone"]!=null)
                {
                    model.Phone=row["Phone"].ToString();
                }
                if(row["SellerOpenId"]!=null)
                {
                    model.SellerOpenId=row["SellerOpenId"].ToString();
                }
                // The dates go through a string and are parsed back using the current culture's
                // format.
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


    }
}
