/*
 * Holds the owner name, object name and id of one database object, built per row by CreateFrom
 * through the shared QueryResult.CreateFrom helper.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class ObjectNameQueryResult
	{
		private string _ownername;
		private string _name;
		private int _id;

		public string Ownername
		{
			get { return _ownername; }
			set { _ownername = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		internal static IEnumerable<ObjectNameQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Ownername and Name come through as string, so a non-string value such as DBNull
			// becomes null; ID goes through GetSafeValue<int>.
			return QueryResult.CreateFrom<ObjectNameQueryResult>(
				status,
				resultSet,
				r => new ObjectNameQueryResult
				     {
				                         Ownername = r["ownername"] as string,
				                         Name = r["name"] as string,
				                         ID = r.GetSafeValue<int>("id")
				     });
		}
	}
}
