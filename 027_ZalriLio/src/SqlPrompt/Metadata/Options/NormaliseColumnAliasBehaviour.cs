/*
 * Six alias rewrites: the As, NoAs and Alternate forms, each WithoutString or WithString.
 */
namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public enum NormaliseColumnAliasBehaviour
    {
        ConvertToAsWithoutString,
        ConvertToAsWithString,
        ConvertToNoAsWithoutString,
        ConvertToNoAsWithString,
        ConvertToAlternateWithoutString,
        ConvertToAlternateWithString
    }
}
