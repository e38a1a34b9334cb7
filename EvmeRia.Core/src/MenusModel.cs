/*
 * Describes one menu entry: an id, a parent id, a type, the controller name, the display name, the
 * page name, a style class name, a sort sequence and timestamps. ParentID and Sequence default to
 * 0, while Type and both times start null. Unlike the role and employee models, it has no site or
 * merchant field.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 菜单表Model
    /// </summary>
    [Serializable]
    public class MenusModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MenusModel()
        { }
        #region Model
        private int _mid;
        /// <summary>
        /// ParentID cannot be null, and a new entry reads 0.
        /// </summary>
        private int _parentid = 0;
        private int? _type;
        private string _modulename;
        private string _moduledesc;
        private string _pagename;
        private string _classname;
        /// <summary>
        /// Sequence is nullable but starts at 0, so a fresh entry reports 0 rather than null.
        /// </summary>
        private int? _sequence = 0;
        private DateTime? _addtime;
        private DateTime? _modtime;
        /// <summary>
        /// MID has no initializer and no summary. It reads 0 until assigned.
        /// </summary>
        public int MID
        {
            set { _mid = value; }
            get { return _mid; }
        }
        public int ParentID
        {
            set { _parentid = value; }
            get { return _parentid; }
        }
        public int? Type
        {
            set { _type = value; }
            get { return _type; }
        }
        /// <summary>
        /// 控制器名称
        /// </summary>
        public string ModuleName
        {
            set { _modulename = value; }
            get { return _modulename; }
        }
        /// <summary>
        /// 菜单名称
        /// </summary>
        public string ModuleDesc
        {
            set { _moduledesc = value; }
            get { return _moduledesc; }
        }
        /// <summary>
        /// 页面名称
        /// </summary>
        public string PageName
        {
            set { _pagename = value; }
            get { return _pagename; }
        }
        /// <summary>
        /// 样式名称
        /// </summary>
        public string ClassName
        {
            set { _classname = value; }
            get { return _classname; }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public int? Sequence
        {
            set { _sequence = value; }
            get { return _sequence; }
        }
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        #endregion Model
    }
}
