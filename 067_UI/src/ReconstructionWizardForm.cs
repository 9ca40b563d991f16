/*
 * Builds an undo or redo SQL script from a set of log entries and lets the user review it, save
 * it, open it in an external query tool, or run it against the source database. The caller sets
 * SourceEngine, EntryExtractList and IsUndo, then shows the form. On load, BuildScript runs inside
 * a progress dialog and fills m_Block, which feeds the summary, warnings and SQL tabs of the
 * review page. On the finish page, the Finish button either writes m_Block to a temporary file and
 * launches the tool, or executes m_Block through a new BlockExecutor. RecoveryRun reports whether
 * that execution completed.
 */
using ActiproSoftware.Wizard;
using DevExpress.XtraBars;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.Shared.Controls;
using ZalriLio.Profiler.IO;
using ZalriLio.LogRescue.UI;
using ZalriLio.SQL.Controls;
using ZalriLio.SQL.Shared;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

internal class ReconstructionWizardForm : WizardDialogForm
{
    // Fields
    private IContainer components;
    /// <summary>
    /// Assigned by BuildScript and set back to null by GenerateScript when building fails; the load
    /// handler checks it before reading the summary.
    /// </summary>
    private ISqlScript m_Script;
    private LogEngine m_Engine;
    private ILogEntryExtractList m_Transactions;
    /// <summary>
    /// The form owns this block. BuildScript disposes and replaces it on each build, and Dispose
    /// releases it. Saving, opening in the tool and executing all read it.
    /// </summary>
    private ExecutionBlock m_Block = null;
    private WarningsPanel m_WarningsGrid;
    /// <summary>
    /// Becomes true only when the progress dialog in RunRecovery returns without an exception. A
    /// cancelled or failed run leaves it unchanged.
    /// </summary>
    private bool m_bSynced;
    /// <summary>
    /// Created anew by each RunRecovery call before ExecuteScript can run. The SqlException handler
    /// also reads its collected errors and last command text.
    /// </summary>
    private BlockExecutor m_Utils;
    /// <summary>
    /// Defaults to true, so an undo script is built unless IsUndo is set to false before the form
    /// loads.
    /// </summary>
    private bool m_bIsUndoScript = true;
    private WizardPage m_PageReview;
    private ScriptTextBox m_txtSQL;
    private TabPage m_TabSQL;
    private TabPage m_TabWarnings;
    private WizardPage m_PageFinish;
    private RadioButton m_optAnalyzer;
    private RadioButton m_optRunNow;
    private Button m_SaveScript;
    private TabControl m_TabControl;
    private TabPage m_TabSummary;
    private TextBox m_SummaryText;
    private BarManager m_BarManager;
    private BarDockControl m_BarDockTop;
    private BarDockControl m_BarDockBottom;
    private BarDockControl m_BarDockLeft;
    private BarDockControl m_BarDockRight;
    private PopupMenu m_SummaryPopupMenu;
    private BarButtonItem m_SummaryCopy;
    private BarButtonItem m_SummarySelectAll;
    private BarAndDockingController m_BarController;

