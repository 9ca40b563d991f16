/*
 * A two-page wizard dialog that renames a column or parameter of a stored procedure, function,
 * view or table and then shows the resulting action plan and warnings. The caller sets the owner,
 * parent name, old name, object type and connection properties; page one checks the typed name,
 * and Next starts a background worker that registers the database for refactoring. Once the name
 * is rechecked against the loaded fields or parameters, the same worker runs the rename and builds
 * a Work from the differences. Completion handlers on the UI side then fill the action lists and
 * enable Finish, or go back to page one, report the error, or close. _database, _work and
 * _executionBlock are shared under _synclock and are cancelled or released on Back, Cancel,
 * failure and Dispose, after which the caller reads ExecutionBlock, ActionPlan, Warnings, NewName
 * and CreateSummaryWindow.
 */
using ActiproSoftware.Drawing;
using ActiproSoftware.Wizard;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.Refactor;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ErrorReporterWithUI = ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.ErrorReporterWithUI;
namespace ZalriLio.SQLPrompt.CommonUI.Dialogs;

/// <summary>
/// Wizard form behind IRenameWizard; the results it exposes are only filled after a rename job
/// succeeds.
/// </summary>
internal sealed class Level2ObjectRenameWizard : WizardDialogForm, IDisposable, IRenameWizard
{
	private readonly IDteAddinServices _services;

	private readonly IConnectionPropertiesConverter _connectionPropertiesConverter;

	private readonly IConnectionFactory _connectionFactory;

	private readonly RefactoringOptions _refactoringOptions;

	private string _parentObjectOwner;

	private string _parentObjectName;

	private string _oldAttributeName;

	private string _newAttributeName;

	private ObjectType _objectType;

	/// <summary>
	/// Read only while _database is null. It keeps the value from the last registration and stays
	/// false before any, which means a case-insensitive comparison.
	/// </summary>
	private bool _caseSensitive;

	private Database _database;

	private IExecutionBlock _executionBlock;

	private IEnumerable<IDeploymentMessage> _messages;

	private IEnumerable<IDeploymentMessage> _warnings;

	private Messages _extraWarnings;

	/// <summary>
	/// After a lookup, at most one of _parentObjectFields and _parentObjectParameters is set, and
	/// both stay null when no parent object is found.
	/// </summary>
	private Fields _parentObjectFields;

	private Parameters _parentObjectParameters;

	private ISysobjectIdentifiable _refactoredObject;

	private Work _work;

	private Refactorer _refactorer;

	private IContainer components;

	private WizardPage wizardPage1;

	private Label label2;

	private Label label1;

	private Label lblParentName;

	private Panel panel1;

	private TextBox tbNewAttributeName;

	private Label label4;

	private WizardPage wizardPage2;

	private PictureBox pbParentObjectIcon;

	internal Level2ObjectRenameHeader Level2ObjectRenameHeader1;

	internal Level2ObjectRenameHeader Level2ObjectRenameHeader2;

	private PictureBox pictureBox3;

	private PictureBox pbWarning;

	private Label lblNameExistsError;

	private PictureBox pictureBox1;

	private Label label6;

	private CheckBox cbIncludeSummary;

	private DalbeBexActionLists dalbeBexActionLists1;

	private Panel panelNameExistsError;

	private Label lblNameExistsErroredName;

	private Label label7;

	private Label lblOldAttributeName;

	private Label lblOldAttributeNameStep2;

	private Label label5;

	private PictureBox pbParentObjectIconStep2;

	private Label lblParentNameStep2;

	private Label label9;

	private Label label10;

	private Label lblNewAttributeNameStep2;

	/// <summary>
	/// Set when the names are (re)assigned so the first failed validation, where the text box still
	/// holds the old name, does not show the name-exists panel.
	/// </summary>
	private bool _initialState = true;

	/// <summary>
	/// Guards _database, _work, _executionBlock and the adding and removing of worker handlers
	/// between the UI and worker threads.
	/// </summary>
	private object _synclock = new object();

	/// <summary>
	/// One worker runs two jobs in turn; each job's DoWork and RunWorkerCompleted handlers are
	/// attached before it starts and detached in its completion handler.
	/// </summary>
	private BackgroundWorker _bW = new BackgroundWorker();

