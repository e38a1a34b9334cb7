/// <summary>
/// 枚举集合
/// </summary>
namespace EvmeRia.Core
{
    /// <summary>
    /// 图片上传状态
    /// </summary>
    public enum UploadStatus
    {
        /// <summary>
        /// 添加商品
        /// </summary>
        Product = 1,
        /// <summary>
        /// 修改商品
        /// </summary>
        ProductEdit = 2,
        /// <summary>
        /// 品牌管理
        /// </summary>
        Brand = 3,
        /// <summary>
        /// 会员等级
        /// </summary>
        UserRank = 4,
        /// <summary>
        /// 会员头像
        /// </summary>
        UserAvatar = 5,
        /// <summary>
        /// 首页栏目图片管理
        /// </summary>
        HomeColumnsImg = 6,
        /// <summary>
        /// 首页栏目图片管理
        /// </summary>
        HomeColumnsImgEdit = 7,
        /// <summary>
        /// 添加商品图文详情
        /// </summary>
        ImageText = 8,
        /// <summary>
        /// 修改商品图文详情
        /// </summary>
        ImageTextEdit = 9,
        /// <summary>
        /// 店铺Logo
        /// </summary>
        ShopLogo = 10,
        /// <summary>
        /// 新闻[跟随主题]
        /// </summary>
        News = 11,
        /// <summary>
        /// 水印
        /// </summary>
        WaterMark = 12,
        /// <summary>
        /// 分销店铺
        /// </summary>
        DisShopLogo = 13,
        /// <summary>
        /// 广告
        /// </summary>
        Propaganda = 14,
        /// <summary>
        /// 商品分类
        /// </summary>
        Category = 15,
        /// <summary>
        /// 文件上传
        /// </summary>
        UploadFile = 16,

    }
    /// <summary>
    /// Excel导入状态
    /// </summary>
    public enum ExpressState
    {
        /// <summary>
        /// The numbering starts at 3 and no member is 0, so an unset field of this type (default 0)
        /// matches none of these names. These explicit numbers are what an int cast yields, so
        /// renumbering changes the meaning of any value already stored or passed as an integer.
        /// </summary>
        ems = 3,
        shunfeng = 4,
        youzhengguonei = 5,
        youzhengguoji = 6
    }
    /// <summary>
    /// 分页大小状态
    /// </summary>
    public enum PageSizeEnum
    {
        /// <summary>
        /// Each member's value is the page size its name carries. For example,
        /// (int)PageSizeEnum.PageSize20 gives 20 rows per page. No member is 0, so an unset field
        /// of this type matches none of these names.
        /// </summary>
        PageSize3 = 3,
        PageSize5 = 5,
        PageSize10 = 10,
        PageSize20 = 20,
        PageSize21 = 21
    }
    /// <summary>
    /// 分页方式
    /// </summary>
    public enum PageMode
    {
        /// <summary>
        /// 数值类型索引
        /// </summary>
        Num,
        /// <summary>
        /// 字符串类型索引
        /// </summary>
        Str,
        /// <summary>
        /// 未赋值
        /// </summary>
        Input
    }
    /// <summary>
    /// 订单状态
    /// </summary>
    public enum OrderState
    {
        /// <summary>
        /// 等待支付
        /// </summary>
        WaitPaying = 30,
        /// <summary>
        /// 正在支付
        /// </summary>
        Paying = 40,
        /// <summary>
        /// 等待自提
        /// </summary>
        WaitintSince = 100,
        /// <summary>
        /// 已发货
        /// </summary>
        Sended = 110,
        /// <summary>
        /// 订单过期关闭
        /// </summary>
        Closed = 130,
        /// <summary>
        /// 已完成
        /// </summary>
        Completed = 140,
        /// <summary>
        /// 已申请退货
        /// </summary>
        Returned = 160,
        /// <summary>
        /// 已申请退款
        /// </summary>
        Refund = 170,
        /// <summary>
        /// 已退货
        /// </summary>
        AlreadyReturned = 180,
        /// <summary>
        /// 已退款
        /// </summary>
        alreadyRefund = 190,
        /// <summary>
        /// 订单取消
        /// </summary>
        Cancelled = 200,
        /// <summary>
        /// 已拒绝换货
        /// </summary>
        alreadyHuanhuoJuJue = 210,
        /// <summary>
        /// 已拒绝退货
        /// </summary>
        alreadyTuiHuoJuJue = 220,
        /// <summary>
        /// 已接货
        /// </summary>
        TakeOvered = 250,

        /// <summary>
        /// 申请换货
        /// </summary>
        ReturnChange = 230,

        /// <summary>
        /// 已签收
        /// </summary>
        DetalReturnChange = 240,
    }

