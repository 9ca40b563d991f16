using System;

/// <summary>
/// A (page number, file id) tuple
/// </summary>
internal struct PageId
{
    private readonly uint pageID;
    private readonly ushort fileID;

    public PageId(byte[] bytes, int offset)
    {
        // The layout is a 4-byte page number followed by a 2-byte file id, both little-endian.
        pageID = BitConverter.ToUInt32(bytes, offset);
        fileID = BitConverter.ToUInt16(bytes, offset + 4);
    }

    public PageId(uint pageID, ushort fileID)
    {
        this.pageID = pageID;
        this.fileID = fileID;
    }

    /// <summary>
    /// Getter for this instance's <see cref="pageID"/>
    /// </summary>
    public uint PageNumber { get { return this.pageID; } }

    /// <summary>
    /// Getter for this instance's <see cref="fileID"/> 
    /// </summary>
    public ushort FileId { get { return this.fileID; } }

    /// <summary>
    /// Strict equality comparison between <see cref="PageId"/>s
    /// </summary>
    public override bool Equals(object obj)
    {
        // The cast throws InvalidCastException for a non-PageId and NullReferenceException for
        // null.
        PageId id = (PageId)obj;
        return id.fileID == fileID && id.pageID == pageID;
    }

    public override int GetHashCode()
    {
        // Only consistent with Equals; Math.Pow overflows for large file ids, and the int cast
        // then gives an unspecified value.
        return ((int)Math.Pow(13, fileID)) ^ ((int)((pageID - 1) * pageID));
    }

    public static bool operator ==(PageId id1, PageId id2)
    {
        return id1.Equals(id2);
    }

    public static bool operator !=(PageId id1, PageId id2)
    {
        return !id1.Equals(id2);
    }

    /// <summary>
    /// Wrapper on a null <see cref="PageId"/> (0x00000000, 0)
    /// </summary>
    public static readonly PageId Zero = new PageId(0, 0);
}
