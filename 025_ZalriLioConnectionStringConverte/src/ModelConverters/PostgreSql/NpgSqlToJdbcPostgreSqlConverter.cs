/*
 * Converts PostgreSQL connection settings in both directions between an Npgsql-style model and a
 * JDBC-style model. Each public Convert overload creates its own error list and passes that list's
 * Add method as a callback into a private static mapping routine. It then wraps the built model
 * and the collected errors in a ConversionResult. Each mapping routine first hands a fixed set of
 * source properties, with their names, to ConverterUtils.Unmapped along with the callback. It then
 * copies the shared settings into a new target object, renaming them, rescaling the cancellation
 * timeout and translating the SSL mode. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using ZalriLio.ConnectionStringConverter.Connection.PostgreSql;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.PostgreSql
{
    /// <summary>
    /// Has no fields, so one instance can serve any number of conversions. Both directions of the
    /// base converter are overridden here.
    /// </summary>
    public sealed class NpgSqlToJdbcPostgreSqlConverter : BaseConnectionConverter<NpgSql, JdbcPostgreSql>
    {
        public override ConversionResult<JdbcPostgreSql> Convert(NpgSql connection)
        {
            // A fresh list per call keeps errors from different conversions apart.
            var errors = new List<ConversionError>();
            // The method group errors.Add becomes the Action<ConversionError> callback, so
            // anything the mapping reports lands in this list.
            var result = NpgSqlToJdbc(connection, errors.Add);
            return new ConversionResult<JdbcPostgreSql>(result, errors);
        }

        /// <summary>
        /// Mirrors the overload above for the JDBC-to-Npgsql direction, with the same per-call
        /// error list and callback.
        /// </summary>
        public override ConversionResult<NpgSql> Convert(JdbcPostgreSql connection)
        {
            var errors = new List<ConversionError>();
            var result = JdbcToNpgSql(connection, errors.Add);
            return new ConversionResult<NpgSql>(result, errors);
        }

        /// <summary>
        /// Builds the JDBC model from the Npgsql one. Reporting through the callback does not stop
        /// the mapping, so a result object is built and returned even when errors were collected.
        /// </summary>
        private static JdbcPostgreSql NpgSqlToJdbc(NpgSql c, Action<ConversionError> error)
        {
            // unmapped properties
            ConverterUtils.Unmapped(error, c.PassFile, "passFile");
            ConverterUtils.Unmapped(error, c.TrustServerCertificate, "trustServerCertificate");
            ConverterUtils.Unmapped(error, c.CheckCertificateRevocation, "checkCertificateRevocation");
            ConverterUtils.Unmapped(error, c.IntegratedSecurity, "integratedSecurity");
            ConverterUtils.Unmapped(error, c.PersistSecurityInfo, "persistSecurityInfo");
            ConverterUtils.Unmapped(error, c.IncludeRealm, "includeRealm");
            ConverterUtils.Unmapped(error, c.IncludeErrorDetail, "includeErrorDetail");
            ConverterUtils.Unmapped(error, c.LogParameters, "logParameters");
            ConverterUtils.Unmapped(error, c.Pooling, "pooling");
            ConverterUtils.Unmapped(error, c.MinimumPoolSize, "minimumPoolSize");
            ConverterUtils.Unmapped(error, c.MaximumPoolSize, "maximumPoolSize");
            ConverterUtils.Unmapped(error, c.ConnectionIdleLifetime, "connectionIdleLifetime");
            ConverterUtils.Unmapped(error, c.ConnectionPoolingInterval, "connectionPoolingInterval");
            ConverterUtils.Unmapped(error, c.ConnectionLifetime, "connectionLifetime");
            ConverterUtils.Unmapped(error, c.CommandTimeout, "commandTimeout");
            ConverterUtils.Unmapped(error, c.InternalCommandTimeout, "internalCommandTimeout");
            ConverterUtils.Unmapped(error, c.KeepAlive, "keepAlive");
            ConverterUtils.Unmapped(error, c.TcpKeepAliveTime, "tcpKeepAliveTime");
            ConverterUtils.Unmapped(error, c.TcpKeepAliveInterval, "tcpKeepAliveInterval");
            ConverterUtils.Unmapped(error, c.MaxAutoPrepare, "maxAutoPrepare");
            ConverterUtils.Unmapped(error, c.AutoPrepareMinUsages, "autoPrepareMinUsages");
            ConverterUtils.Unmapped(error, c.UsePerfCounters, "usePerfCounters");
            ConverterUtils.Unmapped(error, c.ReadBufferSize, "readBufferSize");
            ConverterUtils.Unmapped(error, c.WriteBufferSize, "writeBufferSize");
            ConverterUtils.Unmapped(error, c.NoResetOnClose, "noResetOnClose");
            ConverterUtils.Unmapped(error, c.TargetSessionAttributes, "targetSessionAttributes");
            ConverterUtils.Unmapped(error, c.Enlist, "enlist");
            // SearchPath is reported here, and CurrentSchema is reported in the reverse routine,
            // so schema settings are carried in neither direction.
            ConverterUtils.Unmapped(error, c.SearchPath, "searchPath");
            ConverterUtils.Unmapped(error, c.ClientEncoding, "clientEncoding");
            ConverterUtils.Unmapped(error, c.Timezone, "timezone");
            ConverterUtils.Unmapped(error, c.EfTemplateDatabase, "efTemplateDatabase");
            ConverterUtils.Unmapped(error, c.EfAdminDatabase, "efAdminDatabase");
            ConverterUtils.Unmapped(error, c.LoadTableComposites, "loadTableComposites");
            ConverterUtils.Unmapped(error, c.ArrayNullabilityMode, "arrayNullabilityMode");
            ConverterUtils.Unmapped(error, c.ServerCompatibilityMode, "serverCompatibilityMode");

            // Most settings copy across unchanged. Some are renamed: Username to User,
            // SslCertificate to SslCert, RootCertificate to SslRootCert, Timeout to
            // ConnectTimeout, KerberosServiceName to KerberosServerName, and the socket buffer
            // sizes to SendBufferSize and ReceiveBufferSize. CancellationTimeout is divided by
            // 1000, so 5000 becomes 5; with integer types the remainder is dropped, so 2500
            // becomes 2. SslMode goes through the Npgsql-to-JDBC overload of ConvertSslMode.
            var result = new JdbcPostgreSql
                         {
                             Host = c.Host,
                             Database = c.Database,
                             Port = c.Port,
                             User = c.Username,
                             Password = c.Password,
                             Options = c.Options,
                             SslKey = c.SslKey,
                             SslMode = ConvertSslMode(c.SslMode),
                             SslCert = c.SslCertificate,
                             SslRootCert = c.RootCertificate,
                             SslPassword = c.SslPassword,
                             ConnectTimeout = c.Timeout,
                             CancelSignalTimeout = c.CancellationTimeout / 1000,
                             TcpKeepAlive = c.TcpKeepAlive,
                             ApplicationName = c.ApplicationName,
                             KerberosServerName = c.KerberosServiceName,
                             SendBufferSize = c.SocketSendBufferSize,
                             ReceiveBufferSize = c.SocketReceiveBufferSize,
                             HostRecheckSeconds = c.HostRecheckSeconds,
                             LoadBalanceHosts = c.LoadBalanceHosts
                         };
            
            // TrustServerCertificate is listed as unmapped above, so it has no effect on the
            // SslMode placed in this result.
            return result;
        }

        /// <summary>
        /// Builds the Npgsql model from the JDBC one. Unlike the forward direction, it combines two
        /// JDBC SSL inputs into one mode and fills in a default host.
        /// </summary>
        private static NpgSql JdbcToNpgSql(JdbcPostgreSql c, Action<ConversionError> error)
        {
            // unmapped properties
            ConverterUtils.Unmapped(error, c.SslFactory, "sslFactory");
            ConverterUtils.Unmapped(error, c.SslPasswordCallback, "sslPasswordCallback");
            ConverterUtils.Unmapped(error, c.ProtocolVersion, "protocolVersion");
            ConverterUtils.Unmapped(error, c.LoggerLevel, "loggerLevel");
            ConverterUtils.Unmapped(error, c.LoggerFile, "loggerFile");
            ConverterUtils.Unmapped(error, c.AllowEncodingChanges, "allowEncodingChanges");
            ConverterUtils.Unmapped(error, c.LogUnclosedConnections, "logUnclosedConnections");
            ConverterUtils.Unmapped(error, c.AutoSave, "autoSave");
            ConverterUtils.Unmapped(error, c.CleanupSavePoints, "cleanupSavePoints");
            ConverterUtils.Unmapped(error, c.BinaryTransfer, "binaryTransfer");
            ConverterUtils.Unmapped(error, c.BinaryTransferEnable, "binaryTransferEnable");
            ConverterUtils.Unmapped(error, c.BinaryTransferDisable, "binaryTransferDisable");
            ConverterUtils.Unmapped(error, c.DatabaseMetadataCacheFields, "databaseMetadataCacheFields");
            ConverterUtils.Unmapped(error, c.DatabaseMetadataCacheFieldsMib, "databaseMetadataCacheFieldsMib");
            ConverterUtils.Unmapped(error, c.PrepareThreshold, "prepareThreshold");
            ConverterUtils.Unmapped(error, c.PrepareStatementCacheQueries, "prepareStatementCacheQueries");
            ConverterUtils.Unmapped(error, c.PrepareStatementCacheSizeMib, "prepareStatementCacheSizeMib");
            ConverterUtils.Unmapped(error, c.PropertyQueryMode, "propertyQueryMode");
            ConverterUtils.Unmapped(error, c.DefaultRowFetchSize, "defaultRowFetchSize");
            ConverterUtils.Unmapped(error, c.LoginTimeout, "loginTimeout");
            ConverterUtils.Unmapped(error, c.SocketTimeout, "socketTimeout");
            ConverterUtils.Unmapped(error, c.TcpNoDelay, "tcpNoDelay");
            ConverterUtils.Unmapped(error, c.UnknownLength, "unknownLength");
            ConverterUtils.Unmapped(error, c.StringType, "stringType");
            ConverterUtils.Unmapped(error, c.JaasApplicationName, "jaasApplicationName");
            ConverterUtils.Unmapped(error, c.JaasLogin, "jaasLogin");
            ConverterUtils.Unmapped(error, c.GssEncMode, "gssEncMode");
            ConverterUtils.Unmapped(error, c.GssLib, "gssLib");
            ConverterUtils.Unmapped(error, c.SspiServiceClass, "sspiServiceClass");
            ConverterUtils.Unmapped(error, c.UseSpnego, "useSpnego");
            ConverterUtils.Unmapped(error, c.ReadOnly, "readOnly");
            ConverterUtils.Unmapped(error, c.ReadOnlyMode, "readOnlyMode");
            ConverterUtils.Unmapped(error, c.DisableColumnSanitiser, "disableColumnSanitiser");
            ConverterUtils.Unmapped(error, c.AssumeMinServerVersion, "assumeMinServerVersion");
            ConverterUtils.Unmapped(error, c.CurrentSchema, "currentSchema");
            ConverterUtils.Unmapped(error, c.TargetServerType, "targetServerType");
            ConverterUtils.Unmapped(error, c.SocketFactory, "socketFactory");
            ConverterUtils.Unmapped(error, c.RewriteBatchedInserts, "rewriteBatchedInserts");
            ConverterUtils.Unmapped(error, c.Replication, "replication");
            ConverterUtils.Unmapped(error, c.EscapeSyntaxCallMode, "escapeSyntaxCallMode");
            ConverterUtils.Unmapped(error, c.MaxResultBuffer, "maxResultBuffer");
            ConverterUtils.Unmapped(error, c.AdaptiveFetch, "adaptiveFetch");
            ConverterUtils.Unmapped(error, c.AdaptiveFetchMinimum, "adaptiveFetchMinimum");
            ConverterUtils.Unmapped(error, c.AdaptiveFetchMaximum, "adaptiveFetchMaximum");
            ConverterUtils.Unmapped(error, c.LogServerErrorDetail, "logServerErrorDetail");
            ConverterUtils.Unmapped(error, c.QuoteReturningIdentifiers, "quoteReturningIdentifiers");
            ConverterUtils.Unmapped(error, c.AuthenticationPluginClassName, "authenticationPluginClassName");
            
            // The string Ssl flag gives a fallback mode. "true" and an empty Ssl value both give
            // VerifyFull. Any other text, including "false" and null, matches only the discard arm
            // and gives null. The cast on that arm gives all arms the nullable enum type.
            var sslMode = c.Ssl switch
                          {
                              "true" => NpgSql.SslModeValues.VerifyFull,
                              "" => NpgSql.SslModeValues.VerifyFull,
                              _ => (NpgSql.SslModeValues?)null
                          };
            // An explicit SslMode wins over the Ssl flag. For example, Ssl "true" with SslMode
            // Disable gives Disable. Ssl "true" with no SslMode keeps VerifyFull. The
            // JDBC-to-Npgsql overload of ConvertSslMode is picked by the argument's type.
            sslMode = ConvertSslMode(c.SslMode) ?? sslMode;

            // Host falls back to "localhost" when the JDBC host is null, whereas the forward
            // direction copies a null host through. TrustServerCertificate is set to true only
            // when the final mode is Require, and left null otherwise. CancelSignalTimeout is
            // multiplied by 1000, so 5 becomes 5000. A forward-then-back round trip of 2500
            // therefore ends at 2000.
            var result = new NpgSql
                         {
                             Host = c.Host ?? "localhost",
                             Database = c.Database,
                             Port = c.Port,
                             Username = c.User,
                             Password = c.Password,
                             Options = c.Options,
                             SslKey = c.SslKey,
                             SslMode = sslMode,
                             TrustServerCertificate = sslMode == NpgSql.SslModeValues.Require ? true : null,
                             SslCertificate = c.SslCert,
                             RootCertificate = c.SslRootCert,
                             SslPassword = c.SslPassword,
                             Timeout = c.ConnectTimeout,
                             CancellationTimeout = c.CancelSignalTimeout * 1000,
                             TcpKeepAlive = c.TcpKeepAlive,
                             ApplicationName = c.ApplicationName,
                             KerberosServiceName = c.KerberosServerName,
                             SocketSendBufferSize = c.SendBufferSize,
                             SocketReceiveBufferSize = c.ReceiveBufferSize,
                             HostRecheckSeconds = c.HostRecheckSeconds,
                             LoadBalanceHosts = c.LoadBalanceHosts
                         };

            // The built object is returned even when errors were reported, so callers must inspect
            // the error list in the ConversionResult to know what was not carried over.
            return result;
        }

        /// <summary>
        /// Maps each JDBC SSL mode to the Npgsql value with the same name. Null, or any value
        /// without an arm here, gives null. The caller above then treats null as "no explicit mode"
        /// and falls back to the Ssl flag.
        /// </summary>
        private static NpgSql.SslModeValues? ConvertSslMode(JdbcPostgreSql.SslModeValues? sslMode)
            => sslMode switch
               {
                   JdbcPostgreSql.SslModeValues.Prefer => NpgSql.SslModeValues.Prefer,
                   JdbcPostgreSql.SslModeValues.Disable => NpgSql.SslModeValues.Disable,
                   JdbcPostgreSql.SslModeValues.Allow => NpgSql.SslModeValues.Allow,
                   JdbcPostgreSql.SslModeValues.Require => NpgSql.SslModeValues.Require,
                   JdbcPostgreSql.SslModeValues.VerifyCa => NpgSql.SslModeValues.VerifyCa,
                   JdbcPostgreSql.SslModeValues.VerifyFull => NpgSql.SslModeValues.VerifyFull,
                   _ => null
               };

        /// <summary>
        /// Reverse of the overload above, called by NpgSqlToJdbc. Each listed Npgsql mode maps to
        /// the JDBC value of the same name, and null or any unlisted value yields null, which
        /// leaves the JDBC SslMode unset.
        /// </summary>
        private static JdbcPostgreSql.SslModeValues? ConvertSslMode(NpgSql.SslModeValues? sslMode)
            => sslMode switch
               {
                   NpgSql.SslModeValues.Prefer => JdbcPostgreSql.SslModeValues.Prefer,
                   NpgSql.SslModeValues.Disable => JdbcPostgreSql.SslModeValues.Disable,
                   NpgSql.SslModeValues.Allow => JdbcPostgreSql.SslModeValues.Allow,
                   NpgSql.SslModeValues.Require => JdbcPostgreSql.SslModeValues.Require,
                   NpgSql.SslModeValues.VerifyCa => JdbcPostgreSql.SslModeValues.VerifyCa,
                   NpgSql.SslModeValues.VerifyFull => JdbcPostgreSql.SslModeValues.VerifyFull,
                   _ => null
               };
    }
}
