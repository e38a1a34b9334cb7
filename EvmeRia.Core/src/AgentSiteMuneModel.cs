/*
 * Serializable data holder for one row that links a site to a module, with a nullable type and
 * nullable add and modification times. Every property reads or writes its private field with no
 * checks, so the ids start at zero and the three nullable members start null.
 */
using System;
namespace EvmeRia.Core
{
    /// <summary>
    /// 店铺菜单表
    /// </summary>
    [Serializable]
    public class AgentSiteMuneModel
    {
        private int _agentsitemenuid;
        public int AgentSiteMenuId { get { return _agentsitemenuid; } set { _agentsitemenuid = value; } }
        private int _siteid;
        public int SiteID { get { return _siteid; } set { _siteid = value; } }
        private int _moduleid;
        public int ModuleID { get { return _moduleid; } set { _moduleid = value; } }
        private int? _type;
        public int? Type { get { return _type; } set { _type = value; } }
        private DateTime? _addtime;
        public DateTime? AddTime { get { return _addtime; } set { _addtime = value; } }
        private DateTime? _modtime;
        public DateTime? ModTime { get { return _modtime; } set { _modtime = value; } }
    }
}
