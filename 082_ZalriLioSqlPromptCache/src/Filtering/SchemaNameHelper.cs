/*
 * Converts schema patterns for SQL LIKE. Literal % and _ are bracketed before * and ? become % and
 * _, so my_s* turns into my[_]s%.
 */
namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	sealed class SchemaNameHelper : ISchemaNameHelper
	{
		public string GetSchemaNameWithWildcardsReplaced(string schemaName)
		{
			if (schemaName == null)
			{
				return null;
			}

			return schemaName
				.Replace("%", "[%]")
				.Replace("_", "[_]")
				.Replace("*", "%")
				.Replace("?", "_");
		}

		public bool SchemaNameContainsSqlWildcards(string schemaName)
		{
			return schemaName != null && (schemaName.Contains("%") || schemaName.Contains("_"));
		}
	}
}
