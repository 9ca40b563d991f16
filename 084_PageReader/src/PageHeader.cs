namespace ZalriLio.SqlPrompt.PageReader {
using System;
using System.Collections.Generic;
using ColumnInfo = SqlPageReader.ColumnInfo;

/// <summary>
/// The header fields that PageReaderBase.ReadHeader fills from the first 96 bytes of a page
/// </summary>
internal sealed class PageHeader
{
    internal PageId pgid;
    internal PageId objid;
    internal PageId indid;
    internal uint lsn;
    internal byte m_level;
    internal byte m_slotCntByte;
    internal ushort m_type;
    internal byte flagBits;
    internal ushort m_freeData;
    internal ushort m_slotCnt;
    internal ushort m_idxId;
    internal ushort m_slotCntX;
}

/// <summary>
/// An allocation unit id, read from sys.system_internals_allocation_units or built from a page header
/// </summary>
internal struct AllocationUnitRef
{
    public readonly ulong Id;

    public AllocationUnitRef(ulong id)
    {
        Id = id;
    }

    /// <summary>
    /// The header's 2-byte value at offset 6 and 4-byte value at offset 24 give the id as
    /// (first &lt;&lt; 48) | (second &lt;&lt; 16).
    /// </summary>
    public AllocationUnitRef(ushort type, uint lsn)
    {
        Id = ((ulong)type << 48) | ((ulong)lsn << 16);
    }
}

/// <summary>
/// The bytes of one column of a row, as read from a page, and the column they belong to
/// </summary>
internal sealed class ColumnValue
{
    private readonly byte[] data;
    private readonly ColumnInfo column;

    public ColumnValue(byte[] data, ColumnInfo column, bool isVariable)
    {
        this.data = data;
        this.column = column;
    }

    public byte[] GetData()
    {
        return data;
    }

    /// <summary>
    /// Integer types compare by value, anything else byte by byte and then by length. A NULL
    /// (null) sorts first, as in an index. Returns -1, 0 or 1.
    /// </summary>
    public int CompareTo(ColumnValue other)
    {
        if (other == null)
            return 1;
        switch (column.TypeId)
        {
            case 48: // tinyint
                return Math.Sign(data[0].CompareTo(other.data[0]));
            case 52: // smallint
                return Math.Sign(BitConverter.ToInt16(data, 0).CompareTo(BitConverter.ToInt16(other.data, 0)));
            case 56: // int
                return Math.Sign(BitConverter.ToInt32(data, 0).CompareTo(BitConverter.ToInt32(other.data, 0)));
            case 127: // bigint
                return Math.Sign(BitConverter.ToInt64(data, 0).CompareTo(BitConverter.ToInt64(other.data, 0)));
        }
        int length = Math.Min(data.Length, other.data.Length);
        for (int i = 0; i < length; i++)
        {
            if (data[i] != other.data[i])
                return data[i] < other.data[i] ? -1 : 1;
        }
        return Math.Sign(data.Length - other.data.Length);
    }
}

/// <summary>
/// A page of a B-tree that can be searched for the row holding a key
/// </summary>
abstract class IndexPage : PageReaderBase
{
    /// <summary>
    /// The bytes of the row whose key columns match matchingValues, or null when there is none
    /// </summary>
    public abstract byte[] FindIndexKey(IList<ColumnInfo> columnsToMatch, IList<ColumnValue> matchingValues);
}
}
