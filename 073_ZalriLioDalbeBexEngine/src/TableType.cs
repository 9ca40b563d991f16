/*
 * Byte-sized table kind: Normal (0) or FileTable (1).
 */
namespace ZalriLio.DalbeBex.Engine
{
    internal enum TableType : byte
    {
        Normal,
        FileTable
    }
}
