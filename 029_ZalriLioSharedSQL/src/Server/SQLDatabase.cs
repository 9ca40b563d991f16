/*
 * Wraps one database's name, compatibility mode, server version and a status built once in the
 * constructor from a numeric status bitmask and an owner SID. SQLDatabases is a list of these,
 * with helpers for listing names and looking one up by name.
 */
using System.Collections.Generic;

namespace ZalriLio.Shared.SQL.Server
{
	public class SQLDatabase
	{
		private readonly string m_DatabaseName;
		private readonly int m_CompatabilityMode;
		private SQLDatabaseStatus m_Status;
		private SQLServerVersion m_ServerVersion;

		internal SQLDatabase(string databaseName, int compatabilityMode, int sqlStatusValue, byte[] sid, SQLServerVersion version)
		{
			m_DatabaseName = databaseName;
			m_CompatabilityMode = compatabilityMode;
			m_ServerVersion = version;

			// Only a server with major version above 7 and a one-byte SID equal to 1 counts as
			// system-owned; a null or longer SID, or an older server, gives UserOwned.
			if( version.Major > 7 && sid != null && sid.Length == 1 && sid[0] == 1 )
				m_Status |= SQLDatabaseStatus.SystemOwned;
			else
				m_Status |= SQLDatabaseStatus.UserOwned;

			// Each bit is tested on its own, so flags combine: a status value of 768 (512 + 256)
			// yields OffLine and Suspect together with the ownership flag.
			if( ( sqlStatusValue & 512 ) == 512 )
				m_Status |= SQLDatabaseStatus.OffLine;

			if( ( sqlStatusValue & 256 ) == 256 )
				m_Status |= SQLDatabaseStatus.Suspect;

			if( ( sqlStatusValue & 128 ) == 128 )
				m_Status |= SQLDatabaseStatus.InRecovery;

			if( ( sqlStatusValue & 64 ) == 64 )
				m_Status |= SQLDatabaseStatus.NotRecoveredYet;
			
			if( ( sqlStatusValue & 32 ) == 32 )
				m_Status |= SQLDatabaseStatus.CrashedWhileLoading;
		}

		public string DatabaseName
		{
			get
			{
				return m_DatabaseName;
			}
		}
		public int CompatabilityMode
		{
			get
			{
				return m_CompatabilityMode;
			}
		}
		public SQLDatabaseStatus Status
		{
			get
			{
				return m_Status;
			}
		}
		public SQLServerVersion ServerVersion
		{
			get
			{
				return m_ServerVersion;
			}
		}

		public override string ToString()
		{
			return DatabaseName;
		}

	}

	public class SQLDatabases : System.Collections.Generic.List<SQLDatabase>
	{
		public SQLDatabases()
		{
		}

		public string[] GetDatabases()
		{
			// Names come back in list order, one per entry, duplicates included.
			string[] dbList = new string[Count];
			int i = 0;
			foreach(SQLDatabase sqlDatabase in this)
			{
				dbList[i++] = sqlDatabase.DatabaseName;
			}
			return dbList;
		}

		/// <summary>
		/// Linear scan using case-sensitive string equality; returns the first match, or null when
		/// no name matches.
		/// </summary>
		public SQLDatabase this[string databaseName]
		{
			get
			{
				foreach(SQLDatabase sqlDatabase in this)
				{
					if(sqlDatabase.DatabaseName == databaseName)
						return sqlDatabase;
				}
				return null;
			}
		}

	}
}
