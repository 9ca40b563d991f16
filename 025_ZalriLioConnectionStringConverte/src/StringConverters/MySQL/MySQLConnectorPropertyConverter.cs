/*
 * Builds the two lookup tables that connect MySQL connection-string key text with the properties
 * of a MySqlConnector object. Matcher lists every accepted spelling of each key with a setter, so
 * several aliases write the same property. Visitor lists one key per property with a getter, so
 * reading back always produces one fixed spelling. The enum and boolean properties in both tables
 * share the same static case arrays, which pair each accepted text with its typed value. For
 * example, "Uid=root" is stored in Username and comes back out under the "Username" key.
 */
using ZalriLio.ConnectionStringConverter.Connection.MySQL;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

/// <summary>
/// Holds no state: each call to Matcher or Visitor builds a new table, and the case arrays are
/// rebuilt on every property access.
/// </summary>
internal static class MySqlConnectorPropertyConverter
{
    /// <summary>
    /// Returns a fresh table whose keys are every spelling this converter accepts. Each entry's
    /// lambda takes the target object and a value and assigns one property.
    /// </summary>
    public static PropertyMatcher<MySqlConnector> Matcher()
    {
        // Entries written with the collection initializer call the two-argument Add, exactly like
        // the explicit calls below that have no case table. The server, user and database entries
        // each carry several aliases that all land in one property.
        var matches = new PropertyMatcher<MySqlConnector> {
            { "Server", (t, v) => t.Server = v },
            { "Host", (t, v) => t.Server = v },
            { "Data Source", (t, v) => t.Server = v },
            { "DataSource", (t, v) => t.Server = v },
            { "Address", (t, v) => t.Server = v },
            { "Addr", (t, v) => t.Server = v },
            { "Network Address", (t, v) => t.Server = v },
            { "Port", (t, v) => t.Port = v },
            { "User ID", (t, v) => t.Username = v },
            { "UserID", (t, v) => t.Username = v },
            { "Username", (t, v) => t.Username = v },
            { "Uid", (t, v) => t.Username = v },
            { "User name", (t, v) => t.Username = v },
            { "User", (t, v) => t.Username = v },
            { "Password", (t, v) => t.Password = v },
            { "pwd", (t, v) => t.Password = v },
            { "Database", (t, v) => t.Database = v },
            { "Initial Catalog", (t, v) => t.Database = v },
        };
        // The three-argument Add attaches a case table, which lists the exact texts this key
        // accepts and the typed value each one stands for. Both spellings share LoadBalanceCases,
        // so they accept the same values.
        matches.Add("Load Balance", (t, v) => t.LoadBalance = v, LoadBalanceCases);
        matches.Add("LoadBalance", (t, v) => t.LoadBalance = v, LoadBalanceCases);
        // "Protocol" is a third alias here. The "Pipe" key below is a different entry that sets
        // PipeName, even though "Pipe" is also one of the protocol case texts.
        matches.Add("Connection Protocol", (t, v) => t.ConnectionProtocol = v, ConnectionProtocolCases);
        matches.Add("ConnectionProtocol", (t, v) => t.ConnectionProtocol = v, ConnectionProtocolCases);
        matches.Add("Protocol", (t, v) => t.ConnectionProtocol = v, ConnectionProtocolCases);
        matches.Add("Pipe Name", (t, v) => t.PipeName = v);
        matches.Add("Pipe", (t, v) => t.PipeName = v);
        matches.Add("PipeName", (t, v) => t.PipeName = v);
        // SslMode takes a typed value from SslModeCases, so only the five texts listed there have
        // a mapped value.
        matches.Add("SSL Mode", (t, v) => t.SslMode = v, SslModeCases);
        matches.Add("SslMode", (t, v) => t.SslMode = v, SslModeCases);
        matches.Add("Certificate File", (t, v) => t.CertificateFile = v);
        matches.Add("CertificateFile", (t, v) => t.CertificateFile = v);
        matches.Add("Certificate Password", (t, v) => t.CertificatePassword = v);
        matches.Add("CertificatePassword", (t, v) => t.CertificatePassword = v);
        matches.Add("Certificate Store Location", (t, v) => t.CertificateStoreLocation = v);
        matches.Add("CertificateStoreLocation", (t, v) => t.CertificateStoreLocation = v);
        matches.Add("Certificate Thumbprint", (t, v) => t.CertificateThumbprint = v);
        matches.Add("CertificateThumbprint", (t, v) => t.CertificateThumbprint = v);
        // The three spellings of each SSL file key (spaced, joined and hyphenated) all assign one
        // property. The certificate keys above are a separate group of properties.
        matches.Add("SSL Cert", (t, v) => t.SSLCert = v);
        matches.Add("SslCert", (t, v) => t.SSLCert = v);
        matches.Add("Ssl-Cert", (t, v) => t.SSLCert = v);
        matches.Add("SSL Key", (t, v) => t.SSLKey = v);
        matches.Add("SslKey", (t, v) => t.SSLKey = v);
        matches.Add("Ssl-Key", (t, v) => t.SSLKey = v);
        // SSLCA collects five aliases, including the "CA Certificate File" forms, more than any
        // other SSL key.
        matches.Add("SSL CA", (t, v) => t.SSLCA = v);
        matches.Add("CA Certificate File", (t, v) => t.SSLCA = v);
        matches.Add("CACertificateFile", (t, v) => t.SSLCA = v);
        matches.Add("SslCa", (t, v) => t.SSLCA = v);
        matches.Add("Ssl-Ca", (t, v) => t.SSLCA = v);
        matches.Add("TLS Version", (t, v) => t.TLSVersion = v);
        matches.Add("TlsVersion", (t, v) => t.TLSVersion = v);
        matches.Add("Tls-Version", (t, v) => t.TLSVersion = v);
        matches.Add("TLS Cipher Suites", (t, v) => t.TlsCipherSuites = v);
        matches.Add("TlsCipherSuites", (t, v) => t.TlsCipherSuites = v);
        // Pooling and Pipelining each have a single spelling. Their values go through BoolCases,
        // so only the texts "true" and "false" are paired with a value.
        matches.Add("Pooling", (t, v) => t.Pooling = v, BoolCases);
        matches.Add("Connection Lifetime", (t, v) => t.ConnectionLifetime = v);
        matches.Add("ConnectionLifeTime", (t, v) => t.ConnectionLifetime = v);
        matches.Add("Connection Reset", (t, v) => t.ConnectionReset = v, BoolCases);
        matches.Add("ConnectionReset", (t, v) => t.ConnectionReset = v, BoolCases);
        // Defer Connection Reset has no case table, unlike Connection Reset just above, so its
        // value is passed through without a text-to-value mapping.
        matches.Add("Defer Connection Reset", (t, v) => t.DeferConnectionReset = v);
        matches.Add("DeferConnectionReset", (t, v) => t.DeferConnectionReset = v);
        matches.Add("Connection Idle Timeout", (t, v) => t.ConnectionIdleTimeout = v);
        matches.Add("ConnectionIdleTimeout", (t, v) => t.ConnectionIdleTimeout = v);
        // Four spellings set MinimumPoolSize. The lower-case joined forms here and below sit
        // alongside the spaced forms as separate keys.
        matches.Add("Minimum Pool Size", (t, v) => t.MinimumPoolSize = v);
        matches.Add("Min Pool Size", (t, v) => t.MinimumPoolSize = v);
        matches.Add("MinimumPoolSize", (t, v) => t.MinimumPoolSize = v);
        matches.Add("minpoolsize", (t, v) => t.MinimumPoolSize = v);
        matches.Add("Maximum Pool Size", (t, v) => t.MaximumPoolSize = v);
        matches.Add("Max Pool Size", (t, v) => t.MaximumPoolSize = v);
        matches.Add("MaximumPoolsize", (t, v) => t.MaximumPoolSize = v);
        matches.Add("maxpoolsize", (t, v) => t.MaximumPoolSize = v);
        matches.Add("DNS Check Interval", (t, v) => t.DNSCheckInterval = v);
        matches.Add("DnsCheckInterval", (t, v) => t.DNSCheckInterval = v);
        matches.Add("Allow Load Local Infile", (t, v) => t.AllowLoadLocalInfile = v, BoolCases);
        matches.Add("AllowLoadLocalInfile", (t, v) => t.AllowLoadLocalInfile = v, BoolCases);
        matches.Add("Allow Public Key Retrieval", (t, v) => t.AllowPublicKeyRetrieval = v, BoolCases);
        matches.Add("AllowPublicKeyRetrieval", (t, v) => t.AllowPublicKeyRetrieval = v, BoolCases);
        matches.Add("Allow User Variables", (t, v) => t.AllowUserVariables = v, BoolCases);
        matches.Add("AllowUserVariables", (t, v) => t.AllowUserVariables = v, BoolCases);
        matches.Add("Allow Zero DateTime", (t, v) => t.AllowZeroDateTime = v, BoolCases);
        matches.Add("AllowZeroDateTime", (t, v) => t.AllowZeroDateTime = v, BoolCases);
        matches.Add("Application Name", (t, v) => t.ApplicationName = v);
        matches.Add("ApplicationName", (t, v) => t.ApplicationName = v);
        matches.Add("Auto Enlist", (t, v) => t.AutoEnlist = v, BoolCases);
        matches.Add("AutoEnlist", (t, v) => t.AutoEnlist = v, BoolCases);
        matches.Add("Cancellation Timeout", (t, v) => t.CancellationTimeout = v);
        matches.Add("CancellationTimeout", (t, v) => t.CancellationTimeout = v);
        matches.Add("Character Set", (t, v) => t.CharacterSet = v);
        matches.Add("CharSet", (t, v) => t.CharacterSet = v);
        matches.Add("CharacterSet", (t, v) => t.CharacterSet = v);
        // "Connect Timeout" is an extra alias, but the visitor writes this property back only as
        // "Connection Timeout".
        matches.Add("Connection Timeout", (t, v) => t.ConnectionTimeout = v);
        matches.Add("Connect Timeout", (t, v) => t.ConnectionTimeout = v);
        matches.Add("ConnectionTimeout", (t, v) => t.ConnectionTimeout = v);
        matches.Add("Convert Zero DateTime", (t, v) => t.ConvertZeroDateTime = v, BoolCases);
        matches.Add("ConvertZeroDateTime", (t, v) => t.ConvertZeroDateTime = v, BoolCases);
        matches.Add("DateTime Kind", (t, v) => t.DateTimeKind = v);
        matches.Add("DateTimeKind", (t, v) => t.DateTimeKind = v);
        matches.Add("Default Command Timeout", (t, v) => t.DefaultCommandTimeout = v);
        // "Command Timeout" also fills DefaultCommandTimeout, so on output it becomes "Default
        // Command Timeout".
        matches.Add("Command Timeout", (t, v) => t.DefaultCommandTimeout = v);
        matches.Add("DefaultCommandTimeout", (t, v) => t.DefaultCommandTimeout = v);
        matches.Add("GUID Format", (t, v) => t.GUIDFormat = v);
        matches.Add("GuidFormat", (t, v) => t.GUIDFormat = v);
        matches.Add("Ignore Command Transaction", (t, v) => t.IgnoreCommandTransaction = v, BoolCases);
        matches.Add("IgnoreCommandTransaction", (t, v) => t.IgnoreCommandTransaction = v, BoolCases);
        matches.Add("Ignore Prepare", (t, v) => t.IgnorePrepare = v, BoolCases);
        matches.Add("IgnorePrepare", (t, v) => t.IgnorePrepare = v, BoolCases);
        matches.Add("Interactive Session", (t, v) => t.InteractiveSession = v, BoolCases);
        // "Interactive" is a short alias, and on output it turns into "Interactive Session".
        matches.Add("Interactive", (t, v) => t.InteractiveSession = v, BoolCases);
        matches.Add("InteractiveSession", (t, v) => t.InteractiveSession = v, BoolCases);
        matches.Add("Keep Alive", (t, v) => t.KeepAlive = v);
        matches.Add("Keepalive", (t, v) => t.KeepAlive = v);
        matches.Add("No Backslash Escapes", (t, v) => t.NoBackslashEscapes = v, BoolCases);
        matches.Add("NoBackslashEscapes", (t, v) => t.NoBackslashEscapes = v, BoolCases);
        matches.Add("Old Guids", (t, v) => t.OldGuids = v, BoolCases);
        matches.Add("OldGuids", (t, v) => t.OldGuids = v, BoolCases);
        matches.Add("Persist Security Info", (t, v) => t.PersistSecurityInfo = v, BoolCases);
        matches.Add("PersistSecurityInfo", (t, v) => t.PersistSecurityInfo = v, BoolCases);
        matches.Add("Pipelining", (t, v) => t.Pipelining = v, BoolCases);
        matches.Add("Server Redirection Mode", (t, v) => t.ServerRedirectionMode = v);
        matches.Add("ServerRedirectionMode", (t, v) => t.ServerRedirectionMode = v);
        matches.Add("Server RSA Public Key File", (t, v) => t.ServerRSAPublicKeyFile = v);
        matches.Add("ServerRsaPublicKeyFile", (t, v) => t.ServerRSAPublicKeyFile = v);
        matches.Add("Server SPN", (t, v) => t.ServerSPN = v);
        matches.Add("ServerSPN", (t, v) => t.ServerSPN = v);
        matches.Add("Treat Tiny As Boolean", (t, v) => t.TreatTinyAsBoolean = v, BoolCases);
        matches.Add("TreatTinyAsBoolean", (t, v) => t.TreatTinyAsBoolean = v, BoolCases);
        matches.Add("Use Affected Rows", (t, v) => t.UseAffectedRows = v, BoolCases);
        matches.Add("UseAffectedRows", (t, v) => t.UseAffectedRows = v, BoolCases);
        matches.Add("Use Compression", (t, v) => t.UseCompression = v, BoolCases);
        // "Compress" reads into UseCompression and is written back as "Use Compression".
        matches.Add("Compress", (t, v) => t.UseCompression = v, BoolCases);
        matches.Add("UseCompression", (t, v) => t.UseCompression = v, BoolCases);
        matches.Add("Use XA Transactions", (t, v) => t.UseXATransactions = v, BoolCases);
        matches.Add("UseXaTransactions", (t, v) => t.UseXATransactions = v, BoolCases);
        // The table is returned to the caller without further checks, so any new property needs at
        // least one entry here and one in Visitor.
        return matches;
    }

