using System;
using System.Collections.Generic;
using System.IO;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.Engine;
using ZalriLio.Vcs.Common;
using ZalriLio.Vcs.Common.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The engine side of the add-in's view (written from the callers): links are kept in the
    /// linked-database store, and a database's workspaces in the add-in's app-data folder. The
    /// Object Explorer's state service comes with the studio's part (none where the engine is
    /// composed alone).
    /// </summary>
    internal sealed class Controller : IController
    {
        readonly IEditableLinkedDatabaseStore m_LinkedDatabaseStore;
        readonly IAppDataSettings m_AppDataSettings;
        readonly IStatusHandlerFactory m_StatusHandlerFactory;
        readonly IDatabaseModelBuilder m_DatabaseModelBuilder;
        readonly IObjectExplorerStateService m_ObjectExplorerStateService;
        readonly ConflictResolutionStores.IConflictResolutionStoreFactory m_ConflictResolutionStoreFactory;
        readonly ICommitMessagesStore m_CommitMessagesStore;

        public Controller(IEngineOptions engineOptions, IEditableLinkedDatabaseStore linkedDatabaseStore,
                          IAppDataSettings appDataSettings, IStatusHandlerFactory statusHandlerFactory,
                          IDatabaseModelBuilder databaseModelBuilder, ConflictResolutionStores.IConflictResolutionStoreFactory conflictResolutionStoreFactory,
                          ICommitMessagesStore commitMessagesStore,
                          IObjectExplorerStateService objectExplorerStateService = null)
        {
            EngineOptions = engineOptions;
            m_LinkedDatabaseStore = linkedDatabaseStore;
            m_AppDataSettings = appDataSettings;
            m_StatusHandlerFactory = statusHandlerFactory;
            m_DatabaseModelBuilder = databaseModelBuilder;
            m_ObjectExplorerStateService = objectExplorerStateService;
            m_ConflictResolutionStoreFactory = conflictResolutionStoreFactory;
            m_CommitMessagesStore = commitMessagesStore;
        }

        public IEngineOptions EngineOptions { get; }

        public bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase)
        {
            var found = m_LinkedDatabaseStore.TryGetLinkedDatabase(databaseId, out var link);
            linkedDatabase = link;
            return found;
        }

        public bool TryGetBoundDatabase(IDatabaseConnection databaseConnection, out IBoundDatabase boundDatabase)
        {
            boundDatabase = m_LinkedDatabaseStore.TryGetLinkedDatabase(databaseConnection.DatabaseId, out var link)
                ? new BoundDatabase(databaseConnection, link, m_DatabaseModelBuilder, m_StatusHandlerFactory, m_LinkedDatabaseStore, m_ObjectExplorerStateService,
                                  m_ConflictResolutionStoreFactory.For(databaseConnection.DatabaseId))
                : null;
            return boundDatabase != null;
        }

        public void NotifyInteractedWith(IDatabaseConnection databaseConnection)
        {
            // The database poller that would put this database first is in no file.
        }

        public void LinkDatabase(IDatabaseLinkingDetails databaseLinkingDetails,
                                 Action<DatabaseLinkStateChange> linkingCompleteCallback,
                                 ICancellableOperationStatus status)
        {
            var location = databaseLinkingDetails.Locations.ScriptFolderLocation;
            // Only a folder on this machine is linked here; the other systems check out through
            // their own clients, which are in no file.
            var folder = (location as GenericLocation)?.LocalRepositoryFolder
                ?? throw new NotSupportedException("Linking to " + location.GetType().Name + " needs its source-control client.");
            status.Report(new ProgressStatus(EngineStrings.AddOrLinkDatabaseToSourceControl, 0));

            // An empty folder becomes a scripts folder; one that already is keeps its settings.
            Directory.CreateDirectory(folder);
            if (FolderUtils.GetDatabaseInformationFileNameToRead(folder) == null)
                FolderUtils.WriteDatabaseInformationFile(new ScriptDatabaseInformation(), folder);
            if (status.CheckForCancel())
                return;

            var databaseId = databaseLinkingDetails.DatabaseConnection.DatabaseId;
            var workspaces = Path.Combine(m_AppDataSettings.Folder, "Workspaces", Guid.NewGuid().ToString("N"));
            var link = new LinkedDatabase(databaseId, location, databaseLinkingDetails.DevModel, folder,
                Directory.CreateDirectory(Path.Combine(workspaces, "Transient")).FullName,
                Directory.CreateDirectory(Path.Combine(workspaces, "WorkingBase")).FullName);
            m_LinkedDatabaseStore.Add(link);
            m_LinkedDatabaseStore.Persist();
            status.Report(new ProgressStatus(EngineStrings.AddOrLinkDatabaseToSourceControl, 100));
            linkingCompleteCallback(DatabaseLinkStateChange.BecameLinked);
        }

        public ICancellableOperation UnlinkDatabaseAsync(DatabaseId databaseId)
        {
            return new CancellableOperation("Unlink " + databaseId, status =>
            {
                if (!m_LinkedDatabaseStore.TryGetLinkedDatabase(databaseId, out var link))
                    return;
                m_LinkedDatabaseStore.Remove(databaseId);
                m_LinkedDatabaseStore.Persist();
                // The workspaces go with the link; the scripts folder stays the user's.
                foreach (var workspace in new[] { link.TransientId, link.WorkingBaseId })
                {
                    if (workspace != null && Directory.Exists(workspace.RootPath))
                        Directory.Delete(workspace.RootPath, true);
                }
            }, m_StatusHandlerFactory);
        }

        public IEnumerable<string> GetCommitMessagesForLocation(ISrcCLocation location) => m_CommitMessagesStore.GetCommitMessages(location);

        public void RememberCommitMessage(ISrcCLocation location, string commitMessage) => m_CommitMessagesStore.Remember(location, commitMessage);
    }
}
