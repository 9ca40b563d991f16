/*
 * Derives the page-table entry size from the memory configuration: eight bytes under PAE or on
 * 64-bit systems, and four bytes otherwise. From that size it gives the number of entries per page
 * and the 32-bit and 64-bit flags that PageEntryCollection uses to choose its entry type. Every
 * value is recomputed on each read, so it follows the configuration object it was given.
 */
using ZalriLio.Memory.Engine;
using System.Runtime.InteropServices;

/// <summary>
/// Describes the size and count of page table entries for the current memory configuration.
/// </summary>
public class PagingLayout : IPageTableLayout
{
    public PagingLayout ( IMemoryConfiguration memoryConfiguration )
    {
        m_MemoryConfig = memoryConfiguration;
    }


    public int EntriesPerPage
    {
        get
        {
            // With 4096-byte pages this is 4096 / 8 = 512 entries under PAE, or 4096 / 4 = 1024
            // without it.
            return m_MemoryConfig.PageSize / EntrySize;
        }
    }


    public int EntrySize
    {
        get
        {
            if ( m_MemoryConfig.IsPaeMode || m_MemoryConfig.Is64Bit )
            {
                return Marshal.SizeOf ( typeof ( long ) );
            }
            else
            {
                return Marshal.SizeOf ( typeof ( int ) );
            }
        }
    }


    public bool Is32BitEntries
    {
        get
        {
            return EntrySize == Marshal.SizeOf ( typeof ( int ) );
        }
    }


    public bool Is64BitEntries
    {
        get
        {
            return EntrySize == Marshal.SizeOf ( typeof ( long ) );
        }
    }

    private IMemoryConfiguration m_MemoryConfig;
}
