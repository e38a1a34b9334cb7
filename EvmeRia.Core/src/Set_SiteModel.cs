/*
 * Holds the display and SEO settings of one site and merchant: titles, URLs, shop name, phone and
 * description, logo, keywords, unit, filing number, a licence flag, a script string and
 * timestamps. All properties are plain field accessors.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 系统设置表-站点信息实体类
    /// </summary>
    [Serializable]
	public class Set_SiteModel 
	{
		#region Model
		private int _siteid=0;
		private int _agentsid=0;
        private string _shoptitle;
        private string _siteurl;
        private string _erweimaurl;
        private string _shopname;
		private string _shopphone;
        private string _shopdesp;
        private string _sitetitle;
        private string _shoplogo;
        private string _seokeyword;
        private string _seodescription;
        /// <summary>
        /// _unit starts as a non-empty default string, so Unit is not null on a new instance; every
        /// other string field starts null.
        /// </summary>
        private string _unit="件";
		private string _icp;
		private bool _islicensed=false;
		private string _script;
		/// <summary>
		/// AddTime gets the local construction time from this initializer; ModTime stays null until
		/// set.
		/// </summary>
		private DateTime? _addtime =DateTime.Now;
		private DateTime? _modtime;
		/// <summary>
		/// 站点ID
		/// </summary>
		public int SiteID
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
		/// <summary>
		/// 商户ID,为0时是商城自营
		/// </summary>
		public int AgentsID
		{
			// This class spells the merchant property AgentsID, while the other models here use
			// AgentsId, so mapping by name must use the exact case.
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		/// <summary>
		/// 店铺标题
		/// </summary>
		public string ShopTitle
		{
			set{ _shoptitle=value;}
			get{return _shoptitle;}
		}
		/// <summary>
		/// 主网址
		/// </summary>
		public string SiteUrl
		{
			set{ _siteurl=value;}
			get{return _siteurl;}
		}
        /// <summary>
        /// 二维码url
        /// </summary>
        public string ErweimaUrl
        {
            // ErweimaUrl is a separate string from SiteUrl; neither is derived from the other.
            set { _erweimaurl = value; }
            get { return _erweimaurl; }
        }

		/// <summary>
		/// 店铺名称
		/// </summary>
		public string ShopName
		{
			set{ _shopname=value;}
			get{return _shopname;}
		}
		/// <summary>
		/// 客服电话
		/// </summary>
		public string ShopPhone
		{
			set{ _shopphone=value;}
			get{return _shopphone;}
		}
		/// <summary>
		/// 店铺简介
		/// </summary>
		public string ShopDesp
		{
			set{ _shopdesp=value;}
			get{return _shopdesp;}
		}
		/// <summary>
		/// 站点标题
		/// </summary>
		public string SiteTitle
		{
			set{ _sitetitle=value;}
			get{return _sitetitle;}
		}
		/// <summary>
		/// 站点logo
		/// </summary>
		public string ShopLogo
		{
			set{ _shoplogo=value;}
			get{return _shoplogo;}
		}
		/// <summary>
		/// Seo优化关键词
		/// </summary>
		public string SeoKeyword
		{
			set{ _seokeyword=value;}
			get{return _seokeyword;}
		}
		/// <summary>
		/// Seo优化描述
		/// </summary>
		public string SeoDescription
		{
			set{ _seodescription=value;}
			get{return _seodescription;}
		}
		/// <summary>
		/// 重量单位
		/// </summary>
		public string Unit
		{
			set{ _unit=value;}
			get{return _unit;}
		}
		/// <summary>
		/// 备案编号
		/// </summary>
		public string icp
		{
			// icp is the only lower-case property name in this class.
			set{ _icp=value;}
			get{return _icp;}
		}
		/// <summary>
		/// 公司是否授权
		/// </summary>
		public bool Islicensed
		{
			set{ _islicensed=value;}
			get{return _islicensed;}
		}
		/// <summary>
		/// 统计代码
		/// </summary>
		public string Script
		{
			// Script is stored exactly as given; this class does not inspect or encode it.
			set{ _script=value;}
			get{return _script;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime? AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime? ModTime
		{
			set{ _modtime=value;}
			get{return _modtime;}
		}
		#endregion Model

	}
}
