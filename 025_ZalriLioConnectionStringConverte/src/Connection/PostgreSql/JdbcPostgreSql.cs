/*
 * Holds the settings of a PostgreSQL JDBC connection as a flat set of nullable properties, one per
 * setting, and does no parsing or checking of its own. Every property starts as null, so null
 * stands for a setting that was not given. The read-only Type always reports
 * ConnectionType.JdbcPostgreSql, so code that only sees IConnection can tell which concrete class
 * it has. Settings with a fixed set of words are typed as nested enums; the rest are strings, ints
 * or bools.
 */
namespace ZalriLio.ConnectionStringConverter.Connection.PostgreSql;

public sealed class JdbcPostgreSql : IConnection
{
    /// <summary>
    /// Expression-bodied with no setter, so it cannot be assigned and gives the same value for
    /// every instance.
    /// </summary>
    public ConnectionType Type => ConnectionType.JdbcPostgreSql;
    
    public string? Host { get; set; }
    
    public string? Database { get; set; }
    
    /// <summary>
    /// Null means no port was given; there is no range check here, so 0 or a negative number is
    /// stored as set.
    /// </summary>
    public int? Port { get; set; }
    
    public string? User { get; set; }
    
    public string? Password { get; set; }
    
    public string? Options { get; set; }
    
    /// <summary>
    /// Kept apart from SslMode as free text, and nothing in this class keeps the two consistent.
    /// </summary>
    public string? Ssl { get; set; }
    
    public string? SslFactory { get; set; }
    
    /// <summary>
    /// Members are numbered in declaration order from 0, so Prefer is 0 and VerifyFull is 5.
    /// default(SslModeValues) is therefore Prefer, but the nullable SslMode below starts as null,
    /// not Prefer.
    /// </summary>
    public enum SslModeValues
    {
        Prefer,
        Disable,
        Allow,
        Require,
        VerifyCa,
        VerifyFull
    }
    
    public SslModeValues? SslMode { get; set; }
    
    public string? SslCert { get; set; }
    
    public string? SslKey { get; set; }
    
    public string? SslRootCert { get; set; }
    
    public string? SslPasswordCallback { get; set; }
    
    public string? SslPassword { get; set; }
    
    public int? ProtocolVersion { get; set; }
    
    public string? LoggerLevel { get; set; }
    
    public string? LoggerFile { get; set; }
    
    public bool? AllowEncodingChanges { get; set; }
    
    public bool? LogUnclosedConnections { get; set; }
    
    /// <summary>
    /// Unlike the SQL Server enums, none of the enums in this class carry a JsonConverter
    /// attribute, so how they appear in JSON depends on the serializer options in use.
    /// </summary>
    public enum AutoSaveValues
    {
        Always,
        Never,
        Conservative
    }
    
    public AutoSaveValues? AutoSave { get; set; }
    public bool? CleanupSavePoints { get; set; }
    public bool? BinaryTransfer { get; set; }
    
    public string? BinaryTransferEnable { get; set; }
    
    public string? BinaryTransferDisable { get; set; }
    public int? DatabaseMetadataCacheFields { get; set; }
    public int? DatabaseMetadataCacheFieldsMib { get; set; }
    public int? PrepareThreshold { get; set; }
    public int? PrepareStatementCacheQueries { get; set; }
    public int? PrepareStatementCacheSizeMib { get; set; }
    
    /// <summary>
    /// Four members numbered 0 to 3 from Extended to Simple; reordering them changes which member
    /// any stored number maps to.
    /// </summary>
    public enum PropertyQueryModeValues
    {
        Extended,
        ExtendedForPrepared,
        ExtendedCacheEverything,
        Simple
    }
    
    public PropertyQueryModeValues? PropertyQueryMode { get; set; }
    
    public int? DefaultRowFetchSize { get; set; }
    public int? LoginTimeout { get; set; }
    public int? ConnectTimeout { get; set; }
    public int? SocketTimeout { get; set; }
    public int? CancelSignalTimeout { get; set; }
    public bool? TcpKeepAlive { get; set; }
    public bool? TcpNoDelay { get; set; }
    public int? UnknownLength { get; set; }
    public string? StringType { get; set; }
    public string? ApplicationName { get; set; }
    public string? KerberosServerName { get; set; }
    public string? JaasApplicationName { get; set; }
    public bool? JaasLogin { get; set; }
    
    /// <summary>
    /// The order differs from SslModeValues, so the same word has a different number here: Prefer
    /// is 2 in this enum but 0 in SslModeValues.
    /// </summary>
    public enum GssEncModeValues
    {
        Allow,
        Disable,
        Prefer,
        RequireDisable
    }
    
    public GssEncModeValues? GssEncMode { get; set; }
    
    public string? GssLib { get; set; }
    
    public string? SspiServiceClass { get; set; }
    
    public bool? UseSpnego { get; set; }
    
    public int? SendBufferSize { get; set; }
    
    public int? ReceiveBufferSize { get; set; }
    
    public bool? ReadOnly { get; set; }
    
    /// <summary>
    /// ReadOnly and ReadOnlyMode are independent properties; both can be set at once, and this
    /// class does not relate them.
    /// </summary>
    public enum ReadOnlyModeValues
    {
        Ignore,
        Transaction,
        Always
    }
    
    public ReadOnlyModeValues? ReadOnlyMode { get; set; }
    
    public bool? DisableColumnSanitiser { get; set; }
    
    public string? AssumeMinServerVersion { get; set; }
    
    public string? CurrentSchema { get; set; }
    
    public string? TargetServerType { get; set; }
    
    public int? HostRecheckSeconds { get; set; }
    
    public bool? LoadBalanceHosts { get; set; }
    
    public string? SocketFactory { get; set; }
    
    public bool? RewriteBatchedInserts { get; set; }
    
    public string? Replication { get; set; }
    
    public enum EscapeSyntaxCallModeValues
    {
        Select,
        Call,
        CallIfNoReturn
    }
    
    public EscapeSyntaxCallModeValues? EscapeSyntaxCallMode { get; set; }
    
    /// <summary>
    /// Held as a string rather than a number, so any size text given is kept without interpretation
    /// here.
    /// </summary>
    public string? MaxResultBuffer { get; set; }
    
    public bool? AdaptiveFetch { get; set; }
    
    public int? AdaptiveFetchMinimum { get; set; }
    
    /// <summary>
    /// Nothing checks that AdaptiveFetchMinimum is not above AdaptiveFetchMaximum; each is stored
    /// as set.
    /// </summary>
    public int? AdaptiveFetchMaximum { get; set; }
    
    public bool? LogServerErrorDetail { get; set; }
    
    public bool? QuoteReturningIdentifiers { get; set; }
    
    public string? AuthenticationPluginClassName { get; set; }
}
