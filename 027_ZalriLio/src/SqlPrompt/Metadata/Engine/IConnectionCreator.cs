/*
 * Builds SqlConnection objects and connection strings from ConnectionProperties, and parses a
 * connection string back into properties. Both timeout parameters default to 15 when omitted.
 */
using System.Data.SqlClient;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public interface IConnectionCreator
    {
        SqlConnection CreateConnection(ConnectionProperties connectionProperties, int connectionTimeout = 15);

        string CreateConnectionString(ConnectionProperties connectionProperties, int connectionTimeout = 15,
                                      bool isToString = false);

        ConnectionProperties GetConnectionPropertiesFromString(string connectionString);
    }
}
