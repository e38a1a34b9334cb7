/*
 * Holds one self-pickup address, keyed by SID and scoped by SiteId and AgentsId. It carries a
 * store name, an enable flag, contacts, region, province and city codes, address text, JingDu,
 * WeiDu, an image, a remark, a display order and timestamps. The class is serializable. Strings
 * start empty, ints at 0, IsEnable at false and the nullable DisplayOrder at 0. Both timestamps
 * start at construction time.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 自提收货地址 实体类
    /// </summary>
    [Serializable]
    public class Since_AddressesModel
    {
        private int _sid=0;
        public int SID
        {
            set { _sid = value; }
            get { return _sid; }
        }
        private int _siteid=0;
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        private int _agentsid=0;
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        private string _shopname="";
        public string ShopName
        {
            set { _shopname = value; }
            get { return _shopname; }
        }
        /// <summary>
        /// Starts false, so a newly built pickup address is disabled until a caller enables it.
        /// </summary>
        private bool _isenable=false;
        public bool IsEnable
        {
            set { _isenable = value; }
            get { return _isenable; }
        }
        private string _linkman="";
        public string LinkMan
        {
            set { _linkman = value; }
            get { return _linkman; }
        }
        private string _linkphone="";
        public string LinkPhone
        {
            set { _linkphone = value; }
            get { return _linkphone; }
        }
        private string _linkmobile="";
        public string LinkMobile
        {
            set { _linkmobile = value; }
            get { return _linkmobile; }
        }
        /// <summary>
        /// Regioncode, Provincecode and Citycode are three independent strings. Nothing checks that
        /// they agree, so changing one does not update the others.
        /// </summary>
        private string _regioncode="";
        public string Regioncode
        {
            set { _regioncode = value; }
            get { return _regioncode; }
        }
        private string _provincecode="";
        public string Provincecode
        {
            set { _provincecode = value; }
            get { return _provincecode; }
        }
        private string _citycode="";
        public string Citycode
        {
            set { _citycode = value; }
            get { return _citycode; }
        }
        private string _address="";
        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }
        /// <summary>
        /// JingDu and WeiDu are strings, not numbers. Any arithmetic on them needs a parse first,
        /// and an unset value is an empty string that will not parse.
        /// </summary>
        private string _jingdu="";
        public string JingDu
        {
            set { _jingdu = value; }
            get { return _jingdu; }
        }
        private string _weidu="";
        public string WeiDu
        {
            set { _weidu = value; }
            get { return _weidu; }
        }
        private string _addressimg="";
        public string AddressImg
        {
            set { _addressimg = value; }
            get { return _addressimg; }
        }
        private string _remark="";
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// Nullable but it starts at 0. Sorting has to allow for null once a caller clears it.
        /// </summary>
        private int? _displayorder=0;
        public int? DisplayOrder
        {
            set { _displayorder = value; }
            get { return _displayorder; }
        }
        private DateTime? _addtime=DateTime.Now;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        private DateTime? _modtime = DateTime.Now;
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
    }
}
