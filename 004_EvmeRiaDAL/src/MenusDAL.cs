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
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("insert into {0}Menus(", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@ParentID,@Type,@ModuleName,@ModuleDesc,@PageName,@ClassName,@Sequence,@AddTime,@ModTime)");
            strSql.Append(";select @@IDENTITY");
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql.ToString(), Parameters(model));
                return TypeHelper.ObjectToInt(obj);
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(MenusModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0}Menus set ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("ParentID=@ParentID,Type=@Type,ModuleName=@ModuleName,ModuleDesc=@ModuleDesc,PageName=@PageName,ClassName=@ClassName,Sequence=@Sequence,ModTime=@ModTime");
            strSql.Append(" where MID=@MID");
            List<SqlParameter> parameters = new List<SqlParameter>(Parameters(model));
            parameters.Add(new SqlParameter("@MID", SqlDbType.Int, 4) { Value = model.MID });
            return Execute(strSql.ToString(), parameters.ToArray());
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int MID)
        {
            return Execute(string.Format("delete from {0}Menus where MID=@MID", ConfigHelper.GetRDBSConfig().RDBSTablePre),
                new SqlParameter("@MID", SqlDbType.Int, 4) { Value = MID });
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public MenusModel GetModel(int MID)
        {
            string strSql = string.Format("select  top 1 MID,ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence,AddTime,ModTime from {0}Menus where MID=@MID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql,
                    new SqlParameter("@MID", SqlDbType.Int, 4) { Value = MID });
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                DataRow row = dt.Rows[0];
                MenusModel model = new MenusModel();
                model.MID = TypeHelper.ObjectToInt(row["MID"]);
                model.ParentID = TypeHelper.ObjectToInt(row["ParentID"]);
                if (row["Type"].ToString() != "")
                {
                    model.Type = int.Parse(row["Type"].ToString());
                }
                model.ModuleName = row["ModuleName"].ToString();
                model.ModuleDesc = row["ModuleDesc"].ToString();
                model.PageName = row["PageName"].ToString();
                model.ClassName = row["ClassName"].ToString();
                if (row["Sequence"].ToString() != "")
                {
                    model.Sequence = int.Parse(row["Sequence"].ToString());
                }
                if (row["AddTime"].ToString() != "")
                {
                    model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                }
                if (row["ModTime"].ToString() != "")
                {
                    model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                }
                return model;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }

        /// <summary>
        /// 得到父菜单下的子菜单，按 Sequence 排序
        /// </summary>
        public DataTable GetMenusName(int pid)
        {
            string strSql = string.Format("select MID,ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence from {0}Menus where ParentID=@ParentID order by Sequence,MID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql,
                    new SqlParameter("@ParentID", SqlDbType.Int, 4) { Value = pid });
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }

        /// <summary>
        /// 根据逗号分隔的模块编码（MID）得到菜单，非数字的项被忽略
        /// </summary>
        public DataTable GetMenusName(string ModuleCodelist)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            foreach (string item in (ModuleCodelist ?? "").Split(','))
            {
                int code;
                if (int.TryParse(item.Trim(), out code))
                {
                    parameters.Add(new SqlParameter("@Code" + parameters.Count, SqlDbType.Int, 4) { Value = code });
                }
            }
            if (parameters.Count == 0)
            {
                return new DataTable();
            }
            string[] names = parameters.ConvertAll(p => p.ParameterName).ToArray();
            string strSql = string.Format("select MID,ParentID,Type,ModuleName,ModuleDesc,PageName,ClassName,Sequence from {0}Menus where MID in({1}) order by ParentID,Sequence,MID", ConfigHelper.GetRDBSConfig().RDBSTablePre, string.Join(",", names));
            try
            {
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters.ToArray());
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }

        private static SqlParameter[] Parameters(MenusModel model)
        {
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
            parameters[0].Value = model.ParentID;
            parameters[1].Value = model.Type;
            parameters[2].Value = model.ModuleName;
            parameters[3].Value = model.ModuleDesc;
            parameters[4].Value = model.PageName;
            parameters[5].Value = model.ClassName;
            parameters[6].Value = model.Sequence;
            parameters[7].Value = model.AddTime;
            parameters[8].Value = model.ModTime;
            return parameters;
        }

        private static bool Execute(string strSql, params SqlParameter[] parameters)
        {
            try
            {
                return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters) > 0;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return false;
            }
        }
        #endregion  BasicMethod
    }
}
