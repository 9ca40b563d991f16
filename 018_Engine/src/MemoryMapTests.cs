/*
 * Prints the local memory configuration read from SystemMemoryInfo. It then finds a process whose
 * name contains "explorer", attaches a KernelMemoryAccessor to it, maps its user address space
 * into a fresh region list, and prints that list if the list supports dumping. Because detaching
 * happens in a finally block, the driver is released before any output from the mapping is
 * printed.
 */
using ZalriLio.Memory.Engine;
#region Using Directives (2)

using System;

using NUnit.Framework;

#endregion Using Directives

[TestFixture]
public class MemoryMapTests
{
    #region External: Methods (1)

    [Test ( Description = "Dump memory configuration" )]
    [Category ( "Standard" )]
    public void DumpMemoryConfiguration ( )
    {
        Console.WriteLine ( "Memory configuration of the local machine:" );

        if ( m_Win32MemoryConfiguration.Is64Bit )
        {
            Console.WriteLine ( "    64-bit architecture" );
        }
        else
        {
            Console.WriteLine ( "    32-bit architecture" );
        }
        if ( m_Win32MemoryConfiguration.IsMultiprocessor )
        {
            Console.WriteLine ( "    Multiprocessor" );
        }
        else
        {
            Console.WriteLine ( "    Uniprocessor" );
        }
        if ( m_Win32MemoryConfiguration.IsPaeMode )
        {
            Console.WriteLine ( "    PAE is enabled: X86 PDPT physical page bits are 3:5" );
        }
        Console.WriteLine ( "    Number of processors: {0}", m_Win32MemoryConfiguration.NumberOfProcessors );
        Console.WriteLine ( "    Page size: {0}", m_Win32MemoryConfiguration.PageSize );
        // Both bounds are printed through MemoryAddress.ToString.
        Console.WriteLine ( "    User address space: {0} - {1}", m_Win32MemoryConfiguration.UserAddressSpaceLowerBound.ToString (), m_Win32MemoryConfiguration.UserAddressSpaceUpperBound.ToString () );
        Console.WriteLine ( "Done." );
    }
    #endregion External: Methods

    #region Internal: Methods (1)

    [Test ( Description = "Map Explorer process virtual address space" )]
    [Category ( "Standard" )]
    public void MapExplorerAddressSpace ( )
    {
        IIdentifiedItem matchingProc = null;

        // ToLower makes the match case-insensitive. The first matching process ends the search.
        foreach ( IIdentifiedItem process in m_WinNTAPIProvider )
        {
            if ( process.Name.ToLower ().IndexOf ( "explorer" ) != -1 )
            {
                // Found Explorer.exe
                matchingProc = process;
                break;
            }
        }
        Assert.IsNotNull ( matchingProc, "Could not identify 'Explorer.exe' in the list of running processes" );

        // The accessor passes this to its KernelProcessAccessor, which loads the driver and opens
        // the process device.
        bool retCode = m_Win32MemoryProvider.Attach ( matchingProc.ID );
        Assert.IsTrue ( retCode, "Attached to 'Explorer.exe' failed" );

        // The test creates and owns this list, so the only regions in it come from this mapping
        // call.
        IMemoryRegionCollection memoryRegionList = new MemoryRegionList ();
        try
        {
            retCode = m_Win32MemoryProvider.MapUserAddressSpace ( memoryRegionList );
            Assert.IsTrue ( retCode, "Failed to map user adress space" );
        }
        finally
        {
            // Detaching before the dump means only the collected list is printed. This line runs
            // even when the mapping assertion fails.
            m_Win32MemoryProvider.Detach ();
        }

        // When MemoryRegionList does not implement IDumpable, the dump is skipped without any
        // output or failure.
        if ( memoryRegionList is IDumpable )
        {
            Console.Write ( ( (IDumpable) memoryRegionList ).Dump () );
        }
    }
    #endregion Internal: Methods

    #region Bootstrap and Tear Down (1)

    [OneTimeSetUp]
    public void SetUp ( )
    {
    }
    #endregion Bootstrap and Tear Down

    #region Properties (3)

    /// <summary>
    /// NUnit creates these fields when it constructs the fixture. Creating the accessor also builds
    /// a DriverServiceInstaller, which throws if the driver image is missing.
    /// </summary>
    private KernelMemoryAccessor m_Win32MemoryProvider = new KernelMemoryAccessor ();
    private SystemMemoryInfo m_Win32MemoryConfiguration = new SystemMemoryInfo ();
    private IProcessList m_WinNTAPIProvider = new ProcessList ();

    #endregion Properties
}
