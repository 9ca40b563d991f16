/*
 * Exercises ProcessSession in three steps. First it lists running processes and checks that each
 * has a non-zero ID and a non-empty name. Next it attaches to and detaches from the first process
 * whose name contains "explorer". Finally it maps that process's memory and passes the user
 * address range to VerifyContiguous on the region list. Both attach tests assert that IsAttached
 * is false beforehand, so they rely on the shared session being detached when earlier tests end.
 * MapProcessMemoryTest detaches in a finally block.
 */
using ZalriLio.Memory.Engine;
#region Using Directives (2)

using System;

using NUnit.Framework;

#endregion Using Directives

[TestFixture]
public class MemoryProcessTests
{
    #region External: Methods (1)

    [Test ( Description = "Ensure we can get a list of running processes." )]
    [Category ( "Standard" )]
    public void ListRunningProcesses ( )
    {
        Console.WriteLine ( "Dumping list of running processes..." );

        int count = 0;
        // RunningProcesses is read fresh in each test. All tests in the fixture use the same
        // session field.
        foreach ( IIdentifiedItem process in m_Win32NtApiProvider.RunningProcesses )
        {
            // {0:X8} prints the ID as eight hexadecimal digits, so 1234 appears as 000004D2.
            Console.WriteLine ( "    ID: {0:X8}, Name: {1}", process.ID, process.Name );
            Assert.IsTrue ( process.ID != 0, "Running process ID should be non-zero" );
            Assert.IsTrue ( process.Name != null && process.Name.Length > 0, "Running process name cannot be null or empty string" );
            count++;
        }
        // Fails only when the enumeration yields nothing at all.
        Assert.IsTrue ( count > 0, "There must be at least one process running in the system" );

        Console.WriteLine ( "Done." );
    }
    #endregion External: Methods

    #region Internal: Methods (1)

    [Test ( Description = "Ensure we can attach to a running process." )]
    [Category ( "Standard" )]
    public void AttachToProcess ( )
    {
        IIdentifiedItem matchingProc = null;
        foreach ( IIdentifiedItem process in m_Win32NtApiProvider.RunningProcesses )
        {
            if ( process.Name.ToLower ().IndexOf ( "explorer" ) != -1 )
            {
                // Found Explorer.exe
                matchingProc = process;
                break;
            }
        }

        Assert.IsNotNull ( matchingProc, "Could not identify Explorer.exe in the list of running processes" );
        Assert.IsTrue ( matchingProc.ID != 0, "Could not get ID for Explorer.exe process" );
        // Fails if an earlier test left the session attached.
        Assert.IsFalse ( m_Win32NtApiProvider.IsAttached, "Provider must not be attached to any process prior to the test" );

        bool retCode = m_Win32NtApiProvider.Attach ( matchingProc.ID );
        Assert.IsTrue ( retCode, "Attach must succeed" );
        Assert.IsTrue ( m_Win32NtApiProvider.IsAttached, "Provider must attach to the process" );

        Console.WriteLine ( "Attached successfully" );

        // Reached only when every assertion above has passed.
        m_Win32NtApiProvider.Detach ();

        Console.WriteLine ( "Detached." );
    }
    #endregion Internal: Methods

    #region Bootstrap and Tear Down (1)

    [OneTimeSetUp]
    public void SetUp ( )
    {
    }
    #endregion Bootstrap and Tear Down

    #region Test Methods (1)

    [Test ( Description = "Ensure we can map process memory." )]
    [Category ( "Standard" )]
    public void MapProcessMemoryTest ( )
    {
        IIdentifiedItem matchingProc = null;

        foreach ( IIdentifiedItem process in m_Win32NtApiProvider.RunningProcesses )
        {
            if ( process.Name.ToLower ().IndexOf ( "explorer" ) != -1 )
            {
                // Found Explorer.exe
                matchingProc = process;
                break;
            }
        }

        Assert.IsNotNull ( matchingProc, "Could not identify Explorer.exe in the list of running processes" );
        Assert.IsTrue ( matchingProc.ID != 0, "Could not get ID for Explorer.exe process" );
        Assert.IsFalse ( m_Win32NtApiProvider.IsAttached, "Provider must not be attached to any process prior to the test" );

        bool retCode = m_Win32NtApiProvider.Attach ( matchingProc.ID );
        Assert.IsTrue ( retCode, "Attach must succeed" );
        Assert.IsTrue ( m_Win32NtApiProvider.IsAttached, "Provider must attach to the process" );

        try
        {
            Console.WriteLine ( "Attached successfully" );

            // VirtualMemory on the session maps the process that the session is attached to.
            retCode = m_Win32NtApiProvider.VirtualMemory.MapProcessMemory ();
            Assert.IsTrue ( retCode, "Failed to map user adress space of 'Explorer.exe'" );

            Console.WriteLine ( "Mapped 'Explorer.exe' virtual address space successfully." );

            // Passes the start and the extent of the user range, taken from the session's memory
            // configuration.
            m_Win32NtApiProvider.VirtualMemory.MemoryRegions.VerifyContiguous ( m_Win32NtApiProvider.MemoryConfiguration.UserAddressSpaceLowerBound, m_Win32NtApiProvider.MemoryConfiguration.UserAddressSpaceExtent );
        }
        finally
        {
            m_Win32NtApiProvider.Detach ();
        }

        Console.WriteLine ( "Detached." );
    }
    #endregion Test Methods

    #region Properties (1)

    /// <summary>
    /// One session serves every test in the fixture, so attach state carries over from one test to
    /// the next.
    /// </summary>
    private ProcessSession m_Win32NtApiProvider = new ProcessSession ();

    #endregion Properties
}
