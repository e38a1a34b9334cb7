/*
 * Exposes appSettings entries as strings, read from ConfigurationManager again on each access.
 */
using System.Configuration;

namespace EvmeRia.Core
{
    /// <summary>
    /// 运行时配置：缩略图尺寸取自 Web.config 的 appSettings，每项为逗号分隔的 宽_高 列表，如 "100_100,350_350"
    /// </summary>
    public static class RunTimeConfig
    {
        /// <summary>
        /// The value comes back unparsed, so '100_100,350_350' arrives as that whole string. A key
        /// that is absent from appSettings yields null.
        /// </summary>
        public static string UserAvatarThumbSize { get { return ConfigurationManager.AppSettings["UserAvatarThumbSize"]; } }

        public static string UserRankAvatarThumbSize { get { return ConfigurationManager.AppSettings["UserRankAvatarThumbSize"]; } }

        public static string ProductShowThumbSize { get { return ConfigurationManager.AppSettings["ProductShowThumbSize"]; } }

        public static string CategoryImageSize { get { return ConfigurationManager.AppSettings["CategoryImageSize"]; } }

        public static string BrandImageSize { get { return ConfigurationManager.AppSettings["BrandImageSize"]; } }

        public static string ShopLogImageSize { get { return ConfigurationManager.AppSettings["ShopLogImageSize"]; } }

        /// <summary>
        /// This and UploadFile use the same lookup, and nothing here checks their format.
        /// </summary>
        public static string DisShopLogo { get { return ConfigurationManager.AppSettings["DisShopLogo"]; } }

        public static string UploadFile { get { return ConfigurationManager.AppSettings["UploadFile"]; } }
    }
}
