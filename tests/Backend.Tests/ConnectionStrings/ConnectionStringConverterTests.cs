using System.Linq;
using System.Text.Json;
using Xunit;
using ZalriLio.ConnectionStringConverter;
using ZalriLio.ConnectionStringConverter.Connection;
using ZalriLio.ConnectionStringConverter.Connection.MySQL;
using ZalriLio.ConnectionStringConverter.Connection.PostgreSql;

namespace Backend.Tests.ConnectionStrings
{
    public class ConnectionStringConverterTests
    {
        private static readonly (ConnectionType Type, string Text)[] Samples =
        {
            (ConnectionType.AdoSqlServer, "Data Source=dbhost,1433; Initial Catalog=Sales; User=sa; Password=pw"),
            (ConnectionType.DevartOracle, "Server=orahost; Port=1521; Service Name=orcl; User=scott; Password=tiger"),
            (ConnectionType.NpgSql, "Host=pghost; Port=5432; Database=shop; Username=pg; Password=pw"),
            (ConnectionType.MySqlConnector, "Server=myhost; Port=3306; Username=root; Password=pw; Database=shop"),
            (ConnectionType.JdbcSqlServer, "jdbc:sqlserver://dbhost:1433;databaseName=Sales;userName=sa"),
            (ConnectionType.JdbcJtdsSqlServer, "jdbc:jtds:sqlserver://dbhost:1433/Sales;user=sa"),
            (ConnectionType.JdbcOracleThin, "jdbc:oracle:thin:@//orahost:1521/orcl"),
            (ConnectionType.JdbcPostgreSql, "jdbc:postgresql://pghost:5432/shop?user=pg"),
            (ConnectionType.JdbcMySql, "jdbc:mysql://myhost:3306/shop?user=root"),
            (ConnectionType.JdbcMariaConnectorJ, "jdbc:mariadb://myhost:3306/shop?user=root"),
        };

        [Fact]
        public void EachDriverStringParsesConvertsAndRoundTripsThroughJson()
        {
            var strings = new StringConverterFactory();
            var models = new ModelConverterFactory();
            Assert.Equal(Samples.Select(s => s.Type).OrderBy(t => t), strings.Parsers.OrderBy(t => t));

            foreach (var (type, text) in Samples)
            {
                var converter = strings.Create(type);
                var parsed = converter.FromConnectionStringUntyped(text);
                Assert.Empty(parsed.Errors);
                Assert.Equal(text, converter.ToConnectionStringUntyped(parsed.Result).Result);

                var json = JsonSerializer.Serialize(parsed.Result);
                var back = JsonSerializer.Deserialize<IConnection>(json);
                Assert.Equal(type, back.Type);
                Assert.Equal(text, converter.ToConnectionStringUntyped(back).Result);
            }

            // Every registered pair converts its ADO side to JDBC without loss for these samples.
            var expected = new[]
            {
                "jdbc:sqlserver://dbhost:1433;databaseName=Sales;password=pw;userName=sa",
                "jdbc:jtds:sqlserver://dbhost:1433/Sales;user=sa;password=pw",
                "jdbc:oracle:thin:@//orahost:1521/orcl?user=scott&password=tiger",
                "jdbc:postgresql://pghost:5432/shop?user=pg&password=pw",
                "jdbc:mysql://myhost:3306/shop?user=root&password=pw",
                "jdbc:mariadb://myhost:3306/shop?user=root&password=pw",
            };
            var actual = models.Converters.Select(pair =>
            {
                var source = strings.Create(pair.From).FromConnectionStringUntyped(Samples.Single(s => s.Type == pair.From).Text).Result;
                var converted = models.Create(pair.From, pair.To).ConvertUntyped(source);
                Assert.Empty(converted.Errors);
                return strings.Create(pair.To).ToConnectionStringUntyped(converted.Result).Result;
            });
            Assert.Equal(expected.OrderBy(s => s), actual.OrderBy(s => s));
        }

