/*
 * Records a refund against an order. It holds the order number, a status, the application and
 * refund times, the amount paid and the amount returned, and identifiers and names for both the
 * payment and refund routes. Values are only stored. RefundMoney is not derived from PayMoney
 * inside this class, so whatever ratio produced it is applied by the code that assigns it. A fresh
 * instance has status 0, both amounts at 0.00M and the application time set from the local clock.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 订单退货实体
    /// </summary>
    [Serializable]
    public class OrderRefundsModel
    {
        private string _refundcode;
        private int _agentsid;
        private int _siteid;
        private string _osn;
        private int _state = 0;
        private DateTime _applytime = DateTime.Now;
        /// <summary>
        /// Both amounts start at 0.00M. Decimal keeps the literal's scale, so a fresh value formats
        /// as 0.00 rather than 0.
        /// </summary>
        private decimal _paymoney = 0.00M;
        private decimal _refundmoney = 0.00M;
        private string _refundsn;
        private string _refundsystemname;
        private string _refundfriendname;
        /// <summary>
        /// Parsed from a string literal by Convert.ToDateTime with the current culture on every
        /// construction. A fresh object therefore holds a real date, not DateTime.MinValue, and
        /// that date is earlier than its ApplyTime.
        /// </summary>
        private DateTime _refundtime = Convert.ToDateTime("1900-1-1 00:00:00");
        private string _paysn;
        private string _paysystemname;
        private string _payfriendname;
        public OrderRefundsModel()
        { }
        #region Model
        public string RefundCode
        {
            set { _refundcode = value; }
            get { return _refundcode; }
        }
        /// <summary>
        /// 代理商ID
        /// </summary>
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
        /// <summary>
        /// 订单号
        /// </summary>
        public string Osn
        {
            set { _osn = value; }
            get { return _osn; }
        }
        /// <summary>
        /// 退款状态 0未退 1已退
        /// </summary>
        public int state
        {
            set { _state = value; }
            get { return _state; }
        }
        /// <summary>
        /// 退款申请时间
        /// </summary>
        public DateTime ApplyTime
        {
            set { _applytime = value; }
            get { return _applytime; }
        }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal PayMoney
        {
            set { _paymoney = value; }
            get { return _paymoney; }
        }
        /// <summary>
        /// 实际退款(支付金额 * 退款比率)
        /// </summary>
        public decimal RefundMoney
        {
            set { _refundmoney = value; }
            get { return _refundmoney; }
        }
        /// <summary>
        /// 退款SN
        /// </summary>
        public string RefundSN
        {
            set { _refundsn = value; }
            get { return _refundsn; }
        }
        /// <summary>
        /// 支付方式系统名称
        /// </summary>
        public string RefundSystemName
        {
            set { _refundsystemname = value; }
            get { return _refundsystemname; }
        }
        /// <summary>
        /// 支付方式显示名称
        /// </summary>
        public string RefundFriendname
        {
            set { _refundfriendname = value; }
            get { return _refundfriendname; }
        }
        /// <summary>
        /// 退款时间
        /// </summary>
        public DateTime RefundTime
        {
            set { _refundtime = value; }
            get { return _refundtime; }
        }
        /// <summary>
        /// 支付系统SN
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
        #endregion Model

    }
}
