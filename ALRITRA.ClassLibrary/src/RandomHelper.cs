/*
 * Random values built around one System.Random created when the instance is constructed. Nearly
 * every method draws from that shared generator; GetRandom uses the caller's Random and GetGuid
 * uses Guid.NewGuid. String builders pick characters uniformly, with repeats allowed, from a
 * character pool chosen by type or supplied by the caller. On .NET Framework, Random() seeds from
 * the clock, so instances created in quick succession can repeat each other's sequences, and
 * Random is not thread-safe.
 */
using System;
using System.Drawing;

namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// 随机数工具类
    /// </summary>
    public sealed class RandomHelper
    {
        #region 属性

        /// <summary>
        /// 随机数
        /// </summary>
        private Random m_ran;

        #endregion


        #region 方法

        #region 公共方法（构造函数）

        /// <summary>
        /// 初始化随机数
        /// </summary>
        public RandomHelper()
        {
            m_ran = new Random();
        }

        #endregion



        #region 公共方法

        /// <summary>
        /// 生成随机Int
        /// </summary>
        /// <param name="max">最大值</param>
        public int GetRandomInt(int max)
        {
            // Returns 0 to max-1; max 0 returns 0 and a negative max throws
            // ArgumentOutOfRangeException.
            return m_ran.Next(max);
        }

        /// <summary>
        /// 生成随机Int
        /// </summary>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public int GetRandomInt(int min, int max)
        {
            // min is inclusive and max exclusive: (1, 7) returns 1 to 6. min greater than max
            // throws.
            return m_ran.Next(min, max);
        }

        /// <summary>
        /// 生成随机字符串
        /// </summary>
        /// <param name="length">字符串长度</param>
        /// <param name="type">
        /// <para>随机数类型（0：数字，1：英文小写，2：英文大写，3：符号，4：数字和英文小写，5：数字和英文大写，6：数字和符号，7：英文小写和英文大写，8：英文小写和符号，9：英文大写和符号，10：数字、英文小写和英文大写，11：数字、英文小写和符号，12：数字、英文大写和符号，13：英文小写、英文大写和符号，14及其他：数字、英文小写、英文大写和符号</para>
        /// </param>
        public string GetRandomString(int length, int type)
        {
            string num = "1234567890";
            string sLower = "abcdefghijklmnopqrstuvwxyz";
            string sUpper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // 31 symbol characters; with 10 digits and 26 letters in each case, the full pool used
            // by type 14 has 93 characters.
            string mark = ",./;'\\[]=-`<>?|{}+_~!@#$%^&*()\"";
            string fullString = "";
            // Any type outside 0–13, including negative values, falls to the default and uses all
            // four sets.
            switch (type)
            {
                case 0:
                    fullString = num;
                    break;
                case 1:
                    fullString = sLower;
                    break;
                case 2:
                    fullString = sUpper;
                    break;
                case 3:
                    fullString = mark;
                    break;
                case 4:
                    fullString = num + sLower;
                    break;
                case 5:
                    fullString = num + sUpper;
                    break;
                case 6:
                    fullString = num + mark;
                    break;
                case 7:
                    fullString = sLower + sUpper;
                    break;
                case 8:
                    fullString = sLower + mark;
                    break;
                case 9:
                    fullString = sUpper + mark;
                    break;
                case 10:
                    fullString = num + sLower + sUpper;
                    break;
                case 11:
                    fullString = num + sLower + mark;
                    break;
                case 12:
                    fullString = num + sUpper + mark;
                    break;
                case 13:
                    fullString = sLower + sUpper + mark;
                    break;
                case 14:
                default:
                    fullString = num + sLower + sUpper + mark;
                    break;
            }
            string temp = string.Empty;
            for (int i = 0; i < length; i++)
            {
                // Each character in the pool is equally likely, so sets are weighted by size: for
                // type 4, a digit appears with probability 10/36.
                int j = m_ran.Next(0, fullString.Length);
                temp += fullString[j];
            }
            return temp;

        }

        /// <summary>
        /// 生成随机字符串
        /// </summary>
        /// <param name="length">字符串长度</param>
        /// <param name="fullString">用于生成随机字符串的全部字符</param>
        public string GetRandomString(int length, string fullString)
        {
            string temp = string.Empty;
            for (int i = 0; i < length; i++)
            {
                // A length of 0 or less returns an empty string. An empty fullString with a
                // positive length throws IndexOutOfRangeException, since Next(0, 0) returns 0.
                int j = m_ran.Next(0, fullString.Length);
                temp += fullString[j];
            }
            return temp;
        }

        /// <summary>
        /// 生成数字、英文小写和英文大写组成的随机字符串
        /// </summary>
        /// <param name="length">字符串长度</param>
        public string GetRandomString(int length)
        {
            // Type 10 draws from 62 characters: digits plus lower- and upper-case letters.
            return GetRandomString(length, 10);
        }

        /// <summary>
        /// 用调用方的随机数生成数字和英文大写组成的随机字符串
        /// </summary>
        /// <param name="length">字符串长度</param>
        /// <param name="random">随机数</param>
        public string GetRandom(int length, Random random)
        {
            string fullString = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string temp = string.Empty;
            for (int i = 0; i < length; i++)
            {
                // Draws from the caller's Random, not m_ran, so the output follows that instance's
                // sequence.
                temp += fullString[random.Next(0, fullString.Length)];
            }
            return temp;
        }

        /// <summary>
        /// 随机排序数组
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="arr">数组</param>
        public void GetRandomArray<T>(T[] arr)
        {
            // Shuffles in place with arr.Length swaps of two uniformly chosen positions, which may
            // be the same; arrays of length 0 or 1 are left unchanged.
            int len = arr.Length;
            for (int i = 0; i < len; i++)
            {
                int source = GetRandomInt(0, arr.Length);
                int target = GetRandomInt(0, arr.Length);
                T tempString = arr[source];
                arr[source] = arr[target];
                arr[target] = tempString;
            }
        }

        /// <summary>
        /// 获取唯一编号
        /// </summary>
        /// <param name="isBar">是否带“-”</param>
        public String GetGuid(bool isBar = true)
        {
            Guid temp = Guid.NewGuid();
            // The default format is 36 characters with hyphens; without them it is 32 hex digits.
            String key = temp.ToString();
            if (!isBar)
            {
                key = key.Replace("-", "");
            }
            return key;
        }

        /// <summary>
        /// 获取随机RGB颜色
        /// </summary>
        public Color GetRandomColor()
        {
            // Red and green each fall in 0–254, because Next's bound is exclusive.
            int red = m_ran.Next(255);
            int green = m_ran.Next(255);
            int blue = 0;
            // When red+green is at most 300, blue fills up to 400, capped at 255; otherwise blue
            // is 0. Red 100 and green 150 give blue 150; 50 and 60 give 255; 200 and 150 give 0.
            if (red + green <= 300)
            {
                blue = 400 - red - green;
                if (blue > 255)
                {
                    blue = 255;
                }
            }
            Color tempColor = Color.FromArgb(red, green, blue);
            return tempColor;
        }
        
        #endregion


        #endregion
    }
}
