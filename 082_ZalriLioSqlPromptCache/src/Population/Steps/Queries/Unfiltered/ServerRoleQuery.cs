/*
 * Returns server-level principals of type 'R' or 'A' from sys.server_principals as ServerRole
 * entries of principal id and name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class ServerRoleQuery : BaseQuery<ServerRole>
	{
		public override ICollection<ServerRole> Execute(IDbCommand command)
		{
			// No linked-server qualifier is applied here, and the type condition keeps only the
			// two listed codes.
			command.CommandText = "\r\nSELECT\r\nprincipal_id,\r\nname\r\nFROM sys.server_principals\r\nWHERE type='R'\r\nOR type='A'";
			List<ServerRole> list = new List<ServerRole>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int principalIdOrdinal = dataReader.GetOrdinal("principal_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// The id is converted rather than cast, so any integer column type is
					// accepted.
					int principalId = Convert.ToInt32(dataReader[principalIdOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					ServerRole item = new ServerRole(principalId, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
