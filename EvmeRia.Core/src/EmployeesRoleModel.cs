/*
 * Holds one role definition for a site and merchant: its id, type, name, description, state and
 * timestamps. These are plain serializable properties over private fields. A new role starts with
 * a merchant id and state of 0, while the type and both timestamps start null.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 角色表Model
    /// </summary>
    [Serializable]
    public class EmployeesRoleModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EmployeesRoleModel()
        { }
        #region Model
        private int _roleid;
        private int _siteid;
        private int _agentsid = 0;
        private int? _type;
        private string _rolename;
        private string _roledesc;
        /// <summary>
        /// State is nullable but initialized to 0, so it reads 0 rather than null on a new
        /// instance. Type has no initializer and reads null.
        /// </summary>
        private int? _state = 0;
        private DateTime? _addtime;
        private DateTime? _modtime;
        /// <summary>
        /// This property is spelled Roleid, which differs in case from RoleID in RoleModuleModel.
        /// </summary>
        public int Roleid
        {
            set { _roleid = value; }
            get { return _roleid; }
        }
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// 商户编号
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int? Type
        {
            set { _type = value; }
            get { return _type; }
        }
        public string RoleName
        {
            set { _rolename = value; }
            get { return _rolename; }
        }
        /// <summary>
        /// 说明
        /// </summary>
        public string RoleDesc
        {
            set { _roledesc = value; }
            get { return _roledesc; }
        }
        public int? State
        {
            set { _state = value; }
            get { return _state; }
        }
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        #endregion Model
    }
}
