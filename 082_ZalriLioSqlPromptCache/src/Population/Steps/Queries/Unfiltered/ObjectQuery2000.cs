/*
 * Builds the same kind of DatabaseObject list as the newer object queries, but from
 * dbo.sysobjects, with id, uid and parent_obj supplying the object id, owner id and parent id.
 * Rows of type 'K' are excluded. This variant has no linked-server qualifier and no system-object
 * switch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class ObjectQuery2000 : BaseQuery<DatabaseObject>
	{
		public override ICollection<DatabaseObject> Execute(IDbCommand command)
		{
			// The sysobj expression keeps only the top bit of status. Masking with 0x7FFFFFFF
			// clears that bit, and XOR with the original status leaves just that bit. A status
			// with the high bit set therefore converts to 1, and any other status converts to 0.
			command.CommandText = "\r\nSELECT\r\nid,\r\nname,\r\nuid,\r\ntype,\r\nparent_obj,\r\nCONVERT(bit, (status & 0x7FFFFFFF) ^ status) AS sysobj\r\nFROM [dbo].sysobjects\r\nWHERE type != 'K'";
			List<DatabaseObject> list = new List<DatabaseObject>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int objectIdOrdinal = dataReader.GetOrdinal("id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				int uidOrdinal = dataReader.GetOrdinal("uid");
				int typeOrdinal = dataReader.GetOrdinal("type");
				int parentObjOrdinal = dataReader.GetOrdinal("parent_obj");
				int sysobjOrdinal = dataReader.GetOrdinal("sysobj");
				while (dataReader.Read())
				{
					int objectId = (int)dataReader[objectIdOrdinal];
					string name = dataReader[nameOrdinal].ToString();
					// uid is stored in the owner slot, the same number SchemaQuery2000 uses as a
					// schema id.
					int ownerId = Convert.ToInt32(dataReader[uidOrdinal]);
					string sqlType = dataReader[typeOrdinal].ToString();
					int parentObjectId = (int)dataReader[parentObjOrdinal];
					bool isSystemObject = Convert.ToBoolean(dataReader[sysobjOrdinal]);
					DatabaseObject item = new DatabaseObject(objectId, name, ownerId, sqlType, parentObjectId, isSystemObject);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
