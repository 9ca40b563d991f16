/*
 * Collects MS_Description extended properties and maps each one to a Description keyed by class,
 * major id and minor id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class DescriptionQuery : BaseQuery<Description>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public DescriptionQuery(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public override ICollection<Description> Execute(IDbCommand command)
		{
			// The SQL already has a WHERE clause, so the filter is requested in its AND form and
			// appended to that clause.
			var schemaFilter = _schemaFilterGenerator.GetStartingWithAnd("s.name");

			// Both joins are LEFT, so a property whose major_id matches no object still yields a
			// row with a NULL s.name; whether that row survives depends on the appended filter.
			command.CommandText = @"
SELECT
ep.class,
ep.major_id,
ep.minor_id,
ep.value
FROM [sys].extended_properties ep
LEFT JOIN sys.objects o ON ep.major_id = o.object_id
LEFT JOIN sys.schemas s ON s.schema_id = o.schema_id
WHERE ep.name = 'MS_Description'
" + schemaFilter;

			var result = new List<Description>();

			using (var reader = command.ExecuteReader())
			{
				var classIdIndex = reader.GetOrdinal("class");
				var majorIdIndex = reader.GetOrdinal("major_id");
				var minorIdIndex = reader.GetOrdinal("minor_id");
				var valueIndex = reader.GetOrdinal("value");

				while (reader.Read())
				{
					var classId = Convert.ToInt32(reader[classIdIndex]);
					var majorId = Convert.ToInt32(reader[majorIdIndex]);
					var minorId = Convert.ToInt32(reader[minorIdIndex]);
					// The value is read through ToString, so a NULL value becomes an empty string.
					var value = reader[valueIndex].ToString();

					var item = new Description(classId, majorId, minorId, value);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
