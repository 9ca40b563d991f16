/*
 * Reads every row of sys.service_message_types through the caller's command and turns each one
 * into a MessageType of id and name, in the order the server returns them. The command's text is
 * overwritten, and the reader is disposed before the list is returned.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class MessageTypeQuery : BaseQuery<MessageType>
	{
		public override ICollection<MessageType> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nname,\r\nmessage_type_id\r\nFROM sys.service_message_types";
			List<MessageType> list = new List<MessageType>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				// Each ordinal is looked up once by column name, so reordering the select list
				// does not affect the loop.
				int messageTypeIdOrdinal = dataReader.GetOrdinal("message_type_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int objectId = dataReader.GetInt32(messageTypeIdOrdinal);
					string name = dataReader.GetString(nameOrdinal);
					MessageType item = new MessageType(objectId, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
