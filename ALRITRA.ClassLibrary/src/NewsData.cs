/*
 * One news item: title, description, link and picture URL, all strings.
 */
namespace ALRITRA.ClassLibrary
{
    public struct NewsData
    {
        public string title;
        public string description;
        public string url;
        public string picurl;
    }
}
