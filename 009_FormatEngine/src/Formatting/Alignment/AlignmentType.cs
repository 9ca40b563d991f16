/*
 * Lists four alignment kinds, two left and two right variants.
 */
namespace Format.Engine.Formatting.Alignment
{
    internal enum AlignmentType
    {
        LeftAligned,
        RightAligned,
        LeftAlignedToEnd,
        RightAlignedToStart
    }
}
