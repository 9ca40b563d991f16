/*
 * Converts Oracle connection settings in both directions between the JdbcOracleThin model and the
 * DevartOracle model. Each direction chooses between a TNS-alias route and a host-and-port route.
 * Each public Convert creates an error list and passes that list's Add method as a callback into a
 * private route method. The route hands each source property the target cannot hold to
 * ConverterUtils.Unmapped with that callback, then builds the target from the properties that do
 * carry over. The JDBC side keeps user name and connect mode in one string such as "scott AS
 * SYSDBA" while Devart keeps two properties, so SplitCombinedUser and CombineUser translate
 * between the forms.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZalriLio.ConnectionStringConverter.Connection.Oracle;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.Oracle
{
    /// <summary>
    /// Overrides one Convert per direction of the JdbcOracleThin and DevartOracle pair. Apart from
    /// the readonly platform check, no state is kept between calls, so one instance can convert any
    /// number of connections in turn.
    /// </summary>
    public sealed class DevartOracleToJdbcOracleConverter : BaseConnectionConverter<JdbcOracleThin, DevartOracle>
    {
        /// <summary>
        /// Platform check consulted only by JdbcTnsToDevart. It is read once per JDBC TNS
        /// conversion and, being readonly, is never reassigned after construction.
        /// </summary>
        private readonly IOsProvider _osProvider;

        /// <summary>
        /// Uses the concrete OsProvider, so the Direct flag produced for JDBC TNS conversions
        /// follows the platform this process runs on.
        /// </summary>
        public DevartOracleToJdbcOracleConverter()
        {
            _osProvider = new OsProvider();
        }

        /// <summary>
        /// Accepts any IOsProvider, letting the caller decide which platform the TNS route sees.
        /// The argument is stored as given with no null check. A null provider only shows up when
        /// JdbcTnsToDevart calls IsOSPlatform, which then throws NullReferenceException.
        /// </summary>
        public DevartOracleToJdbcOracleConverter(IOsProvider ios)
        {
            _osProvider = ios;
        }

        /// <summary>
        /// JDBC to Devart. TnsEntryName alone picks the route: any non-null value, the empty string
        /// included, goes through JdbcTnsToDevart, and only null goes through JdbcThinToDevart.
        /// When both a TNS name and a host are set, the TNS route wins and the host fields are
        /// handed to Unmapped instead of being copied.
        /// </summary>
        public override ConversionResult<DevartOracle> Convert(JdbcOracleThin connection)
        {
            // A fresh list per call, so reports from an earlier conversion never leak into this
            // result.
            var errors = new List<ConversionError>();

            // errors.Add converts as a method group to the Action<ConversionError> the route
            // methods expect. Every report therefore lands straight in this list, in the order the
            // route makes its calls.
            var targetConnection = connection.TnsEntryName != null
                ? JdbcTnsToDevart(connection, errors.Add)
                : JdbcThinToDevart(connection, errors.Add);

            // The converted connection is returned even when errors were collected. Reports travel
            // alongside the result rather than making the conversion throw.
            return new ConversionResult<DevartOracle>(targetConnection, errors);
        }

        public override ConversionResult<JdbcOracleThin> Convert(DevartOracle connection)
        {
            var errors = new List<ConversionError>();

            // Only an explicit Direct of false takes the TNS route; every other value goes to
            // DevartDirectToJdbc. Comparing with false instead of negating matters if Direct is a
            // nullable bool: an unset value then falls to the direct route.
            var targetConnection = connection.Direct == false
                ? DevartTnsToJdbc(connection, errors.Add)
                : DevartDirectToJdbc(connection, errors.Add);

            return new ConversionResult<JdbcOracleThin>(targetConnection, errors);
        }

        /// <summary>
        /// Builds a JDBC connection that names a TNS alias. In this mode Devart's Server holds the
        /// alias, so it becomes TnsEntryName. Host, port, service, timeout and SSL fields have no
        /// place in an alias-based JDBC connection and are only handed to Unmapped. Example: Server
        /// "ORCL", User "sys" and ConnectMode SysDba give TnsEntryName "ORCL" and User "sys AS
        /// SYSDBA".
        /// </summary>
        private static JdbcOracleThin DevartTnsToJdbc(DevartOracle c, Action<ConversionError> error)
        {
            // Each call passes the error callback, the value and its property name as text, so
            // whatever Unmapped reports is tagged with that name. The names are string literals,
            // so renaming a property does not update the text that appears in reports.
            ConverterUtils.Unmapped(error, c.ClientId, "ClientId");
            ConverterUtils.Unmapped(error, c.ConnectionClass, "ConnectionClass");
            ConverterUtils.Unmapped(error, c.ConnectionLifetime, "ConnectionLifetime");
            // ConnectionTimeout is listed here, but DevartDirectToJdbc copies it to
            // ThinNetConnectTimeout. The JDBC result of this route carries no timeout at all.
            ConverterUtils.Unmapped(error, c.ConnectionTimeout, "ConnectionTimeout");
            ConverterUtils.Unmapped(error, c.DefaultCommandTimeout, "DefaultCommandTimeout");
            ConverterUtils.Unmapped(error, c.DefaultFetchSize, "DefaultFetchSize");
            ConverterUtils.Unmapped(error, c.DescribeStoredProcedure, "DescribeStoredProcedure");
            ConverterUtils.Unmapped(error, c.Enlist, "Enlist");
            ConverterUtils.Unmapped(error, c.HaEvents, "HaEvents");
            ConverterUtils.Unmapped(error, c.Home, "Home");
            ConverterUtils.Unmapped(error, c.InitializationCommand, "InitializationCommand");
            ConverterUtils.Unmapped(error, c.LicenseKey, "LicenseKey");
            ConverterUtils.Unmapped(error, c.LobBlockSize, "LobBlockSize");
            ConverterUtils.Unmapped(error, c.MaxPoolSize, "MaxPoolSize");
            ConverterUtils.Unmapped(error, c.MinPoolSize, "MinPoolSize");
            ConverterUtils.Unmapped(error, c.NumberMappings, "NumberMappings");
            ConverterUtils.Unmapped(error, c.OciSessionPooling, "OciSessionPooling");
            ConverterUtils.Unmapped(error, c.OciSessionPoolAllowWaiting, "OciSessionPoolAllowWaiting");
            ConverterUtils.Unmapped(error, c.OciSessionPoolConnectionLifetime, "OciSessionPoolConnectionLifetime");
            ConverterUtils.Unmapped(error, c.OciSessionPoolIncrement, "OciSessionPoolIncrement");
            ConverterUtils.Unmapped(error, c.OciSessionPoolMaxSize, "OciSessionPoolMaxSize");
            ConverterUtils.Unmapped(error, c.OciSessionPoolMinSize, "OciSessionPoolMinSize");
            ConverterUtils.Unmapped(error, c.OciSessionPoolPassword, "OciSessionPoolPassword");
            ConverterUtils.Unmapped(error, c.OciSessionPoolUserId, "OciSessionPoolUserId");
            ConverterUtils.Unmapped(error, c.OraMts, "OraMts");
            ConverterUtils.Unmapped(error, c.PassParametersByName, "PassParametersByName");
            ConverterUtils.Unmapped(error, c.Pooling, "Pooling");
            // Port, ServiceName and ServiceId are copied by the direct route. Here the alias
            // stands in for them, so they are only handed to Unmapped.
            ConverterUtils.Unmapped(error, c.Port, "Port");
            ConverterUtils.Unmapped(error, c.RunOnceCommand, "RunOnceCommand");
            ConverterUtils.Unmapped(error, c.ServiceName, "ServiceName");
            ConverterUtils.Unmapped(error, c.ServiceId, "ServiceId");
            ConverterUtils.Unmapped(error, c.SshAuthenticationType, "SshAuthenticationType");
            ConverterUtils.Unmapped(error, c.SshCipherList, "SshCipherList");
            ConverterUtils.Unmapped(error, c.SshHost, "SshHost");
            ConverterUtils.Unmapped(error, c.SshHostKey, "SshHostKey");
            ConverterUtils.Unmapped(error, c.SshPassphrase, "SshPassphrase");
            ConverterUtils.Unmapped(error, c.SshPassword, "SshPassword");
            ConverterUtils.Unmapped(error, c.SshPort, "SshPort");
            ConverterUtils.Unmapped(error, c.SshPrivateKey, "SshPrivateKey");
            ConverterUtils.Unmapped(error, c.SshStrictHostKeyCheck, "SshStrictHostKeyCheck");
            ConverterUtils.Unmapped(error, c.SshUser, "SshUser");
            ConverterUtils.Unmapped(error, c.SslCert, "SslCert");
            // SslServerCertDn and SslWalletPath become ThinSslServerCertDn and WalletLocation on
            // the direct route. This route drops them after the Unmapped call.
            ConverterUtils.Unmapped(error, c.SslServerCertDn, "SslServerCertDn");
            ConverterUtils.Unmapped(error, c.SslWalletPath, "SslWalletPath");
            ConverterUtils.Unmapped(error, c.StatementCachePurge, "StatementCachePurge");
            ConverterUtils.Unmapped(error, c.StatementCacheSize, "StatementCacheSize");
            ConverterUtils.Unmapped(error, c.TransportScopeLocal, "TransportScopeLocal");
            ConverterUtils.Unmapped(error, c.TrimFixedChar, "TrimFixedChar");
            ConverterUtils.Unmapped(error, c.Unicode, "Unicode");
            ConverterUtils.Unmapped(error, c.UsePerformanceMonitor, "UsePerformanceMonitor");
            ConverterUtils.Unmapped(error, c.ValidateConnection, "ValidateConnection");

            // Only three properties carry over, and CombineUser folds ConnectMode into the single
            // JDBC user field so the role survives. A null Server leaves TnsEntryName null.
            // Converting that result back would then go through JdbcThinToDevart rather than the
            // TNS route.
            return new JdbcOracleThin
            {
                TnsEntryName = c.Server,
                User = CombineUser(c.User, c.ConnectMode),
                Password = c.Password,
            };
        }

        /// <summary>
        /// Builds a JDBC connection addressed by host, port and service. Server becomes ServerName,
        /// and both service fields are copied as they stand, so both arrive if both are set.
        /// TnsEntryName is not assigned here. As long as that property starts out null, feeding the
        /// result back through Convert keeps it on the host-and-port route.
        /// </summary>
        private static JdbcOracleThin DevartDirectToJdbc(DevartOracle c, Action<ConversionError> error)
        {
            // This list equals the TNS route's list minus the six fields copied below: Port,
            // ServiceName, ServiceId, ConnectionTimeout, SslServerCertDn and SslWalletPath.
            ConverterUtils.Unmapped(error, c.ClientId, "ClientId");
            ConverterUtils.Unmapped(error, c.ConnectionClass, "ConnectionClass");
            ConverterUtils.Unmapped(error, c.ConnectionLifetime, "ConnectionLifetime");
            ConverterUtils.Unmapped(error, c.DefaultCommandTimeout, "DefaultCommandTimeout");
            ConverterUtils.Unmapped(error, c.DefaultFetchSize, "DefaultFetchSize");
            ConverterUtils.Unmapped(error, c.DescribeStoredProcedure, "DescribeStoredProcedure");
            ConverterUtils.Unmapped(error, c.Enlist, "Enlist");
            ConverterUtils.Unmapped(error, c.HaEvents, "HaEvents");
            ConverterUtils.Unmapped(error, c.Home, "Home");
            ConverterUtils.Unmapped(error, c.InitializationCommand, "InitializationCommand");
            ConverterUtils.Unmapped(error, c.LicenseKey, "LicenseKey");
            ConverterUtils.Unmapped(error, c.LobBlockSize, "LobBlockSize");
            ConverterUtils.Unmapped(error, c.MaxPoolSize, "MaxPoolSize");
            ConverterUtils.Unmapped(error, c.MinPoolSize, "MinPoolSize");
            ConverterUtils.Unmapped(error, c.NumberMappings, "NumberMappings");
            ConverterUtils.Unmapped(error, c.OciSessionPooling, "OciSessionPooling");
            ConverterUtils.Unmapped(error, c.OciSessionPoolAllowWaiting, "OciSessionPoolAllowWaiting");
            ConverterUtils.Unmapped(error, c.OciSessionPoolConnectionLifetime, "OciSessionPoolConnectionLifetime");
            ConverterUtils.Unmapped(error, c.OciSessionPoolIncrement, "OciSessionPoolIncrement");
            ConverterUtils.Unmapped(error, c.OciSessionPoolMaxSize, "OciSessionPoolMaxSize");
            ConverterUtils.Unmapped(error, c.OciSessionPoolMinSize, "OciSessionPoolMinSize");
            ConverterUtils.Unmapped(error, c.OciSessionPoolPassword, "OciSessionPoolPassword");
            ConverterUtils.Unmapped(error, c.OciSessionPoolUserId, "OciSessionPoolUserId");
            ConverterUtils.Unmapped(error, c.OraMts, "OraMts");
            ConverterUtils.Unmapped(error, c.PassParametersByName, "PassParametersByName");
            ConverterUtils.Unmapped(error, c.Pooling, "Pooling");
            ConverterUtils.Unmapped(error, c.RunOnceCommand, "RunOnceCommand");
            ConverterUtils.Unmapped(error, c.SshAuthenticationType, "SshAuthenticationType");
            ConverterUtils.Unmapped(error, c.SshCipherList, "SshCipherList");
            ConverterUtils.Unmapped(error, c.SshHost, "SshHost");
            ConverterUtils.Unmapped(error, c.SshHostKey, "SshHostKey");
            ConverterUtils.Unmapped(error, c.SshPassphrase, "SshPassphrase");
            ConverterUtils.Unmapped(error, c.SshPassword, "SshPassword");
            ConverterUtils.Unmapped(error, c.SshPort, "SshPort");
            ConverterUtils.Unmapped(error, c.SshPrivateKey, "SshPrivateKey");
            ConverterUtils.Unmapped(error, c.SshStrictHostKeyCheck, "SshStrictHostKeyCheck");
            ConverterUtils.Unmapped(error, c.SshUser, "SshUser");
            // SslCert is handed to Unmapped on both Devart routes, while the server DN and wallet
            // path are copied on this one.
            ConverterUtils.Unmapped(error, c.SslCert, "SslCert");
            ConverterUtils.Unmapped(error, c.StatementCachePurge, "StatementCachePurge");
            ConverterUtils.Unmapped(error, c.StatementCacheSize, "StatementCacheSize");
            ConverterUtils.Unmapped(error, c.TransportScopeLocal, "TransportScopeLocal");
            ConverterUtils.Unmapped(error, c.TrimFixedChar, "TrimFixedChar");
            ConverterUtils.Unmapped(error, c.Unicode, "Unicode");
            ConverterUtils.Unmapped(error, c.UsePerformanceMonitor, "UsePerformanceMonitor");
            ConverterUtils.Unmapped(error, c.ValidateConnection, "ValidateConnection");

            // ConnectionTimeout is assigned to ThinNetConnectTimeout as is, and the wallet path
            // becomes WalletLocation. Example: User "admin" with ConnectMode SysOper becomes
            // "admin AS SYSOPER". The same user with a null ConnectMode stays "admin".
            return new JdbcOracleThin
            {
                ServerName = c.Server,
                PortNumber = c.Port,
                ServiceId = c.ServiceId,
                ServiceName = c.ServiceName,
                User = CombineUser(c.User, c.ConnectMode),
                Password = c.Password,
                ThinNetConnectTimeout = c.ConnectionTimeout,
                ThinSslServerCertDn = c.SslServerCertDn,
                WalletLocation = c.SslWalletPath,
            };
        }

        /// <summary>
        /// JDBC TNS alias to Devart. This is the only instance route because it needs the platform
        /// check: Direct comes out false on Windows and true elsewhere. The same JDBC input
        /// therefore yields a different DevartOracle depending on where the code runs.
        /// </summary>
        private DevartOracle JdbcTnsToDevart(JdbcOracleThin c, Action<ConversionError> error)
        {
            // ServerName, NetworkProtocol, PortNumber, ServiceName and ServiceId belong to a
            // host-and-port connection. With an alias set they are handed to Unmapped rather than
            // copied, so a JDBC connection carrying both forms loses its host details.
            ConverterUtils.Unmapped(error, c.ServerName, "ServerName");
            ConverterUtils.Unmapped(error, c.NetworkProtocol, "NetworkProtocol");
            ConverterUtils.Unmapped(error, c.PortNumber, "PortNumber");
            ConverterUtils.Unmapped(error, c.ServiceName, "ServiceName");
            ConverterUtils.Unmapped(error, c.ServiceId, "ServiceId");
            // From here on, the entries match JdbcThinToDevart's list, except that
            // ThinNetConnectTimeout, ThinSslServerCertDn and WalletLocation appear only here. The
            // thin route copies those three into the Devart result instead.
            ConverterUtils.Unmapped(error, c.AccessToken, "AccessToken");
            ConverterUtils.Unmapped(error, c.AccumulateBatchResult, "AccumulateBatchResult");
            ConverterUtils.Unmapped(error, c.AllowedLogonVersion, "AllowedLogonVersion");
            ConverterUtils.Unmapped(error, c.AutoCommitSpecCompliant, "AutoCommitSpecCompliant");
            ConverterUtils.Unmapped(error, c.AutoCommit, "AutoCommit");
            ConverterUtils.Unmapped(error, c.BackwardCompatibleUpdateableResultSet, "BackwardCompatibleUpdateableResultSet");
            ConverterUtils.Unmapped(error, c.CommitOption, "CommitOption");
            ConverterUtils.Unmapped(error, c.ConfigFile, "ConfigFile");
            ConverterUtils.Unmapped(error, c.ContinueBatchOnError, "ContinueBatchOnError");
            ConverterUtils.Unmapped(error, c.ConvertNCharLiterals, "ConvertNCharLiterals");
            ConverterUtils.Unmapped(error, c.CreateDescriptorUseCurrentSchemaForSchemaName, "CreateDescriptorUseCurrentSchemaForSchemaName");
            ConverterUtils.Unmapped(error, c.DefaultConnectionValidation, "DefaultConnectionValidation");
            ConverterUtils.Unmapped(error, c.DefaultExecuteBatch, "DefaultExecuteBatch");
            ConverterUtils.Unmapped(error, c.DefaultLobPrefetchSize, "DefaultLobPrefetchSize");
            ConverterUtils.Unmapped(error, c.DefaultRowPrefetch, "DefaultRowPrefetch");
            ConverterUtils.Unmapped(error, c.DefaultNChar, "DefaultNChar");
            ConverterUtils.Unmapped(error, c.DisableDefineColumnType, "DisableDefineColumnType");
            ConverterUtils.Unmapped(error, c.DmsParentName, "DmsParentName");
            ConverterUtils.Unmapped(error, c.DmsParentType, "DmsParentType");
            ConverterUtils.Unmapped(error, c.DmsStatementCachingMetrics, "DmsStatementCachingMetrics");
            ConverterUtils.Unmapped(error, c.DmsStatementMetrics, "DmsStatementMetrics");
            ConverterUtils.Unmapped(error, c.DownHostsTimeout, "DownHostsTimeout");
            ConverterUtils.Unmapped(error, c.DrcpMultiplexingInRequestApis, "DrcpMultiplexingInRequestApis");
            ConverterUtils.Unmapped(error, c.DrcpPlsqlCallback, "DrcpPlsqlCallback");
            ConverterUtils.Unmapped(error, c.DrcpTagName, "DrcpTagName");
            ConverterUtils.Unmapped(error, c.DriverNameAttribute, "DriverNameAttribute");
            ConverterUtils.Unmapped(error, c.EditionName, "EditionName");
            ConverterUtils.Unmapped(error, c.EnableAcSupport, "EnableAcSupport");
            ConverterUtils.Unmapped(error, c.EnableDataInLocator, "EnableDataInLocator");
            ConverterUtils.Unmapped(error, c.EnableImplicitRequests, "EnableImplicitRequests");
            ConverterUtils.Unmapped(error, c.EnableQueryResultCache, "EnableQueryResultCache");
            ConverterUtils.Unmapped(error, c.EnableReadDataInLocator, "EnableReadDataInLocator");
            ConverterUtils.Unmapped(error, c.EnableResultSetCache, "EnableResultSetCache");
            ConverterUtils.Unmapped(error, c.EnableTempLobRefCount, "EnableTempLobRefCount");
            ConverterUtils.Unmapped(error, c.EnableTgSupport, "EnableTgSupport");
            ConverterUtils.Unmapped(error, c.FanEnabled, "FanEnabled");
            ConverterUtils.Unmapped(error, c.FixedString, "FixedString");
            ConverterUtils.Unmapped(error, c.ImplicitStatementCacheSize, "ImplicitStatementCacheSize");
            ConverterUtils.Unmapped(error, c.InBandNotification, "InBandNotification");
            ConverterUtils.Unmapped(error, c.IncludeSynonyms, "IncludeSynonyms");
            ConverterUtils.Unmapped(error, c.InternalLogon, "InternalLogon");
            ConverterUtils.Unmapped(error, c.J2Ee13Compliant, "J2Ee13Compliant");
            ConverterUtils.Unmapped(error, c.JdbcStandardBehavior, "JdbcStandardBehavior");
            ConverterUtils.Unmapped(error, c.LobStreamPosStandardCompliant, "LobStreamPosStandardCompliant");
            ConverterUtils.Unmapped(error, c.LoginTimeout, "LoginTimeout");
            ConverterUtils.Unmapped(error, c.MapDateToTimestamp, "MapDateToTimestamp");
            ConverterUtils.Unmapped(error, c.MaxCachedBufferSize, "MaxCachedBufferSize");
            ConverterUtils.Unmapped(error, c.NetKeepalive, "NetKeepalive");
            ConverterUtils.Unmapped(error, c.NetworkCompression, "NetworkCompression");
            ConverterUtils.Unmapped(error, c.NetworkCompressionLevels, "NetworkCompressionLevels");
            ConverterUtils.Unmapped(error, c.NetworkCompressionThreshold, "NetworkCompressionThreshold");
            ConverterUtils.Unmapped(error, c.NewPassword, "NewPassword");
            ConverterUtils.Unmapped(error, c.OnsProtocol, "OnsProtocol");
            ConverterUtils.Unmapped(error, c.OnsWalletFile, "OnsWalletFile");
            ConverterUtils.Unmapped(error, c.OnsWalletPassword, "OnsWalletPassword");
            ConverterUtils.Unmapped(error, c.PasswordAuthentication, "PasswordAuthentication");
            ConverterUtils.Unmapped(error, c.PrelimAuth, "PrelimAuth");
            ConverterUtils.Unmapped(error, c.ProcessEscapes, "ProcessEscapes");
            ConverterUtils.Unmapped(error, c.ProxyClientName, "ProxyClientName");
            ConverterUtils.Unmapped(error, c.ReadOnlyInstanceAllowed, "ReadOnlyInstanceAllowed");
            ConverterUtils.Unmapped(error, c.ReportRemarks, "ReportRemarks");
            ConverterUtils.Unmapped(error, c.RequestSizeLimit, "RequestSizeLimit");
            ConverterUtils.Unmapped(error, c.ResourceManagerId, "ResourceManagerId");
            ConverterUtils.Unmapped(error, c.RestrictGetTables, "RestrictGetTables");
            ConverterUtils.Unmapped(error, c.RetainV9BindBehavior, "RetainV9BindBehavior");
            ConverterUtils.Unmapped(error, c.SetFloatAndDoubleUseBinary, "SetFloatAndDoubleUseBinary");
            ConverterUtils.Unmapped(error, c.SocksProxyHost, "SocksProxyHost");
            ConverterUtils.Unmapped(error, c.SocksProxyPort, "SocksProxyPort");
            ConverterUtils.Unmapped(error, c.SocksRemoteDns, "SocksRemoteDns");
            ConverterUtils.Unmapped(error, c.SqlErrorTranslationFile, "SqlErrorTranslationFile");
            ConverterUtils.Unmapped(error, c.SqlTranslationProfile, "SqlTranslationProfile");
            ConverterUtils.Unmapped(error, c.SslContextProtocol, "SslContextProtocol");
            ConverterUtils.Unmapped(error, c.StrictAsciiConversion, "StrictAsciiConversion");
            ConverterUtils.Unmapped(error, c.TcpKeepCount, "TcpKeepCount");
            ConverterUtils.Unmapped(error, c.TcpKeepInterval, "TcpKeepInterval");
            ConverterUtils.Unmapped(error, c.ThinForceDnsLoadBalancing, "ThinForceDnsLoadBalancing");
            ConverterUtils.Unmapped(error, c.ThinHttpsProxyHost, "ThinHttpsProxyHost");
            ConverterUtils.Unmapped(error, c.ThinHttpsProxyPort, "ThinHttpsProxyPort");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslKeystore, "ThinJavaxNetSslKeystore");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslKeystorePassword, "ThinJavaxNetSslKeystorePassword");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslKeystoreType, "ThinJavaxNetSslKeystoreType");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslTrustStore, "ThinJavaxNetSslTrustStore");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslTrustStorePassword, "ThinJavaxNetSslTrustStorePassword");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslTrustStoreType, "ThinJavaxNetSslTrustStoreType");
            ConverterUtils.Unmapped(error, c.ThinJndiLdapConnectTimeout, "ThinJndiLdapConnectTimeout");
            ConverterUtils.Unmapped(error, c.ThinLdapReadTimeout, "ThinLdapReadTimeout");
            ConverterUtils.Unmapped(error, c.ThinLdapSecurityAuthentication, "ThinLdapSecurityAuthentication");
            ConverterUtils.Unmapped(error, c.ThinLdapSecurityCredentials, "ThinLdapSecurityCredentials");
            ConverterUtils.Unmapped(error, c.ThinLdapSecurityPrincipal, "ThinLdapSecurityPrincipal");
            ConverterUtils.Unmapped(error, c.ThinLdapSslCipherSuites, "ThinLdapSslCipherSuites");
            ConverterUtils.Unmapped(error, c.ThinLdapSslContextProtocol, "ThinLdapSslContextProtocol");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyManagerFactoryAlgorithm, "ThinLdapSslKeyManagerFactoryAlgorithm");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyStore, "ThinLdapSslKeyStore");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyStorePassword, "ThinLdapSslKeyStorePassword");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyStoreType, "ThinLdapSslKeyStoreType");
            ConverterUtils.Unmapped(error, c.ThinLdapSslTrustStore, "ThinLdapSslTrustStore");
            ConverterUtils.Unmapped(error, c.ThinLdapSslTrustStorePassword, "ThinLdapSslTrustStorePassword");
            ConverterUtils.Unmapped(error, c.ThinLdapSslTrustStoreType, "ThinLdapSslTrustStoreType");
            ConverterUtils.Unmapped(error, c.ThinLdapSslVersions, "ThinLdapSslVersions");
            ConverterUtils.Unmapped(error, c.ThinLdapSslWalletLocation, "ThinLdapSslWalletLocation");
            ConverterUtils.Unmapped(error, c.ThinLdapSslWalletPasswordLocation, "ThinLdapSslWalletPasswordLocation");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrbJaasLoginModule, "ThinNetAuthenticationKrbJaasLoginModule");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrbRealm, "ThinNetAuthenticationKrbRealm");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrb5CcName, "ThinNetAuthenticationKrb5CcName");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrb5Mutual, "ThinNetAuthenticationKrb5Mutual");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationServices, "ThinNetAuthenticationServices");
            ConverterUtils.Unmapped(error, c.ThinNetChecksumLevel, "ThinNetChecksumLevel");
            ConverterUtils.Unmapped(error, c.ThinNetChecksumTypes, "ThinNetChecksumTypes");
            // ThinNetConnectTimeout becomes Devart ConnectionTimeout only on the thin route; the
            // Devart result here gets no timeout.
            ConverterUtils.Unmapped(error, c.ThinNetConnectTimeout, "ThinNetConnectTimeout");
            ConverterUtils.Unmapped(error, c.ThinNetConnectionIdPrefix, "ThinNetConnectionIdPrefix");
            ConverterUtils.Unmapped(error, c.ThinNetDisableOutOfBandBreak, "ThinNetDisableOutOfBandBreak");
            ConverterUtils.Unmapped(error, c.ThinNetEncryptionLevel, "ThinNetEncryptionLevel");
            ConverterUtils.Unmapped(error, c.ThinNetSetFipsMode, "ThinNetSetFipsMode");
            ConverterUtils.Unmapped(error, c.ThinNetUseZeroCopyIo, "ThinNetUseZeroCopyIo");
            ConverterUtils.Unmapped(error, c.ThinOutboundConnectTimeout, "ThinOutboundConnectTimeout");
            ConverterUtils.Unmapped(error, c.ThinReadTimeout, "ThinReadTimeout");
            ConverterUtils.Unmapped(error, c.ThinSslCertificateAlias, "ThinSslCertificateAlias");
            ConverterUtils.Unmapped(error, c.ThinSslCipherSuites, "ThinSslCipherSuites");
            ConverterUtils.Unmapped(error, c.ThinSslKeyManagerFactoryAlgorithm, "ThinSslKeyManagerFactoryAlgorithm");
            ConverterUtils.Unmapped(error, c.ThinSslServerCertDn, "ThinSslServerCertDn");
            ConverterUtils.Unmapped(error, c.ThinSslServerCertDnMatch, "ThinSslServerCertDnMatch");
            ConverterUtils.Unmapped(error, c.ThinSslTrustManagerFactoryAlgorithm, "ThinSslTrustManagerFactoryAlgorithm");
            ConverterUtils.Unmapped(error, c.ThinSslVersion, "ThinSslVersion");
            ConverterUtils.Unmapped(error, c.ThinTcpNoDelay, "ThinTcpNoDelay");
            ConverterUtils.Unmapped(error, c.ThinUseJceApi, "ThinUseJceApi");
            ConverterUtils.Unmapped(error, c.ThinVSessionEName, "ThinVSessionEName");
            ConverterUtils.Unmapped(error, c.ThinVSessionIName, "ThinVSessionIName");
            ConverterUtils.Unmapped(error, c.ThinVSessionMachine, "ThinVSessionMachine");
            ConverterUtils.Unmapped(error, c.ThinVSessionOsUser, "ThinVSessionOsUser");
            ConverterUtils.Unmapped(error, c.ThinVSessionProcess, "ThinVSessionProcess");
            ConverterUtils.Unmapped(error, c.ThinVSessionProgram, "ThinVSessionProgram");
            ConverterUtils.Unmapped(error, c.ThinVSessionTerminal, "ThinVSessionTerminal");
            ConverterUtils.Unmapped(error, c.TimestampTzInGmt, "TimestampTzInGmt");
            ConverterUtils.Unmapped(error, c.TimeZoneAsRegion, "TimeZoneAsRegion");
            // TnsAdmin is handed to Unmapped on both JDBC routes, so the Devart result receives
            // the alias name alone.
            ConverterUtils.Unmapped(error, c.TnsAdmin, "TnsAdmin");
            ConverterUtils.Unmapped(error, c.TokenAuthentication, "TokenAuthentication");
            ConverterUtils.Unmapped(error, c.TokenLocation, "TokenLocation");
            ConverterUtils.Unmapped(error, c.Use1900AsYearForTime, "Use1900AsYearForTime");
            ConverterUtils.Unmapped(error, c.UseDrcpMultipleTag, "UseDrcpMultipleTag");
            ConverterUtils.Unmapped(error, c.UseFetchSizeWithLongColumn, "UseFetchSizeWithLongColumn");
            ConverterUtils.Unmapped(error, c.UseShardingDriverConnection, "UseShardingDriverConnection");
            ConverterUtils.Unmapped(error, c.UseThreadLocalBufferCache, "UseThreadLocalBufferCache");
            // WalletLocation feeds SslWalletPath on the thin route; here it is reported like the
            // rest.
            ConverterUtils.Unmapped(error, c.WalletLocation, "WalletLocation");
            ConverterUtils.Unmapped(error, c.WalletPassword, "WalletPassword");

            // Splits the combined JDBC user text into a name and a connect mode, because Devart
            // keeps the two separately. An unrecognised role is dropped during the split.
            var (user, connectMode) = SplitCombinedUser(c.User);

            // Direct false is what Convert(DevartOracle) needs to send the result back through
            // DevartTnsToJdbc. On a non-Windows platform Direct becomes true, so the alias ends up
            // in Server of a direct connection. Converting that back takes DevartDirectToJdbc and
            // yields ServerName rather than TnsEntryName.
            return new DevartOracle
            {
                Direct = !_osProvider.IsOSPlatform(OSPlatform.Windows),
                Server = c.TnsEntryName,
                User = user,
                Password = c.Password,
                ConnectMode = connectMode,
            };
        }

        /// <summary>
        /// JDBC host-and-port connection to Devart, reached only when TnsEntryName is null.
        /// Address, service, timeout, server DN and wallet location copy across one to one. Direct
        /// is set to true regardless of platform, unlike on the TNS route, so this method needs no
        /// instance state.
        /// </summary>
        private static DevartOracle JdbcThinToDevart(JdbcOracleThin c, Action<ConversionError> error)
        {
            // LDAP and LDAPS each get one UnmappedValue report labelled "Ldap". Any other
            // NetworkProtocol value, null included, produces no report here. NetworkProtocol is
            // never copied to the result, so only these two values are flagged when dropped.
            if (c.NetworkProtocol is JdbcOracleThin.NetworkProtocolValues.Ldap or JdbcOracleThin.NetworkProtocolValues.Ldaps)
            {
                ConverterUtils.UnmappedValue(error, "Ldap", "NetworkProtocol");
            }
            // Same entries as the TNS route's list, minus the timeout, server DN and wallet
            // location that this route copies below.
            ConverterUtils.Unmapped(error, c.AccessToken, "AccessToken");
            ConverterUtils.Unmapped(error, c.AccumulateBatchResult, "AccumulateBatchResult");
            ConverterUtils.Unmapped(error, c.AllowedLogonVersion, "AllowedLogonVersion");
            ConverterUtils.Unmapped(error, c.AutoCommitSpecCompliant, "AutoCommitSpecCompliant");
            ConverterUtils.Unmapped(error, c.AutoCommit, "AutoCommit");
            ConverterUtils.Unmapped(error, c.BackwardCompatibleUpdateableResultSet, "BackwardCompatibleUpdateableResultSet");
            ConverterUtils.Unmapped(error, c.CommitOption, "CommitOption");
            ConverterUtils.Unmapped(error, c.ConfigFile, "ConfigFile");
            ConverterUtils.Unmapped(error, c.ContinueBatchOnError, "ContinueBatchOnError");
            ConverterUtils.Unmapped(error, c.ConvertNCharLiterals, "ConvertNCharLiterals");
            ConverterUtils.Unmapped(error, c.CreateDescriptorUseCurrentSchemaForSchemaName, "CreateDescriptorUseCurrentSchemaForSchemaName");
            ConverterUtils.Unmapped(error, c.DefaultConnectionValidation, "DefaultConnectionValidation");
            ConverterUtils.Unmapped(error, c.DefaultExecuteBatch, "DefaultExecuteBatch");
            ConverterUtils.Unmapped(error, c.DefaultLobPrefetchSize, "DefaultLobPrefetchSize");
            ConverterUtils.Unmapped(error, c.DefaultRowPrefetch, "DefaultRowPrefetch");
            ConverterUtils.Unmapped(error, c.DefaultNChar, "DefaultNChar");
            ConverterUtils.Unmapped(error, c.DisableDefineColumnType, "DisableDefineColumnType");
            ConverterUtils.Unmapped(error, c.DmsParentName, "DmsParentName");
            ConverterUtils.Unmapped(error, c.DmsParentType, "DmsParentType");
            ConverterUtils.Unmapped(error, c.DmsStatementCachingMetrics, "DmsStatementCachingMetrics");
            ConverterUtils.Unmapped(error, c.DmsStatementMetrics, "DmsStatementMetrics");
            ConverterUtils.Unmapped(error, c.DownHostsTimeout, "DownHostsTimeout");
            ConverterUtils.Unmapped(error, c.DrcpMultiplexingInRequestApis, "DrcpMultiplexingInRequestApis");
            ConverterUtils.Unmapped(error, c.DrcpPlsqlCallback, "DrcpPlsqlCallback");
            ConverterUtils.Unmapped(error, c.DrcpTagName, "DrcpTagName");
            ConverterUtils.Unmapped(error, c.DriverNameAttribute, "DriverNameAttribute");
            ConverterUtils.Unmapped(error, c.EditionName, "EditionName");
            ConverterUtils.Unmapped(error, c.EnableAcSupport, "EnableAcSupport");
            ConverterUtils.Unmapped(error, c.EnableDataInLocator, "EnableDataInLocator");
            ConverterUtils.Unmapped(error, c.EnableImplicitRequests, "EnableImplicitRequests");
            ConverterUtils.Unmapped(error, c.EnableQueryResultCache, "EnableQueryResultCache");
            ConverterUtils.Unmapped(error, c.EnableReadDataInLocator, "EnableReadDataInLocator");
            ConverterUtils.Unmapped(error, c.EnableResultSetCache, "EnableResultSetCache");
            ConverterUtils.Unmapped(error, c.EnableTempLobRefCount, "EnableTempLobRefCount");
            ConverterUtils.Unmapped(error, c.EnableTgSupport, "EnableTgSupport");
            ConverterUtils.Unmapped(error, c.FanEnabled, "FanEnabled");
            ConverterUtils.Unmapped(error, c.FixedString, "FixedString");
            ConverterUtils.Unmapped(error, c.ImplicitStatementCacheSize, "ImplicitStatementCacheSize");
            ConverterUtils.Unmapped(error, c.InBandNotification, "InBandNotification");
            ConverterUtils.Unmapped(error, c.IncludeSynonyms, "IncludeSynonyms");
            ConverterUtils.Unmapped(error, c.InternalLogon, "InternalLogon");
            ConverterUtils.Unmapped(error, c.J2Ee13Compliant, "J2Ee13Compliant");
            ConverterUtils.Unmapped(error, c.JdbcStandardBehavior, "JdbcStandardBehavior");
            ConverterUtils.Unmapped(error, c.LobStreamPosStandardCompliant, "LobStreamPosStandardCompliant");
            ConverterUtils.Unmapped(error, c.LoginTimeout, "LoginTimeout");
            ConverterUtils.Unmapped(error, c.MapDateToTimestamp, "MapDateToTimestamp");
            ConverterUtils.Unmapped(error, c.MaxCachedBufferSize, "MaxCachedBufferSize");
            ConverterUtils.Unmapped(error, c.NetKeepalive, "NetKeepalive");
            ConverterUtils.Unmapped(error, c.NetworkCompression, "NetworkCompression");
            ConverterUtils.Unmapped(error, c.NetworkCompressionLevels, "NetworkCompressionLevels");
            ConverterUtils.Unmapped(error, c.NetworkCompressionThreshold, "NetworkCompressionThreshold");
            ConverterUtils.Unmapped(error, c.NewPassword, "NewPassword");
            ConverterUtils.Unmapped(error, c.OnsProtocol, "OnsProtocol");
            ConverterUtils.Unmapped(error, c.OnsWalletFile, "OnsWalletFile");
            ConverterUtils.Unmapped(error, c.OnsWalletPassword, "OnsWalletPassword");
            ConverterUtils.Unmapped(error, c.PasswordAuthentication, "PasswordAuthentication");
            ConverterUtils.Unmapped(error, c.PrelimAuth, "PrelimAuth");
            ConverterUtils.Unmapped(error, c.ProcessEscapes, "ProcessEscapes");
            ConverterUtils.Unmapped(error, c.ProxyClientName, "ProxyClientName");
            ConverterUtils.Unmapped(error, c.ReadOnlyInstanceAllowed, "ReadOnlyInstanceAllowed");
            ConverterUtils.Unmapped(error, c.ReportRemarks, "ReportRemarks");
            ConverterUtils.Unmapped(error, c.RequestSizeLimit, "RequestSizeLimit");
            ConverterUtils.Unmapped(error, c.ResourceManagerId, "ResourceManagerId");
            ConverterUtils.Unmapped(error, c.RestrictGetTables, "RestrictGetTables");
            ConverterUtils.Unmapped(error, c.RetainV9BindBehavior, "RetainV9BindBehavior");
            ConverterUtils.Unmapped(error, c.SetFloatAndDoubleUseBinary, "SetFloatAndDoubleUseBinary");
            ConverterUtils.Unmapped(error, c.SocksProxyHost, "SocksProxyHost");
            ConverterUtils.Unmapped(error, c.SocksProxyPort, "SocksProxyPort");
            ConverterUtils.Unmapped(error, c.SocksRemoteDns, "SocksRemoteDns");
            ConverterUtils.Unmapped(error, c.SqlErrorTranslationFile, "SqlErrorTranslationFile");
            ConverterUtils.Unmapped(error, c.SqlTranslationProfile, "SqlTranslationProfile");
            ConverterUtils.Unmapped(error, c.SslContextProtocol, "SslContextProtocol");
            ConverterUtils.Unmapped(error, c.StrictAsciiConversion, "StrictAsciiConversion");
            ConverterUtils.Unmapped(error, c.TcpKeepCount, "TcpKeepCount");
            ConverterUtils.Unmapped(error, c.TcpKeepInterval, "TcpKeepInterval");
            ConverterUtils.Unmapped(error, c.ThinForceDnsLoadBalancing, "ThinForceDnsLoadBalancing");
            ConverterUtils.Unmapped(error, c.ThinHttpsProxyHost, "ThinHttpsProxyHost");
            ConverterUtils.Unmapped(error, c.ThinHttpsProxyPort, "ThinHttpsProxyPort");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslKeystore, "ThinJavaxNetSslKeystore");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslKeystorePassword, "ThinJavaxNetSslKeystorePassword");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslKeystoreType, "ThinJavaxNetSslKeystoreType");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslTrustStore, "ThinJavaxNetSslTrustStore");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslTrustStorePassword, "ThinJavaxNetSslTrustStorePassword");
            ConverterUtils.Unmapped(error, c.ThinJavaxNetSslTrustStoreType, "ThinJavaxNetSslTrustStoreType");
            ConverterUtils.Unmapped(error, c.ThinJndiLdapConnectTimeout, "ThinJndiLdapConnectTimeout");
            ConverterUtils.Unmapped(error, c.ThinLdapReadTimeout, "ThinLdapReadTimeout");
            ConverterUtils.Unmapped(error, c.ThinLdapSecurityAuthentication, "ThinLdapSecurityAuthentication");
            ConverterUtils.Unmapped(error, c.ThinLdapSecurityCredentials, "ThinLdapSecurityCredentials");
            ConverterUtils.Unmapped(error, c.ThinLdapSecurityPrincipal, "ThinLdapSecurityPrincipal");
            ConverterUtils.Unmapped(error, c.ThinLdapSslCipherSuites, "ThinLdapSslCipherSuites");
            ConverterUtils.Unmapped(error, c.ThinLdapSslContextProtocol, "ThinLdapSslContextProtocol");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyManagerFactoryAlgorithm, "ThinLdapSslKeyManagerFactoryAlgorithm");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyStore, "ThinLdapSslKeyStore");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyStorePassword, "ThinLdapSslKeyStorePassword");
            ConverterUtils.Unmapped(error, c.ThinLdapSslKeyStoreType, "ThinLdapSslKeyStoreType");
            ConverterUtils.Unmapped(error, c.ThinLdapSslTrustStore, "ThinLdapSslTrustStore");
            ConverterUtils.Unmapped(error, c.ThinLdapSslTrustStorePassword, "ThinLdapSslTrustStorePassword");
            ConverterUtils.Unmapped(error, c.ThinLdapSslTrustStoreType, "ThinLdapSslTrustStoreType");
            ConverterUtils.Unmapped(error, c.ThinLdapSslVersions, "ThinLdapSslVersions");
            ConverterUtils.Unmapped(error, c.ThinLdapSslWalletLocation, "ThinLdapSslWalletLocation");
            ConverterUtils.Unmapped(error, c.ThinLdapSslWalletPasswordLocation, "ThinLdapSslWalletPasswordLocation");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrbJaasLoginModule, "ThinNetAuthenticationKrbJaasLoginModule");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrbRealm, "ThinNetAuthenticationKrbRealm");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrb5CcName, "ThinNetAuthenticationKrb5CcName");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationKrb5Mutual, "ThinNetAuthenticationKrb5Mutual");
            ConverterUtils.Unmapped(error, c.ThinNetAuthenticationServices, "ThinNetAuthenticationServices");
            ConverterUtils.Unmapped(error, c.ThinNetChecksumLevel, "ThinNetChecksumLevel");
            ConverterUtils.Unmapped(error, c.ThinNetChecksumTypes, "ThinNetChecksumTypes");
            ConverterUtils.Unmapped(error, c.ThinNetConnectionIdPrefix, "ThinNetConnectionIdPrefix");
            ConverterUtils.Unmapped(error, c.ThinNetDisableOutOfBandBreak, "ThinNetDisableOutOfBandBreak");
            ConverterUtils.Unmapped(error, c.ThinNetEncryptionLevel, "ThinNetEncryptionLevel");
            ConverterUtils.Unmapped(error, c.ThinNetSetFipsMode, "ThinNetSetFipsMode");
            ConverterUtils.Unmapped(error, c.ThinNetUseZeroCopyIo, "ThinNetUseZeroCopyIo");
            ConverterUtils.Unmapped(error, c.ThinOutboundConnectTimeout, "ThinOutboundConnectTimeout");
            ConverterUtils.Unmapped(error, c.ThinReadTimeout, "ThinReadTimeout");
            ConverterUtils.Unmapped(error, c.ThinSslCertificateAlias, "ThinSslCertificateAlias");
            ConverterUtils.Unmapped(error, c.ThinSslCipherSuites, "ThinSslCipherSuites");
            ConverterUtils.Unmapped(error, c.ThinSslKeyManagerFactoryAlgorithm, "ThinSslKeyManagerFactoryAlgorithm");
            // ThinSslServerCertDnMatch is handed to Unmapped even though ThinSslServerCertDn is
            // copied. The Devart result keeps the DN without the match setting.
            ConverterUtils.Unmapped(error, c.ThinSslServerCertDnMatch, "ThinSslServerCertDnMatch");
            ConverterUtils.Unmapped(error, c.ThinSslTrustManagerFactoryAlgorithm, "ThinSslTrustManagerFactoryAlgorithm");
            ConverterUtils.Unmapped(error, c.ThinSslVersion, "ThinSslVersion");
            ConverterUtils.Unmapped(error, c.ThinTcpNoDelay, "ThinTcpNoDelay");
            ConverterUtils.Unmapped(error, c.ThinUseJceApi, "ThinUseJceApi");
            ConverterUtils.Unmapped(error, c.ThinVSessionEName, "ThinVSessionEName");
            ConverterUtils.Unmapped(error, c.ThinVSessionIName, "ThinVSessionIName");
            ConverterUtils.Unmapped(error, c.ThinVSessionMachine, "ThinVSessionMachine");
            ConverterUtils.Unmapped(error, c.ThinVSessionOsUser, "ThinVSessionOsUser");
            ConverterUtils.Unmapped(error, c.ThinVSessionProcess, "ThinVSessionProcess");
            ConverterUtils.Unmapped(error, c.ThinVSessionProgram, "ThinVSessionProgram");
            ConverterUtils.Unmapped(error, c.ThinVSessionTerminal, "ThinVSessionTerminal");
            ConverterUtils.Unmapped(error, c.TimestampTzInGmt, "TimestampTzInGmt");
            ConverterUtils.Unmapped(error, c.TimeZoneAsRegion, "TimeZoneAsRegion");
            ConverterUtils.Unmapped(error, c.TnsAdmin, "TnsAdmin");
            ConverterUtils.Unmapped(error, c.TokenAuthentication, "TokenAuthentication");
            ConverterUtils.Unmapped(error, c.TokenLocation, "TokenLocation");
            ConverterUtils.Unmapped(error, c.Use1900AsYearForTime, "Use1900AsYearForTime");
            ConverterUtils.Unmapped(error, c.UseDrcpMultipleTag, "UseDrcpMultipleTag");
            ConverterUtils.Unmapped(error, c.UseFetchSizeWithLongColumn, "UseFetchSizeWithLongColumn");
            ConverterUtils.Unmapped(error, c.UseShardingDriverConnection, "UseShardingDriverConnection");
            ConverterUtils.Unmapped(error, c.UseThreadLocalBufferCache, "UseThreadLocalBufferCache");
            // WalletPassword is handed to Unmapped while WalletLocation becomes SslWalletPath, so
            // the Devart result gets the path without the password.
            ConverterUtils.Unmapped(error, c.WalletPassword, "WalletPassword");

            // A null or empty JDBC user yields a null Devart user and no connect mode.
            var (user, connectMode) = SplitCombinedUser(c.User);

            // TnsEntryName is not read because it is null on this route. Example: ServerName
            // "db1", PortNumber 1521, ServiceName "orcl" and User "scott as sysdba" give Server
            // "db1", Port 1521, ServiceName "orcl", User "scott", ConnectMode SysDba and Direct
            // true.
            return new DevartOracle
            {
                Server = c.ServerName,
                Port = c.PortNumber,
                ServiceId = c.ServiceId,
                ServiceName = c.ServiceName,
                User = user,
                ConnectMode = connectMode,
                Password = c.Password,
                ConnectionTimeout = c.ThinNetConnectTimeout,
                SslServerCertDn = c.ThinSslServerCertDn,
                SslWalletPath = c.WalletLocation,
                Direct = true,
            };
        }

        /// <summary>
        /// Parses a single JDBC user string such as "scott AS SYSDBA" into a name and an optional
        /// connect mode. It is the inverse of CombineUser for the seven roles listed below.
        /// </summary>
        private static (string? User, DevartOracle.ConnectModeValues? ConnectMode) SplitCombinedUser(string? user)
        {
            // Null and the empty string both map to a null name, so an empty JDBC user does not
            // survive as an empty Devart user.
            if (string.IsNullOrEmpty(user))
                return (null, null);

            // The first group is greedy, so the split falls on the last whitespace-AS-whitespace
            // run: "a as b as sysdba" gives name "a as b" and role "sysdba". AS matches in any
            // letter case but needs whitespace on both sides, so "basil" and "scottAS SYSDBA" do
            // not split.
            var match = System.Text.RegularExpressions.Regex.Match(user, @"(.+)\s+[Aa][Ss]\s+(.+)");

            // Without a match, the whole text is the name. With a match, the greedy group leaves
            // only one whitespace character for the separator: "scott  AS SYSDBA" (two spaces)
            // gives the name "scott " with one trailing space. The name is never empty here,
            // because the group needs at least one character and an unmatched user is non-empty.
            var name = match.Success ? match.Groups[1].Value : user;

            // The role exists only with a match. It is the text after the last AS, taken verbatim,
            // including any trailing whitespace.
            var role = match.Success ? match.Groups[2].Value : null;

            // Matching is case-insensitive through ToUpperInvariant but otherwise exact. A role
            // outside these seven, or with trailing spaces such as "SYSDBA ", gives a null mode
            // while the name is still split off: "scott as normal" becomes user "scott" with no
            // mode, and the role text is lost. A null role from a failed match reaches the discard
            // arm, whose cast gives the switch its nullable type.
            var connectionMode = role?.ToUpperInvariant() switch
            {
                "SYSASM" => DevartOracle.ConnectModeValues.SysAsm,
                "SYSBACKUP" => DevartOracle.ConnectModeValues.SysBackup,
                "SYSDBA" => DevartOracle.ConnectModeValues.SysDba,
                "SYSDG" => DevartOracle.ConnectModeValues.SysDg,
                "SYSKM" => DevartOracle.ConnectModeValues.SysKm,
                "SYSOPER" => DevartOracle.ConnectModeValues.SysOper,
                "SYSRAC" => DevartOracle.ConnectModeValues.SysRac,
                _ => (DevartOracle.ConnectModeValues?)null,
            };

            return (name, connectionMode);
        }

        /// <summary>
        /// Builds the single JDBC user string by appending " AS " and the upper-case role. Example:
        /// "scott" with SysBackup gives "scott AS SYSBACKUP", which SplitCombinedUser turns back
        /// into "scott" and SysBackup.
        /// </summary>
        private static string? CombineUser(string? user, DevartOracle.ConnectModeValues? connectMode)
        {
            // Null and any ConnectMode value outside these seven produce no role text. Such a mode
            // is dropped, and only the bare user is returned.
            var roleString = connectMode switch
            {
                DevartOracle.ConnectModeValues.SysAsm => "SYSASM",
                DevartOracle.ConnectModeValues.SysBackup => "SYSBACKUP",
                DevartOracle.ConnectModeValues.SysDba => "SYSDBA",
                DevartOracle.ConnectModeValues.SysDg => "SYSDG",
                DevartOracle.ConnectModeValues.SysKm => "SYSKM",
                DevartOracle.ConnectModeValues.SysOper => "SYSOPER",
                DevartOracle.ConnectModeValues.SysRac => "SYSRAC",
                _ => null,
            };

            // The role is appended only when there is a non-empty user to attach it to. With a
            // null or empty user the mode is lost and the user comes back unchanged, so an empty
            // user stays empty here even though SplitCombinedUser turns it into null.
            return !string.IsNullOrEmpty(user) && roleString is not null
                ? $"{user} AS {roleString}"
                : user;
        }
    }
}
