namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// One article of an uploaded news item; show_cover_pic is 1 to show the cover in the body.
    /// </summary>
    public struct MpnewsData
    {
        public string title;
        public string thumb_media_id;
        public string author;
        public string digest;
        public int show_cover_pic;
        public string content;
        public string content_source_url;
    }
}
