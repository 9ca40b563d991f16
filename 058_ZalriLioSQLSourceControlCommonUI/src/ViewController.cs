/*
 * Acts as the WinForms-side facade through which the UI reaches database state, tabs, dialogs and
 * long-running source-control work. Questions about the current, bound or linked database are
 * forwarded to the database view controller. Dialog windows go to an auxiliary dialog launcher
 * built in the constructor. Tab changes go through the tab selector resolved from the service
 * locator. Linking, unlinking, retrieving, folder creation and explorer lookups are wrapped as
 * cancellable operations and run by the UI task runner, which shows the supplied progress strings
 * and reports a dialog result. State changes and requests for other views are published as
 * messages on the event aggregator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.ExtensionMethods;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using SmartAssembly.Attributes;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.Resources.Engine;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Definitions.Interfaces.Git;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Implements the view-controller contract and also the auxiliary dialog launcher contract. The
    /// launcher methods are delegated to a separate launcher instance that is itself given this
    /// controller, so dialogs it opens can call back in here.
    /// </summary>
    internal class ViewController : IViewController, IWinformsAuxiliaryDialogLauncher
    {
        readonly IView m_View;
        readonly IController m_Controller;
        readonly IUIOptions m_UiOptions;
        readonly IEventAggregator m_Aggregator;
        readonly IObjectExplorerStateService m_ObjectExplorerStateService;
        readonly IObjectExplorerSelectionService m_ObjectExplorerSelectionService;
        readonly IUIFactory m_UIFactory;
        readonly IDependencyCallBacks m_DependencyCallBacks;
        readonly IDatabaseViewController m_DatabaseViewController;
        /// <summary>
        /// Built in the constructor rather than injected. One instance is handed to every check-in
        /// and retrieve started from this controller.
        /// </summary>
        readonly IWarningsAccepter m_WarningsAccepter;
        /// <summary>
        /// Target of every dialog-showing method here: revert, configure data, filtering and both
        /// history overloads.
        /// </summary>
        readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;
        /// <summary>
        /// Runs cancellable operations with progress text. Its returned DialogResult is the only
        /// success signal the linking code checks.
        /// </summary>
        readonly IUiTaskRunner m_WinformsUiTaskRunner;

        public ViewController(
            IView view,
            IController controller,
            IUIOptions uiOptions,
            IEventAggregator aggregator,
            IObjectExplorerStateService objectExplorerStateService,
            IObjectExplorerSelectionService objectExplorerService,
            IUIFactory uiFactory,
            IDelayedInvoker delayedInvoker,
            StoreWatcher storeWatcher,
            IDependencyCallBacks dependencyCallBacks,
            IEngineOptions engineOptions,
            IDatabaseViewController databaseViewController,
            IConnectionDialogWatcher connectionDialogWatcher,
            IUiTaskRunner winformsUiTaskRunner,
            IWinformsRevertController winformsRevertController,
            ITabSelector tabSelector,
            HelpSystem helpSystem)
        {
            m_View = view;
            m_Controller = controller;
            m_UiOptions = uiOptions;
            m_Aggregator = aggregator;
            m_ObjectExplorerStateService = objectExplorerStateService;
            m_ObjectExplorerSelectionService = objectExplorerService;
            m_WinformsUiTaskRunner = winformsUiTaskRunner;
            m_UIFactory = uiFactory;
            // Combines the UI factory with the delayed invoker. The delayed invoker is not kept
            // anywhere else in this class.
            m_WarningsAccepter = new WarningsAccepterClass(uiFactory, delayedInvoker);
            m_DatabaseViewController = databaseViewController;
            m_DependencyCallBacks = dependencyCallBacks;
            // Passing this lets the launcher route back through the view controller. The same UI
            // factory, controller, Object Explorer state service and aggregator are shared with
            // it.
            m_WinformsAuxiliaryDialogLauncher = new WinformsAuxiliaryDialogLauncher(
                engineOptions, m_UIFactory, m_Controller, m_ObjectExplorerStateService, m_Aggregator, this, winformsRevertController, helpSystem);
            // First-start handling happens on every close of the connection dialog rather than at
            // construction, because the handler re-checks the options each time.
            connectionDialogWatcher.ConnectionDialogClosed += OnConnectionDialogClosed;
            // Resolved from the service locator on first use. The toast controller therefore only
            // has to be registered by the time a commit toast is shown, not when this object is
            // built.
            m_ToastController = new Lazy<IToastController>(() => ServiceLocator.Get<IToastController>());
        }

        /// <summary>
        /// Order matters. The first-time flag is cleared last, so ShowSetupTab and the notification
        /// check both still see true on a first start. Example: with the flag true, the Setup tab
        /// is activated, FirstTimeStartEvent is sent and the notification is shown. On later closes
        /// the flag is false, so only the closed event is sent unless the launcher variable is
        /// present.
        /// </summary>
        void OnConnectionDialogClosed(object sender, EventArgs e)
        {
            m_Aggregator.SendMessage<ConnectionDialogClosedEvent>();

            if (ShowSetupTab())
            {
                ActivateTab(Tab.Setup);
                m_Aggregator.SendMessage<FirstTimeStartEvent>();
            }

            if (m_UiOptions.StartedForTheFirstTime)
                new FirstTimeNotification().Show();

            // Cleared on every close, whether or not anything was shown.
            m_UiOptions.StartedForTheFirstTime = false;
        }

        /// <summary>
        /// True when the SqlSourceControlIdeLauncher environment variable is set at all, whatever
        /// its value, or on a first start.
        /// </summary>
        bool ShowSetupTab() => Environment.GetEnvironmentVariable("SqlSourceControlIdeLauncher") != null || m_UiOptions.StartedForTheFirstTime;

        public IEnumerable<string> GetCommitMessagesForLocation(ISrcCLocation location) => 
            m_Controller.GetCommitMessagesForLocation(location);

        public bool DatabaseIsSelected(IDatabaseConnection databaseConnection) => 
            m_DatabaseViewController.DatabaseIsSelected(databaseConnection);

        public bool TryGetCurrentDatabaseId(out DatabaseId databaseId) =>
            m_DatabaseViewController.TryGetCurrentDatabaseId(out databaseId);

        public bool TryGetActiveUser(out string activeUser) =>
            m_DatabaseViewController.TryGetActiveUser(out activeUser);

        public bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection) => 
            m_DatabaseViewController.TryGetCurrentDatabaseConnection(out databaseConnection);

        public bool TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabase) => 
            m_DatabaseViewController.TryGetCurrentLinkedDatabase(out linkedDatabase);

        public bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase) => 
            m_DatabaseViewController.TryGetLinkedDatabase(databaseId, out linkedDatabase);

        public bool TryGetCurrentBoundDatabase(out IBoundDatabase boundDatabase) => 
            m_DatabaseViewController.TryGetCurrentBoundDatabase(out boundDatabase);

        public IBoundDatabase GetBoundDatabase() => 
            m_DatabaseViewController.GetBoundDatabase();

        /// <summary>
        /// Does nothing when no database is current. Otherwise it tells Object Explorer state
        /// tracking that this database is loading.
        /// </summary>
        public void NotifyCurrentDatabaseLoading()
        {
            if (TryGetCurrentDatabaseConnection(out var currentDatabase))
            {
                m_ObjectExplorerStateService.NotifyDatabaseLoading(currentDatabase.DatabaseId);
            }
        }

        /// <summary>
        /// Brings the main pane forward before publishing, so the tab that handles the message is
        /// on screen when it reacts.
        /// </summary>
        void SendMessageToActiveTool<T>(T message)
        {
            m_View.ActivateMainPane(true);
            m_Aggregator.SendMessage(message);
        }

        /// <summary>
        /// The tab selector is resolved from the service locator on each call. The main pane is
        /// activated first so the selected tab is visible.
        /// </summary>
        public void ActivateTab(Tab tab)
        {
            m_View.ActivateMainPane(true);
            ServiceLocator.Get<ITabSelector>().SelectTab(tab);
        }

        /// <summary>
        /// Delegates to the tab selector resolved at call time, like ActivateTab.
        /// </summary>
        public void SetSingletonTab(Tab tab)
        {
            ServiceLocator.Get<ITabSelector>().SetSingletonTab(tab);
        }

        public void ClearSingletonTab()
        {
            ServiceLocator.Get<ITabSelector>().ClearSingletonTab();
        }

        public void RememberCommitMessage(ISrcCLocation location, string commitMessage) => 
            m_Controller.RememberCommitMessage(location, commitMessage);

        /// <summary>
        /// Backing field for the lazily resolved toast controller. Both toast methods go through
        /// its Value.
        /// </summary>
        readonly Lazy<IToastController> m_ToastController;

        public void ShowCommitCompleteToast(IDatabaseConnection connection) =>
            m_ToastController.Value.ShowCommitCompleteToast(connection);

        public void ShowCommitFailedToast(IDatabaseConnection connection) =>
            m_ToastController.Value.ShowCommitFailedToast(connection);

        /// <summary>
        /// Aligns the Object Explorer selection with the given connection before asking the Commit
        /// tab to show its change set. When that database is already selected, the selection is
        /// left alone.
        /// </summary>
        public void ShowCommitChanges(IDatabaseConnection databaseConnection)
        {
            SetObjectExplorerSelectionIfNecessary(databaseConnection);
            SendMessageToActiveTool(new ShowChangeSetEvent(Tab.Commit));
        }

        /// <summary>
        /// Unlike the connection overload, this does not touch the Object Explorer selection. The
        /// Commit tab receives the explicit object collection instead.
        /// </summary>
        public void ShowCommitChanges(IDatabaseObjectCollection objectCollection)
        {
            SendMessageToActiveTool(new ShowChangeSetEvent(Tab.Commit, objectCollection));
        }

        /// <summary>
        /// Same path as the commit overload, but targets the Retrieve tab.
        /// </summary>
        public void ShowRetrieveChanges(IDatabaseObjectCollection objectCollection)
        {
            SendMessageToActiveTool(new ShowChangeSetEvent(Tab.Retrieve, objectCollection));
        }

        [DoNotCaptureVariables]
        void SetObjectExplorerSelectionIfNecessary(IDatabaseConnection databaseConnection)
        {
            // Selection is keyed by server and instance, database name and connection string, all
            // taken from the connection.
            if (!m_DatabaseViewController.DatabaseIsSelected(databaseConnection))
            {
                var databaseId = databaseConnection.DatabaseId;
                m_ObjectExplorerSelectionService.Select(databaseId.ServerAndInstanceName, databaseId.DatabaseName, databaseConnection.ConnectionString);
            }
        }

        public void ShowRevertWindow(IDatabaseObjectCollection objectCollection)
        {
            m_WinformsAuxiliaryDialogLauncher.ShowRevertWindow(objectCollection);
        }

        public void ShowConfigureDataWindow(IEnumerable<DatabaseObjectId> selectedDatabaseObjectIdSet)
        {
            m_WinformsAuxiliaryDialogLauncher.ShowConfigureDataWindow(selectedDatabaseObjectIdSet);
        }

        public void ShowConfigureFilteringWindow(IEnumerable<ObjectType> containedObjectTypes)
        {
            m_WinformsAuxiliaryDialogLauncher.ShowConfigureFilteringWindow(containedObjectTypes);
        }

        /// <summary>
        /// Throws InvalidOperationException when no database is current, so callers must ensure one
        /// is. Servers whose build major version is 8 or lower are refused with an error box before
        /// the form opens. Example: a build of 8.x stops here, while 9.x continues to the link
        /// form.
        /// </summary>
        public void LaunchLinkDialogForCurrentDatabase(SrcCSystem selectedVcsSystem)
        {
            var hasConnection = TryGetCurrentDatabaseConnection(out var dbConnection);
            if (!hasConnection) throw new InvalidOperationException();
            if (dbConnection.SqlServerBuild.Major <= 8)
            {
                MessageBox.Show(UiStrings.SqlServer2000NotSupported, UiStrings.SqlServer2000NotSupportedTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The form is shown modally through the window stack and disposed once the dialog
            // returns.
            using (var linkDatabaseForm = new DatabaseToSourceControlForm(this, dbConnection, m_UiOptions, selectedVcsSystem))
            {
                m_UIFactory.WindowStackShowDialog(linkDatabaseForm);
            }
        }

        /// <summary>
        /// Asks for confirmation first. Any answer other than Yes leaves the link untouched and
        /// starts no work.
        /// </summary>
        public void UnLinkDatabaseFromSourceControl(IMigrationsLinkedDatabaseDetails databaseDetails)
        {
            var result = PromptUserToPerformUnlink(databaseDetails);

            var databaseId = databaseDetails.DatabaseId;
            if (result == DialogResult.Yes)
            {
                // The completion task publishes an Unlinked state change for this database id. It
                // is handed to the runner together with the unlink operation.
                var task = GetLinkingCompleteTask(databaseId, DatabaseLinkStateChange.Unlinked);
                var operation = m_Controller.UnlinkDatabaseAsync(databaseId);

                m_WinformsUiTaskRunner.RunTask(operation, task,
                                  UiStrings.UnlinkProgressRun,
                                  UiStrings.UnlinkProgressSuccess,
                                  UiStrings.UnlinkProgressCancelling,
                                  UiStrings.UnlinkProgressCancelled,
                                  UiStrings.UnlinkProgressAbort,
                                  "Failed to unlink database");
            }
        }

        /// <summary>
        /// Shows a Yes/No box parented to the UI factory's window stack. The format string receives
        /// the server and instance as {0} and the database name as {1}.
        /// </summary>
        DialogResult PromptUserToPerformUnlink(IMigrationsLinkedDatabaseDetails databaseDetails)
        {
            var databaseId = databaseDetails.DatabaseId;
            return m_UIFactory.WindowStackGetBlockingWithParent
                (parent => MessageBox.Show(parent,
                                           String.Format(GetAppropriateMessageForUnlinkDialog(), databaseId.ServerAndInstanceName, databaseId.DatabaseName),
                                           UiStrings.UnlinkConfirmationTitle,
                                           MessageBoxButtons.YesNo)
                );
        }

        /// <summary>
        /// Joins the general confirmation text and the scripts warning on separate lines. The
        /// result is used as the format string in the unlink prompt.
        /// </summary>
        string GetAppropriateMessageForUnlinkDialog()
        {
            return UiStrings.UnlinkConfirmationGeneral
                + Environment.NewLine
                + UiStrings.UnlinkConfirmationWithScriptsWarning;
        }

        /// <summary>
        /// Runs the link under the task runner and returns true only when the runner reports OK.
        /// The first successful link also records PreviouslyLinked in the UI options.
        /// </summary>
        public bool LinkDatabaseToSourceControl(IDatabaseLinkingDetails databaseLinkingDetails)
        {
            // Builds the completion task with the development model and invokes it at once.
            // Whatever state change the controller reports is therefore published immediately as
            // DatabaseLinkStateChangedEvent.
            void LinkingCompleteCallback(DatabaseLinkStateChange stateChange) =>
                GetLinkingCompleteTask(databaseLinkingDetails.DatabaseConnection.DatabaseId,
                                       stateChange, databaseLinkingDetails.DevModel)();

            var operation = CancellableOperationFactory.Create(EngineStrings.AddOrLinkDatabaseToSourceControl, status =>
                LinkDatabaseAndRefreshBlobs(databaseLinkingDetails, LinkingCompleteCallback, status));

            var resultDalogResult = m_WinformsUiTaskRunner.RunTask(operation,
                                  UiStrings.AddOrLinkDatabaseToSourceControlProgressRunning,
                                  UiStrings.AddOrLinkDatabaseToSourceControlProgressSuccess,
                                  UiStrings.AddOrLinkDatabaseToSourceControlProgressCancelling,
                                  UiStrings.AddOrLinkDatabaseToSourceControlProgressCancelled,
                                  UiStrings.AddOrLinkDatabaseToSourceControlProgressAborted,
                                  "An exception occurred whilst connecting the database to source control");

            // Only a transition from false to true is written. Later successful links leave the
            // option unchanged.
            if (resultDalogResult == DialogResult.OK && !m_UiOptions.PreviouslyLinked)
                m_UiOptions.PreviouslyLinked = true;

            return resultDalogResult == DialogResult.OK;
        }

        /// <summary>
        /// Divides one progress bar between two steps. Linking reports through the first mapper,
        /// scaled to 9*x/10, so 100 shows as 90. The closing Report(50) goes through the second
        /// mapper, giving 90 + 50/10 = 95.
        /// </summary>
        void LinkDatabaseAndRefreshBlobs(IDatabaseLinkingDetails databaseLinkingDetails,
                                         Action<DatabaseLinkStateChange> linkingCompleteCallback,
                                         ICancellableOperationStatus status)
        {
            var statusProgressMapper1 = new StatusProgressMapper(x => 9 * x / 10, status);
            var statusProgressMapper2 = new StatusProgressMapper(x => 90 + x / 10, status);

            m_Controller.LinkDatabase(databaseLinkingDetails,
                                      linkingCompleteCallback,
                                      statusProgressMapper1);

            // Runs after LinkDatabase returns. It tells the controller that this connection was
            // used.
            m_Controller.NotifyInteractedWith(databaseLinkingDetails.DatabaseConnection);

            statusProgressMapper2.Report(50);
        }

        /// <summary>
        /// The folder is created by the browser provider inside a cancellable operation. The
        /// runner's result is not inspected here.
        /// </summary>
        public void CreateSourceControlFolder(string folderPath, string logMessage, IRepositoryBrowserProvider browserProvider)
        {
            var operation = CancellableOperationFactory.Create(UiStrings.CreateSourceControlFolderProgressRunning,
                                                               status => browserProvider.CreateFolder(status, folderPath, logMessage));

            m_WinformsUiTaskRunner.RunTask(operation,
                                           UiStrings.CreateSourceControlFolderProgressRunning,
                                           UiStrings.CreateSourceControlFolderProgressSuccess,
                                           UiStrings.CreateSourceControlFolderProgressCancelling,
                                           UiStrings.CreateSourceControlFolderProgressCancelled,
                                           UiStrings.CreateSourceControlFolderProgressAborted,
                                           "An exception occurred whilst creating the folder"
                );
        }

        /// <summary>
        /// Returns a deferred delegate. Nothing is sent until it is invoked, whether by the task
        /// runner or by the linking callback.
        /// </summary>
        ProgressTaskMethod GetLinkingCompleteTask(DatabaseId databaseId, DatabaseLinkStateChange change, DevelopmentModel? devModel = null)
        {
            return () => m_Aggregator.SendMessage(new DatabaseLinkStateChangedEvent(databaseId, change, devModel));
        }

        /// <summary>
        /// Not run through the task runner. The commit task is published with StartCommitEvent
        /// along with the change set's live connection, for a listener to run. The change set is
        /// not used by this method after the call.
        /// </summary>
        public void CheckInAndDisposeChangeSet(IToCommitChangeSet changeSet, string logMessage)
        {
            var commitTask = changeSet.CheckInAndDispose(logMessage, m_WarningsAccepter,
                                                         m_DependencyCallBacks, m_Controller.EngineOptions);
            m_Aggregator.SendMessage(new StartCommitEvent(changeSet.LiveDatabaseConnection, commitTask));
        }

        public void RetrieveChangeSet(ToRetrieveChangeSet changeSet, IDependencyCallBacks dependencyCallBacks)
        {
            // A null change set is rejected before any UI is shown.
            if (changeSet == null) throw new ArgumentNullException("changeSet");

            var operation = changeSet.GetCancellableRetrieve(m_WarningsAccepter, dependencyCallBacks,
                                                               m_Controller.EngineOptions);

            m_WinformsUiTaskRunner.RunTask(operation,
                                  UiStrings.RetrieveBoundDatabaseProgressRunning,
                                  UiStrings.RetrieveBoundDatabaseProgressSuccess,
                                  UiStrings.RetrieveBoundDatabaseProgressCancelling,
                                  UiStrings.RetrieveBoundDatabaseProgressCancelled,
                                  UiStrings.RetrieveBoundDatabaseProgressAborted,
                                  "An exception occurred whilst retrieving");

            // Runs after the runner returns, whatever dialog result it produced.
            operation.ExecutePostTask();
        }

        public void ShowHistory(IDatabaseObjectCollection objectCollection, IEnumerable<string> customScriptPaths, HistoryType historyType)
        {
            m_WinformsAuxiliaryDialogLauncher.ShowHistory(objectCollection, customScriptPaths, historyType);
        }

        public bool ShowHistory(IDatabaseConnection dbConnection, out SourceControlRevision revision, out string comment)
        {
            return m_WinformsAuxiliaryDialogLauncher.ShowHistory(dbConnection, out revision, out comment);
        }

        /// <summary>
        /// Throws when the database is not linked. The three menu-visibility checks that use it
        /// therefore throw for unlinked databases as well.
        /// </summary>
        bool IsLinkedWithGeneric(DatabaseId databaseId)
        {
            if (!TryGetLinkedDatabase(databaseId, out var linkedDatabase))
                throw new InvalidOperationException("Object is not a linked database");

            // True when the linked script folder root is a generic working-folder location rather
            // than another source-control location.
            return linkedDatabase.ScriptFolderProjectRoot is IGenericLocationMarker;
        }

        /// <summary>
        /// Same rule as the generic check, but tests for a local Git location.
        /// </summary>
        public bool IsLinkedWithGitLocal(DatabaseId databaseId)
        {
            if (!TryGetLinkedDatabase(databaseId, out var linkedDatabase))
                throw new InvalidOperationException("Object is not a linked database");

            return linkedDatabase.ScriptFolderProjectRoot is IGitLocalLocation;
        }

        /// <summary>
        /// History is shown for every link that is not generic. Explorer and command prompt below
        /// use the opposite rule.
        /// </summary>
        public bool IsHistoryMenuItemVisible(DatabaseId databaseId)
        {
            return !IsLinkedWithGeneric(databaseId);
        }

        public bool IsExplorerMenuItemVisible(DatabaseId databaseId)
        {
            return IsLinkedWithGeneric(databaseId);
        }

        public bool IsCommandPromptMenuItemVisible(DatabaseId databaseId)
        {
            return IsLinkedWithGeneric(databaseId);
        }

        /// <summary>
        /// Requires a bound database. With zero or several objects, no schema paths are resolved
        /// and the related scripts folder is opened directly. With exactly one object, the paths
        /// are resolved first under the task runner.
        /// </summary>
        public void OpenExplorer(IDatabaseObjectCollection objectCollection)
        {
            if (!TryGetCurrentBoundDatabase(out var boundDatabase))
                throw new InvalidOperationException("Must be bound to database to show history");

            if (objectCollection.ObjectIds.Count() != 1)
            {
                OpenExplorerWithSelection(boundDatabase, objectCollection, String.Empty);
                return;
            }

            // Shared between the two steps: the first assigns it and the second reads it, so the
            // multi-step operation must run them in order. If nothing is assigned, the second step
            // sees an empty list and opens nothing.
            IEnumerable<string> schemaPaths = new List<string>();
            // Only a callable is obtained here. The path lookup itself runs inside the first
            // cancellable step.
            var cancellableSchemaPath = boundDatabase.GetCancellableSchemaPath(objectCollection.ObjectIds,
                                                                               objectCollection.ContainedObjectTypes);

            var getSchemaPathsOperation = CancellableOperationFactory.Create(UiStrings.OpenExplorerTaskResolveMapping, status =>
            {
                schemaPaths = cancellableSchemaPath();
            });

            var showSchemaPathsOperation = CancellableOperationFactory.Create(UiStrings.OpenExplorerTaskOpenWindow, status =>
            {
                OpenExplorerWithSelections(boundDatabase, objectCollection, schemaPaths);
            });

            m_WinformsUiTaskRunner.RunTask(new MultiStepCancellableOperation(getSchemaPathsOperation, showSchemaPathsOperation),
                                  UiStrings.OpenExplorerProgressRunning,
                                  UiStrings.OpenExplorerProgressSuccess,
                                  UiStrings.OpenExplorerProgressCancelling,
                                  UiStrings.OpenExplorerProgressCancelled,
                                  UiStrings.OpenExplorerProgressAborted,
                                  "An exception occurred whilst trying to open explorer");
        }

        /// <summary>
        /// Opens one Explorer window per resolved path. When there are no paths, nothing opens.
        /// </summary>
        static void OpenExplorerWithSelections(IBoundDatabase boundDatabase, IDatabaseObjectCollection objectCollection, IEnumerable<string> filesToSelect)
        {
            foreach (var fileToSelect in filesToSelect)
                OpenExplorerWithSelection(boundDatabase, objectCollection, fileToSelect);
        }

        static void OpenExplorerWithSelection(IBoundDatabase boundDatabase, IDatabaseObjectCollection objectCollection, string fileToSelect)
        {
            // The cast throws when the link root is not a GenericLocation. Callers rely on the
            // menu visibility checks to reach this only for generic links.
            GenericLocation genericLocation = (GenericLocation)boundDatabase.LinkedDatabaseDetails.ScriptFolderProjectRoot;
            WithWorkingFolder(genericLocation, () =>
                                                   {
                                                       string fullFileToSelect = Path.Combine(genericLocation.LocalRepositoryFolder, fileToSelect);
                                                       // An existing file is shown selected in Explorer.
                                                       // The path is wrapped in quotes so spaces do not
                                                       // split the argument.
                                                       if (File.Exists(fullFileToSelect))
                                                       {
                                                           Process.Start("explorer.exe", "/select,\"" + fullFileToSelect + "\"");
                                                           return;
                                                       }

                                                       // Falls back to the objects' scripts folder, and
                                                       // when that does not exist, to the repository root
                                                       // itself.
                                                       string fullFolderToOpen = Path.Combine(genericLocation.LocalRepositoryFolder, boundDatabase.GetRelatedScriptsFolder(objectCollection));
                                                       Process.Start(Directory.Exists(fullFolderToOpen) ? fullFolderToOpen : genericLocation.LocalRepositoryFolder);
                                                   });
        }

        /// <summary>
        /// Requires a bound database with a generic location. The prompt executable comes from the
        /// UI options rather than being fixed.
        /// </summary>
        public void OpenCommandPrompt(IDatabaseObjectCollection objectCollection)
        {
            if (!TryGetCurrentBoundDatabase(out var boundDatabase))
                throw new InvalidOperationException("Must be bound to database to show history");

            var genericLocation = (GenericLocation)boundDatabase.LinkedDatabaseDetails.ScriptFolderProjectRoot;

            WithWorkingFolder(genericLocation, () => 
            {
                var relativeFolder = boundDatabase.GetRelatedScriptsFolder(objectCollection);
                var fullFolder = Path.Combine(genericLocation.LocalRepositoryFolder, relativeFolder);

                // Starts in the objects' scripts folder when it exists, otherwise in the
                // repository root.
                var startInfo = new ProcessStartInfo(m_UiOptions.CommandPromptExecutable)
                                {
                                    WorkingDirectory = Directory.Exists(fullFolder) ? fullFolder : genericLocation.LocalRepositoryFolder
                                };

                Process.Start(startInfo);
            });
        }

        public void ShowObjectLocking()
        {
            ActivateTab(Tab.DatabaseLocking);
        }

        /// <summary>
        /// Guards actions that need the local repository folder. When the folder is missing, an
        /// error box names it and the action is skipped without throwing, so neither Explorer nor a
        /// prompt is started.
        /// </summary>
        static void WithWorkingFolder(GenericLocation genericLocation, Action action)
        {
            if (!Directory.Exists(genericLocation.LocalRepositoryFolder))
            {
                MessageBox.Show(string.Format(UiStrings.GenericLocationWorkingFolderNotFoundText, genericLocation.LocalRepositoryFolder), UiStrings.GenericLocationWorkingFolderNotFoundTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            action();
        }
    }
}
