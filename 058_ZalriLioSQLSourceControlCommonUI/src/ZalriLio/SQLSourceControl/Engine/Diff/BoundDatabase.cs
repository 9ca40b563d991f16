using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A linked database together with its live connection, as the controller hands it out
    /// (written from the callers). The change lists compare the live database, as the model
    /// builder reads it, with the working base and the working folder, each time they are fetched.
    /// </summary>
    internal sealed class BoundDatabase : IBoundDatabase
    {
        readonly IDatabaseModelBuilder m_DatabaseModelBuilder;
        readonly IStatusHandlerFactory m_StatusHandlerFactory;

        public BoundDatabase(IDatabaseConnection databaseConnection, ILinkedDatabase linkedDatabase,
                             IDatabaseModelBuilder databaseModelBuilder, IStatusHandlerFactory statusHandlerFactory)
        {
            DatabaseConnection = databaseConnection;
            LinkedDatabase = linkedDatabase;
            m_DatabaseModelBuilder = databaseModelBuilder;
            m_StatusHandlerFactory = statusHandlerFactory;
        }

        public DatabaseId DatabaseId => DatabaseConnection.DatabaseId;

        public IDatabaseConnection DatabaseConnection { get; }

        public IMigrationsLinkedDatabaseDetails LinkedDatabaseDetails => LinkedDatabase;

        public ILinkedDatabase LinkedDatabase { get; }

        public DevelopmentModel DevModel => LinkedDatabase.DevModel;

        public bool IsLiveDatabaseCaseSensitive => m_DatabaseModelBuilder.BuildLiveDatabase(DatabaseConnection).CaseSensitive;

        public ICancellableOperation<ToRevertChangeSet> GetCancellableRevertableChanges() =>
            Fetch<ToRevertChangeSet>(comparison => new LinkedFolderToRevertChangeSet(comparison, m_StatusHandlerFactory));

        public ICancellableOperation<IToCommitChangeSet> GetCancellableCommitableChanges(INotifyUserCallbacks callBacks) =>
            Fetch<IToCommitChangeSet>(comparison => new LinkedFolderToCommitChangeSet(comparison));

        public ICancellableOperation<ToRetrieveChangeSet> GetCancellableRetrievableChanges() =>
            Fetch<ToRetrieveChangeSet>(comparison => new LinkedFolderToRetrieveChangeSet(comparison, m_StatusHandlerFactory));

        // A working folder has no remote repository: there is nothing to push or pull.
        public ICancellableOperation GetCancellablePush() => new CancellableOperation("Push", status => { }, m_StatusHandlerFactory);

        public ICancellableOperation GetCancellablePull() => new CancellableOperation("Pull", status => { }, m_StatusHandlerFactory);

        ICancellableOperation<T> Fetch<T>(Func<LinkedFolderComparison, T> changeSet) =>
            new MutexedCancellableOperation<T>(status => changeSet(new LinkedFolderComparison(DatabaseConnection, LinkedDatabase, m_DatabaseModelBuilder)), m_StatusHandlerFactory);

        // The link's filter rules, history and script paths are kept by the source-control side of
        // the engine, which is in no file either.
        public IDifferenceFilterSet DifferenceFilterSet => throw NotKept();

        public void ApplyNewDifferenceFilter(IDifferenceFilterSet differenceFilterSet) => throw NotKept();

        public Func<IEnumerable<string>> GetCancellableSchemaPath(IEnumerable<DatabaseObjectId> objectIds, IEnumerable<ObjectType> containedObjectTypes) => throw NotKept();

        public string GetRelatedScriptsFolder(IDatabaseObjectCollection objectCollection) => throw NotKept();

        public ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, HistoryType historyType) => throw NotKept();

        static Exception NotKept() =>
            new NotSupportedException("The linked folder's filter, history and script paths are kept by engine parts in no file.");
    }
}
