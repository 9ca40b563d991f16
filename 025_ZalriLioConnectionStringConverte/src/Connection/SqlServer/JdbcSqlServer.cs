/*
 * Holds the settings of a Microsoft JDBC SQL Server connection as nullable properties, with null
 * meaning not given, and reports ConnectionType.JdbcSqlServer through the fixed Type property. Its
 * names differ from those in AdoSqlServer, for example DatabaseName, ServerName, PortNumber and
 * UserName, so moving values between the two classes means mapping them property by property. Its
 * nested enums are declared again here rather than shared with AdoSqlServer, and they carry
 * JsonStringEnumConverter so JSON uses member names.
 */
using System.Text.Json.Serialization;

namespace ZalriLio.ConnectionStringConverter.Connection.SqlServer;

public sealed class JdbcSqlServer : IConnection
{
    public ConnectionType Type => ConnectionType.JdbcSqlServer;
    
    public ApplicationIntentValues? ApplicationIntent { get; set; }
    
    public string? ApplicationName { get; set; }

    /// <summary>
    /// Typed by this class's own AuthenticationValues, not AdoSqlServer's, so values from the other
    /// class must be mapped.
    /// </summary>
    public AuthenticationValues? Authentication { get; set; }

    public AuthenticationSchemeValues? AuthenticationScheme { get; set; }

    public int? CancelQueryTimeout { get; set; }

    public string? ClientCertificate { get; set; }

    public string? ClientKey { get; set; }
    
    public string? ClientKeyPassword { get; set; }
    
    /// <summary>
    /// A bool here, so only on or off can be expressed, not a named setting.
    /// </summary>
    public bool? ColumnEncryptionSetting { get; set; }

    public int? ConnectRetryCount { get; set; }

    public int? ConnectRetryInterval { get; set; }

    public string? DatabaseName { get; set; }

    public bool? DelayLoadingLobs { get; set; }
    
    public string? DomainName { get; set; }
    
    public bool? DisableStatementPooling { get; set; }
    
    public bool? EnablePrepareOnFirstPreparedStatementCall { get; set; }
    
    public string? EnclaveAttestationUrl { get; set; }
    
    public string? EnclaveAttestationProtocol { get; set; }
    
    public bool? Encrypt { get; set; }
    
    public string? FailoverPartner { get; set; }
    
    public bool? Fips { get; set; }
    
    public string? FipsProvider { get; set; }
    
    public string? GssCredential { get; set; }
    
    public string? HostNameInCertificate { get; set; }
    
    public string? InstanceName { get; set; }
    
    public bool? IntegratedSecurity { get; set; }
    
    public string? JaasConfigurationName { get; set; }
    
    public string? KeyStoreAuthentication { get; set; }
    
    public string? KeyStoreLocation { get; set; }
    
    public string? KeyStorePrincipalId { get; set; }
    
    public string? KeyStoreSecret { get; set; }
    
    public bool? LastUpdateCount { get; set; }
    
    public int? LockTimeout { get; set; }
    
    public int? LoginTimeout { get; set; }
    
    /// <summary>
    /// Held as a string rather than a number; no parsing happens in this class.
    /// </summary>
    public string? MaxResultBuffer { get; set; }
    
    public string? MsiClientId { get; set; }
    
    public bool? MultiSubnetFailover { get; set; }
    
    public int? PacketSize { get; set; }
    
    public string? Password { get; set; }
    
    /// <summary>
    /// A nullable int apart from ServerName and InstanceName, so host, instance and port are three
    /// separate values.
    /// </summary>
    public int? PortNumber { get; set; }
    
    public int? QueryTimeout { get; set; }
    
    public string? Realm { get; set; }
    
    public bool? Replication { get; set; }

    /// <summary>
    /// Null leaves the choice unset, which is distinct from Adaptive even though Adaptive is member
    /// 0.
    /// </summary>
    public ResponseBufferingValues? ResponseBuffering { get; set; }

    public SelectMethodValues? SelectMethod { get; set; }
    
    public bool? SendStringParametersAsUnicode { get; set; }
    
    public bool? SendTemporalDataTypesAsStringForBulkCopy { get; set; }
    
    public bool? SendTimeAsDateTime { get; set; }
    
    public string? ServerName { get; set; }
    
    public bool? ServerNameAsAce { get; set; }

    public int? ServerPreparedStatementDiscardThreshold { get; set; }

    public string? ServerSpn { get; set; }
    
    public string? SocketFactoryClass { get; set; }
    
    public int? SocketTimeout { get; set; }

    public int? StatementPoolingCacheSize { get; set; }

    public string? SslProtocol { get; set; }
    
    public bool? TransparentNetworkIpResolution { get; set; }
    
    public string? TrustManagerClass { get; set; }
    
    public string? TrustManagerConstructorArg { get; set; }
    
    public bool? TrustServerCertificate { get; set; }
    
    public string? TrustStore { get; set; }
    
    public string? TrustStorePassword { get; set; }
    
    public string? TrustStoreType { get; set; }
    
    public bool? UseBulkCopyForBatchInsert { get; set; }
    
    public bool? UseFmtOnly { get; set; }
    
    public string? UserName { get; set; }
    
    public string? WorkstationId { get; set; }
    
    public bool? XOpenStates { get; set; }
    
    /// <summary>
    /// Same members in the same order as AdoSqlServer.ApplicationIntentValues (ReadWrite 0,
    /// ReadOnly 1), but a separate type, so moving a value between them needs an explicit cast or a
    /// by-name conversion.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ApplicationIntentValues
    {
        ReadWrite,
        ReadOnly
    }
    
    /// <summary>
    /// NotSpecified comes first and so is 0, which shifts every other member up by one against
    /// AdoSqlServer.AuthenticationValues. SqlPassword is 1 here but 0 there, so converting between
    /// the two by number gives the wrong member; convert by name.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AuthenticationValues
    {
        NotSpecified,
        SqlPassword,
        ActiveDirectoryIntegrated,
        ActiveDirectoryPassword,
        ActiveDirectoryMsi,
        ActiveDirectoryServicePrincipal,
        ActiveDirectoryInteractive
    }
    
    /// <summary>
    /// Numbered NativeAuthentication 0, JavaKerberos 1, Ntlm 2; JSON uses these names rather than
    /// the numbers.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AuthenticationSchemeValues
    {
        NativeAuthentication,
        JavaKerberos,
        Ntlm
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ResponseBufferingValues
    {
        Adaptive,
        Full
    }

    /// <summary>
    /// Two members, Direct 0 and Cursor 1; null on SelectMethod means neither was chosen.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum SelectMethodValues
    {
        Direct,
        Cursor
    }
}
