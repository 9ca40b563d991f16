/*
 * Maps the option keys of a JDBC-style PostgreSQL connection string onto the properties of a
 * JdbcPostgreSql object, in both directions. Matcher builds a table of setters used to fill the
 * object from key/value text, and Visitor builds a matching table of getters used to read the same
 * properties back out under the same keys. Keys that hold one of a fixed set of values also get a
 * case table of text/value pairs, and both builders pass the same table for the same key. Each
 * call returns a freshly built instance, so callers share no state through this class.
 */
using ZalriLio.ConnectionStringConverter.Connection.PostgreSql;

namespace ZalriLio.ConnectionStringConverter.StringConverters.PostgreSql;

/// <summary>
/// Stateless holder of the two table builders and the case tables; adding a supported option means
/// adding one entry to Matcher and one to Visitor with the same key text.
/// </summary>
internal static class JdbcPostgreSqlPropertyConverter
{
    /// <summary>
    /// Builds the write-side table, where each entry pairs a key with a lambda that stores the
    /// value on a JdbcPostgreSql target, optionally followed by the case table for that key. The
    /// key text is stored exactly as written, so mixed-case keys such as "loginTimeout" and the
    /// lower-case "sslmode" keep their spellings, and "reWriteBatchedInserts" differs in case from
    /// the RewriteBatchedInserts property it sets.
    /// </summary>
    public static PropertyMatcher<JdbcPostgreSql> Matcher()
    {
        // Filled by a collection initializer, so each brace entry is one Add call on the matcher;
        // entries with two elements carry only a setter, entries with three also carry a case
        // table.
        PropertyMatcher<JdbcPostgreSql> matcher = new()
        {
            // keys accepting any string
            { "user", (t, v) => t.User = v },
            { "password", (t, v) => t.Password = v },
            { "options", (t, v) => t.Options = v },
            { "ssl", (t, v) => t.Ssl = v },
            { "sslfactory", (t, v) => t.SslFactory = v },

            // keys with string-to-enum case matching
            { "sslmode", (t,v) => t.SslMode = v, SslModeCases },

            // free-format strings
            { "sslcert", (t, v) => t.SslCert = v },
            { "sslkey", (t, v) => t.SslKey = v },
            { "sslrootcert", (t, v) => t.SslRootCert = v },
            { "sslpasswordcallback", (t, v) => t.SslPasswordCallback = v },
            { "sslpassword", (t, v) => t.SslPassword = v },
            { "protocolVersion", (t, v) => t.ProtocolVersion = v },
            { "loggerLevel", (t, v) => t.LoggerLevel = v },
            { "loggerFile", (t, v) => t.LoggerFile = v },

            // more advanced keys
            { "allowEncodingChanges", (t, v) => t.AllowEncodingChanges = v, BoolCases },
            { "logUnclosedConnections", (t, v) => t.LogUnclosedConnections = v, BoolCases },
            { "autosave", (t, v) => t.AutoSave = v, AutoSaveCases },
            { "cleanupSavePoints",(t, v) =>t.CleanupSavePoints = v, BoolCases },
            { "binaryTransfer", (t, v) =>t.BinaryTransfer = v, BoolCases },
            { "binaryTransferEnable", (t, v) => t.BinaryTransferEnable = v },
            { "binaryTransferDisable", (t, v) => t.BinaryTransferDisable = v },
            { "databaseMetadataCacheFields", (t, v) => t.DatabaseMetadataCacheFields = v },
            { "databaseMetadataCacheFieldsMib", (t, v) => t.DatabaseMetadataCacheFieldsMib = v },
            { "prepareThreshold", (t, v) => t.PrepareThreshold = v },
            { "prepareStatementCacheQueries", (t, v) => t.PrepareStatementCacheQueries = v },
            { "prepareStatementCacheSizeMib", (t, v) => t.PrepareStatementCacheSizeMib = v },
            { "propertyQueryMode", (t, v) => t.PropertyQueryMode = v, PropertyQueryModeCases },
            { "defaultRowFetchSize", (t, v) => t.DefaultRowFetchSize = v },
            { "loginTimeout", (t, v) => t.LoginTimeout = v },
            { "connectTimeout", (t, v) => t.ConnectTimeout = v },
            { "socketTimeout", (t, v) => t.SocketTimeout = v },
            { "cancelSignalTimeout", (t, v) => t.CancelSignalTimeout = v },
            { "tcpKeepAlive", (t, v) => t.TcpKeepAlive = v, BoolCases },
            { "tcpNoDelay", (t, v) => t.TcpNoDelay = v, BoolCases },
            { "unknownLength", (t, v) => t.UnknownLength = v },
            { "stringType", (t, v) => t.StringType = v },
            { "applicationName", (t, v) => t.ApplicationName = v },
            { "kerberosServerName", (t, v) => t.KerberosServerName = v },
            { "jaasApplicationName", (t, v) => t.JaasApplicationName = v },
            { "jaasLogin", (t, v) => t.JaasLogin = v, BoolCases },
            { "gssEncMode", (t, v) => t.GssEncMode = v, GssEncModeCases },
            { "gsslib", (t, v) => t.GssLib = v },
            { "sspiServiceClass", (t, v) => t.SspiServiceClass = v },
            { "useSpnego", (t, v) => t.UseSpnego = v, BoolCases },
            { "sendBufferSize", (t, v) => t.SendBufferSize = v },
            { "receiveBufferSize", (t, v) => t.ReceiveBufferSize = v },
            { "readOnly", (t, v) => t.ReadOnly = v, BoolCases },
            { "readOnlyMode", (t, v) => t.ReadOnlyMode = v, ReadOnlyModeCases },
            { "disableColumnSanitiser", (t, v) => t.DisableColumnSanitiser = v, BoolCases },
            { "assumeMinServerVersion", (t, v) => t.AssumeMinServerVersion = v },
            { "currentSchema", (t, v) => t.CurrentSchema = v },
            { "targetServerType", (t, v) => t.TargetServerType = v },
            { "hostRecheckSeconds", (t, v) => t.HostRecheckSeconds = v },
            { "loadBalanceHosts", (t, v) => t.LoadBalanceHosts = v, BoolCases },
            { "socketFactory", (t, v) => t.SocketFactory = v },
            { "reWriteBatchedInserts", (t, v) => t.RewriteBatchedInserts = v, BoolCases },
            { "replication", (t, v) => t.Replication = v },
            { "escapeSyntaxCallMode", (t, v) => t.EscapeSyntaxCallMode = v, EscapeSyntaxCallModeCases },
            { "maxResultBuffer", (t, v) => t.MaxResultBuffer = v },
            { "adaptiveFetch", (t, v) => t.AdaptiveFetch = v, BoolCases },
            { "adaptiveFetchMinimum", (t, v) => t.AdaptiveFetchMinimum = v },
            { "adaptiveFetchMaximum", (t, v) => t.AdaptiveFetchMaximum = v },
            { "logServerErrorDetail", (t, v) => t.LogServerErrorDetail = v, BoolCases },
            { "quoteReturningIdentifiers", (t, v) => t.QuoteReturningIdentifiers = v, BoolCases },
            { "authenticationPluginClassName", (t, v) => t.AuthenticationPluginClassName = v },
        };

        // A new matcher is built on every call, so one caller adding to or changing its table does
        // not affect another caller's table.
        return matcher;
    }

