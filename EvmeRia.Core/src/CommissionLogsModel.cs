/*
 * Holds one commission log entry: the order and product, the paid amounts, three tiers of
 * distributor codes with each tier's base, bonus and status, and an action record. The tiers are
 * parallel fields rather than a list. Distribution1Code, CommissionLev1, BonusLev1 and
 * CommissionStatus1 describe tier one, and the same pattern repeats for tiers 2 and 3. Nothing
 * here computes bonuses from bases; every value is stored as given. Defaults are 0, empty or
 * construction time, except CommissionMode, which starts at 1.
 */
using System;
namespace EvmeRia.Core
{
	 	//CommissionLogs
		[Serializable]
	public class CommissionLogsModel
	{
		#region Model
		private int _agentsid=0;
		/// <summary>
		/// 服务商Id
		/// </summary>
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		private int _siteid=0;
		/// <summary>
		/// 站点Id
		/// </summary>
		public int SiteId
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
		private string _osn="";
		/// <summary>
		/// 订单号
		/// </summary>
		public string Osn
		{
			set{ _osn=value;}
			get{return _osn;}
		}
		/// <summary>
		/// OrderPayFee and ProductPrice are separate decimals. The class does not check that one
		/// bounds the other.
		/// </summary>
		private decimal _orderpayfee=0M;
		/// <summary>
		/// 订单支付金额
		/// </summary>
		public decimal OrderPayFee
		{
			set{ _orderpayfee=value;}
			get{return _orderpayfee;}
		}
		private string _productcode="";
		/// <summary>
		/// 商品编码
		/// </summary>
		public string ProductCode
		{
			set{ _productcode=value;}
			get{return _productcode;}
		}
		private decimal _productprice=0M;
		/// <summary>
		/// 商品的实际成交价
		/// </summary>
		public decimal ProductPrice
		{
			set{ _productprice=value;}
			get{return _productprice;}
		}
		/// <summary>
		/// Starts at 1, while every other number here starts at 0. Because it is an int, a
		/// fractional rate cannot be stored in it.
		/// </summary>
		private int _commissionmode=1;
		/// <summary>
		/// 佣金加成比例
		/// </summary>
		public int CommissionMode
		{
			set{ _commissionmode=value;}
			get{return _commissionmode;}
		}
		/// <summary>
		/// The base amount for tier one. BonusLev1 is not derived from it here, so updating one
		/// leaves the other unchanged.
		/// </summary>
		private decimal _commissionlev1=0M;
		/// <summary>
		/// 一级佣金基数
		/// </summary>
		public decimal CommissionLev1
		{
			set{ _commissionlev1=value;}
			get{return _commissionlev1;}
		}
		private decimal _commissionlev2=0M;
		/// <summary>
		/// 二级佣金基数
		/// </summary>
		public decimal CommissionLev2
		{
			set{ _commissionlev2=value;}
			get{return _commissionlev2;}
		}
		private decimal _commissionlev3=0M;
		/// <summary>
		/// 三级佣金基数
		/// </summary>
		public decimal CommissionLev3
		{
			set{ _commissionlev3=value;}
			get{return _commissionlev3;}
		}
		private string _distribution1code="";
		/// <summary>
		/// 分销商一级编码
		/// </summary>
		public string Distribution1Code
		{
			set{ _distribution1code=value;}
			get{return _distribution1code;}
		}
		private string _distribution2code="";
		/// <summary>
		/// 分销商二级编码
		/// </summary>
		public string Distribution2Code
		{
			set{ _distribution2code=value;}
			get{return _distribution2code;}
		}
		private string _distribution3code="";
		/// <summary>
		/// 分销商三级编码
		/// </summary>
		public string Distribution3Code
		{
			set{ _distribution3code=value;}
			get{return _distribution3code;}
		}
		/// <summary>
		/// Stored exactly as given. With CommissionLev1 at 10 and CommissionMode at 1, this still
		/// reads 0 until a caller sets it, because no multiplication happens in this class.
		/// </summary>
		private decimal _bonuslev1=0M;
		/// <summary>
		/// 一级奖励额（已加成）
		/// </summary>
		public decimal BonusLev1
		{
			set{ _bonuslev1=value;}
			get{return _bonuslev1;}
		}
        private decimal _bonuslev2 = 0M;
        /// <summary>
        /// 二级奖励额（已加成）
        /// </summary>
        public decimal BonusLev2
        {
            set { _bonuslev2 = value; }
            get { return _bonuslev2; }
        }
        private decimal _bonuslev3 = 0M;
        /// <summary>
        /// 三级奖励额（已加成）
        /// </summary>
        public decimal BonusLev3
        {
            set { _bonuslev3 = value; }
            get { return _bonuslev3; }
        }
		private int _commissionstatus1=0;
		/// <summary>
		/// 一、二、三级佣金状态、0-未返佣1-已冻结9-已返佣 
		/// </summary>
		public int CommissionStatus1
		{
			set{ _commissionstatus1=value;}
			get{return _commissionstatus1;}
		}
		/// <summary>
		/// Has no doc of its own. It is the tier-two counterpart of CommissionStatus1 and likewise
		/// starts at 0.
		/// </summary>
		private int _commissionstatus2=0;
        public int CommissionStatus2
        {
            set { _commissionstatus2 = value; }
            get { return _commissionstatus2; }
        }
        private int _commissionstatus3=0;
        public int CommissionStatus3
        {
            set { _commissionstatus3 = value; }
            get { return _commissionstatus3; }
        }
		/// <summary>
		/// A plain int, so values outside those listed in its comment are stored without complaint.
		/// </summary>
		private int _actiontype=0;
		/// <summary>
		/// 操作类型：0-待返佣1-返佣2-纠正操作3-不返佣4-已回滚
		/// </summary>
		public int ActionType
		{
			set{ _actiontype=value;}
			get{return _actiontype;}
		}
		/// <summary>
		/// Stamped at construction. An entry that is built and saved later records its creation
		/// time unless this is reassigned.
		/// </summary>
		private DateTime _actiontime=DateTime.Now;
		/// <summary>
		/// 操作时间
		/// </summary>
		public DateTime ActionTime
		{
			set{ _actiontime=value;}
			get{return _actiontime;}
		}
        private string _actiondes = "";
		/// <summary>
		/// 操作描述
		/// </summary>
		public string ActionDes
		{
			set{ _actiondes=value;}
			get{return _actiondes;}
		}
		/// <summary>
		/// Operator is a numeric id and OperatorName is text. They are set independently and are
		/// not checked against each other.
		/// </summary>
		private int _operator=0;
		/// <summary>
		/// 操作人
		/// </summary>
		public int Operator
		{
			set{ _operator=value;}
			get{return _operator;}
		}
		private string _operatorname="";
		/// <summary>
		/// 操作人姓名
		/// </summary>
		public string OperatorName
		{
			set{ _operatorname=value;}
			get{return _operatorname;}
		}
		#endregion Model

	}
}
