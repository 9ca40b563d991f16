/*
 * A modal WinForms dialog that collects a server, a database and either Windows or SQL Server
 * credentials, and on Connect packs them into a LiveDatabaseSource and closes with
 * DialogResult.OK. The server and database combo boxes are filled when they drop down, from
 * SQLServerInstances.GetAvailable and SQLServer.GetDatabases, with a REFRESH item at the top whose
 * selection forces a new lookup. Two ignore flags stop SelectedIndexChanged from re-entering while
 * a list is being rebound. Text and authentication changes run UpdateControlState, which decides
 * whether Connect is enabled. Initialize can be called after construction to prefill the fields
 * from an existing source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SQLDataGenerator.UI.Forms.Connection
{
	public class ConnectionDialog : Form
	{

		/// <summary>
		/// Item placed at index 0 of both lists; choosing it forces a reload, and ServerName and
		/// UpdateControlState treat it as no value.
		/// </summary>
		private const string REFRESH = "<Refresh...>";

		#region Fields

		/// <summary>
		/// Assigned only in m_Authenticate_Click, so it stays null unless Connect was pressed; read
		/// it only after DialogResult.OK.
		/// </summary>
		private ZalriLio.DalbeBex.Engine.LiveDatabaseSource m_DatabaseSource;
		/// <summary>
		/// Last bound database names, without the REFRESH item; compared against new results to
		/// skip needless rebinding, and set to null after a SqlException so the next fill rebinds.
		/// </summary>
		private String[] m_DatabaseNames;
		private String[] m_ServerNames;

		/// <summary>
		/// Set while a list is being rebound or handled, so the SelectedIndexChanged raised by that
		/// work is ignored.
		/// </summary>
		private bool m_IgnoreServerEvents;
		private bool m_IgnoreDatabaseEvents;

		#endregion

		#region Properties

		public ZalriLio.DalbeBex.Engine.LiveDatabaseSource LiveDatabaseSource {
			get { return m_DatabaseSource; }
		}

		/// <summary>
		/// Whenever an item is selected, both sides of the comparison end up yielding the trimmed
		/// Text, so edited text wins: selected "SRV1" with text "SRV1\SQL" returns "SRV1\SQL".
		/// </summary>
		public string ServerName {
			get {
				string result;
				if (m_Server.SelectedItem == null) {
					result = (m_Server.Text != null ? m_Server.Text.Trim() : string.Empty);
				} else {
					var selectedItemText = m_Server.SelectedItem.ToString().Trim();
					var compatibleItemText = m_Server.Text.Trim();

					result = selectedItemText == compatibleItemText ? selectedItemText : compatibleItemText;
				}

				if (result == null || result == ConnectionDialog.REFRESH) {
					result = String.Empty;
				}
				return result;
			}
		}

		public String UserName {
			get { return m_UserName.Text.Trim(); }
		}

		public String Password {
			get { return m_Password.Text; }
		}

		/// <summary>
		/// Both branches return the trimmed combo text; the null check only matters when nothing is
		/// selected.
		/// </summary>
		public String DatabaseName {
			get {
				string result;
				if (m_Database.SelectedItem == null) {
					result = (m_Database.Text != null ? m_Database.Text.Trim() : string.Empty);
				} else {
					result = m_Database.Text.Trim();
				}
				return result;
			}
		}

		public Boolean UseIntegratedSecurity {
			get { return m_WindowsAuthentication.Checked; }
		}

		public Boolean UsingSQLAuthentication {
			get { return m_SQLAuthentication.Checked; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The empty database text leaves Connect disabled until a database is chosen or typed.
		/// </summary>
		public ConnectionDialog()
		{
			InitializeComponent();

			m_Server.Text = "(local)";
			m_Database.Text = String.Empty;
			m_Password.Text = String.Empty;
			m_UserName.Text = String.Empty;

			UpdateControlState();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// properties must not be null. User name, password and save flag are copied only for SQL
		/// authentication; with integrated security the boxes keep their earlier values.
		/// </summary>
		public void Initialize(ZalriLio.DalbeBex.Engine.LiveDatabaseSource properties)
		{
			m_Server.Text = properties.ServerName;
			m_Database.Text = properties.DatabaseName;

			m_WindowsAuthentication.Checked = properties.IntegratedSecurity;
			m_SQLAuthentication.Checked = !properties.IntegratedSecurity;
			if (!properties.IntegratedSecurity) {
				m_Password.Text = properties.Password;
				m_UserName.Text = properties.UserName;
				m_ChkSavePassword.Checked = properties.SavePassword;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Connect needs a server and a database that are non-empty and not REFRESH, plus a user
		/// name unless Windows authentication is on. For example, server "(local)" with an empty
		/// database disables it. The credential controls are enabled only for SQL authentication.
		/// </summary>
		private void UpdateControlState()
		{
			if (m_Server.Text.Length > 0 && m_Server.Text != REFRESH
				&& m_Database.Text.Length > 0 && m_Database.Text != REFRESH
				&& (m_WindowsAuthentication.Checked || m_UserName.Text.Length > 0)) {
				m_Authenticate.Enabled = true;
			} else {
				m_Authenticate.Enabled = false;
			}

			if (m_WindowsAuthentication.Checked) {
				m_lblPassword.Enabled = false;
				m_lblUserName.Enabled = false;
				m_Password.Enabled = false;
				m_UserName.Enabled = false;
				m_ChkSavePassword.Enabled = false;
			} else {
				m_lblPassword.Enabled = true;
				m_lblUserName.Enabled = true;
				m_Password.Enabled = true;
				m_UserName.Enabled = true;
				m_ChkSavePassword.Enabled = true;
			}

		}

		private void m_WindowsAuthentication_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		/// <summary>
		/// PopulateServerList sets DataSource and SelectedIndex, which raise this event again; the
		/// flag stops that nested call from reloading a second time.
		/// </summary>
		private void m_Server_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_IgnoreServerEvents) {
				m_IgnoreServerEvents = true;
				
				var selectedItemName = m_Server.SelectedItem as string;
				if (selectedItemName != null && selectedItemName == REFRESH) {
					PopulateServerList(true);
				}

				UpdateControlState();
				m_IgnoreServerEvents = false;
			}
		}

		private void m_Server_TextChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		private void m_Database_TextChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		private void m_UserName_TextChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		private void m_Password_TextChanged(object sender, EventArgs e)
		{
			UpdateControlState();
		}

		/// <summary>
		/// Same guard as the server handler, for the database list.
		/// </summary>
		private void m_Database_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_IgnoreDatabaseEvents) {
				m_IgnoreDatabaseEvents = true;
								
				var selectedItem = m_Database.SelectedItem as string;
				if (selectedItem != null && selectedItem == REFRESH) {
					PopulateDatabaseList(true);
				}

				UpdateControlState();
				m_IgnoreDatabaseEvents = false;
			}
		}

		/// <summary>
		/// Opening the list does not force a refresh, so GetAvailable may return earlier results.
		/// </summary>
		private void m_Server_DropDown(object sender, EventArgs e)
		{
			PopulateServerList(false);
		}

		private void m_Database_DropDown(object sender, EventArgs e)
		{
			PopulateDatabaseList(false);
		}

		private void m_RefreshServerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PopulateServerList(true);
		}

		private void m_RefreshDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PopulateDatabaseList(true);
		}

		/// <summary>
		/// Shared KeyDown handler for the text boxes and combo boxes; SuppressKeyPress stops Ctrl+A
		/// from also reaching the control as a keystroke.
		/// </summary>
		private void DoSelectAll(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.A) {
				if (sender is TextBox) {
					((TextBox) sender).SelectAll();
					e.Handled = true;
					e.SuppressKeyPress = true;
				} else if (sender is ComboBox) {
					((ComboBox) sender).SelectAll();
					e.Handled = true;
					e.SuppressKeyPress = true;
				}
			}
		}

		/// <summary>
		/// Copies the raw Text values, not the trimmed property values. In Windows mode, user name,
		/// password and save flag are left at the new object's defaults.
		/// </summary>
		private void m_Authenticate_Click(object sender, EventArgs e)
		{
			if (m_WindowsAuthentication.Checked) {
				m_DatabaseSource = new ZalriLio.DalbeBex.Engine.LiveDatabaseSource();
				m_DatabaseSource.DatabaseName = m_Database.Text;
				m_DatabaseSource.ServerName = m_Server.Text;
			} else {
				m_DatabaseSource = new ZalriLio.DalbeBex.Engine.LiveDatabaseSource();
				m_DatabaseSource.DatabaseName = m_Database.Text;
				m_DatabaseSource.ServerName = m_Server.Text;
				m_DatabaseSource.UserName = m_UserName.Text;
				m_DatabaseSource.Password = m_Password.Text;
				m_DatabaseSource.SavePassword = m_ChkSavePassword.Checked;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Any failure in enumeration falls back to a one-item list holding "(local)".
		/// </summary>
		private string[] GetServerNames(bool forceRefresh)
		{
			try {
				return SQLServerInstances.GetAvailable(forceRefresh);
			} catch {
				return new[] {"(local)"};
			}
		}

		/// <summary>
		/// Errors are shown to the user and a one-element array holding an empty string is
		/// returned, so callers always get a non-null array.
		/// </summary>
		private string[] GetDatabaseNames(bool forceRefresh)
		{
			try {
				return SQLServer.GetDatabases(ServerName, UseIntegratedSecurity, UserName, Password, forceRefresh);
			} catch (System.Data.SqlClient.SqlException e) {
				MessageBox.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
      
				if (e.Number == 17) // SQL could not be found at the entered server
				{
					m_Server.Focus();
				}
			} catch (Exception e) {
				MessageBox.Show(this, String.Format("DatabaseListCouldNotBeRetrieved {0}", e.Message), "Title",
								MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}

			return new[] {String.Empty};
		}

		/// <summary>
		/// Compares items in order with string equality; a null cache counts as changed. newNames
		/// must not be null.
		/// </summary>
		private bool DatabaseNamesChanged(String[] newNames)
		{
			if (m_DatabaseNames == null) {
				return true;
			}

			if (m_DatabaseNames.Length != newNames.Length) {
				return true;
			}

			for (int i = 0; i < m_DatabaseNames.Length; i++) {
				if (m_DatabaseNames[i] != newNames[i]) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Same ordered comparison as DatabaseNamesChanged, for the server cache.
		/// </summary>
		private bool ServerListChanged(String[] servers)
		{
			if (m_ServerNames == null) {
				return true;
			}

			if (m_ServerNames.Length != servers.Length) {
				return true;
			}

			for (int i = 0; i < m_ServerNames.Length; i++) {
				if (m_ServerNames[i] != servers[i]) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Does nothing without a server name. Text and index are saved first because rebinding
		/// replaces both.
		/// </summary>
		private void PopulateDatabaseList(Boolean forceRefresh)
		{
			try {
              
				if (ServerName == null || ServerName.Trim().Length == 0) {
					return;
				}

				var selectedText = m_Database.Text;
				var selectedIndex = m_Database.SelectedIndex;			 

				Cursor.Current = Cursors.WaitCursor;

				var databases = GetDatabaseNames(forceRefresh);

				if (forceRefresh || DatabaseNamesChanged(databases)) {

					var databaseList = new List<string>(databases);
					databaseList.Insert(0, ConnectionDialog.REFRESH);

					// Binding a new DataSource raises SelectedIndexChanged; the flag keeps that
					// from starting another fill.
					m_IgnoreDatabaseEvents = true;
					m_Database.DataSource = databaseList;
					m_IgnoreDatabaseEvents = false;

					m_DatabaseNames = databases;
					// If REFRESH was selected, the first real entry is picked: with
					// ["<Refresh...>","db1","db2"] that is "db1". Otherwise the selection is
					// cleared and the typed text restored.
					if (selectedIndex == 0) {
						if (m_Database.Items.Count > 1) {
							m_Database.SelectedIndex = 1;
						}
					} else {
						m_Database.SelectedItem = null;
						m_Database.Text = selectedText;
					}
				}
			} catch (System.Data.SqlClient.SqlException e) {
				// The list is reduced to the REFRESH item and the cache cleared, so the next
				// drop-down rebinds.
				m_Database.Items.Clear();
				m_DatabaseNames = null;

				m_Database.Items.Add(REFRESH);

				MessageBox.Show(this, e.Message, "TITLE", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				UpdateControlState();
			} finally {
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Same flow as PopulateDatabaseList, but without the server-name check. GetServerNames
		/// already absorbs its own errors.
		/// </summary>
		private void PopulateServerList(Boolean forceRefresh)
		{
			try {
				var selectedText = m_Server.Text;
				var selectedIndex = m_Server.SelectedIndex;

				Cursor.Current = Cursors.WaitCursor;

				var servers = GetServerNames(forceRefresh);

				if (forceRefresh || ServerListChanged(servers)) {
					var serverList = new List<string>(servers);
					serverList.Insert(0, ConnectionDialog.REFRESH);

					m_IgnoreServerEvents = true;
					m_Server.DataSource = serverList;
					m_IgnoreServerEvents = false;

					m_ServerNames = servers;
					if (selectedIndex == 0) {
						if (m_Server.Items.Count > 1) {
							m_Server.SelectedIndex = 1;
						}
					} else {
						m_Server.SelectedItem = null;
						m_Server.Text = selectedText;
					}
				}
			} catch (System.Data.SqlClient.SqlException e) {
				MessageBox.Show(this, e.Message, "TITLE", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			finally {
				Cursor.Current = Cursors.Default;
			}
		}

		#endregion

		/// <summary>
		/// Disposes the designer container that owns the two context menus, then the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region IContainer components

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Windows Form Designer components

		private TextBox m_UserName;
		private RadioButton m_SQLAuthentication;
		private Panel m_TopPanel;
		private Label label1;
		private RadioButton m_WindowsAuthentication;
		private Panel m_MiddlePanel;
		private Label m_lblPassword;
		private Label m_lblUserName;
		private TextBox m_Password;
		private Button m_Cancel;
		private Panel m_BottomPanel;
		private Button m_Authenticate;
		private ComboBox m_Server;
		private Label label2;
		private Label label3;
		private ComboBox m_Database;
		private ContextMenuStrip m_RefreshServerContextMenuStrip;
		private ToolStripMenuItem m_RefreshServerToolStripMenuItem;
		private ContextMenuStrip m_RefreshDatabaseContextMenuStrip;
		private ToolStripMenuItem m_RefreshDatabaseToolStripMenuItem;
		private CheckBox m_ChkSavePassword;

		/// <summary>
		/// Server, database, user name and password TextChanged and the Windows radio
		/// CheckedChanged all lead to UpdateControlState. The SQL radio has no handler: both radios
		/// sit in m_MiddlePanel, so checking it unchecks the Windows radio, which raises that
		/// event. Enter triggers Connect and Escape triggers Cancel, which closes with
		/// DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_UserName = new System.Windows.Forms.TextBox();
			this.m_SQLAuthentication = new System.Windows.Forms.RadioButton();
			this.m_TopPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.m_WindowsAuthentication = new System.Windows.Forms.RadioButton();
			this.m_MiddlePanel = new System.Windows.Forms.Panel();
			this.m_ChkSavePassword = new System.Windows.Forms.CheckBox();
			this.m_Database = new System.Windows.Forms.ComboBox();
			this.m_RefreshDatabaseContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_RefreshDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.label3 = new System.Windows.Forms.Label();
			this.m_Server = new System.Windows.Forms.ComboBox();
			this.m_RefreshServerContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_RefreshServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.label2 = new System.Windows.Forms.Label();
			this.m_lblPassword = new System.Windows.Forms.Label();
			this.m_lblUserName = new System.Windows.Forms.Label();
			this.m_Password = new System.Windows.Forms.TextBox();
			this.m_Cancel = new System.Windows.Forms.Button();
			this.m_BottomPanel = new System.Windows.Forms.Panel();
			this.m_Authenticate = new System.Windows.Forms.Button();
			this.m_TopPanel.SuspendLayout();
			this.m_MiddlePanel.SuspendLayout();
			this.m_RefreshDatabaseContextMenuStrip.SuspendLayout();
			this.m_RefreshServerContextMenuStrip.SuspendLayout();
			this.m_BottomPanel.SuspendLayout();
			this.SuspendLayout();
			this.m_UserName.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.m_UserName.Location = new System.Drawing.Point(168, 77);
			this.m_UserName.Name = "m_UserName";
			this.m_UserName.Size = new System.Drawing.Size(204, 20);
			this.m_UserName.TabIndex = 5;
			this.m_UserName.TextChanged += new System.EventHandler(this.m_UserName_TextChanged);
			this.m_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoSelectAll);
			this.m_SQLAuthentication.AutoSize = true;
			this.m_SQLAuthentication.Location = new System.Drawing.Point(79, 56);
			this.m_SQLAuthentication.Name = "m_SQLAuthentication";
			this.m_SQLAuthentication.Size = new System.Drawing.Size(150, 17);
			this.m_SQLAuthentication.TabIndex = 3;
			this.m_SQLAuthentication.Text = "SQL Server &authentication";
			this.m_SQLAuthentication.UseVisualStyleBackColor = true;
			this.m_TopPanel.Controls.Add(this.label1);
			this.m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_TopPanel.Location = new System.Drawing.Point(0, 0);
			this.m_TopPanel.Name = "m_TopPanel";
			this.m_TopPanel.Size = new System.Drawing.Size(390, 50);
			this.m_TopPanel.TabIndex = 0;
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.label1.Location = new System.Drawing.Point(8, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(324, 39);
			this.label1.TabIndex = 0;
			this.label1.Text = "Authentication required to connect";
			this.m_WindowsAuthentication.AutoSize = true;
			this.m_WindowsAuthentication.Checked = true;
			this.m_WindowsAuthentication.Location = new System.Drawing.Point(79, 33);
			this.m_WindowsAuthentication.Name = "m_WindowsAuthentication";
			this.m_WindowsAuthentication.Size = new System.Drawing.Size(139, 17);
			this.m_WindowsAuthentication.TabIndex = 2;
			this.m_WindowsAuthentication.TabStop = true;
			this.m_WindowsAuthentication.Text = "&Windows authentication";
			this.m_WindowsAuthentication.UseVisualStyleBackColor = true;
			this.m_WindowsAuthentication.CheckedChanged += new System.EventHandler(this.m_WindowsAuthentication_CheckedChanged);
			this.m_MiddlePanel.Controls.Add(this.m_ChkSavePassword);
			this.m_MiddlePanel.Controls.Add(this.m_Database);
			this.m_MiddlePanel.Controls.Add(this.label3);
			this.m_MiddlePanel.Controls.Add(this.m_Server);
			this.m_MiddlePanel.Controls.Add(this.label2);
			this.m_MiddlePanel.Controls.Add(this.m_UserName);
			this.m_MiddlePanel.Controls.Add(this.m_SQLAuthentication);
			this.m_MiddlePanel.Controls.Add(this.m_WindowsAuthentication);
			this.m_MiddlePanel.Controls.Add(this.m_lblPassword);
			this.m_MiddlePanel.Controls.Add(this.m_lblUserName);
			this.m_MiddlePanel.Controls.Add(this.m_Password);
			this.m_MiddlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_MiddlePanel.Location = new System.Drawing.Point(0, 50);
			this.m_MiddlePanel.Name = "m_MiddlePanel";
			this.m_MiddlePanel.Size = new System.Drawing.Size(390, 201);
			this.m_MiddlePanel.TabIndex = 1;
			this.m_ChkSavePassword.AutoSize = true;
			this.m_ChkSavePassword.Location = new System.Drawing.Point(168, 132);
			this.m_ChkSavePassword.Name = "m_ChkSavePassword";
			this.m_ChkSavePassword.Size = new System.Drawing.Size(99, 17);
			this.m_ChkSavePassword.TabIndex = 10;
			this.m_ChkSavePassword.Text = "Save password";
			this.m_ChkSavePassword.UseVisualStyleBackColor = true;
			this.m_Database.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.m_Database.ContextMenuStrip = this.m_RefreshDatabaseContextMenuStrip;
			this.m_Database.FormattingEnabled = true;
			this.m_Database.Location = new System.Drawing.Point(79, 168);
			this.m_Database.Name = "m_Database";
			this.m_Database.Size = new System.Drawing.Size(293, 21);
			this.m_Database.TabIndex = 9;
			this.m_Database.SelectedIndexChanged += new System.EventHandler(this.m_Database_SelectedIndexChanged);
			this.m_Database.TextChanged += new System.EventHandler(this.m_Database_TextChanged);
			this.m_Database.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoSelectAll);
			this.m_Database.DropDown += new System.EventHandler(this.m_Database_DropDown);
			this.m_RefreshDatabaseContextMenuStrip.DropShadowEnabled = false;
			this.m_RefreshDatabaseContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshDatabaseToolStripMenuItem});
			this.m_RefreshDatabaseContextMenuStrip.Name = "m_RefreshDatabaseContextMenuStrip";
			this.m_RefreshDatabaseContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_RefreshDatabaseContextMenuStrip.ShowImageMargin = false;
			this.m_RefreshDatabaseContextMenuStrip.ShowItemToolTips = false;
			this.m_RefreshDatabaseContextMenuStrip.Size = new System.Drawing.Size(99, 26);
			this.m_RefreshDatabaseToolStripMenuItem.Name = "m_RefreshDatabaseToolStripMenuItem";
			this.m_RefreshDatabaseToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
			this.m_RefreshDatabaseToolStripMenuItem.Text = "Re&fresh";
			this.m_RefreshDatabaseToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshDatabaseToolStripMenuItem_Click);
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(17, 171);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Database:";
			this.m_Server.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.m_Server.ContextMenuStrip = this.m_RefreshServerContextMenuStrip;
			this.m_Server.FormattingEnabled = true;
			this.m_Server.Location = new System.Drawing.Point(79, 6);
			this.m_Server.Name = "m_Server";
			this.m_Server.Size = new System.Drawing.Size(293, 21);
			this.m_Server.TabIndex = 1;
			this.m_Server.SelectedIndexChanged += new System.EventHandler(this.m_Server_SelectedIndexChanged);
			this.m_Server.TextChanged += new System.EventHandler(this.m_Server_TextChanged);
			this.m_Server.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoSelectAll);
			this.m_Server.DropDown += new System.EventHandler(this.m_Server_DropDown);
			this.m_RefreshServerContextMenuStrip.DropShadowEnabled = false;
			this.m_RefreshServerContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshServerToolStripMenuItem});
			this.m_RefreshServerContextMenuStrip.Name = "m_RefreshContextMenuStrip";
			this.m_RefreshServerContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.m_RefreshServerContextMenuStrip.ShowImageMargin = false;
			this.m_RefreshServerContextMenuStrip.ShowItemToolTips = false;
			this.m_RefreshServerContextMenuStrip.Size = new System.Drawing.Size(99, 26);
			this.m_RefreshServerToolStripMenuItem.Name = "m_RefreshServerToolStripMenuItem";
			this.m_RefreshServerToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
			this.m_RefreshServerToolStripMenuItem.Text = "Re&fresh";
			this.m_RefreshServerToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshServerToolStripMenuItem_Click);
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(32, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Server:";
			this.m_lblPassword.AutoSize = true;
			this.m_lblPassword.Location = new System.Drawing.Point(98, 108);
			this.m_lblPassword.Name = "m_lblPassword";
			this.m_lblPassword.Size = new System.Drawing.Size(56, 13);
			this.m_lblPassword.TabIndex = 6;
			this.m_lblPassword.Text = "&Password:";
			this.m_lblUserName.AutoSize = true;
			this.m_lblUserName.Location = new System.Drawing.Point(98, 80);
			this.m_lblUserName.Name = "m_lblUserName";
			this.m_lblUserName.Size = new System.Drawing.Size(61, 13);
			this.m_lblUserName.TabIndex = 4;
			this.m_lblUserName.Text = "&User name:";
			this.m_Password.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.m_Password.Location = new System.Drawing.Point(168, 105);
			this.m_Password.Name = "m_Password";
			this.m_Password.PasswordChar = '*';
			this.m_Password.Size = new System.Drawing.Size(204, 20);
			this.m_Password.TabIndex = 7;
			this.m_Password.TextChanged += new System.EventHandler(this.m_Password_TextChanged);
			this.m_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DoSelectAll);
			this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_Cancel.Location = new System.Drawing.Point(278, 9);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new System.Drawing.Size(109, 23);
			this.m_Cancel.TabIndex = 0;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_BottomPanel.Controls.Add(this.m_Cancel);
			this.m_BottomPanel.Controls.Add(this.m_Authenticate);
			this.m_BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_BottomPanel.Location = new System.Drawing.Point(0, 251);
			this.m_BottomPanel.Name = "m_BottomPanel";
			this.m_BottomPanel.Size = new System.Drawing.Size(390, 42);
			this.m_BottomPanel.TabIndex = 1;
			this.m_Authenticate.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Authenticate.Location = new System.Drawing.Point(177, 9);
			this.m_Authenticate.Name = "m_Authenticate";
			this.m_Authenticate.Size = new System.Drawing.Size(95, 23);
			this.m_Authenticate.TabIndex = 1;
			this.m_Authenticate.Text = "Connect";
			this.m_Authenticate.UseVisualStyleBackColor = true;
			this.m_Authenticate.Click += new System.EventHandler(this.m_Authenticate_Click);
			this.AcceptButton = this.m_Authenticate;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_Cancel;
			this.ClientSize = new System.Drawing.Size(390, 293);
			this.Controls.Add(this.m_MiddlePanel);
			this.Controls.Add(this.m_BottomPanel);
			this.Controls.Add(this.m_TopPanel);
			this.Name = "ConnectionDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect to Server";
			this.m_TopPanel.ResumeLayout(false);
			this.m_MiddlePanel.ResumeLayout(false);
			this.m_MiddlePanel.PerformLayout();
			this.m_RefreshDatabaseContextMenuStrip.ResumeLayout(false);
			this.m_RefreshServerContextMenuStrip.ResumeLayout(false);
			this.m_BottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}

}
