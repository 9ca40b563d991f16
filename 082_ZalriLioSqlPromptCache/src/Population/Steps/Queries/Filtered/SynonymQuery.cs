/*
 * Reads the synonyms whose schema passes the filter from sys.synonyms into Synonym values of id,
 * name, schema id and base object name. The SQL runs through the caller's command, and the reader
 * is disposed before the list returns. Unlike SynonymBaseTypesQuery, which asks OBJECTPROPERTYEX
 * for each target's type, this keeps the stored base_object_name text as is.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class SynonymQuery : BaseQuery<Synonym>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator;

    public SynonymQuery(ISchemaFilterGenerator schemaFilterGenerator)
    {
        _schemaFilterGenerator = schemaFilterGenerator;
    }

    public override ICollection<Synonym> Execute(IDbCommand command)
    {
        // The filter applies to the schema column sc.name. It is appended straight after the
        // join, so it must start with WHERE.
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithWhere("sc.name");

        // WITH(NOLOCK) reads sys.synonyms without taking shared locks, so the result can include
        // uncommitted changes.
        command.CommandText = @"
SELECT
sn.object_id,
sn.name,
sn.schema_id,
sn.base_object_name
FROM [sys].[synonyms] sn WITH(NOLOCK)
INNER JOIN sys.schemas sc ON sc.schema_id = sn.schema_id
" + schemaFilterSql;

        var items = new List<Synonym>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int objectIdIndex = reader.GetOrdinal("object_id");
            int nameIndex = reader.GetOrdinal("name");
            int schemaIdIndex = reader.GetOrdinal("schema_id");
            int baseObjectIndex = reader.GetOrdinal("base_object_name");
            while (reader.Read())
            {
                var objectId = Convert.ToInt32(reader[objectIdIndex]);
                // Convert.ToString turns a DBNull value into an empty string instead of throwing.
                var name = Convert.ToString(reader[nameIndex]);
                var schemaId = Convert.ToInt32(reader[schemaIdIndex]);
                var baseObjectName = Convert.ToString(reader[baseObjectIndex]);
                var synonym = new Synonym(objectId, name, schemaId, baseObjectName);
                items.Add(synonym);
            }
        }

        return items;
    }
}
