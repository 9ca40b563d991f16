/*
 * Drives a four-page split-table wizard: name the new table, assign columns, choose the key
 * direction, then review the generated action plan. Everything runs through one BackgroundWorker,
 * `_bW`, whose handlers are attached before each job and detached afterwards. The first job
 * registers the database. The second, started from the foreign-key page, runs the split and builds
 * the deployment work. The caller sets `PrimaryTableOwner` and `PrimaryTableName` and then calls
 * `alma`, because the registration callback looks the table up by those two values. Flags
 * `_step2BackMods` and `_step3FinishedSuccessfully` decide whether leaving the foreign-key page
 * must rerun the split. After Finish, the caller reads the results from `ExecutionBlock`,
 * `ActionPlan`, `Warnings`, `ExtraWarnings` and `CreateSummaryWindow`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ActiproSoftware.Wizard;
using log4net;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Rewriter;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ConnectionProperties = ZalriLio.DalbeBex.Engine.ConnectionProperties;
using Message = ZalriLio.DalbeBex.Engine.Message;

namespace ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable
{
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "ZalriLio.SQLPrompt.CommonUI.Refactor.SplitTable.TableSplitWizard.set_TitleBarText(System.String)")]
    internal sealed partial class TableSplitWizard : WizardDialogForm
    {
        /// <summary>
        /// Options passed through unchanged to `Refactorer.SplitTable`; they are not the options
        /// used when the database is registered.
        /// </summary>
        private readonly RefactoringOptions _refactoringOptions;

        public TableSplitWizard(ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties connectionProperties, RefactoringOptions refactoringOptions)
        {
            // Converted before `InitializeComponent` so the connection is ready before any control
            // event can start registration.
            _connectionProperties = GetCompareConnectionProperties(connectionProperties);
            _refactoringOptions = refactoringOptions;
            
            InitializeComponent();

            // Each wizard page inherits the form's font scaling instead of scaling a second time
            // by itself.
            wizardPageActionPlan.AutoScaleMode = AutoScaleMode.Inherit;
            wizardPageSelectColumns.AutoScaleMode = AutoScaleMode.Inherit;
            wizardPageSetTableName.AutoScaleMode = AutoScaleMode.Inherit;
            wizardPageForeignKeys.AutoScaleMode = AutoScaleMode.Inherit;

            string stepTitle = "Primary table name";
            string step2Title = "Secondary table name";
            // The same explanatory text is shown at the foot of every page.
            const string stepDescription = "The script will include the SQL to modify the primary table, create the secondary table, and modify any objects that reference the primary table. A primary key on the secondary table will be created from the copied columns. Data is preserved, but duplicated data is removed from the secondary table. See the online help for full details.";

            lblStep1PrimaryTableTitle.Text = stepTitle;
            lblStep1SecondaryTableTitle.Text = step2Title;
            lblStep1Description.Text = stepDescription;

            lblNameExists.Text = "Name already exists:";

            lblStep2Description.Text = stepDescription;

            lblStep3PrimaryTableTitle.Text = stepTitle;
            lblStep3SecondaryTableTitle.Text = step2Title;
            lblStep3Description.Text = stepDescription;

            lblStep4PrimaryTableTitle.Text = stepTitle;
            lblStep4SecondaryTableTitle.Text = step2Title;
            lblStep4Description.Text = stepDescription;
            cbIncludeSummary.Text = "Include summary in the script";
            TitleBarText = "Split Table";
        }

        /// <summary>
        /// Orders deployment messages by ascending `WarningSeverity` for the preliminary warnings
        /// list.
        /// </summary>
        private sealed class SeverityComparer : IComparer<IDeploymentMessage>
        {
            int IComparer<IDeploymentMessage>.Compare(IDeploymentMessage x, IDeploymentMessage y)
            {
                return x.WarningSeverity.CompareTo(y.WarningSeverity);
            }
        }

        /// <summary>
        /// Maps the metadata connection onto the engine's connection type. With integrated security
        /// only server and database are passed; otherwise the username and password are passed as
        /// well.
        /// </summary>
        private ConnectionProperties GetCompareConnectionProperties(ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties connectionProperties)
        {
            if (connectionProperties.UseIntegratedSecurity)
            {
                return new ConnectionProperties(connectionProperties.Server, connectionProperties.Database);
            }

            return new ConnectionProperties(connectionProperties.Server, connectionProperties.Database, connectionProperties.Username, connectionProperties.Password);
        }

        private ConnectionProperties _connectionProperties;

        /// <summary>
        /// Filled on the worker thread by `BWRegisterDabase`. It can be replaced by the
        /// refactorer's master database when the split is rerun, and is disposed on cancel, on
        /// registration failure and in `Dispose`.
        /// </summary>
        private Database _database;
        private IExecutionBlock _executionBlock;
        /// <summary>
        /// Set only after a refactoring run succeeds, and exposed through `ActionPlan`.
        /// </summary>
        private IEnumerable<IDeploymentMessage> _messages;
        private IEnumerable<IDeploymentMessage> _warnings;

        private string _primaryTableOwner;
        private string _primaryTableName;
        private Work _work;
        private string _secondaryTableOwner;
        private string _secondaryTableName;
        private string[] _fieldsInPrimary;
        private string[] _fieldsInSecondary;
        /// <summary>
        /// Key direction chosen on the foreign-key page; it is compared on each Next to detect a
        /// change that needs a rerun.
        /// </summary>
        private bool _mToOne;
        private Messages _extraWarnings;

        /// <summary>
        /// Besides storing the table, the setter passes it to the column chooser and sizes the
        /// horizontal scroll extent of every column list from the widest field name.
        /// </summary>
        internal Table PrimaryTable
        {
            get { return _primaryTable; }
            set
            {
                _primaryTable = value;
                if (null != _primaryTable)
                {
                    tableSplitColumnChoser1.PrimaryTable = _primaryTable;
                    int longestItemLength = 0;
                    foreach (IField field in _primaryTable.Fields)
                    {
                        // Each width is text width plus 20 plus 16 for the key icons. For example,
                        // a name 100 pixels wide gives 136.
                        int itemLength = TextRenderer.MeasureText(field.Name, SystemFonts.DialogFont).Width + 20;
                        
                        itemLength += 16;

                        if (itemLength > longestItemLength)
                            longestItemLength = itemLength;
                    }

                    // The threshold is list width less 32, so 230 - 32 = 198. A widest item of 250
                    // sets the extent to 282 on all five lists; otherwise the extent is reset to 0
                    // and the horizontal scrollbar disappears.
                    if (longestItemLength > (lbPrimaryTableColumnsStep1.Width - 32))
                    {
                        lbPrimaryTableColumnsStep1.HorizontalExtent = longestItemLength + 32;
                        lbPrimaryTableColumnsStep3.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                        lbSecondaryTableColumnsStep3.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                        lbPrimaryTableColumnsStep4.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                        lbSecondaryTableColumnsStep4.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                    }
                    else
                    {
                        lbPrimaryTableColumnsStep1.HorizontalExtent = 0;
                        lbPrimaryTableColumnsStep3.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                        lbSecondaryTableColumnsStep3.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                        lbPrimaryTableColumnsStep4.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                        lbSecondaryTableColumnsStep4.HorizontalExtent = lbPrimaryTableColumnsStep1.HorizontalExtent;
                    }
                }
            }
        }

        /// <summary>
        /// Valid only after a successful refactoring run; `null` before that.
        /// </summary>
        internal IEnumerable<IDeploymentMessage> ActionPlan
        {
            get { return _messages; }
        }

        internal IEnumerable<IDeploymentMessage> Warnings
        {
            get { return _warnings; }
        }

        internal IExecutionBlock ExecutionBlock
        {
            get { return _executionBlock; }
        }

        /// <summary>
        /// Read straight from the checkbox, which starts checked.
        /// </summary>
        internal bool CreateSummaryWindow
        {
            get { return cbIncludeSummary.Checked; }
        }

        internal string PrimaryTableOwner
        {
            get { return _primaryTableOwner; }
            set
            {
                _primaryTableOwner = value;
            }
        }

        /// <summary>
        /// Seeds the secondary name box with the primary name, all selected, so typing replaces it.
        /// Setting `Text` also raises `TextChanged`, which validates the name.
        /// </summary>
        internal string PrimaryTableName
        {
            get { return _primaryTableName; }
            set
            {
                _primaryTableName = value;
                tbSecondaryTableName.Text = _primaryTableName;
                tbSecondaryTableName.SelectAll();
            }
        }

        internal Messages ExtraWarnings
        {
            get { return _extraWarnings; }
        }

        /// <summary>
        /// Owner-draw handler shared by the read-only column lists. Names are drawn in grey, and
        /// each list's `Tag` decides which key icons follow the name. The step 1 list has no `Tag`,
        /// so it shows names only.
        /// </summary>
        private void DisabledColumnsListsDrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            var listbox = sender as ListBox;
            if (null == listbox)
                return;

            // The background is painted over first because owner drawing starts from an unpainted
            // rectangle.
            e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            var item = listbox.Items[e.Index] as IField;
            if (null != item)
            {
                // The text rectangle is 30 pixels narrower than the item, leaving room for the two
                // 10-pixel key icons.
                TextRenderer.DrawText(e.Graphics, item.Name, e.Font, new Rectangle(e.Bounds.Location.X, e.Bounds.Location.Y, e.Bounds.Width - 30, e.Bounds.Height),
                                      SystemColors.GrayText, TextFormatFlags.TextBoxControl);

                if (null != listbox.Tag)
                {
                    int offset = 0;
                    var nameSize = TextRenderer.MeasureText(item.Name, e.Font, new Size(e.Bounds.Width - 30, e.Bounds.Height), TextFormatFlags.TextBoxControl);
                    // On primary lists a yellow key marks a primary-key column and a green key
                    // marks a column also present in the secondary table. When both are drawn, the
                    // green one moves right by 13 pixels: the 10-pixel icon plus a 3-pixel gap.
                    if(listbox.Tag as string == "primary")
                    {
                        if((null != tableSplitColumnChoser1.PrimaryTablePrimaryKeyFields) && 
                           (tableSplitColumnChoser1.PrimaryTablePrimaryKeyFields.ContainsKey(item.Name)))
                        {
                            e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap("DisabledYellow_key_10x10"),
                                                 e.Bounds.X + e.Graphics.MeasureString(item.Name, e.Font).Width + 3, e.Bounds.Y + 2, 10, 10);
                            offset += 13;
                        }

                        if (tableSplitColumnChoser1.SecondaryTableFields.Contains(item))
                        {
                            e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap("DisabledGreen_key_10x10"),
                                        e.Bounds.X + nameSize.Width + 3 + offset, e.Bounds.Y + 2, 10, 10);
                        }
                    }
                    else if(listbox.Tag as string == "secondary")
                    {
                        // On secondary lists a green key marks a column also kept in the primary
                        // table.
                        if (tableSplitColumnChoser1.PrimaryTableFields.Contains(item))
                        {
                            e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap("DisabledGreen_key_10x10"),
                                        e.Bounds.X + nameSize.Width + 3 + offset, e.Bounds.Y + 2, 10, 10);
                        }

                    }
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Runs on the worker thread. It builds and registers the database model and must not touch
        /// any control.
        /// </summary>
        private void BWRegisterDabase(object sender, DoWorkEventArgs e)
        {
            _database = new Database();
            var refactoringOptions = Refactorer.DefaultRefactoringOptions(_connectionProperties.ToLiveConnectionInstructions()); 
            _database.RegisterForRefactoring(_connectionProperties, refactoringOptions);
        }

        /// <summary>
        /// Completion of the registration job. Cancel or error discards the database, and an error
        /// also closes the dialog. Success looks the table up, fills step 1 and enables its inputs.
        /// </summary>
        private void FWDatabaseRegistered(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                if (_database != null)
                {
                    _database.Dispose();
                    _database = null;
                }
            }
            else if (e.Error != null)
            {
                // A cancellation surfaced as an exception closes the dialog without showing an
                // error report.
                if (!(e.Error is OperationCanceledException))
                    ErrorReporter.ShowError(e.Error);

                Close();
                if (_database != null)
                {
                    _database.Dispose();
                    _database = null;
                }
            }
            else
            {
                // Table lookup keys use the bracketed form, e.g. "[dbo].[Orders]"; the label shows
                // "dbo.Orders".
                string primaryKey = string.Format("[{0}].[{1}]", _primaryTableOwner, PrimaryTableName);
                lblPrimaryTableName.Text = string.Format("{0}.{1}", _primaryTableOwner, PrimaryTableName);
                PrimaryTable = _database.Tables[primaryKey];

                if (null == _primaryTable)
                {
                    // A missing table in the "sys" owner, or a "dbo" table whose name starts with
                    // "sys" (which covers "sys" itself), is reported as a system table rather than
                    // a missing one.
                    if(_primaryTableOwner == "sys" || 
                       (_primaryTableOwner == "dbo" && _primaryTableName.StartsWith("sys")) ||
                       (_primaryTableOwner == "dbo" && _primaryTableName == "sys"))
                    {
                        MessageBox.Show("You cannot split a system table.", "Cannot split system table", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        Close();
                        return;
                    }

                    MessageBox.Show("The table could not be found. Refresh your object explorer.", "Table not found",
                                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Close();
                    return;
                }

                // The spinner is hidden only after the table is confirmed, so failure paths close
                // with it still showing.
                pbStep1Waiting.Visible = false;
                    
                PopulateObjectOwners(_database);
                foreach (IField field in _primaryTable.Fields)
                {
                    lbPrimaryTableColumnsStep1.Items.Add(field);
                }
                // Thaw runs after the owner list is filled so that validation sees a selected
                // owner.
                Step1Thaw();
                PreliminaryWarningsChnaged(this, new EventArgs());
                // The registration handlers are removed so the same worker can later carry the
                // refactoring job alone.
                _bW.DoWork -= BWRegisterDabase;
                _bW.RunWorkerCompleted -= FWDatabaseRegistered;
            }
        }
        

        /// <summary>
        /// One shared instance, since the comparer keeps no state.
        /// </summary>
        private static readonly SeverityComparer s_WarningComparer = new SeverityComparer();

        /// <summary>
        /// Starts the wizard's work. It wires the column chooser events, shows the spinner, locks
        /// step 1 and starts registering the database in the background. `PrimaryTableOwner` and
        /// `PrimaryTableName` must be set before this is called.
        /// </summary>
        internal void alma()
        {
            tableSplitColumnChoser1.ColumnSplitsChanged += ColumnSplitChanged;
            tableSplitColumnChoser1.WarningsChanged += PreliminaryWarningsChnaged;
            pbStep1Waiting.Visible = true;

            // Next stays disabled until registration finishes and `Step1Thaw` validates the name.
            wizardPageSetTableName.NextButtonEnabled = WizardButtonEnabledDefault.False;

            tableSplitColumnChoser1.CanBeEnabledChanged += columnChooser_CanBeEnabledChanged;

            Step1Freeze();
            _bW.DoWork += BWRegisterDabase;
            _bW.RunWorkerCompleted += FWDatabaseRegistered;
            _bW.RunWorkerAsync();
        }

        /// <summary>
        /// Fills the secondary owner list. SQL Server 2005 and later list schemas; older servers
        /// list "dbo" followed by every user and role.
        /// </summary>
        private void PopulateObjectOwners(Database database)
        {
            if (null == database)
                throw new ArgumentNullException("database", "The database may not be null.");

            cbSecondaryTableOwner.BeginUpdate();

            if (database.ServerMajorVersion >= DatabaseServerVersion.Sql2005)
            {
                foreach (Schema owner in database.Schemas)
                {
                    cbSecondaryTableOwner.Items.Add(owner.Name);
                }
            }
            else
            {
                cbSecondaryTableOwner.Items.Add("dbo");
                
                foreach (User owner in database.Users)
                {
                    cbSecondaryTableOwner.Items.Add(owner.Name);
                }

                foreach (Role owner in database.Roles)
                {
                    cbSecondaryTableOwner.Items.Add(owner.Name);
                }
            }
            // Preselects the primary table's owner, falls back to "dbo", and leaves nothing
            // selected if neither is present.
            int index = cbSecondaryTableOwner.Items.IndexOf(_primaryTableOwner);
            if (index < 0)
            {
                index = cbSecondaryTableOwner.Items.IndexOf("dbo");
            }
            if (index >= 0)
            {
                cbSecondaryTableOwner.SelectedIndex = index;
            }
            // Next is disabled here; `Step1Thaw`, called right afterwards, re-enables it if
            // validation passes.
            Wizard.NextButtonEnabled = false;

            wizardPageSetTableName.NextButtonEnabled = WizardButtonEnabledDefault.False;
            cbSecondaryTableOwner.EndUpdate();
        }

        private void Step1Freeze()
        {
            cbSecondaryTableOwner.Enabled = false;
            tbSecondaryTableName.Enabled = false;
            Wizard.NextButtonEnabled = false;
        }

        /// <summary>
        /// The chooser's ability to proceed controls Next only while the column page is showing.
        /// </summary>
        private void columnChooser_CanBeEnabledChanged(object sender, EventArgs e)
        {
            if (Wizard.SelectedIndex == 1)
                Wizard.NextButtonEnabled = tableSplitColumnChoser1.CanProceed;
        }

        /// <summary>
        /// Unlocks the step 1 inputs, focuses the name box and sets that page's Next from the
        /// result of validation.
        /// </summary>
        private void Step1Thaw()
        {
            cbSecondaryTableOwner.Enabled = true;
            tbSecondaryTableName.Enabled = true;
            tbSecondaryTableName.Select();
            if (ValidateSecondaryTableName())
            {
                wizardPageSetTableName.NextButtonEnabled = WizardButtonEnabledDefault.True;
            }
            else
            {
                wizardPageSetTableName.NextButtonEnabled = WizardButtonEnabledDefault.False;
            }
        }

        /// <summary>
        /// `SelectedIndex` is the page being left: 0 names the table, 1 assigns columns, 2 picks
        /// the key direction. The ActionPlan page has no Next button.
        /// </summary>
        private void Wizard_NextButtonClick(object sender, WizardPageCancelEventArgs e)
        {
            // Leaving the naming page copies the chosen owner and name into the chooser, into the
            // foreign-key selector, and into the labels on pages 3 and 4.
            if (Wizard.SelectedIndex == 0)
            {
                if (tableSplitColumnChoser1.CanProceed)
                    wizardPageSelectColumns.NextButtonEnabled = WizardButtonEnabledDefault.True;
                else
                    wizardPageSelectColumns.NextButtonEnabled = WizardButtonEnabledDefault.False;

                tableSplitColumnChoser1.SecondaryTableOwner = cbSecondaryTableOwner.Text;
                tableSplitColumnChoser1.SecondaryTableName = tbSecondaryTableName.Text;

                lblPrimaryTableNameStep3.Text = lblPrimaryTableName.Text;
                lblSecondaryTableNameStep3.Text = string.Format("{0}.{1}", cbSecondaryTableOwner.Text, tbSecondaryTableName.Text);

                tableSplitForeignKeySelector1.LeftTableName = lblPrimaryTableNameStep3.Text;
                tableSplitForeignKeySelector1.RightTableName = lblSecondaryTableNameStep3.Text;

                lblPrimaryTableNameStep4.Text = lblPrimaryTableName.Text;
                lblSecondaryTableNameStep4.Text = lblSecondaryTableNameStep3.Text;

                return;
            }
            
            // Leaving the column page rebuilds the step 3 and step 4 column lists from the
            // chooser's current split.
            if (Wizard.SelectedIndex == 1)
            {
                wizardPageSelectColumns.NextButtonEnabled = WizardButtonEnabledDefault.True;
                if (null != tableSplitColumnChoser1.PrimaryTableFields && null != tableSplitColumnChoser1.SecondaryTableFields)
                {
                    lbPrimaryTableColumnsStep3.BeginUpdate();
                    lbSecondaryTableColumnsStep3.BeginUpdate();
                    lbPrimaryTableColumnsStep4.BeginUpdate();
                    lbSecondaryTableColumnsStep4.BeginUpdate();
                    
                    lbPrimaryTableColumnsStep4.Items.Clear();
                    lbSecondaryTableColumnsStep4.Items.Clear();

                    lbPrimaryTableColumnsStep3.Items.Clear();
                    lbSecondaryTableColumnsStep3.Items.Clear();

                    foreach (var field in tableSplitColumnChoser1.PrimaryTableFields)
                    {
                        lbPrimaryTableColumnsStep4.Items.Add(field);
                        lbPrimaryTableColumnsStep3.Items.Add(field);
                    }

                    foreach (var field in tableSplitColumnChoser1.SecondaryTableFields)
                    {
                        lbSecondaryTableColumnsStep3.Items.Add(field);
                        lbSecondaryTableColumnsStep4.Items.Add(field);
                    }

                    lbPrimaryTableColumnsStep3.EndUpdate();
                    lbSecondaryTableColumnsStep3.EndUpdate();
                    lbPrimaryTableColumnsStep4.EndUpdate();
                    lbSecondaryTableColumnsStep4.EndUpdate();

                    // can the 1-n option be done? primary table = candidate table, secondary =? dependent

                    bool canDo = true;
                    // One-to-many is offered only when every primary-key column of the primary
                    // table also goes to the secondary table. A key of (Id) with Id copied allows
                    // it; with Id left out, or with no key information at all, it does not.
                    if (tableSplitColumnChoser1.PrimaryTablePrimaryKeyFields != null)
                    {
                        foreach (var field in tableSplitColumnChoser1.PrimaryTablePrimaryKeyFields.Values)
                        {
                            var originalField = _primaryTable.Fields[field.Name];
                            if ((null != originalField) && (!tableSplitColumnChoser1.SecondaryTableFields.Contains(originalField)))
                            {
                                canDo = false;
                            }
                        }
                    }
                    else
                    {
                        canDo = false;
                    }

                    tableSplitForeignKeySelector1.CanDoOneToN = canDo;
                }

                // Recorded so that leaving the next page can tell whether the direction changed.
                _mToOne = tableSplitForeignKeySelector1.MToOne;

                return;
            }

            // Leaving the foreign-key page disables Finish. The split is started if it has not yet
            // succeeded or if columns or direction changed since the last run.
            if (Wizard.SelectedIndex == 2)
            {
                Wizard.FinishButtonEnabled = false;
                if (_mToOne != tableSplitForeignKeySelector1.MToOne)
                {
                    _step2BackMods = true;
                }
                _mToOne = tableSplitForeignKeySelector1.MToOne;

                 if(!_step3FinishedSuccessfully || _step2BackMods)
                {

                    // Selections are copied into fields here because the worker thread must not
                    // read controls.
                    _secondaryTableOwner = cbSecondaryTableOwner.SelectedItem as string;
                    _secondaryTableName = tbSecondaryTableName.Text;
                    _fieldsInPrimary = tableSplitColumnChoser1.GetPrimaryTableFieldNames();
                    _fieldsInSecondary = tableSplitColumnChoser1.GetSecondaryTableFieldNames();
                    // Waits out any running job while pumping messages. `RunWorkerAsync` throws if
                    // the worker is still busy.
                    while (_bW.IsBusy)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }

                    _bW.DoWork += BWPerformTableSplitRefactoring;
                        _bW.RunWorkerCompleted += FWRefactoringCompleted;
                        _bW.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. It creates the refactorer on first use and resets it when
        /// selections changed, taking its master database as the current model.
        /// </summary>
        private void BWPerformTableSplitRefactoring(object sender, DoWorkEventArgs e)
        {
            if (null == _refactorer)
            {
                _refactorer = new Refactorer(_database);
            }
            else if (_step2BackMods)
            {
                _refactorer.Reset();
                _database = _refactorer.MasterDatabase;
            }

            // The split and the work build run only when `_step2BackMods` is set; the success flag
            // is cleared first so a failure leaves it false.
            if (_step2BackMods)
            {
                Differences refactorOnly = null;
                _step3FinishedSuccessfully = false;
                refactorOnly = _refactorer.SplitTable(_primaryTable,
                                                                       _fieldsInPrimary,
                                                                       _fieldsInSecondary,
                                                                       _secondaryTableOwner,
                                                                       _secondaryTableName,
                                                                       _mToOne,
                                                                       _refactoringOptions);
                _work = new Work("SERIALIZABLE");
                // Builds the deployment work (execution block, messages and warnings) from the
                // differences produced by the split.
                _work.BuildFromDifferences(refactorOnly, _refactorer.RefactoringOptions, true);
                // Captured on the worker thread; shown on the action plan page as the first
                // warning group.
                _extraWarnings = _refactorer.ExtraWarnings;
            }
        }

        /// <summary>
        /// An empty name disables Next without running the full validation.
        /// </summary>
        private void tbSecondaryTableName_TextChanged(object sender, EventArgs e)
        {
            if (tbSecondaryTableName.Text.Length > 0)
            {
                Wizard.NextButtonEnabled = ValidateSecondaryTableName();
            }
            else
            {
                Wizard.NextButtonEnabled = false;
            }
        }

        /// <summary>
        /// Completion of the refactoring job. Success fills the action plan page and enables
        /// Finish; cancel clears results; errors either close the dialog or leave the user on the
        /// page.
        /// </summary>
        private void FWRefactoringCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                if (_database != null)
                {
                    _database.Dispose();
                    _database = null;
                }
                if (_work != null)
                {
                    _work = null;
                }
                _executionBlock = null;
                _step3FinishedSuccessfully = false; 
            }
            else if (e.Error != null)
            {
                _step3FinishedSuccessfully = false;

                // The primary table has vanished from the database since registration, so the
                // dialog closes after telling the user.
                if (e.Error is ObjectNotInDatabaseException)
                {
                    MessageBox.Show(
                        string.Format("The selected object ([{0}].[{1}]) is no longer available in the database. Please refresh the object explorer.", _primaryTableOwner, _primaryTableName),
                        "Object not in database", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    Close();
                }
                else
                {
                    // A target-exists error or a cancellation keeps the dialog open, with Finish
                    // left disabled.
                    if (e.Error is TargetRefactoringObjectExistsException)
                    {
                        _bW.DoWork -= BWPerformTableSplitRefactoring;
                        _bW.RunWorkerCompleted -= FWRefactoringCompleted;
                        return;
                    }

                    if (e.Error is OperationCanceledException)
                    {
                        _bW.DoWork -= BWPerformTableSplitRefactoring;
                        _bW.RunWorkerCompleted -= FWRefactoringCompleted;
                        return;
                    }

                    ErrorReporter.ShowError(e.Error);
                    Close();
                    return;
                }
            }
            else
            {
                // Results are copied out of the work before the reference to it is dropped.
                _executionBlock = _work.ExecutionBlock;
                _messages = _work.Messages;
                _warnings = _work.Warnings;
                // Extra warnings from the refactorer are listed before the work's own warnings;
                // the boolean passed tells the control which group it is filling.
                dalbeBexActionLists1.PopulateWarnings(ExtraWarnings, true);
                dalbeBexActionLists1.PopulateWarnings(_work.Warnings, false);
                dalbeBexActionLists1.PopulateActionPlan(_work.Messages, _primaryTable);

                if (_work != null)
                {
                    _work = null;
                }

                dalbeBexActionLists1.Busy = false;
                // Finish, labelled "View Script", becomes available only here.
                Wizard.FinishButtonEnabled = true;
                _step3FinishedSuccessfully = true;
            }

            // The refactoring handlers are detached on every outcome, including cancel and error,
            // so a later Next starts from a clean worker. The early returns above detach them
            // themselves, except when the dialog closes after an error.
            _bW.DoWork -= BWPerformTableSplitRefactoring;
            _bW.RunWorkerCompleted -= FWRefactoringCompleted;
        }

        /// <summary>
        /// Cancels any running database or work operation and disposes the database and refactorer.
        /// </summary>
        private void Wizard_CancelButtonClick(object sender, EventArgs e)
        {
            if (_database != null)
            {
                _database.CancelOperation();
                _database.Dispose();
            }
            if (_work != null)
            {
                _work.CancelOperation();
            }
            if (_refactorer != null)
            {
                _refactorer.Dispose();
            }
        }

        /// <summary>
        /// Back re-enables the Next button of the page being returned to. Leaving the action plan
        /// while the split has not finished also cancels the work.
        /// </summary>
        private void Wizard_BackButtonClick(object sender, WizardPageCancelEventArgs e)
        {
            if (Wizard.SelectedIndex == 1)
            {
                wizardPageSetTableName.NextButtonEnabled = WizardButtonEnabledDefault.True;
            }
            else if (Wizard.SelectedIndex == 3)
            {
                if (_step3FinishedSuccessfully == false)
                {
                    if (_work != null)
                    {
                        _work.CancelOperation();
                    }
                }
                wizardPageSelectColumns.NextButtonEnabled = WizardButtonEnabledDefault.True;
            }
        }

        /// <summary>
        /// Any change to the column split forces the split to rerun on the next pass through the
        /// foreign-key page.
        /// </summary>
        private void ColumnSplitChanged(object sender, EventArgs e)
        {
            _step2BackMods = true;
        }

        private bool _step2BackMods;
        private bool _step3FinishedSuccessfully;
        private Refactorer _refactorer;
        
        /// <summary>
        /// Rebuilds the warnings list from the chooser, sorted in place by ascending severity; a
        /// null list leaves it empty.
        /// </summary>
        private void PreliminaryWarningsChnaged(object sender, EventArgs e)
        {
            lbPreliminaryWarnings.Items.Clear();
            var warnings = tableSplitColumnChoser1.PreliminaryWarnings;
            if (null != warnings)
            {
                warnings.Sort(s_WarningComparer);
                foreach (var warning in warnings)
                {
                    lbPreliminaryWarnings.Items.Add(warning);    
                }
            }
            
        }

        private Table _primaryTable;

        /// <summary>
        /// A name is valid when owner and name are both non-empty and, once the database is loaded,
        /// "[owner].[name]" matches no table, procedure, function, view, default, queue or synonym.
        /// Before registration finishes only the emptiness check applies.
        /// </summary>
        private bool ValidateSecondaryTableName()
        {
            bool validName = true;
            string owner = cbSecondaryTableOwner.Text;
            string name = tbSecondaryTableName.Text;

            if (owner.Length == 0 || name.Length == 0)
            {
                validName = false;
            }

            else
            {
                string fullObjectName = string.Format("[{0}].[{1}]", owner, name);
                if (_database != null)
                {
                    if (_database.Tables[fullObjectName] != null ||
                    _database.StoredProcedures[fullObjectName] != null ||
                    _database.Functions[fullObjectName] != null ||
                    _database.Views[fullObjectName] != null ||
                    _database.Defaults[fullObjectName] != null ||
                    _database.Queues[fullObjectName] != null ||
                    _database.Synonyms[fullObjectName] != null)
                    {
                        validName = false;
                    }
                }
            }

            if (validName)
            {
                Step1ErrorPanel.Visible = false;
                Wizard.NextButtonEnabled = true;
            }
            else
            {
                lbStep1ErrorPanelName.Text = string.Format("{0}.{1}", owner, name);
                // The error panel is shown only after registration has finished and the columns
                // are loaded. The first invalid result in that state only clears `_initialState`,
                // so the seeded name does not trigger the panel straight away.
                if (_bW != null && !_bW.IsBusy && _database != null && lbPrimaryTableColumnsStep1.Items.Count > 0)
                    if(_initialState)
                        _initialState = false;
                    else
                        Step1ErrorPanel.Visible = true;
                Wizard.NextButtonEnabled = false;
            }

            return validName;
        }

        private void cbSecondaryTableOwner_SelectedValueChanged(object sender, EventArgs e)
        {
            ValidateSecondaryTableName();
        }

        /// <summary>
        /// Variable item height for wrapped warning text. Items that are not `Message` keep their
        /// default height.
        /// </summary>
        private void lbPreliminaryWarnings_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            var listbox = sender as ListBox;
            if (null == listbox)
                return;
            IDeploymentMessage item = listbox.Items[e.Index] as Message;
            if (null == item)
                return;

            // Text wraps to the list width less 30, to leave room for the icon, with unbounded
            // height. The extra 3 pixels cover the 2-pixel top offset used when drawing.
            Size size = TextRenderer.MeasureText(item.Text, Font, new Size(listbox.Width - 30, int.MaxValue), TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            e.ItemHeight = size.Height + 3;
            e.ItemWidth = size.Width;
        }

        /// <summary>
        /// Draws each warning as a severity icon at the left with wrapped text 20 pixels to its
        /// right.
        /// </summary>
        private void lbPreliminaryWarnings_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            var listbox = sender as ListBox;
            if (null == listbox)
                return;
            e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            var item = listbox.Items[e.Index] as Message;
            if (null != item)
            {
				if (item.MessageTypeID == "Refactoring_TS_NoSharedColumn")
					// always show warning icon for not sharing a single column - looks dodgey because RF choices cause re-serialisation
					e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap(ImageResourceLookup.GetImageName(WarningSeverity.SevereWarning)), e.Bounds.X, e.Bounds.Y);
				else
					e.Graphics.DrawImage(ResourceCache<Images>.GetBitmap(ImageResourceLookup.GetImageName(item.WarningSeverity)), e.Bounds.X, e.Bounds.Y);
                TextRenderer.DrawText(e.Graphics, item.Text, Font, 
                                    new Rectangle( e.Bounds.Location.X + 20,  e.Bounds.Location.Y  + 2, listbox.Width - 30, e.Bounds.Height),
                                      SystemColors.ControlText, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);
            }

            e.DrawFocusRectangle();
        }

        private void bHelpButtonClick(object sender, EventArgs e)
        {         
            HelpUtils.ShowHelpTopicByContextId(HelpContextId.SplitTable);
        }

        /// <summary>
        /// F1 opens the split-table help topic from any page, and returning true marks the key as
        /// handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message m, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                HelpUtils.ShowHelpTopicByContextId(HelpContextId.SplitTable);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets a fixed item height on all column lists from the font height, with a minimum of 13.
        /// A font height of 11 gives 13; a height of 15 stays 15.
        /// </summary>
        private void TableSplitWizard_Load(object sender, EventArgs e)
        {
            int itemHeight = lbPrimaryTableColumnsStep1.Font.Height;
            if (itemHeight < 12)
                itemHeight = 4 + 9;
            lbPrimaryTableColumnsStep1.ItemHeight = itemHeight;
            lbPrimaryTableColumnsStep3.ItemHeight = itemHeight;
            lbPrimaryTableColumnsStep4.ItemHeight = itemHeight;
            lbSecondaryTableColumnsStep3.ItemHeight = itemHeight;
            lbSecondaryTableColumnsStep4.ItemHeight = itemHeight;
        }
    }
}
