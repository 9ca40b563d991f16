/*
 * Loads objects like the plain object query, but also flags as system objects those that carry a
 * particular extended property. Each object is left-joined to sys.extended_properties on its
 * object id, limited to minor_id 0, class 1 and the name microsoft_database_tools_support. sysobj
 * is 1 when the object is shipped with the server or the join found a match. The view prefix, the
 * schema condition and the linked-server qualifier work as in ObjectQuery, and the qualifier is
 * applied to both joined views.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class ObjectQueryExtendedProperties : BaseQuery<DatabaseObject>
	{
		private readonly bool _includeSysObjects;
		private LinkedServerQualifier _qualifier;

		public ObjectQueryExtendedProperties(bool includeSysObjects)
		{
			_includeSysObjects = includeSysObjects;
		}

		public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
		{
			_qualifier = qualifier;
		}

		public override ICollection<DatabaseObject> Execute(IDbCommand command)
		{
			// Example: with the flag set, the query reads sys.all_objects with no schema
			// condition. Without it, the query reads sys.objects and adds AND o.schema_id != 4.
			string viewPrefix = _includeSysObjects ? "all_" : string.Empty;
			string schemaFilter = _includeSysObjects ? string.Empty : "AND o.schema_id != 4";
			// Because the join is LEFT, an object without the property still appears with
			// x.major_id NULL, and only its sysobj value depends on the match.
			command.CommandText = $"\r\nSELECT\r\no.object_id AS id,\r\no.name,\r\no.schema_id AS owner,\r\no.type,\r\no.parent_object_id AS parent,\r\nCONVERT(BIT, ( CASE WHEN o.is_ms_shipped = 1 THEN 1\r\n                    WHEN x.major_id IS NOT NULL THEN 1\r\n                    ELSE 0 END )) AS sysobj\r\nFROM {_qualifier}sys.{viewPrefix}objects o\r\nLEFT JOIN {_qualifier}sys.extended_properties x ON o.object_id = x.major_id\r\nAND x.minor_id = 0 AND x.class = 1\r\nAND x.name = N'microsoft_database_tools_support'\r\nWHERE type != 'TR' {schemaFilter}";
			List<DatabaseObject> list = new List<DatabaseObject>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				// These lookups use the SELECT aliases id, owner and parent, so renaming an alias
				// in the SQL requires changing the matching GetOrdinal call.
				int objectIdOrdinal = dataReader.GetOrdinal("id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				int ownerOrdinal = dataReader.GetOrdinal("owner");
				int typeOrdinal = dataReader.GetOrdinal("type");
				int parentOrdinal = dataReader.GetOrdinal("parent");
				int sysobjOrdinal = dataReader.GetOrdinal("sysobj");
				while (dataReader.Read())
				{
					int objectId = (int)dataReader[objectIdOrdinal];
					string name = dataReader[nameOrdinal].ToString();
					int ownerId = Convert.ToInt32(dataReader[ownerOrdinal]);
					string sqlType = dataReader[typeOrdinal].ToString();
					int parentObjectId = (int)dataReader[parentOrdinal];
					bool isSystemObject = Convert.ToBoolean(dataReader[sysobjOrdinal]);
					DatabaseObject item = new DatabaseObject(objectId, name, ownerId, sqlType, parentObjectId, isSystemObject);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
