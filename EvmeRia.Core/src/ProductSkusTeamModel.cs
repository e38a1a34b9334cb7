/*
 * Links one SKU, scoped by merchant and site, to one attribute and one attribute value by id. It
 * also carries the attribute name and value name as strings. The properties only read and write
 * their fields; there is no logic.
 */
using System;

namespace EvmeRia.Core
{
	/// <summary>
	/// 产品SKU属性对应关系表实体类
	/// </summary>
    [Serializable]
    public class ProductSkusTeamModel
	{

		#region Model
        private string _skucode;
	    private int _agentsid;
	    private int _siteid;
		private int _attrid=0;
		private int _attrvalueid=0;
		/// <summary>
		/// The times are nullable here, so an unset AddTime or ModTime is null, unlike
		/// ProductSkusModel, where unset times are DateTime.MinValue.
		/// </summary>
		private DateTime? _addtime;
		private DateTime? _modtime;
        private string _attrname;
        private string _attrvaluename;

        public string AttrName
        {
            get { return _attrname; }
            set { _attrname = value; }
        }

        public string AttrValueName
        {
            get { return _attrvaluename; }
            set { _attrvaluename = value; }
        }
        public string SkuCode
        {
            set { _skucode = value; }
            get { return _skucode; }
        }
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }
		public int AttrId
		{
			set{ _attrid = value;}
			get{return _attrid;}
		}
		public int AttrvalueId
		{
			set{ _attrvalueid = value;}
			get{return _attrvalueid;}
		}
		public DateTime? AddTime
		{
			set{ _addtime = value;}
			get{return _addtime;}
		}
		public DateTime? ModTime
		{
			set{ _modtime = value;}
			get{return _modtime;}
		}
		#endregion Model

	}
}