    /// <summary>
    /// Each tuple pairs the exact text with its enum member. Matcher and Visitor both use this
    /// array, so the accepted input texts and the output texts for LoadBalance are the same.
    /// </summary>
    private static (string, MySqlConnector.LoadBalanceValues)[] LoadBalanceCases => new[] {
        ("RoundRobin", MySqlConnector.LoadBalanceValues.RoundRobin),
        ("FailOver", MySqlConnector.LoadBalanceValues.FailOver),
        ("Random", MySqlConnector.LoadBalanceValues.Random),
        ("LeastConnections", MySqlConnector.LoadBalanceValues.LeastConnections)
    };

    /// <summary>
    /// Lists three protocol texts. Any other text has no entry in this table.
    /// </summary>
    private static (string, MySqlConnector.ConnectionProtocolValues)[] ConnectionProtocolCases => new[] {
        ("Unix", MySqlConnector.ConnectionProtocolValues.Unix),
        ("Socket", MySqlConnector.ConnectionProtocolValues.Socket),
        ("Pipe", MySqlConnector.ConnectionProtocolValues.Pipe)
    };

    /// <summary>
    /// Each SSL mode listed here has a text form. Any other mode word is not among the cases
    /// this converter maps.
    /// </summary>
    private static (string, MySqlConnector.SslModeValues)[] SslModeCases => new[] {
        ("Preferred", MySqlConnector.SslModeValues.Preferred),
        ("None", MySqlConnector.SslModeValues.None),
        ("Required", MySqlConnector.SslModeValues.Required),
        ("VerifyCA", MySqlConnector.SslModeValues.VerifyCA),
        ("VerifyFull", MySqlConnector.SslModeValues.VerifyFull),
    };

