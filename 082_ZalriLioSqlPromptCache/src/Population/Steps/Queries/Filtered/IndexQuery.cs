/*
 * Lists statistics from sys.stats, flags whether each one backs an index, and maps the rows to
 * Index items.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class IndexQuery : BaseQuery<Index>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public IndexQuery(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public override ICollection<Index> Execute(IDbCommand command)
		{
			// Here s is the alias for sys.stats, so the schema name lives on sc and the filter
			// targets sc.name.
			var schemaFilter = _schemaFilterGenerator.GetStartingWithWhere("sc.name");

			// The LEFT JOIN matches stats_id to index_id; when no index matches, the statistic has
			// no index behind it and is_stats is 1.
			command.CommandText = @"
SELECT
s.object_id,
s.name,
CONVERT(BIT, (CASE WHEN i.index_id IS NULL THEN 1 ELSE 0 END)) AS is_stats
FROM [sys].stats s
LEFT JOIN [sys].indexes i ON s.object_id = i.object_id
    AND s.stats_id = i.index_id
LEFT JOIN sys.objects o ON s.object_id = o.object_id
LEFT JOIN sys.schemas sc ON o.schema_id = sc.schema_id
" + schemaFilter;

			var result = new List<Index>();

			using (var reader = command.ExecuteReader())
			{
				var objectIdIndex = reader.GetOrdinal("object_id");
				var nameIndex = reader.GetOrdinal("name");
				var isStatsIndex = reader.GetOrdinal("is_stats");

				while (reader.Read())
				{
					var objectId = (int) reader[objectIdIndex];
					var name = reader[nameIndex].ToString();
					// is_stats is converted to BIT in SQL, which arrives as a bool, so the direct
					// cast fits.
					var isStats = (bool) reader[isStatsIndex];

					var item = new Index(objectId, name, isStats);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
