/*
 * A typed base for connection string converters that also supplies the untyped
 * IConnectionStringConverter methods by forwarding them to the typed abstract ones.
 */
using System;
using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

public abstract class ConnectionStringConverter<T> : IConnectionStringConverter
    where T : class, IConnection
{
    public abstract ConversionResult<T> FromConnectionString(string connectionString);

    public abstract ConversionResult<string> ToConnectionString(T connection);

    public ConversionResult<IConnection> FromConnectionStringUntyped(string connectionString)
    {
        var result = FromConnectionString(connectionString);
        // The result is rebuilt because ConversionResult<T> cannot be used as
        // ConversionResult<IConnection>, since generic classes are invariant.
        return new ConversionResult<IConnection>(result.Result, result.Errors);
    }

    public ConversionResult<string> ToConnectionStringUntyped(IConnection connection)
    {
        if (connection is T c)
        {
            return ToConnectionString(c);
        }

        // A connection of the wrong type throws instead of producing a ConversionError.
        throw new ArgumentException("Unexpected type of connection", nameof(connection));
    }
}
