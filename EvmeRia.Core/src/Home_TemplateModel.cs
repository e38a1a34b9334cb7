/*
 * Stores one template record for a site, scoped by SiteID and AgentsID, with a Url, a main XML
 * string and three numbered copy slots. Each slot has its own XML (CopyXML1 to CopyXML3), name
 * (Name1 to Name3) and timestamp (ModTime1 to ModTime3). The class is serializable. Strings
 * default to empty, Is_Moren to false and all five timestamps to DateTime.Now at construction, so
 * none is null unless a caller sets it.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 手机端网址模版实体
    /// </summary>
     [Serializable]
    public class Home_TemplateModel
    {
        private int _siteid =0;
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        private string _url = "";
        public string Url
        {
            set { _url = value; }
            get { return _url; }
        }

        private int _agentsid = 0;
        public int AgentsID
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        /// <summary>
        /// The XML is held as raw text. Nothing here parses or validates it, so malformed content
        /// only shows up in whatever later reads it.
        /// </summary>
        private string _xml = "";
        public string XML
        {
            set { _xml = value; }
            get { return _xml; }
        }

        /// <summary>
        /// Copy slot 1 pairs with Name1 and ModTime1 by number only. No code links them, so
        /// changing a slot means updating its three fields together.
        /// </summary>
        private string _copyxml1 = "";
        public string CopyXML1
        {
            set { _copyxml1 = value; }
            get { return _copyxml1; }
        }

        private string _copyxml2 = "";
        public string CopyXML2
        {
            set { _copyxml2 = value; }
            get { return _copyxml2; }
        }

        private string _copyxml3 = "";
        public string CopyXML3
        {
            set { _copyxml3 = value; }
            get { return _copyxml3; }
        }

        private bool _is_moren = false;
        public bool Is_Moren
        {
            set { _is_moren = value; }
            get { return _is_moren; }
        }

        private DateTime? _addtime = DateTime.Now;
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private DateTime? _modtime = DateTime.Now;
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
        /// <summary>
        /// Each slot timestamp starts at construction time like ModTime, not null, so a slot never
        /// written to still reports a time.
        /// </summary>
        private DateTime? _modtime1 = DateTime.Now;
        public DateTime? ModTime1
        {
            set { _modtime1 = value; }
            get { return _modtime1; }
        }

        private DateTime? _modtime2 = DateTime.Now;
        public DateTime? ModTime2
        {
            set { _modtime2 = value; }
            get { return _modtime2; }
        }
        private DateTime? _modtime3 = DateTime.Now;
        public DateTime? ModTime3
        {
            set { _modtime3 = value; }
            get { return _modtime3; }
        }

        private string _name1 = "";
        public string Name1
        {
            set { _name1 = value; }
            get { return _name1; }
        }


        private string _name2 = "";
        public string Name2
        {
            set { _name2 = value; }
            get { return _name2; }
        }


        private string _name3 = "";
        public string Name3
        {
            set { _name3 = value; }
            get { return _name3; }
        }

    }
}
