/*
 * Choices for putting a CASE's first WHEN on a new line, numbered 1 to 3.
 */
namespace Format.Engine.Formatting.Options
{
    public enum CasePlaceFirstWhenOnNewLine
    {
        Always = 1,
        IfTheresAnInputExpression,
        Never
    }
}
