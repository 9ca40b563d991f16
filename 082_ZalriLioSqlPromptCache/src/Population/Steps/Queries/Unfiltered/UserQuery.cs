using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	/// <summary>
	/// Keeps SQL users (S), Windows users (U) and Windows groups (G); roles come from other
	/// queries.
	/// </summary>
	internal sealed class UserQuery : BaseQuery<User>
	{
		public override ICollection<User> Execute(IDbCommand command)
		{
			// This query does not use the linked-server qualifier.
			command.CommandText = "\r\nSELECT\r\nprincipal_id,\r\nname\r\nFROM [sys].database_principals\r\nWHERE type='S'\r\nOR type='U'\r\nOR type='G'";
			List<User> list = new List<User>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int ordinal = dataReader.GetOrdinal("principal_id");
				int ordinal2 = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					int idOrdinal = Convert.ToInt32(dataReader[ordinal]);
					string text = dataReader[ordinal2].ToString();
					User item = new User(idOrdinal, text);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
