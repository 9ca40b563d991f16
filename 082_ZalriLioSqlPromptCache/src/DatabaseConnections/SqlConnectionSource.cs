/*
 * Pairs a SqlConnection with a caller-supplied dispose action. Dispose runs that action on the
 * connection rather than disposing it directly.
 */
using System;
using System.Data.SqlClient;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Cache.DatabaseConnections
{
	internal class SqlConnectionSource : ISqlConnectionWrapper
	{
		readonly Action<SqlConnection> _onDispose;

		public SqlConnectionSource(SqlConnection connection, Action<SqlConnection> onDispose)
		{
			Connection = connection;
			_onDispose = onDispose;
		}

		public SqlConnection Connection { get; }

		public void Dispose()
		{
			_onDispose.Invoke(Connection);
		}
	}
}
