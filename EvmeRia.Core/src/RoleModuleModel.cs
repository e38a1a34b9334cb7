/*
 * Records role permissions for a site and merchant. Each row pairs RoleID with ModuleCode and adds
 * a nullable type and timestamps. Properties only read and write their fields.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 角色权限表Model
    /// </summary>
    [Serializable]
    public class RoleModuleModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RoleModuleModel()
        { }
        #region Model
        private int _id;
        private int _siteid;
        private int _agentsid = 0;
        private int _roleid;
        /// <summary>
        /// ModuleCode is an int, like ModuleID in AgentSiteMuneModel and MID in MenusModel, but
        /// nothing in this class links it to either.
        /// </summary>
        private int _modulecode;
        /// <summary>
        /// Type and both timestamps have no initializer and start null.
        /// </summary>
        private int? _type;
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
        /// 商户编号
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int RoleID
        {
            set { _roleid = value; }
            get { return _roleid; }
        }
        public int ModuleCode
        {
            set { _modulecode = value; }
            get { return _modulecode; }
        }
        /// <summary>
        /// 类型(父类型，子类型)ps:(1.1,1.2, 1.3, 1.4,1.5)
        /// </summary>
        public int? Type
        {
            set { _type = value; }
            get { return _type; }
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
