/*
 * Record sizes stored as ushort: 2, 3, 8 and 16 (0x10).
 */
namespace Serialization
{
    internal enum RecordSize : ushort
    {
        Two = 2,
        Three = 3,
        Eight = 8,
        Sixteen = 0x10
    }
}
