/*
 * Holds one category node, scoped by AgentsId and SiteId: its id, title, parent id, depth, a child
 * flag, sort order, image path and timestamps. The tree shape lives only in the stored ParentId,
 * Layer and IsHasChild values. No property computes or checks them, so they agree only if the
 * writer keeps them in step. Summ is an extra integer that this class never computes.
 */
using System;
namespace EvmeRia.Core
{
	 	//CateGories
		[Serializable]
	public class CateGoriesModel
	{
        /// <summary>
        /// 产生SUM
        /// </summary>
        private int _sum = 0;
        /// <summary>
        /// The property is named Summ while its field is _sum. The class never fills it, so it
        /// stays 0 unless a caller sets it.
        /// </summary>
        public int Summ
        {
            set { _sum = value; }
            get { return _sum; }
        }
        /// <summary>
        /// 类目编号
        /// </summary>
		private int _cateid;
        /// <summary>
        /// No initializer, so a new category reports 0.
        /// </summary>
        public int CateId
        {
            set{ _cateid=value;}
            get{return _cateid;}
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
        /// 类目名称
        /// </summary>
		private string _title;
        /// <summary>
        /// Null on a new instance, because it has no initializer.
        /// </summary>
        public string Title
        {
            set{ _title=value;}
            get{return _title;}
        }
        /// <summary>
        /// 类目上级ID
        /// </summary>
		private int _parentid=0;
        /// <summary>
        /// Defaults to 0. Within this class, an unset parent and a parent of 0 look the same.
        /// </summary>
        public int ParentId
        {
            set{ _parentid=value;}
            get{return _parentid;}
        }
        /// <summary>
        /// 类目层级
        /// </summary>
		private int _layer=0;
        /// <summary>
        /// Depth is stored, not derived from ParentId. For example, pointing ParentId at a category
        /// whose Layer is 1 leaves this Layer at 0 until it is assigned as well.
        /// </summary>
        public int Layer
        {
            set{ _layer=value;}
            get{return _layer;}
        }
        /// <summary>
        /// 是否有子类目
        /// </summary>
		private bool _ishaschild=false;
        public bool IsHasChild
        {
            set{ _ishaschild=value;}
            get{return _ishaschild;}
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
		private DateTime _addtime=DateTime.Now;
        /// <summary>
        /// A non-nullable DateTime stamped at construction, unlike the nullable timestamps in the
        /// attribute models.
        /// </summary>
        public DateTime AddTime
        {
            set{ _addtime=value;}
            get{return _addtime;}
        }
        /// <summary>
        /// 本记录的修改时间
        /// </summary>
		private DateTime _modtime=DateTime.Now;
        public DateTime ModTime
        {
            set{ _modtime=value;}
            get{return _modtime;}
        }
        /// <summary>
        /// 类目图片
        /// </summary>
        private string _cateimg = "";
        /// <summary>
        /// ComCatemodel.CateImg holds an image path as well. Nothing here copies one into the
        /// other.
        /// </summary>
        public string CateImg
        {
            set { _cateimg = value; }
            get { return _cateimg; }
        }
	}

}