	public Level2ObjectRenameWizard(IDteAddinServices services, IConnectionPropertiesConverter connectionPropertiesConverter, IConnectionFactory connectionFactory, RefactoringOptions refactoringOptions)
	{
		_services = services;
		_connectionPropertiesConverter = connectionPropertiesConverter;
		_connectionFactory = connectionFactory;
		_refactoringOptions = refactoringOptions;
		// Required before CancellationPending can ever become true; BwRegisterDabase and
		// ValidateControls both check that flag.
		_bW.WorkerSupportsCancellation = true;
		InitializeComponent();
	}

	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[Description("Sets the owner of the old level 2 object.")]
	[Category("Custom")]
	internal string ParentObjectOwner
	{
		get
		{
			return _parentObjectOwner;
		}
		set
		{
			_parentObjectOwner = value;
		}
	}

	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[Description("Sets the name of the level 2 object.")]
	[Category("Custom")]
	internal string ParentObjectName
	{
		get
		{
			return _parentObjectName;
		}
		set
		{
			_parentObjectName = value;
			// Each of the three name setters calls this, but the labels are only filled once
			// owner, parent name and old name are all set.
			InitializeObjectNameAndOwner();
		}
	}

	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	[Description("Sets the name of the old parameter or column name.")]
	[Category("Custom")]
	internal string OldAttributeName
	{
		get
		{
			return _oldAttributeName;
		}
		set
		{
			_oldAttributeName = value;
			InitializeObjectNameAndOwner();
		}
	}

	internal ObjectType ObjectType
	{
		get
		{
			return _objectType;
		}
		set
		{
			_objectType = value;
			Level2ObjectRenameHeader1.ObjectType = value;
			Level2ObjectRenameHeader2.ObjectType = value;
			// Procedures and views cap the new name at 127 characters; every other object type
			// gets 128.
			if (_objectType == ObjectType.SProc || _objectType == ObjectType.View)
			{
				tbNewAttributeName.MaxLength = 127;
			}
			else
			{
				tbNewAttributeName.MaxLength = 128;
			}
			Image image = DalbeBexObjectTypesUtil.GetImage(_objectType);
			pbParentObjectIcon.Image = image;
			pbParentObjectIconStep2.Image = image;
		}
	}

	internal ConnectionProperties ConnectionProperties { get; set; }

	public IExecutionBlock ExecutionBlock => _executionBlock;

	/// <summary>
	/// Seeds the text box with the old name and resets _initialState, so the validation that
	/// follows, which fails because new equals old, stays silent.
	/// </summary>
	private void InitializeObjectNameAndOwner()
	{
		if (_parentObjectOwner != null && _parentObjectName != null && _oldAttributeName != null)
		{
			lblParentName.Text = _parentObjectOwner + "." + _parentObjectName;
			lblParentNameStep2.Text = lblParentName.Text;
			lblOldAttributeName.Text = _oldAttributeName;
			lblOldAttributeNameStep2.Text = _oldAttributeName;
		}
		tbNewAttributeName.Text = _oldAttributeName;
		_initialState = true;
		ValidateControls(doSelection: true);
	}

	private void tbNewObjectName_TextChanged(object sender, EventArgs e)
	{
		ValidateControls(doSelection: false);
	}

	/// <summary>
	/// Does nothing until all three names are known. On an invalid name it disables Next, shows the
	/// error panel only after the first silent failure and only for non-empty text, and refocuses
	/// the text box. A valid name enables Next unless cancellation is pending.
	/// </summary>
	private void ValidateControls(bool doSelection)
	{
		if (_parentObjectOwner == null || _parentObjectName == null || _oldAttributeName == null)
		{
			return;
		}
		panelNameExistsError.Visible = false;
		if (!ValidateNewAttributeName())
		{
			base.Wizard.NextButtonEnabled = false;
			lblNameExistsErroredName.Text = _parentObjectOwner + "." + _parentObjectName + "." + tbNewAttributeName.Text;
			if (_initialState)
			{
				_initialState = false;
			}
			else if (tbNewAttributeName.Text.Length > 0)
			{
				panelNameExistsError.Visible = true;
			}
			if (doSelection)
			{
				tbNewAttributeName.SelectAll();
			}
			tbNewAttributeName.Select();
		}
		else if (_bW != null && !_bW.CancellationPending)
		{
			base.Wizard.NextButtonEnabled = true;
		}
	}

