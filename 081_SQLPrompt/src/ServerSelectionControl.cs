/*
 * Adds a SQL Server connection picker on top of a shared base control that holds the server,
 * database and credential fields. The server list comes from a lookup of available instances, with
 * "(local)" kept as the fallback. Database lookups use the current credentials and report any
 * failure in a message box. The constructor wires every server, database, user name, password and
 * authentication change to a single synchronized SelectionChanged handler list. GetValidState lets
 * callers check the current inputs before they connect.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZalriLio.Shared.SQL.Server;

internal class ServerSelectionControl : ZalriLio.Shared.Controls.SQL.SelectDatabaseControlBase {
    private System.ComponentModel.Container components = null;

    public ServerSelectionControl() {
        InitializeComponent();
        HookEvents();
    }

    /// <summary>
    /// Because HookEvents ran in the constructor, setting the user name and the authentication
    /// option here already raises SelectionChanged for subscribers before base.Init applies the
    /// server and database.
    /// </summary>
    public void InitializeConnection(string serverName, string databaseName, bool useWindowsAuthentication, string userName) {
        this.txtUserName1.Text = userName;
        if (useWindowsAuthentication) {
            this.optWindowsAuthentication1.Checked = true;
        } else {
            this.optSQLAuthentication1.Checked = true;
        }

        base.Init(serverName, databaseName);
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
			components.Dispose();
		}
		base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
	private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
    }
	#endregion

    /// <summary>
    /// If the lookup throws, the method returns the single entry "(local)", so the server list is
    /// never empty.
    /// </summary>
    public override string[] GetServerNames(bool forceRefresh) {
        string[] servers = {"(local)"};
        try {
            servers = SQLServerInstances.GetAvailable(forceRefresh);
        }
        catch {}
        return servers;
    }

    /// <summary>
    /// Each failure shows a message box and returns an empty array rather than throwing, so the
    /// caller only sees an empty database list.
    /// </summary>
    public override string[] GetDatabaseNames(bool forceRefresh) {
        try {
            string[] databases = SQLServer.GetDatabases(base.ServerName, base.UseIntegratedSecurity, base.UserName, base.Password, forceRefresh);
            return databases;
        }
        catch (System.Data.SqlClient.SqlException sqlEx) {
            MessageBox.Show("The list of databases for the specified SQL Server could not be retrieved: " + sqlEx.Message, "SQL Prompt", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Only for a SqlException with number 17 does focus move back to the server combo box;
            // other errors leave focus where it was.
            if (sqlEx.Number == 17) {
                base.cboServer1.Focus();
            }
            string[] databases = {};
            return databases;
        }
        catch (Exception ex) {
            MessageBox.Show("The list of databases for the specified SQL Server could not be retrieved: " + ex.Message, "SQL Prompt", MessageBoxButtons.OK, MessageBoxIcon.Error);
            string[] emptyList = {};
            return emptyList;
        }
    }

    /// <summary>
    /// Checks run in order: missing server or database, then a null user name, then an empty user
    /// name under SQL authentication. An empty database name is also reported as InvalidServerName.
    /// </summary>
    public ZalriLio.Shared.Controls.SQL.ValidState GetValidState() {
        if (base.ServerName == null | base.DatabaseName == null) {
            return ZalriLio.Shared.Controls.SQL.ValidState.InvalidServerName;
        }

        // Both names were shown to be non-null above, so the non-short-circuit '|' can read both
        // lengths without failing.
        if (base.ServerName.Length == 0 | base.DatabaseName.Length == 0) {
            return ZalriLio.Shared.Controls.SQL.ValidState.InvalidServerName;
        }

        if (base.UserName == null) {
            return ZalriLio.Shared.Controls.SQL.ValidState.InvalidUsernamePassword;
        }

        // Under Windows authentication an empty user name is accepted, but a null one has already
        // failed above.
        if (base.UsingSQLAuthentication && base.UserName.Length == 0) {
            return ZalriLio.Shared.Controls.SQL.ValidState.InvalidUsernamePassword;
        }

        return ZalriLio.Shared.Controls.SQL.ValidState.Valid;
    }

    private EventHandler selectionChanged;

    /// <summary>
    /// Synchronized locks on this instance, so adding and removing handlers from different threads
    /// cannot lose an update to the delegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddSelectionChanged(EventHandler handler) {
        this.selectionChanged += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveSelectionChanged(EventHandler handler) {
        this.selectionChanged -= handler;
    }

    private void HookEvents() {
        base.txtPassword1.TextChanged += new System.EventHandler(this.OnCredentialsChanged);
        base.txtUserName1.TextChanged += new System.EventHandler(this.OnCredentialsChanged);
        base.ServerChanged += new EventHandler(this.OnServerChanged);
        base.DatabaseChanged += new EventHandler(this.OnDatabaseChanged);
        base.optWindowsAuthentication1.CheckedChanged += new EventHandler(this.OnWindowsAuthenticationChanged);
        base.optSQLAuthentication1.CheckedChanged += new EventHandler(this.OnSqlAuthenticationChanged);
    }

    private void OnCredentialsChanged(object sender, EventArgs e) {
        this.RaiseSelectionChanged();
    }

    private void OnServerChanged(object sender, EventArgs e) {
        this.RaiseSelectionChanged();
    }

    private void OnDatabaseChanged(object sender, EventArgs e) {
        this.RaiseSelectionChanged();
    }

    private void OnSqlAuthenticationChanged(object sender, EventArgs e) {
        this.RaiseSelectionChanged();
    }
    private void OnWindowsAuthenticationChanged(object sender, EventArgs e) {
        this.RaiseSelectionChanged();
    }

    /// <summary>
    /// The null check covers the case where no handler was ever added, or every handler has since
    /// been removed.
    /// </summary>
    private void RaiseSelectionChanged() {
        if (this.selectionChanged != null) {
            this.selectionChanged.Invoke(this, new EventArgs());
        }
    }
}
