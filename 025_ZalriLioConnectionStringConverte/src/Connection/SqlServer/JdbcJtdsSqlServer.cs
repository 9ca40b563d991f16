/*
 * Models a jTDS JDBC SQL Server connection as nullable settings, with Type fixed to
 * ConnectionType.JdbcJtdsSqlServer so it can be told apart behind IConnection. Null on any
 * property means the setting was not supplied, and no property checks its value.
 */
namespace ZalriLio.ConnectionStringConverter.Connection.SqlServer;

public sealed class JdbcJtdsSqlServer : IConnection
{
    public ConnectionType Type => ConnectionType.JdbcJtdsSqlServer;

    public string? Server { get; set; }
    
    public string? Database { get; set; }
    
    /// <summary>
    /// Separate from Server, so host and port are kept as two values rather than one address
    /// string.
    /// </summary>
    public int? Port { get; set; }

    public string? AppName { get; set; }
    
    public bool? AutoCommit { get; set; }
    
    public int? BatchSize { get; set; }
    
    public string? BindAddress { get; set; }

    public string? BufferDir { get; set; }
    
    public int? BufferMaxMemory { get; set; }
    
    public int? BufferMinPackets { get; set; }
    
    public bool? CacheMetaData { get; set; }
    
    public string? Charset { get; set; }
    
    public string? Domain { get; set; }
    
    public string? Instance { get; set; }
    
    public bool? LastUpdateCount { get; set; }
    
    public int? LobBuffer { get; set; }
    
    public int? LoginTimeout { get; set; }

    public string? MacAddress { get; set; }
    
    public int? MaxStatements { get; set; }
    
    public bool? NamedPipe { get; set; }
    
    public int? PacketSize { get; set; }
    
    public string? Password { get; set; }

    /// <summary>
    /// An int rather than a bool or enum, so any number is accepted and stored as is.
    /// </summary>
    public int? PrepareSql { get; set; }
    
    public string? ProgName { get; set; }
    
    public string? ProcessId { get; set; }

    public bool? SendStringParametersAsUnicode { get; set; }
    
    public int? SocketTimeout { get; set; }

    public bool? SocketKeepAlive { get; set; }

    /// <summary>
    /// Uses the nested SslValues enum, while NamedPipe and the other transport switches are plain
    /// bools.
    /// </summary>
    public SslValues? Ssl { get; set; }
    
    public bool? TcpNoDelay { get; set; }
    
    public string? Tds { get; set; }
    
    public bool? UseCursors { get; set; }
    
    public bool? UseJcifs { get; set; }
    
    public bool? UseLobs { get; set; }
    
    public bool? UseNtlmV2 { get; set; }
    
    public string? User { get; set; }

    public string? Wsid { get; set; }
    
    public bool? XaEmulation { get; set; }

    /// <summary>
    /// Numbered Off 0 through Authenticate 3; with no JsonConverter attribute, its JSON form
    /// depends on the serializer options in use.
    /// </summary>
    public enum SslValues
    {
        Off,
        Request,
        Require,
        Authenticate
    }
}
