/*
 * Holds one SKU row of a product as plain get/set properties with no logic: its codes, the
 * merchant and site it belongs to, stock and purchase limit, three prices, image, sales count,
 * weight, volume and timestamps. Each property just reads or writes its backing field.
 * ProductCode's field is declared inline above its property; the rest sit in the Model region at
 * the end. The class is marked [Serializable], so runtime serialization copies every field,
 * private ones included.
 */
using System;

namespace EvmeRia.Core
{
	/// <summary>
	/// 产品SKU实体类
	/// </summary>
    [Serializable]
	public class ProductSkusModel
	{
        public string PCode
        {
            set { _pcode = value; }
            get { return _pcode; }
        }
		/// <summary>
		/// 商户ID,为0时是商城自营
		/// </summary>
		public int AgentsId
		{
			set{ _agentsid = value;}
			get{return _agentsid;}
		}
		/// <summary>
		/// 站点ID
		/// </summary>
		public int SiteID
		{
			set{ _siteid = value;}
			get{return _siteid;}
		}
        /// <summary>
        /// ProductCode starts as the string "0" instead of null, so an SKU built without setting it
        /// still carries a non-null code; every other string field here starts null.
        /// </summary>
        private string _productcode="0";
        public string ProductCode
        {
            set { _productcode = value; }
            get { return _productcode; }
        }
		public string SkuCode
		{
			set{ _skucode = value;}
			get{return _skucode;}
		}
		/// <summary>
		/// PSN
		/// </summary>
		public string Psn
		{
			set{ _psn = value;}
			get{return _psn;}
		}
		/// <summary>
		/// 库存量
		/// </summary>
		public int StoreNumber
		{
			set{ _storenumber = value;}
			get{return _storenumber;}
		}
		/// <summary>
		/// 限购量
		/// </summary>
		public int LimitNumber
		{
			set{ _limitnumber = value;}
			get{return _limitnumber;}
		}
		/// <summary>
		/// 市场参考价(划线价)
		/// </summary>
		public decimal MarketPrice
		{
			set{ _marketprice = value;}
			get{return _marketprice;}
		}
		/// <summary>
		/// 本站售价
		/// </summary>
		public decimal ShopPrice
		{
			set{ _shopprice = value;}
			get{return _shopprice;}
		}
		/// <summary>
		/// 成本价,采购价
		/// </summary>
		public decimal CostPrice
		{
			set{ _costprice = value;}
			get{return _costprice;}
		}
		/// <summary>
		/// SKU对应的分类图片
		/// </summary>
		public string ClassImg
		{
			set{ _classimg = value;}
			get{return _classimg;}
		}
		/// <summary>
		/// SKU销量
		/// </summary>
		public int SalesCount
		{
			set{ _salescount = value;}
			get{return _salescount;}
		}
		/// <summary>
		/// 商品重量(Kg)
		/// </summary>
		public decimal Wight
		{
			set{ _wight = value;}
			get{return _wight;}
		}

		/// <summary>
		/// 商品体积(m3)
		/// </summary>
		public decimal Volumn
		{
			set{ _volumn = value;}
			get{return _volumn;}
		}	
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime AddTime
		{
			set{ _addtime = value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime ModTime
		{
			set{ _modtime = value;}
			get{return _modtime;}
		}

		#region Model
		private string _pcode;
		private int _agentsid;
		private int _siteid;
		private string _skucode;
		private string _psn;
		private int _storenumber;
		private int _limitnumber;
		/// <summary>
		/// Prices are decimal, so amounts such as 19.90 are stored exactly, with none of the binary
		/// rounding a double would add.
		/// </summary>
		private decimal _marketprice;
		private decimal _shopprice;
		private decimal _costprice;
		private string _classimg;
		private int _salescount;
		private decimal _wight;
		private decimal _volumn;
		/// <summary>
		/// AddTime and ModTime are non-nullable DateTime fields with no initializer, so an unset
		/// value is DateTime.MinValue rather than null.
		/// </summary>
		private DateTime _addtime;
		private DateTime _modtime;
		#endregion Model

	}
}
