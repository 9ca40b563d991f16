/*
 * Holds one service row with its owner, id, name, and the schema and name of its queue, mapped per
 * row by CreateFrom through QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlServiceResult
	{
		private string _owner;
		private int _id;
		private string _name;
		private string _queueSchema;
		private string _queueName;

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string QueueSchema
		{
			get { return _queueSchema; }
			set { _queueSchema = value; }
		}

		public string QueueName
		{
			get { return _queueName; }
			set { _queueName = value; }
		}

		internal static IEnumerable<SqlServiceResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Only ID is unboxed, and it throws InvalidCastException unless the id column holds an
			// int; the four strings turn DBNull into null.
			return QueryResult.CreateFrom<SqlServiceResult>(
				status,
				resultSet,
				r =>
				            new SqlServiceResult
				            {
				                         Owner = r["owner"] as string,
				                         ID = (int) r["id"],
				                         Name = r["name"] as string,
				                         QueueSchema = r["queueschema"] as string,
				                         QueueName = r["queuename"] as string
				            });
		}
	}
}
