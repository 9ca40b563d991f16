/*
 * Builds the two lookup tables that link PostgreSQL connection-string keys to members of an NpgSql
 * object. Matcher pairs each key with a setter that writes a value into the object, and Visitor
 * pairs the same key with a getter that reads it back. Keys whose values come from a fixed set of
 * words also carry a case table that maps each accepted text to its typed value. Both methods, and
 * every case table, build fresh instances on each call, so no state is shared between callers.
 */
using ZalriLio.ConnectionStringConverter.Connection.PostgreSql;
using System;

namespace ZalriLio.ConnectionStringConverter.StringConverters.PostgreSql;

/// <summary>
/// Holds no state of its own. The key list is written out twice, once for writing and once for
/// reading, and the two lists must stay in step entry for entry.
/// </summary>
static class NpgSqlPropertyConverter
{
    /// <summary>
    /// Each entry is keyed by the exact connection-string key text, and its lambda takes the target
    /// NpgSql as t and the value as v, storing v in one property. A new key belongs here and also
    /// in Visitor, with the same spelling and the same case table; otherwise it could be set but
    /// not read, or read but not set.
    /// </summary>
    public static PropertyMatcher<NpgSql> Matcher()
    {
        // The collection initializer calls the matcher's Add once per entry, in listed order.
        // Entries with a third argument pass a case table: for example, "SSL Mode" with
        // SslModeCases pairs the text Require with SslModeValues.Require. Two-argument entries
        // such as "Host" supply no table.
        var matcher = new PropertyMatcher<NpgSql>
        {
            { "Host", (t, v) => t.Host = v },
            { "Port", (t, v) => t.Port = v },
            { "Database", (t, v) => t.Database = v },
            { "Username", (t, v) => t.Username = v },
            { "Password", (t, v) => t.Password = v },
            { "Passfile", (t, v) => t.PassFile = v },
            { "SSL Mode", (t, v) => t.SslMode = v, SslModeCases },
            { "Trust Server Certificate", (t, v) => t.TrustServerCertificate = v, BoolCases },
            { "SSL Certificate", (t, v) => t.SslCertificate = v },
            { "SSL Key", (t, v) => t.SslKey = v },
            { "SSL Password", (t, v) => t.SslPassword = v },
            { "Root Certificate", (t, v) => t.RootCertificate = v },
            { "Check Certificate Revocation", (t, v) => t.CheckCertificateRevocation = v, BoolCases },
            { "Integrated Security", (t, v) => t.IntegratedSecurity = v, BoolCases },
            { "Persist Security Info", (t, v) => t.PersistSecurityInfo = v, BoolCases },
            { "Kerberos Service Name", (t, v) => t.KerberosServiceName = v},
            { "Include Realm", (t, v) => t.IncludeRealm = v, BoolCases },
            { "Include Error Detail", (t, v) => t.IncludeErrorDetail = v, BoolCases },
            { "Log Parameters", (t, v) => t.LogParameters = v, BoolCases },
            { "Pooling", (t, v) => t.Pooling = v, BoolCases },
            { "Minimum Pool Size", (t, v) => t.MinimumPoolSize = v },
            { "Maximum Pool Size", (t, v) => t.MaximumPoolSize = v },
            { "Connection Idle Lifetime", (t, v) => t.ConnectionIdleLifetime = v },
            { "Connection Pooling Interval", (t, v) => t.ConnectionPoolingInterval = v },
            { "ConnectionLifetime", (t, v) => t.ConnectionLifetime = v },
            { "Timeout", (t, v) => t.Timeout = v },
            { "Command Timeout", (t, v) => t.CommandTimeout = v },
            { "Internal Command Timeout", (t, v) => t.InternalCommandTimeout = v },
            { "Cancellation Timeout", (t, v) => t.CancellationTimeout = v },
            { "Keepalive", (t, v) => t.KeepAlive = v },
            { "Tcp Keepalive", (t, v) => t.TcpKeepAlive = v, BoolCases },
            { "Tcp Keepalive Time", (t, v) => t.TcpKeepAliveTime = v },
            { "Tcp Keepalive Interval", (t, v) => t.TcpKeepAliveInterval = v },
            { "Max Auto Prepare", (t, v) => t.MaxAutoPrepare = v },
            { "Auto Prepare Min Usages", (t, v) => t.AutoPrepareMinUsages = v },
            { "Use Perf Counters", (t, v) => t.UsePerfCounters = v, BoolCases },
            { "Read Buffer Size", (t, v) => t.ReadBufferSize = v },
            { "Write Buffer Size", (t, v) => t.WriteBufferSize = v },
            { "Socket Receive Buffer Size", (t, v) => t.SocketReceiveBufferSize = v },
            { "Socket Send Buffer Size", (t, v) => t.SocketSendBufferSize = v },
            { "No Reset On Close", (t, v) => t.NoResetOnClose = v, BoolCases},
            { "Target Session Attributes", (t, v) => t.TargetSessionAttributes = v},
            { "Load Balance Hosts", (t, v) => t.LoadBalanceHosts = v, BoolCases},
            { "Host Recheck Seconds", (t, v) => t.HostRecheckSeconds = v },
            { "Options", (t, v) => t.Options = v },
            { "Application Name", (t, v) => t.ApplicationName = v },
            { "Enlist", (t, v) => t.Enlist = v, BoolCases },
            { "Search Path", (t, v) => t.SearchPath = v },
            { "Client Encoding", (t, v) => t.ClientEncoding = v},
            { "Timezone", (t, v) => t.Timezone = v},
            { "EF Template Database", (t, v) => t.EfTemplateDatabase = v},
            { "EF Admin Database", (t, v) => t.EfAdminDatabase = v},
            { "Load Table Composites", (t, v) => t.LoadTableComposites = v},
            { "Array Nullability Mode", (t, v) => t.ArrayNullabilityMode = v, ArrayNullabilityModeCases},
            { "Server Compatibility Mode", (t, v) => t.ServerCompatibilityMode = v},
        };

        return matcher;
    }

