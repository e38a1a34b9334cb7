/*
 * Describes one product image row: its code, owner ids, product code, image path, main-image flag,
 * display order and timestamps. The class is serializable. ProductCode defaults to "0", the flag
 * to false and the order to 0. Both timestamps stay null, unlike models that fill them with
 * DateTime.Now.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 产品图片实体类
    /// </summary>
    [Serializable]
    public class ProductImagesModel
    {
        private string _pimgcode;
        /// <summary>
        /// 图片编号
        /// </summary>
        public string PimgCode
        {
            set { _pimgcode = value; }
            get { return _pimgcode; }
        }

        private int _agentsid;
        /// <summary>
        /// 代理商ID（总后台0）
        /// </summary>
        public int AgentsId
        {
            set { _agentsid = value; }
            get { return _agentsid; }
        }

        private int _siteid;
        /// <summary>
        /// 商户ID（代理后台0）
        /// </summary>
        public int SiteID
        {
            set { _siteid = value; }
            get { return _siteid; }
        }

        /// <summary>
        /// Starts as the string "0" rather than null, so an image not yet tied to a product still
        /// has a non-null code. A null check will not catch such images; compare with "0" instead.
        /// </summary>
        private string _productcode = "0";
        /// <summary>
        /// 商品编号
        /// </summary>
        public string ProductCode
        {
            set { _productcode = value; }
            get { return _productcode; }
        }

        private string _showimg;
        /// <summary>
        /// 图片路径
        /// </summary>
        public string ShowImg
        {
            set { _showimg = value; }
            get { return _showimg; }
        }

        /// <summary>
        /// Nothing here stops several images of one product from all having this set to true. If
        /// only one main image is wanted, the caller has to enforce that.
        /// </summary>
        private bool _ismainimg = false;
        /// <summary>
        /// 是否为主图
        /// </summary>
        public bool ISMainImg
        {
            set { _ismainimg = value; }
            get { return _ismainimg; }
        }

        /// <summary>
        /// A plain int starting at 0. Images never given an order all tie at 0, so any sort on it
        /// needs a secondary key to be stable.
        /// </summary>
        private int _displayorder = 0;
        /// <summary>
        /// 排序
        /// </summary>
        public int DisplayOrder
        {
            set { _displayorder = value; }
            get { return _displayorder; }
        }

        private DateTime? _addtime;
        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? AddTime
        {
            set { _addtime = value; }
            get { return _addtime; }
        }

        private DateTime? _modtime;
        /// <summary>
        /// 更改时间
        /// </summary>
        public DateTime? ModTime
        {
            set { _modtime = value; }
            get { return _modtime; }
        }
    }
}
