/*
 * A dialog base form in which the user picks a data source and an output file location. Pressing
 * Create closes the form with OK, and OnClosing then runs the subclass's DoWork, keeping the
 * dialog open if that returns false. Subclasses can build a progress task that registers the
 * chosen source into m_Database, with registration options taken from the auto-detect,
 * case-sensitive and decrypt check boxes. GetSource fetches the source once and caches it in
 * m_DataSource, asking for a password when a SQL-login source has none. RunTasks runs the progress
 * dialog, and when the worker reports RetryOperationException it drops the cached database and
 * source and calls DoWork again.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.Utils;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.SaveDataSource
{
	using Options = ZalriLio.DalbeBex.Engine.Options;

	/// <summary>
	/// Subclasses supply the actual operation by overriding DoWork, and may override IsValid and
	/// DefaultFolderPath.
	/// </summary>
	public class SaveDataSourceBase : Form
	{
		/// <summary>
		/// Registration options used until the user changes them
		/// </summary>
		private static readonly Options DefaultRegistrationOptions = Options.Default;

		/// <summary>
		/// This is the datasource we'll export
		/// </summary>
		protected IDataSource m_DataSource;

		/// <summary>
		/// We need a database for the Operations
		/// </summary>
		protected Database m_Database;

		/// <summary>
		/// These options control how we register the database
		/// </summary>
		private Options m_RegistrationOptions;

		private IContainer components;
		private Label m_ExportType;
		private LineDivider m_ExportTypeLine;
		private LineDivider m_ExportPropertiesLine;
		protected SpecifyFileLocationControl m_SpecifyLocation;
		private Button m_CreateBtn;
		private Button m_CancelBtn;
		protected ExportDataSourceControl m_DataSourceControl;
		private Panel m_BottomLine;
		protected Panel m_BottomPanel;
		private CheckBox m_CaseSensitive;
		private CheckBox m_DecryptEncryptedObjects;
		/// <summary>
		/// Starts checked in the designer, so by default case sensitivity is taken from the source
		/// and m_CaseSensitive starts disabled.
		/// </summary>
		private CheckBox m_AutoDetectCaseSensitivity;

		public SaveDataSourceBase()
		{
			InitializeComponent();
			m_ExportType.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;

			// Default values
			m_DataSourceControl.SetDataSource(new LiveDatabaseSource());
			// DefaultFolderPath is virtual and read here, so an override runs before the derived
			// constructor body and must not depend on fields that body sets.
			m_SpecifyLocation.DirectoryName = DefaultFolderPath;

			m_RegistrationOptions = DefaultRegistrationOptions;

			m_CaseSensitive.Text = SaveDataSource.GetCaseSensitiveOption();
			// The check box mirrors the default flag, but RegisterDatabase rewrites the flag from
			// the check boxes before each registration.
			m_CaseSensitive.Checked = ((m_RegistrationOptions & Options.CaseSensitiveObjectDefinition) != Options.None);
			m_DecryptEncryptedObjects.Text = SaveDataSource.GetDecryptPost2k5Option();
			m_DecryptEncryptedObjects.Checked = ((m_RegistrationOptions & Options.DecryptPost2kEncryptedObjects) != Options.None);
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			// Masking with Keys.KeyCode drops modifier bits, so Shift+Enter or Ctrl+Enter is
			// handled the same way; returning true keeps the key from reaching the base handling.
			if ((keyData & Keys.KeyCode) == Keys.Return)
			{
				NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(this.Controls), AcceptButton);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#region Public properties - for operations that use SaveDataSourceBase
		/// <summary>
		/// Title/Header for the form
		/// </summary>
		public string ExportType
		{
			get { return m_ExportType.Text; }
			set { m_ExportType.Text = value; }
		}

		/// <summary>
		/// Text for separator above 'Export Type'
		/// </summary>
		public string ExportTypeLine
		{
			get { return m_ExportTypeLine.Caption; }
			set { m_ExportTypeLine.Caption = value; }
		}

		/// <summary>
		/// Text for separator above 'Export Properties'
		/// </summary>
		public string ExportPropertiesLine
		{
			get { return m_ExportPropertiesLine.Caption; }
			set { m_ExportPropertiesLine.Caption = value; }
		}

		/// <summary>
		/// Label for the filename: e.g., "Output file"
		/// </summary>
		public string FileNameLabel
		{
			get { return m_SpecifyLocation.FileNameLabel; }
			set { m_SpecifyLocation.FileNameLabel = value; }
		}

		/// <summary>
		/// Label for the path: e.g., "Export to"
		/// </summary>
		public string PathLabel
		{
			get { return m_SpecifyLocation.PathLabel; }
			set { m_SpecifyLocation.PathLabel = value; }
		}

		/// <summary>
		/// Width of all labels: e.g., "Output file", "Export to"
		/// </summary>
		public float LabelColumnWidth
		{
			get
			{
				return m_SpecifyLocation.LabelColumnWidth;
			}
			set
			{
				float previous = m_SpecifyLocation.LabelColumnWidth;
				// Read the old width before assigning the new one, because the check boxes move by
				// the difference so they stay in line with the label column; e.g. 0 to 100.7 gives
				// a shift of 100, since the cast truncates.
				int shift = (int)(value - previous);
				m_AutoDetectCaseSensitivity.Left += shift;
				m_CaseSensitive.Left += shift;
				m_DecryptEncryptedObjects.Left += shift;
				m_SpecifyLocation.LabelColumnWidth = value;
			}
		}

		/// <summary>
		/// Extension to use. Will automatically be added to the
		/// FileName property and displayed in the FileName control.
		/// 
		/// Can be multiple extensions, just separate them with a semi-colon
		/// </summary>
		public string FileExtension
		{
			get { return m_SpecifyLocation.Extension; }
			set { m_SpecifyLocation.Extension = value; }
		}

		/// <summary>
		/// Text on 'Create' button
		/// </summary>
		public string CreateButtonText
		{
			get { return m_CreateBtn.Text; }
			set { m_CreateBtn.Text = value; }
		}	
	
		/// <summary>
		/// Name of the filename to export to (without extension), or to create
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public string FileName
		{
			get
			{
				return m_SpecifyLocation.FileName;
			}
			set
			{
				m_SpecifyLocation.FileName = value;
			}
		}

		/// <summary>
		/// Full path of directory to export to, or to create
		/// If there is no directory name, the path is treated as just a filename
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public string DirectoryName
		{
			get
			{
				return m_SpecifyLocation.DirectoryName;
			}
			set
			{
				m_SpecifyLocation.DirectoryName = value;
			}
		}

		/// <summary>
		/// Full path and filename to export to or to create
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false)]
		public FileInfo FileInfo
		{
			get
			{
				return m_SpecifyLocation.FileInfo;
			}
		}
		#endregion

		/// <summary>
		/// Returns true only for a live source that uses SQL authentication, does not save its
		/// password and has an empty password. A null argument, which is what any non-live source
		/// becomes after the 'as' cast, gives false.
		/// </summary>
		private static bool RequirePasswords(LiveDatabaseSource dataSource)
		{
			if (dataSource == null)
			{
				return false;
			}

			if (dataSource.IntegratedSecurity)
			{
				return false;
			}

			if (dataSource.SavePassword)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(dataSource.Password))
			{
				return false;
			}

			return true;
		}

		private IDataSource GetSource()
		{
			// Once a source is cached, later calls return it without prompting again. If the user
			// cancels the password prompt, the cache is cleared and null is returned.
			if (m_DataSource == null)
			{
				m_DataSource = m_DataSourceControl.GetNewDataSource();
				if (RequirePasswords(m_DataSource as LiveDatabaseSource))
				{
					using (GetPasswordForm passwordForm = new GetPasswordForm())
					{
						passwordForm.Persistent = false;
						passwordForm.Populate(m_DataSource, null, true, false, UISyncDirection.From1To2);
						if (passwordForm.ShowDialog(TopLevelControl) == DialogResult.OK)
						{
							passwordForm.Update(m_DataSource, null);
						}
						else
						{
							m_DataSource = null;
							return null;
						}
					}
				}
			}
			return m_DataSource;
		}


		/// <summary>
		/// When this control gets focus, populate it with appropriate text if it isn't already populated
		/// </summary>
		protected void m_SpecifyLocation_Enter(object sender, EventArgs e)
		{
			// Runs only while the location is not yet valid, so a name the user typed is not
			// overwritten. For a folder source the name is treated as a path and only its last
			// part is kept; e.g. "C:\Scripts\Db" gives "Db".
			if (m_DataSourceControl.HasValidSource() && !m_SpecifyLocation.IsValid)
			{
				IDataSource previousDataSource = m_DataSourceControl.GetNewDataSource();
				string fileName = (previousDataSource).DatabaseName;
				if (previousDataSource is FolderDataSource)
				{
					FileInfo fi = new FileInfo(fileName);
					fileName = fi.Name;
				}
				m_SpecifyLocation.FileName = fileName;
			}
		}


		/// <summary>
		/// Check we have a valid Registration source selected, all settings are valid
		/// and everything's ready to go
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// Only an OK result runs DoWork; Cancel, Escape or the close box close the form with
			// no work done. A false result from DoWork sets e.Cancel, so the dialog stays open.
			if (DialogResult != DialogResult.OK)
			{
				return;
			}

			if (!DoWork())
			{
				e.Cancel = true;
			}
		}

		protected virtual string DefaultFolderPath
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// When the dataSourceControl is updated, update the hints as to which controls
		/// are enabled and what they're filled in with
		/// </summary>
		private void UpdateHints(object sender, EventArgs e)
		{
			// Wired to both ConfigurationChanged and FileChanged. Without a valid source the
			// location is disabled and its file cleared, so a stale path cannot satisfy IsValid.
			m_CreateBtn.Enabled = IsValid;
			m_SpecifyLocation.Enabled = m_DataSourceControl.HasValidSource();
			if (!m_SpecifyLocation.Enabled)
			{
				m_SpecifyLocation.FileInfo = null;
			}
		}

		protected virtual bool IsValid
		{
			get { return m_DataSourceControl.HasValidSource() && m_SpecifyLocation.IsValid; }
		}

		protected virtual bool DoWork()
		{
			return true;
		}

		/// <summary>
		/// Some of our operations have to register their database
		/// this creates the task for progress dialog
		/// </summary>
		protected ProgressTask SetUpRegisterDatabaseTask()
		{
			// GetSource may show the password dialog here, before the task exists.
			// RegisterDatabase later reads m_DataSource and m_Database directly, so this method
			// must run before the task starts.
			DataSourcePainter dsp = ApplicationConfiguration.ProjectUtilities.PainterForDataSource(GetSource());
			m_Database = new Database();

			return new ProgressTask(
				new ProgressTaskMethod(RegisterDatabase),
				m_Database)
			{
				ProgressText = "Registering {0}%",
				TaskName = "Register " + dsp.DatabaseText
			};
		}

		/// <summary>
		/// Registers the database as defined in the options
		/// </summary>
		private void RegisterDatabase()
		{
			// Despite its name, caseSensitive holds the auto-detect choice; caseSensitiveChecked
			// holds the manual choice and is replaced when detection runs.
			bool caseSensitive = m_AutoDetectCaseSensitivity.Checked;
			bool caseSensitiveChecked = m_CaseSensitive.Checked;
			bool decrypt = m_DecryptEncryptedObjects.Checked;

			LiveDatabaseSource dbs = m_DataSource as LiveDatabaseSource;
			SnapshotSource ss = m_DataSource as SnapshotSource;
			FolderDataSource fs = m_DataSource as FolderDataSource;
			BackupDatabaseSource bs = m_DataSource as BackupDatabaseSource;

			if (dbs != null)
			{
				ConnectionProperties connectionProperties = dbs.ToConnectionProperties();

				if (caseSensitive)
				{
					// A separate connection is opened only to read the server's case sensitivity,
					// and it is closed before Register opens its own.
					using (SqlConnection sqlConnection = new SqlConnection(connectionProperties.ToString()))
					{
						sqlConnection.Open();
						caseSensitiveChecked = Database.GetLiveDatabaseCaseSensitivity(sqlConnection);
						sqlConnection.Close();
					}
				}
				SetCaseAndDecyptFlags(caseSensitiveChecked, decrypt);
				m_Database.Register(connectionProperties, m_RegistrationOptions);
			}
			else if (ss != null)
			{
				// Snapshots load as saved and ignore every check box, matching how the form
				// disables those boxes for snapshot sources.
				m_Database.LoadFromDisk(ss.FileName);
			}
			else if (fs != null)
			{
				if (caseSensitive)
				{
					// A collation naming "_CI_" is case-insensitive; e.g.
					// "SQL_Latin1_General_CP1_CI_AS" gives false and "Latin1_General_CS_AS" gives
					// true.
					caseSensitiveChecked = !fs.DatabaseInformation.DefaultCollation.Contains("_CI_");
				}

				// The decrypt box is disabled for folder sources, but its current Checked value is
				// still applied here.
				SetCaseAndDecyptFlags(caseSensitiveChecked, decrypt);

				m_Database.Register(fs.Path, fs.DatabaseInformation, m_RegistrationOptions);
				// Parser messages from reading the folder are shown once registration has
				// finished.
				SQLToolsStaticController.DisplayParserMessagesDialog(fs, m_Database.ParserMessages);
			}
			else if (bs != null)
			{
				if (caseSensitive)
				{
					caseSensitiveChecked = bs.IsCaseSensitive;
				}

				SetCaseAndDecyptFlags(caseSensitiveChecked, decrypt);

				m_Database.Register(bs.ToConnectionProperties(), m_RegistrationOptions);
			}

			// other types aren't registered
		}

		/// <summary>
		/// Hack to ensure the case and decrypt flags are set for all the databases
		/// </summary>
		private void SetCaseAndDecyptFlags(bool caseSensitive, bool decrypt)
		{
			// m_RegistrationOptions lives across calls, including after a retry, so each flag is
			// set or cleared explicitly every time. Other flags from the defaults are kept.
			if (caseSensitive)
			{
				m_RegistrationOptions |= Options.CaseSensitiveObjectDefinition;
			}
			else
			{
				m_RegistrationOptions = m_RegistrationOptions.SetOptions(Options.CaseSensitiveObjectDefinition, false);
			}

			if (decrypt)
			{
				m_RegistrationOptions |= Options.DecryptPost2kEncryptedObjects;
			}
			else
			{
				m_RegistrationOptions = m_RegistrationOptions.SetOptions(Options.DecryptPost2kEncryptedObjects, false);
			}
		}

		/// <summary>
		/// Register database and then create the single file
		/// </summary>
		/// <exception cref="RetryOperationException">If database source requires the user to enter the password then we will retry</exception>
		protected bool RunTasks(MinimizableProgressDialog progress)
		{
			progress.Icon = ApplicationConfiguration.ProductIcon;

			bool retry = false;
			// The handler sets the captured retry flag and marks the exception handled. It also
			// cancels the operation with auto-quit on, so RunTasks returns instead of the dialog
			// showing the error.
			progress.WorkerThreadExceptionEvent +=
				delegate(object sender, WorkerThreadExceptionEventArgs e)
				{
					if (e.WorkerException is RetryOperationException)
					{
						retry = true;
						progress.AutoQuitDialogBox = true;
						e.HasBeenHandled = true;
						progress.CancelOperation();
					}
				};

			DialogResult runResult = progress.RunTasks();

			if (retry)
			{
				// Clearing m_DataSource makes the next GetSource read a fresh source from the
				// control, prompting for a password again when needed. The nested DoWork call's
				// result becomes this call's result.
				m_Database.Dispose();
				m_Database = null;
				m_DataSource = null;
				Refresh();

				return DoWork();
			}

			if (runResult == DialogResult.OK)
			{
				// The user's auto-quit choice on the progress dialog is saved only after a
				// successful run.
				ApplicationConfiguration.SavedApplicationOptions.AutoHideComparisonProgressBar = progress.AutoQuitDialogBox;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Make sure the 'case sensitive' check box is well set
		/// </summary>
		private void m_AutoDetectCaseSensitivity_CheckedChanged(object sender, EventArgs e)
		{
			// The manual case choice can be edited only while auto-detection is off.
			m_CaseSensitive.Enabled = (m_AutoDetectCaseSensitivity.Checked == false);
		}

		/// <summary>
		/// When the data source changes, update the form
		/// </summary>
		private void m_DataSourceControl_ProjectTypeChanged(object sender, EventArgs e)
		{
			// Live and backup sources allow all three options, folder sources allow the case
			// options but not decryption, and snapshots allow none. A null source or any other
			// type leaves the check boxes as they were.
			IDataSource dataSource = m_DataSourceControl.GetNewDataSource();

			if (dataSource != null)
			{
				if (dataSource is LiveDatabaseSource ||
					dataSource is BackupDatabaseSource)
				{
					m_AutoDetectCaseSensitivity.Enabled = true;
					m_CaseSensitive.Enabled = (m_AutoDetectCaseSensitivity.Checked == false);
					m_DecryptEncryptedObjects.Enabled = true;
					return;
				}

				if (dataSource is FolderDataSource)
				{
					m_AutoDetectCaseSensitivity.Enabled = true;
					m_CaseSensitive.Enabled = (m_AutoDetectCaseSensitivity.Checked == false);
					m_DecryptEncryptedObjects.Enabled = false;
					return;
				}

				if (dataSource is SnapshotSource)
				{
					m_AutoDetectCaseSensitivity.Enabled = false;
					m_CaseSensitive.Enabled = false;
					m_DecryptEncryptedObjects.Enabled = false;
					return;
				}
			}

			return;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (m_Database != null)
				{
					// The form owns the registered database and disposes it; m_DataSource is not
					// disposed here.
					m_Database.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Create carries DialogResult.OK and is the AcceptButton, which is what sends a click or
		/// the Enter key through OnClosing into DoWork; Cancel carries DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_BottomPanel = new Panel();
			this.m_BottomLine = new Panel();
			this.m_CreateBtn = new Button();
			this.m_CancelBtn = new Button();
			this.m_ExportType = new Label();
			this.m_CaseSensitive = new CheckBox();
			this.m_DecryptEncryptedObjects = new CheckBox();
			this.m_AutoDetectCaseSensitivity = new CheckBox();
			this.m_DataSourceControl = new ExportDataSourceControl();
			this.m_SpecifyLocation = new SpecifyFileLocationControl();
			this.m_ExportPropertiesLine = new LineDivider();
			this.m_ExportTypeLine = new LineDivider();
			this.m_BottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_BottomPanel
			// 
			this.m_BottomPanel.BackColor = SystemColors.Control;
			this.m_BottomPanel.Controls.Add(this.m_BottomLine);
			this.m_BottomPanel.Controls.Add(this.m_CreateBtn);
			this.m_BottomPanel.Controls.Add(this.m_CancelBtn);
			this.m_BottomPanel.Dock = DockStyle.Bottom;
			this.m_BottomPanel.Location = new Point(0, 484);
			this.m_BottomPanel.Name = "m_BottomPanel";
			this.m_BottomPanel.Size = new Size(522, 39);
			this.m_BottomPanel.TabIndex = 0;
			// 
			// m_BottomLine
			// 
			this.m_BottomLine.BackColor = SystemColors.ActiveBorder;
			this.m_BottomLine.Dock = DockStyle.Top;
			this.m_BottomLine.Location = new Point(0, 0);
			this.m_BottomLine.Name = "m_BottomLine";
			this.m_BottomLine.Size = new Size(522, 1);
			this.m_BottomLine.TabIndex = 9;
			// 
			// m_CreateBtn
			// 
			this.m_CreateBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.m_CreateBtn.DialogResult = DialogResult.OK;
			this.m_CreateBtn.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.m_CreateBtn.Location = new Point(297, 8);
			this.m_CreateBtn.Name = "m_CreateBtn";
			this.m_CreateBtn.Size = new Size(132, 23);
			this.m_CreateBtn.TabIndex = 12;
			this.m_CreateBtn.Text = "Create";
			this.m_CreateBtn.UseVisualStyleBackColor = true;
			// 
			// m_CancelBtn
			// 
			this.m_CancelBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.m_CancelBtn.DialogResult = DialogResult.Cancel;
			this.m_CancelBtn.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.m_CancelBtn.Location = new Point(435, 8);
			this.m_CancelBtn.Name = "m_CancelBtn";
			this.m_CancelBtn.Size = new Size(75, 23);
			this.m_CancelBtn.TabIndex = 13;
			this.m_CancelBtn.Text = "Cancel";
			this.m_CancelBtn.UseVisualStyleBackColor = true;
			// 
			// m_ExportType
			// 
			this.m_ExportType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.m_ExportType.Font = new Font("Tahoma", 20.25F, FontStyle.Bold);
			this.m_ExportType.Location = new Point(12, 9);
			this.m_ExportType.Name = "m_ExportType";
			this.m_ExportType.Size = new Size(498, 32);
			this.m_ExportType.TabIndex = 1;
			this.m_ExportType.Text = "Type";
			this.m_ExportType.TextAlign = ContentAlignment.TopRight;
			// 
			// m_CaseSensitive
			// 
			this.m_CaseSensitive.AutoSize = true;
			this.m_CaseSensitive.Enabled = false;
			this.m_CaseSensitive.Font = new Font("Tahoma", 8.25F);
			this.m_CaseSensitive.Location = new Point(38, 433);
			this.m_CaseSensitive.Name = "m_CaseSensitive";
			this.m_CaseSensitive.Size = new Size(93, 17);
			this.m_CaseSensitive.TabIndex = 12;
			this.m_CaseSensitive.Text = "CaseSensitive";
			this.m_CaseSensitive.UseVisualStyleBackColor = true;
			// 
			// m_DecryptEncryptedObjects
			// 
			this.m_DecryptEncryptedObjects.AutoSize = true;
			this.m_DecryptEncryptedObjects.Font = new Font("Tahoma", 8.25F);
			this.m_DecryptEncryptedObjects.Location = new Point(15, 456);
			this.m_DecryptEncryptedObjects.Name = "m_DecryptEncryptedObjects";
			this.m_DecryptEncryptedObjects.Size = new Size(150, 17);
			this.m_DecryptEncryptedObjects.TabIndex = 13;
			this.m_DecryptEncryptedObjects.Text = "DecryptEncryptedObjects";
			this.m_DecryptEncryptedObjects.UseVisualStyleBackColor = true;
			// 
			// m_AutoDetectCaseSensitivity
			// 
			this.m_AutoDetectCaseSensitivity.AutoSize = true;
			this.m_AutoDetectCaseSensitivity.Checked = true;
			this.m_AutoDetectCaseSensitivity.CheckState = CheckState.Checked;
			this.m_AutoDetectCaseSensitivity.Font = new Font("Tahoma", 8.25F);
			this.m_AutoDetectCaseSensitivity.Location = new Point(15, 411);
			this.m_AutoDetectCaseSensitivity.Name = "m_AutoDetectCaseSensitivity";
			this.m_AutoDetectCaseSensitivity.Size = new Size(159, 17);
			this.m_AutoDetectCaseSensitivity.TabIndex = 11;
			this.m_AutoDetectCaseSensitivity.Text = "Auto detect case sensitivity";
			this.m_AutoDetectCaseSensitivity.UseVisualStyleBackColor = true;
			this.m_AutoDetectCaseSensitivity.CheckedChanged += new EventHandler(this.m_AutoDetectCaseSensitivity_CheckedChanged);
			// 
			// m_DataSourceControl
			// 
			this.m_DataSourceControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.m_DataSourceControl.Appearance.BackColor = SystemColors.Window;
			this.m_DataSourceControl.Appearance.Options.UseBackColor = true;
			this.m_DataSourceControl.DividerShown = false;
			this.m_DataSourceControl.HeaderVisible = false;
			this.m_DataSourceControl.Location = new Point(12, 67);
			this.m_DataSourceControl.LookAndFeel.UseWindowsXPTheme = true;
			this.m_DataSourceControl.Name = "m_DataSourceControl";
			this.m_DataSourceControl.Persistent = false;
			this.m_DataSourceControl.ShowBorder = false;
			this.m_DataSourceControl.ShowSourceControl = false;
			this.m_DataSourceControl.Size = new Size(498, 245);
			this.m_DataSourceControl.TabIndex = 5;
			this.m_DataSourceControl.ConfigurationChanged += new EventHandler(this.UpdateHints);
			this.m_DataSourceControl.ProjectTypeChanged += new EventHandler(this.m_DataSourceControl_ProjectTypeChanged);
			// 
			// m_SpecifyLocation
			// 
			this.m_SpecifyLocation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.m_SpecifyLocation.BackColor = SystemColors.Window;
			this.m_SpecifyLocation.LabelColumnSizeType = SizeType.Absolute;
			this.m_SpecifyLocation.LabelColumnWidth = 0F;
			this.m_SpecifyLocation.Location = new Point(12, 341);
			this.m_SpecifyLocation.Margin = new Padding(4);
			this.m_SpecifyLocation.Name = "m_SpecifyLocation";
			this.m_SpecifyLocation.Size = new Size(498, 63);
			this.m_SpecifyLocation.TabIndex = 10;
			this.m_SpecifyLocation.Enter += new EventHandler(this.m_SpecifyLocation_Enter);
			this.m_SpecifyLocation.FileChanged += new EventHandler(this.UpdateHints);
			// 
			// m_ExportPropertiesLine
			// 
			this.m_ExportPropertiesLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.m_ExportPropertiesLine.Enabled = false;
			this.m_ExportPropertiesLine.Font = new Font("Tahoma", 8.25F);
			this.m_ExportPropertiesLine.ShadowColor = SystemColors.ControlDark;
			this.m_ExportPropertiesLine.Caption = "Export properties";
			this.m_ExportPropertiesLine.Location = new Point(9, 318);
			this.m_ExportPropertiesLine.Margin = new Padding(4);
			this.m_ExportPropertiesLine.Name = "m_ExportPropertiesLine";
			this.m_ExportPropertiesLine.Size = new Size(501, 17);
			this.m_ExportPropertiesLine.TabIndex = 6;
			this.m_ExportPropertiesLine.TabStop = false;
			this.m_ExportPropertiesLine.LineColor = SystemColors.HotTrack;
			this.m_ExportPropertiesLine.Vertical = false;
			// 
			// m_ExportTypeLine
			// 
			this.m_ExportTypeLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.m_ExportTypeLine.Enabled = false;
			this.m_ExportTypeLine.Font = new Font("Tahoma", 8.25F);
			this.m_ExportTypeLine.ShadowColor = SystemColors.ActiveBorder;
			this.m_ExportTypeLine.Caption = "Create type";
			this.m_ExportTypeLine.Location = new Point(9, 44);
			this.m_ExportTypeLine.Margin = new Padding(4);
			this.m_ExportTypeLine.Name = "m_ExportTypeLine";
			this.m_ExportTypeLine.Size = new Size(501, 17);
			this.m_ExportTypeLine.TabIndex = 2;
			this.m_ExportTypeLine.TabStop = false;
			this.m_ExportTypeLine.LineColor = SystemColors.HotTrack;
			this.m_ExportTypeLine.Vertical = false;
			// 
			// SaveDataSourceBase
			// 
			this.AcceptButton = this.m_CreateBtn;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Window;
			this.CancelButton = this.m_CancelBtn;
			this.ClientSize = new Size(522, 523);
			this.Controls.Add(this.m_AutoDetectCaseSensitivity);
			this.Controls.Add(this.m_DecryptEncryptedObjects);
			this.Controls.Add(this.m_CaseSensitive);
			this.Controls.Add(this.m_DataSourceControl);
			this.Controls.Add(this.m_SpecifyLocation);
			this.Controls.Add(this.m_ExportPropertiesLine);
			this.Controls.Add(this.m_ExportTypeLine);
			this.Controls.Add(this.m_ExportType);
			this.Controls.Add(this.m_BottomPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SaveDataSourceBase";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "SaveDataSourceBase";
			this.m_BottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
