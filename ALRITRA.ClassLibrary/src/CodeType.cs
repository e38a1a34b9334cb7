/*
 * Card code display kinds; CODE_TYPE_TEXT is 0 and the default.
 */
namespace ALRITRA.ClassLibrary
{
    public enum CodeType
    {
        CODE_TYPE_TEXT,
        CODE_TYPE_BARCODE,
        CODE_TYPE_QRCODE,
        CODE_TYPE_ONLY_QRCODE,
        CODE_TYPE_ONLY_BARCODE
    }
}
