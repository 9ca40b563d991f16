using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

/// <summary>
/// Resolves the base object type of each synonym with OBJECTPROPERTYEX.
/// </summary>
internal sealed class SynonymBaseTypesQuery : BaseQuery<SynonymFullBaseType>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator;

    public SynonymBaseTypesQuery(ISchemaFilterGenerator schemaFilterGenerator)
    {
        _schemaFilterGenerator = schemaFilterGenerator;
    }

    public override ICollection<SynonymFullBaseType> Execute(IDbCommand command)
    {
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithWhere("sc.name");

        // NOLOCK reads the catalog without taking shared locks.
        command.CommandText = @"
SELECT
sn.object_id,
OBJECTPROPERTYEX(sn.object_id, 'BaseType') AS base_type
FROM [sys].[synonyms] sn WITH(NOLOCK)
INNER JOIN sys.schemas sc ON sc.schema_id = sn.schema_id
" + schemaFilterSql;

        var items = new List<SynonymFullBaseType>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int objectIdIndex = reader.GetOrdinal("object_id");
            int baseTypeIndex = reader.GetOrdinal("base_type");
            // The read loop sits inside the try so that a single row failing with SQL error 22 is
            // skipped. After the failure, the next iteration calls Read again. The loop ends only
            // when Read returns false.
            while (true)
            {
                try
                {
                    if (reader.Read())
                    {
                        // object_id is converted rather than cast, so any integer type the driver
                        // returns is accepted.
                        var objectId = Convert.ToInt32(reader[objectIdIndex]);
                        // Should be non nullable string, so non-nullable read is safe
                        var baseType = Convert.ToString(reader[baseTypeIndex]);
                        var synonym = new SynonymFullBaseType(objectId, baseType);
                        items.Add(synonym);
                    }
                    else
                    {
                        break;
                    }
                }
                catch (SqlException exception) when (exception.Number == 22)
                {
                    //Unfortunately we get artefacts synonyms in system databases which are broken.
                    //This causes the SQL values the Server type to be.
                    //The server itself can deal with this, but sqlhost can't, since it doesn't have the additional type definitions.
                }
            }
        }

        return items;
    }
}
