/*
 * Holds a stoplist's name and owner, built per row by CreateFrom through QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlStoplistResult
	{
		private string _owner;
		private string _name;

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal static IEnumerable<SqlStoplistResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Both name and owner use as string, so DBNull in either gives null.
			return QueryResult.CreateFrom<SqlStoplistResult>(
				status,
				resultSet,
				r => new SqlStoplistResult
				     {
				                         Name = r["name"] as string,
				                         Owner = r["owner"] as string
				     });
		}
	}
}
