/*
 * Defines how the named settings of a JdbcJtdsSqlServer connection are read from and written to
 * text. Matcher pairs each property name with a setter, and Visitor pairs the same name with a
 * getter. The two tables therefore describe one mapping in both directions. The boolean and ssl
 * settings carry a table of allowed texts, so parsing and writing share one spelling for each
 * typed value.
 */
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer;

/// <summary>
/// The class holds no per-call state: the two case tables are static and read-only, and each
/// factory method returns a newly built instance.
/// </summary>
internal static class JdbcJtdsSqlServerPropertyConverter
{
    /// <summary>
    /// Pairs the texts "true" and "false" with their bool values. The same array goes to both
    /// Matcher and Visitor, so a flag read as "true" is written back as "true".
    /// </summary>
    private static readonly (string, bool)[] BoolCases =
    {
        ("true", true),
        ("false", false),
    };

    /// <summary>
    /// Maps the four ssl setting texts to SslValues members. Adding an enum member without a row
    /// here leaves that value with no text, in either direction.
    /// </summary>
    private static readonly (string, JdbcJtdsSqlServer.SslValues)[] SslCases =
    {
        ("Authenticate", JdbcJtdsSqlServer.SslValues.Authenticate),
        ("Off", JdbcJtdsSqlServer.SslValues.Off),
        ("Request", JdbcJtdsSqlServer.SslValues.Request),
        ("Require", JdbcJtdsSqlServer.SslValues.Require),
    };

    /// <summary>
    /// Builds a fresh matcher on every call using a collection initializer. Each row adds a
    /// property name and an assignment lambda, and a third argument supplies the typed case table
    /// where the property is not plain text.
    /// </summary>
    public static PropertyMatcher<JdbcJtdsSqlServer> Matcher()
    {
        // The key strings are the exact property names expected in the text. Visitor repeats the
        // same keys in the same order, so renaming or adding a key in one table needs the same
        // change in the other to keep the mapping symmetric.
        var matcher = new PropertyMatcher<JdbcJtdsSqlServer>
        {
            { "user", (t, v) => t.User = v },
            { "password", (t, v) => t.Password = v },
            { "appName", (t, v) => t.AppName = v },
            { "autoCommit", (t, v) => t.AutoCommit = v, BoolCases },
            { "batchSize", (t, v) => t.BatchSize = v },
            { "bindAddress", (t, v) => t.BindAddress = v },
            { "bufferDir", (t, v) => t.BufferDir = v },
            { "bufferMaxMemory", (t, v) => t.BufferMaxMemory = v },
            { "bufferMinPackets", (t, v) => t.BufferMinPackets = v },
            { "cacheMetaData", (t, v) => t.CacheMetaData = v, BoolCases },
            { "charset", (t, v) => t.Charset = v },
            { "domain", (t, v) => t.Domain = v },
            { "instance", (t, v) => t.Instance = v },
            { "lastUpdateCount", (t, v) => t.LastUpdateCount = v, BoolCases },
            { "lobBuffer", (t, v) => t.LobBuffer = v },
            { "loginTimeout", (t, v) => t.LoginTimeout = v },
            { "macAddress", (t, v) => t.MacAddress = v },
            { "maxStatements", (t, v) => t.MaxStatements = v },
            { "namedPipe", (t, v) => t.NamedPipe = v, BoolCases },
            { "packetSize", (t, v) => t.PacketSize = v },
            { "prepareSql", (t, v) => t.PrepareSql = v },
            { "progName", (t, v) => t.ProgName = v },
            { "processId", (t, v) => t.ProcessId = v },
            { "sendStringParametersAsUnicode", (t, v) => t.SendStringParametersAsUnicode = v, BoolCases },
            { "socketTimeout", (t, v) => t.SocketTimeout = v },
            { "socketKeepAlive", (t, v) => t.SocketKeepAlive = v, BoolCases },
            { "ssl", (t, v) => t.Ssl = v, SslCases },
            { "tcpNoDelay", (t, v) => t.TcpNoDelay = v, BoolCases },
            { "tds", (t, v) => t.Tds = v },
            { "useCursors", (t, v) => t.UseCursors = v, BoolCases },
            { "useJcifs", (t, v) => t.UseJcifs = v, BoolCases },
            { "useLobs", (t, v) => t.UseLobs = v, BoolCases },
            { "useNtlmV2", (t, v) => t.UseNtlmV2 = v, BoolCases },
            { "wsid", (t, v) => t.Wsid = v },
            { "xaEmulation", (t, v) => t.XaEmulation = v, BoolCases },
        };

        return matcher;
    }

    /// <summary>
    /// Mirrors Matcher row for row, returning each property's value through a getter lambda.
    /// Boolean and ssl rows reuse the same case tables so the written text matches what Matcher
    /// reads.
    /// </summary>
    public static PropertyVisitor<JdbcJtdsSqlServer> Visitor()
    {
        var visitor = new PropertyVisitor<JdbcJtdsSqlServer>
        {
            { "user", t => t.User },
            { "password", t => t.Password },
            { "appName", t => t.AppName },
            { "autoCommit", t => t.AutoCommit, BoolCases },
            { "batchSize", t => t.BatchSize },
            { "bindAddress", t => t.BindAddress },
            { "bufferDir", t => t.BufferDir },
            { "bufferMaxMemory", t => t.BufferMaxMemory },
            { "bufferMinPackets", t => t.BufferMinPackets },
            { "cacheMetaData", t => t.CacheMetaData, BoolCases },
            { "charset", t => t.Charset },
            { "domain", t => t.Domain },
            { "instance", t => t.Instance },
            { "lastUpdateCount", t => t.LastUpdateCount, BoolCases },
            { "lobBuffer", t => t.LobBuffer },
            { "loginTimeout", t => t.LoginTimeout },
            { "macAddress", t => t.MacAddress },
            { "maxStatements", t => t.MaxStatements },
            { "namedPipe", t => t.NamedPipe, BoolCases },
            { "packetSize", t => t.PacketSize },
            { "prepareSql", t => t.PrepareSql },
            { "progName", t => t.ProgName },
            { "processId", t => t.ProcessId },
            { "sendStringParametersAsUnicode", t => t.SendStringParametersAsUnicode, BoolCases },
            { "socketTimeout", t => t.SocketTimeout },
            { "socketKeepAlive", t => t.SocketKeepAlive, BoolCases },
            { "ssl", t => t.Ssl, SslCases },
            { "tcpNoDelay", t => t.TcpNoDelay, BoolCases },
            { "tds", t => t.Tds },
            { "useCursors", t => t.UseCursors, BoolCases },
            { "useJcifs", t => t.UseJcifs, BoolCases },
            { "useLobs", t => t.UseLobs, BoolCases },
            { "useNtlmV2", t => t.UseNtlmV2, BoolCases },
            { "wsid", t => t.Wsid },
            { "xaEmulation", t => t.XaEmulation, BoolCases },
        };

        return visitor;
    }
}
