using System;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Operations on the source-control server a database's scripts folder is linked to; disposed
    /// once the caller is done with the server.
    /// </summary>
    public interface IRemoteVcsOperations : IDisposable
    {
        /// <summary>
        /// Whether the server answers and the location passes the check; throws where the server
        /// can't be reached.
        /// </summary>
        bool VerifyConnection(CrossCutting.Task.ICancellableOperationStatus status, ZalriLio.Vcs.Common.Common.CheckCanCreateFromRemote checkCanCreateFromRemote);
    }
}
