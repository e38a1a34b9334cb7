/*
 * Holds one member account with its identity and profile data. This covers the user code, site and
 * agent scope, Openid, name fields, UserRd and contact details, plus Password and Salt strings. It
 * also keeps credit counts, balances, TradeCount, verification flags, LiftbanTime, ShareKey,
 * RegType, Isdisable and timestamps. The class is serializable. Most strings start empty, UserCode
 * and Openid start null, counts start at 0 and RegType at 1. No member validates input or derives
 * one value from another.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 会员对象
    /// </summary>
    [Serializable]
    public class UsersModel
    {
        private string _usercode;
        public string UserCode
        {
            get { return _usercode; }
            set { _usercode = value; }
        }

        /// <summary>
        /// This field backs SiteID. Its name differs from the property's, so search by the property
        /// when tracing uses.
        /// </summary>
        private int _sitreid;

        public int SiteID
        {
            get { return _sitreid; }
            set { _sitreid = value; }
        }

        private int _agentsid;

        public int AgentsID
        {
            get { return _agentsid; }
            set { _agentsid = value; }
        }

        private string _openid;

        public string Openid
        {
            get { return _openid; }
            set { _openid = value; }
        }

        private string _username = "";

        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        /// <summary>
        /// Holds only an int, defaulting to 0, so any level details have to be fetched separately.
        /// </summary>
        private int _userrd;

        /// <summary>
        /// 会员等级对象
        /// </summary>
        public int UserRd
        {
            get { return _userrd; }
            set { _userrd = value; }
        }

        private string _email = "";

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        private string _mobile = "";

        public string Mobile
        {
            get { return _mobile; }
            set { _mobile = value; }
        }

        /// <summary>
        /// Password and Salt are both plain strings defaulting to empty. Nothing in this class
        /// derives one from the other or compares them.
        /// </summary>
        private string _password = "";

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        private string _nickname = "";

        public string NickName
        {
            get { return _nickname; }
            set { _nickname = value; }
        }

        private string _avatar = "";

        public string Avatar
        {
            get { return _avatar; }
            set { _avatar = value; }
        }

        private int _paycredits = 0;

        public int PayCredits
        {
            get { return _paycredits; }
            set { _paycredits = value; }
        }

        private int _rankcredits = 0;

        public int RankCredits
        {
            get { return _rankcredits; }
            set { _rankcredits = value; }
        }

        /// <summary>
        /// PayBalance and RestBalance are decimals with no initialiser, so they start at 0. No code
        /// here keeps them consistent with each other.
        /// </summary>
        private decimal _paybalance;

        public decimal PayBalance
        {
            get { return _paybalance; }
            set { _paybalance = value; }
        }

        private int _tardecount;

        /// <summary>
        /// 订单总数
        /// </summary>
        public int TradeCount
        {
            get { return _tardecount; }
            set { _tardecount = value; }
        }

        private decimal _restbalance;

        public decimal RestBalance
        {
            get { return _restbalance; }
            set { _restbalance = value; }
        }

        /// <summary>
        /// Stored as an int, not a bool, so any value is accepted. Code testing it should compare
        /// against the values it writes rather than assume only 0 and 1; ISVerifyMobile works the
        /// same way.
        /// </summary>
        private int _isverifyemail = 0;

        public int ISVerifyEmail
        {
            get { return _isverifyemail; }
            set { _isverifyemail = value; }
        }

        private int _isverifymobile = 0;

        public int ISVerifyMobile
        {
            get { return _isverifymobile; }
            set { _isverifymobile = value; }
        }

        /// <summary>
        /// Convert.ToDateTime parses this string under the current culture each time an instance is
        /// created. The result is a fixed past time rather than DateTime.MinValue.
        /// </summary>
        private DateTime _liftbantime = Convert.ToDateTime("1900-1-1 00:00:00");

        public DateTime LiftbanTime
        {
            get { return _liftbantime; }
            set { _liftbantime = value; }
        }

        private string _salt = "";

        public string Salt
        {
            get { return _salt; }
            set { _salt = value; }
        }

        private string _sharekey = "";

        public string ShareKey
        {
            get { return _sharekey; }
            set { _sharekey = value; }
        }

        /// <summary>
        /// Starts at 1, not 0, so a new object already carries that registration type.
        /// </summary>
        private int _regtype = 1;

        public int RegType
        {
            get { return _regtype; }
            set { _regtype = value; }
        }
        private bool _isdisable;

        public bool Isdisable
        {
            get { return _isdisable; }
            set { _isdisable = value; }
        }
        /// <summary>
        /// Non-nullable and uninitialised, so it starts at DateTime.MinValue, as does ModTime. This
        /// differs from the models whose times default to DateTime.Now.
        /// </summary>
        private DateTime _addtime;

        public DateTime AddTime
        {
            get { return _addtime; }
            set { _addtime = value; }
        }
        private DateTime _modtime;

        public DateTime ModTime
        {
            get { return _modtime; }
            set { _modtime = value; }
        }

    }
}
