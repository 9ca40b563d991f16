using ZalriLio.Vcs.Common.Svn;
using ZalriLio.Vcs.Common.Tfs;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// Makes the source-control layer's remembered-data stores (written from the callers:
    /// PersistenceModule binds each as a singleton; the Subversion location control asks for its
    /// recent servers). Each is plain data; only the Subversion servers store has members.
    /// </summary>
    public static class PersistenceManager
    {
        public static CommitMessagesStore CommitMessagesStoreFactory() => new CommitMessagesStore();

        public static ApprovedHttpsCertificatesStore ApprovedHttpsCertificatesStoreFactory() => new ApprovedHttpsCertificatesStore();

        public static CredentialsStore CredentialsStoreFactory() => new CredentialsStore();

        public static SvnRecentScriptFolderServersStore SvnRecentScriptFolderServersStoreFactory() => new SvnRecentScriptFolderServersStore();

        public static TfsRecentServersStore TfsRecentServersStoreFactory() => new TfsRecentServersStore();
    }

    /// <summary>The commit messages used before, by location.</summary>
    public interface ICommitMessagesStore
    {
    }

    public class CommitMessagesStore : ICommitMessagesStore
    {
    }

    /// <summary>The HTTPS certificates the user accepted.</summary>
    public class ApprovedHttpsCertificatesStore
    {
    }

    /// <summary>The user names given for source-control servers.</summary>
    public interface ICredentialsStore
    {
    }

    public class CredentialsStore : ICredentialsStore
    {
    }

    /// <summary>
    /// Hands out workspace locks, bound by PersistenceModule; nothing in the tree calls a member of it.
    /// </summary>
    public interface IWorkspaceLockHandlerFactory
    {
    }

    public class WorkSpaceLockHandlerFactory : IWorkspaceLockHandlerFactory
    {
    }
}