    /// <summary>
    /// Builds the read-side table, pairing each key with a lambda that returns the matching
    /// property of a JdbcPostgreSql source. Its keys, order and case tables mirror Matcher entry
    /// for entry, so that a property written under a key is read back under that same key; a key
    /// added to only one of the two methods has no counterpart in the other.
    /// </summary>
    public static PropertyVisitor<JdbcPostgreSql> Visitor()
    {
        // Filled the same way as the matcher, with two-element entries for getter only and
        // three-element entries that also pass the case table used by the matcher for that key.
        PropertyVisitor<JdbcPostgreSql> visitor = new()
        {
            { "user", t => t.User},
            { "password", t => t.Password},
            { "options", t => t.Options},
            { "ssl", t => t.Ssl},
            { "sslfactory", t => t.SslFactory},

            // keys with string-to-enum case matching
            { "sslmode", t => t.SslMode, SslModeCases },

            // free-format strings
            { "sslcert", t => t.SslCert},
            { "sslkey", t => t.SslKey},
            { "sslrootcert", t => t.SslRootCert},
            { "sslpasswordcallback", t => t.SslPasswordCallback},
            { "sslpassword", t => t.SslPassword},
            { "protocolVersion", t => t.ProtocolVersion},
            { "loggerLevel", t => t.LoggerLevel},
            { "loggerFile", t => t.LoggerFile},

            // more advanced keys
            { "allowEncodingChanges", t => t.AllowEncodingChanges, BoolCases},
            { "logUnclosedConnections", t => t.LogUnclosedConnections, BoolCases},
            { "autosave", t => t.AutoSave, AutoSaveCases},
            { "cleanupSavePoints", t => t.CleanupSavePoints, BoolCases},
            { "binaryTransfer", t => t.BinaryTransfer, BoolCases},
            { "binaryTransferEnable", t => t.BinaryTransferEnable},
            { "binaryTransferDisable", t => t.BinaryTransferDisable},
            { "databaseMetadataCacheFields", t => t.DatabaseMetadataCacheFields},
            { "databaseMetadataCacheFieldsMib", t => t.DatabaseMetadataCacheFieldsMib},
            { "prepareThreshold", t => t.PrepareThreshold},
            { "prepareStatementCacheQueries", t => t.PrepareStatementCacheQueries},
            { "prepareStatementCacheSizeMib", t => t.PrepareStatementCacheSizeMib},
            { "propertyQueryMode", t => t.PropertyQueryMode, PropertyQueryModeCases},
            { "defaultRowFetchSize", t => t.DefaultRowFetchSize},
            { "loginTimeout", t => t.LoginTimeout},
            { "connectTimeout", t => t.ConnectTimeout},
            { "socketTimeout", t => t.SocketTimeout},
            { "cancelSignalTimeout", t => t.CancelSignalTimeout},
            { "tcpKeepAlive", t => t.TcpKeepAlive, BoolCases},
            { "tcpNoDelay", t => t.TcpNoDelay, BoolCases},
            { "unknownLength", t => t.UnknownLength},
            { "stringType", t => t.StringType},
            { "applicationName", t => t.ApplicationName},
            { "kerberosServerName", t => t.KerberosServerName},
            { "jaasApplicationName", t => t.JaasApplicationName},
            { "jaasLogin", t => t.JaasLogin, BoolCases},
            { "gssEncMode", t => t.GssEncMode, GssEncModeCases},
            { "gsslib", t => t.GssLib},
            { "sspiServiceClass", t => t.SspiServiceClass},
            { "useSpnego", t => t.UseSpnego, BoolCases},
            { "sendBufferSize", t => t.SendBufferSize},
            { "receiveBufferSize", t => t.ReceiveBufferSize},
            { "readOnly", t => t.ReadOnly, BoolCases},
            { "readOnlyMode", t => t.ReadOnlyMode, ReadOnlyModeCases},
            { "disableColumnSanitiser", t => t.DisableColumnSanitiser, BoolCases},
            { "assumeMinServerVersion", t => t.AssumeMinServerVersion},
            { "currentSchema", t => t.CurrentSchema},
            { "targetServerType", t => t.TargetServerType},
            { "hostRecheckSeconds", t => t.HostRecheckSeconds},
            { "loadBalanceHosts", t => t.LoadBalanceHosts, BoolCases},
            { "socketFactory", t => t.SocketFactory},
            { "reWriteBatchedInserts", t => t.RewriteBatchedInserts, BoolCases},
            { "replication", t => t.Replication},
            { "escapeSyntaxCallMode", t => t.EscapeSyntaxCallMode, EscapeSyntaxCallModeCases},
            { "maxResultBuffer", t => t.MaxResultBuffer},
            { "adaptiveFetch", t => t.AdaptiveFetch, BoolCases},
            { "adaptiveFetchMinimum", t => t.AdaptiveFetchMinimum},
            { "adaptiveFetchMaximum", t => t.AdaptiveFetchMaximum},
            { "logServerErrorDetail", t => t.LogServerErrorDetail, BoolCases},
            { "quoteReturningIdentifiers", t => t.QuoteReturningIdentifiers, BoolCases},
            { "authenticationPluginClassName", t => t.AuthenticationPluginClassName},
        };

        // As with Matcher, every call returns a separate visitor instance.
        return visitor;
    }

