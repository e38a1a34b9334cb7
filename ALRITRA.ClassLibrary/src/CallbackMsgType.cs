/*
 * Message kinds, numbered implicitly from text = 0 to _null = 8.
 */
namespace ALRITRA.ClassLibrary
{
    public enum CallbackMsgType
    {
        text,
        image,
        voice,
        video,
        shortvideo,
        location,
        link,
        _event,
        _null
    }
}
