/*
 * Maps each row of a result set into a pair of object ids, FiletableObjectID and ObjectID, through
 * QueryResult.CreateFrom.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class FileTableSystemDefinedObjectQueryResult
	{
		public int FiletableObjectID { get; set; }
		public int ObjectID { get; set; }
		internal static IEnumerable<FileTableSystemDefinedObjectQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Both columns are unboxed with a direct int cast, so a DBNull or non-int value throws
			// InvalidCastException instead of yielding a default.
			return QueryResult.CreateFrom(status, resultSet, 
				r => new FileTableSystemDefinedObjectQueryResult { FiletableObjectID = (int)r["FiletableObjectID"], ObjectID = (int)r["ObjectID"] });
		}
	}
}
