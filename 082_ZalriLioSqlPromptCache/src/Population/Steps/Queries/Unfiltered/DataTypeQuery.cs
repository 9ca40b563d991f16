/*
 * Reads every row of sys.types into one DataType each. A left join on user_type_id pulls in the
 * table object id for types that appear in sys.table_types. The LEFT JOIN keeps all types; types
 * with no table_types match get NULL for type_table_object_id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DataTypeQuery : BaseQuery<DataType>
    {
        public override ICollection<DataType> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
t.user_type_id,
t.name,
t.schema_id,
t.is_table_type,
tt.type_table_object_id,
t.is_assembly_type
FROM [sys].types t
LEFT JOIN [sys].table_types tt ON t.user_type_id = tt.user_type_id";

            var dataTypes = new List<DataType>();
            using (var reader = command.ExecuteReader())
            {
                int ordinalId = reader.GetOrdinal("user_type_id");
                int ordinalName = reader.GetOrdinal("name");
                int ordinalSchemaId = reader.GetOrdinal("schema_id");
                int ordinalTableTypeTableId = reader.GetOrdinal("type_table_object_id");
                int ordinalIsTableType = reader.GetOrdinal("is_table_type");
                int ordinalIsAssemblyType = reader.GetOrdinal("is_assembly_type");
                while (reader.Read())
                {
                    int dataTypeId = Convert.ToInt32(reader[ordinalId]);
                    string dataTypeName = reader[ordinalName].ToString();
                    int dataTypeSchemaId = Convert.ToInt32(reader[ordinalSchemaId]);
                    // For example, a type with no table_types row returns NULL here, which becomes
                    // -1. A table type returns its object id, which must be a 32-bit int for the
                    // direct cast.
                    int dataTypeTableTypeTableId = reader[ordinalTableTypeTableId] is DBNull ? -1 : (int)reader[ordinalTableTypeTableId];
                    // Convert.ToBoolean throws on DBNull, so both flags must come back non-NULL.
                    bool isTableType = Convert.ToBoolean(reader[ordinalIsTableType]);
                    bool isAssemblyType = Convert.ToBoolean(reader[ordinalIsAssemblyType]);

                    var dataType = new DataType(dataTypeId, dataTypeName, dataTypeSchemaId, dataTypeTableTypeTableId, isTableType, isAssemblyType);
                    dataTypes.Add(dataType);
                }
            }

            return dataTypes;
        }
    }
}
