/*
 * Keeps a contact name, a phone number and a SellerOpenId string for one site, agent and list
 * entry. Strings start empty and ids start at 0. Properties only store and return values.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 模板更多设置模型
    /// </summary>
    [Serializable]
    public class TemplateMoreModel
    {
        public TemplateMoreModel()
        { }
        #region Model
        private int _id;
        private int _siteid=0;
        private int _agentsid = 0;
        /// <summary>
        /// ListID starts at 0, and nothing here checks that it matches an existing list entry.
        /// </summary>
        private int _listid = 0;
        private string _name = "";
        private string _phone = "";
        private string _selleropenid = "";
        /// <summary>
        /// Both timestamps lack initializers and read DateTime.MinValue until assigned; AddTime is
        /// not stamped at construction as it is in the order models.
        /// </summary>
        private DateTime _addtime;
        private DateTime _modtime;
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
        public int AgentsID
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int ListID
        {
            set { _listid = value; }
            get { return _listid; }
        }

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        public string Phone
        {
            set { _phone = value; }
            get {return _phone;}
        }
        public string SellerOpenId
        {
            set { _selleropenid = value; }
            get {return _selleropenid;}
        }
        public DateTime AddTime
        {
            set { _addtime = value; }
            get {return _addtime;}
        }
        public DateTime ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        #endregion Model

    }
}
