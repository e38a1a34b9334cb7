/*
 * One flat struct carries every kind of callback message or event. Only the fields that apply to a
 * given MsgType or Event are set; the rest keep their defaults of null, zero or the first enum
 * member.
 */
namespace ALRITRA.ClassLibrary
{
    public struct CallbackData
    {
        public string ToUserName;
        public string FromUserName;
        public long CreateTime;
        /// <summary>
        /// Defaults to text, because text is the first CallbackMsgType member; an unset value is
        /// not _null.
        /// </summary>
        public CallbackMsgType MsgType;
        public string Content;
        public long MsgId;
        public string PicUrl;
        public string MediaId;
        public string Format;
        public string Recognition;
        public string ThumbMediaId;
        public double Location_X;
        public double Location_Y;
        public int Scale;
        public string Label;
        public string Title;
        public string Description;
        public string Url;
        /// <summary>
        /// Defaults to _null, which CallbackEvent pins to 0.
        /// </summary>
        public CallbackEvent Event;
        public string EventKey;
        public string Ticket;
        public double Latitude;
        public double Longitude;
        public double Precision;
        public string Status;
        public int TotalCount;
        public int FilterCount;
        public int SentCount;
        public int ErrorCount;
        public string KfAccount;
        public string FromKfAccount;
        public string ToKfAccount;
        public string CardId;
    }
}
