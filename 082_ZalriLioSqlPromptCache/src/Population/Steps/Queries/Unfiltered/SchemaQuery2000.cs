using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	/// <summary>
	/// On 2000 schemas are the sysusers rows, so every user and role name is listed as a schema.
	/// </summary>
	internal sealed class SchemaQuery2000 : BaseQuery<Schema>
	{
		public override ICollection<Schema> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nname,\r\nuid\r\nFROM [dbo].sysusers";
			List<Schema> list = new List<Schema>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int ordinal = dataReader.GetOrdinal("uid");
				int ordinal2 = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int idOrdinal = Convert.ToInt32(dataReader[ordinal]);
					string text = dataReader[ordinal2].ToString();
					Schema item = new Schema(idOrdinal, text);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
