/*
 * Maps each connection type to a constructor for the converter that parses and builds connection
 * strings of that type. Registration happens once, in the constructor. Lookups either return null
 * or throw KeyNotFoundException on a miss, and each successful lookup creates a new converter
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.ConnectionStringConverter.Connection;
using ZalriLio.ConnectionStringConverter.StringConverters;
using ZalriLio.ConnectionStringConverter.StringConverters.Oracle;
using ZalriLio.ConnectionStringConverter.StringConverters.PostgreSql;
using ZalriLio.ConnectionStringConverter.StringConverters.MySQL;
using ZalriLio.ConnectionStringConverter.StringConverters.SqlServer;

namespace ZalriLio.ConnectionStringConverter;

public class StringConverterFactory
{
    private readonly Dictionary<ConnectionType, Func<IConnectionStringConverter>> _factory = new();

    public StringConverterFactory()
    {
        Add<AdoSqlServerConnectionStringConverter>(ConnectionType.AdoSqlServer);

        Add<DevartOracleConnectionStringConverter>(ConnectionType.DevartOracle);

        Add<NpgSqlConnectionStringConverter>(ConnectionType.NpgSql);

        Add<JdbcSqlServerConnectionStringConverter>(ConnectionType.JdbcSqlServer);
        Add<JdbcOracleThinConnectionStringConverter>(ConnectionType.JdbcOracleThin);
        Add<JdbcPostgreSqlConnectionStringConverter>(ConnectionType.JdbcPostgreSql);
        Add<JdbcJtdsSqlServerConnectionStringConverter>(ConnectionType.JdbcJtdsSqlServer);

        Add<MySqlConnectorConnectionStringConverter>(ConnectionType.MySqlConnector);
        Add<JdbcMySqlConnectionStringConverter>(ConnectionType.JdbcMySql);
        Add<JdbcMariaConnectorJStringConverter>(ConnectionType.JdbcMariaConnectorJ);
    }

    /// <summary>
    /// Lists every connection type that has a registered converter.
    /// </summary>
    public IEnumerable<ConnectionType> Parsers => _factory.Keys;

    public IConnectionStringConverter? TryCreate(ConnectionType type)
        => _factory.TryGetValue(type, out var create)
            ? create() as IConnectionStringConverter
            : null;

    /// <summary>
    /// Null also results when the registered converter is not a TInstance, not only when the type
    /// is missing.
    /// </summary>
    public TInstance? TryCreate<TInstance>(ConnectionType type)
        where TInstance : class, IConnectionStringConverter
        => _factory.TryGetValue(type, out var create)
            ? create() as TInstance
            : null;

    /// <summary>
    /// A miss raises KeyNotFoundException that names the type.
    /// </summary>
    public IConnectionStringConverter Create(ConnectionType type)
        => TryCreate(type) ?? throw new KeyNotFoundException($"Unable to find factory for {type}");

    public TInstance Create<TInstance>(ConnectionType type)
        where TInstance : class, IConnectionStringConverter
        => this.TryCreate<TInstance>(type)
           ?? throw new KeyNotFoundException($"Unable to find factory for {type}");

    /// <summary>
    /// Registering the same type twice throws from Dictionary.Add. The attribute keeps the
    /// parameterless constructor of T for trimming.
    /// </summary>
    private void Add<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] T>(ConnectionType type)
        where T : IConnectionStringConverter, new()
    {
        _factory.Add(type, () => new T());
    }
}
