/*
 * Value struct describing a card's type, appearance, validity period, stock and discount amounts;
 * unset fields default to null, zero or false.
 */
namespace ALRITRA.ClassLibrary
{
    public struct CardInfo
    {
        /// <summary>
        /// Defaults to GROUPON, the first CardType member.
        /// </summary>
        public CardType card_type;
        public string logo_url;
        public string brand_name;
        /// <summary>
        /// Defaults to CODE_TYPE_TEXT, the first CodeType member.
        /// </summary>
        public CodeType code_type;
        public string title;
        public string sub_title;
        public string color;
        public string notice;
        public string service_phone;
        public string description;
        public string type;
        public long begin_timestamp;
        public long end_timestamp;
        public int fixed_term;
        public int fixed_begin_term;
        public long quantity;
        public int get_limit;
        public bool can_share;
        public bool can_give_friend;
        public int least_cost;
        public int discount;
        public int reduce_cost;
        public string detail;
    }
}
