/*
 * Outgoing message kinds; mpnews is 0, so it is the default.
 */
namespace ALRITRA.ClassLibrary
{
    public enum InitiativeMsgType
    {
        mpnews,
        text,
        voice,
        image,
        mpvideo
    }
}