	/// <summary>
	/// Before the database is loaded, it only rejects an empty name or one equal to the old name.
	/// After loading, it rejects any name already present in the parent's fields or parameters, and
	/// accepts the name if the parent was not found.
	/// </summary>
	private bool ValidateNewAttributeName()
	{
		bool result = true;
		string text = tbNewAttributeName.Text;
		if (text.Length == 0)
		{
			return false;
		}
		if (_database == null)
		{
			if (_caseSensitive)
			{
				if (tbNewAttributeName.Text == _oldAttributeName)
				{
					return false;
				}
			}
			else if (tbNewAttributeName.Text.ToLower() == _oldAttributeName.ToLower())
			{
				return false;
			}
		}
		else
		{
			// Fields win: when fields are loaded the parameters are not consulted.
			if (_parentObjectFields != null)
			{
				if (_parentObjectFields[text] != null)
				{
					result = false;
				}
				return result;
			}
			// Parameters are keyed with their "@" prefix, so typing "Id" looks up "@Id".
			if (_parentObjectParameters != null && _parentObjectParameters["@" + text] != null)
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Acts only when leaving page one; the second page has no Next button.
	/// </summary>
	private void Wizard_NextButtonClick(object sender, WizardPageCancelEventArgs e)
	{
		switch (base.Wizard.SelectedIndex)
		{
		case 0:
		{
			base.Wizard.FinishButtonEnabled = false;
			dalbeBexActionLists1.Busy = true;
			_newAttributeName = tbNewAttributeName.Text;
			lblNewAttributeNameStep2.Text = _newAttributeName;
			// Without both database and server, no job is started, yet the page change is not
			// cancelled.
			bool flag = ConnectionProperties.Database != null && ConnectionProperties.Server != null;
			if (!flag)
			{
				break;
			}
			// A previous job is still running, so the wizard stays on page one rather than start a
			// second job on the same worker.
			if (_bW.IsBusy)
			{
				((CancelEventArgs)e).Cancel = true;
				break;
			}
			lock (_synclock)
			{
				_bW.DoWork += BwRegisterDabase;
				_bW.RunWorkerCompleted += FwDatabaseRegistered;
				_bW.RunWorkerAsync();
				break;
			}
		}
		}
	}

	/// <summary>
	/// Worker thread. It replaces _database with a fresh instance under the lock, releasing the
	/// earlier one, then registers it using a live connection whose factory opens a connection for
	/// each database name it is given.
	/// </summary>
	private void BwRegisterDabase(object sender, DoWorkEventArgs e)
	{
		Database database;
		lock (_synclock)
		{
			_database?.Dispose();
			database = (_database = new Database());
		}
		try
		{
			LiveConnectionInstructions instructions = new LiveConnectionInstructions(ConnectionProperties.Database, (string x) => _connectionFactory.CreateMsDataConnection(ConnectionProperties.ForDatabase(x)), ConnectionProperties.Server);
			database.RegisterForRefactoring(instructions, Refactorer.DefaultRefactoringOptions(instructions));
		}
		catch
		{
			if (database != null)
			{
				database.Dispose();
				bool cancel = database.Cancel;
				if (!cancel)
				{
					throw;
				}
			}
			e.Cancel = true;
		}
		finally
		{
			// A cancellation request is honoured even after a successful registration, and the new
			// database is released.
			if (_bW.CancellationPending)
			{
				e.Cancel = true;
				database?.Dispose();
			}
		}
	}

	/// <summary>
	/// Removes its own handlers first so the worker is free for the rename job. A cancelled job, or
	/// one that left no database, just re-enables Next.
	/// </summary>
	private void FwDatabaseRegistered(object sender, RunWorkerCompletedEventArgs e)
	{
		lock (_synclock)
		{
			_bW.DoWork -= BwRegisterDabase;
			_bW.RunWorkerCompleted -= FwDatabaseRegistered;
		}
		if (!e.Cancelled && _database != null)
		{
			if (e.Error != null)
			{
				Exception error;
				lock (_synclock)
				{
					if (_database != null)
					{
						_database.Dispose();
						_database = null;
					}
					error = e.Error;
				}
				// A cancelled operation leaves the user on the wizard able to retry; any other
				// error is reported and the dialog closes.
				if (error is OperationCanceledException)
				{
					base.Wizard.NextButtonEnabled = true;
				}
				else
				{
					ErrorReporterWithUI.ShowError(error);
					Close();
				}
				return;
			}
			lock (_synclock)
			{
				_newAttributeName = tbNewAttributeName.Text;
				if (_database != null)
				{
					_caseSensitive = _database.CaseSensitive;
					_parentObjectParameters = null;
					_parentObjectFields = null;
					// Builds a bracketed key, e.g. owner dbo and parent Orders give
					// "[dbo].[Orders]", then searches procedures, functions, views and tables in
					// that order, taking the first match.
					string arg = "[" + _parentObjectOwner + "].[" + _parentObjectName + "]";
					StoredProcedure storedProcedure = _database.StoredProcedures[arg];
					if (storedProcedure != null)
					{
						_parentObjectParameters = storedProcedure.Parameters;
					}
					else
					{
						Function function = _database.Functions[arg];
						if (function != null)
						{
							_parentObjectParameters = function.Parameters;
						}
						else
						{
							ZalriLio.DalbeBex.Engine.View view = _database.Views[arg];
							if (view != null)
							{
								_parentObjectFields = view.Fields;
							}
							else
							{
								Table table = _database.Tables[arg];
								if (table != null)
								{
									_parentObjectFields = table.Fields;
								}
							}
						}
					}
					// The name is rechecked against the real columns or parameters; on a clash the
					// wizard returns to page one to show it, otherwise the rename job starts.
					if (!ValidateNewAttributeName())
					{
						base.Wizard.SelectedIndex = 0;
						ValidateControls(doSelection: true);
					}
					else
					{
						_bW.DoWork += BwPerformRenameRefactoring;
						_bW.RunWorkerCompleted += FwRefactoringCompleted;
						_bW.RunWorkerAsync();
					}
				}
			}
		}
		else
		{
			base.Wizard.NextButtonEnabled = true;
		}
	}

	/// <summary>
	/// Removes its handlers, then handles three outcomes: an error, success, or a cancelled or
	/// database-less job.
	/// </summary>
	private void FwRefactoringCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		lock (_synclock)
		{
			_bW.DoWork -= BwPerformRenameRefactoring;
			_bW.RunWorkerCompleted -= FwRefactoringCompleted;
		}
		if (!e.Cancelled && _database != null)
		{
			if (e.Error != null)
			{
				if (_work != null)
				{
					_work.CancelOperation();
				}
				// A vanished object ends the wizard, an existing target name sends the user back
				// to page one, and any other error is reported before closing.
				if (e.Error is ObjectNotInDatabaseException)
				{
					MessageBox.Show("The selected object ([" + ParentObjectOwner + "].[" + ParentObjectName + "]) or its parameter/column is no longer available in the database. Refresh the object explorer.", "Object not in database", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					_refactorer?.Dispose();
					_database?.Dispose();
					Close();
				}
				else if (e.Error is TargetRefactoringObjectExistsException)
				{
					base.Wizard.SelectedIndex = 0;
					ValidateControls(doSelection: true);
				}
				else
				{
					ErrorReporterWithUI.ShowError(e.Error);
					_refactorer?.Dispose();
					_database?.Dispose();
					Close();
				}
				return;
			}
			lock (_synclock)
			{
				if (_work != null)
				{
					// Takes the new execution block from _work after releasing the previous one,
					// then fills the lists, extra warnings first, before _work is dropped.
					_executionBlock?.Dispose();
					_executionBlock = _work.ExecutionBlock;
					_messages = _work.Messages;
					_warnings = _work.Warnings;
					dalbeBexActionLists1.PopulateWarnings(ExtraWarnings, extra: true);
					dalbeBexActionLists1.PopulateWarnings(_work.Warnings);
					dalbeBexActionLists1.PopulateActionPlan(_work.Messages, _refactoredObject);
					_work = null;
				}
			}
			dalbeBexActionLists1.Busy = false;
			base.Wizard.FinishButtonEnabled = true;
			return;
		}
		// Cancelled or no database: everything is cancelled and released so the next Next starts
		// again from registration.
		lock (_synclock)
		{
			if (_database != null)
			{
				_database.CancelOperation();
				_database.Dispose();
				_database = null;
			}
			if (_work != null)
			{
				_work.CancelOperation();
				_work = null;
			}
			_executionBlock?.Dispose();
			_executionBlock = null;
		}
		base.Wizard.NextButtonEnabled = true;
	}

	/// <summary>
	/// Worker thread. It replaces any earlier Refactorer, computes the rename differences, finds
	/// the parent with the same lookup order used in FwDatabaseRegistered, and builds the Work with
	/// IgnoreConstraintNames added to the refactorer's options.
	/// </summary>
	private void BwPerformRenameRefactoring(object sender, DoWorkEventArgs e)
	{
		if (_refactorer != null)
		{
			_refactorer.Dispose();
			_refactorer = null;
		}
		_refactorer = new Refactorer(_database);
		Differences differences = _refactorer.RenameParameterOrColumn(_parentObjectOwner, _parentObjectName, _oldAttributeName, _newAttributeName, _objectType, _refactoringOptions);
		string key = "[" + _parentObjectOwner + "].[" + _parentObjectName + "]";
		ISysobjectIdentifiable sysobjectIdentifiable = _database.StoredProcedures[key];
		if (sysobjectIdentifiable == null)
		{
			sysobjectIdentifiable = _database.Functions[key];
		}
		if (sysobjectIdentifiable == null)
		{
			sysobjectIdentifiable = _database.Views[key];
		}
		if (sysobjectIdentifiable == null)
		{
			sysobjectIdentifiable = _database.Tables[key];
		}
		_refactoredObject = sysobjectIdentifiable;
		_work = new Work("SERIALIZABLE");
		_work.BuildFromDifferences(differences, _refactorer.RefactoringOptions.Plus(ZalriLio.DalbeBex.Engine.Options.IgnoreConstraintNames), true);
		// Read later through ExtraWarnings when the completion handler fills the lists.
		_extraWarnings = _refactorer.ExtraWarnings;
	}

	/// <summary>
	/// Only requests cancellation; the running job then finishes as cancelled or failed and its
	/// completion handler cleans up.
	/// </summary>
	private void Wizard_CancelButtonClick(object sender, EventArgs e)
	{
		lock (_synclock)
		{
			_database?.CancelOperation();
			_work?.CancelOperation();
		}
	}

	/// <summary>
	/// These results are only meaningful after a successful rename job; before that they are null,
	/// apart from the checkbox state.
	/// </summary>
	public bool CreateSummaryWindow => cbIncludeSummary.Checked;

	public IEnumerable<IDeploymentMessage> ActionPlan => _messages;

	public IEnumerable<IDeploymentMessage> Warnings => _warnings;

	public string NewName => _newAttributeName;

	internal Messages ExtraWarnings => _extraWarnings;

	/// <summary>
	/// Draws a one-pixel light gray border. Subtracting one keeps the right and bottom edges
	/// inside, so a 515×165 panel gets a rectangle from (0,0) to (514,164).
	/// </summary>
	private void panel1_Paint(object sender, PaintEventArgs e)
	{
		Graphics graphics = e.Graphics;
		if (sender is Control control)
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.DrawRectangle(Pens.LightGray, 0, 0, control.Width - 1, control.Height - 1);
		}
	}

	/// <summary>
	/// Going back from page two cancels and drops the database and the work, so pressing Next again
	/// reregisters from scratch.
	/// </summary>
	private void Wizard_BackButtonClick(object sender, WizardPageCancelEventArgs e)
	{
		if (base.Wizard.SelectedIndex == 1)
		{
			lock (_synclock)
			{
				if (_database != null)
				{
					_database.CancelOperation();
					_database.Dispose();
					_database = null;
				}
				if (_work != null)
				{
					_work.CancelOperation();
					_work = null;
				}
			}
			tbNewAttributeName.SelectAll();
			tbNewAttributeName.Select();
		}
	}

	private void BHelpButtonClick(object sender, EventArgs e)
	{
		HelpUtils.ShowHelpTopicByContextId(HelpContextId.SmartRename);
	}

	/// <summary>
	/// F1 opens the same help topic as the Help button; returning true stops further key handling.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message m, Keys keyData)
	{
		if (keyData == Keys.F1)
		{
			HelpUtils.ShowHelpTopicByContextId(HelpContextId.SmartRename);
			return true;
		}
		return base.ProcessCmdKey(ref m, keyData);
	}

	/// <summary>
	/// Besides the designer components, this releases the refactorer, the database and the last
	/// execution block.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
			_refactorer?.Dispose();
			_database?.Dispose();
			if (_executionBlock != null)
			{
				((IDisposable)_executionBlock).Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Designer layout: two pages, with the Finish button labelled "View Script", page two hiding
	/// Next, and the wizard's button events wired to the handlers above.
	/// </summary>
	private void InitializeComponent()
	{
		WindowsClassicWizardRenderer windowsClassicWizardRenderer = new WindowsClassicWizardRenderer();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(Level2ObjectRenameWizard));
		wizardPage1 = new WizardPage();
		lblOldAttributeName = new Label();
		label7 = new Label();
		tbNewAttributeName = new TextBox();
		pictureBox3 = new PictureBox();
		pbParentObjectIcon = new PictureBox();
		label4 = new Label();
		panel1 = new Panel();
		panelNameExistsError = new Panel();
		lblNameExistsErroredName = new Label();
		pbWarning = new PictureBox();
		lblNameExistsError = new Label();
		lblParentName = new Label();
		label2 = new Label();
		label1 = new Label();
		Level2ObjectRenameHeader1 = new Level2ObjectRenameHeader();
		wizardPage2 = new WizardPage();
		lblNewAttributeNameStep2 = new Label();
		lblOldAttributeNameStep2 = new Label();
		label5 = new Label();
		pbParentObjectIconStep2 = new PictureBox();
		lblParentNameStep2 = new Label();
		label9 = new Label();
		label10 = new Label();
		cbIncludeSummary = new CheckBox();
		pictureBox1 = new PictureBox();
		label6 = new Label();
		Level2ObjectRenameHeader2 = new Level2ObjectRenameHeader();
		dalbeBexActionLists1 = new DalbeBexActionLists();
		((ISupportInitialize)base.Wizard).BeginInit();
		wizardPage1.SuspendLayout();
		((ISupportInitialize)pictureBox3).BeginInit();
		((ISupportInitialize)pbParentObjectIcon).BeginInit();
		panel1.SuspendLayout();
		panelNameExistsError.SuspendLayout();
		((ISupportInitialize)pbWarning).BeginInit();
		wizardPage2.SuspendLayout();
		((ISupportInitialize)pbParentObjectIconStep2).BeginInit();
		((ISupportInitialize)pictureBox1).BeginInit();
		SuspendLayout();
		base.Wizard.BackButtonText = "< &Back";
		base.Wizard.FinishButtonText = "&View Script";
		base.Wizard.FormAcceptButton = WizardAcceptButtonDefault.NextOrFinish;
		base.Wizard.FormCancelButton = WizardCancelButtonDefault.Cancel;
		base.Wizard.HelpButtonAlignLeft = true;
		base.Wizard.HelpButtonTabIndex = 0;
		base.Wizard.NextButtonText = "&Next >";
		base.Wizard.Pages.AddRange(new WizardPage[] { wizardPage1, wizardPage2 });
		base.Wizard.Renderer = windowsClassicWizardRenderer;
		base.Wizard.Size = new Size(534, 461);
		base.Wizard.BackButtonClick += Wizard_BackButtonClick;
		base.Wizard.CancelButtonClick += Wizard_CancelButtonClick;
		base.Wizard.NextButtonClick += Wizard_NextButtonClick;
		wizardPage1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		wizardPage1.BackColor = SystemColors.Control;
		wizardPage1.BackgroundFill = new SolidColorBackgroundFill(SystemColors.Control);
		wizardPage1.Controls.Add(lblOldAttributeName);
		wizardPage1.Controls.Add(label7);
		wizardPage1.Controls.Add(tbNewAttributeName);
		wizardPage1.Controls.Add(pictureBox3);
		wizardPage1.Controls.Add(pbParentObjectIcon);
		wizardPage1.Controls.Add(label4);
		wizardPage1.Controls.Add(panel1);
		wizardPage1.Controls.Add(lblParentName);
		wizardPage1.Controls.Add(label2);
		wizardPage1.Controls.Add(label1);
		wizardPage1.Controls.Add(Level2ObjectRenameHeader1);
		wizardPage1.IsInteriorPage = false;
		wizardPage1.Location = new Point(0, 0);
		wizardPage1.Name = "wizardPage1";
		wizardPage1.Size = new Size(534, 422);
		wizardPage1.TabIndex = 2;
		wizardPage1.HelpButtonClick += BHelpButtonClick;
		lblOldAttributeName.AccessibleDescription = "Old parameter/column name";
		lblOldAttributeName.AccessibleName = "Old parameter/column name";
		lblOldAttributeName.AutoEllipsis = true;
		lblOldAttributeName.Location = new Point(124, 116);
		lblOldAttributeName.Name = "lblOldAttributeName";
		lblOldAttributeName.Size = new Size(363, 16);
		lblOldAttributeName.TabIndex = 101;
		lblOldAttributeName.Text = "old parameter name";
		label7.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label7.Location = new Point(15, 95);
		label7.Name = "label7";
		label7.Size = new Size(102, 20);
		label7.TabIndex = 100;
		label7.Text = "Parent object:";
		label7.TextAlign = ContentAlignment.TopRight;
		tbNewAttributeName.AccessibleName = "New parameter or column name";
		tbNewAttributeName.Location = new Point(123, 136);
		tbNewAttributeName.MaxLength = 127;
		tbNewAttributeName.Name = "tbNewAttributeName";
		tbNewAttributeName.Size = new Size(407, 20);
		tbNewAttributeName.TabIndex = 0;
		tbNewAttributeName.TextChanged += tbNewObjectName_TextChanged;
		pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
		pictureBox3.InitialImage = (Image)resources.GetObject("pictureBox3.InitialImage");
		pictureBox3.Location = new Point(12, 360);
		pictureBox3.Name = "pictureBox3";
		pictureBox3.Size = new Size(34, 33);
		pictureBox3.TabIndex = 10;
		pictureBox3.TabStop = false;
		pbParentObjectIcon.Location = new Point(123, 95);
		pbParentObjectIcon.Name = "pbParentObjectIcon";
		pbParentObjectIcon.Size = new Size(16, 16);
		pbParentObjectIcon.TabIndex = 9;
		pbParentObjectIcon.TabStop = false;
		label4.Location = new Point(52, 360);
		label4.Name = "label4";
		label4.Size = new Size(475, 70);
		label4.TabIndex = 1;
		label4.Text = "The script will include the T-SQL to rename the object and to modify the objects that reference the renamed object. Modifications will be made in the correct order to maintain database integrity.";
		panel1.BackColor = SystemColors.Control;
		panel1.Controls.Add(panelNameExistsError);
		panel1.ForeColor = SystemColors.Control;
		panel1.Location = new Point(15, 171);
		panel1.Margin = new Padding(0);
		panel1.Name = "panel1";
		panel1.Size = new Size(515, 165);
		panel1.TabIndex = 7;
		panel1.Paint += panel1_Paint;
		panelNameExistsError.Controls.Add(lblNameExistsErroredName);
		panelNameExistsError.Controls.Add(pbWarning);
		panelNameExistsError.Controls.Add(lblNameExistsError);
		panelNameExistsError.Location = new Point(164, 36);
		panelNameExistsError.Name = "panelNameExistsError";
		panelNameExistsError.Size = new Size(200, 67);
		panelNameExistsError.TabIndex = 14;
		panelNameExistsError.Visible = false;
		lblNameExistsErroredName.AutoEllipsis = true;
		lblNameExistsErroredName.ForeColor = SystemColors.ControlText;
		lblNameExistsErroredName.Location = new Point(0, 42);
		lblNameExistsErroredName.Name = "lblNameExistsErroredName";
		lblNameExistsErroredName.Size = new Size(197, 13);
		lblNameExistsErroredName.TabIndex = 13;
		lblNameExistsErroredName.Text = "-----.-----";
		lblNameExistsErroredName.TextAlign = ContentAlignment.TopCenter;
		pbWarning.Image = (Image)resources.GetObject("pbWarning.Image");
		pbWarning.Location = new Point(88, 3);
		pbWarning.Name = "pbWarning";
		pbWarning.Size = new Size(16, 16);
		pbWarning.TabIndex = 11;
		pbWarning.TabStop = false;
		lblNameExistsError.AutoSize = true;
		lblNameExistsError.ForeColor = Color.Red;
		lblNameExistsError.Location = new Point(48, 25);
		lblNameExistsError.Name = "lblNameExistsError";
		lblNameExistsError.Size = new Size(104, 13);
		lblNameExistsError.TabIndex = 12;
		lblNameExistsError.Text = "Name already exists:\r\n";
		lblParentName.AccessibleDescription = "The name of the parent object";
		lblParentName.AccessibleName = "Parent object name";
		lblParentName.AutoEllipsis = true;
		lblParentName.Location = new Point(142, 95);
		lblParentName.Name = "lblParentName";
		lblParentName.Size = new Size(345, 20);
		lblParentName.TabIndex = 4;
		lblParentName.Text = "lblObjectName";
		label2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label2.Location = new Point(15, 139);
		label2.Name = "label2";
		label2.Size = new Size(102, 17);
		label2.TabIndex = 2;
		label2.Text = "New name:";
		label2.TextAlign = ContentAlignment.TopRight;
		label1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label1.Location = new Point(15, 117);
		label1.Name = "label1";
		label1.Size = new Size(102, 23);
		label1.TabIndex = 1;
		label1.Text = "Current name:";
		label1.TextAlign = ContentAlignment.TopRight;
		Level2ObjectRenameHeader1.Dock = DockStyle.Top;
		Level2ObjectRenameHeader1.Location = new Point(0, 0);
		Level2ObjectRenameHeader1.Name = "Level2ObjectRenameHeader1";
		Level2ObjectRenameHeader1.Padding = new Padding(2);
		Level2ObjectRenameHeader1.Size = new Size(534, 87);
		Level2ObjectRenameHeader1.State = Level2ObjectRenameHeader.HeaderState.SpecifyName;
		Level2ObjectRenameHeader1.TabIndex = 99;
		Level2ObjectRenameHeader1.TabStop = false;
		wizardPage2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		wizardPage2.BackColor = SystemColors.Control;
		wizardPage2.BackgroundFill = new SolidColorBackgroundFill(SystemColors.Control);
		wizardPage2.Controls.Add(lblNewAttributeNameStep2);
		wizardPage2.Controls.Add(lblOldAttributeNameStep2);
		wizardPage2.Controls.Add(label5);
		wizardPage2.Controls.Add(pbParentObjectIconStep2);
		wizardPage2.Controls.Add(lblParentNameStep2);
		wizardPage2.Controls.Add(label9);
		wizardPage2.Controls.Add(label10);
		wizardPage2.Controls.Add(cbIncludeSummary);
		wizardPage2.Controls.Add(pictureBox1);
		wizardPage2.Controls.Add(label6);
		wizardPage2.Controls.Add(Level2ObjectRenameHeader2);
		wizardPage2.Controls.Add(dalbeBexActionLists1);
		wizardPage2.FinishButtonEnabled = WizardButtonEnabledDefault.True;
		wizardPage2.IsInteriorPage = false;
		wizardPage2.Location = new Point(0, 0);
		wizardPage2.Name = "wizardPage2";
		wizardPage2.NextButtonVisible = false;
		wizardPage2.Size = new Size(615, 666);
		wizardPage2.TabIndex = 3;
		wizardPage2.HelpButtonClick += BHelpButtonClick;
		lblNewAttributeNameStep2.AccessibleDescription = "New parameter/column name";
		lblNewAttributeNameStep2.AccessibleName = "New parameter/column name";
		lblNewAttributeNameStep2.AutoEllipsis = true;
		lblNewAttributeNameStep2.Location = new Point(124, 139);
		lblNewAttributeNameStep2.Name = "lblNewAttributeNameStep2";
		lblNewAttributeNameStep2.Size = new Size(363, 16);
		lblNewAttributeNameStep2.TabIndex = 109;
		lblNewAttributeNameStep2.Text = "new attribute name";
		lblOldAttributeNameStep2.AccessibleDescription = "Old parameter/column name";
		lblOldAttributeNameStep2.AccessibleName = "Old parameter/column name";
		lblOldAttributeNameStep2.AutoEllipsis = true;
		lblOldAttributeNameStep2.Location = new Point(124, 116);
		lblOldAttributeNameStep2.Name = "lblOldAttributeNameStep2";
		lblOldAttributeNameStep2.Size = new Size(363, 16);
		lblOldAttributeNameStep2.TabIndex = 108;
		lblOldAttributeNameStep2.Text = "old parameter name";
		label5.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label5.Location = new Point(15, 95);
		label5.Name = "label5";
		label5.Size = new Size(102, 20);
		label5.TabIndex = 107;
		label5.Text = "Parent object:";
		label5.TextAlign = ContentAlignment.TopRight;
		pbParentObjectIconStep2.Location = new Point(123, 95);
		pbParentObjectIconStep2.Name = "pbParentObjectIconStep2";
		pbParentObjectIconStep2.Size = new Size(16, 16);
		pbParentObjectIconStep2.TabIndex = 106;
		pbParentObjectIconStep2.TabStop = false;
		lblParentNameStep2.AccessibleDescription = "The name of the parent object";
		lblParentNameStep2.AccessibleName = "The name of the parent object";
		lblParentNameStep2.AutoEllipsis = true;
		lblParentNameStep2.Location = new Point(142, 95);
		lblParentNameStep2.Name = "lblParentNameStep2";
		lblParentNameStep2.Size = new Size(345, 20);
		lblParentNameStep2.TabIndex = 105;
		lblParentNameStep2.Text = "lblObjectName";
		label9.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label9.Location = new Point(15, 139);
		label9.Name = "label9";
		label9.Size = new Size(102, 17);
		label9.TabIndex = 104;
		label9.Text = "New name:";
		label9.TextAlign = ContentAlignment.TopRight;
		label10.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		label10.Location = new Point(15, 117);
		label10.Name = "label10";
		label10.Size = new Size(102, 23);
		label10.TabIndex = 103;
		label10.Text = "Current name:";
		label10.TextAlign = ContentAlignment.TopRight;
		cbIncludeSummary.AutoSize = true;
		cbIncludeSummary.Checked = true;
		cbIncludeSummary.CheckState = CheckState.Checked;
		cbIncludeSummary.Location = new Point(12, 399);
		cbIncludeSummary.Name = "cbIncludeSummary";
		cbIncludeSummary.Size = new Size(213, 17);
		cbIncludeSummary.TabIndex = 16;
		cbIncludeSummary.Text = "Include summary in the generated script";
		cbIncludeSummary.UseVisualStyleBackColor = true;
		pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
		pictureBox1.InitialImage = (Image)resources.GetObject("pictureBox1.InitialImage");
		pictureBox1.Location = new Point(12, 360);
		pictureBox1.Name = "pictureBox1";
		pictureBox1.Size = new Size(34, 33);
		pictureBox1.TabIndex = 15;
		pictureBox1.TabStop = false;
		label6.Location = new Point(52, 360);
		label6.Name = "label6";
		label6.Size = new Size(475, 70);
		label6.TabIndex = 14;
		label6.Text = "The script will include the T-SQL to rename the object and to modify the objects that reference the renamed object. Modifications will be made in the correct order to maintain database integrity.";
		Level2ObjectRenameHeader2.Dock = DockStyle.Top;
		Level2ObjectRenameHeader2.Location = new Point(0, 0);
		Level2ObjectRenameHeader2.Name = "Level2ObjectRenameHeader2";
		Level2ObjectRenameHeader2.Padding = new Padding(2);
		Level2ObjectRenameHeader2.Size = new Size(615, 87);
		Level2ObjectRenameHeader2.State = Level2ObjectRenameHeader.HeaderState.ReviewWarnings;
		Level2ObjectRenameHeader2.TabIndex = 0;
		Level2ObjectRenameHeader2.TabStop = false;
		dalbeBexActionLists1.Busy = false;
		dalbeBexActionLists1.Location = new Point(15, 160);
		dalbeBexActionLists1.Name = "dalbeBexActionLists1";
		dalbeBexActionLists1.Size = new Size(518, 197);
		dalbeBexActionLists1.TabIndex = 17;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(534, 461);
		ForeColor = SystemColors.ControlText;
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.Icon = (Icon)resources.GetObject("$this.Icon");
		base.MaximizeBox = false;
		MaximumSize = new Size(550, 500);
		base.MinimizeBox = false;
		MinimumSize = new Size(550, 500);
		base.Name = "Level2ObjectRenameWizard";
		base.StartPosition = FormStartPosition.CenterParent;
		base.TitleBarText = "SQL Prompt - Smart Rename";
		((ISupportInitialize)base.Wizard).EndInit();
		wizardPage1.ResumeLayout(false);
		wizardPage1.PerformLayout();
		((ISupportInitialize)pictureBox3).EndInit();
		((ISupportInitialize)pbParentObjectIcon).EndInit();
		panel1.ResumeLayout(false);
		panelNameExistsError.ResumeLayout(false);
		panelNameExistsError.PerformLayout();
		((ISupportInitialize)pbWarning).EndInit();
		wizardPage2.ResumeLayout(false);
		wizardPage2.PerformLayout();
		((ISupportInitialize)pbParentObjectIconStep2).EndInit();
		((ISupportInitialize)pictureBox1).EndInit();
		ResumeLayout(false);
	}

	/// <summary>
	/// Explicit interface members forward to the form's own ShowDialog and DialogResult.
	/// </summary>
	DialogResult IRenameWizard.ShowDialog()
	{
		return base.ShowDialog();
	}

	DialogResult IRenameWizard.DialogResult => base.DialogResult;
}
