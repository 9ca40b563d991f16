/*
 * Reads user types from dbo.systypes into DataType objects. xusertype becomes the type id, name
 * the type name and uid the schema id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
    sealed class DataQueryType2000 : BaseQuery<DataType>
    {
        public override ICollection<DataType> Execute(IDbCommand command)
        {
            command.CommandText = @"
SELECT
xusertype,
name,
uid
FROM [dbo].systypes";

            var dataTypes = new List<DataType>();
            using (var reader = command.ExecuteReader())
            {
                int ordinalId = reader.GetOrdinal("xusertype");
                int ordinalName = reader.GetOrdinal("name");
                int ordinalSchemaId = reader.GetOrdinal("uid");
                while (reader.Read())
                {
                    // Convert.ToInt32 throws on a NULL id or uid. A NULL name becomes an empty
                    // string through ToString.
                    int dataTypeId = Convert.ToInt32(reader[ordinalId]);
                    string dataTypeName = reader[ordinalName].ToString();
                    int dataTypeSchemaId = Convert.ToInt32(reader[ordinalSchemaId]);

                    // This catalog offers no table-type or assembly-type columns. Every type
                    // therefore gets table id -1 and both flags false, the same values
                    // DataTypeQuery gives a type with no table_types row.
                    var dataType = new DataType(dataTypeId, dataTypeName, dataTypeSchemaId, -1, false, false);
                    dataTypes.Add(dataType);
                }
            }

            return dataTypes;
        }
    }
}
