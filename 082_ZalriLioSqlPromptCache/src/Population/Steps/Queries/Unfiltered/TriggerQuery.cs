/*
 * Lists each trigger from sys.triggers as a Trigger holding its object id, parent id and name. The
 * sys-based object queries exclude type 'TR', so this query is the one that loads triggers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class TriggerQuery : BaseQuery<Trigger>
	{
		public override ICollection<Trigger> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nobject_id,\r\nparent_id,\r\nname\r\nFROM [sys].triggers";
			List<Trigger> list = new List<Trigger>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int objectIdOrdinal = dataReader.GetOrdinal("object_id");
				int parentIdOrdinal = dataReader.GetOrdinal("parent_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int id = Convert.ToInt32(dataReader[objectIdOrdinal]);
					// The Trigger constructor takes the parent id before the name, unlike most
					// entries in this folder, which take the name right after the id.
					int parentId = Convert.ToInt32(dataReader[parentIdOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					list.Add(new Trigger(id, parentId, name));
				}
			}
			return list;
		}
	}
}
