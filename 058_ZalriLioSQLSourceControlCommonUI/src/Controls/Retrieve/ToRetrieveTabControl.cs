/*
 * Retrieve tab that hosts the change set viewer, a database and branch name header, a refresh
 * button and two retrieve panels, only one of them visible at a time. Link-state and
 * database-context events swap the panels: the working folder panel is shown when the linked
 * script folder is a working folder system, otherwise the VCS panel in DVCS or non-DVCS mode.
 * Viewer events drive enablement: an operation change disables the selection-dependent controls,
 * and a selection change enables them when anything is selected. Retrieve applies the viewer's
 * current change set, then refreshes while keeping selections. Pull may ask for confirmation
 * first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Dialogs;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Retrieve
{
    internal class ToRetrieveTabControl : UserControl,
        IListener<DatabaseLinkStateChangedEvent>,
        IListener<DatabaseContextChangedEvent>,
        IRequireInitialization
    {
        private readonly IDatabaseViewController m_DatabaseViewController;
        private readonly INonDisposingGetLatestService m_GetLatestService;
        private readonly IDependencyCallBacks m_DependencyCallBacks;
        private readonly UIOptions m_UIOptions;

        /// <summary>
        /// The panel currently shown. It starts as the VCS panel and is changed only by
        /// LayoutControlsFor, which keeps it the single visible panel of the two.
        /// </summary>
        private IRetrievePanel m_CurrentRetrievePanel;

        private IContainer components;
        private ToRetrieveChangeSetViewerControl m_ToRetrieveChangeSetViewerControl;
        private VersionControlSystemRetrievePanel m_VersionControlSystemRetrievePanel;
        private WorkingFolderRetrievePanel m_WorkingFolderRetrievePanel;
        private DatabaseAndBranchNameControl m_DatabaseAndBranchNameControl;
        private RefreshButtonControl m_RefreshButtonControl;


        /// <summary>
        /// Resolves all four dependencies from the service locator and chains to the injecting
        /// constructor.
        /// </summary>
        public ToRetrieveTabControl()
            : this(NinjectExtensions.ServiceLocator.Get<IDatabaseViewController>(),
                 NinjectExtensions.ServiceLocator.Get<INonDisposingGetLatestService>(),
                   NinjectExtensions.ServiceLocator.Get<IDependencyCallBacks>(),
                   NinjectExtensions.ServiceLocator.Get<UIOptions>())
        {
        }

        public ToRetrieveTabControl(
            IDatabaseViewController databaseViewController,
            INonDisposingGetLatestService getLatestService,
            IDependencyCallBacks dependencyCallBacks,
            UIOptions uiOptions)
        {
            m_DatabaseViewController = databaseViewController;
            m_GetLatestService = getLatestService;
            m_DependencyCallBacks = dependencyCallBacks;
            m_UIOptions = uiOptions;
            // Must run before the wiring below, because it creates every child control that the
            // following lines dereference.
            InitializeComponent();
            var currentBranchNameProvider = new CurrentBranchNameProvider(databaseViewController,
                new RemoteVcsOperationsProvider());
            m_DatabaseAndBranchNameControl.Initialize(currentBranchNameProvider, databaseViewController, uiOptions);
            m_RefreshButtonControl.RefreshClicked += RefreshButtonClick;
            // InitializeComponent leaves both panels hidden. The VCS panel is shown until a layout
            // event selects a different one.
            m_CurrentRetrievePanel = m_VersionControlSystemRetrievePanel;
            m_CurrentRetrievePanel.Visible = true;
            // Branch details are refreshed whenever the viewer's visibility changes, for example
            // when the tab is switched to.
            m_ToRetrieveChangeSetViewerControl.VisibleChanged += (sender, e) => m_DatabaseAndBranchNameControl.UpdateBranchDetails();
            m_ToRetrieveChangeSetViewerControl.OperationChanged += OperationChanged;
            m_ToRetrieveChangeSetViewerControl.SelectedDifferenceChanged += SelectedDifferenceChanged;
        }

        private void RetrieveButtonClick(object sender, EventArgs e)
        {
            Reporter.Do(() =>
            {
                // The change set is read at click time, so what gets retrieved is whatever the
                // viewer last loaded.
                var changeSetToRetrieve = m_ToRetrieveChangeSetViewerControl.CurrentChangeSet;
                m_GetLatestService.RetrieveChangeSet(changeSetToRetrieve, m_DependencyCallBacks);
                // Refreshes after the retrieve so the list reflects the applied changes, and
                // restores the previous selection.
                m_ToRetrieveChangeSetViewerControl.RememberSelectionsThenRefresh();
            });
        }

        /// <summary>
        /// Passing false disables retrieve while an operation runs. Controls come back on the next
        /// selection change.
        /// </summary>
        private void OperationChanged(object sender, EventArgs e) => EnableControls(false);

        private void SelectedDifferenceChanged(
            object sender, SelectedDifferenceChangedEventArgs e) =>
            EnableControls(e.SelectedChanges.Any());

        private void EnableControls(bool haveSelectedChanges)
        {
            // The panel receives both the selection state and whether the viewer is bound. The
            // refresh button depends only on binding.
            m_CurrentRetrievePanel.EnableControls(haveSelectedChanges, m_ToRetrieveChangeSetViewerControl.Bound);
            m_RefreshButtonControl.Enabled = m_ToRetrieveChangeSetViewerControl.Bound;
        }

        private void RefreshButtonClick(object sender, EventArgs e)
        {
            m_DatabaseAndBranchNameControl.UpdateBranchDetails();
            m_ToRetrieveChangeSetViewerControl.RememberSelectionsThenRefresh();
        }
        public void OnNext(DatabaseLinkStateChangedEvent message) => ReLayoutControls();

        public void OnNext(DatabaseContextChangedEvent message) => ReLayoutControls();

        private void ReLayoutControls()
        {
            // When no linked database details are available, the current layout is left unchanged.
            if (m_DatabaseViewController.TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails details))
            {
                var location = details.ScriptFolderProjectRoot;
                LayoutControlsFor(location.IsWorkingFolderSystem, location.IsDvcs);
            }
        }

        private void LayoutControlsFor(bool isLinkedToAWorkingFolder, bool isDvcs)
        {
            // ResumeLayout sits in finally so that layout is never left suspended if SetVcsMode or
            // a visibility change throws.
            SuspendLayout();
            try
            {
                var oldRetrievePanel = m_CurrentRetrievePanel;
                IRetrievePanel newRetrievePanel;
                if (isLinkedToAWorkingFolder)
                {
                    newRetrievePanel = m_WorkingFolderRetrievePanel;
                }
                else
                {
                    // Called every time the VCS panel is chosen, even if it is already current, so
                    // a switch between DVCS and non-DVCS still updates it.
                    m_VersionControlSystemRetrievePanel.SetVcsMode(isDvcs);
                    newRetrievePanel = m_VersionControlSystemRetrievePanel;
                }
                
                // Visibility is swapped only on a real change, which avoids hiding and reshowing
                // the same panel.
                if (oldRetrievePanel != newRetrievePanel)
                {
                    oldRetrievePanel.Visible = false;
                    newRetrievePanel.Visible = true;
                    m_CurrentRetrievePanel = newRetrievePanel;
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        private void PullButtonClick(object sender, EventArgs e)
        {
            // The confirmation dialog appears only while the option is set. Any result other than
            // OK cancels the pull, and the using block disposes the dialog either way.
            if (m_UIOptions.ShowPullConfirmation)
            {
                using (var dialog = new SimpleChoiceRememberingDialog(new PullConfirmationDialogInitializer(m_UIOptions)))
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                        return;
                }
            }
            m_ToRetrieveChangeSetViewerControl.PullAndRefreshChangeSetView();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// WinForms docks controls in reverse order of addition. The branch name header, added
        /// last, therefore sits topmost, followed by the two panels and the refresh button, and the
        /// viewer fills the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            m_RefreshButtonControl = new RefreshButtonControl();
            m_ToRetrieveChangeSetViewerControl = new ToRetrieveChangeSetViewerControl();
            m_VersionControlSystemRetrievePanel = new VersionControlSystemRetrievePanel();
            m_WorkingFolderRetrievePanel = new WorkingFolderRetrievePanel();
            m_DatabaseAndBranchNameControl = new DatabaseAndBranchNameControl();
            SuspendLayout();
            // 
            // m_ToRetrieveChangeSetViewerControl
            // 
            m_ToRetrieveChangeSetViewerControl.Dock = DockStyle.Fill;
            m_ToRetrieveChangeSetViewerControl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_ToRetrieveChangeSetViewerControl.Location = new Point(0, 43);
            m_ToRetrieveChangeSetViewerControl.Name = "m_ToRetrieveChangeSetViewerControl";
            m_ToRetrieveChangeSetViewerControl.Size = new Size(1000, 457);
            m_ToRetrieveChangeSetViewerControl.TabIndex = 1;
            // 
            // m_VersionControlSystemRetrievePanel
            // 
            m_VersionControlSystemRetrievePanel.Dock = DockStyle.Top;
            m_VersionControlSystemRetrievePanel.Location = new Point(0, 0);
            m_VersionControlSystemRetrievePanel.TabIndex = 0;
            m_VersionControlSystemRetrievePanel.Visible = false;
            m_VersionControlSystemRetrievePanel.RetrieveButtonClick += RetrieveButtonClick;
            m_VersionControlSystemRetrievePanel.PullButtonClick += PullButtonClick;
            // 
            // m_WorkingFolderRetrievePanel
            // 
            m_WorkingFolderRetrievePanel.Dock = DockStyle.Top;
            m_WorkingFolderRetrievePanel.Location = new Point(0, 0);
            m_WorkingFolderRetrievePanel.TabIndex = 0;
            m_WorkingFolderRetrievePanel.Visible = false;
            m_WorkingFolderRetrievePanel.RetrieveButtonClick += RetrieveButtonClick;
            // 
            // m_DatabaseAndBranchNameControl
            // 
            m_DatabaseAndBranchNameControl.BackColor = Color.White;
            m_DatabaseAndBranchNameControl.Dock = DockStyle.Top;
            m_DatabaseAndBranchNameControl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            m_DatabaseAndBranchNameControl.ForeColor = Color.Silver;
            m_DatabaseAndBranchNameControl.Location = new Point(0, 0);
            m_DatabaseAndBranchNameControl.Name = "m_DatabaseAndBranchNameControl";
            m_DatabaseAndBranchNameControl.Size = new Size(300, 28);
            m_DatabaseAndBranchNameControl.TabIndex = 4;
            // 
            // m_RefreshButtonControl
            // 
            m_RefreshButtonControl.Dock = DockStyle.Top;
            m_RefreshButtonControl.Location = new Point(0, 0);
            // 
            // ToRetrieveTabControl
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.White;
            Controls.Add(m_ToRetrieveChangeSetViewerControl);
            Controls.Add(m_RefreshButtonControl);
            Controls.Add(m_VersionControlSystemRetrievePanel);
            Controls.Add(m_WorkingFolderRetrievePanel);
            Controls.Add(m_DatabaseAndBranchNameControl);
            Padding = new Padding(0, 3, 0, 0);
            Name = "ToRetrieveTabControl";
            Size = new Size(1000, 500);
            ResumeLayout(false);
        }
    }
}
