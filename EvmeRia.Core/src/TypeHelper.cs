/*
 * Converts objects and strings to int, decimal or string, giving 0 or a default instead of
 * throwing. The int and string cases are handed to TypeParse.
 */
using System.Globalization;
using ALRITRA.ClassLibrary;

namespace EvmeRia.Core
{
    /// <summary>
    /// 类型转换，失败时返回 0 或给定的默认值
    /// </summary>
    public static class TypeHelper
    {
        public static int ObjectToInt(object obj)
        {
            return TypeParse.ToInt(obj, 0);
        }

        public static int StringToInt(string str)
        {
            return TypeParse.ToInt(str, 0);
        }

        public static decimal ObjectToDecimal(object obj)
        {
            // Null gives 0; any other object is parsed from its ToString text.
            return obj == null ? 0m : StringToDecimal(obj.ToString());
        }

        public static decimal StringToDecimal(string str)
        {
            decimal result;
            // NumberStyles.Number with the current culture accepts thousands separators and the
            // local decimal sign. Currency symbols fail to parse and give 0.
            return decimal.TryParse(str, NumberStyles.Number, CultureInfo.CurrentCulture, out result) ? result : 0m;
        }

        public static string To_String(object obj, string defaultValue)
        {
            return TypeParse.To_String(obj, defaultValue);
        }
    }
}
