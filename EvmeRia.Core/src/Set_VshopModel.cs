/*
 * Holds one site's settings as a flat set of switches, counts and limits, keyed by site id and
 * agent id. Every boolean starts false and every integer starts 0, whether or not its field has an
 * explicit initializer. A freshly built object therefore has all options off and all limits at
 * zero until values are loaded into it. The Osnformat and MemberRights strings start null.
 * Properties only store and return, so no count or expiry is range-checked, and the Osnformat
 * string is not interpreted here.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 微企手机版设置实体
    /// </summary>
    [Serializable]
    public class Set_VshopModel
    {
        private int _siteid = 0;
        private int _agentsid = 0;
        private bool _isopendistro = false;
        private bool _iscod = false;
        private bool _isonlywechat = false;
        private bool _isguestsc = false;
        private int _submittype = 0;
        private int _guestscount = 0;
        private int _memberscount = 0;
        /// <summary>
        /// The expiry and count settings are plain ints with no unit attached in this class. The
        /// default of 0 is stored and returned like any other value.
        /// </summary>
        private int _scexpire = 0;
        private int _onlinepayexpire = 0;
        private int _brohiscount = 0;
        private int _maxshipaddress = 0;
        private int _favoritecount = 0;
        private bool _enablevipprice = false;
        private bool _enablesince = false;
        private int _printtype = 0;
        /// <summary>
        /// Osnformat has no initializer and reads null until assigned.
        /// </summary>
        private string _osnformat;
        /// <summary>
        /// These four fields have no initializer but still start at false or 0 by language rule,
        /// the same as the explicitly set fields above.
        /// </summary>
        private bool _is_page;
        private bool _lessstock;
        /// <summary>
        /// AddTime is stamped from the local clock at construction, while ModTime reads
        /// DateTime.MinValue until set.
        /// </summary>
        private DateTime _addtime = DateTime.Now;
        private DateTime _modtime;
        private int _stockdefault;
        private int _upgrandcondition;
        private string _memberrights;

        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public bool IsOpenDistro
        {
            set { _isopendistro = value; }
            get { return _isopendistro; }
        }
        public bool Is_Cod
        {
            set { _iscod = value; }
            get { return _iscod; }
        }
        public bool Isonlywechat
        {
            set { _isonlywechat = value; }
            get { return _isonlywechat; }
        }
        public bool IsGuestsc
        {
            set { _isguestsc = value; }
            get { return _isguestsc; }
        }
        public int SubmitType
        {
            set { _submittype = value; }
            get { return _submittype; }
        }
        public int GuestsCount
        {
            set { _guestscount = value; }
            get { return _guestscount; }
        }
        public int MembersCount
        {
            set { _memberscount = value; }
            get { return _memberscount; }
        }
        public int Scexpire
        {
            set { _scexpire = value; }
            get { return _scexpire; }
        }
        /// <summary>
        /// This property is declared between Scexpire and OnlinePayexpire although its field comes
        /// later; declaration order does not affect behaviour.
        /// </summary>
        public string Osnformat
        {
            set { _osnformat = value; }
            get { return _osnformat; }
        }
        public int OnlinePayexpire
        {
            set { _onlinepayexpire = value; }
            get { return _onlinepayexpire; }
        }
        public int BrohisCount
        {
            set { _brohiscount = value; }
            get { return _brohiscount; }
        }
        public int MaxshipAddress
        {
            set { _maxshipaddress = value; }
            get { return _maxshipaddress; }
        }
        public int FavoriteCount
        {
            set { _favoritecount = value; }
            get { return _favoritecount; }
        }
        public bool EnableVipprice
        {
            set { _enablevipprice = value; }
            get { return _enablevipprice; }
        }
        public bool EnablesInce
        {
            set { _enablesince = value; }
            get { return _enablesince; }
        }
        public int PrintType
        {
            set { _printtype = value; }
            get { return _printtype; }
        }
        public bool Is_Page
        {
            set { _is_page = value; }
            get { return _is_page; }
        }
		public bool LessStock
		{
			set{ _lessstock=value;}
			get{return _lessstock;}
		}
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
		public DateTime ModTime
		{
			set{ _modtime=value;}
			get{return _modtime;}
		}
		public int StockDefault
		{
			set{ _stockdefault=value;}
			get{return _stockdefault;}
		}
        public int UpgrandCondition {
            set { _upgrandcondition = value; }
            get { return _upgrandcondition; }
        }
        /// <summary>
		/// 会员权益
		/// </summary>
		public string MemberRights
		{
			set{ _memberrights=value;}
			get{return _memberrights;}
		}
    }
}
