/*
 * Parses ADO-style connection strings with double-quote escaping into NpgSql objects through a
 * property matcher, and builds such strings back from a property visitor's output.
 */
using ZalriLio.ConnectionStringConverter.Connection.PostgreSql;
using ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars;
using Superpower;

namespace ZalriLio.ConnectionStringConverter.StringConverters.PostgreSql;

public sealed class NpgSqlConnectionStringConverter : ConnectionStringConverter<NpgSql>
{
    private readonly PropertyMatcher<NpgSql> _propertyMatcher = NpgSqlPropertyConverter.Matcher();
    private readonly PropertyVisitor<NpgSql> _propertyVisitor = NpgSqlPropertyConverter.Visitor();

    public override ConversionResult<NpgSql> FromConnectionString(string connectionString)
    {
        var parsedProperties = AdoStyleGrammar.UrlWithDoubleQuoteEscaping.TryParse(connectionString);
        // A failed parse returns its errors as a result, and the matcher is never reached.
        if (!parsedProperties.HasValue)
            return parsedProperties.ToConversionErrors().ToParseResult<NpgSql>();

        // Each call starts from a new NpgSql, so no state carries between conversions.
        return _propertyMatcher.Process(new NpgSql(), parsedProperties.Value);
    }

    public override ConversionResult<string> ToConnectionString(NpgSql connection)
    {
        return AdoStyleConnectionStringBuilder.WithDoubleQuoteEscaping(_propertyVisitor.Process(connection));
    }
}
