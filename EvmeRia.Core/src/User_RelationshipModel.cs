/*
 * Links one user, by UserCode, to another code held in PartendCode, scoped by AgentsId and SiteID.
 * The class is serializable. PartendCode defaults to "0", the ids to 0, and UserCode and the
 * timestamps to null.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 分销商与分销员关系表
    /// </summary>
    [Serializable]
    public class User_RelationshipModel
    {
        private int _agentsid;
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        private int _siteid;
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        private string _usercode;
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }

        /// <summary>
        /// Starts as the string "0" rather than null, so code reading an unassigned object gets
        /// "0".
        /// </summary>
        private string _partendcode = "0";
        public string PartendCode
        {
            set { _partendcode = value; }
            get { return _partendcode; }
        }
        private DateTime? _addtime;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        private DateTime? _modtime;
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
    }
}
