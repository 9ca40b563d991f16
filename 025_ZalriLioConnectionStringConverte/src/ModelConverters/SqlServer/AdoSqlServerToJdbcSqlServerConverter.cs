/*
 * Translates SQL Server connection settings between an ADO-style model and a JDBC-style model, in
 * both directions, and reports settings it cannot carry over instead of throwing. Each public
 * Convert creates its own error list and passes that list's Add method down as a callback, so
 * every helper reports into the list that is returned next to the converted model. Each private
 * mapping method first passes every property that has no counterpart to ConverterUtils.Unmapped.
 * It then builds the target in an object initializer that copies the shared settings, renames a
 * few, and hands data-source splitting or joining and authentication translation to dedicated
 * helpers. A value that a helper cannot express comes back as null after an error has been
 * recorded.
 */
using System;
using System.Collections.Generic;
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.SqlServer;

/// <summary>
/// The class has no fields, so each Convert call is independent of earlier calls on the same
/// instance.
/// </summary>
public sealed class AdoSqlServerToJdbcSqlServerConverter : BaseConnectionConverter<JdbcSqlServer, AdoSqlServer>
{
    /// <summary>
    /// Builds an ADO model from a JDBC model and returns it with every error collected along the
    /// way. An empty list does not prove that nothing was lost: an ApplicationIntent other than
    /// ReadOnly or ReadWrite becomes null without any error.
    /// </summary>
    public override ConversionResult<AdoSqlServer> Convert(JdbcSqlServer connection)
    {
        var errorList = new List<ConversionError>();
        return new(JdbcToAdo(connection, errorList.Add), errorList);
    }

    /// <summary>
    /// This is the reverse direction. A fresh list on each call keeps one conversion's errors out
    /// of the next.
    /// </summary>
    public override ConversionResult<JdbcSqlServer> Convert(AdoSqlServer connection)
    {
        var errorList = new List<ConversionError>();
        return new(AdoToJdbc(connection, errorList.Add), errorList);
    }

