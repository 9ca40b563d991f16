// Written for this build: the Npgsql connection model that NpgSqlPropertyConverter and
// NpgSqlToJdbcPostgreSqlConverter read and write was not in the tree; its properties are the ones
// those callers use, typed as their matcher entries parse them.
namespace ZalriLio.ConnectionStringConverter.Connection.PostgreSql;

/// <summary>
/// Holds one Npgsql connection string with nullable settings, where a null property means the key
/// was absent.
/// </summary>
public sealed class NpgSql : IConnection
{
    public ConnectionType Type => ConnectionType.NpgSql;

    public enum SslModeValues
    {
        Disable,
        Allow,
        Prefer,
        Require,
        VerifyCa,
        VerifyFull
    }

    public enum ArrayNullabilityModeValues
    {
        Never,
        Always,
        PerInstance
    }

    public string? Host { get; set; }
    public int? Port { get; set; }
    public string? Database { get; set; }
    public string? Username { get; set; }
    public string? Password { get; set; }
    public string? PassFile { get; set; }
    public SslModeValues? SslMode { get; set; }
    public bool? TrustServerCertificate { get; set; }
    public string? SslCertificate { get; set; }
    public string? SslKey { get; set; }
    public string? SslPassword { get; set; }
    public string? RootCertificate { get; set; }
    public bool? CheckCertificateRevocation { get; set; }
    public bool? IntegratedSecurity { get; set; }
    public bool? PersistSecurityInfo { get; set; }
    public string? KerberosServiceName { get; set; }
    public bool? IncludeRealm { get; set; }
    public bool? IncludeErrorDetail { get; set; }
    public bool? LogParameters { get; set; }
    public bool? Pooling { get; set; }
    public int? MinimumPoolSize { get; set; }
    public int? MaximumPoolSize { get; set; }
    public int? ConnectionIdleLifetime { get; set; }
    public int? ConnectionPoolingInterval { get; set; }
    public int? ConnectionLifetime { get; set; }
    public int? Timeout { get; set; }
    public int? CommandTimeout { get; set; }
    public int? InternalCommandTimeout { get; set; }
    public int? CancellationTimeout { get; set; }
    public int? KeepAlive { get; set; }
    public bool? TcpKeepAlive { get; set; }
    public int? TcpKeepAliveTime { get; set; }
    public int? TcpKeepAliveInterval { get; set; }
    public int? MaxAutoPrepare { get; set; }
    public int? AutoPrepareMinUsages { get; set; }
    public bool? UsePerfCounters { get; set; }
    public int? ReadBufferSize { get; set; }
    public int? WriteBufferSize { get; set; }
    public int? SocketReceiveBufferSize { get; set; }
    public int? SocketSendBufferSize { get; set; }
    public bool? NoResetOnClose { get; set; }
    public string? TargetSessionAttributes { get; set; }
    public bool? LoadBalanceHosts { get; set; }
    public int? HostRecheckSeconds { get; set; }
    public string? Options { get; set; }
    public string? ApplicationName { get; set; }
    public bool? Enlist { get; set; }
    public string? SearchPath { get; set; }
    public string? ClientEncoding { get; set; }
    public string? Timezone { get; set; }
    public string? EfTemplateDatabase { get; set; }
    public string? EfAdminDatabase { get; set; }
    public string? LoadTableComposites { get; set; }
    public ArrayNullabilityModeValues? ArrayNullabilityMode { get; set; }
    public string? ServerCompatibilityMode { get; set; }
}
