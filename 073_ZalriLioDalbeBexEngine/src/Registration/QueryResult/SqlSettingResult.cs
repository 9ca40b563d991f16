/*
 * Reads the full-text and remote data archive flags from a result set expected to hold at most one
 * row.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Linq;

	public class SqlSettingResult
	{
		private bool _fullTextEnabled;
		private bool _remoteDataArchiveEnabled;

		public bool FullTextEnabled
		{
			get { return _fullTextEnabled; }
			set { _fullTextEnabled = value; }
		}

		public bool RemoteDataArchiveEnabled
		{
			get { return _remoteDataArchiveEnabled; }
			set { _remoteDataArchiveEnabled = value; }
		}

		internal static SqlSettingResult CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// SingleOrDefault returns null when the result set has no rows and throws
			// InvalidOperationException when it has more than one, so callers must handle a null
			// result.
			return QueryResult.CreateFrom<SqlSettingResult>(
				status,
				resultSet,
				r =>  new SqlSettingResult
				      {
				                           FullTextEnabled = r.GetSafeValue<bool>("FullTextEnabled"),
										   RemoteDataArchiveEnabled = r.GetSafeValue<bool>("RemoteDataArchiveEnabled")
				      })
				.SingleOrDefault();
		}
	}
}
