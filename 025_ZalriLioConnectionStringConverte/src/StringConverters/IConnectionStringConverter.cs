/*
 * Parses a connection string into a connection model and renders a model back into a string, with
 * each outcome wrapped in a conversion result.
 */
using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

public interface IConnectionStringConverter
{
    ConversionResult<IConnection> FromConnectionStringUntyped(string connectionString);
    ConversionResult<string> ToConnectionStringUntyped(IConnection connection);
}
