/*
 * Stores one site's setting for a single message template. It holds which list entry it refers to,
 * two string template identifiers, and three booleans choosing the recipients. A new object has
 * all three flags off, its ids at 0 and both identifier strings empty. Values are stored as given.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 模板消息设置模型
    /// </summary>
    [Serializable]
    public class TemplateMessageSetModel
    {
        public TemplateMessageSetModel()
        { }
        #region Model
        private int _id;
        private int _agentsid=0;
        private int _siteid=0;
        /// <summary>
        /// ListID is an int starting at 0, the same type as ID in TemplateMessageListModel; no link
        /// between them is enforced here.
        /// </summary>
        private int _listid=0;//列表ID
        /// <summary>
        /// ShortID starts empty here, while TemplateMessageListModel starts its ShortID as "0", so
        /// fresh objects of the two do not compare equal on it.
        /// </summary>
        private string _shortid="";//微企模板ID
        private string _templateid="";//微信模板ID
        private bool _sendseller=false;//是否给商家发模板消息
        private bool _senddistr=false;//是否给分销商发模板消息
        private bool _sendbuyer=false;//是否给购买发模板消息
        /// <summary>
        /// Neither timestamp has an initializer, so both read DateTime.MinValue until set, unlike
        /// the order models, which stamp AddTime at construction.
        /// </summary>
        private DateTime _addtime;
        private DateTime _modtime;
        public int ID
        {
            set { _id = value; }
            get { return _id; }
        }
        public int AgentsID
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        public int ListID
        {
            set { _listid = value; }
            get { return _listid; }
        }
        public string ShortID
        {
            set { _shortid = value; }
            get {return _shortid;}
        }
        public string TemplateId
        {
            set { _templateid = value; }
            get {return _templateid;}
        }
        public bool SendSeller
        {
            set { _sendseller = value; }
            get { return _sendseller; }
        }
        public bool SendDistr
        {
            set { _senddistr = value; }
            get { return _senddistr; }
        }
        public bool SendBuyer
        {
            set { _sendbuyer = value; }
            get { return _sendbuyer; }
        }
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        public DateTime ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        #endregion Model

    }
}
