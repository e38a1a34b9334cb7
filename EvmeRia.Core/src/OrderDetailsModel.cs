/*
 * Describes one product line of an order: a record code tied to an order number and user code,
 * several price columns, weight and volume, quantity counters, three tiers of commission and bonus
 * amounts, and state values. All members are plain properties over private fields, and nothing is
 * computed or checked. Keeping the counters, prices and states consistent is left to whatever code
 * fills the object. Every string except the SKU code starts empty rather than null. Every number
 * starts at zero apart from the commission mode, which starts at 1. It has the same property names
 * and types as OrderProductsModel, so values can be copied member for member.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 订单详细实体
    /// </summary>
    [Serializable]
    public class OrderDetailsModel
    {
        /// <summary>
        /// Starts as an empty string, but the same field in OrderProductsModel starts null, so a
        /// null test gives different results on fresh instances of the two.
        /// </summary>
        private string _recordcode = "";
        private int _agentsid = 0;
        private int _siteid = 0;
        private string _osn = "";
        private string _usercode = "";
        private string _pcode = "";
        private string _name = "";
        private int _cateid = 0;
        private int _brandid = 0;
        private string _specinfo = "";
        private string _showimg = "";
        /// <summary>
        /// Prices are decimal, so sums keep exact cents: 0.10M + 0.20M is exactly 0.30M, which
        /// double arithmetic would not give.
        /// </summary>
        private decimal _discountprice = 0.00M;
        private decimal _shopprice = 0.00M;
        private decimal _costprice = 0.00M;
        private decimal _marketprice = 0.00M;
        private decimal _vipprice = 0;
        /// <summary>
        /// Weight and volume have no initializer and so start at 0, like the zeroed fields. They
        /// are decimal here, while OrdersModel holds its total weight as an int.
        /// </summary>
        private decimal _weight;
        private decimal _volume;
        private bool _isreview = false;
        /// <summary>
        /// These three counters are independent fields. Nothing in this class keeps one within the
        /// bounds of another.
        /// </summary>
        private int _realcount = 0;
        private int _buycount = 0;
        private int _sendcount = 0;
        private int _type = 0;
        /// <summary>
        /// This is the only numeric field that does not start at zero, so a new line reports
        /// commission mode 1 until it is set.
        /// </summary>
        private int _commissionmode = 1;
        private bool _isdistr = false;
        /// <summary>
        /// The three commission levels and three bonus levels are separate decimals that start at
        /// 0. No total or percentage is derived from them here.
        /// </summary>
        private decimal _commissionlev1 = 0;
        private decimal _commissionlev2 = 0;
        private decimal _commissionlev3 = 0;
        private decimal _bonuslev1 = 0;
        private decimal _bonuslev2 = 0;
        private decimal _bonuslev3 = 0;
        /// <summary>
        /// Field initializers run before the empty constructor body, so the local time is stamped
        /// even on objects later filled from storage, and it stays until reassigned.
        /// </summary>
        private DateTime _addtime = DateTime.Now;
        /// <summary>
        /// Has no initializer, so ModTime reads DateTime.MinValue until set, while AddTime never
        /// does on a fresh object.
        /// </summary>
        private DateTime _modtime;
        private int _productstate;
        private int _orderpstate = 0;
        /// <summary>
        /// Starts at 0 regardless of BuyCount. The setter does not bound it by the quantity bought.
        /// </summary>
        private int _orderchangecount = 0;//退换货可退数量
        /// <summary>
        /// This is the only string field without a default, so SkuCode reads null until assigned.
        /// </summary>
        private string _skucode;//SKUID
        public OrderDetailsModel()
        { }

        public string RecordCode
        {
            set { _recordcode = value; }
            get { return _recordcode; }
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
        public string OSN
        {
            set { _osn = value; }
            get { return _osn; }
        }
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        public string PCode
        {
            set { _pcode = value; }
            get { return _pcode; }
        }
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        public int CateId
        {
            set { _cateid = value; }
            get { return _cateid; }
        }
        public int Brandid
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
        public string SpecInfo
        {
            set { _specinfo = value; }
            get { return _specinfo; }
        }
        public string ShowImg
        {
            set { _showimg = value; }
            get { return _showimg; }
        }
        public decimal DiscountPrice
        {
            set { _discountprice = value; }
            get { return _discountprice; }
        }
        public decimal ShopPrice
        {
            set { _shopprice = value; }
            get { return _shopprice; }
        }
        public decimal CostPrice
        {
            set { _costprice = value; }
            get { return _costprice; }
        }
        public decimal MarketPrice
        {
            set { _marketprice = value; }
            get { return _marketprice; }
        }
        public decimal VipPrice
        {
            set { _vipprice = value; }
            get { return _vipprice; }
        }
        public decimal Weight
        {
            set { _weight = value; }
            get { return _weight; }
        }
        public decimal Volume
        {
            set { _volume = value; }
            get { return _volume; }
        }
        public bool IsReview
        {
            set { _isreview = value; }
            get { return _isreview; }
        }
        public int RealCount
        {
            set { _realcount = value; }
            get { return _realcount; }
        }
        public int BuyCount
        {
            set { _buycount = value; }
            get { return _buycount; }
        }
        public int SendCount
        {
            set { _sendcount = value; }
            get { return _sendcount; }
        }
        public int Type
        {
            set { _type = value; }
            get { return _type; }
        }
        public int CommissionMode
        {
            set { _commissionmode = value; }
            get { return _commissionmode; }
        }
        public bool IsDistr
        {
            set { _isdistr = value; }
            get { return _isdistr; }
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
        public decimal BonusLev1
        {
            set { _bonuslev1 = value; }
            get { return _bonuslev1; }
        }
        public decimal BonusLev2
        {
            set { _bonuslev2 = value; }
            get { return _bonuslev2; }
        }
        public decimal BonusLev3
        {
            set { _bonuslev3 = value; }
            get { return _bonuslev3; }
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
        /// <summary>
        /// ProductState and OrderPState are two separate ints. Both start at 0, and neither is
        /// updated when the other changes.
        /// </summary>
        public int ProductState
        {
            set { _productstate = value; }
            get { return _productstate; }
        }
        public string SkuCode
        {
            set { _skucode = value; }
            get { return _skucode; }
        }
        public int OrderPState
        {
            set { _orderpstate = value; }
            get { return _orderpstate; }
        }
        public int OrderChangeCount
        {
            set { _orderchangecount = value; }
            get { return _orderchangecount; }
        }
    }
}
