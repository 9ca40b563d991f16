/*
 * Schema filter for the no-filtering case. Every call returns an empty clause, whatever the
 * arguments.
 */
namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	sealed class NoSchemaFilteringSqlConditionGenerator : ISchemaFilteringSqlConditionGenerator
	{
		public string GetSqlFilterWhereClause(string serverName, string databaseName, string columnName)
		{
			return string.Empty;
		}
	}
}
