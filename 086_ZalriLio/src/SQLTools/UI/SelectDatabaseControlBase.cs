/*
 * Provides a reusable picker for a SQL server, a sign-in mode with user name and password, and a
 * database, with virtual hooks a subclass overrides to supply server and database names. Lists are
 * filled lazily when a combo drops down or an arrow key is pressed. They are cached so an
 * unchanged result leaves the combo alone, and each is headed by a shared "<Refresh...>" sentinel
 * whose selection forces a reload. EnableActions recomputes which fields are usable after each
 * relevant edit, so the user must give a server, then a user name for SQL sign-in, before a
 * database can be chosen. The m_bPopulating, m_IgnoreServerEvents and m_IgnoreDatabaseEvents flags
 * keep list rebuilding from raising change events or recursive refreshes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.SQL;

namespace ZalriLio.SQLTools.UI
{
	internal class SelectDatabaseControlBase : System.Windows.Forms.UserControl
	{

		#region Base Class Support

		protected System.Windows.Forms.TextBox txtUserName1;
		protected System.Windows.Forms.RadioButton optWindowsAuthentication1;
		protected ImageComboBox cboServer1;
		protected System.Windows.Forms.RadioButton optSQLAuthentication1;
		protected System.Windows.Forms.TextBox txtPassword1;
		protected ImageComboBox cboDatabase1;

		/// <summary>
		/// One shared sentinel instance heads both lists; code recognises it by an is RefreshItem
		/// test on the entry value, and ServerName and DatabaseName report it as an empty string.
		/// </summary>
		private static readonly RefreshItem ITEM_REFRESH = new RefreshItem();

		public event EventHandler ServerChanged;

		public event EventHandler AuthenticationModeChanged;

		public event EventHandler UsernameChanged;

		public event EventHandler PasswordChanged;

		public event EventHandler DatabaseChanged;

		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Used as the caption of the error boxes shown while filling the lists; settable through
        /// SQLProductName.
        /// </summary>
        string m_ProductName = "SQL Compare";

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

		}

		#endregion

		#region Auxiliary Classes

		/// <summary>
		/// Only ToString matters here: it supplies the text displayed for the sentinel entry.
		/// </summary>
		private class RefreshItem {
			public override string ToString() {
				//	Return a nice looking string
				return "<Refresh...>";
			}
		}

		#endregion

		#region Constructors

		public SelectDatabaseControlBase()
		{
			InitializeComponent();

			// Run after the designer code so the fields start enabled or disabled to match the
			// designer defaults, such as Windows sign-in being checked.
			EnableActions();

			//	Set the maximum number of controls in the combo boxes
			cboServer1.MaxDropDownItems = 12;
			cboDatabase1.MaxDropDownItems = 12;
		}

		#endregion

		#region Windows Forms Code

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDatabaseControlBase));
			this.txtUserName1 = new System.Windows.Forms.TextBox();
			this.m_UsernameLabel = new System.Windows.Forms.Label();
			this.optWindowsAuthentication1 = new System.Windows.Forms.RadioButton();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.optSQLAuthentication1 = new System.Windows.Forms.RadioButton();
			this.txtPassword1 = new System.Windows.Forms.TextBox();
			this.m_PasswordLabel = new System.Windows.Forms.Label();
			this.contextMenu2 = new System.Windows.Forms.ContextMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.m_DatabaseLabel = new System.Windows.Forms.Label();
			this.m_ServerLabel = new System.Windows.Forms.Label();
			this.m_cbSavePassword = new System.Windows.Forms.CheckBox();
			this.cboServer1 = new ImageComboBox();
			this.cboDatabase1 = new ImageComboBox();
			this.SuspendLayout();
			// 
			// txtUserName1
			// 
			resources.ApplyResources(this.txtUserName1, "txtUserName1");
			this.txtUserName1.Name = "txtUserName1";
			this.txtUserName1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtUserName1_KeyUp);
			this.txtUserName1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AllowSelectAll);
			// 
			// m_UsernameLabel
			// 
			resources.ApplyResources(this.m_UsernameLabel, "m_UsernameLabel");
			this.m_UsernameLabel.Name = "m_UsernameLabel";
			// 
			// optWindowsAuthentication1
			// 
			resources.ApplyResources(this.optWindowsAuthentication1, "optWindowsAuthentication1");
			this.optWindowsAuthentication1.Checked = true;
			this.optWindowsAuthentication1.Name = "optWindowsAuthentication1";
			this.optWindowsAuthentication1.TabStop = true;
			this.optWindowsAuthentication1.CheckedChanged += new System.EventHandler(this.optWindowsAuthentication1_CheckedChanged);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			resources.ApplyResources(this.menuItem1, "menuItem1");
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// optSQLAuthentication1
			// 
			resources.ApplyResources(this.optSQLAuthentication1, "optSQLAuthentication1");
			this.optSQLAuthentication1.Name = "optSQLAuthentication1";
			// 
			// txtPassword1
			// 
			resources.ApplyResources(this.txtPassword1, "txtPassword1");
			this.txtPassword1.Name = "txtPassword1";
			this.txtPassword1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPassword1_KeyUp);
			this.txtPassword1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AllowSelectAll);
			// 
			// m_PasswordLabel
			// 
			resources.ApplyResources(this.m_PasswordLabel, "m_PasswordLabel");
			this.m_PasswordLabel.Name = "m_PasswordLabel";
			// 
			// contextMenu2
			// 
			this.contextMenu2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuItem3});
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 0;
			resources.ApplyResources(this.menuItem3, "menuItem3");
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			// 
			// menuItem2
			// 
			this.menuItem2.Index = -1;
			resources.ApplyResources(this.menuItem2, "menuItem2");
			// 
			// m_DatabaseLabel
			// 
			resources.ApplyResources(this.m_DatabaseLabel, "m_DatabaseLabel");
			this.m_DatabaseLabel.Name = "m_DatabaseLabel";
			// 
			// m_ServerLabel
			// 
			resources.ApplyResources(this.m_ServerLabel, "m_ServerLabel");
			this.m_ServerLabel.Name = "m_ServerLabel";
			// 
			// m_cbSavePassword
			// 
			this.m_cbSavePassword.Checked = true;
			this.m_cbSavePassword.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.m_cbSavePassword, "m_cbSavePassword");
			this.m_cbSavePassword.Name = "m_cbSavePassword";
			// 
			// cboServer1
			// 
			resources.ApplyResources(this.cboServer1, "cboServer1");
			this.cboServer1.ContextMenu = this.contextMenu1;
			this.cboServer1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cboServer1.ItemPadding = 3;
			this.cboServer1.MaxDropDownWidth = 350;
			this.cboServer1.Name = "cboServer1";
			this.cboServer1.SelectedIndexChanged += new System.EventHandler(this.cboServer1_SelectedIndexChanged);
			this.cboServer1.TextChanged += new System.EventHandler(this.cboServer1_TextChanged);
			this.cboServer1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboServer1_KeyDown);
			this.cboServer1.DropDown += new System.EventHandler(this.cboServer1_DropDown);
			// 
			// cboDatabase1
			// 
			resources.ApplyResources(this.cboDatabase1, "cboDatabase1");
			this.cboDatabase1.ContextMenu = this.contextMenu2;
			this.cboDatabase1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.cboDatabase1.ItemPadding = 3;
			this.cboDatabase1.MaxDropDownWidth = 350;
			this.cboDatabase1.Name = "cboDatabase1";
			this.cboDatabase1.SelectedIndexChanged += new System.EventHandler(this.cboDatabase1_SelectedIndexChanged);
			this.cboDatabase1.TextChanged += new System.EventHandler(this.cboDatabase1_TextChanged);
			this.cboDatabase1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboDatabase1_KeyDown);
			this.cboDatabase1.DropDown += new System.EventHandler(this.cboDatabase1_DropDown);
			// 
			// SelectDatabaseControlBase
			// 
			this.Controls.Add(this.m_cbSavePassword);
			this.Controls.Add(this.m_ServerLabel);
			this.Controls.Add(this.m_DatabaseLabel);
			this.Controls.Add(this.txtUserName1);
			this.Controls.Add(this.m_UsernameLabel);
			this.Controls.Add(this.optWindowsAuthentication1);
			this.Controls.Add(this.cboServer1);
			this.Controls.Add(this.optSQLAuthentication1);
			this.Controls.Add(this.txtPassword1);
			this.Controls.Add(this.m_PasswordLabel);
			this.Controls.Add(this.cboDatabase1);
			this.Name = "SelectDatabaseControlBase";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion


		#region Virtual Methods


		/// <summary>
		/// Default list returned when a subclass does not override this; SelectDatabaseControl
		/// replaces it.
		/// </summary>
		public virtual string[] GetServerNames(bool forceRefresh)
		{
			string[] TheServers = new string[3] {"server1", "server2", "server3"};

			return TheServers;
		}
	
		public virtual string[] GetDatabaseNames(bool forceRefresh)
		{
			// Built from the current ServerName, e.g. server "s" gives "s DB1", "s DB2" and "s
			// DB3".
			string[] TheServers = new string[3] {ServerName + " DB1", ServerName + " DB2", ServerName + " DB3"};

			return TheServers;
		}

		#endregion

		#region Method for Initializing control to point initially
		public void Init(string serverName, string databaseName)
		{
			// Setting the database text first means handlers of the ServerChanged raised by the
			// server text already read the new DatabaseName; EnableActions then refreshes field
			// states.
			cboDatabase1.Text = databaseName;
			cboServer1.Text = serverName;
			EnableActions();
		}
		#endregion

		#region Properties
		public ValidState State
		{
			get
			{
				// Checked in order: a blank server or a blank database both yield
				// InvalidServerName. Then SQL sign-in with a blank trimmed user name yields
				// InvalidUsernamePassword. An empty password is accepted.
				if ((ServerName.Length == 0) || (DatabaseName.Length == 0))
					return ValidState.InvalidServerName;

				if (UsingSQLAuthentication && UserName.Length == 0)
					return ValidState.InvalidUsernamePassword;

				return ValidState.Valid;
			}
		}

        public string SQLProductName
        {
            get
            {
                return m_ProductName;
            }
            set
            {
                m_ProductName = value;
            }
        }


		public string ServerName
		{
			get 
			{
				// With nothing selected the trimmed typed text is returned; the refresh sentinel
				// reads as empty so it is never taken for a server.
				if (cboServer1.SelectedItem == null)
					return cboServer1.Text == null? string.Empty: cboServer1.Text.Trim();

				else if (((ImageComboBoxEntry) cboServer1.SelectedItem).Value is RefreshItem)
					return string.Empty;

				else
				{
					string SelectedText = cboServer1.SelectedItem.ToString().Trim();
					string TypedText = cboServer1.Text.Trim();
					// Both branches give the trimmed combo text, e.g. a selected "srv" edited to
					// "srv2" yields "srv2".
					return (SelectedText == TypedText)? SelectedText: TypedText;
				}
			}
		}

		public string UserName
		{
			get { return txtUserName1.Text.Trim(); }
		}

		public string Password
		{
			// The user name is trimmed, but the password is returned exactly as typed.
			get { return txtPassword1.Text; }
		}

		public string DatabaseName
		{
			get
			{
				// Same rules as ServerName, except that a real selection returns the trimmed combo
				// text directly.
				if (cboDatabase1.SelectedItem == null)
					return cboDatabase1.Text == null? string.Empty : cboDatabase1.Text.Trim();
				else if (((ImageComboBoxEntry) cboDatabase1.SelectedItem).Value is RefreshItem)
					return string.Empty;
				else
					return cboDatabase1.Text.Trim();
			}
		}

        private System.Windows.Forms.Label m_UsernameLabel;
        private System.Windows.Forms.Label m_PasswordLabel;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ContextMenu contextMenu2;
		private System.Windows.Forms.MenuItem menuItem3;
        /// <summary>
        /// Set only while a combo is being repopulated, so a SelectedIndexChanged on the refresh
        /// entry during population does not start another forced refresh.
        /// </summary>
        bool m_IgnoreServerEvents;
        bool m_IgnoreDatabaseEvents;
        private System.Windows.Forms.Label m_DatabaseLabel;
        private System.Windows.Forms.Label m_ServerLabel;
		protected System.Windows.Forms.CheckBox m_cbSavePassword;
        /// <summary>
        /// Last list shown in the server combo; ServerListChanged compares against it so an
        /// unchanged result skips repopulating. m_DatabaseNames plays the same role for databases.
        /// </summary>
        private string[] m_ServerNames;

        [DefaultValue(true)]
        public bool ShowSavePasswordField
        {
            get { return m_cbSavePassword.Visible; }
            set { m_cbSavePassword.Visible = value; }
        }

        public bool SavePassword
        {
                get { return m_cbSavePassword.Checked; }
        }
		
		/// <summary>
		/// Whether to use windows integrated authentication.
		/// </summary>
		public bool UseIntegratedSecurity
		{
			get { return optWindowsAuthentication1.Checked; }
		}
		
		public bool UsingSQLAuthentication
		{
			get { return optSQLAuthentication1.Checked; }
		}
		

		private string[] m_DatabaseNames;

		/// <summary>
		/// Last selected real (non-sentinel) entry, used to detect a new selection and to restore
		/// it after a refresh; m_DatabaseSelectedItem does the same for databases.
		/// </summary>
		private object m_ServerSelectedItem = null;

		private object m_DatabaseSelectedItem = null;

		/// <summary>
		/// True while either list is being filled; OnServerChanged and OnDatabaseChanged raise
		/// nothing while it is set.
		/// </summary>
		private bool m_bPopulating = false;

		private bool m_AllowSelectDatabase = true;

		public bool AllowSelectDatabase
		{
			get { return m_AllowSelectDatabase; }

			set
			{
				m_AllowSelectDatabase = value;
				// Only visibility changes here; EnableActions still manages the combo's Enabled
				// state.
				cboDatabase1.Visible = m_AllowSelectDatabase;
			}
		}

		#endregion

		#region Private Methods

		private void EnableActions()
		{
			bool IsEnabled = this.Enabled;
			// True in SQL sign-in mode; it gates the user name, password and save-password fields.
			bool State = !optWindowsAuthentication1.Checked;

			cboServer1.Enabled = Enabled;		// Always enabled

			// Determine if we have a good server name...
			bool IsGoodServer= false;
			// A server counts as good when a real entry is selected, or when nothing is selected
			// and non-blank text is typed; the refresh sentinel never counts.
			if (cboServer1.SelectedItem != null)
			{
				ImageComboBoxEntry x = (ImageComboBoxEntry) cboServer1.SelectedItem;
				if (!(x.Value is RefreshItem))
					IsGoodServer = true;
			}
			else
				IsGoodServer = ((cboServer1.Text != null) && cboServer1.Text.Trim().Length > 0);
			
			optWindowsAuthentication1.Enabled	= IsEnabled && IsGoodServer;
			optSQLAuthentication1.Enabled		= IsEnabled && IsGoodServer;
			m_UsernameLabel.Enabled				= IsEnabled && State && IsGoodServer;
			m_PasswordLabel.Enabled				= IsEnabled && State && IsGoodServer;
			txtUserName1.Enabled				= IsEnabled && State && IsGoodServer;

			bool HaveUserEntry					= (txtUserName1.Text != null) && (txtUserName1.Text.Trim().Length > 0);

			// Password and save-password also need a user name. For example, SQL sign-in with
			// server "s" and no user name leaves only the user name box usable among the
			// credentials.
			txtPassword1.Enabled				= IsEnabled && State && HaveUserEntry && IsGoodServer;
			m_cbSavePassword.Enabled				= IsEnabled && State && HaveUserEntry && IsGoodServer;
			// Under Windows sign-in the database list opens as soon as the server is good, but
			// under SQL sign-in only once a user name is entered.
			cboDatabase1.Enabled				= IsEnabled && IsGoodServer && (!State || HaveUserEntry);
		}

		private void ToggleUserPassword()
		{
			// Enablement is refreshed before subscribers are told, so handlers of
			// AuthenticationModeChanged see the new field states.
			EnableActions();
			OnAuthenticationModeChanged();
		}

        bool DatabaseNamesChanged(string[] newNames)
        {
            int i;
            // A null cache counts as changed so the first load always fills the list; elements are
            // then compared in order with ordinal string equality.
            if (m_DatabaseNames == null) return true;
            if (m_DatabaseNames.Length != newNames.Length) return true;
            for (i = 0; i < m_DatabaseNames.Length; ++i)
            {
                if (m_DatabaseNames[i] != newNames[i])
                    return true;
            }
            return false;
        }

        bool ServerListChanged(string[] servers)
        {
            int i;

            if (m_ServerNames == null) return true;
            if (m_ServerNames.Length != servers.Length) return true;

            for (i = 0; i < m_ServerNames.Length; ++i)
            {
                if (m_ServerNames[i] != servers[i])
                    return true;
            }
            return false;
        }

		void PopulateDatabaseList(bool forceRefresh)
		{

			// Set before the early return so the finally block clears it on every path.
			m_bPopulating = true;
			
			try
			{
				// Without a server name there is nothing to query and the list is left as it is.
				if (ServerName == null || ServerName.Trim().Length == 0)
					return;

				// Typed text and selected index are captured before the rebuild so the user's
				// choice can be put back afterwards.
				string DatabaseName = cboDatabase1.Text;
				int index = cboDatabase1.SelectedIndex;

				Cursor.Current = Cursors.WaitCursor;
				string[] DatabaseNames = GetDatabaseNames(forceRefresh);

				// A forced refresh always rebuilds. Otherwise the combo is left untouched when the
				// names match the cache, so the current selection is kept.
				if (forceRefresh || DatabaseNamesChanged(DatabaseNames))
				{
					ArrayList data = new ArrayList(DatabaseNames);
					data.Insert(0, new ImageComboBoxEntry(ITEM_REFRESH, null));

					m_IgnoreDatabaseEvents = true;
					cboDatabase1.Populate(data, imageList1.Images[1]);
					m_IgnoreDatabaseEvents = false;

					m_DatabaseNames = DatabaseNames;
					// Index 0 means the refresh entry was selected, so the first real name is
					// chosen instead. Any other index, including -1 for typed text, clears the
					// selection and restores the typed text.
					if (index == 0)
					{
						if (cboDatabase1.Items.Count > 1)
							cboDatabase1.SelectedIndex = 1;
					}
					else
					{
						cboDatabase1.SelectedItem = null;
						cboDatabase1.Text = DatabaseName;
					}
				}
			}
			catch (System.Data.SqlClient.SqlException error)
			{
				// On failure only the refresh entry remains and the cache is cleared, so the next
				// drop-down sees a change and rebuilds the list.
				cboDatabase1.Items.Clear();
				m_DatabaseNames = null;
				cboDatabase1.Items.Add(new ImageComboBoxEntry(ITEM_REFRESH, null));

                //	Report the error
                MessageBox.Show(this, error.Message, this.m_ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);

				EnableActions();
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				m_bPopulating = false;
			}
		}

		/// <summary>
		/// Follows the same steps as PopulateDatabaseList for the server combo. It needs no server
		/// name first, and on a SqlException it reports the error and leaves the list and cache as
		/// they were.
		/// </summary>
		void PopulateServerList(bool forceRefresh)
		{
			m_bPopulating = true;
			try
			{
				string DatabaseName = cboServer1.Text;
				int index = cboServer1.SelectedIndex;

				Cursor.Current = Cursors.WaitCursor;
				string[] DatabaseNames = GetServerNames(forceRefresh);

				if (forceRefresh || ServerListChanged(DatabaseNames))
				{
					ArrayList data = new ArrayList(DatabaseNames);
					data.Insert(0, new ImageComboBoxEntry(ITEM_REFRESH, null));

					m_IgnoreServerEvents = true;
					cboServer1.Populate(data, imageList1.Images[0]);
					m_IgnoreServerEvents = false;

					m_ServerNames = DatabaseNames;
                    if (index == 0)
                    {
                        if (cboServer1.Items.Count > 1)
                            cboServer1.SelectedIndex = 1;
                    }
                    else
                    {
                        cboServer1.SelectedItem = null;
                        cboServer1.Text = DatabaseName;
                    }
				}
			}
			catch (System.Data.SqlClient.SqlException error)
			{
                //	Report the error
                MessageBox.Show(this, error.Message, this.m_ProductName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
				m_bPopulating = false;
			}
		}

		#endregion

		#region Event Handlers

        private void cboServer1_DropDown(object sender, System.EventArgs e)
        {
            // Opening the drop-down refreshes lazily; the list is rebuilt only when the names
            // differ from the cache.
            PopulateServerList(false);
        }

		private void cboServer1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Arrow keys move through the list, so it is brought up to date first; Ctrl+A selects
			// all the text, as AllowSelectAll does for the text boxes.
			if (e.KeyCode == Keys.Up | e.KeyCode == Keys.Down)
				PopulateServerList(false);
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                ImageComboBox cbo = (ImageComboBox)sender;
                cbo.SelectionStart = 0;
                cbo.SelectionLength = cbo.Text.Length;
            }     
		}

		private void cboDatabase1_DropDown(object sender, System.EventArgs e)
		{
			PopulateDatabaseList(false);
		}

		private void cboDatabase1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up | e.KeyCode == Keys.Down)
				PopulateDatabaseList(false);
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                ImageComboBox cbo = (ImageComboBox)sender;
                cbo.SelectionStart = 0;
                cbo.SelectionLength = cboDatabase1.Text.Length;
            }     
		}

		/// <summary>
		/// A forced refresh skips the cache comparison and always rebuilds the list.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Refresh Servers
			PopulateServerList(true);
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			// Refresh Databases
			PopulateDatabaseList(true);
		}

		private void cboServer1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			object newItem = cboServer1.SelectedItem;

			// A null or real selection is compared by reference with the last one and raises
			// ServerChanged only on a change. Choosing the refresh entry forces a reload and then
			// re-selects the previous real entry when there is one.
			if (newItem == null || (newItem != null &
                        !(((ImageComboBoxEntry)newItem).Value is RefreshItem)))
			{
				bool raiseEvent = m_ServerSelectedItem != cboServer1.SelectedItem;
				m_ServerSelectedItem = cboServer1.SelectedItem;
				if (raiseEvent)
					OnServerChanged();
			}
            else if (newItem != null &&
                ((ImageComboBoxEntry)newItem).Value is RefreshItem)
            {
                // Skipped while the list is being populated, since landing on the sentinel there
                // is part of the rebuild and not a user request.
                if (!m_IgnoreServerEvents)
                {
                    PopulateServerList(true);
                    if (m_ServerSelectedItem != null)
                        cboServer1.SelectedItem = m_ServerSelectedItem;
                }
            }

			EnableActions();
		}

		private void txtUserName1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Recomputed on each key release because the password, save-password and database
			// fields depend on whether a user name is present.
			EnableActions();
			OnUsernameChanged();
		}

		private void txtPassword1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			EnableActions();
			OnPasswordChanged();
		}

		private void cboDatabase1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			object newItem = cboDatabase1.SelectedItem;

			if (newItem == null || (newItem != null &
                            !(((ImageComboBoxEntry)newItem).Value is RefreshItem)))
			{
				bool raiseEvent = m_DatabaseSelectedItem != cboDatabase1.SelectedItem;
				m_DatabaseSelectedItem = cboDatabase1.SelectedItem;
				if (raiseEvent)
					OnDatabaseChanged();
			}
            else if (newItem != null &&
                ((ImageComboBoxEntry)newItem).Value is RefreshItem)
            {
                if (!m_IgnoreDatabaseEvents)
                {
                    PopulateDatabaseList(true);
                    if (m_DatabaseSelectedItem != null)
                        cboDatabase1.SelectedItem = m_DatabaseSelectedItem;
                }
            }


			EnableActions();
		}

		private void cboDatabase1_TextChanged(object sender, System.EventArgs e)
		{
			// Typing a database name raises DatabaseChanged, except while the list is being
			// filled.
			OnDatabaseChanged();
		}

		private void optWindowsAuthentication1_CheckedChanged(object sender, System.EventArgs e)
		{
			// Switching modes changes the checked state of both radio buttons, so this handler on
			// the Windows button sees every switch.
			ToggleUserPassword();
		}

		#endregion

		#region Event Invokers

		protected void OnServerChanged()
		{
			// Suppressed while m_bPopulating is set, so rebuilding a list is not reported as a
			// user change.
			if (ServerChanged != null && (!m_bPopulating))
				ServerChanged(this, EventArgs.Empty);
		}

		protected void OnAuthenticationModeChanged()
		{
			if (AuthenticationModeChanged != null)
				AuthenticationModeChanged(this, EventArgs.Empty);
		}

		protected void OnUsernameChanged()
		{
			if (UsernameChanged != null)
				UsernameChanged(this, EventArgs.Empty);
		}

		protected void OnPasswordChanged()
		{
			if (PasswordChanged != null)
				PasswordChanged(this, EventArgs.Empty);
		}

		protected void OnDatabaseChanged()
		{
			if (DatabaseChanged != null && (!m_bPopulating))
				DatabaseChanged(this, EventArgs.Empty);
		}

        #endregion

        private void cboServer1_TextChanged(object sender, System.EventArgs e)
        {
            // Each keystroke can make the server good or blank, so enablement is recomputed before
            // ServerChanged is raised.
            EnableActions();
			OnServerChanged();
        }

        private void AllowSelectAll(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //handles ctrl + a in the text boxes
            if (e.Control && e.KeyCode == System.Windows.Forms.Keys.A)
            {
                TextBox txb = (TextBox)sender;
                txb.SelectionStart = 0;
                txb.SelectionLength = txb.Text.Length;
            }
        }

	}
}
