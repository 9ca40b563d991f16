/*
 * JOIN ON alignment choices numbered 1 to 5, ToJoin through TabbedFromJoin.
 */
namespace Format.Engine.Formatting.Options
{
    public enum JoinOnAlignment
    {
        ToJoin = 1,
        RightAlignedToJoin,
        RightAlignedToInner,
        ToJoinTable,
        TabbedFromJoin
    }
}
