/*
 * Turns the include or exclude conditions for one server and database into a WHERE clause. The
 * provider returns conditions only from entries whose server and database patterns match these
 * names. Those conditions are joined with OR for Include and AND for Exclude and wrapped in
 * parentheses.
 */
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	sealed class SchemaFilteringSqlConditionGenerator : ISchemaFilteringSqlConditionGenerator
	{
		readonly ServerFilterType _filterType;
		readonly IFilteringConditionsProvider _includeFilteringConditionsProvider;
		readonly IFilteringConditionsProvider _excludeFilteringConditionsProvider;
		readonly IFilterPatternMatching _filterPatternMatching;

		public SchemaFilteringSqlConditionGenerator(ServerFilterType filterType, IFilterPatternMatching filterPatternMatching,
			IFilteringConditionsProvider includeFilteringConditionsProvider, IFilteringConditionsProvider excludeFilteringConditionsProvider)
		{
			_filterType = filterType;
			_filterPatternMatching = filterPatternMatching;
			_includeFilteringConditionsProvider = includeFilteringConditionsProvider;
			_excludeFilteringConditionsProvider = excludeFilteringConditionsProvider;
		}

		public string GetSqlFilterWhereClause(string serverName, string databaseName, string columnName)
		{
			switch (_filterType)
			{
				// With Include, a row passes if any condition holds. With Exclude, it must satisfy
				// every returned condition.
				case ServerFilterType.Include:
					return GetSqlFilterCondition(_includeFilteringConditionsProvider, serverName, databaseName, columnName, " OR ");
				case ServerFilterType.Exclude:
					return GetSqlFilterCondition(_excludeFilteringConditionsProvider, serverName, databaseName, columnName, " AND ");
				default:
					return string.Empty;
			}
		}

		string GetSqlFilterCondition(IFilteringConditionsProvider filteringConditionsProvider, string serverName, string databaseName, string columnName, string conditionsJoinOperator)
		{
			var conditions = filteringConditionsProvider.GetConditions(filter => _filterPatternMatching.IsMatch(serverName, filter.Server)
				&& _filterPatternMatching.IsMatch(databaseName, filter.Database), columnName);
			var whereClause = string.Join(conditionsJoinOperator, conditions);
			// No conditions gives an empty string, so nothing is appended. For example, c1 and c2
			// under Include give " WHERE (c1 OR c2)", with a leading space so the result can be
			// appended directly.
			if(!string.IsNullOrEmpty(whereClause))
			{
				return $" WHERE ({whereClause})";
			}
			return string.Empty;
		}
	}
}
