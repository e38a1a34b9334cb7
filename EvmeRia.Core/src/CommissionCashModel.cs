/*
 * Describes one commission cash-out record, scoped by agent and site ids: who asks, the receiving
 * account details, the amount CPrice, a status with its text, and timestamps. All properties pass
 * values through unchanged. Nothing checks the amount, the account fields or the status.
 */
using System;
namespace EvmeRia.Core
{
    /// <summary>
    /// The attribute applies to the class below, even though a comment line sits between them.
    /// </summary>
    [Serializable]
    //CommissionCash
	public class CommissionCashModel
	{
		#region Model
        private string _commissioncashcode="";
		public string CommissionCashCode
		{
			set{ _commissioncashcode=value;}
			get{return _commissioncashcode;}
		}
        private int _agentsid=0;
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
        private int _siteid=0;
		public int SiteId
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
        private string _usercode="";
		public string UserCode
		{
			set{ _usercode=value;}
			get{return _usercode;}
		}
        /// <summary>
        /// Defaults to the string "0" rather than empty. A new record therefore carries code "0"
        /// instead of no code.
        /// </summary>
        private string _distroaccountcode="0";
		public string DistroAccountCode
		{
			set{ _distroaccountcode=value;}
			get{return _distroaccountcode;}
		}
        private int? _acctype=0;
		public int? AccType
		{
			set{ _acctype=value;}
			get{return _acctype;}
		}
        private string _truename="";
		public string TrueName
		{
			set{ _truename=value;}
			get{return _truename;}
		}
        private string _accountno="";
		public string AccountNo
		{
			set{ _accountno=value;}
			get{return _accountno;}
		}
        private string _phone="";
		public string Phone
		{
			set{ _phone=value;}
			get{return _phone;}
		}
        /// <summary>
        /// A nullable decimal that starts at 0. The class neither rounds it nor checks its sign.
        /// </summary>
        private decimal? _cprice=0M;
		public decimal? CPrice
		{
			set{ _cprice=value;}
			get{return _cprice;}
		}
        /// <summary>
        /// CTime and AddTime each take DateTime.Now at construction, captured separately.
        /// </summary>
        private DateTime? _ctime=DateTime.Now;
		public DateTime? CTime
		{
			set{ _ctime=value;}
			get{return _ctime;}
		}
        /// <summary>
        /// A number with no fixed set of values here. CStatusDes holds its text but is not derived
        /// from it, so the two can drift apart if only one is updated.
        /// </summary>
        private int? _cstatus=0;
		public int? CStatus
		{
			set{ _cstatus=value;}
			get{return _cstatus;}
		}
        private string _cstatusdes = "";
        public string CStatusDes
        {
            set { _cstatusdes = value; }
            get { return _cstatusdes; }
        }
        private string _bankname = "";
        public string BankName
        {
            set { _bankname = value; }
            get { return _bankname; }
        }
        private DateTime? _addtime = DateTime.Now;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
		#endregion Model

	}
}
