/*
 * Describes one entry in a list of message templates: an int ID, a string ShortID, a nullable
 * category id with its name, a nullable number, a name and an active flag. All are stored without
 * checks.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 模板消息列表模型
    /// </summary>
    [Serializable]
    public class TemplateMessageListModel
    {
        private int _id;
        private string _shortid="0";//自已添加的微企模板ID
        /// <summary>
        /// Cid and TempNo are int? but start at 0, so they read 0, not null, until null is
        /// assigned.
        /// </summary>
        private int? _cid=0;//类别presetcode="100" 用户消息
        private string _cname;//类别名称 用户消息
        private int? _tempno=0;//不用，编号
        private string _name;//不用，模板名称
        private bool _isactive=false;//是否可用，系统列表设置为true 由客户添加的为true
        public int ID
        {
            set { _id = value; }
            get {return _id;}
        }
        public string ShortID
        {
            set { _shortid = value; }
            get {return _shortid;}
        }
        public int? Cid
        {
            set { _cid = value; }
            get {return _cid;}
        }
        public string CName
        {
            set { _cname = value; }
            get {return _cname;}
        }
        public int? TempNo
        {
            set { _tempno = value; }
            get {return _tempno;}
        }
        public string Name
        {
            set { _name = value; }
            get {return _name;}
        }
        public bool ISActive
        {
            set { _isactive = value; }
            get {return _isactive;}
        }
    }
}
