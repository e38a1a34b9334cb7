/*
 * Reads area data from the Sys_Area table over the WeiSite connection string. It offers an open
 * query built from a row limit, a column list and filter text, a name lookup by code prefix and
 * level, and a name and code listing for one level. The name lookup has two overloads: one opens
 * and closes its own connection and hands it to the other, which runs on a connection the caller
 * has already opened. Each query method logs any exception and returns null or an empty string
 * instead of throwing.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;

namespace EvmeRia.DAL
{
    public class Sys_AreaDAL
    {
        public static Sys_AreaDAL Instance
        {
            get { return DALFactory<Sys_AreaDAL>.Instance; }
        }

        public DataTable FindByWhere(int top, string Fields, string @where)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // A top above zero adds a row limit, blank Fields selects all columns, and blank
                // where leaves out the filter. For example, top 5, Fields "Name,Code" and where
                // "Level=1" give " SELECT  top 5  Name,Code FROM Sys_Area  where Level=1". A null
                // Fields or where makes Trim throw, and the catch returns null.
                strSql.Append(" SELECT " + (top > 0 ? " top " + top + " " : "") +
                              (Fields.Trim().Length <= 0 ? " * " : (" " + Fields)) + " FROM Sys_Area " +
                              (@where.Trim().Length <= 0 ? "" : (" where " + @where))
                    );
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().WeiSiteConnectString,
                    CommandType.Text,
                    strSql.ToString());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "");
                return null;
            }
        }

        public string FindNameByCode(string code,int Level)
        {
            // The using block and the finally both close the connection. A failure to connect
            // returns "", just as an unmatched code does.
            using (SqlConnection conn = new SqlConnection())
            {
                try
                {
                    conn.ConnectionString = ConfigHelper.GetRDBSConfig().WeiSiteConnectString;
                    conn.Open();
                    return FindNameByCode(conn, code,Level);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "");
                    return "";
                }
                finally
                {
                    if (conn != null) conn.Close();
                }

            }
        }
        public string FindNameByCode(SqlConnection conn, string code,int Level)
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                // The code is matched as a prefix because "%" is appended below. Code "3201"
                // matches any code that starts with 3201 at the given level. With no ORDER BY, the
                // first row returned supplies the name. A % or _ inside code also acts as a
                // wildcard.
                sql.Append(" SELECT Name FROM Sys_Area where code like @Code and Level=@Level ");
                SqlParameter[] parms = 
                {
                 new SqlParameter("@Level",SqlDbType.SmallInt), 
                 new SqlParameter("@Code",SqlDbType.NVarChar), 
                };
                parms[0].Value = Level;
                parms[1].Value = code + "%";
                object obj = SQLHelper.ExecuteScalar(conn,CommandType.Text, sql.ToString(), parms);
                // ExecuteScalar yields null when no row matches and DBNull when Name is null. Both
                // cases become "".
                if (obj != null && obj != DBNull.Value)
                {
                    return obj.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "");
                return "";
            }

        }

        /// <summary>
        /// 获取省市三级地区名称名称用于通讯录数据
        /// </summary>
        /// <param name="Level">地区级别</param>
        /// <returns></returns>
        public DataTable GetJSRegion(int Level)
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("select Name ,Code from Sys_Area ");
                sql.Append(" where [Level]=@Level ");
                SqlParameter[] parms = 
                {
                 new SqlParameter("@Level",SqlDbType.SmallInt,2), 
                };
                parms[0].Value = Level;
                // Returns the name and code of every area at the requested level, or null if the
                // query throws.
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().WeiSiteConnectString,CommandType.Text, sql.ToString(), parms);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "");
                return null;
            }
        }
    }
}
