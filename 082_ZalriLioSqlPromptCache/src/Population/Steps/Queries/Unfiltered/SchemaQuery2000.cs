/*
 * Treats every row of dbo.sysusers as a schema, with no filter, and returns one Schema per uid and
 * name. Roles and users are therefore both included in this list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class SchemaQuery2000 : BaseQuery<Schema>
	{
		public override ICollection<Schema> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nname,\r\nuid\r\nFROM [dbo].sysusers";
			List<Schema> list = new List<Schema>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int uidOrdinal = dataReader.GetOrdinal("uid");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// The uid becomes the schema id, which is the value ObjectQuery2000 stores as
					// each object's owner id.
					int uid = Convert.ToInt32(dataReader[uidOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					Schema item = new Schema(uid, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
