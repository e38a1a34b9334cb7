/*
 * Reads the sharding configuration from App_Data/rdbs.config by XML-deserializing it through
 * IOHelper, and builds the database prefix for a yearly order database.
 */
using System;

namespace EvmeRia.Core
{
    /// <summary>
    /// 配置文件的操作
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// 分库分表的配置文件
        /// </summary>
        private static readonly string _rdbsconfigfilepath = "/App_Data/rdbs.config";


        /// <summary>
        /// 读取配置信息
        /// </summary>
        private static IConfigInfo LoadConfigInfo(Type configInfoType, string configInfoFile)
        {
            object obj = IOHelper.DeserializeFromXML(configInfoType, configInfoFile);

            // The explicit cast throws InvalidCastException if the deserialized object does not
            // implement IConfigInfo.
            return (IConfigInfo)obj;
        }

        /// <summary>
        /// 保存配置信息
        /// </summary>
        /// <param name="configInfo"></param>
        private static bool SaveConfigInfo(IConfigInfo configInfo, string configInfoFile)
        {
            return IOHelper.SerializeToXml(configInfo, configInfoFile);

        }

        /// <summary>
        /// 获取分库分表的配置文件
        /// </summary>
        /// <returns></returns>
        public static RDBSConfigInfo GetRDBSConfig()
        {
            string configFilePath = IOHelper.GetMapPath(_rdbsconfigfilepath);
            // Nothing is cached: every call re-reads and re-deserializes the file, and
            // GeneralRoute calls this once per routed table name.
            RDBSConfigInfo rdbsconfiginfo = (RDBSConfigInfo)LoadConfigInfo(typeof(RDBSConfigInfo), configFilePath);
            return rdbsconfiginfo;
        }

        public static string GetKu(int Year)
        {
            // The trailing dot lets a table name be appended directly, which forms a three-part
            // SQL Server name.
            return "ShoppingOrder_"+Year+".dbo.";
        }

    }
}
