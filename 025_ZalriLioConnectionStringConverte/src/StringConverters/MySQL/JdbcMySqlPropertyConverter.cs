/*
 * Builds the two key tables that tie JDBC-style MySQL connection property keys to members of
 * JdbcMySql. Matcher returns a PropertyMatcher whose entries assign a value into a JdbcMySql under
 * a key. Visitor returns a PropertyVisitor whose entries read the same member back under the same
 * key. Both methods register the same keys in the same order, and every flag key is given
 * BoolCases in both, so each direction gets the same text/value pairs. Only sslMode uses
 * SslModeCases. Nothing is cached: each call builds a new table, and the case arrays are rebuilt
 * on every property access.
 */
using ZalriLio.ConnectionStringConverter.Connection.MySQL;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL
{
    /// <summary>
    /// Holds no instance state. Both public members are static factory methods, and the two private
    /// properties only supply case tables to them, so nothing here is shared between calls or
    /// between the matcher and the visitor it produces.
    /// </summary>
    internal class JdbcMySqlPropertyConverter
    {
        /// <summary>
        /// Returns a new PropertyMatcher on each call, filled with one entry per supported key.
        /// Each entry is a setter lambda taking the target JdbcMySql as t and the value as v,
        /// optionally with a case table. Because the table is rebuilt every time, callers may
        /// mutate or discard what they get without affecting later calls. When adding a key here,
        /// add the same key with a matching getter, and the same case table, in Visitor so both
        /// tables stay in step.
        /// </summary>
        public static PropertyMatcher<JdbcMySql> Matcher()
        {
            // The collection initializer is compiled into successive calls to the two-argument Add
            // on the new matcher, in the order written. These first entries are therefore added
            // before any of the explicit matcher.Add calls that follow, and they behave the same
            // as a two-argument Add written out by hand.
            PropertyMatcher<JdbcMySql> matcher = new PropertyMatcher<JdbcMySql>()
            {
                {"user", (t, v) => t.User = v},
                {"password", (t, v) => t.Password = v},
                {"password1", (t, v) => t.Password1 = v},
                {"password2", (t, v) => t.Password2 = v},
                {"password3", (t, v) => t.Password3 = v},
                {"authenticationPlugins", (t, v) => t.AuthenticationPlugins = v},
                {"disabledAuthenticationPlugins", (t, v) => t.DisabledAuthenticationPlugins = v},
                {"ociConfigFile", (t, v) => t.OciConfigFile = v},
                {"defaultAuthenticationPlugin", (t, v) => t.DefaultAuthenticationPlugin = v},
                {"ociConfigProfile", (t, v) => t.OciConfigProfile = v},
                {"authenticationFidoCallbackHandler", (t, v) => t.AuthenticationFidoCallbackHandler = v},
                {"ldapServerHostname", (t, v) => t.LdapServerHostname = v},
                {"connectionAttributes", (t, v) => t.ConnectionAttributes = v},
                {"connectionLifecycleInterceptors", (t, v) => t.ConnectionLifecycleInterceptors = v},
                {"useConfigs", (t, v) => t.UseConfigs = v},
                {"clientInfoProvider", (t, v) => t.ClientInfoProvider = v},
            };

            // The first three-argument Add: the third argument is BoolCases, pairing the text
            // forms "true", "false", "yes" and "no" with bool values for this flag key. Every key
            // below that ends in BoolCases is a flag handled the same way. Keys with no third
            // argument pass no case table at all.
            matcher.Add("createDatabaseIfNotExist", (t, v) => t.CreateDatabaseIfNotExist = v, BoolCases);
            // A two-argument Add outside the initializer. It takes the same form as the
            // initializer entries above, so moving an entry between the initializer and the
            // explicit calls changes only where it sits in the insertion order.
            matcher.Add("databaseTerm", (t, v) => t.DatabaseTerm = v);
            matcher.Add("detectCustomCollations", (t, v) => t.DetectCustomCollations = v, BoolCases);
            matcher.Add("disconnectOnExpiredPasswords", (t, v) => t.DisconnectOnExpiredPasswords = v, BoolCases);
            matcher.Add("interactiveClient", (t, v) => t.InteractiveClient = v, BoolCases);
            // Encoding and transform keys take no case table, so their setters pass v through
            // unchanged into PasswordCharacterEncoding and PropertiesTransform.
            matcher.Add("passwordCharacterEncoding", (t, v) => t.PasswordCharacterEncoding = v);
            matcher.Add("propertiesTransform", (t, v) => t.PropertiesTransform = v);
            matcher.Add("rollbackOnPooledClose", (t, v) => t.RollbackOnPooledClose = v, BoolCases);
            matcher.Add("useAffectedRows", (t, v) => t.UseAffectedRows = v, BoolCases);
            matcher.Add("sessionVariables", (t, v) => t.SessionVariables = v);
            // Character-set and collation keys take no case table. The value given for
            // characterEncoding or connectionCollation reaches the JdbcMySql member exactly as the
            // setter receives it.
            matcher.Add("characterEncoding", (t, v) => t.CharacterEncoding = v);
            matcher.Add("characterSetResults", (t, v) => t.CharacterSetResults = v);
            matcher.Add("connectionCollation", (t, v) => t.ConnectionCollation = v);
            matcher.Add("customCharsetMapping", (t, v) => t.CustomCharsetMapping = v);
            matcher.Add("trackSessionState", (t, v) => t.TrackSessionState = v, BoolCases);
            matcher.Add("socksProxyHost", (t, v) => t.SocksProxyHost = v);
            // Port, timeout and buffer-size keys such as this one are registered without a case
            // table. No numeric range or format is checked in this file: the setter assigns v as
            // it arrives.
            matcher.Add("socksProxyPort", (t, v) => t.SocksProxyPort = v);
            matcher.Add("socketFactory", (t, v) => t.SocketFactory = v);
            // connectTimeout and socketTimeout are separate keys with separate members. The same
            // applies to xdevapi.connect-timeout further down, which writes XdevapiConnectTimeout
            // and does not touch ConnectTimeout.
            matcher.Add("connectTimeout", (t, v) => t.ConnectTimeout = v);
            matcher.Add("socketTimeout", (t, v) => t.SocketTimeout = v);
            // dnsSrv is a flag and gets BoolCases. Its xdevapi counterpart, xdevapi.dns-srv, is
            // registered separately with its own BoolCases and writes a different member.
            matcher.Add("dnsSrv", (t, v) => t.DnsSrv = v, BoolCases);
            matcher.Add("localSocketAddress", (t, v) => t.LocalSocketAddress = v);
            matcher.Add("maxAllowedPacket", (t, v) => t.MaxAllowedPacket = v);
            matcher.Add("socksProxyRemoteDns", (t, v) => t.SocksProxyRemoteDns = v, BoolCases);
            matcher.Add("tcpKeepAlive", (t, v) => t.TcpKeepAlive = v, BoolCases);
            matcher.Add("tcpNoDelay", (t, v) => t.TcpNoDelay = v, BoolCases);
            matcher.Add("tcpRcvBuf", (t, v) => t.TcpRcvBuf = v);
            matcher.Add("tcpSndBuf", (t, v) => t.TcpSndBuf = v);
            matcher.Add("tcpTrafficClass", (t, v) => t.TcpTrafficClass = v);
            matcher.Add("useCompression", (t, v) => t.UseCompression = v, BoolCases);
            matcher.Add("useUnbufferedInput", (t, v) => t.UseUnbufferedInput = v, BoolCases);
            matcher.Add("paranoid", (t, v) => t.Paranoid = v, BoolCases);
            // The key keeps the uppercase RSA spelling "serverRSAPublicKeyFile" while the member
            // is ServerRsaPublicKeyFile. Lookups go by the key text written here, so the member
            // name cannot stand in for the key.
            matcher.Add("serverRSAPublicKeyFile", (t, v) => t.ServerRsaPublicKeyFile = v);
            matcher.Add("allowPublicKeyRetrieval", (t, v) => t.AllowPublicKeyRetrieval = v, BoolCases);
            // The only key given SslModeCases. Its five text forms each pair with one
            // JdbcMySql.SslModeValues member, and the setter assigns into SslMode. The text
            // "verify_identity" pairs with the member named VerifyFull, so key text and enum
            // member names do not match one to one.
            matcher.Add("sslMode", (t, v) => t.SslMode = v, SslModeCases);
            matcher.Add("trustCertificateKeyStoreUrl", (t, v) => t.TrustCertificateKeyStoreUrl = v);
            matcher.Add("trustCertificateKeyStoreType", (t, v) => t.TrustCertificateKeyStoreType = v);
            // Trust-store and client key-store password keys have no case table. Their values pass
            // through the setter unchanged, like the plain password keys in the initializer.
            matcher.Add("trustCertificateKeyStorePassword", (t, v) => t.TrustCertificateKeyStorePassword = v);
            matcher.Add("fallbackToSystemTrustStore", (t, v) => t.FallbackToSystemTrustStore = v, BoolCases);
            matcher.Add("clientCertificateKeyStoreUrl", (t, v) => t.ClientCertificateKeyStoreUrl = v);
            matcher.Add("clientCertificateKeyStoreType", (t, v) => t.ClientCertificateKeyStoreType = v);
            matcher.Add("clientCertificateKeyStorePassword", (t, v) => t.ClientCertificateKeyStorePassword = v);
            // fallbackToSystemKeyStore and fallbackToSystemTrustStore are flags with BoolCases.
            // The store URL, type and password keys around them are plain pass-through entries.
            matcher.Add("fallbackToSystemKeyStore", (t, v) => t.FallbackToSystemKeyStore = v, BoolCases);
            matcher.Add("tlsCiphersuites", (t, v) => t.TlsCiphersuites = v);
            matcher.Add("tlsVersions", (t, v) => t.TlsVersions = v);
            matcher.Add("allowLoadLocalInfile", (t, v) => t.AllowLoadLocalInfile = v, BoolCases);
            matcher.Add("allowLoadLocalInfileInPath", (t, v) => t.AllowLoadLocalInfileInPath = v);
            matcher.Add("allowMultiQueries", (t, v) => t.AllowMultiQueries = v, BoolCases);
            matcher.Add("allowUrlInLocalInfile", (t, v) => t.AllowUrlInLocalInfile = v, BoolCases);
            // requireSSL and useSSL keep the uppercase SSL in the key text, but the members are
            // RequireSsl and UseSsl. Both are flags and sit beside the sslMode key, each writing
            // its own member.
            matcher.Add("requireSSL", (t, v) => t.RequireSsl = v, BoolCases);
            matcher.Add("useSSL", (t, v) => t.UseSsl = v, BoolCases);
            matcher.Add("verifyServerCertificate", (t, v) => t.VerifyServerCertificate = v, BoolCases);
            matcher.Add("cacheDefaultTimeZone", (t, v) => t.CacheDefaultTimeZone = v, BoolCases);
            matcher.Add("continueBatchOnError", (t, v) => t.ContinueBatchOnError = v, BoolCases);
            matcher.Add("dontTrackOpenResources", (t, v) => t.DontTrackOpenResources = v, BoolCases);
            // queryInterceptors, like connectionLifecycleInterceptors and exceptionInterceptors
            // elsewhere, is registered without a case table. Whatever list text is given is stored
            // as a single value by the setter.
            matcher.Add("queryInterceptors", (t, v) => t.QueryInterceptors = v);
            matcher.Add("queryTimeoutKillsConnection", (t, v) => t.QueryTimeoutKillsConnection = v, BoolCases);
            matcher.Add("allowNanAndInf", (t, v) => t.AllowNanAndInf = v, BoolCases);
            matcher.Add("autoClosePStmtStreams", (t, v) => t.AutoClosePStmtStreams = v, BoolCases);
            matcher.Add("compensateOnDuplicateKeyUpdateCounts", (t, v) => t.CompensateOnDuplicateKeyUpdateCounts = v, BoolCases);
            matcher.Add("emulateUnsupportedPstmts", (t, v) => t.EmulateUnsupportedPstmts = v, BoolCases);
            matcher.Add("generateSimpleParameterMetadata", (t, v) => t.GenerateSimpleParameterMetadata = v, BoolCases);
            matcher.Add("processEscapeCodesForPrepStmts", (t, v) => t.ProcessEscapeCodesForPrepStmts = v, BoolCases);
            matcher.Add("useServerPrepStmts", (t, v) => t.UseServerPrepStmts = v, BoolCases);
            matcher.Add("useStreamLengthsInPrepStmts", (t, v) => t.UseStreamLengthsInPrepStmts = v, BoolCases);
            matcher.Add("clobberStreamingResults", (t, v) => t.ClobberStreamingResults = v, BoolCases);
            matcher.Add("emptyStringsConvertToZero", (t, v) => t.EmptyStringsConvertToZero = v, BoolCases);
            matcher.Add("holdResultsOpenOverStatementClose", (t, v) => t.HoldResultsOpenOverStatementClose = v, BoolCases);
            matcher.Add("jdbcCompliantTruncation", (t, v) => t.JdbcCompliantTruncation = v, BoolCases);
            // maxRows and netTimeoutForStreamingResults take no case table. Only the flag keys
            // around them carry BoolCases.
            matcher.Add("maxRows", (t, v) => t.MaxRows = v);
            matcher.Add("netTimeoutForStreamingResults", (t, v) => t.NetTimeoutForStreamingResults = v);
            matcher.Add("padCharsWithSpace", (t, v) => t.PadCharsWithSpace = v, BoolCases);
            matcher.Add("populateInsertRowWithDefaultValues", (t, v) => t.PopulateInsertRowWithDefaultValues = v, BoolCases);
            matcher.Add("scrollTolerantForwardOnly", (t, v) => t.ScrollTolerantForwardOnly = v, BoolCases);
            matcher.Add("strictUpdates", (t, v) => t.StrictUpdates = v, BoolCases);
            // The key is spelled "tinyInt1isBit" with a lowercase "is", while the member is
            // TinyInt1IsBit. A maintainer renaming either side must keep the key text exactly as
            // written.
            matcher.Add("tinyInt1isBit", (t, v) => t.TinyInt1IsBit = v, BoolCases);
            matcher.Add("transformedBitIsBoolean", (t, v) => t.TransformedBitIsBoolean = v, BoolCases);
            matcher.Add("getProceduresReturnsFunctions", (t, v) => t.GetProceduresReturnsFunctions = v, BoolCases);
            matcher.Add("noAccessToProcedureBodies", (t, v) => t.NoAccessToProcedureBodies = v, BoolCases);
            matcher.Add("nullDatabaseMeansCurrent", (t, v) => t.NullDatabaseMeansCurrent = v, BoolCases);
            matcher.Add("useHostsInPrivileges", (t, v) => t.UseHostsInPrivileges = v, BoolCases);
            matcher.Add("useInformationSchema", (t, v) => t.UseInformationSchema = v, BoolCases);
            matcher.Add("autoDeserialize", (t, v) => t.AutoDeserialize = v, BoolCases);
            matcher.Add("blobSendChunkSize", (t, v) => t.BlobSendChunkSize = v);
            matcher.Add("blobsAreStrings", (t, v) => t.BlobsAreStrings = v, BoolCases);
            matcher.Add("clobCharacterEncoding", (t, v) => t.ClobCharacterEncoding = v);
            matcher.Add("emulateLocators", (t, v) => t.EmulateLocators = v, BoolCases);
            matcher.Add("functionsNeverReturnBlobs", (t, v) => t.FunctionsNeverReturnBlobs = v, BoolCases);
            matcher.Add("locatorFetchBufferSize", (t, v) => t.LocatorFetchBufferSize = v);
            // connectionTimeZone is a pass-through value. The following datetime keys, such as
            // forceConnectionTimeZoneToSession and preserveInstants, are flags with BoolCases.
            matcher.Add("connectionTimeZone", (t, v) => t.ConnectionTimeZone = v);
            matcher.Add("forceConnectionTimeZoneToSession", (t, v) => t.ForceConnectionTimeZoneToSession = v, BoolCases);
            matcher.Add("noDatetimeStringSync", (t, v) => t.NoDatetimeStringSync = v, BoolCases);
            matcher.Add("preserveInstants", (t, v) => t.PreserveInstants = v, BoolCases);
            matcher.Add("sendFractionalSeconds", (t, v) => t.SendFractionalSeconds = v, BoolCases);
            matcher.Add("sendFractionalSecondsForTime", (t, v) => t.SendFractionalSecondsForTime = v, BoolCases);
            matcher.Add("treatUtilDateAsTimestamp", (t, v) => t.TreatUtilDateAsTimestamp = v, BoolCases);
            matcher.Add("yearIsDateType", (t, v) => t.YearIsDateType = v, BoolCases);
            // zeroDateTimeBehavior is registered without a case table, unlike sslMode. Any text
            // the setter receives is assigned as-is rather than being paired with a fixed set of
            // values.
            matcher.Add("zeroDateTimeBehavior", (t, v) => t.ZeroDateTimeBehavior = v);
            matcher.Add("autoReconnect", (t, v) => t.AutoReconnect = v, BoolCases);
            matcher.Add("autoReconnectForPools", (t, v) => t.AutoReconnectForPools = v, BoolCases);
            matcher.Add("failOverReadOnly", (t, v) => t.FailOverReadOnly = v, BoolCases);
            // maxReconnects, retriesAllDown, initialTimeout and the two RetrySource keys are
            // counts and durations passed through without a case table. autoReconnect and the
            // other reconnect flags around them use BoolCases.
            matcher.Add("maxReconnects", (t, v) => t.MaxReconnects = v);
            matcher.Add("reconnectAtTxEnd", (t, v) => t.ReconnectAtTxEnd = v, BoolCases);
            matcher.Add("retriesAllDown", (t, v) => t.RetriesAllDown = v);
            matcher.Add("initialTimeout", (t, v) => t.InitialTimeout = v);
            matcher.Add("queriesBeforeRetrySource", (t, v) => t.QueriesBeforeRetrySource = v);
            matcher.Add("secondsBeforeRetrySource", (t, v) => t.SecondsBeforeRetrySource = v);
            matcher.Add("allowReplicaDownConnections", (t, v) => t.AllowReplicaDownConnections = v, BoolCases);
            matcher.Add("allowSourceDownConnections", (t, v) => t.AllowSourceDownConnections = v, BoolCases);
            // Keys may contain a dot. "ha.enableJMX" is registered as a single key string, and its
            // member drops the dot as HaEnableJmx. It is a flag with BoolCases.
            matcher.Add("ha.enableJMX", (t, v) => t.HaEnableJmx = v, BoolCases);
            matcher.Add("loadBalanceHostRemovalGracePeriod", (t, v) => t.LoadBalanceHostRemovalGracePeriod = v);
            matcher.Add("readFromSourceWhenNoReplicas", (t, v) => t.ReadFromSourceWhenNoReplicas = v, BoolCases);
            matcher.Add("selfDestructOnPingMaxOperations", (t, v) => t.SelfDestructOnPingMaxOperations = v);
            matcher.Add("selfDestructOnPingSecondsLifetime", (t, v) => t.SelfDestructOnPingSecondsLifetime = v);
            // "ha.loadBalanceStrategy" is also one dotted key. It takes no case table and writes
            // HaLoadBalanceStrategy.
            matcher.Add("ha.loadBalanceStrategy", (t, v) => t.HaLoadBalanceStrategy = v);
            matcher.Add("loadBalanceAutoCommitStatementRegex", (t, v) => t.LoadBalanceAutoCommitStatementRegex = v);
            matcher.Add("loadBalanceAutoCommitStatementThreshold", (t, v) => t.LoadBalanceAutoCommitStatementThreshold = v);
            matcher.Add("loadBalanceBlocklistTimeout", (t, v) => t.LoadBalanceBlocklistTimeout = v);
            matcher.Add("loadBalanceConnectionGroup", (t, v) => t.LoadBalanceConnectionGroup = v);
            matcher.Add("loadBalanceExceptionChecker", (t, v) => t.LoadBalanceExceptionChecker = v);
            matcher.Add("loadBalancePingTimeout", (t, v) => t.LoadBalancePingTimeout = v);
            // As with SSL and RSA, the uppercase SQL in "loadBalanceSQLExceptionSubclassFailover"
            // and "loadBalanceSQLStateFailover" stays in the key text, while the members use Sql.
            matcher.Add("loadBalanceSQLExceptionSubclassFailover", (t, v) => t.LoadBalanceSqlExceptionSubclassFailover = v);
            matcher.Add("loadBalanceSQLStateFailover", (t, v) => t.LoadBalanceSqlStateFailover = v);
            matcher.Add("loadBalanceValidateConnectionOnSwapServer", (t, v) => t.LoadBalanceValidateConnectionOnSwapServer = v, BoolCases);
            matcher.Add("pinGlobalTxToPhysicalConnection", (t, v) => t.PinGlobalTxToPhysicalConnection = v, BoolCases);
            matcher.Add("replicationConnectionGroup", (t, v) => t.ReplicationConnectionGroup = v);
            matcher.Add("resourceId", (t, v) => t.ResourceId = v);
            matcher.Add("serverAffinityOrder", (t, v) => t.ServerAffinityOrder = v);
            // Cache-size and cache-limit keys are pass-through values. The matching cache flags a
            // few entries below, such as cachePrepStmts, carry BoolCases.
            matcher.Add("callableStmtCacheSize", (t, v) => t.CallableStmtCacheSize = v);
            matcher.Add("metadataCacheSize", (t, v) => t.MetadataCacheSize = v);
            matcher.Add("useLocalSessionState", (t, v) => t.UseLocalSessionState = v, BoolCases);
            matcher.Add("useLocalTransactionState", (t, v) => t.UseLocalTransactionState = v, BoolCases);
            matcher.Add("prepStmtCacheSize", (t, v) => t.PrepStmtCacheSize = v);
            matcher.Add("prepStmtCacheSqlLimit", (t, v) => t.PrepStmtCacheSqlLimit = v);
            matcher.Add("queryInfoCacheFactory", (t, v) => t.QueryInfoCacheFactory = v);
            matcher.Add("serverConfigCacheFactory", (t, v) => t.ServerConfigCacheFactory = v);
            matcher.Add("alwaysSendSetIsolation", (t, v) => t.AlwaysSendSetIsolation = v, BoolCases);
            matcher.Add("maintainTimeStats", (t, v) => t.MaintainTimeStats = v, BoolCases);
            matcher.Add("useCursorFetch", (t, v) => t.UseCursorFetch = v, BoolCases);
            matcher.Add("cacheCallableStmts", (t, v) => t.CacheCallableStmts = v, BoolCases);
            matcher.Add("cachePrepStmts", (t, v) => t.CachePrepStmts = v, BoolCases);
            matcher.Add("cacheResultSetMetadata", (t, v) => t.CacheResultSetMetadata = v, BoolCases);
            matcher.Add("cacheServerConfiguration", (t, v) => t.CacheServerConfiguration = v, BoolCases);
            matcher.Add("defaultFetchSize", (t, v) => t.DefaultFetchSize = v);
            // Here too the key ends in uppercase "InSQL" and the member in "InSql". It is a flag
            // with BoolCases.
            matcher.Add("dontCheckOnDuplicateKeyUpdateInSQL", (t, v) => t.DontCheckOnDuplicateKeyUpdateInSql = v, BoolCases);
            matcher.Add("elideSetAutoCommits", (t, v) => t.ElideSetAutoCommits = v, BoolCases);
            matcher.Add("enableEscapeProcessing", (t, v) => t.EnableEscapeProcessing = v, BoolCases);
            matcher.Add("enableQueryTimeouts", (t, v) => t.EnableQueryTimeouts = v, BoolCases);
            matcher.Add("largeRowSizeThreshold", (t, v) => t.LargeRowSizeThreshold = v);
            matcher.Add("readOnlyPropagatesToServer", (t, v) => t.ReadOnlyPropagatesToServer = v, BoolCases);
            matcher.Add("rewriteBatchedStatements", (t, v) => t.RewriteBatchedStatements = v, BoolCases);
            matcher.Add("useReadAheadInput", (t, v) => t.UseReadAheadInput = v, BoolCases);
            // logger and profilerEventHandler are registered without case tables, so the value is
            // handed to the setter unchanged.
            matcher.Add("logger", (t, v) => t.Logger = v);
            matcher.Add("profilerEventHandler", (t, v) => t.ProfilerEventHandler = v);
            matcher.Add("useNanosForElapsedTime", (t, v) => t.UseNanosForElapsedTime = v, BoolCases);
            matcher.Add("maxQuerySizeToLog", (t, v) => t.MaxQuerySizeToLog = v);
            matcher.Add("maxByteArrayAsHex", (t, v) => t.MaxByteArrayAsHex = v);
            // The key "profileSQL" writes ProfileSql. Like the other logging and metrics flags
            // nearby, it uses BoolCases, while the threshold and interval keys do not.
            matcher.Add("profileSQL", (t, v) => t.ProfileSql = v, BoolCases);
            matcher.Add("logSlowQueries", (t, v) => t.LogSlowQueries = v, BoolCases);
            // slowQueryThresholdMillis and slowQueryThresholdNanos are separate keys writing
            // separate members. Nothing here converts one unit into the other.
            matcher.Add("slowQueryThresholdMillis", (t, v) => t.SlowQueryThresholdMillis = v);
            matcher.Add("slowQueryThresholdNanos", (t, v) => t.SlowQueryThresholdNanos = v);
            matcher.Add("autoSlowLog", (t, v) => t.AutoSlowLog = v, BoolCases);
            matcher.Add("explainSlowQueries", (t, v) => t.ExplainSlowQueries = v, BoolCases);
            matcher.Add("gatherPerfMetrics", (t, v) => t.GatherPerfMetrics = v, BoolCases);
            matcher.Add("reportMetricsIntervalMillis", (t, v) => t.ReportMetricsIntervalMillis = v);
            matcher.Add("logXaCommands", (t, v) => t.LogXaCommands = v, BoolCases);
            matcher.Add("traceProtocol", (t, v) => t.TraceProtocol = v, BoolCases);
            matcher.Add("enablePacketDebug", (t, v) => t.EnablePacketDebug = v, BoolCases);
            matcher.Add("packetDebugBufferSize", (t, v) => t.PacketDebugBufferSize = v);
            matcher.Add("useUsageAdvisor", (t, v) => t.UseUsageAdvisor = v, BoolCases);
            matcher.Add("resultSetSizeThreshold", (t, v) => t.ResultSetSizeThreshold = v);
            matcher.Add("autoGenerateTestcaseScript", (t, v) => t.AutoGenerateTestcaseScript = v, BoolCases);
            matcher.Add("dumpQueriesOnException", (t, v) => t.DumpQueriesOnException = v, BoolCases);
            // exceptionInterceptors is a pass-through value. The deadlock and diagnostics keys
            // that follow are flags with BoolCases.
            matcher.Add("exceptionInterceptors", (t, v) => t.ExceptionInterceptors = v);
            matcher.Add("ignoreNonTxTables", (t, v) => t.IgnoreNonTxTables = v, BoolCases);
            matcher.Add("includeInnodbStatusInDeadlockExceptions", (t, v) => t.IncludeInnodbStatusInDeadlockExceptions = v, BoolCases);
            matcher.Add("includeThreadDumpInDeadlockExceptions", (t, v) => t.IncludeThreadDumpInDeadlockExceptions = v, BoolCases);
            matcher.Add("includeThreadNamesAsStatementComment", (t, v) => t.IncludeThreadNamesAsStatementComment = v, BoolCases);
            matcher.Add("useOnlyServerErrorMessages", (t, v) => t.UseOnlyServerErrorMessages = v, BoolCases);
            matcher.Add("overrideSupportsIntegrityEnhancementFacility", (t, v) => t.OverrideSupportsIntegrityEnhancementFacility = v, BoolCases);
            matcher.Add("ultraDevHack", (t, v) => t.UltraDevHack = v, BoolCases);
            matcher.Add("useColumnNamesInFindColumn", (t, v) => t.UseColumnNamesInFindColumn = v, BoolCases);
            matcher.Add("pedantic", (t, v) => t.Pedantic = v, BoolCases);
            matcher.Add("useOldAliasMetadataBehavior", (t, v) => t.UseOldAliasMetadataBehavior = v, BoolCases);
            // The xdevapi keys use a "xdevapi." prefix and hyphenated words in one key string, for
            // example "xdevapi.compression-algorithms" for XdevapiCompressionAlgorithms. The
            // prefix is part of the key, so these never collide with the camelCase keys above that
            // cover similar settings.
            matcher.Add("xdevapi.auth", (t, v) => t.XdevapiAuth = v);
            matcher.Add("xdevapi.compression", (t, v) => t.XdevapiCompression = v);
            matcher.Add("xdevapi.compression-algorithms", (t, v) => t.XdevapiCompressionAlgorithms = v);
            matcher.Add("xdevapi.compression-extensions", (t, v) => t.XdevapiCompressionExtensions = v);
            matcher.Add("xdevapi.connect-timeout", (t, v) => t.XdevapiConnectTimeout = v);
            matcher.Add("xdevapi.connection-attributes", (t, v) => t.XdevapiConnectionAttributes = v);
            // Among the xdevapi keys, only xdevapi.dns-srv and the two fallback-to-system keys
            // that follow receive BoolCases.
            matcher.Add("xdevapi.dns-srv", (t, v) => t.XdevapiDnsSrv = v, BoolCases);
            matcher.Add("xdevapi.fallback-to-system-keystore", (t, v) => t.XdevapiFallbackToSystemKeystore = v, BoolCases);
            matcher.Add("xdevapi.fallback-to-system-truststore", (t, v) => t.XdevapiFallbackToSystemTruststore = v, BoolCases);
            matcher.Add("xdevapi.ssl-keystore", (t, v) => t.XdevapiSslKeystore = v);
            matcher.Add("xdevapi.ssl-keystore-password", (t, v) => t.XdevapiSslKeystorePassword = v);
            matcher.Add("xdevapi.ssl-keystore-type", (t, v) => t.XdevapiSslKeystoreType = v);
            // xdevapi.ssl-mode is registered without SslModeCases, unlike the sslMode key. Its
            // value is assigned to XdevapiSslMode as-is, and it writes a different member from
            // SslMode.
            matcher.Add("xdevapi.ssl-mode", (t, v) => t.XdevapiSslMode = v);
            matcher.Add("xdevapi.ssl-truststore", (t, v) => t.XdevapiSslTruststore = v);
            matcher.Add("xdevapi.ssl-truststore-password", (t, v) => t.XdevapiSslTruststorePassword = v);
            matcher.Add("xdevapi.ssl-truststore-type", (t, v) => t.XdevapiSslTruststoreType = v);
            matcher.Add("xdevapi.tls-ciphersuites", (t, v) => t.XdevapiTlsCiphersuites = v);
            // The key is plural, "xdevapi.tls-versions", but the member is singular,
            // XdevapiTlsVersion. Visitor reads the same member under the same key.
            matcher.Add("xdevapi.tls-versions", (t, v) => t.XdevapiTlsVersion = v);

            // Returns the fully populated matcher. The caller owns it, since no reference to it is
            // kept in this class.
            return matcher;
        }

        /// <summary>
        /// Maps the four text forms to bool values: "true" and "yes" to true, "false" and "no" to
        /// false. Each bool value appears in two pairs, with the true/false text listed before
        /// yes/no. As an expression-bodied property holding a collection expression, it builds a
        /// new array on every access, so every flag registration in Matcher and Visitor gets its
        /// own copy.
        /// </summary>
        private static (string, bool)[] BoolCases => [("true", true), ("false", false), ("yes", true), ("no", false)];

        /// <summary>
        /// Pairs the five sslMode text forms with JdbcMySql.SslModeValues members. It is rebuilt on
        /// each access in the same way as BoolCases, and it is passed only to the sslMode key in
        /// both Matcher and Visitor.
        /// </summary>
        private static (string, JdbcMySql.SslModeValues)[] SslModeCases =>
        [
            ("disabled", JdbcMySql.SslModeValues.Disabled),
            ("preferred", JdbcMySql.SslModeValues.Preferred),
            ("required", JdbcMySql.SslModeValues.Required),
            ("verify_ca", JdbcMySql.SslModeValues.VerifyCa),
            ("verify_identity", JdbcMySql.SslModeValues.VerifyFull)
        ];

        /// <summary>
        /// Returns a new PropertyVisitor on each call, with one getter per key. Each getter takes a
        /// JdbcMySql, here named v, and reads one member. The keys, their order and their case
        /// tables mirror Matcher entry for entry, so the same key string reaches the same member
        /// whether a value is being assigned or read back.
        /// </summary>
        public static PropertyVisitor<JdbcMySql> Visitor()
        {
            // As in Matcher, this initializer is compiled into two-argument Add calls on the new
            // visitor. These authentication getters are registered before the explicit visitor.Add
            // calls below.
            PropertyVisitor<JdbcMySql> visitor = new PropertyVisitor<JdbcMySql>()
            {
                {"user", v => v.User},
                {"password", v => v.Password},
                {"password1", v => v.Password1},
                {"password2", v => v.Password2},
                {"password3", v => v.Password3},
                {"authenticationPlugins", v => v.AuthenticationPlugins},
                {"disabledAuthenticationPlugins", v => v.DisabledAuthenticationPlugins},
                {"ociConfigFile", v => v.OciConfigFile},
                {"defaultAuthenticationPlugin", v => v.DefaultAuthenticationPlugin},
                {"ociConfigProfile", v => v.OciConfigProfile},
                {"authenticationFidoCallbackHandler", v => v.AuthenticationFidoCallbackHandler},
                {"ldapServerHostname", v => v.LdapServerHostname},
                {"connectionAttributes", v => v.ConnectionAttributes},
                {"connectionLifecycleInterceptors", v => v.ConnectionLifecycleInterceptors},
                {"useConfigs", v => v.UseConfigs},
                {"clientInfoProvider", v => v.ClientInfoProvider}
            };

            // The three-argument visitor Add takes the same BoolCases that Matcher gives this key.
            // Any key that gets a case table in one method must get the same table in the other,
            // so that the text/value pairs used for reading and for writing match.
            visitor.Add("createDatabaseIfNotExist", v => v.CreateDatabaseIfNotExist, BoolCases);
            // databaseTerm is read without a case table, just as it is written without one in
            // Matcher.
            visitor.Add("databaseTerm", v => v.DatabaseTerm);
            visitor.Add("detectCustomCollations", v => v.DetectCustomCollations, BoolCases);
            visitor.Add("disconnectOnExpiredPasswords", v => v.DisconnectOnExpiredPasswords, BoolCases);
            visitor.Add("interactiveClient", v => v.InteractiveClient, BoolCases);
            visitor.Add("passwordCharacterEncoding", v => v.PasswordCharacterEncoding);
            visitor.Add("propertiesTransform", v => v.PropertiesTransform);
            visitor.Add("rollbackOnPooledClose", v => v.RollbackOnPooledClose, BoolCases);
            visitor.Add("useAffectedRows", v => v.UseAffectedRows, BoolCases);
            visitor.Add("sessionVariables", v => v.SessionVariables);
            visitor.Add("characterEncoding", v => v.CharacterEncoding);
            visitor.Add("characterSetResults", v => v.CharacterSetResults);
            visitor.Add("connectionCollation", v => v.ConnectionCollation);
            visitor.Add("customCharsetMapping", v => v.CustomCharsetMapping);
            visitor.Add("trackSessionState", v => v.TrackSessionState, BoolCases);
            visitor.Add("socksProxyHost", v => v.SocksProxyHost);
            visitor.Add("socksProxyPort", v => v.SocksProxyPort);
            visitor.Add("socketFactory", v => v.SocketFactory);
            visitor.Add("connectTimeout", v => v.ConnectTimeout);
            visitor.Add("socketTimeout", v => v.SocketTimeout);
            visitor.Add("dnsSrv", v => v.DnsSrv, BoolCases);
            visitor.Add("localSocketAddress", v => v.LocalSocketAddress);
            visitor.Add("maxAllowedPacket", v => v.MaxAllowedPacket);
            visitor.Add("socksProxyRemoteDns", v => v.SocksProxyRemoteDns, BoolCases);
            visitor.Add("tcpKeepAlive", v => v.TcpKeepAlive, BoolCases);
            visitor.Add("tcpNoDelay", v => v.TcpNoDelay, BoolCases);
            visitor.Add("tcpRcvBuf", v => v.TcpRcvBuf);
            visitor.Add("tcpSndBuf", v => v.TcpSndBuf);
            visitor.Add("tcpTrafficClass", v => v.TcpTrafficClass);
            visitor.Add("useCompression", v => v.UseCompression, BoolCases);
            visitor.Add("useUnbufferedInput", v => v.UseUnbufferedInput, BoolCases);
            visitor.Add("paranoid", v => v.Paranoid, BoolCases);
            visitor.Add("serverRSAPublicKeyFile", v => v.ServerRsaPublicKeyFile);
            visitor.Add("allowPublicKeyRetrieval", v => v.AllowPublicKeyRetrieval, BoolCases);
            // sslMode is the only getter given SslModeCases, matching the single sslMode setter in
            // Matcher.
            visitor.Add("sslMode", v => v.SslMode, SslModeCases);
            visitor.Add("trustCertificateKeyStoreUrl", v => v.TrustCertificateKeyStoreUrl);
            visitor.Add("trustCertificateKeyStoreType", v => v.TrustCertificateKeyStoreType);
            visitor.Add("trustCertificateKeyStorePassword", v => v.TrustCertificateKeyStorePassword);
            visitor.Add("fallbackToSystemTrustStore", v => v.FallbackToSystemTrustStore, BoolCases);
            visitor.Add("clientCertificateKeyStoreUrl", v => v.ClientCertificateKeyStoreUrl);
            visitor.Add("clientCertificateKeyStoreType", v => v.ClientCertificateKeyStoreType);
            visitor.Add("clientCertificateKeyStorePassword", v => v.ClientCertificateKeyStorePassword);
            visitor.Add("fallbackToSystemKeyStore", v => v.FallbackToSystemKeyStore, BoolCases);
            visitor.Add("tlsCiphersuites", v => v.TlsCiphersuites);
            visitor.Add("tlsVersions", v => v.TlsVersions);
            visitor.Add("allowLoadLocalInfile", v => v.AllowLoadLocalInfile, BoolCases);
            visitor.Add("allowLoadLocalInfileInPath", v => v.AllowLoadLocalInfileInPath);
            visitor.Add("allowMultiQueries", v => v.AllowMultiQueries, BoolCases);
            visitor.Add("allowUrlInLocalInfile", v => v.AllowUrlInLocalInfile, BoolCases);
            // The getters for requireSSL and useSSL read RequireSsl and UseSsl, keeping the same
            // uppercase key text as their setters.
            visitor.Add("requireSSL", v => v.RequireSsl, BoolCases);
            visitor.Add("useSSL", v => v.UseSsl, BoolCases);
            visitor.Add("verifyServerCertificate", v => v.VerifyServerCertificate, BoolCases);
            visitor.Add("cacheDefaultTimeZone", v => v.CacheDefaultTimeZone, BoolCases);
            visitor.Add("continueBatchOnError", v => v.ContinueBatchOnError, BoolCases);
            visitor.Add("dontTrackOpenResources", v => v.DontTrackOpenResources, BoolCases);
            visitor.Add("queryInterceptors", v => v.QueryInterceptors);
            visitor.Add("queryTimeoutKillsConnection", v => v.QueryTimeoutKillsConnection, BoolCases);
            visitor.Add("allowNanAndInf", v => v.AllowNanAndInf, BoolCases);
            visitor.Add("autoClosePStmtStreams", v => v.AutoClosePStmtStreams, BoolCases);
            visitor.Add("compensateOnDuplicateKeyUpdateCounts", v => v.CompensateOnDuplicateKeyUpdateCounts, BoolCases);
            visitor.Add("emulateUnsupportedPstmts", v => v.EmulateUnsupportedPstmts, BoolCases);
            visitor.Add("generateSimpleParameterMetadata", v => v.GenerateSimpleParameterMetadata, BoolCases);
            visitor.Add("processEscapeCodesForPrepStmts", v => v.ProcessEscapeCodesForPrepStmts, BoolCases);
            visitor.Add("useServerPrepStmts", v => v.UseServerPrepStmts, BoolCases);
            visitor.Add("useStreamLengthsInPrepStmts", v => v.UseStreamLengthsInPrepStmts, BoolCases);
            visitor.Add("clobberStreamingResults", v => v.ClobberStreamingResults, BoolCases);
            visitor.Add("emptyStringsConvertToZero", v => v.EmptyStringsConvertToZero, BoolCases);
            visitor.Add("holdResultsOpenOverStatementClose", v => v.HoldResultsOpenOverStatementClose, BoolCases);
            visitor.Add("jdbcCompliantTruncation", v => v.JdbcCompliantTruncation, BoolCases);
            visitor.Add("maxRows", v => v.MaxRows);
            visitor.Add("netTimeoutForStreamingResults", v => v.NetTimeoutForStreamingResults);
            visitor.Add("padCharsWithSpace", v => v.PadCharsWithSpace, BoolCases);
            visitor.Add("populateInsertRowWithDefaultValues", v => v.PopulateInsertRowWithDefaultValues, BoolCases);
            visitor.Add("scrollTolerantForwardOnly", v => v.ScrollTolerantForwardOnly, BoolCases);
            visitor.Add("strictUpdates", v => v.StrictUpdates, BoolCases);
            visitor.Add("tinyInt1isBit", v => v.TinyInt1IsBit, BoolCases);
            visitor.Add("transformedBitIsBoolean", v => v.TransformedBitIsBoolean, BoolCases);
            visitor.Add("getProceduresReturnsFunctions", v => v.GetProceduresReturnsFunctions, BoolCases);
            visitor.Add("noAccessToProcedureBodies", v => v.NoAccessToProcedureBodies, BoolCases);
            visitor.Add("nullDatabaseMeansCurrent", v => v.NullDatabaseMeansCurrent, BoolCases);
            visitor.Add("useHostsInPrivileges", v => v.UseHostsInPrivileges, BoolCases);
            visitor.Add("useInformationSchema", v => v.UseInformationSchema, BoolCases);
            visitor.Add("autoDeserialize", v => v.AutoDeserialize, BoolCases);
            visitor.Add("blobSendChunkSize", v => v.BlobSendChunkSize);
            visitor.Add("blobsAreStrings", v => v.BlobsAreStrings, BoolCases);
            visitor.Add("clobCharacterEncoding", v => v.ClobCharacterEncoding);
            visitor.Add("emulateLocators", v => v.EmulateLocators, BoolCases);
            visitor.Add("functionsNeverReturnBlobs", v => v.FunctionsNeverReturnBlobs, BoolCases);
            visitor.Add("locatorFetchBufferSize", v => v.LocatorFetchBufferSize);
            visitor.Add("connectionTimeZone", v => v.ConnectionTimeZone);
            visitor.Add("forceConnectionTimeZoneToSession", v => v.ForceConnectionTimeZoneToSession, BoolCases);
            visitor.Add("noDatetimeStringSync", v => v.NoDatetimeStringSync, BoolCases);
            visitor.Add("preserveInstants", v => v.PreserveInstants, BoolCases);
            visitor.Add("sendFractionalSeconds", v => v.SendFractionalSeconds, BoolCases);
            visitor.Add("sendFractionalSecondsForTime", v => v.SendFractionalSecondsForTime, BoolCases);
            visitor.Add("treatUtilDateAsTimestamp", v => v.TreatUtilDateAsTimestamp, BoolCases);
            visitor.Add("yearIsDateType", v => v.YearIsDateType, BoolCases);
            visitor.Add("zeroDateTimeBehavior", v => v.ZeroDateTimeBehavior);
            visitor.Add("autoReconnect", v => v.AutoReconnect, BoolCases);
            visitor.Add("autoReconnectForPools", v => v.AutoReconnectForPools, BoolCases);
            visitor.Add("failOverReadOnly", v => v.FailOverReadOnly, BoolCases);
            visitor.Add("maxReconnects", v => v.MaxReconnects);
            visitor.Add("reconnectAtTxEnd", v => v.ReconnectAtTxEnd, BoolCases);
            visitor.Add("retriesAllDown", v => v.RetriesAllDown);
            visitor.Add("initialTimeout", v => v.InitialTimeout);
            visitor.Add("queriesBeforeRetrySource", v => v.QueriesBeforeRetrySource);
            visitor.Add("secondsBeforeRetrySource", v => v.SecondsBeforeRetrySource);
            visitor.Add("allowReplicaDownConnections", v => v.AllowReplicaDownConnections, BoolCases);
            visitor.Add("allowSourceDownConnections", v => v.AllowSourceDownConnections, BoolCases);
            // The dotted key "ha.enableJMX" reads HaEnableJmx with BoolCases. Its spelling must
            // stay identical to the Matcher entry for the two tables to share the key.
            visitor.Add("ha.enableJMX", v => v.HaEnableJmx, BoolCases);
            visitor.Add("loadBalanceHostRemovalGracePeriod", v => v.LoadBalanceHostRemovalGracePeriod);
            visitor.Add("readFromSourceWhenNoReplicas", v => v.ReadFromSourceWhenNoReplicas, BoolCases);
            visitor.Add("selfDestructOnPingMaxOperations", v => v.SelfDestructOnPingMaxOperations);
            visitor.Add("selfDestructOnPingSecondsLifetime", v => v.SelfDestructOnPingSecondsLifetime);
            visitor.Add("ha.loadBalanceStrategy", v => v.HaLoadBalanceStrategy);
            visitor.Add("loadBalanceAutoCommitStatementRegex", v => v.LoadBalanceAutoCommitStatementRegex);
            visitor.Add("loadBalanceAutoCommitStatementThreshold", v => v.LoadBalanceAutoCommitStatementThreshold);
            visitor.Add("loadBalanceBlocklistTimeout", v => v.LoadBalanceBlocklistTimeout);
            visitor.Add("loadBalanceConnectionGroup", v => v.LoadBalanceConnectionGroup);
            visitor.Add("loadBalanceExceptionChecker", v => v.LoadBalanceExceptionChecker);
            visitor.Add("loadBalancePingTimeout", v => v.LoadBalancePingTimeout);
            visitor.Add("loadBalanceSQLExceptionSubclassFailover", v => v.LoadBalanceSqlExceptionSubclassFailover);
            visitor.Add("loadBalanceSQLStateFailover", v => v.LoadBalanceSqlStateFailover);
            visitor.Add("loadBalanceValidateConnectionOnSwapServer", v => v.LoadBalanceValidateConnectionOnSwapServer, BoolCases);
            visitor.Add("pinGlobalTxToPhysicalConnection", v => v.PinGlobalTxToPhysicalConnection, BoolCases);
            visitor.Add("replicationConnectionGroup", v => v.ReplicationConnectionGroup);
            visitor.Add("resourceId", v => v.ResourceId);
            visitor.Add("serverAffinityOrder", v => v.ServerAffinityOrder);
            visitor.Add("callableStmtCacheSize", v => v.CallableStmtCacheSize);
            visitor.Add("metadataCacheSize", v => v.MetadataCacheSize);
            visitor.Add("useLocalSessionState", v => v.UseLocalSessionState, BoolCases);
            visitor.Add("useLocalTransactionState", v => v.UseLocalTransactionState, BoolCases);
            visitor.Add("prepStmtCacheSize", v => v.PrepStmtCacheSize);
            visitor.Add("prepStmtCacheSqlLimit", v => v.PrepStmtCacheSqlLimit);
            visitor.Add("queryInfoCacheFactory", v => v.QueryInfoCacheFactory);
            visitor.Add("serverConfigCacheFactory", v => v.ServerConfigCacheFactory);
            visitor.Add("alwaysSendSetIsolation", v => v.AlwaysSendSetIsolation, BoolCases);
            visitor.Add("maintainTimeStats", v => v.MaintainTimeStats, BoolCases);
            visitor.Add("useCursorFetch", v => v.UseCursorFetch, BoolCases);
            visitor.Add("cacheCallableStmts", v => v.CacheCallableStmts, BoolCases);
            visitor.Add("cachePrepStmts", v => v.CachePrepStmts, BoolCases);
            visitor.Add("cacheResultSetMetadata", v => v.CacheResultSetMetadata, BoolCases);
            visitor.Add("cacheServerConfiguration", v => v.CacheServerConfiguration, BoolCases);
            visitor.Add("defaultFetchSize", v => v.DefaultFetchSize);
            visitor.Add("dontCheckOnDuplicateKeyUpdateInSQL", v => v.DontCheckOnDuplicateKeyUpdateInSql, BoolCases);
            visitor.Add("elideSetAutoCommits", v => v.ElideSetAutoCommits, BoolCases);
            visitor.Add("enableEscapeProcessing", v => v.EnableEscapeProcessing, BoolCases);
            visitor.Add("enableQueryTimeouts", v => v.EnableQueryTimeouts, BoolCases);
            visitor.Add("largeRowSizeThreshold", v => v.LargeRowSizeThreshold);
            visitor.Add("readOnlyPropagatesToServer", v => v.ReadOnlyPropagatesToServer, BoolCases);
            visitor.Add("rewriteBatchedStatements", v => v.RewriteBatchedStatements, BoolCases);
            visitor.Add("useReadAheadInput", v => v.UseReadAheadInput, BoolCases);
            visitor.Add("logger", v => v.Logger);
            visitor.Add("profilerEventHandler", v => v.ProfilerEventHandler);
            visitor.Add("useNanosForElapsedTime", v => v.UseNanosForElapsedTime, BoolCases);
            visitor.Add("maxQuerySizeToLog", v => v.MaxQuerySizeToLog);
            visitor.Add("maxByteArrayAsHex", v => v.MaxByteArrayAsHex);
            // profileSQL reads ProfileSql with BoolCases, matching its Matcher registration.
            visitor.Add("profileSQL", v => v.ProfileSql, BoolCases);
            visitor.Add("logSlowQueries", v => v.LogSlowQueries, BoolCases);
            visitor.Add("slowQueryThresholdMillis", v => v.SlowQueryThresholdMillis);
            visitor.Add("slowQueryThresholdNanos", v => v.SlowQueryThresholdNanos);
            visitor.Add("autoSlowLog", v => v.AutoSlowLog, BoolCases);
            visitor.Add("explainSlowQueries", v => v.ExplainSlowQueries, BoolCases);
            visitor.Add("gatherPerfMetrics", v => v.GatherPerfMetrics, BoolCases);
            visitor.Add("reportMetricsIntervalMillis", v => v.ReportMetricsIntervalMillis);
            visitor.Add("logXaCommands", v => v.LogXaCommands, BoolCases);
            visitor.Add("traceProtocol", v => v.TraceProtocol, BoolCases);
            visitor.Add("enablePacketDebug", v => v.EnablePacketDebug, BoolCases);
            visitor.Add("packetDebugBufferSize", v => v.PacketDebugBufferSize);
            visitor.Add("useUsageAdvisor", v => v.UseUsageAdvisor, BoolCases);
            visitor.Add("resultSetSizeThreshold", v => v.ResultSetSizeThreshold);
            visitor.Add("autoGenerateTestcaseScript", v => v.AutoGenerateTestcaseScript, BoolCases);
            visitor.Add("dumpQueriesOnException", v => v.DumpQueriesOnException, BoolCases);
            visitor.Add("exceptionInterceptors", v => v.ExceptionInterceptors);
            visitor.Add("ignoreNonTxTables", v => v.IgnoreNonTxTables, BoolCases);
            visitor.Add("includeInnodbStatusInDeadlockExceptions", v => v.IncludeInnodbStatusInDeadlockExceptions, BoolCases);
            visitor.Add("includeThreadDumpInDeadlockExceptions", v => v.IncludeThreadDumpInDeadlockExceptions, BoolCases);
            visitor.Add("includeThreadNamesAsStatementComment", v => v.IncludeThreadNamesAsStatementComment, BoolCases);
            visitor.Add("useOnlyServerErrorMessages", v => v.UseOnlyServerErrorMessages, BoolCases);
            visitor.Add("overrideSupportsIntegrityEnhancementFacility", v => v.OverrideSupportsIntegrityEnhancementFacility, BoolCases);
            visitor.Add("ultraDevHack", v => v.UltraDevHack, BoolCases);
            visitor.Add("useColumnNamesInFindColumn", v => v.UseColumnNamesInFindColumn, BoolCases);
            visitor.Add("pedantic", v => v.Pedantic, BoolCases);
            visitor.Add("useOldAliasMetadataBehavior", v => v.UseOldAliasMetadataBehavior, BoolCases);
            // The xdevapi getters repeat the prefixed, hyphenated key strings from Matcher and
            // read the same members.
            visitor.Add("xdevapi.auth", v => v.XdevapiAuth);
            visitor.Add("xdevapi.compression", v => v.XdevapiCompression);
            visitor.Add("xdevapi.compression-algorithms", v => v.XdevapiCompressionAlgorithms);
            visitor.Add("xdevapi.compression-extensions", v => v.XdevapiCompressionExtensions);
            visitor.Add("xdevapi.connect-timeout", v => v.XdevapiConnectTimeout);
            visitor.Add("xdevapi.connection-attributes", v => v.XdevapiConnectionAttributes);
            visitor.Add("xdevapi.dns-srv", v => v.XdevapiDnsSrv, BoolCases);
            visitor.Add("xdevapi.fallback-to-system-keystore", v => v.XdevapiFallbackToSystemKeystore, BoolCases);
            visitor.Add("xdevapi.fallback-to-system-truststore", v => v.XdevapiFallbackToSystemTruststore, BoolCases);
            visitor.Add("xdevapi.ssl-keystore", v => v.XdevapiSslKeystore);
            visitor.Add("xdevapi.ssl-keystore-password", v => v.XdevapiSslKeystorePassword);
            visitor.Add("xdevapi.ssl-keystore-type", v => v.XdevapiSslKeystoreType);
            // xdevapi.ssl-mode is read without SslModeCases here too, so both tables treat it as a
            // plain value.
            visitor.Add("xdevapi.ssl-mode", v => v.XdevapiSslMode);
            visitor.Add("xdevapi.ssl-truststore", v => v.XdevapiSslTruststore);
            visitor.Add("xdevapi.ssl-truststore-password", v => v.XdevapiSslTruststorePassword);
            visitor.Add("xdevapi.ssl-truststore-type", v => v.XdevapiSslTruststoreType);
            visitor.Add("xdevapi.tls-ciphersuites", v => v.XdevapiTlsCiphersuites);
            // This last getter reads XdevapiTlsVersion under the plural key, matching the final
            // Matcher entry.
            visitor.Add("xdevapi.tls-versions", v => v.XdevapiTlsVersion);

            // Returns the populated visitor. No reference is kept here, so each caller receives an
            // independent table.
            return visitor;
        }
    }
}
