/*
 * One user's card: owner openid, card id, validity times, status and consumability.
 */
namespace ALRITRA.ClassLibrary
{
    public struct CardUserInfo
    {
        public string openid;
        public string card_id;
        public long begin_time;
        public long end_time;
        public string user_card_status;
        public bool can_consume;
    }
}
