/*
 * Text encoding choices; UTF8 is zero and therefore the default.
 */
namespace ZalriLio.Shared.Controls.Utils.IO
{
    public enum EncodingType
    {
        UTF8 = 0,
        UTF8WithPreamble,
        Unicode,
        ASCII,
        UserSpecifiedEncoder
    }
}
