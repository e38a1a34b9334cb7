/*
 * Holds the header of one order: its number and owner, a state, money amounts from product total
 * to final payable sum, delivery and payment method fields, and the consignee's contact details.
 * It also has several kinds of reduction, three DistroId strings with three commission amounts,
 * and the Since fields. All properties are plain accessors, so changing one amount never
 * recalculates another. Keeping OrderAmount consistent with ProductAmount, fees and reductions is
 * the job of the code that sets them. Some amounts are int rather than decimal, so fractional
 * values must be converted before assignment.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 订单实体
    /// </summary>
    [Serializable]
    public class OrdersModel
    {
        /// <summary>
        /// The order number has no default, so OSN is null on a fresh order, while both order-line
        /// models start their OSN as an empty string.
        /// </summary>
        private string _osn;
        private int _agentsid;
        private int _siteid;
        private string _usercode;
        private int _orderstate = 0;
        /// <summary>
        /// These amounts start at 0.00M and are independent: setting ProductAmount to 100.00 leaves
        /// OrderAmount at 0.00 until it is assigned too.
        /// </summary>
        private decimal _productamount = 0.00M;
        private decimal _orderamount = 0.00M;
        private decimal _surplusmoney = 0.00M;
        private bool _is_review = false;
        private string _shipsn;
        private string _shipsystemname;
        private string _shipfriendname;
        /// <summary>
        /// DistributionTime is free text, unlike BestTime, which is a DateTime.
        /// </summary>
        private string _distributiontime;
        private string _paysn;
        private string _paysystemname;
        private string _payfriendname;
        /// <summary>
        /// PayMode starts at 0, which is none of the three codes listed on the property, so a new
        /// order matches no listed mode until it is assigned.
        /// </summary>
        private int _paymode = 0;
        /// <summary>
        /// Parsed from a string by Convert.ToDateTime with the current culture on each
        /// construction. It is never DateTime.MinValue and lies well before AddTime on a fresh
        /// order.
        /// </summary>
        private DateTime _paytime = Convert.ToDateTime("1900-1-1 00:00:00");

        /// <summary>
        /// The region code is a string that starts as "0", not empty or null.
        /// </summary>
        private string _regioncode = "0";
        private string _consignee;
        private string _mobile;
        private string _phone;
        private string _email;
        private string _zipcode;
        private string _address;
        /// <summary>
        /// Starts at the same fixed early date as PayTime, parsed the same way.
        /// </summary>
        private DateTime _besttime = Convert.ToDateTime("1900-1-1 00:00:00");
        /// <summary>
        /// Fees are decimal and start at 0.00M. Nothing here adds them into OrderAmount.
        /// </summary>
        private decimal _shipfee = 0.00M;
        private decimal _payfee = 0.00M;

        /// <summary>
        /// FullCut is an int, while most money fields are decimal. Assigning a decimal needs an
        /// explicit cast, which truncates toward zero, so a reduction of 12.7M is stored as 12.
        /// </summary>
        private int _fullcut = 0;
        private decimal _vipprice = 0;
        private decimal _discount = 0.00M;
        private int _paycreditcount = 0;
        private decimal _paycreditmoney = 0.00M;
        /// <summary>
        /// CouponMoney is also an int, so (int)9.99M stores 9.
        /// </summary>
        private int _couponmoney = 0;
        /// <summary>
        /// The total weight is an int, but each order line holds a decimal weight. Line weights of
        /// 1.5 and 0.8 sum to 2.3M, and casting that to int stores 2.
        /// </summary>
        private int _weight = 0;
        /// <summary>
        /// The buyer remark and Ip have no default and read null until set.
        /// </summary>
        private string _buyerremark;
        private string _ip;

        /// <summary>
        /// The DistroId strings start empty, not null, and the CommissionLev fields with the same
        /// numbers start at 0. No check here requires an id when its commission is non-zero.
        /// </summary>
        private string _distroid1 = "";
        private string _distroid2 = "";
        private string _distroid3 = "";
        private decimal _commissionlev1 = 0;
        private decimal _commissionlev2 = 0;
        private decimal _commissionlev3 = 0;
        /// <summary>
        /// IsSL and SinceType are int values that start at 0. The Since contact fields below have
        /// no initializer and stay null until set.
        /// </summary>
        private int _issl = 0;
        private int _sincetype = 0;
        private string _sincelinkman;
        private string _sincelinktel;
        private string _sinceaddress;
        /// <summary>
        /// Stamped from the local clock at construction and kept unless reassigned.
        /// </summary>
        private DateTime _addtime = DateTime.Now;
        /// <summary>
        /// Reads DateTime.MinValue until set, unlike AddTime.
        /// </summary>
        private DateTime _modtime;
        public OrdersModel()
        { }
        #region Model

        public string OSN
        {
            set { _osn = value; }
            get { return _osn; }
        }
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        /// <summary>
        /// 订单状态 0未付款 1已付款 2部分发货 3全部发货
        /// </summary>
        public int OrderState
        {
            set { _orderstate = value; }
            get { return _orderstate; }
        }
        /// <summary>
        /// 产品总额
        /// </summary>
        public decimal ProductAmount
        {
            set { _productamount = value; }
            get { return _productamount; }
        }
        /// <summary>
        /// 最终支付金额
        /// </summary>
        public decimal OrderAmount
        {
            set { _orderamount = value; }
            get { return _orderamount; }
        }
        /// <summary>
        /// 可用余额
        /// </summary>
        public decimal SurplusMoney
        {
            set { _surplusmoney = value; }
            get { return _surplusmoney; }
        }
        public bool Is_Review
        {
            set { _is_review = value; }
            get { return _is_review; }
        }
        /// <summary>
        /// 配送方式
        /// </summary>
        public string ShipSN
        {
            set { _shipsn = value; }
            get { return _shipsn; }
        }
        /// <summary>
        /// 配送方式系统名称
        /// </summary>
        public string ShipSystemName
        {
            set { _shipsystemname = value; }
            get { return _shipsystemname; }
        }
        /// <summary>
        /// 配送方式显示名称
        /// </summary>
        public string ShipFriendName
        {
            set { _shipfriendname = value; }
            get { return _shipfriendname; }
        }
        /// <summary>
        /// 配送时间要求
        /// </summary>
        public string DistributionTime
        {
            set { _distributiontime = value; }
            get { return _distributiontime; }
        }
        /// <summary>
        /// 支付方式SN
        /// </summary>
        public string PaySN
        {
            set { _paysn = value; }
            get { return _paysn; }
        }
        /// <summary>
        /// 支付方式系统名称
        /// </summary>
        public string PaySystemName
        {
            set { _paysystemname = value; }
            get { return _paysystemname; }
        }
        /// <summary>
        /// 支付方式显示名称
        /// </summary>
        public string PayFriendName
        {
            set { _payfriendname = value; }
            get { return _payfriendname; }
        }
        /// <summary>
        /// 付款方式：1在线付款 2转帐汇款 3货到付款 
        /// </summary>
        public int PayMode
        {
            set { _paymode = value; }
            get { return _paymode; }
        }
        /// <summary>
        /// 付款时间
        /// </summary>
        public DateTime PayTime
        {
            set { _paytime = value; }
            get { return _paytime; }
        }
        public string Regioncode
        {
            set { _regioncode = value; }
            get { return _regioncode; }
        }
        /// <summary>
        /// 收货人姓名
        /// </summary>
        public string Consignee
        {
            set { _consignee = value; }
            get { return _consignee; }
        }
        /// <summary>
        /// 收货人手机
        /// </summary>
        public string Mobile
        {
            set { _mobile = value; }
            get { return _mobile; }
        }
        /// <summary>
        /// 收货人电话
        /// </summary>
        public string Phone
        {
            set { _phone = value; }
            get { return _phone; }
        }
        /// <summary>
        /// 收货人邮件
        /// </summary>
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }
        /// <summary>
        /// 收货人邮编
        /// </summary>
        public string Zipcode
        {
            set { _zipcode = value; }
            get { return _zipcode; }
        }
        /// <summary>
        /// 收货人地址
        /// </summary>
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }
        /// <summary>
        /// 最佳配送时间
        /// </summary>
        public DateTime BestTime
        {
            set { _besttime = value; }
            get { return _besttime; }
        }
        /// <summary>
        /// 配送费用
        /// </summary>
        public decimal ShipFee
        {
            set { _shipfee = value; }
            get { return _shipfee; }
        }
        /// <summary>
        /// 支付费用
        /// </summary>
        public decimal PayFee
        {
            set { _payfee = value; }
            get { return _payfee; }
        }
        /// <summary>
        /// 满额减免金额
        /// </summary>
        public int FullCut
        {
            set { _fullcut = value; }
            get { return _fullcut; }
        }
        /// <summary>
        /// 会员折扣
        /// </summary>
        public decimal VipPrice
        {
            set { _vipprice = value; }
            get { return _vipprice; }
        }
        /// <summary>
        /// 订单折扣 正数+ 负数- 手工调整订单
        /// </summary>
        public decimal Discount
        {
            set { _discount = value; }
            get { return _discount; }
        }
        /// <summary>
        /// 消费积分幅度
        /// </summary>
        public int PaycreditCount
        {
            set { _paycreditcount = value; }
            get { return _paycreditcount; }
        }
        /// <summary>
        /// 消费积分抵现金额
        /// </summary>
        public decimal PaycreditMoney
        {
            set { _paycreditmoney = value; }
            get { return _paycreditmoney; }
        }
        /// <summary>
        /// 优惠券金额
        /// </summary>
        public int CouponMoney
        {
            set { _couponmoney = value; }
            get { return _couponmoney; }
        }
        /// <summary>
        /// 产品总重量
        /// </summary>
        public int Weight
        {
            set { _weight = value; }
            get { return _weight; }
        }
        public string Buyerremark
        {
            set { _buyerremark = value; }
            get { return _buyerremark; }
        }
        public string Ip
        {
            set { _ip = value; }
            get { return _ip; }
        }
        public string DistroId1
        {
            set { _distroid1 = value; }
            get { return _distroid1; }
        }
        public string DistroId2
        {
            set { _distroid2 = value; }
            get { return _distroid2; }
        }
        public string DistroId3
        {
            set { _distroid3 = value; }
            get { return _distroid3; }
        }
        public decimal CommissionLev1
        {
            set { _commissionlev1 = value; }
            get { return _commissionlev1; }
        }
        public decimal CommissionLev2
        {
            set { _commissionlev2 = value; }
            get { return _commissionlev2; }
        }
        public decimal CommissionLev3
        {
            set { _commissionlev3 = value; }
            get { return _commissionlev3; }
        }
        public int IsSL
        {
            set { _issl = value; }
            get { return _issl; }
        }
        public int SinceType
        {
            set { _sincetype = value; }
            get { return _sincetype; }
        }
        public string SinceLinkMan
        {
            set { _sincelinkman = value; }
            get { return _sincelinkman; }
        }
        public string SinceLinkTel
        {
            set { _sincelinktel = value; }
            get { return _sincelinktel; }
        }
        public string SinceAddress
        {
            set { _sinceaddress = value; }
            get { return _sinceaddress; }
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
