/*
 * Stores one search keyword entry for a product: its code, agent and site ids, product code,
 * weight (ReleVancy) and timestamps. The class is serializable. ProductCode defaults to "0",
 * ReleVancy to 0, and both timestamps to null.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 商品搜索索引表
    /// </summary>
    [Serializable]
    public class ProductKeywordsModel
    {
        private string _keywordcode;
        /// <summary>
        /// 搜索编号
        /// </summary>
        public string KeywordCode
        {
            set { _keywordcode = value; }
            get { return _keywordcode; }
        }

        private int _agentsid;
        /// <summary>
        /// 代理ID
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        private int _siteid;
        /// <summary>
        /// 站点ID
        /// </summary>
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        private string _productcode = "0";
        /// <summary>
        /// 商品编号
        /// </summary>
        public string ProductCode
        {
            set { _productcode = value; }
            get { return _productcode; }
        }

        private string _keyword;
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string Keyword
        {
            set { _keyword = value; }
            get { return _keyword; }
        }

        /// <summary>
        /// Nullable but it starts at 0, so it is null only when explicitly set to null. When
        /// sorting by it, the default comparer for int? places null before 0.
        /// </summary>
        private int? _relevancy = 0;
        /// <summary>
        /// 权重
        /// </summary>
        public int? ReleVancy
        {
            set { _relevancy = value; }
            get { return _relevancy; }
        }

        private DateTime? _addtime;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private DateTime? _modtime;
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
    }

}
