using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using System;
using System.Collections.Generic;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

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

        /// <summary>
        /// The filter rules in force; the filtering window edits this object and hands it back
        /// through ApplyNewDifferenceFilter.
        /// </summary>
        IDifferenceFilterSet DifferenceFilterSet { get; }

        void ApplyNewDifferenceFilter(IDifferenceFilterSet differenceFilterSet);

        /// <summary>
        /// The objects' script files, relative to the repository folder; the lookup runs when the
        /// returned function is called, inside a cancellable step.
        /// </summary>
        Func<IEnumerable<string>> GetCancellableSchemaPath(IEnumerable<DatabaseObjectId> objectIds, IEnumerable<ObjectType> containedObjectTypes);

        /// <summary>
        /// The scripts folder of the objects' type, relative to the repository folder.
        /// </summary>
        string GetRelatedScriptsFolder(IDatabaseObjectCollection objectCollection);

        ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, HistoryType historyType);
    }
}
