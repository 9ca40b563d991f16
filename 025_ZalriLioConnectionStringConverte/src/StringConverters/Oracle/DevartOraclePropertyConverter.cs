/*
 * Maps Devart Oracle connection-string keys to the properties of a DevartOracle object, in both
 * directions. Matcher builds a table from key name to setter, for filling an object from parsed
 * key/value pairs. Visitor builds a table from key name to getter, for reading an object back out
 * as keys. Keys whose values are not free text carry a list of text/value pairs, and both
 * directions take these pairs from the same two properties. Each call builds new tables, so
 * callers share no state.
 */
namespace ZalriLio.ConnectionStringConverter.StringConverters.Oracle;

using Connection.Oracle;

/// <summary>
/// The class holds no fields, so it caches nothing: the tables are rebuilt on each call and the
/// case lists on each property access.
/// </summary>
internal static class DevartOraclePropertyConverter
{
    /// <summary>
    /// Several keys are aliases that write one property. "Server", "Data Source" and "Host" all set
    /// Server, "User" and "User ID" both set User, and both spellings of Describe Stored Procedure
    /// set the same flag. Each setter assigns the property outright, so when a string holds two
    /// aliases, the one applied later replaces the earlier value. Entries with BoolCases or
    /// ConnectModeCases pass a third argument, so the collection initializer calls the
    /// three-argument Add overload with those text/value pairs.
    /// </summary>
    public static PropertyMatcher<DevartOracle> Matcher()
    {
        // Each brace entry below becomes one Add call on the new matcher, in the order written.
        return new PropertyMatcher<DevartOracle>
        {
            { "ClientId", (t, v) => t.ClientId = v },
            { "Connect Mode", (t, v) => t.ConnectMode = v, ConnectModeCases },
            { "Connection Class", (t, v) => t.ConnectionClass = v },
            { "Connection Lifetime", (t, v) => t.ConnectionLifetime = v },
            { "Connection Timeout", (t, v) => t.ConnectionTimeout = v },
            { "Default Command Timeout", (t, v) => t.DefaultCommandTimeout = v },
            { "Default Fetch Size", (t, v) => t.DefaultFetchSize = v },
            { "Describe Stored Procedure", (t, v) => t.DescribeStoredProcedure = v, BoolCases },
            { "DescribeStoredProcedure", (t, v) => t.DescribeStoredProcedure = v, BoolCases },
            { "Direct", (t, v) => t.Direct = v, BoolCases },
            { "Enlist", (t, v) => t.Enlist = v, BoolCases },
            { "HA Events", (t, v) => t.HaEvents = v },
            { "Home", (t, v) => t.Home = v },
            { "Initialization Command", (t, v) => t.InitializationCommand = v },
            { "License Key", (t, v) => t.LicenseKey = v },
            { "Lob Block Size", (t, v) => t.LobBlockSize = v },
            { "Max Pool Size", (t, v) => t.MaxPoolSize = v },
            { "Min Pool Size", (t, v) => t.MinPoolSize = v },
            { "Number Mappings", (t, v) => t.NumberMappings = v },
            { "Oci Session Pooling", (t, v) => t.OciSessionPooling = v, BoolCases },
            { "Oci Session Pool Allow Waiting", (t, v) => t.OciSessionPoolAllowWaiting = v, BoolCases },
            { "Oci Session Pool Connection Lifetime", (t, v) => t.OciSessionPoolConnectionLifetime = v },
            { "Oci Session Pool Increment", (t, v) => t.OciSessionPoolIncrement = v },
            { "Oci Session Pool Max Size", (t, v) => t.OciSessionPoolMaxSize = v },
            { "Oci Session Pool Min Size", (t, v) => t.OciSessionPoolMinSize = v },
            { "Oci Session Pool Password", (t, v) => t.OciSessionPoolPassword = v },
            { "Oci Session Pool User Id", (t, v) => t.OciSessionPoolUserId = v },
            { "Ora Mts", (t, v) => t.OraMts = v, BoolCases },
            { "Pass Parameters By Name", (t, v) => t.PassParametersByName = v, BoolCases },
            { "Password", (t, v) => t.Password = v },
            { "Pooling", (t, v) => t.Pooling = v, BoolCases },
            { "Port", (t, v) => t.Port = v },
            { "Run Once Command", (t, v) => t.RunOnceCommand = v },
            { "Server", (t, v) => t.Server = v },
            { "Data Source", (t, v) => t.Server = v },
            { "Host", (t, v) => t.Server = v },
            { "Service Name", (t, v) => t.ServiceName = v },
            { "SID", (t, v) => t.ServiceId = v },
            { "SSH Authentication Type", (t, v) => t.SshAuthenticationType = v },
            { "SSH Cipher List", (t, v) => t.SshCipherList = v },
            { "SSH Host", (t, v) => t.SshHost = v },
            { "SSH Host Key", (t, v) => t.SshHostKey = v },
            { "SSH Passphrase", (t, v) => t.SshPassphrase = v },
            { "SSH Password", (t, v) => t.SshPassword = v },
            { "SSH Port", (t, v) => t.SshPort = v },
            { "SSH Private Key", (t, v) => t.SshPrivateKey = v },
            { "SSH Strict Host Key Check", (t, v) => t.SshStrictHostKeyCheck = v, BoolCases },
            { "SSH User", (t, v) => t.SshUser = v },
            { "SSL Cert", (t, v) => t.SslCert = v },
            { "SSL Server Cert DN", (t, v) => t.SslServerCertDn = v },
            { "SSL Wallet Path", (t, v) => t.SslWalletPath = v },
            { "Statement Cache Purge", (t, v) => t.StatementCachePurge = v, BoolCases },
            { "Statement Cache Size", (t, v) => t.StatementCacheSize = v },
            { "Transport Scope Local", (t, v) => t.TransportScopeLocal = v },
            { "Trim Fixed Char", (t, v) => t.TrimFixedChar = v, BoolCases },
            { "Unicode", (t, v) => t.Unicode = v, BoolCases },
            { "Use Performance Monitor", (t, v) => t.UsePerformanceMonitor = v, BoolCases },
            { "User", (t, v) => t.User = v },
            { "User ID", (t, v) => t.User = v },
            { "Validate Connection", (t, v) => t.ValidateConnection = v, BoolCases }
        };
    }

