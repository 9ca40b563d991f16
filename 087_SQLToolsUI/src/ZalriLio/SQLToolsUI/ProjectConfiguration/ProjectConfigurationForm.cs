/*
 * Edits a comparison project in a dialog. The constructor clones the controller's project for
 * Cancel, fills the data-source, mapping and option controls, then adds the tabs in a fixed order.
 * Every later edit, whether to sources, mappings or options, funnels into OnSettingsChanged. That
 * method writes the state back into the project and refreshes the header, the Save, Compare and
 * deploy controls. Mapping tabs fetch a mapping executor when they become visible and register it
 * on every tab. Closing, Cancel and Compare each decide whether that executor is cancelled or
 * deleted, and whether the project is closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration {
	public partial class ProjectConfigurationForm : BaseForm {
		private readonly IController m_Controller;
		/// <summary>
		/// Clone of the controller's project taken before any control is populated; Cancel restores
		/// it when the main form already has a comparison.
		/// </summary>
		private readonly IProject m_OriginalProject;
		/// <summary>
		/// Controller option flags captured once and passed with the option list to
		/// GetMappingExecutor, RefreshOptions and SaveStatesIntoProject.
		/// </summary>
		private readonly long m_Options;
		/// <summary>
		/// Read from ComponentSettings by the first form constructed and reused by all later
		/// instances.
		/// </summary>
		private static IList<IOption> s_DefaultOptions;
		/// <summary>
		/// Passed to CompareNow; OnSettingsChanged sets it to true on any edit.
		/// </summary>
		private bool m_NewDataSources;
		/// <summary>
		/// True for the whole constructor, so option and settings handlers neither raise
		/// OptionChanged nor save state while controls are being filled.
		/// </summary>
		private readonly bool m_Initializing;
		/// <summary>
		/// Discarded when the form closes unless Cancel has already restored it and set it to null.
		/// </summary>
		private object m_SavedState;
		private bool m_Compared;
		/// <summary>
		/// Set only by Cancel with an existing comparison, so OnClosed does not cancel the mapping
		/// a second time.
		/// </summary>
		private bool m_Cancelled;
		private bool m_LaunchedAsEdit;
		/// <summary>
		/// Starts true so the first mapping tab to become visible does a full Populate rather than
		/// a heading refresh.
		/// </summary>
		private bool m_MappingsNeedRefresh = true;

		/// <summary>
		/// Raised with the changed option and the controller, for option changes made after
		/// initialization only.
		/// </summary>
		public event EventHandler<OptionEventArgs> OptionChanged;

		public ProjectConfigurationForm(IController controller, bool newDataSources, bool isLaunchedAsEdit)
		{
			ApplicationConfiguration.CurrentProjectConfigurationForm = this;
			m_LaunchedAsEdit = isLaunchedAsEdit;
			m_OriginalProject = ApplicationConfiguration.ProjectUtilities.Clone(controller.Project);
			m_SavedState = controller.SavedState;
			m_Initializing = true;
			m_Controller = controller;
			m_NewDataSources = newDataSources;
			// Captured before population because filling the controls may mark the project dirty;
			// the flag is put back further down.
			bool wasDirty = m_Controller.Project.Dirty;
			InitializeComponent();
			m_ProjectConfig.SetParentForm(this);
			m_OwnerMappingControl.DefaultsRestored += OwnerMappingControl_DefaultsRestored;
			m_OwnerMappingControl.MappingRemoved += OwnerMappingControl_UserActionPerformed;
			m_ProjectConfig.ProjectHeader = m_ProjectHeader;
			m_ProjectConfig.Populate(controller);
			m_Options = controller.Options;
			PopulateHeader();
			// Only the first form reads the defaults; later forms reuse the cached list.
			if (s_DefaultOptions == null) {
				s_DefaultOptions = ApplicationConfiguration.ComponentSettings.DefaultOptions;
			}
			ApplicationConfiguration.ComponentSettings.InitializeOptions(m_OptionController);
			m_OptionController.StandardDefaults = s_DefaultOptions;
			m_OptionController.DefaultsInLocalMachine = false;
			m_OptionController.OptionChanged += OptionController_OptionChanged;
			// Runs while m_Initializing is true, so any change notifications it causes are ignored
			// by OptionController_OptionChanged.
			m_OptionController.RestoreDefaults();
			Closing += ProjectConfigurationForm_Closing;
			// For existing data sources the controller refreshes the option list from the project;
			// new sources keep the restored defaults.
			if (!newDataSources) {
				RefreshOptions();
			}
			m_OwnerMappingControl.MappingRemoved += OnSettingsChanged;
			m_OwnerMappingControl.DefaultsRestored += EventHandler_ProjectConfiguration_ConfigurationChanged;
			// Tagging the page lets TabPage_VisibleChanged and executor registration treat the
			// mapping tab like the additional tabs.
			m_TabPageMapping.Tag = new ProjectConfigurationTab("", m_OwnerMappingControl);
			m_TabPageMapping.VisibleChanged += TabPage_VisibleChanged;
			m_btnCompareNow.Enabled = m_ProjectConfig.IsValidSourcesConfiguration();
			m_TabPageMapping.Enabled = true;
			// Save is enabled for a project with no file name yet or with unsaved changes;
			// UpdateTitle and OnSettingsChanged apply the same rule.
			m_btnSave.Enabled = controller.Project != null && (string.IsNullOrEmpty(controller.Project.FileName) || controller.Project.Dirty);
			if (ApplicationConfiguration.Licensing.Edition != Edition.Professional) {
				m_FastDeployRosette.Image = ApplicationConfiguration.ImageRepository.Rosette;
				_checkEditEnableFastDeploy.Enabled = ApplicationConfiguration.Licensing.IsProfessional();
			}
			m_NewDataSources = newDataSources;
			UpdateTitle();
			KeyPreview = true;
			KeyDown += ProjectConfigurationForm_KeyDown;
			// Undoes any dirty flag raised only by populating the controls.
			if (!wasDirty) {
				controller.Project.Dirty = false;
			}
			UpdateCompareButton();
			UpdateDeployNowControls();

			// Tab order is project configuration at 0, additional tabs from 1, then mapping, then
			// options last. With two additional tabs, mapping gets 3 and options 4. The help
			// handler relies on this order.
			m_TabControl.SuspendLayout();
			m_TabControl.Controls.Add(m_TabPageProjectConfig);
			IList<ProjectConfigurationTab> additionalTabs = ApplicationConfiguration.ComponentSettings.AdditionalProjectConfigurationTabs(this);
			int tabIndex = 1;
			if (additionalTabs != null) {
				foreach (ProjectConfigurationTab tab in additionalTabs) {
					TabPage page = CreateTabPage(tab);
					page.TabIndex = tabIndex++;
					page.VisibleChanged += TabPage_VisibleChanged;
					m_TabControl.Controls.Add(page);
				}
			}
			m_TabPageMapping.TabIndex = tabIndex++;
			m_TabControl.Controls.Add(m_TabPageMapping);
			m_TabPageOptions.TabIndex = tabIndex;
			m_TabControl.Controls.Add(m_TabPageOptions);
			m_TabControl.ResumeLayout(true);
			m_Initializing = false;
			// Called after m_Initializing is cleared, so changes the controller makes here go
			// through the normal handlers.
			controller.InitializeProjectConfigurationForm(this);
		}

		public IController Controller {
			get { return m_Controller; }
		}

		public ProjectConfiguration ProjectConfiguration {
			get { return m_ProjectConfig; }
		}

		/// <summary>
		/// Index follows the tab order set in the constructor.
		/// </summary>
		public void SetTabVisible(int tabIndex)
		{
			m_TabControl.SelectedIndex = tabIndex;
		}

		internal void ShowOptionsTab()
		{
			m_TabControl.SelectedTab = m_TabPageOptions;
		}

		/// <summary>
		/// Drops pending user mapping actions and forces the next visible mapping tab to repopulate
		/// fully.
		/// </summary>
		public void RefreshMappings()
		{
			if (m_OwnerMappingControl.GetUserActions() != null) {
				m_OwnerMappingControl.GetUserActions().Clear();
			}
			m_MappingsNeedRefresh = true;
			m_ProjectConfig.RefreshState(true);
		}

		/// <summary>
		/// Looks up the executor for the current sources and options, stops any mapping in progress
		/// and unregisters it from every tab; does nothing when there is none.
		/// </summary>
		private void CancelMapping()
		{
			IProject project = m_Controller.Project;
			IMappingExecutor executor = ApplicationConfiguration.ProjectUtilities.GetMappingExecutor(m_Controller, m_ProjectConfig, project, m_OptionController.Options, m_Options);
			if (executor != null) {
				executor.CancelMapping();
				UnregisterMappingExecutor(executor);
			}
		}

		/// <summary>
		/// If the form closed without a comparison, the executor is deleted. If the main form has
		/// no comparison, the project file lock is released and the project closed.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			if (!m_Cancelled) {
				CancelMapping();
			}
			if (!m_Compared) {
				ApplicationConfiguration.ProjectUtilities.DeleteMappingExecutor(m_Controller);
			}
			ApplicationConfiguration.CurrentProjectConfigurationForm = null;
			if (!ApplicationConfiguration.MainForm.HasComparison()) {
				AppCommands.ProjectFileLocks.GetInstance().ReleaseProjectFile(m_Controller.Project);
				AppCommands.CloseProject();
			}
		}

		/// <summary>
		/// Wraps an additional tab's frame in a page; the tick-based name keeps page names
		/// distinct, and the constructor overwrites TabIndex afterwards.
		/// </summary>
		private TabPage CreateTabPage(ProjectConfigurationTab tab)
		{
			TabPage page = new TabPage();
			page.SuspendLayout();
			page.Tag = tab;
			page.BackColor = SystemColors.Window;
			page.Controls.Add(tab.m_TabControl);
			page.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			page.Location = new Point(4, 25);
			page.Name = "newTabPage" + DateTime.Now.Ticks;
			page.Size = new Size(920, 496);
			m_TooltipController.SetSuperTip(page, null);
			page.TabIndex = 1;
			page.Text = tab.m_Caption;
			page.UseVisualStyleBackColor = true;
			page.ResumeLayout(false);
			return page;
		}

		/// <summary>
		/// Title updates from the project's dirty state are subscribed only while the form is
		/// visible and unsubscribed when it hides.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible) {
				m_Controller.Project.ProjectDirtyStateChanged += Project_DirtyStateChanged;
			} else {
				m_Controller.Project.ProjectDirtyStateChanged -= Project_DirtyStateChanged;
			}
		}

		/// <summary>
		/// When Tab lands on the header control, the header chooses which of its inner controls
		/// takes focus.
		/// </summary>
		protected override bool ProcessTabKey(bool forward)
		{
			bool handled = base.ProcessTabKey(forward);
			if (handled && ActiveControl == m_ProjectHeader) {
				return m_ProjectHeader.SelectNextHeaderControl(forward);
			}
			return handled;
		}

		private void Project_DirtyStateChanged(object sender, EventArgs e)
		{
			UpdateTitle();
		}

		/// <summary>
		/// Enter is always reported as handled. It presses the focused button if there is one;
		/// otherwise it presses Compare Now on the first tab only.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.Return) {
				NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), m_TabControl.SelectedTab == m_TabPageProjectConfig ? m_btnCompareNow : null);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Edit launches whose changes have no effect and whose folder sources are unchanged turn
		/// the button into OK, with Tag false so a click closes without comparing. Otherwise it
		/// shows Compare Now with an arrow for the sync direction and Tag true.
		/// </summary>
		private void UpdateCompareButton()
		{
			bool okOnly = false;
			if (m_LaunchedAsEdit) {
				okOnly = m_Controller.Project.ChangesEffect == UIProjectChangesEffect.None;
				okOnly = okOnly && !HasFolderChanged(m_Controller.Project.DataSource1);
				okOnly = okOnly && !HasFolderChanged(m_Controller.Project.DataSource2);
			}
			if (okOnly) {
				m_btnCompareNow.Text = "OK";
				m_btnCompareNow.Image = null;
				m_btnCompareNow.Tag = false;
				m_btnCompareNow.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
				m_btnCompareNow.ToolTip = "";
				return;
			}
			m_btnCompareNow.Text = "Compare &Now";
			m_btnCompareNow.Image = m_Controller.Project.Direction == UISyncDirection.From1To2
				? ApplicationConfiguration.ImageRepository.RightArrow16
				: ApplicationConfiguration.ImageRepository.LeftArrow16;
			m_btnCompareNow.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
			m_btnCompareNow.Tag = true;
			m_btnCompareNow.ToolTip = "Run the comparison now";
		}

		/// <summary>
		/// Only folder data sources can report a change; any other source, or null, counts as
		/// unchanged.
		/// </summary>
		private static bool HasFolderChanged(IDataSource dataSource)
		{
			FolderDataSource folder = dataSource as FolderDataSource;
			return folder != null && folder.DatabaseInformation.HasChanged;
		}

		/// <summary>
		/// Deploy controls are hidden when no DeployNowSettings exist. The EnableDeployNow option
		/// drives the button's visibility and the checkbox. The button is enabled only in
		/// Professional when sources are valid and the target is a live database: DataSource2 when
		/// syncing 1 to 2, otherwise DataSource1.
		/// </summary>
		private void UpdateDeployNowControls()
		{
			if (ApplicationConfiguration.DeployNowSettings == null) {
				m_ShowComparisonDetailsButton.Visible = false;
				m_FastDeployPanel.Visible = false;
				return;
			}
			if (m_OptionController.Options != null) {
				foreach (IOption option in m_OptionController.Options) {
					if (option.Value is bool && option.Identifier == "EnableDeployNow") {
						m_ShowComparisonDetailsButton.Visible = (bool)option.Value;
						_checkEditEnableFastDeploy.Checked = (bool)option.Value;
						break;
					}
				}
			}
			if (ApplicationConfiguration.Licensing.IsProfessional()) {
				bool targetIsLive = m_ProjectConfig.SyncDirection == UISyncDirection.From1To2
					? m_ProjectConfig.DataSource2 is LiveDatabaseSource
					: m_ProjectConfig.DataSource1 is LiveDatabaseSource;
				m_ShowComparisonDetailsButton.Enabled = m_ProjectConfig.IsValidSourcesConfiguration() && targetIsLive;
				return;
			}
			m_ShowComparisonDetailsButton.Enabled = false;
		}

		/// <summary>
		/// Works on the global controller rather than m_Controller and does nothing while a
		/// comparison exists. A dirty project prompts for save, and cancelling the prompt keeps the
		/// form open. Otherwise the controller is disposed and cleared.
		/// </summary>
		private static void ProjectConfigurationForm_Closing(object sender, CancelEventArgs e)
		{
			if (ApplicationConfiguration.MainForm.HasComparison()) {
				return;
			}
			if (ApplicationConfiguration.Controller.Project.Dirty && !ApplicationConfiguration.Controller.DoNotSave && AppCommands.PromptSaveProject() == DialogResult.Cancel) {
				e.Cancel = true;
				return;
			}
			ApplicationConfiguration.MainForm.ChangeButtonStates(false);
			ApplicationConfiguration.MainForm.HideContent();
			ApplicationConfiguration.Controller.Dispose();
			ApplicationConfiguration.Controller = null;
		}

		/// <summary>
		/// Ctrl+D flips the sync direction through the configuration control.
		/// </summary>
		private void ProjectConfigurationForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.D) {
				m_ProjectConfig.OnProjectDirectionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Changes made during construction are ignored; after that, each change is published and
		/// then treated as a settings change.
		/// </summary>
		private void OptionController_OptionChanged(object sender, EventArgs e)
		{
			if (m_Initializing) {
				return;
			}
			if (OptionChanged != null) {
				OptionChanged(this, new OptionEventArgs(sender as IOption, m_OptionController));
			}
			OnSettingsChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// When called off the UI thread, it re-invokes itself synchronously on that thread. Title
		/// is "Edit Project" for a project compared but never modified, and "New Project" with no
		/// file name. Otherwise it is the file name, so "Projects\Sales.sdc" gives "Sales.sdc",
		/// with "*" appended when dirty.
		/// </summary>
		private void UpdateTitle()
		{
			if (InvokeRequired) {
				Invoke(new MethodInvoker(UpdateTitle));
				return;
			}
			m_btnSave.Enabled = m_Controller.Project != null && (string.IsNullOrEmpty(m_Controller.Project.FileName) || m_Controller.Project.Dirty);
			if (m_Controller.Project != null && m_Controller.Project.LastCompared > default(DateTime) && m_Controller.Project.LastModified == default(DateTime)) {
				Text = "Edit Project";
			} else if (m_Controller.Project == null || string.IsNullOrEmpty(m_Controller.Project.FileName)) {
				Text = "New Project";
			} else {
				try {
					Text = new FileInfo(m_Controller.Project.FileName).Name;
				} catch {
					Text = "Edit Project";
				}
			}
			if (m_Controller.Project != null && m_Controller.Project.Dirty) {
				Text += "*";
			}
		}

		/// <summary>
		/// Header tab navigation is switched on only while base processing handles Tab. Return is
		/// swallowed here because ProcessCmdKey handles Enter.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			switch (keyData) {
				case Keys.Tab:
					m_ProjectHeader.SetTabNavigation(true);
					bool handled = base.ProcessDialogKey(keyData);
					m_ProjectHeader.SetTabNavigation(false);
					return handled;
				case Keys.Return:
					return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Any running mapping is cancelled first. In OK mode (Tag false) no comparison runs and
		/// the dialog closes with OK. A failed or cancelled comparison keeps the form open and
		/// re-runs the visibility handler to refresh the selected tab.
		/// </summary>
		private void m_btnCompareNow_Click(object sender, EventArgs e)
		{
			CancelMapping();
			bool compare = true;
			if (m_btnCompareNow.Tag is bool) {
				compare = (bool)m_btnCompareNow.Tag;
			}
			DialogResult result = DialogResult.OK;
			if (compare) {
				result = m_Controller.CompareNow(this, DesktopBounds, m_NewDataSources);
				m_Controller.UpdateOriginalProject();
			}
			if (result == DialogResult.OK) {
				DialogResult = result;
				m_Compared = true;
				Close();
				return;
			}
			TabPage_VisibleChanged(m_TabControl.SelectedTab, EventArgs.Empty);
		}

		/// <summary>
		/// If the deploy dialog asks to exit, this form closes; when the Closing handler has
		/// cleared the global controller, the main form closes too.
		/// </summary>
		private void m_ShowComparisonDetailsButton_Click(object sender, EventArgs e)
		{
			if (ZalriLio.SQLToolsUI.DeployDialog.DeployDialog.Show(this, m_Controller.Project, true) == ZalriLio.SQLToolsUI.DeployDialog.DeployDialog.Result.ExitApplication) {
				Close();
				if (ApplicationConfiguration.Controller == null) {
					ApplicationConfiguration.MainForm.Close();
				}
			}
		}

		/// <summary>
		/// Merges mapping-control actions not already held by the controller ahead of the
		/// controller's own list. For example, control [A, B] and controller [B, C] give [A, B, C].
		/// </summary>
		private void SaveStatesIntoProject()
		{
			m_ProjectConfig.SaveSoftState();
			List<SelectTableEvent> userActions = new List<SelectTableEvent>();
			if (m_OwnerMappingControl.GetUserActions() != null) {
				if (m_Controller.UserActions != null) {
					foreach (SelectTableEvent action in m_OwnerMappingControl.GetUserActions()) {
						if (!m_Controller.UserActions.Contains(action)) {
							userActions.Add(action);
						}
					}
				} else {
					userActions.AddRange(m_OwnerMappingControl.GetUserActions());
				}
			}
			if (m_Controller.UserActions != null) {
				userActions.AddRange(m_Controller.UserActions);
			}
			m_Controller.Project.SaveStatesIntoProject(m_OptionController.Options, m_Options, userActions);
		}

		private void RefreshOptions()
		{
			m_Controller.RefreshOptions(m_OptionController.Options, m_Options);
		}

		/// <summary>
		/// Acts only when a tagged page becomes visible and an executor exists. It registers the
		/// executor on all tabs, then does a full Populate if mappings are flagged or the frame has
		/// no content, and otherwise refreshes the heading only.
		/// </summary>
		private void TabPage_VisibleChanged(object sender, EventArgs e)
		{
			Control page = (Control)sender;
			if (!page.Visible || !(page.Tag is ProjectConfigurationTab)) {
				return;
			}
			IProject project = m_Controller.Project;
			IMappingExecutor executor = ApplicationConfiguration.ProjectUtilities.GetMappingExecutor(m_Controller, m_ProjectConfig, project, m_OptionController.Options, m_Options);
			ProjectConfigTabsFrame frame = ((ProjectConfigurationTab)page.Tag).m_TabControl;
			if (executor == null) {
				return;
			}
			RegisterMappingExecutor(executor);
			if (m_MappingsNeedRefresh || !frame.ContentCreated) {
				frame.Populate(executor, m_ProjectConfig.DataSource1, m_ProjectConfig.DataSource2, m_ProjectConfig.IsValidSourcesConfiguration());
				m_MappingsNeedRefresh = false;
				return;
			}
			frame.RepopulateHeading(executor, m_ProjectConfig.DataSource1, m_ProjectConfig.DataSource2);
		}

		private void RegisterMappingExecutor(IMappingExecutor executor)
		{
			foreach (TabPage page in m_TabControl.TabPages) {
				ProjectConfigurationTab tab = page.Tag as ProjectConfigurationTab;
				if (tab != null) {
					tab.m_TabControl.Register(executor);
				}
			}
		}

		private void UnregisterMappingExecutor(IMappingExecutor executor)
		{
			foreach (TabPage page in m_TabControl.TabPages) {
				ProjectConfigurationTab tab = page.Tag as ProjectConfigurationTab;
				if (tab != null) {
					tab.m_TabControl.UnRegister(executor);
				}
			}
		}

		/// <summary>
		/// Restoring default mappings discards recorded user actions and marks the project dirty.
		/// </summary>
		private void OwnerMappingControl_DefaultsRestored(object sender, EventArgs e)
		{
			m_Controller.Project.ClearUserActions();
			m_Controller.Project.Dirty = true;
			OnSettingsChanged(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Each mapping action is recorded on the project, which becomes dirty.
		/// </summary>
		private void OwnerMappingControl_UserActionPerformed(object sender, OwnerMappingControl.UserActionEventArgs e)
		{
			m_Controller.Project.AddUserAction(e.GetUserAction());
			m_Controller.Project.Dirty = true;
			OnSettingsChanged(sender, EventArgs.Empty);
		}

		/// <summary>
		/// The flag is only ever raised here. Event args of another type count as needing a
		/// refresh, and a raised flag also tells the controller the mapping configuration changed.
		/// </summary>
		private void EventHandler_ProjectConfiguration_ConfigurationChanged(object sender, EventArgs e)
		{
			if (!m_MappingsNeedRefresh) {
				ConfigurationChangedEventArgs args = e as ConfigurationChangedEventArgs;
				m_MappingsNeedRefresh = args != null ? args.RefreshMappings : true;
				if (m_MappingsNeedRefresh) {
					m_Controller.MappingConfigChanged = true;
				}
			}
			m_OwnerMappingControl.SetSyncDirection(m_ProjectConfig.SyncDirection);
			OnSettingsChanged(sender, e);
		}

		/// <summary>
		/// Central refresh for any edit. The header, compare and deploy updates must run before the
		/// Enabled check, because UpdateCompareButton sets the Tag it reads. OK mode is always
		/// enabled; compare mode needs valid sources.
		/// </summary>
		private void OnSettingsChanged(object sender, EventArgs e)
		{
			m_NewDataSources = true;
			if (!m_Initializing) {
				SaveStatesIntoProject();
			}
			m_btnSave.Enabled = m_Controller.Project != null && (string.IsNullOrEmpty(m_Controller.Project.FileName) || m_Controller.Project.Dirty);
			PopulateHeader();
			UpdateCompareButton();
			UpdateDeployNowControls();
			bool compare = true;
			if (m_btnCompareNow.Tag is bool) {
				compare = (bool)m_btnCompareNow.Tag;
			}
			m_btnCompareNow.Enabled = !compare || m_ProjectConfig.IsValidSourcesConfiguration();
		}

		/// <summary>
		/// Any failure while filling the header is swallowed so the edit that triggered it still
		/// completes.
		/// </summary>
		private void PopulateHeader()
		{
			try {
				m_ProjectHeader.Populate(m_ProjectConfig.DataSource1, m_ProjectConfig.DataSource2, m_ProjectConfig.SyncDirection);
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Index 0 is data sources, the last two tabs are mapping and options, and any tab between
		/// is an additional tab at index minus one. With TabCount 5, index 2 maps to additional tab
		/// 1.
		/// </summary>
		private void ProjectConfigurationForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			if (m_TabControl.SelectedIndex == 0) {
				HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.ProjectConfigurationDataSources);
			} else if (m_TabControl.SelectedIndex == m_TabControl.TabCount - 2) {
				HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.OwnerSchemaMappings);
			} else if (m_TabControl.SelectedIndex == m_TabControl.TabCount - 1) {
				HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.ProjectConfigurationOptions);
			} else {
				HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.ProjectConfigurationTabIndexContextID(m_TabControl.SelectedIndex - 1));
			}
			hlpevent.Handled = true;
		}

		private void ProjectConfigurationForm_Closed(object sender, EventArgs e)
		{
			if (m_SavedState != null) {
				m_Controller.DiscardSavedState(m_SavedState);
			}
		}

		/// <summary>
		/// Mappings are always cleared. With an existing comparison, the original project and saved
		/// state are restored and the mapping cancelled. The button's DialogResult then closes the
		/// form.
		/// </summary>
		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			m_Controller.Mappings = null;
			if (ApplicationConfiguration.MainForm.HasComparison()) {
				CancelMapping();
				m_Cancelled = true;
				m_Controller.ChangeProject(m_OriginalProject);
				m_Controller.RestoreSavedState(m_SavedState);
				m_SavedState = null;
				ApplicationConfiguration.MainForm.RestoreProject(m_OriginalProject);
			}
		}

		/// <summary>
		/// Unsubscribes itself so data sources are cleared only on the first activation.
		/// </summary>
		private void ProjectConfigurationForm_Activated(object sender, EventArgs e)
		{
			Activated -= ProjectConfigurationForm_Activated;
			m_ProjectConfig.ClearDataSources();
		}

		/// <summary>
		/// Returns true only when the save completed; exceptions are reported to the user and yield
		/// false.
		/// </summary>
		private bool SaveProject(bool saveAs)
		{
			try {
				if (UsefulFunctions.SafeSaveProjectWithDialog(ApplicationConfiguration.MainForm, m_Controller.Project, saveAs)) {
					UpdateTitle();
					return true;
				}
			} catch (Exception ex) {
				UsefulFunctions.CantSaveProject(ex);
			}
			return false;
		}

		/// <summary>
		/// Save stays disabled until the project becomes dirty again.
		/// </summary>
		private void m_btnSave_Click(object sender, EventArgs e)
		{
			if (SaveProject(false)) {
				m_btnSave.Enabled = false;
			}
		}

		private void m_btnSaveAs_Click(object sender, EventArgs e)
		{
			SaveProject(true);
		}

		/// <summary>
		/// When the project has no objects selected for sync, checking selects all and unchecking
		/// deselects all. The checkbox state is then written to the EnableDeployNow option.
		/// </summary>
		private void m_FastDeployCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!ApplicationConfiguration.DeployNowSettings.HasObjectsSelectedForSync(Controller.Project)) {
				if (_checkEditEnableFastDeploy.Checked) {
					ApplicationConfiguration.DeployNowSettings.SelectAllObjectsForSync(Controller.Project);
				} else {
					ApplicationConfiguration.DeployNowSettings.DeselectAllObjectsForSync(Controller.Project);
				}
			}
			if (m_OptionController.Options != null) {
				foreach (IOption option in m_OptionController.Options) {
					if (option.Value is bool && option.Identifier == "EnableDeployNow") {
						option.Value = _checkEditEnableFastDeploy.Checked;
						break;
					}
				}
			}
		}
	}
}
