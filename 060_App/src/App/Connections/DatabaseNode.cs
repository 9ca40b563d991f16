using System;
using System.Data.SqlClient;
using DevExpress.XtraTreeList.Nodes;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;

namespace App.Connections
{
	internal class DatabaseNode : ConnectableNode
	{
		public bool hasLoginPrompt;

		public DatabaseNode(string name)
		{
			this.name = name;
		}

		[DoNotCaptureVariables]
		public SqlConnection TryConnect(TreeListNode loginNode, string serverName, string databaseName)
		{
			// Each attempt clears the previous outcome, so status and error reflect only this try.
			status = ConnectStatus.Idle;
			LastConnectException = null;
			SqlConnection sqlConnection = null;
			try
			{
				// Credentials come from the node passed in, not from this node, so the caller can
				// retry with the parent server's login.
				ConnectableNode login = loginNode.GetValue(0) as ConnectableNode;
				sqlConnection = new SqlConnection(ZalriLio.Shared.SQL.Server.SQLServer.GetConnectionString(serverName, databaseName, login.useWindowsAuth ? null : login.userName, login.password, -1));
				sqlConnection.Open();
				status = ConnectStatus.Connected;
				return sqlConnection;
			}
			catch (Exception ex)
			{
				status = ConnectStatus.Failed;
				lastError = ex.Message;
				LastConnectException = ex;
				if (sqlConnection != null)
				{
					sqlConnection.Dispose();
					sqlConnection = null;
				}
				return sqlConnection;
			}
		}

		[DoNotCaptureVariables]
		protected override bool ConnectCore()
		{
			status = ConnectStatus.Connecting;
			InvalidateLater();
			TreeListNode parentNode = treeNode.ParentNode;
			ServerNode serverNode = parentNode.GetValue(0) as ServerNode;
			string serverName = serverNode.name;
			string databaseName = name;
			SqlConnection sqlConnection = TryConnect(treeNode, serverName, databaseName);
			// Only when this node's Windows-auth attempt failed and the server uses a SQL login:
			// retry with the server's credentials, and keep them if they work.
			if (sqlConnection == null && useWindowsAuth && !serverNode.useWindowsAuth)
			{
				sqlConnection = TryConnect(parentNode, serverName, databaseName);
				if (sqlConnection != null)
				{
					useWindowsAuth = serverNode.useWindowsAuth;
					userName = serverNode.userName;
					password = serverNode.password;
				}
			}
			if (sqlConnection == null)
			{
				status = ConnectStatus.Failed;
				InvalidateLater();
				return false;
			}
			// This is only a reachability test; the open connection is not kept.
			sqlConnection.Dispose();
			status = ConnectStatus.Connected;
			InvalidateLater();
			return true;
		}
	}
}
