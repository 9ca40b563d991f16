using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.Vcs.Common.Common;
using ZalriLio.Vcs.Definitions.Model.History;

namespace ZalriLio.Vcs.Common.Svn
{
    /// <summary>
    /// A scripts folder in a Subversion repository: plain data, the URL (written from the callers).
    /// Its server operations are a stand-in: no Subversion client is here, so they connect to
    /// nothing.
    /// </summary>
    public sealed class SvnLocation : ISrcCLocation, ISvnLocation
    {
        public SvnLocation(SvnUri repositoryUrl)
        {
            RepositoryUrl = repositoryUrl;
        }

        public SvnUri RepositoryUrl { get; }

        public bool IsWorkingFolderSystem => false;

        public bool IsDvcs => false;

        public IRemoteVcsOperations GetRemoteVcsOperations() => new NoSvnClientOperations(RepositoryUrl);

        public T Accept<T>(ISrcCLocationVisitor<T> visitor) => visitor.Visit(this);

        // Stand-in for the Subversion client's session with the server.
        private sealed class NoSvnClientOperations : IRemoteVcsOperations
        {
            private readonly SvnUri m_Url;

            public NoSvnClientOperations(SvnUri url)
            {
                m_Url = url;
            }

            public bool VerifyConnection(ICancellableOperationStatus status, CheckCanCreateFromRemote check) =>
                throw NoClient();

            public void ExportRevision(ICancellableOperationStatus status, SourceControlRevision revision, string folder) =>
                throw NoClient();

            public SourceControlRevision GetHeadRevision(ICancellableOperationStatus status) =>
                throw NoClient();

            public IEnumerable<HistoryEntry> GetHistory(ICancellableOperationStatus status, HistoryRequest request) =>
                throw NoClient();

            public void Dispose()
            {
            }

            Exception NoClient() => new InvalidOperationException("Cannot connect to " + m_Url.AbsoluteUri + ": no Subversion client is installed.");
        }
    }
}
