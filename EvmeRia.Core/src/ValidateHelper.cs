/*
 * Decides whether a file name is an image by its extension only.
 */
using System.Text.RegularExpressions;

namespace EvmeRia.Core
{
    public static class ValidateHelper
    {
        /// <summary>
        /// 文件名是否以图片扩展名（jpg、jpeg、png、gif、bmp，不分大小写）结尾
        /// </summary>
        public static bool IsImgFileName(string fileName)
        {
            // The pattern is anchored at the end, so 'a.jpg.txt' fails and 'photo.JPEG' passes.
            return !string.IsNullOrEmpty(fileName) && Regex.IsMatch(fileName, @"\.(jpg|jpeg|png|gif|bmp)$", RegexOptions.IgnoreCase);
        }
    }
}
