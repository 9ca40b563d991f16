using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	/// <summary>
	/// sysusers holds users and roles together; these flags keep only database roles and
	/// application roles.
	/// </summary>
	internal sealed class RoleQuery2000 : BaseQuery<DatabaseRole>
	{
		public override ICollection<DatabaseRole> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nuid,\r\nname\r\nFROM [dbo].sysusers\r\nWHERE issqlrole = 1\r\nOR isapprole = 1";
			List<DatabaseRole> list = new List<DatabaseRole>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int ordinal = dataReader.GetOrdinal("uid");
				int ordinal2 = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// The uid becomes the role id so that it lines up with the ids other 2000
					// queries read from sysusers.
					int idOrdinal = Convert.ToInt32(dataReader[ordinal]);
					string text = dataReader[ordinal2].ToString();
					DatabaseRole item = new DatabaseRole(idOrdinal, text);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
