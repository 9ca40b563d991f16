/*
 * Converts between MariaDB JDBC URL text and JdbcMariaConnectorJ objects in both directions.
 * Parsing runs the text through JdbcMariaConnectorJGrammar.Url, copies the fixed URL parts into a
 * new object and passes the leftover key/value pairs to the property matcher, which produces the
 * result; a grammar failure returns its errors instead. Writing asks the property visitor for
 * name/value pairs, percent-encodes the values and appends them as a query string after the host,
 * port and database parts.
 */
using Superpower;
using System;
using System.Linq;
using ZalriLio.ConnectionStringConverter.Connection.MySQL;

namespace ZalriLio.ConnectionStringConverter.StringConverters.MySQL;

public sealed class JdbcMariaConnectorJStringConverter : ConnectionStringConverter<JdbcMariaConnectorJ>
{
    private readonly PropertyMatcher<JdbcMariaConnectorJ> _propertyMatcher = JdbcMariaConnectorJPropertyConverter.Matcher();
    private readonly PropertyVisitor<JdbcMariaConnectorJ> _propertyVisitor = JdbcMariaConnectorJPropertyConverter.Visitor();

    public override ConversionResult<JdbcMariaConnectorJ> FromConnectionString(string connectionString)
    {
        var tokens = JdbcMariaConnectorJGrammar.Url.TryParse(connectionString);

        if (!tokens.HasValue) return tokens.ToConversionErrors().ToParseResult<JdbcMariaConnectorJ>();

        return _propertyMatcher.Process(new JdbcMariaConnectorJ
        {
            Subprotocol = tokens.Value.Subprotocol,
            Host = tokens.Value.HostName,
            Port = tokens.Value.Port,
            Database = tokens.Value.DatabaseName,
            FailoverOrLoadBalancing = tokens.Value.FailoverOrLoadBalancing,
            IsPrimary = tokens.Value.HostIsPrimary
        }, tokens.Value.OtherProperties);
    }

    public override ConversionResult<string> ToConnectionString(JdbcMariaConnectorJ connection)
    {
        // Values are escaped with Uri.EscapeDataString so '&', '=' or spaces inside a value cannot
        // break the query string; names are written as they are.
        var properties = _propertyVisitor.Process(connection)
            .Select(x => $"{x.Name}={Uri.EscapeDataString(x.Value)}")
            .ToArray();
        // A host containing ':' is bracketed, so host ::1 with port 3306 becomes [::1]:3306 and
        // the port separator stays unambiguous.
        var encodedHost = connection.Host == null 
            ? ""
            : (connection.Host.Contains(':') ? "[" + connection.Host + "]" : connection.Host);
        // In the address form, the host goes in unbracketed and the port part is written only when
        // Port is set.
        var encodedHostPortOrAddress =
            connection.IsPrimary is not null
                ? $"address=(host={connection.Host}){(connection.Port is null ? string.Empty : $"(port={connection.Port})")}(type={(connection.IsPrimary.Value ? "primary" : "replica")})"
                : encodedHost + (connection.Port is null ? string.Empty : $":{connection.Port}");
        var failoverOrLoadBalancing = connection.FailoverOrLoadBalancing != null
            ? connection.FailoverOrLoadBalancing + ":"
            : string.Empty;
        var database = connection.Database != null ? "/" + connection.Database : string.Empty;
        var propertiesJoined = properties.Any() ? "?" + string.Join("&", properties) : string.Empty;
        var subprotocol = connection.Subprotocol ?? "mariadb";

        return new ConversionResult<string>(
            $"jdbc:{subprotocol}:{failoverOrLoadBalancing}//{encodedHostPortOrAddress}{database}{propertiesJoined}");
    }
}
