/*
 * Manages one SQL Server connection described by the inherited settings and caches its database
 * names. Connect replaces any earlier connection, treats an unreadable version as failure, then
 * marks the state Connected and loads the database list. Errors are stored in LastError and State
 * instead of being thrown to the caller.
 */
using System;
using DevExpress.XtraTreeList.Nodes;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;

namespace DatabaseConnection
{
	internal class ServerConnector : ConnectionSettings
	{
		public bool LoadSystemDatabases;

		public string[] DatabaseNames;
		public SQLServer SqlServerConnection;
		public TreeListNode RootNode;

		public ConnectionState State;

		public ServerConnector(string name)
		{
			Name = name;
		}

		[DoNotCaptureVariables]
		public void Connect()
		{
			try
			{
				if (SqlServerConnection != null)
					SqlServerConnection.Dispose();
				State = ConnectionState.Disconnected;
				// The user name is passed only for SQL authentication; integrated security sends
				// null. EditProjectForm keeps the user name in Password and the password in UserName.
				SqlServerConnection = new SQLServer(UseIntegratedSecurity, Name, UseIntegratedSecurity ? null : Password, UserName);
                // A null version is turned into an exception so the catch below records it as
                // Failed.
                if (SqlServerConnection.GetVersion() == null)
                {
                    throw new NullReferenceException("SQLServerVersion");
                }

				State = ConnectionState.Connected;
				// If loading fails, State becomes LoadFailed while Connect still returns normally.
				LoadDatabases(true);
			}
			catch (Exception ex)
			{
				LastError = ex.Message;
				State = ConnectionState.Failed;
			}
		}

		public void LoadDatabases(bool forceRefresh)
		{
			// Only this check throws; load errors below are recorded in State instead.
			if (State != ConnectionState.Connected)
				throw new InvalidOperationException();
			try
			{
				DatabaseNames = SqlServerConnection.GetDatabases(forceRefresh);
			}
			catch (Exception ex)
			{
				LastError = ex.Message;
				State = ConnectionState.LoadFailed;
			}
		}

		public void Reset()
		{
			State = ConnectionState.Disconnected;
		}

		public enum ConnectionState
		{
			Disconnected = 0,
			Failed = 1,
			Connected = 2,
			LoadFailed = 3
		}
	}
}
