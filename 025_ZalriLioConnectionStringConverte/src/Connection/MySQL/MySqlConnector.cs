/*
 * Holds the settings of one MySqlConnector connection as a mutable record, where every property is
 * nullable so that null marks a setting left unset, and Type, being computed, reports
 * ConnectionType.MySqlConnector for any instance.
 */
namespace ZalriLio.ConnectionStringConverter.Connection.MySQL;

public record MySqlConnector : IConnection
{
    public enum LoadBalanceValues
    {
        RoundRobin,
        FailOver,
        Random,
        LeastConnections
    }

    public enum ConnectionProtocolValues
    {
        Socket,
        Unix,
        Pipe
    }

    public enum SslModeValues
    {
        Preferred,
        None,
        Required,
        VerifyCA,
        VerifyFull
    }
    
    /// <summary>
    /// Has no backing field, so it takes no part in the record's generated value equality; two
    /// instances compare equal when their settable properties match.
    /// </summary>
    public ConnectionType Type => ConnectionType.MySqlConnector;
    
    /// <summary>
    /// All properties have public setters, so an instance used as a dictionary key or set element
    /// gets a new hash code when any of them is modified.
    /// </summary>
    public string? Server { get; set; }
    public int? Port { get; set; }
    public string? Database { get; set; }
    public string? Username { get; set; }
    /// <summary>
    /// The record's generated ToString lists every public property, this one and
    /// CertificatePassword included.
    /// </summary>
    public string? Password { get; set; }
    /// <summary>
    /// Nullable so that an unset choice stays null instead of defaulting to RoundRobin, the enum
    /// member with value zero, which would look like an explicit choice.
    /// </summary>
    public LoadBalanceValues? LoadBalance { get; set; }
    public ConnectionProtocolValues? ConnectionProtocol { get; set; }
    public string? PipeName { get; set; }
    public SslModeValues? SslMode { get; set; }
    public string? CertificateFile { get; set; }
    public string? CertificatePassword { get; set; }
    public string? CertificateStoreLocation { get; set; }
    public string? CertificateThumbprint { get; set; }
    public string? SSLCert { get; set; }
    public string? SSLKey { get; set; }
    public string? SSLCA { get; set; }
    public string? TLSVersion { get; set; }
    public string? TlsCipherSuites { get; set; }
    /// <summary>
    /// A null bool here differs from false, keeping an absent setting apart from one explicitly
    /// switched off.
    /// </summary>
    public bool? Pooling { get; set; }
    public int? ConnectionLifetime { get; set; }
    public bool? ConnectionReset { get; set; }
    public string? DeferConnectionReset { get; set; }
    public int? ConnectionIdleTimeout { get; set; }
    public int? MinimumPoolSize { get; set; }
    public int? MaximumPoolSize { get; set; }
    public int? DNSCheckInterval { get; set; }
    public bool? AllowLoadLocalInfile { get; set; }
    public bool? AllowPublicKeyRetrieval { get; set; }
    public bool? AllowUserVariables { get; set; }
    public bool? AllowZeroDateTime { get; set; }
    public string? ApplicationName { get; set; }
    public bool? AutoEnlist { get; set; }
    public int? CancellationTimeout { get; set; }
    public string? CharacterSet { get; set; }
    public int? ConnectionTimeout { get; set; }
    public bool? ConvertZeroDateTime { get; set; }
    public string? DateTimeKind { get; set; }
    public int? DefaultCommandTimeout { get; set; }
    public string? GUIDFormat { get; set; }
    public bool? IgnoreCommandTransaction { get; set; }
    public bool? IgnorePrepare { get; set; }
    public bool? InteractiveSession { get; set; }
    public int? KeepAlive { get; set; }
    public bool? NoBackslashEscapes { get; set; }
    public bool? OldGuids { get; set; }
    public bool? PersistSecurityInfo { get; set; }
    public bool? Pipelining { get; set; }
    public string? ServerRedirectionMode { get; set; }
    public string? ServerRSAPublicKeyFile { get; set; }
    public string? ServerSPN { get; set; }
    public bool? TreatTinyAsBoolean { get; set; }
    public bool? UseAffectedRows { get; set; }
    public bool? UseCompression { get; set; }
    public bool? UseXATransactions { get; set; }

}
