/*
 * Presents one fetched page-table page as a sequence of entry objects, one per slot. The indexer
 * reads the raw slot as a 32-bit or 64-bit value, as decided by PagingLayout. It then picks the
 * entry type from the memory configuration: PageTableEntry for 4-byte entries, or, for 8-byte
 * entries, PaePageEntry under PAE, otherwise an IA-64 or x64 entry. Entries are rebuilt on every
 * access rather than cached. The enumerator walks indexes 0 to Count-1 through the indexer.
 */
using ZalriLio.Memory.Engine;
#region Using Directives (2)

using System;
using System.Collections;

#endregion Using Directives

public class PageEntryCollection : IPageEntryCollection, IEnumerable
{
    #region External: Methods (1)

    /// <summary>
    /// Returns an enumerator which will traverse the contents of this collections.
    /// </summary>
    public IEnumerator GetEnumerator ( )
    {
        // Each call returns a new enumerator that starts before the first slot.
        return new Enumerator ( this );
    }
    #endregion External: Methods

    #region External: Constructors (1)

    public PageEntryCollection ( IPageBuffer page, MemoryAddress targetAddress, IMemoryConfiguration memoryConfig )
    {
        m_MemoryConfig = memoryConfig;
        m_PageTableEntryInfo = new PagingLayout ( memoryConfig );
        m_Page = page;
        m_TargetAddress = targetAddress;
    }
    #endregion External: Constructors

    #region External: Properties (2)

    public int Count
    {
        get
        {
            // This is PageSize / EntrySize: 1024 slots for a 4096-byte page with 4-byte entries,
            // or 512 with 8-byte entries.
            return m_PageTableEntryInfo.EntriesPerPage;
        }
    }


    public IPageEntry this [ int index ]
    {
        get
        {
            // Each slot describes one page of virtual memory. For example, slot 3 of a table
            // covering 0x00400000 with 4096-byte pages describes 0x00403000.
            MemoryAddress addr = m_TargetAddress.Offset ( m_MemoryConfig.PageSize * index );

            // Is this 32-bit entry?
            if ( m_PageTableEntryInfo.Is32BitEntries )
            {
                return new PageTableEntry ( m_Page.GetDword ( index ), addr, m_MemoryConfig );
            }
            else if ( m_PageTableEntryInfo.Is64BitEntries )
            {
                // PAE is tested first, so a configuration that reports PAE together with IA64 or
                // x64 gets a PaePageEntry.
                if ( m_MemoryConfig.IsPaeMode )
                {
                    return new PaePageEntry ( m_Page.GetQword ( index ), addr, m_MemoryConfig );
                }
                else if ( m_MemoryConfig.IsIA64 )
                {
                    return new Ia64PageEntry ( m_Page.GetQword ( index ) );
                }
                else if ( m_MemoryConfig.IsX64 )
                {
                    // x64 does not have dedicated PAE flag.  PAE is always enabled in this mode.
                    return new X64PageEntry ( m_Page.GetQword ( index ) );
                }
                else
                {
                    // Reached for 8-byte entries when none of PAE, IA64 or x64 is reported.
                    throw new InvalidOperationException ();
                }
            }
            else
            {
                throw new InvalidOperationException ();
            }
        }
    }
    #endregion External: Properties

    #region Nested Types (1)

    /// <summary>
    /// An enumerator which will traverse the contents of this collection.
    /// </summary>
    private class Enumerator: IEnumerator
    {
        #region External: Methods (3)

        public object Current
        {
            get
            {
                // Throws both before the first MoveNext, when the position is -1, and after the
                // end.
                if ( m_Position < 0 || m_Position >= m_Collection.Count )
                {
                    throw new InvalidOperationException ();
                }
                // Every read builds a fresh entry object from the page.
                return m_Collection [ m_Position ];
            }
        }


        public bool MoveNext ( )
        {
            m_Position ++;
            // Repeated calls past the end keep increasing the position, and each one still returns
            // false.
            if ( m_Position >= m_Collection.Count )
            {
                return false;
            }
            return true;
        }


        public void Reset ( )
        {
            m_Position = -1;
        }
        #endregion External: Methods

        #region External: Constructors (1)

        public Enumerator ( IPageEntryCollection collection )
        {
            m_Collection = collection;
        }
        #endregion External: Constructors

        #region Internal: Properties (2)

        private IPageEntryCollection m_Collection;
        private int m_Position = -1;

        #endregion Internal: Properties
    }
    #endregion Nested Types

    #region Internal: Properties (4)

    private IMemoryConfiguration m_MemoryConfig;
    private IPageTableLayout m_PageTableEntryInfo;
    private IPageBuffer m_Page = null;
    private MemoryAddress m_TargetAddress;

    #endregion Internal: Properties
}
