/*
 * Reads triggers with their parent ids into Trigger values, filtered by the schema of each
 * trigger's parent object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class TriggerQuery : BaseQuery<Trigger>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator;

    public TriggerQuery(ISchemaFilterGenerator schemaFilterGenerator)
    {
        _schemaFilterGenerator = schemaFilterGenerator;
    }

    public override ICollection<Trigger> Execute(IDbCommand command)
    {
        // WHERE form is needed because nothing else in the SQL starts a condition before the
        // filter.
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithWhere("s.name");

        // The LEFT JOINs keep triggers whose parent_id matches no row in sys.objects, with s.name
        // then NULL; whether those rows survive depends on the filter text.
        command.CommandText = @"
SELECT
t.object_id,
t.parent_id,
t.name
FROM [sys].triggers t
LEFT JOIN sys.objects o ON o.object_id = t.parent_id
LEFT JOIN sys.schemas s ON s.schema_id = o.schema_id
" + schemaFilterSql;

        List<Trigger> items = new List<Trigger>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int objectIdIndex = reader.GetOrdinal("object_id");
            int parentIdIndex = reader.GetOrdinal("parent_id");
            int nameIndex = reader.GetOrdinal("name");

            while (reader.Read())
            {
                int tableId = Convert.ToInt32(reader[objectIdIndex]);
                int triggerId = Convert.ToInt32(reader[parentIdIndex]);
                string triggerName = reader[nameIndex].ToString();
                items.Add(new Trigger(tableId, triggerId, triggerName));
            }
        }
        return items;
    }
}
