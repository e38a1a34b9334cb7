/*
 * Carries one employee account row for a site and merchant. The row holds identifiers, an optional
 * role id, login name, password, contact details, type and state codes, and timestamps. Properties
 * assign and return their backing fields with no checks. The initializers give a new employee a
 * merchant id of 0, state 0, a preset password string and an add time taken at construction.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 员工表Model
    /// </summary>
    [Serializable]
    public class EmployeesModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public EmployeesModel()
        { }
        #region Model
        private int _id;
        private int _siteid;
        private int _agentsid = 0;
        /// <summary>
        /// RoleId and MaxNum are nullable and start null. Type is a plain int that starts at 0,
        /// which its summary gives as non-permanent.
        /// </summary>
        private int? _roleid;
        private string _usercode;
        private int? _maxnum;
        private int _type;
        /// <summary>
        /// State starts at 0, which the State summary lists as normal, so a fresh instance reads as
        /// normal until it is set.
        /// </summary>
        private int _state = 0;
        private string _loginname;
        /// <summary>
        /// PassWord stores and returns this string unchanged; nothing in this class transforms or
        /// checks it.
        /// </summary>
        private string _password = "888888";
        private string _truename;
        private string _tel;
        private DateTime? _addtime = DateTime.Now;
        /// <summary>
        /// ModTime has no initializer and stays null, unlike AddTime.
        /// </summary>
        private DateTime? _modtime;
        public int Id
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
        /// 商户编号
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int? RoleId
        {
            set { _roleid = value; }
            get { return _roleid; }
        }
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        public int? MaxNum
        {
            set { _maxnum = value; }
            get { return _maxnum; }
        }
        /// <summary>
        /// 0.非永久  1.永久
        /// </summary>
        public int Type
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// 0.正常  1.待启用  2.已冻结  3.已删除
        /// </summary>
        public int State
        {
            set { _state = value; }
            get { return _state; }
        }
        public string LoginName
        {
            set { _loginname = value; }
            get { return _loginname; }
        }
        public string PassWord
        {
            set { _password = value; }
            get { return _password; }
        }
        public string TrueName
        {
            set { _truename = value; }
            get { return _truename; }
        }
        public string Tel
        {
            set { _tel = value; }
            get { return _tel; }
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
