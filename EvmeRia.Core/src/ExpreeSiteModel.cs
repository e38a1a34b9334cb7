/*
 * Stores one shipping coverage entry for a site and merchant. The entry holds a logistics company,
 * a delivery method name, one combined coverage key string and a pricing-basis code. Properties
 * pass values straight through. The initializers make the company and key empty, the name the
 * string "0", the basis 0, and both timestamps the construction time.
 */
using System;

namespace EvmeRia.Core
{
   /// <summary>
   /// 运费快递范围表
   /// </summary>
    [Serializable]
   public class ExpreeSiteModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
       public ExpreeSiteModel()
        { }
        #region Model
        private int _ecid;
        private int _siteid = 0;
        private int _agentsid = 0;
        private string _expreecompany = "";
        /// <summary>
        /// ExpreeName defaults to the string "0", not to an empty string like the other text
        /// fields.
        /// </summary>
        private string _expreename = "0";
        /// <summary>
        /// ExpreeValue is a single concatenated string. Nothing here splits or validates it, so its
        /// pattern is defined only by its summary.
        /// </summary>
        private string _expreevalue = "";
        /// <summary>
        /// Defaults to 0, which the summary gives as the per-item basis.
        /// </summary>
        private int _expreeint = 0;
        private DateTime? _addtime = DateTime.Now;
        private DateTime? _modtime = DateTime.Now;
        public int ECid
        {
            set { _ecid = value; }
            get { return _ecid; }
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
        /// 物流公司
        /// </summary>
        public string ExpreeCompany
        {
            set { _expreecompany = value; }
            get { return _expreecompany; }
        }
        /// <summary>
        /// 配送方式名字（如：普通快递）
        /// </summary>
        public string ExpreeName
        {
            set { _expreename = value; }
            get { return _expreename; }
        }
        /// <summary>
        /// 配送范围组合的唯一值（物流Code+省市+地区Code，如guotongwuliu110000110100110115, 如果配送范围有多个则继续拼接后补）
        /// </summary>
        public string ExpreeValue
        {
            set { _expreevalue = value; }
            get { return _expreevalue; }
        }
        /// <summary>
        /// 0表示按件计算，1表示按重量计算，后期可能有按体积计算((确定接口是module方式， 包邮额度是Module里的sting类型)）
        /// </summary>
        public int ExpreeInt
        {
            set { _expreeint = value; }
            get { return _expreeint; }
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
