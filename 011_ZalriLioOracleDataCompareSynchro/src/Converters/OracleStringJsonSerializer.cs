/*
 * Write-only JSON converter that emits the wrapped string of a compared Oracle string value
 * unchanged as a JSON string.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using JSON = System.Text.Json;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Converters
{
    internal class OracleStringJsonSerializer : JsonConverter<ZalriLio.Oracle.DataCompare.ComparableOracleString>
    {
        public override ZalriLio.Oracle.DataCompare.ComparableOracleString Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Deserializing this type is not possible and throws, so the converter is only for
            // output.
            throw new NotSupportedException();
        }

        public override void Write(Utf8JsonWriter writer, ZalriLio.Oracle.DataCompare.ComparableOracleString value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.Value);
        }
    }
}
