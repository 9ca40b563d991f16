/*
 * Maps each partition-scheme row into a SqlPartitionSchemeResult through QueryResult.CreateFrom.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class SqlPartitionSchemeResult
	{
		public string DataSpace { get; set; }
		public int ID { get; set; }
		public string FunctionName { get; set; }
		public string Name { get; set; }

		internal static IEnumerable<SqlPartitionSchemeResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			return QueryResult.CreateFrom(status, resultSet,
				r =>
				{
					// The three strings use as string and become null on DBNull. ID is hard-cast
					// from data_space_id and throws if that value is not an int.
					return new SqlPartitionSchemeResult
						{
							Name = r["name"] as string,
							FunctionName = r["functionname"] as string,
							ID = (int)r["data_space_id"],
							DataSpace = r["dataspace"] as string
						};
				});
		}
	}
}
