/*
 * Event kinds a callback can report, with explicit values from 0 to 13.
 */
namespace ALRITRA.ClassLibrary
{
    public enum CallbackEvent
    {
        /// <summary>
        /// Because _null is 0, it is what an unset CallbackEvent field holds.
        /// </summary>
        _null = 0,
        subscribe = 1,
        unsubscribe = 2,
        scan = 3,
        location = 4,
        click = 5,
        view = 6,
        masssendjobfinish = 7,
        templatesendjobfinish = 8,
        kf_create_session = 9,
        kf_close_session = 10,
        kf_switch_session = 11,
        card_pass_check = 12,
        card_not_pass_check = 13
    }
}
