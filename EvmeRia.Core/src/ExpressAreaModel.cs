/*
 * Holds one region rule of a freight template. It records the template id Eid, a coverage scope
 * with province, city and area codes, the charging basis, first and additional unit counts with
 * their prices, a unit price, and a free-shipping flag with its threshold. All members are field
 * pass-throughs with explicit defaults of zero, empty string or false. Both timestamps are
 * non-nullable DateTime values set at construction. Only data is held here; no freight is
 * calculated.
 */
using System;

namespace EvmeRia.Core
{
   /// <summary>
   /// 运费地区范围表
   /// </summary>
    [Serializable]
   public class ExpressAreaModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
       public ExpressAreaModel()
        { }
        #region Model
        private int _siteid = 0;
        private int _agentsid = 0;
        /// <summary>
        /// Eid is the only id field, so the region row has no key of its own beyond Eid and the
        /// location codes.
        /// </summary>
        private int _eid = 0;
        private int _sendtyle = 0;
        /// <summary>
        /// The three location codes default to empty strings, not null, on a new instance.
        /// </summary>
        private string _provincecode = "";
        private string _citycode = "";
        private string _areacode = "";
        private int _estyle = 0;
        /// <summary>
        /// The unit counts are ints and the prices are decimals. For example, FistCount 1 with
        /// FirstMoney 10.00 and SecondCount 1 with SecondMoney 5.00 record a first-unit price and
        /// an additional-unit price. No arithmetic with these values happens in this class.
        /// </summary>
        private int _fistcount = 0;
        private decimal _firstmoney = 0.00M;
        private int _secondcount = 0;
        private decimal _secondmoney = 0.00M;
        private decimal _unitemoney = 0.00M;
        /// <summary>
        /// IsManFree defaults to false and MinFreeMoney to 0.00. The threshold is a decimal, so it
        /// can hold either the amount or the count that its summary allows.
        /// </summary>
        private bool _ismanfree = false;
        private decimal _minfreemoney = 0.00M;
        /// <summary>
        /// Both timestamps are non-nullable DateTime and can never be null, unlike the nullable
        /// timestamps in ExpressModel.
        /// </summary>
        private DateTime _modtime = DateTime.Now;
        private DateTime _addtime = DateTime.Now;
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
        public int Eid
        {
            set { _eid = value; }
            get { return _eid; }
        }
        /// <summary>
        /// 配送范围（0为全国）
        /// </summary>
        public int SendTyle
        {
            set { _sendtyle = value; }
            get { return _sendtyle; }
        }
        /// <summary>
        /// 省（对应国家地区表ProvinceCode）
        /// </summary>
        public string ProvinceCode
        {
            set { _provincecode = value; }
            get { return _provincecode; }
        }
        /// <summary>
        /// 市（对应国家地区表CityCode）
        /// </summary>
        public string CityCode
        {
            set { _citycode = value; }
            get { return _citycode; }
        }
        /// <summary>
        /// 地区（对应国家地区表AreaCode）
        /// </summary>
        public string AreaCode
        {
            set { _areacode = value; }
            get { return _areacode; }
        }
        /// <summary>
        /// 0表示按件计算，1表示按重量计算，后期可能有按体积计算
        /// </summary>
        public int EStyle
        {
            set { _estyle = value; }
            get { return _estyle; }
        }
        /// <summary>
        /// 首重（首件）
        /// </summary>
        public int FistCount
        {
            set { _fistcount = value; }
            get { return _fistcount; }
        }
        /// <summary>
        /// 首重（首件）价格
        /// </summary>
        public decimal FirstMoney
        {
            set { _firstmoney = value; }
            get { return _firstmoney; }
        }
        /// <summary>
        /// 续重（续件）
        /// </summary>
        public int SecondCount
        {
            set { _secondcount = value; }
            get { return _secondcount; }
        }
        /// <summary>
        /// 续重（续件）价格
        /// </summary>
        public decimal SecondMoney
        {
            set { _secondmoney = value; }
            get { return _secondmoney; }
        }
        /// <summary>
        /// 最后计算价格是以单位为基础就行
        /// </summary>
        public decimal UniteMoney
        {
            set { _unitemoney = value; }
            get { return _unitemoney; }
        }
        /// <summary>
        /// 该运费模板某地区是否享受包邮
        /// </summary>
        public bool IsManFree
        {
            set { _ismanfree = value; }
            get { return _ismanfree; }
        }
        /// <summary>
        /// 当前运送方式对应的最低包邮金额或介数或层数，当付款金额大于该值时，享有包邮政策，否则付运费，和参与区域中包邮是平等的权利关系，只是范围是独享还是享受整体而已，具体包不包，看他们自己的参选情况而定
        /// </summary>
        public decimal MinFreeMoney
        {
            set { _minfreemoney = value; }
            get { return _minfreemoney; }
        }
        public DateTime ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        #endregion Model
    }
}