    /// <summary>
    /// Converts ADO settings to JDBC. The calls under the unmapped heading hand each ADO-only
    /// value, with its property name taken through nameof, to ConverterUtils.Unmapped along with
    /// the error sink. They run before the data source is split and before authentication is
    /// mapped, so any errors they add come ahead of those from the helpers.
    /// </summary>
    private static JdbcSqlServer AdoToJdbc(AdoSqlServer c, Action<ConversionError> error)
    {
        // unmapped
        ConverterUtils.Unmapped(error, c.Async, nameof(AdoSqlServer.Async));
        ConverterUtils.Unmapped(error, c.AttachDbFilename, nameof(AdoSqlServer.AttachDbFilename));
        ConverterUtils.Unmapped(error, c.ConnectLifetime, nameof(AdoSqlServer.ConnectLifetime));
        ConverterUtils.Unmapped(error, c.ContextConnection, nameof(AdoSqlServer.ContextConnection));
        ConverterUtils.Unmapped(error, c.Enlist, nameof(AdoSqlServer.Enlist));
        ConverterUtils.Unmapped(error, c.Language, nameof(AdoSqlServer.Language));
        ConverterUtils.Unmapped(error, c.MaxPoolSize, nameof(AdoSqlServer.MaxPoolSize));
        ConverterUtils.Unmapped(error, c.MinPoolSize, nameof(AdoSqlServer.MinPoolSize));
        ConverterUtils.Unmapped(error, c.MultipleActiveResultSets, nameof(AdoSqlServer.MultipleActiveResultSets));
        ConverterUtils.Unmapped(error, c.Network, nameof(AdoSqlServer.Network));
        ConverterUtils.Unmapped(error, c.PersistSecurityInfo, nameof(AdoSqlServer.PersistSecurityInfo));
        ConverterUtils.Unmapped(error, c.PoolBlockingPeriod, nameof(AdoSqlServer.PoolBlockingPeriod));
        ConverterUtils.Unmapped(error, c.Pooling, nameof(AdoSqlServer.Pooling));
        ConverterUtils.Unmapped(error, c.Replication, nameof(AdoSqlServer.Replication));
        ConverterUtils.Unmapped(error, c.TransactionBinding, nameof(AdoSqlServer.TransactionBinding));
        ConverterUtils.Unmapped(error, c.TypeSystemVersion, nameof(AdoSqlServer.TypeSystemVersion));
        ConverterUtils.Unmapped(error, c.UserInstance, nameof(AdoSqlServer.UserInstance));

        // variable transfers
        string? serverName, instanceName;
        int? portNumber;
        // A missing DataSource leaves server, instance and port null and reports nothing;
        // otherwise the helper splits it into the three JDBC properties. In the initializer below,
        // InitialCatalog becomes DatabaseName, ConnectTimeout becomes LoginTimeout and User
        // becomes UserName. An ApplicationIntent other than ReadOnly or ReadWrite, including null,
        // falls to the discard arm and becomes null.
        if (c.DataSource is null)
        {
            serverName = null;
            instanceName = null;
            portNumber = null;
        }
        else
        {
            (serverName, instanceName, portNumber) = AdoToJdbc_Source(c.DataSource, error);
        }

        // map
        var ret = new JdbcSqlServer
        {
            ApplicationIntent = c.ApplicationIntent switch
            {
                AdoSqlServer.ApplicationIntentValues.ReadOnly => JdbcSqlServer.ApplicationIntentValues.ReadOnly,
                AdoSqlServer.ApplicationIntentValues.ReadWrite => JdbcSqlServer.ApplicationIntentValues.ReadWrite,
                _ => null
            },
            ApplicationName = c.ApplicationName,
            Authentication = AdoToJdbc_Auth(c.Authentication, error),
            ColumnEncryptionSetting = c.ColumnEncryptionSetting,
            ConnectRetryCount = c.ConnectRetryCount,
            ConnectRetryInterval = c.ConnectRetryInterval,
            DatabaseName = c.InitialCatalog,
            Encrypt = c.Encrypt,
            FailoverPartner = c.FailoverPartner,
            InstanceName = instanceName,
            IntegratedSecurity = c.IntegratedSecurity,
            LoginTimeout = c.ConnectTimeout,
            MultiSubnetFailover = c.MultiSubnetFailover,
            PacketSize = c.PacketSize,
            Password = c.Password,
            PortNumber = portNumber,
            ServerName = serverName,
            TransparentNetworkIpResolution = c.TransparentNetworkIpResolution,
            TrustServerCertificate = c.TrustServerCertificate,
            UserName = c.User,
            WorkstationId = c.WorkstationId
        };

        // return
        return ret;
    }

