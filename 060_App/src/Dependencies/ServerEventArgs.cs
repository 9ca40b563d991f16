/*
 * Event data carrying the IServer an event concerns, exposed read-only through Server.
 */
using System;
using ZalriLio.DependencyViewer.Engine;

namespace Dependencies
{
	public class ServerEventArgs : EventArgs
	{
		private readonly IServer _Server;

		internal ServerEventArgs(IServer server)
		{
			_Server = server;
		}

		public IServer Server
		{
			get
			{
				return _Server;
			}
		}
	}
}
