/*
 * Reads the objects in sys.objects or sys.all_objects, except triggers and those outside the
 * schema filter, into DatabaseObject values. Execute writes the SQL into the caller's command,
 * runs it and maps each row. A qualifier set through SetLinkedServerQualifier beforehand prefixes
 * every sys view the SQL names. The system-object flag is computed in SQL rather than in C#.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class ObjectQueryExtendedProperties : BaseQuery<DatabaseObject>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator;
    private readonly bool _includeSysObjects;
    /// <summary>
    /// Only SetLinkedServerQualifier assigns this, so it has to be called before Execute for the
    /// SQL to target a linked server.
    /// </summary>
    private LinkedServerQualifier _qualifier;

    public ObjectQueryExtendedProperties(ISchemaFilterGenerator schemaFilterGenerator, bool includeSysObjects)
    {
        _schemaFilterGenerator = schemaFilterGenerator;
        _includeSysObjects = includeSysObjects;
    }

    public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
    {
        _qualifier = qualifier;
    }

    public override ICollection<DatabaseObject> Execute(IDbCommand command)
    {
        // With includeSysObjects true, the all_ prefix reads sys.all_objects and the schema_id !=
        // 4 condition is left out; with false, sys.objects is read and that condition is appended.
        string allPrefix = _includeSysObjects ? "all_" : string.Empty;
        string sysFilter = _includeSysObjects ? string.Empty : "AND o.schema_id != 4";
        // The filter must start with AND because it follows the existing WHERE type != 'TR'
        // condition.
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithAnd("s.name");

        // sysobj is 1 when is_ms_shipped is 1 or an object-level property (class 1, minor_id 0)
        // named microsoft_database_tools_support exists; a user table carrying that property gets
        // sysobj 1 although is_ms_shipped is 0.
        command.CommandText = $@"
SELECT
o.object_id,
o.name,
o.schema_id,
o.type,
o.parent_object_id,
CONVERT(BIT, ( CASE WHEN o.is_ms_shipped = 1 THEN 1
                    WHEN x.major_id IS NOT NULL THEN 1
                    ELSE 0 END )) AS sysobj
FROM {_qualifier}sys.{allPrefix}objects o
INNER JOIN {_qualifier}sys.schemas s ON s.schema_id = o.schema_id
LEFT JOIN {_qualifier}sys.extended_properties x ON o.object_id = x.major_id
AND x.minor_id = 0 AND x.class = 1
AND x.name = N'microsoft_database_tools_support'
WHERE type != 'TR' {sysFilter}
{schemaFilterSql}";

        var items = new List<DatabaseObject>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int objectIdIndex = reader.GetOrdinal("object_id");
            int nameIndex = reader.GetOrdinal("name");
            int schemaIdIndex = reader.GetOrdinal("schema_id");
            int typeIndex = reader.GetOrdinal("type");
            int parentIndex = reader.GetOrdinal("parent_object_id");
            int sysIndex = reader.GetOrdinal("sysobj");
            while (reader.Read())
            {
                // object_id and parent_object_id are unboxed straight to int, so those columns
                // must come back as int; schema_id and sysobj go through Convert instead.
                int objectId = (int)reader[objectIdIndex];
                var name = reader[nameIndex].ToString();
                var schemaId = Convert.ToInt32(reader[schemaIdIndex]);
                var type = reader[typeIndex].ToString();
                var parentId = (int)reader[parentIndex];
                var sys = Convert.ToBoolean(reader[sysIndex]);
                var dbObject = new DatabaseObject(objectId, name, schemaId, type, parentId, sys);
                items.Add(dbObject);
            }
        }

        return items;
    }
}
