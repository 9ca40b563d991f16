using System;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// A linked database's workspaces on this machine, held while they are read (written from the
    /// callers).
    /// </summary>
    public interface IWorkspaces : IDisposable
    {
        /// <summary>The workspace the latest source-control scripts are fetched into.</summary>
        IWorkspaceId Transient { get; }
    }
}
