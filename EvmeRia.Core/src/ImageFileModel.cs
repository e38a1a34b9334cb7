/*
 * Holds one attachment entry: a FileCode, an optional SiteId, a FileName, a ParentCode and an
 * optional AddTime. All members are plain get/set with no defaults, so every one reads null until
 * assigned.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    ///附件实体类
    /// </summary>
    public class ImageFileModel
    {

        private  string  _filecode;
        /// <summary>
        /// SiteId is int? here, unlike the plain int site ids of several other models, so callers
        /// must handle null before using it as a number.
        /// </summary>
        private  int?  _siteid;
        private  string  _filename;
        private  string  _parentcode;
        private  DateTime? _addtime;

        public  string    FileCode
        {
            set{ _filecode=value;}
            get{return _filecode;}
        }
        /// <summary>
        /// ID
        /// </summary>
        public  int?    SiteId
        {
            set{ _siteid=value;}
            get{return _siteid;}
        }
        /// <summary>
        /// 文件名
        /// </summary>
        public  string    FileName
        {
            set{ _filename=value;}
            get{return _filename;}
        }
        /// <summary>
        /// 上级目录
        /// </summary>
        public  string    ParentCode
        {
            set{ _parentcode=value;}
            get{return _parentcode;}
        }
        public  DateTime?    AddTime
        {
            set{ _addtime=value;}
            get{return _addtime;}
        }

    }
}
