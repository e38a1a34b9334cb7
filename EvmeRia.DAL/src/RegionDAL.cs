/*
 * Looks up regions from a single prefixed Regions table that has no routing suffix; each region
 * has an id, a name, a code, a parent code and coordinate text. Lookups by id or code map the
 * first row through DataRowToModel, while the list lookups return raw DataTables or a model list
 * filtered by level. Every query runs at once. On failure the SQL is logged and null returned, and
 * for the methods that return models, null also means no row matched.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using System.Collections.Generic;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    /// <summary>
    /// 数据访问类:Regions
    /// </summary>
    public class RegionDAL
    {
        public static RegionDAL Instance
        {
            get
            {
                return DALFactory<RegionDAL>.Instance;
            }
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public EvmeRia.Core.RegionModel GetModel(int RegionId)
        {

            // The SQL is built outside the try block, so only errors from execution and mapping
            // are caught and logged.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 RegionId,Name,ParentCode,Code,RegionCoordinates from {0}Regions ", ConfigHelper.GetRDBSConfig().RDBSTablePre);


            strSql.Append(" where RegionId=@RegionId");

            // The id is sent as SmallInt, so RegionId has to lie between -32768 and 32767.
            SqlParameter[] parameters = {
					new SqlParameter("@RegionId", SqlDbType.SmallInt)			};
            parameters[0].Value = RegionId;


            DataSet ds;
            try
            {
                ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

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
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public RegionModel DataRowToModel(DataRow row)
        {
            // Maps one Regions row, which must carry all five selected columns. RegionId is parsed
            // only when its text is non-empty, and DBNull text columns become "".
            RegionModel model = new RegionModel();
            if (row != null)
            {
                if (row["RegionId"] != null && row["RegionId"].ToString() != "")
                {
                    model.RegionId = int.Parse(row["RegionId"].ToString());
                }
                if (row["Name"] != null)
                {
                    model.Name = row["Name"].ToString();
                }
                if (row["ParentCode"] != null)
                {
                    model.ParentCode = row["ParentCode"].ToString();
                }
                if (row["Code"] != null)
                {
                    model.Code = row["Code"].ToString();
                }
                if (row["RegionCoordinates"] != null)
                {
                    model.RegionCoordinates = row["RegionCoordinates"].ToString();
                }
            }
            return model;
        }

        /// <summary>
        /// strWhere is appended as raw SQL after WHERE, so the caller must pass a complete
        /// predicate; an empty or blank string returns every region. Trim runs before the try
        /// block, so a null strWhere throws to the caller instead of returning null.
        /// </summary>
        public DataTable GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select RegionId,Name,ParentCode,Code,RegionCoordinates ");
            strSql.AppendFormat(" FROM {0}Regions ", ConfigHelper.GetRDBSConfig().RDBSTablePre);

            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }

            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }


        /// <summary>
        /// Returns the direct children of a region as a DataTable, which is empty when none match.
        /// The parent code is bound as NVarChar(6). Passing an empty string returns the top-level
        /// regions, the same set GetModelList(1) selects.
        /// </summary>
        public DataTable GetRegionByParentCode(string parentCode)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select RegionId,Name,ParentCode,Code,RegionCoordinates ");
            strSql.AppendFormat(" FROM {0}Regions ", ConfigHelper.GetRDBSConfig().RDBSTablePre);

            strSql.AppendFormat(" where ParentCode=@ParentCode",parentCode);
            SqlParameter[] parameters = {
					new SqlParameter("@ParentCode", SqlDbType.NVarChar, 6)			};
            parameters[0].Value = parentCode;

            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(),parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }

        /// <summary>
        /// 根据编码得到地区
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public RegionModel GetRegionByCode(string code)
        {
            // Finds a region by its code. If several rows share the code, TOP 1 without ORDER BY
            // returns any one of them.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select  top 1 RegionId,Name,ParentCode,Code,RegionCoordinates from {0}Regions ", ConfigHelper.GetRDBSConfig().RDBSTablePre);

            strSql.Append(" where Code=@Code");

            SqlParameter[] parameters = {
					new SqlParameter("@Code", SqlDbType.NVarChar,6)			};
            parameters[0].Value = code;


            DataSet ds;
            try
            {
                ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);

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
                Log.Error(ex, strSql.ToString());
                return null;
            }
        }
        /// <summary>
        /// 根据级别得到地区
        /// </summary>
        public List<RegionModel> GetModelList(int Level)
        {
            // Selects regions by a level rule applied to their codes and returns them as models.
            // The result is null when no row matches or when the query fails.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("select RegionId,Name,ParentCode,Code,RegionCoordinates from {0}Regions ", ConfigHelper.GetRDBSConfig().RDBSTablePre);

            strSql.Append(" where ");
            // Level 1 keeps regions with an empty ParentCode. Level 2 keeps regions that have a
            // parent and whose own Code ends in "00", for example Code "110100" with ParentCode
            // "110000". Level 3 keeps regions whose ParentCode ends in "00". Any other Level
            // leaves nothing after WHERE, so the query fails, the error is logged and null is
            // returned.
            if (Level == 1)
            {
                strSql.Append(" ParentCode='' ");
               
            }
            else if (Level == 2)
            {
                strSql.Append(" right(Code,2)='00' and ParentCode!=''");
               
            }
            else if (Level == 3)
            {
                strSql.Append(" right(ParentCode,2)='00' and ParentCode!=''");
               
            }
            List<RegionModel> objlist = new List<RegionModel>();
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString());
                if (ds.Tables[0].Rows.Count > 0)
                {
                    RegionModel model = new RegionModel();
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        model = DataRowToModel(row);
                        objlist.Add(model);
                    }
                    return objlist;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, strSql.ToString());
                return null;
            }
           
        }
    }
}
