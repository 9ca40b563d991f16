/*
 * Reads every object except triggers from sys.objects or sys.all_objects, optionally on a linked
 * server, and maps each row to a DatabaseObject carrying its schema, type code, parent object and
 * a system flag. The schema filter, the system-object switch and the qualifier are spliced into
 * the SQL before it runs. The qualifier applies only if SetLinkedServerQualifier ran before
 * Execute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class ObjectQuery : BaseQuery<DatabaseObject>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;
		private readonly bool _includeSysObjects;
		private LinkedServerQualifier _qualifier;

		public ObjectQuery(ISchemaFilterGenerator schemaFilterGenerator, bool includeSysObjects)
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
			var allPrefix = _includeSysObjects ? "all_" : string.Empty;
			// Without system objects, the plain sys.objects view is read and rows with schema_id 4
			// are dropped as well; with system objects, all_objects is read and no schema id is
			// excluded.
			var includeSysObjectsQuery = _includeSysObjects ? string.Empty : "AND o.schema_id != 4";
			// The SQL already has a WHERE clause on type, so the filter comes in its AND form.
			var schemaFilter = _schemaFilterGenerator.GetStartingWithAnd("s.name");

			// sysobj copies is_ms_shipped as a BIT, giving 1 or 0 for each row.
			command.CommandText = $@"
SELECT
o.object_id,
o.name,
o.schema_id,
o.type,
o.parent_object_id,
CONVERT(BIT, ( CASE WHEN o.is_ms_shipped = 1 THEN 1
                    ELSE 0 END )) AS sysobj
FROM {_qualifier}sys.{allPrefix}objects o
INNER JOIN {_qualifier}sys.schemas s ON s.schema_id = o.schema_id
WHERE type != 'TR' {includeSysObjectsQuery}
{schemaFilter}";

			var result = new List<DatabaseObject>();

			using (var reader = command.ExecuteReader())
			{
				var idIndex = reader.GetOrdinal("object_id");
				var nameIndex = reader.GetOrdinal("name");
				var ownerIndex = reader.GetOrdinal("schema_id");
				var typeindex = reader.GetOrdinal("type");
				var tableOwnerIdIndex = reader.GetOrdinal("parent_object_id");
				var isSysObjectIndex = reader.GetOrdinal("sysobj");

				while (reader.Read())
				{
					var id = (int) reader[idIndex];
					var name = reader[nameIndex].ToString();
					var owner = Convert.ToInt32(reader[ownerIndex]);
					// The type code from sys.objects is kept as a string, not parsed.
					var type = reader[typeindex].ToString();
					var tableOwner = (int) reader[tableOwnerIdIndex];
					var isSysObject = Convert.ToBoolean(reader[isSysObjectIndex]);
					var item = new DatabaseObject(id, name, owner, type, tableOwner, isSysObject);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
