/*
 * For a given database name, supplies either a connection string or an ISqlConnectionWrapper.
 */
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.DatabaseConnections
{
  internal interface IDatabaseConnectionFactory
  {
    string GetConnectionString(string databaseName);
    ISqlConnectionWrapper GetConnectionWrapper(string databaseName);
  }
}