    /// <summary>
    /// Converts JDBC settings to ADO, first passing every JDBC-only property to
    /// ConverterUtils.Unmapped in the same way as the reverse method. More properties are listed
    /// here than there, because more JDBC properties lack an ADO counterpart in this mapping.
    /// </summary>
    private static AdoSqlServer JdbcToAdo(JdbcSqlServer c, Action<ConversionError> error)
    {
        // unmapped
        ConverterUtils.Unmapped(error, c.AuthenticationScheme, nameof(JdbcSqlServer.AuthenticationScheme));
        ConverterUtils.Unmapped(error, c.CancelQueryTimeout, nameof(JdbcSqlServer.CancelQueryTimeout));
        ConverterUtils.Unmapped(error, c.ClientCertificate, nameof(JdbcSqlServer.ClientCertificate));
        ConverterUtils.Unmapped(error, c.ClientKey, nameof(JdbcSqlServer.ClientKey));
        ConverterUtils.Unmapped(error, c.ClientKeyPassword, nameof(JdbcSqlServer.ClientKeyPassword));
        ConverterUtils.Unmapped(error, c.DelayLoadingLobs, nameof(JdbcSqlServer.DelayLoadingLobs));
        ConverterUtils.Unmapped(error, c.DomainName, nameof(JdbcSqlServer.DomainName));
        ConverterUtils.Unmapped(error, c.DisableStatementPooling, nameof(JdbcSqlServer.DisableStatementPooling));
        ConverterUtils.Unmapped(error, c.EnablePrepareOnFirstPreparedStatementCall, nameof(JdbcSqlServer.EnablePrepareOnFirstPreparedStatementCall));
        ConverterUtils.Unmapped(error, c.EnclaveAttestationUrl, nameof(JdbcSqlServer.EnclaveAttestationUrl));
        ConverterUtils.Unmapped(error, c.EnclaveAttestationProtocol, nameof(JdbcSqlServer.EnclaveAttestationProtocol));
        ConverterUtils.Unmapped(error, c.Fips, nameof(JdbcSqlServer.Fips));
        ConverterUtils.Unmapped(error, c.FipsProvider, nameof(JdbcSqlServer.FipsProvider));
        ConverterUtils.Unmapped(error, c.GssCredential, nameof(JdbcSqlServer.GssCredential));
        ConverterUtils.Unmapped(error, c.HostNameInCertificate, nameof(JdbcSqlServer.HostNameInCertificate));
        ConverterUtils.Unmapped(error, c.JaasConfigurationName, nameof(JdbcSqlServer.JaasConfigurationName));
        ConverterUtils.Unmapped(error, c.KeyStoreAuthentication, nameof(JdbcSqlServer.KeyStoreAuthentication));
        ConverterUtils.Unmapped(error, c.KeyStoreLocation, nameof(JdbcSqlServer.KeyStoreLocation));
        ConverterUtils.Unmapped(error, c.KeyStorePrincipalId, nameof(JdbcSqlServer.KeyStorePrincipalId));
        ConverterUtils.Unmapped(error, c.KeyStoreSecret, nameof(JdbcSqlServer.KeyStoreSecret));
        ConverterUtils.Unmapped(error, c.LastUpdateCount, nameof(JdbcSqlServer.LastUpdateCount));
        ConverterUtils.Unmapped(error, c.LockTimeout, nameof(JdbcSqlServer.LockTimeout));
        ConverterUtils.Unmapped(error, c.MaxResultBuffer, nameof(JdbcSqlServer.MaxResultBuffer));
        ConverterUtils.Unmapped(error, c.MsiClientId, nameof(JdbcSqlServer.MsiClientId));
        ConverterUtils.Unmapped(error, c.QueryTimeout, nameof(JdbcSqlServer.QueryTimeout));
        ConverterUtils.Unmapped(error, c.Realm, nameof(JdbcSqlServer.Realm));
        ConverterUtils.Unmapped(error, c.Replication, nameof(JdbcSqlServer.Replication));
        ConverterUtils.Unmapped(error, c.ResponseBuffering, nameof(JdbcSqlServer.ResponseBuffering));
        ConverterUtils.Unmapped(error, c.SelectMethod, nameof(JdbcSqlServer.SelectMethod));
        ConverterUtils.Unmapped(error, c.SendStringParametersAsUnicode, nameof(JdbcSqlServer.SendStringParametersAsUnicode));
        ConverterUtils.Unmapped(error, c.SendTemporalDataTypesAsStringForBulkCopy, nameof(JdbcSqlServer.SendTemporalDataTypesAsStringForBulkCopy));
        ConverterUtils.Unmapped(error, c.SendTimeAsDateTime, nameof(JdbcSqlServer.SendTimeAsDateTime));
        ConverterUtils.Unmapped(error, c.ServerNameAsAce, nameof(JdbcSqlServer.ServerNameAsAce));
        ConverterUtils.Unmapped(error, c.ServerPreparedStatementDiscardThreshold, nameof(JdbcSqlServer.ServerPreparedStatementDiscardThreshold));
        ConverterUtils.Unmapped(error, c.ServerSpn, nameof(JdbcSqlServer.ServerSpn));
        ConverterUtils.Unmapped(error, c.SocketFactoryClass, nameof(JdbcSqlServer.SocketFactoryClass));
        ConverterUtils.Unmapped(error, c.SocketTimeout, nameof(JdbcSqlServer.SocketTimeout));
        ConverterUtils.Unmapped(error, c.StatementPoolingCacheSize, nameof(JdbcSqlServer.StatementPoolingCacheSize));
        ConverterUtils.Unmapped(error, c.SslProtocol, nameof(JdbcSqlServer.SslProtocol));
        ConverterUtils.Unmapped(error, c.TrustManagerClass, nameof(JdbcSqlServer.TrustManagerClass));
        ConverterUtils.Unmapped(error, c.TrustManagerConstructorArg, nameof(JdbcSqlServer.TrustManagerConstructorArg));
        ConverterUtils.Unmapped(error, c.TrustStore, nameof(JdbcSqlServer.TrustStore));
        ConverterUtils.Unmapped(error, c.TrustStorePassword, nameof(JdbcSqlServer.TrustStorePassword));
        ConverterUtils.Unmapped(error, c.TrustStoreType, nameof(JdbcSqlServer.TrustStoreType));
        ConverterUtils.Unmapped(error, c.UseBulkCopyForBatchInsert, nameof(JdbcSqlServer.UseBulkCopyForBatchInsert));
        ConverterUtils.Unmapped(error, c.UseFmtOnly, nameof(JdbcSqlServer.UseFmtOnly));
        ConverterUtils.Unmapped(error, c.XOpenStates, nameof(JdbcSqlServer.XOpenStates));

        // This mirrors the reverse initializer: DatabaseName goes to InitialCatalog, LoginTimeout
        // to ConnectTimeout and UserName to User. DataSource is rebuilt from ServerName,
        // InstanceName and PortNumber together, and authentication goes through JdbcToAdo_Auth;
        // both report into the same sink.
        var ret = new AdoSqlServer
        {
            ApplicationName = c.ApplicationName,
            ApplicationIntent = c.ApplicationIntent switch
            {
                JdbcSqlServer.ApplicationIntentValues.ReadWrite => AdoSqlServer.ApplicationIntentValues.ReadWrite,
                JdbcSqlServer.ApplicationIntentValues.ReadOnly => AdoSqlServer.ApplicationIntentValues.ReadOnly,
                _ => null
            },
            Authentication = JdbcToAdo_Auth(c.Authentication, error),
            ColumnEncryptionSetting = c.ColumnEncryptionSetting,
            ConnectRetryCount = c.ConnectRetryCount,
            ConnectRetryInterval = c.ConnectRetryInterval,
            ConnectTimeout = c.LoginTimeout,
            DataSource = JdbcToAdo_Source(c, error),
            InitialCatalog = c.DatabaseName,
            Encrypt = c.Encrypt,
            FailoverPartner = c.FailoverPartner,
            IntegratedSecurity = c.IntegratedSecurity,
            MultiSubnetFailover = c.MultiSubnetFailover,
            PacketSize = c.PacketSize,
            Password = c.Password,
            TransparentNetworkIpResolution = c.TransparentNetworkIpResolution,
            TrustServerCertificate = c.TrustServerCertificate,
            User = c.UserName,
            WorkstationId = c.WorkstationId
        };

        return ret;
    }

