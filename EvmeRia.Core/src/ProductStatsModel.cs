/*
 * Stores one counter for a product: a category and value pair with an integer count, scoped by
 * merchant and site and keyed by a record code. It has only field-backed properties and no logic.
 */
using System;

namespace EvmeRia.Core
{
	/// <summary>
	/// 产品统计表实体类
	/// </summary>
	[Serializable]
    public class ProductStatsModel
	{
        public string RecordCode
        {
            set { _recordcode = value; }
            get { return _recordcode; }
        }
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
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
		/// 产品Code
		/// </summary>
		public string ProductCode
		{
			set{ _productcode = value;}
			get{return _productcode;}
		}
		/// <summary>
		/// 统计分类
		/// </summary>
		public string Category
		{
			set{ _category = value;}
			get{return _category;}
		}
		/// <summary>
		/// 统计值
		/// </summary>
		public string Value
		{
			set{ _value = value;}
			get{return _value;}
		}
		/// <summary>
		/// 统计结果
		/// </summary>
		public int Count
		{
			set{ _count = value;}
			get{return _count;}
		}
		#region Model
        /// <summary>
        /// Every string field starts as an empty string and every int as 0, so a fresh instance has
        /// no null members.
        /// </summary>
        private string _recordcode="";
        private int _agentsid=0;
		private int _siteid=0;
		private string _productcode="";
		private string _category="";
		private string _value="";
		private int _count=0;
		#endregion Model

	}
}
