/*
 * Holds one product record as field-backed properties. They cover identity and scope (product
 * code, merchant, site, enterprise id), category ids on three levels, brand, a price range and
 * cost, and display and promotion flags. They also cover stock and its warning level, sales, visit
 * and review counters with one count per star rating, three levels of commission and bonus values,
 * and strings for a description, SKU codes and attribute data. No property validates or derives
 * anything: each getter returns its field and each setter overwrites it. Fields get their defaults
 * at construction, and AddTime is set to the current local time.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 产品信息实体类
    /// </summary>
    [Serializable] 
    public class ProductsModel
    {
        private string _productcode;
        private int _agentsid;
        private int _siteid;
        private string _title;
        private int _secondcateid=0;
        private int _firstcateid=0;
        private int _brandid=0;
        /// <summary>
        /// Price defaults are written as 0.00M, and decimal keeps that scale, so an unset
        /// ShopLowPrice or CostPrice formats as "0.00" rather than "0". Wight and Volumn have no
        /// initializer and so format as "0".
        /// </summary>
        private decimal _shoplowprice=0.00M;       
        private decimal _shophighprice=0.00M;        
        private decimal _marketprice=0.00M;
        /// <summary>
        /// _isvipactive and _iswarring have no initializer and so start false, the same as the
        /// flags set to false explicitly below.
        /// </summary>
        private bool _isvipactive;       
        private decimal _costprice=0.00M;       
        private decimal _wight;       
        private decimal _volumn;
        private int _state=0;
        private bool _iswarring;
        private bool _isbest=false;      
        private bool _ishot=false;       
        private bool _isnew=false;       
        private bool _isshow=false;       
        private string _showimg;
        /// <summary>
        /// StoreAllNumber is a plain int; nothing in this class ties it to SKU stock or to
        /// WarnStore, so any such link is kept outside this class.
        /// </summary>
        private int _storeallnumber;
        private int _salecount=0;        
        private int _visitcount=0;        
        private int _reviewcount=0;        
        private int _star1count=0;        
        private int _star2count=0;        
        private int _star3count=0;       
        private int _star4count=0;       
        private int _star5count=0;       
        private bool _isdistr=false;       
        /// <summary>
        /// CommissionMode starts at 1, while the three commission values and three bonus values
        /// start at 0, so a new product has a mode but no amounts.
        /// </summary>
        private int _commissionmode=1;       
        private decimal _commissionlev1=0;       
        private decimal _commissionlev2=0;      
        private decimal _commissionlev3=0;       
        private decimal _bonuslev1=0;       
        private decimal _bonuslev2=0;       
        private decimal _bonuslev3=0;
        private string _description;
        private int _displayorder=0;
        /// <summary>
        /// This initializer runs for each instance at construction, so AddTime holds the local
        /// creation time unless it is overwritten; _modtime has no initializer and stays
        /// DateTime.MinValue until set.
        /// </summary>
        private DateTime _addtime=DateTime.Now;
        private DateTime _modtime;       
        private int _eid=0;
        private int _productstyle = 0;
        /// <summary>
        /// _warnstore is declared public, so it can be changed directly as well as through
        /// WarnStore; both use the same storage.
        /// </summary>
        public int _warnstore = 0;//预警库存
        private int _thirdcateid;
        private string _skucode;
        private string _catename;
        private string _guige;
        #region Model
        /// <summary>
        /// This public field backs SkuCodeList, so reads and writes through the field and through
        /// the property see the same string.
        /// </summary>
        public string _skucodelist;
        public string SkuCodeList
        {
            get { return _skucodelist; }
            set { _skucodelist = value; }
        }
        #endregion
        #region Model
        /// <summary>
        /// This public field backs AttrJson and holds whatever string the caller stores; nothing
        /// here parses it.
        /// </summary>
        public string _sttrjson;
        public string AttrJson
        {
            get { return _sttrjson; }
            set { _sttrjson = value; }
        }
        #endregion
        #region Model
        /// <summary>
        /// CateName is a free string; nothing here ties it to FirstCateid, SecondCateid or
        /// ThirdCateid.
        /// </summary>
        public string CateName
        {
            get { return _catename; }
            set { _catename = value; }
        }
        /// <summary>
        /// 商品类型
        /// </summary>
        public int ProductStyle
        {
            // ProductStyle starts at 0, and this class defines no named values for it.
            set { _productstyle = value; }
            get { return _productstyle; }
        }
        /// <summary>
        /// 产品编码
        /// </summary>
        public string SkuCode
        {
            // SkuCode holds a single string, separate from SkuCodeList; neither is filled from the
            // other here.
            set { _skucode = value; }
            get { return _skucode; }
        }
        #endregion
        #region Model
        public string ProductCode
        {
            set { _productcode = value; }
            get { return _productcode; }
        }

        /// <summary>
        /// 商户ID,为0时是商城自营
        /// </summary>
        public int AgentsId
        {
            // _agentsid has no initializer, so a new product starts with 0, which the doc comment
            // marks as the mall's own store.
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        /// <summary>
        /// 站点ID
        /// </summary>
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        /// <summary>
        /// 产品标题
        /// </summary>
        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }

        /// <summary>
        /// 第三级分类ID
        /// </summary>
        public int ThirdCateid
        {
            set { _thirdcateid = value; }
            get { return _thirdcateid; }
        }
        /// <summary>
        /// 第二级分类ID
        /// </summary>
        public int SecondCateid
        {
            set { _secondcateid = value; }
            get { return _secondcateid; }
        }
        /// <summary>
        /// 第一级分类ID
        /// </summary>
        public int FirstCateid
        {
            set { _firstcateid = value; }
            get { return _firstcateid; }
        }

        /// <summary>
        /// 品牌ID
        /// </summary>
        public int Brandid
        {
            set { _brandid = value; }
            get { return _brandid; }
        }
        /// <summary>
        /// 本站最低价
        /// </summary>
        public decimal ShopLowPrice
        {
            // ShopLowPrice and ShopHighPrice are set independently; no check keeps the low value
            // at or below the high one.
            set { _shoplowprice = value; }
            get { return _shoplowprice; }
        }
        /// <summary>
        /// 本站最高价
        /// </summary>
        public decimal ShopHighPrice
        {
            set { _shophighprice = value; }
            get { return _shophighprice; }
        }
        /// <summary>
        /// 市场参考价(划线价)
        /// </summary>
        public decimal MarketPrice
        {
            set { _marketprice = value; }
            get { return _marketprice; }
        }

        /// <summary>
        /// 是否是VIP专享商品
        /// </summary>
        public bool IsVipActive
        {
            set { _isvipactive = value; }
            get { return _isvipactive; }
        }

        /// <summary>
        /// 成本价,采购价
        /// </summary>
        public decimal CostPrice
        {
            set { _costprice = value; }
            get { return _costprice; }
        }

        /// <summary>
        /// 商品重量(Kg)
        /// </summary>
        public decimal Wight
        {
            set { _wight = value; }
            get { return _wight; }
        }

        /// <summary>
        /// 商品体积(m3)
        /// </summary>
        public decimal Volumn
        {
            set { _volumn = value; }
            get { return _volumn; }
        }

        /// <summary>
        /// 商品状态
        /// </summary>
        public int State
        {
            // State is a bare int starting at 0, and this class defines no values for it.
            set { _state = value; }
            get { return _state; }
        }

        /// <summary>
        /// 库存不足提示
        /// </summary>
        public bool ISWarring
        {
            set { _iswarring = value; }
            get { return _iswarring; }
        }

        /// <summary>
        /// 热销商品
        /// </summary>
        public bool IsBest
        {
            set { _isbest = value; }
            get { return _isbest; }
        }

        /// <summary>
        /// 热点关注
        /// </summary>
        public bool IsHot
        {
            set { _ishot = value; }
            get { return _ishot; }
        }

        /// <summary>
        /// 新品推荐
        /// </summary>
        public bool IsNew
        {
            set { _isnew = value; }
            get { return _isnew; }
        }

        /// <summary>
        /// 销售
        /// </summary>
        public bool IsShow
        {
            set { _isshow = value; }
            get { return _isshow; }
        }

        /// <summary>
        /// 产品缩略图
        /// </summary>
        public string ShowImg
        {
            set { _showimg = value; }
            get { return _showimg; }
        }

        /// <summary>
        /// 产品主库库存
        /// </summary>
        public int StoreAllNumber
        {
            set { _storeallnumber = value; }
            get { return _storeallnumber; }
        }
        /// <summary>
        /// 预警库存
        /// </summary>
        public int WarnStore
        {
            set { _warnstore = value; }
            get { return _warnstore; }
        }
        /// <summary>
        /// 产品销量
        /// </summary>
        public int SaleCount
        {
            set { _salecount = value; }
            get { return _salecount; }
        }

        /// <summary>
        /// 产品浏览量
        /// </summary>
        public int VisitCount
        {
            set { _visitcount = value; }
            get { return _visitcount; }
        }

        /// <summary>
        /// 评论数
        /// </summary>
        public int ReviewCount
        {
            // ReviewCount is its own field and is not computed from the star counts. For example,
            // star counts 0, 0, 1, 2, 1 leave ReviewCount at whatever was last assigned, not at 4.
            set { _reviewcount = value; }
            get { return _reviewcount; }
        }

        /// <summary>
        /// 1星评论数
        /// </summary>
        public int Star1Count
        {
            set { _star1count = value; }
            get { return _star1count; }
        }

        /// <summary>
        /// 2星评论数
        /// </summary>
        public int Star2Count
        {
            set { _star2count = value; }
            get { return _star2count; }
        }

        /// <summary>
        /// 3星评论数
        /// </summary>
        public int Star3Count
        {
            set { _star3count = value; }
            get { return _star3count; }
        }

        /// <summary>
        /// 4星评论数
        /// </summary>
        public int Star4Count
        {
            set { _star4count = value; }
            get { return _star4count; }
        }

        /// <summary>
        /// 5星评论数
        /// </summary>
        public int Star5Count
        {
            set { _star5count = value; }
            get { return _star5count; }
        }
        #region 分享赚
        /// <summary>
        /// 是否分销商品
        /// </summary>
        public bool IsDistr
        {
            // IsDistr starts false, so a new product is not marked for distribution even though
            // CommissionMode already defaults to 1.
            set { _isdistr = value; }
            get { return _isdistr; }
        }

        /// <summary>
        /// 佣金分成模式
        /// </summary>
        public int CommissionMode
        {
            set { _commissionmode = value; }
            get { return _commissionmode; }
        }

        /// <summary>
        /// 一级佣金分成值
        /// </summary>
        public decimal CommissionLev1
        {
            set { _commissionlev1 = value; }
            get { return _commissionlev1; }
        }

        /// <summary>
        /// 二级佣金分成值
        /// </summary>
        public decimal CommissionLev2
        {
            set { _commissionlev2 = value; }
            get { return _commissionlev2; }
        }

        /// <summary>
        /// 三级佣金分成值
        /// </summary>
        public decimal CommissionLev3
        {
            set { _commissionlev3 = value; }
            get { return _commissionlev3; }
        }

        /// <summary>
        /// 一级奖励分成值
        /// </summary>
        public decimal BonusLev1
        {
            set { _bonuslev1 = value; }
            get { return _bonuslev1; }
        }

        /// <summary>
        /// 二级奖励分成值
        /// </summary>
        public decimal BonusLev2
        {
            set { _bonuslev2 = value; }
            get { return _bonuslev2; }
        }

        /// <summary>
        /// 三级奖励分成值
        /// </summary>
        public decimal BonusLev3
        {
            set { _bonuslev3 = value; }
            get { return _bonuslev3; }
        }


        #endregion  //分享赚
        /// <summary>
        /// 产品描述
        /// </summary>
        public string description
        {
            // This is the only property with a lower-case name, description, so serializers or
            // binders that match by name must use that spelling.
            set { _description = value; }
            get { return _description; }
        }

        /// <summary>
        /// 排序号
        /// </summary>
        public int DisplayOrder
        {
            // DisplayOrder starts at 0; it is a plain int, and no ordering is applied here.
            set { _displayorder = value; }
            get { return _displayorder; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }

        /// <summary>
        /// 企业编号（可通过该参数后台实现多企业管理）
        /// </summary>
        public int EID
        {
            // EID starts at 0 and, like AgentsId and SiteID, is never checked by this class.
            set { _eid = value; }
            get { return _eid; }
        }
        #endregion Model
    }
}