    /// <summary>
    /// Only canonical names appear here, because "Data Source", "Host" and "User ID" are absent. An
    /// object filled through any alias is therefore read back under "Server" or "User". Server,
    /// Port, Service Name, SID, User and Password come first, ahead of the alphabetical rest, so
    /// anything that follows this table's order puts the core connection details first. Both
    /// DescribeStoredProcedure spellings are listed, and each reads the same property.
    /// </summary>
    public static PropertyVisitor<DevartOracle> Visitor()
    {
        // Each getter reads one property and never changes the object. Entries with cases reuse
        // the lists that Matcher uses, so for example a ConnectMode of SysDba is paired with the
        // text "SysDba" in both tables.
        return new PropertyVisitor<DevartOracle>
        {
            { "Server", t => t.Server },
            { "Port", t => t.Port },
            { "Service Name", t => t.ServiceName },
            { "SID", t => t.ServiceId },
            { "User", t => t.User },
            { "Password", t => t.Password },
            { "ClientId", t => t.ClientId },
            { "Connect Mode", t => t.ConnectMode, ConnectModeCases },
            { "Connection Class", t => t.ConnectionClass },
            { "Connection Lifetime", t => t.ConnectionLifetime },
            { "Connection Timeout", t => t.ConnectionTimeout },
            { "Default Command Timeout", t => t.DefaultCommandTimeout },
            { "Default Fetch Size", t => t.DefaultFetchSize },
            { "Describe Stored Procedure", t => t.DescribeStoredProcedure, BoolCases },
            { "DescribeStoredProcedure", t => t.DescribeStoredProcedure, BoolCases },
            { "Direct", t => t.Direct, BoolCases },
            { "Enlist", t => t.Enlist, BoolCases },
            { "HA Events", t => t.HaEvents },
            { "Home", t => t.Home },
            { "Initialization Command", t => t.InitializationCommand },
            { "License Key", t => t.LicenseKey },
            { "Lob Block Size", t => t.LobBlockSize },
            { "Max Pool Size", t => t.MaxPoolSize },
            { "Min Pool Size", t => t.MinPoolSize },
            { "Number Mappings", t => t.NumberMappings },
            { "Oci Session Pooling", t => t.OciSessionPooling, BoolCases },
            { "Oci Session Pool Allow Waiting", t => t.OciSessionPoolAllowWaiting, BoolCases },
            { "Oci Session Pool Connection Lifetime", t => t.OciSessionPoolConnectionLifetime },
            { "Oci Session Pool Increment", t => t.OciSessionPoolIncrement },
            { "Oci Session Pool Max Size", t => t.OciSessionPoolMaxSize },
            { "Oci Session Pool Min Size", t => t.OciSessionPoolMinSize },
            { "Oci Session Pool Password", t => t.OciSessionPoolPassword },
            { "Oci Session Pool User Id", t => t.OciSessionPoolUserId },
            { "Ora Mts", t => t.OraMts, BoolCases },
            { "Pass Parameters By Name", t => t.PassParametersByName, BoolCases },
            { "Pooling", t => t.Pooling, BoolCases },
            { "Run Once Command", t => t.RunOnceCommand },
            { "SSH Authentication Type", t => t.SshAuthenticationType },
            { "SSH Cipher List", t => t.SshCipherList },
            { "SSH Host", t => t.SshHost },
            { "SSH Host Key", t => t.SshHostKey },
            { "SSH Passphrase", t => t.SshPassphrase },
            { "SSH Password", t => t.SshPassword },
            { "SSH Port", t => t.SshPort },
            { "SSH Private Key", t => t.SshPrivateKey },
            { "SSH Strict Host Key Check", t => t.SshStrictHostKeyCheck, BoolCases },
            { "SSH User", t => t.SshUser },
            { "SSL Cert", t => t.SslCert },
            { "SSL Server Cert DN", t => t.SslServerCertDn },
            { "SSL Wallet Path", t => t.SslWalletPath },
            { "Statement Cache Purge", t => t.StatementCachePurge, BoolCases },
            { "Statement Cache Size", t => t.StatementCacheSize },
            { "Transport Scope Local", t => t.TransportScopeLocal },
            { "Trim Fixed Char", t => t.TrimFixedChar, BoolCases },
            { "Unicode", t => t.Unicode, BoolCases },
            { "Use Performance Monitor", t => t.UsePerformanceMonitor, BoolCases },
            { "Validate Connection", t => t.ValidateConnection, BoolCases }
        };
    }

