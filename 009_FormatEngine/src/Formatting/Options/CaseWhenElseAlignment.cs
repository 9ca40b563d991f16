/*
 * CASE WHEN/ELSE alignment choices: Tabbed = 1, ToCase = 2, ToFirstItem = 3.
 */
namespace Format.Engine.Formatting.Options
{
    public enum CaseWhenElseAlignment
    {
        Tabbed = 1,
        ToCase,
        ToFirstItem
    }
}
