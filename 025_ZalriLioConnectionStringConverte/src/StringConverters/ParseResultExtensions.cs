/*
 * Turns a failed Superpower parse into a single InvalidUrlFormat error and wraps errors into a
 * result that has no connection.
 */
using Superpower;
using Superpower.Model;
using ZalriLio.ConnectionStringConverter.Connection;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

internal static class ParseResultExtensions
{
    public static ConversionError[] ToConversionErrors<TToken>(this Result<TToken> result)
    {
        return new[]
        {
            new ConversionError(ConversionErrorType.InvalidUrlFormat, Message: result.FormatErrorMessageFragment())
        };
    }

    public static ConversionResult<TConnection> ToParseResult<TConnection>(this ConversionError[] errors)
        where TConnection : class, IConnection
    {
        // Result is null, so ResultOrThrow on it always throws.
        return new ConversionResult<TConnection>(null, errors);
    }
}
