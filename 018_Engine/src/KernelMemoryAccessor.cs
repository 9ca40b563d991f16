/*
 * Describes the 32-bit page table and page directory windows of the current system, reading from
 * its memory configuration. It forwards attach and detach to a KernelProcessAccessor, which reads
 * pages through the driver. On 64-bit systems PageDirectoryBase, PageTableBase and PageTableSize
 * throw DriverStateException. The two base properties also throw it for page sizes other than
 * 4096. The table and directory sizes are larger when PAE is on. Disposing this object disposes
 * the page fetcher.
 */
using ZalriLio.Memory.Engine;
using System;

public partial class KernelMemoryAccessor : IUserAddressSpaceMapper, IDebugTarget, IDisposable
{
    #region External: Constructors (1)

    public KernelMemoryAccessor ( )
    {
        // The layout reads m_MemoryConfig. Field initializers have already set it by the time the
        // constructor body runs.
        m_PageTableLayout = new PagingLayout ( m_MemoryConfig );
    }
    #endregion External: Constructors

    #region External: Methods (3)

    public void Dispose ( )
    {
        Dispose ( true );
        GC.SuppressFinalize ( this );
    }


    public bool Attach ( int processID )
    {
        return ( (IDebugTarget) m_PageFetcher ).Attach ( processID );
    }


    public void Detach ( )
    {
        ( (IDebugTarget) m_PageFetcher ).Detach ();
    }
    #endregion External: Methods

    #region External: Properties (7)

    public bool IsAttached
    {
        get
        {
            return ( (IDebugTarget) m_PageFetcher ).IsAttached;
        }
    }


    public MemoryAddress PageDirectoryBase
    {
        get
        {
            if ( m_MemoryConfig.Is64Bit )
            {
                throw new DriverStateException ();
            }
            if ( m_MemoryConfig.PageSize != 4096 )
            {
                throw new DriverStateException ();
            }
            if ( m_MemoryConfig.IsPaeMode )
            {
                // Under PAE the directory window starts 0x300000 above its non-PAE start.
                return MemoryAddress.FromUInt32 ( 0xC0600000 );
            }
            else
            {
                return MemoryAddress.FromUInt32 ( 0xC0300000 );
            }
        }
    }


    public MemoryAddress PageTableBase
    {
        get
        {
            if ( m_MemoryConfig.Is64Bit )
            {
                throw new DriverStateException ();
            }
            if ( m_MemoryConfig.PageSize != 4096 )
            {
                throw new DriverStateException ();
            }
            return MemoryAddress.FromUInt32 ( 0xC0000000 );
        }
    }


    public int PageTableSize
    {
        get
        {
            if ( m_MemoryConfig.Is64Bit )
            {
                throw new DriverStateException ();
            }
            if ( m_MemoryConfig.IsPaeMode )
            {
                return 0x800000;
            }
            else
            {
                return 0x400000;
            }
        }
    }


    public int PageTableCount
    {
        get
        {
            // Rounds up. With 4096-byte pages this gives 0x400000 / 0x1000 = 1024 pages, or 2048
            // under PAE. Because it reads PageTableSize, it throws on 64-bit systems just as that
            // property does.
            int count = PageTableSize / m_MemoryConfig.PageSize;
            if ( PageTableSize % m_MemoryConfig.PageSize != 0 )
            {
                count++;
            }
            return count;
        }
    }


    public int PageDirectorySize
    {
        get
        {
            if ( m_MemoryConfig.IsPaeMode )
            {
                return 0x4000;
            }
            else
            {
                return 0x1000;
            }
        }
    }


    public int PageDirectoryCount
    {
        get
        {
            // With 4096-byte pages the directory spans one page, or four under PAE. An 8192-byte
            // page gives 0x1000 / 0x2000 = 0 with a remainder, so the result is rounded up to 1.
            int count = PageDirectorySize / m_MemoryConfig.PageSize;
            if ( PageDirectorySize % m_MemoryConfig.PageSize != 0 )
            {
                count++;
            }
            return count;
        }
    }
    #endregion External: Properties

    #region Internal: Methods (1)

    private void Dispose ( bool disposing )
    {
        if ( !disposed )
        {
            if ( disposing )
            {
                // Only the fetcher is disposed. Its Dispose closes the device handle and disposes
                // the driver service.
                m_PageFetcher.Dispose ();
            }
            disposed = true;
        }
    }
    #endregion Internal: Methods

    #region Internal: Properties (4)

    private IPageTableLayout m_PageTableLayout;
    private IMemoryConfiguration m_MemoryConfig = new SystemMemoryInfo ();
    /// <summary>
    /// Attach, Detach and IsAttached all go to this fetcher, so this class keeps no attach state of
    /// its own.
    /// </summary>
    private IPageFetcher m_PageFetcher = new KernelProcessAccessor ();
    private bool disposed = false;

    #endregion Internal: Properties
}