        [Fact]
        public void UnknownKeysBadValuesAndUnmappedPropertiesAreReported()
        {
            var npgsql = new StringConverterFactory().Create(ConnectionType.NpgSql);
            var parsed = npgsql.FromConnectionStringUntyped("Host=pghost; Colour=blue; Port=abc; Pooling=true");

            Assert.Equal(new[] { "Colour", "Port" }, parsed.Errors.Select(e => e.Property));
            Assert.Equal(ConversionErrorType.UnsupportedProperty, parsed.Errors.First().Type);
            Assert.Equal("Conversion error UnsupportedPropertyValue for property 'Port' with value 'abc'", parsed.Errors.Last().ToLogMessage());

            var converted = new ModelConverterFactory().Create(ConnectionType.NpgSql, ConnectionType.JdbcPostgreSql).ConvertUntyped(parsed.Result);
            var unmapped = Assert.Single(converted.Errors);
            Assert.Equal("pooling", unmapped.Property);
            Assert.Equal(true, unmapped.Value);
            Assert.Equal("pghost", ((JdbcPostgreSql)converted.Result).Host);
        }

        [Fact]
        public void DriverValuesAreNeitherRejectedNorSilentlyDropped()
        {
            var strings = new StringConverterFactory();

            // A numeric keep-alive count is read and written back.
            var maria = strings.Create(ConnectionType.JdbcMariaConnectorJ);
            var keepAlive = maria.FromConnectionStringUntyped("jdbc:mariadb://myhost:3306/shop?tcpKeepCount=5");
            Assert.Empty(keepAlive.Errors);
            Assert.Equal("jdbc:mariadb://myhost:3306/shop?tcpKeepCount=5", maria.ToConnectionStringUntyped(keepAlive.Result).Result);

            // A second host, and the database after it, are not dropped while reporting success.
            Assert.NotEmpty(strings.Create(ConnectionType.JdbcMySql).FromConnectionStringUntyped("jdbc:mysql://h1:3306,h2:3306/shop").Errors);

            // A password holding '@' is quoted, so the TNS entry name survives.
            var oracle = strings.Create(ConnectionType.JdbcOracleThin);
            var tns = "jdbc:oracle:thin:scott/\"p@ss\"@orcl";
            Assert.Equal(tns, oracle.ToConnectionStringUntyped(oracle.FromConnectionStringUntyped(tns).Result).Result);
        }

        [Fact]
        public void JdbcSslFlagsThatVerifyTheServerCertificateKeepVerifyingIt()
        {
            var jdbc = new StringConverterFactory().Create(ConnectionType.JdbcMySql)
                .FromConnectionStringUntyped("jdbc:mysql://myhost:3306/shop?useSSL=true&requireSSL=true&verifyServerCertificate=true");
            Assert.Empty(jdbc.Errors);

            var converted = new ModelConverterFactory().Create(ConnectionType.JdbcMySql, ConnectionType.MySqlConnector).ConvertUntyped(jdbc.Result);
            Assert.Equal(MySqlConnector.SslModeValues.VerifyCA, ((MySqlConnector)converted.Result).SslMode);
        }

        [Fact]
        public void ARequiredSslModeStillEncryptsOnMariaDb()
        {
            var ado = new StringConverterFactory().Create(ConnectionType.MySqlConnector).FromConnectionStringUntyped("Server=myhost; SslMode=Required");
            var converted = new ModelConverterFactory().Create(ConnectionType.MySqlConnector, ConnectionType.JdbcMariaConnectorJ).ConvertUntyped(ado.Result);

            Assert.Equal(JdbcMariaConnectorJ.SslModeValues.Trust, ((JdbcMariaConnectorJ)converted.Result).SslMode);
        }

        [Fact]
        public void MalformedJdbcUrlGivesOneFormatError()
        {
            var result = new StringConverterFactory().Create(ConnectionType.JdbcPostgreSql)
                .FromConnectionStringUntyped("jdbc:postgresql://pghost:port/shop");

            Assert.Null(result.Result);
            Assert.Equal(ConversionErrorType.InvalidUrlFormat, Assert.Single(result.Errors).Type);
        }
    }
}
