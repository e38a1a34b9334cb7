using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 分库分表配置，由 /App_Data/rdbs.config 反序列化而来
    /// </summary>
    [Serializable]
    public class RDBSConfigInfo : IConfigInfo
    {
        /// <summary>
        /// 主库连接字符串
        /// </summary>
        public string RDBSConnectString { get; set; }

        /// <summary>
        /// 订单库连接字符串
        /// </summary>
        public string OrderConnectString { get; set; }

        /// <summary>
        /// 微站库连接字符串
        /// </summary>
        public string WeiSiteConnectString { get; set; }

        /// <summary>
        /// 表前缀，如 bsp_
        /// </summary>
        public string RDBSTablePre { get; set; }

        /// <summary>
        /// 分表的模数，表后缀为 siteId 对它取余
        /// </summary>
        public string RDBSModulo { get; set; }

        /// <summary>
        /// 主库名前缀，如 NewShopping.dbo.
        /// </summary>
        public string RDBSDataName { get; set; }
    }
}
