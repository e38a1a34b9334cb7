/*
 * Groups three standalone types: token data returned by an OAuth exchange, the scope to request,
 * and a payment order record.
 */
namespace ALRITRA.ClassLibrary
{
    using Newtonsoft.Json.Linq;
    using System.Data.SqlClient;

    /// <summary>
    /// As a value struct it is copied on assignment, so a refreshed token must be written back to
    /// the stored instance.
    /// </summary>
    public struct OauthParameter
    {
        public string access_token;
        public int expires_in;
        public string refresh_token;
        public string openid;
        public string scope;
        public string unionid;
    }

    public enum OauthScope
    {
        /// <summary>
        /// snsapi_base is 0, so an unset OauthScope means snsapi_base.
        /// </summary>
        snsapi_base,
        snsapi_userinfo
    }

    public struct WechatOrderInfo
    {
        public string device_info;
        public string openid;
        public int is_subscribe;
        public string trade_type;
        public string trade_state;
        public string bank_type;
        public int total_fee;
        public string fee_type;
        public int cash_fee;
        public string cash_fee_type;
        public int coupon_fee;
        public int coupon_count;
        public string transaction_id;
        public string out_trade_no;
        public string attach;
        /// <summary>
        /// time_end is kept as a raw string; nothing here parses it.
        /// </summary>
        public string time_end;
        public string trade_state_desc;
    }
}
