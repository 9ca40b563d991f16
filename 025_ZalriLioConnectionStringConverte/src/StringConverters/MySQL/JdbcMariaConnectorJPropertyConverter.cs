/*
 * Converts between JDBC-style connection property keys and the typed properties of a
 * JdbcMariaConnectorJ object, in both directions. Matcher pairs each key with a setter lambda that
 * stores a value on the object, and Visitor pairs the same keys with getter lambdas that read the
 * value back out. Keys that hold flags or the SSL mode also carry a case table, BoolCases or
 * SslModeCases, which pairs accepted text with a typed value. The class keeps no state: every call
 * to Matcher or Visitor, and every read of a case table, builds a new instance.
 */
namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

using ZalriLio.ConnectionStringConverter.Connection.MySQL;

/// <summary>
/// Static holder for the two table builders and their shared case tables; nothing here parses or
/// formats a string by itself, the work is done by PropertyMatcher and PropertyVisitor using the
/// entries given here.
/// </summary>
internal static class JdbcMariaConnectorJPropertyConverter
{
    /// <summary>
    /// Returns a new write-side table each call, so a caller that changes or fills one table cannot
    /// affect another caller's table.
    /// </summary>
    public static PropertyMatcher<JdbcMariaConnectorJ> Matcher()
    {
        // Each braced entry is passed to the matcher's Add, with the key, a setter that assigns
        // the value to one property, and for flag or SSL-mode keys a case table as the third
        // element. Entries with only two elements pass no table, so how their text becomes the
        // property's value depends on the Add overload chosen for that property's type. Keys are
        // written exactly as they appear in property strings, for example "tinyInt1isBit" with a
        // lower-case "is", while the C# property is TinyInt1IsBit.
        return new PropertyMatcher<JdbcMariaConnectorJ>
        {
            { "user", (x, v) => x.User = v },
            { "password", (x, v) => x.Password = v },
            { "connectTimeout", (x, v) => x.ConnectTimeout = v },
            { "useServerPrepStmts", (x, v) => x.UseServerPrepStatements = v, BoolCases },
            { "allowLocalInfile", (x, v) => x.AllowLocalInfile = v, BoolCases },
            { "useMysqlMetadata", (x, v) => x.UseMySqlMetadata = v, BoolCases },
            { "restrictedAuth", (x, v) => x.RestrictedAuth = v },
            { "timezone", (x, v) => x.Timezone = v },
            { "sslmode", (x, v) => x.SslMode = v, SslModeCases },
            { "useSsl", (x, v) => x.UseSsl = v, BoolCases },
            { "trustServerCertificate", (x, v) => x.TrustServerCertificate = v, BoolCases },
            { "serverSslCert", (x, v) => x.ServerSslCert = v },
            { "keyStore", (x, v) => x.KeyStore = v },
            { "keyStorePassword", (x, v) => x.KeyStorePassword = v },
            { "enabledSslCipherSuites", (x, v) => x.EnabledSslCipherSuites = v },
            { "disableSslHostnameVerification", (x, v) => x.DisableSslHostnameVerification = v, BoolCases },
            { "keyStoreType", (x, v) => x.KeyStoreType = v },
            { "enabledSslProtocolSuites", (x, v) => x.EnabledSslProtocolSuites = v },
            { "pool", (x, v) => x.Pool = v, BoolCases },
            { "poolName", (x, v) => x.PoolName = v },
            { "maxPoolSize", (x, v) => x.MaxPoolSize = v },
            { "minPoolSize", (x, v) => x.MinPoolSize = v },
            { "poolValidMinDelay", (x, v) => x.PoolValidMinDelay = v },
            { "maxIdleTime", (x, v) => x.MaxIdleTime = v },
            { "useResetConnection", (x, v) => x.UseResetConnection = v, BoolCases },
            { "registerJmxPool", (x, v) => x.RegisterJmxPool = v, BoolCases },
            { "maxQuerySizeToLog", (x, v) => x.MaxQuerySizeToLog = v },
            { "allowMultiQueries", (x, v) => x.AllowMultiQueries = v, BoolCases },
            { "dumpQueriesOnException", (x, v) => x.DumpQueriesOnException = v, BoolCases },
            { "useCompression", (x, v) => x.UseCompression = v, BoolCases },
            { "socketFactory", (x, v) => x.SocketFactory = v },
            { "tcpKeepAlive", (x, v) => x.TcpKeepAlive = v, BoolCases },
            { "tcpAbortiveClose", (x, v) => x.TcpAbortiveClose = v, BoolCases },
            { "pipe", (x, v) => x.Pipe = v },
            { "tinyInt1isBit", (x, v) => x.TinyInt1IsBit = v, BoolCases },
            { "yearIsDateType", (x, v) => x.YearIsDateType = v, BoolCases },
            { "sessionVariables", (x, v) => x.SessionVariables = v },
            { "localSocket", (x, v) => x.LocalSocket = v },
            { "localSocketAddress", (x, v) => x.LocalSocketAddress = v },
            { "socketTimeout", (x, v) => x.SocketTimeout = v },
            { "interactiveClient", (x, v) => x.InteractiveClient = v, BoolCases },
            { "createDatabaseIfNotExist", (x, v) => x.CreateDatabaseIfNotExist = v, BoolCases },
            { "cacheCallableStmts", (x, v) => x.CacheCallableStatements = v, BoolCases },
            { "connectionAttributes", (x, v) => x.ConnectionAttributes = v },
            { "usePipelineAuth", (x, v) => x.UsePipelineAuth = v, BoolCases },
            { "autocommit", (x, v) => x.Autocommit = v, BoolCases },
            { "galeraAllowedState", (x, v) => x.GaleraAllowedState = v },
            { "includeInnodbStatusInDeadlockExceptions", (x, v) => x.IncludeInnodbStatusInDeadlockExceptions = v, BoolCases },
            { "includeThreadDumpInDeadlockExceptions", (x, v) => x.IncludeThreadDumpInDeadlockExceptions = v, BoolCases },
            { "useReadAheadInput", (x, v) => x.UseReadAheadInput = v, BoolCases },
            { "servicePrincipalName", (x, v) => x.ServicePrincipalName = v },
            { "defaultFetchSize", (x, v) => x.DefaultFetchSize = v },
            { "blankTableNameMeta", (x, v) => x.BlankTableNameMeta = v, BoolCases },
            { "serverRsaPublicKeyFile", (x, v) => x.ServerRsaPublicKeyFile = v },
            { "allowPublicKeyRetrieval", (x, v) => x.AllowPublicKeyRetrieval = v, BoolCases },
            { "tlsSocketType", (x, v) => x.TlsSocketType = v },
            { "credentialType", (x, v) => x.CredentialType = v },
            { "tcpKeepCount", (x, v) => x.TcpKeepCount = v },
            { "tcpKeepIdle", (x, v) => x.TcpKeepIdle = v },
            { "tcpKeepInterval", (x, v) => x.TcpKeepInterval = v },
            { "permitMysqlScheme", (x, v) => x.PermitMysqlScheme = v, BoolCases },
            { "transactionReplay", (x, v) => x.TransactionReplay = v, BoolCases },
            { "transactionReplaySize", (x, v) => x.TransactionReplaySize = v },
            { "useBulkStmts", (x, v) => x.UseBulkStatements = v, BoolCases },
            { "useBatchMultiSend", (x, v) => x.UseBatchMultiSend = v, BoolCases },
        };
    }

