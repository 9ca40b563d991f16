/*
 * Loads every data type from sys.types in the filtered schemas, adds table-type information from
 * sys.table_types, and maps each row to a DataType. The schema filter is appended after the joins,
 * and the command reads only the local catalog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class DataTypeQuery : BaseQuery<DataType>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public DataTypeQuery(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public override ICollection<DataType> Execute(IDbCommand command)
		{
			var schemaFilter = _schemaFilterGenerator.GetStartingWithWhere("s.name");

			// The LEFT JOIN keeps types that have no sys.table_types row; for those types,
			// type_table_object_id comes back NULL.
			command.CommandText = @"
SELECT
t.user_type_id AS id,
t.name,
t.schema_id AS owner,
t.system_type_id as systype,
t.is_table_type,
tt.type_table_object_id,
t.is_assembly_type as clr_type
FROM [sys].types t
INNER JOIN sys.schemas s ON s.schema_id = t.schema_id
LEFT JOIN [sys].table_types tt ON t.user_type_id = tt.user_type_id
" + schemaFilter;

			var result = new List<DataType>();

			using (var reader = command.ExecuteReader())
			{
				var idIndex = reader.GetOrdinal("id");
				var nameIndex = reader.GetOrdinal("name");
				var ownerIndex = reader.GetOrdinal("owner");
				var tableTypeTableIdIndex = reader.GetOrdinal("type_table_object_id");
				var tableValueTypeIndex = reader.GetOrdinal("is_table_type");
				var clrTypeIndex = reader.GetOrdinal("clr_type");

				while (reader.Read())
				{
					var id = Convert.ToInt32(reader[idIndex]);
					var name = reader[nameIndex].ToString();
					var owner = Convert.ToInt32(reader[ownerIndex]);
					// NULL is mapped to -1, so a scalar type yields TableTypeTableId -1 while a
					// table type gets the object id of its backing table.
					var tableTypeTableId = reader[tableTypeTableIdIndex] is DBNull
						? -1
						: (int)reader[tableTypeTableIdIndex];
					var isTableValued = Convert.ToBoolean(reader[tableValueTypeIndex]);
					var isClrType = Convert.ToBoolean(reader[clrTypeIndex]);

					var item = new DataType(id, name, owner, tableTypeTableId, isTableValued, isClrType);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
