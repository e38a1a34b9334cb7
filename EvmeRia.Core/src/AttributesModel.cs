/*
 * Holds one attribute definition, scoped by AgentsId and SiteId: a title, the group it belongs to
 * through AttrGroupId, a filter flag and a sort position. All properties are pass-through
 * accessors, and no value is validated.
 */
using System;
namespace EvmeRia.Core
{
	 	//Attributes
		[Serializable]
	public class AttributesModel
	{
        /// <summary>
        /// 类目属性编号
        /// </summary>
		private int _attrid;
        /// <summary>
        /// No initializer, so this reads 0 until it is assigned.
        /// </summary>
        public int AttrId
        {
            set{ _attrid=value;}
            get{return _attrid;}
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
        public int SiteId
        {
            set{ _siteid=value;}
            get{return _siteid;}
        }
        /// <summary>
        /// 属性的名称
        /// </summary>
		private string _title;
        /// <summary>
        /// Title has no initializer and reads null on a new instance, unlike the empty-string
        /// defaults on most other strings in these models.
        /// </summary>
        public string Title
        {
            set{ _title=value;}
            get{return _title;}
        }
        /// <summary>
        /// 属性组编号
        /// </summary>
		private int _attrgroupid=0;
        /// <summary>
        /// Refers to AttributeGroupsModel.ID by value only. 0 is both the default and what an
        /// unlinked attribute reports.
        /// </summary>
        public int AttrGroupId
        {
            set{ _attrgroupid=value;}
            get{return _attrgroupid;}
        }
        /// <summary>
        /// 是否用于筛选
        /// </summary>
		private bool _isfilter=false;
        /// <summary>
        /// ComCatemodel.IsFilter carries a flag of the same name. Nothing in these classes copies
        /// one into the other.
        /// </summary>
        public bool IsFilter
        {
            set{ _isfilter=value;}
            get{return _isfilter;}
        }
        /// <summary>
        /// 显示排序
        /// </summary>
		private int _displayorder=0;
        public int DisplayOrder
        {
            set{ _displayorder=value;}
            get{return _displayorder;}
        }
        /// <summary>
        /// 本记录的生成时间
        /// </summary>
		private DateTime? _addtime=DateTime.Now;
        public DateTime? AddTime
        {
            set{ _addtime=value;}
            get{return _addtime;}
        }
        /// <summary>
        /// 本记录的修改时间
        /// </summary>
		private DateTime? _modtime=DateTime.Now;
        public DateTime? ModTime
        {
            set{ _modtime=value;}
            get{return _modtime;}
        }
	}
	 
}
