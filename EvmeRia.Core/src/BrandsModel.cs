/*
 * Carries one brand record and can also carry further brands through BrandsList, so one instance
 * can serve either as an item or as a container. Logo and NewLogo are separate strings, and
 * setting one never changes the other. The timestamps are non-nullable and stamped at
 * construction.
 */
using System;
using System.Collections.Generic;
namespace EvmeRia.Core
{
	 	//Brands
		[Serializable]
	public class BrandsModel
	{
        /// <summary>
        /// 品牌编号
        /// </summary>
		private int _brandid;
        /// <summary>
        /// Has the same type as the enclosing class, so instances can nest. The list starts null,
        /// and each nested entry may hold its own list.
        /// </summary>
        private List<BrandsModel> _BrandsList;
        public List<BrandsModel> BrandsList { get { return _BrandsList; } set { _BrandsList = value; } }
        public int BrandId
        {
            set{ _brandid=value;}
            get{return _brandid;}
        }
        /// <summary>
        /// 服务商ID
        /// </summary>
		private int _agentsid=0;
        public int AgentsId
        {
            set{ _agentsid=value;}
            get{return _agentsid;}
        }
        /// <summary>
        /// 站点ID
        /// </summary>
		private int _siteid=0;
        /// <summary>
        /// Spelled SiteID here, while the other models use SiteId. Code that reads the property by
        /// name must match this casing.
        /// </summary>
        public int SiteID
        {
            set{ _siteid=value;}
            get{return _siteid;}
        }
        /// <summary>
        /// 品牌名称
        /// </summary>
		private string _title="";
        public string Title
        {
            set{ _title=value;}
            get{return _title;}
        }
        /// <summary>
        /// 品牌Logo
        /// </summary>
		private string _logo="";
        public string Logo
        {
            set{ _logo=value;}
            get{return _logo;}
        }
        /// <summary>
        /// 新的品牌Logo
        /// </summary>
        private string _newlogo = "";
        public string NewLogo
        {
            set { _newlogo = value; }
            get { return _newlogo; }
        }
        /// <summary>
        /// 显示排序
        /// </summary>
		private int _displyorder=0;
        /// <summary>
        /// Named DisplyOrder, not DisplayOrder as in the other models. A caller that maps columns
        /// or properties by name must match this spelling.
        /// </summary>
        public int DisplyOrder
        {
            set{ _displyorder=value;}
            get{return _displyorder;}
        }
        /// <summary>
        /// 添加时间
        /// </summary>
		private DateTime _addtime=DateTime.Now;
        /// <summary>
        /// A non-nullable DateTime set to the construction time. An unset brand therefore reports a
        /// real time rather than DateTime.MinValue.
        /// </summary>
        public DateTime AddTime
        {
            set{ _addtime=value;}
            get{return _addtime;}
        }
        /// <summary>
        /// 修改时间
        /// </summary>
		private DateTime _modtime=DateTime.Now;
        public DateTime ModTime
        {
            set{ _modtime=value;}
            get{return _modtime;}
        }
	}

}
