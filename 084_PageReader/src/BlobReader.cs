namespace ZalriLio.SqlPrompt.PageReader {
using System;
using System.Data.SqlClient;

/// <summary>
/// Wrapper class for Text, Off-page and inrow log data blobs within a data page
/// </summary>
sealed class BlobReader : PageReaderBase
{
    private int[] slotOffsets;
    private readonly byte[] data;
    private readonly SqlConnection connection;

    public BlobReader(SqlConnection conn, byte[] bytes)
    {
        ParseHeader(bytes);
        connection = conn;
        data = bytes;

        GenerateSlotLookup();
    }

    /// <summary>
    /// Fills slotOffsets with the page byte offsets of each slot
    /// </summary>
    private void GenerateSlotLookup()
    {
        var pageBytes = data;
        var count = Header.m_slotCnt;
        slotOffsets = new int[count];
        // The slot array grows backwards from the last two bytes of the page, so slot i sits at
        // Length - 2 - 2*i.
        int startByte = pageBytes.Length - 2;
        for (int i = 0; i < count; i++)
        { // get 2-byte little-endian values containing the byte offset of each slot
            int slotDataOffset = BitConverter.ToUInt16(pageBytes, startByte - i * 2);
            slotOffsets[i] = slotDataOffset;
        }
    }

    /// <summary>
    /// Given a preparsed slotID, extract the blob data bytes within it, traversing
    /// the text tree if necessary
    /// </summary>
    public byte[] ReadBlob(int slotId)
    {
        var pageBytes = data;
        // slotId is not range-checked; a value of m_slotCnt or more throws
        // IndexOutOfRangeException.
        int dataOffset = slotOffsets[slotId];
        var header = new BlobHeader(pageBytes, dataOffset);
        switch (header.Type)
        {
            case 0:
                // Type 0 holds a small blob inline, with its length at +14 and the bytes starting
                // at +20.
                ushort blobLen = BitConverter.ToUInt16(pageBytes, dataOffset + 14);
                int startByte = dataOffset + 20;
                var bytes = new byte[blobLen];
                System.Buffer.BlockCopy(pageBytes, startByte, bytes, 0, blobLen); // copy bytes to new array as returned by SqlCommand.
                return bytes;
            case 2: // TextPointer
            case 4: // Huge Binary
            case 5: // Overflow record
                ushort numberOfPointers = BitConverter.ToUInt16(pageBytes, dataOffset + 16);
                var pageIds = new RowId[numberOfPointers];
                for (int j = 0; j < numberOfPointers; j++)
                    pageIds[j] = new RowId(pageBytes, dataOffset + (header.Type == 2 ? 20 : 24) + (header.Type == 2 ? 16 : 12) * j + (header.Type == 2 ? 8 : 4));
                // Each pointer costs another page fetch, and the parts are concatenated in pointer
                // order.
                return SqlPageReader.ReadBlobChain(connection, pageIds);
            case 3: // Text data
                int dataStart = dataOffset + 14;
                // Size counts the 14-byte node header, so the payload is Size - 14 bytes. A Size
                // below 14 makes the array length negative and throws.
                int dataLen = (header.Size - 14);
                var textNodeData = new byte[dataLen];
                System.Buffer.BlockCopy(pageBytes, dataStart, textNodeData, 0, dataLen);
                return textNodeData;
            case 8: // TYPE_ROOT
                // A root node contributes no bytes of its own to the chain.
                return new byte[0];
            default:
                throw new PageReadException(string.Format("Unexpected BLOB node type: {0}", header.Type));
        }
    }

    internal struct BlobHeader
    {
        public readonly int Kind;
        public readonly int Flags;
        public readonly int Size;
        public readonly ulong Address;
        public readonly int Type;
        public BlobHeader(byte[] pageBytes, int dataOffset)
        {
            Kind = pageBytes[dataOffset];
            Flags = pageBytes[dataOffset + 1];
            Size = BitConverter.ToUInt16(pageBytes, dataOffset + 2);
            Address = BitConverter.ToUInt64(pageBytes, dataOffset + 4);
            Type = BitConverter.ToUInt16(pageBytes, dataOffset + 12);
        }
    }
}
}
