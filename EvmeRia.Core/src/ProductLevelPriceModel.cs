/*
 * Ties one product, identified by PCode, and one UserRid to a VipPrice, scoped by AgentsId and
 * SiteID. The class is serializable and has no initialisers. The ints and the price therefore
 * start at 0, and PCode starts at null.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 产品分级价格实体类
    /// </summary>
    [Serializable]
    public class ProductLevelPriceModel
    {
        private int _agentsid;
        /// <summary>
        /// 代理商ID（总后台0）
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        private int _siteid;
        /// <summary>
        /// 商户ID（代理后台0）
        /// </summary>
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        private string _pcode;
        /// <summary>
        /// 商品编号
        /// </summary>
        public string PCode
        {
            set { _pcode = value; }
            get { return _pcode; }
        }

        private int _userrid;
        /// <summary>
        /// 会员等级
        /// </summary>
        public int UserRid
        {
            set { _userrid = value; }
            get { return _userrid; }
        }

        /// <summary>
        /// The decimal default is 0, so an unset object reads as a zero price. Nothing here tells
        /// that apart from a price deliberately set to 0.
        /// </summary>
        private decimal _vipprice;
        /// <summary>
        /// Vip价格
        /// </summary>
        public decimal VipPrice
        {
            set { _vipprice = value; }
            get { return _vipprice; }
        }
    }
}
