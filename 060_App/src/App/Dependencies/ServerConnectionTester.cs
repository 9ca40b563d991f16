using System;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;

namespace App.Dependencies
{
	internal class ServerConnectionTester
	{
		[DoNotCaptureVariables]
		public static bool TryConnectServer(string serverName, bool useWindowsAuth, string userName, string password, out string errorMessage)
		{
			errorMessage = string.Empty;
			SQLServer sQLServer = null;
			try
			{
				// With Windows authentication the user name is passed as null, so only the
				// integrated login is used.
				sQLServer = new SQLServer(useWindowsAuth, serverName, useWindowsAuth ? null : userName, password);
				// A missing version is turned into an exception so that it reports failure through
				// the same errorMessage path.
				if (sQLServer.GetVersion() == null)
				{
					throw new NullReferenceException("SQLServerVersion");
				}
				sQLServer.Dispose();
			}
			catch (Exception exception)
			{
				if (sQLServer != null)
				{
					sQLServer.Dispose();
				}
				errorMessage = exception.Message;
				return false;
			}
			return true;
		}

		[DoNotCaptureVariables]
		public static bool TryOpenConnection(string serverName, string databaseName, bool useWindowsAuth, string userName, string password, out string errorMessage)
		{
			errorMessage = string.Empty;
			System.Data.SqlClient.SqlConnection sqlConnection = null;
			try
			{
				// The trailing -1 is passed through to GetConnectionString unchanged.
				sqlConnection = new System.Data.SqlClient.SqlConnection(SQLServer.GetConnectionString(serverName, databaseName, useWindowsAuth ? null : userName, password, -1));
				sqlConnection.Open();
				sqlConnection.Close();
			}
			catch (Exception exception)
			{
				if (sqlConnection != null)
				{
					sqlConnection.Close();
				}
				errorMessage = exception.Message;
				return false;
			}
			return true;
		}
	}
}