    /// <summary>
    /// Works in the opposite direction to Matcher: each entry maps a key to a getter that reads one
    /// property from a given NpgSql, so a key's current value can be looked up on an object.
    /// </summary>
    public static PropertyVisitor<NpgSql> Visitor()
    {
        // Keys, order and case tables match the Matcher list entry for entry, including the tables
        // on the boolean and enum keys. This means both directions use the same table for any
        // given key.
        var visitor = new PropertyVisitor<NpgSql>
        {
            {"Host", t => t.Host},
            {"Port", t => t.Port},
            {"Database", t => t.Database},
            {"Username", t => t.Username},
            {"Password", t => t.Password},
            {"Passfile", t => t.PassFile},
            {"SSL Mode", t => t.SslMode, SslModeCases},
            {"Trust Server Certificate", t => t.TrustServerCertificate, BoolCases},
            {"SSL Certificate", t => t.SslCertificate},
            {"SSL Key", t => t.SslKey},
            {"SSL Password", t => t.SslPassword},
            {"Root Certificate", t => t.RootCertificate},
            {"Check Certificate Revocation", t => t.CheckCertificateRevocation, BoolCases},
            {"Integrated Security", t => t.IntegratedSecurity, BoolCases},
            {"Persist Security Info", t => t.PersistSecurityInfo, BoolCases},
            {"Kerberos Service Name", t => t.KerberosServiceName },
            {"Include Realm", t => t.IncludeRealm, BoolCases},
            {"Include Error Detail", t => t.IncludeErrorDetail, BoolCases},
            {"Log Parameters", t => t.LogParameters, BoolCases},
            {"Pooling", t => t.Pooling, BoolCases},
            {"Minimum Pool Size", t => t.MinimumPoolSize},
            {"Maximum Pool Size", t => t.MaximumPoolSize},
            {"Connection Idle Lifetime", t => t.ConnectionIdleLifetime},
            {"Connection Pooling Interval", t => t.ConnectionPoolingInterval},
            {"ConnectionLifetime", t => t.ConnectionLifetime},
            {"Timeout", t => t.Timeout},
            {"Command Timeout", t => t.CommandTimeout},
            {"Internal Command Timeout", t => t.InternalCommandTimeout},
            {"Cancellation Timeout", t => t.CancellationTimeout},
            {"Keepalive", t => t.KeepAlive},
            {"Tcp Keepalive", t => t.TcpKeepAlive, BoolCases},
            {"Tcp Keepalive Time", t => t.TcpKeepAliveTime},
            {"Tcp Keepalive Interval", t => t.TcpKeepAliveInterval},
            {"Max Auto Prepare", t => t.MaxAutoPrepare},
            {"Auto Prepare Min Usages", t => t.AutoPrepareMinUsages},
            {"Use Perf Counters", t => t.UsePerfCounters, BoolCases},
            {"Read Buffer Size", t => t.ReadBufferSize},
            {"Write Buffer Size", t => t.WriteBufferSize},
            {"Socket Receive Buffer Size", t => t.SocketReceiveBufferSize},
            {"Socket Send Buffer Size", t => t.SocketSendBufferSize},
            {"No Reset On Close", t => t.NoResetOnClose, BoolCases},
            {"Target Session Attributes", t => t.TargetSessionAttributes},
            {"Load Balance Hosts", t => t.LoadBalanceHosts, BoolCases},
            {"Host Recheck Seconds", t => t.HostRecheckSeconds},
            {"Options", t => t.Options},
            {"Application Name", t => t.ApplicationName},
            {"Enlist", t => t.Enlist, BoolCases},
            {"Search Path", t => t.SearchPath},
            {"Client Encoding", t => t.ClientEncoding},
            {"Timezone", t => t.Timezone},
            {"EF Template Database", t => t.EfTemplateDatabase},
            {"EF Admin Database", t => t.EfAdminDatabase},
            {"Load Table Composites", t => t.LoadTableComposites},
            {"Array Nullability Mode", t => t.ArrayNullabilityMode, ArrayNullabilityModeCases},
            {"Server Compatibility Mode", t => t.ServerCompatibilityMode},
        };

        return visitor;
    }

