/*
 * Describes one value of an attribute, linked to its attribute by AttrId and scoped by AgentsId
 * and SiteId. The link to AttributesModel.AttrId works only by matching numbers; there is no
 * object reference. Properties pass values through unchanged, and [Serializable] lets serializers
 * that require the attribute handle the type.
 */
using System;
namespace EvmeRia.Core
{
	 	//AttributeValues
		[Serializable]
	public class AttributeValuesModel
	{
        /// <summary>
        /// 属性值编号
        /// </summary>
		private int _attrvalueid;
        /// <summary>
        /// No initializer, so a new value reports 0 here. The property name's casing differs from
        /// AttrId and AttrValue, and callers must use it exactly as written.
        /// </summary>
        public int Attrvalueid
        {
            set{ _attrvalueid=value;}
            get{return _attrvalueid;}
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
        /// 类目属性编号
        /// </summary>
		private int _attrid=0;
        public int AttrId
        {
            set{ _attrid=value;}
            get{return _attrid;}
        }
        /// <summary>
        /// 属性值的名称
        /// </summary>
		private string _attrvalue="";
        public string AttrValue
        {
            set{ _attrvalue=value;}
            get{return _attrvalue;}
        }
        /// <summary>
        /// 是否手动输入
        /// </summary>
		private bool _isinput=false;
        /// <summary>
        /// A plain flag with no effect inside this class; it only records the choice for whoever
        /// reads it. It defaults to false.
        /// </summary>
        public bool IsInput
        {
            set{ _isinput=value;}
            get{return _isinput;}
        }
        /// <summary>
        /// 显示排序
        /// </summary>
		private int _attrvaluedisplayorder=0;
        /// <summary>
        /// Backed by a field whose name differs from the property's, so renaming one does not
        /// rename the other.
        /// </summary>
        public int DisplayOrder
        {
            set{ _attrvaluedisplayorder=value;}
            get{return _attrvaluedisplayorder;}
        }
        /// <summary>
        /// 本记录的生成时间
        /// </summary>
		private DateTime? _addtime=DateTime.Now;
        /// <summary>
        /// Nullable, but stamped with the construction time, so a freshly built instance starts
        /// non-null. It can still be set to null afterwards.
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
