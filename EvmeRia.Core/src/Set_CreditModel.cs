/*
 * Holds per-site, per-merchant settings for two point systems. The first is spendable points: a
 * display name, a unit price, daily and per-order caps, an enable flag, and amounts granted for
 * registering, logging in, verifying email or mobile, messages, orders and reviews. The second is
 * rank experience, with its own name, daily cap and matching grant amounts. Properties are plain
 * accessors with no checks, so no cap is applied here.
 */
using System;
namespace EvmeRia.Core
{
	/// <summary>
	/// 系统设置表-积分、经验、升级实体类
	/// </summary>
    [Serializable]
	public class Set_CreditModel
	{
		#region Model
		private int _siteid=0;
		private int _agentsid=0;
		private string _paycreditname;
		/// <summary>
		/// PaycreditPrice is a decimal? that starts at 0.00M, so it is null only if null is
		/// assigned, and an unset price formats as "0.00".
		/// </summary>
		private decimal? _paycreditprice=0.00M;
		/// <summary>
		/// Every int? amount and cap starts at 0 rather than null. Reading .Value on a fresh
		/// instance therefore returns 0, and null appears only after an explicit null assignment.
		/// </summary>
		private int? _daymaxpcredits=0;
		private int? _ordermaxpcredits=0;
		private int? _registerpaycredits=0;
		private int? _loginpaycredits=0;
		private int? _emailpcredits=0;
		private int? _mobilepcredits=0;
		private int? _messagespcredits=0;
		private int? _ordersrpcredits=0;
		private int? _reviewpcredits=0;
		/// <summary>
		/// IsEnablepay starts false, so a new settings object has points switched off even though
		/// grant amounts can still be set.
		/// </summary>
		private bool _isenablepay=false;
		/// <summary>
		/// _rankcreditname, like _paycreditname, has no initializer and starts null.
		/// </summary>
		private string _rankcreditname;
		private int? _daymaxrankcredits=0;
		private int? _registerrankcredits=0;
		private int? _loginrankcredits=0;
		private int? _emailrankcredits=0;
		private int? _mobilerankcredits=0;
		private int? _messagesrankcredits=0;
		private int? _orderrankcredits=0;
		private int? _reviewrankcredits=0;
		/// <summary>
		/// AddTime is stamped with the local time when the object is constructed; ModTime stays
		/// null until assigned.
		/// </summary>
		private DateTime? _addtime=DateTime.Now;
		private DateTime? _modtime;
		/// <summary>
		/// 站点ID
		/// </summary>
		public int SiteID
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
		/// <summary>
		/// 商户ID,为0时是商城自营
		/// </summary>
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		/// <summary>
		/// 积分称呼
		/// </summary>
		public string PaycreditName
		{
			set{ _paycreditname=value;}
			get{return _paycreditname;}
		}
		/// <summary>
		/// 积分单价
		/// </summary>
		public decimal? PaycreditPrice
		{
			set{ _paycreditprice=value;}
			get{return _paycreditprice;}
		}
		/// <summary>
		/// 每日获得最高积分
		/// </summary>
		public int? DayMaxPcredits
		{
			set{ _daymaxpcredits=value;}
			get{return _daymaxpcredits;}
		}
		/// <summary>
		/// 每单获得最高积分
		/// </summary>
		public int? OrderMaxPcredits
		{
			set{ _ordermaxpcredits=value;}
			get{return _ordermaxpcredits;}
		}
		/// <summary>
		/// 注册
		/// </summary>
		public int? RegisterPaycredits
		{
			set{ _registerpaycredits=value;}
			get{return _registerpaycredits;}
		}
		/// <summary>
		/// 登录
		/// </summary>
		public int? LoginPaycredits
		{
			set{ _loginpaycredits=value;}
			get{return _loginpaycredits;}
		}
		/// <summary>
		/// 邮箱验证
		/// </summary>
		public int? EmailPcredits
		{
			set{ _emailpcredits=value;}
			get{return _emailpcredits;}
		}
		/// <summary>
		/// 手机验证
		/// </summary>
		public int? MobilePcredits
		{
			set{ _mobilepcredits=value;}
			get{return _mobilepcredits;}
		}
		/// <summary>
		/// MessagesPcredits is the points counterpart of MessagesRankcredits further down.
		/// </summary>
		public int? MessagesPcredits
		{
			set{ _messagespcredits=value;}
			get{return _messagespcredits;}
		}
		/// <summary>
		/// 积分交易
		/// </summary>
		public int? OrdersrPcredits
		{
			// OrdersrPcredits is the points counterpart of OrderRankcredits, but the two names are
			// spelled differently, so match each by its exact name when mapping.
			set{ _ordersrpcredits=value;}
			get{return _ordersrpcredits;}
		}
		/// <summary>
		/// 每审核
		/// </summary>
		public int? ReviewPcredits
		{
			set{ _reviewpcredits=value;}
			get{return _reviewpcredits;}
		}
		/// <summary>
		/// 是否启用购物积分
		/// </summary>
		public bool IsEnablepay
		{
			set{ _isenablepay=value;}
			get{return _isenablepay;}
		}
		/// <summary>
		/// 经验称呼
		/// </summary>
		public string RankcreditName
		{
			set{ _rankcreditname=value;}
			get{return _rankcreditname;}
		}
		/// <summary>
		/// 每日获得最高经验
		/// </summary>
		public int? DayMaxRankcredits
		{
			set{ _daymaxrankcredits=value;}
			get{return _daymaxrankcredits;}
		}
		/// <summary>
		/// 注册
		/// </summary>
		public int? Registerrankcredits
		{
			// Registerrankcredits and Loginrankcredits use a lower-case r in rank, unlike
			// EmailRankcredits, so name-based binding must use these exact spellings.
			set{ _registerrankcredits=value;}
			get{return _registerrankcredits;}
		}
		/// <summary>
		/// 登陆
		/// </summary>
		public int? Loginrankcredits
		{
			set{ _loginrankcredits=value;}
			get{return _loginrankcredits;}
		}
		/// <summary>
		/// 邮箱验证
		/// </summary>
		public int? EmailRankcredits
		{
			set{ _emailrankcredits=value;}
			get{return _emailrankcredits;}
		}
		/// <summary>
		/// 手机验证
		/// </summary>
		public int? MobileRankcredits
		{
			set{ _mobilerankcredits=value;}
			get{return _mobilerankcredits;}
		}
		public int? MessagesRankcredits
		{
			set{ _messagesrankcredits=value;}
			get{return _messagesrankcredits;}
		}
		/// <summary>
		/// 订单交易
		/// </summary>
		public int? OrderRankcredits
		{
			set{ _orderrankcredits=value;}
			get{return _orderrankcredits;}
		}
		/// <summary>
		/// 每审核
		/// </summary>
		public int? ReviewRankcredits
		{
			set{ _reviewrankcredits=value;}
			get{return _reviewrankcredits;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime? AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime? ModTime
		{
			set{ _modtime=value;}
			get{return _modtime;}
		}
		#endregion Model

	}
}
