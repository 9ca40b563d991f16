/*
 * A wizard step that chooses how the target database is protected before synchronization: a
 * snapshot, a Zalrilio SQL Backup or a native SQL Server backup. The two radio buttons and the
 * combo box all call UpdateCurrentBackupAction, which calls ChangedBackupAction. That method
 * stores m_CurrentBackupAction and shows exactly one of three stacked child pages, and IsValid and
 * HelpPageContext both read that field. RunBeforeAction must run before the page is used: it
 * refreshes the options, fills the combo, picks the initial action and loads both backup child
 * pages through one shared query service. RunAfterAction writes the choice back to the settings
 * service, the synchronization state and the options, and any child PropertyChanged is re-raised
 * as IsValidChanged.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using ZalriLio.SqlServer.SharedGUI.Services.BackupSettings;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    /// <summary>
    /// Wizard page that chooses between a snapshot, a Zalrilio SQL Backup and a native backup of the
    /// target. Validity and help follow whichever child page matches the current action.
    /// </summary>
    public class SyncBackupPage : BackupPageBase, ISynchronizationWizardPage
    {
        /// <summary>
        /// m_CurrentBackupAction starts at Snapshot, the enum's zero value, until
        /// ChangedBackupAction first sets it, so IsValid reads the snapshot child until then.
        /// </summary>
        private enum BackupAction
        {
            Snapshot,
            ZalriLioBackup,
            NativeBackup,
        }

        /// <summary>
        /// These exact strings are both the combo items and the values UpdateCurrentBackupAction
        /// compares SelectedItem against with Equals.
        /// </summary>
        private const string c_ZalriLioBackup = "Zalrilio SQL Backup";
        private const string c_NativeBackup = "Native SQL Server";
        private readonly ProjectBackupOptions m_BackupOptions;
        private readonly IBackupSettingsService m_BackupSettingsService;
        private readonly EngineEdition m_TargetEngineEdition;
        /// <summary>
        /// The snapshot radio is offered only when this is true and the target is a
        /// LiveDatabaseSource.
        /// </summary>
        private readonly bool m_ShowSnapshotOption;
        private readonly ISynchronizationState m_SynchronizationState;
        private readonly IDataSource m_TargetDataSource;

        /// <summary>
        /// Assigned only in ChangedBackupAction, which also switches the visible child page.
        /// </summary>
        private BackupAction m_CurrentBackupAction;
        /// <summary>
        /// Created anew on each RunBeforeAction and disposed either on the next run or when the
        /// control raises Disposed.
        /// </summary>
        private DatabaseQueryService m_DatabaseQueryService;

        public SyncBackupPage(ISynchronizationState synchronizationState,
                              ProjectBackupOptions backupOptions,
                              IDataSource targetDataSource,
                              EngineEdition targetEngineEdition,
                              IBackupSettingsService backupSettingsService,
                              bool showSnapshotOption)
        {
            m_SynchronizationState = synchronizationState;
            m_TargetDataSource = targetDataSource;
            m_BackupOptions = backupOptions;
            m_TargetEngineEdition = targetEngineEdition;
            m_BackupSettingsService = backupSettingsService;
            m_ShowSnapshotOption = showSnapshotOption;
            InitializeComponent();

            // The snapshot radio is shown only when both conditions hold; RunBeforeAction and the
            // radio handlers test the same conditions before choosing Snapshot.
            m_CreateSnapshot.Visible = m_ShowSnapshotOption && m_TargetDataSource is LiveDatabaseSource;

            tableLayoutPanel1.SendToBack();
            Disposed += OnDisposed;
            SyncWizardColors.SkinNavPanel(m_NavigationPanel);

            // This runs after SkinNavPanel so the inner layout takes the skinned colour rather
            // than the fixed colour set by the designer.
            m_CenterAlignLayout.BackColor = m_NavigationPanel.BackColor;
        }

        /// <summary>
        /// Reading always gives false, and setting throws NotSupportedException.
        /// </summary>
        public bool SkipPage
        {
            get { return false; }
            set { throw new NotSupportedException(); }
        }

        public event EventHandler<ValidEventArgs> IsValidChanged;

        /// <summary>
        /// Delegates to the child page that matches the current action, and throws for any value
        /// outside the three enum cases.
        /// </summary>
        public bool IsValid
        {
            get
            {
                switch (m_CurrentBackupAction)
                {
                    case BackupAction.Snapshot:
                        return m_SyncBackupPage_Snapshot.IsValid;

                    case BackupAction.ZalriLioBackup:
                        return m_SyncBackupPage_Backup.IsValid;

                    case BackupAction.NativeBackup:
                        return m_SyncBackupPage_NativeBackup.IsValid;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The snapshot action has its own help context, both backup actions share one, and any
        /// other value falls back to no context.
        /// </summary>
        public HelpPageContext HelpPageContext
        {
            get
            {
                switch (m_CurrentBackupAction)
                {
                    case BackupAction.Snapshot:
                        return new HelpPageContext(261L);

                    case BackupAction.ZalriLioBackup:
                    case BackupAction.NativeBackup:
                        return new HelpPageContext(260L);

                    default:
                        return new HelpPageContext(HelpContextId.NoContext);
                }
            }
        }

        public string SyncStepName
        {
            get { return "Backup of target"; }
        }

        public Control Page
        {
            get { return this; }
        }

        /// <summary>
        /// For an Azure SQL Database target whose sync action is not MergeSchema, the whole backup
        /// row (radio and combo) is hidden, leaving only the snapshot radio when it is visible.
        /// </summary>
        public void OnShowPage()
        {
            if (m_SynchronizationState.SyncAction != SynchronizationAction.MergeSchema && m_TargetEngineEdition == EngineEdition.SqlAzureDatabase)
            {
                m_PerformBackupLayout.Visible = false;
            }
        }

        /// <summary>
        /// Setting Checked or SelectedItem below raises the handlers, which call
        /// UpdateCurrentBackupAction. Right after Items.Clear the selection matches neither string,
        /// so those calls leave the action unchanged, and the explicit ChangedBackupAction call
        /// decides it. For example, BackupEnabled with provider Native gives NativeBackup.
        /// </summary>
        public async Task<bool> RunBeforeAction(IProgress<string> message, System.Threading.CancellationToken token)
        {
            // The options must be refreshed from the target before the combo is filled, because
            // the cached license type decides whether the Zalrilio item is offered.
            m_BackupOptions.UpdateFromDataSource(m_TargetDataSource, m_TargetEngineEdition);
            m_BackupType.Items.Clear();
            // Native is always added, so the combo holds one item when unlicensed and two
            // otherwise.
            if (m_BackupOptions.CachedSqbLicenseType != SqlBackupLicenseType.Unlicensed)
                m_BackupType.Items.Add(c_ZalriLioBackup);
            m_BackupType.Items.Add(c_NativeBackup);

            if (m_BackupOptions.BackupEnabled)
            {
                m_PerformBackup.Checked = true;

                if (m_BackupOptions.ProviderOfBackup == BackupProvider.Native)
                {
                    ChangedBackupAction(BackupAction.NativeBackup);
                    m_BackupType.SelectedItem = c_NativeBackup;
                }
                else
                {
                    ChangedBackupAction(BackupAction.ZalriLioBackup);
                    m_BackupType.SelectedItem = c_ZalriLioBackup;
                }
            }
            else if (m_ShowSnapshotOption && m_TargetDataSource is LiveDatabaseSource && m_BackupSettingsService.BackupTargetType == 0)
            {
                // The snapshot handler unchecks the backup radio because the snapshot option is
                // shown.
                m_CreateSnapshot.Checked = true;
                // An earlier snapshot file name is restored only when one was saved; otherwise the
                // child keeps its current name.
                if (m_SynchronizationState.SaveSnapshotFileInfo != null)
                {
                    m_SyncBackupPage_Snapshot.SnapshotFileName = m_SynchronizationState.SaveSnapshotFileInfo;
                }
                // Native is preselected so that switching to the backup radio finds a valid combo
                // selection; the snapshot radio still wins in UpdateCurrentBackupAction.
                m_BackupType.SelectedItem = c_NativeBackup;
                ChangedBackupAction(BackupAction.Snapshot);
            }
            else
            {
                m_PerformBackup.Checked = true;
                ChangedBackupAction(BackupAction.NativeBackup);
                m_BackupType.SelectedItem = c_NativeBackup;
            }

            // The page can be entered more than once, so the service from a previous run is
            // released before a new one is created.
            if (m_DatabaseQueryService != null)
            {
                m_DatabaseQueryService.Dispose();
                m_DatabaseQueryService = null;
            }

            // One query service backs both the folder browser and the validator, and both child
            // pages share these two objects. The two loads are awaited one after the other.
            m_DatabaseQueryService = DatabaseQueryService.Create(m_TargetDataSource, m_TargetEngineEdition);
            var folderBrowserService = new RemoteFolderBrowserService(m_DatabaseQueryService);
            var folderValidator = new RemoteFolderValidator(m_DatabaseQueryService);

            await m_SyncBackupPage_Backup.LoadSettings(folderValidator,
                                                       folderBrowserService,
                                                       m_BackupOptions,
                                                       m_TargetEngineEdition);
            await m_SyncBackupPage_NativeBackup.LoadSettings(folderValidator,
                                                             folderBrowserService,
                                                             m_BackupOptions,
                                                             m_TargetEngineEdition);
            return true;
        }

        /// <summary>
        /// BackupTargetDB is set to true for every action. BackupTargetType records 0 for a
        /// snapshot and 1 for either backup, which RunBeforeAction reads the next time the page is
        /// entered.
        /// </summary>
        public async Task<bool> RunAfterAction(IProgress<string> message, System.Threading.CancellationToken token)
        {
            m_BackupSettingsService.BackupTargetDB = true;
            switch (m_CurrentBackupAction)
            {
                case BackupAction.Snapshot:
                    m_BackupSettingsService.BackupTargetType = 0;
                    // Any of these assignments may throw a path exception. Each one is reported in
                    // a message box and the method returns false, but the assignments made before
                    // the failure stay applied.
                    try
                    {
                        m_BackupOptions.BackupEnabled = false;
                        m_SynchronizationState.SaveSnapshot = true;
                        m_SynchronizationState.SaveSnapshotFileInfo = m_SyncBackupPage_Snapshot.SnapshotFileName;
                    }
                    catch (ArgumentException)
                    {
                        MessageBox.Show("Snapshot path contains some invalid characters.", "Error in snapshot", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    catch (System.IO.PathTooLongException)
                    {
                        MessageBox.Show("Snapshot path exceeds the maximum path limit.", "Error in snapshot", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    catch (NotSupportedException)
                    {
                        MessageBox.Show("SQL Script path contains some invalid characters.", "Error in snapshot", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    break;

                // The backup cases clear SaveSnapshot and return the child's SaveSettings result,
                // so the child writes its settings into m_BackupOptions and decides success.
                case BackupAction.ZalriLioBackup:
                    m_BackupSettingsService.BackupTargetType = 1;
                    m_SynchronizationState.SaveSnapshot = false;
                    return await m_SyncBackupPage_Backup.SaveSettings(m_BackupOptions);

                case BackupAction.NativeBackup:
                    m_BackupSettingsService.BackupTargetType = 1;
                    m_SynchronizationState.SaveSnapshot = false;
                    return await m_SyncBackupPage_NativeBackup.SaveSettings(m_BackupOptions);

                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Only the snapshot case reaches here; the backup cases return from inside the switch.
            return true;
        }

        /// <summary>
        /// Attached in the constructor; this is where the query service is released, since Dispose
        /// only handles the components container.
        /// </summary>
        private void OnDisposed(object sender, EventArgs eventArgs)
        {
            if (m_DatabaseQueryService != null)
            {
                m_DatabaseQueryService.Dispose();
                m_DatabaseQueryService = null;
            }
        }

        /// <summary>
        /// The two radios sit in different containers, so WinForms does not uncheck one when the
        /// other is checked, and each handler clears the other by hand.
        /// </summary>
        private void m_CreateSnapshot_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ShowSnapshotOption && m_CreateSnapshot.Checked)
                m_PerformBackup.Checked = false;
            UpdateCurrentBackupAction();
        }

        /// <summary>
        /// This mirrors the snapshot handler. Unchecking the snapshot radio raises its handler too,
        /// and both then recompute the action.
        /// </summary>
        private void m_PerformBackup_CheckedChanged(object sender, EventArgs e)
        {
            if (m_PerformBackup.Checked)
                m_CreateSnapshot.Checked = false;
            UpdateCurrentBackupAction();
        }

        private void m_BackupType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCurrentBackupAction();
        }

        private void UpdateCurrentBackupAction()
        {
            // The combo is enabled only when there is a real choice (Zalrilio is licensed, giving
            // two items) and the backup radio is checked.
            m_BackupType.Enabled = m_BackupType.Items.Count > 1 && m_PerformBackup.Checked;

            // A checked snapshot radio takes priority over the combo. If SelectedItem matches
            // neither string, for example while it is null, the current action is kept.
            if (m_ShowSnapshotOption && m_CreateSnapshot.Checked)
            {
                ChangedBackupAction(BackupAction.Snapshot);
            }
            else
            {
                if (Equals(m_BackupType.SelectedItem, c_NativeBackup))
                {
                    ChangedBackupAction(BackupAction.NativeBackup);
                }

                if (Equals(m_BackupType.SelectedItem, c_ZalriLioBackup))
                {
                    ChangedBackupAction(BackupAction.ZalriLioBackup);
                }
            }
        }

        /// <summary>
        /// Exactly one child page is made visible and then asked to validate, so its validity
        /// reflects the new action. A value outside the three cases only updates the field.
        /// </summary>
        private void ChangedBackupAction(BackupAction newBackupAction)
        {
            m_CurrentBackupAction = newBackupAction;
            switch (m_CurrentBackupAction)
            {
                case BackupAction.Snapshot:
                    m_SyncBackupPage_Snapshot.Visible = true;
                    m_SyncBackupPage_Backup.Visible = false;
                    m_SyncBackupPage_NativeBackup.Visible = false;
                    m_SyncBackupPage_Snapshot.Validate(this, EventArgs.Empty);
                    break;

                case BackupAction.ZalriLioBackup:
                    m_SyncBackupPage_Snapshot.Visible = false;
                    m_SyncBackupPage_Backup.Visible = true;
                    m_SyncBackupPage_NativeBackup.Visible = false;
                    m_SyncBackupPage_Backup.Validate(this, EventArgs.Empty);
                    break;

                case BackupAction.NativeBackup:
                    m_SyncBackupPage_Snapshot.Visible = false;
                    m_SyncBackupPage_Backup.Visible = false;
                    m_SyncBackupPage_NativeBackup.Visible = true;
                    m_SyncBackupPage_NativeBackup.Validate(this, EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// All three children are wired to this handler in InitializeComponent, so a change in a
        /// hidden child also raises IsValidChanged, always with the validity of the current
        /// action's child.
        /// </summary>
        private void Child_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsValidChanged?.Invoke(this, new ValidEventArgs(IsValid));
        }

        #region visual studio generated designer code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Only the designer's components container is disposed here; the query service is released
        /// through the Disposed event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The top row, 100 pixels high, holds the two radios and the combo. The fill row stacks
        /// the three child pages docked Fill on top of each other, and ChangedBackupAction's
        /// Visible flags decide which one shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_MethodPanel = new System.Windows.Forms.Panel();
            this.m_SyncBackupPage_Backup = new ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard.SyncBackupPage_Backup();
            this.m_SyncBackupPage_NativeBackup = new ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard.SyncBackupPage_NativeBackup();
            this.m_SyncBackupPage_Snapshot = new ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard.SyncBackupPage_Snapshot();
            this.m_NavigationPanel = new System.Windows.Forms.Panel();
            this.m_CenterAlignLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_NavigationLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.m_CreateSnapshot = new System.Windows.Forms.RadioButton();
            this.m_PerformBackupLayout = new System.Windows.Forms.TableLayoutPanel();
            this.m_PerformBackup = new System.Windows.Forms.RadioButton();
            this.m_BackupType = new System.Windows.Forms.ComboBox();
            this.m_OptionsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.m_MethodPanel.SuspendLayout();
            this.m_NavigationPanel.SuspendLayout();
            this.m_CenterAlignLayout.SuspendLayout();
            this.m_NavigationLayout.SuspendLayout();
            this.m_PerformBackupLayout.SuspendLayout();
            this.SuspendLayout();
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.m_MethodPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.m_NavigationPanel, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1199, 633);
            this.tableLayoutPanel1.TabIndex = 5;
            //
            // m_MethodPanel
            //
            this.m_MethodPanel.Controls.Add(this.m_SyncBackupPage_Backup);
            this.m_MethodPanel.Controls.Add(this.m_SyncBackupPage_NativeBackup);
            this.m_MethodPanel.Controls.Add(this.m_SyncBackupPage_Snapshot);
            this.m_MethodPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MethodPanel.Location = new System.Drawing.Point(3, 103);
            this.m_MethodPanel.Name = "m_MethodPanel";
            this.m_MethodPanel.Padding = new System.Windows.Forms.Padding(15);
            this.m_MethodPanel.Size = new System.Drawing.Size(1193, 527);
            this.m_MethodPanel.TabIndex = 7;
            //
            // m_SyncBackupPage_Backup
            //
            this.m_SyncBackupPage_Backup.BackColor = System.Drawing.SystemColors.Window;
            this.m_SyncBackupPage_Backup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SyncBackupPage_Backup.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_SyncBackupPage_Backup.Location = new System.Drawing.Point(15, 15);
            this.m_SyncBackupPage_Backup.Margin = new System.Windows.Forms.Padding(4);
            this.m_SyncBackupPage_Backup.Name = "m_SyncBackupPage_Backup";
            this.m_SyncBackupPage_Backup.Padding = new System.Windows.Forms.Padding(10);
            this.m_SyncBackupPage_Backup.Size = new System.Drawing.Size(1163, 497);
            this.m_SyncBackupPage_Backup.TabIndex = 8;
            this.m_SyncBackupPage_Backup.PropertyChanged += this.Child_PropertyChanged;
            //
            // m_SyncBackupPage_NativeBackup
            //
            this.m_SyncBackupPage_NativeBackup.BackColor = System.Drawing.SystemColors.Window;
            this.m_SyncBackupPage_NativeBackup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SyncBackupPage_NativeBackup.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_SyncBackupPage_NativeBackup.Location = new System.Drawing.Point(15, 15);
            this.m_SyncBackupPage_NativeBackup.Margin = new System.Windows.Forms.Padding(4);
            this.m_SyncBackupPage_NativeBackup.Name = "m_SyncBackupPage_NativeBackup";
            this.m_SyncBackupPage_NativeBackup.Padding = new System.Windows.Forms.Padding(10);
            this.m_SyncBackupPage_NativeBackup.Size = new System.Drawing.Size(1163, 497);
            this.m_SyncBackupPage_NativeBackup.TabIndex = 9;
            this.m_SyncBackupPage_NativeBackup.PropertyChanged += this.Child_PropertyChanged;
            //
            // m_SyncBackupPage_Snapshot
            //
            this.m_SyncBackupPage_Snapshot.BackColor = System.Drawing.SystemColors.Window;
            this.m_SyncBackupPage_Snapshot.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SyncBackupPage_Snapshot.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.m_SyncBackupPage_Snapshot.Location = new System.Drawing.Point(15, 15);
            this.m_SyncBackupPage_Snapshot.Margin = new System.Windows.Forms.Padding(4);
            this.m_SyncBackupPage_Snapshot.Name = "m_SyncBackupPage_Snapshot";
            this.m_SyncBackupPage_Snapshot.Padding = new System.Windows.Forms.Padding(10);
            this.m_SyncBackupPage_Snapshot.Size = new System.Drawing.Size(1163, 497);
            this.m_SyncBackupPage_Snapshot.TabIndex = 10;
            this.m_SyncBackupPage_Snapshot.PropertyChanged += this.Child_PropertyChanged;
            //
            // m_NavigationPanel
            //
            this.m_NavigationPanel.Controls.Add(this.m_CenterAlignLayout);
            this.m_NavigationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NavigationPanel.Location = new System.Drawing.Point(15, 15);
            this.m_NavigationPanel.Margin = new System.Windows.Forms.Padding(15);
            this.m_NavigationPanel.Name = "m_NavigationPanel";
            this.m_NavigationPanel.Size = new System.Drawing.Size(1169, 70);
            this.m_NavigationPanel.TabIndex = 0;
            //
            // m_CenterAlignLayout
            //
            this.m_CenterAlignLayout.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(231)))), ((int)(((byte)(249)))));
            this.m_CenterAlignLayout.ColumnCount = 1;
            this.m_CenterAlignLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_CenterAlignLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_CenterAlignLayout.Controls.Add(this.m_NavigationLayout, 0, 0);
            this.m_CenterAlignLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CenterAlignLayout.Location = new System.Drawing.Point(0, 0);
            this.m_CenterAlignLayout.Margin = new System.Windows.Forms.Padding(0);
            this.m_CenterAlignLayout.Name = "m_CenterAlignLayout";
            this.m_CenterAlignLayout.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.m_CenterAlignLayout.RowCount = 1;
            this.m_CenterAlignLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_CenterAlignLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.m_CenterAlignLayout.Size = new System.Drawing.Size(1169, 70);
            this.m_CenterAlignLayout.TabIndex = 1;
            //
            // m_NavigationLayout
            //
            this.m_NavigationLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.m_NavigationLayout.AutoSize = true;
            this.m_NavigationLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_NavigationLayout.Controls.Add(this.m_CreateSnapshot);
            this.m_NavigationLayout.Controls.Add(this.m_PerformBackupLayout);
            this.m_NavigationLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_NavigationLayout.Location = new System.Drawing.Point(10, 10);
            this.m_NavigationLayout.Margin = new System.Windows.Forms.Padding(0);
            this.m_NavigationLayout.Name = "m_NavigationLayout";
            this.m_NavigationLayout.Size = new System.Drawing.Size(500, 50);
            this.m_NavigationLayout.TabIndex = 2;
            //
            // m_CreateSnapshot
            //
            this.m_CreateSnapshot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.m_CreateSnapshot.Location = new System.Drawing.Point(0, 0);
            this.m_CreateSnapshot.Margin = new System.Windows.Forms.Padding(0);
            this.m_CreateSnapshot.Name = "m_CreateSnapshot";
            this.m_CreateSnapshot.Size = new System.Drawing.Size(500, 25);
            this.m_CreateSnapshot.TabIndex = 3;
            this.m_CreateSnapshot.TabStop = true;
            this.m_CreateSnapshot.Text = "&Create a SQL Compare snapshot";
            this.m_CreateSnapshot.UseVisualStyleBackColor = true;
            this.m_CreateSnapshot.CheckedChanged += this.m_CreateSnapshot_CheckedChanged;
            //
            // m_PerformBackupLayout
            //
            this.m_PerformBackupLayout.ColumnCount = 2;
            this.m_PerformBackupLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_PerformBackupLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_PerformBackupLayout.Controls.Add(this.m_PerformBackup, 0, 0);
            this.m_PerformBackupLayout.Controls.Add(this.m_BackupType, 1, 0);
            this.m_PerformBackupLayout.Location = new System.Drawing.Point(0, 25);
            this.m_PerformBackupLayout.Margin = new System.Windows.Forms.Padding(0);
            this.m_PerformBackupLayout.Name = "m_PerformBackupLayout";
            this.m_PerformBackupLayout.RowCount = 1;
            this.m_PerformBackupLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_PerformBackupLayout.Size = new System.Drawing.Size(500, 25);
            this.m_PerformBackupLayout.TabIndex = 4;
            //
            // m_PerformBackup
            //
            this.m_PerformBackup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.m_PerformBackup.AutoSize = true;
            this.m_PerformBackup.Location = new System.Drawing.Point(0, 4);
            this.m_PerformBackup.Margin = new System.Windows.Forms.Padding(0);
            this.m_PerformBackup.Name = "m_PerformBackup";
            this.m_PerformBackup.Size = new System.Drawing.Size(167, 17);
            this.m_PerformBackup.TabIndex = 5;
            this.m_PerformBackup.TabStop = true;
            this.m_PerformBackup.Text = "&Perform a full backup using";
            this.m_PerformBackup.UseVisualStyleBackColor = true;
            this.m_PerformBackup.CheckedChanged += this.m_PerformBackup_CheckedChanged;
            //
            // m_BackupType
            //
            this.m_BackupType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.m_BackupType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_BackupType.FormattingEnabled = true;
            this.m_BackupType.Location = new System.Drawing.Point(167, 2);
            this.m_BackupType.Margin = new System.Windows.Forms.Padding(0);
            this.m_BackupType.Name = "m_BackupType";
            this.m_BackupType.Size = new System.Drawing.Size(161, 21);
            this.m_BackupType.TabIndex = 6;
            this.m_BackupType.SelectedIndexChanged += this.m_BackupType_SelectedIndexChanged;
            //
            // m_OptionsLayoutPanel
            //
            this.m_OptionsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_OptionsLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_OptionsLayoutPanel.Name = "m_OptionsLayoutPanel";
            this.m_OptionsLayoutPanel.Size = new System.Drawing.Size(200, 100);
            this.m_OptionsLayoutPanel.TabIndex = 2;
            //
            // SyncBackupPage
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Name = "SyncBackupPage";
            this.Size = new System.Drawing.Size(1199, 633);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.m_MethodPanel.ResumeLayout(false);
            this.m_NavigationPanel.ResumeLayout(false);
            this.m_CenterAlignLayout.ResumeLayout(false);
            this.m_CenterAlignLayout.PerformLayout();
            this.m_NavigationLayout.ResumeLayout(false);
            this.m_PerformBackupLayout.ResumeLayout(false);
            this.m_PerformBackupLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel m_OptionsLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel m_MethodPanel;
        private SyncBackupPage_Snapshot m_SyncBackupPage_Snapshot;
        private SyncBackupPage_Backup m_SyncBackupPage_Backup;
        private SyncBackupPage_NativeBackup m_SyncBackupPage_NativeBackup;
        private System.Windows.Forms.Panel m_NavigationPanel;
        private System.Windows.Forms.TableLayoutPanel m_CenterAlignLayout;
        private System.Windows.Forms.FlowLayoutPanel m_NavigationLayout;
        private System.Windows.Forms.TableLayoutPanel m_PerformBackupLayout;
        private System.Windows.Forms.RadioButton m_PerformBackup;
        private System.Windows.Forms.ComboBox m_BackupType;
        private System.Windows.Forms.RadioButton m_CreateSnapshot;

        #endregion
    }
}
