using System;
using System.Collections;
using System.Data.SqlClient;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// The log analysis engine of one database: the connection it reads from and the table and
	/// user names that log entries refer to by ID.
	/// </summary>
	public partial class LogEngine
	{
		private readonly ConnectionProperties m_ConnectionProperties;

		/// <summary>
		/// Table names by table ID (int).
		/// </summary>
		private readonly Hashtable m_TableNames = new Hashtable();

		/// <summary>
		/// User names by user ID (short).
		/// </summary>
		private readonly Hashtable m_UserNames = new Hashtable();

		public LogEngine(ConnectionProperties connectionProperties)
		{
			if (connectionProperties == null)
			{
				throw new ArgumentNullException("connectionProperties");
			}
			m_ConnectionProperties = connectionProperties;
		}

		public ConnectionProperties ConnectionProperties
		{
			get { return m_ConnectionProperties; }
		}

		public IDictionary TableNameDictionary
		{
			get { return m_TableNames; }
		}

		public IDictionary UserNameDictionary
		{
			get { return m_UserNames; }
		}

		/// <summary>
		/// Reads the names of the database's user tables and users from the live database.
		/// </summary>
		public void InitRetrieveLiveDatabaseSysTables()
		{
			using (SqlConnection connection = m_ConnectionProperties.NewConnection())
			{
				connection.Open();
				using (SqlCommand command = new SqlCommand("SELECT id, name FROM sysobjects WHERE type = 'U'", connection))
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						m_TableNames[reader.GetInt32(0)] = reader.GetString(1);
					}
				}
				using (SqlCommand command = new SqlCommand("SELECT uid, name FROM sysusers", connection))
				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						m_UserNames[reader.GetInt16(0)] = reader.GetString(1);
					}
				}
			}
		}

		/// <summary>
		/// The table's name, or its ID as text when the table is not known.
		/// </summary>
		public string TableIDToName(int tableID)
		{
			string name = m_TableNames[tableID] as string;
			return name ?? tableID.ToString();
		}

		/// <summary>
		/// The user's name, or the ID as text when the user is not known.
		/// </summary>
		public string UserIDToName(short userID)
		{
			string name = m_UserNames[userID] as string;
			return name ?? userID.ToString();
		}

		/// <summary>
		/// The ID of the named table, or -1 when there is none.
		/// </summary>
		public int TableNameToID(string tableName)
		{
			foreach (DictionaryEntry entry in m_TableNames)
			{
				if ((string)entry.Value == tableName)
				{
					return (int)entry.Key;
				}
			}
			return -1;
		}

		/// <summary>
		/// The ID of the named user, or -1 when there is none.
		/// </summary>
		public short UserNameToID(string userName)
		{
			foreach (DictionaryEntry entry in m_UserNames)
			{
				if ((string)entry.Value == userName)
				{
					return (short)entry.Key;
				}
			}
			return -1;
		}

		// The same file log as DebugLog, under the names the record readers and type helpers use.

		internal static void Log(string text)
		{
			DebugLog(text);
		}

		internal static void Debug(string text)
		{
			DebugLog(text);
		}

		internal static void LogDebug(string text)
		{
			DebugLog(text);
		}

		internal static void WriteDebug(string text)
		{
			DebugLog(text);
		}

		internal static void OutputToImmediate(string text)
		{
			DebugLog(text);
		}
	}
}
