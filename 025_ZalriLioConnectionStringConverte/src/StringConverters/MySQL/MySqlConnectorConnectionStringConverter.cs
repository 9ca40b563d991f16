/*
 * Converts in both directions between ADO-style connection strings and MySqlConnector objects.
 * Parsing uses a shared grammar that handles double-quote escaping, then a property matcher fills
 * in the object; output uses a property visitor followed by the same escaping.
 */
using ZalriLio.ConnectionStringConverter.Connection.MySQL;
using ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars;
using Superpower;
using static ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars.AdoStyleConnectionStringBuilder;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

public sealed class MySqlConnectorConnectionStringConverter : ConnectionStringConverter<MySqlConnector>
{
    private readonly PropertyMatcher<MySqlConnector> _propertyMatcher = MySqlConnectorPropertyConverter.Matcher();
    private readonly PropertyVisitor<MySqlConnector> _propertyVisitor = MySqlConnectorPropertyConverter.Visitor();

    public override ConversionResult<MySqlConnector> FromConnectionString(string connectionString)
    {
        // If the grammar fails, its errors become a failed conversion result and no property
        // matching happens.
        var connectionStringParseResult = AdoStyleGrammar.UrlWithDoubleQuoteEscaping.TryParse(connectionString);
        if (!connectionStringParseResult.HasValue)
            return connectionStringParseResult.ToConversionErrors().ToParseResult<MySqlConnector>();

        // Parsed properties are applied to a new MySqlConnector created for each call.
        return _propertyMatcher.Process(new MySqlConnector(), connectionStringParseResult.Value);
    }

    /// <summary>
    /// Double-quote escaping is applied after the visitor builds the string, matching the escaping
    /// that the parser accepts.
    /// </summary>
    public override ConversionResult<string> ToConnectionString(MySqlConnector connection) =>
        _propertyVisitor.Process(connection)
            .WithDoubleQuoteEscaping();
}
