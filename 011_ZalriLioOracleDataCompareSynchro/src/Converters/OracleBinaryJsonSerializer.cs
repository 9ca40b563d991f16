/*
 * Write-only JSON converter that turns a binary column value into one string of lowercase
 * two-digit hex bytes joined by dashes.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using JSON = System.Text.Json;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Converters
{
    internal class OracleBinaryJsonSerializer : JsonConverter<ZalriLio.Oracle.DataCompare.ComparableOracleBinary>
    {
        public override ZalriLio.Oracle.DataCompare.ComparableOracleBinary Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            throw new NotSupportedException();
        }

        public override void Write(Utf8JsonWriter writer, ZalriLio.Oracle.DataCompare.ComparableOracleBinary value, JsonSerializerOptions options)
        {
            // Each byte is padded to two digits, so bytes 0x0A and 0xFF give "0a-ff", and an empty
            // array gives "".
            writer.WriteStringValue(string.Join("-", value.Value.Select(x => string.Format("{0:x2}", x))));
        }
    }
}
