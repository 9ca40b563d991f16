/*
 * Write-only System.Text.Json converter for any comparable T. Each value is written as a JSON
 * string holding the text DatatypeUtils.FormatValue returns (with true passed), and reading throws
 * NotSupportedException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using JSON = System.Text.Json;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Converters
{
    internal sealed class DatatypeUtilsJsonConverter<T> : JsonConverter<T> where T : System.IComparable
    {
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            throw new NotSupportedException();
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(DatatypeUtils.FormatValue(value, true));
        }
    }
}
