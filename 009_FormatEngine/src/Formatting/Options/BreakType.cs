/*
 * Break choices numbered 1 to 7 in order, ChopAlways = 1 through Never = 7; the default 0 names no
 * member.
 */
namespace Format.Engine.Formatting.Options
{
    public enum BreakType
    {
        ChopAlways = 1,
        SimpleWrap,
        ChopIfLong,
        ChopIfLongOrMultipleItems,
        ChopIfMultipleLines,
        ChopIfLongOrMultipleLines,
        Never
    }
}
