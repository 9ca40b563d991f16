/*
 * Lists the kinds of conversion failure, which JSON stores by name rather than by number.
 */
using System.Text.Json.Serialization;

namespace ZalriLio.ConnectionStringConverter;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ConversionErrorType
{
    InvalidUrlFormat, UnsupportedProperty, UnsupportedPropertyValue
}
