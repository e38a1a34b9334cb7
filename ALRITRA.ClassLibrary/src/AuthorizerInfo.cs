/*
 * Value struct of an authorizer's profile; default instances hold null strings and zero type
 * codes.
 */
namespace ALRITRA.ClassLibrary
{
    public struct AuthorizerInfo
    {
        public string nick_name;
        public string head_img;
        public int service_type_info;
        public int verify_type_info;
        public string user_name;
        public string alias;
        public string qrcode_url;
        public string appid;
    }
}
