/*
 * Finds the first running process whose name contains "explorer", compared in lower case. It then
 * checks that a KernelProcessAccessor can open that process through the driver, and detaches.
 */
using ZalriLio.Memory.Engine;
#region Using Directives (1)

using NUnit.Framework;

#endregion Using Directives

[TestFixture]
public class DriverStartTests
{
    #region Bootstrap and Tear Down (1)

    [OneTimeSetUp]
    public void SetUp ( )
    {
    }
    #endregion Bootstrap and Tear Down

    #region Test Methods (1)

    [Test ( Description = "Ensure we can start the driver." )]
    [Category ( "Standard" )]
    public void StartDriver ( )
    {
        IIdentifiedItem matchingProc = null;

        foreach ( IIdentifiedItem process in m_ProcessAccess )
        {
            // A substring match accepts any process name that contains the text. The first one
            // enumerated is used.
            if ( process.Name.ToLower ().IndexOf ( "explorer" ) != -1 )
            {
                // Found Explorer.exe
                matchingProc = process;
                break;
            }
        }
        Assert.IsNotNull ( matchingProc, "Could not identify 'Explorer.exe' in the list of running processes" );

        // Attach loads the driver service if needed and opens the per-process device. Any failure
        // comes back as false rather than as an exception.
        bool retCode = ( (IDebugTarget) m_ServiceConfiguration ).Attach ( matchingProc.ID );
        Assert.IsTrue ( retCode, "Attached to 'Explorer.exe' failed" );

        ( (IDebugTarget) m_ServiceConfiguration ).Detach ();
    }
    #endregion Test Methods

    #region Properties (2)

    private IProcessList m_ProcessAccess = new ProcessList ();
    private IPageFetcher m_ServiceConfiguration = new KernelProcessAccessor ();

    #endregion Properties
}
