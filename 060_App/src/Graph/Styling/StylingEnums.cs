/*
 * Two sbyte-backed enums numbered from zero: four quadrants and three axis kinds.
 */
namespace Graph.Styling
{
    internal enum Quadrant : sbyte
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
    }

    internal enum AxisKind : sbyte
    {
        Row = 0,
        Column = 1,
        Depth = 2,
    }
}
