using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs
{
    /// <summary>
    /// A location in source control (a working folder, a repository URL) that a database's
    /// scripts are linked to; gives the operations of the server it lives on.
    /// </summary>
    public interface ISrcCLocation : ISOCCompareLocation, IVisitableSrcCLocation
    {
        IRemoteVcsOperations GetRemoteVcsOperations();

        /// <summary>Whether the scripts live in a plain working folder (the commit tab shows its own panel for it).</summary>
        bool IsWorkingFolderSystem { get; }

        /// <summary>Whether the location is a distributed system's (the get-latest tab offers a pull for it).</summary>
        bool IsDvcs { get; }
    }
}
