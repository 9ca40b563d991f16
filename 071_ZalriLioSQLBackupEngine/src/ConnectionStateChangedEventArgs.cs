/*
 * Event data carrying the Server whose connection state changed; the reference is set once in the
 * constructor.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	public class ConnectionStateChangedEventArgs : EventArgs
	{
		private readonly Server m_Server;

		public Server Server
		{
			get
			{
				return m_Server;
			}
		}

		public ConnectionStateChangedEventArgs(Server s)
		{
			m_Server = s;
		}
	}
}
