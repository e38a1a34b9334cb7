namespace ALRITRA.ClassLibrary
{
    /// <summary>
    /// Fields of a user-info reply (cgi-bin/user/info and sns/userinfo), named like the JSON keys.
    /// An error reply leaves the fields unset and fills errcode and errmsg.
    /// </summary>
    public struct WechatUser
    {
        public int subscribe;
        public string openid;
        public string nickname;
        public int sex;
        public string language;
        public string city;
        public string province;
        public string country;
        public string headimgurl;
        public long subscribe_time;
        public string unionid;
        public string remark;
        public int groupid;
        public int[] tagid_list;
        public string[] privilege;
        public int errcode;
        public string errmsg;
    }
}