    /// <summary>
    /// Only the lower-case texts "true" and "false" are listed, each paired with its bool value.
    /// Every boolean property in both tables uses this array.
    /// </summary>
    private static (string, bool)[] BoolCases => new[] { ("true", true), ("false", false) };

    /// <summary>
    /// Returns a new table with one key per property, each paired with a getter. Every key here
    /// also appears as a Matcher key, so output from this table can be read back by Matcher. Enum
    /// and bool getters carry the same case arrays that Matcher uses, which keeps their text forms
    /// in step in both directions.
    /// </summary>
    public static PropertyVisitor<MySqlConnector> Visitor() => new() {
            {"Server", (t)=>t.Server},
            {"Port", (t)=>t.Port},
            {"Username", (t)=>t.Username},
            {"Password", (t)=>t.Password},
            {"Database", (t)=>t.Database},
            {"Load Balance", (t)=>t.LoadBalance, LoadBalanceCases},
            {"Connection Protocol", (t)=>t.ConnectionProtocol, ConnectionProtocolCases},
            {"Pipe Name", (t)=>t.PipeName},
            {"SSL Mode", (t)=>t.SslMode, SslModeCases},
            {"Certificate File", (t)=>t.CertificateFile},
            {"Certificate Password", (t)=>t.CertificatePassword},
            {"Certificate Store Location", (t)=>t.CertificateStoreLocation},
            {"Certificate Thumbprint", (t)=>t.CertificateThumbprint},
            {"SSL Cert", (t)=>t.SSLCert},
            {"SSL Key", (t)=>t.SSLKey},
            {"SSL CA", (t)=>t.SSLCA},
            {"TLS Version", (t)=>t.TLSVersion},
            {"TLS Cipher Suites", (t)=>t.TlsCipherSuites},
            {"Pooling", (t)=>t.Pooling, BoolCases},
            {"Connection Lifetime", (t)=>t.ConnectionLifetime},
            {"Connection Reset", (t)=>t.ConnectionReset, BoolCases},
            {"Defer Connection Reset", (t)=>t.DeferConnectionReset},
            {"Connection Idle Timeout", (t)=>t.ConnectionIdleTimeout},
            {"Minimum Pool Size", (t)=>t.MinimumPoolSize},
            {"Maximum Pool Size", (t)=>t.MaximumPoolSize},
            {"DNS Check Interval", (t)=>t.DNSCheckInterval},
            {"Allow Load Local Infile", (t)=>t.AllowLoadLocalInfile, BoolCases},
            {"Allow Public Key Retrieval", (t)=>t.AllowPublicKeyRetrieval, BoolCases},
            {"Allow User Variables", (t)=>t.AllowUserVariables, BoolCases},
            {"Allow Zero DateTime", (t)=>t.AllowZeroDateTime, BoolCases},
            {"Application Name", (t)=>t.ApplicationName},
            {"Auto Enlist", (t)=>t.AutoEnlist, BoolCases},
            {"Cancellation Timeout", (t)=>t.CancellationTimeout},
            {"Character Set", (t)=>t.CharacterSet},
            {"Connection Timeout", (t)=>t.ConnectionTimeout},
            {"Convert Zero DateTime", (t)=>t.ConvertZeroDateTime, BoolCases},
            {"DateTime Kind", (t)=>t.DateTimeKind},
            {"Default Command Timeout", (t)=>t.DefaultCommandTimeout},
            {"GUID Format", (t)=>t.GUIDFormat},
            {"Ignore Command Transaction", (t)=>t.IgnoreCommandTransaction, BoolCases},
            {"Ignore Prepare", (t)=>t.IgnorePrepare, BoolCases},
            {"Interactive Session", (t)=>t.InteractiveSession, BoolCases},
            {"Keep Alive", (t)=>t.KeepAlive},
            {"No Backslash Escapes", (t)=>t.NoBackslashEscapes, BoolCases},
            {"Old Guids", (t)=>t.OldGuids, BoolCases},
            {"Persist Security Info", (t)=>t.PersistSecurityInfo, BoolCases},
            {"Pipelining", (t)=>t.Pipelining, BoolCases},
            {"Server Redirection Mode", (t)=>t.ServerRedirectionMode},
            {"Server RSA Public Key File", (t)=>t.ServerRSAPublicKeyFile},
            {"Server SPN", (t)=>t.ServerSPN},
            {"Treat Tiny As Boolean", (t)=>t.TreatTinyAsBoolean, BoolCases},
            {"Use Affected Rows", (t)=>t.UseAffectedRows, BoolCases},
            {"Use Compression", (t)=>t.UseCompression, BoolCases},
            {"Use XA Transactions", (t)=>t.UseXATransactions, BoolCases},
        };
}
