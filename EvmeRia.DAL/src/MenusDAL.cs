/*
 * Reads and writes rows of the Menus table, whose name is prefixed with RDBSTablePre from
 * ConfigHelper.GetRDBSConfig(), using parameterized SQL run by SQLHelper against the configured
 * connection string. The class holds no fields, so no state passes between calls: each query
 * method builds its own command text, binds typed parameters and executes once. Failures are
 * logged together with the SQL text and returned as 0, false or null instead of being thrown. Menu
 * rows form a tree through ParentID. GetMenusName(int) reads one level of that tree, and
 * GetMenusName(string) fetches any set of MIDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///功能菜单表数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for the back-office menus. Menus are shared by every site, so there is no
    /// SiteID; RoleModule.ModuleCode refers to MID.
    /// </summary>
    public class MenusDAL
    {
        /// <summary>
        /// Callers reach the data-access object through this property; the object itself comes from
        /// DALFactory&lt;MenusDAL&gt;, so callers never construct it.
        /// </summary>
        public static MenusDAL Instance
        {
            get { return DALFactory<MenusDAL>.Instance; }
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据，返回新的 MID；失败返回 0
        /// </summary>
        public int Add(MenusModel model)
        {
            // The insert and the select of @@IDENTITY are sent as one batch, so the scalar that
            // comes back is the identity value produced by this insert's session.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("insert into " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Menus(");
            strSql.Append("ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@ParentID,@Type,@ModuleName,@ModuleDesc,@PageName,@ClassName,@Sequence,@AddTime,@ModTime)");
            strSql.Append(";select @@IDENTITY");
            SqlParameter[] parameters = {
					new SqlParameter("@ParentID", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@ModuleName", SqlDbType.NVarChar,50),
					new SqlParameter("@ModuleDesc", SqlDbType.NVarChar,255),
					new SqlParameter("@PageName", SqlDbType.NVarChar,255),
					new SqlParameter("@ClassName", SqlDbType.NVarChar,50),
					new SqlParameter("@Sequence", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            // Parameters are filled by index, so each index must match the declaration order
            // above: index 7 is AddTime and index 8 is ModTime. Reordering one list without the
            // other silently swaps values.
            parameters[0].Value = model.ParentID;
            parameters[1].Value = model.Type;
            parameters[2].Value = model.ModuleName;
            parameters[3].Value = model.ModuleDesc;
            parameters[4].Value = model.PageName;
            parameters[5].Value = model.ClassName;
            parameters[6].Value = model.Sequence;
            parameters[7].Value = model.AddTime;
            parameters[8].Value = model.ModTime;
            try
            {
                // ExecuteScalar yields the first column of the first row, which here is the
                // @@IDENTITY value; TypeHelper.ObjectToInt converts it to the MID that is
                // returned.
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                return TypeHelper.ObjectToInt(obj);
            }
            catch (Exception ex)
            {
                // The exception is logged with the full statement and not rethrown, so callers
                // must test the result for 0 rather than catch anything.
                Log.Error(ex, "strSql=" + strSql.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(MenusModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("update " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Menus set ");
            // AddTime is not in the SET list, so the creation time written by Add survives every
            // update and only ModTime moves forward.
            strSql.Append("ParentID=@ParentID,Type=@Type,ModuleName=@ModuleName,ModuleDesc=@ModuleDesc,PageName=@PageName,ClassName=@ClassName,Sequence=@Sequence,ModTime=@ModTime");
            strSql.Append(" where MID=@MID");
            SqlParameter[] parameters = {
					new SqlParameter("@ParentID", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@ModuleName", SqlDbType.NVarChar,50),
					new SqlParameter("@ModuleDesc", SqlDbType.NVarChar,255),
					new SqlParameter("@PageName", SqlDbType.NVarChar,255),
					new SqlParameter("@ClassName", SqlDbType.NVarChar,50),
					new SqlParameter("@Sequence", SqlDbType.Int,4),
					new SqlParameter("@ModTime", SqlDbType.DateTime),
					new SqlParameter("@MID", SqlDbType.Int,4)};
            parameters[0].Value = model.ParentID;
            parameters[1].Value = model.Type;
            parameters[2].Value = model.ModuleName;
            parameters[3].Value = model.ModuleDesc;
            parameters[4].Value = model.PageName;
            parameters[5].Value = model.ClassName;
            parameters[6].Value = model.Sequence;
            parameters[7].Value = model.ModTime;
            // MID is bound last because it appears only in the WHERE clause; it picks the row and
            // is never itself changed.
            parameters[8].Value = model.MID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // False covers both an MID that matches no row and a logged exception, so the
                // return value alone cannot tell the two apart.
                return rows > 0;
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
        public bool Delete(int MID)
        {
            StringBuilder strSql = new StringBuilder();
            // Only this menu row is removed; rows whose ParentID points at it and RoleModule rows
            // holding this MID are not touched by this statement.
            strSql.Append("delete from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Menus ");
            strSql.Append(" where MID=@MID");
            SqlParameter[] parameters = {
					new SqlParameter("@MID", SqlDbType.Int,4)};
            parameters[0].Value = MID;
            try
            {
                int rows = SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                // Deleting an MID that does not exist returns false, the same result as a failure.
                return rows > 0;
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
        public MenusModel GetModel(int MID)
        {
            // The builder is declared outside the try so that the catch block can still log
            // whatever SQL had been appended before the failure.
            StringBuilder strSql = new StringBuilder();
            try
            {
                strSql.Append("select  top 1 MID,ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence,AddTime,ModTime");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Menus");
                strSql.Append(" where MID=@MID");
                SqlParameter[] parameters = {
					new SqlParameter("@MID", SqlDbType.Int,4)};
                parameters[0].Value = MID;
                // The model is created before the query but returned only when a row comes back;
                // with no row the method returns null, so callers must null-check.
                MenusModel model = new MenusModel();
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
                if (dt.Rows.Count > 0)
                {
                    // A SQL NULL arrives as DBNull.Value, whose ToString() is empty. The
                    // empty-string test therefore skips NULL columns and leaves the model's
                    // default in place, so int.Parse never sees an empty string.
                    if (dt.Rows[0]["MID"] != null && dt.Rows[0]["MID"].ToString() != "")
                    {
                        model.MID = int.Parse(dt.Rows[0]["MID"].ToString());
                    }
                    if (dt.Rows[0]["ParentID"] != null && dt.Rows[0]["ParentID"].ToString() != "")
                    {
                        model.ParentID = int.Parse(dt.Rows[0]["ParentID"].ToString());
                    }
                    if (dt.Rows[0]["Type"] != null && dt.Rows[0]["Type"].ToString() != "")
                    {
                        model.Type = int.Parse(dt.Rows[0]["Type"].ToString());
                    }
                    // Text columns get only the null check, so a NULL ModuleName, ModuleDesc,
                    // PageName or ClassName becomes an empty string on the model.
                    if (dt.Rows[0]["ModuleName"] != null)
                    {
                        model.ModuleName = dt.Rows[0]["ModuleName"].ToString();
                    }
                    if (dt.Rows[0]["ModuleDesc"] != null)
                    {
                        model.ModuleDesc = dt.Rows[0]["ModuleDesc"].ToString();
                    }
                    if (dt.Rows[0]["PageName"] != null)
                    {
                        model.PageName = dt.Rows[0]["PageName"].ToString();
                    }
                    if (dt.Rows[0]["ClassName"] != null)
                    {
                        model.ClassName = dt.Rows[0]["ClassName"].ToString();
                    }
                    if (dt.Rows[0]["Sequence"] != null && dt.Rows[0]["Sequence"].ToString() != "")
                    {
                        model.Sequence = int.Parse(dt.Rows[0]["Sequence"].ToString());
                    }
                    // Dates round-trip through ToString() and DateTime.Parse, so this step relies
                    // on the current culture formatting and parsing dates the same way.
                    if (dt.Rows[0]["AddTime"] != null && dt.Rows[0]["AddTime"].ToString() != "")
                    {
                        model.AddTime = DateTime.Parse(dt.Rows[0]["AddTime"].ToString());
                    }
                    if (dt.Rows[0]["ModTime"] != null && dt.Rows[0]["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(dt.Rows[0]["ModTime"].ToString());
                    }
                    return model;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // Any failure, including a parse error on a single column, is logged and returns
                // null, the same result as a missing MID.
                return null;
            }
        }

        /// <summary>
        /// 得到父菜单下的子菜单，按 Sequence 排序
        /// </summary>
        public DataTable GetMenusName(int pid)
        {
            StringBuilder strSql = new StringBuilder();
            try
            {
                // AddTime and ModTime are not selected, so the returned table carries only these
                // eight columns.
                strSql.Append("select MID,ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence");
                strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Menus");
                // Sequence decides the order among siblings, and MID breaks ties, so two children
                // with the same Sequence always come out in the same order.
                strSql.Append(" where ParentID=@ParentID order by Sequence,MID");
                SqlParameter[] parameters = {
					new SqlParameter("@ParentID", SqlDbType.Int,4)};
                parameters[0].Value = pid;
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // A failure is logged and returns null rather than a table, so callers must check
                // for null before reading Rows.
                return null;
            }
        }

        /// <summary>
        /// 根据逗号分隔的模块编码（MID）得到菜单，非数字的项被忽略
        /// </summary>
        public DataTable GetMenusName(string ModuleCodelist)
        {
            // Collects the valid integer MIDs. For "3, 7,x,12" each item is trimmed and parsed,
            // giving 3, 7 and 12; "x" and empty items between commas are dropped.
            List<int> codes = new List<int>();
            // A null list is treated as an empty string, which splits into a single empty item and
            // yields no codes.
            foreach (string item in (ModuleCodelist ?? "").Split(','))
            {
                int code;
                if (int.TryParse(item.Trim(), out code))
                {
                    codes.Add(code);
                }
            }
            // With no codes the method returns an empty DataTable without querying, because "MID
            // in()" with an empty list is not valid SQL.
            if (codes.Count == 0)
            {
                return new DataTable();
            }
            string[] names = new string[codes.Count];
            SqlParameter[] parameters = new SqlParameter[codes.Count];
            // Every code gets its own parameter named @Code0, @Code1 and so on, so no value is
            // spliced into the SQL text. For the codes 3, 7 and 12 the clause becomes MID
            // in(@Code0,@Code1,@Code2).
            for (int i = 0; i < codes.Count; i++)
            {
                names[i] = "@Code" + i;
                parameters[i] = new SqlParameter(names[i], SqlDbType.Int, 4);
                parameters[i].Value = codes[i];
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select MID,ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence");
            strSql.Append(" from " + ConfigHelper.GetRDBSConfig().RDBSTablePre + "Menus");
            // Duplicate codes add extra parameters but no extra rows, since IN matches each menu
            // once. Ordering by ParentID, then Sequence, then MID groups the children of each
            // parent together in menu order.
            strSql.Append(" where MID in(" + string.Join(",", names) + ") order by ParentID,Sequence,MID");
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "strSql=" + strSql.ToString());
                // An empty table means no valid codes were given; null means the query itself
                // failed and was logged.
                return null;
            }
        }
        #endregion  BasicMethod
    }
}
