/*
 * QR code action kinds; qr_scene is 0 and thus the default.
 */
namespace ALRITRA.ClassLibrary
{
    public enum QrcodeActionName
    {
        qr_scene,
        qr_limit_scene,
        qr_limit_str_scene
    }
}
