/*
 * Holds a QR code ticket, its expire_seconds count and its URL.
 */
namespace ALRITRA.ClassLibrary
{
    public struct QrcodeParameter
    {
        public string ticket;
        public int expire_seconds;
        public string url;
    }
}
