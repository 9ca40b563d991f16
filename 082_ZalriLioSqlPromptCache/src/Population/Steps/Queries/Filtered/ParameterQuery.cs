/*
 * Loads parameter metadata for objects whose schema passes the filter, one Parameter per row,
 * ordered by object and then parameter position. Execute fills the caller's command text, runs it
 * and maps the reader columns. The qualifier from SetLinkedServerQualifier prefixes each sys view,
 * so the same SQL can read a linked server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered;

internal sealed class ParameterQuery(ISchemaFilterGenerator schemaFilterGenerator, bool includeSysObjects) : BaseQuery<Parameter>
{
    private readonly ISchemaFilterGenerator _schemaFilterGenerator = schemaFilterGenerator;
    private readonly bool _includeSysObjects = includeSysObjects;
    private LinkedServerQualifier _qualifier;

    public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
    {
        _qualifier = qualifier;
    }

    public override ICollection<Parameter> Execute(IDbCommand command)
    {
        // The all_ prefix pulls system object parameters from sys.all_parameters. The join uses
        // sys.all_objects too, so those parameters keep their system objects.
        string allPrefix = _includeSysObjects ? "all_" : string.Empty;
        // WHERE form is needed because the query has no condition of its own; the filter text
        // lands between the last join and ORDER BY.
        string schemaFilterSql = _schemaFilterGenerator.GetStartingWithWhere("s.name");

        // ORDER BY keeps each object's parameters together in parameter_id order; for example,
        // parameters 0, 1 and 2 of object 10 all come before any parameter of object 11.
        command.CommandText = $@"
SELECT
p.parameter_id,
p.name,
p.object_id,
p.user_type_id,
p.max_length,
p.[precision],
p.scale,
p.is_output
FROM {_qualifier}sys.{allPrefix}parameters p
INNER JOIN {_qualifier}sys.{allPrefix}objects o ON o.object_id = p.object_id
INNER JOIN {_qualifier}sys.schemas s on s.schema_id = o.schema_id
{schemaFilterSql}
ORDER BY p.object_id, p.parameter_id";

        var items = new List<Parameter>();
        using (IDataReader reader = command.ExecuteReader())
        {
            int parameterDidIndex = reader.GetOrdinal("parameter_id");
            int nameIndex = reader.GetOrdinal("name");
            int objectIdIndex = reader.GetOrdinal("object_id");
            int userTypeIdIndex = reader.GetOrdinal("user_type_id");
            int maxLengthIndex = reader.GetOrdinal("max_length");
            // The SQL brackets [precision] only to quote the name, so the result column is looked
            // up as plain precision.
            int precisionIndex = reader.GetOrdinal("precision");
            int scaleIndex = reader.GetOrdinal("scale");
            int isOutputIndex = reader.GetOrdinal("is_output");
            while (reader.Read())
            {
                var parameterId = Convert.ToInt32(reader[parameterDidIndex]);
                // Interning makes equal names across rows share one string instance instead of
                // each Parameter holding its own copy.
                var name = string.Intern(reader[nameIndex].ToString());
                // object_id is unboxed directly and must arrive as int; max_length, precision and
                // scale are converted to short.
                var objectId = (int)reader[objectIdIndex];
                var userTypeId = Convert.ToInt32(reader[userTypeIdIndex]);
                var maxLength = Convert.ToInt16(reader[maxLengthIndex]);
                var precision = Convert.ToInt16(reader[precisionIndex]);
                var scale = Convert.ToInt16(reader[scaleIndex]);
                var output = Convert.ToBoolean(reader[isOutputIndex]);
                var parameter = new Parameter(parameterId, name, objectId, userTypeId, maxLength, precision, scale, output);
                items.Add(parameter);
            }
        }
        return items;
    }

}
