/*
 * Reads the columns of objects in the filtered schemas, joined through their owning object to its
 * schema, and maps each row to a Column. The schema filter, the optional linked-server prefix and
 * the system-object switch are spliced into the SQL text, which then replaces the caller's command
 * text. SetLinkedServerQualifier must run before Execute to take effect; if it never ran, the null
 * qualifier interpolates as nothing and the local catalog is read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Filtered
{
	internal sealed class ColumnQuery : BaseQuery<Column>
	{
		private readonly ISchemaFilterGenerator _schemaFilterGenerator;
		private readonly bool _includeSysObjects;
		private LinkedServerQualifier _qualifier;

		public ColumnQuery(ISchemaFilterGenerator schemaFilterGenerator, bool includeSysObjects)
		{
			_schemaFilterGenerator = schemaFilterGenerator;
			_includeSysObjects = includeSysObjects;
		}

		public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
		{
			_qualifier = qualifier;
		}

		public override ICollection<Column> Execute(IDbCommand command)
		{
			// True selects sys.all_columns and sys.all_objects, which also list system objects;
			// false keeps the plain views.
			var allPrefix = _includeSysObjects ? "all_" : string.Empty;
			var schemaFilter = _schemaFilterGenerator.GetStartingWithWhere("s.name");

			// Ordering by object_id then column_id leaves the list grouped per owning object, in
			// column order within each object.
			command.CommandText = $@"
SELECT
c.column_id as id,
c.name,
c.object_id as owner,
c.user_type_id as xusertype,
c.is_identity,
c.is_computed,
c.max_length as length,
c.is_nullable,
c.[precision],
c.scale
FROM {_qualifier}sys.{allPrefix}columns c
INNER JOIN {_qualifier}sys.{allPrefix}objects o ON o.object_id = c.object_id
INNER JOIN {_qualifier}sys.schemas s ON s.schema_id = o.schema_id
{schemaFilter}
ORDER BY c.object_id, c.column_id";

			var result = new List<Column>();

			using (var reader = command.ExecuteReader())
			{
				// Ordinals are resolved once, before the loop, rather than on every row.
				var idIndex = reader.GetOrdinal("id");
				var nameIndex = reader.GetOrdinal("name");
				var ownerIndex = reader.GetOrdinal("owner");
				var typeIndex = reader.GetOrdinal("xusertype");
				var isIdentityIndex = reader.GetOrdinal("is_identity");
				var isComputedIndex = reader.GetOrdinal("is_computed");
				var isNullableIndex = reader.GetOrdinal("is_nullable");
				var lengthIndex = reader.GetOrdinal("length");
				var precisionIndex = reader.GetOrdinal("precision");
				var scaleIndex = reader.GetOrdinal("scale");

				while (reader.Read())
				{
					var id = Convert.ToInt32(reader[idIndex]);
					// Interning lets a column name that repeats across many tables share one
					// string instance.
					var name = string.Intern(reader[nameIndex].ToString());
					// The direct cast unboxes and needs the provider to return an int; the other
					// fields go through Convert, which also accepts other numeric types.
					var owner = (int) reader[ownerIndex];
					var type = Convert.ToInt32(reader[typeIndex]);
					var isIdentity = Convert.ToBoolean(reader[isIdentityIndex]);
					var isComputed = Convert.ToBoolean(reader[isComputedIndex]);
					var isNullable = Convert.ToBoolean(reader[isNullableIndex]);
					// Convert.ToInt16 throws OverflowException for any value outside
					// -32768..32767.
					var length = Convert.ToInt16(reader[lengthIndex]);
					var precision = Convert.ToInt16(reader[precisionIndex]);
					var scale = Convert.ToInt16(reader[scaleIndex]);

					var item = new Column(id, name, owner, type, isIdentity, isComputed, isNullable, length, precision, scale);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