    /// <summary>
    /// Text forms for the boolean options, used by every entry that passes BoolCases in both
    /// tables. Being an expression-bodied property, each read builds a new array, so no entry can
    /// alter the pairs seen by another.
    /// </summary>
    private static (string, bool)[] BoolCases => [
        ("true", true),
        ("false", false),
    ];
    
    /// <summary>
    /// Case table for the "autosave" key only, linking each of its three accepted words to one
    /// AutoSaveValues member; for example the text "conservative" pairs with
    /// AutoSaveValues.Conservative.
    /// </summary>
    private static (string, JdbcPostgreSql.AutoSaveValues)[] AutoSaveCases => [
        ("always", JdbcPostgreSql.AutoSaveValues.Always),
        ("never", JdbcPostgreSql.AutoSaveValues.Never),
        ("conservative", JdbcPostgreSql.AutoSaveValues.Conservative),
    ];

    /// <summary>
    /// Case table for "propertyQueryMode". The texts are mixed-case, such as "extendedForPrepared",
    /// and are kept exactly as written in each pair.
    /// </summary>
    private static (string, JdbcPostgreSql.PropertyQueryModeValues)[] PropertyQueryModeCases => [
        ("extended", JdbcPostgreSql.PropertyQueryModeValues.Extended),
        ("extendedForPrepared", JdbcPostgreSql.PropertyQueryModeValues.ExtendedForPrepared),
        ("extendedCacheEverything", JdbcPostgreSql.PropertyQueryModeValues.ExtendedCacheEverything),
        ("simple", JdbcPostgreSql.PropertyQueryModeValues.Simple),
    ];

