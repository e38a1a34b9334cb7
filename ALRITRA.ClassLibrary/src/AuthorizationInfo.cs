/*
 * Holds one authorizer's app id, access and refresh tokens, and the token lifetime as an integer.
 */
namespace ALRITRA.ClassLibrary
{
    public struct AuthorizationInfo
    {
        public string authorizer_appid;
        public string authorizer_access_token;
        public int expires_in;
        public string authorizer_refresh_token;
    }
}
