using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The changes of a database that are ready to commit to source control. Whoever fetched it
    /// disposes it (written from the callers).
    /// </summary>
    public interface IToCommitChangeSet : IChangeSetWithWorkspace, IDisposable
    {
        /// <summary>
        /// The commit of these changes with the message; the change set is disposed by it and must
        /// not be used afterwards.
        /// </summary>
        ICommitTask CheckInAndDispose(string logMessage, IWarningsAccepter warningsAccepter, IDependencyCallBacks dependencyCallBacks, IEngineOptions engineOptions);
    }
}