    /// <summary>
    /// As an expression-bodied property, it creates a new two-element array on every access, so no
    /// caller can alter a copy that another caller holds. Only the lowercase words "true" and
    /// "false" are listed. Whether other spellings are accepted depends on the matcher and visitor
    /// types, not on this list.
    /// </summary>
    private static (string, bool)[] BoolCases => [("true", true), ("false", false)];

    /// <summary>
    /// Holds eight entries, one for each listed ConnectModeValues member. Each text is identical to
    /// its member name, for example "SysOper" pairs with ConnectModeValues.SysOper. A member not
    /// listed here has no text paired with it in either table.
    /// </summary>
    private static (string, DevartOracle.ConnectModeValues)[] ConnectModeCases =>
    [
        ("Default", DevartOracle.ConnectModeValues.Default),
        ("SysAsm", DevartOracle.ConnectModeValues.SysAsm),
        ("SysBackup", DevartOracle.ConnectModeValues.SysBackup),
        ("SysDba", DevartOracle.ConnectModeValues.SysDba),
        ("SysDg", DevartOracle.ConnectModeValues.SysDg),
        ("SysKm", DevartOracle.ConnectModeValues.SysKm),
        ("SysOper", DevartOracle.ConnectModeValues.SysOper),
        ("SysRac", DevartOracle.ConnectModeValues.SysRac)
    ];
}
