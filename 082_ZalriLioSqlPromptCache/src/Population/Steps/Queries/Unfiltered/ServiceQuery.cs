/*
 * Returns every row of sys.services as a Service of service id and name, reading the values with
 * typed getters.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class ServiceQuery : BaseQuery<Service>
	{
		public override ICollection<Service> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nservice_id,\r\nname\r\nFROM sys.services";
			List<Service> list = new List<Service>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int serviceIdOrdinal = dataReader.GetOrdinal("service_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// GetInt32 requires service_id to arrive as int. The value becomes the
					// Service's first constructor argument.
					int objectId = dataReader.GetInt32(serviceIdOrdinal);
					string name = dataReader.GetString(nameOrdinal);
					Service item = new Service(objectId, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
