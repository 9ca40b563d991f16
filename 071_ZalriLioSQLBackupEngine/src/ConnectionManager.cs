/*
 * Opens SQL Server connections with each Open call serialized per caller. A Server with a valid
 * Identity gets its own lock object, created on first use and kept in a dictionary. Every other
 * caller shares the lock stored under InvalidIdentity.
 */
using ZalriLio.Shared.SQL.SmartAssemblyAttributes;
using System.Collections.Generic;
using System.Data.SqlClient;
namespace ZalriLio.SQLBackup.Engine
{
	internal class ConnectionManager
	{
		private readonly Dictionary<int, object> m_MapIdentityToLock = new Dictionary<int, object>();

		private static readonly ConnectionManager m_DefaultConnectionManager = new ConnectionManager();

		public static ConnectionManager Default
		{
			get
			{
				return ConnectionManager.m_DefaultConnectionManager;
			}
		}

		[DoNotCaptureVariables]
		public SqlConnection GetOpenConnection(string connectionString, object caller)
		{
			SqlConnection sqlConnection = new SqlConnection(connectionString);
			// Only Open runs under the per-caller lock; the connection is built before it and
			// returned open, and this method never closes it.
			lock (this.GetCallerLock(caller))
			{
				sqlConnection.Open();
			}
			return sqlConnection;
		}

		private object GetCallerLock(object caller)
		{
			int callerIdentity = this.GetCallerIdentity(caller);
			object result;
			lock (this.m_MapIdentityToLock)
			{
				if (!this.m_MapIdentityToLock.TryGetValue(callerIdentity, out result))
				{
					result = new object();
					this.m_MapIdentityToLock.Add(callerIdentity, result);
				}
			}
			return result;
		}

		private int GetCallerIdentity(object caller)
		{
			if (caller is Server)
			{
				Server server = caller as Server;
				if (server.Identity != PhysicalHierarchyItem.InvalidIdentity)
				{
					return server.Identity;
				}
			}
			return PhysicalHierarchyItem.InvalidIdentity;
		}
	}
}