    /// <summary>
    /// Returns a new read-side table each call, the inverse of Matcher, used to turn a populated
    /// object back into key and value pairs.
    /// </summary>
    public static PropertyVisitor<JdbcMariaConnectorJ> Visitor()
    {
        // Lists the same keys with the same case tables as Matcher, entry for entry, so a key
        // added, renamed or given a case table on one side needs the matching change here, or a
        // value could be read but not written back, or written in a form the other side does not
        // accept.
        return new PropertyVisitor<JdbcMariaConnectorJ>
        {
            { "user", v => v.User },
            { "password", v => v.Password },
            { "connectTimeout", v => v.ConnectTimeout },
            { "useServerPrepStmts", v => v.UseServerPrepStatements, BoolCases },
            { "allowLocalInfile", v => v.AllowLocalInfile, BoolCases },
            { "useMysqlMetadata", v => v.UseMySqlMetadata, BoolCases },
            { "restrictedAuth", v => v.RestrictedAuth },
            { "timezone", v => v.Timezone },
            { "sslmode", v => v.SslMode, SslModeCases },
            { "useSsl", v => v.UseSsl, BoolCases },
            { "trustServerCertificate", v => v.TrustServerCertificate, BoolCases },
            { "serverSslCert", v => v.ServerSslCert },
            { "keyStore", v => v.KeyStore },
            { "keyStorePassword", v => v.KeyStorePassword },
            { "enabledSslCipherSuites", v => v.EnabledSslCipherSuites },
            { "disableSslHostnameVerification", v => v.DisableSslHostnameVerification, BoolCases },
            { "keyStoreType", v => v.KeyStoreType },
            { "enabledSslProtocolSuites", v => v.EnabledSslProtocolSuites },
            { "pool", v => v.Pool, BoolCases },
            { "poolName", v => v.PoolName },
            { "maxPoolSize", v => v.MaxPoolSize },
            { "minPoolSize", v => v.MinPoolSize },
            { "poolValidMinDelay", v => v.PoolValidMinDelay },
            { "maxIdleTime", v => v.MaxIdleTime },
            { "useResetConnection", v => v.UseResetConnection, BoolCases },
            { "registerJmxPool", v => v.RegisterJmxPool, BoolCases },
            { "maxQuerySizeToLog", v => v.MaxQuerySizeToLog },
            { "allowMultiQueries", v => v.AllowMultiQueries, BoolCases },
            { "dumpQueriesOnException", v => v.DumpQueriesOnException, BoolCases },
            { "useCompression", v => v.UseCompression, BoolCases },
            { "socketFactory", v => v.SocketFactory },
            { "tcpKeepAlive", v => v.TcpKeepAlive, BoolCases },
            { "tcpAbortiveClose", v => v.TcpAbortiveClose, BoolCases },
            { "pipe", v => v.Pipe },
            { "tinyInt1isBit", v => v.TinyInt1IsBit, BoolCases },
            { "yearIsDateType", v => v.YearIsDateType, BoolCases },
            { "sessionVariables", v => v.SessionVariables },
            { "localSocket", v => v.LocalSocket },
            { "localSocketAddress", v => v.LocalSocketAddress },
            { "socketTimeout", v => v.SocketTimeout },
            { "interactiveClient", v => v.InteractiveClient, BoolCases },
            { "createDatabaseIfNotExist", v => v.CreateDatabaseIfNotExist, BoolCases },
            { "cacheCallableStmts", v => v.CacheCallableStatements, BoolCases },
            { "connectionAttributes", v => v.ConnectionAttributes },
            { "usePipelineAuth", v => v.UsePipelineAuth, BoolCases },
            { "autocommit", v => v.Autocommit, BoolCases },
            { "galeraAllowedState", v => v.GaleraAllowedState },
            { "includeInnodbStatusInDeadlockExceptions", v => v.IncludeInnodbStatusInDeadlockExceptions, BoolCases },
            { "includeThreadDumpInDeadlockExceptions", v => v.IncludeThreadDumpInDeadlockExceptions, BoolCases },
            { "useReadAheadInput", v => v.UseReadAheadInput, BoolCases },
            { "servicePrincipalName", v => v.ServicePrincipalName },
            { "defaultFetchSize", v => v.DefaultFetchSize },
            { "blankTableNameMeta", v => v.BlankTableNameMeta, BoolCases },
            { "serverRsaPublicKeyFile", v => v.ServerRsaPublicKeyFile },
            { "allowPublicKeyRetrieval", v => v.AllowPublicKeyRetrieval, BoolCases },
            { "tlsSocketType", v => v.TlsSocketType },
            { "credentialType", v => v.CredentialType },
            { "tcpKeepCount", v => v.TcpKeepCount },
            { "tcpKeepIdle", v => v.TcpKeepIdle },
            { "tcpKeepInterval", v => v.TcpKeepInterval },
            { "permitMysqlScheme", v => v.PermitMysqlScheme, BoolCases },
            { "transactionReplay", v => v.TransactionReplay, BoolCases },
            { "transactionReplaySize", v => v.TransactionReplaySize },
            { "useBulkStmts", v => v.UseBulkStatements, BoolCases },
            { "useBatchMultiSend", v => v.UseBatchMultiSend, BoolCases },
        };
    }

