/*
 * Lists the columns of each primary key in schemas that pass the filter, returning one PrimaryKey
 * per key column as a column id and table object id pair. The SQL names the local sys views with
 * no linked-server qualifier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class PrimaryKeyQuery : BaseQuery<PrimaryKey>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator;

    public PrimaryKeyQuery(ISchemaFilterGenerator schemaFilterGenerator)
    {
        _schemaFilterGenerator = schemaFilterGenerator;
    }

    public override ICollection<PrimaryKey> Execute(IDbCommand command)
    {
        // The filter starts with AND because it follows WHERE is_primary_key = 1.
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithAnd("s.name");

        command.CommandText = @"
SELECT
ic.column_id,
i.object_id
FROM [sys].indexes i
INNER JOIN [sys].index_columns ic ON i.object_id = ic.object_id
    AND i.index_id = ic.index_id
INNER JOIN sys.objects o ON o.object_id = i.object_id
INNER JOIN sys.schemas s ON s.schema_id = o.schema_id
WHERE is_primary_key = 1
" + schemaFilterSql;

        // A composite key yields one row per column; a key on columns 1 and 3 of object 500 gives
        // PrimaryKey(1, 500) and PrimaryKey(3, 500).
        var items = new List<PrimaryKey>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int columnIdIndex = reader.GetOrdinal("column_id");
            int objectIdIndex = reader.GetOrdinal("object_id");

            while (reader.Read())
            {
                var columnId = Convert.ToInt32(reader[columnIdIndex]);
                var objectId = (int)reader[objectIdIndex];
                PrimaryKey primaryKey = new PrimaryKey(columnId, objectId);
                items.Add(primaryKey);
            }
        }

        return items;
    }
}
