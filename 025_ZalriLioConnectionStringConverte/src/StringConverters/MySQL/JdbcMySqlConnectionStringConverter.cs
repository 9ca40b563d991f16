/*
 * Converts between MySQL JDBC URLs and JdbcMySql objects. Parsing uses JdbcMySqlGrammar.Url, fills
 * protocol, host, port and database from its tokens and passes the remaining query pairs to the
 * property matcher. Writing asks the property visitor for name/value pairs and rebuilds the URL
 * from the same parts.
 */
using Superpower;
using System;
using System.Linq;
using ZalriLio.ConnectionStringConverter.Connection.MySQL;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

public sealed class JdbcMySqlConnectionStringConverter : ConnectionStringConverter<JdbcMySql>
{
    private readonly PropertyMatcher<JdbcMySql> _propertyMatcher = JdbcMySqlPropertyConverter.Matcher();
    private readonly PropertyVisitor<JdbcMySql> _propertyVisitor = JdbcMySqlPropertyConverter.Visitor();

    public override ConversionResult<JdbcMySql> FromConnectionString(string connectionString)
    {
        var tokens = JdbcMySqlGrammar.Url.TryParse(connectionString);

        if (!tokens.HasValue) return tokens.ToConversionErrors().ToParseResult<JdbcMySql>();

        return _propertyMatcher.Process(new JdbcMySql
        {
            Protocol = tokens.Value.Protocol != "jdbc:mysql:" ? tokens.Value.Protocol : null,
            Host = tokens.Value.HostName,
            Port = tokens.Value.Port,
            Database = tokens.Value.DatabaseName
        }, tokens.Value.OtherProperties);
    }

    public override ConversionResult<string> ToConnectionString(JdbcMySql connection)
    {
        var protocol = connection.Protocol ?? "jdbc:mysql:";
        var properties = _propertyVisitor.Process(connection)
            .Select(x => $"{x.Name}={Uri.EscapeDataString(x.Value)}")
            .ToArray();
        var port = connection.Port.HasValue ? $":{connection.Port}" : string.Empty;
        var database = connection.Database != null ? "/" + connection.Database : string.Empty;
        var propertiesJoined = properties.Any() ? "?" + string.Join("&", properties) : string.Empty;

        return new ConversionResult<string>(
            $"{protocol}//{connection.Host}{port}{database}{propertiesJoined}");
    }
}
