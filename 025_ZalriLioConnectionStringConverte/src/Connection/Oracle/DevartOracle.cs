/*
 * Describes the settings of one kind of Oracle connection as a flat set of nullable properties,
 * each tagged with the key text it pairs with in a connection string. A nested enum lists the
 * allowed connect modes, and each of its members except Default carries its own value text. The
 * class implements IConnection and reports its kind through Type. It has no methods, so the key
 * text lives only in the attributes, and renaming a property leaves its key unchanged. A property
 * left null holds no value; for the bool? and int? properties, null is distinct from false or
 * zero.
 */
using System.Text.Json.Serialization;
using ZalriLio.ConnectionStringConverter.TestApi;

namespace ZalriLio.ConnectionStringConverter.Connection.Oracle;

public sealed class DevartOracle : IConnection
{
    /// <summary>
    /// Has no setter and returns ConnectionType.DevartOracle for every instance, so the kind is
    /// tied to the class and not to its data.
    /// </summary>
    public ConnectionType Type => ConnectionType.DevartOracle;

    /// <summary>
    /// Keys here are lower-case words separated by spaces, exactly as written in each attribute;
    /// the property name plays no part in the key.
    /// </summary>
    [ConnectionStringParameter("client id")]
    public string? ClientId { get; set; }

    /// <summary>
    /// Typed as the nested enum rather than string, so only the listed modes can be held. Null is a
    /// separate state from Default, the member numbered 0.
    /// </summary>
    [ConnectionStringParameter("connect mode")]
    public ConnectModeValues? ConnectMode { get; set; }

    [ConnectionStringParameter("connection class")]
    public string? ConnectionClass { get; set; }

    /// <summary>
    /// The lifetime, timeout and size settings are int?, so each accepts any 32-bit value,
    /// including zero and negatives, or null. This class makes no range check.
    /// </summary>
    [ConnectionStringParameter("connection lifetime")]
    public int? ConnectionLifetime { get; set; }

    [ConnectionStringParameter("connection timeout")]
    public int? ConnectionTimeout { get; set; }

    [ConnectionStringParameter("default command timeout")]
    public int? DefaultCommandTimeout { get; set; }

    [ConnectionStringParameter("default fetch size")]
    public int? DefaultFetchSize { get; set; }

    [ConnectionStringParameter("describe stored procedure")]
    public bool? DescribeStoredProcedure { get; set; }

    [ConnectionStringParameter("direct")]
    public bool? Direct { get; set; }

    [ConnectionStringParameter("enlist")]
    public bool? Enlist { get; set; }

    [ConnectionStringParameter("ha events")]
    public string? HaEvents { get; set; }

    [ConnectionStringParameter("home")]
    public string? Home { get; set; }

    /// <summary>
    /// Key and property name differ: the key says statement, the property says Command. The
    /// attribute text decides the key.
    /// </summary>
    [ConnectionStringParameter("initial statement")]
    public string? InitializationCommand { get; set; }

    [ConnectionStringParameter("license key")]
    public string? LicenseKey { get; set; }

    [ConnectionStringParameter("lob block size")]
    public int? LobBlockSize { get; set; }

    [ConnectionStringParameter("max pool size")]
    public int? MaxPoolSize { get; set; }

    [ConnectionStringParameter("min pool size")]
    public int? MinPoolSize { get; set; }

    [ConnectionStringParameter("number mappings")]
    public string? NumberMappings { get; set; }

    [ConnectionStringParameter("oci session pooling")]
    public bool? OciSessionPooling { get; set; }

    [ConnectionStringParameter("oci session pool allow waiting")]
    public bool? OciSessionPoolAllowWaiting { get; set; }

    [ConnectionStringParameter("oci session pool connection lifetime")]
    public int? OciSessionPoolConnectionLifetime { get; set; }

    [ConnectionStringParameter("oci session pool increment")]
    public int? OciSessionPoolIncrement { get; set; }

    [ConnectionStringParameter("oci session pool max size")]
    public int? OciSessionPoolMaxSize { get; set; }

    [ConnectionStringParameter("oci session pool min size")]
    public int? OciSessionPoolMinSize { get; set; }

    [ConnectionStringParameter("oci session pool password")]
    public string? OciSessionPoolPassword { get; set; }

    [ConnectionStringParameter("oci session pool user id")]
    public string? OciSessionPoolUserId { get; set; }

