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
    /// (written from the callers). The change lists compare the live database with the linked
    /// workspaces; that comparison (the three-database change sets) is in no file, so they refuse.
    /// </summary>
    internal sealed class BoundDatabase : IBoundDatabase
    {
        public BoundDatabase(IDatabaseConnection databaseConnection, ILinkedDatabase linkedDatabase)
        {
            DatabaseConnection = databaseConnection;
            LinkedDatabase = linkedDatabase;
        }

        public DatabaseId DatabaseId => DatabaseConnection.DatabaseId;

        public IDatabaseConnection DatabaseConnection { get; }

        public IMigrationsLinkedDatabaseDetails LinkedDatabaseDetails => LinkedDatabase;

        public ILinkedDatabase LinkedDatabase { get; }

        public DevelopmentModel DevModel => LinkedDatabase.DevModel;

        public bool IsLiveDatabaseCaseSensitive => throw NoComparison();

        public ICancellableOperation<ToRevertChangeSet> GetCancellableRevertableChanges() => throw NoComparison();

        public ICancellableOperation<IToCommitChangeSet> GetCancellableCommitableChanges(INotifyUserCallbacks callBacks) => throw NoComparison();

        public ICancellableOperation<ToRetrieveChangeSet> GetCancellableRetrievableChanges() => throw NoComparison();

        public ICancellableOperation GetCancellablePush() => throw NoComparison();

        public ICancellableOperation GetCancellablePull() => throw NoComparison();

        // The link's filter rules, history and script paths are kept by the source-control side of
        // the engine, which is in no file either.
        public IDifferenceFilterSet DifferenceFilterSet => throw NotKept();

        public void ApplyNewDifferenceFilter(IDifferenceFilterSet differenceFilterSet) => throw NotKept();

        public Func<IEnumerable<string>> GetCancellableSchemaPath(IEnumerable<DatabaseObjectId> objectIds, IEnumerable<ObjectType> containedObjectTypes) => throw NotKept();

        public string GetRelatedScriptsFolder(IDatabaseObjectCollection objectCollection) => throw NotKept();

        public ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, HistoryType historyType) => throw NotKept();

        static Exception NotKept() =>
            new NotSupportedException("The linked folder's filter, history and script paths are kept by engine parts in no file.");

        static Exception NoComparison() =>
            new NotSupportedException("The comparison of the live database with its linked workspaces is in no file.");
    }
}
