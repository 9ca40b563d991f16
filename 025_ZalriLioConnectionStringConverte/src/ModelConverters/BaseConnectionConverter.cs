/*
 * Adapts a two-way converter between connection models T1 and T2 for callers that hold only an
 * IConnection. ConvertUntyped picks the typed Convert overload from the runtime type and rewraps
 * its result and errors as a ConversionResult<IConnection>.
 */
using System;
using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.ModelConverters;

public abstract class BaseConnectionConverter<T1, T2> : IConnectionConverter where T1 : class, IConnection where T2 : class, IConnection
{
    public abstract ConversionResult<T2> Convert(T1 connection);
    public abstract ConversionResult<T1> Convert(T2 connection);

    /// <summary>
    /// The T1 arm is tested first. A null connection, or one of any other type, reaches the discard
    /// arm and throws.
    /// </summary>
    public ConversionResult<IConnection> ConvertUntyped(IConnection connection) =>
        connection switch
        {
            T1 conn => ToUntyped(Convert(conn)),
            T2 conn => ToUntyped(Convert(conn)),
            _ => throw new ArgumentException("Connection was not of type expected by converter", nameof(connection))
        };

    private static ConversionResult<IConnection> ToUntyped(ConversionResult<T1> r) =>
        new(r.Result, r.Errors);

    private static ConversionResult<IConnection> ToUntyped(ConversionResult<T2> r) =>
        new(r.Result, r.Errors);
}
