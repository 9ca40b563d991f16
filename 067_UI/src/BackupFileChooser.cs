/*
 * Lets the user build a list of backup files in a grid, either by picking files, editing or
 * replacing entries, or by asking the connected database for its log files, and passes every file
 * it adds to a background examiner. The grid pulls its rows, cells and check states from the
 * shared BackupFiles list through callbacks instead of holding its own copy. Examiner events are
 * moved onto the UI thread, where they remove duplicates, auto-select valid files and stop the 250
 * ms animation timer once nothing is pending. After each change, _ChangeState rebuilds the
 * buttons, menu items and status message from the list, the selected row, the connection and
 * Enabled, and SelectionChanged or FilesChanged tells listeners.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Grid;
using ZalriLio.LogRescue.UI;
using ZalriLio.SQL.Controls;
using ZalriLio.SQL.Shared;
using ProgressDialogStart = ZalriLio.SQL.Controls.ProgressDialogStart;

internal partial class BackupFileChooser : UserControl
{
	// - designer -

	private Panel m_ButtonPanel;
	private Button m_Add;
	private LightweightGrid m_Grid;
	private IContainer components;
	private OpenFileDialog m_AddFileDialog;
	private OpenFileDialog m_ChangeFileDialog;
	private Button m_Clear;
	private Button m_Retrieve;
	private Button m_Remove;
	/// <summary>
	/// Each Fake button is a disabled, hidden copy of a real button with the same caption, and
	/// _ChangeState shows exactly one of each pair.
	/// </summary>
	private Button m_FakeRetrieve;
	private Button m_FakeClear;
	private Button m_FakeRemove;
	private Button m_FakeAdd;
	private Button m_FakeEdit;

	// - code -

	private readonly object _ConnectionLock = new object();

	/// <summary>
	/// Listeners for check-state changes, raised by OnSelectionChanged.
	/// </summary>
	private EventHandler m_SelectionChanged;

	/// <summary>
	/// Listeners for changes to which files are in the list, raised by OnFilesChanged.
	/// </summary>
	private EventHandler m_FilesChanged;

	/// <summary>
	/// Synchronized locks on this instance, so concurrent add and remove calls cannot lose a
	/// handler while combining delegates.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddSelectionChanged(EventHandler handler)
	{
		m_SelectionChanged = (EventHandler) Delegate.Combine(m_SelectionChanged, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveSelectionChanged(EventHandler handler)
	{
		m_SelectionChanged = (EventHandler) Delegate.Remove(m_SelectionChanged, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddFilesChanged(EventHandler handler)
	{
		m_FilesChanged = (EventHandler) Delegate.Combine(m_FilesChanged, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveFilesChanged(EventHandler handler)
	{
		m_FilesChanged = (EventHandler) Delegate.Remove(m_FilesChanged, handler);
	}
	
	internal BackupFiles GetBackupFiles()
	{
		return m_Backups;
	}

	/// <summary>
	/// Replaces the list reference rather than copying entries, so later edits here change the
	/// caller's BackupFiles object.
	/// </summary>
	internal void SetBackupFiles(BackupFiles backups)
	{
		m_Backups = backups;
		m_ActualRows.Clear();

		OnFilesChanged();

		_ChangeState();
	}

	private BackupFiles m_Backups;

	private BackupFileExaminer m_Examiner;

	/// <summary>
	/// Only cleared here, when a new list is set.
	/// </summary>
	private IDictionary m_ActualRows;

	internal ConnectionProperties GetConnection()
	{
		return m_Connection;
	}

	/// <summary>
	/// The lock lets _RetrieveLogFiles read the connection without seeing a half-finished change; a
	/// null connection hides Retrieve in _ChangeState.
	/// </summary>
	internal void SetConnection(ConnectionProperties connection)
	{
		lock (_ConnectionLock)
		{
			m_Connection = connection;
		}
		
		_ChangeState();
	}

	private ConnectionProperties m_Connection;
	
	/// <summary>
	/// Set by CancelToken when the progress dialog is cancelled and checked by _RetrieveLogFiles
	/// between its steps.
	/// </summary>
	private bool m_Cancel;

	private Label m_Message;
	
	/// <summary>
	/// True only while retrieve_Click runs, so _ProcessLogFiles shows its no-backups message only
	/// for a retrieval the user asked for.
	/// </summary>
	private bool m_IsRetrieving;

	internal bool GetRetrieving()
	{
		return m_IsRetrieving;
	}

	/// <summary>
	/// Runs while the examiner has work; its SynchronizingObject is this control, so Elapsed fires
	/// on the UI thread and can call _ChangeState.
	/// </summary>
	private System.Timers.Timer m_Timer;

	private Button m_Edit;

	private PictureBox picImage;
	private Image[] m_Frames;
	private IntPtr m_Handle;
	private PopupMenu m_ContextMenu;
	private BarManager barManager1;
	private BarButtonItem m_SelectAllMenuItem;
	private BarButtonItem m_ClearSelectionMenuItem;
	private BarAndDockingController barAndDockingController1;
	/// <summary>
	/// Result of the last retrieval, reset to null before each run so a cancelled or connectionless
	/// run leaves null.
	/// </summary>
	private LogFiles m_LogFiles;

	public BackupFileChooser()
	{
		//required for Windows Forms Designer support
		InitializeComponent();
		InitializeFakeButtons();

		// Reading Handle creates the window handle if needed, so InvokeRequired and BeginInvoke
		// work before the control is shown.
		m_Handle = Handle;

		// The two animation frames that _ChangeState alternates between while files are being
		// examined.
		m_Frames = new Image[2];
		
		m_Frames[0] = Messages.GetImages()["ZalriLio.LogRescue.UI.images.logo16_anim_1.png"]; 
		m_Frames[1] = Messages.GetImages()["ZalriLio.LogRescue.UI.images.logo16_anim_2.png"];  
		
		// Overrides the designer filter with the text from Messages.
		m_AddFileDialog.Filter = Messages.GetString("FILTER_BACKUPFILES");
		m_ChangeFileDialog.Filter = Messages.GetString("FILTER_BACKUPFILES");
		
		m_Backups = new BackupFiles();
		m_Examiner = new BackupFileExaminer(Container);
		m_ActualRows = new Hashtable();

		m_Grid.NoDataMessage = Messages.GetString("MSG_NOBACKUPSSELECTED");

		// The examiner may raise these events off the UI thread; each handler sends itself back
		// through BeginInvoke.
		m_Examiner.BackupFileAdded += new BackupFileEventHandler(examiner_BackupAdded);
		m_Examiner.BackupFileProcessed += new BackupFileEventHandler(examiner_BackupProcessed);
		m_Examiner.BackupFileProcessingFailed += new BackupFileEventHandler(examiner_BackupProcessingFailed);
	}

	/// <summary>
	/// Creates the disabled copies after InitializeComponent, because it adds them to the panel
	/// that call creates.
	/// </summary>
	private void InitializeFakeButtons()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupFileChooser));
		m_FakeRetrieve = new Button();
		m_FakeClear = new Button();
		m_FakeRemove = new Button();
		m_FakeAdd = new Button();
		m_FakeEdit = new Button();
		m_ButtonPanel.SuspendLayout();
		SuspendLayout();

		m_ButtonPanel.Controls.Add(m_FakeRetrieve);
		m_ButtonPanel.Controls.Add(m_FakeClear);
		m_ButtonPanel.Controls.Add(m_FakeRemove);
		m_ButtonPanel.Controls.Add(m_FakeAdd);
		m_ButtonPanel.Controls.Add(m_FakeEdit);

		#region m_FakeRetrieve

		m_FakeRetrieve.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		m_FakeRetrieve.FlatStyle = FlatStyle.System;
		m_FakeRetrieve.Location = new Point(8, 272);
		m_FakeRetrieve.Name = "m_FakeRetrieve";
		m_FakeRetrieve.Size = new Size(104, 23);
		m_FakeRetrieve.TabIndex = 4;
		m_FakeRetrieve.Text = resources.GetString("m_Retrieve.Text");
		m_FakeRetrieve.Enabled = false;
		m_FakeRetrieve.Visible = false;

		#endregion

		#region m_FakeClear

		m_FakeClear.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		m_FakeClear.FlatStyle = FlatStyle.System;
		m_FakeClear.Location = new Point(8, 72);
		m_FakeClear.Name = "m_FakeClear";
		m_FakeClear.Size = new Size(104, 23);
		m_FakeClear.TabIndex = 2;
		m_FakeClear.Text = resources.GetString("m_Clear.Text");
		m_FakeClear.Enabled = false;
		m_FakeClear.Visible = false;

		#endregion

		#region m_FakeRemove

		m_FakeRemove.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		m_FakeRemove.FlatStyle = FlatStyle.System;
		m_FakeRemove.Location = new Point(8, 40);
		m_FakeRemove.Name = "m_FakeRemove";
		m_FakeRemove.Size = new Size(104, 23);
		m_FakeRemove.TabIndex = 1;
		m_FakeRemove.Text = resources.GetString("m_Remove.Text");
		m_FakeRemove.Enabled = false;
		m_FakeRemove.Visible = false;

		#endregion

		#region m_FakeAdd

		m_FakeAdd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		m_FakeAdd.FlatStyle = FlatStyle.System;
		m_FakeAdd.ImageAlign = ContentAlignment.MiddleLeft;
		m_FakeAdd.Location = new Point(8, 8);
		m_FakeAdd.Name = "m_FakeAdd";
		m_FakeAdd.Size = new Size(104, 24);
		m_FakeAdd.TabIndex = 0;
		m_FakeAdd.Text = resources.GetString("m_Add.Text");
		m_FakeAdd.Enabled = false;
		m_FakeAdd.Visible = false;

		#endregion

		#region m_FakeEdit

		m_FakeEdit.FlatStyle = FlatStyle.System;
		m_FakeEdit.Location = new Point(8, 104);
		m_FakeEdit.Name = "m_FakeEdit";
		m_FakeEdit.Size = new Size(104, 23);
		m_FakeEdit.TabIndex = 3;
		m_FakeEdit.Text = resources.GetString("m_Edit.Text");
		m_FakeEdit.Enabled = false;
		m_FakeEdit.Visible = false;

		#endregion

		m_ButtonPanel.ResumeLayout(false);
		ResumeLayout(false);
	}

	#region Dispose

	/// <summary>
	/// The examiner is disposed on both paths, and the timer only when disposing is true.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
			
			m_Timer.Dispose();
			
			m_Handle = IntPtr.Zero;
		}
		
		m_Examiner.Dispose();
		
		base.Dispose(disposing);
	}

    #endregion

	#region Component Designer generated code
	
	// required method for Designer support - do not modify
	// the contents of this method with the code editor
	private void InitializeComponent()
	{
		components = new Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupFileChooser));
		m_ButtonPanel = new Panel();
		m_Edit = new Button();
		m_Retrieve = new Button();
		m_Clear = new Button();
		m_Remove = new Button();
		m_Add = new Button();
		m_Grid = new LightweightGrid();
		m_AddFileDialog = new OpenFileDialog();
		m_ChangeFileDialog = new OpenFileDialog();
		m_Message = new Label();
		m_Timer = new System.Timers.Timer();
		picImage = new PictureBox();
		m_ContextMenu = new PopupMenu();
		m_SelectAllMenuItem = new BarButtonItem();
		m_ClearSelectionMenuItem = new BarButtonItem();
		barManager1 = new BarManager();
		barAndDockingController1 = new BarAndDockingController(components);
		m_ButtonPanel.SuspendLayout();
		((ISupportInitialize) (m_Timer)).BeginInit();
		((ISupportInitialize) (m_ContextMenu)).BeginInit();
		((ISupportInitialize) (barManager1)).BeginInit();
		((ISupportInitialize) (barAndDockingController1)).BeginInit();
		SuspendLayout();
		
		#region m_ButtonPanel
		
		m_ButtonPanel.AccessibleDescription = resources.GetString("m_ButtonPanel.AccessibleDescription");
		m_ButtonPanel.AccessibleName = resources.GetString("m_ButtonPanel.AccessibleName");
		m_ButtonPanel.Anchor = ((AnchorStyles) (resources.GetObject("m_ButtonPanel.Anchor")));
		m_ButtonPanel.AutoScroll = ((bool) (resources.GetObject("m_ButtonPanel.AutoScroll")));
		m_ButtonPanel.AutoScrollMargin = ((Size) (resources.GetObject("m_ButtonPanel.AutoScrollMargin")));
		m_ButtonPanel.AutoScrollMinSize = ((Size) (resources.GetObject("m_ButtonPanel.AutoScrollMinSize")));
		m_ButtonPanel.BackgroundImage = ((Image) (resources.GetObject("m_ButtonPanel.BackgroundImage")));
		m_ButtonPanel.Controls.Add(m_Edit);
		m_ButtonPanel.Controls.Add(m_Retrieve);
		m_ButtonPanel.Controls.Add(m_Clear);
		m_ButtonPanel.Controls.Add(m_Remove);
		m_ButtonPanel.Controls.Add(m_Add);
		m_ButtonPanel.Dock = ((DockStyle) (resources.GetObject("m_ButtonPanel.Dock")));
		m_ButtonPanel.Enabled = ((bool) (resources.GetObject("m_ButtonPanel.Enabled")));
		m_ButtonPanel.Font = ((Font) (resources.GetObject("m_ButtonPanel.Font")));
		m_ButtonPanel.ImeMode = ((ImeMode) (resources.GetObject("m_ButtonPanel.ImeMode")));
		m_ButtonPanel.Location = ((Point) (resources.GetObject("m_ButtonPanel.Location")));
		m_ButtonPanel.Name = "m_ButtonPanel";
		m_ButtonPanel.RightToLeft = ((RightToLeft) (resources.GetObject("m_ButtonPanel.RightToLeft")));
		m_ButtonPanel.Size = ((Size) (resources.GetObject("m_ButtonPanel.Size")));
		m_ButtonPanel.TabIndex = ((int) (resources.GetObject("m_ButtonPanel.TabIndex")));
		m_ButtonPanel.Text = resources.GetString("m_ButtonPanel.Text");
		m_ButtonPanel.Visible = ((bool) (resources.GetObject("m_ButtonPanel.Visible")));
		
		#endregion
		
		#region m_Edit
		
		m_Edit.AccessibleDescription = resources.GetString("m_Edit.AccessibleDescription");
		m_Edit.AccessibleName = resources.GetString("m_Edit.AccessibleName");
		m_Edit.Anchor = ((AnchorStyles) (resources.GetObject("m_Edit.Anchor")));
		m_Edit.BackgroundImage = ((Image) (resources.GetObject("m_Edit.BackgroundImage")));
		m_Edit.Dock = ((DockStyle) (resources.GetObject("m_Edit.Dock")));
		m_Edit.Enabled = ((bool) (resources.GetObject("m_Edit.Enabled")));
		m_Edit.FlatStyle = ((FlatStyle) (resources.GetObject("m_Edit.FlatStyle")));
		m_Edit.Font = ((Font) (resources.GetObject("m_Edit.Font")));
		m_Edit.Image = ((Image) (resources.GetObject("m_Edit.Image")));
		m_Edit.ImageAlign = ((ContentAlignment) (resources.GetObject("m_Edit.ImageAlign")));
		m_Edit.ImageIndex = ((int) (resources.GetObject("m_Edit.ImageIndex")));
		m_Edit.ImeMode = ((ImeMode) (resources.GetObject("m_Edit.ImeMode")));
		m_Edit.Location = ((Point) (resources.GetObject("m_Edit.Location")));
		m_Edit.Name = "m_Edit";
		m_Edit.RightToLeft = ((RightToLeft) (resources.GetObject("m_Edit.RightToLeft")));
		m_Edit.Size = ((Size) (resources.GetObject("m_Edit.Size")));
		m_Edit.TabIndex = ((int) (resources.GetObject("m_Edit.TabIndex")));
		m_Edit.Text = resources.GetString("m_Edit.Text");
		m_Edit.TextAlign = ((ContentAlignment) (resources.GetObject("m_Edit.TextAlign")));
		m_Edit.Visible = ((bool) (resources.GetObject("m_Edit.Visible")));
		m_Edit.Click += new EventHandler(programEdit_Click);
		
		#endregion
		
		#region m_Retrieve
		
		m_Retrieve.AccessibleDescription = resources.GetString("m_Retrieve.AccessibleDescription");
		m_Retrieve.AccessibleName = resources.GetString("m_Retrieve.AccessibleName");
		m_Retrieve.Anchor = ((AnchorStyles) (resources.GetObject("m_Retrieve.Anchor")));
		m_Retrieve.BackgroundImage = ((Image) (resources.GetObject("m_Retrieve.BackgroundImage")));
		m_Retrieve.Dock = ((DockStyle) (resources.GetObject("m_Retrieve.Dock")));
		m_Retrieve.Enabled = ((bool) (resources.GetObject("m_Retrieve.Enabled")));
		m_Retrieve.FlatStyle = ((FlatStyle) (resources.GetObject("m_Retrieve.FlatStyle")));
		m_Retrieve.Font = ((Font) (resources.GetObject("m_Retrieve.Font")));
		m_Retrieve.Image = ((Image) (resources.GetObject("m_Retrieve.Image")));
		m_Retrieve.ImageAlign = ((ContentAlignment) (resources.GetObject("m_Retrieve.ImageAlign")));
		m_Retrieve.ImageIndex = ((int) (resources.GetObject("m_Retrieve.ImageIndex")));
		m_Retrieve.ImeMode = ((ImeMode) (resources.GetObject("m_Retrieve.ImeMode")));
		m_Retrieve.Location = ((Point) (resources.GetObject("m_Retrieve.Location")));
		m_Retrieve.Name = "m_Retrieve";
		m_Retrieve.RightToLeft = ((RightToLeft) (resources.GetObject("m_Retrieve.RightToLeft")));
		m_Retrieve.Size = ((Size) (resources.GetObject("m_Retrieve.Size")));
		m_Retrieve.TabIndex = ((int) (resources.GetObject("m_Retrieve.TabIndex")));
		m_Retrieve.Text = resources.GetString("m_Retrieve.Text");
		m_Retrieve.TextAlign = ((ContentAlignment) (resources.GetObject("m_Retrieve.TextAlign")));
		m_Retrieve.Visible = ((bool) (resources.GetObject("m_Retrieve.Visible")));
		m_Retrieve.Click += new EventHandler(retrieve_Click);

		#endregion
	
		#region m_Clear
		
		m_Clear.AccessibleDescription = resources.GetString("m_Clear.AccessibleDescription");
		m_Clear.AccessibleName = resources.GetString("m_Clear.AccessibleName");
		m_Clear.Anchor = ((AnchorStyles) (resources.GetObject("m_Clear.Anchor")));
		m_Clear.BackgroundImage = ((Image) (resources.GetObject("m_Clear.BackgroundImage")));
		m_Clear.Dock = ((DockStyle) (resources.GetObject("m_Clear.Dock")));
		m_Clear.Enabled = ((bool) (resources.GetObject("m_Clear.Enabled")));
		m_Clear.FlatStyle = ((FlatStyle) (resources.GetObject("m_Clear.FlatStyle")));
		m_Clear.Font = ((Font) (resources.GetObject("m_Clear.Font")));
		m_Clear.Image = ((Image) (resources.GetObject("m_Clear.Image")));
		m_Clear.ImageAlign = ((ContentAlignment) (resources.GetObject("m_Clear.ImageAlign")));
		m_Clear.ImageIndex = ((int) (resources.GetObject("m_Clear.ImageIndex")));
		m_Clear.ImeMode = ((ImeMode) (resources.GetObject("m_Clear.ImeMode")));
		m_Clear.Location = ((Point) (resources.GetObject("m_Clear.Location")));
		m_Clear.Name = "m_Clear";
		m_Clear.RightToLeft = ((RightToLeft) (resources.GetObject("m_Clear.RightToLeft")));
		m_Clear.Size = ((Size) (resources.GetObject("m_Clear.Size")));
		m_Clear.TabIndex = ((int) (resources.GetObject("m_Clear.TabIndex")));
		m_Clear.Text = resources.GetString("m_Clear.Text");
		m_Clear.TextAlign = ((ContentAlignment) (resources.GetObject("m_Clear.TextAlign")));
		m_Clear.Visible = ((bool) (resources.GetObject("m_Clear.Visible")));
		m_Clear.Click += new EventHandler(clear_Click);
		
		#endregion
		
		#region m_Remove
		
		m_Remove.AccessibleDescription = resources.GetString("m_Remove.AccessibleDescription");
		m_Remove.AccessibleName = resources.GetString("m_Remove.AccessibleName");
		m_Remove.Anchor = ((AnchorStyles) (resources.GetObject("m_Remove.Anchor")));
		m_Remove.BackgroundImage = ((Image) (resources.GetObject("m_Remove.BackgroundImage")));
		m_Remove.Dock = ((DockStyle) (resources.GetObject("m_Remove.Dock")));
		m_Remove.Enabled = ((bool) (resources.GetObject("m_Remove.Enabled")));
		m_Remove.FlatStyle = ((FlatStyle) (resources.GetObject("m_Remove.FlatStyle")));
		m_Remove.Font = ((Font) (resources.GetObject("m_Remove.Font")));
		m_Remove.Image = ((Image) (resources.GetObject("m_Remove.Image")));
		m_Remove.ImageAlign = ((ContentAlignment) (resources.GetObject("m_Remove.ImageAlign")));
		m_Remove.ImageIndex = ((int) (resources.GetObject("m_Remove.ImageIndex")));
		m_Remove.ImeMode = ((ImeMode) (resources.GetObject("m_Remove.ImeMode")));
		m_Remove.Location = ((Point) (resources.GetObject("m_Remove.Location")));
		m_Remove.Name = "m_Remove";
		m_Remove.RightToLeft = ((RightToLeft) (resources.GetObject("m_Remove.RightToLeft")));
		m_Remove.Size = ((Size) (resources.GetObject("m_Remove.Size")));
		m_Remove.TabIndex = ((int) (resources.GetObject("m_Remove.TabIndex")));
		m_Remove.Text = resources.GetString("m_Remove.Text");
		m_Remove.TextAlign = ((ContentAlignment) (resources.GetObject("m_Remove.TextAlign")));
		m_Remove.Visible = ((bool) (resources.GetObject("m_Remove.Visible")));
		m_Remove.Click += new EventHandler(remove_Click);
		
		#endregion
		
		#region m_Add
		
		m_Add.AccessibleDescription = resources.GetString("m_Add.AccessibleDescription");
		m_Add.AccessibleName = resources.GetString("m_Add.AccessibleName");
		m_Add.Anchor = ((AnchorStyles) (resources.GetObject("m_Add.Anchor")));
		m_Add.BackgroundImage = ((Image) (resources.GetObject("m_Add.BackgroundImage")));
		m_Add.Dock = ((DockStyle) (resources.GetObject("m_Add.Dock")));
		m_Add.Enabled = ((bool) (resources.GetObject("m_Add.Enabled")));
		m_Add.FlatStyle = ((FlatStyle) (resources.GetObject("m_Add.FlatStyle")));
		m_Add.Font = ((Font) (resources.GetObject("m_Add.Font")));
		m_Add.Image = ((Image) (resources.GetObject("m_Add.Image")));
		m_Add.ImageAlign = ((ContentAlignment) (resources.GetObject("m_Add.ImageAlign")));
		m_Add.ImageIndex = ((int) (resources.GetObject("m_Add.ImageIndex")));
		m_Add.ImeMode = ((ImeMode) (resources.GetObject("m_Add.ImeMode")));
		m_Add.Location = ((Point) (resources.GetObject("m_Add.Location")));
		m_Add.Name = "m_Add";
		m_Add.RightToLeft = ((RightToLeft) (resources.GetObject("m_Add.RightToLeft")));
		m_Add.Size = ((Size) (resources.GetObject("m_Add.Size")));
		m_Add.TabIndex = ((int) (resources.GetObject("m_Add.TabIndex")));
		m_Add.Text = resources.GetString("m_Add.Text");
		m_Add.TextAlign = ((ContentAlignment) (resources.GetObject("m_Add.TextAlign")));
		m_Add.Visible = ((bool) (resources.GetObject("m_Add.Visible")));
		m_Add.Click += new EventHandler(add_Click);
		
		#endregion
		
		#region m_Grid
		
		m_Grid.AccessibleDescription = resources.GetString("m_Grid.AccessibleDescription");
		m_Grid.AccessibleName = resources.GetString("m_Grid.AccessibleName");
		m_Grid.Anchor = ((AnchorStyles) (resources.GetObject("m_Grid.Anchor")));
		m_Grid.AutoScroll = ((bool) (resources.GetObject("m_Grid.AutoScroll")));
		m_Grid.AutoScrollMargin = ((Size) (resources.GetObject("m_Grid.AutoScrollMargin")));
		m_Grid.AutoScrollMinSize = ((Size) (resources.GetObject("m_Grid.AutoScrollMinSize")));
		m_Grid.BackColor = SystemColors.Window;
		m_Grid.BackgroundImage = ((Image) (resources.GetObject("m_Grid.BackgroundImage")));
		m_Grid.Border3DStyle = Border3DStyle.Sunken;
		m_Grid.CanFilter = true;
		m_Grid.CanGroup = true;
		m_Grid.CanMoveColumns = true;
		m_Grid.CanSort = true;
		m_Grid.Dock = ((DockStyle) (resources.GetObject("m_Grid.Dock")));
		m_Grid.Enabled = ((bool) (resources.GetObject("m_Grid.Enabled")));
		m_Grid.Font = ((Font) (resources.GetObject("m_Grid.Font")));
		m_Grid.HighlightColor = Color.Red;
		m_Grid.HighlightSelectedCell = false;
		m_Grid.HighlightSelectedRow = true;
		m_Grid.ImeMode = ((ImeMode) (resources.GetObject("m_Grid.ImeMode")));
		m_Grid.Location = ((Point) (resources.GetObject("m_Grid.Location")));
		m_Grid.Name = "m_Grid";
		m_Grid.NoDataImage = ((Image) (resources.GetObject("m_Grid.NoDataImage")));
		m_Grid.NoDataMessage = "No backup files selected.";
		m_Grid.NoDataMessageColor = SystemColors.ControlText;
		m_Grid.NoDataMessageColorDisabled = SystemColors.ControlDark;
		m_Grid.RenderDisabledNoDataImage = true;
		m_Grid.RightToLeft = ((RightToLeft) (resources.GetObject("m_Grid.RightToLeft")));
		m_Grid.SelectedActualRow = -1;
		m_Grid.ShowCheckboxes = true;
		m_Grid.ShowGroupingBar = false;
		m_Grid.ShowHorizontalLines = true;
		m_Grid.Size = ((Size) (resources.GetObject("m_Grid.Size")));
		m_Grid.TabIndex = ((int) (resources.GetObject("m_Grid.TabIndex")));
		m_Grid.Visible = ((bool) (resources.GetObject("m_Grid.Visible")));
		m_Grid.ButtonClick += new CellDelegate(programGrid_ButtonClick);
		m_Grid.SetCellCheck += new SetCellCheckDelegate(grid_SetCellCheck);
		m_Grid.GetData += new GetDataDelegate(grid_GetData);
		m_Grid.RowChange += new RowEventDelegate(grid_RowChange);
		m_Grid.GetCell += new GetCellDelegate(grid_GetCell);
		m_Grid.GetCellCheck += new GetCellCheckDelegate(grid_GetCellCheck);
		m_Grid.MouseUp += new MouseEventHandler(programGrid_MouseUp);
		m_Grid.RowDoubleClick += new RowEventDelegate(grid_RowDoubleClick);
		
		#endregion
		
		#region m_AddFileDialog
		
		m_AddFileDialog.Filter = resources.GetString("m_AddFileDialog.Filter");
		m_AddFileDialog.Multiselect = true;
		m_AddFileDialog.Title = resources.GetString("m_AddFileDialog.Title");
		
		#endregion
		
		#region m_ChangeFileDialog
		
		m_ChangeFileDialog.Filter = resources.GetString("m_ChangeFileDialog.Filter");
		m_ChangeFileDialog.Title = resources.GetString("m_ChangeFileDialog.Title");
		
		#endregion
		
		#region m_Message
		
		m_Message.AccessibleDescription = resources.GetString("m_Message.AccessibleDescription");
		m_Message.AccessibleName = resources.GetString("m_Message.AccessibleName");
		m_Message.Anchor = ((AnchorStyles) (resources.GetObject("m_Message.Anchor")));
		m_Message.AutoSize = ((bool) (resources.GetObject("m_Message.AutoSize")));
		m_Message.Dock = ((DockStyle) (resources.GetObject("m_Message.Dock")));
		m_Message.Enabled = ((bool) (resources.GetObject("m_Message.Enabled")));
		m_Message.Font = ((Font) (resources.GetObject("m_Message.Font")));
		m_Message.Image = ((Image) (resources.GetObject("m_Message.Image")));
		m_Message.ImageAlign = ((ContentAlignment) (resources.GetObject("m_Message.ImageAlign")));
		m_Message.ImageIndex = ((int) (resources.GetObject("m_Message.ImageIndex")));
		m_Message.ImeMode = ((ImeMode) (resources.GetObject("m_Message.ImeMode")));
		m_Message.Location = ((Point) (resources.GetObject("m_Message.Location")));
		m_Message.Name = "m_Message";
		m_Message.RightToLeft = ((RightToLeft) (resources.GetObject("m_Message.RightToLeft")));
		m_Message.Size = ((Size) (resources.GetObject("m_Message.Size")));
		m_Message.TabIndex = ((int) (resources.GetObject("m_Message.TabIndex")));
		m_Message.Text = resources.GetString("m_Message.Text");
		m_Message.TextAlign = ((ContentAlignment) (resources.GetObject("m_Message.TextAlign")));
		m_Message.Visible = ((bool) (resources.GetObject("m_Message.Visible")));
		
		#endregion
		
		#region m_Timer
		
		m_Timer.Interval = 250;
		m_Timer.SynchronizingObject = this;
		m_Timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
		
		#endregion
		
		#region picImage
		
		picImage.AccessibleDescription = resources.GetString("picImage.AccessibleDescription");
		picImage.AccessibleName = resources.GetString("picImage.AccessibleName");
		picImage.Anchor = ((AnchorStyles) (resources.GetObject("picImage.Anchor")));
		picImage.BackgroundImage = ((Image) (resources.GetObject("picImage.BackgroundImage")));
		picImage.Dock = ((DockStyle) (resources.GetObject("picImage.Dock")));
		picImage.Enabled = ((bool) (resources.GetObject("picImage.Enabled")));
		picImage.Font = ((Font) (resources.GetObject("picImage.Font")));
		picImage.Image = ((Image) (resources.GetObject("picImage.Image")));
		picImage.ImeMode = ((ImeMode) (resources.GetObject("picImage.ImeMode")));
		picImage.Location = ((Point) (resources.GetObject("picImage.Location")));
		picImage.Name = "picImage";
		picImage.RightToLeft = ((RightToLeft) (resources.GetObject("picImage.RightToLeft")));
		picImage.Size = ((Size) (resources.GetObject("picImage.Size")));
		picImage.SizeMode = ((PictureBoxSizeMode) (resources.GetObject("picImage.SizeMode")));
		picImage.TabIndex = ((int) (resources.GetObject("picImage.TabIndex")));
		picImage.TabStop = false;
		picImage.Text = resources.GetString("picImage.Text");
		picImage.Visible = ((bool) (resources.GetObject("picImage.Visible")));
		
		#endregion
		
		#region m_ContextMenu
		
		m_ContextMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {new LinkPersistInfo(m_SelectAllMenuItem), new LinkPersistInfo(m_ClearSelectionMenuItem)});
		m_ContextMenu.Manager = barManager1;
		m_ContextMenu.Name = "m_ContextMenu";
		
		#endregion
		
		#region m_SelectAllMenuItem
		
		m_SelectAllMenuItem.Caption = resources.GetString("m_SelectAllMenuItem.Caption");
		m_SelectAllMenuItem.Description = resources.GetString("m_SelectAllMenuItem.Description");
		m_SelectAllMenuItem.Glyph = (Image) resources.GetObject("m_SelectAllMenuItem.Glyph");
		m_SelectAllMenuItem.Hint = resources.GetString("m_SelectAllMenuItem.Hint");
		m_SelectAllMenuItem.Id = 0;
		m_SelectAllMenuItem.Name = "m_SelectAllMenuItem";
		m_SelectAllMenuItem.ItemClick += new ItemClickEventHandler(selectAllMenuItem_ItemClick);
		
		#endregion
		
		#region m_ClearSelectionMenuItem
		
		m_ClearSelectionMenuItem.Caption = resources.GetString("m_ClearSelectionMenuItem.Caption");
		m_ClearSelectionMenuItem.Description = resources.GetString("m_ClearSelectionMenuItem.Description");
		m_ClearSelectionMenuItem.Glyph = (Image) resources.GetObject("m_ClearSelectionMenuItem.Glyph");
		m_ClearSelectionMenuItem.Hint = resources.GetString("m_ClearSelectionMenuItem.Hint");
		m_ClearSelectionMenuItem.Id = 1;
		m_ClearSelectionMenuItem.Name = "m_ClearSelectionMenuItem";
		m_ClearSelectionMenuItem.ItemClick += new ItemClickEventHandler(clearSelectionMenuItem_ItemClick);
		
		#endregion
		
		#region barManager1
		
		barManager1.AllowCustomization = false;
		barManager1.Controller = barAndDockingController1;
		barManager1.DockingEnabled = false;
		barManager1.Form = this;
		barManager1.Items.AddRange(new BarItem[] {m_SelectAllMenuItem, m_ClearSelectionMenuItem});
		barManager1.MaxItemId = 2;
		
		#endregion

		#region barAndDockingController1
		barAndDockingController1.PaintStyleName = "WindowsXP";
		#endregion
	   
		// Control Properties Population
		AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		AccessibleName = resources.GetString("$this.AccessibleName");
		AutoScroll = ((bool) (resources.GetObject("$this.AutoScroll")));
		AutoScrollMargin = ((Size) (resources.GetObject("$this.AutoScrollMargin")));
		AutoScrollMinSize = ((Size) (resources.GetObject("$this.AutoScrollMinSize")));
		BackgroundImage = ((Image) (resources.GetObject("$this.BackgroundImage")));
		Controls.Add(picImage);
		Controls.Add(m_Message);
		Controls.Add(m_Grid);
		Controls.Add(m_ButtonPanel);
		Enabled = ((bool) (resources.GetObject("$this.Enabled")));
		Font = ((Font) (resources.GetObject("$this.Font")));
		ImeMode = ((ImeMode) (resources.GetObject("$this.ImeMode")));
		Location = ((Point) (resources.GetObject("$this.Location")));
		Name = "BackupFileChooser";
		RightToLeft = ((RightToLeft) (resources.GetObject("$this.RightToLeft")));
		Size = ((Size) (resources.GetObject("$this.Size")));
		EnabledChanged += new EventHandler(BackupFileChooser_EnabledChanged);
		m_ButtonPanel.ResumeLayout(false);
		((ISupportInitialize) (m_Timer)).EndInit();
		((ISupportInitialize) (m_ContextMenu)).EndInit();
		((ISupportInitialize) (barManager1)).EndInit();
		((ISupportInitialize) (barAndDockingController1)).EndInit();
		ResumeLayout(false);
	}
	
    #endregion

    #region Events

    protected void OnSelectionChanged()
	{
		if (m_SelectionChanged != null) 
		{
			m_SelectionChanged(this, EventArgs.Empty);
		}
	}
	
	protected void OnFilesChanged()
	{
		if (m_FilesChanged != null) 
		{
			m_FilesChanged(this, EventArgs.Empty);
		}
	}

	private void programGrid_ButtonClick(object sender, CellEventArgs e)
	{
		ChangeBackup(e.Row);
	}

    private void grid_RowChange(object sender, RowEventArgs e)
    {
	    _ChangeState();
    }

    private void grid_RowDoubleClick(object sender, RowEventArgs e)
    {
	    ChangeBackup(e.Row);
    }

    /// <summary>
    /// Out-of-range rows are ignored, so grid checks past the end of the list change nothing and
    /// raise no event.
    /// </summary>
    private void grid_SetCellCheck(object sender, CellCheckEventArgs e)
	{
		int row = e.Row;
		
		if (row < 0 || row > m_Backups.Count - 1)
		{
			return;
		}
		
		m_Backups[row].IsSelected = e.Value;
		
		OnSelectionChanged();
	}

	/// <summary>
	/// The whole BackupFile is returned as the cell value, and the grid decides how to show it.
	/// </summary>
	private void grid_GetCell(object sender, GetCellEventArgs e)
	{
		if (m_Backups.Count > e.Row)
		{
			e.Value = m_Backups[e.Row];
		}
	}

	/// <summary>
	/// Rows outside the list report unchecked rather than throwing.
	/// </summary>
	private void grid_GetCellCheck(object sender, CellCheckEventArgs e)
	{
		int row = e.Row;

		e.Value = (row >= 0) && (row <= m_Backups.Count - 1) && m_Backups[row].IsSelected;
	}

	/// <summary>
	/// One region starting at row 0 and covering every file, so with 3 files the grid asks for rows
	/// 0 to 2.
	/// </summary>
	private void grid_GetData(object sender, GetDataEventArgs e)
	{
		GridRegions regions = new GridRegions();
		regions.Add(new GridRegion(0x0, m_Backups.Count));
		e.GridRegions = regions;
	}

	/// <summary>
	/// Invalid dialog state is reported as a warning instead of propagating.
	/// </summary>
	private void add_Click(object sender, EventArgs e)
	{
		try
		{
			if (m_AddFileDialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
		}
		catch (InvalidOperationException ex)
		{
			MessageBox.Show(this, ex.Message, Messages.GetString("CAPTION_BACKUPFILES"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			
			return;
		}

		string[] filenames = m_AddFileDialog.FileNames;
		
		if (filenames == null || filenames.Length == 0)
		{
			return;
		}
		
		// Only files not already present are collected, and only these are passed to the examiner,
		// so adding a file twice does not examine it again.
		IList backups = new ArrayList();
		BackupFile backup;
		
		foreach (string filename in filenames)
		{
			backup = new BackupFile(filename);
			
			if (!m_Backups.Contains(backup))
			{
				backups.Add(backup);
				m_Backups.Add(backup);
			}
		}
		
		OnFilesChanged();
		
		_ChangeState();
		
		// Selects the last row, the newest addition, or -1 if the list is still empty.
		m_Grid.SelectedActualRow = m_Backups.Count - 1;

		m_Grid.Invalidate();

		m_Examiner.Examine(backups);
		
		OnSelectionChanged();
	}

	private void remove_Click(object sender, EventArgs e)
	{
		int row = m_Grid.SelectedActualRow;
		
		if (row < 0 || row > m_Backups.Count - 1)
		{
			return;
		}
		
		m_Backups.RemoveAt(row);

		OnFilesChanged();
		
		_ChangeState();
		
		// Keeps the selection near the removed row: removing row 3 selects row 2, removing row 0
		// with files left selects the new row 0, and removing the last remaining file gives -1.
		m_Grid.SelectedActualRow = (row == 0 && m_Backups.Count > 0) ? 0 : row - 1;

		m_Grid.Invalidate();
		
		OnSelectionChanged();
	}

	private void clear_Click(object sender, EventArgs e)
	{
		if (m_Backups == null || m_Backups.Count == 0)
		{
			return;
		}
		
		m_Backups.Clear();
		
		OnFilesChanged();
		
		_ChangeState();

		m_Grid.SelectedActualRow = -1;

		m_Grid.Invalidate();
		
		OnSelectionChanged();
	}

	/// <summary>
	/// Renames one entry through the editor and may then apply the same filename change to every
	/// other entry whose name starts with the replaced portion; the finally block repaints and
	/// updates state on every exit, early returns included.
	/// </summary>
	private void programEdit_Click(object sender, EventArgs e)
	{
		int row = m_Grid.SelectedActualRow;
		
		if (row < 0 || row > m_Backups.Count - 1)
		{
			return;
		}
		
		BackupFile oldBackup = m_Backups[row];
		
		BackupFile newBackup;

		try
		{
			using (BackupFileEditor modifier = new BackupFileEditor())
			{
				modifier.Filename = oldBackup.Filename;
				
				modifier.ShowDialog(this);

				if (modifier.DialogResult != DialogResult.OK)
					return;
				
				if (oldBackup.Filename == modifier.Filename)
				{
					return;
				}
				
				string filename = modifier.Filename;
				
				// The portions are read from the old file before it is replaced; null means no
				// shared change that other files could follow.
				string[] portions = oldBackup.GetSubstitutedPortions(filename);
				
				newBackup = new BackupFile(filename);
				
				// A name already in the list is rejected and the row keeps the old file.
				if (m_Backups.Contains(newBackup))
				{
					MessageBox.Show(this, String.Format(Messages.GetString("MSG_BACKUPALREADYEXISTS"), newBackup.Filename), Messages.GetString("CAPTION_BACKUPFILES"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				m_Backups[row] = newBackup;
				
				m_Examiner.Examine(newBackup);
				
				if (portions == null)
				{
					return;
				}
				
				BackupFiles matchingBackups = m_Backups.GetAllFilesStartingWith(portions[0]);
				
				int matchingCount = matchingBackups.Count;
				
				if (matchingCount == 0)
				{
					return;
				}
				
				if (MessageBox.Show(this, string.Format(Messages.GetString(matchingCount > 1 ? "MSG_MATCHINGBACKUPS" : "MSG_MATCHINGBACKUP"), matchingCount, portions[0], portions[1]), Messages.GetString("CAPTION_BACKUPFILES"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				{
					OnSelectionChanged();
					
					return;
				}
				
				// The row is looked up again on each pass because RemoveAt shifts later rows; a
				// renamed file that would duplicate an existing entry is removed instead of
				// replaced.
				for (int i = 0; i < matchingCount; i++)
				{
					oldBackup = matchingBackups[i];
					
					row = m_Backups.IndexOf(oldBackup);
					
					if (row >= 0)
					{
						newBackup = new BackupFile(oldBackup.GetSubstitutedFilename(portions[0], portions[1]));
						
						if (!m_Backups.Contains(newBackup))
						{
							m_Backups[row] = newBackup;
							
							m_Examiner.Examine(newBackup);
						}
						else
						{
							m_Backups.RemoveAt(row);
						}
					}
				}
				
				OnSelectionChanged();
			}
		}
		finally
		{
			m_Grid.Invalidate();
			_ChangeState();
		}
	}

	/// <summary>
	/// The flag makes _ProcessLogFiles show its message when nothing is found, and it is reset even
	/// if retrieval throws.
	/// </summary>
	private void retrieve_Click(object sender, EventArgs e)
	{
		m_IsRetrieving = true;
		
		try
		{
			StartRetrieval(false);
		}
		catch (SqlException ex)
		{
			// A null connection shows the unknown text in place of server and database names.
			MessageBox.Show(this, String.Format(Messages.GetString("ERR_DBCONNECTING"), (m_Connection == null) ? Messages.GetString("COLUMNVALUE_UNKNOWN") : m_Connection.ServerName, (m_Connection == null) ? Messages.GetString("COLUMNVALUE_UNKNOWN") : m_Connection.DatabaseName, ex.Message), Messages.GetString("CAPTION_DATABASEERROR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		finally
		{
			m_IsRetrieving = false;
		}
	}

	private void programGrid_MouseUp(object sender, MouseEventArgs e)
	{
		if ((e.Button & MouseButtons.Right) != 0)
		{
			m_ContextMenu.ShowPopup(Control.MousePosition);
		}
	}
	
	private void selectAllMenuItem_ItemClick(object sender, ItemClickEventArgs e)
	{
		_SelectAll();
	}
	
	private void clearSelectionMenuItem_ItemClick(object sender, ItemClickEventArgs e)
	{
		_SelectNone();
	}

    private void examiner_BackupAdded(object sender, BackupFileEventArgs e)
    {
        // Moves the call onto the UI thread, because _ChangeState throws on any other thread.
        if (InvokeRequired)
        {
            BackupFileEventHandler handler = new BackupFileEventHandler(examiner_BackupAdded);
            
            BeginInvoke(handler, new object[] { sender, e});
            
            return;
        }
        
        // Starting the timer switches the status area to the examining message and animation.
        if(!m_Timer.Enabled)
        {
            m_Timer.Start();
        }
        
        _ChangeState();
    }

    /// <summary>
    /// Runs after every processed or failed file; it keeps the user's selected row across the
    /// refresh, then stops the timer and refreshes again once no files are pending, so the status
    /// area leaves the examining state.
    /// </summary>
    private void examiner_BackupRemoved()
    {
        if (InvokeRequired)
        {
            BeginInvoke(new RefreshDelegate(examiner_BackupRemoved), new object[]{});
            
            return;
        }

        int row = m_Grid.SelectedActualRow;
        
        _ChangeState();
        
        m_Grid.SelectedActualRow = row;
        m_Grid.Invalidate();
        
		if(m_Examiner.Pending > 0)
		{
		    return;
		}
		
		m_Timer.Stop();
		_ChangeState();
    }

    private void examiner_BackupProcessed(object sender, BackupFileEventArgs e)
    {
        if (InvokeRequired)
        {
            BackupFileEventHandler handler = new BackupFileEventHandler(examiner_BackupProcessed);
            
            BeginInvoke(handler, new object[] { sender, e});
            
            return;
        }

        BackupFile backup = e.File;
        
        try
        {
            // The examiner may report a file that was added more than once, and entries are
            // removed until one remains.
            if (m_Backups.GetOccurrenceCount(backup) > 1)
            {
                while (m_Backups.GetOccurrenceCount(backup) > 1)
                {
                    m_Backups.Remove(backup);
                }
                
                try
                {
                    // After removals the remaining entry can be a different object from e.File, so
                    // it is fetched again before it is auto-selected.
                    backup = m_Backups[m_Backups.IndexOf(backup)];
                
                    if (backup.IsValidBackup && backup.CanAutoSelect)
                    {
                        backup.IsSelected = true;
                    }
                }
                catch (BackupFileException)
                {
                }

                OnFilesChanged();
            }
            else
            {
                if (backup.IsValidBackup && backup.CanAutoSelect)
                {
                    backup.IsSelected = true;
                }
            }
        }
        catch (BackupFileException)
        {
        }

        examiner_BackupRemoved();

        OnSelectionChanged();

        _ChangeState();
    }
    
    private void examiner_BackupProcessingFailed(object sender, BackupFileEventArgs e)
    {
        if (InvokeRequired)
        {
            BackupFileEventHandler handler = new BackupFileEventHandler(examiner_BackupProcessingFailed);
            
            BeginInvoke(handler, new object[]{sender, e});
            
            return;
        }
        
        examiner_BackupRemoved();

        OnSelectionChanged();
    }

    private void Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        _ChangeState();
    }
    
    private void BackupFileChooser_EnabledChanged(object sender, EventArgs e)
    {
        _ChangeState();
    }

	#endregion

	#region Private Methods

	/// <summary>
	/// Must run on the UI thread; it throws ThreadStateException otherwise, which is why the
	/// examiner handlers marshal first.
	/// </summary>
	private void _ChangeState()
	{
	    if (this.InvokeRequired)
	    {
	        throw new ThreadStateException();
	    }
	    
		bool enabled = Enabled;
		
		m_Grid.Enabled = enabled;
		
		m_Add.Visible = enabled;

		m_FakeAdd.Visible = !enabled;
		
		// Remove and Edit need at least one file and a selected row, Clear needs only one file,
		// and Retrieve needs a connection.
		if (enabled && m_Backups != null && m_Backups.Count > 0 && m_Grid.SelectedActualRow >= 0)
		{
			m_Remove.Visible = true;

			m_FakeRemove.Visible = false;
		}
		else
		{
			m_Remove.Visible = false;

			m_FakeRemove.Visible = true;
		}
		
		if (enabled && m_Backups != null && m_Backups.Count > 0)
		{
			m_Clear.Visible = true;

			m_FakeClear.Visible = false;
		}
		else
		{
			m_Clear.Visible = false;

			m_FakeClear.Visible = true;
		}

		if (enabled && m_Backups != null && m_Backups.Count > 0 && m_Grid.SelectedActualRow >= 0)
		{
			m_Edit.Visible = true;

			m_FakeEdit.Visible = false;
		}
		else
		{
			m_Edit.Visible = false;

			m_FakeEdit.Visible = true;
		}

		if (enabled && m_Connection != null)
		{
			m_Retrieve.Visible = true;
			
			m_FakeRetrieve.Visible = false;
		}
		else
		{
			m_Retrieve.Visible = false;
			
			m_FakeRetrieve.Visible = true;
		}

		// With no files, 0 selected is not less than 0 files, so Select All is disabled; Clear
		// Selection needs at least one checked file.
		m_SelectAllMenuItem.Enabled = enabled && m_Backups != null && _CountSelected() < m_Backups.Count;
		
		m_ClearSelectionMenuItem.Enabled = enabled && m_Backups != null && _CountSelected() > 0;
		
		m_Grid.CustomInvalidate();
		
		if (m_Timer.Enabled)
		{
			// Ticks count 100 ns units, so this picks frame 0 or 1 by whether the number of
			// 2500-tick spans is even or odd.
			long frame = (DateTime.Now.Ticks / 2500) % 2;
			
			picImage.Image = m_Frames[frame];
			
			m_Message.Text = Messages.GetString("MSG_EXAMININGBACKUPS");
		}
		else
		{
			// Once examining is over, a warning shows if the list reports a retrieved file whose
			// database could not be resolved; otherwise the status area is cleared.
			if (m_Backups.HasUnresolvedDatabaseRetrieved)
			{
				picImage.Image = Messages.GetImages()["ZalriLio.LogRescue.UI.images.warning_16.png"];
				
				m_Message.Text = Messages.GetString("WARN_UNRESOLVEDDBRETRIEVED");
			}
			else
			{
				picImage.Image = null;
				
				m_Message.Text = null;
			}
		}
		
		Invalidate();
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// With confirm set, the list is emptied first so the retrieval replaces it instead of adding
	/// to it.
	/// </summary>
	public void StartRetrieval(bool confirm)
	{
		if (confirm)
		{
			m_Backups.Clear();

			OnFilesChanged();
		}
		
		ProgressDialog progressDialog = new ProgressDialog(true);
		
		// The dialog runs _RetrieveLogFiles and passes a CancelToken so its cancel button sets
		// m_Cancel.
		ProgressDialogStart start = new ProgressDialogStart(_RetrieveLogFiles);
		
		progressDialog.CancelAllowed = true;
		progressDialog.IsIndeterminate = true;

		progressDialog.StartedText = string.Format(Messages.GetString("MSG_RETRIEVINGBACKUPS"), (m_Connection == null) ? Messages.GetString("COLUMNVALUE_UNKNOWN") : m_Connection.ServerName, (m_Connection == null) ? Messages.GetString("COLUMNVALUE_UNKNOWN") : m_Connection.DatabaseName);
		
		progressDialog.AbortedText = Messages.GetString("MSG_BACKUPRETRIEVALABORTED");
		progressDialog.CanceledText = Messages.GetString("MSG_BACKUPRETRIEVALCANCELLED");
		progressDialog.CancellingText = Messages.GetString("MSG_CANCELLINGBACKUPRETRIEVAL");
		
		progressDialog.Image = Messages.GetImages()["ZalriLio.LogRescue.UI.images.logo48.png"];
		
		progressDialog.Icon = Messages.GetIcon();
		
		// Both are reset so a cancel from an earlier run does not stop this one and old results
		// are not processed again.
		m_Cancel = false;
		m_LogFiles = null;
		
		try
		{
			progressDialog.Run(new CancelToken(this), start);
		}
		finally
		{
			progressDialog.Dispose();
		}
		
		// This uses m_LogFiles as left by _RetrieveLogFiles. After a cancel or a null connection
		// it is null.
		_ProcessLogFiles(m_Connection, m_LogFiles);
	}

	private void _RetrieveLogFiles()
	{
		ConnectionProperties connection;
		
		lock (_ConnectionLock)
		{
			if (m_Connection == null)
			{
				return;
			}
			
			// A local copy is used so a SetConnection call during retrieval cannot change the
			// connection halfway through.
			connection = m_Connection;
		}
		
		Database database = new Database();

		database.Register(connection);
				
		// Cancellation is only checked between these steps, so a cancel during Register or
		// LogFiles takes effect after that call returns.
		if (m_Cancel)
		{
			throw new OperationCancelledException();
		}
		
		m_LogFiles = database.LogFiles;

		if (m_Cancel)
		{
			throw new OperationCancelledException();
		}	
	}
	
	private void _ProcessLogFiles(ConnectionProperties connection, LogFiles results)
	{
		// If the retrieval returns nothing outside an interactive retrieve, the code falls
		// through. With zero or null results the loop below does nothing.
		if (results == null || results.Count == 0)
		{
			if (m_IsRetrieving) //Only display this box if retrieving
			{
				m_Grid.Invalidate();

				// Files already in the list are examined again even when nothing new was found.
				if (m_Backups.Count > 0)
				{
					m_Examiner.Examine(m_Backups);
				}

				MessageBox.Show(this, Messages.GetString("MSG_NOBACKUPS"), Messages.GetString("CAPTION_NOBACKUPS"), MessageBoxButtons.OK, MessageBoxIcon.Information);

				OnFilesChanged();

				return;
			}
		}

		LogFile logFile;
		BackupFile backup;

		IList backups = new ArrayList();
		// Collects only files not already listed, tagged with the connection they came from; null
		// entries are skipped.
		for (int i = 0, count = results == null ? 0 : results.Count; i < count; i++)
		{
			logFile = results[i];

			if (logFile != null)
			{
				backup = new BackupFile(logFile.FileName, connection);

				if (!m_Backups.Contains(backup))
					backups.Add(backup);
			}
		}
	
		// Existing entries are examined before new ones are added. For example, with {A} listed
		// and results {A, B}, A is examined, then B is added and examined.
		m_Examiner.Examine(m_Backups);
		
		for (int i = 0, count = backups.Count; i < count; i++)
		{
			m_Backups.Add(backups[i] as BackupFile);
		}

		OnFilesChanged();
		
		_ChangeState();

		m_Grid.SelectedActualRow = m_Backups.Count - 1;

		m_Grid.Invalidate();

		OnFilesChanged();

		m_Examiner.Examine(backups);
	}

	/// <summary>
	/// Opens the file dialog on the clicked or double-clicked row and, if a different file is
	/// chosen, replaces that row, keeps it selected and examines the new file.
	/// </summary>
	private void ChangeBackup(int row)
	{
		if (row < 0 || row > m_Backups.Count - 1)
		{
			return;
		}
		
		string filename = m_Backups[row].Filename;
		
		m_ChangeFileDialog.FileName = filename;
		
		if (m_ChangeFileDialog.ShowDialog(this) != DialogResult.OK)
		{
			return;
		}
		
		string newFilename = m_ChangeFileDialog.FileName;
		
		if (filename == newFilename)
		{
			return;
		}

		BackupFile newBackup = new BackupFile(newFilename);
			
		m_Backups[row] = newBackup;
		
		OnFilesChanged();
		
		_ChangeState();
		
		m_Grid.SelectedActualRow = row;

		m_Grid.Invalidate();

		m_Examiner.Examine(newBackup);
	}

	/// <summary>
	/// Sets every file's check to one value and counts how many actually changed, so
	/// SelectionChanged is raised only when at least one check changed.
	/// </summary>
	private void _SelectAllNone(bool check)
	{
		int _rows = 0;
		
		foreach (BackupFile backup in m_Backups)
		{
			if (check != backup.IsSelected)
			{
				backup.IsSelected = check;
				_rows++;
			}
		}

		m_Grid.Invalidate();

		_ChangeState();
		
		if (_rows > 0)
		{
			OnSelectionChanged();
		}
	}

	private int _CountSelected()
	{
		int count = 0;

		// Counts from the end of the list down to 0; a null list counts as zero.
		for (int i = m_Backups == null ? 0 : m_Backups.Count; i-- > 0; )
		{
			if (m_Backups[i].IsSelected)
			{
				count++;
			}
		}

		return count; 
	}

	private void _SelectAll()
	{
		_SelectAllNone(true);
	}

	private void _SelectNone()
	{
		_SelectAllNone(false);
	}

	#endregion

	#region CancelToken Class

	/// <summary>
	/// Passed to the progress dialog as its cancel hook; it only sets the owner's m_Cancel flag,
	/// and the Status property returns null and ignores any value set.
	/// </summary>
	private class CancelToken : ICancellable
	{
		public CancelToken(BackupFileChooser owner)
		{
			this._Owner = owner;
		}

		public void CancelOperation()
		{
			_Owner.m_Cancel = true;
		}
		
		public StatusEventHandler Status
		{
			get { return null; }
			
			set {}
		}
		
		private BackupFileChooser _Owner;
	}
	
	#endregion
	
	#region Delegates

	/// <summary>
	/// Signature used to marshal examiner_BackupRemoved, which takes no arguments, through
	/// BeginInvoke.
	/// </summary>
	private delegate void RefreshDelegate();

	#endregion
}
