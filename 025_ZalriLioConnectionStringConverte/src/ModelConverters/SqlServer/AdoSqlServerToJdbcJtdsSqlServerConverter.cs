/*
 * Converts SQL Server connection settings between the ADO.NET model and the jTDS JDBC model, in
 * both directions. Each public Convert starts a fresh error list and hands its Add method to the
 * private mapping method as the reporting callback. Reports never stop a conversion, so the result
 * and its errors always come back together. Server, instance, port and pipe details pass through
 * paired data-source helpers, and encryption passes through paired Ssl helpers.
 */
using System;
using System.Collections.Generic;
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.SqlServer;

public sealed class AdoSqlServerToJdbcJtdsSqlServerConverter :
    BaseConnectionConverter<JdbcJtdsSqlServer, AdoSqlServer>
{
    public override ConversionResult<AdoSqlServer> Convert(JdbcJtdsSqlServer connection)
    {
        // The callback adds to this same list, so every error raised during mapping appears in the
        // returned result.
        List<ConversionError> errors = [];
        return new ConversionResult<AdoSqlServer>(JdbcToAdo(connection, errors.Add), errors);
    }

    public override ConversionResult<JdbcJtdsSqlServer> Convert(AdoSqlServer connection)
    {
        List<ConversionError> errors = [];
        return new ConversionResult<JdbcJtdsSqlServer>(AdoToJdbc(connection, errors.Add), errors);
    }

    private static JdbcJtdsSqlServer AdoToJdbc(AdoSqlServer c, Action<ConversionError> error)
    {
        // Each ADO property that is set (non-null) but has no jTDS field is reported as
        // UnsupportedProperty and then dropped. Null properties raise nothing.
        ConverterUtils.Unmapped(error, c.ApplicationIntent, nameof(c.ApplicationIntent));
        ConverterUtils.Unmapped(error, c.Async, nameof(c.Async));
        ConverterUtils.Unmapped(error, c.AttachDbFilename, nameof(c.AttachDbFilename));
        ConverterUtils.Unmapped(error, c.ColumnEncryptionSetting, nameof(c.ColumnEncryptionSetting));
        ConverterUtils.Unmapped(error, c.ConnectLifetime, nameof(c.ConnectLifetime));
        ConverterUtils.Unmapped(error, c.ConnectRetryCount, nameof(c.ConnectRetryCount));
        ConverterUtils.Unmapped(error, c.ConnectRetryInterval, nameof(c.ConnectRetryInterval));
        ConverterUtils.Unmapped(error, c.ContextConnection, nameof(c.ContextConnection));
        ConverterUtils.Unmapped(error, c.Enlist, nameof(c.Enlist));
        ConverterUtils.Unmapped(error, c.FailoverPartner, nameof(c.FailoverPartner));
        ConverterUtils.Unmapped(error, c.Language, nameof(c.Language));
        ConverterUtils.Unmapped(error, c.MaxPoolSize, nameof(c.MaxPoolSize));
        ConverterUtils.Unmapped(error, c.MinPoolSize, nameof(c.MinPoolSize));
        ConverterUtils.Unmapped(error, c.MultipleActiveResultSets, nameof(c.MultipleActiveResultSets));
        ConverterUtils.Unmapped(error, c.MultiSubnetFailover, nameof(c.MultiSubnetFailover));
        ConverterUtils.Unmapped(error, c.Network, nameof(c.Network));
        ConverterUtils.Unmapped(error, c.PersistSecurityInfo, nameof(c.PersistSecurityInfo));
        ConverterUtils.Unmapped(error, c.PoolBlockingPeriod, nameof(c.PoolBlockingPeriod));
        ConverterUtils.Unmapped(error, c.Pooling, nameof(c.Pooling));
        ConverterUtils.Unmapped(error, c.Replication, nameof(c.Replication));
        ConverterUtils.Unmapped(error, c.TransactionBinding, nameof(c.TransactionBinding));
        ConverterUtils.Unmapped(error, c.TransparentNetworkIpResolution, nameof(c.TransparentNetworkIpResolution));
        ConverterUtils.Unmapped(error, c.TypeSystemVersion, nameof(c.TypeSystemVersion));
        ConverterUtils.Unmapped(error, c.UserInstance, nameof(c.UserInstance));

        // IntegratedSecurity is neither copied nor reported.
        ConverterUtils.Ignored(c.IntegratedSecurity);

        // Only SqlPassword maps without a report. Any other mode is reported as an unsupported
        // value under its enum name. Authentication itself is never copied, while User and
        // Password still carry over.
        if (c.Authentication.HasValue &&
            c.Authentication != AdoSqlServer.AuthenticationValues.SqlPassword)
        {
            ConverterUtils.UnmappedValue(error, Enum.GetName(c.Authentication.Value.GetType(), c.Authentication.Value), nameof(c.Authentication));
        }

        // For an unrecognised protocol, server, instance and port all come back null, and the
        // error has already been raised.
        var (server, instance, port) = AdoDatasourceToJdbcInstanceName(c, error);

        return new JdbcJtdsSqlServer
        {
            Server = server,
            Instance = instance,
            Port = port,
            AppName = c.ApplicationName,
            Database = c.InitialCatalog,
            Ssl = AdoEncryptToJdbcSsl(c.Encrypt, c.TrustServerCertificate),
            LoginTimeout = c.ConnectTimeout,
            NamedPipe = c.DataSource?.Protocol == AdoSqlServer.DataSourceProtocol.Np ? true : null,
            PacketSize = c.PacketSize,
            Password = c.Password,
            User = c.User,
            Wsid = c.WorkstationId,
        };
    }

    private static AdoSqlServer JdbcToAdo(JdbcJtdsSqlServer c, Action<ConversionError> error)
    {
        // Each jTDS option that is set but has no ADO equivalent is reported as
        // UnsupportedProperty and dropped.
        ConverterUtils.Unmapped(error, c.AutoCommit, nameof(c.AutoCommit));
        ConverterUtils.Unmapped(error, c.BatchSize, nameof(c.BatchSize));
        ConverterUtils.Unmapped(error, c.BindAddress, nameof(c.BindAddress));
        ConverterUtils.Unmapped(error, c.BufferDir, nameof(c.BufferDir));
        ConverterUtils.Unmapped(error, c.BufferMaxMemory, nameof(c.BufferMaxMemory));
        ConverterUtils.Unmapped(error, c.BufferMinPackets, nameof(c.BufferMinPackets));
        ConverterUtils.Unmapped(error, c.CacheMetaData, nameof(c.CacheMetaData));
        ConverterUtils.Unmapped(error, c.Charset, nameof(c.Charset));
        ConverterUtils.Unmapped(error, c.LastUpdateCount, nameof(c.LastUpdateCount));
        ConverterUtils.Unmapped(error, c.LobBuffer, nameof(c.LobBuffer));
        ConverterUtils.Unmapped(error, c.MacAddress, nameof(c.MacAddress));
        ConverterUtils.Unmapped(error, c.MaxStatements, nameof(c.MaxStatements));
        ConverterUtils.Unmapped(error, c.PrepareSql, nameof(c.PrepareSql));
        ConverterUtils.Unmapped(error, c.ProgName, nameof(c.ProgName));
        ConverterUtils.Unmapped(error, c.ProcessId, nameof(c.ProcessId));
        ConverterUtils.Unmapped(error, c.SendStringParametersAsUnicode, nameof(c.SendStringParametersAsUnicode));
        ConverterUtils.Unmapped(error, c.SocketTimeout, nameof(c.SocketTimeout));
        ConverterUtils.Unmapped(error, c.SocketKeepAlive, nameof(c.SocketKeepAlive));
        ConverterUtils.Unmapped(error, c.TcpNoDelay, nameof(c.TcpNoDelay));
        ConverterUtils.Unmapped(error, c.Tds, nameof(c.Tds));
        ConverterUtils.Unmapped(error, c.UseCursors, nameof(c.UseCursors));
        ConverterUtils.Unmapped(error, c.UseJcifs, nameof(c.UseJcifs));
        ConverterUtils.Unmapped(error, c.UseLobs, nameof(c.UseLobs));
        ConverterUtils.Unmapped(error, c.XaEmulation, nameof(c.XaEmulation));

        // A Request value comes back as Encrypt=false, the same as Off.
        var (encrypt, trustServerCertificate) = JdbcSslToAdoEncrypt(c.Ssl);

        // Domain and UseNtlmV2 are not copied. They only decide IntegratedSecurity, which is true
        // when Domain is non-empty or UseNtlmV2 is true, and null otherwise.
        return new AdoSqlServer
        {
            ApplicationName = c.AppName,
            ConnectTimeout = c.LoginTimeout,
            DataSource = JdbcToAdoDataSource(c),
            Encrypt = encrypt,
            InitialCatalog = c.Database,
            PacketSize = c.PacketSize,
            Password = c.Password,
            User = c.User,
            TrustServerCertificate = trustServerCertificate,
            IntegratedSecurity = string.IsNullOrEmpty(c.Domain) && c.UseNtlmV2 != true ? null : true,
            WorkstationId = c.Wsid,
        };
    }

    /// <summary>
    /// Encrypt=true gives Require when TrustServerCertificate is true, and Authenticate otherwise.
    /// Encrypt=false gives Off whatever the trust flag is. A null Encrypt gives null and drops the
    /// trust flag. Example: Encrypt=true with a null trust flag gives Authenticate, which
    /// JdbcSslToAdoEncrypt turns back into (true, false).
    /// </summary>
    private static JdbcJtdsSqlServer.SslValues? AdoEncryptToJdbcSsl(bool? encrypt, bool? trustServerCertificate) =>
        encrypt is true ? (trustServerCertificate is true ? JdbcJtdsSqlServer.SslValues.Require : JdbcJtdsSqlServer.SslValues.Authenticate)
        : encrypt is false ? JdbcJtdsSqlServer.SslValues.Off
        : null;

    /// <summary>
    /// With no data source, nothing is mapped and no error is raised. With no protocol or TCP, the
    /// parts pass straight through. With named pipes, the instance is recovered from the pipe name.
    /// Any other protocol is reported as an unsupported DataSource value.
    /// </summary>
    private static (string? Server, string? Instance, int? PortNumber) AdoDatasourceToJdbcInstanceName(AdoSqlServer c, Action<ConversionError> error)
    {
        if (c.DataSource is null)
        {
            return (null, null, null);
        }

        switch (c.DataSource.Protocol)
        {
            case null:
            case AdoSqlServer.DataSourceProtocol.Tcp:
                return (c.DataSource.HostName, c.DataSource.InstanceName, c.DataSource.PortNumber);
            case AdoSqlServer.DataSourceProtocol.Np:
                return (c.DataSource.HostName, InstanceFromPipeName(c.DataSource.PipeName), c.DataSource.PortNumber);
            default:
                ConverterUtils.UnmappedValue(error, Enum.GetName(typeof(AdoSqlServer.DataSourceProtocol), c.DataSource.Protocol.Value), nameof(c.DataSource));
                return (null, null, null);
        }
    }

    private static string? InstanceFromPipeName(string? pipeName)
    {
        if (string.IsNullOrEmpty(pipeName))
        {
            return null;
        }

        // The instance is the text between the first '$' (or the start) and the first backslash
        // (or the end). Example: "MSSQL$SQLEXPRESS\sql\query" gives start 6 and end 16, so
        // "SQLEXPRESS". "LOCALDB#ABC\tsql\query" has no '$' and gives "LOCALDB#ABC".
        var end = pipeName.Contains('\\') ? pipeName.IndexOf('\\') : pipeName.Length;
        var start = pipeName.Contains('$') ? (pipeName.IndexOf('$') + 1) : 0;

        return pipeName.Substring(start, end - start).Replace('\\', '/');
    }

    private static AdoSqlServer.DataSourceValues? JdbcToAdoDataSource(JdbcJtdsSqlServer c)
    {
        // Without a Server, the instance and port are dropped too and DataSource stays null.
        if (string.IsNullOrEmpty(c.Server))
        {
            return null;
        }

        if (c.NamedPipe is not true)
        {
            return new AdoSqlServer.DataSourceValues(c.Server, c.Instance, c.Port);
        }

        // For named pipes, the instance moves into the pipe name and the instance slot stays null.
        return new AdoSqlServer.DataSourceValues(c.Server, null, c.Port, PipeNameFromInstance(c.Instance), AdoSqlServer.DataSourceProtocol.Np);
    }

    /// <summary>
    /// An instance starting with "LOCALDB#" (ordinal, case-sensitive) just gets \tsql\query
    /// appended. Any other instance has '/' turned into '\' and is wrapped as
    /// MSSQL$&lt;instance&gt;\sql\query. So "SQLEXPRESS" becomes "MSSQL$SQLEXPRESS\sql\query",
    /// which InstanceFromPipeName reads back as "SQLEXPRESS".
    /// </summary>
    private static string PipeNameFromInstance(string? instance) =>
        instance is not null && instance.StartsWith("LOCALDB#", StringComparison.Ordinal) ? $"{instance}\\tsql\\query"
        : $"MSSQL$" + (instance?.Replace('/', '\\') ?? string.Empty) + @"\sql\query";

    /// <summary>
    /// Off and Request both give Encrypt=false with no trust flag. Require gives encryption with
    /// TrustServerCertificate=true, and Authenticate gives encryption with it false. Null leaves
    /// both unset.
    /// </summary>
    private static (bool? Encrypt, bool? TrustServerCertificate) JdbcSslToAdoEncrypt(JdbcJtdsSqlServer.SslValues? ssl) =>
        ssl switch
        {
            JdbcJtdsSqlServer.SslValues.Off => (false, null),
            JdbcJtdsSqlServer.SslValues.Request => (false, null),
            JdbcJtdsSqlServer.SslValues.Require => (true, true),
            JdbcJtdsSqlServer.SslValues.Authenticate => (true, false),
            _ => (null, null)
        };
}
