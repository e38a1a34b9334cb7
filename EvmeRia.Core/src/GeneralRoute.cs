/*
 * Turns a code from CodeHelper.GetCode, or a bare site id, into the suffixes that pick a sharded
 * table and a yearly database. The table suffix is the site number modulo RDBSModulo from
 * ConfigHelper, written with at least two digits. The database suffix is the first four characters
 * after the underscore, which is the year in GetCode's timestamp.
 */
using System;


namespace EvmeRia.Core
{
    public class GeneralRoute
    {
        /// <summary>
        /// 获取分表表名
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetTableNum(string code)
        { 
            string tname = string.Empty;
            string numStr = code;
            string[] numStrs = numStr.Split('_');
            // Only the part before the first underscore is read; a code with no underscore is
            // parsed whole.
            int i = TypeHelper.StringToInt(numStrs[0]);
            int siteCount = TypeHelper.StringToInt(ConfigHelper.GetRDBSConfig().RDBSModulo);
            // With RDBSModulo 16, code 00001234_... gives 1234 % 16 = 2, which is padded to _02; a
            // modulo of 0 makes this throw DivideByZeroException.
            int tableIndex = i % siteCount;
            if (tableIndex < 10)
            {
                tname = "0" + tableIndex;
            }
            else
            {
                // Indexes of 10 and up are used as they are, so a modulo above 100 can give three
                // digits.
                tname = tableIndex.ToString();
            }
            return "_" + tname;
        }
        /// <summary>
        /// 根据siteId获取分表表名
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public static string GetTableNumBySiteId(int siteId)
        {
            string tname = string.Empty;
            int siteCount = TypeHelper.StringToInt(ConfigHelper.GetRDBSConfig().RDBSModulo);
            int tableIndex = 0;
            tableIndex = siteId % siteCount;
            if (tableIndex < 10)
            {
                tname = "0" + tableIndex;
            }
            else
            {
                tname = tableIndex.ToString();
            }
            return "_" + tname;
        }

        /// <summary>
        /// 返回表名
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetTableName(string code, string name)
        {
            string ss = name  + GetTableNum(code);
            return ss;
        }

        /// <summary>
        /// 获取分库的数字
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetDataBaseNum(string code)
        {
            string dataBase = string.Empty;
            string numStr = code;
            string[] numStrs = numStr.Split('_');
            // Throws IndexOutOfRangeException when the code has no underscore, and
            // ArgumentOutOfRangeException when the second part is shorter than four characters.
            dataBase = "_" + numStrs[1].Substring(0,4);
            return dataBase;
        }

        /// <summary>
        /// 返回数据库名
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetDataBaseName(string code, string name)
        {
           string tname = string.Empty;
           tname = name + GetDataBaseNum(code);
           return tname;
        }
    }
}
