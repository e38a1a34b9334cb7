/*
 * Holds one WeChat Pay merchant configuration as plain serializable properties, without validation
 * or logic. The fields cover site and owner IDs, app and merchant identifiers, the app secret and
 * partner key, the refund certificate values, fee settings, an enabled flag, a creation time and a
 * marketing-tool switch.
 */
using System;
 
namespace EvmeRia.Core
{
    /// <summary>
    /// 微信支付商-子商户设置
    /// </summary>
    [Serializable]
    public class WechatMchInfo
    {
        private int _iD;
        /// <summary>
        /// Numeric IDs start at 0 and string fields start as empty strings rather than null, so a
        /// new instance can be read without null checks.
        /// </summary>
        private int _siteID=0;
        private string _pCName=string.Empty;
        private string _appID=string.Empty;
        private string _mCHID=string.Empty;
        private string _appSecret=string.Empty;
        private string _partnerKey=string.Empty;
        private string _aPIClient_cert = string.Empty;
        private string _aPIClient_key = string.Empty;
        private int _fee_type_ID=0;
        private string _fee_type=string.Empty;
        /// <summary>
        /// The fixed fee is kept as text; nothing here converts it to a number.
        /// </summary>
        private string _fee_fixed=string.Empty;
        /// <summary>
        /// A new configuration counts as enabled until ISEnabled is set to false.
        /// </summary>
        private bool _iSEnabled=true;
        /// <summary>
        /// Set to the local time when the object is constructed; a value loaded from storage should
        /// be assigned over it.
        /// </summary>
        private DateTime _addTime=DateTime.Now;
        private int _userID=0;
        /// <summary>
        /// An int flag rather than a bool, defaulting to 0; the existing note marks 1 as the
        /// disabled value.
        /// </summary>
        private int _isslopen = 0;//1 禁用 是否开启营销工具
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        /// <summary>
        /// SiteID
        /// </summary>
        public int SiteID
        {
            get { return _siteID; }
            set { _siteID = value; }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string PCName
        {
            get { return _pCName; }
            set { _pCName = value; }
        }
        /// <summary>
        /// 微信平台中配置的支付商关联应用ID
        /// </summary>
        public string AppID
        {
            get { return _appID; }
            set { _appID = value; }
        }
        /// <summary>
        /// 微信平台中配置的支付商商户号
        /// </summary>
        public string MCHID
        {
            get { return _mCHID; }
            set { _mCHID = value; }
        }
        /// <summary>
        /// 接口调用凭证，用来获取接口调用令牌（access_token）
        /// </summary>
        public string AppSecret
        {
            get { return _appSecret; }
            set { _appSecret = value; }
        }
        /// <summary>
        /// 商户密匙
        /// </summary>
        public string PartnerKey
        {
            get { return _partnerKey; }
            set { _partnerKey = value; }
        }
        /// <summary>
        /// 退款时需要用的证书文件
        /// </summary>
        public string APIClient_cert
        {
            get { return _aPIClient_cert; }
            set { _aPIClient_cert = value; }
        }
        /// <summary>
        /// 退款时需要用的证书
        /// </summary>
        public string APIClient_key
        {
            get { return _aPIClient_key; }
            set { _aPIClient_key = value; }
        }
        /// <summary>
        /// 手续费支付ID
        /// </summary>
        public int Fee_type_ID
        {
            get { return _fee_type_ID; }
            set { _fee_type_ID = value; }
        }
        /// <summary>
        /// Fee_type
        /// </summary>
        public string Fee_type
        {
            get { return _fee_type; }
            set { _fee_type = value; }
        }
        /// <summary>
        /// Fee_fixed
        /// </summary>
        public string Fee_fixed
        {
            get { return _fee_fixed; }
            set { _fee_fixed = value; }
        }
        /// <summary>
        /// 已启用
        /// </summary>
        public bool ISEnabled
        {
            get { return _iSEnabled; }
            set { _iSEnabled = value; }
        }
        /// <summary>
        /// AddTime
        /// </summary>
        public DateTime AddTime
        {
            get { return _addTime; }
            set { _addTime = value; }
        }
        /// <summary>
        /// 经营者主账户ID
        /// </summary>
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
        /// <summary>
        /// 是否开启营销工具
        /// </summary>
        public int IsSLOpen
        {
            get { return _isslopen; }
            set { _isslopen = value; }
        }
    }
}
