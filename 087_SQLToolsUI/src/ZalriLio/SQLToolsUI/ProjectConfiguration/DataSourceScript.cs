/*
 * A WinForms control that lets the user pick a folder of SQL scripts as one side of a comparison,
 * checks it and reports the result. m_folderInfo is the working FolderDataSource: PopulateFrom
 * loads a clone into it, and GetNewDataSource hands a clone back out. Typing or browsing changes
 * the combo text, which updates the path, refreshes the folder state, colours the box and calls
 * OnConfigurationChanged. That method raises the base event only when the path, errors, get-latest
 * flag or database settings differ from the last snapshot. Text changes also start a background
 * validation thread that reports back through Invoke. A 300 ms timer keeps polling source control
 * to decide which links to show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.SQL;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource;
using DevExpress.Utils;
using System.Drawing;
using System.Threading;
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.Shared.Controls.Spinner;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;


namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    
    public class DataSourceScript : DataSourceBase
    {
        #region Fields
        private ComboBoxEdit m_Filename;
        private SimpleButton m_BrowseButton;
        private IContainer components;
        /// <summary>
        /// Set while CreateScriptsLink_LinkClicked selects an item in code, so TextChanged does not
        /// start a second validation.
        /// </summary>
        private bool programmaticChange = false;
        /// <summary>
        /// DateTime.MaxValue means no launch is pending. A launch click sets it five seconds ahead,
        /// and RefreshTicker hides the spinner once that time has passed.
        /// </summary>
        private DateTime m_dtLastLaunchClick = DateTime.MaxValue;
       
        protected System.Windows.Forms.TableLayoutPanel m_tlpScripts;

        private ToolTipController m_sControl;
        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanelScriptsFolder;

        private RequiresProfessionalControl m_RequiresProfessional;
        /// <summary>
        /// Errors stored with the source, compared with m_previousErrors (the errors after
        /// refreshing from disk). Any difference counts as a configuration change in
        /// OnConfigurationChanged, which then makes the two equal.
        /// </summary>
        private FolderInformationErrors m_originalErrors;
        private FolderInformationErrors m_previousErrors;
        private ScriptDatabaseInformation m_previousDatabaseInformation;
        /// <summary>
        /// Path at the last raised configuration change, part of the snapshot used by
        /// OnConfigurationChanged.
        /// </summary>
        private string m_previousFilePath;
        protected Label m_lblHeader;
        private System.Windows.Forms.TableLayoutPanel m_ScriptsLabelsPanel;
        private System.Windows.Forms.Panel m_ScriptsLabelPanel;
        private ScriptValidatorUserControl m_ScriptValidatorUserControl;
        private Panel m_ScriptsHelpPanel;
        /// <summary>
        /// The running background validation, if any. ValidateDB aborts it before starting a
        /// replacement.
        /// </summary>
        private Thread m_validateThread;
        /// <summary>
        /// Working copy of the data source. Callers get clones from GetNewDataSource, never this
        /// instance.
        /// </summary>
        private FolderDataSource m_folderInfo = new FolderDataSource("");
        /// <summary>
        /// True when this control edits the first data source. DatabasesAreValid and DatabaseSource
        /// use it to read the other side.
        /// </summary>
        private bool m_bDataSource1;
        private Label m_lblScriptsFolder;
        /// <summary>
        /// Snapshot of GetLatestVersion as 1 or 0. The initial -1 matches neither, so the first
        /// OnConfigurationChanged always raises the event.
        /// </summary>
        private int cloneCode = -1;
        /// <summary>
        /// True while the filename editor has focus, so RefreshInfo does not paint the box pink
        /// during editing.
        /// </summary>
        private bool m_suppressWarningsCollectionExpanderRestore;
        private ProjectConfigurationForm m_form;
        /// <summary>
        /// Result of the last completed background validation. The ConfigurationChanged handler
        /// enables the create-scripts link only while this is false.
        /// </summary>
        private bool validate;
        private Panel m_ChangesetPanel;
        private InteractiveHelpAnchor m_ScriptsHelpAnchor;
        /// <summary>
        /// Last non-empty text that made TextChanged start a validation.
        /// </summary>
        private string m_FileNamePrevious;
        /// <summary>
        /// Text that ValidateDB last validated. Clearing it forces the next ValidateDB call to run.
        /// </summary>
        private string m_ValidatedFileName;
        protected TopLineGroupBox m_SQLChangesetGroupBox;
        private System.Windows.Forms.TableLayoutPanel m_tlpSourceControlIntegration;
        private LinkLabel m_LaunchScsLink;
        private PictureBox m_NoWorkingFolderImage;
        private LinkLabel m_RegisterFolderLink;
        private System.Windows.Forms.Timer WaitingTimer;
        private CheckEdit m_GetLatestVersionCheckBox;
        private InteractiveHelpAnchor m_ihaChangeset;
        private SpinnyWidget m_SourceControlSpinner;
        private LinkLabel m_CreateSchemaScripts;
        private LinkLabel m_EditScriptCompareOptions;
        private Spinner m_RefreshSpinnerDrawer;

        /// <summary>
        /// Error message shown as the filename tooltip title; null means a plain tooltip. Set by
        /// RefreshInfo and cleared by RestoreTriangleImage.
        /// </summary>
        private string m_ToolTip;
        /// <summary>
        /// Written by the validation thread and read inside the lambda it marshals to the UI
        /// thread.
        /// </summary>
        private bool m_validFolder;
        /// <summary>
        /// The user's get-latest preference. It survives while the folder is not under source
        /// control, so it comes back once the folder is covered.
        /// </summary>
        private bool m_GetLatestVersion;
        /// <summary>
        /// Whether source control covers the current path, recomputed by
        /// SetWorkingFolderLinkVisibilities.
        /// </summary>
        private bool validFolder = true;
        
        #endregion

         #region Constructor/Dispose function

        public DataSourceScript()
        {            
            InitializeComponent();
            m_lblHeader.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;
            m_lblScriptsFolder.Text = ProjectStrings.DataSourceScriptScriptFolderLabelText;
            m_lblHeader.Text = ProjectStrings.DataSourceScriptHeaderText;

            m_BrowseButton.Text = ProjectStrings.DataSourceScriptBrowseButtonText;
            m_CreateSchemaScripts.Text = ProjectStrings.DataSourceScriptCreateSchemaText;
            m_EditScriptCompareOptions.Text = ProjectStrings.DataSourceScriptEditScriptCompareOptionsText;

            m_ScriptsHelpAnchor.HelpText = ApplicationConfiguration.Help.HelpText_ScriptDataSource;
            m_ihaChangeset.HelpText = ApplicationConfiguration.Help.HelpText_ScriptDataSource_Changeset;

            m_NoWorkingFolderImage.Image = ApplicationConfiguration.ImageRepository.Warning_Low16;
            // Refreshes the still-empty working folder so the filename box starts with its normal
            // background and no error tooltip.
            RestoreTriangleImage();

            // Two handlers share this editor: the designer wires EditValueChanged to
            // OnTextChanged, which updates the path, and this TextChanged handler starts
            // background validation.
            m_Filename.TextChanged += TextChanged;
            
            if (!ApplicationConfiguration.CanSaveScripts)
            {
                m_Filename.Enabled = false;
                m_BrowseButton.Enabled = false;
            }

            m_RequiresProfessional.Text = m_RequiresProfessional.Label = String.Format(ProjectStrings.DataSourceScriptRequiresProfessional, ApplicationConfiguration.ProductName);
            m_SQLChangesetGroupBox.Visible = ApplicationConfiguration.SourceControlIntegration.UseSourceControl;
            m_CreateSchemaScripts.Visible = ApplicationConfiguration.ComponentSettings.ShowScriptCreateButtonInScriptDataSource;

            if (ApplicationConfiguration.Licensing.Edition == Edition.Professional || ApplicationConfiguration.Licensing.Edition == Edition.Trial)
            {
                m_RequiresProfessional.Visible = ApplicationConfiguration.Licensing.Edition != Edition.Professional;
                m_LaunchScsLink.Enabled = ApplicationConfiguration.SourceControlIntegration.UseSourceControl;
                m_RegisterFolderLink.Enabled = ApplicationConfiguration.SourceControlIntegration.UseSourceControl;
                m_GetLatestVersionCheckBox.Enabled = ApplicationConfiguration.SourceControlIntegration.UseSourceControl;
                WaitingTimer.Enabled = ApplicationConfiguration.SourceControlIntegration.UseSourceControl;
            }
            else
            {
                m_RequiresProfessional.Visible = true;
                m_LaunchScsLink.Enabled = false;
                m_RegisterFolderLink.Enabled = false;
                m_GetLatestVersionCheckBox.Enabled = false;
                WaitingTimer.Enabled = false;
            }

            // Both links start disabled. Validation, PopulateFrom or a text change enables them
            // later.
            m_EditScriptCompareOptions.Enabled = false;
            m_CreateSchemaScripts.Enabled = false;
            m_RegisterFolderLink.LinkClicked += new LinkLabelLinkClickedEventHandler(ConfigureInSCS);
            m_LaunchScsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(m_LaunchScsLink_LinkClicked);
            m_GetLatestVersionCheckBox.CheckedChanged += new EventHandler(GetLatestVersionCheckedChanged);
           
            WaitingTimer.Tick += new EventHandler(RefreshTicker);

            // Sets the initial link layout from the current source-control state.
            SetWorkingFolderLinkVisibilities();
            

        }

        [DefaultValue(true)]
		public override bool ShowSourceControl
        {
            [DebuggerStepThrough]
            get { return m_SQLChangesetGroupBox.Visible; }
            // Requests to show the group are ignored while integration is off, so it cannot appear
            // without source control.
            set
            {
                if(value && !ApplicationConfiguration.SourceControlIntegration.UseSourceControl)
                {
                    return;
                }
                m_SQLChangesetGroupBox.Visible = value;
            }
        }

		public override bool HeaderVisible
        {
            get { return m_lblHeader.Visible; }
            set { m_lblHeader.Visible = value; }
        }

        /// <summary>
        /// The polling timer runs only while visible. The subscription to the project form follows
        /// visibility: it is dropped when hidden and taken from the current form when shown again.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            WaitingTimer.Enabled = Visible && ApplicationConfiguration.SourceControlIntegration.UseSourceControl;

            if (!this.Visible && m_form != null)
            {
                m_form.ProjectConfiguration.ConfigurationChanged -= ProjectConfiguration_ConfigurationChanged;
                m_form = null;
            }
            if (this.Visible && m_form == null)
            {
                m_form = ApplicationConfiguration.CurrentProjectConfigurationForm;
                if (m_form != null)
                {
                    m_form.ProjectConfiguration.ConfigurationChanged += ProjectConfiguration_ConfigurationChanged;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Offers schema creation after a configuration change only while the last validation did
        /// not succeed.
        /// </summary>
        private void ProjectConfiguration_ConfigurationChanged(object sender, ConfigurationChangedEventArgs e)
        {
            if (!validate)
                m_CreateSchemaScripts.Enabled = true;
        }

        /// <summary>
        /// Ignores code-driven changes, empty text and text equal to the last validated entry, so
        /// each distinct folder is validated once from here.
        /// </summary>
        void TextChanged(object sender, EventArgs e)
        {
            if (programmaticChange)
                return;
            if (!string.IsNullOrEmpty(m_Filename.Text) && m_FileNamePrevious != m_Filename.Text)
            {
                ValidateDB();
                m_FileNamePrevious = m_Filename.Text;
            }
        }

        public override bool DataSource1
        {
            set
            {
                // The first data source's header is aligned left and the second's right.
                m_lblHeader.TextAlign = value ? ContentAlignment.TopLeft : ContentAlignment.TopRight;
                m_bDataSource1 = value;
                base.DataSource1 = value;
            }
        }

        public override bool HelpAnchorVisible
        {
            set { m_ScriptsHelpPanel.Visible = value; }
        }

    #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_lblScriptsFolder = new System.Windows.Forms.Label();
            this.m_RequiresProfessional = new ZalriLio.Shared.Controls.UI.RequiresProfessionalControl();
            this.m_Filename = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_sControl = new DevExpress.Utils.ToolTipController(this.components);
            this.m_ihaChangeset = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_lblHeader = new System.Windows.Forms.Label();
            this.m_ScriptsHelpPanel = new System.Windows.Forms.Panel();
            this.m_ScriptsHelpAnchor = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.m_tlpScripts = new System.Windows.Forms.TableLayoutPanel();
            this.m_TableLayoutPanelScriptsFolder = new System.Windows.Forms.TableLayoutPanel();
            this.m_BrowseButton = new DevExpress.XtraEditors.SimpleButton();
            this.m_ScriptsLabelPanel = new System.Windows.Forms.Panel();
            this.m_ScriptsLabelsPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_ScriptValidatorUserControl = new ScriptValidatorUserControl();
            this.m_CreateSchemaScripts = new System.Windows.Forms.LinkLabel();
            this.m_EditScriptCompareOptions = new System.Windows.Forms.LinkLabel();
            this.m_SQLChangesetGroupBox = new TopLineGroupBox();
            this.m_tlpSourceControlIntegration = new System.Windows.Forms.TableLayoutPanel();
            this.m_ChangesetPanel = new System.Windows.Forms.Panel();
            this.m_SourceControlSpinner = new ZalriLio.Shared.Controls.Spinner.SpinnyWidget();
            this.m_RefreshSpinnerDrawer = new ZalriLio.Shared.Controls.Spinner.Spinner(this.components);
            this.m_RegisterFolderLink = new System.Windows.Forms.LinkLabel();
            this.m_NoWorkingFolderImage = new System.Windows.Forms.PictureBox();
            this.m_LaunchScsLink = new System.Windows.Forms.LinkLabel();
            this.m_GetLatestVersionCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.WaitingTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_Filename.Properties)).BeginInit();
            this.m_ScriptsHelpPanel.SuspendLayout();
            this.m_tlpScripts.SuspendLayout();
            this.m_TableLayoutPanelScriptsFolder.SuspendLayout();
            this.m_ScriptsLabelPanel.SuspendLayout();
            this.m_ScriptsLabelsPanel.SuspendLayout();
            this.m_SQLChangesetGroupBox.SuspendLayout();
            this.m_tlpSourceControlIntegration.SuspendLayout();
            this.m_ChangesetPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NoWorkingFolderImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GetLatestVersionCheckBox.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblScriptsFolder
            // 
            this.m_lblScriptsFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblScriptsFolder.Location = new System.Drawing.Point(0, 0);
            this.m_lblScriptsFolder.Margin = new System.Windows.Forms.Padding(3);
            this.m_lblScriptsFolder.Name = "m_lblScriptsFolder";
            this.m_lblScriptsFolder.Size = new System.Drawing.Size(186, 30);
            this.m_sControl.SetSuperTip(this.m_lblScriptsFolder, null);
            this.m_lblScriptsFolder.TabIndex = 1;
            this.m_lblScriptsFolder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_RequiresProfessional
            // 
            this.m_RequiresProfessional.AutoSize = true;
            this.m_RequiresProfessional.CausesValidation = false;
            this.m_RequiresProfessional.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RequiresProfessional.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.m_RequiresProfessional.Label = "";
            this.m_RequiresProfessional.Location = new System.Drawing.Point(210, 123);
            this.m_RequiresProfessional.Name = "m_RequiresProfessional";
            this.m_RequiresProfessional.Size = new System.Drawing.Size(478, 24);
            this.m_sControl.SetSuperTip(this.m_RequiresProfessional, null);
            this.m_RequiresProfessional.TabIndex = 8;
            this.m_RequiresProfessional.TabStop = false;
            // 
            // m_Filename
            // 
            this.m_Filename.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Filename.Location = new System.Drawing.Point(3, 5);
            this.m_Filename.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.m_Filename.Name = "m_Filename";
            this.m_Filename.Properties.Appearance.Options.UseTextOptions = true;
            this.m_Filename.Properties.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisPath;
            this.m_Filename.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_Filename.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.m_Filename.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_Filename.Size = new System.Drawing.Size(448, 20);
            this.m_Filename.TabIndex = 0;
            this.m_Filename.ToolTipController = this.m_sControl;
            this.m_Filename.EditValueChanged += new System.EventHandler(this.OnTextChanged);
            this.m_Filename.Enter += new System.EventHandler(this.Filename_Enter);
            this.m_Filename.Leave += new System.EventHandler(this.Filename_Leave);
            // 
            // m_sControl
            // 
            this.m_sControl.AutoPopDelay = 60000;
            this.m_sControl.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.OnGetActiveObjectInfo);
            // 
            // m_ihaChangeset
            // 
            this.m_ihaChangeset.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ihaChangeset.HelpSource = null;
            this.m_ihaChangeset.Location = new System.Drawing.Point(231, 20);
            this.m_ihaChangeset.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.m_ihaChangeset.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_ihaChangeset.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_ihaChangeset.Name = "m_ihaChangeset";
            this.m_ihaChangeset.Size = new System.Drawing.Size(16, 16);
            this.m_sControl.SetSuperTip(this.m_ihaChangeset, null);
            this.m_ihaChangeset.TabIndex = 23;
            // 
            // m_lblHeader
            // 
            this.m_lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lblHeader.Font = new System.Drawing.Font("Tahoma", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblHeader.Location = new System.Drawing.Point(0, 0);
            this.m_lblHeader.Name = "m_lblHeader";
            this.m_lblHeader.Size = new System.Drawing.Size(691, 42);
            this.m_sControl.SetSuperTip(this.m_lblHeader, null);
            this.m_lblHeader.TabIndex = 13;
            // 
            // m_ScriptsHelpPanel
            // 
            this.m_ScriptsHelpPanel.Controls.Add(this.m_ScriptsHelpAnchor);
            this.m_ScriptsHelpPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_ScriptsHelpPanel.Location = new System.Drawing.Point(186, 0);
            this.m_ScriptsHelpPanel.Name = "m_ScriptsHelpPanel";
            this.m_ScriptsHelpPanel.Size = new System.Drawing.Size(21, 30);
            this.m_sControl.SetSuperTip(this.m_ScriptsHelpPanel, null);
            this.m_ScriptsHelpPanel.TabIndex = 1;
            // 
            // m_ScriptsHelpAnchor
            // 
            this.m_ScriptsHelpAnchor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_ScriptsHelpAnchor.HelpSource = null;
            this.m_ScriptsHelpAnchor.Location = new System.Drawing.Point(1, 7);
            this.m_ScriptsHelpAnchor.MaximumSize = new System.Drawing.Size(16, 16);
            this.m_ScriptsHelpAnchor.MinimumSize = new System.Drawing.Size(16, 16);
            this.m_ScriptsHelpAnchor.Name = "m_ScriptsHelpAnchor";
            this.m_ScriptsHelpAnchor.Size = new System.Drawing.Size(16, 16);
            this.m_sControl.SetSuperTip(this.m_ScriptsHelpAnchor, null);
            this.m_ScriptsHelpAnchor.TabIndex = 0;
            // 
            // m_tlpScripts
            // 
            this.m_tlpScripts.ColumnCount = 2;
            this.m_tlpScripts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.m_tlpScripts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.m_tlpScripts.Controls.Add(this.m_TableLayoutPanelScriptsFolder, 1, 1);
            this.m_tlpScripts.Controls.Add(this.m_RequiresProfessional, 1, 3);
            this.m_tlpScripts.Controls.Add(this.m_ScriptsLabelPanel, 0, 1);
            this.m_tlpScripts.Controls.Add(this.m_ScriptsLabelsPanel, 0, 0);
            this.m_tlpScripts.Controls.Add(this.m_EditScriptCompareOptions, 1, 2);
            this.m_tlpScripts.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_tlpScripts.Location = new System.Drawing.Point(0, 42);
            this.m_tlpScripts.Name = "m_tlpScripts";
            this.m_tlpScripts.RowCount = 5;
            this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpScripts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_tlpScripts.Size = new System.Drawing.Size(691, 260);
            this.m_sControl.SetSuperTip(this.m_tlpScripts, null);
            this.m_tlpScripts.TabIndex = 0;
            // 
            // m_TableLayoutPanelScriptsFolder
            // 
            this.m_TableLayoutPanelScriptsFolder.ColumnCount = 2;
            this.m_TableLayoutPanelScriptsFolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanelScriptsFolder.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.m_TableLayoutPanelScriptsFolder.Controls.Add(this.m_Filename, 0, 0);
            this.m_TableLayoutPanelScriptsFolder.Controls.Add(this.m_BrowseButton, 1, 0);
            this.m_TableLayoutPanelScriptsFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableLayoutPanelScriptsFolder.Location = new System.Drawing.Point(207, 60);
            this.m_TableLayoutPanelScriptsFolder.Margin = new System.Windows.Forms.Padding(0);
            this.m_TableLayoutPanelScriptsFolder.Name = "m_tlpScriptsFolder";
            this.m_TableLayoutPanelScriptsFolder.RowCount = 1;
            this.m_TableLayoutPanelScriptsFolder.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanelScriptsFolder.Size = new System.Drawing.Size(484, 30);
            this.m_sControl.SetSuperTip(this.m_TableLayoutPanelScriptsFolder, null);
            this.m_TableLayoutPanelScriptsFolder.TabIndex = 2;
            // 
            // m_BrowseButton
            // 
            this.m_BrowseButton.Location = new System.Drawing.Point(457, 5);
            this.m_BrowseButton.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.m_BrowseButton.Name = "m_BrowseButton";
            this.m_BrowseButton.Size = new System.Drawing.Size(24, 20);
            this.m_BrowseButton.TabIndex = 0;
            this.m_BrowseButton.Click += new System.EventHandler(this.m_BrowseButton_Click);
            // 
            // m_ScriptsLabelPanel
            // 
            this.m_ScriptsLabelPanel.Controls.Add(this.m_lblScriptsFolder);
            this.m_ScriptsLabelPanel.Controls.Add(this.m_ScriptsHelpPanel);
            this.m_ScriptsLabelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ScriptsLabelPanel.Location = new System.Drawing.Point(0, 60);
            this.m_ScriptsLabelPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_ScriptsLabelPanel.Name = "m_ScriptsLabelPanel";
            this.m_ScriptsLabelPanel.Size = new System.Drawing.Size(207, 30);
            this.m_sControl.SetSuperTip(this.m_ScriptsLabelPanel, null);
            this.m_ScriptsLabelPanel.TabIndex = 0;
            // 
            // m_ScriptsLabelsPanel
            // 
            this.m_ScriptsLabelsPanel.ColumnCount = 2;
            this.m_tlpScripts.SetColumnSpan(this.m_ScriptsLabelsPanel, 2);
            this.m_ScriptsLabelsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.m_ScriptsLabelsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.m_ScriptsLabelsPanel.Controls.Add(this.m_ScriptValidatorUserControl, 0, 1);
            this.m_ScriptsLabelsPanel.Controls.Add(this.m_CreateSchemaScripts, 1, 1);
            this.m_ScriptsLabelsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ScriptsLabelsPanel.Location = new System.Drawing.Point(0, 0);
            this.m_ScriptsLabelsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_ScriptsLabelsPanel.Name = "m_TableLayoutPanelCreateScripts";
            this.m_ScriptsLabelsPanel.RowCount = 2;
            this.m_ScriptsLabelsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.m_ScriptsLabelsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.m_ScriptsLabelsPanel.Size = new System.Drawing.Size(691, 60);
            this.m_sControl.SetSuperTip(this.m_ScriptsLabelsPanel, null);
            this.m_ScriptsLabelsPanel.TabIndex = 7;
            // 
            // m_ScriptValidatorUserControl
            // 
            this.m_ScriptValidatorUserControl.BackColor = System.Drawing.SystemColors.Window;
            this.m_ScriptValidatorUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ScriptValidatorUserControl.Location = new System.Drawing.Point(3, 30);
            this.m_ScriptValidatorUserControl.Name = "m_ScriptValidatorUserControl";
            this.m_ScriptValidatorUserControl.Size = new System.Drawing.Size(443, 27);
            this.m_sControl.SetSuperTip(this.m_ScriptValidatorUserControl, null);
            this.m_ScriptValidatorUserControl.TabIndex = 1;
            // 
            // m_CreateSchemaScripts
            // 
            this.m_CreateSchemaScripts.AutoSize = true;
            this.m_CreateSchemaScripts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CreateSchemaScripts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_CreateSchemaScripts.Location = new System.Drawing.Point(452, 27);
            this.m_CreateSchemaScripts.Name = "m_CreateSchemaScripts";
            this.m_CreateSchemaScripts.Size = new System.Drawing.Size(236, 33);
            this.m_sControl.SetSuperTip(this.m_CreateSchemaScripts, null);
            this.m_CreateSchemaScripts.TabIndex = 3;
            this.m_CreateSchemaScripts.TabStop = true;
            this.m_CreateSchemaScripts.Text = "Create Schema Scripts";
            this.m_CreateSchemaScripts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_CreateSchemaScripts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CreateScriptsLink_LinkClicked);
            // 
            // m_EditScriptCompareOptions
            // 
            this.m_EditScriptCompareOptions.AutoSize = true;
            this.m_EditScriptCompareOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_EditScriptCompareOptions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_EditScriptCompareOptions.Location = new System.Drawing.Point(210, 90);
            this.m_EditScriptCompareOptions.Name = "m_EditScriptCompareOptions";
            this.m_EditScriptCompareOptions.Size = new System.Drawing.Size(478, 30);
            this.m_sControl.SetSuperTip(this.m_EditScriptCompareOptions, null);
            this.m_EditScriptCompareOptions.TabIndex = 9;
            this.m_EditScriptCompareOptions.TabStop = true;
            this.m_EditScriptCompareOptions.Text = "Edit Script Compare Settings";
            this.m_EditScriptCompareOptions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_EditScriptCompareOptions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EditScriptCompareOptionsLink_LinkClicked);
            // 
            // m_SQLChangesetGroupBox
            // 
            this.m_SQLChangesetGroupBox.Controls.Add(this.m_tlpSourceControlIntegration);
            this.m_SQLChangesetGroupBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_SQLChangesetGroupBox.Location = new System.Drawing.Point(0, 216);
            this.m_SQLChangesetGroupBox.Name = "m_SQLChangesetGroupBox";
            this.m_SQLChangesetGroupBox.Size = new System.Drawing.Size(691, 86);
            this.m_sControl.SetSuperTip(this.m_SQLChangesetGroupBox, null);
            this.m_SQLChangesetGroupBox.TabIndex = 1;
            this.m_SQLChangesetGroupBox.TabStop = false;
            this.m_SQLChangesetGroupBox.Text = "Source control integration";
            // 
            // m_tlpSourceControlIntegration
            // 
            this.m_tlpSourceControlIntegration.ColumnCount = 2;
            this.m_tlpSourceControlIntegration.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.m_tlpSourceControlIntegration.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.m_tlpSourceControlIntegration.Controls.Add(this.m_ChangesetPanel, 1, 0);
            this.m_tlpSourceControlIntegration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tlpSourceControlIntegration.Location = new System.Drawing.Point(3, 17);
            this.m_tlpSourceControlIntegration.Name = "m_tlpSourceControlIntegration";
            this.m_tlpSourceControlIntegration.RowCount = 1;
            this.m_tlpSourceControlIntegration.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_tlpSourceControlIntegration.Size = new System.Drawing.Size(685, 66);
            this.m_sControl.SetSuperTip(this.m_tlpSourceControlIntegration, null);
            this.m_tlpSourceControlIntegration.TabIndex = 0;
            // 
            // m_ChangesetPanel
            // 
            this.m_ChangesetPanel.Controls.Add(this.m_SourceControlSpinner);
            this.m_ChangesetPanel.Controls.Add(this.m_RegisterFolderLink);
            this.m_ChangesetPanel.Controls.Add(this.m_NoWorkingFolderImage);
            this.m_ChangesetPanel.Controls.Add(this.m_LaunchScsLink);
            this.m_ChangesetPanel.Controls.Add(this.m_GetLatestVersionCheckBox);
            this.m_ChangesetPanel.Controls.Add(this.m_ihaChangeset);
            this.m_ChangesetPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ChangesetPanel.Location = new System.Drawing.Point(208, 3);
            this.m_ChangesetPanel.Name = "m_ChangesetPanel";
            this.m_ChangesetPanel.Size = new System.Drawing.Size(474, 60);
            this.m_sControl.SetSuperTip(this.m_ChangesetPanel, null);
            this.m_ChangesetPanel.TabIndex = 0;
            // 
            // m_SourceControlSpinner
            // 
            this.m_SourceControlSpinner.BackColor = System.Drawing.Color.Transparent;
            this.m_SourceControlSpinner.Location = new System.Drawing.Point(5, 20);
            this.m_SourceControlSpinner.Margin = new System.Windows.Forms.Padding(4);
            this.m_SourceControlSpinner.Name = "m_SourceControlSpinner";
            this.m_SourceControlSpinner.Size = new System.Drawing.Size(20, 20);
            this.m_SourceControlSpinner.SpinnerDrawer = this.m_RefreshSpinnerDrawer;
            this.m_sControl.SetSuperTip(this.m_SourceControlSpinner, null);
            this.m_SourceControlSpinner.TabIndex = 23;
            this.m_SourceControlSpinner.Visible = false;
            // 
            // m_RegisterFolderLink
            // 
            this.m_RegisterFolderLink.AutoSize = true;
            this.m_RegisterFolderLink.Location = new System.Drawing.Point(32, 22);
            this.m_RegisterFolderLink.Name = "m_RegisterFolderLink";
            this.m_RegisterFolderLink.Size = new System.Drawing.Size(122, 13);
            this.m_sControl.SetSuperTip(this.m_RegisterFolderLink, null);
            this.m_RegisterFolderLink.TabIndex = 21;
            this.m_RegisterFolderLink.TabStop = true;
            this.m_RegisterFolderLink.Text = "Register Working Folder";
            // 
            // m_NoWorkingFolderImage
            // 
            this.m_NoWorkingFolderImage.Location = new System.Drawing.Point(6, 20);
            this.m_NoWorkingFolderImage.Name = "WarningTriangleImage";
            this.m_NoWorkingFolderImage.Size = new System.Drawing.Size(16, 16);
            this.m_sControl.SetSuperTip(this.m_NoWorkingFolderImage, null);
            this.m_NoWorkingFolderImage.TabIndex = 20;
            this.m_NoWorkingFolderImage.TabStop = false;
            // 
            // m_LaunchScsLink
            // 
            this.m_LaunchScsLink.AutoSize = true;
            this.m_LaunchScsLink.Location = new System.Drawing.Point(32, 23);
            this.m_LaunchScsLink.Name = "m_LaunchScsLink";
            this.m_LaunchScsLink.Size = new System.Drawing.Size(118, 13);
            this.m_sControl.SetSuperTip(this.m_LaunchScsLink, null);
            this.m_LaunchScsLink.TabIndex = 19;
            this.m_LaunchScsLink.TabStop = true;
            this.m_LaunchScsLink.Text = "Launch SQL Changeset";
            // 
            // m_GetLatestVersionCheckBox
            // 
            this.m_GetLatestVersionCheckBox.Location = new System.Drawing.Point(5, 20);
            this.m_GetLatestVersionCheckBox.Name = "m_GetLatestVersionCheckBox";
            this.m_GetLatestVersionCheckBox.Properties.Caption = "&Get latest version from source control";
            this.m_GetLatestVersionCheckBox.Size = new System.Drawing.Size(269, 19);
            this.m_GetLatestVersionCheckBox.TabIndex = 18;
            // 
            // WaitingTimer
            // 
            this.WaitingTimer.Interval = 300;
            this.WaitingTimer.Tick += new System.EventHandler(this.RefreshTicker);
            // 
            // DataSourceScript
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_SQLChangesetGroupBox);
            this.Controls.Add(this.m_tlpScripts);
            this.Controls.Add(this.m_lblHeader);
            this.Name = "DataSourceScript";
            this.Size = new System.Drawing.Size(691, 302);
            this.m_sControl.SetSuperTip(this, null);
            this.Load += new System.EventHandler(this.DataSourceScript_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_Filename.Properties)).EndInit();
            this.m_ScriptsHelpPanel.ResumeLayout(false);
            this.m_tlpScripts.ResumeLayout(false);
            this.m_tlpScripts.PerformLayout();
            this.m_TableLayoutPanelScriptsFolder.ResumeLayout(false);
            this.m_ScriptsLabelPanel.ResumeLayout(false);
            this.m_ScriptsLabelsPanel.ResumeLayout(false);
            this.m_ScriptsLabelsPanel.PerformLayout();
            this.m_SQLChangesetGroupBox.ResumeLayout(false);
            this.m_tlpSourceControlIntegration.ResumeLayout(false);
            this.m_ChangesetPanel.ResumeLayout(false);
            this.m_ChangesetPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NoWorkingFolderImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GetLatestVersionCheckBox.Properties)).EndInit();
            this.ResumeLayout(false);

        }

#endregion
        #endregion


        private void m_BrowseButton_Click(object sender, EventArgs e)
        {
            if (!ApplicationConfiguration.CanSaveScripts)
            {
                return;
            }
            // The dialog is seeded with the full form of the current path. If GetFullPath rejects
            // the path, the raw path is used; with no path, the saved default folder is used.
            using (var folderChooser = new ModalFolderChooser {IsOpenDialog = true})
            {
                var success = false;

                try
                {
                    if (!String.IsNullOrEmpty(m_folderInfo.Path))
                    {
                        var success2 = false;
                        try
                        {
                            folderChooser.Folder = Path.GetFullPath(m_folderInfo.Path);
                        }
                        catch (ArgumentException)
                        {
                            success2 = true;
                        }
                        catch (System.Security.SecurityException)
                        {
                            success2 = true;
                        }
                        catch (NotSupportedException)
                        {
                            success2 = true;
                        }
                        catch (PathTooLongException)
                        {
                            success2 = true;
                        }
                        if (success2)
                        {
                            folderChooser.Folder = (m_folderInfo.Path);
                        }
                    }
                    else
                    {
                        folderChooser.Folder = ApplicationConfiguration.SavedApplicationOptions.DefaultScriptsFolder;
                    }
                }
                catch (ArgumentException)
                {
                    success = true;
                }
                catch (NotSupportedException)
                {
                    success = true;
                }
                catch (PathTooLongException)
                {
                    success = true;
                }
                // Assigning Folder threw for the current or default path, so the dialog falls back
                // to the default folder, and any failure there is ignored.
                if (success)
                {
                    try
                    {
                        folderChooser.Folder = (ApplicationConfiguration.SavedApplicationOptions.DefaultScriptsFolder);
                    }
                    catch
                    {
                    }
                }

                // Setting the text fires OnTextChanged and TextChanged, which update and validate
                // the folder. The parent is saved as the next starting point, e.g. choosing
                // C:\Scripts\Db1 stores C:\Scripts. A drive root gives null and keeps the old
                // default.
                if (folderChooser.ShowDialog(TopLevelControl) == DialogResult.OK)
                {
                    var strParentDir = Path.GetDirectoryName(folderChooser.Folder);
                    m_Filename.Text = folderChooser.Folder;
                    if (strParentDir != null)
                        ApplicationConfiguration.SavedApplicationOptions.DefaultScriptsFolder = strParentDir;
                }
                else
                {
                    // On cancel the existing path is re-read so the error state reflects the disk
                    // as it is now.
                    m_folderInfo.RefreshFromPath();
                }
                RestoreTriangleImage();
                OnConfigurationChanged(true);
            }
        }

        /// <summary>
        /// Records the path only when it has no errors and exists. It moves the path to the top of
        /// the combo list, removing any earlier copy first; path-related exceptions are swallowed
        /// so saving is not interrupted.
        /// </summary>
        private void AddCurrentPathToRecentPaths()
        {
            var folderInfo = (FolderDataSource)m_folderInfo.Clone();
            if (folderInfo.Errors == 0 && !String.IsNullOrEmpty(folderInfo.Path))
            {
                try
                {
                    if (Directory.Exists(folderInfo.Path))
                    {
                        ApplicationConfiguration.SavedApplicationOptions.RecentScriptFolders.Add(folderInfo.Path);
                        if (m_Filename.Properties.Items.IndexOf(folderInfo.Path) >= 0)
                        {
                            m_Filename.Properties.Items.Remove(folderInfo.Path);
                        }
                        m_Filename.Properties.Items.Insert(0, folderInfo.Path);
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (PathTooLongException)
                {
                }
                catch (IOException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }
        }

        #region DataSourceBase overrides

        /// <summary>
        /// May be called off the UI thread. The clone is taken first and the combo-list update is
        /// marshalled through Invoke when needed.
        /// </summary>
        public override IDataSource GetNewDataSource()
        {
            var returnValue = (FolderDataSource)m_folderInfo.Clone();
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(new MethodInvoker(AddCurrentPathToRecentPaths));
            }
            else
            {
                AddCurrentPathToRecentPaths();
            }
            return returnValue;
        }

        public override void PopulateFrom(IDataSource source, bool dataSource1 )
        {
            DataSource1 = dataSource1;

            var folderInfo = (FolderDataSource)source;
            // A null or non-folder source disables the control instead of loading anything.
            if(folderInfo == null)
            {
                Enabled = false;
                return;
            }

            if (!Enabled)
            {
                Enabled = true;
            }

            // Moves the ConfigurationChanged subscription to the current project form if it
            // changed since the last load.
            if (m_form != ApplicationConfiguration.CurrentProjectConfigurationForm)
            {
                if (m_form != null)
                {
                    m_form.ProjectConfiguration.ConfigurationChanged -= ProjectConfiguration_ConfigurationChanged;
                }
                m_form = ApplicationConfiguration.CurrentProjectConfigurationForm;
                if (m_form != null)
                {
                    m_form.ProjectConfiguration.ConfigurationChanged += ProjectConfiguration_ConfigurationChanged;
                }
            }

            // RefreshFromPath re-reads the folder, so the incoming database settings are saved and
            // put back. Its fresh error flags are kept, and the originals are remembered for the
            // change check.
            var currentData = folderInfo.DatabaseInformation;
            m_originalErrors = folderInfo.Errors;
            folderInfo.RefreshFromPath();
            m_previousErrors = folderInfo.Errors;
            folderInfo.DatabaseInformation = currentData;
            folderInfo.Errors = m_previousErrors;

            // Reading IsValid may start a background validation as a side effect.
            m_EditScriptCompareOptions.Enabled = IsValid;

            // Fires OnTextChanged against the old working copy, which the clone on the next line
            // then replaces.
            m_Filename.Text = folderInfo.Path;
            m_folderInfo = (FolderDataSource)folderInfo.Clone();
            RefreshInfo();
            m_GetLatestVersion = folderInfo.GetLatestVersion;
            // Snapshot of database settings, so later edits can be detected as changes.
            m_previousDatabaseInformation = m_folderInfo.DatabaseInformation.Clone();
            SetWorkingFolderLinkVisibilities();
            OnConfigurationChanged(true);
        }

         /// <summary>
         /// Raises the base event only if path, errors, get-latest flag or database settings differ
         /// from the snapshot, then updates the snapshot. Example: with only GetLatestVersion
         /// turned on and cloneCode 0, the event fires and cloneCode becomes 1; an identical second
         /// call does nothing.
         /// </summary>
         protected override void OnConfigurationChanged(bool refreshMappings)
         {
             if (m_previousFilePath != m_folderInfo.Path || m_previousErrors != m_originalErrors || 
                cloneCode != (m_folderInfo.GetLatestVersion ? 1 : 0) ||
                 !m_previousDatabaseInformation.Equals(m_folderInfo.DatabaseInformation))
                {
                    m_previousFilePath = m_folderInfo.Path;
                    m_originalErrors = m_previousErrors;
                    cloneCode = m_folderInfo.GetLatestVersion ? 1 : 0; 
                    m_previousDatabaseInformation = m_folderInfo.DatabaseInformation.Clone();
                    base.OnConfigurationChanged(refreshMappings);                
                }
         }
             #endregion

        /// <summary>
        /// Runs on the worker thread from ValidateDB. UI access goes through Invoke, and nothing is
        /// reported back if the handle does not exist yet.
        /// </summary>
        public void ValidateDatabase()
        {
            if (IsHandleCreated)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(StartSpin));                                
            }

            m_validFolder = false;
            var ws = WarningSeverity.Error;
            var scriptFolderExplanation = string.Empty;
            bool enableCreateButton = false;
            // The control's text must be read on the UI thread, so it is fetched through Invoke
            // when called from the worker.
            var fileName = (IsHandleCreated && InvokeRequired)
                ? (string)Invoke(new Func<string>(() => m_Filename.Text))
                : m_Filename.Text;

            try
            {
                m_validFolder = ApplicationConfiguration.ComponentSettings.IsScriptFolderValid(fileName, 
                    out scriptFolderExplanation, out ws, out enableCreateButton);
            }
                catch (Exception ex)
            {   
                // Any other exception is swallowed and leaves the folder invalid with Error
                // severity and an empty explanation.
                if (ex is OutOfMemoryException) throw;
            }

            if (IsHandleCreated)
            {
                Invoke(new MethodInvoker(() =>
                                               {
                                                   m_ScriptValidatorUserControl.StopSpinny();
                                                   // Syncs the path from the text and raises a
                                                   // configuration change before showing the result.
                                                   TellUpdate();
                                                   if (!m_validFolder)
                                                   {
                                                       // When the check gave no explanation, a default
                                                       // no-schema or valid-schema message is shown.
                                                       m_ScriptValidatorUserControl.DisplayMessage(ws,
                                                           (!string.IsNullOrEmpty(scriptFolderExplanation))
                                                               ? scriptFolderExplanation
                                                               : ProjectStrings.DataSourceScriptNoSchemaDetected);
                                                       m_CreateSchemaScripts.Enabled = enableCreateButton;
                                                       validate = false;
                                                   }
                                                   else
                                                   {
                                                       m_ScriptValidatorUserControl.DisplayMessage(ws,
                                                           (!string.IsNullOrEmpty(scriptFolderExplanation))
                                                               ? scriptFolderExplanation
                                                               : ProjectStrings.
                                                                     DataSourceScriptValidSchema);
                                                       m_CreateSchemaScripts.Enabled = enableCreateButton;
                                                       validate = true;
                                                       // The validated folder's database settings become
                                                       // the new snapshot, so reloading them is not seen as
                                                       // a user change.
                                                       ReAddDBInfo();                                                       
                                                   }
                                               }));                
            }
        }

        private void ReAddDBInfo()
        {
            m_folderInfo.RefreshFromPath();
            m_previousDatabaseInformation = m_folderInfo.DatabaseInformation.Clone();
        }

        /// <summary>
        /// Unlike the override, base.OnConfigurationChanged raises unconditionally, so listeners
        /// are told after every validation even if the snapshot matches.
        /// </summary>
        void TellUpdate()
        {
            OnTextChanged(null, EventArgs.Empty);               
            base.OnConfigurationChanged(true);
        }

        /// <summary>
        /// Reports the validity of the other data source: side 1 reads DataSource2Valid, and side 2
        /// reads DataSource1Valid. It is false with no form.
        /// </summary>
        private bool DatabasesAreValid()
        {
            if (m_form == null)
                return false;

            if (!m_bDataSource1)
                return m_form.ProjectConfiguration.DataSource1Valid;
            return m_form.ProjectConfiguration.DataSource2Valid;
        }

        /// <summary>
        /// The other side's data source, used to seed the create-scripts dialog; null when no form
        /// is attached.
        /// </summary>
        private IDataSource DatabaseSource
        {
            get
            {
                if (m_form == null)
                    return null;

                if (!m_bDataSource1)
                    return m_form.ProjectConfiguration.DataSource1;
                return m_form.ProjectConfiguration.DataSource2;
            }
        }

        /// <summary>
        /// Returns at once if this text was already validated. Otherwise the running thread is
        /// stopped and its spinner halted before a new one starts, so the older run does not go on
        /// to report on a stale folder name.
        /// </summary>
        protected void ValidateDB()
        {
            if (m_ValidatedFileName == m_Filename.Text)
                return;
            
            m_ValidatedFileName = m_Filename.Text; 
            if (m_validateThread != null)
            {
                m_ScriptValidatorUserControl.StopSpinny();                
                m_validateThread.Abort();
                m_validateThread = null;
            }

            m_validateThread = new Thread(ValidateDatabase);
            m_validateThread.Start();            
        }

        public override bool IsValid
        {
            get
            {
                // With script saving disabled, no folder is ever valid.
                if (!ApplicationConfiguration.CanSaveScripts)
                {
                    return false;
                }
                var result = true;
                if ((m_folderInfo == null) || (m_folderInfo.Errors != 0))
                    result = false;
                else if (!Directory.Exists(m_folderInfo.Path))
                    result = false;
                else if (Array.BinarySearch(CollationCatalog.Collations, m_folderInfo.DatabaseInformation.DefaultCollation) < 0)
                    result = false;                
                
                // A failed check also starts background validation of the current text, and the
                // getter returns false in that case.
                if (!result)
                {
                    ValidateDB();
                    if (!validate) return false;
                }
                return result;
            }
        }

        
        /// <summary>
        /// The box turns pink only if there are errors, none of them is
        /// DatabaseInformationNotFound, the path is non-empty and the editor is not focused. The
        /// message follows flag priority, e.g. PathNotFound|IOException gives the does-not-exist
        /// text.
        /// </summary>
        void RefreshInfo()
        {
            // Assume default colours and messages and modify below if incorrect
            var clrBackColour = SystemColors.Window;

            if ((m_folderInfo.Errors != 0) &&
                ((m_folderInfo.Errors & FolderInformationErrors.DatabaseInformationNotFound) == 0) && (!string.IsNullOrEmpty(m_folderInfo.Path)) && 
                (!m_suppressWarningsCollectionExpanderRestore))
            {
                // we have tracked some errors
                clrBackColour = Color.Pink;
                m_ToolTip = ProjectStrings.DataSourceScriptFilenameErrorNotValid;

                #region Select the correct message to show
                if ((m_folderInfo.Errors & FolderInformationErrors.PathNotFound)!=0)
                {
                    m_ToolTip = ProjectStrings.DataSourceScriptFilenameErrorDoesNotExist;
                }
                else if ((m_folderInfo.Errors & FolderInformationErrors.Unauthorized)!=0)
                {
                    m_ToolTip = ProjectStrings.DataSourceScriptFilenameErrorAccessDenied;
                }
                else if ((m_folderInfo.Errors & FolderInformationErrors.NotSupported)!=0)
                {
                    m_ToolTip = ProjectStrings.DataSourceScriptFilenameErrorNotSupported;
                }
                else if ((m_folderInfo.Errors & FolderInformationErrors.IOException)!=0)
                {
                    m_ToolTip = ProjectStrings.DataSourceScriptFilenameErrorCantRead;
                }
                #endregion

            }

            // Assigns only on a real change to avoid needless repaints.
            if (m_Filename.BackColor != clrBackColour)
                m_Filename.BackColor = clrBackColour;
        }
        

        /// <summary>
        /// Called every timer tick while visible, so each call opens a source-control connection.
        /// Any failure there is treated as not connectable.
        /// </summary>
        private void SetWorkingFolderLinkVisibilities()
        {
            bool connectable = ApplicationConfiguration.SourceControlIntegration.IsConnectable;
            bool covered = false;

            if (connectable)
            {
                try
                {
                    using(ISourceControlConnection p = ApplicationConfiguration.SourceControlIntegration.Open())
                    {
                        covered = p.IsPathCovered(m_folderInfo.Path);
                    }
                }
                catch
                {
                    connectable = false;
                }
            }

            // Not connectable shows the launch link. Connectable but not covered shows the warning
            // and register link. Covered shows the get-latest checkbox.
            m_LaunchScsLink.Visible = !connectable;
            if(connectable) m_SourceControlSpinner.Visible = false;

            validFolder = covered;

            m_NoWorkingFolderImage.Visible = connectable && !validFolder;
            m_RegisterFolderLink.Visible = connectable && !validFolder;
            m_GetLatestVersionCheckBox.Visible = validFolder;
            // Get-latest is set only when covered and preferred. Setting Checked may fire
            // GetLatestVersionCheckedChanged, which calls OnConfigurationChanged.
            m_folderInfo.GetLatestVersion = validFolder && m_GetLatestVersion;
            m_GetLatestVersionCheckBox.Checked = m_folderInfo.GetLatestVersion;
        }

        /// <summary>
        /// Clears the error tooltip first so RefreshInfo sets it again only if errors remain.
        /// </summary>
        private void RestoreTriangleImage()
        {
            m_ToolTip = null;
            m_folderInfo.RefreshFromPath();
            RefreshInfo();
        }

        /// <summary>
        /// Driven by EditValueChanged. It acts only on a non-empty text that differs from the
        /// working path, then updates validity, colouring and listeners.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            if (!ApplicationConfiguration.CanSaveScripts)
            {
                return;
            }

            if (!string.IsNullOrEmpty(m_Filename.Text) && m_folderInfo.Path != m_Filename.Text)
            {
                m_folderInfo.Path = m_Filename.Text;
                m_folderInfo.RefreshFromPath();
                m_EditScriptCompareOptions.Enabled = IsValid;
                RestoreTriangleImage();
                OnConfigurationChanged(true);
            }
        }

        private void Filename_Enter(object sender, EventArgs e)
        {
            m_suppressWarningsCollectionExpanderRestore = true;
        }

        /// <summary>
        /// Ending an edit lifts the colour suppression. The folder is re-read so pink can appear,
        /// and listeners are told.
        /// </summary>
        private void Filename_Leave(object sender, EventArgs e)
        {
            m_suppressWarningsCollectionExpanderRestore = false;
            m_folderInfo.Path = m_Filename.Text;
            m_folderInfo.RefreshFromPath();
            RestoreTriangleImage();
            OnConfigurationChanged(true);
        }
        
        /// <summary>
        /// Fills the combo list with saved recent folders, skipping ones already listed.
        /// </summary>
        private void DataSourceScript_Load(object sender, EventArgs e)
        {
            foreach (var t in ApplicationConfiguration.SavedApplicationOptions.RecentScriptFolders)
            {
                if (!m_Filename.Properties.Items.Contains(t))
                    m_Filename.Properties.Items.Add(t);
            }
        }

        private void OnGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Keyed by text plus pointer position. The full path is the tooltip text, and any
            // error message is the title.
            if (e.SelectedControl == m_Filename)
                e.Info =
                    (m_ToolTip == null)
                    ? new ToolTipControlInfo(m_Filename.Text + ' ' + e.ControlMousePosition, m_Filename.Text)
                    : new ToolTipControlInfo(m_Filename.Text + ' ' + e.ControlMousePosition, m_Filename.Text, m_ToolTip);
        }

        /// <summary>
        /// Fires every 300 ms. About 5 seconds after a launch click the spinner is hidden and the
        /// deadline reset to MaxValue.
        /// </summary>
        private void RefreshTicker(object sender, EventArgs e)
        {
            if (m_dtLastLaunchClick <= DateTime.UtcNow)
            {
                // done; stop waiting
                m_SourceControlSpinner.Visible = false;
                m_dtLastLaunchClick = DateTime.MaxValue;
            }
            SetWorkingFolderLinkVisibilities();
        }

        private void m_LaunchScsLink_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                ApplicationConfiguration.SourceControlIntegration.Launch();
                m_SourceControlSpinner.Visible = true;
                // The spinner stays up about five seconds while the launched tool starts, and the
                // timer then re-checks the links.
                m_dtLastLaunchClick = DateTime.UtcNow + TimeSpan.FromSeconds( 5 );
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex);
                MessageBox.Show(this, "SQL Compare was unable to start SQL Changeset. Try launching SQL Changeset from the Start menu.", "SQL Compare");
            }
        }

        private void GetLatestVersionCheckedChanged(object sender, EventArgs e)
        {
            m_folderInfo.GetLatestVersion = m_GetLatestVersionCheckBox.Checked;
            // The preference is stored only when the folder is covered, so an uncheck done in code
            // by SetWorkingFolderLinkVisibilities does not erase it.
            if (validFolder)
            {
                m_GetLatestVersion = m_GetLatestVersionCheckBox.Checked;
            }
            //do this to enable Refresh
            OnConfigurationChanged(false);
        }

        /// <summary>
        /// Opens the source-control configure-projects dialog; any failure opening the connection
        /// or dialog is swallowed.
        /// </summary>
        static void ConfigureInSCS( object sender, LinkLabelLinkClickedEventArgs e )
        {
            try
            {
                using(ISourceControlConnection p = ApplicationConfiguration.SourceControlIntegration.Open())
                {
                    p.ShowConfigureProjectsDialogue();
                }
            }
            catch
            {
                //ignore any errors in this process
            }
        }

        private void CreateScriptsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult dr;
            string filePath;
			// When the other side is a valid database, the dialog is seeded from it; otherwise it
			// gets only the current folder text.
			using (var dlg = DatabasesAreValid() ? new SaveScriptsForm(DatabaseSource, m_Filename.Text) : new SaveScriptsForm(m_Filename.Text))
            {
                dlg.ShowDialog(ApplicationConfiguration.MainForm);
                dr = dlg.DialogResult;
                filePath = dlg.FileInfo.FullName;
            }

            if (dr == DialogResult.OK)
            {
                // The new folder is added and selected with programmaticChange set, so TextChanged
                // is skipped. Clearing m_ValidatedFileName then forces ValidateDB to run.
                if (!String.IsNullOrEmpty(filePath))
                {
                    programmaticChange = true;
                    m_Filename.Properties.Items.Add(filePath);
                    m_Filename.SelectedItem = filePath;
                    programmaticChange = false;
                }
                m_ValidatedFileName = null;
                ValidateDB();
                
            }
            else
            {
                // Re-enables the link so the user can try again after cancelling.
                m_CreateSchemaScripts.Enabled = true;
            }
        }

        private void EditScriptCompareOptionsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var dlg = new EditCompareScriptProperties())
			{
                dlg.Init(m_folderInfo.DatabaseInformation);
                var dr = dlg.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    // The dialog's edits are merged into the current settings. Only a real change
                    // against the snapshot is flagged and written to the folder's settings file.
                    m_folderInfo.DatabaseInformation = dlg.MergeSettings(m_folderInfo.DatabaseInformation);
                    if (!m_previousDatabaseInformation.Equals(m_folderInfo.DatabaseInformation))
                    {
                        m_folderInfo.DatabaseInformation.HasChanged = true;
                        FolderUtils.WriteDatabaseInformationFile(m_folderInfo.DatabaseInformation, m_folderInfo.Path);
                    }
                    // Since the snapshot was not updated here, a real edit makes this raise the
                    // event and refresh the snapshot.
                    OnConfigurationChanged(true);
                }
            }

        }

        /// <summary>
        /// Invoked on the UI thread by ValidateDatabase before the worker starts checking.
        /// </summary>
        void StartSpin()
        {
            m_ScriptValidatorUserControl.StartSpinny(ProjectStrings.DataSourceScriptValidatingScriptFolderSpinnyText);
        }
    }
}
