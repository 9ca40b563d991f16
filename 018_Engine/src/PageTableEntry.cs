/*
 * Decodes one 32-bit entry held in m_Value into flags, a page state and a physical address.
 * PaePageEntry derives from this class and overrides IsExecutable and PhysicalAddress. State tests
 * the valid bit first. When that bit is clear, it reads the remaining bits as zero, page-file,
 * transition or prototype formats. IsWriteable reads a different bit depending on whether the
 * configuration reports a multiprocessor system.
 */
using ZalriLio.Memory.Engine;
using System;

/// <summary>
/// A 32-bit page table entry.
/// </summary>
public partial class PageTableEntry : IPageEntry, IPageTableEntry, IDumpable
{
    #region External: Properties (14)

    public bool IsValid
    {
        get
        {
            return ( m_Value & 0x1 ) != 0;
        }
    }


    public PageState State
    {
        get
        {
            // Order matters here. The other formats are considered only when bit 0 is clear.
            if ( IsValid )
            {
                return PageState.Valid;
            }
            else if ( IsEmpty )
            {
                // Empty must come before demand-zero, because a value of zero also satisfies the
                // demand-zero test.
                return PageState.Empty;
            }
            else if ( IsDemandZero )
            {
                // For example, 0x00000002 has bits 10 and 11 clear and PageFileLow equal to 1, so
                // it is PagedOut rather than DemandZero.
                return PageState.DemandZero;
            }
            else if ( IsInPageFile )
            {
                return PageState.PagedOut;
            }
            else if ( IsTransition )
            {
                // Transition (bit 11) is tested before prototype (bit 10), so an entry with both
                // bits set reads as Transition. IsLarge and IsDirty read these same two bits.
                return PageState.Transition;
            }
            else if ( IsPrototype )
            {
                return PageState.Prototype;
            }
            else
            {
                return PageState.Unknown;
            }
        }
    }


    public virtual bool IsExecutable
    {
        get
        {
            return true;
        }
    }


    public bool IsWriteable
    {
        get
        {
            if ( memoryConfig.IsMultiprocessor )
            {
                // Reads bit 15 on multiprocessor configurations and bit 5 otherwise.
                return ( m_Value & 0x8000 ) != 0;
            }
            else
            {
                return ( m_Value & 0x20 ) != 0;
            }
        }
    }


    public bool IsUser
    {
        get
        {
            // IsUser and IsKernel read bit 6 with opposite meanings, so exactly one of them is
            // true for any value.
            return ( m_Value & 0x40 ) == 0;
        }
    }


    public bool IsKernel
    {
        get
        {
            return ( m_Value & 0x40 ) != 0;
        }
    }


    public bool IsWriteThrough
    {
        get
        {
            return ( m_Value & 0x80 ) != 0;
        }
    }


    public bool IsCacheDisabled
    {
        get
        {
            return ( m_Value & 0x100 ) != 0;
        }
    }


    public bool IsLarge
    {
        get
        {
            return ( m_Value & 0x800 ) != 0;
        }
    }


    public bool IsDirty
    {
        get
        {
            return ( m_Value & 0x400 ) != 0;
        }
    }


    public bool IsAccessed
    {
        get
        {
            return ( m_Value & 0x200 ) != 0;
        }
    }


    public bool IsGlobal
    {
        get
        {
            return ( m_Value & 0x1000 ) != 0;
        }
    }


    public virtual AddressValue PhysicalAddress
    {
        get
        {
            // Frame from bits 12-31 times page size. For example, 0x12340000 gives frame 0x12340,
            // which is 0x12340000 with 4096-byte pages.
            UInt32 frame = ( m_Value & 0xFFFFF000 ) >> 12;
            return new AddressValue ( frame * memoryConfig.PageSize );
        }
    }


    public MemoryAddress VirtualAddress
    {
        get
        {
            return m_VirtualAddress;
        }
    }
    #endregion External: Properties

    #region Internal: Properties (9)

    private bool IsPageFileFormat
    {
        get
        {
            // Page-file format means that bits 10 and 11 are both clear.
            return ( m_Value & 0xC00 ) == 0;
        }
    }


    private bool IsDemandZero
    {
        get
        {
            return IsPageFileFormat && PageFileHigh == 0 && PageFileLow == 0;
        }
    }


    private bool IsInPageFile
    {
        get
        {
            return IsPageFileFormat && ( PageFileHigh != 0 || PageFileLow != 0 );
        }
    }


    private bool IsTransition
    {
        get
        {
            return ( m_Value & 0x800 ) != 0;
        }
    }


    private bool IsPrototype
    {
        get
        {
            return ( m_Value & 0x400 ) != 0;
        }
    }


    private bool IsEmpty
    {
        get
        {
            return m_Value == 0;
        }
    }


    private UInt32 PageFileHigh
    {
        get
        {
            // Bits 12 to 31, the same bits that hold the frame of a valid entry.
            return ( m_Value & 0xFFFFF000 ) >> 12;
        }
    }


    private UInt32 PageFileLow
    {
        get
        {
            // Bits 1 to 4, a value from 0 to 15.
            return ( m_Value & 0x1E ) >> 1;
        }
    }


    private UInt32 Protection
    {
        get
        {
            return ( m_Value & 0x3E0 ) >> 5;
        }
    }
    #endregion Internal: Properties

    #region Fields (3)

    private UInt32 m_Value;
    private MemoryAddress m_VirtualAddress;
    /// <summary>
    /// Supplies the page size and the multiprocessor flag to the properties above.
    /// </summary>
    protected IMemoryConfiguration memoryConfig;

    #endregion Fields
}
