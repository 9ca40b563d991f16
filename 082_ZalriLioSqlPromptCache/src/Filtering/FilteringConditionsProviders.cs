using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	/// <summary>
	/// Schema conditions of the include list. The list's server and database pairs name no schema,
	/// so no entry adds a condition on the schema column.
	/// </summary>
	sealed class IncludeFilteringConditionsProvider : IFilteringConditionsProvider
	{
		public IncludeFilteringConditionsProvider(ISchemaNameHelper schemaNameHelper, IEnumerable<string> schemasToIgnore, IEnumerable<ServerDatabasePair> filters)
		{
		}

		public IEnumerable<string> GetConditions(Func<ServerDatabasePair, bool> filterNeedsToBeConsidered, string columnName)
		{
			return Enumerable.Empty<string>();
		}
	}

	/// <summary>
	/// Schema conditions of the exclude list; as for the include list, its pairs name no schema.
	/// </summary>
	sealed class ExcludeFilteringConditionsProvider : IFilteringConditionsProvider
	{
		public ExcludeFilteringConditionsProvider(ISchemaNameHelper schemaNameHelper, IFilterPatternMatching filterPatternMatching, IEnumerable<string> schemasToIgnore, IEnumerable<ServerDatabasePair> filters)
		{
		}

		public IEnumerable<string> GetConditions(Func<ServerDatabasePair, bool> filterNeedsToBeConsidered, string columnName)
		{
			return Enumerable.Empty<string>();
		}
	}
}
