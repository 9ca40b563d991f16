using System;
using ZalriLio.Memory.Engine;

public partial class KernelMemoryAccessor
{
    /// <summary>
    /// Walks the attached process's page tables, one page-table page at a time through the page
    /// fetcher, and fills the map with one region per run of pages that share their access. A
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
        region.Set_ContentType ( (int) ContentKind.NativeContent );
        list.Add ( region );
        return region;
    }
}
