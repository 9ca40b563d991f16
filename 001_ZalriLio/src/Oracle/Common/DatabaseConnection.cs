using ZalriLio.Oracle.Common.DataSources;

namespace ZalriLio.Oracle.Common
{
	/// <summary>
	/// Opens connections to a live data source through the adapter factory, and sets up the
	/// session of an open connection.
	/// </summary>
	public static class DatabaseConnection
	{
		/// <summary>
		/// An open connection to the data source; clientId names the caller to the server.
		/// </summary>
		public static IDatabaseAdapter CreateOpenOracleConnection(ILiveDataSource dataSource, string clientId, IDatabaseAdapterFactory databaseAdapterFactory)
		{
			return databaseAdapterFactory.GetConnection(dataSource, clientId);
		}

		/// <summary>
		/// A user id written in double quotes keeps its case; any other is upper-cased by Oracle.
		/// </summary>
		public static bool IsUserIdBetweenDoubleQuotes(string userId)
		{
			return userId != null && userId.Length >= 2 && userId[0] == '"' && userId[userId.Length - 1] == '"';
		}

		/// <summary>
		/// Makes the session sort and compare strings by their binary values.
		/// </summary>
		public static void SetNlsSortToBinary(IDatabaseAdapter connection)
		{
			connection.ExecuteNonQuery("ALTER SESSION SET NLS_SORT = BINARY");
		}

		/// <summary>
		/// Makes the session use the database's time zone.
		/// </summary>
		public static void SetDbTimeZone(IDatabaseAdapter connection)
		{
			connection.ExecuteNonQuery("ALTER SESSION SET TIME_ZONE = DBTIMEZONE");
		}
	}
}
