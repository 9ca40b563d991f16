using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    /// <summary>
    /// Delegate to be used for the <see cref="SQLAuthentication.SQLAuthenticationEvent"/>.
    /// </summary>
    /// <param name="sender"><see cref="SQLAuthentication"/>.</param>
    /// <param name="e"><see cref="EnabledEventArgs"/>.</param>
    public delegate void EnabledEventHandler(object sender, EnabledEventArgs e);

    public partial class SQLAuthentication : UserControl
    {
        #region Private Member Variables
        private LiveDatabaseSource m_DatabaseSource;
        private string[] m_ServersList;
        private string[] m_DatabasesList;
        private bool m_OnServerChanged;
        private bool m_OnDatabaseChanged;
        private EnabledEventHandler m_SQLAuthenticationEvent;
        private bool m_ValidCredentials;
        #endregion Private Member Variables

        static SQLAuthentication()
        {
            // Runs once for the type, before the first instance is built or a static member is
            // used.
            SQLServerInstances.Init();
        }

        /// <summary>
        /// Default constructor for the <see cref="SQLAuthentication"/> class.
        /// </summary>
        public SQLAuthentication()
        {
            InitializeComponent();

            this.m_Server.Text = "(local)";
            this.m_Database.Text = string.Empty;
            this.m_Password.Text = string.Empty;
            this.m_UserName.Text = string.Empty;

            // Recomputes validity even if no Text assignment above raised TextChanged. With an
            // empty database the credentials start invalid.
            SetEnabled();
        }

        #region Public Properties

        /// <summary>Gets the current user selections, returning a new <see cref="LiveDatabaseSource"/> object.</summary>
        public LiveDatabaseSource LiveDatabaseSource
        {
            get
            {
                // Builds a new object on every read from the untrimmed Text values and keeps the
                // last one in m_DatabaseSource.
                if (UseIntegratedSecurity)
                {
                    m_DatabaseSource = new LiveDatabaseSource()
                                           {
                                               DatabaseName = m_Database.Text,
                                               ServerName = m_Server.Text
                                           };

                } else
                {
                    m_DatabaseSource = new LiveDatabaseSource()
                                           {
                                               DatabaseName = m_Database.Text,
                                               ServerName = m_Server.Text,
                                               UserName = m_UserName.Text,
                                               Password = Password,
                                               IntegratedSecurity = false,
                                               SavePassword = true
                                           };
                }

                return m_DatabaseSource;
            }
        }

        /// <summary>
        /// Gets the name of the Server trimming whitespace. If Server name was modified, 
        /// the modified text is returned.
        /// </summary>
        public string ServerName
        {
            get
            {
                string temp;

                if (m_Server.SelectedItem == null)
                {
                    temp = m_Server.Text == null
                               ? string.Empty
                               : m_Server.Text.Trim();
                } else
                {
                    // m_Server.SelectedItem could be out of synch with the m_Server.Text, so check both
                    string item = m_Server.SelectedItem.ToString().Trim();
                    string text = m_Server.Text.Trim();

                    // Both branches yield the trimmed typed text, so an edited name wins over a
                    // stale selection. For example, item "SRV1" with text "SRV1\DEV" returns
                    // "SRV1\DEV".
                    temp = item == text ? item : text;
                }

                // The refresh entry is never reported as a server name.
                if ((temp == null) || (temp == "<Refresh...>")) temp = string.Empty;

                return temp;
            }
        }

        /// <summary>Gets the user name trimming whitespace.</summary>
        public string UserName
        {
            get
            {
                return m_UserName.Text.Trim();
            }
        }

        /// <summary>Gets the password.</summary>
        public string Password
        {
            get
            {
                return m_Password.Text;
            }
        }

        /// <summary>
        /// Gets the database name trimming whitespace. If the database 
        /// name was modified, the modified text is returned.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                string temp;

                if (m_Database.SelectedItem == null)
                {
                    temp = m_Database.Text == null
                               ? string.Empty
                               : m_Database.Text.Trim();
                } else
                {
                    // m_Database.SelectedItem could be out of synch with the m_Database.Text, so
                    // the typed text wins over a stale selection.
                    temp = m_Database.Text.Trim();
                }

                return temp;
            }
        }

        /// <summary>Gets a bool representing whether to use windows authentication or not.</summary>
        public bool UseIntegratedSecurity
        {
            get
            {
                return m_WindowsAuthentication.Checked;
            }
        }

        /// <summary>Gets a bool representing whether to use SQL authentication or not.</summary>
        public bool UsingSQLAuthentication
        {
            get
            {
                return m_SQLAuthentication.Checked;
            }
        }

        /// <summary>Gets/sets the SQLAuthenticationEvent, the delegate to be used to inform the UI that the credentials are valid.</summary>
        public EnabledEventHandler SQLAuthenticationEvent
        {
            get
            {
                return m_SQLAuthenticationEvent;
            }
            set
            {
                m_SQLAuthenticationEvent = value;
            }
        }

        /// <summary>Whether or not the credentials are valid for connecting to a Database.</summary>
        public bool AreValidCredentials
        {
            get
            {
                return m_ValidCredentials;
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Initializes <see cref="SQLAuthentication"/> with <paramref name="properties"/>. Used when
        /// the user switches tabs in <c>ConnectForm</c>.
        /// </summary>
        /// <param name="properties">The connection properties.</param>
        public void Initialize(ConnectionProperties properties)
        {
            // Overwrites the server even when empty, unlike the LiveDatabaseSource overload. Each
            // assignment raises TextChanged and so recomputes validity.
            m_Server.Text = properties.ServerName;
            m_Database.Text = properties.DatabaseName;

            // Set the radio buttons first, and then set the password and username
            // boxes, otherwise the events will overwrite the values
            m_WindowsAuthentication.Checked = properties.IntegratedSecurity;
            m_SQLAuthentication.Checked = !properties.IntegratedSecurity;

            // With Windows sign-in the user name and password boxes keep their current contents.
            if (!properties.IntegratedSecurity)
            {
                m_Password.Text = properties.Password;
                m_UserName.Text = properties.UserName;
            }
        }

        /// <summary>
        /// Initializes <see cref="SQLAuthentication"/> with <paramref name="properties"/>. Used when
        /// the user switches tabs in <c>ConnectForm</c>.
        /// </summary>
        /// <param name="properties">The connection properties.</param>
        public void Initialize(LiveDatabaseSource properties)
        {
            // An empty source server keeps the current one, such as the default "(local)".
            if (!string.IsNullOrEmpty(properties.ServerName))
            {
                m_Server.Text = properties.ServerName;
            }

            m_Database.Text = properties.DatabaseName;

            // Set the radio buttons first, and then set the password and username
            // boxes, otherwise the events will overwrite the values
            m_WindowsAuthentication.Checked = properties.IntegratedSecurity;
            m_SQLAuthentication.Checked = !properties.IntegratedSecurity;

            if (!properties.IntegratedSecurity)
            {
                m_Password.Text = properties.Password;
                m_UserName.Text = properties.UserName;
            }
        }

        /// <summary>
        /// Enables or disables <c>SQLAuthentication</c> depending on the
        /// value of <paramref name="value"/>.
        /// </summary>
        /// <param name="value">true to enable <c>SQLAuthentication</c>, otherwise false</param>
        private void SetEnabled(bool value)
        {
            // The event is raised on every call, even when validity has not changed, so handlers
            // run on each keystroke in any field.
            if (value)
            {
                if (this.SQLAuthenticationEvent != null)
                {
                    SQLAuthenticationEvent(this, new EnabledEventArgs(true));
                }
            } else
            {
                if (this.SQLAuthenticationEvent != null)
                {
                    SQLAuthenticationEvent(this, new EnabledEventArgs(false));
                }
            }

            // Choosing Windows sign-in only disables the user name and password boxes. Their text
            // stays and is back if SQL sign-in is chosen again.
            if (m_WindowsAuthentication.Checked)
            {
                m_lblPassword.Enabled = false;
                m_lblUserName.Enabled = false;

                m_Password.Enabled = false;
                m_UserName.Enabled = false;
                m_ChkSavePassword.Enabled = false;
            } else //m_SQLAuthentication.Checked
            {
                m_lblPassword.Enabled = true;
                m_lblUserName.Enabled = true;

                m_Password.Enabled = true;
                m_UserName.Enabled = true;
                // The save-password box is never user-editable. For SQL sign-in it is forced on,
                // which matches SavePassword = true in LiveDatabaseSource.
                m_ChkSavePassword.Enabled = false;
                m_ChkSavePassword.Checked = true; // Always save the SQL Password
            }
        }

        /// <summary>
        /// Determines whether the credentials are valid
        /// depending on whether the relavent text fields are not blank.
        /// </summary>
        private void SetEnabled()
        {
            // Valid only when the server and database text are non-empty and not "<Refresh...>",
            // and either Windows sign-in is chosen or a user name is entered. The password may be
            // empty. Raw Text is checked, so a server of " " counts as filled even though
            // ServerName trims it to empty.
            m_ValidCredentials = false;

            if ((m_Server.Text.Length > 0) && (m_Server.Text != "<Refresh...>")
                && (m_Database.Text.Length > 0)
                && (m_Database.Text != "<Refresh...>"))
            {
                if (m_WindowsAuthentication.Checked ||
                    (m_UserName.Text.Length > 0))
                {
                    m_ValidCredentials = true;
                }
            }

            SetEnabled(m_ValidCredentials);
        }

        /// <summary>CheckedChanged event handler for the Windows authentication radio button.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_WindowsAuthentication_CheckedChanged(object sender, EventArgs e)
        {
            // Only this radio button is wired. The two are exclusive, so changing either raises
            // this event.
            SetEnabled();
        }

        #region Textchanged Events
        /// <summary>Textchanged event handler for the Database text box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Database_TextChanged(object sender, EventArgs e)
        {
            SetEnabled();
        }

        /// <summary>Textchanged event handler for the Server text box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Server_TextChanged(object sender, EventArgs e)
        {
            SetEnabled();
        }

        /// <summary>Textchanged event handler for the UserName text box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_UserName_TextChanged(object sender, EventArgs e)
        {
            SetEnabled();
        }

        /// <summary>Textchanged event handler for the Password text box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Password_TextChanged(object sender, EventArgs e)
        {
            // The password never affects validity, but editing it still re-raises
            // SQLAuthenticationEvent.
            SetEnabled();
        }
        #endregion Textchanged Events

        #region SelectedIndexChanged Events
        /// <summary>SelectedIndex changed event handler for the ServerName combo box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Server_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guards against re-entry, because a refresh changes the selection and raises this
            // event again. PopulateServerDropdown clears the flag after binding, so its later move
            // to index 1 is handled once more. That entry is a real server, so it does not refresh
            // again.
            if (!this.m_OnServerChanged) // To prevent the infinite loop
            {
                this.m_OnServerChanged = true;

                var temp = m_Server.SelectedItem as string;
                if ((temp != null) && (temp == "<Refresh...>"))
                {
                    PopulateServerDropdown(true);
                }

                SetEnabled();

                this.m_OnServerChanged = false;
            }
        }

        /// <summary>SelectedIndex changed event handler for the DatabaseName combo box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Database_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guard as for the server box. The move to index 1 after a refresh is handled
            // once more, but it never lands on the placeholder.
            if (!this.m_OnDatabaseChanged)
            {
                this.m_OnDatabaseChanged = true;

                var temp = m_Database.SelectedItem as string;
                if ((temp != null) && (temp == "<Refresh...>"))
                {
                    PopulateDatabaseDropdown(true);
                }
                SetEnabled();

                this.m_OnDatabaseChanged = false;
            }
        }
        #endregion SelectedIndexChanged Events

        #region DropDown Events
        /// <summary>DropDown event handler for the ServerName dropdown combo box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Server_DropDown(object sender, EventArgs e)
        {
            // Opening the list uses the cache. The placeholder row and the context menu force a
            // refresh.
            PopulateServerDropdown(false);
        }

        /// <summary>DropDown event handler for the DatabaseName dropdown combo box.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_Database_DropDown(object sender, EventArgs e)
        {
            PopulateDatabaseDropdown(false);
        }
        #endregion DropDown Events

        #region ContextMenuStrip Selection Events
        /// <summary>Click event handler for the ServerName combo box's context menu item.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_RefreshServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PopulateServerDropdown(true);
        }

        /// <summary>Click event handler for the DatabaseName combo box's context menu item.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void m_RefreshDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PopulateDatabaseDropdown(true);
        }
        #endregion ContextMenuStrip Selection Events

        #region KeyDown Event
        /// <summary>KeyDown event handler for any of the text boxes.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event data.</param>
        private void TextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                if (sender is TextBox)
                {
                    var temp = (TextBox)sender;
                    temp.SelectAll();
                    e.Handled = true;
                    // Stops the Ctrl+A keystroke from also reaching the control as a key press.
                    e.SuppressKeyPress = true;
                } else if (sender is ComboBox)
                {
                    var temp = (ComboBox)sender;
                    temp.SelectAll();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
        }
        #endregion KeyDown Event

        #region Populate Dropdown Methods
        /// <summary>
        /// Gets the list of servers available. Utilizes caching within 
        /// <c>SQLServerInstances</c> to prevent unnecessary network traffic.
        /// </summary>
        /// <param name="forceRefresh">Indicates whether to refresh the list or use the cache.</param>
        /// <returns>String array of the server names.</returns>
        private string[] GetServerList(bool forceRefresh)
        {
            try
            {
                // Any failure falls back to a single "(local)" entry, so the server list is never
                // empty and no error is shown.
                return SQLServerInstances.GetAvailable(forceRefresh);
            }
            catch
            {
                return new string[] { "(local)" };
            }
        }

        /// <summary>
        /// Gets the list of databases on the specified server. Uses <c>SQLServer</c> to 
        /// determine the list.
        /// </summary>
        /// <param name="forceRefresh">Indicates whether to refresh the list or use the cache.</param>
        /// <returns>String array of the database names.</returns>
        private string[] GetDatabaseList(bool forceRefresh)
        {
            string[] list =
                new string[] { };

            try
            {
                // Uses the credentials currently entered, so a database list needs valid sign-in
                // details for the chosen server.
                list =
                    SQLServer.GetDatabases(this.ServerName, this.UseIntegratedSecurity, this.UserName, this.Password,
                                           forceRefresh);
            } catch (SqlException ex)
            {
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Switch focus back to the server name if there's an issue with the server name
                if (ex.Number == 17)
                {
                    this.m_Server.Focus();
                }
                // Failures return one empty entry rather than an empty array. The dropdown then
                // shows the placeholder plus a blank row, and the list counts as new against the
                // cache. The error is already shown here, so the caller's SqlException handler is
                // not reached for it.
                return new string[] { string.Empty };
            } catch (Exception ex)
            {
                MessageBox.Show(this,
                                 string.Format("DatabaseListCouldNotBeRetrieved {0}", ex.Message),
                                 "Title", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return new string[] { string.Empty };
            }

            return list;
        }

        /// <summary>
        /// Determines whether the two servers list string array are different.
        /// </summary>
        /// <param name="newlist">The new servers list.</param>
        /// <returns>
        /// True if the two list are different, otherwise false.
        /// </returns>
        private bool IsNewServerList(string[] newlist)
        {
            // Comparison is order-sensitive and ordinal, so the same names in another order count
            // as a new list. A null cache means the list was never loaded or was reset after an
            // error.
            if (this.m_ServersList == null)
                return true;

            if (this.m_ServersList.Length != newlist.Length)
                return true;

            for (int x = 0; x < this.m_ServersList.Length; x++)
            {
                if (this.m_ServersList[x] != newlist[x])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the two databases list string array are different.
        /// </summary>
        /// <param name="newlist">The new databases list.</param>
        /// <returns>
        /// True if the two list are different, otherwise false.
        /// </returns>
        private bool IsNewDatabaseList(string[] newlist)
        {
            if (this.m_DatabasesList == null)
                return true;

            if (this.m_DatabasesList.Length != newlist.Length)
                return true;

            for (int x = 0; x < this.m_DatabasesList.Length; x++)
            {
                if (this.m_DatabasesList[x] != newlist[x])
                    return true;
            }

            return false;
        }

        /// <summary>Popluates the database dropdown combo.</summary>
        /// <param name="forceRefresh">Indicates whether to refresh the database list or 
        /// use the cached list.</param>
        private void PopulateDatabaseDropdown(bool forceRefresh)
        {
            try
            {
                // Nothing is loaded without a server. Because ServerName maps "<Refresh...>" to
                // empty, the refresh row also stops here.
                if ((this.ServerName == null) || (this.ServerName.Trim().Length == 0)) return;

                // Captured before rebinding, because replacing DataSource resets both the text and
                // the selection.
                string dbText = this.m_Database.Text;
                int selected = this.m_Database.SelectedIndex;
                Cursor.Current = Cursors.WaitCursor;

                string[] dbs_list =
                    this.GetDatabaseList(forceRefresh);

                // A forced refresh rebinds even an unchanged list. A plain dropdown open rebinds
                // only when the list differs from the cache.
                if (forceRefresh || IsNewDatabaseList(dbs_list))
                {
                    var dbs = new List<string>(dbs_list);
                    dbs.Insert(0, "<Refresh...>");

                    // Binding a new list selects the placeholder at index 0. Raising the flag
                    // makes the SelectedIndexChanged handler skip that change; otherwise it would
                    // start another forced refresh.
                    m_OnDatabaseChanged = true;
                    m_Database.DataSource = dbs;
                    m_OnDatabaseChanged = false;
                    // The cache holds the list without the placeholder, so it compares
                    // like-for-like with the next GetDatabaseList result.
                    this.m_DatabasesList = dbs_list;

                    // Fix 102277: if the selected db was index 0, the '<REFRESH...> was appearing
                    // above it and hiding it from the screen.
                    if (selected == 0)
                    {
                        // If there's only 1 database, don't select it - because we 
                        // can't tell whether the user is actually refreshing, or just 
                        // opening the screen. If so, selecting the database causes the 
                        // event to be fired early and disconnects
                        if (m_Database.Items.Count > 1)
                        {
                            m_Database.SelectedIndex = 1;
                        }
                    } else
                    {
                        // Covers a typed name (index -1) and any real entry. It drops the bound
                        // placeholder selection and puts back what the user had.
                        this.m_Database.SelectedItem = null;
                        this.m_Database.Text = dbText;
                    }
                }
            } catch (SqlException ex)
            {
                // The cache is cleared so the next populate always rebinds. The placeholder is
                // re-added after the clear so the user can retry.
                m_Database.Items.Clear();
                m_DatabasesList = null;
                m_Database.Items.Add("<Refresh...>"); // After clear
                MessageBox.Show(this, ex.Message, "TITLE", MessageBoxButtons.OK, MessageBoxIcon.Error);
                SetEnabled();
            } finally
            {
                // Also runs on the early return for a missing server.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>Popluates the server dropdown combo.</summary>
        /// <param name="forceRefresh">Indicates whether to refresh the server list or 
        /// use the cached list.</param>
        private void PopulateServerDropdown(bool forceRefresh)
        {
            try
            {
                string srvrText = m_Server.Text;
                int selected = m_Server.SelectedIndex;
                Cursor.Current = Cursors.WaitCursor;

                string[] srvrs_list =
                    this.GetServerList(forceRefresh);

                if (forceRefresh || IsNewServerList(srvrs_list))
                {
                    var srvrs = new List<string>(srvrs_list);
                    srvrs.Insert(0, "<Refresh...>");

                    m_OnServerChanged = true;
                    // Binding a new list selects the placeholder at index 0. Raising the flag
                    // makes the SelectedIndexChanged handler skip that change; otherwise it would
                    // start another forced refresh.
                    m_Server.DataSource = srvrs;
                    m_OnServerChanged = false;
                    this.m_ServersList = srvrs_list;

                    // Fix 102277: if the selected db was index 0, the '<REFRESH...> was appearing
                    // above it and hiding it from the screen.
                    if (selected == 0)
                    {
                        // If there's only 1 server, don't select it - because we 
                        // can't tell whether the user is actually refreshing, or just 
                        // opening the screen. If so, selecting the server causes the 
                        // event to be fired early and disconnects
                        if (m_Server.Items.Count > 1)
                        {
                            m_Server.SelectedIndex = 1;
                        }
                    } else
                    {
                        // Covers a typed name (index -1) and any real entry. It drops the bound
                        // placeholder selection and puts back what the user had.
                        this.m_Server.SelectedItem = null;
                        this.m_Server.Text = srvrText;
                    }
                }
            } catch (SqlException ex)
            {
                MessageBox.Show(this, ex.Message, "TITLE", MessageBoxButtons.OK, MessageBoxIcon.Error);
            } finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        # endregion Populate Dropdown Methods

        private void SQLAuthentication_Load(object sender, EventArgs e)
        {
        }
    }
}