    // Methods
    public ReconstructionWizardForm()
    {
        // Must run first, because the button texts below are set on the Wizard control that the
        // designer code lays out.
        this.InitializeComponent();
        base.Wizard.BackButtonText = Messages.GetResourceString("WIZARD_BACK");
        base.Wizard.NextButtonText = Messages.GetResourceString("WIZARD_NEXT");
        base.Wizard.CancelButtonText = Messages.GetResourceString("WIZARD_CANCEL");
        base.Wizard.FinishButtonText = Messages.GetResourceString("WIZARD_FINISH");
        new ScriptTextBoxBinder(this.m_txtSQL);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
            {
                ((IDisposable) this.components).Dispose();
            }
            // Errors from disposing the block are swallowed so that base.Dispose still runs.
            if (this.m_Block != null)
            {
                try
                {
                    this.m_Block.Dispose();
                }
                catch
                {
                }
                this.m_Block = null;
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Most control properties come from the form's resources. The review page is added before the
    /// finish page, which fixes their order in the wizard. This method also wires every event
    /// handler the form uses, including Load.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ResourceManager resources = new ResourceManager(typeof(ReconstructionWizardForm));
        this.m_PageReview = new WizardPage();
        this.m_TabControl = new TabControl();
        this.m_TabSummary = new TabPage();
        this.m_SummaryText = new TextBox();
        this.m_TabWarnings = new TabPage();
        this.m_WarningsGrid = new WarningsPanel();
        this.m_TabSQL = new TabPage();
        this.m_txtSQL = new ScriptTextBox();
        this.m_SaveScript = new Button();
        this.m_PageFinish = new WizardPage();
        this.m_optAnalyzer = new RadioButton();
        this.m_optRunNow = new RadioButton();
        this.m_BarManager = new BarManager();
        this.m_SummaryPopupMenu = new PopupMenu();
        this.m_SummaryCopy = new BarButtonItem();
        this.m_SummarySelectAll = new BarButtonItem();
        this.m_BarDockTop = new BarDockControl();
        this.m_BarDockBottom = new BarDockControl();
        this.m_BarDockLeft = new BarDockControl();
        this.m_BarDockRight = new BarDockControl();
        this.m_BarController = new BarAndDockingController(this.components);
        this.Wizard.SuspendLayout();
        this.m_PageReview.SuspendLayout();
        this.m_TabControl.SuspendLayout();
        this.m_TabSummary.SuspendLayout();
        this.m_TabWarnings.SuspendLayout();
        this.m_TabSQL.SuspendLayout();
        this.m_PageFinish.SuspendLayout();
        ((ISupportInitialize) this.m_BarManager).BeginInit();
        ((ISupportInitialize) this.m_SummaryPopupMenu).BeginInit();
        ((ISupportInitialize) this.m_BarController).BeginInit();
        base.SuspendLayout();
        this.Wizard.ButtonFlatStyle = FlatStyle.System;
        this.Wizard.Font = (Font) resources.GetObject("Wizard.Font");
        this.Wizard.FormAcceptButton = WizardAcceptButtonDefault.Finish;
        this.Wizard.FormCancelButton = WizardCancelButtonDefault.Cancel;
        this.Wizard.Location = (Point) resources.GetObject("Wizard.Location");
        this.Wizard.Name = "Wizard";
        WizardPageCollection pages = this.Wizard.Pages;
        WizardPage[] array = new WizardPage[] { this.m_PageReview, this.m_PageFinish };
        pages.AddRange(array);
        this.Wizard.Size = (Size) resources.GetObject("Wizard.Size");
        this.Wizard.CancelButtonClick += new EventHandler(this.Wizard_CancelButtonClick);
        this.Wizard.FinishButtonClick += new EventHandler(this.Wizard_FinishButtonClick);
        this.m_PageReview.AccessibleDescription = resources.GetString("pageReview.AccessibleDescription");
        this.m_PageReview.AccessibleName = resources.GetString("pageReview.AccessibleName");
        this.m_PageReview.Anchor = (AnchorStyles) resources.GetObject("pageReview.Anchor");
        this.m_PageReview.AutoScroll = (bool) resources.GetObject("pageReview.AutoScroll");
        this.m_PageReview.AutoScrollMargin = (Size) resources.GetObject("pageReview.AutoScrollMargin");
        this.m_PageReview.AutoScrollMinSize = (Size) resources.GetObject("pageReview.AutoScrollMinSize");
        this.m_PageReview.BackgroundImage = (Image) resources.GetObject("pageReview.BackgroundImage");
        this.m_PageReview.Controls.Add(this.m_TabControl);
        this.m_PageReview.Dock = (DockStyle) resources.GetObject("pageReview.Dock");
        this.m_PageReview.Enabled = (bool) resources.GetObject("pageReview.Enabled");
        this.m_PageReview.Font = (Font) resources.GetObject("pageReview.Font");
        this.m_PageReview.HelpButtonVisible = false;
        this.m_PageReview.ImeMode = (ImeMode) resources.GetObject("pageReview.ImeMode");
        this.m_PageReview.Location = (Point) resources.GetObject("pageReview.Location");
        this.m_PageReview.Name = "pageReview";
        this.m_PageReview.PageCaption = resources.GetString("pageReview.PageCaption");
        this.m_PageReview.PageDescription = resources.GetString("pageReview.PageDescription");
        this.m_PageReview.PageTitleBarText = resources.GetString("pageReview.PageTitleBarText");
        this.m_PageReview.RightToLeft = (RightToLeft) resources.GetObject("pageReview.RightToLeft");
        this.m_PageReview.Size = (Size) resources.GetObject("pageReview.Size");
        this.m_PageReview.TabIndex = (int) resources.GetObject("pageReview.TabIndex");
        this.m_PageReview.Visible = (bool) resources.GetObject("pageReview.Visible");
        this.m_PageReview.BackButtonClick += new WizardPageCancelEventHandler(this.PageReview_BackButtonClick);
        this.m_PageReview.NextButtonClick += new WizardPageCancelEventHandler(this.PageReview_NextButtonClick);
        this.m_TabControl.AccessibleDescription = resources.GetString("tabControl1.AccessibleDescription");
        this.m_TabControl.AccessibleName = resources.GetString("tabControl1.AccessibleName");
        this.m_TabControl.Alignment = (TabAlignment) resources.GetObject("tabControl1.Alignment");
        this.m_TabControl.Anchor = (AnchorStyles) resources.GetObject("tabControl1.Anchor");
        this.m_TabControl.Appearance = (TabAppearance) resources.GetObject("tabControl1.Appearance");
        this.m_TabControl.BackgroundImage = (Image) resources.GetObject("tabControl1.BackgroundImage");
        this.m_TabControl.Controls.Add(this.m_TabSummary);
        this.m_TabControl.Controls.Add(this.m_TabWarnings);
        this.m_TabControl.Controls.Add(this.m_TabSQL);
        this.m_TabControl.Dock = (DockStyle) resources.GetObject("tabControl1.Dock");
        this.m_TabControl.Enabled = (bool) resources.GetObject("tabControl1.Enabled");
        this.m_TabControl.Font = (Font) resources.GetObject("tabControl1.Font");
        this.m_TabControl.ImeMode = (ImeMode) resources.GetObject("tabControl1.ImeMode");
        this.m_TabControl.ItemSize = (Size) resources.GetObject("tabControl1.ItemSize");
        this.m_TabControl.Location = (Point) resources.GetObject("tabControl1.Location");
        this.m_TabControl.Name = "tabControl1";
        this.m_TabControl.Padding = (Point) resources.GetObject("tabControl1.Padding");
        this.m_TabControl.RightToLeft = (RightToLeft) resources.GetObject("tabControl1.RightToLeft");
        this.m_TabControl.SelectedIndex = 0;
        this.m_TabControl.ShowToolTips = (bool) resources.GetObject("tabControl1.ShowToolTips");
        this.m_TabControl.Size = (Size) resources.GetObject("tabControl1.Size");
        this.m_TabControl.TabIndex = (int) resources.GetObject("tabControl1.TabIndex");
        this.m_TabControl.Text = resources.GetString("tabControl1.Text");
        this.m_TabControl.Visible = (bool) resources.GetObject("tabControl1.Visible");
        this.m_TabSummary.AccessibleDescription = resources.GetString("m_TabSummary.AccessibleDescription");
        this.m_TabSummary.AccessibleName = resources.GetString("m_TabSummary.AccessibleName");
        this.m_TabSummary.Anchor = (AnchorStyles) resources.GetObject("m_TabSummary.Anchor");
        this.m_TabSummary.AutoScroll = (bool) resources.GetObject("m_TabSummary.AutoScroll");
        this.m_TabSummary.AutoScrollMargin = (Size) resources.GetObject("m_TabSummary.AutoScrollMargin");
        this.m_TabSummary.AutoScrollMinSize = (Size) resources.GetObject("m_TabSummary.AutoScrollMinSize");
        this.m_TabSummary.BackgroundImage = (Image) resources.GetObject("m_TabSummary.BackgroundImage");
        this.m_TabSummary.Controls.Add(this.m_SummaryText);
        this.m_TabSummary.Dock = (DockStyle) resources.GetObject("m_TabSummary.Dock");
        this.m_TabSummary.Enabled = (bool) resources.GetObject("m_TabSummary.Enabled");
        this.m_TabSummary.Font = (Font) resources.GetObject("m_TabSummary.Font");
        this.m_TabSummary.ImageIndex = (int) resources.GetObject("m_TabSummary.ImageIndex");
        this.m_TabSummary.ImeMode = (ImeMode) resources.GetObject("m_TabSummary.ImeMode");
        this.m_TabSummary.Location = (Point) resources.GetObject("m_TabSummary.Location");
        this.m_TabSummary.Name = "m_TabSummary";
        this.m_TabSummary.RightToLeft = (RightToLeft) resources.GetObject("m_TabSummary.RightToLeft");
        this.m_TabSummary.Size = (Size) resources.GetObject("m_TabSummary.Size");
        this.m_TabSummary.TabIndex = (int) resources.GetObject("m_TabSummary.TabIndex");
        this.m_TabSummary.Text = resources.GetString("m_TabSummary.Text");
        this.m_TabSummary.ToolTipText = resources.GetString("m_TabSummary.ToolTipText");
        this.m_TabSummary.Visible = (bool) resources.GetObject("m_TabSummary.Visible");
        this.m_SummaryText.AccessibleDescription = resources.GetString("m_SummaryText.AccessibleDescription");
        this.m_SummaryText.AccessibleName = resources.GetString("m_SummaryText.AccessibleName");
        this.m_SummaryText.Anchor = (AnchorStyles) resources.GetObject("m_SummaryText.Anchor");
        this.m_SummaryText.AutoSize = (bool) resources.GetObject("m_SummaryText.AutoSize");
        this.m_SummaryText.BackColor = SystemColors.Window;
        this.m_SummaryText.BackgroundImage = (Image) resources.GetObject("m_SummaryText.BackgroundImage");
        this.m_SummaryText.Cursor = Cursors.Arrow;
        this.m_SummaryText.Dock = (DockStyle) resources.GetObject("m_SummaryText.Dock");
        this.m_SummaryText.Enabled = (bool) resources.GetObject("m_SummaryText.Enabled");
        this.m_SummaryText.Font = (Font) resources.GetObject("m_SummaryText.Font");
        this.m_SummaryText.HideSelection = false;
        this.m_SummaryText.ImeMode = (ImeMode) resources.GetObject("m_SummaryText.ImeMode");
        this.m_SummaryText.Location = (Point) resources.GetObject("m_SummaryText.Location");
        this.m_SummaryText.MaxLength = (int) resources.GetObject("m_SummaryText.MaxLength");
        this.m_SummaryText.Multiline = (bool) resources.GetObject("m_SummaryText.Multiline");
        this.m_SummaryText.Name = "m_SummaryText";
        this.m_SummaryText.PasswordChar = (char) resources.GetObject("m_SummaryText.PasswordChar");
        this.m_BarManager.SetPopupContextMenu(this.m_SummaryText, this.m_SummaryPopupMenu);
        this.m_SummaryText.ReadOnly = true;
        this.m_SummaryText.RightToLeft = (RightToLeft) resources.GetObject("m_SummaryText.RightToLeft");
        this.m_SummaryText.ScrollBars = (ScrollBars) resources.GetObject("m_SummaryText.ScrollBars");
        this.m_SummaryText.Size = (Size) resources.GetObject("m_SummaryText.Size");
        this.m_SummaryText.TabIndex = (int) resources.GetObject("m_SummaryText.TabIndex");
        this.m_SummaryText.Text = resources.GetString("m_SummaryText.Text");
        this.m_SummaryText.TextAlign = (HorizontalAlignment) resources.GetObject("m_SummaryText.TextAlign");
        this.m_SummaryText.Visible = (bool) resources.GetObject("m_SummaryText.Visible");
        this.m_SummaryText.WordWrap = (bool) resources.GetObject("m_SummaryText.WordWrap");
        this.m_TabWarnings.AccessibleDescription = resources.GetString("tabWarnings.AccessibleDescription");
        this.m_TabWarnings.AccessibleName = resources.GetString("tabWarnings.AccessibleName");
        this.m_TabWarnings.Anchor = (AnchorStyles) resources.GetObject("tabWarnings.Anchor");
        this.m_TabWarnings.AutoScroll = (bool) resources.GetObject("tabWarnings.AutoScroll");
        this.m_TabWarnings.AutoScrollMargin = (Size) resources.GetObject("tabWarnings.AutoScrollMargin");
        this.m_TabWarnings.AutoScrollMinSize = (Size) resources.GetObject("tabWarnings.AutoScrollMinSize");
        this.m_TabWarnings.BackgroundImage = (Image) resources.GetObject("tabWarnings.BackgroundImage");
        this.m_TabWarnings.Controls.Add(this.m_WarningsGrid);
        this.m_TabWarnings.Dock = (DockStyle) resources.GetObject("tabWarnings.Dock");
        this.m_TabWarnings.Enabled = (bool) resources.GetObject("tabWarnings.Enabled");
        this.m_TabWarnings.Font = (Font) resources.GetObject("tabWarnings.Font");
        this.m_TabWarnings.ImageIndex = (int) resources.GetObject("tabWarnings.ImageIndex");
        this.m_TabWarnings.ImeMode = (ImeMode) resources.GetObject("tabWarnings.ImeMode");
        this.m_TabWarnings.Location = (Point) resources.GetObject("tabWarnings.Location");
        this.m_TabWarnings.Name = "tabWarnings";
        this.m_TabWarnings.RightToLeft = (RightToLeft) resources.GetObject("tabWarnings.RightToLeft");
        this.m_TabWarnings.Size = (Size) resources.GetObject("tabWarnings.Size");
        this.m_TabWarnings.TabIndex = (int) resources.GetObject("tabWarnings.TabIndex");
        this.m_TabWarnings.Text = resources.GetString("tabWarnings.Text");
        this.m_TabWarnings.ToolTipText = resources.GetString("tabWarnings.ToolTipText");
        this.m_TabWarnings.Visible = (bool) resources.GetObject("tabWarnings.Visible");
        this.m_WarningsGrid.AccessibleDescription = resources.GetString("m_WarningsGrid.AccessibleDescription");
        this.m_WarningsGrid.AccessibleName = resources.GetString("m_WarningsGrid.AccessibleName");
        this.m_WarningsGrid.Anchor = (AnchorStyles) resources.GetObject("m_WarningsGrid.Anchor");
        this.m_WarningsGrid.AutoScroll = (bool) resources.GetObject("m_WarningsGrid.AutoScroll");
        this.m_WarningsGrid.AutoScrollMargin = (Size) resources.GetObject("m_WarningsGrid.AutoScrollMargin");
        this.m_WarningsGrid.AutoScrollMinSize = (Size) resources.GetObject("m_WarningsGrid.AutoScrollMinSize");
        this.m_WarningsGrid.BackgroundImage = (Image) resources.GetObject("m_WarningsGrid.BackgroundImage");
        this.m_WarningsGrid.Dock = (DockStyle) resources.GetObject("m_WarningsGrid.Dock");
        this.m_WarningsGrid.Enabled = (bool) resources.GetObject("m_WarningsGrid.Enabled");
        this.m_WarningsGrid.Font = (Font) resources.GetObject("m_WarningsGrid.Font");
        this.m_WarningsGrid.ImeMode = (ImeMode) resources.GetObject("m_WarningsGrid.ImeMode");
        this.m_WarningsGrid.Location = (Point) resources.GetObject("m_WarningsGrid.Location");
        this.m_WarningsGrid.Name = "m_WarningsGrid";
        this.m_WarningsGrid.RightToLeft = (RightToLeft) resources.GetObject("m_WarningsGrid.RightToLeft");
        this.m_WarningsGrid.Size = (Size) resources.GetObject("m_WarningsGrid.Size");
        this.m_WarningsGrid.TabIndex = (int) resources.GetObject("m_WarningsGrid.TabIndex");
        this.m_WarningsGrid.Visible = (bool) resources.GetObject("m_WarningsGrid.Visible");
        this.m_WarningsGrid.SetWarnings(null);
        this.m_TabSQL.AccessibleDescription = resources.GetString("tabSQL.AccessibleDescription");
        this.m_TabSQL.AccessibleName = resources.GetString("tabSQL.AccessibleName");
        this.m_TabSQL.Anchor = (AnchorStyles) resources.GetObject("tabSQL.Anchor");
        this.m_TabSQL.AutoScroll = (bool) resources.GetObject("tabSQL.AutoScroll");
        this.m_TabSQL.AutoScrollMargin = (Size) resources.GetObject("tabSQL.AutoScrollMargin");
        this.m_TabSQL.AutoScrollMinSize = (Size) resources.GetObject("tabSQL.AutoScrollMinSize");
        this.m_TabSQL.BackgroundImage = (Image) resources.GetObject("tabSQL.BackgroundImage");
        this.m_TabSQL.Controls.Add(this.m_txtSQL);
        this.m_TabSQL.Controls.Add(this.m_SaveScript);
        this.m_TabSQL.Dock = (DockStyle) resources.GetObject("tabSQL.Dock");
        this.m_TabSQL.Enabled = (bool) resources.GetObject("tabSQL.Enabled");
        this.m_TabSQL.Font = (Font) resources.GetObject("tabSQL.Font");
        this.m_TabSQL.ImageIndex = (int) resources.GetObject("tabSQL.ImageIndex");
        this.m_TabSQL.ImeMode = (ImeMode) resources.GetObject("tabSQL.ImeMode");
        this.m_TabSQL.Location = (Point) resources.GetObject("tabSQL.Location");
        this.m_TabSQL.Name = "tabSQL";
        this.m_TabSQL.RightToLeft = (RightToLeft) resources.GetObject("tabSQL.RightToLeft");
        this.m_TabSQL.Size = (Size) resources.GetObject("tabSQL.Size");
        this.m_TabSQL.TabIndex = (int) resources.GetObject("tabSQL.TabIndex");
        this.m_TabSQL.Text = resources.GetString("tabSQL.Text");
        this.m_TabSQL.ToolTipText = resources.GetString("tabSQL.ToolTipText");
        this.m_TabSQL.Visible = (bool) resources.GetObject("tabSQL.Visible");
        this.m_txtSQL.AccessibleDescription = resources.GetString("txtSQL.AccessibleDescription");
        this.m_txtSQL.AccessibleName = resources.GetString("txtSQL.AccessibleName");
        this.m_txtSQL.Anchor = (AnchorStyles) resources.GetObject("txtSQL.Anchor");
        this.m_txtSQL.AutoScroll = (bool) resources.GetObject("txtSQL.AutoScroll");
        this.m_txtSQL.AutoScrollMargin = (Size) resources.GetObject("txtSQL.AutoScrollMargin");
        this.m_txtSQL.AutoScrollMinSize = (Size) resources.GetObject("txtSQL.AutoScrollMinSize");
        this.m_txtSQL.BackColor = SystemColors.Window;
        this.m_txtSQL.BackgroundImage = (Image) resources.GetObject("txtSQL.BackgroundImage");
        this.m_txtSQL.Cursor = Cursors.IBeam;
        this.m_txtSQL.Dock = (DockStyle) resources.GetObject("txtSQL.Dock");
        this.m_txtSQL.Enabled = (bool) resources.GetObject("txtSQL.Enabled");
        this.m_txtSQL.ExecutionBlock = null;
        this.m_txtSQL.Font = (Font) resources.GetObject("txtSQL.Font");
        this.m_txtSQL.ImeMode = (ImeMode) resources.GetObject("txtSQL.ImeMode");
        this.m_txtSQL.Location = (Point) resources.GetObject("txtSQL.Location");
        this.m_txtSQL.Name = "txtSQL";
        this.m_txtSQL.RightToLeft = (RightToLeft) resources.GetObject("txtSQL.RightToLeft");
        this.m_txtSQL.Size = (Size) resources.GetObject("txtSQL.Size");
        this.m_txtSQL.TabIndex = (int) resources.GetObject("txtSQL.TabIndex");
        this.m_txtSQL.TabWidth = 4;
        this.m_txtSQL.TopLeftCharacterPosition = new Point(0, 0);
        this.m_txtSQL.Visible = (bool) resources.GetObject("txtSQL.Visible");
        this.m_SaveScript.AccessibleDescription = resources.GetString("m_SaveScript.AccessibleDescription");
        this.m_SaveScript.AccessibleName = resources.GetString("m_SaveScript.AccessibleName");
        this.m_SaveScript.Anchor = (AnchorStyles) resources.GetObject("m_SaveScript.Anchor");
        this.m_SaveScript.BackgroundImage = (Image) resources.GetObject("m_SaveScript.BackgroundImage");
        this.m_SaveScript.Dock = (DockStyle) resources.GetObject("m_SaveScript.Dock");
        this.m_SaveScript.Enabled = (bool) resources.GetObject("m_SaveScript.Enabled");
        this.m_SaveScript.FlatStyle = (FlatStyle) resources.GetObject("m_SaveScript.FlatStyle");
        this.m_SaveScript.Font = (Font) resources.GetObject("m_SaveScript.Font");
        this.m_SaveScript.Image = (Image) resources.GetObject("m_SaveScript.Image");
        this.m_SaveScript.ImageAlign = (ContentAlignment) resources.GetObject("m_SaveScript.ImageAlign");
        this.m_SaveScript.ImageIndex = (int) resources.GetObject("m_SaveScript.ImageIndex");
        this.m_SaveScript.ImeMode = (ImeMode) resources.GetObject("m_SaveScript.ImeMode");
        this.m_SaveScript.Location = (Point) resources.GetObject("m_SaveScript.Location");
        this.m_SaveScript.Name = "m_SaveScript";
        this.m_SaveScript.RightToLeft = (RightToLeft) resources.GetObject("m_SaveScript.RightToLeft");
        this.m_SaveScript.Size = (Size) resources.GetObject("m_SaveScript.Size");
        this.m_SaveScript.TabIndex = (int) resources.GetObject("m_SaveScript.TabIndex");
        this.m_SaveScript.Text = resources.GetString("m_SaveScript.Text");
        this.m_SaveScript.TextAlign = (ContentAlignment) resources.GetObject("m_SaveScript.TextAlign");
        this.m_SaveScript.Visible = (bool) resources.GetObject("m_SaveScript.Visible");
        this.m_SaveScript.Click += new EventHandler(this.SaveScript_Click);
        this.m_PageFinish.AccessibleDescription = resources.GetString("pageFinish.AccessibleDescription");
        this.m_PageFinish.AccessibleName = resources.GetString("pageFinish.AccessibleName");
        this.m_PageFinish.Anchor = (AnchorStyles) resources.GetObject("pageFinish.Anchor");
        this.m_PageFinish.AutoScroll = (bool) resources.GetObject("pageFinish.AutoScroll");
        this.m_PageFinish.AutoScrollMargin = (Size) resources.GetObject("pageFinish.AutoScrollMargin");
        this.m_PageFinish.AutoScrollMinSize = (Size) resources.GetObject("pageFinish.AutoScrollMinSize");
        this.m_PageFinish.BackgroundImage = (Image) resources.GetObject("pageFinish.BackgroundImage");
        this.m_PageFinish.Controls.Add(this.m_optAnalyzer);
        this.m_PageFinish.Controls.Add(this.m_optRunNow);
        this.m_PageFinish.Dock = (DockStyle) resources.GetObject("pageFinish.Dock");
        this.m_PageFinish.Enabled = (bool) resources.GetObject("pageFinish.Enabled");
        this.m_PageFinish.FinishButtonEnabled = WizardButtonEnabledDefault.True;
        this.m_PageFinish.Font = (Font) resources.GetObject("pageFinish.Font");
        this.m_PageFinish.HelpButtonVisible = false;
        this.m_PageFinish.ImeMode = (ImeMode) resources.GetObject("pageFinish.ImeMode");
        this.m_PageFinish.Location = (Point) resources.GetObject("pageFinish.Location");
        this.m_PageFinish.Name = "pageFinish";
        this.m_PageFinish.PageCaption = resources.GetString("pageFinish.PageCaption");
        this.m_PageFinish.PageDescription = resources.GetString("pageFinish.PageDescription");
        this.m_PageFinish.PageTitleBarText = resources.GetString("pageFinish.PageTitleBarText");
        this.m_PageFinish.RightToLeft = (RightToLeft) resources.GetObject("pageFinish.RightToLeft");
        this.m_PageFinish.Size = (Size) resources.GetObject("pageFinish.Size");
        this.m_PageFinish.TabIndex = (int) resources.GetObject("pageFinish.TabIndex");
        this.m_PageFinish.Visible = (bool) resources.GetObject("pageFinish.Visible");
        this.m_PageFinish.BackButtonClick += new WizardPageCancelEventHandler(this.PageFinish_BackButtonClick);
        this.m_optAnalyzer.AccessibleDescription = resources.GetString("optAnalyzer.AccessibleDescription");
        this.m_optAnalyzer.AccessibleName = resources.GetString("optAnalyzer.AccessibleName");
        this.m_optAnalyzer.Anchor = (AnchorStyles) resources.GetObject("optAnalyzer.Anchor");
        this.m_optAnalyzer.Appearance = (Appearance) resources.GetObject("optAnalyzer.Appearance");
        this.m_optAnalyzer.BackgroundImage = (Image) resources.GetObject("optAnalyzer.BackgroundImage");
        this.m_optAnalyzer.CheckAlign = (ContentAlignment) resources.GetObject("optAnalyzer.CheckAlign");
        this.m_optAnalyzer.Dock = (DockStyle) resources.GetObject("optAnalyzer.Dock");
        this.m_optAnalyzer.Enabled = (bool) resources.GetObject("optAnalyzer.Enabled");
        this.m_optAnalyzer.FlatStyle = (FlatStyle) resources.GetObject("optAnalyzer.FlatStyle");
        this.m_optAnalyzer.Font = (Font) resources.GetObject("optAnalyzer.Font");
        this.m_optAnalyzer.Image = (Image) resources.GetObject("optAnalyzer.Image");
        this.m_optAnalyzer.ImageAlign = (ContentAlignment) resources.GetObject("optAnalyzer.ImageAlign");
        this.m_optAnalyzer.ImageIndex = (int) resources.GetObject("optAnalyzer.ImageIndex");
        this.m_optAnalyzer.ImeMode = (ImeMode) resources.GetObject("optAnalyzer.ImeMode");
        this.m_optAnalyzer.Location = (Point) resources.GetObject("optAnalyzer.Location");
        this.m_optAnalyzer.Name = "optAnalyzer";
        this.m_optAnalyzer.RightToLeft = (RightToLeft) resources.GetObject("optAnalyzer.RightToLeft");
        this.m_optAnalyzer.Size = (Size) resources.GetObject("optAnalyzer.Size");
        this.m_optAnalyzer.TabIndex = (int) resources.GetObject("optAnalyzer.TabIndex");
        this.m_optAnalyzer.Text = resources.GetString("optAnalyzer.Text");
        this.m_optAnalyzer.TextAlign = (ContentAlignment) resources.GetObject("optAnalyzer.TextAlign");
        this.m_optAnalyzer.Visible = (bool) resources.GetObject("optAnalyzer.Visible");
        this.m_optRunNow.AccessibleDescription = resources.GetString("optRunNow.AccessibleDescription");
        this.m_optRunNow.AccessibleName = resources.GetString("optRunNow.AccessibleName");
        this.m_optRunNow.Anchor = (AnchorStyles) resources.GetObject("optRunNow.Anchor");
        this.m_optRunNow.Appearance = (Appearance) resources.GetObject("optRunNow.Appearance");
        this.m_optRunNow.BackgroundImage = (Image) resources.GetObject("optRunNow.BackgroundImage");
        this.m_optRunNow.CheckAlign = (ContentAlignment) resources.GetObject("optRunNow.CheckAlign");
        this.m_optRunNow.Checked = true;
        this.m_optRunNow.Dock = (DockStyle) resources.GetObject("optRunNow.Dock");
        this.m_optRunNow.Enabled = (bool) resources.GetObject("optRunNow.Enabled");
        this.m_optRunNow.FlatStyle = (FlatStyle) resources.GetObject("optRunNow.FlatStyle");
        this.m_optRunNow.Font = (Font) resources.GetObject("optRunNow.Font");
        this.m_optRunNow.Image = (Image) resources.GetObject("optRunNow.Image");
        this.m_optRunNow.ImageAlign = (ContentAlignment) resources.GetObject("optRunNow.ImageAlign");
        this.m_optRunNow.ImageIndex = (int) resources.GetObject("optRunNow.ImageIndex");
        this.m_optRunNow.ImeMode = (ImeMode) resources.GetObject("optRunNow.ImeMode");
        this.m_optRunNow.Location = (Point) resources.GetObject("optRunNow.Location");
        this.m_optRunNow.Name = "optRunNow";
        this.m_optRunNow.RightToLeft = (RightToLeft) resources.GetObject("optRunNow.RightToLeft");
        this.m_optRunNow.Size = (Size) resources.GetObject("optRunNow.Size");
        this.m_optRunNow.TabIndex = (int) resources.GetObject("optRunNow.TabIndex");
        this.m_optRunNow.TabStop = true;
        this.m_optRunNow.Text = resources.GetString("optRunNow.Text");
        this.m_optRunNow.TextAlign = (ContentAlignment) resources.GetObject("optRunNow.TextAlign");
        this.m_optRunNow.Visible = (bool) resources.GetObject("optRunNow.Visible");
        this.m_BarManager.Controller = this.m_BarController;
        this.m_BarManager.DockControls.Add(this.m_BarDockTop);
        this.m_BarManager.DockControls.Add(this.m_BarDockBottom);
        this.m_BarManager.DockControls.Add(this.m_BarDockLeft);
        this.m_BarManager.DockControls.Add(this.m_BarDockRight);
        this.m_BarManager.Form = this;
        BarItems items = this.m_BarManager.Items;
        BarItem[] barItems = new BarItem[] { this.m_SummaryCopy, this.m_SummarySelectAll };
        items.AddRange(barItems);
        this.m_BarManager.MaxItemId = 2;
        this.m_SummaryPopupMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(this.m_SummaryCopy), new LinkPersistInfo(this.m_SummarySelectAll, true) });
        this.m_SummaryPopupMenu.Manager = this.m_BarManager;
        this.m_SummaryPopupMenu.Name = "m_SummaryPopupMenu";
        this.m_SummaryPopupMenu.BeforePopup += new EventHandler(this.SummaryPopupMenu_BeforePopup);
        this.m_SummaryCopy.Caption = resources.GetString("m_SummaryCopy.Caption");
        this.m_SummaryCopy.Description = resources.GetString("m_SummaryCopy.Description");
        this.m_SummaryCopy.Glyph = (Image) resources.GetObject("m_SummaryCopy.Glyph");
        this.m_SummaryCopy.Hint = resources.GetString("m_SummaryCopy.Hint");
        this.m_SummaryCopy.Id = 0;
        this.m_SummaryCopy.Name = "m_SummaryCopy";
        this.m_SummaryCopy.ItemClick += new ItemClickEventHandler(this.SummaryCopy_ItemClick);
        this.m_SummarySelectAll.Caption = resources.GetString("m_SummarySelectAll.Caption");
        this.m_SummarySelectAll.Description = resources.GetString("m_SummarySelectAll.Description");
        this.m_SummarySelectAll.Hint = resources.GetString("m_SummarySelectAll.Hint");
        this.m_SummarySelectAll.Id = 1;
        this.m_SummarySelectAll.Name = "m_SummarySelectAll";
        this.m_SummarySelectAll.ItemClick += new ItemClickEventHandler(this.SummarySelectAll_ItemClick);
        this.m_BarDockTop.AccessibleDescription = resources.GetString("barDockControlTop.AccessibleDescription");
        this.m_BarDockTop.AccessibleName = resources.GetString("barDockControlTop.AccessibleName");
        this.m_BarDockTop.Anchor = (AnchorStyles) resources.GetObject("barDockControlTop.Anchor");
        this.m_BarDockTop.Enabled = (bool) resources.GetObject("barDockControlTop.Enabled");
        this.m_BarDockTop.Font = (Font) resources.GetObject("barDockControlTop.Font");
        this.m_BarDockTop.ImeMode = (ImeMode) resources.GetObject("barDockControlTop.ImeMode");
        this.m_BarDockTop.RightToLeft = (RightToLeft) resources.GetObject("barDockControlTop.RightToLeft");
        this.m_BarDockTop.Text = resources.GetString("barDockControlTop.Text");
        this.m_BarDockTop.Visible = (bool) resources.GetObject("barDockControlTop.Visible");
        this.m_BarDockBottom.AccessibleDescription = resources.GetString("barDockControlBottom.AccessibleDescription");
        this.m_BarDockBottom.AccessibleName = resources.GetString("barDockControlBottom.AccessibleName");
        this.m_BarDockBottom.Anchor = (AnchorStyles) resources.GetObject("barDockControlBottom.Anchor");
        this.m_BarDockBottom.Enabled = (bool) resources.GetObject("barDockControlBottom.Enabled");
        this.m_BarDockBottom.Font = (Font) resources.GetObject("barDockControlBottom.Font");
        this.m_BarDockBottom.ImeMode = (ImeMode) resources.GetObject("barDockControlBottom.ImeMode");
        this.m_BarDockBottom.RightToLeft = (RightToLeft) resources.GetObject("barDockControlBottom.RightToLeft");
        this.m_BarDockBottom.Text = resources.GetString("barDockControlBottom.Text");
        this.m_BarDockBottom.Visible = (bool) resources.GetObject("barDockControlBottom.Visible");
        this.m_BarDockLeft.AccessibleDescription = resources.GetString("barDockControlLeft.AccessibleDescription");
        this.m_BarDockLeft.AccessibleName = resources.GetString("barDockControlLeft.AccessibleName");
        this.m_BarDockLeft.Anchor = (AnchorStyles) resources.GetObject("barDockControlLeft.Anchor");
        this.m_BarDockLeft.Enabled = (bool) resources.GetObject("barDockControlLeft.Enabled");
        this.m_BarDockLeft.Font = (Font) resources.GetObject("barDockControlLeft.Font");
        this.m_BarDockLeft.ImeMode = (ImeMode) resources.GetObject("barDockControlLeft.ImeMode");
        this.m_BarDockLeft.RightToLeft = (RightToLeft) resources.GetObject("barDockControlLeft.RightToLeft");
        this.m_BarDockLeft.Text = resources.GetString("barDockControlLeft.Text");
        this.m_BarDockLeft.Visible = (bool) resources.GetObject("barDockControlLeft.Visible");
        this.m_BarDockRight.AccessibleDescription = resources.GetString("barDockControlRight.AccessibleDescription");
        this.m_BarDockRight.AccessibleName = resources.GetString("barDockControlRight.AccessibleName");
        this.m_BarDockRight.Anchor = (AnchorStyles) resources.GetObject("barDockControlRight.Anchor");
        this.m_BarDockRight.Enabled = (bool) resources.GetObject("barDockControlRight.Enabled");
        this.m_BarDockRight.Font = (Font) resources.GetObject("barDockControlRight.Font");
        this.m_BarDockRight.ImeMode = (ImeMode) resources.GetObject("barDockControlRight.ImeMode");
        this.m_BarDockRight.RightToLeft = (RightToLeft) resources.GetObject("barDockControlRight.RightToLeft");
        this.m_BarDockRight.Text = resources.GetString("barDockControlRight.Text");
        this.m_BarDockRight.Visible = (bool) resources.GetObject("barDockControlRight.Visible");
        this.m_BarController.PaintStyleName = "WindowsXP";
        base.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
        base.AccessibleName = resources.GetString("$this.AccessibleName");
        this.AutoScaleBaseSize = (Size) resources.GetObject("$this.AutoScaleBaseSize");
        this.AutoScroll = (bool) resources.GetObject("$this.AutoScroll");
        base.AutoScrollMargin = (Size) resources.GetObject("$this.AutoScrollMargin");
        base.AutoScrollMinSize = (Size) resources.GetObject("$this.AutoScrollMinSize");
        this.BackgroundImage = (Image) resources.GetObject("$this.BackgroundImage");
        base.ClientSize = (Size) resources.GetObject("$this.ClientSize");
        base.Controls.Add(this.m_BarDockTop);
        base.Controls.Add(this.m_BarDockBottom);
        base.Controls.Add(this.m_BarDockLeft);
        base.Controls.Add(this.m_BarDockRight);
        base.Enabled = (bool) resources.GetObject("$this.Enabled");
        this.Font = (Font) resources.GetObject("$this.Font");
        base.Icon = (Icon) resources.GetObject("$this.Icon");
        base.ImeMode = (ImeMode) resources.GetObject("$this.ImeMode");
        base.Location = (Point) resources.GetObject("$this.Location");
        base.MaximizeBox = false;
        base.MaximumSize = (Size) resources.GetObject("$this.MaximumSize");
        base.MinimizeBox = false;
        base.MinimumSize = (Size) resources.GetObject("$this.MinimumSize");
        base.Name = "ReconstructionWizard";
        this.RightToLeft = (RightToLeft) resources.GetObject("$this.RightToLeft");
        base.ShowInTaskbar = false;
        base.StartPosition = (FormStartPosition) resources.GetObject("$this.StartPosition");
        base.TitleBarText = "Undo / Redo Wizard";
        base.Load += new EventHandler(this.ReconstructionWizardForm_Load);
        base.Controls.SetChildIndex(this.m_BarDockRight, 0);
        base.Controls.SetChildIndex(this.m_BarDockLeft, 0);
        base.Controls.SetChildIndex(this.m_BarDockBottom, 0);
        base.Controls.SetChildIndex(this.m_BarDockTop, 0);
        base.Controls.SetChildIndex(this.Wizard, 0);
        this.Wizard.ResumeLayout(false);
        this.m_PageReview.ResumeLayout(false);
        this.m_TabControl.ResumeLayout(false);
        this.m_TabSummary.ResumeLayout(false);
        this.m_TabWarnings.ResumeLayout(false);
        this.m_TabSQL.ResumeLayout(false);
        this.m_PageFinish.ResumeLayout(false);
        ((ISupportInitialize) this.m_BarManager).EndInit();
        ((ISupportInitialize) this.m_SummaryPopupMenu).EndInit();
        ((ISupportInitialize) this.m_BarController).EndInit();
        base.ResumeLayout(false);
    }

    private void Wizard_CancelButtonClick(object sender, EventArgs e)
    {
        base.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Runs BuildScript through a progress dialog that cannot be cancelled. It then hands the new
    /// block to the SQL viewer, gives the script's warnings to the grid, and re-anchors the save
    /// button. If building fails, m_Script is cleared and the exception is rethrown to the load
    /// handler.
    /// </summary>
    private void GenerateScript()
    {
        try
        {
            ProgressDialog dialog = new ProgressDialog(true);
            ProgressDialogStart start = new ProgressDialogStart(this.BuildScript);
            dialog.StartedText = Messages.GetResourceString("");
            dialog.AbortedText = Messages.GetResourceString("");
            dialog.CanceledText = Messages.GetResourceString("");
            dialog.CancellingText = Messages.GetResourceString("");
            dialog.Image = Messages.GetImages()["ZalriLio.LogRescue.UI.images.logo48.png"];
            dialog.Icon = Messages.GetIcon();
            dialog.CancelAllowed = false;
            dialog.IsIndeterminate = true;
            dialog.Run(null, start);
            // These steps read m_Block and m_Script, so they depend on BuildScript having
            // completed inside Run.
            this.m_txtSQL.ExecutionBlock = this.m_Block;
            this.m_WarningsGrid.SetWarnings(this.m_Script.Warnings);
            this.SyncButtonPosition();
        }
        catch (Exception)
        {
            this.m_Script = null;
            throw;
        }
    }

    /// <summary>
    /// Disposes any previous block before creating a new one, so only one block is held at a time.
    /// The script targets Sql2000 with default connection options. It is driven in a fixed order:
    /// begin a transaction, add the entries, commit, and end the script.
    /// </summary>
    private void BuildScript()
    {
        ScriptType scriptType = ScriptType.Redo;
        if (this.m_bIsUndoScript)
        {
            scriptType = ScriptType.Undo;
        }
        if (this.m_Block != null)
        {
            try
            {
                this.m_Block.Dispose();
            }
            catch
            {
            }
            this.m_Block = null;
        }
        this.m_Block = new ExecutionBlock();
        this.m_Script = ScriptingFactory.CreateScript(SqlServerVersion.Sql2000, this.m_Engine, new ConnectionOptions(), scriptType, this.m_Block);
        this.m_Script.BeginTransaction();
        this.m_Script.AddSQL(this.m_Transactions);
        this.m_Script.CommitTransaction();
        this.m_Script.EndScript();
    }

    /// <summary>
    /// The feature check comes before any dialog. The start folder is read from the "SQL Path"
    /// registry value, or the default folder if it is absent. The block is written in the encoding
    /// chosen in the dialog.
    /// </summary>
    private void SaveScript_Click(object sender, EventArgs e)
    {
        if (AppHelp.IsFeatureBlocked(this, true))
        {
            return;
        }
        SaveFileDialogWithEncoding saveDialog = new SaveFileDialogWithEncoding();
        saveDialog.DefaultExt = "sql";
        saveDialog.Filter = Messages.GetResourceString("FILTER_SCRIPTFILES");
        saveDialog.InitialDirectory = (string) RescueUtilities.ReadRegistryValue("SQL Path", AppHelp.GetDefaultFolder());
        if (saveDialog.ShowDialog() != DialogResult.OK)
        {
            return;
        }
        try
        {
            Cursor.Current = Cursors.WaitCursor;
            this.m_Block.SaveToFile(saveDialog.FileName, (EncodingType)saveDialog.EncodingType);
            // The folder is remembered only after a successful save. The cursor is reset on both
            // the success and error paths.
            RescueUtilities.WriteRegistryValue("SQL Path", Path.GetDirectoryName(saveDialog.FileName));
            Cursor.Current = Cursors.Default;
        }
        catch (Exception exception)
        {
            Cursor.Current = Cursors.Default;
            RescueUtilities.ShowError(exception);
        }
    }

    private void PageReview_BackButtonClick(object sender, WizardPageCancelEventArgs e)
    {
    }

    /// <summary>
    /// Does nothing when no block exists or the feature is blocked. Otherwise it saves the block as
    /// Unicode to a temporary file and builds arguments from the engine's connection. For example,
    /// with server S, database D and integrated security, the arguments become -S "S" -d "D" -E -1
    /// -FU -f "&lt;temp file&gt;". Any failure is shown to the user.
    /// </summary>
    private void OpenInQueryAnalyzer()
    {
        if (this.m_Block == null)
        {
            return;
        }
        if (AppHelp.IsFeatureBlocked(this, true))
        {
            return;
        }
        try
        {
            string tempFilename = TemporaryFileManager.GetTemporaryFileManager(typeof(ReconstructionWizardForm)).GetTempFilename();
            this.m_Block.SaveToFile(tempFilename, EncodingType.Unicode);
            ConnectionProperties properties = this.m_Engine.ConnectionProperties;
            string arguments = string.Format("-S {0} -d {1}", QuoteArgument(properties.ServerName), QuoteArgument(properties.DatabaseName));
            if (properties.IntegratedSecurity)
            {
                arguments = arguments + " -E";
            }
            else
            {
                arguments = arguments + string.Format(" -U {0} -P {1}", QuoteArgument(properties.UserName), QuoteArgument(properties.Password));
            }
            arguments = arguments + string.Format(" -1 -FU -f {0}", QuoteArgument(tempFilename));
            Process.Start("isqlw.exe", arguments);
        }
        catch (Exception exception)
        {
            RescueUtilities.ShowError(exception);
        }
    }

    /// <summary>
    /// Follows the Windows command-line quoting rule. Backslashes that run into a quote are doubled
    /// and the quote itself is escaped; trailing backslashes are doubled so they cannot escape the
    /// closing quote. Examples: a"b becomes "a\"b" and C:\dir\ becomes "C:\dir\\". A null value
    /// gives an empty quoted pair.
    /// </summary>
    private static string QuoteArgument(string value)
    {
        if (value == null)
        {
            return "\"\"";
        }
        string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
        escaped = Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        return "\"" + escaped + "\"";
    }

    /// <summary>
    /// The dialog result becomes OK whenever the chosen action returns, even if that action
    /// reported its own error. An exception that escapes the action skips this, and the finally
    /// block still restores the cursor.
    /// </summary>
    private void Wizard_FinishButtonClick(object sender, EventArgs e)
    {
        try
        {
            Cursor.Current = Cursors.WaitCursor;
            if (this.m_optAnalyzer.Checked)
            {
                this.OpenInQueryAnalyzer();
            }
            else if (this.m_optRunNow.Checked)
            {
                this.RunRecovery();
            }
            base.DialogResult = DialogResult.OK;
        }
        finally
        {
            Cursor.Current = Cursors.Default;
        }
    }

    /// <summary>
    /// The warnings grid is filled from the script's Warnings list. The tab's visibility, however,
    /// depends on the summary: it is removed when the summary is null or has no warnings.
    /// </summary>
    private void ReconstructionWizardForm_Load(object sender, EventArgs e)
    {
        this.GenerateScript();
        if (this.m_Script != null)
        {
            Summary summary = this.m_Script.Summary;
            this.m_SummaryText.Text = (summary == null) ? "" : summary.ToString();
            if ((summary == null) || (summary.Warnings.Count == 0))
            {
                this.m_TabControl.TabPages.Remove(this.m_TabWarnings);
            }
        }
    }

    /// <summary>
    /// The save button is hidden on leaving the review page. Going back from the finish page calls
    /// SyncButtonPosition, which shows it again.
    /// </summary>
    private void PageReview_NextButtonClick(object sender, WizardPageCancelEventArgs e)
    {
        this.m_SaveScript.Visible = false;
    }

    /// <summary>
    /// Keeps the button's X position and pins it 8 pixels above the bottom of its tab. For example,
    /// with a 300-pixel parent and a 23-pixel button, Y becomes 269.
    /// </summary>
    private void SyncButtonPosition()
    {
        Control parent = this.m_SaveScript.Parent;
        Point location = this.m_SaveScript.Location;
        this.m_SaveScript.Location = new Point(location.X, parent.Height - this.m_SaveScript.Height - 8);
        this.m_SaveScript.Visible = true;
    }

    private void PageFinish_BackButtonClick(object sender, WizardPageCancelEventArgs e)
    {
        this.SyncButtonPosition();
    }

    /// <summary>
    /// Called by the progress dialog. It requires m_Utils and m_Block to be set and passes the
    /// engine's server, database and credentials to the executor.
    /// </summary>
    private void ExecuteScript()
    {
        ConnectionProperties properties = this.m_Engine.ConnectionProperties;
        this.m_Utils.ExecuteBlock(this.m_Block, properties.ServerName, properties.DatabaseName, properties.IntegratedSecurity, properties.UserName, properties.Password);
    }

    /// <summary>
    /// After the feature check, creates a fresh executor and passes it to the progress dialog along
    /// with ExecuteScript. The dialog is disposed on every path.
    /// </summary>
    private void RunRecovery()
    {
        if (AppHelp.IsFeatureBlocked(this, true))
        {
            return;
        }
        this.m_Utils = new BlockExecutor();
        ProgressDialog dialog = new ProgressDialog(true);
        try
        {
            dialog.Icon = Messages.GetIcon();
            dialog.Text = Messages.GetResourceString("MSG_RUNNINGRECOVERY");
            dialog.Image = Messages.GetImages()["ZalriLio.LogRescue.UI.images.logo48.png"];
            dialog.StartedText = Messages.GetResourceString("MSG_RUNNINGRECOVERY");
            dialog.CancellingText = Messages.GetResourceString("MSG_CANCELLINGRECOVERY");
            dialog.CanceledText = Messages.GetResourceString("MSG_RECOVERYCANCELLED");
            dialog.Run(this.m_Utils, new ProgressDialogStart(this.ExecuteScript));
            this.m_bSynced = true;
        }
        catch (OperationCancelledException)
        {
            MessageBox.Show(Messages.GetResourceString("MSG_RECOVERYCANCELLED"), Messages.GetResourceString("MSG_PRODUCTNAME"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (SqlException exception)
        {
            StringBuilder builder = new StringBuilder();
            SqlErrorDialog errorDialog = new SqlErrorDialog();
            SqlError[] errors = this.m_Utils.GetLast500Errors();
            string message = exception.Message;
            if ((errors != null) && (errors.Length > 0))
            {
                builder.Append(Messages.GetResourceString(""));
                builder.Append("\r\n\r\n");
                foreach (SqlError error in errors)
                {
                    builder.Append(string.Format("[{0}] {1}\r\n", error.Number, error.Message));
                }
                message = builder.ToString();
                errorDialog.DetailsBox.SelectionColor = Color.Red;
                errorDialog.DetailsBox.AppendText(Messages.GetResourceString(""));
                errorDialog.DetailsBox.AppendText("\r\n\r\n");
                errorDialog.DetailsBox.SelectionColor = Color.Red;
                errorDialog.DetailsBox.AppendText(string.Format("[{0}] {1}\r\n\r\n", exception.Number, exception.Message));
                errorDialog.DetailsBox.SelectionColor = Color.Red;
                errorDialog.DetailsBox.AppendText(Messages.GetResourceString("ERR_SQLCOMMAND"));
                errorDialog.DetailsBox.AppendText("\r\n\r\n");
                errorDialog.DetailsBox.SelectionColor = Color.Red;
                if (this.m_Utils.LastCommandText != null)
                {
                    errorDialog.DetailsBox.AppendText(this.m_Utils.LastCommandText);
                    errorDialog.DetailsBox.AppendText("\r\n\r\n");
                }
                // SelectionColor is set before each append, so the preceding parts appear in red
                // and the error list in the normal window text colour.
                errorDialog.DetailsBox.SelectionColor = SystemColors.WindowText;
                errorDialog.DetailsBox.AppendText(message);
                errorDialog.HeaderLabel.Text = Messages.GetResourceString("MSG_RECOVERYROLLBACK");
                // Moves the caret to the start so the dialog opens scrolled to the top.
                errorDialog.DetailsBox.SelectionStart = 0;
                errorDialog.ShowDialog();
                errorDialog.Dispose();
            }
            else
            {
                MessageBox.Show(exception.Message, Messages.GetResourceString("MSG_PRODUCTNAME"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // The event log is written only on the NT platform, and any failure there is ignored
            // so reporting cannot throw from this handler. The logged text is the error list when
            // one was built, otherwise the exception message.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                try
                {
                    EventLog.WriteEntry(Messages.GetResourceString("MSG_PRODUCTNAME"), message, EventLogEntryType.Error);
                }
                catch
                {
                }
            }
        }
        finally
        {
            if (dialog != null)
            {
                dialog.Dispose();
            }
        }
    }

    /// <summary>
    /// F1 picks one of four help contexts: one pair for the review page and one for any other page,
    /// with the choice inside each pair made by IsUndo. Returning true consumes the key; all other
    /// keys go to the base class.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (keyData == Keys.F1)
        {
            int contextId;
            if (base.Wizard.SelectedPage == this.m_PageReview)
            {
                if (this.IsUndo)
                {
                    contextId = 1540;
                }
                else
                {
                    contextId = 1550;
                }
            }
            else if (this.IsUndo)
            {
                contextId = 1545;
            }
            else
            {
                contextId = 1555;
            }
            AppHelp.ShowHelp(contextId);
            return true;
        }
        return base.ProcessDialogKey(keyData);
    }

    private void SummaryCopy_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Copy does nothing without a selection. Focus is set first so the text box performs the
        // copy.
        if (this.m_SummaryText.SelectionLength <= 0)
        {
            return;
        }
        this.m_SummaryText.Focus();
        this.m_SummaryText.Copy();
    }

    private void SummarySelectAll_ItemClick(object sender, ItemClickEventArgs e)
    {
        this.m_SummaryText.Focus();
        this.m_SummaryText.SelectAll();
    }

    /// <summary>
    /// Copy is enabled only when text is selected. Select All is enabled only when part of the text
    /// is unselected. For example, with 10 characters all selected, or with empty text (0 &lt; 0),
    /// it is disabled.
    /// </summary>
    private void SummaryPopupMenu_BeforePopup(object sender, EventArgs e)
    {
        int selectionLength = this.m_SummaryText.SelectionLength;
        this.m_SummaryCopy.Enabled = selectionLength > 0;
        string text = this.m_SummaryText.Text;
        this.m_SummarySelectAll.Enabled = (text != null) && (selectionLength < text.Length);
    }

    /// <summary>
    /// Both setters are write-only. They must be called before the form loads, because BuildScript
    /// reads the engine and entries during Load.
    /// </summary>
    public ILogEntryExtractList EntryExtractList
    {
        set
        {
            this.m_Transactions = value;
        }
    }

    public LogEngine SourceEngine
    {
        set
        {
            this.m_Engine = value;
        }
    }

    public bool RecoveryRun
    {
        get
        {
            return this.m_bSynced;
        }
    }

    /// <summary>
    /// The setter also switches the title between the undo and redo resources. Set it before
    /// loading, since BuildScript reads the flag; F1 help also reads it.
    /// </summary>
    public bool IsUndo
    {
        get
        {
            return this.m_bIsUndoScript;
        }
        set
        {
            this.m_bIsUndoScript = value;
            base.TitleBarText = Messages.GetResourceString(this.m_bIsUndoScript ? "TITLE_UNDO" : "TITLE_REDO");
        }
    }
}
