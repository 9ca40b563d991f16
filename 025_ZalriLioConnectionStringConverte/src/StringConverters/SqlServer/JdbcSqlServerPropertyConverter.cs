/*
 * Builds the two property tables for a JDBC-style SQL Server connection description
 * (JdbcSqlServer). Matcher registers text property names with setters, and Visitor registers the
 * same names with getters. Plain settings are registered by name alone. Boolean and enum settings
 * also carry a case table that pairs each accepted token with its typed value. Both methods use
 * the same case tables, so reading and writing share one spelling for each value. Matcher also
 * accepts several short aliases that Visitor never emits, and each call of either method builds a
 * new, independent table.
 */
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;
using static ZalriLio.ConnectionStringConverter.Connection.SqlServer.JdbcSqlServer;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer;

/// <summary>
/// Has no fields or state: every table is rebuilt from scratch on each call, so callers can change
/// a returned matcher or visitor without affecting later calls.
/// </summary>
internal static class JdbcSqlServerPropertyConverter {
    /// <summary>
    /// Registers one setter per accepted property name on a fresh matcher. An alias pair such as
    /// database and databaseName targets the same property, so if both appear, whichever is applied
    /// later overwrites the earlier value.
    /// </summary>
    public static PropertyMatcher<JdbcSqlServer> Matcher() {
        var matcher = new PropertyMatcher<JdbcSqlServer>();
        // The generic overload ties the setter's value type to the second element of the case
        // table; for example, the token "readOnly" is paired with ApplicationIntentValues.ReadOnly
        // before it reaches the setter.
        matcher.Add<ApplicationIntentValues>("applicationIntent", (t, v) => t.ApplicationIntent = v, ApplicationIntentCases);
        // Registered without a case table, like the other unconverted names below; whatever the
        // overload hands over is assigned unchanged.
        matcher.Add("applicationName", (t, v) => t.ApplicationName = v);
        matcher.Add<AuthenticationValues>("authentication", (t, v) => t.Authentication = v, AuthCases);
        matcher.Add<AuthenticationSchemeValues>("authenticationScheme", (t, v) => t.AuthenticationScheme = v, AuthSchemeCases);
        // Timeout, retry and size settings such as this one use the overload without a case table,
        // so this class applies no token conversion to them.
        matcher.Add("cancelQueryTimeout", (t, v) => t.CancelQueryTimeout = v);
        matcher.Add("clientKey", (t, v) => t.ClientKey = v);
        matcher.Add("clientKeyPassword", (t, v) => t.ClientKeyPassword = v);
        matcher.Add("clientCertificate", (t, v) => t.ClientCertificate = v);
        // Uses EnabledCases rather than BoolCases, so this setting pairs "enabled" and "disabled"
        // with true and false; "true" and "false" are not entries in its table.
        matcher.Add<bool>("columnEncryptionSetting", (t, v) => t.ColumnEncryptionSetting = v, EnabledCases);
        matcher.Add("connectRetryCount", (t, v) => t.ConnectRetryCount = v);
        matcher.Add("connectRetryInterval", (t, v) => t.ConnectRetryInterval = v);
        // Both database and databaseName write DatabaseName; only databaseName is registered in
        // Visitor.
        matcher.Add("database", (t, v) => t.DatabaseName = v);
        matcher.Add("databaseName", (t, v) => t.DatabaseName = v);
        matcher.Add<bool>("delayLoadingLobs", (t, v) => t.DelayLoadingLobs = v, BoolCases);
        // domainName and its alias domain both set DomainName.
        matcher.Add("domainName", (t, v) => t.DomainName = v);
        matcher.Add("domain", (t, v) => t.DomainName = v);
        matcher.Add<bool>("disableStatementPooling", (t, v) => t.DisableStatementPooling = v, BoolCases);
        matcher.Add<bool>("enablePrepareOnFirstPreparedStatementCall", (t, v) => t.EnablePrepareOnFirstPreparedStatementCall = v, BoolCases);
        matcher.Add("enclaveAttestationUrl", (t, v) => t.EnclaveAttestationUrl = v);
        matcher.Add("enclaveAttestationProtocol", (t, v) => t.EnclaveAttestationProtocol = v);
        matcher.Add<bool>("encrypt", (t, v) => t.Encrypt = v, BoolCases);
        matcher.Add("failoverPartner", (t, v) => t.FailoverPartner = v);
        matcher.Add<bool>("fips", (t, v) => t.Fips = v, BoolCases);
        matcher.Add("fipsProvider", (t, v) => t.FipsProvider = v);
        matcher.Add("gssCredential", (t, v) => t.GssCredential = v);
        matcher.Add("hostNameInCertificate", (t, v) => t.HostNameInCertificate = v);
        matcher.Add("instanceName", (t, v) => t.InstanceName = v);
        matcher.Add<bool>("integratedSecurity", (t, v) => t.IntegratedSecurity = v, BoolCases);
        matcher.Add("jaasConfigurationName", (t, v) => t.JaasConfigurationName = v);
        matcher.Add("keyStoreAuthentication", (t, v) => t.KeyStoreAuthentication = v);
        matcher.Add("keyStoreLocation", (t, v) => t.KeyStoreLocation = v);
        matcher.Add("keyStorePrincipalId", (t, v) => t.KeyStorePrincipalId = v);
        matcher.Add("keyStoreSecret", (t, v) => t.KeyStoreSecret = v);
        matcher.Add<bool>("lastUpdateCount", (t, v) => t.LastUpdateCount = v, BoolCases);
        matcher.Add("lockTimeout", (t, v) => t.LockTimeout = v);
        matcher.Add("loginTimeout", (t, v) => t.LoginTimeout = v);
        matcher.Add("maxResultBuffer", (t, v) => t.MaxResultBuffer = v);
        matcher.Add("msiClientId", (t, v) => t.MsiClientId = v);
        matcher.Add<bool>("multiSubnetFailover", (t, v) => t.MultiSubnetFailover = v, BoolCases);
        matcher.Add("packetSize", (t, v) => t.PacketSize = v);
        matcher.Add("password", (t, v) => t.Password = v);
        // portNumber and the alias port both set PortNumber.
        matcher.Add("portNumber", (t, v) => t.PortNumber = v);
        matcher.Add("port", (t, v) => t.PortNumber = v);
        matcher.Add("queryTimeout", (t, v) => t.QueryTimeout = v);
        matcher.Add("realm", (t, v) => t.Realm = v);
        matcher.Add<bool>("replication", (t, v) => t.Replication = v, BoolCases);
        matcher.Add<ResponseBufferingValues>("responseBuffering", (t, v) => t.ResponseBuffering = v, ResponseBufferingCases);
        matcher.Add<SelectMethodValues>("selectMethod", (t, v) => t.SelectMethod = v, SelectMethodCases);
        matcher.Add<bool>("sendStringParametersAsUnicode", (t, v) => t.SendStringParametersAsUnicode = v, BoolCases);
        matcher.Add<bool>("sendTemporalDataTypesAsStringForBulkCopy", (t, v) => t.SendTemporalDataTypesAsStringForBulkCopy = v, BoolCases);
        matcher.Add<bool>("sendTimeAsDateTime", (t, v) => t.SendTimeAsDateTime = v, BoolCases);
        // serverName and the alias server both set ServerName.
        matcher.Add("serverName", (t, v) => t.ServerName = v);
        matcher.Add("server", (t, v) => t.ServerName = v);
        matcher.Add<bool>("serverNameAsAce", (t, v) => t.ServerNameAsAce = v, BoolCases);
        matcher.Add("serverPreparedStatementDiscardThreshold", (t, v) => t.ServerPreparedStatementDiscardThreshold = v);
        matcher.Add("serverSpn", (t, v) => t.ServerSpn = v);
        matcher.Add("socketFactoryClass", (t, v) => t.SocketFactoryClass = v);
        matcher.Add("socketTimeout", (t, v) => t.SocketTimeout = v);
        matcher.Add("statementPoolingCacheSize", (t, v) => t.StatementPoolingCacheSize = v);
        matcher.Add("sslProtocol", (t, v) => t.SslProtocol = v);
        matcher.Add<bool>("transparentNetworkIpResolution", (t, v) => t.TransparentNetworkIpResolution = v, BoolCases);
        matcher.Add("trustManagerClass", (t, v) => t.TrustManagerClass = v);
        matcher.Add("trustManagerConstructorArg", (t, v) => t.TrustManagerConstructorArg = v);
        matcher.Add<bool>("trustServerCertificate", (t, v) => t.TrustServerCertificate = v, BoolCases);
        matcher.Add("trustStore", (t, v) => t.TrustStore = v);
        matcher.Add("trustStorePassword", (t, v) => t.TrustStorePassword = v);
        matcher.Add("trustStoreType", (t, v) => t.TrustStoreType = v);
        matcher.Add<bool>("useBulkCopyForBatchInsert", (t, v) => t.UseBulkCopyForBatchInsert = v, BoolCases);
        matcher.Add<bool>("useFmtOnly", (t, v) => t.UseFmtOnly = v, BoolCases);
        // userName and the alias user both set UserName.
        matcher.Add("userName", (t, v) => t.UserName = v);
        matcher.Add("user", (t, v) => t.UserName = v);
        matcher.Add("workstationId", (t, v) => t.WorkstationId = v);
        matcher.Add<bool>("xopenStates", (t, v) => t.XOpenStates = v, BoolCases);
        // Returns the matcher filled with every name above, aliases included.
        return matcher;
    }

