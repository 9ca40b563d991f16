/*
 * Parses ADO-style strings with a grammar named for not escaping double quotes, then the matcher
 * fills a new DevartOracle; in the other direction, the visitor turns a connection into properties
 * formatted by WithoutDoubleQuoteEscaping.
 */
using ZalriLio.ConnectionStringConverter.Connection.Oracle;
using ZalriLio.ConnectionStringConverter.StringConverters.SharedGrammars;
using Superpower;

namespace ZalriLio.ConnectionStringConverter.StringConverters.Oracle;


public sealed class DevartOracleConnectionStringConverter : ConnectionStringConverter<DevartOracle>
{
  private readonly PropertyMatcher<DevartOracle> _propertyMatcher = DevartOraclePropertyConverter.Matcher();

  private readonly PropertyVisitor<DevartOracle>
    _propertyVisitor = DevartOraclePropertyConverter.Visitor();

  public override ConversionResult<DevartOracle> FromConnectionString(string connectionString)
  {
    var result = AdoStyleGrammar.UrlWithoutDoubleQuoteEscaping.TryParse(connectionString);

    // When parsing fails, the grammar's errors become a failed result and property matching is
    // skipped.
    if (!result.HasValue)
    {
      return result.ToConversionErrors().ToParseResult<DevartOracle>();
    }

    // Each call starts from a new DevartOracle.
    return _propertyMatcher.Process(new DevartOracle(), result.Value);
  }

  public override ConversionResult<string> ToConnectionString(DevartOracle connection)
  {
    var connectionStringProperties = _propertyVisitor.Process(connection);

    return connectionStringProperties.WithoutDoubleQuoteEscaping();
  }
}
