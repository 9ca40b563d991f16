/*
 * Maps each full-text catalog row into a FullTextCatalogQueryResult through
 * QueryResult.CreateFrom.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class FullTextCatalogQueryResult
	{
		public string Path { get; set; }
		public string DataSpace { get; set; }
		public string Owner { get; set; }
		public bool IsAccentSensitive { get; set; }
		public bool IsDefault { get; set; }
		public string Name { get; set; }

		internal static IEnumerable<FullTextCatalogQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Name is unboxed with a hard string cast, so a DBNull name throws
			// InvalidCastException. The other five columns go through GetSafeValue, with
			// IsAccentSensitive read from is_accent_sensitivity_on.
			return QueryResult.CreateFrom(status, resultSet, r =>
				new FullTextCatalogQueryResult
					{
						Name = (string) r["name"],
						IsDefault = r.GetSafeValue<bool>("is_default"),
						IsAccentSensitive = r.GetSafeValue<bool>("is_accent_sensitivity_on"),
						Owner = r.GetSafeValue<string>("owner"),
						DataSpace = r.GetSafeValue<string>("dataspace"),
						Path = r.GetSafeValue<string>("path")
					});
		}
	}
}
