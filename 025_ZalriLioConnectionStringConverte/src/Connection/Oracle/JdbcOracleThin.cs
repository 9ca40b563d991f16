/*
 * Describes the settings of an Oracle JDBC thin connection as nullable properties, each tagged
 * through ConnectionStringParameter with the exact key text it pairs with, plus an enum for the
 * network protocol. Type reports a fixed ConnectionType value for IConnection. The keys come in
 * three styles: camelCase names such as portNumber, dotted names such as oracle.net.tns_admin or
 * javax.net.ssl.keyStore, and underscore names such as ldap_ssl_keystore. Property names follow
 * none of these, so the attribute text alone decides the key. A null property holds no value; for
 * bool? and int?, null differs from false and zero.
 */
using System.Text.Json.Serialization;
using ZalriLio.ConnectionStringConverter.TestApi;

namespace ZalriLio.ConnectionStringConverter.Connection.Oracle;

public sealed class JdbcOracleThin : IConnection
{
    /// <summary>
    /// Has no setter and returns ConnectionType.JdbcOracleThin for every instance, so the kind is
    /// tied to the class and not to its data.
    /// </summary>
    public ConnectionType Type => ConnectionType.JdbcOracleThin;

    /// <summary>
    /// The first seven properties cover server, protocol, password, port, service and user.
    /// ServiceName and ServiceId are independent, and nothing in the class requires either or
    /// forbids both.
    /// </summary>
    [ConnectionStringParameter("serverName")]
    public string? ServerName { get; set; }

    /// <summary>
    /// Typed as the nested enum, so only Tcp, Tcps, Ldap or Ldaps can be held. Null is a separate
    /// state from Tcp, the member numbered 0, so an unset protocol and Tcp can be told apart.
    /// </summary>
    [ConnectionStringParameter("networkProtocol")]
    public NetworkProtocolValues? NetworkProtocol { get; set; }

    [ConnectionStringParameter("password")]
    public string? Password { get; set; }

    /// <summary>
    /// Numeric settings are int?, which accepts any 32-bit value, including zero and negatives.
    /// This class makes no range check.
    /// </summary>
    [ConnectionStringParameter("portNumber")]
    public int? PortNumber { get; set; }

    [ConnectionStringParameter("serviceName")]
    public string? ServiceName { get; set; }

    [ConnectionStringParameter("serviceId")]
    public string? ServiceId { get; set; }

    [ConnectionStringParameter("user")]
    public string? User { get; set; }

    [ConnectionStringParameter("accessToken")]
    public string? AccessToken { get; set; }

    [ConnectionStringParameter("accumulateBatchResult")]
    public bool? AccumulateBatchResult { get; set; }

    [ConnectionStringParameter("allowedLogonVersion")]
    public string? AllowedLogonVersion { get; set; }

    [ConnectionStringParameter("autoCommitSpecCompliant")]
    public bool? AutoCommitSpecCompliant { get; set; }

    /// <summary>
    /// autoCommit and autoCommitSpecCompliant are separate keys with separate bool? properties;
    /// setting one does not affect the other.
    /// </summary>
    [ConnectionStringParameter("autoCommit")]
    public bool? AutoCommit { get; set; }

    [ConnectionStringParameter("backwardCompatibleUpdateableResultSet")]
    public bool? BackwardCompatibleUpdateableResultSet { get; set; }

    [ConnectionStringParameter("commitOption")]
    public string? CommitOption { get; set; }

    [ConnectionStringParameter("configFile")]
    public string? ConfigFile { get; set; }

    [ConnectionStringParameter("continueBatchOnError")]
    public bool? ContinueBatchOnError { get; set; }

    [ConnectionStringParameter("convertNcharLiterals")]
    public bool? ConvertNCharLiterals { get; set; }

    [ConnectionStringParameter("createDescriptorUseCurrentSchemaForSchemaName")]
    public bool? CreateDescriptorUseCurrentSchemaForSchemaName { get; set; }

    [ConnectionStringParameter("defaultConnectionValidation")]
    public string? DefaultConnectionValidation { get; set; }

