/*
 * Alignment choices for BETWEEN ... AND, numbered from zero.
 */
namespace Format.Engine.Formatting.Options
{
    public enum BetweenAndAlignment
    {
        /// <summary>
        /// Starting at 0 makes ToBetween the enum's default value.
        /// </summary>
        ToBetween = 0,
        RightAlignedToBetween,
        ToBeginningExpression
    }
}