    /// <summary>
    /// 分销店主加入方式
    /// </summary>
    public enum DistrJoinMode
    {
        /// <summary>
        /// 零售收银台后台关注链接,零售收银台后开启分销加入连接
        /// </summary>
        Subscribe = 10,
        /// <summary>
        /// 会员成为分销店主
        /// </summary>
        IsUser = 20,
        /// <summary>
        /// 支付成为分销店主
        /// </summary>
        PayMoney = 30,
        /// <summary>
        /// 推广指定商品成为分销店主
        /// </summary>
        PayProduct = 40,
        /// <summary>
        /// 招募指定人数会员成为分销店主
        /// </summary>
        RecruitSomeUsers = 50,
        /// <summary>
        /// 管理员直接创建
        /// </summary>
        AdminCreate = 100
    }

    /// <summary>
    /// 分销店主状态
    /// [暂定]
    /// </summary>
    public enum DistributorState
    {
        /// <summary>
        /// 所有
        /// </summary>
        All = 0,
        /// <summary>
        /// 待审核
        /// </summary>
        Pending = 1,
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 2,
        /// <summary>
        /// 取消
        /// </summary>
        Cancel = 3,
        /// <summary>
        /// 禁用
        /// </summary>
        Negative = 4
    }

    /// <summary>
    /// 分销店主日志类型
    /// </summary>
    public enum DistributorLogType
    {
        /// <summary>
        /// 修改佣金设定
        /// </summary>
        ModifyCommissionRule,
        /// <summary>
        /// 修改绑定锁定规则
        /// </summary>
        ModifyDistriLockRule,
        /// <summary>
        /// 新分销店主加入记录
        /// </summary>
        NewDistributorReg,
        /// <summary>
        /// 修改推荐人
        /// </summary>
        ChangeSupervisor,
        /// <summary>
        /// 修改加入规则[推广指定商品]设置
        /// </summary>
        ModifyDistriUpgrade,
        /// <summary>
        /// 修改加入规则[推广指定商品]升级信息设置
        /// </summary>
        ModifyDistriUpgradeInfo,
        /// <summary>
        /// 修改分销商等级[New]
        /// </summary>
        ModifyDistriLevel
    }

    /// <summary>
    /// 佣金(收益)类型
    /// </summary>
    public enum CommissionActionType
    {
        /// <summary>
        /// 推荐销售佣金[订单确认完成后]
        /// </summary>
        Sales = 10,
        /// <summary>
        /// 管理员调整
        /// </summary>
        AdminAdjust = 40,
        /// <summary>
        /// 抵扣货款
        /// </summary>
        Deduct = 90,
        /// <summary>
        /// 提现
        /// </summary>
        Cash = 100,
        /// <summary>
        /// 分销商升级奖励
        /// </summary>
        UpgradeBonus = 110
    }

    /// <summary>
    /// 佣金(收益)状态
    /// </summary>
    public enum CommissionStatus
    {
        /// <summary>
        /// 待审核
        /// </summary>
        Checking = 0,
        /// <summary>
        /// 拒绝
        /// </summary>
        Refuse = 11,
        /// <summary>
        /// 正常
        /// </summary>
        Using = 1,
        /// <summary>
        /// 冻结 
        /// (分销商退款申请退款 暂时将收益冻结)
        /// </summary>
        Frozen = 2,
        /// <summary>
        /// 作废
        /// </summary>
        Destroy = 3
    }

    /// <summary>
    /// The explicit values matter because a field of this type that was never assigned holds 0.
    /// </summary>
    public enum DistrUserRelationRule
    {
        /// <summary>
        /// This is the language default for the type, so an uninitialized rule reads as Forever
        /// rather than Once.
        /// </summary>
        Forever = 0,
        /// <summary>
        /// Renumbering this member or Forever changes the meaning of any rule already stored as an
        /// integer.
        /// </summary>
        Once = 1
    }

    /// <summary>
    /// 提现账户类型
    /// </summary>
    public enum DistriAccoutType
    {
        /// <summary>
        /// 微信红包
        /// </summary>
        WeChat = 10,
        /// <summary>
        /// 支付宝
        /// </summary>
        AliPay = 20,
        /// <summary>
        /// 银行卡
        /// </summary>
        BackCard = 30
    }

    /// <summary>
    /// 提现状态
    /// </summary>
    public enum CommissionCashState
    {
        /// <summary>
        /// 申请提现
        /// </summary>
        Checking = 0x1,
        /// <summary>
        /// 会员取消
        /// </summary>
        Cancle = 0x2,
        /// <summary>
        /// 管理员接受
        /// </summary>
        Accept = 0x3,
        /// <summary>
        /// 管理员拒绝
        /// </summary>
        Refuse = 0x4,
        /// <summary>
        /// 提现获取
        /// </summary>  
        PayMoney = 0x5,
        /// <summary>
        /// 付款失败
        /// </summary>
        PayFail = 0x6,
        /// <summary>
        /// 付款成功
        /// </summary>
        PaySuccess = 0x7,
        /// <summary>
        /// 付款成功,但是账户未确认
        /// </summary>
        PayMakeSure = 0x8,
        /// <summary>
        /// 提现成功
        /// </summary>
        Success = 0x9,
        /// <summary>
        /// 提现失败
        /// </summary>
        Failed = 0xA
    }
}
