/*
 * Each row pairs an employee's UserCode with a RoleName for a site and merchant, and the table's
 * summary marks it as the multi-role table. Every property is a direct field pass-through. Only
 * AgentsId has an explicit default, which is zero.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 员工多角色表Model
    /// </summary>
    [Serializable]
    public class EmployeesMoreRoleModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EmployeesMoreRoleModel()
        { }
        #region Model
        private int _id;
        private int _siteid;
        private int _agentsid = 0;
        private string _usercode;
        /// <summary>
        /// The role is referenced by its name string, not by the int Roleid that EmployeesRoleModel
        /// uses.
        /// </summary>
        private string _rolename;
        /// <summary>
        /// Both timestamps have no initializer and start null.
        /// </summary>
        private DateTime? _addtime;
        private DateTime? _modtime;
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// 商户ID
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        public string RoleName
        {
            set { _rolename = value; }
            get { return _rolename; }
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
