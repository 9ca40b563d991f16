/*
 * Reads foreign key column pairs from sys.foreign_key_columns and maps each pair to a ForeignKey.
 * The schema filter applies to the schema of the parent (referencing) table, not to the schema of
 * the referenced table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class ForeignKeyQuery : BaseQuery<ForeignKey>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public ForeignKeyQuery(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public override ICollection<ForeignKey> Execute(IDbCommand command)
		{
			var schemaFilter = _schemaFilterGenerator.GetStartingWithWhere("s.name");

			command.CommandText = @"
SELECT
c.constraint_object_id,
c.parent_object_id,
c.referenced_object_id,
c.parent_column_id,
c.referenced_column_id
FROM [sys].foreign_key_columns c
INNER JOIN sys.objects o ON o.object_id = c.parent_object_id
INNER JOIN sys.schemas s ON s.schema_id = o.schema_id
" + schemaFilter;

			// Each row is one column pair, so a key over two columns produces two items with the
			// same Id, for example (7, parent column 1 to referenced column 1) and (7, 2 to 2).
			var result = new List<ForeignKey>();

			using (var reader = command.ExecuteReader())
			{
				var constraintIndex = reader.GetOrdinal("constraint_object_id");
				var parentObjectIndex = reader.GetOrdinal("parent_object_id");
				var referenceObjectIndex = reader.GetOrdinal("referenced_object_id");
				var parentColumnIndex = reader.GetOrdinal("parent_column_id");
				var referenceIndex = reader.GetOrdinal("referenced_column_id");

				while (reader.Read())
				{
					// The three object ids are unboxed with direct int casts, while the two column
					// ids go through Convert.ToInt32.
					var id = (int) reader[constraintIndex];
					var leftTable = (int) reader[parentObjectIndex];
					var rightTable = (int) reader[referenceObjectIndex];
					var leftColumn = Convert.ToInt32(reader[parentColumnIndex]);
					var rightColumn = Convert.ToInt32(reader[referenceIndex]);

					var item = new ForeignKey(id, leftTable, rightTable, leftColumn, rightColumn);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