    /// <summary>
    /// defaultExecuteBatch is held as a string rather than a number, so its text is kept as given
    /// with no parsing here.
    /// </summary>
    [ConnectionStringParameter("defaultExecuteBatch")]
    public string? DefaultExecuteBatch { get; set; }

    [ConnectionStringParameter("defaultLobPrefetchSize")]
    public int? DefaultLobPrefetchSize { get; set; }

    [ConnectionStringParameter("defaultRowPrefetch")]
    public int? DefaultRowPrefetch { get; set; }

    [ConnectionStringParameter("defaultNChar")]
    public bool? DefaultNChar { get; set; }

    [ConnectionStringParameter("disableDefineColumnType")]
    public bool? DisableDefineColumnType { get; set; }

    [ConnectionStringParameter("dmsParentName")]
    public string? DmsParentName { get; set; }

    [ConnectionStringParameter("dmsParentType")]
    public string? DmsParentType { get; set; }

    [ConnectionStringParameter("dmsStatementCachingMetrics")]
    public bool? DmsStatementCachingMetrics { get; set; }

    [ConnectionStringParameter("dmsStatementMetrics")]
    public bool? DmsStatementMetrics { get; set; }

    [ConnectionStringParameter("downHostsTimeout")]
    public int? DownHostsTimeout { get; set; }

    [ConnectionStringParameter("drcpMultiplexingInRequestApis")]
    public bool? DrcpMultiplexingInRequestApis { get; set; }

    [ConnectionStringParameter("drcpPlsqlCallback")]
    public string? DrcpPlsqlCallback { get; set; }

    [ConnectionStringParameter("drcpTagName")]
    public string? DrcpTagName { get; set; }

    [ConnectionStringParameter("driverNameAttribute")]
    public string? DriverNameAttribute { get; set; }

    [ConnectionStringParameter("editionName")]
    public string? EditionName { get; set; }

    /// <summary>
    /// Case differs between key and property: the key is enableACSupport, the property
    /// EnableAcSupport. The same holds for enableTGSupport, and for convertNcharLiterals, whose
    /// property spells NChar.
    /// </summary>
    [ConnectionStringParameter("enableACSupport")]
    public bool? EnableAcSupport { get; set; }

    [ConnectionStringParameter("enableDataInLocator")]
    public bool? EnableDataInLocator { get; set; }

    [ConnectionStringParameter("enableImplicitRequests")]
    public bool? EnableImplicitRequests { get; set; }

    [ConnectionStringParameter("enableQueryResultCache")]
    public bool? EnableQueryResultCache { get; set; }

    [ConnectionStringParameter("enableReadDataInLocator")]
    public bool? EnableReadDataInLocator { get; set; }

    [ConnectionStringParameter("enableResultSetCache")]
    public bool? EnableResultSetCache { get; set; }

    [ConnectionStringParameter("enableTempLobRefCount")]
    public bool? EnableTempLobRefCount { get; set; }

    [ConnectionStringParameter("enableTGSupport")]
    public bool? EnableTgSupport { get; set; }

    [ConnectionStringParameter("fanEnabled")]
    public bool? FanEnabled { get; set; }

    [ConnectionStringParameter("fixedString")]
    public bool? FixedString { get; set; }

    [ConnectionStringParameter("implicitStatementCacheSize")]
    public int? ImplicitStatementCacheSize { get; set; }

    [ConnectionStringParameter("inBandNotification")]
    public bool? InBandNotification { get; set; }

    [ConnectionStringParameter("includeSynonyms")]
    public bool? IncludeSynonyms { get; set; }

    /// <summary>
    /// internal_logon is the one underscore key in this camelCase block, and it is a free string
    /// rather than an enum of modes.
    /// </summary>
    [ConnectionStringParameter("internal_logon")]
    public string? InternalLogon { get; set; }

    [ConnectionStringParameter("j2EE13Compliant")]
    public bool? J2Ee13Compliant { get; set; }

    [ConnectionStringParameter("jdbcStandardBehavior")]
    public bool? JdbcStandardBehavior { get; set; }

    [ConnectionStringParameter("lobStreamPosStandardCompliant")]
    public bool? LobStreamPosStandardCompliant { get; set; }

    [ConnectionStringParameter("loginTimeout")]
    public int? LoginTimeout { get; set; }

