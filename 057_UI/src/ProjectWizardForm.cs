/*
 * Builds and edits a profiling project through a six-page wizard: profiler type, application type,
 * application details, IIS details, development-server details and method filter. Setting
 * CurrentProject copies the project's settings into the controls. Event handlers keep dependent
 * controls in step: IIS version, worker-process option, port validity, ASP.NET credentials and the
 * custom filter text. Finish validates the chosen application type, then calls SaveProject and
 * closes with OK. If validation fails, a one-shot flag cancels the next FormClosing so the dialog
 * stays open.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ActiproSoftware.Wizard;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.ServiceProcess;
using System.Text;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Transfer;
using ProfilerType = ZalriLio.Profiler.Engine.ProfilerType;
using ZalriLio.Profiler.Engine.IIS;
using ZalriLio.Profiler.UI;

internal sealed partial class ProjectWizardForm : WizardDialogForm
{
    /// <summary>
    /// Project being edited; assigned only through CurrentProject, which reloads every control from
    /// it.
    /// </summary>
    private Project m_Project;
    /// <summary>
    /// Working copies of the project's namespace lists, so the filter dialog can replace them
    /// without touching the project's own arrays.
    /// </summary>
    private string[] m_NamespacesToInclude;
    private string[] m_NamespacesToExclude;
    /// <summary>
    /// Chooses which list UpdateCustomFilterDescription describes: the include list when true, the
    /// exclude list when false.
    /// </summary>
    private bool m_IncludeNamespaces;
    /// <summary>
    /// Set true by most change handlers and reset to false as the last step of LoadProject.
    /// </summary>
    private bool m_Modified;
    /// <summary>
    /// One-shot flag: OnFinishButtonClick sets it on failed validation, and OnFormClosing cancels
    /// one close with it and then clears it.
    /// </summary>
    private bool m_CancelClose;
    /// <summary>
    /// True when either performance radio button is checked, false for memory profiling.
    /// </summary>
    private bool m_PerformanceProfiling = true;
    /// <summary>
    /// Backing value for SelectedIISVersion; m_IISVersionCombo_SelectedIndexChanged also writes it
    /// directly from the combo text.
    /// </summary>
    private IISVersion m_IISVersion;
    /// <summary>
    /// True only while the working-directory folder dialog is open, so OnHelpRequested ignores F1
    /// then.
    /// </summary>
    private bool m_BrowsingForFolder;
    private bool m_ManualCredentials;

    /// <summary>
    /// Raised by the ManualCredentials setter and handled only by OnManualCredentialsChanged, which
    /// switches the password box between editable and auto-detected.
    /// </summary>
    private event EventHandler ManualCredentialsChanged;

    public ProjectWizardForm()
    {
        // Controls must exist before the culture and available options are applied to them.
        InitializeComponent();
        WizardStrings.Culture = CultureInfo.CurrentCulture;
        ConfigureAvailableOptions();
        // Subscribed after ConfigureAvailableOptions, so the handler runs only for later
        // credential changes.
        ManualCredentialsChanged += new EventHandler(OnManualCredentialsChanged);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
		ActiproSoftware.Wizard.WindowsClassicWizardRenderer wizardClassicRenderer = new ActiproSoftware.Wizard.WindowsClassicWizardRenderer();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectWizardForm));
		this.pageApplicationType = new ActiproSoftware.Wizard.WizardPage();
		this.m_WebAppWebDev = new System.Windows.Forms.RadioButton();
		this.m_WindowsService = new System.Windows.Forms.RadioButton();
		this.m_WebAppIIS = new System.Windows.Forms.RadioButton();
		this.m_ComPlusApp = new System.Windows.Forms.RadioButton();
		this.m_DesktopApp = new System.Windows.Forms.RadioButton();
		this.pageApplicationDetails = new ActiproSoftware.Wizard.WizardPage();
		this.m_AppToProfile = new System.Windows.Forms.Label();
		this.m_Executable = new DevExpress.XtraEditors.ComboBoxEdit();
		this.m_ClientApp = new System.Windows.Forms.GroupBox();
		this.m_ComPlusClientArgs = new System.Windows.Forms.TextBox();
		this.label3 = new System.Windows.Forms.Label();
		this.label4 = new System.Windows.Forms.Label();
		this.m_ComPlusClient = new DevExpress.XtraEditors.ComboBoxEdit();
		this.m_StartOptions = new System.Windows.Forms.GroupBox();
		this.m_Arguments = new System.Windows.Forms.TextBox();
		this.label2 = new System.Windows.Forms.Label();
		this.label1 = new System.Windows.Forms.Label();
		this.m_WorkingDirectory = new DevExpress.XtraEditors.ButtonEdit();
		this.m_ServiceStartOptions = new System.Windows.Forms.GroupBox();
		this.m_ServiceArguments = new System.Windows.Forms.TextBox();
		this.label8 = new System.Windows.Forms.Label();
		this.exeFileDialog = new System.Windows.Forms.OpenFileDialog();
		this.pageMethodsFilter = new ActiproSoftware.Wizard.WizardPage();
		this.m_CustomFilterDescription = new System.Windows.Forms.Label();
		this.m_CustomFilterSettings = new System.Windows.Forms.Button();
		this.label9 = new System.Windows.Forms.Label();
		this.label7 = new System.Windows.Forms.Label();
		this.m_MethodFilter_Custom = new System.Windows.Forms.RadioButton();
		this.m_MethodFilter_All = new System.Windows.Forms.RadioButton();
		this.m_MethodFilter_AllDebug = new System.Windows.Forms.RadioButton();
		this.pageProfilerType = new ActiproSoftware.Wizard.WizardPage();
		this.m_ProfilerPerformanceFastText = new System.Windows.Forms.Label();
		this.m_ProfilerPerformanceFast = new System.Windows.Forms.RadioButton();
		this.m_ProfileMemoryText = new System.Windows.Forms.Label();
		this.label5 = new System.Windows.Forms.Label();
		this.m_ProfileMemory = new System.Windows.Forms.RadioButton();
		this.m_ProfilePerformance = new System.Windows.Forms.RadioButton();
		this.pageIISDetails = new ActiproSoftware.Wizard.WizardPage();
		this.m_ProfileInNewWorkerProcess_Label = new System.Windows.Forms.Label();
		this.m_IISProfilePort = new System.Windows.Forms.TextBox();
		this.m_IISProfilePort_Label = new System.Windows.Forms.Label();
		this.m_ASPCredentials = new System.Windows.Forms.GroupBox();
		this.m_DetectASPNETCredentials = new System.Windows.Forms.Button();
		this.label10 = new System.Windows.Forms.Label();
		this.m_Username_Label = new System.Windows.Forms.Label();
		this.m_ASPPassword = new System.Windows.Forms.TextBox();
		this.m_ASPUsername = new System.Windows.Forms.TextBox();
		this.m_WarningGroup = new System.Windows.Forms.GroupBox();
		this.m_Warning = new System.Windows.Forms.Label();
		this.m_WarningIcon = new System.Windows.Forms.PictureBox();
		this.m_ProfileInNewWorkerProcess = new System.Windows.Forms.CheckBox();
		this.m_IISVersionCombo = new System.Windows.Forms.ComboBox();
		this.m_IISVersion_Label = new System.Windows.Forms.Label();
		this.m_FrameworkVersionCombo = new System.Windows.Forms.ComboBox();
		this.m_FrameworkVersion_Label = new System.Windows.Forms.Label();
		this.label16 = new System.Windows.Forms.Label();
		this.m_PathToIISWebApplication = new DevExpress.XtraEditors.ComboBoxEdit();
		this.pageWebDevDetails = new ActiproSoftware.Wizard.WizardPage();
		this.m_WebDevVPath = new System.Windows.Forms.TextBox();
		this.m_WebDevVPath_Label = new System.Windows.Forms.Label();
		this.m_PathToWebDevWebApplication = new DevExpress.XtraEditors.ComboBoxEdit();
		this.m_WebDevPort = new System.Windows.Forms.TextBox();
		this.m_WebDevPort_Label = new System.Windows.Forms.Label();
		this.m_PathToWebDevWebApplication_Label = new System.Windows.Forms.Label();
		this.textBox2 = new System.Windows.Forms.TextBox();
		this.label12 = new System.Windows.Forms.Label();
		this.label13 = new System.Windows.Forms.Label();
		this.buttonEdit1 = new DevExpress.XtraEditors.ButtonEdit();
		((System.ComponentModel.ISupportInitialize)(this.Wizard)).BeginInit();
		this.pageApplicationType.SuspendLayout();
		this.pageApplicationDetails.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_Executable.Properties)).BeginInit();
		this.m_ClientApp.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_ComPlusClient.Properties)).BeginInit();
		this.m_StartOptions.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_WorkingDirectory.Properties)).BeginInit();
		this.m_ServiceStartOptions.SuspendLayout();
		this.pageMethodsFilter.SuspendLayout();
		this.pageProfilerType.SuspendLayout();
		this.pageIISDetails.SuspendLayout();
		this.m_ASPCredentials.SuspendLayout();
		this.m_WarningGroup.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_WarningIcon)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.m_PathToIISWebApplication.Properties)).BeginInit();
		this.pageWebDevDetails.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_PathToWebDevWebApplication.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.buttonEdit1.Properties)).BeginInit();
		this.SuspendLayout();
		// 
		// Wizard
		// 
		this.Wizard.BackButtonText = "< &Back";
		this.Wizard.ButtonFlatStyle = System.Windows.Forms.FlatStyle.System;
		this.Wizard.FinishButtonDistinct = true;
		this.Wizard.FinishButtonText = "&Finish";
		this.Wizard.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.Wizard.FormCancelButton = ActiproSoftware.Wizard.WizardCancelButtonDefault.Custom;
		this.Wizard.NextButtonText = "&Next >";
		this.Wizard.Pages.AddRange(new ActiproSoftware.Wizard.WizardPage[] {
        this.pageProfilerType,
        this.pageApplicationType,
        this.pageApplicationDetails,
        this.pageIISDetails,
        this.pageWebDevDetails,
        this.pageMethodsFilter});
		this.Wizard.Renderer = wizardClassicRenderer;
		this.Wizard.Size = new System.Drawing.Size(517, 408);
		this.Wizard.CancelButtonClick += new System.EventHandler(this.OnCancelButtonClick);
		this.Wizard.NextButtonClick += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.OnNextButtonClick);
		this.Wizard.FinishButtonClick += new System.EventHandler(this.OnFinishButtonClick);
		this.Wizard.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
		this.Wizard.SelectionChanging += new ActiproSoftware.Wizard.WizardPageCancelEventHandler(this.OnSelectionChanging);
		// 
		// pageApplicationType
		// 
		this.pageApplicationType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.pageApplicationType.Controls.Add(this.m_WebAppWebDev);
		this.pageApplicationType.Controls.Add(this.m_WindowsService);
		this.pageApplicationType.Controls.Add(this.m_WebAppIIS);
		this.pageApplicationType.Controls.Add(this.m_ComPlusApp);
		this.pageApplicationType.Controls.Add(this.m_DesktopApp);
		this.pageApplicationType.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
		this.pageApplicationType.HelpButtonVisible = false;
		this.pageApplicationType.InteriorPageHeaderImage = ((System.Drawing.Image)(resources.GetObject("pageApplicationType.InteriorPageHeaderImage")));
		this.pageApplicationType.Location = new System.Drawing.Point(16, 76);
		this.pageApplicationType.Name = "pageApplicationType";
		this.pageApplicationType.PageCaption = "Choose what to profile";
		this.pageApplicationType.PageDescription = "Please choose the type of application that you would like to profile.";
		this.pageApplicationType.Size = new System.Drawing.Size(485, 297);
		this.pageApplicationType.TabIndex = 14;
		// 
		// m_WebAppWebDev
		// 
		this.m_WebAppWebDev.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_WebAppWebDev.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WebAppWebDev.Location = new System.Drawing.Point(8, 120);
		this.m_WebAppWebDev.Name = "m_WebAppWebDev";
		this.m_WebAppWebDev.Size = new System.Drawing.Size(440, 24);
		this.m_WebAppWebDev.TabIndex = 2;
		this.m_WebAppWebDev.Text = "A&SP.NET web application hosted in the ASP.NET development web server";
		this.m_WebAppWebDev.CheckedChanged += new System.EventHandler(this.OnProjectTypeCheckedChanged);
		// 
		// m_WindowsService
		// 
		this.m_WindowsService.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_WindowsService.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WindowsService.Location = new System.Drawing.Point(8, 176);
		this.m_WindowsService.Name = "m_WindowsService";
		this.m_WindowsService.Size = new System.Drawing.Size(400, 24);
		this.m_WindowsService.TabIndex = 3;
		this.m_WindowsService.Text = ".NET &Windows service";
		this.m_WindowsService.CheckedChanged += new System.EventHandler(this.OnProjectTypeCheckedChanged);
		// 
		// m_WebAppIIS
		// 
		this.m_WebAppIIS.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_WebAppIIS.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WebAppIIS.Location = new System.Drawing.Point(8, 64);
		this.m_WebAppIIS.Name = "m_WebAppIIS";
		this.m_WebAppIIS.Size = new System.Drawing.Size(440, 24);
		this.m_WebAppIIS.TabIndex = 1;
		this.m_WebAppIIS.Text = "&ASP.NET web application hosted in IIS";
		this.m_WebAppIIS.CheckedChanged += new System.EventHandler(this.OnProjectTypeCheckedChanged);
		// 
		// m_ComPlusApp
		// 
		this.m_ComPlusApp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ComPlusApp.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_ComPlusApp.Location = new System.Drawing.Point(8, 232);
		this.m_ComPlusApp.Name = "m_ComPlusApp";
		this.m_ComPlusApp.Size = new System.Drawing.Size(448, 24);
		this.m_ComPlusApp.TabIndex = 4;
		this.m_ComPlusApp.Text = "&COM+ server application";
		this.m_ComPlusApp.CheckedChanged += new System.EventHandler(this.OnProjectTypeCheckedChanged);
		// 
		// m_DesktopApp
		// 
		this.m_DesktopApp.Checked = true;
		this.m_DesktopApp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_DesktopApp.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_DesktopApp.Location = new System.Drawing.Point(8, 8);
		this.m_DesktopApp.Name = "m_DesktopApp";
		this.m_DesktopApp.Size = new System.Drawing.Size(440, 24);
		this.m_DesktopApp.TabIndex = 0;
		this.m_DesktopApp.TabStop = true;
		this.m_DesktopApp.Text = ".NET &desktop application";
		this.m_DesktopApp.CheckedChanged += new System.EventHandler(this.OnProjectTypeCheckedChanged);
		// 
		// pageApplicationDetails
		// 
		this.pageApplicationDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.pageApplicationDetails.Controls.Add(this.m_AppToProfile);
		this.pageApplicationDetails.Controls.Add(this.m_Executable);
		this.pageApplicationDetails.Controls.Add(this.m_ClientApp);
		this.pageApplicationDetails.Controls.Add(this.m_StartOptions);
		this.pageApplicationDetails.Controls.Add(this.m_ServiceStartOptions);
		this.pageApplicationDetails.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
		this.pageApplicationDetails.HelpButtonVisible = false;
		this.pageApplicationDetails.InteriorPageHeaderImage = ((System.Drawing.Image)(resources.GetObject("pageApplicationDetails.InteriorPageHeaderImage")));
		this.pageApplicationDetails.Location = new System.Drawing.Point(16, 76);
		this.pageApplicationDetails.Name = "pageApplicationDetails";
		this.pageApplicationDetails.Size = new System.Drawing.Size(485, 317);
		this.pageApplicationDetails.TabIndex = 15;
		// 
		// m_AppToProfile
		// 
		this.m_AppToProfile.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_AppToProfile.Location = new System.Drawing.Point(8, 8);
		this.m_AppToProfile.Name = "m_AppToProfile";
		this.m_AppToProfile.Size = new System.Drawing.Size(448, 23);
		this.m_AppToProfile.TabIndex = 0;
		this.m_AppToProfile.Text = "Application:";
		// 
		// m_Executable
		// 
		this.m_Executable.Location = new System.Drawing.Point(8, 32);
		this.m_Executable.Name = "m_Executable";
		this.m_Executable.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_Executable.Properties.Appearance.Options.UseFont = true;
		this.m_Executable.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton("Dropdown", DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Browse", "Browse"),
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, ((System.Drawing.Image)(resources.GetObject("m_Executable.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Refresh", "Refresh")});
		this.m_Executable.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnButtonEditClick);
		this.m_Executable.Size = new System.Drawing.Size(464, 23);
		this.m_Executable.TabIndex = 0;
		this.m_Executable.SelectedIndexChanged += new System.EventHandler(this.OnExecutableSelectedIndexChanged);
		this.m_Executable.TextChanged += new System.EventHandler(this.OnExeTextChanged);
		this.m_Executable.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnExecutableKeyDown);
		// 
		// m_ClientApp
		// 
		this.m_ClientApp.Controls.Add(this.m_ComPlusClientArgs);
		this.m_ClientApp.Controls.Add(this.label3);
		this.m_ClientApp.Controls.Add(this.label4);
		this.m_ClientApp.Controls.Add(this.m_ComPlusClient);
		this.m_ClientApp.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_ClientApp.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ClientApp.Location = new System.Drawing.Point(0, -127);
		this.m_ClientApp.Name = "m_ClientApp";
		this.m_ClientApp.Size = new System.Drawing.Size(485, 156);
		this.m_ClientApp.TabIndex = 2;
		this.m_ClientApp.TabStop = false;
		this.m_ClientApp.Text = "Client application";
		// 
		// m_ComPlusClientArgs
		// 
		this.m_ComPlusClientArgs.Location = new System.Drawing.Point(8, 104);
		this.m_ComPlusClientArgs.Name = "m_ComPlusClientArgs";
		this.m_ComPlusClientArgs.Size = new System.Drawing.Size(464, 21);
		this.m_ComPlusClientArgs.TabIndex = 22;
		// 
		// label3
		// 
		this.label3.Location = new System.Drawing.Point(8, 80);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(100, 23);
		this.label3.TabIndex = 21;
		this.label3.Text = "&Arguments:";
		// 
		// label4
		// 
		this.label4.Location = new System.Drawing.Point(8, 24);
		this.label4.Name = "label4";
		this.label4.Size = new System.Drawing.Size(456, 23);
		this.label4.TabIndex = 18;
		this.label4.Text = "&Executable:";
		// 
		// m_ComPlusClient
		// 
		this.m_ComPlusClient.Location = new System.Drawing.Point(8, 48);
		this.m_ComPlusClient.Name = "m_ComPlusClient";
		this.m_ComPlusClient.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_ComPlusClient.Properties.Appearance.Options.UseFont = true;
		this.m_ComPlusClient.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton("Combo", DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Browse", "Browse")});
		this.m_ComPlusClient.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnButtonClick);
		this.m_ComPlusClient.Size = new System.Drawing.Size(464, 20);
		this.m_ComPlusClient.TabIndex = 19;
		// 
		// m_StartOptions
		// 
		this.m_StartOptions.Controls.Add(this.m_Arguments);
		this.m_StartOptions.Controls.Add(this.label2);
		this.m_StartOptions.Controls.Add(this.label1);
		this.m_StartOptions.Controls.Add(this.m_WorkingDirectory);
		this.m_StartOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_StartOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_StartOptions.Location = new System.Drawing.Point(0, 29);
		this.m_StartOptions.Name = "m_StartOptions";
		this.m_StartOptions.Size = new System.Drawing.Size(485, 144);
		this.m_StartOptions.TabIndex = 2;
		this.m_StartOptions.TabStop = false;
		this.m_StartOptions.Text = "Start options";
		// 
		// m_Arguments
		// 
		this.m_Arguments.Location = new System.Drawing.Point(8, 104);
		this.m_Arguments.Name = "m_Arguments";
		this.m_Arguments.Size = new System.Drawing.Size(464, 21);
		this.m_Arguments.TabIndex = 3;
		// 
		// label2
		// 
		this.label2.Location = new System.Drawing.Point(8, 80);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(100, 23);
		this.label2.TabIndex = 2;
		this.label2.Text = "Ar&guments:";
		// 
		// label1
		// 
		this.label1.Location = new System.Drawing.Point(8, 24);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(456, 23);
		this.label1.TabIndex = 0;
		this.label1.Text = "&Working Directory:";
		// 
		// m_WorkingDirectory
		// 
		this.m_WorkingDirectory.EditValue = "";
		this.m_WorkingDirectory.Location = new System.Drawing.Point(8, 48);
		this.m_WorkingDirectory.Name = "m_WorkingDirectory";
		this.m_WorkingDirectory.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WorkingDirectory.Properties.Appearance.Options.UseFont = true;
		this.m_WorkingDirectory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Browse", "Browse")});
		this.m_WorkingDirectory.Size = new System.Drawing.Size(464, 20);
		this.m_WorkingDirectory.TabIndex = 0;
		this.m_WorkingDirectory.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnWorkingDirectoryButtonClick);
		// 
		// m_ServiceStartOptions
		// 
		this.m_ServiceStartOptions.Controls.Add(this.m_ServiceArguments);
		this.m_ServiceStartOptions.Controls.Add(this.label8);
		this.m_ServiceStartOptions.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.m_ServiceStartOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ServiceStartOptions.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_ServiceStartOptions.Location = new System.Drawing.Point(0, 173);
		this.m_ServiceStartOptions.Name = "m_ServiceStartOptions";
		this.m_ServiceStartOptions.Size = new System.Drawing.Size(485, 144);
		this.m_ServiceStartOptions.TabIndex = 4;
		this.m_ServiceStartOptions.TabStop = false;
		this.m_ServiceStartOptions.Text = "Start options";
		// 
		// m_ServiceArguments
		// 
		this.m_ServiceArguments.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_ServiceArguments.Location = new System.Drawing.Point(8, 48);
		this.m_ServiceArguments.Name = "m_ServiceArguments";
		this.m_ServiceArguments.Size = new System.Drawing.Size(464, 21);
		this.m_ServiceArguments.TabIndex = 3;
		// 
		// label8
		// 
		this.label8.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.label8.Location = new System.Drawing.Point(8, 24);
		this.label8.Name = "label8";
		this.label8.Size = new System.Drawing.Size(100, 23);
		this.label8.TabIndex = 2;
		this.label8.Text = "Ar&guments:";
		// 
		// exeFileDialog
		// 
		this.exeFileDialog.DefaultExt = "exe";
		this.exeFileDialog.Filter = "Executable files (*.exe)|*.exe";
		this.exeFileDialog.Title = "Application to profile";
		// 
		// pageMethodsFilter
		// 
		this.pageMethodsFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.pageMethodsFilter.Controls.Add(this.m_CustomFilterDescription);
		this.pageMethodsFilter.Controls.Add(this.m_CustomFilterSettings);
		this.pageMethodsFilter.Controls.Add(this.label9);
		this.pageMethodsFilter.Controls.Add(this.label7);
		this.pageMethodsFilter.Controls.Add(this.m_MethodFilter_Custom);
		this.pageMethodsFilter.Controls.Add(this.m_MethodFilter_All);
		this.pageMethodsFilter.Controls.Add(this.m_MethodFilter_AllDebug);
		this.pageMethodsFilter.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
		this.pageMethodsFilter.HelpButtonVisible = false;
		this.pageMethodsFilter.InteriorPageHeaderImage = ((System.Drawing.Image)(resources.GetObject("pageMethodsFilter.InteriorPageHeaderImage")));
		this.pageMethodsFilter.Location = new System.Drawing.Point(16, 76);
		this.pageMethodsFilter.Name = "pageMethodsFilter";
		this.pageMethodsFilter.PageCaption = "Choose what code to profile";
		this.pageMethodsFilter.PageDescription = "Note that you can use the custom filter to control exactly which methods to profil" +
			"e.";
		this.pageMethodsFilter.PageTitleBarText = "";
		this.pageMethodsFilter.Size = new System.Drawing.Size(485, 317);
		this.pageMethodsFilter.TabIndex = 16;
		// 
		// m_CustomFilterDescription
		// 
		this.m_CustomFilterDescription.Location = new System.Drawing.Point(43, 196);
		this.m_CustomFilterDescription.Name = "m_CustomFilterDescription";
		this.m_CustomFilterDescription.Size = new System.Drawing.Size(440, 79);
		this.m_CustomFilterDescription.TabIndex = 6;
		this.m_CustomFilterDescription.Text = "Do not profile .NET methods that start with System; ASP; Microsoft";
		// 
		// m_CustomFilterSettings
		// 
		this.m_CustomFilterSettings.Enabled = false;
		this.m_CustomFilterSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_CustomFilterSettings.Location = new System.Drawing.Point(126, 167);
		this.m_CustomFilterSettings.Name = "button2";
		this.m_CustomFilterSettings.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.m_CustomFilterSettings.Size = new System.Drawing.Size(48, 23);
		this.m_CustomFilterSettings.TabIndex = 5;
		this.m_CustomFilterSettings.Text = "&Edit...";
		this.m_CustomFilterSettings.Click += new System.EventHandler(this.m_CustomFilterSettings_Click);
		// 
		// label9
		// 
		this.label9.Location = new System.Drawing.Point(40, 32);
		this.label9.Name = "label9";
		this.label9.Size = new System.Drawing.Size(376, 23);
		this.label9.TabIndex = 4;
		this.label9.Text = "Only profile methods that have been compiled with debug information.";
		// 
		// label7
		// 
		this.label7.Location = new System.Drawing.Point(40, 114);
		this.label7.Name = "label7";
		this.label7.Size = new System.Drawing.Size(368, 23);
		this.label7.TabIndex = 3;
		this.label7.Text = "Profile all methods including .NET Framework assemblies.";
		// 
		// m_MethodFilter_Custom
		// 
		this.m_MethodFilter_Custom.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_MethodFilter_Custom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
		this.m_MethodFilter_Custom.Location = new System.Drawing.Point(8, 166);
		this.m_MethodFilter_Custom.Name = "m_MethodFilter_Custom";
		this.m_MethodFilter_Custom.Size = new System.Drawing.Size(112, 24);
		this.m_MethodFilter_Custom.TabIndex = 2;
		this.m_MethodFilter_Custom.Text = "&Custom filter";
		this.m_MethodFilter_Custom.CheckedChanged += new System.EventHandler(this.m_MethodFilter_Custom_CheckedChanged);
		// 
		// m_MethodFilter_All
		// 
		this.m_MethodFilter_All.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_MethodFilter_All.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
		this.m_MethodFilter_All.Location = new System.Drawing.Point(8, 87);
		this.m_MethodFilter_All.Name = "m_MethodFilter_All";
		this.m_MethodFilter_All.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.m_MethodFilter_All.Size = new System.Drawing.Size(456, 24);
		this.m_MethodFilter_All.TabIndex = 1;
		this.m_MethodFilter_All.Text = "&All .NET methods";
		// 
		// m_MethodFilter_AllDebug
		// 
		this.m_MethodFilter_AllDebug.Checked = true;
		this.m_MethodFilter_AllDebug.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_MethodFilter_AllDebug.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
		this.m_MethodFilter_AllDebug.Location = new System.Drawing.Point(8, 8);
		this.m_MethodFilter_AllDebug.Name = "m_MethodFilter_AllDebug";
		this.m_MethodFilter_AllDebug.Size = new System.Drawing.Size(424, 24);
		this.m_MethodFilter_AllDebug.TabIndex = 0;
		this.m_MethodFilter_AllDebug.TabStop = true;
		this.m_MethodFilter_AllDebug.Text = "&Only .NET methods that have source code";
		// 
		// pageProfilerType
		// 
		this.pageProfilerType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.pageProfilerType.Controls.Add(this.m_ProfilerPerformanceFastText);
		this.pageProfilerType.Controls.Add(this.m_ProfilerPerformanceFast);
		this.pageProfilerType.Controls.Add(this.m_ProfileMemoryText);
		this.pageProfilerType.Controls.Add(this.label5);
		this.pageProfilerType.Controls.Add(this.m_ProfileMemory);
		this.pageProfilerType.Controls.Add(this.m_ProfilePerformance);
		this.pageProfilerType.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
		this.pageProfilerType.HelpButtonVisible = false;
		this.pageProfilerType.InteriorPageHeaderImage = ((System.Drawing.Image)(resources.GetObject("pageProfilerType.InteriorPageHeaderImage")));
		this.pageProfilerType.Location = new System.Drawing.Point(16, 76);
		this.pageProfilerType.Name = "pageProfilerType";
		this.pageProfilerType.PageCaption = "Please choose a profiler type";
		this.pageProfilerType.PageDescription = "You can choose to profile either the performance or the memory of your .NET appli" +
			"cation.";
		this.pageProfilerType.Size = new System.Drawing.Size(485, 277);
		this.pageProfilerType.TabIndex = 17;
		// 
		// m_ProfilerPerformanceFastText
		// 
		this.m_ProfilerPerformanceFastText.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ProfilerPerformanceFastText.Location = new System.Drawing.Point(24, 129);
		this.m_ProfilerPerformanceFastText.Name = "m_ProfilerPerformanceFastText";
		this.m_ProfilerPerformanceFastText.Size = new System.Drawing.Size(448, 40);
		this.m_ProfilerPerformanceFastText.TabIndex = 23;
		this.m_ProfilerPerformanceFastText.Text = "The ANTS performance profiler in fast mode shows you how long .NET methods take t" +
			"o execute whilst introducing the minimum overhead into your application.";
		// 
		// m_ProfilerPerformanceFast
		// 
		this.m_ProfilerPerformanceFast.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ProfilerPerformanceFast.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
		this.m_ProfilerPerformanceFast.Location = new System.Drawing.Point(8, 102);
		this.m_ProfilerPerformanceFast.Name = "m_ProfilerPerformanceFast";
		this.m_ProfilerPerformanceFast.Size = new System.Drawing.Size(464, 24);
		this.m_ProfilerPerformanceFast.TabIndex = 1;
		this.m_ProfilerPerformanceFast.Text = "P&erformance profiler - Fast Mode";
		this.m_ProfilerPerformanceFast.CheckedChanged += new System.EventHandler(this.OnProfilerTypeChanged);
		// 
		// m_ProfileMemoryText
		// 
		this.m_ProfileMemoryText.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ProfileMemoryText.Location = new System.Drawing.Point(24, 224);
		this.m_ProfileMemoryText.Name = "m_ProfileMemoryText";
		this.m_ProfileMemoryText.Size = new System.Drawing.Size(448, 32);
		this.m_ProfileMemoryText.TabIndex = 21;
		this.m_ProfileMemoryText.Text = "The ANTS memory profiler will show you what objects have been created on the mana" +
			"ged heap and where those objects were created.";
		// 
		// label5
		// 
		this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.label5.Location = new System.Drawing.Point(24, 35);
		this.label5.Name = "label5";
		this.label5.Size = new System.Drawing.Size(448, 40);
		this.label5.TabIndex = 20;
		this.label5.Text = "The ANTS performance profiler will show you how long .NET methods and individual" +
			" lines of code take to execute.\r\n";
		// 
		// m_ProfileMemory
		// 
		this.m_ProfileMemory.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ProfileMemory.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
		this.m_ProfileMemory.Location = new System.Drawing.Point(8, 196);
		this.m_ProfileMemory.Name = "m_ProfileMemory";
		this.m_ProfileMemory.Size = new System.Drawing.Size(464, 24);
		this.m_ProfileMemory.TabIndex = 2;
		this.m_ProfileMemory.Text = "&Memory profiler";
		this.m_ProfileMemory.CheckedChanged += new System.EventHandler(this.OnMemoryProfilingCheckedChanged);
		// 
		// m_ProfilePerformance
		// 
		this.m_ProfilePerformance.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_ProfilePerformance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
		this.m_ProfilePerformance.Location = new System.Drawing.Point(8, 8);
		this.m_ProfilePerformance.Name = "m_ProfilePerformance";
		this.m_ProfilePerformance.Size = new System.Drawing.Size(464, 24);
		this.m_ProfilePerformance.TabIndex = 0;
		this.m_ProfilePerformance.Text = "&Performance profiler - Detailed Mode";
		this.m_ProfilePerformance.CheckedChanged += new System.EventHandler(this.OnPerformanceProfilingCheckedChanged);
		// 
		// pageIISDetails
		// 
		this.pageIISDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.pageIISDetails.Controls.Add(this.m_ProfileInNewWorkerProcess_Label);
		this.pageIISDetails.Controls.Add(this.m_IISProfilePort);
		this.pageIISDetails.Controls.Add(this.m_IISProfilePort_Label);
		this.pageIISDetails.Controls.Add(this.m_ASPCredentials);
		this.pageIISDetails.Controls.Add(this.m_WarningGroup);
		this.pageIISDetails.Controls.Add(this.m_ProfileInNewWorkerProcess);
		this.pageIISDetails.Controls.Add(this.m_IISVersionCombo);
		this.pageIISDetails.Controls.Add(this.m_IISVersion_Label);
		this.pageIISDetails.Controls.Add(this.m_FrameworkVersionCombo);
		this.pageIISDetails.Controls.Add(this.m_FrameworkVersion_Label);
		this.pageIISDetails.Controls.Add(this.label16);
		this.pageIISDetails.Controls.Add(this.m_PathToIISWebApplication);
		this.pageIISDetails.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
		this.pageIISDetails.HelpButtonVisible = false;
		this.pageIISDetails.InteriorPageHeaderImage = ((System.Drawing.Image)(resources.GetObject("pageIISDetails.InteriorPageHeaderImage")));
		this.pageIISDetails.Location = new System.Drawing.Point(16, 76);
		this.pageIISDetails.Name = "pageIISDetails";
		this.pageIISDetails.PageCaption = "Profile an ASP.NET web application in IIS";
		this.pageIISDetails.PageDescription = "Please select the web application to profile";
		this.pageIISDetails.Size = new System.Drawing.Size(485, 317);
		this.pageIISDetails.TabIndex = 18;
		this.pageIISDetails.Text = "wizardPage1";
		// 
		// m_ProfileInNewWorkerProcess_Label
		// 
		this.m_ProfileInNewWorkerProcess_Label.Location = new System.Drawing.Point(22, 153);
		this.m_ProfileInNewWorkerProcess_Label.Name = "m_ProfileInNewWorkerProcess_Label";
		this.m_ProfileInNewWorkerProcess_Label.Size = new System.Drawing.Size(463, 19);
		this.m_ProfileInNewWorkerProcess_Label.TabIndex = 11;
		this.m_ProfileInNewWorkerProcess_Label.Text = "P&rofile in new worker process to avoid restarting IIS (recommended)";
		// 
		// m_IISProfilePort
		// 
		this.m_IISProfilePort.Location = new System.Drawing.Point(71, 173);
		this.m_IISProfilePort.Name = "m_IISProfilePort";
		this.m_IISProfilePort.Size = new System.Drawing.Size(95, 21);
		this.m_IISProfilePort.TabIndex = 4;
		this.m_IISProfilePort.Text = "8013";
		this.m_IISProfilePort.Leave += new System.EventHandler(this.m_IISProfilePort_Leave);
		this.m_IISProfilePort.TextChanged += new System.EventHandler(this.m_IISProfilePort_TextChanged);
		// 
		// m_IISProfilePort_Label
		// 
		this.m_IISProfilePort_Label.AutoSize = true;
		this.m_IISProfilePort_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_IISProfilePort_Label.Location = new System.Drawing.Point(34, 176);
		this.m_IISProfilePort_Label.Name = "m_IISProfilePort_Label";
		this.m_IISProfilePort_Label.Size = new System.Drawing.Size(31, 13);
		this.m_IISProfilePort_Label.TabIndex = 10;
		this.m_IISProfilePort_Label.Text = "P&ort:";
		// 
		// m_ASPCredentials
		// 
		this.m_ASPCredentials.Controls.Add(this.m_DetectASPNETCredentials);
		this.m_ASPCredentials.Controls.Add(this.label10);
		this.m_ASPCredentials.Controls.Add(this.m_Username_Label);
		this.m_ASPCredentials.Controls.Add(this.m_ASPPassword);
		this.m_ASPCredentials.Controls.Add(this.m_ASPUsername);
		this.m_ASPCredentials.Location = new System.Drawing.Point(0, 200);
		this.m_ASPCredentials.Name = "m_ASPCredentials";
		this.m_ASPCredentials.Size = new System.Drawing.Size(485, 77);
		this.m_ASPCredentials.TabIndex = 4;
		this.m_ASPCredentials.TabStop = false;
		this.m_ASPCredentials.Text = "ASP.NET Account Details";
		// 
		// m_DetectASPNETCredentials
		// 
		this.m_DetectASPNETCredentials.Location = new System.Drawing.Point(351, 15);
		this.m_DetectASPNETCredentials.Name = "m_DetectASPNETCredentials";
		this.m_DetectASPNETCredentials.Size = new System.Drawing.Size(128, 23);
		this.m_DetectASPNETCredentials.TabIndex = 7;
		this.m_DetectASPNETCredentials.Text = "&Detect Automatically";
		this.m_DetectASPNETCredentials.UseVisualStyleBackColor = true;
		this.m_DetectASPNETCredentials.Click += new System.EventHandler(this.m_DetectASPNETCredentials_Click);
		// 
		// label10
		// 
		this.label10.AutoSize = true;
		this.label10.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.label10.Location = new System.Drawing.Point(6, 47);
		this.label10.Name = "label10";
		this.label10.Size = new System.Drawing.Size(57, 13);
		this.label10.TabIndex = 7;
		this.label10.Text = "Pa&ssword:";
		// 
		// m_Username_Label
		// 
		this.m_Username_Label.AutoSize = true;
		this.m_Username_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_Username_Label.Location = new System.Drawing.Point(6, 20);
		this.m_Username_Label.Name = "m_Username_Label";
		this.m_Username_Label.Size = new System.Drawing.Size(59, 13);
		this.m_Username_Label.TabIndex = 6;
		this.m_Username_Label.Text = "&Username:";
		// 
		// m_ASPPassword
		// 
		this.m_ASPPassword.Location = new System.Drawing.Point(71, 46);
		this.m_ASPPassword.Name = "m_ASPPassword";
		this.m_ASPPassword.Size = new System.Drawing.Size(274, 21);
		this.m_ASPPassword.TabIndex = 6;
		// 
		// m_ASPUsername
		// 
		this.m_ASPUsername.Location = new System.Drawing.Point(71, 17);
		this.m_ASPUsername.Name = "m_ASPUsername";
		this.m_ASPUsername.Size = new System.Drawing.Size(274, 21);
		this.m_ASPUsername.TabIndex = 5;
		this.m_ASPUsername.TextChanged += new System.EventHandler(this.m_ASPUsername_TextChanged);
		// 
		// m_WarningGroup
		// 
		this.m_WarningGroup.Controls.Add(this.m_Warning);
		this.m_WarningGroup.Controls.Add(this.m_WarningIcon);
		this.m_WarningGroup.Location = new System.Drawing.Point(0, 200);
		this.m_WarningGroup.Name = "m_WarningGroup";
		this.m_WarningGroup.Size = new System.Drawing.Size(485, 77);
		this.m_WarningGroup.TabIndex = 8;
		this.m_WarningGroup.TabStop = false;
		this.m_WarningGroup.Text = "Warning";
		this.m_WarningGroup.Visible = false;
		// 
		// m_Warning
		// 
		this.m_Warning.Location = new System.Drawing.Point(46, 17);
		this.m_Warning.Name = "m_Warning";
		this.m_Warning.Size = new System.Drawing.Size(433, 47);
		this.m_Warning.TabIndex = 1;
		this.m_Warning.Text = resources.GetString("m_Warning.Text");
		// 
		// m_WarningIcon
		// 
		this.m_WarningIcon.Image = ((System.Drawing.Image)(resources.GetObject("m_WarningIcon.Image")));
		this.m_WarningIcon.Location = new System.Drawing.Point(6, 20);
		this.m_WarningIcon.Name = "m_WarningIcon";
		this.m_WarningIcon.Size = new System.Drawing.Size(34, 31);
		this.m_WarningIcon.TabIndex = 0;
		this.m_WarningIcon.TabStop = false;
		// 
		// m_ProfileInNewWorkerProcess
		// 
		this.m_ProfileInNewWorkerProcess.Checked = true;
		this.m_ProfileInNewWorkerProcess.CheckState = System.Windows.Forms.CheckState.Checked;
		this.m_ProfileInNewWorkerProcess.Location = new System.Drawing.Point(3, 151);
		this.m_ProfileInNewWorkerProcess.Name = "m_ProfileInNewWorkerProcess";
		this.m_ProfileInNewWorkerProcess.Size = new System.Drawing.Size(482, 18);
		this.m_ProfileInNewWorkerProcess.TabIndex = 3;
		this.m_ProfileInNewWorkerProcess.Text = "                                                                   as   ";
		this.m_ProfileInNewWorkerProcess.UseVisualStyleBackColor = true;
		this.m_ProfileInNewWorkerProcess.CheckedChanged += new System.EventHandler(this.m_IISVersionCombo_SelectedIndexChanged);
		// 
		// m_IISVersionCombo
		// 
		this.m_IISVersionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_IISVersionCombo.FormattingEnabled = true;
		this.m_IISVersionCombo.Items.AddRange(new object[] {
        "IIS 5",
        "IIS 6",
        "IIS 7"});
		this.m_IISVersionCombo.Location = new System.Drawing.Point(3, 122);
		this.m_IISVersionCombo.Name = "m_IISVersionCombo";
		this.m_IISVersionCombo.Size = new System.Drawing.Size(121, 21);
		this.m_IISVersionCombo.TabIndex = 2;
		this.m_IISVersionCombo.SelectedIndexChanged += new System.EventHandler(this.m_IISVersionCombo_SelectedIndexChanged);
		// 
		// m_IISVersion_Label
		// 
		this.m_IISVersion_Label.AutoSize = true;
		this.m_IISVersion_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_IISVersion_Label.Location = new System.Drawing.Point(1, 106);
		this.m_IISVersion_Label.Name = "m_IISVersion_Label";
		this.m_IISVersion_Label.Size = new System.Drawing.Size(63, 13);
		this.m_IISVersion_Label.TabIndex = 5;
		this.m_IISVersion_Label.Text = "IIS &Version:";
		// 
		// m_FrameworkVersionCombo
		// 
		this.m_FrameworkVersionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.m_FrameworkVersionCombo.FormattingEnabled = true;
		this.m_FrameworkVersionCombo.Items.AddRange(new object[] {
        ".NET 1.1",
        ".NET 2.0"});
		this.m_FrameworkVersionCombo.Location = new System.Drawing.Point(3, 74);
		this.m_FrameworkVersionCombo.Name = "m_FrameworkVersionCombo";
		this.m_FrameworkVersionCombo.Size = new System.Drawing.Size(121, 21);
		this.m_FrameworkVersionCombo.TabIndex = 1;
		// 
		// m_FrameworkVersion_Label
		// 
		this.m_FrameworkVersion_Label.AutoSize = true;
		this.m_FrameworkVersion_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_FrameworkVersion_Label.Location = new System.Drawing.Point(-3, 58);
		this.m_FrameworkVersion_Label.Name = "m_FrameworkVersion_Label";
		this.m_FrameworkVersion_Label.Size = new System.Drawing.Size(128, 13);
		this.m_FrameworkVersion_Label.TabIndex = 3;
		this.m_FrameworkVersion_Label.Text = ".N&ET Framework Version:";
		// 
		// label16
		// 
		this.label16.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.label16.Location = new System.Drawing.Point(-2, -2);
		this.label16.Name = "label16";
		this.label16.Size = new System.Drawing.Size(448, 23);
		this.label16.TabIndex = 2;
		this.label16.Text = "&Path to ASP.NET web application:";
		// 
		// m_PathToIISWebApplication
		// 
		this.m_PathToIISWebApplication.Location = new System.Drawing.Point(3, 24);
		this.m_PathToIISWebApplication.Name = "m_PathToIISWebApplication";
		this.m_PathToIISWebApplication.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_PathToIISWebApplication.Properties.Appearance.Options.UseFont = true;
		this.m_PathToIISWebApplication.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton("Dropdown", DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, ((System.Drawing.Image)(resources.GetObject("m_PathToIISWebApplication.Properties.Buttons"))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Refresh", "Refresh")});
		this.m_PathToIISWebApplication.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnButtonEditClick);
		this.m_PathToIISWebApplication.Size = new System.Drawing.Size(482, 23);
		this.m_PathToIISWebApplication.TabIndex = 0;
		// 
		// pageWebDevDetails
		// 
		this.pageWebDevDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
		this.pageWebDevDetails.Controls.Add(this.m_WebDevVPath);
		this.pageWebDevDetails.Controls.Add(this.m_WebDevVPath_Label);
		this.pageWebDevDetails.Controls.Add(this.m_PathToWebDevWebApplication);
		this.pageWebDevDetails.Controls.Add(this.m_WebDevPort);
		this.pageWebDevDetails.Controls.Add(this.m_WebDevPort_Label);
		this.pageWebDevDetails.Controls.Add(this.m_PathToWebDevWebApplication_Label);
		this.pageWebDevDetails.FinishButtonEnabled = ActiproSoftware.Wizard.WizardButtonEnabledDefault.True;
		this.pageWebDevDetails.HelpButtonVisible = false;
		this.pageWebDevDetails.InteriorPageHeaderImage = ((System.Drawing.Image)(resources.GetObject("pageWebDevDetails.InteriorPageHeaderImage")));
		this.pageWebDevDetails.Location = new System.Drawing.Point(16, 76);
		this.pageWebDevDetails.Name = "pageWebDevDetails";
		this.pageWebDevDetails.PageCaption = "Profile an ASP.NET web application in the development web server";
		this.pageWebDevDetails.PageDescription = "Please select the web application to profile";
		this.pageWebDevDetails.Size = new System.Drawing.Size(485, 317);
		this.pageWebDevDetails.TabIndex = 19;
		this.pageWebDevDetails.Text = "wizardPage1";
		// 
		// m_WebDevVPath
		// 
		this.m_WebDevVPath.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WebDevVPath.Location = new System.Drawing.Point(6, 96);
		this.m_WebDevVPath.Name = "m_WebDevVPath";
		this.m_WebDevVPath.Size = new System.Drawing.Size(464, 21);
		this.m_WebDevVPath.TabIndex = 1;
		this.m_WebDevVPath.Text = "/";
		// 
		// m_WebDevVPath_Label
		// 
		this.m_WebDevVPath_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WebDevVPath_Label.Location = new System.Drawing.Point(3, 70);
		this.m_WebDevVPath_Label.Name = "m_WebDevVPath_Label";
		this.m_WebDevVPath_Label.Size = new System.Drawing.Size(157, 23);
		this.m_WebDevVPath_Label.TabIndex = 7;
		this.m_WebDevVPath_Label.Text = "Web server &virtual directory:";
		// 
		// m_PathToWebDevWebApplication
		// 
		this.m_PathToWebDevWebApplication.Location = new System.Drawing.Point(6, 26);
		this.m_PathToWebDevWebApplication.Name = "m_PathToWebDevWebApplication";
		this.m_PathToWebDevWebApplication.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_PathToWebDevWebApplication.Properties.Appearance.Options.UseFont = true;
		this.m_PathToWebDevWebApplication.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo, "", -1, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Recently profiled web applications", "Dropdown"),
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Browse", "Browse")});
		this.m_PathToWebDevWebApplication.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.OnButtonEditClick);
		this.m_PathToWebDevWebApplication.Size = new System.Drawing.Size(464, 20);
		this.m_PathToWebDevWebApplication.TabIndex = 0;
		// 
		// m_WebDevPort
		// 
		this.m_WebDevPort.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WebDevPort.Location = new System.Drawing.Point(6, 176);
		this.m_WebDevPort.Name = "m_WebDevPort";
		this.m_WebDevPort.Size = new System.Drawing.Size(52, 21);
		this.m_WebDevPort.TabIndex = 2;
		this.m_WebDevPort.Text = "8013";
		this.m_WebDevPort.Leave += new System.EventHandler(this.m_WebDevPort_Leave);
		this.m_WebDevPort.TextChanged += new System.EventHandler(this.m_WebDevPort_TextChanged);
		// 
		// m_WebDevPort_Label
		// 
		this.m_WebDevPort_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_WebDevPort_Label.Location = new System.Drawing.Point(3, 150);
		this.m_WebDevPort_Label.Name = "m_WebDevPort_Label";
		this.m_WebDevPort_Label.Size = new System.Drawing.Size(157, 23);
		this.m_WebDevPort_Label.TabIndex = 4;
		this.m_WebDevPort_Label.Text = "P&ort to bind web server to:";
		// 
		// m_PathToWebDevWebApplication_Label
		// 
		this.m_PathToWebDevWebApplication_Label.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.m_PathToWebDevWebApplication_Label.Location = new System.Drawing.Point(3, 0);
		this.m_PathToWebDevWebApplication_Label.Name = "m_PathToWebDevWebApplication_Label";
		this.m_PathToWebDevWebApplication_Label.Size = new System.Drawing.Size(448, 23);
		this.m_PathToWebDevWebApplication_Label.TabIndex = 2;
		this.m_PathToWebDevWebApplication_Label.Text = "&Path to ASP.NET web application:";
		// 
		// textBox2
		// 
		this.textBox2.Location = new System.Drawing.Point(8, 104);
		this.textBox2.Name = "textBox2";
		this.textBox2.Size = new System.Drawing.Size(464, 20);
		this.textBox2.TabIndex = 3;
		// 
		// label12
		// 
		this.label12.Location = new System.Drawing.Point(8, 80);
		this.label12.Name = "label12";
		this.label12.Size = new System.Drawing.Size(100, 23);
		this.label12.TabIndex = 2;
		this.label12.Text = "Ar&guments:";
		// 
		// label13
		// 
		this.label13.Location = new System.Drawing.Point(8, 24);
		this.label13.Name = "label13";
		this.label13.Size = new System.Drawing.Size(456, 23);
		this.label13.TabIndex = 0;
		this.label13.Text = "&Working Directory:";
		// 
		// buttonEdit1
		// 
		this.buttonEdit1.EditValue = "";
		this.buttonEdit1.Location = new System.Drawing.Point(8, 48);
		this.buttonEdit1.Name = "buttonEdit1";
		this.buttonEdit1.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.buttonEdit1.Properties.Appearance.Options.UseFont = true;
		this.buttonEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", 16, true, true, false, DevExpress.Utils.HorzAlignment.Center, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), "Browse", "Browse")});
		this.buttonEdit1.Size = new System.Drawing.Size(464, 20);
		this.buttonEdit1.TabIndex = 0;
		// 
		// ProjectWizardForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(517, 408);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "ProjectWizard";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.TitleBarText = "Profiler Project Wizard";
		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
		this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
		((System.ComponentModel.ISupportInitialize)(this.Wizard)).EndInit();
		this.pageApplicationType.ResumeLayout(false);
		this.pageApplicationDetails.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_Executable.Properties)).EndInit();
		this.m_ClientApp.ResumeLayout(false);
		this.m_ClientApp.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_ComPlusClient.Properties)).EndInit();
		this.m_StartOptions.ResumeLayout(false);
		this.m_StartOptions.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_WorkingDirectory.Properties)).EndInit();
		this.m_ServiceStartOptions.ResumeLayout(false);
		this.m_ServiceStartOptions.PerformLayout();
		this.pageMethodsFilter.ResumeLayout(false);
		this.pageProfilerType.ResumeLayout(false);
		this.pageIISDetails.ResumeLayout(false);
		this.pageIISDetails.PerformLayout();
		this.m_ASPCredentials.ResumeLayout(false);
		this.m_ASPCredentials.PerformLayout();
		this.m_WarningGroup.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_WarningIcon)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.m_PathToIISWebApplication.Properties)).EndInit();
		this.pageWebDevDetails.ResumeLayout(false);
		this.pageWebDevDetails.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_PathToWebDevWebApplication.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.buttonEdit1.Properties)).EndInit();
		this.ResumeLayout(false);

	}
    #endregion

    /// <summary>
    /// Assigning a project immediately loads all of its settings into the wizard controls.
    /// </summary>
    public Project CurrentProject
    {
        get { return m_Project; }
        set
        {
            m_Project = value;
            LoadProject();
        }
    }

    /// <summary>
    /// Setting a known version selects combo index 0, 1 or 2. That fires
    /// m_IISVersionCombo_SelectedIndexChanged, which re-derives m_IISVersion from the combo text
    /// and rearranges the IIS page.
    /// </summary>
    private IISVersion SelectedIISVersion
    {
        get { return m_IISVersion; }
        set
        {
            m_IISVersion = value;
            switch (m_IISVersion)
            {
                case IISVersion.IIS5:
                    m_IISVersionCombo.SelectedIndex = 0;
                    break;
                case IISVersion.IIS6:
                    m_IISVersionCombo.SelectedIndex = 1;
                    break;
                case IISVersion.IIS7:
                    m_IISVersionCombo.SelectedIndex = 2;
                    break;
                // For Unknown, the setter calls itself with the detected version. If detection
                // also gives Unknown, the combo keeps its current selection.
                case IISVersion.Unknown:
                    if (IISVersionChecker.IISVersion != IISVersion.Unknown)
                    {
                        SelectedIISVersion = IISVersionChecker.IISVersion;
                    }
                    break;
            }
        }
    }

    private bool ManualCredentials
    {
        get { return m_ManualCredentials; }
        // The event fires when the value changes, and also every time false is assigned. For
        // example, false to false still re-shows "Automatically Detected", while true to true does
        // nothing.
        set
        {
            bool previous = m_ManualCredentials;
            m_ManualCredentials = value;
            if (previous != value || !value)
            {
                if (ManualCredentialsChanged != null)
                {
                    ManualCredentialsChanged(this, null);
                }
            }
        }
    }

    /// <summary>
    /// Enables or disables options based on what is installed and which license is active.
    /// </summary>
    private void ConfigureAvailableOptions()
    {
        // Any exception while locating the development web server disables that application type.
        try
        {
            WebDevUtilities.GetPathToWebDev();
            m_WebAppWebDev.Enabled = true;
        }
        catch (Exception)
        {
            m_WebAppWebDev.Enabled = false;
        }

        // Only Professional and Trial licenses enable memory and fast-mode profiling; other
        // licenses get a suffix on those two captions.
        bool fullEdition = AppSettings.CurrentLicenseType == LicenseType.Professional || AppSettings.CurrentLicenseType == LicenseType.Trial;
        m_ProfileMemory.Enabled = fullEdition;
        m_ProfileMemoryText.Enabled = fullEdition;
        m_ProfilerPerformanceFast.Enabled = fullEdition;
        m_ProfilerPerformanceFastText.Enabled = fullEdition;
        if (!fullEdition)
        {
            m_ProfileMemory.Text += " (Professional edition only)";
            m_ProfilerPerformanceFast.Text += " (Professional edition only)";
        }
    }

    /// <summary>
    /// Fills the controls from m_Project, branching on the application definition type, then loads
    /// the method filter and the profiler type.
    /// </summary>
    private void LoadProject()
    {
        ApplicationDefinition definition = m_Project.ApplicationDefinition;
        if (definition == null)
        {
            Logger.WriteLine("Wizard called with null project");
            throw new Exception("Wizard called with null project");
        }

        switch (definition.Type)
        {
            case AppType.Desktop:
                Win32ApplicationDefinition win32Definition = (Win32ApplicationDefinition)definition;
                m_DesktopApp.Checked = true;
                // For desktop, COM+ and service projects, m_Executable holds different values:
                // executable path, COM+ application name or service name.
                m_Executable.Text = win32Definition.ApplicationPath;
                m_Arguments.Text = win32Definition.Parameters;
                m_WorkingDirectory.Text = win32Definition.StartPath;
                break;
            case AppType.Web:
                WebApplicationDefinition webDefinition = definition as WebApplicationDefinition;
                if (webDefinition.HostType == WebApplicationHostType.IIS)
                {
                    m_PathToIISWebApplication.Text = webDefinition.BrowseURL;
                    m_WebAppIIS.Checked = true;
                    m_ProfileInNewWorkerProcess.Checked = webDefinition.ProfileInNewWP;
                    m_IISProfilePort.Text = webDefinition.NewPort.ToString();
                    // Casts the framework enum straight to a combo index, so its numeric values
                    // must match the combo order (.NET 1.1 at 0, .NET 2.0 at 1).
                    // GetSelectedFrameworkVersion maps it back the same way.
                    m_FrameworkVersionCombo.SelectedIndex = (int)webDefinition.FrameworkVersion;
                    if (webDefinition.IISVersion == IISVersion.Unknown)
                    {
                        SelectedIISVersion = IISVersionChecker.IISVersion;
                    }
                    else
                    {
                        SelectedIISVersion = webDefinition.IISVersion;
                    }
                    // Assigning false raises the change event even when the value is already
                    // false, so the password box is reset to the auto-detected state before
                    // detection is tried.
                    ManualCredentials = false;
                    // With no stored username, tries to detect the ASP.NET account. Failure with
                    // IISException switches to manual entry with both fields cleared.
                    if (string.IsNullOrEmpty(webDefinition.ASPUsername))
                    {
                        try
                        {
                            AppPoolIdentityType identityType = default(AppPoolIdentityType);
                            string userName = null;
                            string password = null;
                            IISUtilities.GetInstance(m_IISVersion).GetASPUserNameAndPassword(out identityType, out userName, out password, webDefinition.FrameworkVersion, false, m_PathToIISWebApplication.Text);
                            // The TextChanged handler is detached while writing the detected name;
                            // otherwise m_ASPUsername_TextChanged would immediately switch to
                            // manual credentials.
                            m_ASPUsername.TextChanged -= new EventHandler(m_ASPUsername_TextChanged);
                            m_ASPUsername.Text = userName;
                            m_ASPUsername.TextChanged += new EventHandler(m_ASPUsername_TextChanged);
                            ManualCredentials = false;
                        }
                        catch (IISException)
                        {
                            ManualCredentials = true;
                            m_ASPUsername.Text = "";
                            m_ASPPassword.Text = "";
                        }
                    }
                    else
                    {
                        // Manual mode is set before filling the fields because the change handler
                        // clears the password. Writing the stored password afterwards keeps it.
                        ManualCredentials = true;
                        m_ASPUsername.Text = webDefinition.ASPUsername;
                        m_ASPPassword.Text = webDefinition.ASPPassword;
                    }
                }
                else if (webDefinition.HostType == WebApplicationHostType.WebDev)
                {
                    m_WebAppWebDev.Checked = true;
                    m_PathToWebDevWebApplication.Text = webDefinition.DiskPath;
                    m_WebDevPort.Text = new Uri(webDefinition.BrowseURL).Port.ToString();
                    // An empty virtual directory is shown as the root "/".
                    if (string.IsNullOrEmpty(webDefinition.VirtualDirectory))
                    {
                        m_WebDevVPath.Text = "/";
                    }
                    else
                    {
                        m_WebDevVPath.Text = webDefinition.VirtualDirectory;
                    }
                }
                else
                {
                    throw new Exception("Unknown Web Application host type: " + webDefinition.HostType);
                }
                break;
            case AppType.COMPlus:
                m_ComPlusApp.Checked = true;
                m_Executable.Text = ((COMPlusApplicationDefinition)definition).COMPlusApplication;
                m_ComPlusClient.Text = m_Project.TestHarnessName;
                m_ComPlusClientArgs.Text = m_Project.TestHarnessParameters;
                break;
            case AppType.Service:
                ServiceApplicationDefinition serviceDefinition = (ServiceApplicationDefinition)definition;
                m_WindowsService.Checked = true;
                m_Executable.Text = serviceDefinition.ServiceName;
                m_ServiceArguments.Text = serviceDefinition.Arguments;
                break;
        }

        // Copied element by element so that later edits in the filter dialog replace only these
        // arrays.
        m_NamespacesToInclude = new string[m_Project.NamespacesToInclude.Length];
        m_Project.NamespacesToInclude.CopyTo(m_NamespacesToInclude, 0);
        m_NamespacesToExclude = new string[m_Project.NamespacesToExclude.Length];
        m_Project.NamespacesToExclude.CopyTo(m_NamespacesToExclude, 0);

        switch (m_Project.MethodsToProfile)
        {
            case MethodsToProfile.AllDebug:
                m_MethodFilter_AllDebug.Checked = true;
                break;
            case MethodsToProfile.All:
                m_MethodFilter_All.Checked = true;
                break;
            // The custom cases also enable the filter controls directly, because checking a radio
            // button that is already checked raises no CheckedChanged.
            case MethodsToProfile.CustomExclude:
                m_IncludeNamespaces = false;
                m_MethodFilter_Custom.Checked = true;
                m_CustomFilterDescription.Enabled = true;
                m_CustomFilterSettings.Enabled = true;
                break;
            case MethodsToProfile.CustomInclude:
                m_IncludeNamespaces = true;
                m_MethodFilter_Custom.Checked = true;
                m_CustomFilterDescription.Enabled = true;
                m_CustomFilterSettings.Enabled = true;
                break;
        }

        // Without a full license, detailed performance profiling is forced, whatever profiler type
        // the project stores.
        if (AppSettings.CurrentLicenseType != LicenseType.Professional && AppSettings.CurrentLicenseType != LicenseType.Trial)
        {
            m_PerformanceProfiling = true;
            m_ProfilePerformance.Checked = true;
        }
        else
        {
            switch (m_Project.ProfilerType)
            {
                case ProfilerType.Memory:
                    m_PerformanceProfiling = false;
                    m_ProfileMemory.Checked = true;
                    break;
                case ProfilerType.Performance:
                    m_PerformanceProfiling = true;
                    m_ProfilePerformance.Checked = true;
                    break;
                case ProfilerType.PerformanceFast:
                    m_PerformanceProfiling = true;
                    m_ProfilerPerformanceFast.Checked = true;
                    break;
            }
        }

        UpdateCustomFilterDescription();
        // Cleared last, because the control assignments above run handlers that set it to true.
        m_Modified = false;
    }

    /// <summary>
    /// Replaces all existing items in the combo with the given list, in enumeration order.
    /// </summary>
    private void FillComboItems(IEnumerable<string> items, ComboBoxEdit combo)
    {
        combo.Properties.Items.Clear();
        foreach (string item in items)
        {
            combo.Properties.Items.Add(item);
        }
    }

    private void OnSelectionChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// IIS 5 and 6 URLs come from the metabase list and honour the refresh flag. IIS 7 and Unknown
    /// use the application host list, which takes no flag.
    /// </summary>
    private List<string> GetWebApplicationUrls(bool refresh)
    {
        if (m_IISVersion == IISVersion.IIS5 || m_IISVersion == IISVersion.IIS6)
        {
            return AppSettings.GetMetaBaseUrls(refresh);
        }
        return AppSettings.GetApplicationHostUrls();
    }

    /// <summary>
    /// When the event's page is one of the three detail pages, the page is reloaded under a wait
    /// cursor. Every page's Finish button then follows the current port validity.
    /// </summary>
    private void OnSelectionChanging(object sender, WizardPageCancelEventArgs e)
    {
        if (e.Page == pageApplicationDetails || e.Page == pageIISDetails || e.Page == pageWebDevDetails)
        {
            m_Modified = true;
            this.Cursor = Cursors.WaitCursor;
            LoadApplicationPage();
            this.Cursor = Cursors.Default;
        }
        e.Page.FinishButtonEnabled = IsPortValid() ? WizardButtonEnabledDefault.True : WizardButtonEnabledDefault.False;
    }

    /// <summary>
    /// Runs for both the radio button being unchecked and the one being checked. It clears
    /// m_Executable because its meaning differs per type, and sets the type code: 0 desktop, 1 IIS,
    /// 2 development server, 3 service, 4 COM+.
    /// </summary>
    private void OnProjectTypeCheckedChanged(object sender, EventArgs e)
    {
        try
        {
            m_Modified = true;
            m_Executable.Text = string.Empty;
            if (m_ComPlusApp.Checked)
            {
                m_ApplicationType = 4;
            }
            else if (m_DesktopApp.Checked)
            {
                m_ApplicationType = 0;
            }
            else if (m_WebAppIIS.Checked)
            {
                m_ApplicationType = 1;
                IsPortValid();
                // For IIS, the detected IIS version picks the page layout and the framework that
                // IIS reports. IIS 5 also detects credentials at once; a null sender suppresses
                // the encrypted-account message.
                SelectedIISVersion = IISVersionChecker.IISVersion;
                m_FrameworkVersionCombo.SelectedIndex = (int)IISUtilities.GetInstance(m_IISVersion).GetFrameworkVersion();
                if (SelectedIISVersion == IISVersion.IIS5)
                {
                    DetectCredentials();
                }
            }
            else if (m_WebAppWebDev.Checked)
            {
                m_ApplicationType = 2;
                IsPortValid();
            }
            else if (m_WindowsService.Checked)
            {
                m_ApplicationType = 3;
            }
            else
            {
                m_ApplicationType = 0;
            }
            UpdatePages();
        }
        catch (Exception ex)
        {
            // Logged and rethrown, so a failure here still surfaces to the caller.
            Logger.WriteLine("UI - Exception trying to change application type: " + ex.Message + "\n" + ex.StackTrace);
            throw;
        }
    }

    /// <summary>
    /// Only one type radio is checked, so at most one validator runs; COM+ and development-server
    /// projects are not checked here. On success the project is saved and the dialog closes with
    /// OK.
    /// </summary>
    private void OnFinishButtonClick(object sender, EventArgs e)
    {
        UpdatePages();
        bool valid = true;
        if (m_DesktopApp.Checked)
        {
            valid = ValidateDesktopApplication();
        }
        if (m_WebAppIIS.Checked)
        {
            valid = ValidateIISApplication();
        }
        if (m_WindowsService.Checked)
        {
            valid = ValidateWindowsService();
        }
        if (valid)
        {
            SaveProject();
            this.DialogResult = DialogResult.OK;
            this.Close();
            return;
        }
        // Makes OnFormClosing cancel the next close attempt so the user can correct the input.
        m_CancelClose = true;
    }

    private bool ValidateWindowsService()
    {
        string serviceName = m_Executable.Text;
        if (serviceName.Length == 0)
        {
            MessageBox.Show("No .NET Windows service chosen. Please enter the name of the Windows service that you want to profile.", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        // Setting ServiceName does not check the service. Reading DisplayName makes
        // ServiceController look it up, and any exception is treated as "service does not exist".
        // The controller is disposed on every path.
        ServiceController controller = new ServiceController();
        try
        {
            controller.ServiceName = serviceName;
            string displayName = controller.DisplayName;
        }
        catch (Exception)
        {
            string message = string.Format("The Windows service {0} does not exist. Please enter the name of the Windows service that you want to profile", serviceName);
            MessageBox.Show(message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        finally
        {
            controller.Dispose();
        }
        return true;
    }

    private bool ValidateDesktopApplication()
    {
        string path = m_Executable.Text;
        if (path.Length == 0)
        {
            MessageBox.Show("No application chosen. Please enter the name of the executable that you want to profile.", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        // Checked before File.Exists, which simply returns false for such a path, so the user gets
        // a message about the characters instead of "not found".
        if (path.IndexOfAny(Path.GetInvalidPathChars()) != -1)
        {
            MessageBox.Show("Invalid characters in path. Please check the path of the executable that you want to profile.", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        if (!File.Exists(path))
        {
            MessageBox.Show("File not found. Please check the path of the executable that you want to profile.", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }
        return true;
    }

    /// <summary>
    /// For desktop applications the working directory follows the folder of the typed executable.
    /// </summary>
    private void OnExeTextChanged(object sender, EventArgs e)
    {
        if (m_DesktopApp.Checked)
        {
            UpdateWorkingDirectory();
        }
    }

    private void OnExecutableSelectedIndexChanged(object sender, EventArgs e)
    {
        if (m_DesktopApp.Checked)
        {
            UpdateWorkingDirectory();
        }
        // Picks the framework combo from the selected URL's version: major 2 selects ".NET 2.0",
        // and any other major selects ".NET 1.1". For example, 2.0.50727 selects index 1.
        if (m_WebAppIIS.Checked)
        {
            ComboBoxEdit combo = sender as ComboBoxEdit;
            string url = combo.SelectedItem as string;
            Version version = AppSettings.GetFrameworkVersion(url);
            if (version.Major == 2)
            {
                m_FrameworkVersionCombo.SelectedIndex = 1;
                return;
            }
            m_FrameworkVersionCombo.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Sets the working directory to the executable's folder, for example "C:\Apps\Tool.exe" gives
    /// "C:\Apps". Exceptions from partly typed or invalid paths are ignored and the previous value
    /// is kept.
    /// </summary>
    private void UpdateWorkingDirectory()
    {
        try
        {
            m_WorkingDirectory.Text = Path.GetDirectoryName(m_Executable.Text);
        }
        catch
        {
        }
    }

    /// <summary>
    /// The edit button and description are usable only while the custom filter is selected.
    /// </summary>
    private void m_MethodFilter_Custom_CheckedChanged(object sender, EventArgs e)
    {
        m_CustomFilterSettings.Enabled = m_MethodFilter_Custom.Checked;
        m_CustomFilterDescription.Enabled = m_MethodFilter_Custom.Checked;
    }

    /// <summary>
    /// The filter dialog works on the wizard's copies. Only OK replaces them and refreshes the
    /// description; cancel leaves them unchanged. The form is disposed either way.
    /// </summary>
    private void m_CustomFilterSettings_Click(object sender, EventArgs e)
    {
        NamespacesForm form = new NamespacesForm();
        form.Text = "Edit Custom Filter";
        form.SetFilters(m_IncludeNamespaces, m_NamespacesToInclude, m_NamespacesToExclude);
        DialogResult result = form.ShowDialog(this);
        if (result == DialogResult.OK)
        {
            m_IncludeNamespaces = form.IsIncludeChecked();
            m_NamespacesToInclude = form.GetIncludeFilters();
            m_NamespacesToExclude = form.GetExcludeFilters();
            UpdateCustomFilterDescription();
        }
        form.Dispose();
    }

    /// <summary>
    /// Joins the active list with ", " and uses " or " before the last item. For example, [System,
    /// ASP, Microsoft] gives "System, ASP or Microsoft.". A single item gives "System.", and an
    /// empty list leaves nothing before the full stop.
    /// </summary>
    private void UpdateCustomFilterDescription()
    {
        StringBuilder description = new StringBuilder();
        if (m_IncludeNamespaces)
        {
            description.Append("Only profile .NET methods that start with ");
            for (int i = 0; i < m_NamespacesToInclude.Length; i++)
            {
                description.Append(m_NamespacesToInclude[i]);
                // Index Length-2 is the next-to-last item. For three items, i=1 appends " or ",
                // i=0 appends ", " and i=2 appends nothing.
                if (i == m_NamespacesToInclude.Length - 2)
                {
                    description.Append(" or ");
                }
                else if (i != m_NamespacesToInclude.Length - 1)
                {
                    description.Append(", ");
                }
            }
        }
        else
        {
            description.Append("Do not profile .NET methods that start with ");
            for (int i = 0; i < m_NamespacesToExclude.Length; i++)
            {
                description.Append(m_NamespacesToExclude[i]);
                if (i == m_NamespacesToExclude.Length - 2)
                {
                    description.Append(" or ");
                }
                else if (i != m_NamespacesToExclude.Length - 1)
                {
                    description.Append(", ");
                }
            }
        }
        description.Append(".");
        m_CustomFilterDescription.Text = "Current setting: " + description;
    }

    private void OnPerformanceProfilingCheckedChanged(object sender, EventArgs e)
    {
        // Recomputed from both performance buttons, because this event also fires when the button
        // is unchecked.
        m_PerformanceProfiling = m_ProfilerPerformanceFast.Checked || m_ProfilePerformance.Checked;
        m_Modified = true;
    }

    private void OnProfilerTypeChanged(object sender, EventArgs e)
    {
        m_PerformanceProfiling = m_ProfilerPerformanceFast.Checked || m_ProfilePerformance.Checked;
        m_Modified = true;
    }

    /// <summary>
    /// A custom method filter is not kept together with memory profiling; choosing memory while the
    /// custom filter is selected switches back to methods with source code.
    /// </summary>
    private void OnMemoryProfilingCheckedChanged(object sender, EventArgs e)
    {
        m_Modified = true;
        if (m_ProfileMemory.Checked && m_MethodFilter_Custom.Checked)
        {
            m_MethodFilter_AllDebug.Checked = true;
        }
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
    }

    private void OnNextButtonClick(object sender, WizardPageCancelEventArgs e)
    {
        UpdatePages();
    }

    private void OnExecutableKeyDown(object sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// Acts only on the editor button whose Tag is "Browse"; designer-created buttons carry that
    /// tag.
    /// </summary>
    private void OnWorkingDirectoryButtonClick(object sender, ButtonPressedEventArgs e)
    {
        string tag = e.Button.Tag as string;
        if (tag == "Browse")
        {
            BrowseWorkingDirectory();
        }
    }

    /// <summary>
    /// The COM+ client combo has both a combo button and a "Browse" button; only the Browse button
    /// opens the file dialog.
    /// </summary>
    private void OnButtonClick(object sender, ButtonPressedEventArgs e)
    {
        string tag = e.Button.Tag as string;
        if (tag == "Browse")
        {
            BrowseComPlusClient();
        }
    }

    /// <summary>
    /// exeFileDialog is shared by all browse methods, and each one sets the title and start folder
    /// it needs before showing it. Exceptions from path parsing are ignored so the dialog still
    /// opens.
    /// </summary>
    private void BrowseWebDevApplication()
    {
        try
        {
            exeFileDialog.Title = "Web application to profile";
            exeFileDialog.FileName = Path.GetFileName(m_PathToWebDevWebApplication.Text);
            exeFileDialog.Filter = "ASP.NET files (*.aspx, *.asmx, *.ashx, *.svc)|*.aspx;*.asmx;*.ashx;*.svc|All files (*.*)|*.*";
            exeFileDialog.InitialDirectory = Path.GetDirectoryName(m_PathToWebDevWebApplication.Text);
        }
        catch
        {
        }
        if (exeFileDialog.ShowDialog() == DialogResult.OK)
        {
            m_PathToWebDevWebApplication.Text = exeFileDialog.FileName;
        }
    }

    private void BrowseExecutable()
    {
        try
        {
            exeFileDialog.Title = "Application to profile";
            exeFileDialog.Filter = "Executable files (*.exe, *.xbap)|*.exe;*.xbap|All files (*.*)|*.*";
            exeFileDialog.FileName = Path.GetFileName(m_Executable.Text);
            exeFileDialog.InitialDirectory = Path.GetDirectoryName(m_Executable.Text);
        }
        catch
        {
        }
        if (exeFileDialog.ShowDialog() == DialogResult.OK)
        {
            m_Executable.Text = exeFileDialog.FileName;
        }
    }

    private void BrowseComPlusClient()
    {
        try
        {
            exeFileDialog.Title = "COM+ client application";
            exeFileDialog.FileName = Path.GetFileName(m_ComPlusClient.Text);
            exeFileDialog.InitialDirectory = Path.GetDirectoryName(m_ComPlusClient.Text);
        }
        catch
        {
        }
        if (exeFileDialog.ShowDialog(this) == DialogResult.OK)
        {
            m_ComPlusClient.Text = exeFileDialog.FileName;
        }
    }

    /// <summary>
    /// The flag stays set for the whole folder dialog, so F1 pressed inside it does not open the
    /// wizard help.
    /// </summary>
    private void BrowseWorkingDirectory()
    {
        m_BrowsingForFolder = true;
        FolderBrowseDialog dialog = new FolderBrowseDialog();
        dialog.ShowNewFolderButton = true;
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            m_WorkingDirectory.Text = dialog.SelectedPath;
        }
        m_BrowsingForFolder = false;
    }

    /// <summary>
    /// Reloads the drop-down list for COM+, IIS or service projects under a wait cursor; desktop
    /// and development-server projects have no list to load.
    /// </summary>
    private void RefreshApplicationList()
    {
        this.Cursor = Cursors.WaitCursor;
        if (m_ComPlusApp.Checked)
        {
            FillComPlusApplications();
        }
        else if (m_WebAppIIS.Checked)
        {
            FillWebApplications();
        }
        else if (m_WindowsService.Checked)
        {
            FillServices();
        }
        this.Cursor = Cursors.Default;
    }

    private void FillServices()
    {
        FillComboItems(AppSettings.GetServiceNames(true), m_Executable);
    }

    private void FillComPlusApplications()
    {
        FillComboItems(ProfilerUtilities.GetComApplicationNames(), m_Executable);
    }

    private void FillWebApplications()
    {
        FillComboItems(GetWebApplicationUrls(true), m_PathToIISWebApplication);
    }

    /// <summary>
    /// Help topics follow the page order set in InitializeComponent, indexes 0 to 3. The
    /// development-server and method-filter pages (4 and 5) fall back to the profiler-type topic.
    /// Marking the event handled stops default help processing.
    /// </summary>
    private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
    {
        if (m_BrowsingForFolder)
        {
            return;
        }
        HelpTopic topic = HelpTopic.WizardProfilerType;
        switch (Wizard.SelectedIndex)
        {
            case 0:
                topic = HelpTopic.WizardProfilerType;
                break;
            case 1:
                topic = HelpTopic.WizardApplicationType;
                break;
            case 2:
                topic = HelpTopic.WizardApplicationDetails;
                break;
            case 3:
                topic = HelpTopic.WizardWebApplication;
                break;
        }
        HelpLauncher.ShowHelp(this, (long)topic);
        hlpevent.Handled = true;
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
        // Consumes the flag, so only one close is cancelled per failed Finish.
        e.Cancel = m_CancelClose;
        m_CancelClose = false;
    }

    /// <summary>
    /// Also wired to the worker-process checkbox's CheckedChanged, so toggling it re-runs this
    /// layout. The sender tells the two apart. Setting Checked here can re-enter the handler, which
    /// settles on the same state.
    /// </summary>
    private void m_IISVersionCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (m_IISVersionCombo.Text)
        {
            // IIS 5 shows the credential fields and turns off the separate worker process and the
            // port, disabling both.
            case "IIS 5":
                m_IISVersion = IISVersion.IIS5;
                m_WarningGroup.Visible = false;
                m_ASPCredentials.Visible = true;
                m_ProfileInNewWorkerProcess.Checked = false;
                m_ProfileInNewWorkerProcess.Enabled = false;
                m_ProfileInNewWorkerProcess_Label.Text = "P&rofile on unused port to avoid restarting IIS (not available in IIS5)";
                m_ProfileInNewWorkerProcess_Label.Enabled = false;
                m_IISProfilePort.Enabled = false;
                m_IISProfilePort_Label.Enabled = false;
                break;
            // IIS 6 forces the separate worker process on and locks it, so the warning replaces
            // the credential fields and the port stays editable.
            case "IIS 6":
                m_IISVersion = IISVersion.IIS6;
                m_IISProfilePort.Enabled = true;
                m_IISProfilePort_Label.Enabled = true;
                m_ProfileInNewWorkerProcess.Enabled = false;
                m_ProfileInNewWorkerProcess.Checked = true;
                m_ProfileInNewWorkerProcess_Label.Text = "P&rofile on unused port to avoid restarting IIS (required in IIS6)";
                m_ProfileInNewWorkerProcess_Label.Enabled = true;
                if (m_ProfileInNewWorkerProcess.Checked)
                {
                    m_WarningGroup.Visible = true;
                    m_Warning.Text = WizardStrings.m_Warning_Text;
                    m_ASPCredentials.Visible = false;
                }
                else
                {
                    m_WarningGroup.Visible = false;
                    m_ASPCredentials.Visible = true;
                }
                break;
            // IIS 7 lets the user choose. Only a change from the version combo resets the option
            // to checked, so unchecking the box by hand is kept. The port and the warning text
            // follow the checkbox.
            case "IIS 7":
                m_IISVersion = IISVersion.IIS7;
                m_WarningGroup.Visible = true;
                m_ASPCredentials.Visible = false;
                m_ProfileInNewWorkerProcess.Enabled = true;
                if (sender == m_IISVersionCombo)
                {
                    m_ProfileInNewWorkerProcess.Checked = true;
                }
                m_ProfileInNewWorkerProcess_Label.Text = "P&rofile on unused port to avoid restarting application pool (recommended in IIS7)";
                m_ProfileInNewWorkerProcess_Label.Enabled = true;
                if (m_ProfileInNewWorkerProcess.Checked)
                {
                    m_Warning.Text = WizardStrings.m_Warning_Text;
                    m_IISProfilePort.Enabled = true;
                    m_IISProfilePort_Label.Enabled = true;
                }
                else
                {
                    m_Warning.Text = WizardStrings.IIS7_OriginalPort_Warning;
                    m_IISProfilePort.Enabled = false;
                    m_IISProfilePort_Label.Enabled = false;
                }
                break;
        }
        // Revalidates the port with type code 1 (IIS) after any layout change.
        ValidatePortForApplicationType(1);
    }

    /// <summary>
    /// A null sender marks an automatic detection, which hides only the encrypted-account message.
    /// </summary>
    private void DetectCredentials()
    {
        m_DetectASPNETCredentials_Click(null, null);
    }

    /// <summary>
    /// Asks IIS for the ASP.NET account. A null username or password counts as failure.
    /// </summary>
    private void m_DetectASPNETCredentials_Click(object sender, EventArgs e)
    {
        AppPoolIdentityType identityType = default(AppPoolIdentityType);
        string userName = null;
        string password = null;
        try
        {
            IISUtilities.GetInstance(m_IISVersion).GetASPUserNameAndPassword(out identityType, out userName, out password, GetSelectedFrameworkVersion(), false, m_PathToIISWebApplication.Text);
            if (userName == null || password == null)
            {
                throw new IISException("Couldn't retrieve username or password");
            }
            // When the username returned is this registry reference instead of an account name,
            // detection cannot be used. The wizard switches to manual entry with empty fields.
            if (userName.Equals("registry:HKLM\\Software\\AspNetProcess,Name", StringComparison.CurrentCultureIgnoreCase))
            {
                if (sender != null)
                {
                    MessageBox.Show(WizardStrings.ASPNET_Account_Detect_Encrypted, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                ManualCredentials = true;
                m_ASPUsername.Text = "";
                m_ASPPassword.Text = "";
            }
            else
            {
                // Auto mode is set first, and the username is written with TextChanged detached so
                // it does not flip straight back to manual.
                ManualCredentials = false;
                m_ASPUsername.TextChanged -= new EventHandler(m_ASPUsername_TextChanged);
                m_ASPUsername.Text = userName;
                m_ASPUsername.TextChanged += new EventHandler(m_ASPUsername_TextChanged);
            }
        }
        catch (IISException ex)
        {
            Logger.WriteLine("UI - Failed to detect ASP.NET username: " + ex.Message);
            MessageBox.Show(WizardStrings.ASPNET_Account_Detect_Failure_Message, "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            // The failure message is always shown. Credentials the user already typed are kept;
            // the fields are cleared only when switching from auto to manual.
            if (!ManualCredentials)
            {
                ManualCredentials = true;
                m_ASPUsername.Text = "";
                m_ASPPassword.Text = "";
            }
        }
    }

    private FrameworkVersion GetSelectedFrameworkVersion()
    {
        // Maps the combo index back to the enum. No selection (-1) or any other index is logged
        // and treated as 2.0.
        switch (m_FrameworkVersionCombo.SelectedIndex)
        {
            case 0:
                return FrameworkVersion.OnePointOne;
            case 1:
                return FrameworkVersion.Two;
            case 2:
                return FrameworkVersion.Three;
            default:
                Logger.WriteLine("UI - Unknown Framework Version with index " + m_FrameworkVersionCombo.SelectedIndex);
                return FrameworkVersion.Two;
        }
    }

    private void m_ASPUsername_TextChanged(object sender, EventArgs e)
    {
        // Any username change, including typing, turns on manual credentials; code that writes the
        // field itself detaches this handler first.
        ManualCredentials = true;
    }

    /// <summary>
    /// Manual mode clears and masks the password for typing. Auto mode shows a readable placeholder
    /// in a disabled box. Each switch to manual erases whatever was in the box.
    /// </summary>
    private void OnManualCredentialsChanged(object sender, EventArgs e)
    {
        if (ManualCredentials)
        {
            m_ASPPassword.Text = "";
            m_ASPPassword.UseSystemPasswordChar = true;
            m_ASPPassword.Enabled = true;
            return;
        }
        m_ASPPassword.Text = "Automatically Detected";
        m_ASPPassword.UseSystemPasswordChar = false;
        m_ASPPassword.Enabled = false;
    }

    /// <summary>
    /// Leaving the field reports an invalid port. TextChanged only revalidates, so no message
    /// appears while typing.
    /// </summary>
    private void m_WebDevPort_Leave(object sender, EventArgs e)
    {
        if (!ValidatePortForApplicationType(2))
        {
            MessageBox.Show("Invalid port number - please enter a port number between 1 and 65535", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private void m_IISProfilePort_TextChanged(object sender, EventArgs e)
    {
        ValidatePortForApplicationType(1);
    }

    private void m_IISProfilePort_Leave(object sender, EventArgs e)
    {
        if (!ValidatePortForApplicationType(1))
        {
            MessageBox.Show("Invalid port number - please enter a port number between 1 and 65535", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    /// <summary>
    /// Validates against the current application type code set in OnProjectTypeCheckedChanged.
    /// </summary>
    private bool IsPortValid()
    {
        return ValidatePortForApplicationType(m_ApplicationType);
    }

    /// <summary>
    /// Accepts whole numbers 1 to 65535, so "8013" passes and "0", "65536" and "abc" fail. As a
    /// side effect it sets the wizard's Finish button state.
    /// </summary>
    private bool ValidatePort(string text)
    {
        int port;
        bool parsed = int.TryParse(text, out port);
        bool valid = parsed && port > 0 && port < 65536;
        Wizard.FinishButtonEnabled = valid;
        return valid;
    }

    private void m_WebDevPort_TextChanged(object sender, EventArgs e)
    {
        ValidatePortForApplicationType(2);
    }

    /// <summary>
    /// KeyPreview lets the form see keys first. On the two web detail pages, Alt+letter moves focus
    /// to the field whose label carries that access letter. Unmatched Alt keys are passed on again.
    /// </summary>
    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (Wizard.SelectedPage == pageIISDetails)
        {
            // Keys without Alt are left alone on the IIS page.
            if (!e.Alt)
            {
                return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
            switch (e.KeyCode)
            {
                case Keys.P:
                    m_PathToIISWebApplication.Focus();
                    return;
                case Keys.E:
                    m_FrameworkVersionCombo.Focus();
                    return;
                case Keys.V:
                    m_IISVersionCombo.Focus();
                    return;
                // The checkbox caption is blank spaces and its label cannot take focus, so Alt+R
                // focuses and, if enabled, toggles the checkbox here.
                case Keys.R:
                    m_ProfileInNewWorkerProcess.Focus();
                    if (m_ProfileInNewWorkerProcess.Enabled)
                    {
                        m_ProfileInNewWorkerProcess.Checked = !m_ProfileInNewWorkerProcess.Checked;
                    }
                    return;
                case Keys.O:
                    m_IISProfilePort.Focus();
                    return;
                case Keys.U:
                    m_ASPUsername.Focus();
                    return;
                case Keys.S:
                    m_ASPPassword.Focus();
                    return;
                default:
                    e.Handled = false;
                    e.SuppressKeyPress = false;
                    return;
            }
        }
        if (Wizard.SelectedPage == pageWebDevDetails && e.Alt)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
            switch (e.KeyCode)
            {
                case Keys.P:
                    m_PathToWebDevWebApplication.Focus();
                    return;
                case Keys.V:
                    m_WebDevVPath.Focus();
                    return;
                case Keys.O:
                    m_WebDevPort.Focus();
                    return;
            }
            e.Handled = false;
            e.SuppressKeyPress = false;
        }
    }

    private ActiproSoftware.Wizard.WizardPage pageApplicationType;
    private ActiproSoftware.Wizard.WizardPage pageApplicationDetails;
    private RadioButton m_ComPlusApp;
    private RadioButton m_WebAppIIS;
    private RadioButton m_WindowsService;
    private RadioButton m_DesktopApp;
    private GroupBox m_StartOptions;
    /// <summary>
    /// Shared by three application types: executable path for desktop, COM+ application name or
    /// service name.
    /// </summary>
    private ComboBoxEdit m_Executable;
    private System.Windows.Forms.Label m_AppToProfile;
    private GroupBox m_ClientApp;
    private TextBox m_ComPlusClientArgs;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label4;
    private ComboBoxEdit m_ComPlusClient;
    private TextBox m_Arguments;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private ButtonEdit m_WorkingDirectory;
    private GroupBox m_ServiceStartOptions;
    private TextBox m_ServiceArguments;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.OpenFileDialog exeFileDialog;
    private ActiproSoftware.Wizard.WizardPage pageMethodsFilter;
    private RadioButton m_MethodFilter_Custom;
    private RadioButton m_MethodFilter_All;
    private RadioButton m_MethodFilter_AllDebug;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Label m_CustomFilterDescription;
    private Button m_CustomFilterSettings;
    private ActiproSoftware.Wizard.WizardPage pageProfilerType;
    private RadioButton m_ProfilerPerformanceFast;
    private RadioButton m_ProfileMemory;
    private RadioButton m_ProfilePerformance;
    private System.Windows.Forms.Label m_ProfilerPerformanceFastText;
    private System.Windows.Forms.Label m_ProfileMemoryText;
    private System.Windows.Forms.Label label5;
    private GroupBox m_ASPCredentials;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Label m_Username_Label;
    private TextBox m_ASPPassword;
    private TextBox m_ASPUsername;
    private GroupBox m_WarningGroup;
    private System.Windows.Forms.Label m_Warning;
    private PictureBox m_WarningIcon;
    private ComboBox m_IISVersionCombo;
    private System.Windows.Forms.Label m_IISVersion_Label;
    private ComboBox m_FrameworkVersionCombo;
    private System.Windows.Forms.Label m_FrameworkVersion_Label;
    private System.Windows.Forms.Label label16;
    private ComboBoxEdit m_PathToIISWebApplication;
    private ActiproSoftware.Wizard.WizardPage pageIISDetails;
    private System.Windows.Forms.Label m_ProfileInNewWorkerProcess_Label;
    /// <summary>
    /// Starts at 8013 and is enabled only when a separate worker process is used on IIS 6 or 7.
    /// </summary>
    private TextBox m_IISProfilePort;
    private System.Windows.Forms.Label m_IISProfilePort_Label;
    private WizardPage pageWebDevDetails;
    private TextBox m_WebDevVPath;
    private System.Windows.Forms.Label m_WebDevVPath_Label;
    private ComboBoxEdit m_PathToWebDevWebApplication;
    private TextBox m_WebDevPort;
    private System.Windows.Forms.Label m_WebDevPort_Label;
    private System.Windows.Forms.Label m_PathToWebDevWebApplication_Label;
    private RadioButton m_WebAppWebDev;
    private TextBox textBox2;
    private System.Windows.Forms.Label label12;
    private System.Windows.Forms.Label label13;
    private ButtonEdit buttonEdit1;
    private Button m_DetectASPNETCredentials;
    /// <summary>
    /// Its text is only spaces; the caption and access letter are on
    /// m_ProfileInNewWorkerProcess_Label.
    /// </summary>
    private CheckBox m_ProfileInNewWorkerProcess;
}
