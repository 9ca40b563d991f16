/*
 * Describes an ADO.NET SQL Server connection as nullable properties, where null means the setting
 * was not given. Type is fixed to ConnectionType.AdoSqlServer for callers that only see
 * IConnection. Each nested enum is marked with JsonStringEnumConverter, so System.Text.Json writes
 * and reads it by member name rather than by number. The data source is a DataSourceValues record
 * that splits host, instance, port, pipe and protocol into separate optional parts, not a single
 * string.
 */
using System.Text.Json.Serialization;

namespace ZalriLio.ConnectionStringConverter.Connection.SqlServer;

public sealed class AdoSqlServer : IConnection
{
    public ConnectionType Type => ConnectionType.AdoSqlServer;

    public string? ApplicationName { get; set; }

    public ApplicationIntentValues? ApplicationIntent { get; set; }
    
    public bool? Async { get; set; }

    public string? AttachDbFilename { get; set; }

    public AuthenticationValues? Authentication { get; set; }
    
    public bool? ColumnEncryptionSetting { get; set; }
    
    /// <summary>
    /// No unit or range check is made; 0 or a negative value is stored as given.
    /// </summary>
    public int? ConnectTimeout { get; set; }
    
    public int? ConnectLifetime { get; set; }

    public int? ConnectRetryCount { get; set; }

    public int? ConnectRetryInterval { get; set; }

    public bool? ContextConnection { get; set; }
    
    /// <summary>
    /// Null means no data source at all, while a non-null record may still have every part null.
    /// </summary>
    public DataSourceValues? DataSource { get; set; }
    
    public bool? Encrypt { get; set; }

    public bool? Enlist { get; set; }

    public string? FailoverPartner { get; set; }

    public string? InitialCatalog { get; set; }

    public bool? IntegratedSecurity { get; set; }
    
    public string? Language { get; set; }
    
    public int? MaxPoolSize { get; set; }
    
    /// <summary>
    /// Nothing checks that MinPoolSize is not above MaxPoolSize.
    /// </summary>
    public int? MinPoolSize { get; set; }
    
    public bool? MultipleActiveResultSets { get; set; } 
    
    public bool? MultiSubnetFailover { get; set; }
    
    public string? Network { get; set; }
    
    public int? PacketSize { get; set; }
    
    public string? Password { get; set; }
    
    public bool? PersistSecurityInfo { get; set; }
    
    public string? PoolBlockingPeriod { get; set; }
    
    public bool? Pooling { get; set; }
    
    public bool? Replication { get; set; }

    public string? TransactionBinding { get; set; }
    
    public bool? TransparentNetworkIpResolution { get; set; }
    
    public bool? TrustServerCertificate { get; set; }
    
    public string? TypeSystemVersion { get; set; }
    
    public string? User { get; set; }

    public bool? UserInstance { get; set; }
    
    public string? WorkstationId { get; set; }
    
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ApplicationIntentValues
    {
        ReadWrite,
        ReadOnly
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AuthenticationValues
    {
        SqlPassword,
        ActiveDirectoryIntegrated,
        ActiveDirectoryPassword,
        ActiveDirectoryInteractive,
        ActiveDirectoryServicePrincipal,
        ActiveDirectoryDeviceCodeFlow,
        ActiveDirectoryManagedIdentity,
        /// <summary>
        /// ActiveDirectoryMsi and ActiveDirectoryManagedIdentity are separate members with
        /// different numbers (7 and 6), so they do not compare equal.
        /// </summary>
        ActiveDirectoryMsi,
        ActiveDirectoryDefault
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum DataSourceProtocol
    {
        Tcp,
        Np,
        Lpc
    }

    /// <summary>
    /// All five parts default to null, so a caller names only what it has: new
    /// DataSourceValues(HostName: "db", PortNumber: 5000) leaves InstanceName, PipeName and
    /// Protocol null. Being a record, two instances with equal parts compare equal.
    /// </summary>
    public sealed record DataSourceValues(string? HostName = null, string? InstanceName = null, int? PortNumber = null,
        string? PipeName = null, DataSourceProtocol? Protocol = null);
}
