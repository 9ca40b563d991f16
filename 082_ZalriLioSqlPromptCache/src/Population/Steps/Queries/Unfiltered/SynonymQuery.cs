/*
 * Reads every synonym's object id, name, schema id and base object name from sys.synonyms into
 * Synonym entries, in server order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class SynonymQuery : BaseQuery<Synonym>
	{
		public override ICollection<Synonym> Execute(IDbCommand command)
		{
			// WITH(NOLOCK) reads without taking shared locks, so rows from changes that are not
			// yet committed can appear in the result.
			command.CommandText = "\r\nSELECT\r\nobject_id,\r\nname,\r\nschema_id,\r\nbase_object_name\r\nFROM [sys].[synonyms] WITH(NOLOCK)";
			List<Synonym> list = new List<Synonym>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int objectIdOrdinal = dataReader.GetOrdinal("object_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				int schemaIdOrdinal = dataReader.GetOrdinal("schema_id");
				int baseObjectNameOrdinal = dataReader.GetOrdinal("base_object_name");
				while (dataReader.Read())
				{
					int id = Convert.ToInt32(dataReader[objectIdOrdinal]);
					// Convert.ToString maps DBNull to an empty string, so a null name or
					// base_object_name gives empty text rather than an exception.
					string name = Convert.ToString(dataReader[nameOrdinal]);
					int schemaId = Convert.ToInt32(dataReader[schemaIdOrdinal]);
					string baseName = Convert.ToString(dataReader[baseObjectNameOrdinal]);
					Synonym item = new Synonym(id, name, schemaId, baseName);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
