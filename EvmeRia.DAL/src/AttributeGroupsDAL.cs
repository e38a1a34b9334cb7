/*
 * Reads and writes rows of the AttributeGroups table, and the table name carries the configured
 * prefix. The two lookups run a parameterized select through SQLHelper on the configured
 * connection. They turn the first row into a model through DataRowToModel, and they return null
 * when nothing matches or when anything throws. The insert, update and delete methods execute
 * nothing themselves. Each one only sets CommandText and appends parameters on a SqlCommand that
 * the caller owns, so the caller can run several of them in turn inside its own transaction. Both
 * lookups, the update and the delete put the site ID in their where clause.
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
    /// 【产品属性组表】【AttributeGroups】数据库层-AttributeGroupsDAL类
    /// </summary>
    public class AttributeGroupsDAL
    {
        /// <summary>
        ///  产品属性组表 的静态实例
        /// </summary>
        public static AttributeGroupsDAL Instance
        {
            get { return DALFactory<AttributeGroupsDAL>.Instance; }
        }

        /// <summary>
        /// 根据传入参数查询产品属性组表 数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns>返回查询获得的产品属性组表 实体</returns>
        public AttributeGroupsModel GetModel(int ID, int SiteID)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // The table prefix from configuration is formatted straight into the SQL text, and
                // only the values go in as parameters. Both ID and SiteID must match, so an ID
                // that belongs to another site finds no row and the method returns null.
                sbSql.AppendFormat("select  top 1 ID,AgentsId,SiteId,CateId,Title,DisplayOrder,AddTime,ModTime from {0}AttributeGroups ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append(" where ID=@ID and SiteID=@SiteID");

                var sqlParams = new[]
			    {                     
                    new SqlParameter("@ID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                       
			    };

                sqlParams[0].Value = ID;
                sqlParams[1].Value = SiteID;

                AttributeGroupsModel model = new AttributeGroupsModel();
                // Any exception here lands in the catch, including a parse failure inside
                // DataRowToModel. The catch logs the SQL text and returns null, so a null result
                // means either not found or failed.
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
        /// 根据分类ID查询产品属性组表 数据
        /// </summary>
        /// <param name="CateID"></param>
        /// <returns>返回查询获得的产品属性组表 实体</returns>
        public AttributeGroupsModel GetModelByCate(int CateID, int SiteID)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {
                // The query has no order by. If several groups share this category and site, the
                // database decides which one top 1 returns.
                sbSql.AppendFormat("select  top 1 ID,AgentsId,SiteId,CateId,Title,DisplayOrder,AddTime,ModTime from {0}AttributeGroups ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append(" where CateID=@CateID and SiteID=@SiteID");

                var sqlParams = new[]
			    {                     
                    new SqlParameter("@CateID", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
                       
			    };

                sqlParams[0].Value = CateID;
                sqlParams[1].Value = SiteID;

                AttributeGroupsModel model = new AttributeGroupsModel();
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
        /// 根据DataRow导入产品属性组表 数据
        /// </summary>
        /// <param name="row"></param>
        /// <returns>返回查询获得的产品属性组表 实体</returns>
        public AttributeGroupsModel DataRowToModel(DataRow row)
        {
            // A null row yields a model with every property at its default, not null. A column
            // that holds DB null gives "" from ToString and is skipped, so that property keeps its
            // default. A column missing from the row's table makes the indexer throw.
            AttributeGroupsModel model = new AttributeGroupsModel();
            if (row != null)
            {
                //自增ID
                if (row["ID"] != null && row["ID"].ToString() != "")
                {
                    model.ID = int.Parse(row["ID"].ToString());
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
                //商品类别id
                if (row["CateId"] != null && row["CateId"].ToString() != "")
                {
                    model.CateId = int.Parse(row["CateId"].ToString());
                }
                //组名
                if (row["Title"] != null)
                {
                    // Title has no empty-string check, so a DB null becomes an empty string.
                    model.Title = row["Title"].ToString();
                }
                //组内顺序
                if (row["DisplayOrder"] != null && row["DisplayOrder"].ToString() != "")
                {
                    model.DisplayOrder = int.Parse(row["DisplayOrder"].ToString());
                }
                //添加时间
                if (row["AddTime"] != null && row["AddTime"].ToString() != "")
                {
                    // Dates round-trip through their string form, and both ToString and
                    // DateTime.Parse use the current culture's format.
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
        /// 插入产品属性组表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="model"></param>
        public void AddTrans(ref SqlCommand cmd, AttributeGroupsModel model)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                // ID is left out because the database assigns it. The appended select @@IDENTITY
                // makes the command return the new ID when the caller runs it with ExecuteScalar.
                sbSql.AppendFormat("insert into {0}AttributeGroups(", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append("AgentsId,SiteId,CateId,Title,DisplayOrder,AddTime,ModTime)");
                sbSql.Append(" values (");
                sbSql.Append("@AgentsId,@SiteId,@CateId,@Title,@DisplayOrder,@AddTime,@ModTime)");
                sbSql.Append(";select @@IDENTITY");
                var sqlParams = new[]
                {
                    new SqlParameter("@AgentsId", SqlDbType.Int, 4),
                    new SqlParameter("@SiteId", SqlDbType.Int, 4),
                    new SqlParameter("@CateId", SqlDbType.Int, 4),
                    new SqlParameter("@Title", SqlDbType.NVarChar, 20),
                    new SqlParameter("@DisplayOrder", SqlDbType.Int, 4),
                    new SqlParameter("@AddTime", SqlDbType.DateTime),
                    new SqlParameter("@ModTime", SqlDbType.DateTime)
                };

                sqlParams[0].Value = model.AgentsId;
                sqlParams[1].Value = model.SiteId;
                sqlParams[2].Value = model.CateId;
                sqlParams[3].Value = model.Title;
                sqlParams[4].Value = model.DisplayOrder;
                sqlParams[5].Value = model.AddTime;
                sqlParams[6].Value = model.ModTime;

                // Parameters are appended, not replaced. The caller must therefore clear
                // cmd.Parameters before it loads another statement into the same command, as
                // TransDeleteAttr in AttributesDAL does.
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);

            }
            catch (Exception ex)
            {
                // The error is only logged and not rethrown, so the caller's command keeps
                // whatever text it had before.
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }

        /// <summary>
        /// 更新产品属性组表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="model"></param>
        public void UpdateTrans(ref SqlCommand cmd, AttributeGroupsModel model)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                // Only CateId, Title, DisplayOrder and ModTime change, while AgentsId and AddTime
                // keep their stored values. SiteId only narrows the match, so an ID from another
                // site updates zero rows.
                sbSql.AppendFormat("update {0}AttributeGroups set ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append("CateId=@CateId,");
                sbSql.Append("Title=@Title,");
                sbSql.Append("DisplayOrder=@DisplayOrder,");
                sbSql.Append("ModTime=@ModTime");
                sbSql.Append(" where ID=@ID and SiteId=@SiteId ");
                // The array order differs from the order in the SQL text. SqlClient binds
                // parameters by name, so only the names have to match.
                var sqlParams = new[]
                {
                    new SqlParameter("@SiteId", SqlDbType.Int, 4),
                    new SqlParameter("@CateId", SqlDbType.Int, 4),
                    new SqlParameter("@Title", SqlDbType.NVarChar, 20),
                    new SqlParameter("@DisplayOrder", SqlDbType.Int, 4),
                    new SqlParameter("@ModTime", SqlDbType.DateTime),
                    new SqlParameter("@ID", SqlDbType.Int, 4)
                };

                sqlParams[0].Value = model.SiteId;
                sqlParams[1].Value = model.CateId;
                sqlParams[2].Value = model.Title;
                sqlParams[3].Value = model.DisplayOrder;
                sqlParams[4].Value = model.ModTime;
                sqlParams[5].Value = model.ID;
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);

            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }

        /// <summary>
        /// 删除产品属性组表 数据
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="SiteID"></param>
        /// <param name="CateId"></param>
        public void DeleteTrans(ref SqlCommand cmd, int SiteID, int CateId)
        {
            StringBuilder sbSql = new StringBuilder();
            try
            {

                // Deletes every group of the category for the site in one statement.
                // AttributesDAL.DeleteByCateIDTrans finds its rows through a subquery on this
                // table, so that command must run before this one, or it will no longer find the
                // groups.
                sbSql.AppendFormat("delete from {0}AttributeGroups ", ConfigHelper.GetRDBSConfig().RDBSTablePre);
                sbSql.Append(" where CateId=@CateId and SiteID=@SiteID");
                var sqlParams = new[]
			    {
                    new SqlParameter("@CateId", SqlDbType.Int,4),
                    new SqlParameter("@SiteID", SqlDbType.Int,4)
			    };
                sqlParams[0].Value = CateId;
                sqlParams[1].Value = SiteID;
                cmd.CommandText = sbSql.ToString();
                cmd.Parameters.AddRange(sqlParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + sbSql.ToString());
            }
        }
    }
}
