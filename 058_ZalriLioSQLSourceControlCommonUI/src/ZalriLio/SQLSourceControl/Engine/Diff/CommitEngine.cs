using ZalriLio.SQLSourceControl.Engine.Diff.ChangeSets;
using ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// Fetches the commitable change set the commit tab also lists; selections tick its changes
    /// through the mapper (written from the callers). Conflict resolution is in no file, so the
    /// store factory is not used.
    /// </summary>
    public sealed class CommitEngine : ICommitEngine
    {
        private readonly INotifyUserCallbacks m_NotifyUserCallbacks;
        private readonly IChangeSetMapper m_ChangeSetMapper;

        public CommitEngine(INotifyUserCallbacks notifyUserCallbacks, IConflictResolutionStoreFactory conflictResolutionStoreFactory, IChangeSetMapper changeSetMapper)
        {
            m_NotifyUserCallbacks = notifyUserCallbacks;
            m_ChangeSetMapper = changeSetMapper;
        }

        public IChangesModel GetChanges(IBoundDatabase database)
        {
            return new ChangesModel(database.GetCancellableCommitableChanges(m_NotifyUserCallbacks).Invoke(), m_ChangeSetMapper);
        }
    }
}
