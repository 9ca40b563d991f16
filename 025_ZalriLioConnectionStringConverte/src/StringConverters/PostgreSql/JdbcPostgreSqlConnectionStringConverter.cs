/*
 * Converts between a JDBC PostgreSQL URL and a JdbcPostgreSql connection object in both
 * directions. Parsing runs the grammar's Url parser, copies host, port and database into a new
 * object, then passes the remaining properties to the property matcher, which produces the final
 * result. Building asks the property visitor for name/value pairs, percent-escapes the values and
 * assembles the URL around host, port and database. The matcher and visitor are created once per
 * converter and reused by every call.
 */
using System;
using System.Linq;
using ZalriLio.ConnectionStringConverter.Connection;
using Superpower;

namespace ZalriLio.ConnectionStringConverter.StringConverters.PostgreSql
{
    public sealed class JdbcPostgreSqlConnectionStringConverter : ConnectionStringConverter<Connection.PostgreSql.JdbcPostgreSql>
    {
        private readonly PropertyMatcher<Connection.PostgreSql.JdbcPostgreSql> _propertyMatcher = JdbcPostgreSqlPropertyConverter.Matcher();
        private readonly PropertyVisitor<Connection.PostgreSql.JdbcPostgreSql> _propertyVisitor = JdbcPostgreSqlPropertyConverter.Visitor();

        public override ConversionResult<Connection.PostgreSql.JdbcPostgreSql> FromConnectionString(string connectionString)
        {
            var result = JdbcPostgreSqlGrammar.Url.TryParse(connectionString);
            if (!result.HasValue)
            {
                // On a parse failure no connection object is built; only the parser's errors come
                // back.
                return result.ToConversionErrors().ToParseResult<Connection.PostgreSql.JdbcPostgreSql>();
            }

            var tokens = result.Value;
            var connection = new Connection.PostgreSql.JdbcPostgreSql
            {
                Host = tokens.Host,
                Port = tokens.Port,
                Database = tokens.Database
            };

            return _propertyMatcher.Process(connection, tokens.Properties);
        }

        public override ConversionResult<string> ToConnectionString(Connection.PostgreSql.JdbcPostgreSql connection)
        {
            // Only values are escaped with Uri.EscapeDataString; names are inserted as they are.
            var properties = _propertyVisitor.Process(connection).Select(x => $"{x.Item1}={Uri.EscapeDataString(x.Item2)}").ToArray();
            // With no properties the URL gets no '?' at all.
            var propertyString = properties.Any() ? $"?{string.Join("&", properties)}" : string.Empty;
            if (connection.Host is null)
            {
                // Without a host the "//" authority is dropped: null database gives
                // "jdbc:postgresql:/", database "mydb" with ssl=true gives
                // "jdbc:postgresql:mydb?ssl=true".
                return connection.Database is null
                    ? new($"jdbc:postgresql:/{propertyString}")
                    : new($"jdbc:postgresql:{connection.Database}{propertyString}");
            }

            var port = (connection.Port.HasValue) ? $":{connection.Port}" : string.Empty;
            var database = connection.Database ?? string.Empty;
            return new($"jdbc:postgresql://{connection.Host}{port}/{database}{propertyString}");
        }
    }
}