    /// <summary>
    /// Splits an ADO data source into JDBC server, instance and port. Only a source without a
    /// protocol can be expressed. For example, host db1 with instance SQLEXPRESS and port 1433 and
    /// no protocol comes back as those three values unchanged.
    /// </summary>
    private static (string? serverName, string? instanceName, int? portNumber) AdoToJdbc_Source(AdoSqlServer.DataSourceValues dataSource, Action<ConversionError> error)
    {
        if (dataSource.Protocol is null)
        {
            return (dataSource.HostName, dataSource.InstanceName, dataSource.PortNumber);
        }

        // A protocol has no JDBC property, so the whole source is rejected. One error names the
        // DataSource property with the protocol as the offending value, and host, instance and
        // port are all dropped rather than partly kept.
        error(new(ConversionErrorType.UnsupportedPropertyValue, nameof(AdoSqlServer.DataSource), dataSource.Protocol, null));
        return (null, null, null);
    }

    /// <summary>
    /// Joins the JDBC server fields into one ADO data source value, built around ServerName, which
    /// must be non-empty.
    /// </summary>
    private static AdoSqlServer.DataSourceValues? JdbcToAdo_Source(JdbcSqlServer c, Action<ConversionError> error)
    {
        if (string.IsNullOrEmpty(c.ServerName))
        {
            // Without a server there is nowhere to put an instance or a port, so each one that is
            // set is reported separately. An empty InstanceName counts as absent and is not
            // reported. For example, an empty ServerName with PortNumber 1433 yields one
            // PortNumber error and a null DataSource.
            if (!string.IsNullOrEmpty(c.InstanceName))
            {
                error(new(ConversionErrorType.UnsupportedPropertyValue, nameof(JdbcSqlServer.InstanceName), c.InstanceName, null));
            }

            if (c.PortNumber.HasValue)
            {
                error(new(ConversionErrorType.UnsupportedPropertyValue, nameof(JdbcSqlServer.PortNumber), c.PortNumber, null));
            }

            return null;
        }

        // Instance and port pass through even when null, and the two trailing constructor
        // arguments are always null.
        return new AdoSqlServer.DataSourceValues(c.ServerName, c.InstanceName, c.PortNumber, null, null);
    }

