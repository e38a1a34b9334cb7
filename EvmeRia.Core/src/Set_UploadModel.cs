/*
 * Holds per-site, per-merchant upload and image settings. They cover the upload server, allowed
 * image types and maximum size, and the watermark's type, quality, position, image, opacity, text,
 * font and size. They also include size strings for brand, product, list, detail, cart, avatar and
 * rank images. Numbers are int? values starting at 0 and sizes are plain strings; nothing here
 * parses or checks them.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 系统设置表-图片与存储实体类
    /// </summary>
    [Serializable]
	public class Set_UploadModel
	{
	    #region Model
		private int _siteid=0;
		private int _agentsid=0;
		private string _uploadserver;
		/// <summary>
		/// UploadimgType is a single string; this class does not split it into separate types.
		/// </summary>
		private string _uploadimgtype;
		/// <summary>
		/// Every int? setting starts at 0, not null, so a fresh instance reports 0 for image size,
		/// watermark type, quality, position, opacity and text size until assigned; null appears
		/// only if a caller sets it.
		/// </summary>
		private int? _uploadimgsize=0;
		private int? _watermarktype=0;
		private int? _watermarkquality=0;
		private int? _watermarkposition=0;
		/// <summary>
		/// _watermarkimg and _watermarktext are independent strings; WatermarkType neither clears
		/// nor requires either of them here.
		/// </summary>
		private string _watermarkimg;
		private int? _watermarkimgopacity=0;
		private string _watermarktext;
		private string _watermarktextfont;
		private int? _watermarktextsize=0;
		/// <summary>
		/// The image size settings are raw strings with no initializer, so each is null until set,
		/// and this class defines no format for them.
		/// </summary>
		private string _brandthumbsize;
		private string _productshowthumbsize;
		private string _listimgsize;
		private string _detailimgsize;
		private string _cartimgsize;
		private string _useravatarthumbsize;
		private string _userrankavatarthumbsize;
		/// <summary>
		/// The AddTime initializer runs at construction and gives the local creation time; ModTime
		/// stays null until assigned.
		/// </summary>
		private DateTime? _addtime =DateTime.Now;
		private DateTime? _modtime;
		/// <summary>
		/// 站点ID
		/// </summary>
		public int SiteId
		{
			set{ _siteid=value;}
			get{return _siteid;}
		}
		/// <summary>
		/// 商户ID,为0时是商城自营
		/// </summary>
		public int AgentsId
		{
			set{ _agentsid=value;}
			get{return _agentsid;}
		}
		/// <summary>
		/// 上传服务器
		/// </summary>
		public string UploadServer
		{
			set{ _uploadserver=value;}
			get{return _uploadserver;}
		}
		/// <summary>
		/// 上传图片类型
		/// </summary>
		public string UploadimgType
		{
			set{ _uploadimgtype=value;}
			get{return _uploadimgtype;}
		}
		/// <summary>
		/// 上传图片最大尺寸
		/// </summary>
		public int? UploadimgSize
		{
			set{ _uploadimgsize=value;}
			get{return _uploadimgsize;}
		}
		/// <summary>
		/// 水印类型
		/// </summary>
		public int? WatermarkType
		{
			set{ _watermarktype=value;}
			get{return _watermarktype;}
		}
		/// <summary>
		/// 水印质量
		/// </summary>
		public int? WatermarkQuality
		{
			// WatermarkQuality accepts any int without clamping.
			set{ _watermarkquality=value;}
			get{return _watermarkquality;}
		}
		/// <summary>
		/// 水印位置
		/// </summary>
		public int? WatermarkPosition
		{
			set{ _watermarkposition=value;}
			get{return _watermarkposition;}
		}
		/// <summary>
		/// 图文水印图片
		/// </summary>
		public string WatermarkImg
		{
			set{ _watermarkimg=value;}
			get{return _watermarkimg;}
		}
		/// <summary>
		/// 图片水印透明度
		/// </summary>
		public int? WatermarkImgopacity
		{
			// WatermarkImgopacity is an int? with no range check, so any int, negatives included,
			// is stored as given.
			set{ _watermarkimgopacity=value;}
			get{return _watermarkimgopacity;}
		}
		/// <summary>
		/// 文字水印内容
		/// </summary>
		public string WatermarkText
		{
			set{ _watermarktext=value;}
			get{return _watermarktext;}
		}
		/// <summary>
		/// 文字字体格式
		/// </summary>
		public string WatermarkTextFont
		{
			set{ _watermarktextfont=value;}
			get{return _watermarktextfont;}
		}
		/// <summary>
		/// 文字字体大小
		/// </summary>
		public int? WatermarkTextSize
		{
			set{ _watermarktextsize=value;}
			get{return _watermarktextsize;}
		}
		/// <summary>
		/// 品牌特征图尺寸
		/// </summary>
		public string BrandthumbSize
		{
			set{ _brandthumbsize=value;}
			get{return _brandthumbsize;}
		}
		/// <summary>
		/// 商品特征图尺寸
		/// </summary>
		public string ProductshowthumbSize
		{
			set{ _productshowthumbsize=value;}
			get{return _productshowthumbsize;}
		}
		/// <summary>
		/// 列表图尺寸
		/// </summary>
		public string ListImgSize
		{
			set{ _listimgsize=value;}
			get{return _listimgsize;}
		}
		/// <summary>
		/// 详情图尺寸
		/// </summary>
		public string DetailImgSize
		{
			set{ _detailimgsize=value;}
			get{return _detailimgsize;}
		}
		/// <summary>
		/// 购物车图尺寸
		/// </summary>
		public string CartImgSize
		{
			set{ _cartimgsize=value;}
			get{return _cartimgsize;}
		}
		/// <summary>
		/// 会员头像尺寸
		/// </summary>
		public string UserAvatarthumbSize
		{
			set{ _useravatarthumbsize=value;}
			get{return _useravatarthumbsize;}
		}
		/// <summary>
		/// 会员等级标志尺寸
		/// </summary>
		public string UserrankavatarthumbSize
		{
			set{ _userrankavatarthumbsize=value;}
			get{return _userrankavatarthumbsize;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime? AddTime
		{
			set{ _addtime=value;}
			get{return _addtime;}
		}
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime? ModTime
		{
			set{ _modtime=value;}
			get{return _modtime;}
		}
		#endregion Model
	}
}
