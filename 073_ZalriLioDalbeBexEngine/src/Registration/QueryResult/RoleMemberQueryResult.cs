/*
 * Maps each role-membership row into a RoleMemberQueryResult pairing GroupName with UserName, both
 * read with GetSafeValue.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class RoleMemberQueryResult
	{
		public string GroupName { get; set; }
		public string UserName { get; set; }

		internal static IEnumerable<RoleMemberQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			return QueryResult.CreateFrom(status, resultSet, r => new RoleMemberQueryResult
				{
					GroupName = r.GetSafeValue<string>("GroupName"),
					UserName = r.GetSafeValue<string>("UserName")
				});
		}
	}
}
