/*
 * Alignment choices for JOIN ON conditions: ToInner = 1, ToJoinTable = 2, Tabbed = 3.
 */
namespace Format.Engine.Formatting.Options
{
    public enum JoinOnConditionAlignment
    {
        ToInner = 1,
        ToJoinTable,
        Tabbed
    }
}
