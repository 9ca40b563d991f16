/*
 * Reads the dbo.sysusers rows flagged as SQL roles or application roles and returns each as a
 * DatabaseRole of uid and name. This is the same table that the user and schema loads read with
 * different conditions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class RoleQuery2000 : BaseQuery<DatabaseRole>
	{
		public override ICollection<DatabaseRole> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nuid,\r\nname\r\nFROM [dbo].sysusers\r\nWHERE issqlrole = 1\r\nOR isapprole = 1";
			List<DatabaseRole> list = new List<DatabaseRole>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int uidOrdinal = dataReader.GetOrdinal("uid");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// Convert.ToInt32 widens whatever integer type uid arrives as, where a direct
					// unboxing cast to int would fail for a narrower type.
					int uid = Convert.ToInt32(dataReader[uidOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					DatabaseRole item = new DatabaseRole(uid, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
