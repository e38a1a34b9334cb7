/*
 * Media kinds numbered from image = 0 to thumb = 3.
 */
namespace ALRITRA.ClassLibrary
{
    public enum MediaType
    {
        image,
        voice,
        video,
        thumb
    }
}
