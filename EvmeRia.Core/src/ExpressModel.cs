/*
 * Holds the header of one freight template for a site and merchant. It records the title, charging
 * basis, whether delivery regions are limited, whether free shipping applies over an amount along
 * with that amount, an active flag, and timestamps. Properties are straight pass-throughs. Every
 * flag starts false, EStyle and MinFreePrice start at zero rather than null, and both times are
 * set at construction.
 */
using System;

namespace EvmeRia.Core
{
   /// <summary>
   /// 运费模板表
   /// </summary>
    [Serializable]
   public class ExpressModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
       public ExpressModel()
        { }
        #region Model
        /// <summary>
        /// Eid has no initializer, so it reads 0 until assigned.
        /// </summary>
        private int _eid;
        private int _siteid = 0;
        private int _agentsid = 0;
        private string _title = "";
        private int? _estyle = 0;
        private bool _islimit = false;
        private bool _ismanfree = false;
        /// <summary>
        /// MinFreePrice is nullable but starts at 0.00. Nothing ties it to IsManFree, so the stored
        /// value is kept even when IsManFree is false.
        /// </summary>
        private decimal? _minfreeprice = 0.00M;
        /// <summary>
        /// A new template starts inactive.
        /// </summary>
        private bool _isactive = false;
        private DateTime? _addtime = DateTime.Now;
        private DateTime? _modtime = DateTime.Now;
        public int Eid
        {
            set { _eid = value; }
            get { return _eid; }
        }
        /// <summary>
        /// 站点Id
        /// </summary>
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// 商户编号
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        /// <summary>
        /// Title has no summary and defaults to an empty string.
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }
        /// <summary>
        /// 0表示按件计算，1表示按重量计算，后期可能有按体积计算
        /// </summary>
        public int? EStyle
        {
            set { _estyle = value; }
            get { return _estyle; }
        }
        /// <summary>
        /// 指定配送地区，0为默认的模板
        /// </summary>
        public bool IsLimit
        {
            set { _islimit = value; }
            get { return _islimit; }
        }
        /// <summary>
        /// 是否式满额包邮，默认没有
        /// </summary>
        public bool IsManFree
        {
            set { _ismanfree = value; }
            get { return _ismanfree; }
        }
        /// <summary>
        /// IsManFree为true存在,最低满足金额
        /// </summary>
        public decimal? MinFreePrice
        {
            set { _minfreeprice = value; }
            get { return _minfreeprice; }
        }
        public bool IsActive
        {
            set { _isactive = value; }
            get { return _isactive; }
        }
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        #endregion Model
    }
}
