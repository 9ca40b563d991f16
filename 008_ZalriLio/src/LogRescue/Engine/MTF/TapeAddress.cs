/*
 * Pairs a 16-bit size with a 16-bit offset and prints them as TapeAddress(size,offset).
 */
namespace ZalriLio.LogRescue.Engine.MTF;

internal struct TapeAddress
{
    internal ushort Size;
    internal ushort Offset;

    private TapeAddress(ushort size, ushort offset)
    {
        Size = size;
        Offset = offset;
    }

    public override string ToString()
    {
        return $"TapeAddress({Size},{Offset})";
    }
}
