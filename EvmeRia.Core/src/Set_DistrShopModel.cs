/*
 * Holds one merchant site's distribution settings. These cover the registration mode and switches,
 * review and upgrade flags, commission rules with three level values and their display nicknames,
 * remark and image strings, and timestamps. Each property wraps its private field. The
 * initializers give a new instance registration mode 200, every bool false, commission mode 1,
 * preset level nicknames, empty remark and image strings, and the construction time for both
 * timestamps. Every member is a non-nullable value type or an initialized string, so a fresh
 * object reports no null.
 */
using System;
namespace EvmeRia.Core
{
	/// <summary>
	/// 分销基本设置(客户端)
	/// </summary>
    [Serializable]
	public class Set_DistrShopModel
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public Set_DistrShopModel()
		{}
		#region attribute
		private int _id;
		private int _agentsid=0;
		private int _siteid=0;
		/// <summary>
		/// The 200 default matches DistrRegMode in DistrShopLogsModel, but here the type is a
		/// non-nullable int, so it cannot be cleared to null.
		/// </summary>
		private int _distrregmode=200;
		/// <summary>
		/// The DistrRegMode summary says IsOpenReg decides which registration routes apply, but
		/// nothing in this class enforces that pairing. Both values are stored independently.
		/// </summary>
		private bool _isopenreg=false;
		private bool _ischeckdistro=false;
		private bool _ischeckcommission=false;
		/// <summary>
		/// This field relies on the bool default of false rather than an explicit initializer.
		/// </summary>
		private bool _ischeckchangecommission;
		private bool _isupgrade=false;
		private bool _isdistripurchase=false;
		private int _upgrandcondition=0;
		private int _relationrule=0;
		/// <summary>
		/// MinCommission has no initializer and starts at 0.
		/// </summary>
		private decimal _mincommission;
		/// <summary>
		/// CommissionMode starts at 1, which its summary gives as distinguishing by total
		/// commission.
		/// </summary>
		private int _commissionmode=1;
		/// <summary>
		/// Necessary is a single string; if it lists several required fields, nothing here parses
		/// them.
		/// </summary>
		private string _necessary="";
		/// <summary>
		/// The three level commissions start at 0. The CommissionLev1 summary gives 0 a special
		/// meaning, so a new instance carries that meaning until a value is set.
		/// </summary>
		private decimal _commissionlev1=0;
		private decimal _commissionlev2=0;
		private decimal _commissionlev3=0;
		/// <summary>
		/// The nickname defaults are preset labels, so code that reads them gets text even before
		/// the merchant sets any.
		/// </summary>
		private string _nicknamelev1="一级";
		private string _nicknamelev2="二级";
		private string _nicknamelev3="三级";
		private string _regremark="";
		private string _recruitremark="";
		private string _propagandaimg="";
		/// <summary>
		/// Both timestamps are non-nullable and stamped at construction. ModTime is not updated
		/// when a setter runs.
		/// </summary>
		private DateTime _addtime=DateTime.Now;
		private DateTime _modtime=DateTime.Now;



        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
		/// <summary>
		/// 商户ID
		/// </summary>
		public int AgentsId
		{
            get { return _agentsid; }
			set{ _agentsid=value;}
		}
        /// <summary>
        /// 站点Id
        /// </summary>
		public int SiteId
		{
            get { return _siteid; }
			set{ _siteid=value;}
		}
		/// <summary>
		/// 注册方式：0:两个都不限制；99:允许扫商家绑定码注册；100:允许主动找分销员现场注册；200：都不允许，但允许独立注册（也就是链	接是全链接的那个）
        /// 注意：如果同时开启两种方式注册，则需要一个总开关：IsOpenReg来控制其总开关，否则当IsOpenReg=0时需要密钥，也就是目	前支持三种方式，总开关是关闭，直接在点击下级小店注册使用密钥注册，总开关是开启，则用商家绑定码注册，允许主动找分销员现	场注册这两种方式。
		/// </summary>
		public int DistrRegMode
		{
            get { return _distrregmode; }
			set{ _distrregmode=value;}
		}
		/// <summary>
		/// 是否开启注册
		/// </summary>
		public bool IsOpenReg
		{
            get { return _isopenreg; }
			set{ _isopenreg=value;}
		}
		/// <summary>
		/// 开启分销商申请
		/// </summary>
		public bool IsCheckDistro
		{
            get { return _ischeckdistro; }
			set{ _ischeckdistro=value;}
		}
		/// <summary>
		/// 佣金转入需要审核
		/// </summary>
		public bool IsCheckCommission
		{
            get { return _ischeckcommission; }
			set{ _ischeckcommission=value;}
		}
		/// <summary>
		/// 更改转入变动佣金时需要审核（无对应列）
		/// </summary>
		public bool IsCheckChangeCommission
		{
            get { return _ischeckchangecommission; }
			set{ _ischeckchangecommission=value;}
		}
		/// <summary>
		/// 分销商升级
		/// </summary>
		public bool IsUpgrade
		{
            get { return _isupgrade; }
			set{ _isupgrade=value;}
		}
		/// <summary>
		/// 找上级分销员采购
		/// </summary>
		public bool IsDistriPurchase
		{
            get { return _isdistripurchase; }
			set{ _isdistripurchase=value;}
		}
		/// <summary>
		/// 自动升级设定（指成为一级分销商的条件）
		/// </summary>
		public int UpgrandCondition
		{
            get { return _upgrandcondition; }
			set{ _upgrandcondition=value;}
		}
		/// <summary>
		/// 与上级关系(minpardentweight,minpardentlevel)
		/// </summary>
		public int RelationRule
		{
            get { return _relationrule; }
			set{ _relationrule=value;}
		}
		/// <summary>
		/// 最低佣金转入
		/// </summary>
		public decimal MinCommission
		{
            get { return _mincommission; }
			set{ _mincommission=value;}
		}
		/// <summary>
		/// 营销方式（1：区分总佣金，2：区分级别）
		/// </summary>
		public int CommissionMode
		{
            get { return _commissionmode; }
			set{ _commissionmode=value;}
		}
		/// <summary>
		/// 必填资料
		/// </summary>
		public string Necessary
		{
            get { return _necessary; }
			set{ _necessary=value;}
		}
		/// <summary>
		/// 一级佣金（根据级别，0表示取推广单首个产品后台获得的佣金，其他根据级别和母子类型取值）
		/// </summary>
		public decimal CommissionLev1
		{
            get { return _commissionlev1; }
			set{ _commissionlev1=value;}
		}
		/// <summary>
		/// 二级佣金
		/// </summary>
		public decimal CommissionLev2
		{
            get { return _commissionlev2; }
			set{ _commissionlev2=value;}
		}
		/// <summary>
		/// 三级佣金
		/// </summary>
		public decimal CommissionLev3
		{
            get { return _commissionlev3; }
			set{ _commissionlev3=value;}
		}
		/// <summary>
		/// 一级佣金昵称
		/// </summary>
		public string NickNameLev1
		{
            get { return _nicknamelev1; }
			set{ _nicknamelev1=value;}
		}
		/// <summary>
		/// 二级佣金昵程
		/// </summary>
		public string NickNameLev2
		{
            get { return _nicknamelev2; }
			set{ _nicknamelev2=value;}
		}
		/// <summary>
		/// 三级佣金昵称
		/// </summary>
		public string NickNameLev3
		{
            get { return _nicknamelev3; }
			set{ _nicknamelev3=value;}
		}
		/// <summary>
		/// 申请备注信息
		/// </summary>
		public string RegRemark
		{
            get { return _regremark; }
			set{ _regremark=value;}
		}
		/// <summary>
		/// 分销员招募信息
		/// </summary>
		public string RecruitRemark
		{
            get { return _recruitremark; }
			set{ _recruitremark=value;}
		}
		/// <summary>
		/// 推广图片（临时，后期如果要用到则再建立图片库表）
		/// </summary>
		public string PropagandaImg
		{
            get { return _propagandaimg; }
			set{ _propagandaimg=value;}
		}
		/// <summary>
		/// 添加时间
		/// </summary>
		public DateTime AddTime
		{
            get { return _addtime; }
			set{ _addtime=value;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime ModTime
		{
            get { return _modtime; }
			set{ _modtime=value;}
		}
		#endregion
    };
}
