/*
 * Bundles everything needed to add or edit one product into a single object: the product itself,
 * its images, its sku groups and skus, the level prices and an image code string. Every member is
 * a plain get/set over a private field, with no validation and no initialisers. The lists, the
 * product and the string therefore stay null, and UpdateSku stays false, until a caller assigns
 * them.
 */
using System.Collections.Generic;

namespace EvmeRia.Core
{
    /// <summary>
    /// 添加产品实体类
    /// </summary>
    public class AddProductModel
    {
        private ProductsModel _products;   // 产品信息
        private List<ProductImagesModel> _productimageslist;  // 产品图片列表
        private List<ProductSkusTeamModel> _productskusteamlist; // 产品规格组列表
        private List<ProductSkusModel> _productskuslist; // 产品规格列表
        /// <summary>
        /// Nested list: the outer list holds separate inner lists of level prices. Both levels
        /// start null, so code walking it must check the outer list and each inner list before
        /// enumerating.
        /// </summary>
        private List<List<ProductLevelPriceModel>> _productlevelpricelist;  // 产品会员价格列表
        private bool _UpdateSku;  // 是否重新生成规格
        /// <summary>
        /// The codes arrive as one string, so two codes A and B come as "A,B" and the reader has to
        /// split on the comma itself. It is null when never assigned.
        /// </summary>
        private string _imgcodelist;   //图片编号（编号用‘,’逗号拼接）

        #region Model
        /// <summary>
        /// 产品信息
        /// </summary>
        public ProductsModel Products
        {
            set { _products = value; }
            get { return _products; }
        }
        /// <summary>
        /// 产品图片列表
        /// </summary>
        public List<ProductImagesModel> ProductImagesList
        {
            set { _productimageslist = value; }
            get { return _productimageslist; }

        }
        /// <summary>
        /// 产品规格组列表
        /// </summary>
        public List<ProductSkusTeamModel> ProductSkusTeamList
        {
            set { _productskusteamlist = value; }
            get { return _productskusteamlist; }
        }

        /// <summary>
        /// 产品规格列表
        /// </summary>
        public List<ProductSkusModel> ProductSkusList
        {
            set { _productskuslist = value; }
            get { return _productskuslist; }
        }
        /// <summary>
        /// 产品会员价格列表
        /// </summary>
        public List<List<ProductLevelPriceModel>> ProductLevelPriceList
        {
            set { _productlevelpricelist = value; }
            get { return _productlevelpricelist; }
        }
        /// <summary>
        /// 是否重新生成规格
        /// </summary>
        public bool UpdateSku
        {
            set { _UpdateSku = value; }
            get { return _UpdateSku; }
        }

        /// <summary>
        /// 图片编号
        /// </summary>
        public string imgcodelist
        {
            set { _imgcodelist = value; }
            get { return _imgcodelist; }
        }

        #endregion Model

    }
}
