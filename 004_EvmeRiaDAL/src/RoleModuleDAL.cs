using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///角色功能模块权限表数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for the menu modules granted to a role. The ref SqlCommand methods only load
    /// the command, for EmployeesRoleDAL to run inside its transactions.
    /// </summary>
    public class RoleModuleDAL
    {
        public static RoleModuleDAL Instance
        {
            get { return DALFactory<RoleModuleDAL>.Instance; }
        }

        #region  BasicMethod
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Add(RoleModuleModel model)
        {
            SqlCommand cmd = new SqlCommand();
            AddTrans(ref cmd, model);
            return Execute(cmd);
        }

        /// <summary>
        /// 事务中增加一条数据：只设置命令文本和参数
        /// </summary>
        public void AddTrans(ref SqlCommand cmd, RoleModuleModel item)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("insert into {0}RoleModule(", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("SiteID,AgentsId,RoleID,ModuleCode,Type,AddTime,ModTime)");
            strSql.Append(" values (");
            strSql.Append("@SiteID,@AgentsId,@RoleID,@ModuleCode,@Type,@AddTime,@ModTime)");
            SqlParameter[] parameters = {
					new SqlParameter("@SiteID", SqlDbType.Int,4),
					new SqlParameter("@AgentsId", SqlDbType.Int,4),
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@ModuleCode", SqlDbType.Int,4),
					new SqlParameter("@Type", SqlDbType.Int,4),
					new SqlParameter("@AddTime", SqlDbType.DateTime),
					new SqlParameter("@ModTime", SqlDbType.DateTime)};
            parameters[0].Value = item.SiteID;
            parameters[1].Value = item.AgentsId;
            parameters[2].Value = item.RoleID;
            parameters[3].Value = item.ModuleCode;
            parameters[4].Value = (object)item.Type ?? DBNull.Value;
            parameters[5].Value = (object)item.AddTime ?? DBNull.Value;
            parameters[6].Value = (object)item.ModTime ?? DBNull.Value;
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.AddRange(parameters);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(RoleModuleModel model)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(string.Format("update {0}RoleModule set ", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            strSql.Append("AgentsId=@AgentsId,RoleID=@RoleID,ModuleCode=@ModuleCode,Type=@Type,ModTime=@ModTime");
            strSql.Append(" where ID=@ID and SiteID=@SiteID");
            SqlCommand cmd = new SqlCommand(strSql.ToString());
            cmd.Parameters.Add("@AgentsId", SqlDbType.Int, 4).Value = model.AgentsId;
            cmd.Parameters.Add("@RoleID", SqlDbType.Int, 4).Value = model.RoleID;
            cmd.Parameters.Add("@ModuleCode", SqlDbType.Int, 4).Value = model.ModuleCode;
            cmd.Parameters.Add("@Type", SqlDbType.Int, 4).Value = (object)model.Type ?? DBNull.Value;
            cmd.Parameters.Add("@ModTime", SqlDbType.DateTime).Value = (object)model.ModTime ?? DBNull.Value;
            cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = model.ID;
            cmd.Parameters.Add("@SiteID", SqlDbType.Int, 4).Value = model.SiteID;
            return Execute(cmd);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID, int SiteID)
        {
            SqlCommand cmd = new SqlCommand(string.Format("delete from {0}RoleModule where ID=@ID and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre));
            cmd.Parameters.Add("@ID", SqlDbType.Int, 4).Value = ID;
            cmd.Parameters.Add("@SiteID", SqlDbType.Int, 4).Value = SiteID;
            return Execute(cmd);
        }

        /// <summary>
        /// 根据角色ID删除角色模块
        /// </summary>
        public bool DelRoleModule(int RoleID, int SiteID)
        {
            SqlCommand cmd = new SqlCommand();
            DelRoleModule(ref cmd, RoleID, SiteID);
            return Execute(cmd);
        }

        /// <summary>
        /// 事务中根据角色ID删除角色模块：只设置命令文本和参数
        /// </summary>
        public void DelRoleModule(ref SqlCommand cmd, int RoleID, int SiteID)
        {
            cmd.CommandText = string.Format("delete from {0}RoleModule where RoleID=@RoleID and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            cmd.Parameters.Add("@RoleID", SqlDbType.Int, 4).Value = RoleID;
            cmd.Parameters.Add("@SiteID", SqlDbType.Int, 4).Value = SiteID;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public RoleModuleModel GetModel(int ID, int SiteID)
        {
            string strSql = string.Format("select  top 1 ID,SiteID,AgentsId,RoleID,ModuleCode,Type,AddTime,ModTime from {0}RoleModule where ID=@ID and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                SqlParameter[] parameters = {
					new SqlParameter("@ID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = ID;
                parameters[1].Value = SiteID;
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters);
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                DataRow row = dt.Rows[0];
                RoleModuleModel model = new RoleModuleModel();
                model.ID = TypeHelper.ObjectToInt(row["ID"]);
                model.SiteID = TypeHelper.ObjectToInt(row["SiteID"]);
                model.AgentsId = TypeHelper.ObjectToInt(row["AgentsId"]);
                model.RoleID = TypeHelper.ObjectToInt(row["RoleID"]);
                model.ModuleCode = TypeHelper.ObjectToInt(row["ModuleCode"]);
                if (row["Type"].ToString() != "")
                {
                    model.Type = int.Parse(row["Type"].ToString());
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
        /// 根据角色ID得到模块编码（列 ModuleCode）
        /// </summary>
        public DataTable GetModuleCodeByRoleID(int RoleID, int SiteID)
        {
            string strSql = string.Format("select ModuleCode from {0}RoleModule where RoleID=@RoleID and SiteID=@SiteID order by ModuleCode", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                SqlParameter[] parameters = {
					new SqlParameter("@RoleID", SqlDbType.Int,4),
					new SqlParameter("@SiteID", SqlDbType.Int,4)};
                parameters[0].Value = RoleID;
                parameters[1].Value = SiteID;
                return SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters);
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }

        /// <summary>
        /// 执行一条命令，受影响行数大于 0 时为 true；异常记日志后返回 false
        /// </summary>
        private static bool Execute(SqlCommand cmd)
        {
            SqlParameter[] parameters = new SqlParameter[cmd.Parameters.Count];
            cmd.Parameters.CopyTo(parameters, 0);
            cmd.Parameters.Clear();
            try
            {
                return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, cmd.CommandText, parameters) > 0;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + cmd.CommandText);
                return false;
            }
        }
        #endregion  BasicMethod
    }
}
