/*
 * Pairs a card code with the card id it belongs to.
 */
namespace ALRITRA.ClassLibrary
{
    public struct CardList
    {
        public string code;
        public string card_id;
    }
}