    /// <summary>
    /// Maps the ADO authentication mode to the JDBC mode of the same name; only the six modes
    /// listed below have a counterpart.
    /// </summary>
    private static JdbcSqlServer.AuthenticationValues? AdoToJdbc_Auth(AdoSqlServer.AuthenticationValues? auth, Action<ConversionError> error)
    {
        // An unset mode stays unset and is not treated as an error.
        if (auth is null) return null;
        switch (auth)
        {
            case AdoSqlServer.AuthenticationValues.SqlPassword: return JdbcSqlServer.AuthenticationValues.SqlPassword;
            case AdoSqlServer.AuthenticationValues.ActiveDirectoryIntegrated: return JdbcSqlServer.AuthenticationValues.ActiveDirectoryIntegrated;
            case AdoSqlServer.AuthenticationValues.ActiveDirectoryPassword: return JdbcSqlServer.AuthenticationValues.ActiveDirectoryPassword;
            case AdoSqlServer.AuthenticationValues.ActiveDirectoryInteractive: return JdbcSqlServer.AuthenticationValues.ActiveDirectoryInteractive;
            case AdoSqlServer.AuthenticationValues.ActiveDirectoryServicePrincipal: return JdbcSqlServer.AuthenticationValues.ActiveDirectoryServicePrincipal;
            case AdoSqlServer.AuthenticationValues.ActiveDirectoryMsi: return JdbcSqlServer.AuthenticationValues.ActiveDirectoryMsi;
            // Any other mode is reported by its enum member name. Enum.GetName returns null for a
            // number that matches no defined member, so ToString supplies the number instead; a
            // value cast from 99 is reported as 99.
            default: error(new(ConversionErrorType.UnsupportedPropertyValue, nameof(AdoSqlServer.Authentication), Enum.GetName(auth.Value.GetType(), auth.Value) ?? auth.Value.ToString(), null)); break;
        }

        // Only the default branch reaches this line, so after its error the JDBC mode is left
        // unset rather than guessed.
        return null;
    }

    /// <summary>
    /// Reverse of AdoToJdbc_Auth over the same six modes.
    /// </summary>
    private static AdoSqlServer.AuthenticationValues? JdbcToAdo_Auth(JdbcSqlServer.AuthenticationValues? auth, Action<ConversionError> error)
    {
        // NotSpecified is handled like null and produces neither a value nor an error.
        if (auth is null or JdbcSqlServer.AuthenticationValues.NotSpecified) return null;
        switch (auth)
        {
            case JdbcSqlServer.AuthenticationValues.SqlPassword: return AdoSqlServer.AuthenticationValues.SqlPassword;
            case JdbcSqlServer.AuthenticationValues.ActiveDirectoryIntegrated: return AdoSqlServer.AuthenticationValues.ActiveDirectoryIntegrated;
            case JdbcSqlServer.AuthenticationValues.ActiveDirectoryPassword: return AdoSqlServer.AuthenticationValues.ActiveDirectoryPassword;
            case JdbcSqlServer.AuthenticationValues.ActiveDirectoryMsi: return AdoSqlServer.AuthenticationValues.ActiveDirectoryMsi;
            case JdbcSqlServer.AuthenticationValues.ActiveDirectoryServicePrincipal: return AdoSqlServer.AuthenticationValues.ActiveDirectoryServicePrincipal;
            case JdbcSqlServer.AuthenticationValues.ActiveDirectoryInteractive: return AdoSqlServer.AuthenticationValues.ActiveDirectoryInteractive;
            // Unknown JDBC modes are reported the same way as in the reverse helper: by name or,
            // failing that, by number.
            default: error(new(ConversionErrorType.UnsupportedPropertyValue, nameof(JdbcSqlServer.Authentication), Enum.GetName(auth.Value.GetType(), auth.Value) ?? auth.Value.ToString(), null)); break;
        }

        // Only the default branch gets here, which leaves Authentication null in the ADO result.
        return null;
    }
}
