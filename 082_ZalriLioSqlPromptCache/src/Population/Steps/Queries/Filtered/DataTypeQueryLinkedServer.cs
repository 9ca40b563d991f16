/*
 * Reads type id, name and system type id from sys.types, optionally on a linked server, and maps
 * each row to a LinkedDataType whose BaseType is the system_type_id. SetLinkedServerQualifier must
 * run before Execute; while the qualifier is unset, it interpolates as nothing and the local
 * catalog is read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class DataTypeQueryLinkedServer : BaseQuery<LinkedDataType>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;
		private LinkedServerQualifier _qualifier;

		public DataTypeQueryLinkedServer(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
		{
			_qualifier = qualifier;
		}

		public override ICollection<LinkedDataType> Execute(IDbCommand command)
		{
			var schemaFilter = _schemaFilterGenerator.GetStartingWithWhere("s.name");

			// Schemas are LEFT JOINed here, unlike in DataTypeQuery, so a type with no matching
			// schema row still comes back with a NULL s.name before the filter is applied.
			command.CommandText = $@"
SELECT
t.user_type_id,
t.name,
t.system_type_id
FROM {_qualifier}sys.types t
LEFT JOIN {_qualifier}sys.schemas s ON s.schema_id = t.schema_id
{schemaFilter}";

			var result = new List<LinkedDataType>();

			using (var reader = command.ExecuteReader())
			{
				var idIndex = reader.GetOrdinal("user_type_id");
				var nameIndex = reader.GetOrdinal("name");
				var systemIdIndex = reader.GetOrdinal("system_type_id");

				while (reader.Read())
				{
					var id = Convert.ToInt32(reader[idIndex]);
					var name = reader[nameIndex].ToString();
					var systemId = Convert.ToInt32(reader[systemIdIndex]);
					var item = new LinkedDataType(id, name, systemId);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
