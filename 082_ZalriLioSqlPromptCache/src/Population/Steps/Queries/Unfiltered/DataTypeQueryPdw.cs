/*
 * Reads sys.types into DataType objects without the sys.table_types join that DataTypeQuery makes.
 * It keeps the user type id, name, schema id and assembly flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DataTypeQueryPdw : BaseQuery<DataType>
    {
        public override ICollection<DataType> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
user_type_id,
name,
schema_id,
is_assembly_type
FROM [sys].types";

            var dataTypes = new List<DataType>();
            using (var reader = command.ExecuteReader())
            {
                int ordinalId = reader.GetOrdinal("user_type_id");
                int ordinalName = reader.GetOrdinal("name");
                int ordinalSchemaId = reader.GetOrdinal("schema_id");
                int ordinalIsAssemblyType = reader.GetOrdinal("is_assembly_type");
                while (reader.Read())
                {
                    int dataTypeId = Convert.ToInt32(reader[ordinalId]);
                    string dataTypeName = reader[ordinalName].ToString();
                    int dataTypeSchemaId = Convert.ToInt32(reader[ordinalSchemaId]);
                    // Convert.ToBoolean throws on DBNull, so is_assembly_type must be non-NULL. A
                    // NULL name becomes an empty string.
                    bool isAssemblyType = Convert.ToBoolean(reader[ordinalIsAssemblyType]);

                    // With no table-type data selected, every type gets table id -1 and
                    // is_table_type false. Only the assembly flag comes from the server.
                    var dataType = new DataType(dataTypeId, dataTypeName, dataTypeSchemaId, -1, false, isAssemblyType);
                    dataTypes.Add(dataType);
                }
            }

            return dataTypes;
        }
    }
}
