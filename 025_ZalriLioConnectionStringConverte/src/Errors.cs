/*
 * Carries conversion failures as records and pairs a possibly null result with the errors
 * collected while producing it.
 */
using System;
using System.Collections.Generic;
namespace ZalriLio.ConnectionStringConverter;

public sealed record ConversionError(ConversionErrorType Type, string? Property = null, object? Value = null, string? Message = null)
{
    public string ToLogMessage()
    {
        // Example: Type UnsupportedPropertyValue, Property "Port", Value "abc" and no Message give
        // "Conversion error UnsupportedPropertyValue for property 'Port' with value 'abc'".
        var message = string.IsNullOrEmpty(Message) ? string.Empty : $": {Message}";
        var property = string.IsNullOrEmpty(Property) ? string.Empty : $" for property '{Property}' with value '{Value?.ToString() ?? string.Empty}'";
        return $"Conversion error {Enum.GetName(typeof(ConversionErrorType), Type)}{property}{message}";
    }
}

public sealed record ConversionResult<T>(T? Result, IReadOnlyCollection<ConversionError> Errors)
    where T : class
{
    public ConversionResult(T? result) : this(result, Array.Empty<ConversionError>())
    { }

    /// <summary>
    /// Errors are ignored when Result is set; the callback builds the exception only when Result is
    /// null.
    /// </summary>
    public T ResultOrThrow(Func<IReadOnlyCollection<ConversionError>, Exception> makeException)
    {
        return Result ?? throw makeException(Errors);
    }
}
