/*
 * Builds a filter WHERE clause on a column for one server and database.
 */
namespace ZalriLio.SqlPrompt.Cache.Filtering
{
  internal interface ISchemaFilteringSqlConditionGenerator
  {
    string GetSqlFilterWhereClause(string serverName, string databaseName, string columnName);
  }
}
