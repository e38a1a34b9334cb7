/*
 * Describes one distributor level for a site and merchant. It holds the level's name and weight, a
 * commission mode with three commission values, an upgrade bonus, and five accumulated thresholds
 * covering commission, order money and sub-distributor counts. Unlike the other models here, it
 * has no Serializable attribute and no explicit constructor. Its properties are plain field
 * pass-throughs.
 */
namespace EvmeRia.Core
{
	/// <summary>
	/// 分销商级别表
	/// </summary>
	public class DistriLevelModel
	{
		#region attribute
		/// <summary>
		/// The level key is a string rather than an int, and it starts null because it has no
		/// initializer.
		/// </summary>
		private string _distrilevel;
		private int _siteid=0;
		private int _agentsid=0;
		private string _levelname;
		private int _levelweight;
		private int _commissionmode;
		/// <summary>
		/// The three commission fields are set to zero explicitly, which matches the decimal
		/// default. The bonus and threshold fields rely on that default.
		/// </summary>
		private decimal _commissionlev1=0;
		private decimal _commissionlev2=0;
		private decimal _commissionlev3=0;
		private decimal _upgradebonus;
		
		private decimal _totalcommission;
		private decimal _totalordermoney;
		private decimal _totaldistrordermoney;
		/// <summary>
		/// The sub-distributor thresholds are ints, so they hold whole counts starting at zero,
		/// while the money thresholds above are decimals.
		/// </summary>
		private int _subdistrallcount;
		private int _subdistrcount;
		
		/// <summary>
		/// 分销商级别
		/// </summary>
		public string DistriLevel{ get{ return _distrilevel;} set{_distrilevel=value;} }
		/// <summary>
		/// 站点编号
		/// </summary>
		public int SiteId{ get{ return _siteid;} set{_siteid=value;} }
		/// <summary>
		/// 商户编号
		/// </summary>
		public int AgentsId{ get{ return _agentsid;} set{_agentsid=value;} }
		/// <summary>
		/// 级别名称
		/// </summary>
		public string LevelName{ get{ return _levelname;} set{_levelname=value;} }
		/// <summary>
		/// 级别权重
		/// </summary>
		public int LevelWeight{ get{ return _levelweight;} set{_levelweight=value;} }
		/// <summary>
		/// 分销商佣金模式（达到一定级别独立模式，继续使用上级模式）
		/// </summary>
		public int CommissionMode{ get{ return _commissionmode;} set{_commissionmode=value;} }
		/// <summary>
		/// 一级佣金模式
		/// </summary>
		public decimal CommissionLev1{ get{ return _commissionlev1;} set{_commissionlev1=value;} }
		/// <summary>
		/// 二级佣金模式
		/// </summary>
		public decimal CommissionLev2{ get{ return _commissionlev2;} set{_commissionlev2=value;} }
		/// <summary>
		/// 三级佣金模式
		/// </summary>
		public decimal CommissionLev3{ get{ return _commissionlev3;} set{_commissionlev3=value;} }
		/// <summary>
		/// 升级赏金(发放升级赏金)
		/// </summary>
		public decimal UpgradeBonus{ get{ return _upgradebonus;} set{_upgradebonus=value;} }
		/// <summary>
		/// 累加佣金达成
		/// </summary>
		public decimal TotalCommission{ get{ return _totalcommission;} set{_totalcommission=value;} }
		/// <summary>
		/// 累计自营单金额达成
		/// </summary>
		public decimal TotalOrderMoney{ get{ return _totalordermoney;} set{_totalordermoney=value;} }
		/// <summary>
		/// 累计分销商订单金额达成
		/// </summary>
		public decimal TotalDistrOrderMoney{ get{ return _totaldistrordermoney;} set{_totaldistrordermoney=value;} }
		/// <summary>
		/// 累计分销商总数达成
		/// </summary>
		public int SubDistrAllCount{ get{ return _subdistrallcount;} set{_subdistrallcount=value;} }
		/// <summary>
		/// 累计直接分销商达成
		/// </summary>
		public int SubDistrCount{ get{ return _subdistrcount;} set{_subdistrcount=value;} }
		#endregion
	}
}