    /// <summary>
    /// Accepted spellings for the boolean keys: true, yes and 1 give true, while false, no and 0
    /// give false. Because three strings share each bool, the table is many-to-one, so turning a
    /// bool back into text means picking one of them. As an expression-bodied property, it
    /// allocates a new six-element array on every access.
    /// </summary>
    private static (string, bool)[] BoolCases => new (string, bool)[]
    {
        ("true", true),
        ("false", false),
        ("yes", true),
        ("no", false),
        ("1", true),
        ("0", false)
    };

    /// <summary>
    /// Six text tokens for the "SSL Mode" key, each paired with a SslModeValues member. The text
    /// VerifyCA differs in letter case from the member VerifyCa, so the accepted spellings are set
    /// by this table, not by the enum member names.
    /// </summary>
    private static (string, NpgSql.SslModeValues)[] SslModeCases => new (string, NpgSql.SslModeValues)[]
    {
        ("Allow", NpgSql.SslModeValues.Allow),
        ("Disable", NpgSql.SslModeValues.Disable),
        ("Prefer", NpgSql.SslModeValues.Prefer),
        ("Require", NpgSql.SslModeValues.Require),
        ("VerifyCA", NpgSql.SslModeValues.VerifyCa),
        ("VerifyFull", NpgSql.SslModeValues.VerifyFull)
    };

    /// <summary>
    /// Three text tokens for the "Array Nullability Mode" key (Always, Never and PerInstance), each
    /// paired with the ArrayNullabilityModeValues member of the same name. Like the other tables,
    /// it builds a new array on each access.
    /// </summary>
    private static (string, NpgSql.ArrayNullabilityModeValues)[] ArrayNullabilityModeCases => new (string, NpgSql.ArrayNullabilityModeValues)[]
    {
        ("Always", NpgSql.ArrayNullabilityModeValues.Always),
        ("Never", NpgSql.ArrayNullabilityModeValues.Never),
        ("PerInstance", NpgSql.ArrayNullabilityModeValues.PerInstance)
    };
}
