/*
 * A WinForms user control that collects SQL Server connection settings: server, database, Windows
 * or SQL login, user name and password. Edits to the fields and changes of the authentication
 * choice run the parameterless UpdateControlState. It works out whether enough has been filled in,
 * raises SQLAuthenticationEvent with that result, and then enables or disables the login fields.
 * The server and database drop-downs are filled when they open, or reloaded on demand through the
 * "<Refresh...>" entry or the context menu. Each list is cached in m_ServerNames or
 * m_DatabaseNames, so a combo is rebound only when its contents differ or a refresh is forced.
 * Callers read the chosen settings back through the properties, or through LiveDatabaseSource as
 * one object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly;

namespace ZalriLio.SQLDataGenerator.Generators.SQL.UI
{
    internal class SQLAuthentication : UserControl
    {
        /// <summary>
        /// Sentinel entry placed at index 0 of both drop-down lists; selecting it forces a reload,
        /// and UpdateControlState and ServerName treat it as if the box were empty.
        /// </summary>
        private const string REFRESH = "<Refresh...>";

        /// <summary>
        /// Database names last bound to the combo, without the REFRESH entry; null means nothing is
        /// cached, so the next PopulateDatabaseList always rebinds.
        /// </summary>
        private string[] m_DatabaseNames;
        /// <summary>
        /// Written only by the LiveDatabaseSource getter, which replaces it on every read.
        /// </summary>
        private LiveDatabaseSource m_DatabaseSource;
        /// <summary>
        /// Re-entry guard for m_Database_SelectedIndexChanged, set while that handler runs and
        /// while PopulateDatabaseList swaps the combo's DataSource.
        /// </summary>
        private bool m_IgnoreDatabaseEvents;
        private bool m_IgnoreServerEvents;
        /// <summary>
        /// Server names last bound to the combo, without the REFRESH entry; null forces the next
        /// PopulateServerList to rebind.
        /// </summary>
        private string[] m_ServerNames;
        static SQLAuthentication()
        {
            // a handy hook to make sure the DLL is banged about properly
            SQLServerInstances.Init();
        }


        /// <summary>
        /// Designer setup runs first so the controls exist. The defaults are then applied and the
        /// field enablement is computed; no handler can be attached yet, so the event raised here
        /// goes nowhere.
        /// </summary>
        public SQLAuthentication()
        {
            InitializeComponent();
            m_Server.Text = "(local)";
            m_Database.Text = String.Empty;
            m_Password.Text = String.Empty;
            m_UserName.Text = String.Empty;
            UpdateControlState();
        }

        /// <summary>
        /// initialize all the controls' states on this Control as specified by properties.
        /// Once called, all previous settings on this control will be replaced with the new setting.
        /// </summary>
        /// <param name="properties"></param>
        [DoNotCaptureVariables]
        public void Initialize(ConnectionProperties properties)
        {
            // Setting Text and Checked fires the change handlers, so UpdateControlState runs and
            // the event is raised after each assignment. With integrated security the user name
            // and password boxes keep whatever they held before.
            m_Server.Text = properties.ServerName;
            m_Database.Text = properties.DatabaseName;

            m_WindowsAuthentication.Checked = properties.IntegratedSecurity;
            m_SQLAuthentication.Checked = !properties.IntegratedSecurity;

            if (!properties.IntegratedSecurity)
            {
                m_Password.Text = properties.Password;
                m_UserName.Text = properties.UserName;
            }
        }

        /// <summary>
        /// initialize all the controls' states on this Control as specified by properties.
        /// Once called, all previous settings on this control will be replaced with the new setting.
        /// </summary>
        /// <param name="properties"></param>
        [DoNotCaptureVariables]
        public void Initialize(LiveDatabaseSource properties)
        {
            // Unlike the ConnectionProperties overload, a null or empty server name leaves the
            // current server text in place, for example the constructor's "(local)", instead of
            // blanking it.
            if (!String.IsNullOrEmpty(properties.ServerName))
            {
                m_Server.Text = properties.ServerName;
            }
            m_Database.Text = properties.DatabaseName;

            m_WindowsAuthentication.Checked = properties.IntegratedSecurity;
            m_SQLAuthentication.Checked = !properties.IntegratedSecurity;

            if (!properties.IntegratedSecurity)
            {
                m_Password.Text = properties.Password;
                m_UserName.Text = properties.UserName;
            }
        }

        /// <summary>
        /// Both branches do the same thing: subscribers get IsEnabled equal to force, whether it is
        /// true or false, on every call. The login fields are then enabled to match the
        /// authentication choice.
        /// </summary>
        private void UpdateControlState(bool force)
        {
            if (force)
            {
                if (this.SQLAuthenticationEvent != null)
                {
                    this.SQLAuthenticationEvent(this,
                                                new EnabledEventArgs(force));
                }
            }
            else
            {
                if (this.SQLAuthenticationEvent != null)
                {
                    this.SQLAuthenticationEvent(this,
                                                new EnabledEventArgs(force));
                }
            }

            // Update the various controls as the windows authentication setting has
            // changed
            if (m_WindowsAuthentication.Checked)
            {
                // The login fields are only disabled; their text stays and reappears if SQL login
                // is chosen again.
                m_lblPassword.Enabled = false;
                m_lblUserName.Enabled = false;
                m_Password.Enabled = false;
                m_UserName.Enabled = false;
                m_ChkSavePassword.Enabled = false;
            }
            else
            {
                m_lblPassword.Enabled = true;
                m_lblUserName.Enabled = true;
                m_Password.Enabled = true;
                m_UserName.Enabled = true;
                // The SQL password is always saved, so the box is shown checked and locked.
                m_ChkSavePassword.Enabled = false;
                m_ChkSavePassword.Checked = true;
            }
        }

        private void UpdateControlState()
        {
            // The password is not checked, so an empty one still counts as ready. Lengths are
            // untrimmed, so a blank " " passes. Example: server "(local)", database "Sales", SQL
            // login with user name "" gives false; typing "u1" gives true.
            var force = false;

            // The ok button / next / finish / refresh button should only be 
            // enabled, when we have enough information to connect to the
            // Through this dialog.  To check for this, we simply need to do the
            // following:
            //
            // 1) Check that the server is valid
            // 2) Check that the database is valid
            // 3) Check that we have either chosen to use Windows
            // Authentication, or we have filled in the username|
            //
            // The other controls are handled straight in the event handlers

            if (m_Server.Text.Length > 0 && m_Server.Text != REFRESH)
            {
                if (m_Database.Text.Length > 0 && m_Database.Text != REFRESH)
                {
                    if (m_WindowsAuthentication.Checked || m_UserName.Text.Length > 0)
                    {
                        force = true;
                    }
                }
            }
            UpdateControlState(force);
        }

        /// <summary>
        /// Wired to Load in InitializeComponent but does nothing.
        /// </summary>
        private void SQLAuthentication_Load(object sender, EventArgs e)
        {
        }

        #region Properties


        /// <summary>
        /// LiveDatabaseSource constructed from the user specified properties
        /// </summary>
        public LiveDatabaseSource LiveDatabaseSource
        {
            // Builds a new LiveDatabaseSource on every read, using the untrimmed control text.
            // With Windows authentication, user name, password and authentication type keep the
            // object's defaults. With SQL login, SavePassword is always set true, as the checkbox shows.
            [DoNotCaptureVariables]
            get
            {
                if (m_WindowsAuthentication.Checked)
                {
                    m_DatabaseSource = new LiveDatabaseSource();
                    m_DatabaseSource.DatabaseName = m_Database.Text;
                    m_DatabaseSource.ServerName = m_Server.Text;
                }
                else
                {
                    m_DatabaseSource = new LiveDatabaseSource();
                    m_DatabaseSource.DatabaseName = m_Database.Text;
                    m_DatabaseSource.ServerName = m_Server.Text;
                    m_DatabaseSource.UserName = m_UserName.Text;
                    m_DatabaseSource.Password = m_Password.Text;
                    m_DatabaseSource.AuthenticationType = AuthenticationType.SQLServer;
                    m_DatabaseSource.SavePassword = true;
                }
                return m_DatabaseSource;
            }
        }

        /// <summary>
        /// Property for the server name for SIP
        /// </summary>
        public string ServerName
        {
            // Both branches end up returning the trimmed typed text. For example, if "(local)" is
            // selected but the box reads "srv2", the result is "srv2". The REFRESH sentinel maps
            // to an empty string.
            get
            {
                string text;
                
                if (m_Server.SelectedItem == null)
                {
                    text = m_Server.Text == null ? string.Empty : m_Server.Text.Trim();
                }
                else
                {
                    var controlText = m_Server.SelectedItem.ToString().Trim();
                    var selText = m_Server.Text.Trim();
                    text = controlText == selText ? controlText : selText;
                }

                return (text == REFRESH || text == null) ? string.Empty : text;
            }
        }

        /// <summary>
        /// Property for the UserName for SIP
        /// </summary>
        public string UserName
        {
            // Trimmed, unlike Password, which is returned exactly as typed; GetDatabaseNames
            // passes both straight to SQLServer.GetDatabases.
            [DoNotCaptureVariables]
            get { return m_UserName.Text.Trim(); }
        }

        /// <summary>
        /// Property for the password for SIP
        /// </summary>
        public string Password
        {
            [DoNotCaptureVariables]
            get { return m_Password.Text; }
        }


        /// <summary>
        /// Property for the Database Name for SIP.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                // When an item is selected it wins over the typed text, trimmed. Unlike
                // ServerName, the REFRESH entry is not mapped to an empty string here.
                return m_Database.SelectedItem == null ? (m_Database.Text == null ? string.Empty : m_Database.Text.Trim()) : m_Database.SelectedItem.ToString().Trim();
            }
        }

        /// <summary>
        /// Property to see if we should use integrated security to connect.
        /// </summary>
        public bool UseIntegratedSecurity
        {
            // Read by GetDatabaseNames to choose how SQLServer.GetDatabases connects.
            get { return m_WindowsAuthentication.Checked; }
        }

        /// <summary>
        /// Property to see if we are using SQL Server Authentication.
        /// </summary>
        public bool UsingSQLAuthentication
        {
            get { return m_SQLAuthentication.Checked; }
        }

        /// <summary>
        /// Property to get and set the SQLAuth Enabling event handler
        /// </summary>
        public EnabledEventHandler SQLAuthenticationEvent { get; set; }

        #endregion

        #region ControlEventHandlers

        /// <summary>
        /// Only the Windows radio button has a handler. The two radio buttons share this control as
        /// parent, so checking either one flips this one and raises CheckedChanged, which covers
        /// both choices.
        /// </summary>
        private void m_WindowsAuthentication_CheckedChanged(object sender,
                                                            EventArgs e)
        {
            UpdateControlState();
        }


        /// <summary>
        /// The guard stops the rebinding in PopulateServerList from re-running this handler's
        /// reload logic. Picking REFRESH forces a fresh enumeration, after which the first real
        /// server at index 1 is selected.
        /// </summary>
        private void m_Server_SelectedIndexChanged(object sender,
                                                   EventArgs e)
        {
            if (!m_IgnoreServerEvents)
            {
                m_IgnoreServerEvents = true;
                var selObject = m_Server.SelectedItem as String;
                if (selObject != null)
                {
                    if (selObject == REFRESH)
                    {
                        PopulateServerList(true);
                    }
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


        private void m_UserName_TextChanged(object sender,
                                            EventArgs e)
        {
            UpdateControlState();
        }


        /// <summary>
        /// The password plays no part in the readiness test, but the event is raised again anyway.
        /// </summary>
        private void m_Password_TextChanged(object sender,
                                            EventArgs e)
        {
            UpdateControlState();
        }

        /// <summary>
        /// Same pattern as the server handler: picking REFRESH forces a database reload using the
        /// current server and credentials.
        /// </summary>
        private void m_Database_SelectedIndexChanged(object sender,
                                                     EventArgs e)
        {
            if (!m_IgnoreDatabaseEvents)
            {
                m_IgnoreDatabaseEvents = true;
                var selObject = m_Database.SelectedItem as String;
                if (selObject != null)
                {
                    if (selObject == REFRESH)
                    {
                        PopulateDatabaseList(true);
                    }
                }
                UpdateControlState();
                m_IgnoreDatabaseEvents = false;
            }
        }

        /// <summary>
        /// Opening the list loads names without forcing; the combo is rebound only if
        /// ServerListChanged reports a difference from m_ServerNames.
        /// </summary>
        private void m_Server_DropDown(object sender,
                                       EventArgs e)
        {
            PopulateServerList(false);
        }

        /// <summary>
        /// Connects using the current server and credentials each time the list opens. The combo is
        /// rebound only if DatabaseNamesChanged reports a difference.
        /// </summary>
        private void m_Database_DropDown(object sender,
                                         EventArgs e)
        {
            PopulateDatabaseList(false);
        }

        /// <summary>
        /// Context-menu Refresh always rebinds, even when the names are unchanged.
        /// </summary>
        private void m_RefreshServerToolStripMenuItem_Click(object sender,
                                                            EventArgs e)
        {
            PopulateServerList(true);
        }

        private void m_RefreshDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PopulateDatabaseList(true);
        }

        /// <summary>
        /// Ctrl+A selects all text in a TextBox or in a ComboBox's edit box. Handled and
        /// SuppressKeyPress keep the key from being passed on to the control.
        /// </summary>
        private void DoSelectAll(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                if (sender is TextBox)
                {
                    ((TextBox) sender).SelectAll();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else
                {
                    if (sender is ComboBox)
                    {
                        ((ComboBox) sender).SelectAll();
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Any exception yields a single "(local)" entry, so the drop-down still offers the local
        /// server and no error is shown.
        /// </summary>
        private string[] GetServerNames(bool forceRefresh)
        {
            try 
            {
                return SQLServerInstances.GetAvailable(forceRefresh);
            } 
            catch 
            {
                return new[] { "(local)" }; 
            }
        }

        /// <summary>
        /// Errors are shown in a message box instead of thrown. The method then returns one empty
        /// string, so the list becomes REFRESH plus a blank entry.
        /// </summary>
        [DoNotCaptureVariables]
        private string[] GetDatabaseNames(bool forceRefresh)
        {
            // During SIP intialization, we don't have a valid connection string, so 
            // if we get something that's intented to open connection, we should pop 
            // up the exception in a message dialog instead of crashed the app

            try
            {
                return SQLServer.GetDatabases(
                    ServerName, UseIntegratedSecurity, UserName, Password, forceRefresh);
            }
            catch (SqlException e)
            {
                MessageBox.Show(this, e.Message, "Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                // ErrorNo 17: The underlying connnection has no useful information about the error, 
                // maybe its caused by "Invalidated Server Name" or "No Server at the provided Name"
                // Both cases , we would like to put cursor back to server selection
                if (e.Number == 17)
                {
                    m_Server.Focus();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format("DatabaseListCouldNotBeRetrieved {0}", ex.Message), "Title",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return new[] { string.Empty };

        }

        /// <summary>
        /// Order-sensitive, element-by-element comparison with the cache. For example, cache
        /// ["a","b"] against ["b","a"] counts as changed, and so does a null cache.
        /// </summary>
        private bool DatabaseNamesChanged(string[] newNames)
        {
            if (m_DatabaseNames == null)
            {
                return true;
            }
            if (m_DatabaseNames.Length != newNames.Length)
            {
                return true;
            }
            for (var i = 0; i < m_DatabaseNames.Length; i++)
            {
                if (m_DatabaseNames[i] != newNames[i])
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Same rule as DatabaseNamesChanged, applied to m_ServerNames.
        /// </summary>
        private bool ServerListChanged(string[] servers)
        {
            if (m_ServerNames == null)
            {
                return true;
            }
            if (m_ServerNames.Length != servers.Length)
            {
                return true;
            }
            for (var i = 0; i < m_ServerNames.Length; i++)
            {
                if (m_ServerNames[i] != servers[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Without a server name nothing happens and the current list stays. The text and index are
        /// saved first because replacing DataSource changes the combo's selection and text.
        /// </summary>
        private void PopulateDatabaseList(bool forceRefresh)
        {
            try
            {
                if (ServerName == null || ServerName.Trim().Length == 0)
                {
                    return;
                }

                var saveDB = m_Database.Text;
                var saveIdx = m_Database.SelectedIndex;

                Cursor.Current = Cursors.WaitCursor;
                var names = GetDatabaseNames(forceRefresh);

                if (forceRefresh || DatabaseNamesChanged(names))
                {
                    // A copy gets the REFRESH entry at index 0, while the cache keeps the plain
                    // names returned by GetDatabaseNames.
                    var nameList = new List<string>(names);
                    nameList.Insert(0, REFRESH);

                    m_IgnoreDatabaseEvents = true;
                    m_Database.DataSource = nameList;
                    m_IgnoreDatabaseEvents = false;
                    m_DatabaseNames = names;

                    // Index 0 means REFRESH was chosen, so the first real name at index 1 is
                    // selected if one exists. Any other index, including -1 for typed text,
                    // restores the saved text instead.
                    if (saveIdx == 0)
                    {
                        // Nothing selected in previous list so don't restore selection
                        if (m_Database.Items.Count > 1)
                        {
                            m_Database.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        // Restore selection in new list. Seems to get lost.
                        m_Database.SelectedItem = null;
                        m_Database.Text = saveDB;
                    }
                }
            }
            catch (SqlException e)
            {
                // GetDatabaseNames catches its own exceptions, so this block only sees
                // SqlExceptions raised elsewhere in the try block. It resets the list to the
                // sentinel and nulls the cache, so the next populate rebinds whatever comes back.
                m_Database.Items.Clear();
                m_DatabaseNames = null;
                m_Database.Items.Add(REFRESH);
                MessageBox.Show(this, e.Message, "TITLE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                UpdateControlState();
            }
            finally
            {
                // Runs on every exit path, including the early return, so the wait cursor never
                // stays up.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Same flow as PopulateDatabaseList, but with no precondition. GetServerNames swallows all
        /// exceptions, so the SqlException catch only covers errors raised elsewhere in the try
        /// block.
        /// </summary>
        private void PopulateServerList(bool forceRefresh)
        {
            try
            {
                var saveText = m_Server.Text;
                var saveIdx = m_Server.SelectedIndex;

                Cursor.Current = Cursors.WaitCursor;
                var servers = GetServerNames(forceRefresh);
                if (forceRefresh || ServerListChanged(servers))
                {
                    var nameList = new List<string>(servers);
                    nameList.Insert(0, REFRESH);
                    m_IgnoreServerEvents = true;
                    m_Server.DataSource = nameList;
                    m_IgnoreServerEvents = false;
                    m_ServerNames = servers;
                    // Index 0 means REFRESH was selected, so the first real server is chosen.
                    // Otherwise the saved text, typed or selected, is written back.
                    if (saveIdx == 0)
                    {
                        // Nothing was selected in old list so don't restore selection in 
                        // new list
                        if (m_Server.Items.Count > 1)
                        {
                            m_Server.SelectedIndex = 1;
                        }
                    }
                    else
                    {
                        // Restore selection in new list. Seems to get lost.
                        m_Server.SelectedItem = null;
                        m_Server.Text = saveText;
                    }
                }
            }
            catch (SqlException e)
            {
                MessageBox.Show(this, e.Message, "TITLE", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Owns the two context menu strips created with it and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CheckBox m_ChkSavePassword;
        private ComboBox m_Database;
        private Label label3;
        private ComboBox m_Server;
        private Label label2;
        
        [DoNotCapture]
        private TextBox m_UserName;
        
        private RadioButton m_SQLAuthentication;
        private RadioButton m_WindowsAuthentication;
        private Label m_lblPassword;
        private Label m_lblUserName;
        
        [DoNotCapture]
        private TextBox m_Password;
        private ContextMenuStrip m_RefreshDatabaseContextMenuStrip;
        private ToolStripMenuItem m_RefreshDatabaseToolStripMenuItem;
        private ContextMenuStrip m_RefreshServerContextMenuStrip;
        private ToolStripMenuItem m_RefreshServerToolStripMenuItem;

        /// <summary>
        /// Releases the context menu strips through components before the base class disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout and event wiring. The Windows radio starts checked, so after the
        /// constructor's UpdateControlState the login fields begin disabled.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.m_ChkSavePassword = new System.Windows.Forms.CheckBox();
            this.m_Database = new System.Windows.Forms.ComboBox();
            this.m_RefreshDatabaseContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_RefreshDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label3 = new System.Windows.Forms.Label();
            this.m_Server = new System.Windows.Forms.ComboBox();
            this.m_RefreshServerContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_RefreshServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.m_UserName = new System.Windows.Forms.TextBox();
            this.m_SQLAuthentication = new System.Windows.Forms.RadioButton();
            this.m_WindowsAuthentication = new System.Windows.Forms.RadioButton();
            this.m_lblPassword = new System.Windows.Forms.Label();
            this.m_lblUserName = new System.Windows.Forms.Label();
            this.m_Password = new System.Windows.Forms.TextBox();
            this.m_RefreshDatabaseContextMenuStrip.SuspendLayout();
            this.m_RefreshServerContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ChkSavePassword
            // 
            this.m_ChkSavePassword.AutoSize = true;
            this.m_ChkSavePassword.Location = new System.Drawing.Point(151, 128);
            this.m_ChkSavePassword.Name = "m_ChkSavePassword";
            this.m_ChkSavePassword.Size = new System.Drawing.Size(99, 17);
            this.m_ChkSavePassword.TabIndex = 8;
            this.m_ChkSavePassword.Text = "Save password";
            this.m_ChkSavePassword.UseVisualStyleBackColor = true;
            // 
            // m_Database
            // 
            this.m_Database.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_Database.ContextMenuStrip = this.m_RefreshDatabaseContextMenuStrip;
            this.m_Database.FormattingEnabled = true;
            this.m_Database.Location = new System.Drawing.Point(62, 164);
            this.m_Database.Name = "m_Database";
            this.m_Database.Size = new System.Drawing.Size(317, 21);
            this.m_Database.TabIndex = 10;
            this.m_Database.SelectedIndexChanged += new System.EventHandler(this.m_Database_SelectedIndexChanged);
            this.m_Database.TextChanged += new System.EventHandler(this.m_Database_TextChanged);
            this.m_Database.KeyDown +=new System.Windows.Forms.KeyEventHandler(DoSelectAll);
            this.m_Database.DropDown += new System.EventHandler(this.m_Database_DropDown);
            // 
            // m_RefreshDatabaseContextMenuStrip
            // 
            this.m_RefreshDatabaseContextMenuStrip.DropShadowEnabled = false;
            this.m_RefreshDatabaseContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshDatabaseToolStripMenuItem});
            this.m_RefreshDatabaseContextMenuStrip.Name = "m_RefreshDatabaseContextMenuStrip";
            this.m_RefreshDatabaseContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_RefreshDatabaseContextMenuStrip.ShowImageMargin = false;
            this.m_RefreshDatabaseContextMenuStrip.ShowItemToolTips = false;
            this.m_RefreshDatabaseContextMenuStrip.Size = new System.Drawing.Size(99, 26);
            // 
            // m_RefreshDatabaseToolStripMenuItem
            // 
            this.m_RefreshDatabaseToolStripMenuItem.Name = "m_RefreshDatabaseToolStripMenuItem";
            this.m_RefreshDatabaseToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
            this.m_RefreshDatabaseToolStripMenuItem.Text = "Re&fresh";
            this.m_RefreshDatabaseToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshDatabaseToolStripMenuItem_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(0, 167);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Database:";
            // 
            // m_Server
            // 
            this.m_Server.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_Server.ContextMenuStrip = this.m_RefreshServerContextMenuStrip;
            this.m_Server.FormattingEnabled = true;
            this.m_Server.Location = new System.Drawing.Point(62, 2);
            this.m_Server.Name = "m_Server";
            this.m_Server.Size = new System.Drawing.Size(317, 21);
            this.m_Server.TabIndex = 1;
            this.m_Server.SelectedIndexChanged += new System.EventHandler(this.m_Server_SelectedIndexChanged);
            this.m_Server.TextChanged += new System.EventHandler(this.m_Server_TextChanged);
            this.m_Server.KeyDown += new System.Windows.Forms.KeyEventHandler(DoSelectAll);
            this.m_Server.DropDown += new System.EventHandler(this.m_Server_DropDown);
            // 
            // m_RefreshServerContextMenuStrip
            // 
            this.m_RefreshServerContextMenuStrip.DropShadowEnabled = false;
            this.m_RefreshServerContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_RefreshServerToolStripMenuItem});
            this.m_RefreshServerContextMenuStrip.Name = "m_RefreshContextMenuStrip";
            this.m_RefreshServerContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_RefreshServerContextMenuStrip.ShowImageMargin = false;
            this.m_RefreshServerContextMenuStrip.ShowItemToolTips = false;
            this.m_RefreshServerContextMenuStrip.Size = new System.Drawing.Size(99, 26);
            // 
            // m_RefreshServerToolStripMenuItem
            // 
            this.m_RefreshServerToolStripMenuItem.Name = "m_RefreshServerToolStripMenuItem";
            this.m_RefreshServerToolStripMenuItem.Size = new System.Drawing.Size(98, 22);
            this.m_RefreshServerToolStripMenuItem.Text = "Re&fresh";
            this.m_RefreshServerToolStripMenuItem.Click += new System.EventHandler(this.m_RefreshServerToolStripMenuItem_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Server:";
            // 
            // m_UserName
            // 
            this.m_UserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_UserName.Location = new System.Drawing.Point(151, 73);
            this.m_UserName.Name = "m_UserName";
            this.m_UserName.Size = new System.Drawing.Size(228, 20);
            this.m_UserName.TabIndex = 5;
            this.m_UserName.TextChanged += new System.EventHandler(this.m_UserName_TextChanged);
            this.m_UserName.KeyDown += new System.Windows.Forms.KeyEventHandler(DoSelectAll);
            // 
            // m_SQLAuthentication
            // 
            this.m_SQLAuthentication.AutoSize = true;
            this.m_SQLAuthentication.Location = new System.Drawing.Point(62, 52);
            this.m_SQLAuthentication.Name = "m_SQLAuthentication";
            this.m_SQLAuthentication.Size = new System.Drawing.Size(150, 17);
            this.m_SQLAuthentication.TabIndex = 3;
            this.m_SQLAuthentication.Text = "SQL Server &authentication";
            this.m_SQLAuthentication.UseVisualStyleBackColor = true;
            // 
            // m_WindowsAuthentication
            // 
            this.m_WindowsAuthentication.AutoSize = true;
            this.m_WindowsAuthentication.Checked = true;
            this.m_WindowsAuthentication.Location = new System.Drawing.Point(62, 29);
            this.m_WindowsAuthentication.Name = "m_WindowsAuthentication";
            this.m_WindowsAuthentication.Size = new System.Drawing.Size(139, 17);
            this.m_WindowsAuthentication.TabIndex = 2;
            this.m_WindowsAuthentication.TabStop = true;
            this.m_WindowsAuthentication.Text = "&Windows authentication";
            this.m_WindowsAuthentication.UseVisualStyleBackColor = true;
            this.m_WindowsAuthentication.CheckedChanged += new System.EventHandler(this.m_WindowsAuthentication_CheckedChanged);
            // 
            // m_lblPassword
            // 
            this.m_lblPassword.AutoSize = true;
            this.m_lblPassword.Location = new System.Drawing.Point(81, 104);
            this.m_lblPassword.Name = "m_lblPassword";
            this.m_lblPassword.Size = new System.Drawing.Size(56, 13);
            this.m_lblPassword.TabIndex = 6;
            this.m_lblPassword.Text = "&Password:";
            // 
            // m_lblUserName
            // 
            this.m_lblUserName.AutoSize = true;
            this.m_lblUserName.Location = new System.Drawing.Point(81, 76);
            this.m_lblUserName.Name = "m_lblUserName";
            this.m_lblUserName.Size = new System.Drawing.Size(61, 13);
            this.m_lblUserName.TabIndex = 4;
            this.m_lblUserName.Text = "&User name:";
            // 
            // m_Password
            // 
            this.m_Password.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.m_Password.Location = new System.Drawing.Point(151, 101);
            this.m_Password.Name = "m_Password";
            this.m_Password.PasswordChar = '*';
            this.m_Password.Size = new System.Drawing.Size(228, 20);
            this.m_Password.TabIndex = 7;
            this.m_Password.TextChanged += new System.EventHandler(this.m_Password_TextChanged);
            this.m_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(DoSelectAll);
            // 
            // SQLAuthentication
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ChkSavePassword);
            this.Controls.Add(this.m_Database);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_Server);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_UserName);
            this.Controls.Add(this.m_SQLAuthentication);
            this.Controls.Add(this.m_WindowsAuthentication);
            this.Controls.Add(this.m_lblPassword);
            this.Controls.Add(this.m_lblUserName);
            this.Controls.Add(this.m_Password);
            this.Name = "SQLAuthentication";
            this.Size = new System.Drawing.Size(382, 189);
            this.Load += new System.EventHandler(this.SQLAuthentication_Load);
            this.m_RefreshDatabaseContextMenuStrip.ResumeLayout(false);
            this.m_RefreshServerContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Class to hold the encapsulated arguments for the enabling to be set.
    /// </summary>
    public class EnabledEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor to create a new EnabledEventArgs.
        /// </summary>
        /// <param name="isEnabled">Whether or not the control is enabled</param>
        public EnabledEventArgs(bool isEnabled)
        {
            // Carries the readiness result from UpdateControlState: true only when the server,
            // database and credential checks all pass.
            IsEnabled = isEnabled;
        }

        /// <summary>
        /// Property to see if the enabled method was set.
        /// </summary>
        public bool IsEnabled { get; private set; }
    }
}