    [ConnectionStringParameter("mapDateToTimestamp")]
    public bool? MapDateToTimestamp { get; set; }

    [ConnectionStringParameter("maxCachedBufferSize")]
    public int? MaxCachedBufferSize { get; set; }

    [ConnectionStringParameter("netKeepalive")]
    public bool? NetKeepalive { get; set; }

    [ConnectionStringParameter("networkCompression")]
    public string? NetworkCompression { get; set; }

    [ConnectionStringParameter("networkCompressionLevels")]
    public string? NetworkCompressionLevels { get; set; }

    [ConnectionStringParameter("networkCompressionThreshold")]
    public int? NetworkCompressionThreshold { get; set; }

    /// <summary>
    /// newPassword is its own key, separate from password above; both are plain strings.
    /// </summary>
    [ConnectionStringParameter("newPassword")]
    public string? NewPassword { get; set; }

    [ConnectionStringParameter("onsProtocol")]
    public string? OnsProtocol { get; set; }

    [ConnectionStringParameter("onsWalletFile")]
    public string? OnsWalletFile { get; set; }

    [ConnectionStringParameter("onsWalletPassword")]
    public string? OnsWalletPassword { get; set; }

    [ConnectionStringParameter("passwordAuthentication")]
    public string? PasswordAuthentication { get; set; }

    [ConnectionStringParameter("prelimAuth")]
    public bool? PrelimAuth { get; set; }

    [ConnectionStringParameter("processEscapes")]
    public bool? ProcessEscapes { get; set; }

    [ConnectionStringParameter("proxyClientName")]
    public string? ProxyClientName { get; set; }

    [ConnectionStringParameter("readOnlyInstanceAllowed")]
    public bool? ReadOnlyInstanceAllowed { get; set; }

    [ConnectionStringParameter("reportRemarks")]
    public string? ReportRemarks { get; set; }

    [ConnectionStringParameter("requestSizeLimit")]
    public int? RequestSizeLimit { get; set; }

    [ConnectionStringParameter("resourceManagerId")]
    public string? ResourceManagerId { get; set; }

    [ConnectionStringParameter("restrictGetTables")]
    public bool? RestrictGetTables { get; set; }

    /// <summary>
    /// Key and property name disagree here: the key includes Long (retainV9LongBindBehavior), the
    /// property is RetainV9BindBehavior. Renaming the property would not change the key.
    /// </summary>
    [ConnectionStringParameter("retainV9LongBindBehavior")]
    public bool? RetainV9BindBehavior { get; set; }

    [ConnectionStringParameter("setFloatAndDoubleUseBinary")]
    public bool? SetFloatAndDoubleUseBinary { get; set; }

    /// <summary>
    /// From here the keys switch to dotted names. The SOCKS5 host and port and socks_remote_dns are
    /// separate properties, with the port as int? and remote DNS as a string.
    /// </summary>
    [ConnectionStringParameter("oracle.net.socks5_proxy_host")]
    public string? SocksProxyHost { get; set; }

    [ConnectionStringParameter("oracle.net.socks5_proxy_port")]
    public int? SocksProxyPort { get; set; }

    [ConnectionStringParameter("oracle.net.socks_remote_dns")]
    public string? SocksRemoteDns { get; set; }

    [ConnectionStringParameter("sqlErrorTranslationFile")]
    public string? SqlErrorTranslationFile { get; set; }

    [ConnectionStringParameter("sqlTranslationProfile")]
    public string? SqlTranslationProfile { get; set; }

    [ConnectionStringParameter("sslContextProtocol")]
    public string? SslContextProtocol { get; set; }

    [ConnectionStringParameter("strictAsciiConversion")]
    public bool? StrictAsciiConversion { get; set; }

    /// <summary>
    /// tcpKeepCount and tcpKeepInterval are int? counts and intervals, while netKeepalive above is
    /// a bool? switch; the three are set independently.
    /// </summary>
    [ConnectionStringParameter("tcpKeepCount")]
    public int? TcpKeepCount { get; set; }

    [ConnectionStringParameter("tcpKeepInterval")]
    public int? TcpKeepInterval { get; set; }

