using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.Vcs.Common.Common;
using ZalriLio.Vcs.Definitions.Model.History;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Operations on the source-control server a database's scripts folder is linked to; disposed
    /// once the caller is done with the server.
    /// </summary>
    public interface IRemoteVcsOperations : IDisposable
    {
        /// <summary>Writes the location's files at a revision (null: the latest) into a folder.</summary>
        void ExportRevision(ICancellableOperationStatus status, SourceControlRevision revision, string folder);

        SourceControlRevision GetHeadRevision(ICancellableOperationStatus status);

        /// <summary>The revisions of the requested paths, newest first.</summary>
        IEnumerable<HistoryEntry> GetHistory(ICancellableOperationStatus status, HistoryRequest request);

        /// <summary>
        /// Whether the server answers and the location passes the check; throws where the server
        /// can't be reached.
        /// </summary>
        bool VerifyConnection(CrossCutting.Task.ICancellableOperationStatus status, ZalriLio.Vcs.Common.Common.CheckCanCreateFromRemote checkCanCreateFromRemote);
    }
}