    /// <summary>
    /// An expression-bodied property, so every access builds a new array; the matcher and the
    /// visitor each get their own copy of the tokens "true" and "false".
    /// </summary>
    private static (string, bool)[] BoolCases => [
        ("true", true), ("false", false)
    ];

    /// <summary>
    /// Pairs "enabled" with true and "disabled" with false. It is used only for
    /// columnEncryptionSetting, in both the matcher and the visitor.
    /// </summary>
    private static (string, bool)[] EnabledCases => [
        ("enabled", true), ("disabled", false)
    ];

    /// <summary>
    /// Each tuple is one token and its enum value. A new ApplicationIntentValues member needs a row
    /// here to get a text form in either registration.
    /// </summary>
    private static (string, ApplicationIntentValues)[] ApplicationIntentCases => [
        ("readOnly", ApplicationIntentValues.ReadOnly),
        ("readWrite", ApplicationIntentValues.ReadWrite)
    ];

    /// <summary>
    /// Seven tokens for AuthenticationValues; as with the other enum tables, a member with no row
    /// has no token in these registrations.
    /// </summary>
    private static (string, AuthenticationValues)[] AuthCases => [
        ("notSpecified", AuthenticationValues.NotSpecified),
        ("sqlPassword", AuthenticationValues.SqlPassword),
        ("activeDirectoryIntegrated", AuthenticationValues.ActiveDirectoryIntegrated),
        ("activeDirectoryMsi", AuthenticationValues.ActiveDirectoryMsi),
        ("activeDirectoryPassword", AuthenticationValues.ActiveDirectoryPassword),
        ("activeDirectoryServicePrincipal", AuthenticationValues.ActiveDirectoryServicePrincipal),
        ("activeDirectoryInteractive", AuthenticationValues.ActiveDirectoryInteractive)
    ];

