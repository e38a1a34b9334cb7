/*
 * Builds a code: the site id zero-padded to eight digits, an underscore, the local time as
 * yyyyMMddHHmmssfff, then RandomHelper.GetRandom(4, r); GeneralRoute splits it on the underscore
 * to route it.
 */
using System;
using ALRITRA.ClassLibrary;


namespace EvmeRia.Core
{
    public class CodeHelper
    {
        /// <summary>
        /// 加入wpm_id获取code
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static string GetCode(int siteId, Random r)
        {
            string code = string.Empty;
            string siteStr = siteId.ToString();
            string siteStrLen = string.Empty;
            // Id 1234 gets four zeros (00001234); an id of nine or more digits gets none.
            int falsePowCount = 8 - siteStr.Length;
            for (int i = 0; i < falsePowCount; i++)
            {
                siteStrLen = siteStrLen + "0";
            }
            siteStrLen = siteStrLen + siteStr;

            string dateString = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            RandomHelper rs = new RandomHelper();
            code = siteStrLen + "_" + dateString + rs.GetRandom(4,r);
            return code;
        } 
    }
}
