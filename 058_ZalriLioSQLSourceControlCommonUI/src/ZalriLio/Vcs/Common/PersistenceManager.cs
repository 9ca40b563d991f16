using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.Vcs.Common.Svn;
using ZalriLio.Vcs.Common.Tfs;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// Makes the source-control layer's remembered-data stores (written from the callers:
    /// PersistenceModule binds each as a singleton; the Subversion location control asks for its
    /// recent servers; the engine's controller keeps the commit messages in theirs). Each is plain data.
    /// </summary>
    public static class PersistenceManager
    {
        public static CommitMessagesStore CommitMessagesStoreFactory() => new CommitMessagesStore();

        public static ApprovedHttpsCertificatesStore ApprovedHttpsCertificatesStoreFactory() => new ApprovedHttpsCertificatesStore();

        public static CredentialsStore CredentialsStoreFactory() => new CredentialsStore();

        static readonly SvnRecentScriptFolderServersStore s_SvnRecentScriptFolderServersStore = new SvnRecentScriptFolderServersStore();

        /// <summary>One list for the session: the Subversion location control asks here directly, not the kernel.</summary>
        public static SvnRecentScriptFolderServersStore SvnRecentScriptFolderServersStoreFactory() => s_SvnRecentScriptFolderServersStore;

        public static TfsRecentServersStore TfsRecentServersStoreFactory() => new TfsRecentServersStore();
    }

    /// <summary>The commit messages used before, by location.</summary>
    public interface ICommitMessagesStore
    {
        IEnumerable<string> GetCommitMessages(ISrcCLocation location);

        void Remember(ISrcCLocation location, string commitMessage);
    }

    /// <summary>The messages of this session, newest first, per scripts-folder location.</summary>
    public class CommitMessagesStore : ICommitMessagesStore
    {
        private readonly Dictionary<ISrcCLocation, List<string>> m_CommitMessages = new Dictionary<ISrcCLocation, List<string>>();

        public IEnumerable<string> GetCommitMessages(ISrcCLocation location) =>
            m_CommitMessages.TryGetValue(location, out var messages) ? messages.ToArray() : new string[0];

        public void Remember(ISrcCLocation location, string commitMessage)
        {
            if (!m_CommitMessages.TryGetValue(location, out var messages))
                m_CommitMessages[location] = messages = new List<string>();
            messages.Remove(commitMessage);
            messages.Insert(0, commitMessage);
        }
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
