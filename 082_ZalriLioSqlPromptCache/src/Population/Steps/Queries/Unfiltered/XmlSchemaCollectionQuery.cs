/*
 * Reads every XML schema collection from sys.xml_schema_collections, with no schema filter and no
 * linked-server prefix, and maps each row to an XmlSchemaCollection.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class XmlSchemaCollectionQuery : BaseQuery<XmlSchemaCollection>
	{
		public override ICollection<XmlSchemaCollection> Execute(IDbCommand command)
		{
			command.CommandText = @"
SELECT
xml_collection_id,
name,
schema_id
FROM sys.xml_schema_collections";

			var result = new List<XmlSchemaCollection>();

			using (var reader = command.ExecuteReader())
			{
				var idIndex = reader.GetOrdinal("xml_collection_id");
				var nameIndex = reader.GetOrdinal("name");
				var schemaIdIndex = reader.GetOrdinal("schema_id");

				while (reader.Read())
				{
					// The typed getters require the columns to be exactly int and string; unlike
					// the Convert calls in the filtered queries, they perform no conversion.
					var id = reader.GetInt32(idIndex);
					var name = reader.GetString(nameIndex);
					var schemaId = reader.GetInt32(schemaIdIndex);

					var item = new XmlSchemaCollection(id, name, schemaId);
					result.Add(item);
				}
			}

			return result;
		}
	}
}
