/*
 * Returns database principals of type 'S', 'U' or 'G' from sys.database_principals as User entries
 * of principal id and name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class UserQuery : BaseQuery<User>
	{
		public override ICollection<User> Execute(IDbCommand command)
		{
			// No linked-server qualifier is applied, so the principals come from the command's
			// current database, and principals with any other type code are left out.
			command.CommandText = "\r\nSELECT\r\nprincipal_id,\r\nname\r\nFROM [sys].database_principals\r\nWHERE type='S'\r\nOR type='U'\r\nOR type='G'";
			List<User> list = new List<User>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int principalIdOrdinal = dataReader.GetOrdinal("principal_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int principalId = Convert.ToInt32(dataReader[principalIdOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					User item = new User(principalId, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
