using System.Data.SqlClient;

namespace ZalriLio.LogRescue.Engine
{
	/// <summary>
	/// The server, database and sign-in a recovery project, backup file or engine connects with.
	/// </summary>
	public class ConnectionProperties
	{
		private string m_ServerName;
		private string m_DatabaseName;
		private bool m_IntegratedSecurity;
		private string m_UserName;
		private string m_Password;

		public ConnectionProperties()
		{
		}

		public ConnectionProperties(string serverName, string databaseName)
		{
			m_ServerName = serverName;
			m_DatabaseName = databaseName;
		}

		public string ServerName
		{
			get { return m_ServerName; }
			set { m_ServerName = value; }
		}

		public string DatabaseName
		{
			get { return m_DatabaseName; }
			set { m_DatabaseName = value; }
		}

		public bool IntegratedSecurity
		{
			get { return m_IntegratedSecurity; }
			set { m_IntegratedSecurity = value; }
		}

		public string UserName
		{
			get { return m_UserName; }
			set { m_UserName = value; }
		}

		public string Password
		{
			get { return m_Password; }
			set { m_Password = value; }
		}

		/// <summary>
		/// A new, unopened connection to the server and database, signing in as these properties say.
		/// </summary>
		public SqlConnection NewConnection()
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = m_ServerName ?? "";
			builder.InitialCatalog = m_DatabaseName ?? "";
			builder.IntegratedSecurity = m_IntegratedSecurity;
			if (!m_IntegratedSecurity)
			{
				builder.UserID = m_UserName ?? "";
				builder.Password = m_Password ?? "";
			}
			return new SqlConnection(builder.ConnectionString);
		}
	}
}
