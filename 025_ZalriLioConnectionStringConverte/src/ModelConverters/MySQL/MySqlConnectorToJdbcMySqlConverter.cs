/*
 * Converts connection settings between the MySqlConnector model and the JdbcMySql model, in both
 * directions, and collects each setting it cannot carry over as a ConversionError. Each public
 * Convert overload creates its own error list and hands that list's Add method to a static worker
 * as the error callback. It then wraps the built model and that list in a ConversionResult. Each
 * worker first reports the source properties that have no counterpart through ConverterUtils, then
 * builds the target from a small shared set: host, port, database, user, password, public key
 * retrieval and SSL mode. The SSL mode goes through a shared static pair table, and the JDBC side
 * can also derive a mode from its boolean SSL flags when no explicit mode is set.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.ConnectionStringConverter.Connection.MySQL;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.MySQL
{
    /// <summary>
    /// Both directions live in one class. A setting that exists by name on both models but is
    /// reported in both workers, such as UseCompression, is not copied to the target whichever way
    /// the conversion runs.
    /// </summary>
    public class MySqlConnectorToJdbcMySqlConverter : BaseConnectionConverter<MySqlConnector, JdbcMySql>
    {
        /// <summary>
        /// Pairs each MySqlConnector SSL mode (Item1) with its JDBC counterpart (Item2), and is
        /// searched from either side with Single. Each value must therefore appear exactly once in
        /// its column, because Single throws InvalidOperationException when it finds no match or
        /// more than one. The (null, null) entry lets an unset mode look up to an unset mode
        /// instead of throwing. Most pairs differ only in casing; None on the connector side pairs
        /// with Disabled on the JDBC side.
        /// </summary>
        private static readonly (MySqlConnector.SslModeValues?, JdbcMySql.SslModeValues?)[] _sslModePairs =
        {
            (null, null),
            (MySqlConnector.SslModeValues.None, JdbcMySql.SslModeValues.Disabled),
            (MySqlConnector.SslModeValues.Preferred, JdbcMySql.SslModeValues.Preferred),
            (MySqlConnector.SslModeValues.Required, JdbcMySql.SslModeValues.Required),
            (MySqlConnector.SslModeValues.VerifyCA, JdbcMySql.SslModeValues.VerifyCa),
            (MySqlConnector.SslModeValues.VerifyFull, JdbcMySql.SslModeValues.VerifyFull)
        };

        /// <summary>
        /// The list's Add method is passed as the callback, so each report the worker makes lands
        /// in this list. Arguments are evaluated left to right, so AdoNetToJdbc has finished adding
        /// errors before ConversionResult receives the list. If no report is made, the result
        /// carries an empty list.
        /// </summary>
        public override ConversionResult<JdbcMySql> Convert(MySqlConnector connection)
        {
            var errors = new List<ConversionError>();
            return new ConversionResult<JdbcMySql>(AdoNetToJdbc(connection, errors.Add), errors);
        }

        /// <summary>
        /// Mirrors the other overload with JdbcToAdoNet as the worker. A fresh list is made for
        /// each call, so errors from one conversion never mix with those of another.
        /// </summary>
        public override ConversionResult<MySqlConnector> Convert(JdbcMySql connection)
        {
            var errors = new List<ConversionError>();
            return new ConversionResult<MySqlConnector>(JdbcToAdoNet(connection, errors.Add), errors);
        }

        /// <summary>
        /// Builds the JDBC model in two steps: it reports each connector setting that the JDBC
        /// model has no slot for, then copies the shared fields into a new JdbcMySql. Reports go
        /// only through the callback and do not end the method, so the model is still built after
        /// any number of settings have been reported.
        /// </summary>
        static JdbcMySql AdoNetToJdbc(MySqlConnector c, System.Action<ConversionError> error)
        {
            // DefaultCommandTimeout is the one setting checked before it is reported: null and 0
            // both count as nothing lost. This matches JdbcToAdoNet, which writes 0 on each
            // connector it builds, so a connector from that method converted back here adds no
            // error for the timeout. A value of 30, for example, passes both tests and goes to
            // UnmappedValue.
            if (c.DefaultCommandTimeout != null && c.DefaultCommandTimeout != 0)
            {
                ConverterUtils.UnmappedValue(error, c.DefaultCommandTimeout, nameof(MySqlConnector.DefaultCommandTimeout));
            }
            // Each remaining connector setting without a JDBC counterpart is passed with its value
            // and its nameof name, so the name in the error follows the property if it is renamed.
            // Nothing here tests the value first; whether a given value yields an error is decided
            // inside ConverterUtils.Unmapped.
            ConverterUtils.Unmapped(error, c.LoadBalance, nameof(MySqlConnector.LoadBalance));
            ConverterUtils.Unmapped(error, c.ConnectionProtocol, nameof(MySqlConnector.ConnectionProtocol));
            ConverterUtils.Unmapped(error, c.PipeName, nameof(MySqlConnector.PipeName));
            // The certificate file, password, store and thumbprint settings are reported, not
            // translated. Of the connector's TLS options, only SslMode reaches the JDBC model,
            // through the pair table.
            ConverterUtils.Unmapped(error, c.CertificateFile, nameof(MySqlConnector.CertificateFile));
            ConverterUtils.Unmapped(error, c.CertificatePassword, nameof(MySqlConnector.CertificatePassword));
            ConverterUtils.Unmapped(error, c.CertificateStoreLocation, nameof(MySqlConnector.CertificateStoreLocation));
            ConverterUtils.Unmapped(error, c.CertificateThumbprint, nameof(MySqlConnector.CertificateThumbprint));
            // SSLCert, SSLKey and SSLCA are reported in the same way as the certificate store
            // settings above. None of them influences the SslMode that is mapped below.
            ConverterUtils.Unmapped(error, c.SSLCert, nameof(MySqlConnector.SSLCert));
            ConverterUtils.Unmapped(error, c.SSLKey, nameof(MySqlConnector.SSLKey));
            ConverterUtils.Unmapped(error, c.SSLCA, nameof(MySqlConnector.SSLCA));
            ConverterUtils.Unmapped(error, c.TLSVersion, nameof(MySqlConnector.TLSVersion));
            ConverterUtils.Unmapped(error, c.TlsCipherSuites, nameof(MySqlConnector.TlsCipherSuites));
            // The pooling, lifetime, reset and pool size settings follow. The JDBC model built
            // below receives none of them.
            ConverterUtils.Unmapped(error, c.Pooling, nameof(MySqlConnector.Pooling));
            ConverterUtils.Unmapped(error, c.ConnectionLifetime, nameof(MySqlConnector.ConnectionLifetime));
            ConverterUtils.Unmapped(error, c.ConnectionReset, nameof(MySqlConnector.ConnectionReset));
            ConverterUtils.Unmapped(error, c.DeferConnectionReset, nameof(MySqlConnector.DeferConnectionReset));
            ConverterUtils.Unmapped(error, c.ConnectionIdleTimeout, nameof(MySqlConnector.ConnectionIdleTimeout));
            ConverterUtils.Unmapped(error, c.MinimumPoolSize, nameof(MySqlConnector.MinimumPoolSize));
            ConverterUtils.Unmapped(error, c.MaximumPoolSize, nameof(MySqlConnector.MaximumPoolSize));
            ConverterUtils.Unmapped(error, c.DNSCheckInterval, nameof(MySqlConnector.DNSCheckInterval));
            // AllowLoadLocalInfile here, and UseAffectedRows, UseCompression, TlsCipherSuites and
            // ServerRSAPublicKeyFile further down, all have same-named JdbcMySql properties. They
            // are still reported rather than copied, and JdbcToAdoNet reports its versions of them
            // too, so none of these values survives a conversion in either direction.
            ConverterUtils.Unmapped(error, c.AllowLoadLocalInfile, nameof(MySqlConnector.AllowLoadLocalInfile));
            ConverterUtils.Unmapped(error, c.AllowUserVariables, nameof(MySqlConnector.AllowUserVariables));
            ConverterUtils.Unmapped(error, c.AllowZeroDateTime, nameof(MySqlConnector.AllowZeroDateTime));
            ConverterUtils.Unmapped(error, c.ApplicationName, nameof(MySqlConnector.ApplicationName));
            ConverterUtils.Unmapped(error, c.AutoEnlist, nameof(MySqlConnector.AutoEnlist));
            ConverterUtils.Unmapped(error, c.CancellationTimeout, nameof(MySqlConnector.CancellationTimeout));
            ConverterUtils.Unmapped(error, c.CharacterSet, nameof(MySqlConnector.CharacterSet));
            // ConnectionTimeout is reported here. JdbcMySql.ConnectTimeout is reported in the
            // reverse direction, so neither connect timeout carries over either way.
            ConverterUtils.Unmapped(error, c.ConnectionTimeout, nameof(MySqlConnector.ConnectionTimeout));
            ConverterUtils.Unmapped(error, c.ConvertZeroDateTime, nameof(MySqlConnector.ConvertZeroDateTime));
            ConverterUtils.Unmapped(error, c.DateTimeKind, nameof(MySqlConnector.DateTimeKind));
            ConverterUtils.Unmapped(error, c.GUIDFormat, nameof(MySqlConnector.GUIDFormat));
            ConverterUtils.Unmapped(error, c.IgnoreCommandTransaction, nameof(MySqlConnector.IgnoreCommandTransaction));
            ConverterUtils.Unmapped(error, c.IgnorePrepare, nameof(MySqlConnector.IgnorePrepare));
            ConverterUtils.Unmapped(error, c.InteractiveSession, nameof(MySqlConnector.InteractiveSession));
            ConverterUtils.Unmapped(error, c.KeepAlive, nameof(MySqlConnector.KeepAlive));
            ConverterUtils.Unmapped(error, c.NoBackslashEscapes, nameof(MySqlConnector.NoBackslashEscapes));
            ConverterUtils.Unmapped(error, c.OldGuids, nameof(MySqlConnector.OldGuids));
            ConverterUtils.Unmapped(error, c.PersistSecurityInfo, nameof(MySqlConnector.PersistSecurityInfo));
            ConverterUtils.Unmapped(error, c.Pipelining, nameof(MySqlConnector.Pipelining));
            ConverterUtils.Unmapped(error, c.ServerRedirectionMode, nameof(MySqlConnector.ServerRedirectionMode));
            ConverterUtils.Unmapped(error, c.ServerRSAPublicKeyFile, nameof(MySqlConnector.ServerRSAPublicKeyFile));
            ConverterUtils.Unmapped(error, c.ServerSPN, nameof(MySqlConnector.ServerSPN));
            ConverterUtils.Unmapped(error, c.TreatTinyAsBoolean, nameof(MySqlConnector.TreatTinyAsBoolean));
            ConverterUtils.Unmapped(error, c.UseAffectedRows, nameof(MySqlConnector.UseAffectedRows));
            ConverterUtils.Unmapped(error, c.UseCompression, nameof(MySqlConnector.UseCompression));
            ConverterUtils.Unmapped(error, c.UseXATransactions, nameof(MySqlConnector.UseXATransactions));
            
            // Only these seven properties are copied. The boolean UseSsl, RequireSsl and
            // VerifyServerCertificate flags on JdbcMySql are not set, so SSL intent travels
            // through SslMode alone. SslMode is found by matching the connector mode against the
            // table's first column: Required gives Required, None gives Disabled, and an unset
            // mode matches (null, null) and stays unset.
            return new JdbcMySql
            {
                Host = c.Server,
                Port = c.Port,
                Database = c.Database,
                User = c.Username,
                Password = c.Password,
                AllowPublicKeyRetrieval = c.AllowPublicKeyRetrieval,
                SslMode = _sslModePairs.Single(x => x.Item1 == c.SslMode).Item2
            };
        }

        /// <summary>
        /// Builds the connector model from a JDBC model in three steps: it reports each JDBC-only
        /// setting, resolves the SSL mode from either the explicit SslMode or the boolean flags,
        /// then copies the shared fields. UseSsl, RequireSsl, VerifyServerCertificate, SslMode and
        /// AllowPublicKeyRetrieval are not passed to Unmapped, because the SSL resolution and the
        /// copy below consume them.
        /// </summary>
        static MySqlConnector JdbcToAdoNet(JdbcMySql c, System.Action<ConversionError> error)
        {
            // Protocol and Password1 to Password3 are reported. Only Password is copied into the
            // connector.
            ConverterUtils.Unmapped(error, c.Protocol, nameof(JdbcMySql.Protocol));
            ConverterUtils.Unmapped(error, c.Password1, nameof(JdbcMySql.Password1));
            ConverterUtils.Unmapped(error, c.Password2, nameof(JdbcMySql.Password2));
            ConverterUtils.Unmapped(error, c.Password3, nameof(JdbcMySql.Password3));
            // The authentication plugin, OCI configuration, FIDO and LDAP settings have no
            // counterpart in the connector model built below. Each one is reported under its
            // nameof name.
            ConverterUtils.Unmapped(error, c.AuthenticationPlugins, nameof(JdbcMySql.AuthenticationPlugins));
            ConverterUtils.Unmapped(error, c.DisabledAuthenticationPlugins, nameof(JdbcMySql.DisabledAuthenticationPlugins));
            ConverterUtils.Unmapped(error, c.OciConfigFile, nameof(JdbcMySql.OciConfigFile));
            ConverterUtils.Unmapped(error, c.DefaultAuthenticationPlugin, nameof(JdbcMySql.DefaultAuthenticationPlugin));
            ConverterUtils.Unmapped(error, c.OciConfigProfile, nameof(JdbcMySql.OciConfigProfile));
            ConverterUtils.Unmapped(error, c.AuthenticationFidoCallbackHandler, nameof(JdbcMySql.AuthenticationFidoCallbackHandler));
            ConverterUtils.Unmapped(error, c.LdapServerHostname, nameof(JdbcMySql.LdapServerHostname));
            // Connection attributes, interceptors and configuration-loading options are reported.
            // None of them is copied into the connector.
            ConverterUtils.Unmapped(error, c.ConnectionAttributes, nameof(JdbcMySql.ConnectionAttributes));
            ConverterUtils.Unmapped(error, c.ConnectionLifecycleInterceptors, nameof(JdbcMySql.ConnectionLifecycleInterceptors));
            ConverterUtils.Unmapped(error, c.UseConfigs, nameof(JdbcMySql.UseConfigs));
            ConverterUtils.Unmapped(error, c.ClientInfoProvider, nameof(JdbcMySql.ClientInfoProvider));
            ConverterUtils.Unmapped(error, c.CreateDatabaseIfNotExist, nameof(JdbcMySql.CreateDatabaseIfNotExist));
            ConverterUtils.Unmapped(error, c.DatabaseTerm, nameof(JdbcMySql.DatabaseTerm));
            ConverterUtils.Unmapped(error, c.DetectCustomCollations, nameof(JdbcMySql.DetectCustomCollations));
            ConverterUtils.Unmapped(error, c.DisconnectOnExpiredPasswords, nameof(JdbcMySql.DisconnectOnExpiredPasswords));
            ConverterUtils.Unmapped(error, c.InteractiveClient, nameof(JdbcMySql.InteractiveClient));
            ConverterUtils.Unmapped(error, c.PasswordCharacterEncoding, nameof(JdbcMySql.PasswordCharacterEncoding));
            ConverterUtils.Unmapped(error, c.PropertiesTransform, nameof(JdbcMySql.PropertiesTransform));
            ConverterUtils.Unmapped(error, c.RollbackOnPooledClose, nameof(JdbcMySql.RollbackOnPooledClose));
            ConverterUtils.Unmapped(error, c.UseAffectedRows, nameof(JdbcMySql.UseAffectedRows));
            ConverterUtils.Unmapped(error, c.SessionVariables, nameof(JdbcMySql.SessionVariables));
            // CharacterEncoding is reported even though the connector model has a CharacterSet
            // property. AdoNetToJdbc reports CharacterSet as well, so no character set setting
            // carries over either way.
            ConverterUtils.Unmapped(error, c.CharacterEncoding, nameof(JdbcMySql.CharacterEncoding));
            ConverterUtils.Unmapped(error, c.CharacterSetResults, nameof(JdbcMySql.CharacterSetResults));
            ConverterUtils.Unmapped(error, c.ConnectionCollation, nameof(JdbcMySql.ConnectionCollation));
            ConverterUtils.Unmapped(error, c.CustomCharsetMapping, nameof(JdbcMySql.CustomCharsetMapping));
            ConverterUtils.Unmapped(error, c.TrackSessionState, nameof(JdbcMySql.TrackSessionState));
            // The proxy, socket and TCP options are reported, including ConnectTimeout and
            // SocketTimeout. No connector timeout is derived from them; the only timeout the
            // method writes is DefaultCommandTimeout, set to 0 below.
            ConverterUtils.Unmapped(error, c.SocksProxyHost, nameof(JdbcMySql.SocksProxyHost));
            ConverterUtils.Unmapped(error, c.SocksProxyPort, nameof(JdbcMySql.SocksProxyPort));
            ConverterUtils.Unmapped(error, c.SocketFactory, nameof(JdbcMySql.SocketFactory));
            ConverterUtils.Unmapped(error, c.ConnectTimeout, nameof(JdbcMySql.ConnectTimeout));
            ConverterUtils.Unmapped(error, c.SocketTimeout, nameof(JdbcMySql.SocketTimeout));
            ConverterUtils.Unmapped(error, c.DnsSrv, nameof(JdbcMySql.DnsSrv));
            ConverterUtils.Unmapped(error, c.LocalSocketAddress, nameof(JdbcMySql.LocalSocketAddress));
            ConverterUtils.Unmapped(error, c.MaxAllowedPacket, nameof(JdbcMySql.MaxAllowedPacket));
            ConverterUtils.Unmapped(error, c.SocksProxyRemoteDns, nameof(JdbcMySql.SocksProxyRemoteDns));
            ConverterUtils.Unmapped(error, c.TcpKeepAlive, nameof(JdbcMySql.TcpKeepAlive));
            ConverterUtils.Unmapped(error, c.TcpNoDelay, nameof(JdbcMySql.TcpNoDelay));
            ConverterUtils.Unmapped(error, c.TcpRcvBuf, nameof(JdbcMySql.TcpRcvBuf));
            ConverterUtils.Unmapped(error, c.TcpSndBuf, nameof(JdbcMySql.TcpSndBuf));
            ConverterUtils.Unmapped(error, c.TcpTrafficClass, nameof(JdbcMySql.TcpTrafficClass));
            ConverterUtils.Unmapped(error, c.UseCompression, nameof(JdbcMySql.UseCompression));
            ConverterUtils.Unmapped(error, c.UseUnbufferedInput, nameof(JdbcMySql.UseUnbufferedInput));
            ConverterUtils.Unmapped(error, c.Paranoid, nameof(JdbcMySql.Paranoid));
            // The keystore, truststore, cipher suite and TLS version settings are reported. As in
            // the other direction, certificate material is not translated; only the SSL mode is.
            ConverterUtils.Unmapped(error, c.ServerRsaPublicKeyFile, nameof(JdbcMySql.ServerRsaPublicKeyFile));
            ConverterUtils.Unmapped(error, c.TrustCertificateKeyStoreUrl, nameof(JdbcMySql.TrustCertificateKeyStoreUrl));
            ConverterUtils.Unmapped(error, c.TrustCertificateKeyStoreType, nameof(JdbcMySql.TrustCertificateKeyStoreType));
            ConverterUtils.Unmapped(error, c.TrustCertificateKeyStorePassword, nameof(JdbcMySql.TrustCertificateKeyStorePassword));
            ConverterUtils.Unmapped(error, c.FallbackToSystemTrustStore, nameof(JdbcMySql.FallbackToSystemTrustStore));
            ConverterUtils.Unmapped(error, c.ClientCertificateKeyStoreUrl, nameof(JdbcMySql.ClientCertificateKeyStoreUrl));
            ConverterUtils.Unmapped(error, c.ClientCertificateKeyStoreType, nameof(JdbcMySql.ClientCertificateKeyStoreType));
            ConverterUtils.Unmapped(error, c.ClientCertificateKeyStorePassword, nameof(JdbcMySql.ClientCertificateKeyStorePassword));
            ConverterUtils.Unmapped(error, c.FallbackToSystemKeyStore, nameof(JdbcMySql.FallbackToSystemKeyStore));
            ConverterUtils.Unmapped(error, c.TlsCiphersuites, nameof(JdbcMySql.TlsCiphersuites));
            ConverterUtils.Unmapped(error, c.TlsVersions, nameof(JdbcMySql.TlsVersions));
            // The local infile, statement and result set handling options follow. Each is reported
            // and none is copied.
            ConverterUtils.Unmapped(error, c.AllowLoadLocalInfile, nameof(JdbcMySql.AllowLoadLocalInfile));
            ConverterUtils.Unmapped(error, c.AllowLoadLocalInfileInPath, nameof(JdbcMySql.AllowLoadLocalInfileInPath));
            ConverterUtils.Unmapped(error, c.AllowUrlInLocalInfile, nameof(JdbcMySql.AllowUrlInLocalInfile));
            ConverterUtils.Unmapped(error, c.CacheDefaultTimeZone, nameof(JdbcMySql.CacheDefaultTimeZone));
            ConverterUtils.Unmapped(error, c.ContinueBatchOnError, nameof(JdbcMySql.ContinueBatchOnError));
            ConverterUtils.Unmapped(error, c.DontTrackOpenResources, nameof(JdbcMySql.DontTrackOpenResources));
            ConverterUtils.Unmapped(error, c.QueryInterceptors, nameof(JdbcMySql.QueryInterceptors));
            ConverterUtils.Unmapped(error, c.QueryTimeoutKillsConnection, nameof(JdbcMySql.QueryTimeoutKillsConnection));
            ConverterUtils.Unmapped(error, c.AllowNanAndInf, nameof(JdbcMySql.AllowNanAndInf));
            ConverterUtils.Unmapped(error, c.AutoClosePStmtStreams, nameof(JdbcMySql.AutoClosePStmtStreams));
            ConverterUtils.Unmapped(error, c.CompensateOnDuplicateKeyUpdateCounts, nameof(JdbcMySql.CompensateOnDuplicateKeyUpdateCounts));
            ConverterUtils.Unmapped(error, c.EmulateUnsupportedPstmts, nameof(JdbcMySql.EmulateUnsupportedPstmts));
            ConverterUtils.Unmapped(error, c.GenerateSimpleParameterMetadata, nameof(JdbcMySql.GenerateSimpleParameterMetadata));
            ConverterUtils.Unmapped(error, c.ProcessEscapeCodesForPrepStmts, nameof(JdbcMySql.ProcessEscapeCodesForPrepStmts));
            ConverterUtils.Unmapped(error, c.UseServerPrepStmts, nameof(JdbcMySql.UseServerPrepStmts));
            ConverterUtils.Unmapped(error, c.UseStreamLengthsInPrepStmts, nameof(JdbcMySql.UseStreamLengthsInPrepStmts));
            ConverterUtils.Unmapped(error, c.ClobberStreamingResults, nameof(JdbcMySql.ClobberStreamingResults));
            ConverterUtils.Unmapped(error, c.EmptyStringsConvertToZero, nameof(JdbcMySql.EmptyStringsConvertToZero));
            ConverterUtils.Unmapped(error, c.HoldResultsOpenOverStatementClose, nameof(JdbcMySql.HoldResultsOpenOverStatementClose));
            ConverterUtils.Unmapped(error, c.JdbcCompliantTruncation, nameof(JdbcMySql.JdbcCompliantTruncation));
            ConverterUtils.Unmapped(error, c.MaxRows, nameof(JdbcMySql.MaxRows));
            ConverterUtils.Unmapped(error, c.NetTimeoutForStreamingResults, nameof(JdbcMySql.NetTimeoutForStreamingResults));
            ConverterUtils.Unmapped(error, c.PadCharsWithSpace, nameof(JdbcMySql.PadCharsWithSpace));
            ConverterUtils.Unmapped(error, c.PopulateInsertRowWithDefaultValues, nameof(JdbcMySql.PopulateInsertRowWithDefaultValues));
            ConverterUtils.Unmapped(error, c.ScrollTolerantForwardOnly, nameof(JdbcMySql.ScrollTolerantForwardOnly));
            ConverterUtils.Unmapped(error, c.StrictUpdates, nameof(JdbcMySql.StrictUpdates));
            ConverterUtils.Unmapped(error, c.TinyInt1IsBit, nameof(JdbcMySql.TinyInt1IsBit));
            ConverterUtils.Unmapped(error, c.TransformedBitIsBoolean, nameof(JdbcMySql.TransformedBitIsBoolean));
            ConverterUtils.Unmapped(error, c.GetProceduresReturnsFunctions, nameof(JdbcMySql.GetProceduresReturnsFunctions));
            ConverterUtils.Unmapped(error, c.NoAccessToProcedureBodies, nameof(JdbcMySql.NoAccessToProcedureBodies));
            ConverterUtils.Unmapped(error, c.NullDatabaseMeansCurrent, nameof(JdbcMySql.NullDatabaseMeansCurrent));
            ConverterUtils.Unmapped(error, c.UseHostsInPrivileges, nameof(JdbcMySql.UseHostsInPrivileges));
            ConverterUtils.Unmapped(error, c.UseInformationSchema, nameof(JdbcMySql.UseInformationSchema));
            ConverterUtils.Unmapped(error, c.AutoDeserialize, nameof(JdbcMySql.AutoDeserialize));
            ConverterUtils.Unmapped(error, c.BlobSendChunkSize, nameof(JdbcMySql.BlobSendChunkSize));
            ConverterUtils.Unmapped(error, c.BlobsAreStrings, nameof(JdbcMySql.BlobsAreStrings));
            ConverterUtils.Unmapped(error, c.ClobCharacterEncoding, nameof(JdbcMySql.ClobCharacterEncoding));
            ConverterUtils.Unmapped(error, c.EmulateLocators, nameof(JdbcMySql.EmulateLocators));
            ConverterUtils.Unmapped(error, c.FunctionsNeverReturnBlobs, nameof(JdbcMySql.FunctionsNeverReturnBlobs));
            ConverterUtils.Unmapped(error, c.LocatorFetchBufferSize, nameof(JdbcMySql.LocatorFetchBufferSize));
            // The time zone and date/time handling options are reported without translation.
            ConverterUtils.Unmapped(error, c.ConnectionTimeZone, nameof(JdbcMySql.ConnectionTimeZone));
            ConverterUtils.Unmapped(error, c.ForceConnectionTimeZoneToSession, nameof(JdbcMySql.ForceConnectionTimeZoneToSession));
            ConverterUtils.Unmapped(error, c.NoDatetimeStringSync, nameof(JdbcMySql.NoDatetimeStringSync));
            ConverterUtils.Unmapped(error, c.PreserveInstants, nameof(JdbcMySql.PreserveInstants));
            ConverterUtils.Unmapped(error, c.SendFractionalSeconds, nameof(JdbcMySql.SendFractionalSeconds));
            ConverterUtils.Unmapped(error, c.SendFractionalSecondsForTime, nameof(JdbcMySql.SendFractionalSecondsForTime));
            ConverterUtils.Unmapped(error, c.TreatUtilDateAsTimestamp, nameof(JdbcMySql.TreatUtilDateAsTimestamp));
            ConverterUtils.Unmapped(error, c.YearIsDateType, nameof(JdbcMySql.YearIsDateType));
            ConverterUtils.Unmapped(error, c.ZeroDateTimeBehavior, nameof(JdbcMySql.ZeroDateTimeBehavior));
            // The reconnect, failover, load balancing and replication settings are reported. The
            // connector receives only the single Server value taken from Host, and none of these
            // options is copied into it.
            ConverterUtils.Unmapped(error, c.AutoReconnect, nameof(JdbcMySql.AutoReconnect));
            ConverterUtils.Unmapped(error, c.AutoReconnectForPools, nameof(JdbcMySql.AutoReconnectForPools));
            ConverterUtils.Unmapped(error, c.FailOverReadOnly, nameof(JdbcMySql.FailOverReadOnly));
            ConverterUtils.Unmapped(error, c.MaxReconnects, nameof(JdbcMySql.MaxReconnects));
            ConverterUtils.Unmapped(error, c.ReconnectAtTxEnd, nameof(JdbcMySql.ReconnectAtTxEnd));
            ConverterUtils.Unmapped(error, c.RetriesAllDown, nameof(JdbcMySql.RetriesAllDown));
            ConverterUtils.Unmapped(error, c.InitialTimeout, nameof(JdbcMySql.InitialTimeout));
            ConverterUtils.Unmapped(error, c.QueriesBeforeRetrySource, nameof(JdbcMySql.QueriesBeforeRetrySource));
            ConverterUtils.Unmapped(error, c.SecondsBeforeRetrySource, nameof(JdbcMySql.SecondsBeforeRetrySource));
            ConverterUtils.Unmapped(error, c.AllowReplicaDownConnections, nameof(JdbcMySql.AllowReplicaDownConnections));
            ConverterUtils.Unmapped(error, c.AllowSourceDownConnections, nameof(JdbcMySql.AllowSourceDownConnections));
            ConverterUtils.Unmapped(error, c.HaEnableJmx, nameof(JdbcMySql.HaEnableJmx));
            ConverterUtils.Unmapped(error, c.LoadBalanceHostRemovalGracePeriod, nameof(JdbcMySql.LoadBalanceHostRemovalGracePeriod));
            ConverterUtils.Unmapped(error, c.ReadFromSourceWhenNoReplicas, nameof(JdbcMySql.ReadFromSourceWhenNoReplicas));
            ConverterUtils.Unmapped(error, c.SelfDestructOnPingMaxOperations, nameof(JdbcMySql.SelfDestructOnPingMaxOperations));
            ConverterUtils.Unmapped(error, c.SelfDestructOnPingSecondsLifetime, nameof(JdbcMySql.SelfDestructOnPingSecondsLifetime));
            ConverterUtils.Unmapped(error, c.HaLoadBalanceStrategy, nameof(JdbcMySql.HaLoadBalanceStrategy));
            ConverterUtils.Unmapped(error, c.LoadBalanceAutoCommitStatementRegex, nameof(JdbcMySql.LoadBalanceAutoCommitStatementRegex));
            ConverterUtils.Unmapped(error, c.LoadBalanceAutoCommitStatementThreshold, nameof(JdbcMySql.LoadBalanceAutoCommitStatementThreshold));
            ConverterUtils.Unmapped(error, c.LoadBalanceBlocklistTimeout, nameof(JdbcMySql.LoadBalanceBlocklistTimeout));
            ConverterUtils.Unmapped(error, c.LoadBalanceConnectionGroup, nameof(JdbcMySql.LoadBalanceConnectionGroup));
            ConverterUtils.Unmapped(error, c.LoadBalanceExceptionChecker, nameof(JdbcMySql.LoadBalanceExceptionChecker));
            ConverterUtils.Unmapped(error, c.LoadBalancePingTimeout, nameof(JdbcMySql.LoadBalancePingTimeout));
            ConverterUtils.Unmapped(error, c.LoadBalanceSqlExceptionSubclassFailover, nameof(JdbcMySql.LoadBalanceSqlExceptionSubclassFailover));
            ConverterUtils.Unmapped(error, c.LoadBalanceSqlStateFailover, nameof(JdbcMySql.LoadBalanceSqlStateFailover));
            ConverterUtils.Unmapped(error, c.LoadBalanceValidateConnectionOnSwapServer, nameof(JdbcMySql.LoadBalanceValidateConnectionOnSwapServer));
            ConverterUtils.Unmapped(error, c.PinGlobalTxToPhysicalConnection, nameof(JdbcMySql.PinGlobalTxToPhysicalConnection));
            ConverterUtils.Unmapped(error, c.ReplicationConnectionGroup, nameof(JdbcMySql.ReplicationConnectionGroup));
            ConverterUtils.Unmapped(error, c.ResourceId, nameof(JdbcMySql.ResourceId));
            ConverterUtils.Unmapped(error, c.ServerAffinityOrder, nameof(JdbcMySql.ServerAffinityOrder));
            // The cache sizing, statement caching and session-state options are reported.
            ConverterUtils.Unmapped(error, c.CallableStmtCacheSize, nameof(JdbcMySql.CallableStmtCacheSize));
            ConverterUtils.Unmapped(error, c.MetadataCacheSize, nameof(JdbcMySql.MetadataCacheSize));
            ConverterUtils.Unmapped(error, c.UseLocalSessionState, nameof(JdbcMySql.UseLocalSessionState));
            ConverterUtils.Unmapped(error, c.UseLocalTransactionState, nameof(JdbcMySql.UseLocalTransactionState));
            ConverterUtils.Unmapped(error, c.PrepStmtCacheSize, nameof(JdbcMySql.PrepStmtCacheSize));
            ConverterUtils.Unmapped(error, c.PrepStmtCacheSqlLimit, nameof(JdbcMySql.PrepStmtCacheSqlLimit));
            ConverterUtils.Unmapped(error, c.QueryInfoCacheFactory, nameof(JdbcMySql.QueryInfoCacheFactory));
            ConverterUtils.Unmapped(error, c.ServerConfigCacheFactory, nameof(JdbcMySql.ServerConfigCacheFactory));
            ConverterUtils.Unmapped(error, c.AlwaysSendSetIsolation, nameof(JdbcMySql.AlwaysSendSetIsolation));
            ConverterUtils.Unmapped(error, c.MaintainTimeStats, nameof(JdbcMySql.MaintainTimeStats));
            ConverterUtils.Unmapped(error, c.UseCursorFetch, nameof(JdbcMySql.UseCursorFetch));
            ConverterUtils.Unmapped(error, c.CacheCallableStmts, nameof(JdbcMySql.CacheCallableStmts));
            ConverterUtils.Unmapped(error, c.CachePrepStmts, nameof(JdbcMySql.CachePrepStmts));
            ConverterUtils.Unmapped(error, c.CacheResultSetMetadata, nameof(JdbcMySql.CacheResultSetMetadata));
            ConverterUtils.Unmapped(error, c.CacheServerConfiguration, nameof(JdbcMySql.CacheServerConfiguration));
            ConverterUtils.Unmapped(error, c.DefaultFetchSize, nameof(JdbcMySql.DefaultFetchSize));
            ConverterUtils.Unmapped(error, c.DontCheckOnDuplicateKeyUpdateInSql, nameof(JdbcMySql.DontCheckOnDuplicateKeyUpdateInSql));
            ConverterUtils.Unmapped(error, c.ElideSetAutoCommits, nameof(JdbcMySql.ElideSetAutoCommits));
            ConverterUtils.Unmapped(error, c.EnableEscapeProcessing, nameof(JdbcMySql.EnableEscapeProcessing));
            ConverterUtils.Unmapped(error, c.EnableQueryTimeouts, nameof(JdbcMySql.EnableQueryTimeouts));
            ConverterUtils.Unmapped(error, c.LargeRowSizeThreshold, nameof(JdbcMySql.LargeRowSizeThreshold));
            ConverterUtils.Unmapped(error, c.ReadOnlyPropagatesToServer, nameof(JdbcMySql.ReadOnlyPropagatesToServer));
            ConverterUtils.Unmapped(error, c.RewriteBatchedStatements, nameof(JdbcMySql.RewriteBatchedStatements));
            ConverterUtils.Unmapped(error, c.UseReadAheadInput, nameof(JdbcMySql.UseReadAheadInput));
            // The logging, profiling, slow-query and diagnostic options are reported in the same
            // way.
            ConverterUtils.Unmapped(error, c.Logger, nameof(JdbcMySql.Logger));
            ConverterUtils.Unmapped(error, c.ProfilerEventHandler, nameof(JdbcMySql.ProfilerEventHandler));
            ConverterUtils.Unmapped(error, c.UseNanosForElapsedTime, nameof(JdbcMySql.UseNanosForElapsedTime));
            ConverterUtils.Unmapped(error, c.MaxQuerySizeToLog, nameof(JdbcMySql.MaxQuerySizeToLog));
            ConverterUtils.Unmapped(error, c.MaxByteArrayAsHex, nameof(JdbcMySql.MaxByteArrayAsHex));
            ConverterUtils.Unmapped(error, c.ProfileSql, nameof(JdbcMySql.ProfileSql));
            ConverterUtils.Unmapped(error, c.LogSlowQueries, nameof(JdbcMySql.LogSlowQueries));
            ConverterUtils.Unmapped(error, c.SlowQueryThresholdMillis, nameof(JdbcMySql.SlowQueryThresholdMillis));
            ConverterUtils.Unmapped(error, c.SlowQueryThresholdNanos, nameof(JdbcMySql.SlowQueryThresholdNanos));
            ConverterUtils.Unmapped(error, c.AutoSlowLog, nameof(JdbcMySql.AutoSlowLog));
            ConverterUtils.Unmapped(error, c.ExplainSlowQueries, nameof(JdbcMySql.ExplainSlowQueries));
            ConverterUtils.Unmapped(error, c.GatherPerfMetrics, nameof(JdbcMySql.GatherPerfMetrics));
            ConverterUtils.Unmapped(error, c.ReportMetricsIntervalMillis, nameof(JdbcMySql.ReportMetricsIntervalMillis));
            ConverterUtils.Unmapped(error, c.LogXaCommands, nameof(JdbcMySql.LogXaCommands));
            ConverterUtils.Unmapped(error, c.TraceProtocol, nameof(JdbcMySql.TraceProtocol));
            ConverterUtils.Unmapped(error, c.EnablePacketDebug, nameof(JdbcMySql.EnablePacketDebug));
            ConverterUtils.Unmapped(error, c.PacketDebugBufferSize, nameof(JdbcMySql.PacketDebugBufferSize));
            ConverterUtils.Unmapped(error, c.UseUsageAdvisor, nameof(JdbcMySql.UseUsageAdvisor));
            ConverterUtils.Unmapped(error, c.ResultSetSizeThreshold, nameof(JdbcMySql.ResultSetSizeThreshold));
            ConverterUtils.Unmapped(error, c.AutoGenerateTestcaseScript, nameof(JdbcMySql.AutoGenerateTestcaseScript));
            ConverterUtils.Unmapped(error, c.DumpQueriesOnException, nameof(JdbcMySql.DumpQueriesOnException));
            ConverterUtils.Unmapped(error, c.ExceptionInterceptors, nameof(JdbcMySql.ExceptionInterceptors));
            ConverterUtils.Unmapped(error, c.IgnoreNonTxTables, nameof(JdbcMySql.IgnoreNonTxTables));
            ConverterUtils.Unmapped(error, c.IncludeInnodbStatusInDeadlockExceptions, nameof(JdbcMySql.IncludeInnodbStatusInDeadlockExceptions));
            ConverterUtils.Unmapped(error, c.IncludeThreadDumpInDeadlockExceptions, nameof(JdbcMySql.IncludeThreadDumpInDeadlockExceptions));
            ConverterUtils.Unmapped(error, c.IncludeThreadNamesAsStatementComment, nameof(JdbcMySql.IncludeThreadNamesAsStatementComment));
            ConverterUtils.Unmapped(error, c.UseOnlyServerErrorMessages, nameof(JdbcMySql.UseOnlyServerErrorMessages));
            ConverterUtils.Unmapped(error, c.OverrideSupportsIntegrityEnhancementFacility, nameof(JdbcMySql.OverrideSupportsIntegrityEnhancementFacility));
            ConverterUtils.Unmapped(error, c.UltraDevHack, nameof(JdbcMySql.UltraDevHack));
            ConverterUtils.Unmapped(error, c.UseColumnNamesInFindColumn, nameof(JdbcMySql.UseColumnNamesInFindColumn));
            ConverterUtils.Unmapped(error, c.Pedantic, nameof(JdbcMySql.Pedantic));
            ConverterUtils.Unmapped(error, c.UseOldAliasMetadataBehavior, nameof(JdbcMySql.UseOldAliasMetadataBehavior));
            // The Xdevapi-prefixed settings close the reporting block. They are handled like the
            // rest: each is reported once under its nameof name.
            ConverterUtils.Unmapped(error, c.XdevapiAuth, nameof(JdbcMySql.XdevapiAuth));
            ConverterUtils.Unmapped(error, c.XdevapiCompression, nameof(JdbcMySql.XdevapiCompression));
            ConverterUtils.Unmapped(error, c.XdevapiCompressionAlgorithms, nameof(JdbcMySql.XdevapiCompressionAlgorithms));
            ConverterUtils.Unmapped(error, c.XdevapiCompressionExtensions, nameof(JdbcMySql.XdevapiCompressionExtensions));
            ConverterUtils.Unmapped(error, c.XdevapiConnectTimeout, nameof(JdbcMySql.XdevapiConnectTimeout));
            ConverterUtils.Unmapped(error, c.XdevapiConnectionAttributes, nameof(JdbcMySql.XdevapiConnectionAttributes));
            ConverterUtils.Unmapped(error, c.XdevapiDnsSrv, nameof(JdbcMySql.XdevapiDnsSrv));
            ConverterUtils.Unmapped(error, c.XdevapiFallbackToSystemKeystore, nameof(JdbcMySql.XdevapiFallbackToSystemKeystore));
            ConverterUtils.Unmapped(error, c.XdevapiFallbackToSystemTruststore, nameof(JdbcMySql.XdevapiFallbackToSystemTruststore));
            ConverterUtils.Unmapped(error, c.XdevapiSslKeystore, nameof(JdbcMySql.XdevapiSslKeystore));
            ConverterUtils.Unmapped(error, c.XdevapiSslKeystorePassword, nameof(JdbcMySql.XdevapiSslKeystorePassword));
            ConverterUtils.Unmapped(error, c.XdevapiSslKeystoreType, nameof(JdbcMySql.XdevapiSslKeystoreType));
            ConverterUtils.Unmapped(error, c.XdevapiSslMode, nameof(JdbcMySql.XdevapiSslMode));
            ConverterUtils.Unmapped(error, c.XdevapiSslTruststore, nameof(JdbcMySql.XdevapiSslTruststore));
            ConverterUtils.Unmapped(error, c.XdevapiSslTruststorePassword, nameof(JdbcMySql.XdevapiSslTruststorePassword));
            ConverterUtils.Unmapped(error, c.XdevapiSslTruststoreType, nameof(JdbcMySql.XdevapiSslTruststoreType));
            ConverterUtils.Unmapped(error, c.XdevapiTlsCiphersuites, nameof(JdbcMySql.XdevapiTlsCiphersuites));
            ConverterUtils.Unmapped(error, c.XdevapiTlsVersion, nameof(JdbcMySql.XdevapiTlsVersion));
            
            // Derives a mode from the boolean SSL flags, checked in this order. UseSsl null gives
            // no mode, and UseSsl false gives None. Otherwise VerifyServerCertificate true gives
            // VerifyCA, then RequireSsl true gives Required, and anything else gives Preferred.
            // Because VerifyServerCertificate is tested first, RequireSsl and
            // VerifyServerCertificate both true give VerifyCA, so the certificate is still checked.
            MySqlConnector.SslModeValues? sslMode = c.UseSsl == null ?
                null :
                c.UseSsl == false ?
                    MySqlConnector.SslModeValues.None :
                    c.VerifyServerCertificate == true ?
                        MySqlConnector.SslModeValues.VerifyCA :
                        c.RequireSsl == true ?
                            MySqlConnector.SslModeValues.Required :
                            MySqlConnector.SslModeValues.Preferred;

            // Looks up the explicit JDBC SslMode in the table's second column, and a null SslMode
            // matches (null, null) and yields null. This result is used before the flag-derived
            // mode below, so an explicit mode overrides the flags. For example, SslMode VerifyFull
            // with UseSsl false still gives VerifyFull. SslMode null with UseSsl true,
            // VerifyServerCertificate false and RequireSsl true falls back to the derived
            // Required.
            var test = _sslModePairs.Single(x => x.Item2 == c.SslMode).Item1;

            // Copies the shared fields back. The SSL mode comes from the explicit lookup, or from
            // the flag-derived mode when that lookup is null; when both are null, SslMode stays
            // unset. DefaultCommandTimeout is written as 0 on each result, a value that
            // AdoNetToJdbc does not report, so a round trip through both workers adds no error for
            // it.
            return new MySqlConnector
            {
                Server = c.Host,
                Port = c.Port,
                Database = c.Database,
                Username = c.User,
                Password = c.Password,
                AllowPublicKeyRetrieval = c.AllowPublicKeyRetrieval,
                SslMode =
                    test ?? sslMode,
                DefaultCommandTimeout = 0,
            };
        }
    }
}
