/*
 * Card categories; GROUPON is 0, so it is the default value.
 */
namespace ALRITRA.ClassLibrary
{
    public enum CardType
    {
        GROUPON,
        CASH,
        DISCOUNT,
        GIFT,
        GENERAL_COUPON
    }
}