    /// <summary>
    /// Tokens for the three AuthenticationSchemeValues members named here; adding a scheme means
    /// adding its token here.
    /// </summary>
    private static (string, AuthenticationSchemeValues)[] AuthSchemeCases => [
        ("javaKerberos", AuthenticationSchemeValues.JavaKerberos),
        ("ntlm", AuthenticationSchemeValues.Ntlm),
        ("nativeAuthentication", AuthenticationSchemeValues.NativeAuthentication)
    ];

    /// <summary>
    /// Tokens for responseBuffering, shared by the setter and getter registrations.
    /// </summary>
    private static (string, ResponseBufferingValues)[] ResponseBufferingCases => [
        ("adaptive", ResponseBufferingValues.Adaptive),
        ("full", ResponseBufferingValues.Full)
    ];

    /// <summary>
    /// Tokens for selectMethod, shared by the setter and getter registrations.
    /// </summary>
    private static (string, SelectMethodValues)[] SelectMethodCases => [
        ("cursor", SelectMethodValues.Cursor),
        ("direct", SelectMethodValues.Direct)
    ];

    /// <summary>
    /// Mirrors Matcher with getters, but registers each property only once, under its long name.
    /// Because the aliases are absent here, a value read as database, domain, port, server or user
    /// is written back as databaseName, domainName, portNumber, serverName or userName.
    /// </summary>
    public static PropertyVisitor<JdbcSqlServer> Visitor() {
        var visitor = new PropertyVisitor<JdbcSqlServer>();
        // Passes the same case table that Matcher used, so the value
        // ApplicationIntentValues.ReadWrite lines up with the token "readWrite" here.
        visitor.Add<ApplicationIntentValues>("applicationIntent", t => t.ApplicationIntent, ApplicationIntentCases);
        visitor.Add("applicationName", t => t.ApplicationName);
        visitor.Add<AuthenticationValues>("authentication", t => t.Authentication, AuthCases);
        visitor.Add<AuthenticationSchemeValues>("authenticationScheme", t => t.AuthenticationScheme, AuthSchemeCases);
        visitor.Add("cancelQueryTimeout", t => t.CancelQueryTimeout);
        visitor.Add("clientKey", t => t.ClientKey);
        visitor.Add("clientKeyPassword", t => t.ClientKeyPassword);
        visitor.Add("clientCertificate", t => t.ClientCertificate);
        // Because it shares EnabledCases, a true ColumnEncryptionSetting lines up with "enabled"
        // rather than "true".
        visitor.Add<bool>("columnEncryptionSetting", t => t.ColumnEncryptionSetting, EnabledCases);
        visitor.Add("connectRetryCount", t => t.ConnectRetryCount);
        visitor.Add("connectRetryInterval", t => t.ConnectRetryInterval);
        // The only registration for DatabaseName; the alias database has no getter entry.
        visitor.Add("databaseName", t => t.DatabaseName);
        visitor.Add<bool>("delayLoadingLobs", t => t.DelayLoadingLobs, BoolCases);
        // DomainName is registered only as domainName, not as domain.
        visitor.Add("domainName", t => t.DomainName);
        visitor.Add<bool>("disableStatementPooling", t => t.DisableStatementPooling, BoolCases);
        visitor.Add<bool>("enablePrepareOnFirstPreparedStatementCall", t => t.EnablePrepareOnFirstPreparedStatementCall, BoolCases);
        visitor.Add("enclaveAttestationUrl", t => t.EnclaveAttestationUrl);
        visitor.Add("enclaveAttestationProtocol", t => t.EnclaveAttestationProtocol);
        visitor.Add<bool>("encrypt", t => t.Encrypt, BoolCases);
        visitor.Add("failoverPartner", t => t.FailoverPartner);
        visitor.Add<bool>("fips", t => t.Fips, BoolCases);
        visitor.Add("fipsProvider", t => t.FipsProvider);
        visitor.Add("gssCredential", t => t.GssCredential);
        visitor.Add("hostNameInCertificate", t => t.HostNameInCertificate);
        visitor.Add("instanceName", t => t.InstanceName);
        visitor.Add<bool>("integratedSecurity", t => t.IntegratedSecurity, BoolCases);
        visitor.Add("jaasConfigurationName", t => t.JaasConfigurationName);
        visitor.Add("keyStoreAuthentication", t => t.KeyStoreAuthentication);
        visitor.Add("keyStoreLocation", t => t.KeyStoreLocation);
        visitor.Add("keyStorePrincipalId", t => t.KeyStorePrincipalId);
        visitor.Add("keyStoreSecret", t => t.KeyStoreSecret);
        visitor.Add<bool>("lastUpdateCount", t => t.LastUpdateCount, BoolCases);
        visitor.Add("lockTimeout", t => t.LockTimeout);
        visitor.Add("loginTimeout", t => t.LoginTimeout);
        visitor.Add("maxResultBuffer", t => t.MaxResultBuffer);
        visitor.Add("msiClientId", t => t.MsiClientId);
        visitor.Add<bool>("multiSubnetFailover", t => t.MultiSubnetFailover, BoolCases);
        visitor.Add("packetSize", t => t.PacketSize);
        visitor.Add("password", t => t.Password);
        // PortNumber is registered only as portNumber, not as port.
        visitor.Add("portNumber", t => t.PortNumber);
        visitor.Add("queryTimeout", t => t.QueryTimeout);
        visitor.Add("realm", t => t.Realm);
        visitor.Add<bool>("replication", t => t.Replication, BoolCases);
        visitor.Add<ResponseBufferingValues>("responseBuffering", t => t.ResponseBuffering, ResponseBufferingCases);
        visitor.Add<SelectMethodValues>("selectMethod", t => t.SelectMethod, SelectMethodCases);
        visitor.Add<bool>("sendStringParametersAsUnicode", t => t.SendStringParametersAsUnicode, BoolCases);
        visitor.Add<bool>("sendTemporalDataTypesAsStringForBulkCopy", t => t.SendTemporalDataTypesAsStringForBulkCopy, BoolCases);
        visitor.Add<bool>("sendTimeAsDateTime", t => t.SendTimeAsDateTime, BoolCases);
        // ServerName is registered only as serverName, not as server.
        visitor.Add("serverName", t => t.ServerName);
        visitor.Add<bool>("serverNameAsAce", t => t.ServerNameAsAce, BoolCases);
        visitor.Add("serverPreparedStatementDiscardThreshold", t => t.ServerPreparedStatementDiscardThreshold);
        visitor.Add("serverSpn", t => t.ServerSpn);
        visitor.Add("socketFactoryClass", t => t.SocketFactoryClass);
        visitor.Add("socketTimeout", t => t.SocketTimeout);
        visitor.Add("statementPoolingCacheSize", t => t.StatementPoolingCacheSize);
        visitor.Add("sslProtocol", t => t.SslProtocol);
        visitor.Add<bool>("transparentNetworkIpResolution", t => t.TransparentNetworkIpResolution, BoolCases);
        visitor.Add("trustManagerClass", t => t.TrustManagerClass);
        visitor.Add("trustManagerConstructorArg", t => t.TrustManagerConstructorArg);
        visitor.Add<bool>("trustServerCertificate", t => t.TrustServerCertificate, BoolCases);
        visitor.Add("trustStore", t => t.TrustStore);
        visitor.Add("trustStorePassword", t => t.TrustStorePassword);
        visitor.Add("trustStoreType", t => t.TrustStoreType);
        visitor.Add<bool>("useBulkCopyForBatchInsert", t => t.UseBulkCopyForBatchInsert, BoolCases);
        visitor.Add<bool>("useFmtOnly", t => t.UseFmtOnly, BoolCases);
        // UserName is registered only as userName, not as user.
        visitor.Add("userName", t => t.UserName);
        visitor.Add("workstationId", t => t.WorkstationId);
        // Last boolean registration; like every boolean here except columnEncryptionSetting, it
        // uses BoolCases so true lines up with "true".
        visitor.Add<bool>("xopenStates", t => t.XOpenStates, BoolCases);
        return visitor;
    }
}
