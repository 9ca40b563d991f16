using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	/// <summary>
	/// Loads schema-scoped objects except triggers, which TriggerQuery reads on their own.
	/// </summary>
	internal sealed class ObjectQuery : BaseQuery<DatabaseObject>
	{
		private readonly bool _includeSysObjects;
		/// <summary>
		/// Stays null until a linked server is set; a null qualifier interpolates as empty text, so
		/// the query hits the local sys views.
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
			// With system objects included, sys.all_objects adds the system views and procedures
			// that sys.objects leaves out.
			string viewPrefix = _includeSysObjects ? "all_" : string.Empty;
			// Schema id 4 is sys; leaving it out drops its objects when system objects are not
			// wanted.
			string schemaFilter = _includeSysObjects ? string.Empty : "AND schema_id != 4";
			// The qualifier is pasted straight into the SQL text, so it must already be a valid
			// prefix ending in a dot or be empty.
			command.CommandText = $"\r\nSELECT\r\nobject_id,\r\nname,\r\nschema_id,\r\ntype,\r\nparent_object_id,\r\nCONVERT(BIT, ( CASE WHEN is_ms_shipped = 1 THEN 1\r\n                    ELSE 0 END )) AS sysobj\r\nFROM {_qualifier}sys.{viewPrefix}objects\r\nWHERE type != 'TR' {schemaFilter}";
			List<DatabaseObject> list = new List<DatabaseObject>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int ordinal = dataReader.GetOrdinal("object_id");
				int ordinal2 = dataReader.GetOrdinal("name");
				int ordinal3 = dataReader.GetOrdinal("schema_id");
				int ordinal4 = dataReader.GetOrdinal("type");
				int ordinal5 = dataReader.GetOrdinal("parent_object_id");
				int ordinal6 = dataReader.GetOrdinal("sysobj");
				while (dataReader.Read())
				{
					int num = (int)dataReader[ordinal];
					string text = dataReader[ordinal2].ToString();
					// The schema id goes into the typeId argument, so the cache takes the owning
					// schema from that slot.
					int typeId = Convert.ToInt32(dataReader[ordinal3]);
					string text2 = dataReader[ordinal4].ToString();
					int parentObjectId = (int)dataReader[ordinal5];
					bool isSystemObject = Convert.ToBoolean(dataReader[ordinal6]);
					DatabaseObject item = new DatabaseObject(num, text, typeId, text2, parentObjectId, isSystemObject);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
