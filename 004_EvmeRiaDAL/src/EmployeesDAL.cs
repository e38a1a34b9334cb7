using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using EvmeRia.Core;
using AooFu.Tools;
///<summary>
///员工表(用于登录管理平台)数据访问类
///</summary>
namespace EvmeRia.DAL
{
    /// <summary>
    /// Data access for back-office staff. A member of staff holds one row per role: the rows
    /// share UserCode, LoginName and MaxNum (the number UserCode is made from) and differ in
    /// RoleId. The Trans methods return 1 on success, -6 when a statement changed no row and -10
    /// on an exception, like EmployeesRoleDAL.
    /// </summary>
    public class EmployeesDAL
    {
        public static EmployeesDAL Instance
        {
            get { return DALFactory<EmployeesDAL>.Instance; }
        }

        private const string Fields = "Id,SiteID,AgentsId,RoleId,UserCode,MaxNum,Type,State,LoginName,PassWord,TrueName,Tel,AddTime,ModTime";

        #region  BasicMethod
        /// <summary>
        /// 事务添加员工的各角色行
        /// </summary>
        public int TransAdd(List<EmployeesModel> modellist)
        {
            return RunTrans(cmd =>
            {
                foreach (EmployeesModel model in modellist)
                {
                    Add(cmd, model);
                    if (cmd.ExecuteNonQuery() <= 0) return false;
                }
                return true;
            });
        }

