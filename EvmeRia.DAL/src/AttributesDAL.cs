/*
 * Reads and writes rows of the Attributes table, where each row belongs to an attribute group and
 * a site and the table name carries the configured prefix. Lookups run through SQLHelper and map
 * rows with DataRowToModel, and they return null when nothing matches or when an error is logged.
 * The methods whose names end in Trans only load SQL text and parameters into a SqlCommand that
 * the caller owns. TransDeleteAttr drives two of them: it opens its own connection and
 * transaction, loads the command in turn from AttributeValuesDAL and from this class, clears the
 * parameters between statements and executes each one. Deleting by category reaches attributes
 * through the AttributeGroups table, so those group rows must still exist when it runs.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using AooFu.Tools;

using EvmeRia.Core;
using System.Collections.Generic;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 【商品属性表】【Attributes】数据库层-AttributesDAL类
    /// </summary>
    public class AttributesDAL
    {
        /// <summary>
        ///  商品属性表 的静态实例
        /// </summary>
        public static AttributesDAL Instance
        {
            get { return DALFactory<AttributesDAL>.Instance; }
        }

        /// <summary>
        /// 根据传入参数查询商品属性表 数据
        /// </summary>
        /// <param name="AttrId"></param>
        /// <returns>返回查询获得的商品属性表 实体</returns>
        public AttributesModel GetModel(int AttrId, int SiteID)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // Both AttrId and SiteID must match. The method returns null when no row matches,
                // when a value fails to parse or when the query fails.
                sbSql.AppendFormat("select  top 1 AttrId,AgentsId,SiteId,Title,AttrGroupId,IsFilter,DisplayOrder,AddTime,ModTime from {0}Attributes ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append(" where AttrId=@AttrId and SiteID=@SiteID");

                var sqlParams = new[]
			    {                     
                    new SqlParameter("@AttrId", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                       
			    };

                sqlParams[0].Value = AttrId;
                sqlParams[1].Value = SiteID;

                AttributesModel model = new AttributesModel();
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sbSql.ToString(), sqlParams);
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
                Log.Error(ex, "strSql=" + sbSql.ToString());
                return null;
            }

        }

        /// <summary>
        /// 根据属性组id查询商品属性表 数据
        /// </summary>
        /// <param name="Groupid"></param>
        /// <returns>返回查询获得的商品属性表 实体</returns>
        public List<AttributesModel> GetModelbyGroup(int Groupid, int SiteID)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // The query has no top and no order by, so it returns every attribute of the group
                // for the site in whatever order the database gives.
                sbSql.AppendFormat("select  AttrId,AgentsId,SiteId,Title,AttrGroupId,IsFilter,DisplayOrder,AddTime,ModTime from {0}Attributes ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append(" where AttrGroupId=@AttrGroupId and SiteID=@SiteID");

                var sqlParams = new[]
			    {                     
                    new SqlParameter("@AttrGroupId", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                       
			    };

                sqlParams[0].Value = Groupid;
                sqlParams[1].Value = SiteID;

                List<AttributesModel> list = new List<AttributesModel>();

                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, sbSql.ToString(), sqlParams);
                // An empty result gives null, not an empty list, so callers must test for null
                // before they iterate.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        AttributesModel attModel = DataRowToModel(ds.Tables[0].Rows[i]);
                        
                        list.Add(attModel);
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
                Log.Error(ex, "strSql=" + sbSql.ToString());
                return null;
            }

        }

        /// <summary>
        /// 根据DataRow导入商品属性表 数据
        /// </summary>
        /// <param name="row"></param>
        /// <returns>返回查询获得的商品属性表 实体</returns>
        public AttributesModel DataRowToModel(DataRow row)
        {
            // Follows the same mapping rules as AttributeGroupsDAL.DataRowToModel. A null row
            // gives a default model, columns that hold DB null keep their defaults, and a missing
            // column makes the indexer throw.
            AttributesModel model = new AttributesModel();
            if (row != null)
            {
                //表示属性id
                if (row["AttrId"] != null && row["AttrId"].ToString() != "")
                {
                    model.AttrId = int.Parse(row["AttrId"].ToString());
                }
                //代理商ID
                if (row["AgentsId"] != null && row["AgentsId"].ToString() != "")
                {
                    model.AgentsId = int.Parse(row["AgentsId"].ToString());
                }
                //站点ID
                if (row["SiteId"] != null && row["SiteId"].ToString() != "")
                {
                    model.SiteId = int.Parse(row["SiteId"].ToString());
                }
                //属性名称
                if (row["Title"] != null)
                {
                    model.Title = row["Title"].ToString();
                }
                //属性组ID
                if (row["AttrGroupId"] != null && row["AttrGroupId"].ToString() != "")
                {
                    model.AttrGroupId = int.Parse(row["AttrGroupId"].ToString());
                }
                //是否是筛选属性，如果是平台级筛选属性，搜索调用
                if (row["IsFilter"] != null && row["IsFilter"].ToString() != "")
                {
                    // A bit column comes back as a bool whose text is "True", which matches here
                    // after ToLower, while "1" covers integer columns. For example, "True" gives
                    // true and "0" or "False" gives false. A null cell never reaches this test and
                    // leaves IsFilter at its default.
                    if ((row["IsFilter"].ToString() == "1") || (row["IsFilter"].ToString().ToLower() == "true"))
                    {
                        model.IsFilter = true;
                    }
                    else
                    {
                        model.IsFilter = false;
                    }
                }
                //属性名称的显示顺序
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                //添加时间
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                //最后修改时间
                if (row["ModTime"] != null && row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
            }
            return model;
        }


        /// <summary>
        /// 插入商品属性表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="model"></param>
        public void AddTrans(ref SqlCommand cmd, AttributesModel model)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                sbSql.AppendFormat("insert into {0}Attributes(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append("AgentsId,SiteId,Title,AttrGroupId,IsFilter,DisplayOrder,AddTime,ModTime)");
                sbSql.Append(" values (");
                sbSql.Append("@AgentsId,@SiteId,@Title,@AttrGroupId,@IsFilter,@DisplayOrder,@AddTime,@ModTime)");
                // AttrId is left to the database. The appended select @@IDENTITY lets an
                // ExecuteScalar call on this command return the new AttrId.
                sbSql.Append(";select @@IDENTITY");
                var sqlParams = new[]
                {
                    new SqlParameter("@AgentsId", SqlDbType.Int, 4),
                    new SqlParameter("@SiteId", SqlDbType.Int, 4),
                    new SqlParameter("@Title", SqlDbType.NVarChar, 30),
                    new SqlParameter("@AttrGroupId", SqlDbType.Int, 4),
                    new SqlParameter("@IsFilter", SqlDbType.Bit, 1),
                    new SqlParameter("@DisplayOrder", SqlDbType.Int, 4),
                    new SqlParameter("@AddTime", SqlDbType.DateTime),
                    new SqlParameter("@ModTime", SqlDbType.DateTime)
                };

                sqlParams[0].Value = model.AgentsId;
                sqlParams[1].Value = model.SiteId;
                sqlParams[2].Value = model.Title;
                sqlParams[3].Value = model.AttrGroupId;
                sqlParams[4].Value = model.IsFilter;
                sqlParams[5].Value = model.DisplayOrder;
                sqlParams[6].Value = model.AddTime;
                sqlParams[7].Value = model.ModTime;

                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }

        /// <summary>
        /// 更新商品属性表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="model"></param>
        public void UpdateTrans(ref SqlCommand cmd, AttributesModel model)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                // AgentsId and AddTime are never changed here. AttrGroupId can change, which moves
                // the attribute into another group. SiteId only narrows the match.
                sbSql.AppendFormat("update {0}Attributes set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append("Title=@Title,");
                sbSql.Append("AttrGroupId=@AttrGroupId,");
                sbSql.Append("IsFilter=@IsFilter,");
                sbSql.Append("DisplayOrder=@DisplayOrder,");
                sbSql.Append("ModTime=@ModTime");
                sbSql.Append(" where AttrId=@AttrId and SiteId=@SiteId");
                var sqlParams = new[]
                {
                    new SqlParameter("@SiteId", SqlDbType.Int, 4),
                    new SqlParameter("@Title", SqlDbType.NVarChar, 30),
                    new SqlParameter("@AttrGroupId", SqlDbType.Int, 4),
                    new SqlParameter("@IsFilter", SqlDbType.Bit, 1),
                    new SqlParameter("@DisplayOrder", SqlDbType.Int, 4),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@AttrId", SqlDbType.Int, 4)
                };

                sqlParams[0].Value = model.SiteId;
                sqlParams[1].Value = model.Title;
                sqlParams[2].Value = model.AttrGroupId;
                sqlParams[3].Value = model.IsFilter;
                sqlParams[4].Value = model.DisplayOrder;
                sqlParams[5].Value = model.ModTime;
                sqlParams[6].Value = model.AttrId;
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }

        /// <summary>
        /// 删除商品属性表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="SiteID"></param>
        /// <param name="AttrID"></param>
        public void DeleteByAttrIDTrans(ref SqlCommand cmd, int SiteID, int AttrID)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                sbSql.AppendFormat("delete from {0}Attributes ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // Removes the attribute row and nothing else. Its values are deleted by
                // AttributeValuesDAL.DeleteByAttridTrans, which TransDeleteAttr runs before this
                // statement.
                sbSql.Append(" where AttrId=@AttrId and SiteID=@SiteID ");
                var sqlParams = new[]
			    {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@AttrId", SqlDbType.Int,4)
			    };
                sqlParams[0].Value = SiteID;
                sqlParams[1].Value = AttrID;
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }

        /// <summary>
        /// 删除商品属性表 数据
        /// </summary>
        /// <param name="SiteID"></param>
        /// <param name="AttrId"></param>
        /// <param name="IsUse"></param>
        public int TransDeleteAttr(int SiteID, int AttrId, ref bool IsUse)
        {
            // Result is 0 when the attribute is in use and nothing is deleted, 1 after the commit,
            // and -10 when an exception was caught.
            int Result = 0;
            using (SqlConnection Sqlconn = new SqlConnection())
            {
                Sqlconn.ConnectionString = ConfigHelper.GetRDBSConfig().RDBSConnectString;
                Sqlconn.Open();
                // The connection, transaction and command are all local. Both delete statements
                // run on this one command, so they share the transaction.
                SqlTransaction Sqltran = Sqlconn.BeginTransaction("SaveToOfficialDB");
                SqlCommand Sqlcmd = Sqlconn.CreateCommand();
                Sqlcmd.Connection = Sqlconn;
                Sqlcmd.Transaction = Sqltran;
                try
                {
                    object obj = null;

                    //如果存在引用则不允许删除
                    IsUse = ProductSkusTeamDAL.Instance.CheckAttrIsUse(SiteID, AttrId);
                    if (!IsUse)
                    {
                        //删除这个属性的属性值
                        Sqlcmd.Parameters.Clear();
                        AttributeValuesDAL.Instance.DeleteByAttridTrans(ref Sqlcmd, SiteID, AttrId);
                        obj = Sqlcmd.ExecuteNonQuery();
                        if (obj == null || obj.ToString().Trim().Length <= 0)
                        {
                            Sqltran.Rollback();
                            Sqltran = null;
                            Result = -6;
                        }
                        else
                        {
                            //再删除这个属性
                            Sqlcmd.Parameters.Clear();
                            // The attribute row is removed only after its values are gone, and
                            // both deletes commit or roll back together.
                            this.DeleteByAttrIDTrans(ref Sqlcmd, SiteID, AttrId);
                            obj = Sqlcmd.ExecuteNonQuery();
                            if (obj == null || obj.ToString().Trim().Length <= 0)
                            {
                                Sqltran.Rollback();
                                Sqltran = null;
                                Result = -6;
                            }
                        }
                        Sqltran.Commit();
                        // Setting the reference to null tells the finally block that nothing is
                        // left to roll back.
                        Sqltran = null;
                        Result = 1;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    Result = -10;
                }
                finally
                {
                    // This runs on every path. A transaction still set here was neither committed
                    // nor rolled back, for example after the in-use check or after an exception,
                    // so it is rolled back now.
                    if (Sqltran != null)
                    {
                        Sqltran.Rollback();
                        Sqltran = null;
                    }
                    if (Sqlconn != null)
                    {
                        Sqlconn.Close();
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// 删除商品属性表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="SiteID"></param>
        /// <param name="CateId"></param>
        public void DeleteByCateIDTrans(ref SqlCommand cmd, int SiteID, int CateId)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                sbSql.AppendFormat("delete from {0}Attributes ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // The subquery picks the groups of this category on this site, and SiteID is also
                // tested on the attribute rows themselves. This command must run before
                // AttributeGroupsDAL.DeleteTrans removes those groups, or it matches nothing.
                sbSql.AppendFormat(" where AttrGroupId in (select ID from {0}AttributeGroups where SiteID=@SiteID and CateId=@CateId) and SiteID=@SiteID ",ConfigHelper.GetRDBSConfig().RDBSTablePre);
                var sqlParams = new[]
			    {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@CateId", SqlDbType.Int,4)
                    
			    };
                sqlParams[0].Value = SiteID;
                sqlParams[1].Value = CateId;
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }

        /// <summary>
        /// 删除不在id列表的属性数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="SiteID"></param>
        /// <param name="idlist"></param>
        /// <param name="Groupid"></param>
        public void DeleteByIDListTrans(ref SqlCommand cmd, int SiteID, string idlist, int Groupid)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // Keeps only the tokens that parse as integers and rejoins them with commas, so
                // the list placed into the SQL text holds nothing but numbers. For example, "3,
                // x,7" gives "3,7".
                StringBuilder safeIds = new StringBuilder();
                if (!string.IsNullOrEmpty(idlist))
                {
                    foreach (string id in idlist.Split(','))
                    {
                        int value;
                        if (int.TryParse(id.Trim(), out value))
                        {
                            if (safeIds.Length > 0)
                            {
                                safeIds.Append(",");
                            }
                            safeIds.Append(value);
                        }
                    }
                }
                sbSql.AppendFormat("delete from {0}Attributes ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                // With "3,7" the where clause becomes AttrId not in (3,7) and SiteID=@SiteID and
                // AttrGroupId=@AttrGroupId. If idlist is null or empty, or holds no integer, the
                // not in part is dropped and every attribute of the group on that site is deleted.
                sbSql.Append(" where " + (safeIds.Length > 0 ? "AttrId not in (" + safeIds.ToString() + ") and " : "") + "SiteID=@SiteID and AttrGroupId=@AttrGroupId");
                var sqlParams = new[]
			    {
                    new SqlParameter("@SiteID", SqlDbType.Int,4),
                    new SqlParameter("@AttrGroupId", SqlDbType.Int,4)
			    };
                sqlParams[0].Value = SiteID;
                sqlParams[1].Value = Groupid;
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the caller gets no sign that the
                // command was not loaded.
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }
    }
}
