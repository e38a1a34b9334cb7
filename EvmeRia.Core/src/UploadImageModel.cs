/*
 * Holds one uploaded image entry: ImgCode, an optional SiteId, ImgName, ImageFileName, FileCode
 * and an optional AddTime. There are no defaults, so each member reads null until set. It has a
 * FileCode member of the same name and type as ImageFileModel, but nothing here enforces any link
 * between them.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    ///附件实体类
    /// </summary>
    public class UploadImageModel
    {

        private  string  _imgcode;
        /// <summary>
        /// Nullable, so callers must handle null before treating it as a number.
        /// </summary>
        private  int?  _siteid;
        private  string  _imgname;
        private  string  _imagefilename;
        private  string  _filecode;
        private  DateTime? _addtime;

        public  string    ImgCode
        {
            set{ _imgcode=value;}
            get{return _imgcode;}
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
        public  string    ImgName
        {
            set{ _imgname=value;}
            get{return _imgname;}
        }
        /// <summary>
        /// 上级目录
        /// </summary>
        public  string    ImageFileName
        {
            set{ _imagefilename=value;}
            get{return _imagefilename;}
        }
        public  string    FileCode
        {
            set{ _filecode=value;}
            get{return _filecode;}
        }
        public  DateTime?    AddTime
        {
            set{ _addtime=value;}
            get{return _addtime;}
        }

    }
}
