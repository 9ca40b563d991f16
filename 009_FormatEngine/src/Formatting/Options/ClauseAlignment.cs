/*
 * Clause alignment choices numbered 1 to 4, from ToStatement through Tabbed.
 */
namespace Format.Engine.Formatting.Options
{
    public enum ClauseAlignment
    {
        ToStatement = 1,
        RightAlignedToStatement,
        AsPartOfList,
        Tabbed
    }
}
