/*
 * Hosts the commit tab: a change-set viewer, a branch header, a refresh button, a notifications
 * area and two check-in panels, of which only the one held in m_CurrentCheckInPanel is shown.
 * Viewer events flow through the delayed invoker into EnableControls, which sets what the current
 * panel allows, and bound-value changes rebuild the notifications. A commit starts from the
 * panel's callback, takes the viewer's change set and hands it with the message to the view
 * controller. Link-state and context events pick the panel based on whether the linked project
 * root is a working-folder system.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Dialogs;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit
{
    internal partial class ToCommitTabControl :
        UserControl,
        IListener<DatabaseLinkStateChangedEvent>,
        IListener<DatabaseContextChangedEvent>,
        IRequireInitialization
    {
        private readonly CommitNotificationsUiPopulator m_CommitNotificationsUiPopulator;
        private readonly IViewController m_ViewController;
        private readonly IDelayedInvoker m_DelayedInvoker;
        private readonly IUIOptions m_UiOptions;
        private readonly IUiTaskRunner m_UiTaskRunner;
        /// <summary>
        /// The panel that receives enable, clear and visibility calls; it starts as the
        /// version-control panel and is replaced only by LayoutControlsFor.
        /// </summary>
        private ICheckinPanel m_CurrentCheckInPanel;

        /// <summary>
        /// Resolves each dependency from the service locator so the control can be created without
        /// arguments.
        /// </summary>
        public ToCommitTabControl()
            : this(
                ServiceLocator.Get<CommitNotificationsUiPopulator>(),
                ServiceLocator.Get<CommitMessageWatermarkProvider>(),
                ServiceLocator.Get<IViewController>(),
                ServiceLocator.Get<IDelayedInvoker>(),
                ServiceLocator.Get<IUIOptions>(),
                ServiceLocator.Get<IUiTaskRunner>())
        {
        }

        private ToCommitTabControl(CommitNotificationsUiPopulator commitNotificationsUiPopulator,
            CommitMessageWatermarkProvider watermarkProvider, IViewController viewController,
            IDelayedInvoker delayedInvoker, IUIOptions uiOptions, IUiTaskRunner uiTaskRunner)
        {
            m_CommitNotificationsUiPopulator = commitNotificationsUiPopulator;
            m_ViewController = viewController;
            m_DelayedInvoker = delayedInvoker;
            m_UiOptions = uiOptions;
            m_UiTaskRunner = uiTaskRunner;
            // The child controls are created here, so every Initialize call and event hookup below
            // must come after it.
            InitializeComponent();

            var currentBranchNameProvider = new CurrentBranchNameProvider(viewController, new RemoteVcsOperationsProvider());
            m_DatabaseAndBranchNameControl.Initialize(currentBranchNameProvider, viewController, uiOptions);

            m_VersionControlSystemCheckInPanel.Initialize(
                m_ViewController,
                watermarkProvider,
                Commit);

            // This panel's callback passes no message, so Commit runs with its default empty
            // string.
            m_WorkingFolderCheckInPanel.Initialize(
                () => Commit());

            // The designer hides both panels; the version-control one is shown until a link event
            // reports a working folder.
            m_CurrentCheckInPanel = m_VersionControlSystemCheckInPanel;
            m_CurrentCheckInPanel.Visible = true;

            m_RefreshButtonControl.RefreshClicked += (sender, e) =>
            {
                RefreshChangeSetView();
                // After reloading, the panel is told its parent is visible so it can refresh its
                // own state.
                m_CurrentCheckInPanel.ParentVisibilityChanged(true);
            };
            m_ToCommitChangeSetViewerControl.OperationChanged += OperationChanged;
            m_ToCommitChangeSetViewerControl.SelectedDifferenceChanged += SelectedDifferenceChanged;
            m_ToCommitChangeSetViewerControl.DataSourceInitialized += DataSourceInitialized;
            m_ToCommitChangeSetViewerControl.BoundValueChanged += (sender, e) => PopulateNotifications();
        }

        private void PopulateNotifications()
        {
            // If there is no change set or no filtered list, nothing happens: old notifications
            // stay and the panel is not told.
            var differences = m_ToCommitChangeSetViewerControl.GetChangeSet()?.Changes.Filtered;
            if (differences != null)
            {
                // PushChanges is given as the action a notification can trigger.
                m_CommitNotificationsUiPopulator.PopulateNotifications(m_CommitNotificationsControl, differences, PushChanges);
                m_CurrentCheckInPanel.OnCommitListBoundValueChanged();
            }
        }

        private void PushChanges()
        {
            // When confirmation is enabled, any dialog result other than OK cancels the push and
            // skips the refresh.
            if (m_UiOptions.ShowPushConfirmation)
            {
                using (var dialog = new SimpleChoiceRememberingDialog(new PushConfirmationDialogInitializer(m_UiOptions)))
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;
                }
            }

            // The view is refreshed after the push so the tab shows the new state.
            Push();
            RefreshChangeSetView();
        }

        private void Push()
        {
            var pushOperation = GetPushOperation();
            m_UiTaskRunner.RunTask(
                pushOperation,
                UiStrings.PushDialogTitle_Running,
                UiStrings.PushDialogTitle_Success,
                UiStrings.PushDialogTitle_Canceling,
                UiStrings.PushDialogTitle_Canceled,
                UiStrings.PushDialogTitle_Aborted,
                UiStrings.PushDialogTitle_Error);
        }

        public void ClearCommitText()
        {
            m_CurrentCheckInPanel.ClearCommitText();
        }

        private void OperationChanged(object sender, EventArgs e)
        {
            // Any operation change disables the selection-dependent controls until the next grid
            // event enables them again.
            EnableControls(false);
        }

        private void SelectedDifferenceChanged(object sender, SelectedDifferenceChangedEventArgs e)
        {
            // The handler is deferred through the delayed invoker and is not run if the
            // application is shutting down.
            m_DelayedInvoker.InvokeIfNotShuttingDown(() => HandleGridChange(e.SelectedChanges));
        }

        private void DataSourceInitialized(object sender, DataSourceInitializedEventArgs e)
        {
            m_DelayedInvoker.InvokeIfNotShuttingDown(() => HandleGridChange(e.Changes));
        }

        private void HandleGridChange(IEnumerable<IDifference> changes)
        {
            // Layout is suspended while controls change state, and the finally block resumes it
            // even if enabling throws.
            SuspendLayout();
            try
            {
                EnableControls(changes.Any());
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Two separate rules apply: the panel decides its controls from haveSelectedChanges, while
        /// the panel itself and the refresh button follow the viewer's Bound flag; a bound viewer
        /// with no selection leaves the panel enabled but passes false to it.
        /// </summary>
        private void EnableControls(bool haveSelectedChanges)
        {
            m_CurrentCheckInPanel.EnableControls(haveSelectedChanges);
            m_CurrentCheckInPanel.Enabled = m_ToCommitChangeSetViewerControl.Bound;

            m_RefreshButtonControl.Enabled = m_ToCommitChangeSetViewerControl.Bound;
        }

        private void Commit(string commitMessage = "")
        {
            // Exceptions from the commit go through the error dialog reporter.
            ErrorDialog.Reporter.Do(() => CommitInner(commitMessage));
        }

        private void CommitInner(string commitMessage)
        {
            // The selection is saved before the change set is handed over, so it can be restored
            // after the viewer reloads.
            m_ToCommitChangeSetViewerControl.SaveSelectionState();

            var changeSet = m_ToCommitChangeSetViewerControl.RelinquishChangeSet();
            if (!m_ViewController.TryGetCurrentLinkedDatabase(out var linkedDatabaseDetails))
                throw new InvalidOperationException("Must be able to get a linked database");

            // The message is stored against the linked project root before the check-in runs.
            m_ViewController.RememberCommitMessage(
                linkedDatabaseDetails.ScriptFolderProjectRoot,
                commitMessage
            );

            // The change set was taken from the viewer, so from here the view controller checks it
            // in and disposes it.
            m_ViewController.CheckInAndDisposeChangeSet(changeSet, commitMessage);
        }
        
        private void ToCommitTabControlVisibleChanged(object sender, EventArgs e)
        {
            // Each show or hide clears notifications, refreshes the branch details and passes the
            // new visibility to the panel.
            m_CommitNotificationsControl.ClearNotifications();
            m_DatabaseAndBranchNameControl.UpdateBranchDetails();
            m_CurrentCheckInPanel.ParentVisibilityChanged(Visible);
        }

        private void RefreshChangeSetView()
        {
            m_CommitNotificationsControl.ClearNotifications();
            m_DatabaseAndBranchNameControl.UpdateBranchDetails();
            m_ToCommitChangeSetViewerControl.RememberSelectionsThenRefresh();
        }

        public void OnNext(DatabaseLinkStateChangedEvent message)
        {
            ReLayoutControls();
        }

        public void OnNext(DatabaseContextChangedEvent message)
        {
            ReLayoutControls();
        }

        private void ReLayoutControls()
        {
            // Notifications are cleared even when no database is linked; in that case the current
            // panel stays as it is.
            m_CommitNotificationsControl.ClearNotifications();

            if (m_ViewController.TryGetCurrentLinkedDatabase(out var linkedDetails))
                LayoutControlsFor(linkedDetails.ScriptFolderProjectRoot.IsWorkingFolderSystem);
        }

        private void LayoutControlsFor(bool isLinkedToAWorkingFolder)
        {
            SuspendLayout();
            try
            {
                var oldPanel = m_CurrentCheckInPanel;
                var newPanel = isLinkedToAWorkingFolder
                    ? (ICheckinPanel)m_WorkingFolderCheckInPanel
                    : m_VersionControlSystemCheckInPanel;

                // Re-selecting the panel already in use changes nothing, so repeated events do not
                // toggle visibility.
                if (oldPanel != newPanel)
                {
                    oldPanel.Visible = false;
                    newPanel.Visible = true;
                    m_CurrentCheckInPanel = newPanel;
                }

            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Returns null when no bound database is available.
        /// </summary>
        private ICancellableOperation GetPushOperation()
        {
            if (m_ViewController.TryGetCurrentBoundDatabase(out var boundDatabase))
            {
                return boundDatabase.GetCancellablePush();
            }
            return null;
        }
    }
}
