using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	/// <summary>
	/// What InclusionExclusionFilter asks of an include or exclude entry. The options' entries are
	/// server and database pairs: they name no schema, so each covers all schemas of its databases,
	/// and a list of them never asks for schema filtering.
	/// </summary>
	static class ServerDatabasePairFilterExtensions
	{
		public static bool MatchesAllDatabases(this ServerDatabasePair filter)
		{
			return string.IsNullOrEmpty(filter.Database) || filter.Database == "*";
		}

		public static bool MatchesAllSchemas(this ServerDatabasePair filter)
		{
			return true;
		}

		public static bool ContainsSchema(this IEnumerable<ServerDatabasePair> filters)
		{
			return false;
		}
	}
}
