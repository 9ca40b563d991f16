/*
 * Returns every row of sys.routes as a Route of route id and name, in server order, using the
 * caller's command.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class RouteQuery : BaseQuery<Route>
	{
		public override ICollection<Route> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nname,\r\nroute_id\r\nFROM sys.routes";
			List<Route> list = new List<Route>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int routeIdOrdinal = dataReader.GetOrdinal("route_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// The typed getters GetInt32 and GetString require route_id to arrive as int
					// and name as string, because no Convert step is applied here.
					int objectId = dataReader.GetInt32(routeIdOrdinal);
					string name = dataReader.GetString(nameOrdinal);
					Route item = new Route(objectId, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
