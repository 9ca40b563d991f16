/*
 * Loads data types from sys.types in the filtered schemas, reading only id, name, schema id and
 * the assembly flag, and maps each row to a DataType. No table-type columns are queried.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class DataTypeQuery2005OrPdw : BaseQuery<DataType>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;

		public DataTypeQuery2005OrPdw(ISchemaFilterGenerator schemaFilterGenerator)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
		}

		public override ICollection<DataType> Execute(IDbCommand command)
		{
			var schemaFilter = _schemaFilterGenerator.GetStartingWithWhere("s.name");

			command.CommandText = @"
SELECT
t.user_type_id,
t.name,
t.schema_id,
is_assembly_type
FROM [sys].types t
INNER JOIN sys.schemas s ON s.schema_id = t.schema_id
" + schemaFilter;

			var result = new List<DataType>();

			using (var reader = command.ExecuteReader())
			{
				var idIndex = reader.GetOrdinal("user_type_id");
				var nameIndex = reader.GetOrdinal("name");
				var ownerIndex = reader.GetOrdinal("schema_id");
				var isClrTypeIndex = reader.GetOrdinal("is_assembly_type");

				while (reader.Read())
				{
					var id = Convert.ToInt32(reader[idIndex]);
					var name = reader[nameIndex].ToString();
					var owner = Convert.ToInt32(reader[ownerIndex]);
					var isClrType = Convert.ToBoolean(reader[isClrTypeIndex]);

					// The table-type fields are fixed: TableTypeTableId gets -1, the same value
					// DataTypeQuery uses when a type has no table type, and IsTableValued gets
					// false.
					var item = new DataType(id, name, owner, -1, false, isClrType);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
