/*
 * Event data for a database status change, carrying the Database whose status was set; the
 * reference is fixed at construction.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	public class DatabaseStatusChangedEventArgs : EventArgs
	{
		private readonly Database m_Database;

		public Database Database
		{
			get
			{
				return m_Database;
			}
		}

		public DatabaseStatusChangedEventArgs(Database database)
		{
			m_Database = database;
		}
	}
}
