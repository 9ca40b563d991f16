using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	/// <summary>
	/// Reads Service Broker services as id and name pairs. GetString throws if a name is NULL.
	/// </summary>
	internal sealed class ServiceQuery : BaseQuery<Service>
	{
		public override ICollection<Service> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nservice_id,\r\nname\r\nFROM sys.services";
			List<Service> list = new List<Service>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int ordinal = dataReader.GetOrdinal("service_id");
				int ordinal2 = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int objectId = dataReader.GetInt32(ordinal);
					string text = dataReader.GetString(ordinal2);
					Service item = new Service(objectId, text);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
