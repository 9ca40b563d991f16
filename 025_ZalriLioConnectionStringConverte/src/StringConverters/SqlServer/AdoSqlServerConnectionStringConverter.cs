/*
 * Converts between ADO-style SQL Server connection strings and `AdoSqlServer` objects. Reading
 * parses the text with the shared ADO-style grammar that uses double-quote escaping, then the
 * matcher copies the parsed properties onto a fresh `AdoSqlServer`. Writing asks the visitor for
 * property values and passes them to the shared builder.
 */
using ZalriLio.ConnectionStringConverter.Connection.SqlServer;
using ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars;
using Superpower;

namespace ZalriLio.ConnectionStringConverter.StringConverters.SqlServer;

public sealed class AdoSqlServerConnectionStringConverter : ConnectionStringConverter<AdoSqlServer>
{
    private readonly PropertyMatcher<AdoSqlServer> _propertyMatcher = AdoSqlServerPropertyConverter.Matcher();
    private readonly PropertyVisitor<AdoSqlServer> _propertyVisitor = AdoSqlServerPropertyConverter.Visitor();

    public override ConversionResult<AdoSqlServer> FromConnectionString(string connectionString)
    {
        var parseResult = AdoStyleGrammar.UrlWithDoubleQuoteEscaping.TryParse(connectionString);
        // A failed parse returns its errors as a conversion result, and the matcher never runs.
        if (!parseResult.HasValue)
        {
            return parseResult.ToConversionErrors().ToParseResult<AdoSqlServer>();
        }

        return _propertyMatcher.Process(new AdoSqlServer(), parseResult.Value);
    }

    public override ConversionResult<string> ToConnectionString(AdoSqlServer connection)
    {
        var propertyValues = _propertyVisitor.Process(connection);
        return AdoStyleConnectionStringBuilder.WithDoubleQuoteEscaping(propertyValues);
    }
}
