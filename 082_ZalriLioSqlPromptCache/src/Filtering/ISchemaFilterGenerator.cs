/*
 * Builds a schema filter for a column, prefixed with either WHERE or AND.
 */
namespace ZalriLio.SqlPrompt.Cache.Filtering
{
  internal interface ISchemaFilterGenerator
  {
    string GetStartingWithWhere(string columnName);
    string GetStartingWithAnd(string columnName);
  }
}
