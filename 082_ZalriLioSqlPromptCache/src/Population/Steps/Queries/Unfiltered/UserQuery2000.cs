/*
 * Selects the dbo.sysusers rows with issqluser = 1 and returns each as a User of uid and name. The
 * role and schema loads read the same table with different conditions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class UserQuery2000 : BaseQuery<User>
	{
		public override ICollection<User> Execute(IDbCommand command)
		{
			command.CommandText = "\r\nSELECT\r\nuid,\r\nname\r\nFROM [dbo].sysusers\r\nWHERE issqluser = 1";
			List<User> list = new List<User>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int uidOrdinal = dataReader.GetOrdinal("uid");
				int nameOrdinal = dataReader.GetOrdinal("name");
				while (dataReader.Read())
				{
					// uid is converted with Convert.ToInt32, so a narrower integer column type is
					// widened rather than failing a cast.
					int uid = Convert.ToInt32(dataReader[uidOrdinal]);
					string name = dataReader[nameOrdinal].ToString();
					User item = new User(uid, name);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
