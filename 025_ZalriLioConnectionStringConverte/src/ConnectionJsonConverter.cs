/*
 * Reads and writes any IConnection as JSON, choosing the concrete class from the object's Type
 * property. Reading runs twice over the same object: a copy of the reader first deserializes a
 * stub that holds only Type, then the untouched original reader deserializes the whole object into
 * the class that matches it. Writing serializes by the value's runtime type, so the properties of
 * the concrete class are written.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using ZalriLio.ConnectionStringConverter.Connection;
using ZalriLio.ConnectionStringConverter.Connection.Oracle;
using ZalriLio.ConnectionStringConverter.Connection.PostgreSql;
using ZalriLio.ConnectionStringConverter.Connection.MySQL;
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;

namespace ZalriLio.ConnectionStringConverter;

public sealed class ConnectionJsonConverter : JsonConverter<IConnection>
{
    public override IConnection Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Utf8JsonReader is a struct, so this copy moves on its own and the original stays at the
        // start of the object for the full read below.
        var readerCopy = reader;
        var connectionType = ReadType(readerCopy, options);

        // A Type value with no arm here raises JsonException rather than returning null.
        return connectionType switch
        {
            ConnectionType.AdoSqlServer => JsonSerializer.Deserialize<AdoSqlServer>(ref reader, options),
            ConnectionType.DevartOracle => JsonSerializer.Deserialize<DevartOracle>(ref reader, options),
            ConnectionType.NpgSql => JsonSerializer.Deserialize<NpgSql>(ref reader, options),
            ConnectionType.MySqlConnector => JsonSerializer.Deserialize<MySqlConnector>(ref reader, options),

            ConnectionType.JdbcSqlServer => JsonSerializer.Deserialize<JdbcSqlServer>(ref reader, options),
            ConnectionType.JdbcJtdsSqlServer => JsonSerializer.Deserialize<JdbcJtdsSqlServer>(ref reader, options),
            ConnectionType.JdbcOracleThin => JsonSerializer.Deserialize<JdbcOracleThin>(ref reader, options),
            ConnectionType.JdbcPostgreSql => JsonSerializer.Deserialize<JdbcPostgreSql>(ref reader, options),
            ConnectionType.JdbcMySql => JsonSerializer.Deserialize<JdbcMySql>(ref reader, options),
            ConnectionType.JdbcMariaConnectorJ => JsonSerializer.Deserialize<JdbcMariaConnectorJ>(ref reader, options),
            _ => throw new JsonException("Unsupported connection type")
        };
    }

    public override void Write(Utf8JsonWriter writer, IConnection value, JsonSerializerOptions options)
    {
        // Using the declared interface type here would expose only the interface's members.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }

    private static ConnectionType ReadType(Utf8JsonReader readerCopy, JsonSerializerOptions options)
    {
        // The throw fires only when the object itself reads as null; a missing Type property
        // leaves the enum at its default value instead.
        return JsonSerializer.Deserialize<ConnectionStub>(ref readerCopy, options)?.Type
               ?? throw new JsonException("Could not read Type property of connection");
    }

    /// <summary>
    /// Implements IConnection only so the peek can be typed; Type is its only property.
    /// </summary>
    private sealed class ConnectionStub : IConnection
    {
        public ConnectionType Type { get; set; }
    }
}
