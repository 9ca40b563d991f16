/*
 * Loads rows from a database's object catalog view into DatabaseObject entries for the cache. The
 * constructor flag picks either the all_-prefixed view with no schema condition or the plain view
 * with schema 4 excluded. If SetLinkedServerQualifier is used, it must be called before Execute so
 * that its text is placed in front of sys. Rows of type 'TR' are always left out. is_ms_shipped is
 * folded into a sysobj bit, which is read back as the system-object flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class ObjectQuery : BaseQuery<DatabaseObject>
	{
		/// <summary>
		/// Set only by the constructor, so one instance always queries the same view with the same
		/// filter.
		/// </summary>
		private readonly bool _includeSysObjects;
		/// <summary>
		/// This field keeps its default value until SetLinkedServerQualifier is called, and Execute
		/// uses whatever value it holds at that time.
		/// </summary>
		private LinkedServerQualifier _qualifier;

		public ObjectQuery(bool includeSysObjects)
		{
			_includeSysObjects = includeSysObjects;
		}

		public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
		{
			_qualifier = qualifier;
		}

		public override ICollection<DatabaseObject> Execute(IDbCommand command)
		{
			// Example: when includeSysObjects is true, the source is sys.all_objects and no schema
			// condition is added. When it is false, the source is sys.objects followed by AND
			// schema_id != 4.
			string viewPrefix = _includeSysObjects ? "all_" : string.Empty;
			string schemaFilter = _includeSysObjects ? string.Empty : "AND schema_id != 4";
			command.CommandText = $"\r\nSELECT\r\nobject_id,\r\nname,\r\nschema_id,\r\ntype,\r\nparent_object_id,\r\nCONVERT(BIT, ( CASE WHEN is_ms_shipped = 1 THEN 1\r\n                    ELSE 0 END )) AS sysobj\r\nFROM {_qualifier}sys.{viewPrefix}objects\r\nWHERE type != 'TR' {schemaFilter}";
			List<DatabaseObject> list = new List<DatabaseObject>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int objectIdOrdinal = dataReader.GetOrdinal("object_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				int schemaIdOrdinal = dataReader.GetOrdinal("schema_id");
				int typeOrdinal = dataReader.GetOrdinal("type");
				int parentObjectIdOrdinal = dataReader.GetOrdinal("parent_object_id");
				int sysobjOrdinal = dataReader.GetOrdinal("sysobj");
				while (dataReader.Read())
				{
					// object_id and parent_object_id are unboxed straight to int, so a value of
					// any other CLR type throws InvalidCastException. schema_id goes through
					// Convert instead.
					int objectId = (int)dataReader[objectIdOrdinal];
					string name = dataReader[nameOrdinal].ToString();
					// The schema id goes into the ownerId argument, so the cache takes the owning
					// schema from that slot.
					int ownerId = Convert.ToInt32(dataReader[schemaIdOrdinal]);
					string sqlType = dataReader[typeOrdinal].ToString();
					int parentObjectId = (int)dataReader[parentObjectIdOrdinal];
					// The CASE in the SQL already reduced is_ms_shipped to a 0/1 bit, so
					// Convert.ToBoolean only sees those two values.
					bool isSystemObject = Convert.ToBoolean(dataReader[sysobjOrdinal]);
					DatabaseObject item = new DatabaseObject(objectId, name, ownerId, sqlType, parentObjectId, isSystemObject);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
