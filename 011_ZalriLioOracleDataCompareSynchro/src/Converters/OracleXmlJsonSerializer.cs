/*
 * Write-only JSON converter that emits an XML column value's text as a plain JSON string, without
 * re-encoding it as a JSON object.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using JSON = System.Text.Json;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Converters
{
    internal class OracleXmlJsonSerializer : JsonConverter<ZalriLio.Oracle.DataCompare.ComparableOracleXml>
    {
        public override ZalriLio.Oracle.DataCompare.ComparableOracleXml Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Reading throws, so these values can be written but not read back.
            throw new NotSupportedException();
        }

        public override void Write(Utf8JsonWriter writer, ZalriLio.Oracle.DataCompare.ComparableOracleXml value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.Value);
        }
    }
}
