/*
 * Detects SQL wildcards in a schema name and returns the name with them replaced.
 */
namespace ZalriLio.SqlPrompt.Cache.Filtering
{
  public interface ISchemaNameHelper
  {
    string GetSchemaNameWithWildcardsReplaced(string schemaName);
    bool SchemaNameContainsSqlWildcards(string schemaName);
  }
}