    /// <summary>
    /// The https., javax.net.ssl. and oracle.jdbc. prefixes are part of the stored key text,
    /// whereas the Thin prefix on property names appears in no key.
    /// </summary>
    [ConnectionStringParameter("oracle.jdbc.thinForceDNSLoadBalancing")]
    public bool? ThinForceDnsLoadBalancing { get; set; }

    [ConnectionStringParameter("https.proxyHost")]
    public string? ThinHttpsProxyHost { get; set; }

    [ConnectionStringParameter("https.proxyPort")]
    public int? ThinHttpsProxyPort { get; set; }

    /// <summary>
    /// Keystore and truststore each come as a triple of location, password and type, all strings.
    /// The LDAP block below repeats the same triples with ldap_ssl_ keys.
    /// </summary>
    [ConnectionStringParameter("javax.net.ssl.keyStore")]
    public string? ThinJavaxNetSslKeystore { get; set; }

    [ConnectionStringParameter("javax.net.ssl.keyStorePassword")]
    public string? ThinJavaxNetSslKeystorePassword { get; set; }

    [ConnectionStringParameter("javax.net.ssl.keyStoreType")]
    public string? ThinJavaxNetSslKeystoreType { get; set; }

    [ConnectionStringParameter("javax.net.ssl.trustStore")]
    public string? ThinJavaxNetSslTrustStore { get; set; }

    [ConnectionStringParameter("javax.net.ssl.trustStorePassword")]
    public string? ThinJavaxNetSslTrustStorePassword { get; set; }

    [ConnectionStringParameter("javax.net.ssl.trustStoreType")]
    public string? ThinJavaxNetSslTrustStoreType { get; set; }

    /// <summary>
    /// The LDAP keys use underscores and no oracle.net. prefix. The two timeouts are int?, and
    /// every other LDAP property is a string.
    /// </summary>
    [ConnectionStringParameter("jndi_ldap_connect_timeout")]
    public int? ThinJndiLdapConnectTimeout { get; set; }

    [ConnectionStringParameter("ldap_read_timeout")]
    public int? ThinLdapReadTimeout { get; set; }

    [ConnectionStringParameter("ldap_security_authentication")]
    public string? ThinLdapSecurityAuthentication { get; set; }

    [ConnectionStringParameter("ldap_security_credentials")]
    public string? ThinLdapSecurityCredentials { get; set; }

    [ConnectionStringParameter("ldap_security_principal")]
    public string? ThinLdapSecurityPrincipal { get; set; }

    [ConnectionStringParameter("ldap_ssl_cipher_suites")]
    public string? ThinLdapSslCipherSuites { get; set; }

    [ConnectionStringParameter("ldap_ssl_context_protocol")]
    public string? ThinLdapSslContextProtocol { get; set; }

    [ConnectionStringParameter("ldap_ssl_keymanagerfactory_algorithm")]
    public string? ThinLdapSslKeyManagerFactoryAlgorithm { get; set; }

    [ConnectionStringParameter("ldap_ssl_keystore")]
    public string? ThinLdapSslKeyStore { get; set; }

    [ConnectionStringParameter("ldap_ssl_keystore_password")]
    public string? ThinLdapSslKeyStorePassword { get; set; }

    [ConnectionStringParameter("ldap_ssl_keystore_type")]
    public string? ThinLdapSslKeyStoreType { get; set; }

    [ConnectionStringParameter("ldap_ssl_truststore")]
    public string? ThinLdapSslTrustStore { get; set; }

    [ConnectionStringParameter("ldap_ssl_truststore_password")]
    public string? ThinLdapSslTrustStorePassword { get; set; }

    [ConnectionStringParameter("ldap_ssl_truststore_type")]
    public string? ThinLdapSslTrustStoreType { get; set; }

    [ConnectionStringParameter("ldap_ssl_versions")]
    public string? ThinLdapSslVersions { get; set; }

    [ConnectionStringParameter("ldap_ssl_wallet_location")]
    public string? ThinLdapSslWalletLocation { get; set; }

    [ConnectionStringParameter("ldap_ssl_wallet_password_location")]
    public string? ThinLdapSslWalletPasswordLocation { get; set; }

