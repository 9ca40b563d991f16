/*
 * Byte-sized marker values: Zero, and SixtyNine, which is 0x45.
 */
namespace Traversal
{
    internal enum MarkerKind : byte
    {
        Zero,
        SixtyNine = 0x45
    }
}
