/*
 * Holds one pairing of a service with a contract as two names, built per row by CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlServiceContractResult
	{
		private string _contract;
		private string _service;

		public string Contract
		{
			get { return _contract; }
			set { _contract = value; }
		}

		public string Service
		{
			get { return _service; }
			set { _service = value; }
		}

		internal static IEnumerable<SqlServiceContractResult> CreateFrom(
			ICancellationStatus status,
			DatabaseHelperResultSet resultSet)
		{
			// Both service and contract use as string, so a DBNull in either column gives null.
			return QueryResult.CreateFrom<SqlServiceContractResult>(
				status,
				resultSet,
				r =>
				      new SqlServiceContractResult
				      {
				                           Service = r["service"] as string,
				                           Contract = r["contract"] as string
				      });
		}
	}
}