    /// <summary>
    /// Pairs flag text with a bool: "true" or "1" give true, "false" or "0" give false, and the
    /// empty string also gives true. Text outside these five, such as "yes" or "TRUE", has no
    /// entry, so the result for it rests on how PropertyMatcher handles a missing case. Read in the
    /// other direction, true has three matching texts and false has two, so the text produced for a
    /// flag depends on which pair PropertyVisitor chooses. Being an expression-bodied property,
    /// each read builds a new array.
    /// </summary>
    private static (string, bool)[] BoolCases =>
    [
        ("true", true),
        ("", true),
        ("false", false),
        ("1", true),
        ("0", false),
    ];

    /// <summary>
    /// Pairs each accepted sslmode text with one SslModeValues member, one to one, so both
    /// directions are unambiguous: "verify-ca" gives VerifyCa and VerifyCa gives back "verify-ca".
    /// Texts are lower case and hyphenated and must match these spellings; any other SslModeValues
    /// member or text has no entry here. Like BoolCases, each read builds a new array.
    /// </summary>
    private static (string, JdbcMariaConnectorJ.SslModeValues)[] SslModeCases =>
    [
        ("disable", JdbcMariaConnectorJ.SslModeValues.Disable),
        ("trust", JdbcMariaConnectorJ.SslModeValues.Trust),
        ("verify-ca", JdbcMariaConnectorJ.SslModeValues.VerifyCa),
        ("verify-full", JdbcMariaConnectorJ.SslModeValues.VerifyFull),
    ];
}