    /// <summary>
    /// Case table for the "gssEncMode" key, pairing four texts with GssEncModeValues members; the
    /// text "require" pairs with the member named RequireDisable as written.
    /// </summary>
    private static (string, JdbcPostgreSql.GssEncModeValues)[] GssEncModeCases => [
        ("allow", JdbcPostgreSql.GssEncModeValues.Allow),
        ("disable", JdbcPostgreSql.GssEncModeValues.Disable),
        ("prefer", JdbcPostgreSql.GssEncModeValues.Prefer),
        ("require", JdbcPostgreSql.GssEncModeValues.RequireDisable),
    ];

    /// <summary>
    /// Case table for "readOnlyMode", three texts each paired with one ReadOnlyModeValues member;
    /// the text "always" appears here and in AutoSaveCases, but each table is tied to its own key,
    /// so the two do not collide.
    /// </summary>
    private static (string, JdbcPostgreSql.ReadOnlyModeValues)[] ReadOnlyModeCases => [
        ("ignore", JdbcPostgreSql.ReadOnlyModeValues.Ignore),
        ("transaction", JdbcPostgreSql.ReadOnlyModeValues.Transaction),
        ("always", JdbcPostgreSql.ReadOnlyModeValues.Always),
    ];

    /// <summary>
    /// Case table for "escapeSyntaxCallMode"; the mixed-case text "callIfNoReturn" pairs with
    /// EscapeSyntaxCallModeValues.CallIfNoReturn.
    /// </summary>
    private static (string, JdbcPostgreSql.EscapeSyntaxCallModeValues)[] EscapeSyntaxCallModeCases => [
        ("select", JdbcPostgreSql.EscapeSyntaxCallModeValues.Select),
        ("call", JdbcPostgreSql.EscapeSyntaxCallModeValues.Call),
        ("callIfNoReturn", JdbcPostgreSql.EscapeSyntaxCallModeValues.CallIfNoReturn),
    ];

    /// <summary>
    /// Case table for "sslmode", the only one with hyphenated texts: for example "verify-ca" pairs
    /// with SslModeValues.VerifyCa and "verify-full" with VerifyFull, so the hyphen is part of the
    /// key text that is matched and produced.
    /// </summary>
    private static (string, JdbcPostgreSql.SslModeValues)[] SslModeCases => [
        ("allow", JdbcPostgreSql.SslModeValues.Allow),
        ("disable", JdbcPostgreSql.SslModeValues.Disable),
        ("prefer", JdbcPostgreSql.SslModeValues.Prefer),
        ("require", JdbcPostgreSql.SslModeValues.Require),
        ("verify-ca", JdbcPostgreSql.SslModeValues.VerifyCa),
        ("verify-full", JdbcPostgreSql.SslModeValues.VerifyFull),
    ];
}
