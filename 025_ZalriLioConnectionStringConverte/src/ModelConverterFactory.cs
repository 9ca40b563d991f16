/*
 * Maps a pair of connection types to a constructor for the model converter between them. Each pair
 * is stored in a normalized order, so one registration serves lookups in both directions. Every
 * TryCreate or Create call builds a new converter instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.ConnectionStringConverter.Connection;
using ZalriLio.ConnectionStringConverter.ModelConverters;
using ZalriLio.ConnectionStringConverter.ModelConverters.Oracle;
using ZalriLio.ConnectionStringConverter.ModelConverters.PostgreSql;
using ZalriLio.ConnectionStringConverter.ModelConverters.MySQL;
using ZalriLio.ConnectionStringConverter.ModelConverters.SqlServer;

namespace ZalriLio.ConnectionStringConverter;

public sealed class ModelConverterFactory
{
    private readonly Dictionary<(ConnectionType From, ConnectionType To), Func<IConnectionConverter>> _factory = new();

    public ModelConverterFactory()
    {
        Add<AdoSqlServerToJdbcSqlServerConverter>(ConnectionType.AdoSqlServer, ConnectionType.JdbcSqlServer);
        Add<AdoSqlServerToJdbcJtdsSqlServerConverter>(ConnectionType.AdoSqlServer, ConnectionType.JdbcJtdsSqlServer);

        Add<DevartOracleToJdbcOracleConverter>(ConnectionType.DevartOracle, ConnectionType.JdbcOracleThin);

        Add<NpgSqlToJdbcPostgreSqlConverter>(ConnectionType.NpgSql, ConnectionType.JdbcPostgreSql);

        Add<MySqlConnectorToJdbcMySqlConverter>(ConnectionType.MySqlConnector, ConnectionType.JdbcMySql);
        // MySqlConnector is registered against two targets; each pair is a separate key.
        Add<MySqlConnectorToJdbcMariaConnectorJConverter>(ConnectionType.MySqlConnector, ConnectionType.JdbcMariaConnectorJ);
    }

    /// <summary>
    /// Keys come out normalized, with the smaller enum value first, not in the direction they were
    /// registered.
    /// </summary>
    public IEnumerable<(ConnectionType From, ConnectionType To)> Converters => _factory.Keys;

    public IConnectionConverter? TryCreate(ConnectionType from, ConnectionType to)
        => _factory.TryGetValue(MakePair(from, to), out var create)
           ? create() as IConnectionConverter
           : null;

    /// <summary>
    /// Returns null both when no pair is registered and when the registered converter is not a
    /// TInstance.
    /// </summary>
    public TInstance? TryCreate<TInstance>(ConnectionType from, ConnectionType to)
        where TInstance : class, IConnectionConverter
        => _factory.TryGetValue(MakePair(from, to), out var create)
            ? create() as TInstance
            : null;

    /// <summary>
    /// A missing pair raises KeyNotFoundException rather than returning null.
    /// </summary>
    public IConnectionConverter Create(ConnectionType from, ConnectionType to)
        => TryCreate(from, to)
           ?? throw new KeyNotFoundException($"Unable to find factory for ({from},{to})");

    public TInstance Create<TInstance>(ConnectionType from, ConnectionType to)
        where TInstance : class, IConnectionConverter
        => this.TryCreate<TInstance>(from, to)
           ?? throw new KeyNotFoundException($"Unable to find factory for ({from},{to})");

    /// <summary>
    /// The attribute keeps T's public parameterless constructor for trimming, because new T() is
    /// only reached through the lambda. Dictionary.Add throws on a repeated key, and that includes
    /// a registration of the reverse of a pair already added.
    /// </summary>
    private void Add<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)] T>(ConnectionType from, ConnectionType to) where T : IConnectionConverter, new()
    {
        _factory.Add(MakePair(from, to), () => new T());
    }

    private static (ConnectionType From, ConnectionType To) MakePair(ConnectionType from, ConnectionType to)
    {
        // Example: (JdbcSqlServer, AdoSqlServer) and (AdoSqlServer, JdbcSqlServer) both reduce to
        // the same key, with the lower enum value first.
        return from <= to
            ? (from, to)
            : (to, from);
    }
}
