using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	/// <summary>
	/// Variant for 2000-era catalogs, which have sysobjects instead of the sys catalog views.
	/// </summary>
	internal sealed class ObjectQuery2000 : BaseQuery<DatabaseObject>
	{
		public override ICollection<DatabaseObject> Execute(IDbCommand command)
		{
			// status XOR (status AND 0x7FFFFFFF) keeps only the top bit, so sysobj is 1 when that
			// bit is set. For example status 0x80000002 gives 0x00000002 XOR 0x80000002 =
			// 0x80000000, which converts to bit 1.
			command.CommandText = "\r\nSELECT\r\nid,\r\nname,\r\nuid,\r\ntype,\r\nparent_obj,\r\nCONVERT(bit, (status & 0x7FFFFFFF) ^ status) AS sysobj\r\nFROM [dbo].sysobjects\r\nWHERE type != 'K'";
			List<DatabaseObject> list = new List<DatabaseObject>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int ordinal = dataReader.GetOrdinal("id");
				int ordinal2 = dataReader.GetOrdinal("name");
				int ordinal3 = dataReader.GetOrdinal("uid");
				int ordinal4 = dataReader.GetOrdinal("type");
				int ordinal5 = dataReader.GetOrdinal("parent_obj");
				int ordinal6 = dataReader.GetOrdinal("sysobj");
				while (dataReader.Read())
				{
					int objectId = (int)dataReader[ordinal];
					string text = dataReader[ordinal2].ToString();
					// On 2000 the owner uid takes the place of the schema id, which lines up with
					// SchemaQuery2000 reading sysusers.uid.
					int typeId = Convert.ToInt32(dataReader[ordinal3]);
					string text2 = dataReader[ordinal4].ToString();
					int parentObjectId = (int)dataReader[ordinal5];
					bool isSystemObject = Convert.ToBoolean(dataReader[ordinal6]);
					DatabaseObject item = new DatabaseObject(objectId, text, typeId, text2, parentObjectId, isSystemObject);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
