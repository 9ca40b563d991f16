using System;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The changes of a database that are ready to commit to source control. Whoever fetched it
    /// disposes it (written from the callers).
    /// </summary>
    public interface IToCommitChangeSet : IChangeSetWithWorkspace, IDisposable
    {
    }
}
