using System;
using DevExpress.XtraTreeList.Nodes;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Util;
using App.Core;

namespace App.Connections
{
	internal class ServerNode : ConnectableNode
	{
		private static readonly ResourceStrings resourceStrings;

		public string[] databaseNames;

		public SQLServer server;

		public bool isExpanded;

		public ServerNode(string name)
		{
			this.name = name;
		}

		[DoNotCaptureVariables]
		protected override bool ConnectCore()
		{
			try
			{
				if (server != null)
				{
					// Drops any earlier connection before reconnecting, so repeated connects do
					// not leak it.
					server.Dispose();
				}
				ResetConnection();
				status = ConnectStatus.Connecting;
				InvalidateLater();
				server = new SQLServer(useWindowsAuth, name, useWindowsAuth ? null : userName, password);
				SQLServerVersion version = server.GetVersion();
				if (version == null)
				{
					throw new NullReferenceException("SQLServerVersion");
				}
				// Major versions below 8 are rejected as unsupported.
				if (version.Major < 8)
				{
					throw new UnsupportedVersionException(string.Format(resourceStrings["SQLServerVersionXNotSupported"], version.Major));
				}
				status = ConnectStatus.Connected;
				LoadDatabases(refresh: true);
				return true;
			}
			catch (Exception ex)
			{
				lastError = ex.Message;
				status = ConnectStatus.Failed;
				LastConnectException = ex;
				return false;
			}
			finally
			{
				InvalidateLater();
			}
		}

		public void LoadDatabases(bool refresh)
		{
			// Precondition: the node must be connected, because the server field is only valid
			// then.
			if (status != ConnectStatus.Connected)
			{
				throw new InvalidOperationException();
			}
			try
			{
				databaseNames = server.GetDatabases(refresh);
			}
			catch (Exception ex)
			{
				lastError = ex.Message;
				// A failed listing marks the node as failed but keeps the previous databaseNames.
				status = ConnectStatus.Failed;
			}
		}

		public void ResetConnection()
		{
			status = ConnectStatus.Idle;
			LastConnectException = null;
		}

		static ServerNode()
		{
			resourceStrings = AppHost.CreateResourceStrings("Controls.DatabaseSelectControl");
		}
	}
}