    /// <summary>
    /// The Kerberos keys use the authentication_krb5_ prefix. ccname and mutual are strings, so a
    /// value such as true is kept as text, not parsed as a bool.
    /// </summary>
    [ConnectionStringParameter("oracle.net.authentication_krb5_jaas_loginmodule")]
    public string? ThinNetAuthenticationKrbJaasLoginModule { get; set; }

    [ConnectionStringParameter("oracle.net.authentication_krb5_realm")]
    public string? ThinNetAuthenticationKrbRealm { get; set; }

    [ConnectionStringParameter("oracle.net.authentication_krb5_ccname")]
    public string? ThinNetAuthenticationKrb5CcName { get; set; }

    [ConnectionStringParameter("oracle.net.authentication_krb5_mutual")]
    public string? ThinNetAuthenticationKrb5Mutual { get; set; }

    [ConnectionStringParameter("oracle.net.authentication_services")]
    public string? ThinNetAuthenticationServices { get; set; }

    [ConnectionStringParameter("oracle.net.checksum_level")]
    public string? ThinNetChecksumLevel { get; set; }

    [ConnectionStringParameter("oracle.net.checksum_types")]
    public string? ThinNetChecksumTypes { get; set; }

    [ConnectionStringParameter("oracle.net.connectTimeout")]
    public int? ThinNetConnectTimeout { get; set; }

    [ConnectionStringParameter("oracle.net.connection_id_prefix")]
    public string? ThinNetConnectionIdPrefix { get; set; }

    /// <summary>
    /// The property name spells out what the key shortens: the key is oracle.net.disableOob. The
    /// next entry pairs oracle.security.fips, outside the oracle.net. prefix, with
    /// ThinNetSetFipsMode.
    /// </summary>
    [ConnectionStringParameter("oracle.net.disableOob")]
    public bool? ThinNetDisableOutOfBandBreak { get; set; }

    [ConnectionStringParameter("oracle.net.encryption_level")]
    public string? ThinNetEncryptionLevel { get; set; }

    [ConnectionStringParameter("oracle.security.fips")]
    public bool? ThinNetSetFipsMode { get; set; }

    [ConnectionStringParameter("oracle.net.useZeroCopyIO")]
    public bool? ThinNetUseZeroCopyIo { get; set; }

    /// <summary>
    /// The bare key timeout pairs with ThinOutboundConnectTimeout. It is separate from
    /// loginTimeout, oracle.net.connectTimeout and oracle.jdbc.ReadTimeout, each of which has its
    /// own int? property.
    /// </summary>
    [ConnectionStringParameter("timeout")]
    public int? ThinOutboundConnectTimeout { get; set; }

    [ConnectionStringParameter("oracle.jdbc.ReadTimeout")]
    public int? ThinReadTimeout { get; set; }

    [ConnectionStringParameter("oracle.net.ssl_cert_alias")]
    public string? ThinSslCertificateAlias { get; set; }

    [ConnectionStringParameter("oracle.net.ssl_cipher_suites")]
    public string? ThinSslCipherSuites { get; set; }

    [ConnectionStringParameter("oracle.net.ssl_keymanagerfactory.algorithm")]
    public string? ThinSslKeyManagerFactoryAlgorithm { get; set; }

    [ConnectionStringParameter("oracle.net.ssl_server_cert_dn")]
    public string? ThinSslServerCertDn { get; set; }

    /// <summary>
    /// ssl_server_dn_match is held as a string rather than a bool, so its text is kept as given.
    /// ssl_server_cert_dn above is a separate string key.
    /// </summary>
    [ConnectionStringParameter("oracle.net.ssl_server_dn_match")]
    public string? ThinSslServerCertDnMatch { get; set; }

    [ConnectionStringParameter("oracle.net.ssl_trustmanagerfactory.algorithm")]
    public string? ThinSslTrustManagerFactoryAlgorithm { get; set; }

    [ConnectionStringParameter("oracle.net.ssl_version")]
    public string? ThinSslVersion { get; set; }

    [ConnectionStringParameter("oracle.net.tcp_no_delay")]
    public bool? ThinTcpNoDelay { get; set; }

