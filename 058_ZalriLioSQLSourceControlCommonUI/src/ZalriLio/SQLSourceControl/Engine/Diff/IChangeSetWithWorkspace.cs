using System;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A change set together with the source-control workspace it was built from.
    /// </summary>
    public interface IChangeSetWithWorkspace : IChangeSet
    {
        /// <summary>
        /// Raised when another operation wants the workspace's read lock that this change set holds;
        /// the list showing it refreshes (written from the callers).
        /// </summary>
        event Action RelinquishReadLockRequested;
    }
}
