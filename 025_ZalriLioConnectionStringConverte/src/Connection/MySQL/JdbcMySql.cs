/*
 * Describes one MySQL JDBC connection as a flat set of settable properties, one per
 * connection-string key, so other code can fill or read it without the class doing any work
 * itself. Every option property is nullable and carries a ConnectionProperty attribute whose
 * string is the exact key text. That text may differ from the C# name in letter case, or contain
 * dots and hyphens that no C# identifier can hold. Host, Database, User and Password also carry
 * DefaultConnectionStringProperty with isDefaultProperty set to true, which sets them apart from
 * the rest. The Type property and the nested SslModeValues enum are the only members without a
 * key.
 */
using ZalriLio.ConnectionStringConverter.Attributes;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.ConnectionStringConverter.Connection.MySQL
{

    /// <summary>
    /// These two SuppressMessage attributes only silence the analyzer's unused-accessor and
    /// unused-member warnings for the many properties that nothing inside this class reads or
    /// writes. They change nothing at run time, so removing them affects only analyzer output.
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class JdbcMySql : IConnection
    {
        /// <summary>
        /// Get-only and expression-bodied, so every instance reports JdbcMySql and nothing can
        /// assign it. It has no ConnectionProperty attribute, which keeps it out of the set of
        /// keys, unlike every other property here.
        /// </summary>
        public ConnectionType Type => ConnectionType.JdbcMySql;
        /// <summary>
        /// Protocol has a key but no DefaultConnectionStringProperty marker. Of the address parts,
        /// only Host and Database carry that marker, while Protocol and Port do not.
        /// </summary>
        [ConnectionProperty("protocol")]
        public string? Protocol { get; set; }
        /// <summary>
        /// This is the first of the four properties marked with isDefaultProperty: true. The others
        /// are Database, User and Password. Attribute order on a member has no meaning in C#, so
        /// listing the marker before or after ConnectionProperty gives the same result.
        /// </summary>
        [ConnectionProperty("host")]
        [DefaultConnectionStringProperty(isDefaultProperty: true)]
        public string? Host { get; set; }
        /// <summary>
        /// Nullable int, so null stands for "no port given" and stays distinct from 0. The largest
        /// value it can hold is 2147483647, and any larger number cannot be stored in this
        /// property.
        /// </summary>
        [ConnectionProperty("port")]
        public int? Port { get; set; }
        /// <summary>
        /// Marked as a default property like Host. The key "database" is the lowercase form of the
        /// C# name.
        /// </summary>
        [ConnectionProperty("database")]
        [DefaultConnectionStringProperty(isDefaultProperty: true)]
        public string? Database { get; set; }
        /// <summary>
        /// The two attributes appear here in the opposite order from Host and Database. C# ignores
        /// attribute order, so User is marked exactly like them.
        /// </summary>
        [DefaultConnectionStringProperty(isDefaultProperty: true)]
        [ConnectionProperty("user")]
        public string? User { get; set; }
        /// <summary>
        /// This is the fourth and last property carrying the default marker. Password1, Password2
        /// and Password3 below are separate keys without it.
        /// </summary>
        [DefaultConnectionStringProperty(isDefaultProperty: true)]
        [ConnectionProperty("password")]
        public string? Password { get; set; }
        /// <summary>
        /// "password1" is its own key, distinct from "password". Each of these setters writes only
        /// its own backing field, so setting one password property never changes another.
        /// </summary>
        [ConnectionProperty("password1")]
        public string? Password1 { get; set; }
        [ConnectionProperty("password2")]
        public string? Password2 { get; set; }
        [ConnectionProperty("password3")]
        public string? Password3 { get; set; }
        /// <summary>
        /// Held as one plain string. Any separators inside a list of plugin names stay part of the
        /// text, because nothing in this class splits or checks the value.
        /// </summary>
        [ConnectionProperty("authenticationPlugins")]
        public string? AuthenticationPlugins { get; set; }
        [ConnectionProperty("disabledAuthenticationPlugins")]
        public string? DisabledAuthenticationPlugins { get; set; }
        [ConnectionProperty("ociConfigFile")]
        public string? OciConfigFile { get; set; }
        [ConnectionProperty("defaultAuthenticationPlugin")]
        public string? DefaultAuthenticationPlugin { get; set; }
        [ConnectionProperty("ociConfigProfile")]
        public string? OciConfigProfile { get; set; }
        [ConnectionProperty("authenticationFidoCallbackHandler")]
        public string? AuthenticationFidoCallbackHandler { get; set; }
        [ConnectionProperty("ldapServerHostname")]
        public string? LdapServerHostname { get; set; }
        /// <summary>
        /// A free-form string. Whatever structure the attribute list has is kept verbatim, since
        /// the property does no parsing.
        /// </summary>
        [ConnectionProperty("connectionAttributes")]
        public string? ConnectionAttributes { get; set; }
        [ConnectionProperty("connectionLifecycleInterceptors")]
        public string? ConnectionLifecycleInterceptors { get; set; }
        [ConnectionProperty("useConfigs")]
        public string? UseConfigs { get; set; }
        [ConnectionProperty("clientInfoProvider")]
        public string? ClientInfoProvider { get; set; }
        /// <summary>
        /// Like every bool? here, this has three states: null when the key was not set, plus true
        /// and false. Code reading it must handle null separately from false.
        /// </summary>
        [ConnectionProperty("createDatabaseIfNotExist")]
        public bool? CreateDatabaseIfNotExist { get; set; }
        [ConnectionProperty("databaseTerm")]
        public string? DatabaseTerm { get; set; }
        [ConnectionProperty("detectCustomCollations")]
        public bool? DetectCustomCollations { get; set; }
        [ConnectionProperty("disconnectOnExpiredPasswords")]
        public bool? DisconnectOnExpiredPasswords { get; set; }
        [ConnectionProperty("interactiveClient")]
        public bool? InteractiveClient { get; set; }
        [ConnectionProperty("passwordCharacterEncoding")]
        public string? PasswordCharacterEncoding { get; set; }
        [ConnectionProperty("propertiesTransform")]
        public string? PropertiesTransform { get; set; }
        [ConnectionProperty("rollbackOnPooledClose")]
        public bool? RollbackOnPooledClose { get; set; }
        [ConnectionProperty("useAffectedRows")]
        public bool? UseAffectedRows { get; set; }
        [ConnectionProperty("sessionVariables")]
        public string? SessionVariables { get; set; }
        [ConnectionProperty("characterEncoding")]
        public string? CharacterEncoding { get; set; }
        [ConnectionProperty("characterSetResults")]
        public string? CharacterSetResults { get; set; }
        [ConnectionProperty("connectionCollation")]
        public string? ConnectionCollation { get; set; }
        [ConnectionProperty("customCharsetMapping")]
        public string? CustomCharsetMapping { get; set; }
        [ConnectionProperty("trackSessionState")]
        public bool? TrackSessionState { get; set; }
        /// <summary>
        /// This key is separate from "host". SocksProxyHost and SocksProxyPort are stored
        /// independently of Host and Port, and nothing links the two pairs.
        /// </summary>
        [ConnectionProperty("socksProxyHost")]
        public string? SocksProxyHost { get; set; }
        /// <summary>
        /// Nullable int with the same 2147483647 upper limit as Port. Null leaves the proxy port
        /// unset.
        /// </summary>
        [ConnectionProperty("socksProxyPort")]
        public int? SocksProxyPort { get; set; }
        [ConnectionProperty("socketFactory")]
        public string? SocketFactory { get; set; }
        /// <summary>
        /// The number is stored exactly as given, and no unit conversion happens here. A value of 0
        /// and an unset null remain distinguishable.
        /// </summary>
        [ConnectionProperty("connectTimeout")]
        public int? ConnectTimeout { get; set; }
        [ConnectionProperty("socketTimeout")]
        public int? SocketTimeout { get; set; }
        [ConnectionProperty("dnsSrv")]
        public bool? DnsSrv { get; set; }
        [ConnectionProperty("localSocketAddress")]
        public string? LocalSocketAddress { get; set; }
        /// <summary>
        /// Typed int?, so any value above 2147483647 cannot be held, even though the key itself
        /// puts no limit on the text.
        /// </summary>
        [ConnectionProperty("maxAllowedPacket")]
        public int? MaxAllowedPacket { get; set; }
        [ConnectionProperty("socksProxyRemoteDns")]
        public bool? SocksProxyRemoteDns { get; set; }
        [ConnectionProperty("tcpKeepAlive")]
        public bool? TcpKeepAlive { get; set; }
        [ConnectionProperty("tcpNoDelay")]
        public bool? TcpNoDelay { get; set; }
        [ConnectionProperty("tcpRcvBuf")]
        public int? TcpRcvBuf { get; set; }
        [ConnectionProperty("tcpSndBuf")]
        public int? TcpSndBuf { get; set; }
        [ConnectionProperty("tcpTrafficClass")]
        public int? TcpTrafficClass { get; set; }
        [ConnectionProperty("useCompression")]
        public bool? UseCompression { get; set; }
        [ConnectionProperty("useUnbufferedInput")]
        public bool? UseUnbufferedInput { get; set; }
        [ConnectionProperty("paranoid")]
        public bool? Paranoid { get; set; }
        [ConnectionProperty("serverRsaPublicKeyFile")]
        public string? ServerRsaPublicKeyFile { get; set; }
        [ConnectionProperty("allowPublicKeyRetrieval")]
        public bool? AllowPublicKeyRetrieval { get; set; }
        /// <summary>
        /// This is the only option typed as the nested SslModeValues enum rather than string, int
        /// or bool. Null means unset, which differs from Disabled even though Disabled is 0 and is
        /// the enum's default value.
        /// </summary>
        [ConnectionProperty("sslMode")]
        public SslModeValues? SslMode { get; set; }
        [ConnectionProperty("trustCertificateKeyStoreUrl")]
        public string? TrustCertificateKeyStoreUrl { get; set; }
        [ConnectionProperty("trustCertificateKeyStoreType")]
        public string? TrustCertificateKeyStoreType { get; set; }
        /// <summary>
        /// Stored as a plain nullable string, the same way as Password and the other password keys
        /// in this class.
        /// </summary>
        [ConnectionProperty("trustCertificateKeyStorePassword")]
        public string? TrustCertificateKeyStorePassword { get; set; }
        [ConnectionProperty("fallbackToSystemTrustStore")]
        public bool? FallbackToSystemTrustStore { get; set; }
        [ConnectionProperty("clientCertificateKeyStoreUrl")]
        public string? ClientCertificateKeyStoreUrl { get; set; }
        [ConnectionProperty("clientCertificateKeyStoreType")]
        public string? ClientCertificateKeyStoreType { get; set; }
        [ConnectionProperty("clientCertificateKeyStorePassword")]
        public string? ClientCertificateKeyStorePassword { get; set; }
        [ConnectionProperty("fallbackToSystemKeyStore")]
        public bool? FallbackToSystemKeyStore { get; set; }
        [ConnectionProperty("tlsCiphersuites")]
        public string? TlsCiphersuites { get; set; }
        [ConnectionProperty("tlsVersions")]
        public string? TlsVersions { get; set; }
        [ConnectionProperty("allowLoadLocalInfile")]
        public bool? AllowLoadLocalInfile { get; set; }
        [ConnectionProperty("allowLoadLocalInfileInPath")]
        public string? AllowLoadLocalInfileInPath { get; set; }
        [ConnectionProperty("allowMultiQueries")]
        public bool? AllowMultiQueries { get; set; }
        [ConnectionProperty("allowUrlInLocalInfile")]
        public bool? AllowUrlInLocalInfile { get; set; }
        /// <summary>
        /// The key "requireSSL" differs in case from the C# name RequireSsl, as does "useSSL" for
        /// UseSsl below. These bools and SslMode are kept independently, and nothing here
        /// reconciles them when they disagree.
        /// </summary>
        [ConnectionProperty("requireSSL")]
        public bool? RequireSsl { get; set; }
        [ConnectionProperty("useSSL")]
        public bool? UseSsl { get; set; }
        [ConnectionProperty("verifyServerCertificate")]
        public bool? VerifyServerCertificate { get; set; }
        [ConnectionProperty("cacheDefaultTimeZone")]
        public bool? CacheDefaultTimeZone { get; set; }
        [ConnectionProperty("continueBatchOnError")]
        public bool? ContinueBatchOnError { get; set; }
        [ConnectionProperty("dontTrackOpenResources")]
        public bool? DontTrackOpenResources { get; set; }
        [ConnectionProperty("queryInterceptors")]
        public string? QueryInterceptors { get; set; }
        [ConnectionProperty("queryTimeoutKillsConnection")]
        public bool? QueryTimeoutKillsConnection { get; set; }
        [ConnectionProperty("allowNanAndInf")]
        public bool? AllowNanAndInf { get; set; }
        [ConnectionProperty("autoClosePStmtStreams")]
        public bool? AutoClosePStmtStreams { get; set; }
        [ConnectionProperty("compensateOnDuplicateKeyUpdateCounts")]
        public bool? CompensateOnDuplicateKeyUpdateCounts { get; set; }
        [ConnectionProperty("emulateUnsupportedPstmts")]
        public bool? EmulateUnsupportedPstmts { get; set; }
        [ConnectionProperty("generateSimpleParameterMetadata")]
        public bool? GenerateSimpleParameterMetadata { get; set; }
        [ConnectionProperty("processEscapeCodesForPrepStmts")]
        public bool? ProcessEscapeCodesForPrepStmts { get; set; }
        [ConnectionProperty("useServerPrepStmts")]
        public bool? UseServerPrepStmts { get; set; }
        [ConnectionProperty("useStreamLengthsInPrepStmts")]
        public bool? UseStreamLengthsInPrepStmts { get; set; }
        [ConnectionProperty("clobberStreamingResults")]
        public bool? ClobberStreamingResults { get; set; }
        [ConnectionProperty("emptyStringsConvertToZero")]
        public bool? EmptyStringsConvertToZero { get; set; }
        [ConnectionProperty("holdResultsOpenOverStatementClose")]
        public bool? HoldResultsOpenOverStatementClose { get; set; }
        [ConnectionProperty("jdbcCompliantTruncation")]
        public bool? JdbcCompliantTruncation { get; set; }
        /// <summary>
        /// Nullable int. Null and 0 stay distinct values here, and this class gives no meaning to
        /// either one.
        /// </summary>
        [ConnectionProperty("maxRows")]
        public int? MaxRows { get; set; }
        [ConnectionProperty("netTimeoutForStreamingResults")]
        public int? NetTimeoutForStreamingResults { get; set; }
        [ConnectionProperty("padCharsWithSpace")]
        public bool? PadCharsWithSpace { get; set; }
        [ConnectionProperty("populateInsertRowWithDefaultValues")]
        public bool? PopulateInsertRowWithDefaultValues { get; set; }
        [ConnectionProperty("scrollTolerantForwardOnly")]
        public bool? ScrollTolerantForwardOnly { get; set; }
        [ConnectionProperty("strictUpdates")]
        public bool? StrictUpdates { get; set; }
        /// <summary>
        /// The key "tinyInt1isBit" has a lowercase "is", while the C# name is TinyInt1IsBit.
        /// Searching by key must use the attribute string rather than the property name.
        /// </summary>
        [ConnectionProperty("tinyInt1isBit")]
        public bool? TinyInt1IsBit { get; set; }
        [ConnectionProperty("transformedBitIsBoolean")]
        public bool? TransformedBitIsBoolean { get; set; }
        [ConnectionProperty("getProceduresReturnsFunctions")]
        public bool? GetProceduresReturnsFunctions { get; set; }
        [ConnectionProperty("noAccessToProcedureBodies")]
        public bool? NoAccessToProcedureBodies { get; set; }
        [ConnectionProperty("nullDatabaseMeansCurrent")]
        public bool? NullDatabaseMeansCurrent { get; set; }
        [ConnectionProperty("useHostsInPrivileges")]
        public bool? UseHostsInPrivileges { get; set; }
        [ConnectionProperty("useInformationSchema")]
        public bool? UseInformationSchema { get; set; }
        [ConnectionProperty("autoDeserialize")]
        public bool? AutoDeserialize { get; set; }
        [ConnectionProperty("blobSendChunkSize")]
        public int? BlobSendChunkSize { get; set; }
        [ConnectionProperty("blobsAreStrings")]
        public bool? BlobsAreStrings { get; set; }
        [ConnectionProperty("clobCharacterEncoding")]
        public string? ClobCharacterEncoding { get; set; }
        [ConnectionProperty("emulateLocators")]
        public bool? EmulateLocators { get; set; }
        [ConnectionProperty("functionsNeverReturnBlobs")]
        public bool? FunctionsNeverReturnBlobs { get; set; }
        [ConnectionProperty("locatorFetchBufferSize")]
        public int? LocatorFetchBufferSize { get; set; }
        [ConnectionProperty("connectionTimeZone")]
        public string? ConnectionTimeZone { get; set; }
        [ConnectionProperty("forceConnectionTimeZoneToSession")]
        public bool? ForceConnectionTimeZoneToSession { get; set; }
        [ConnectionProperty("noDatetimeStringSync")]
        public bool? NoDatetimeStringSync { get; set; }
        [ConnectionProperty("preserveInstants")]
        public bool? PreserveInstants { get; set; }
        [ConnectionProperty("sendFractionalSeconds")]
        public bool? SendFractionalSeconds { get; set; }
        [ConnectionProperty("sendFractionalSecondsForTime")]
        public bool? SendFractionalSecondsForTime { get; set; }
        [ConnectionProperty("treatUtilDateAsTimestamp")]
        public bool? TreatUtilDateAsTimestamp { get; set; }
        [ConnectionProperty("yearIsDateType")]
        public bool? YearIsDateType { get; set; }
        /// <summary>
        /// Kept as a string, not an enum, so any text can be stored. Unlike SslMode, the type gives
        /// no check on the value.
        /// </summary>
        [ConnectionProperty("zeroDateTimeBehavior")]
        public string? ZeroDateTimeBehavior { get; set; }
        [ConnectionProperty("autoReconnect")]
        public bool? AutoReconnect { get; set; }
        [ConnectionProperty("autoReconnectForPools")]
        public bool? AutoReconnectForPools { get; set; }
        [ConnectionProperty("failOverReadOnly")]
        public bool? FailOverReadOnly { get; set; }
        [ConnectionProperty("maxReconnects")]
        public int? MaxReconnects { get; set; }
        [ConnectionProperty("reconnectAtTxEnd")]
        public bool? ReconnectAtTxEnd { get; set; }
        [ConnectionProperty("retriesAllDown")]
        public int? RetriesAllDown { get; set; }
        [ConnectionProperty("initialTimeout")]
        public int? InitialTimeout { get; set; }
        [ConnectionProperty("queriesBeforeRetrySource")]
        public int? QueriesBeforeRetrySource { get; set; }
        [ConnectionProperty("secondsBeforeRetrySource")]
        public int? SecondsBeforeRetrySource { get; set; }
        [ConnectionProperty("allowReplicaDownConnections")]
        public bool? AllowReplicaDownConnections { get; set; }
        [ConnectionProperty("allowSourceDownConnections")]
        public bool? AllowSourceDownConnections { get; set; }
        /// <summary>
        /// The key "haEnableJMX" keeps "JMX" in capitals, while the C# name is HaEnableJmx.
        /// </summary>
        [ConnectionProperty("haEnableJMX")]
        public bool? HaEnableJmx { get; set; }
        [ConnectionProperty("loadBalanceHostRemovalGracePeriod")]
        public int? LoadBalanceHostRemovalGracePeriod { get; set; }
        [ConnectionProperty("readFromSourceWhenNoReplicas")]
        public bool? ReadFromSourceWhenNoReplicas { get; set; }
        [ConnectionProperty("selfDestructOnPingMaxOperations")]
        public int? SelfDestructOnPingMaxOperations { get; set; }
        [ConnectionProperty("selfDestructOnPingSecondsLifetime")]
        public int? SelfDestructOnPingSecondsLifetime { get; set; }
        [ConnectionProperty("haLoadBalanceStrategy")]
        public string? HaLoadBalanceStrategy { get; set; }
        [ConnectionProperty("loadBalanceAutoCommitStatementRegex")]
        public string? LoadBalanceAutoCommitStatementRegex { get; set; }
        [ConnectionProperty("loadBalanceAutoCommitStatementThreshold")]
        public int? LoadBalanceAutoCommitStatementThreshold { get; set; }
        [ConnectionProperty("loadBalanceBlocklistTimeout")]
        public int? LoadBalanceBlocklistTimeout { get; set; }
        [ConnectionProperty("loadBalanceConnectionGroup")]
        public string? LoadBalanceConnectionGroup { get; set; }
        [ConnectionProperty("loadBalanceExceptionChecker")]
        public string? LoadBalanceExceptionChecker { get; set; }
        [ConnectionProperty("loadBalancePingTimeout")]
        public int? LoadBalancePingTimeout { get; set; }
        /// <summary>
        /// The key spells "SQL" in capitals, and the C# name uses "Sql".
        /// LoadBalanceSqlStateFailover below follows the same pattern.
        /// </summary>
        [ConnectionProperty("loadBalanceSQLExceptionSubclassFailover")]
        public string? LoadBalanceSqlExceptionSubclassFailover { get; set; }
        [ConnectionProperty("loadBalanceSQLStateFailover")]
        public string? LoadBalanceSqlStateFailover { get; set; }
        [ConnectionProperty("loadBalanceValidateConnectionOnSwapServer")]
        public bool? LoadBalanceValidateConnectionOnSwapServer { get; set; }
        [ConnectionProperty("pinGlobalTxToPhysicalConnection")]
        public bool? PinGlobalTxToPhysicalConnection { get; set; }
        [ConnectionProperty("replicationConnectionGroup")]
        public string? ReplicationConnectionGroup { get; set; }
        [ConnectionProperty("resourceId")]
        public string? ResourceId { get; set; }
        [ConnectionProperty("serverAffinityOrder")]
        public string? ServerAffinityOrder { get; set; }
        [ConnectionProperty("callableStmtCacheSize")]
        public int? CallableStmtCacheSize { get; set; }
        [ConnectionProperty("metadataCacheSize")]
        public int? MetadataCacheSize { get; set; }
        [ConnectionProperty("useLocalSessionState")]
        public bool? UseLocalSessionState { get; set; }
        [ConnectionProperty("useLocalTransactionState")]
        public bool? UseLocalTransactionState { get; set; }
        [ConnectionProperty("prepStmtCacheSize")]
        public int? PrepStmtCacheSize { get; set; }
        [ConnectionProperty("prepStmtCacheSqlLimit")]
        public int? PrepStmtCacheSqlLimit { get; set; }
        [ConnectionProperty("queryInfoCacheFactory")]
        public string? QueryInfoCacheFactory { get; set; }
        [ConnectionProperty("serverConfigCacheFactory")]
        public string? ServerConfigCacheFactory { get; set; }
        [ConnectionProperty("alwaysSendSetIsolation")]
        public bool? AlwaysSendSetIsolation { get; set; }
        [ConnectionProperty("maintainTimeStats")]
        public bool? MaintainTimeStats { get; set; }
        [ConnectionProperty("useCursorFetch")]
        public bool? UseCursorFetch { get; set; }
        [ConnectionProperty("cacheCallableStmts")]
        public bool? CacheCallableStmts { get; set; }
        [ConnectionProperty("cachePrepStmts")]
        public bool? CachePrepStmts { get; set; }
        [ConnectionProperty("cacheResultSetMetadata")]
        public bool? CacheResultSetMetadata { get; set; }
        [ConnectionProperty("cacheServerConfiguration")]
        public bool? CacheServerConfiguration { get; set; }
        [ConnectionProperty("defaultFetchSize")]
        public int? DefaultFetchSize { get; set; }
        /// <summary>
        /// The key ends in "InSQL" while the property ends in "InSql". Only the attribute string
        /// carries the exact key.
        /// </summary>
        [ConnectionProperty("dontCheckOnDuplicateKeyUpdateInSQL")]
        public bool? DontCheckOnDuplicateKeyUpdateInSql { get; set; }
        [ConnectionProperty("elideSetAutoCommits")]
        public bool? ElideSetAutoCommits { get; set; }
        [ConnectionProperty("enableEscapeProcessing")]
        public bool? EnableEscapeProcessing { get; set; }
        [ConnectionProperty("enableQueryTimeouts")]
        public bool? EnableQueryTimeouts { get; set; }
        [ConnectionProperty("largeRowSizeThreshold")]
        public int? LargeRowSizeThreshold { get; set; }
        [ConnectionProperty("readOnlyPropagatesToServer")]
        public bool? ReadOnlyPropagatesToServer { get; set; }
        [ConnectionProperty("rewriteBatchedStatements")]
        public bool? RewriteBatchedStatements { get; set; }
        [ConnectionProperty("useReadAheadInput")]
        public bool? UseReadAheadInput { get; set; }
        [ConnectionProperty("logger")]
        public string? Logger { get; set; }
        [ConnectionProperty("profilerEventHandler")]
        public string? ProfilerEventHandler { get; set; }
        [ConnectionProperty("useNanosForElapsedTime")]
        public bool? UseNanosForElapsedTime { get; set; }
        [ConnectionProperty("maxQuerySizeToLog")]
        public int? MaxQuerySizeToLog { get; set; }
        [ConnectionProperty("maxByteArrayAsHex")]
        public int? MaxByteArrayAsHex { get; set; }
        /// <summary>
        /// The key "profileSQL" differs in case from ProfileSql. Matching keys by property name
        /// would miss it if the comparison were case-sensitive.
        /// </summary>
        [ConnectionProperty("profileSQL")]
        public bool? ProfileSql { get; set; }
        [ConnectionProperty("logSlowQueries")]
        public bool? LogSlowQueries { get; set; }
        /// <summary>
        /// SlowQueryThresholdMillis and SlowQueryThresholdNanos are separate keys, each an int?
        /// capped at 2147483647. Nothing here converts between them or checks that both are
        /// consistent.
        /// </summary>
        [ConnectionProperty("slowQueryThresholdMillis")]
        public int? SlowQueryThresholdMillis { get; set; }
        [ConnectionProperty("slowQueryThresholdNanos")]
        public int? SlowQueryThresholdNanos { get; set; }
        [ConnectionProperty("autoSlowLog")]
        public bool? AutoSlowLog { get; set; }
        [ConnectionProperty("explainSlowQueries")]
        public bool? ExplainSlowQueries { get; set; }
        [ConnectionProperty("gatherPerfMetrics")]
        public bool? GatherPerfMetrics { get; set; }
        [ConnectionProperty("reportMetricsIntervalMillis")]
        public int? ReportMetricsIntervalMillis { get; set; }
        [ConnectionProperty("logXaCommands")]
        public bool? LogXaCommands { get; set; }
        [ConnectionProperty("traceProtocol")]
        public bool? TraceProtocol { get; set; }
        [ConnectionProperty("enablePacketDebug")]
        public bool? EnablePacketDebug { get; set; }
        /// <summary>
        /// Nullable int, and no bound is enforced beyond the int range. A negative number would be
        /// stored as given.
        /// </summary>
        [ConnectionProperty("packetDebugBufferSize")]
        public int? PacketDebugBufferSize { get; set; }
        [ConnectionProperty("useUsageAdvisor")]
        public bool? UseUsageAdvisor { get; set; }
        [ConnectionProperty("resultSetSizeThreshold")]
        public int? ResultSetSizeThreshold { get; set; }
        [ConnectionProperty("autoGenerateTestcaseScript")]
        public bool? AutoGenerateTestcaseScript { get; set; }
        [ConnectionProperty("dumpQueriesOnException")]
        public bool? DumpQueriesOnException { get; set; }
        [ConnectionProperty("exceptionInterceptors")]
        public string? ExceptionInterceptors { get; set; }
        [ConnectionProperty("ignoreNonTxTables")]
        public bool? IgnoreNonTxTables { get; set; }
        [ConnectionProperty("includeInnodbStatusInDeadlockExceptions")]
        public bool? IncludeInnodbStatusInDeadlockExceptions { get; set; }
        [ConnectionProperty("includeThreadDumpInDeadlockExceptions")]
        public bool? IncludeThreadDumpInDeadlockExceptions { get; set; }
        [ConnectionProperty("includeThreadNamesAsStatementComment")]
        public bool? IncludeThreadNamesAsStatementComment { get; set; }
        [ConnectionProperty("useOnlyServerErrorMessages")]
        public bool? UseOnlyServerErrorMessages { get; set; }
        [ConnectionProperty("overrideSupportsIntegrityEnhancementFacility")]
        public bool? OverrideSupportsIntegrityEnhancementFacility { get; set; }
        [ConnectionProperty("ultraDevHack")]
        public bool? UltraDevHack { get; set; }
        [ConnectionProperty("useColumnNamesInFindColumn")]
        public bool? UseColumnNamesInFindColumn { get; set; }
        [ConnectionProperty("pedantic")]
        public bool? Pedantic { get; set; }
        [ConnectionProperty("useOldAliasMetadataBehavior")]
        public bool? UseOldAliasMetadataBehavior { get; set; }
        /// <summary>
        /// From here on, every key starts with "xdevapi." and many contain hyphens. Neither a dot
        /// nor a hyphen is legal in a C# identifier, so the attribute string is the only place the
        /// real key appears.
        /// </summary>
        [ConnectionProperty("xdevapi.auth")]
        public string? XdevapiAuth { get; set; }
        [ConnectionProperty("xdevapi.compression")]
        public string? XdevapiCompression { get; set; }
        /// <summary>
        /// The key "xdevapi.compression-algorithms" maps to XdevapiCompressionAlgorithms. The
        /// hyphen is dropped and the next letter is capitalised in the C# name.
        /// </summary>
        [ConnectionProperty("xdevapi.compression-algorithms")]
        public string? XdevapiCompressionAlgorithms { get; set; }
        [ConnectionProperty("xdevapi.compression-extensions")]
        public string? XdevapiCompressionExtensions { get; set; }
        /// <summary>
        /// This is a separate key from "connectTimeout". XdevapiConnectTimeout and ConnectTimeout
        /// are stored independently, and setting one leaves the other null.
        /// </summary>
        [ConnectionProperty("xdevapi.connect-timeout")]
        public int? XdevapiConnectTimeout { get; set; }
        [ConnectionProperty("xdevapi.connection-attributes")]
        public string? XdevapiConnectionAttributes { get; set; }
        /// <summary>
        /// XdevapiDnsSrv is distinct from DnsSrv. Both are three-state bools with no link between
        /// them.
        /// </summary>
        [ConnectionProperty("xdevapi.dns-srv")]
        public bool? XdevapiDnsSrv { get; set; }
        [ConnectionProperty("xdevapi.fallback-to-system-keystore")]
        public bool? XdevapiFallbackToSystemKeystore { get; set; }
        [ConnectionProperty("xdevapi.fallback-to-system-truststore")]
        public bool? XdevapiFallbackToSystemTruststore { get; set; }
        [ConnectionProperty("xdevapi.ssl-keystore")]
        public string? XdevapiSslKeystore { get; set; }
        /// <summary>
        /// Stored as a plain string, like the other keystore and truststore password properties.
        /// </summary>
        [ConnectionProperty("xdevapi.ssl-keystore-password")]
        public string? XdevapiSslKeystorePassword { get; set; }
        [ConnectionProperty("xdevapi.ssl-keystore-type")]
        public string? XdevapiSslKeystoreType { get; set; }
        /// <summary>
        /// Unlike SslMode, this is a string, so it is not limited to the SslModeValues names. Any
        /// text is kept unchecked.
        /// </summary>
        [ConnectionProperty("xdevapi.ssl-mode")]
        public string? XdevapiSslMode { get; set; }
        [ConnectionProperty("xdevapi.ssl-truststore")]
        public string? XdevapiSslTruststore { get; set; }
        [ConnectionProperty("xdevapi.ssl-truststore-password")]
        public string? XdevapiSslTruststorePassword { get; set; }
        [ConnectionProperty("xdevapi.ssl-truststore-type")]
        public string? XdevapiSslTruststoreType { get; set; }
        [ConnectionProperty("xdevapi.tls-ciphersuites")]
        public string? XdevapiTlsCiphersuites { get; set; }
        /// <summary>
        /// The key "xdevapi.tls-version" is singular, while "tlsVersions" above is plural. The two
        /// are separate properties.
        /// </summary>
        [ConnectionProperty("xdevapi.tls-version")]
        public string? XdevapiTlsVersion { get; set; }

        /// <summary>
        /// The enum is nested, so outside code names it JdbcMySql.SslModeValues. Its members have
        /// explicit values from 0 to 4. A cast such as (SslModeValues)7 still compiles and produces
        /// an unnamed value, because C# does not restrict an enum to its declared members.
        /// </summary>
        public enum SslModeValues
        {
            /// <summary>
            /// Zero makes Disabled the value of default(SslModeValues). Because SslMode is
            /// nullable, though, an unset property stays null rather than becoming Disabled.
            /// </summary>
            Disabled = 0,
            Preferred = 1,
            Required = 2,
            VerifyCa = 3,
            /// <summary>
            /// Four is the highest declared value. Renumbering any member changes which integer
            /// each name maps to, so any code that stores or compares the numeric values would see
            /// different results.
            /// </summary>
            VerifyFull = 4
        }
    }
}