        /// <summary>
        /// 事务更新：RoleIDList 为员工现有角色的逗号分隔 ID，不在其中的角色行被删除；
        /// 列表中 Id 大于 0 的行被更新，其余作为新角色行添加
        /// </summary>
        public int TransUpdate(List<EmployeesModel> modellist, string RoleIDList)
        {
            if (modellist == null || modellist.Count == 0)
            {
                return -6;
            }
            return RunTrans(cmd =>
            {
                EmployeesModel first = modellist[0];
                List<string> names = new List<string>();
                cmd.Parameters.Clear();
                foreach (string item in (RoleIDList ?? "").Split(','))
                {
                    int rid;
                    if (int.TryParse(item.Trim(), out rid))
                    {
                        names.Add("@Rid" + names.Count);
                        cmd.Parameters.Add(names[names.Count - 1], SqlDbType.Int, 4).Value = rid;
                    }
                }
                cmd.CommandText = string.Format("delete from {0}Employees where SiteID=@SiteID and UserCode=@UserCode{1}", ConfigHelper.GetRDBSConfig().RDBSTablePre,
                    names.Count > 0 ? " and RoleId not in(" + string.Join(",", names) + ")" : "");
                cmd.Parameters.Add("@SiteID", SqlDbType.Int, 4).Value = first.SiteID;
                cmd.Parameters.Add("@UserCode", SqlDbType.NVarChar, 30).Value = (object)first.UserCode ?? DBNull.Value;
                cmd.ExecuteNonQuery();
                foreach (EmployeesModel model in modellist)
                {
                    if (model.Id > 0)
                    {
                        Update(cmd, model);
                    }
                    else
                    {
                        Add(cmd, model);
                    }
                    if (cmd.ExecuteNonQuery() <= 0) return false;
                }
                return true;
            });
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int Id, int SiteID)
        {
            string strSql = string.Format("delete from {0}Employees where Id=@Id and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                return SQLHelper.ExecuteNonQuery(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql,
                    new SqlParameter("@Id", SqlDbType.Int, 4) { Value = Id },
                    new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID }) > 0;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return false;
            }
        }

        /// <summary>
        /// 根据id获取实体
        /// </summary>
        public EmployeesModel GetModel(int Id, int SiteID)
        {
            List<EmployeesModel> list = Query("Id=@Id and SiteID=@SiteID",
                new SqlParameter("@Id", SqlDbType.Int, 4) { Value = Id },
                new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID });
            return list != null && list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// 根据登录名获取员工的各角色行
        /// </summary>
        public List<EmployeesModel> GetModelByLoginName(int SiteID, string LoginName)
        {
            return Query("SiteID=@SiteID and LoginName=@LoginName order by Id",
                new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID },
                new SqlParameter("@LoginName", SqlDbType.NVarChar, 30) { Value = LoginName });
        }

        /// <summary>
        /// 根据登录名和角色获取员工
        /// </summary>
        public EmployeesModel GetModelByRid(int SiteID, string LoginName, int RoleID)
        {
            List<EmployeesModel> list = Query("SiteID=@SiteID and LoginName=@LoginName and RoleId=@RoleId",
                new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID },
                new SqlParameter("@LoginName", SqlDbType.NVarChar, 30) { Value = LoginName },
                new SqlParameter("@RoleId", SqlDbType.Int, 4) { Value = RoleID });
            return list != null && list.Count > 0 ? list[0] : null;
        }

        /// <summary>
        /// 获取站点最大的员工编号（MaxNum），没有员工时为 0
        /// </summary>
        public int GetMaxUserCode(int SiteID)
        {
            string strSql = string.Format("select max(MaxNum) from {0}Employees where SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                return TypeHelper.ObjectToInt(SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql,
                    new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID }));
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return 0;
            }
        }

        /// <summary>
        /// 检查登录名是否已存在
        /// </summary>
        public bool CheckLoginNameIsExit(int SiteID, string LoginName)
        {
            string strSql = string.Format("select count(1) from {0}Employees where SiteID=@SiteID and LoginName=@LoginName", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            try
            {
                object obj = SQLHelper.ExecuteScalar(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql,
                    new SqlParameter("@SiteID", SqlDbType.Int, 4) { Value = SiteID },
                    new SqlParameter("@LoginName", SqlDbType.NVarChar, 30) { Value = LoginName });
                return TypeHelper.ObjectToInt(obj) > 0;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return false;
            }
        }

        private static void Add(SqlCommand cmd, EmployeesModel model)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("insert into {0}Employees(SiteID,AgentsId,RoleId,UserCode,MaxNum,Type,State,LoginName,PassWord,TrueName,Tel,AddTime,ModTime) values (@SiteID,@AgentsId,@RoleId,@UserCode,@MaxNum,@Type,@State,@LoginName,@PassWord,@TrueName,@Tel,@AddTime,@ModTime)", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            AddParameters(cmd, model);
        }

        private static void Update(SqlCommand cmd, EmployeesModel model)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("update {0}Employees set AgentsId=@AgentsId,RoleId=@RoleId,UserCode=@UserCode,MaxNum=@MaxNum,Type=@Type,State=@State,LoginName=@LoginName,PassWord=@PassWord,TrueName=@TrueName,Tel=@Tel,ModTime=@ModTime where Id=@Id and SiteID=@SiteID", ConfigHelper.GetRDBSConfig().RDBSTablePre);
            AddParameters(cmd, model);
            cmd.Parameters.Add("@Id", SqlDbType.Int, 4).Value = model.Id;
        }

        private static void AddParameters(SqlCommand cmd, EmployeesModel model)
        {
            cmd.Parameters.Add("@SiteID", SqlDbType.Int, 4).Value = model.SiteID;
            cmd.Parameters.Add("@AgentsId", SqlDbType.Int, 4).Value = model.AgentsId;
            cmd.Parameters.Add("@RoleId", SqlDbType.Int, 4).Value = (object)model.RoleId ?? DBNull.Value;
            cmd.Parameters.Add("@UserCode", SqlDbType.NVarChar, 30).Value = (object)model.UserCode ?? DBNull.Value;
            cmd.Parameters.Add("@MaxNum", SqlDbType.Int, 4).Value = (object)model.MaxNum ?? DBNull.Value;
            cmd.Parameters.Add("@Type", SqlDbType.Int, 4).Value = model.Type;
            cmd.Parameters.Add("@State", SqlDbType.Int, 4).Value = model.State;
            cmd.Parameters.Add("@LoginName", SqlDbType.NVarChar, 30).Value = (object)model.LoginName ?? DBNull.Value;
            cmd.Parameters.Add("@PassWord", SqlDbType.NVarChar, 32).Value = (object)model.PassWord ?? DBNull.Value;
            cmd.Parameters.Add("@TrueName", SqlDbType.NVarChar, 20).Value = (object)model.TrueName ?? DBNull.Value;
            cmd.Parameters.Add("@Tel", SqlDbType.NVarChar, 20).Value = (object)model.Tel ?? DBNull.Value;
            cmd.Parameters.Add("@AddTime", SqlDbType.DateTime).Value = (object)model.AddTime ?? DBNull.Value;
            cmd.Parameters.Add("@ModTime", SqlDbType.DateTime).Value = (object)model.ModTime ?? DBNull.Value;
        }

        /// <summary>
        /// 在一个事务中执行；work 返回 false 时回滚并返回 -6，异常时回滚并返回 -10
        /// </summary>
        private static int RunTrans(Func<SqlCommand, bool> work)
        {
            using (SqlConnection con = new SqlConnection(ConfigHelper.GetRDBSConfig().RDBSConnectString))
            {
                con.Open();
                SqlTransaction trans = con.BeginTransaction("SaveToOfficialDB");
                SqlCommand cmd = con.CreateCommand();
                cmd.Transaction = trans;
                try
                {
                    if (!work(cmd))
                    {
                        trans.Rollback();
                        return -6;
                    }
                    trans.Commit();
                    return 1;
                }
                catch (Exception e)
                {
                    Log.Error(e, "strSql=" + cmd.CommandText);
                    trans.Rollback();
                    return -10;
                }
            }
        }

        private static List<EmployeesModel> Query(string where, params SqlParameter[] parameters)
        {
            string strSql = string.Format("select {0} from {1}Employees where {2}", Fields, ConfigHelper.GetRDBSConfig().RDBSTablePre, where);
            try
            {
                DataTable dt = SQLHelper.ExecuteDataTable(ConfigHelper.GetRDBSConfig().RDBSConnectString, CommandType.Text, strSql, parameters);
                List<EmployeesModel> list = new List<EmployeesModel>();
                foreach (DataRow row in dt.Rows)
                {
                    EmployeesModel model = new EmployeesModel();
                    model.Id = TypeHelper.ObjectToInt(row["Id"]);
                    model.SiteID = TypeHelper.ObjectToInt(row["SiteID"]);
                    model.AgentsId = TypeHelper.ObjectToInt(row["AgentsId"]);
                    if (row["RoleId"].ToString() != "")
                    {
                        model.RoleId = int.Parse(row["RoleId"].ToString());
                    }
                    model.UserCode = row["UserCode"].ToString();
                    if (row["MaxNum"].ToString() != "")
                    {
                        model.MaxNum = int.Parse(row["MaxNum"].ToString());
                    }
                    model.Type = TypeHelper.ObjectToInt(row["Type"]);
                    model.State = TypeHelper.ObjectToInt(row["State"]);
                    model.LoginName = row["LoginName"].ToString();
                    model.PassWord = row["PassWord"].ToString();
                    model.TrueName = row["TrueName"].ToString();
                    model.Tel = row["Tel"].ToString();
                    if (row["AddTime"].ToString() != "")
                    {
                        model.AddTime = DateTime.Parse(row["AddTime"].ToString());
                    }
                    if (row["ModTime"].ToString() != "")
                    {
                        model.ModTime = DateTime.Parse(row["ModTime"].ToString());
                    }
                    list.Add(model);
                }
                return list;
            }
            catch (Exception E)
            {
                Log.Error(E, "strSql=" + strSql);
                return null;
            }
        }
        #endregion  BasicMethod
    }
}