    [ConnectionStringParameter("oracle.net.useJCEApi")]
    public bool? ThinUseJceApi { get; set; }

    /// <summary>
    /// In a regular C# string literal a doubled backslash yields one backslash, so this key text is
    /// v, a backslash, then $session.ename. The six v$session keys below follow the same pattern.
    /// </summary>
    [ConnectionStringParameter("v\\$session.ename")]
    public string? ThinVSessionEName { get; set; }

    [ConnectionStringParameter("v\\$session.iname")]
    public string? ThinVSessionIName { get; set; }

    [ConnectionStringParameter("v\\$session.machine")]
    public string? ThinVSessionMachine { get; set; }

    [ConnectionStringParameter("v\\$session.osuser")]
    public string? ThinVSessionOsUser { get; set; }

    [ConnectionStringParameter("v\\$session.process")]
    public string? ThinVSessionProcess { get; set; }

    [ConnectionStringParameter("v\\$session.program")]
    public string? ThinVSessionProgram { get; set; }

    [ConnectionStringParameter("v\\$session.terminal")]
    public string? ThinVSessionTerminal { get; set; }

    /// <summary>
    /// This key keeps the oracle.jdbc. prefix, while timezoneAsRegion just below is a bare
    /// camelCase key; the two are independent bool? settings.
    /// </summary>
    [ConnectionStringParameter("oracle.jdbc.timestampTzInGmt")]
    public bool? TimestampTzInGmt { get; set; }

    [ConnectionStringParameter("timezoneAsRegion")]
    public bool? TimeZoneAsRegion { get; set; }

    [ConnectionStringParameter("oracle.net.tns_admin")]
    public string? TnsAdmin { get; set; }

    [ConnectionStringParameter("tnsEntryName")]
    public string? TnsEntryName { get; set; }

    /// <summary>
    /// Token authentication and token location are both strings, and the class does not check them
    /// against each other.
    /// </summary>
    [ConnectionStringParameter("oracle.net.tokenAuthentication")]
    public string? TokenAuthentication { get; set; }

    [ConnectionStringParameter("oracle.net.tokenLocation")]
    public string? TokenLocation { get; set; }

    [ConnectionStringParameter("use1900AsYearForTime")]
    public bool? Use1900AsYearForTime { get; set; }

    [ConnectionStringParameter("useDRCPMultipleTag")]
    public bool? UseDrcpMultipleTag { get; set; }

    /// <summary>
    /// Key and property differ: openCursorInFetch pairs with UseFetchSizeWithLongColumn, and
    /// shardingMode below pairs with UseShardingDriverConnection as a bool?.
    /// </summary>
    [ConnectionStringParameter("openCursorInFetch")]
    public bool? UseFetchSizeWithLongColumn { get; set; }

    [ConnectionStringParameter("shardingMode")]
    public bool? UseShardingDriverConnection { get; set; }

    [ConnectionStringParameter("useThreadLocalBufferCache")]
    public bool? UseThreadLocalBufferCache { get; set; }

    /// <summary>
    /// Wallet location and password use oracle.net. keys. WalletPassword, like every password
    /// property in the class, is a plain string.
    /// </summary>
    [ConnectionStringParameter("oracle.net.wallet_location")]
    public string? WalletLocation { get; set; }

    [ConnectionStringParameter("oracle.net.wallet_password")]
    public string? WalletPassword { get; set; }

    /// <summary>
    /// JsonStringEnumConverter makes System.Text.Json use member names, so Ldaps is written as
    /// Ldaps rather than its number 3 (Tcp 0, Tcps 1, Ldap 2, Ldaps 3).
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum NetworkProtocolValues
    {
        /// <summary>
        /// Tcp and Tcps carry no ConnectionStringValue attribute; only the two LDAP members do.
        /// </summary>
        Tcp,
        Tcps,

        /// <summary>
        /// This member's attribute gets two texts, ldap and ldap followed by a colon. Ldaps below
        /// follows the same pattern with ldaps and ldaps:.
        /// </summary>
        [ConnectionStringValue("ldap", "ldap:")]
        Ldap,

        [ConnectionStringValue("ldaps", "ldaps:")]
        Ldaps
    }
}
