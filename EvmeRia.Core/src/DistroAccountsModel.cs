using System;
namespace EvmeRia.Core
{
  	/// <summary>
	/// 分销商账户表<br />
	/// 表徽章模型关系：T_DistroAccounts表中DistributionCode值对应Set_AccTypeSet表中Acctype的值
	/// </summary>
    [Serializable]
	public class DistroAccountsModel
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public DistroAccountsModel()
		{}
		
		#region attribute
		/// <summary>
		/// DistroAccountCode is the key as a string code. It has no initializer, so it stays null
		/// until the caller assigns one.
		/// </summary>
		private string _distroaccountcode;
		private int _agentsid=0;
		private int _siteid=0;
		/// <summary>
		/// AccType and UId are nullable but start at 0, so a new object reads 0, not null. Null
		/// appears only when it is set explicitly.
		/// </summary>
		private Nullable<int> _acctype=0;
		private Nullable<int> _uid=0;
		/// <summary>
		/// New accounts default to distribution code "1". The class summary ties this value to
		/// Acctype in the account type settings table.
		/// </summary>
		private string _distributioncode="1";
		private string _truename;
		private string _accountno;
		private string _mobile;
		private string _bankname;
		private bool _isdefault=false;
		/// <summary>
		/// AddTime and ModTime are stamped with local time when the object is built, not when it is
		/// saved.
		/// </summary>
		private Nullable<DateTime> _addtime=DateTime.Now;
		private Nullable<DateTime> _modtime=DateTime.Now;
		
		
		/// <summary>
		/// 唯一标识
		/// </summary>
		public string DistroAccountCode { get{ return _distroaccountcode;} set{_distroaccountcode=value;} }
		/// <summary>
		/// 商户ID
		/// </summary>
		public int AgentsId { get{ return _agentsid;} set{_agentsid=value;} }
		/// <summary>
		/// 站点编号
		/// </summary>
		public int SiteId { get{ return _siteid;} set{_siteid=value;} }
		/// <summary>
		/// 支付类型(1.微信支付，2.支付宝支付，3.银行账户支付，他方支付)
		/// </summary>
		public Nullable<int> AccType { get{ return _acctype;} set{_acctype=value;} }
		/// <summary>
		/// 用户UID（微信支付对于微信的UID）
		/// </summary>
		public Nullable<int> UId { get{ return _uid;} set{_uid=value;} }
		/// <summary>
		/// 分销商账户类型
		/// </summary>
		public string DistributionCode { get{ return _distributioncode;} set{_distributioncode=value;} }
		/// <summary>
		/// 支付真实姓名(微信支付账户无)
		/// </summary>
		public string TrueName { get{ return _truename;} set{_truename=value;} }
		/// <summary>
		/// 支付账户（微信支付账户无）
		/// </summary>
		public string AccountNo { get{ return _accountno;} set{_accountno=value;} }
		/// <summary>
		/// 手机号
		/// </summary>
		public string Mobile { get{ return _mobile;} set{_mobile=value;} }
		/// <summary>
		/// 银行卡账户名（非银行卡账户支付为空）
		/// </summary>
		public string BankName { get{ return _bankname;} set{_bankname=value;} }
		/// <summary>
		/// 是否默认
		/// </summary>
		public bool IsDefault { get{ return _isdefault;} set{_isdefault=value;} }
		/// <summary>
		/// 添加时间
		/// </summary>
		public Nullable<DateTime> AddTime { get{ return _addtime;} set{_addtime=value;} }
		/// <summary>
		/// 修改时间
		/// </summary>
		public Nullable<DateTime> ModTime { get{ return _modtime;} set{_modtime=value;} }

		#endregion
    };
}
