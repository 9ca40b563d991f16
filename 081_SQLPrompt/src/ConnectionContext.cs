/*
 * Holds one connection's settings and state as plain properties, each reading and writing its
 * backing field directly with no checks, so any value, null included, is kept as given.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

internal class ConnectionContext
{
    #region Fields (17)

    /// <summary>
    /// Static, so one table is shared by every instance; a Hashtable supports one writer with many
    /// readers, so concurrent writes need outside locking.
    /// </summary>
    private static readonly Hashtable unloadedConnections = new Hashtable();
    private string _userName;
    private string _serverName;
    private string _databaseName;
    private int _timeout;
    private int _port;
    private SqlConnection _connection;
    private SchemaCache _options;
    private string[] _columnNames;
    private string[] _filters;
    /// <summary>
    /// Holds DateTime.MinValue until a caller sets LastUpdated.
    /// </summary>
    private DateTime _lastUpdated;
    /// <summary>
    /// Both start at -1 rather than 0, so an unset page value can be told apart from an assigned
    /// zero.
    /// </summary>
    private int _pageIndex = -1;
    private int _pageSize = -1;
    private bool _isEnabled = false;
    private bool _isReadOnly = false;
    /// <summary>
    /// Keys match without regard to case, so "Name" and "NAME" address one entry.
    /// </summary>
    private Hashtable _attributes = new Hashtable(CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);
    private bool _isCached = false;

    #endregion Fields

    #region Constructors (1)

    public ConnectionContext()
    {
    }

    #endregion Constructors

    #region Properties (16)

    public string UserName
    {
        get { return _userName; }
        set { _userName = value; }
    }

    public string ServerName
    {
        get { return _serverName; }
        set { _serverName = value; }
    }

    public string DatabaseName
    {
        get { return _databaseName; }
        set { _databaseName = value; }
    }

    public int Timeout
    {
        get { return _timeout; }
        set { _timeout = value; }
    }

    public int Port
    {
        get { return _port; }
        set { _port = value; }
    }

    public SqlConnection Connection
    {
        get { return _connection; }
        set { _connection = value; }
    }

    public SchemaCache Options
    {
        get { return _options; }
        set { _options = value; }
    }

    public string[] ColumnNames
    {
        // Returns the stored array itself, so a caller editing its elements changes this context's
        // column names too.
        get { return _columnNames; }
        set { _columnNames = value; }
    }

    public int PageIndex
    {
        get { return _pageIndex; }
        set { _pageIndex = value; }
    }

    public int PageSize
    {
        get { return _pageSize; }
        set { _pageSize = value; }
    }

    public bool IsEnabled
    {
        get { return _isEnabled; }
        set { _isEnabled = value; }
    }

    public bool IsReadOnly
    {
        get { return _isReadOnly; }
        set { _isReadOnly = value; }
    }

    public DateTime LastUpdated
    {
        get { return _lastUpdated; }
        set { _lastUpdated = value; }
    }

    public string[] Filters
    {
        get { return _filters; }
        set { _filters = value; }
    }

    public Hashtable Attributes
    {
        get { return _attributes; }
        // Replacing the table drops the case-insensitive key matching unless the new table was
        // built the same way.
        set { _attributes = value; }
    }

    public bool IsCached
    {
        get { return _isCached; }
        set { _isCached = value; }
    }

    #endregion Properties
}
