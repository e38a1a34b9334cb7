/*
 * Holds one attribute group record, keyed by ID and scoped by AgentsId, SiteId and CateId, with a
 * title, an optional sort order and timestamps. Each property only stores and returns its field,
 * with no checks or conversions.
 */
using System;
namespace EvmeRia.Core
{
	 	//AttributeGroups
		[Serializable]
	public class AttributeGroupsModel
	{
        /// <summary>
        /// 属性组编号
        /// </summary>
        private int _id;
        /// <summary>
        /// ID has no initializer, so a new group reports 0 until a stored value is assigned.
        /// </summary>
        public int ID
        {
            set { _id = value; }
            get { return _id; }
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
        /// 类目编号
        /// </summary>
		private int _cateid=0;
        public int CateId
        {
            set{ _cateid=value;}
            get{return _cateid;}
        }
        /// <summary>
        /// 属性组名称
        /// </summary>
		private string _title="";
        public string Title
        {
            set{ _title=value;}
            get{return _title;}
        }
        /// <summary>
        /// 显示排序
        /// </summary>
		private int? _displayorder=0;
        /// <summary>
        /// Nullable, so it can be cleared to null even though a new instance starts at 0.
        /// </summary>
        public int? DisplayOrder
        {
            set{ _displayorder=value;}
            get{return _displayorder;}
        }
        /// <summary>
        /// 本记录的生成时间
        /// </summary>
		private DateTime? _addtime=DateTime.Now;
        /// <summary>
        /// Both timestamps are taken separately when an instance is constructed, so they can differ
        /// by a few ticks. Either may later be set to null.
        /// </summary>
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
