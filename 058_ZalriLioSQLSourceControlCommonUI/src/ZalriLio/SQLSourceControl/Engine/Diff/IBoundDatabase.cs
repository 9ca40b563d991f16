using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A database linked to source control, as the add-in's screens reach it.
    /// </summary>
    public interface IBoundDatabase : IDatabaseModel
    {
        DatabaseId DatabaseId { get; }

        IDatabaseConnection DatabaseConnection { get; }

        IMigrationsLinkedDatabaseDetails LinkedDatabaseDetails { get; }

        ILinkedDatabase LinkedDatabase { get; }

        bool IsLiveDatabaseCaseSensitive { get; }

        ICancellableOperation<ToRevertChangeSet> GetCancellableRevertableChanges();

        ICancellableOperation<IToCommitChangeSet> GetCancellableCommitableChanges(INotifyUserCallbacks callBacks);

        ICancellableOperation<ToRetrieveChangeSet> GetCancellableRetrievableChanges();

        ICancellableOperation GetCancellablePush();

        ICancellableOperation GetCancellablePull();
    }
}
