using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.Vcs.Common.Generic.Hooks;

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
        /// The folder is on this machine: there is no server connection to hold or release.
        /// </summary>
        private sealed class LocalFolderOperations : IRemoteVcsOperations
        {
            private readonly string m_Folder;

            public LocalFolderOperations(string folder)
            {
                m_Folder = folder;
            }

            /// <summary>Nothing to connect to: the folder only has to pass the check.</summary>
            public bool VerifyConnection(SQLSourceControl.Engine.Interfaces.CrossCutting.Task.ICancellableOperationStatus status, Common.CheckCanCreateFromRemote checkCanCreateFromRemote) =>
                checkCanCreateFromRemote.CanCreateFrom(m_Folder);

            public void Dispose()
            {
            }
        }
    }
}
