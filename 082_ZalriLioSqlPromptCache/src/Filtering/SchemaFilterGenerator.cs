/*
 * Builds SQL fragments that restrict a column to the names of the given schemas, starting with
 * WHERE or AND.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	sealed class SchemaFilterGenerator : ISchemaFilterGenerator
	{
		readonly IDictionary<int, ISchemaCandidate> _schemas;

		public SchemaFilterGenerator(IDictionary<int, ISchemaCandidate> schemas)
		{
			_schemas = schemas;
		}

		public string GetStartingWithWhere(string columnName)
		{
			return GetStartingWith("WHERE", columnName);
		}

		public string GetStartingWithAnd(string columnName)
		{
			return GetStartingWith("AND", columnName);
		}

		string GetStartingWith(string prefix, string columnName)
		{
			if (!_schemas.Any())
			{
				return string.Empty;
			}
			// For example, schemas dbo and a'b with column s.name give " AND s.name IN ('dbo',
			// 'a''b')". A null name becomes '' and an empty dictionary gives an empty string.
			return $" {prefix} {columnName} IN ({string.Join(", ", _schemas.Values.Select(s => $"'{s.Name?.Replace("'", "''")}'"))})";
		}
	}
}
