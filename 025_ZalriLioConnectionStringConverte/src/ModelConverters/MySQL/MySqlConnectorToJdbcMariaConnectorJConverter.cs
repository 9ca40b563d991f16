/*
 * Converts connection settings between a MySqlConnector model and a JdbcMariaConnectorJ model, in
 * both directions. Each public Convert creates an error list and passes its Add method as a
 * callback into a private mapping routine. That routine first hands every property it cannot carry
 * over to ConverterUtils.Unmapped, then builds the target object from the few shared settings.
 * Host, port, database, user, password, pipelining and public-key retrieval copy across directly.
 * SSL mode is translated through the shared _sslModePairs table, and the reverse direction also
 * falls back to a mode derived from the JDBC side's boolean SSL flags.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ZalriLio.ConnectionStringConverter.Connection.MySQL;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.MySQL;

/// <summary>
/// Implements both directions of the base converter for this pair of models; it holds no instance
/// state, so the one table it uses is static and shared by both directions.
/// </summary>
public class MySqlConnectorToJdbcMariaConnectorJConverter: BaseConnectionConverter<MySqlConnector, JdbcMariaConnectorJ>
{
    /// <summary>
    /// Maps the MySqlConnector model to the JDBC model; settings that cannot cross are reported
    /// through the callback into the list that travels with the result.
    /// </summary>
    public override ConversionResult<JdbcMariaConnectorJ> Convert(MySqlConnector connection)
    {
        var errors = new List<ConversionError>();
        // The mapping call is evaluated before the ConversionResult constructor runs, and both use
        // the same list instance, so every error reported during mapping is in the result.
        return new ConversionResult<JdbcMariaConnectorJ>(AdoNetToJdbc(connection, errors.Add), errors);
    }

    /// <summary>
    /// Reverse direction: builds a MySqlConnector from the JDBC model, collecting errors the same
    /// way as the other overload.
    /// </summary>
    public override ConversionResult<MySqlConnector> Convert(JdbcMariaConnectorJ connection)
    {
        var errors = new List<ConversionError>();
        return new ConversionResult<MySqlConnector>(JdbcToAdoNet(connection, errors.Add), errors);
    }
    
    /// <summary>
    /// Takes the error sink as a callback, so it never touches a list or result type itself; only
    /// the properties assigned in the initializer below reach the JDBC model.
    /// </summary>
    private static JdbcMariaConnectorJ AdoNetToJdbc(
        MySqlConnector c, Action<ConversionError> error)
    {
        // Each Unmapped call passes a source value, its property name and the error callback to
        // ConverterUtils; none of these properties is copied into the JDBC object, so whether
        // anything is reported for a given value is decided there. Timeout, pooling, certificate,
        // TLS and character-set settings are all in this group.
        ConverterUtils.Unmapped(error, c.LoadBalance, nameof(c.LoadBalance));
        ConverterUtils.Unmapped(error, c.ConnectionProtocol, nameof(c.ConnectionProtocol));
        ConverterUtils.Unmapped(error, c.PipeName, nameof(c.PipeName));
        ConverterUtils.Unmapped(error, c.CertificateFile, nameof(c.CertificateFile));
        ConverterUtils.Unmapped(error, c.CertificatePassword, nameof(c.CertificatePassword));
        ConverterUtils.Unmapped(error, c.CertificateStoreLocation, nameof(c.CertificateStoreLocation));
        ConverterUtils.Unmapped(error, c.CertificateThumbprint, nameof(c.CertificateThumbprint));
        ConverterUtils.Unmapped(error, c.SSLCert, nameof(c.SSLCert));
        ConverterUtils.Unmapped(error, c.SSLKey, nameof(c.SSLKey));
        ConverterUtils.Unmapped(error, c.SSLCA, nameof(c.SSLCA));
        ConverterUtils.Unmapped(error, c.TLSVersion, nameof(c.TLSVersion));
        ConverterUtils.Unmapped(error, c.TlsCipherSuites, nameof(c.TlsCipherSuites));
        ConverterUtils.Unmapped(error, c.Pooling, nameof(c.Pooling));
        ConverterUtils.Unmapped(error, c.ConnectionLifetime, nameof(c.ConnectionLifetime));
        ConverterUtils.Unmapped(error, c.ConnectionReset, nameof(c.ConnectionReset));
        ConverterUtils.Unmapped(error, c.DeferConnectionReset, nameof(c.DeferConnectionReset));
        ConverterUtils.Unmapped(error, c.ConnectionIdleTimeout, nameof(c.ConnectionIdleTimeout));
        ConverterUtils.Unmapped(error, c.MinimumPoolSize, nameof(c.MinimumPoolSize));
        ConverterUtils.Unmapped(error, c.MaximumPoolSize, nameof(c.MaximumPoolSize));
        ConverterUtils.Unmapped(error, c.DNSCheckInterval, nameof(c.DNSCheckInterval));
        ConverterUtils.Unmapped(error, c.AllowLoadLocalInfile, nameof(c.AllowLoadLocalInfile));
        ConverterUtils.Unmapped(error, c.AllowUserVariables, nameof(c.AllowUserVariables));
        ConverterUtils.Unmapped(error, c.AllowZeroDateTime, nameof(c.AllowZeroDateTime));
        ConverterUtils.Unmapped(error, c.ApplicationName, nameof(c.ApplicationName));
        ConverterUtils.Unmapped(error, c.AutoEnlist, nameof(c.AutoEnlist));
        ConverterUtils.Unmapped(error, c.CancellationTimeout, nameof(c.CancellationTimeout));
        ConverterUtils.Unmapped(error, c.CharacterSet, nameof(c.CharacterSet));
        ConverterUtils.Unmapped(error, c.ConnectionTimeout, nameof(c.ConnectionTimeout));
        ConverterUtils.Unmapped(error, c.ConvertZeroDateTime, nameof(c.ConvertZeroDateTime));
        ConverterUtils.Unmapped(error, c.DateTimeKind, nameof(c.DateTimeKind));
        ConverterUtils.Unmapped(error, c.DefaultCommandTimeout, nameof(c.DefaultCommandTimeout));
        ConverterUtils.Unmapped(error, c.GUIDFormat, nameof(c.GUIDFormat));
        ConverterUtils.Unmapped(error, c.IgnoreCommandTransaction, nameof(c.IgnoreCommandTransaction));
        ConverterUtils.Unmapped(error, c.IgnorePrepare, nameof(c.IgnorePrepare));
        ConverterUtils.Unmapped(error, c.InteractiveSession, nameof(c.InteractiveSession));
        ConverterUtils.Unmapped(error, c.KeepAlive, nameof(c.KeepAlive));
        ConverterUtils.Unmapped(error, c.NoBackslashEscapes, nameof(c.NoBackslashEscapes));
        ConverterUtils.Unmapped(error, c.OldGuids, nameof(c.OldGuids));
        ConverterUtils.Unmapped(error, c.PersistSecurityInfo, nameof(c.PersistSecurityInfo));
        ConverterUtils.Unmapped(error, c.ServerRedirectionMode, nameof(c.ServerRedirectionMode));
        ConverterUtils.Unmapped(error, c.ServerRSAPublicKeyFile, nameof(c.ServerRSAPublicKeyFile));
        ConverterUtils.Unmapped(error, c.ServerSPN, nameof(c.ServerSPN));
        ConverterUtils.Unmapped(error, c.TreatTinyAsBoolean, nameof(c.TreatTinyAsBoolean));
        ConverterUtils.Unmapped(error, c.UseAffectedRows, nameof(c.UseAffectedRows));
        ConverterUtils.Unmapped(error, c.UseCompression, nameof(c.UseCompression));
        ConverterUtils.Unmapped(error, c.UseXATransactions, nameof(c.UseXATransactions));

        // FirstOrDefault on a tuple array yields (null, null) when nothing matches. So a mode with
        // no pair here, such as Preferred, or an unset mode, both become a null SslMode on the JDBC
        // side.
        var sslModePair = _sslModePairs.FirstOrDefault(p => p.Item1 == c.SslMode);
        
        // Only these settings cross over. Example: Server "db", Port 3306 and SslMode VerifyCA
        // give Host "db", Port 3306 and SslMode VerifyCa; Pipelining lands in UsePipelineAuth
        // unchanged.
        return new JdbcMariaConnectorJ
        {
            Host = c.Server, 
            Port = c.Port,
            Database = c.Database, 
            User = c.Username,
            Password = c.Password, 
            UsePipelineAuth = c.Pipelining, 
            AllowPublicKeyRetrieval = c.AllowPublicKeyRetrieval,
            
            SslMode = sslModePair.Item2
        };
    }

    /// <summary>
    /// Builds the MySqlConnector model from JDBC settings, reporting unsupported JDBC properties
    /// first and then resolving SSL mode from two sources, the explicit mode and the boolean flags.
    /// </summary>
    private static MySqlConnector JdbcToAdoNet(
        JdbcMariaConnectorJ c, Action<ConversionError> error)
    {
        // As in the other direction, these JDBC properties reach ConverterUtils with their names
        // and are not copied; they include failover, pooling, keystore, socket, session and
        // transaction-replay settings.
        ConverterUtils.Unmapped(error, c.FailoverOrLoadBalancing, nameof(c.FailoverOrLoadBalancing));
        ConverterUtils.Unmapped(error, c.IsPrimary, nameof(c.IsPrimary));
        ConverterUtils.Unmapped(error, c.UseServerPrepStatements, nameof(c.UseServerPrepStatements));
        ConverterUtils.Unmapped(error, c.ConnectTimeout, nameof(c.ConnectTimeout));
        ConverterUtils.Unmapped(error, c.AllowLocalInfile, nameof(c.AllowLocalInfile));
        ConverterUtils.Unmapped(error, c.UseMySqlMetadata, nameof(c.UseMySqlMetadata));
        ConverterUtils.Unmapped(error, c.RestrictedAuth, nameof(c.RestrictedAuth));
        ConverterUtils.Unmapped(error, c.Timezone, nameof(c.Timezone));
        ConverterUtils.Unmapped(error, c.ServerSslCert, nameof(c.ServerSslCert));
        ConverterUtils.Unmapped(error, c.KeyStore, nameof(c.KeyStore));
        ConverterUtils.Unmapped(error, c.KeyStorePassword, nameof(c.KeyStorePassword));
        ConverterUtils.Unmapped(error, c.EnabledSslCipherSuites, nameof(c.EnabledSslCipherSuites));
        ConverterUtils.Unmapped(error, c.KeyStoreType, nameof(c.KeyStoreType));
        ConverterUtils.Unmapped(error, c.EnabledSslProtocolSuites, nameof(c.EnabledSslProtocolSuites));
        ConverterUtils.Unmapped(error, c.Pool, nameof(c.Pool));
        ConverterUtils.Unmapped(error, c.PoolName, nameof(c.PoolName));
        ConverterUtils.Unmapped(error, c.MaxPoolSize, nameof(c.MaxPoolSize));
        ConverterUtils.Unmapped(error, c.MinPoolSize, nameof(c.MinPoolSize));
        ConverterUtils.Unmapped(error, c.PoolValidMinDelay, nameof(c.PoolValidMinDelay));
        ConverterUtils.Unmapped(error, c.MaxIdleTime, nameof(c.MaxIdleTime));
        ConverterUtils.Unmapped(error, c.UseResetConnection, nameof(c.UseResetConnection));
        ConverterUtils.Unmapped(error, c.RegisterJmxPool, nameof(c.RegisterJmxPool));
        ConverterUtils.Unmapped(error, c.MaxQuerySizeToLog, nameof(c.MaxQuerySizeToLog));
        ConverterUtils.Unmapped(error, c.DumpQueriesOnException, nameof(c.DumpQueriesOnException));
        ConverterUtils.Unmapped(error, c.UseCompression, nameof(c.UseCompression));
        ConverterUtils.Unmapped(error, c.SocketFactory, nameof(c.SocketFactory));
        ConverterUtils.Unmapped(error, c.TcpKeepAlive, nameof(c.TcpKeepAlive));
        ConverterUtils.Unmapped(error, c.TcpAbortiveClose, nameof(c.TcpAbortiveClose));
        ConverterUtils.Unmapped(error, c.Pipe, nameof(c.Pipe));
        ConverterUtils.Unmapped(error, c.TinyInt1IsBit, nameof(c.TinyInt1IsBit));
        ConverterUtils.Unmapped(error, c.YearIsDateType, nameof(c.YearIsDateType));
        ConverterUtils.Unmapped(error, c.SessionVariables, nameof(c.SessionVariables));
        ConverterUtils.Unmapped(error, c.LocalSocket, nameof(c.LocalSocket));
        ConverterUtils.Unmapped(error, c.LocalSocketAddress, nameof(c.LocalSocketAddress));
        ConverterUtils.Unmapped(error, c.SocketTimeout, nameof(c.SocketTimeout));
        ConverterUtils.Unmapped(error, c.InteractiveClient, nameof(c.InteractiveClient));
        ConverterUtils.Unmapped(error, c.CreateDatabaseIfNotExist, nameof(c.CreateDatabaseIfNotExist));
        ConverterUtils.Unmapped(error, c.CacheCallableStatements, nameof(c.CacheCallableStatements));
        ConverterUtils.Unmapped(error, c.ConnectionAttributes, nameof(c.ConnectionAttributes));
        ConverterUtils.Unmapped(error, c.Autocommit, nameof(c.Autocommit));
        ConverterUtils.Unmapped(error, c.GaleraAllowedState, nameof(c.GaleraAllowedState));
        ConverterUtils.Unmapped(error, c.IncludeInnodbStatusInDeadlockExceptions, nameof(c.IncludeInnodbStatusInDeadlockExceptions));
        ConverterUtils.Unmapped(error, c.IncludeThreadDumpInDeadlockExceptions, nameof(c.IncludeThreadDumpInDeadlockExceptions));
        ConverterUtils.Unmapped(error, c.UseReadAheadInput, nameof(c.UseReadAheadInput));
        ConverterUtils.Unmapped(error, c.ServicePrincipalName, nameof(c.ServicePrincipalName));
        ConverterUtils.Unmapped(error, c.DefaultFetchSize, nameof(c.DefaultFetchSize));
        ConverterUtils.Unmapped(error, c.BlankTableNameMeta, nameof(c.BlankTableNameMeta));
        ConverterUtils.Unmapped(error, c.ServerRsaPublicKeyFile, nameof(c.ServerRsaPublicKeyFile));
        ConverterUtils.Unmapped(error, c.TlsSocketType, nameof(c.TlsSocketType));
        ConverterUtils.Unmapped(error, c.CredentialType, nameof(c.CredentialType));
        ConverterUtils.Unmapped(error, c.TcpKeepCount, nameof(c.TcpKeepCount));
        ConverterUtils.Unmapped(error, c.TcpKeepIdle, nameof(c.TcpKeepIdle));
        ConverterUtils.Unmapped(error, c.TcpKeepInterval, nameof(c.TcpKeepInterval));
        ConverterUtils.Unmapped(error, c.PermitMysqlScheme, nameof(c.PermitMysqlScheme));
        ConverterUtils.Unmapped(error, c.TransactionReplay, nameof(c.TransactionReplay));
        ConverterUtils.Unmapped(error, c.TransactionReplaySize, nameof(c.TransactionReplaySize));
        ConverterUtils.Unmapped(error, c.UseBulkStatements, nameof(c.UseBulkStatements));

        // A null JDBC SslMode matches the leading pair of two nulls, and a value absent from the
        // table yields the default tuple; either way Item1 is null and the fallback below decides.
        // Example: Trust finds the pair whose Item1 is Required.
        var sslModePair = _sslModePairs.FirstOrDefault(p => p.Item2 == c.SslMode);

        // Fallback mode derived from the older boolean settings. Arms are checked in order, so the
        // case where TrustServerCertificate is true must
        // stay above the one that tests hostname verification alone. For example, UseSsl true with
        // only DisableSslHostnameVerification true gives VerifyCA, and UseSsl true with neither
        // flag gives VerifyFull. A null UseSsl matches no bool arm and falls to the discard,
        // giving a null mode.
        var def = c.UseSsl switch
        {
            false => MySqlConnector.SslModeValues.None,
            true when c.TrustServerCertificate is true =>
                MySqlConnector.SslModeValues.Required,
            true when c.DisableSslHostnameVerification is true =>
                MySqlConnector.SslModeValues.VerifyCA,
            true => MySqlConnector.SslModeValues.VerifyFull,
            _ => new MySqlConnector.SslModeValues?()
        };

        // The ?? gives an explicit JDBC SslMode priority over the boolean flags: with SslMode
        // Disable and UseSsl true, the result is None, not VerifyFull, because the Disable pair
        // supplies a non-null Item1.
        return new MySqlConnector
        {
            Server = c.Host, 
            Port = c.Port,
            Database = c.Database, 
            Username = c.User,
            Password = c.Password, 
            DefaultCommandTimeout = 0,
            Pipelining = c.UsePipelineAuth, 
            AllowPublicKeyRetrieval = c.AllowPublicKeyRetrieval,
            
            SslMode = sslModePair.Item1 ?? def
        };
    }

    /// <summary>
    /// Pairs each MySqlConnector SSL mode with its JDBC counterpart; AdoNetToJdbc searches it by
    /// Item1 and JdbcToAdoNet by Item2, each taking the first match. The leading pair of two nulls
    /// maps an unset mode to an unset mode, the same nulls FirstOrDefault returns when nothing
    /// matches. Each mode appears once per column, so lookups in either direction are unambiguous.
    /// </summary>
    private static (MySqlConnector.SslModeValues?, JdbcMariaConnectorJ.SslModeValues?)[] _sslModePairs = 
    {
        (default, default),
        (MySqlConnector.SslModeValues.None, JdbcMariaConnectorJ.SslModeValues.Disable),
        (MySqlConnector.SslModeValues.Required, JdbcMariaConnectorJ.SslModeValues.Trust),
        (MySqlConnector.SslModeValues.VerifyCA, JdbcMariaConnectorJ.SslModeValues.VerifyCa),
        (MySqlConnector.SslModeValues.VerifyFull, JdbcMariaConnectorJ.SslModeValues.VerifyFull)
    };
}
