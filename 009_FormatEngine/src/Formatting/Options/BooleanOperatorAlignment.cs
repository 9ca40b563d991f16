/*
 * Boolean operator alignment choices numbered 1 to 5, so the enum's default, 0, names no member.
 */
namespace Format.Engine.Formatting.Options
{
    public enum BooleanOperatorAlignment
    {
        ToStatement = 1,
        RightAlignedToStatement,
        AlignedToList,
        AsPartOfList,
        Tabbed
    }
}
