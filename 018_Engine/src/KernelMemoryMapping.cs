using System;
using ZalriLio.Memory.Engine;

public partial class KernelMemoryAccessor
{
    /// <summary>
    /// Walks the attached process's page tables, one page-table page at a time through the page
    /// fetcher (x64: level by level), and fills the map with one region per run of pages that share their access. A
    /// page-table page the fetcher cannot read leaves its whole span as one reserved region.
    /// </summary>
    public bool MapUserAddressSpace ( IMemoryRegionCollection map )
    {
        if ( !IsAttached )
        {
            return false;
        }

        IMemoryRegionList list = (IMemoryRegionList) map;
        list.Clear ();

        MemoryAddress lower = m_MemoryConfig.UserAddressSpaceLowerBound;
        MemoryAddress upper = m_MemoryConfig.UserAddressSpaceUpperBound;
        long pageSize = m_MemoryConfig.PageSize;
        if ( m_MemoryConfig.IsX64 )
        {
            MapX64Table ( list, null, 0, 0, lower, upper, pageSize );
            return true;
        }
        long span = m_PageTableLayout.EntriesPerPage * pageSize;
        long firstTable = (long) ( MemoryAddress.ToUInt64 ( lower ) / (ulong) span );
        long lastTable = (long) ( MemoryAddress.ToUInt64 ( upper ) / (ulong) span );

        MemoryRegion current = null;
        using ( PageBuffer page = new PageBuffer () )
        {
            for ( long table = firstTable; table <= lastTable && table < PageTableCount; table++ )
            {
                MemoryAddress tableAddress = PageTableBase.Offset ( table * pageSize );
                MemoryAddress spanAddress = MemoryAddress.FromInt64 ( table * span );

                if ( !m_PageFetcher.FetchPage ( tableAddress, (int) pageSize, page ) )
                {
                    current = AddPages ( list, current, Higher ( spanAddress, lower ), Lower ( spanAddress.Offset ( span - 1 ), upper ), false, false, false );
                    continue;
                }

                PageEntryView view = new PageEntryView ( page, spanAddress, m_MemoryConfig );
                foreach ( IPageEntry entry in view.Entries )
                {
                    MemoryAddress address = entry.VirtualAddress;
                    if ( MemoryAddress.IsLessThan ( address, lower ) || MemoryAddress.IsGreaterThan ( address, upper ) )
                    {
                        continue;
                    }
                    IPageTableEntry bits = entry as IPageTableEntry;
                    bool valid = entry.IsValid;
                    bool writeable = valid && bits != null && bits.IsWriteable;
                    bool executable = valid && bits != null && bits.IsExecutable;
                    current = AddPages ( list, current, address, address.Offset ( pageSize - 1 ), valid, writeable, executable );
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The x64 page tables as a 64-bit process sees them through their self-map: the table page of
    /// each level (top level first), and the span one entry of that level covers.
    /// </summary>
    private static readonly ulong [ ] X64TableBases = { 0xFFFFF6FB7DBED000UL, 0xFFFFF6FB7DA00000UL, 0xFFFFF6FB40000000UL, 0xFFFFF68000000000UL };
    private static readonly int [ ] X64EntryShifts = { 39, 30, 21, 12 };

    /// <summary>
    /// Reads the table of the given level that covers spanStart and walks down only through the
    /// entries that are present, so the unused part of the 64-bit space costs no reads. A span
    /// whose entry is absent, or whose table cannot be read, is one reserved region.
    /// </summary>
    private MemoryRegion MapX64Table ( IMemoryRegionList list, MemoryRegion current, int level, ulong spanStart, MemoryAddress lower, MemoryAddress upper, long pageSize )
    {
        int shift = X64EntryShifts [ level ];
        ulong entrySpan = 1UL << shift;
        int entries = m_PageTableLayout.EntriesPerPage;
        ulong tableAddress = X64TableBases [ level ] + ( spanStart >> ( shift + 9 ) ) * (ulong) pageSize;
        using ( PageBuffer page = new PageBuffer () )
        {
            bool read = m_PageFetcher.FetchPage ( MemoryAddress.FromUInt64 ( tableAddress ), (int) pageSize, page );
            for ( int i = 0; i < entries; i++ )
            {
                MemoryAddress first = MemoryAddress.FromUInt64 ( spanStart + (ulong) i * entrySpan );
                MemoryAddress last = first.Offset ( (long) entrySpan - 1 );
                if ( MemoryAddress.IsLessThan ( last, lower ) || MemoryAddress.IsGreaterThan ( first, upper ) )
                {
                    continue;
                }
                ulong value = read ? page.GetQword ( i ) : 0;
                bool valid = read && new X64PageEntry ( value ).IsValid;
                if ( valid && level < X64TableBases.Length - 1 )
                {
                    current = MapX64Table ( list, current, level + 1, MemoryAddress.ToUInt64 ( first ), lower, upper, pageSize );
                    continue;
                }
                // Bit 1 allows writes; bit 63 (no-execute) forbids running code.
                current = AddPages ( list, current, Higher ( first, lower ), Lower ( last, upper ), valid, valid && ( value & 0x2 ) != 0, valid && ( value >> 63 ) == 0 );
            }
        }
        return current;
    }

    private static MemoryAddress Higher ( MemoryAddress left, MemoryAddress right )
    {
        return MemoryAddress.IsGreaterThan ( left, right ) ? left : right;
    }


    private static MemoryAddress Lower ( MemoryAddress left, MemoryAddress right )
    {
        return MemoryAddress.IsLessThan ( left, right ) ? left : right;
    }

    /// <summary>
    /// Extends the current region when the pages follow on with the same access; otherwise starts
    /// a new region. The range is inclusive at both ends.
    /// </summary>
    private static MemoryRegion AddPages ( IMemoryRegionList list, MemoryRegion current, MemoryAddress first, MemoryAddress last, bool readable, bool writeable, bool executable )
    {
        long extent = MemoryAddress.Difference ( last, first ) + 1;
        if ( current != null
            && MemoryAddress.IsEqual ( current.BaseAddress.Offset ( current.Extent ), first )
            && current.IsReadable == readable && current.IsWriteable == writeable && current.IsExecutable == executable )
        {
            current.Set_Extent ( current.Extent + extent );
            return current;
        }

        MemoryRegion region = new MemoryRegion ();
        region.Set_BaseAddress ( first );
        region.Set_Extent ( extent );
        region.Set_IsReadable ( readable );
        region.Set_IsWriteable ( writeable );
        region.Set_IsExecutable ( executable );
        region.Set_ContentType ( (int) ( readable ? ContentKind.Unknown : ContentKind.NativeContent ) );
        list.Add ( region );
        return region;
    }
}
