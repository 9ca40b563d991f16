/*
 * CASE expression alignment choices numbered 1 to 3; the default 0 matches none.
 */
namespace Format.Engine.Formatting.Options
{
    public enum CaseExpressionAlignment
    {
        Tabbed = 1,
        ToWhen,
        ToWhenExpression
    }
}
