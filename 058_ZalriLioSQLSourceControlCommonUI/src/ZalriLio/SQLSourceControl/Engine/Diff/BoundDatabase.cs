using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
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
        readonly IEditableLinkedDatabaseStore m_LinkedDatabaseStore;
        readonly IObjectExplorerStateService m_ObjectExplorerStateService;
        readonly ConflictResolutionStores.ConflictResolutionStore m_ConflictResolutions;

        public BoundDatabase(IDatabaseConnection databaseConnection, ILinkedDatabase linkedDatabase,
                             IDatabaseModelBuilder databaseModelBuilder, IStatusHandlerFactory statusHandlerFactory,
                             IEditableLinkedDatabaseStore linkedDatabaseStore, IObjectExplorerStateService objectExplorerStateService,
                             ConflictResolutionStores.ConflictResolutionStore conflictResolutions)
        {
            DatabaseConnection = databaseConnection;
            LinkedDatabase = linkedDatabase;
            m_DatabaseModelBuilder = databaseModelBuilder;
            m_StatusHandlerFactory = statusHandlerFactory;
            m_LinkedDatabaseStore = linkedDatabaseStore;
            m_ObjectExplorerStateService = objectExplorerStateService;
            m_ConflictResolutions = conflictResolutions;
        }

        public DatabaseId DatabaseId => DatabaseConnection.DatabaseId;

        public IDatabaseConnection DatabaseConnection { get; }

        public IMigrationsLinkedDatabaseDetails LinkedDatabaseDetails => LinkedDatabase;

        public ILinkedDatabase LinkedDatabase { get; }

        public DevelopmentModel DevModel => LinkedDatabase.DevModel;

        /// <summary>The live database's collation, as the comparison engine reads it.</summary>
        public bool IsLiveDatabaseCaseSensitive
        {
            get
            {
                using (var connection = new System.Data.SqlClient.SqlConnection(DatabaseConnection.ConnectionString))
                {
                    connection.Open();
                    return ZalriLio.DalbeBex.Engine.Database.GetLiveDatabaseCaseSensitivity(connection);
                }
            }
        }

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
            new MutexedCancellableOperation<T>(status => changeSet(new LinkedFolderComparison(DatabaseConnection, LinkedDatabase, m_DatabaseModelBuilder, DifferenceFilterSet, m_ConflictResolutions)), m_StatusHandlerFactory);

        /// <summary>
        /// The link's filter rules as the store keeps them; the filtering window edits this copy.
        /// </summary>
        public IDifferenceFilterSet DifferenceFilterSet => m_LinkedDatabaseStore.GetDifferenceFilter(DatabaseId);

        /// <summary>
        /// Kept with the link on disk at once, and the Object Explorer is told (its state service
        /// is missing only where the engine is composed without the studio's part).
        /// </summary>
        public void ApplyNewDifferenceFilter(IDifferenceFilterSet differenceFilterSet)
        {
            m_LinkedDatabaseStore.SetDifferenceFilter(DatabaseId, differenceFilterSet);
            m_LinkedDatabaseStore.Persist();
            m_ObjectExplorerStateService?.NotifyDatabaseDifferenceFilterChanged(DatabaseId, differenceFilterSet);
        }

        /// <summary>
        /// The files the scripts folder holds the objects in, found by reading the folder as the
        /// comparison engine does.
        /// </summary>
        public Func<IEnumerable<string>> GetCancellableSchemaPath(IEnumerable<DatabaseObjectId> objectIds, IEnumerable<ObjectType> containedObjectTypes)
        {
            var ids = objectIds.ToList();
            return () =>
            {
                var folder = Path.GetFullPath(LinkedDatabase.ScriptFolderWorkspaceRootPath);
                using (var scriptsFolder = LinkedFolderComparison.Register(folder))
                {
                    var comparison = scriptsFolder.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                    return scriptsFolder.GetAllObjects().OfType<ScriptableDatabaseObject>()
                        .Where(o => ids.Any(id => id.ObjectType == o.ObjectType && string.Equals(id.Owner, o.Owner, comparison) && string.Equals(id.Name, o.Name, comparison)))
                        .SelectMany(o => o.ScriptSources).Where(source => source.FileInfo != null)
                        .Select(source => source.FileInfo.FullName.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar))
                        .Distinct().ToList();
                }
            };
        }

        /// <summary>
        /// The folder the scripts folder keeps the objects' type in, as its database information
        /// names it; no type, or types kept in different folders, give the folder itself.
        /// </summary>
        public string GetRelatedScriptsFolder(IDatabaseObjectCollection objectCollection)
        {
            var prefixes = LinkedFolderComparison.Info(LinkedDatabase.ScriptFolderWorkspaceRootPath).DBWriteToFileOptions.ObjectPrefixes;
            var folders = objectCollection.ContainedObjectTypes.Select(t => (int)t < prefixes.Length ? prefixes[(int)t] : null).Distinct().ToList();
            return folders.Count == 1 ? folders[0] ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// A working folder keeps no revisions (the user's own tool does), so there is no history
        /// to show: the view controller offers history only for links that are no folder of this kind.
        /// </summary>
        public ICancellableOperation<IHistoryEntries> GetCancellableHistory(IEnumerable<ObjectType> containedObjectTypes, IEnumerable<DatabaseObjectId> databaseObjectIds, IEnumerable<string> customScriptPaths, HistoryType historyType) =>
            throw new NotSupportedException("A working folder keeps no revisions, so it has no history.");
    }
}
