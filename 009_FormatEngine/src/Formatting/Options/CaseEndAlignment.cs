/*
 * CASE END alignment choices: ToCase = 1, ToWhen = 2, RightAlignedToWhen = 3.
 */
namespace Format.Engine.Formatting.Options
{
    public enum CaseEndAlignment
    {
        ToCase = 1,
        ToWhen,
        RightAlignedToWhen
    }
}
