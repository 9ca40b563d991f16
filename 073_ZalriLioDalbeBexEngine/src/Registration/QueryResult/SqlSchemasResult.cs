/*
 * Holds a schema's name and owner, one instance per row, built by CreateFrom through
 * QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlSchemasResult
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

		internal static IEnumerable<SqlSchemasResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Both columns use as string, so DBNull gives null rather than an exception.
			return QueryResult.CreateFrom<SqlSchemasResult>(
				status,
				resultSet,
				r => new SqlSchemasResult
				     {
				                         Name = r["name"] as string,
				                         Owner = r["owner"] as string
				     });
		}
	}
}
