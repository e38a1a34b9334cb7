/*
 * Carries one distributor shop record: identity and owner codes, shop details and links, a status
 * code, running totals of sub-distributors, orders, sales and commissions, contact and address
 * fields, and timestamps. Every member is a stored value behind a pass-through accessor. The
 * totals are not computed here, so they change only when a caller writes them. Most strings start
 * empty and numbers at 0, but UserCode starts as "0", the four DateTime fields take the
 * construction time, and NewQrCodePromote starts null.
 */
using System;
namespace EvmeRia.Core
{
    /// <summary>
    /// Applies to the whole class. Every field is a string, int, decimal or DateTime, so no member
    /// needs a separate attribute for serialization.
    /// </summary>
    [Serializable]
    //Distributors
    public class DistributorsModel
    {
        #region Model
        private string _distributioncode = "";
        /// <summary>
        /// 分销商编码
        /// </summary>
        public string DistributionCode
        {
            set { _distributioncode = value; }
            get { return _distributioncode; }
        }
        private int _agentsid = 0;
        /// <summary>
        /// 服务商ID
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        private int _siteid = 0;
        /// <summary>
        /// 站点ID
        /// </summary>
        public int SiteId
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
        /// <summary>
        /// Starts as "0" rather than empty, so an unfilled record carries user code "0". A check
        /// for an unset value must compare against "0", not against empty.
        /// </summary>
        private string _usercode = "0";
        /// <summary>
        /// 用户编码
        /// </summary>
        public string UserCode
        {
            set { _usercode = value; }
            get { return _usercode; }
        }
        /// <summary>
        /// The level is held as a string, not a number, so ordering by it compares text. For
        /// example, "10" sorts before "9".
        /// </summary>
        private string _distrolev = "";
        /// <summary>
        /// 分销商等级
        /// </summary>
        public string DistroLev
        {
            set { _distrolev = value; }
            get { return _distrolev; }
        }
        private string _shopname = "";
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string ShopName
        {
            set { _shopname = value; }
            get { return _shopname; }
        }
        /// <summary>
        /// No initializer, so this is 0, the first shop type listed in its comment.
        /// </summary>
        private int _shoptype;
        /// <summary>
        /// 店铺类型0微盘商城 1微信小店
        /// </summary>
        public int ShopType
        {
            set { _shoptype = value; }
            get { return _shoptype; }
        }
        /// <summary>
        /// Defaults to 0 because it has no initializer. The class does not relate it to ParentID.
        /// </summary>
        private int _layer;
        /// <summary>
        /// 店铺层级0平台分销 1一级代理 2二级代理 3三级代理
        /// </summary>
        public int Layer
        {
            set { _layer = value; }
            get { return _layer; }
        }
        private string _logo = "";
        /// <summary>
        /// 店铺logo
        /// </summary>
        public string Logo
        {
            set { _logo = value; }
            get { return _logo; }
        }
        private string _qrcodeshop = "";
        /// <summary>
        /// 店铺二维码
        /// </summary>
        public string QRCodeShop
        {
            set { _qrcodeshop = value; }
            get { return _qrcodeshop; }
        }
        private string _qrcodepromote = "";
        /// <summary>
        /// 推广二维码
        /// </summary>
        public string QRCodePromote
        {
            set { _qrcodepromote = value; }
            get { return _qrcodepromote; }
        }
        private string _shopsharekey = "";
        /// <summary>
        /// 店铺分享Key
        /// </summary>
        public string ShopShareKey
        {
            set { _shopsharekey = value; }
            get { return _shopsharekey; }
        }
        /// <summary>
        /// ShopNo and ShopUrl are stored separately, and neither is built from the other here.
        /// </summary>
        private string _shopno = "";
        /// <summary>
        /// 店铺域名（本地连接）
        /// </summary>
        public string ShopNo
        {
            set { _shopno = value; }
            get { return _shopno; }
        }
        private string _shopurl = "";
        /// <summary>
        /// 店铺域名（公网连接）
        /// </summary>
        public string ShopUrl
        {
            set { _shopurl = value; }
            get { return _shopurl; }
        }
        /// <summary>
        /// Starts at 0, but its comment lists only 1 and 9. Callers therefore meet a third value on
        /// any record that has never been set.
        /// </summary>
        private int _distrostatus = 0;
        /// <summary>
        /// 状态：1-待审核9-正常(已审核)
        /// </summary>
        public int DistroStatus
        {
            set { _distrostatus = value; }
            get { return _distrostatus; }
        }
        /// <summary>
        /// The count fields from here through CountSubUsers are plain stored totals. For example,
        /// placing an order elsewhere leaves CountOrders unchanged until someone writes the new
        /// total.
        /// </summary>
        private int _countsubdistro = 0;
        /// <summary>
        /// 统计下级分销商总数
        /// </summary>
        public int CountSubDistro
        {
            set { _countsubdistro = value; }
            get { return _countsubdistro; }
        }
        private int _countdistro2 = 0;
        /// <summary>
        /// 统计二级分销商客户数
        /// </summary>
        public int CountDistro2
        {
            set { _countdistro2 = value; }
            get { return _countdistro2; }
        }
        private int _countdistro3 = 0;
        /// <summary>
        /// 统计三级分销商客户总数
        /// </summary>
        public int CountDistro3
        {
            set { _countdistro3 = value; }
            get { return _countdistro3; }
        }
        private int _countorders = 0;
        /// <summary>
        /// 统计店铺的出单数量
        /// </summary>
        public int CountOrders
        {
            set { _countorders = value; }
            get { return _countorders; }
        }
        /// <summary>
        /// A decimal, so summed sales keep exact cents without binary floating-point rounding.
        /// </summary>
        private decimal _countsales = 0M;
        /// <summary>
        /// 统计该店销售额（已付款的所有订单金额）
        /// </summary>
        public decimal CountSales
        {
            set { _countsales = value; }
            get { return _countsales; }
        }
        private int _countproductsales = 0;
        /// <summary>
        /// 统计该店商品销量（总件数）
        /// </summary>
        public int CountProductSales
        {
            set { _countproductsales = value; }
            get { return _countproductsales; }
        }
        private decimal _countcommissions = 0M;
        /// <summary>
        /// 统计佣金
        /// </summary>
        public decimal CountCommissions
        {
            set { _countcommissions = value; }
            get { return _countcommissions; }
        }
        private decimal _countextract = 0M;
        /// <summary>
        /// 统计提取的佣金合计
        /// </summary>
        public decimal CountExtract
        {
            set { _countextract = value; }
            get { return _countextract; }
        }
        /// <summary>
        /// A stored balance, and nothing here keeps it equal to CountCommissions minus
        /// CountExtract. For example, 500 earned and 200 extracted does not set this to 300
        /// automatically.
        /// </summary>
        private decimal _distrbalance = 0M;
        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal DistrBalance
        {
            set { _distrbalance = value; }
            get { return _distrbalance; }
        }
        private int _countsubusers = 0;
        /// <summary>
        /// 统计下级新注册会员的总数
        /// </summary>
        public int CountSubUsers
        {
            set { _countsubusers = value; }
            get { return _countsubusers; }
        }
        /// <summary>
        /// Defaults to 0, the first source listed in its comment. Any int is accepted.
        /// </summary>
        private int _joinmode = 0;
        /// <summary>
        /// 加入来源 0平台总后台添加 1分销商添加补充其下级路径 2二维码扫码 3用户申请
        /// </summary>
        public int JoinMode
        {
            set { _joinmode = value; }
            get { return _joinmode; }
        }
        private string _truename = "";
        /// <summary>
        /// 分销商真实姓名
        /// </summary>
        public string TrueName
        {
            set { _truename = value; }
            get { return _truename; }
        }
        private string _mobile = "";
        /// <summary>
        /// 手机号码
        /// </summary>
        public string Mobile
        {
            set { _mobile = value; }
            get { return _mobile; }
        }
        private string _wechano = "";
        /// <summary>
        /// 微信号
        /// </summary>
        public string WechaNo
        {
            set { _wechano = value; }
            get { return _wechano; }
        }
        private string _registerip = "";
        /// <summary>
        /// 注册IP
        /// </summary>
        public string RegisterIp
        {
            set { _registerip = value; }
            get { return _registerip; }
        }
        private string _regioncode = "";
        /// <summary>
        /// 地区ID
        /// </summary>
        public string RegionCode
        {
            set { _regioncode = value; }
            get { return _regioncode; }
        }
        private string _detialaddress = "";
        /// <summary>
        /// 详细地址
        /// </summary>
        public string DetialAddress
        {
            set { _detialaddress = value; }
            get { return _detialaddress; }
        }
        /// <summary>
        /// RegisterTime, AddTime, ModTime and ExpireTime each take DateTime.Now when the object is
        /// built. ExpireTime therefore starts at creation time rather than in the future, and an
        /// unset record is at or past expiry when compared with any later clock reading.
        /// </summary>
        private DateTime _registertime = DateTime.Now;
        /// <summary>
        /// 注册时间
        /// </summary>
        public DateTime RegisterTime
        {
            set { _registertime = value; }
            get { return _registertime; }
        }
        private string _remark = "";
        /// <summary>
        /// 留言
        /// </summary>
        public string Remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        private DateTime _addtime = DateTime.Now;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        private DateTime _modtime = DateTime.Now;
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        private DateTime _expiretime = DateTime.Now;
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime ExpireTime
        {
            set { _expiretime = value; }
            get { return _expiretime; }
        }

        /// <summary>
        /// 会员ID
        /// </summary>
        private int userId;
        /// <summary>
        /// A numeric id kept alongside the string UserCode. The two are set independently.
        /// </summary>
        public int UserId { get { return userId; } set { userId = value; } }

        /// <summary>
        /// 父级ID
        /// </summary>
        private int parentID;
        /// <summary>
        /// Kept apart from Layer and the distribution codes. Nothing here checks that it points to
        /// an existing distributor.
        /// </summary>
        public int ParentID { get { return parentID; } set { parentID = value; } }


        /// <summary>
        /// 新推广码地址
        /// </summary>
        private string newQrCodePromote;
        /// <summary>
        /// Starts null, unlike QRCodePromote, which starts empty, so readers must handle both
        /// cases.
        /// </summary>
        public string NewQrCodePromote { get { return newQrCodePromote; } set { newQrCodePromote = value; } }
        #endregion Model

    }
}
