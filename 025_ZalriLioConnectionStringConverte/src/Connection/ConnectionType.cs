/*
 * Lists the supported connection kinds; JSON stores each one by its member name rather than its
 * number.
 */
using System.Text.Json.Serialization;

namespace ZalriLio.ConnectionStringConverter.Connection;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ConnectionType
{
    AdoSqlServer,
    DevartOracle,
    NpgSql,
    MySqlConnector,
    JdbcSqlServer,
    JdbcJtdsSqlServer,
    JdbcOracleThin,
    JdbcPostgreSql,
    JdbcMySql,
    JdbcMariaConnectorJ
}