    [ConnectionStringParameter("ora mts")]
    public bool? OraMts { get; set; }

    [ConnectionStringParameter("pass parameters by name")]
    public bool? PassParametersByName { get; set; }

    [ConnectionStringParameter("password")]
    public string? Password { get; set; }

    [ConnectionStringParameter("pooling")]
    public bool? Pooling { get; set; }

    [ConnectionStringParameter("port")]
    public int? Port { get; set; }

    [ConnectionStringParameter("run once statement")]
    public string? RunOnceCommand { get; set; }

    [ConnectionStringParameter("server")]
    public string? Server { get; set; }

    [ConnectionStringParameter("service name")]
    public string? ServiceName { get; set; }

    /// <summary>
    /// ServiceName and ServiceId are separate keys with separate properties, and nothing in the
    /// class requires one or forbids both.
    /// </summary>
    [ConnectionStringParameter("service id")]
    public string? ServiceId { get; set; }

    /// <summary>
    /// The ssh keys form their own group. Only SshPort (int?) and SshStrictHostKeyCheck (bool?) are
    /// typed; the other ssh settings are plain strings.
    /// </summary>
    [ConnectionStringParameter("ssh authentication type")]
    public string? SshAuthenticationType { get; set; }

    [ConnectionStringParameter("ssh cipher list")]
    public string? SshCipherList { get; set; }

    [ConnectionStringParameter("ssh host")]
    public string? SshHost { get; set; }

    [ConnectionStringParameter("ssh host key")]
    public string? SshHostKey { get; set; }

    [ConnectionStringParameter("ssh passphrase")]
    public string? SshPassphrase { get; set; }

    [ConnectionStringParameter("ssh password")]
    public string? SshPassword { get; set; }

    [ConnectionStringParameter("ssh port")]
    public int? SshPort { get; set; }

    [ConnectionStringParameter("ssh private key")]
    public string? SshPrivateKey { get; set; }

    [ConnectionStringParameter("ssh strict host key check")]
    public bool? SshStrictHostKeyCheck { get; set; }

    [ConnectionStringParameter("ssh user")]
    public string? SshUser { get; set; }

    [ConnectionStringParameter("ssl cert")]
    public string? SslCert { get; set; }

    [ConnectionStringParameter("ssl server cert dn")]
    public string? SslServerCertDn { get; set; }

    [ConnectionStringParameter("ssl wallet path")]
    public string? SslWalletPath { get; set; }

    [ConnectionStringParameter("statement cache purge")]
    public bool? StatementCachePurge { get; set; }

    [ConnectionStringParameter("statement cache size")]
    public int? StatementCacheSize { get; set; }

    /// <summary>
    /// The key reads transaction scope local while the property is named TransportScopeLocal; the
    /// attribute text is what pairs with the key.
    /// </summary>
    [ConnectionStringParameter("transaction scope local")]
    public string? TransportScopeLocal { get; set; }

    [ConnectionStringParameter("trim fixed char")]
    public bool? TrimFixedChar { get; set; }

    [ConnectionStringParameter("unicode")]
    public bool? Unicode { get; set; }

    [ConnectionStringParameter("use performance monitor")]
    public bool? UsePerformanceMonitor { get; set; }

    [ConnectionStringParameter("user id")]
    public string? User { get; set; }

    [ConnectionStringParameter("validate connection")]
    public bool? ValidateConnection { get; set; }

    /// <summary>
    /// JsonStringEnumConverter makes System.Text.Json write and read each member by its name. For
    /// example, SysDba becomes the text SysDba rather than its number 3 (Default 0, SysAsm 1,
    /// SysBackup 2, SysDba 3), and it is not the upper-case attribute text.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ConnectModeValues
    {
        /// <summary>
        /// Default is the only member without a ConnectionStringValue attribute. Every other member
        /// carries an upper-case text that differs from its member name only by case.
        /// </summary>
        Default,

        [ConnectionStringValue("SYSASM")]
        SysAsm,

        [ConnectionStringValue("SYSBACKUP")]
        SysBackup,

        [ConnectionStringValue("SYSDBA")]
        SysDba,

        [ConnectionStringValue("SYSDG")]
        SysDg,

        [ConnectionStringValue("SYSKM")]
        SysKm,

        [ConnectionStringValue("SYSOPER")]
        SysOper,

        [ConnectionStringValue("SYSRAC")]
        SysRac
    }
}
