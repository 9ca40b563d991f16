namespace ZalriLio.SqlPrompt.PageReader {
using System;

/// <summary>
/// Abstract class to detect the type of any given database page and parse the 
/// data-page header
/// </summary>
abstract class PageReaderBase
{
    /// <summary>
    /// Filled by ParseHeader; subclasses read slot counts, level and type from it after
    /// construction.
    /// </summary>
    protected PageHeader Header;
    protected AllocationUnitRef AllocationUnit;
    /// <summary>
    /// Parses page metadata that is common to all page types (see msdn)
    /// </summary>
    internal virtual void ParseHeader(byte[] bytes)
    {
        // Must run before any slot offsets are read, since they depend on the slot count in the
        // header.
        Header = ReadHeader(bytes, out AllocationUnit);
    }
    public static PageHeader ReadHeader(byte[] pageBytes)
    {
        AllocationUnitRef dummy;
        return ReadHeader(pageBytes, out dummy);
    }
    /// <summary>
    /// Parses page metadata that is common to all page types (see msdn)
    /// </summary>
    public static PageHeader ReadHeader(byte[] pageBytes, out AllocationUnitRef allocUnitID)
    {
        PageHeader ph;
        // http://msdn.microsoft.com/en-us/library/ms191164.aspx
        ph = new PageHeader();
        ph.pgid = new PageId(pageBytes, 32);
        ph.objid = new PageId(pageBytes, 16);
        ph.indid = new PageId(pageBytes, 8);
        ph.lsn = BitConverter.ToUInt32(pageBytes, 24);
        ph.m_level = pageBytes[1];
        ph.m_slotCntByte = pageBytes[3];
        ph.m_type = BitConverter.ToUInt16(pageBytes, 6);
        ph.flagBits = pageBytes[2];
        ph.m_freeData = BitConverter.ToUInt16(pageBytes, 4);
        // A type byte of 255 is treated as type 1, so later checks such as HasSingleSlot see it as
        // a data page.
        if (ph.m_type == 255)
        {
            ph.m_type = 1;
        }
        ph.m_slotCnt = BitConverter.ToUInt16(pageBytes, 22);
        ph.m_idxId = BitConverter.ToUInt16(pageBytes, 14);
        ph.m_slotCntX = BitConverter.ToUInt16(pageBytes, 30);
        // Built from the header's type and lsn fields; callers that know the real allocation unit
        // overwrite it.
        allocUnitID = new AllocationUnitRef(ph.m_type, ph.lsn);
        return ph;
    }
}
}
