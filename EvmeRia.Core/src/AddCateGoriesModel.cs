/*
 * Bundles one category setup into a single object: a category, one attribute group, that group's
 * attributes, nested lists of attribute values, and a flat list of combined ComCatemodel rows. All
 * five members are plain get/set wrappers over fields that have no initializers. Each therefore
 * starts as null, and callers must assign a list before adding items to it.
 */
using System.Collections.Generic;
namespace EvmeRia.Core
{
    public class AddCateGoriesModel
    {
        CateGoriesModel _cate;
        AttributeGroupsModel _attrgroup;
        List<AttributesModel> _attr;
        /// <summary>
        /// The outer list holds one inner list of values per entry. Nothing in this class ties
        /// position i here to position i in Attributes, so any such pairing is kept by the code
        /// that fills both.
        /// </summary>
        List<List<AttributeValuesModel>> _attrvalue;
        List<ComCatemodel> _comcate;
        public CateGoriesModel CateGories
        {
            get { return _cate; }
            set { _cate = value; }
        }
        public AttributeGroupsModel AttributeGroups
        {
            get { return _attrgroup; }
            set { _attrgroup = value; }
        }
        public List<AttributesModel> Attributes
        {
            get { return _attr; }
            set { _attr = value; }
        }
        public List<List<AttributeValuesModel>> AttributeValuesList
        {
            get { return _attrvalue; }
            set { _attrvalue = value; }
        }
        public List<ComCatemodel> ComCate
        {
            get { return _comcate; }
            set { _comcate = value; }
        }
    }
    /// <summary>
    /// A flattened row that carries category, group, attribute and attribute value identifiers side
    /// by side. Every int starts at 0 and every string except AttrName starts empty.
    /// </summary>
    public class ComCatemodel
    {
        private string _catename = "";
        private int _cateid = 0;
        private int _groupid = 0;
        private int _attrid = 0;
        /// <summary>
        /// Unlike the other strings here, this field has no initializer, so AttrName reads null
        /// until it is assigned.
        /// </summary>
        private string _attrname;
        private string _attrvalue="";
        private int _attrvalueid = 0;
        private int _parentid = 0;
        private bool _isfilter = false;
        private int _displayorder = 0;
        private string _cateimg = "";
        public string CateName { get { return _catename; } set { _catename = value; } }
        public string AttrName { get { return _attrname; } set { _attrname = value; } }
        public string AttrValue { get { return _attrvalue; } set { _attrvalue = value; } }
        public int ParentID { get { return _parentid; } set { _parentid = value; } }
        public int CateID { get { return _cateid; } set { _cateid = value; } }
        public int AttrID { get { return _attrid; } set { _attrid = value; } }
        public int AttrValueID { get { return _attrvalueid; } set { _attrvalueid = value; } }
        public int GroupID { get { return _groupid; } set { _groupid = value; } }
        public bool IsFilter { get { return _isfilter; } set { _isfilter = value; } }
        public int DisplayOrder { get { return _displayorder; } set { _displayorder = value; } }
        /// <summary>
        /// 类目图片
        /// </summary>
        public string CateImg { get { return _cateimg; } set { _cateimg = value; } }
    }
}
