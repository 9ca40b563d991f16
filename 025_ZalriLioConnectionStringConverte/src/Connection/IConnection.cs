/*
 * Declares the common connection model. ConnectionJsonConverter handles its JSON, and Type is
 * written as an enum name.
 */
using System.Text.Json.Serialization;

namespace ZalriLio.ConnectionStringConverter.Connection;

[JsonConverter(typeof(ConnectionJsonConverter))]
public interface IConnection
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    ConnectionType Type { get; }
}
