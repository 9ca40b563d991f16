
namespace ZalriLio.ConnectionStringConverter.Connection.MySQL
{
    /// <summary>
    /// Being a record, two instances are equal only when every option value matches, and a with
    /// expression copies all of them. The setters stay public, so an instance used as a hash key
    /// must not be changed afterwards, since its hash code follows the option values. Every option
    /// is nullable: null means the option was not given, which keeps it apart from one set to
    /// false, zero or an empty string.
    /// </summary>
    public record JdbcMariaConnectorJ : IConnection
    {
        /// <summary>
        /// This value is computed on each read and has no backing field, so it takes no part in
        /// equality and a with expression cannot change it. It always reports the same connection
        /// type, whatever the options hold.
        /// </summary>
        public ConnectionType Type => ConnectionType.JdbcMariaConnectorJ;

        // JDBC User Guide and Reference
        // https://mariadb.com/docs/connect/programming-languages/java/options/

        // Main URI Information
        // https://mariadb.com/docs/connect/programming-languages/java/options/main-uri-information/

        public string? Subprotocol { get; set; }

        public string? FailoverOrLoadBalancing { get; set; }

        // Defined as "host[:port]" in JDBC documentation.
        public string? Host { get; set; }

        // Generally "[:port]" is part of "host" definition above.
        public int? Port { get; set; }

        public string? User { get; set; }

        // Defined as "password" in JDBC documentation.
        public string? Password { get; set; }

        // In JDBC documentation, defined as "database[?<connection attributes>]"
        public string? Database { get; set; }

        // Used internally by the serializer to indicate whether or not this is primary
        // or secondary connection for failover/loadbalancing. Not in JDBC spec.
        public bool? IsPrimary { get; set; }

        // https://mariadb.com/docs/connect/programming-languages/java/options/main-uri-information/#connectTimeout
        public bool? UseServerPrepStatements { get; set; }

        /// <summary>
        /// Null means no timeout was given, which is kept apart from an explicit 0.
        /// </summary>
        public int? ConnectTimeout { get; set; }

        public bool? AllowLocalInfile { get; set; }

        public bool? UseMySqlMetadata { get; set; }

        public string? RestrictedAuth { get; set; }

        public string? Timezone { get; set; }



        // TLS Options
        // https://mariadb.com/docs/connect/programming-languages/java/options/tls-options/

        public enum SslModeValues
        {
            /// <summary>
            /// The underlying values are 0 to 3 in declaration order, so inserting or reordering
            /// members changes the number each mode maps to.
            /// </summary>
            Disable,
            Trust,
            VerifyCa,
            VerifyFull
        }

        /// <summary>
        /// Nullable so that an unset mode stays null instead of reading as Disable, which is the
        /// enum's zero value and what a plain default would give.
        /// </summary>
        public SslModeValues? SslMode { get; set; }

        public bool? UseSsl { get; set; }

        public bool? TrustServerCertificate { get; set; }

        public string? ServerSslCert { get; set; }

        public string? KeyStore { get; set; }

        public string? KeyStorePassword { get; set; }

        public string? EnabledSslCipherSuites { get; set; }

        public bool? DisableSslHostnameVerification { get; set; }

        public string? KeyStoreType { get; set; }

        public string? EnabledSslProtocolSuites { get; set; }



        // Pooling Implementations
        // https://mariadb.com/docs/connect/programming-languages/java/pooling/#mariadb-connector-j-pooling-implementations

        public bool? Pool { get; set; }

        public string? PoolName { get; set; }

        public int? MaxPoolSize { get; set; }

        public int? MinPoolSize { get; set; }

        public int? PoolValidMinDelay { get; set; }

        public int? MaxIdleTime { get; set; }

        public bool? UseResetConnection { get; set; }

        public bool? RegisterJmxPool { get; set; }



        // Additional Options
        // https://mariadb.com/docs/connect/programming-languages/java/options/main-uri-information/
        // "All of the below additional options can be set when connecting using the Driver Manager by setting in URL.
        // Most of the below options can also be set when connecting using the MariaDbDataSource class by setting
        // the method.

        public string? MaxQuerySizeToLog { get; set; }

        public bool? AllowMultiQueries { get; set; }

        public bool? DumpQueriesOnException { get; set; }

        public bool? UseCompression { get; set; }

        public string? SocketFactory { get; set; }

        public bool? TcpKeepAlive { get; set; }

        public bool? TcpAbortiveClose { get; set; }

        public string? Pipe { get; set; }

        public bool? TinyInt1IsBit { get; set; }

        public bool? YearIsDateType { get; set; }

        public string? SessionVariables { get; set; }

        public string? LocalSocket { get; set; }

        public string? LocalSocketAddress { get; set; }

        /// <summary>
        /// As with ConnectTimeout, null means not given and 0 is kept as an explicit value.
        /// </summary>
        public int? SocketTimeout { get; set; }

        public bool? InteractiveClient { get; set; }

        public bool? CreateDatabaseIfNotExist { get; set; }

        public bool? CacheCallableStatements { get; set; }

        public string? ConnectionAttributes { get; set; }

        public bool? UsePipelineAuth { get; set; }

        public bool? Autocommit { get; set; }

        // Undocumented Option
        // https://mariadb.com/docs/connect/programming-languages/c/option-settings/

        public string? GaleraAllowedState { get; set; }

        public bool? IncludeInnodbStatusInDeadlockExceptions { get; set; }

        public bool? IncludeThreadDumpInDeadlockExceptions { get; set; }

        public bool? UseReadAheadInput { get; set; }



        // GSS-API / SSPI Authentication
        // https://mariadb.com/docs/connect/programming-languages/java/gssapi-and-kerberos-authentication-java/#gss-api-sspi-authentication-settings

        public string? ServicePrincipalName { get; set; }



        // Error Reporting
        // https://mariadb.com/docs/connect/programming-languages/java/options/error-reporting/

        public int? DefaultFetchSize { get; set; }

        public bool? BlankTableNameMeta { get; set; }



        // Handling RSA Public Key Exchange
        // https://mariadb.com/docs/connect/programming-languages/java/options/rsa-public-key-exchange/

        public string? ServerRsaPublicKeyFile { get; set; }

        public bool? AllowPublicKeyRetrieval { get; set; }



        public string? TlsSocketType { get; set; }

        public string? CredentialType { get; set; }

        public int? TcpKeepCount { get; set; }

        public int? TcpKeepIdle { get; set; }

        public int? TcpKeepInterval { get; set; }

        public bool? PermitMysqlScheme { get; set; }

        public bool? TransactionReplay { get; set; }

        public int? TransactionReplaySize { get; set; }

        public bool? UseBulkStatements { get; set; }

        // Undocumented, but present in code.
        public bool? UseBatchMultiSend { get; set; }
    }
}
