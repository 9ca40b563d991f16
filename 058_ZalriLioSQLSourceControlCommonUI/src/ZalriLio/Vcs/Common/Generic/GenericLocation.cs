using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.Vcs.Common.Common;
using ZalriLio.Vcs.Common.Generic.Hooks;
using ZalriLio.Vcs.Definitions.Model.History;

namespace ZalriLio.Vcs.Common.Generic
{
    /// <summary>
    /// A scripts folder on this machine (LocalRepositoryFolder) that the user's own tool keeps in
    /// source control, through the commands of its hooks configuration.
    /// </summary>
    public class GenericLocation : ISrcCLocation, IGenericLocationMarker
    {
        public GenericLocation(string localRepositoryFolder, IGenericHooksConfigFile hooksConfigFile)
        {
            LocalRepositoryFolder = localRepositoryFolder;
            HooksConfigFile = hooksConfigFile;
        }

        public string LocalRepositoryFolder { get; }

        public IGenericHooksConfigFile HooksConfigFile { get; }

        /// <summary>The user's own tool keeps the folder in source control, so this is no working folder system.</summary>
        public virtual bool IsWorkingFolderSystem => false;

        /// <summary>The user's own tool does any pulling.</summary>
        public bool IsDvcs => false;

        public IRemoteVcsOperations GetRemoteVcsOperations() => new LocalFolderOperations(LocalRepositoryFolder);

        public T Accept<T>(ISrcCLocationVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// One folder is one location: the engine makes a new location at each lookup of a link, and
        /// what is kept by location (the commit messages) is read back under the next one.
        /// </summary>
        public override bool Equals(object obj) =>
            obj != null && obj.GetType() == GetType() && string.Equals(((GenericLocation)obj).LocalRepositoryFolder, LocalRepositoryFolder, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(LocalRepositoryFolder ?? "");

        /// <summary>
        /// The folder is on this machine: there is no server connection to hold or release.
        /// </summary>
        private sealed class LocalFolderOperations : IRemoteVcsOperations
        {
            /// <summary>
            /// The folder keeps only what it holds now, which the callers ask for as revision 0 (the
            /// latest, as a history request for the whole location puts it).
            /// </summary>
            private static readonly SourceControlRevision s_Latest = new SourceControlRevision(0);

            private readonly string m_Folder;

            public LocalFolderOperations(string folder)
            {
                m_Folder = folder;
            }

            /// <summary>
            /// Copies the folder's files as they are now; the folder keeps no earlier revision to
            /// export.
            /// </summary>
            public void ExportRevision(ICancellableOperationStatus status, SourceControlRevision revision, string folder)
            {
                if (revision != null && !revision.Equals(s_Latest))
                    throw new InvalidOperationException(string.Format("The folder {0} keeps no revision {1}", m_Folder, revision));

                var files = Directory.GetFiles(m_Folder, "*", SearchOption.AllDirectories);
                for (var i = 0; i < files.Length; i++)
                {
                    if (status.CheckForCancel())
                        return;
                    var target = Path.Combine(folder, files[i].Substring(m_Folder.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(files[i], target, true);
                    status.Report(new ProgressStatus(target, (i + 1) * 100 / files.Length));
                }
            }

            public SourceControlRevision GetHeadRevision(ICancellableOperationStatus status) => s_Latest;

            /// <summary>The folder keeps no revisions, so its history has no entries.</summary>
            public IEnumerable<HistoryEntry> GetHistory(ICancellableOperationStatus status, HistoryRequest request) => new HistoryEntry[0];

            /// <summary>Nothing to connect to: the folder only has to pass the check.</summary>
            public bool VerifyConnection(SQLSourceControl.Engine.Interfaces.CrossCutting.Task.ICancellableOperationStatus status, Common.CheckCanCreateFromRemote checkCanCreateFromRemote) =>
                checkCanCreateFromRemote.CanCreateFrom(m_Folder);

            public void Dispose()
            {
            }
        }
    }
}
