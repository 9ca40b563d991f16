/*
 * Names the text encoding choices, including a user-specified encoder.
 */
namespace ZalriLio.Shared.Utils.IO
{
    public enum EncodingType
    {
        UTF8,
        UTF8WithPreamble,
        Unicode,
        ASCII,
        UserSpecifiedEncoder
    }
}
