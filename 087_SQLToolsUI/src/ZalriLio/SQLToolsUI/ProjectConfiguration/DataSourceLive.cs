/*
 * A user control that gathers SQL Server connection settings (server, authentication type, user
 * name, password, save-password flag and database) and turns them into a LiveDatabaseSource
 * through GetNewDataSource, or fills itself from one through PopulateFrom. The server and database
 * lists come from source objects created once in the static constructor and shared by every
 * instance. Each list keeps a "<Refresh...>" entry at index 0, and picking it forces a reload.
 * FetchResultsAsync runs a fetch on the thread pool and waits up to 50 ms for it. A late result is
 * marshalled back with BeginInvoke, and a per-combo update number makes ThreadUpdateCombo drop
 * stale results.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.SQL;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using DevExpress.XtraEditors.ViewInfo;
using System.Drawing;
using System.Threading;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public partial class DataSourceLive : DataSourceBase
	{
		/// <summary>
		/// Used as the caption of the error box shown by the DatabaseError setter.
		/// </summary>
		private string _DatabaseProductName = "SQL Tools";
		private static readonly IServerSource globalServerSource;
		/// <summary>
		/// Each instance copies the static reference, so all controls share one server source and
		/// one database source.
		/// </summary>
		private readonly IServerSource _ServerSource = globalServerSource;

		private static readonly IDatabaseSource globalDatabaseSource;
		private readonly IDatabaseSource _DatabaseSource = globalDatabaseSource;

		/// <summary>
		/// Per-combo generation number: FetchResultsAsync bumps it for every fetch, and
		/// ThreadUpdateCombo applies a result only if its number still matches.
		/// </summary>
		private readonly Dictionary<ComboBoxEdit, int> _updateCount = new Dictionary<ComboBoxEdit, int>();
		/// <summary>
		/// True only while a QueryPopUp handler is refreshing that combo; ThreadUpdateCombo then
		/// reports errors in a message box instead of tinting the combo.
		/// </summary>
		private readonly Dictionary<ComboBoxEdit, bool> _needsUpdate = new Dictionary<ComboBoxEdit, bool>();

		/// <summary>
		/// Last committed combo texts; the EditValueChanged handlers compare against them so a
		/// change is raised only when the text really differs.
		/// </summary>
		private string _Hostname;
		private string _Database;
		private ComboBoxEdit m_Server;
		private RadioGroup m_AuthenticationType;
		private TextEdit m_Username;
		private TextEdit m_Password;
		private CheckEdit m_SavePassword;
		private ComboBoxEdit m_Database;
		private LabelControl m_PasswordLabel;
		private LabelControl m_UsernameLabel;
		private ContextMenuStrip m_RefreshMenu;
		private ToolStripMenuItem m_RefreshMenuItem;
		private ContextMenuStrip m_RefreshServerMenu;
		private ToolStripMenuItem m_RefreshToolStripMenuItem;
		private System.Windows.Forms.Timer m_AsynchronousUpdateTimer;
		protected TableLayoutPanel m_tlpDatabase;
		private TableLayoutPanel m_tlpUsername;
		private TableLayoutPanel m_tlpPassword;
		private TableLayoutPanel m_tlpSavePassword;
		protected Label m_lblHeader;
		private IContainer components;
		/// <summary>
		/// Set while ThreadUpdateCombo reopens a popup, so that the reopening's QueryPopUp does not
		/// start another fetch inside FetchResultsAsync.
		/// </summary>
		private bool _isInUpdate;

		static DataSourceLive()
		{
			globalServerSource = new SqlServerDatabaseSource();
			globalDatabaseSource = new CachingDatabaseSource();
			// When the server source is thread-safe, a pool thread forces a server lookup as soon
			// as the class is first used, before any control needs the list.
			if (globalServerSource.IsThreadSafe)
				ThreadPool.QueueUserWorkItem(InitialiseSQLServers);
		}

		public DataSourceLive()
		{
			InitializeComponent();

			this.m_lblHeader.ForeColor = ApplicationConfiguration.Colors.LightGrayTextColor;

			// Index 0 is Windows authentication, the default for a new control.
			m_AuthenticationType.SelectedIndex = 0;

			m_Database.KeyDown += comboBoxEditWithAutocomplete_KeyDown;
			m_Server.KeyDown += comboBoxEditWithAutocomplete_KeyDown;
		}

		private static void comboBoxEditWithAutocomplete_KeyDown(object sender, KeyEventArgs e)
		{
			ComboBoxEdit cb = (ComboBoxEdit)sender;
			// When autocomplete has left a selected suffix, Right collapses the selection to its
			// end. For example, with "localhost" and "alhost" selected, SelectionStart 3 and
			// SelectionLength 6 become caret position 9.
			if (e.KeyData == Keys.Right && cb.SelectionStart >= 0 &&
				cb.SelectionLength > 0)
			{
				cb.SelectionStart = cb.SelectionStart + cb.SelectionLength;
				cb.SelectionLength = 0;
				e.Handled = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public override bool DataSource1
		{
			set
			{
				// True aligns the header top-left and false aligns it top-right.
				m_lblHeader.TextAlign = value ? ContentAlignment.TopLeft : ContentAlignment.TopRight;
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Label label3;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceLive));
			this.m_PasswordLabel = new DevExpress.XtraEditors.LabelControl();
			this.m_Server = new DevExpress.XtraEditors.ComboBoxEdit();
			this.m_RefreshServerMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_RefreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_AuthenticationType = new DevExpress.XtraEditors.RadioGroup();
			this.m_Username = new DevExpress.XtraEditors.TextEdit();
			this.m_Password = new DevExpress.XtraEditors.TextEdit();
			this.m_SavePassword = new DevExpress.XtraEditors.CheckEdit();
			this.m_Database = new DevExpress.XtraEditors.ComboBoxEdit();
			this.m_RefreshMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_RefreshMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_AsynchronousUpdateTimer = new System.Windows.Forms.Timer(this.components);
			this.m_tlpDatabase = new System.Windows.Forms.TableLayoutPanel();
			this.m_tlpUsername = new System.Windows.Forms.TableLayoutPanel();
			this.m_UsernameLabel = new DevExpress.XtraEditors.LabelControl();
			this.m_tlpPassword = new System.Windows.Forms.TableLayoutPanel();
			this.m_tlpSavePassword = new System.Windows.Forms.TableLayoutPanel();
			this.m_lblHeader = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_Server.Properties)).BeginInit();
			this.m_RefreshServerMenu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_AuthenticationType.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Username.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Password.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_SavePassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Database.Properties)).BeginInit();
			this.m_RefreshMenu.SuspendLayout();
			this.m_tlpDatabase.SuspendLayout();
			this.m_tlpUsername.SuspendLayout();
			this.m_tlpPassword.SuspendLayout();
			this.m_tlpSavePassword.SuspendLayout();
			this.SuspendLayout();
			// 
			// label2
			// 
			resources.ApplyResources(label2, "m_ServerLabel");
			label2.Name = "m_ServerLabel";
			// 
			// label3
			// 
			resources.ApplyResources(label3, "m_DatabaseLabel");
			label3.Name = "m_DatabaseLabel";
			// 
			// m_PasswordLabel
			// 
			this.m_PasswordLabel.Appearance.Options.UseTextOptions = true;
			this.m_PasswordLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_PasswordLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			resources.ApplyResources(this.m_PasswordLabel, "m_PasswordLabel");
			this.m_PasswordLabel.LineLocation = DevExpress.XtraEditors.LineLocation.Left;
			this.m_PasswordLabel.Name = "m_PasswordLabel";
			// 
			// m_Server
			// 
			resources.ApplyResources(this.m_Server, "m_Server");
			this.m_Server.Name = "m_Server";
			this.m_Server.Properties.AutoComplete = false;
			this.m_Server.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.m_Server.Properties.ContextMenuStrip = this.m_RefreshServerMenu;
			this.m_Server.Properties.DropDownItemHeight = 18;
			this.m_Server.Properties.DropDownRows = 12;
			this.m_Server.Properties.PopupFormMinSize = new System.Drawing.Size(20, 0);
			this.m_Server.Properties.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
			this.m_Server.EditValueChanged += new System.EventHandler(this.m_Server_EditValueChanged);
			this.m_Server.DrawItem += new ListBoxDrawItemEventHandler(this.m_Server_DrawItem);
			this.m_Server.SelectedIndexChanged += new System.EventHandler(this.m_Server_EditValueChanged);
			this.m_Server.Enter += new System.EventHandler(this.EditBoxEnter);
			this.m_Server.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.m_Server_QueryPopUp);
			this.m_Server.KeyDown += new System.Windows.Forms.KeyEventHandler(this.combobox_KeyDown);
			// 
			// m_RefreshServerMenu
			// 
			this.m_RefreshServerMenu.ImageScalingSize = new System.Drawing.Size(10, 10);
			this.m_RefreshServerMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshToolStripMenuItem});
			this.m_RefreshServerMenu.Name = "m_RefreshServerMenu";
			this.m_RefreshServerMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_RefreshServerMenu.ShowImageMargin = false;
			resources.ApplyResources(this.m_RefreshServerMenu, "m_RefreshServerMenu");
			// 
			// m_RefreshToolStripMenuItem
			// 
			this.m_RefreshToolStripMenuItem.Name = "m_RefreshToolStripMenuItem";
			resources.ApplyResources(this.m_RefreshToolStripMenuItem, "m_RefreshToolStripMenuItem");
			this.m_RefreshToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshToolStripMenuItem_Click);
			// 
			// m_AuthenticationType
			// 
			resources.ApplyResources(this.m_AuthenticationType, "m_AuthenticationType");
			this.m_AuthenticationType.Name = "m_AuthenticationType";
			this.m_AuthenticationType.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.m_AuthenticationType.Properties.Appearance.Options.UseBackColor = true;
			this.m_AuthenticationType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_AuthenticationType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("Windows", "Windows authentication"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("SQLServer", "SQL Server authentication")});
			this.m_AuthenticationType.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.m_AuthenticationType.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.m_AuthenticationType.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.m_AuthenticationType.EditValueChanged += new System.EventHandler(this.OnConfigurationChanged);
			// 
			// m_Username
			// 
			resources.ApplyResources(this.m_Username, "m_Username");
			this.m_Username.Name = "m_Username";
			this.m_Username.EditValueChanged += new System.EventHandler(this.OnConfigurationChanged);
			// 
			// m_Password
			// 
			resources.ApplyResources(this.m_Password, "m_Password");
			this.m_Password.Name = "m_Password";
			this.m_Password.Properties.PasswordChar = '*';
			this.m_Password.EditValueChanged += new System.EventHandler(this.OnConfigurationChanged);
			// 
			// m_SavePassword
			// 
			resources.ApplyResources(this.m_SavePassword, "m_SavePassword");
			this.m_SavePassword.Name = "m_SavePassword";
			this.m_SavePassword.Properties.Caption = resources.GetString("m_SavePassword.Properties.Caption");
			this.m_SavePassword.EditValueChanged += new System.EventHandler(this.OnConfigurationChanged);
			// 
			// m_Database
			// 
			resources.ApplyResources(this.m_Database, "m_Database");
			this.m_Database.Name = "m_Database";
			this.m_Database.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.m_Database.Properties.ContextMenuStrip = this.m_RefreshMenu;
			this.m_Database.Properties.DropDownItemHeight = 18;
			this.m_Database.Properties.DropDownRows = 12;
			this.m_Database.Properties.PopupFormMinSize = new System.Drawing.Size(275, 0);
			this.m_Database.EditValueChanged += new System.EventHandler(this.m_Database_EditValueChanged);
			this.m_Database.DrawItem += new ListBoxDrawItemEventHandler(this.m_Database_DrawItem);
			this.m_Database.SelectedIndexChanged += new System.EventHandler(this.m_Database_EditValueChanged);
			this.m_Database.Enter += new System.EventHandler(this.EditBoxEnter);
			this.m_Database.QueryPopUp += new CancelEventHandler(this.m_Database_QueryPopUp);
			this.m_Database.KeyDown += new System.Windows.Forms.KeyEventHandler(this.combobox_KeyDown);
			// 
			// m_RefreshMenu
			// 
			this.m_RefreshMenu.ImageScalingSize = new System.Drawing.Size(10, 10);
			this.m_RefreshMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshMenuItem});
			this.m_RefreshMenu.Name = "m_RefreshMenu";
			this.m_RefreshMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_RefreshMenu.ShowImageMargin = false;
			this.m_RefreshMenu.ShowItemToolTips = false;
			resources.ApplyResources(this.m_RefreshMenu, "m_RefreshMenu");
			// 
			// m_RefreshMenuItem
			// 
			this.m_RefreshMenuItem.Name = "m_RefreshMenuItem";
			resources.ApplyResources(this.m_RefreshMenuItem, "m_RefreshMenuItem");
			this.m_RefreshMenuItem.Click += new System.EventHandler(this.m_RefreshMenuItem_Click);
			// 
			// m_AsynchronousUpdateTimer
			// 
			this.m_AsynchronousUpdateTimer.Interval = 5;
			this.m_AsynchronousUpdateTimer.Tick += new System.EventHandler(this.m_AsynchronousUpdateTimer_Tick);
			// 
			// m_tlpDatabase
			// 
			resources.ApplyResources(this.m_tlpDatabase, "m_tlpDatabase");
			this.m_tlpDatabase.Controls.Add(this.m_Server, 1, 0);
			this.m_tlpDatabase.Controls.Add(label2, 0, 0);
			this.m_tlpDatabase.Controls.Add(this.m_AuthenticationType, 1, 1);
			this.m_tlpDatabase.Controls.Add(this.m_Database, 1, 5);
			this.m_tlpDatabase.Controls.Add(label3, 0, 5);
			this.m_tlpDatabase.Controls.Add(this.m_tlpUsername, 1, 2);
			this.m_tlpDatabase.Controls.Add(this.m_tlpPassword, 1, 3);
			this.m_tlpDatabase.Controls.Add(this.m_tlpSavePassword, 1, 4);
			this.m_tlpDatabase.Name = "m_tlpDatabase";
			// 
			// m_tlpUsername
			// 
			resources.ApplyResources(this.m_tlpUsername, "m_tlpUsername");
			this.m_tlpUsername.Controls.Add(this.m_Username, 1, 0);
			this.m_tlpUsername.Controls.Add(this.m_UsernameLabel, 0, 0);
			this.m_tlpUsername.Name = "m_tlpUsername";
			// 
			// m_UsernameLabel
			// 
			this.m_UsernameLabel.Appearance.Options.UseTextOptions = true;
			this.m_UsernameLabel.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
			this.m_UsernameLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			resources.ApplyResources(this.m_UsernameLabel, "m_UsernameLabel");
			this.m_UsernameLabel.LineLocation = DevExpress.XtraEditors.LineLocation.Left;
			this.m_UsernameLabel.Name = "m_UsernameLabel";
			// 
			// m_tlpPassword
			// 
			resources.ApplyResources(this.m_tlpPassword, "m_tlpPassword");
			this.m_tlpPassword.Controls.Add(this.m_Password, 1, 0);
			this.m_tlpPassword.Controls.Add(this.m_PasswordLabel, 0, 0);
			this.m_tlpPassword.Name = "m_tlpPassword";
			// 
			// m_tlpSavePassword
			// 
			resources.ApplyResources(this.m_tlpSavePassword, "m_tlpSavePassword");
			this.m_tlpSavePassword.Controls.Add(this.m_SavePassword, 1, 0);
			this.m_tlpSavePassword.Name = "m_tlpSavePassword";
			// 
			// m_lblHeader
			// 
			resources.ApplyResources(this.m_lblHeader, "m_lblHeader");
			this.m_lblHeader.Name = "m_lblHeader";
			// 
			// DataSourceLive
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_tlpDatabase);
			this.Controls.Add(this.m_lblHeader);
			this.Name = "DataSourceLive";
			((System.ComponentModel.ISupportInitialize)(this.m_Server.Properties)).EndInit();
			this.m_RefreshServerMenu.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_AuthenticationType.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Username.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Password.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_SavePassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_Database.Properties)).EndInit();
			this.m_RefreshMenu.ResumeLayout(false);
			this.m_tlpDatabase.ResumeLayout(false);
			this.m_tlpDatabase.PerformLayout();
			this.m_tlpUsername.ResumeLayout(false);
			this.m_tlpPassword.ResumeLayout(false);
			this.m_tlpSavePassword.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Events
		private void OnConfigurationChanged(object sender, EventArgs e)
		{
			// Only index 1 means SQL Server authentication; any other index, including -1 for no
			// selection, counts as Windows.
			bool usesWindowsAuthentication = (m_AuthenticationType.SelectedIndex != 1);

			// Password and save-password are enabled only for SQL Server authentication with a
			// non-empty user name, so typing the first character of the name enables them.
			bool validUsername = (!usesWindowsAuthentication) && (!string.IsNullOrEmpty(m_Username.Text));

			if (m_Username.Enabled != !usesWindowsAuthentication)
			{
				m_UsernameLabel.Enabled = m_Username.Enabled = !usesWindowsAuthentication;
			}

			// The save password can only be clicked once the password has appeared
			if (m_Password.Enabled != validUsername)
			{
				m_SavePassword.Enabled = m_PasswordLabel.Enabled = m_Password.Enabled = validUsername;
			}

			// Only the save-password checkbox reports false; every other sender reports true.
			bool databaseChanged = (sender != m_SavePassword);
			OnConfigurationChanged(databaseChanged);
		}
		#endregion

		public string DatabaseProductName
		{
			get { return _DatabaseProductName; }
			set { _DatabaseProductName = value; }
		}

		public string DatabaseName
		{
			get
			{
				// Reads the cached value from the last committed edit, not the live control text,
				// and returns "" instead of null.
				if (_Database == null)
					return "";
				return _Database;
			}
		}

		public string ServerName
		{
			get
			{
				if (_Hostname == null)
					return "";
				return _Hostname;
			}
		}

		public bool NeedPassword
		{
			get { return m_AuthenticationType.SelectedIndex == 1; }
		}

		public string Username
		{
			get
			{
				// Under Windows authentication the credentials read as empty, even if the text
				// boxes still hold values.
				if (!NeedPassword)
				{
					return "";
				}

				if (m_Username.Text == null)
				{
					return "";
				}

				return m_Username.Text;
			}
		}

		public string Password
		{
			get
			{
				if (!NeedPassword)
				{
					return "";
				}

				if (m_Password.Text == null)
				{
					return "";
				}

				return m_Password.Text;
			}
		}

		public bool SavePassword
		{
			get { return m_SavePassword.Checked; }
		}

		//overridden base class property and method to provide access to an instance of LiveDatabase 		
		public override IDataSource GetNewDataSource()
		{
			LiveDatabaseSource src = new LiveDatabaseSource();
			src.DatabaseName = DatabaseName;
			src.ServerName = ServerName;
			// Integrated security is the inverse of NeedPassword, so it is true for any
			// authentication index other than 1.
			src.IntegratedSecurity = !NeedPassword;
			src.SavePassword = SavePassword;
			src.UserName = Username;
			src.Password = Password;
			return src;
		}

		//overriden base class method to populate the control from a source
		public override void PopulateFrom(IDataSource source, bool dataSource1)
		{
			DataSource1 = dataSource1;

			// Any other kind of source disables the whole control and leaves the fields as they
			// were.
			LiveDatabaseSource src = source as LiveDatabaseSource;
			if (src == null)
			{
				//disable control
				Enabled = false;
				return;
			}
			else
			{
				//enable the control
				if (!Enabled)
					Enabled = true;
			}

			m_Server.Text = src.ServerName;
			m_Database.Text = src.DatabaseName;
			// The authentication type is set before the user name so that the change handlers
			// enable the password fields against the right mode.
			m_AuthenticationType.SelectedIndex = src.IntegratedSecurity ? 0 : 1;

			m_Username.Text = src.UserName;
			m_Password.Text = src.Password;
			m_SavePassword.Checked = src.SavePassword;
		}

		public override bool IsValid
		{
			get
			{
				// Server and database are required; a user name is required only for SQL Server
				// authentication, and the password may be empty.
				if (string.IsNullOrEmpty(DatabaseName))
				{
					return false;
				}
				if (string.IsNullOrEmpty(ServerName))
				{
					return false;
				}
				if (NeedPassword)
				{
					if (string.IsNullOrEmpty(Username))
					{
						return false;
					}
				}
				return true;
			}
		}

		public override bool Persistent
		{
			get
			{
				return base.Persistent;
			}
			set
			{
				base.Persistent = value;
				// The save-password option is offered only when the settings are persistent.
				m_SavePassword.Visible = value;
			}
		}

		public IServerSource ServerSource
		{
			get { return _ServerSource; }
		}

		public IDatabaseSource DatabaseSource
		{
			get { return _DatabaseSource; }
		}



		public void RefreshServers(bool force)
		{
			Cursor.Current = Cursors.WaitCursor;
			// The lookup runs synchronously on the UI thread; finally restores the cursor even if
			// GetServers throws.
			try
			{
				if (ServerSource.IsThreadSafe)
				{
					Servers = ServerSource.GetServers(force);
				}
				else
				{
					Servers = ServerSource.GetServers(force);
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void m_AsynchronousUpdateTimer_Tick(object sender, EventArgs e)
		{
			m_AsynchronousUpdateTimer.Enabled = false;
			this.UpdateCount = 0;
		}

		public string[] Servers
		{
			get
			{
				// Index 0 holds "<Refresh...>", so it is skipped and the result is one shorter
				// than the item list.
				string[] s = new string[m_Server.Properties.Items.Count - 1];
				for (int i = 1; i < m_Server.Properties.Items.Count; ++i)
				{
					s[i - 1] = m_Server.Properties.Items[i].ToString();
				}
				return s;
			}
			set
			{
				// The open state is read before Clear, and the popup is reopened afterwards if it
				// was open.
				bool isOpen = m_Server.IsPopupOpen;

				m_Server.Properties.Items.Clear();
				m_Server.SuspendLayout();
				m_Server.Properties.Items.BeginUpdate();

				try
				{
					List<string> serverList = new List<string>(value);
					serverList.Sort(ServersSortComparison);
					serverList.Insert(0, "<Refresh...>");
					m_Server.Properties.Items.AddRange(serverList);
				}
				finally
				{
					m_Server.Properties.Items.EndUpdate();
					m_Server.ResumeLayout();
				}

				if (isOpen)
				{
					m_Server.ShowPopup();
				}
			}
		}

		private static int ServersSortComparison(string x, string y)
		{
			// Case-insensitive ordering, so "alpha" sorts before "Beta".
			return string.Compare(x, y, true);
		}

		public string DatabaseError
		{
			// The getter reads the editor's ErrorText, which the setter never assigns; a non-null
			// value only shows a message box.
			get { return m_Database.ErrorText; }
			set
			{
				if (value != null)
				{
					MessageBox.Show(this.TopLevelControl,
						"The list of databases for the specified SQL Server could not be retrieved: " + value,
						this._DatabaseProductName,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
				}
			}
		}

		public string[] Databases
		{
			get
			{
				string[] s = new string[m_Database.Properties.Items.Count - 1];
				for (int i = 1; i < m_Database.Properties.Items.Count; ++i)
				{
					s[i - 1] = m_Database.Properties.Items[i].ToString();
				}
				return s;
			}
			set
			{
				bool isOpen = m_Database.IsPopupOpen;

				m_Database.Properties.Items.BeginUpdate();

				m_Database.Properties.Items.Clear();
				m_Database.SuspendLayout();

				try
				{
					List<string> databaseList = new List<string>(value);
					databaseList.Sort(DatabasesSortComparison);
					databaseList.Insert(0, "<Refresh...>");
					m_Database.Properties.Items.AddRange(databaseList);
				}
				finally
				{
					m_Database.Properties.Items.EndUpdate();
					m_Database.ResumeLayout();
				}

				if (isOpen)
				{
					m_Database.ShowPopup();
				}
			}
		}

		private static int DatabasesSortComparison(string x, string y)
		{
			return string.Compare(x, y, true);
		}

		private void m_RefreshMenuItem_Click(Object sender, EventArgs e)
		{
			RefreshDatabases(true);
		}

		private void m_RefreshToolStripMenuItem_Click(Object sender, EventArgs e)
		{
			RefreshServers(true);
		}

		private static void PadComboboxOptions(ComboBoxEdit cb, Image buttonImage)
		{
			Font f = new System.Drawing.Font("Tahoma", 8.25f);
			//image height and width, usually 16x16
			Size size = buttonImage.Size;
			// Starts at the image width plus 2. Each item adds image width + 36 + measured text
			// width, and the widest item wins: a 16 px image with 100 px text gives 152. If that
			// is narrower than the combo, the combo width minus 4 is used instead, so a 200 px
			// combo gives 196.
			int width = size.Width + 2;
			Graphics g = Graphics.FromHwnd(cb.Handle);

			foreach (object ob in cb.Properties.Items)
			{
				string s = ob.ToString();
				SizeF sz = g.MeasureString(s, f, new SizeF(10000, 10000));
				int w = size.Width + 36 + (int)sz.Width;
				if (w > width)
					width = w;
			}

			if (width < cb.Width)
				width = cb.Width - 4;

			cb.Properties.PopupFormWidth = width;
		}

		private void m_Server_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The flag is cleared in finally, so an exception during refresh cannot leave error
			// reporting stuck in message-box mode.
			this._needsUpdate[this.m_Server] = true;
			try {
				this.RefreshServers(false);
				PadComboboxOptions(m_Server, ApplicationConfiguration.ImageRepository.Server16);
				PerformAutoComplete(m_Server);
			} finally {
				this._needsUpdate[this.m_Server] = false;
			}
		}

		private void m_Database_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this._needsUpdate[this.m_Database] = true;
			try {
				this.RefreshDatabases(false);
				PadComboboxOptions(m_Database, ApplicationConfiguration.ImageRepository.RightDatabase16);
				PerformAutoComplete(m_Database);
			} finally {
				this._needsUpdate[this.m_Database] = false;
			}
		}

		private static void DrawItem(ListBoxDrawItemEventArgs e, Image image)
		{
			Brush backgroundBrush = SystemBrushes.Window;
			// DrawItemState is compared for equality, so a selected item that carries other state
			// flags is drawn unhighlighted.
			if (e.State == DrawItemState.Selected)
			{
				backgroundBrush = SystemBrushes.Highlight;
			}
			e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

			// Item 0 is the "<Refresh...>" entry and gets no icon, but its text is still indented
			// past the icon column. The icon is centred vertically: an 18 px row with a 16 px
			// image gives a 1 px offset.
			if (e.Index != 0)
			{
				e.Graphics.DrawImage(image, e.Bounds.Left + 1,
					e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height);
			}

			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;

			Brush textBrush = SystemBrushes.ControlText;
			if (e.State == DrawItemState.Selected)
			{
				textBrush = SystemBrushes.HighlightText;
			}

			e.Graphics.DrawString(e.Item.ToString(), new Font("Tahoma", 8.25f), textBrush, new RectangleF(e.Bounds.Left + image.Width + 2,
				e.Bounds.Top, e.Bounds.Width - (image.Width + 2), e.Bounds.Height), format);

			e.Handled = true;
		}

		private void m_Server_DrawItem(object sender, ListBoxDrawItemEventArgs e)
		{
			Image serverButtonImage = ApplicationConfiguration.ImageRepository.Server16;
			DrawItem(e, serverButtonImage);
		}

		private void m_Database_DrawItem(object sender, ListBoxDrawItemEventArgs e)
		{
			Image databaseButtonImage = ApplicationConfiguration.ImageRepository.RightDatabase16;
			DrawItem(e, databaseButtonImage);
		}

		private void m_Server_EditValueChanged(object sender, EventArgs e)
		{
			// Picking "<Refresh...>" puts back the last committed server name and forces a reload
			// instead of committing the entry text.
			if (m_Server.SelectedIndex == 0)
			{
				m_Server.Text = ServerName;
				RefreshServers(true);
				return;
			}
			if (_Hostname != m_Server.Text)
			{
				_Hostname = m_Server.Text;
				OnConfigurationChanged(sender, e);
			}

			// Bumping the database generation discards any database fetch still running for the
			// previous server; the pink error state is cleared as well.
			if (_updateCount.ContainsKey(this.m_Database)) {
				_updateCount[this.m_Database]++;
			}
			m_Database.BackColor = System.Drawing.SystemColors.Window;
			m_Database.ToolTip = null;
		}

		private void m_Database_EditValueChanged(object sender, EventArgs e)
		{
			// Same handling as the server combo: the refresh entry restores the last committed
			// name and forces a reload.
			if (m_Database.SelectedIndex == 0)
			{
				m_Database.Text = DatabaseName;
				RefreshDatabases(true);
				return;
			}
			if (_Database != m_Database.Text)
			{
				_Database = m_Database.Text;
				OnConfigurationChanged(sender, e);
			}
		}

		private static void PerformAutoComplete(ComboBoxEdit comboBoxEdit) {
			if (comboBoxEdit.EditValue == null) {
				return;
			}
			if (string.IsNullOrEmpty(comboBoxEdit.EditValue.ToString())) {
				return;
			}
			// Searches from index 1 for the first item that starts with the typed text, ignoring
			// case. With "dev" typed and "DevServer" found, the item is selected, SelectionStart
			// becomes 3 and SelectionLength becomes 6, highlighting the completed part.
			int selectedIndex = -1;
			string editText = comboBoxEdit.EditValue.ToString().ToLower();
			for (int i = 1; i < comboBoxEdit.Properties.Items.Count; ++i) {
				string item = comboBoxEdit.Properties.Items[i].ToString().ToLower();
				if (item.StartsWith(editText)) {
					selectedIndex = i;
					break;
				}
			}
			if (selectedIndex > 0) {
				comboBoxEdit.SelectedIndex = selectedIndex;
				comboBoxEdit.SelectionStart = editText.Length;
				comboBoxEdit.SelectionLength = comboBoxEdit.Text.Length - editText.Length;
			}
		}

		private void combobox_KeyDown(object sender, KeyEventArgs e)
		{
			ComboBoxEdit combobox = (ComboBoxEdit)sender;

			if (e.KeyCode == Keys.Up)
			{
				// Up and Down first refresh the list without forcing, and only while the popup is
				// closed.
				if (!combobox.IsPopupOpen) {
					if (combobox == this.m_Database) {
						this.RefreshDatabases(false);
					}
					else if (combobox == this.m_Server) {
						this.RefreshServers(false);
					}
				}
				if (!combobox.IsPopupOpen)
				{
					combobox.ShowPopup();
				}
			}
			else if (e.KeyCode == Keys.Down)
			{
				if (!combobox.IsPopupOpen) {
					if (combobox == this.m_Database) {
						this.RefreshDatabases(false);
					} else if (combobox == this.m_Server) {
						this.RefreshServers(false);
					}
				}
				// With a real item already selected, Down only opens the popup.
				if (combobox.SelectedIndex > 0)
				{
					if (!combobox.IsPopupOpen)
					{
						combobox.ShowPopup();
						e.Handled = true;
					}
					return;
				}
				// With empty text, Down preselects the first real item when one exists, skipping
				// the refresh entry.
				if (string.IsNullOrEmpty(combobox.Text))
				{
					if (combobox.Properties.Items.Count > 1)
					{
						combobox.SelectedIndex = 1;
					}
					if (!combobox.IsPopupOpen)
					{
						combobox.ShowPopup();
						e.Handled = true;
					}
					return;
				}
				// Otherwise the typed text is completed before the popup opens; e.Handled is set
				// only when this handler opened the popup.
				PerformAutoComplete(combobox);
				if (!combobox.IsPopupOpen)
				{
					combobox.ShowPopup();
					e.Handled = true;
				}
			}
		}

		private void EditBoxEnter(object sender, System.EventArgs e)
		{
			ComboBoxEdit box = sender as ComboBoxEdit;
			if (box != null)
			{
				string text = "";
				if (box.EditValue != null)
				{
					text = box.EditValue.ToString();
				}
				if (text == null)
				{
					text = "";
				}
				// Entering the box selects all its text, so typing replaces it.
				box.SelectionStart = 0;
				box.SelectionLength = text.Length;
			}
		}

		protected override void SetVisibleCore(bool value)
		{
			base.SetVisibleCore(value);
			if (value)
			{
				// A control shown with no committed host name defaults the server text to
				// "(local)".
				if (string.IsNullOrEmpty(_Hostname))
				{
					m_Server.Text = "(local)";
				}
			}
		}

		private delegate string[] DatabaseFetcher(ServerCredentials arg, bool force, out string error);

		private sealed class ServerCredentials
		{
			readonly internal string Server;
			readonly internal string Username2;
			readonly internal string Password2;

			internal ServerCredentials(string server, string username, string password)
			{
				Server = server;

				// Only when both values are empty are nulls passed on to GetDatabases; if just one
				// is empty, both are kept as given.
				if (string.IsNullOrEmpty(username) && string.IsNullOrEmpty(password))
				{
					Username2 = Password2 = null;
				}
				else
				{
					Username2 = username;
					Password2 = password;
				}
			}
		}

		private string[] Fetch(ServerCredentials serverSpec, bool force, out string error)
		{
			if (serverSpec == null)
			{
				throw new ArgumentNullException("server");
			}
			// The error text is read from LastError right after the call, not returned by it.
			string[] databases = _DatabaseSource.GetDatabases(serverSpec.Server,
				serverSpec.Username2, serverSpec.Password2, force);
			error = _DatabaseSource.LastError;
			return databases;
		}

		private delegate void FetchCompletedCallback(ComboBoxEdit combo, string[] values, string error, int number);

		private void FetchResultsAsync(ComboBoxEdit cb, DatabaseFetcher updateMethod, bool force, ServerCredentials arg) {
			if (this._isInUpdate) {
				return;
			}
			cb.Properties.Items.BeginUpdate();
			// The list is reduced to a single entry, which becomes "<Fetching...>" while the fetch
			// runs.
			if (cb.Properties.Items.Count == 0) {
				cb.Properties.Items.Add("<Fetching...>");
			} else if (cb.Properties.Items.Count > 1) {
				while (cb.Properties.Items.Count > 1) {
					cb.Properties.Items.RemoveAt(cb.Properties.Items.Count - 1);
				}
			}
			cb.Properties.Items[0] = "<Fetching...>";
			cb.Properties.Items.EndUpdate();

			bool finished = false;
			bool immediateUpdate = true;
			object fetchFinishedMonitor = new object();
			string[] result = null;
			string error = null;
			int thisUpdate = 0;

			// The first fetch for a combo gets number 0, and each later one gets the previous
			// number plus 1.
			if (_updateCount.ContainsKey(cb)) {
				thisUpdate = _updateCount[cb] + 1;
			}
			_updateCount[cb] = thisUpdate;

			// The lock is taken before the work item is queued, so the worker cannot set finished
			// until Wait releases the monitor. A result ready within 50 ms is applied inline.
			// Otherwise immediateUpdate is set to false while the lock is still held, and the
			// worker later posts the result with BeginInvoke. An InvalidOperationException from
			// BeginInvoke is swallowed.
			lock (fetchFinishedMonitor) {
				ThreadPool.QueueUserWorkItem((object state) => {
					result = updateMethod(arg, force, out error);
					lock (fetchFinishedMonitor) {
						finished = true;

						if (!immediateUpdate) {
							try {
								BeginInvoke(new FetchCompletedCallback(ThreadUpdateCombo), new object[] { cb, result, error, thisUpdate });
							} catch (InvalidOperationException) {}
						}
						Monitor.PulseAll(fetchFinishedMonitor);
					}
				});
				Monitor.Wait(fetchFinishedMonitor, 50);
				immediateUpdate = false;
				if (finished) {
					ThreadUpdateCombo(cb, result, error, thisUpdate);
				}
			}
		}

		private void ThreadUpdateCombo(ComboBoxEdit cb, string[] values, string error, int number) {
			if (this.IsDisposed) {
				return;
			}

			// Results whose number no longer matches the combo's current generation are ignored.
			if (_updateCount.ContainsKey(cb) && _updateCount[cb] == number) {
				bool wasDropped = cb.IsPopupOpen;

				if (!string.IsNullOrEmpty(error)) {
					// Errors become a message box while the popup is open or a QueryPopUp refresh
					// is running; otherwise the combo turns pink and shows the error as its
					// tooltip.
					if (cb.IsPopupOpen || (_needsUpdate.ContainsKey(cb) && _needsUpdate[cb])) {
						cb.BackColor = System.Drawing.SystemColors.Window;
						cb.ToolTip = null;
						this.DatabaseError = error;
					} else {
						cb.BackColor = System.Drawing.Color.Pink;
						cb.ToolTip = error;
					}
				} else {
					cb.BackColor = System.Drawing.SystemColors.Window;
					cb.ToolTip = null;
				}

				cb.Properties.Items.Clear();
				cb.SuspendLayout();
				cb.Properties.Items.BeginUpdate();
				try {
					List<string> itemList = new List<string>(values);
					itemList.Sort(delegate(string x, string y) { return string.Compare(x, y, true); });
					itemList.Insert(0, "<Refresh...>");
					cb.Properties.Items.AddRange(itemList);
				} finally {
					cb.Properties.Items.EndUpdate();
					cb.ResumeLayout();
				}

				try {
					// The flag stops the reopened popup from starting a new fetch through
					// FetchResultsAsync, and finally clears it even if ShowPopup throws.
					this._isInUpdate = true;
					if (wasDropped) {
						cb.ShowPopup();
					}
				} finally {
					this._isInUpdate = false;
				}
			}
		}

		private static void InitialiseSQLServers(object fetchArgs)
		{
			// The returned list is not kept here; this call only forces a lookup.
			globalServerSource.GetServers(true);
		}
	}
}
