using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using SmartAssembly.Attributes;

namespace ZalriLio.SQLBackup.Engine
{
	[DoNotCapture]
	public class ConnectionInformation : IPersistable
	{
		private string m_alias;

		private string m_applicationName = "SQL Backup";

		private bool m_AuthenticationConfirmedThisSession;

		private bool m_changedEventDisabled;

		/// <summary>
		/// Cache for GetConnectionString; empty means it must be rebuilt, and
		/// OnConnectionInformationChanged empties it after each change.
		/// </summary>
		private string m_connectionString = string.Empty;

		/// <summary>
		/// Seconds. The field starts at 15, but all four public constructors pass 4, and LoadXml
		/// falls back to 30 when the stored value does not parse.
		/// </summary>
		private int m_connectionTimeout = 15;

		private bool m_encryptCommunications;

		private int m_executionTimeout;

		private DateTime m_importMsdbFromDate = DateTime.MinValue;

		private bool m_installServerComponent;

		private string m_initialCatalog = "master";

		private string m_login;

		private int m_longExecutionTimeout;

		private int m_networkPacketSize = 4096;

		private NetworkProtocol m_networkProtocol;

		private string m_password;

		private bool m_rememberPassword;

		private string m_serverName;

		private bool m_useIntegratedSecurity;

		public event EventHandler ConnectionInformationChanged;

		/// <summary>
		/// The public constructors all chain to the private one. The forms without a login use
		/// integrated security with empty login and password, the login forms use SQL
		/// authentication, and all of them use a 4 second connect timeout.
		/// </summary>
		public ConnectionInformation(string serverName)
			: this(serverName, useIntegratedSecurity: true, string.Empty, string.Empty, NetworkProtocol.TcpIp, 4)
		{
		}

		public ConnectionInformation(string serverName, NetworkProtocol networkProtocol)
			: this(serverName, useIntegratedSecurity: true, string.Empty, string.Empty, networkProtocol, 4)
		{
		}

		public ConnectionInformation(string serverName, string login, string password)
			: this(serverName, useIntegratedSecurity: false, login, password, NetworkProtocol.TcpIp, 4)
		{
		}

		public ConnectionInformation(string serverName, string login, string password, NetworkProtocol networkProtocol)
			: this(serverName, useIntegratedSecurity: false, login, password, networkProtocol, 4)
		{
		}

		/// <summary>
		/// Fields are assigned directly, so no setter runs for them. RecalcAuthenticationConfirmed
		/// then sets AuthenticationConfirmedThisSession through its property, which only clears the
		/// cache here because no handler can be attached yet. RememberPassword is still false, so
		/// the flag equals useIntegratedSecurity.
		/// </summary>
		private ConnectionInformation(string serverName, bool useIntegratedSecurity, string login, string password, NetworkProtocol networkProtocol, int connectionTimeout)
		{
			m_applicationName = "SQL Backup";
			m_initialCatalog = "master";
			m_connectionTimeout = connectionTimeout;
			m_login = login;
			m_networkProtocol = networkProtocol;
			m_password = password;
			m_useIntegratedSecurity = useIntegratedSecurity;
			m_serverName = serverName;
			RecalcAuthenticationConfirmed();
		}

		public string ServerName
		{
			get
			{
				return m_serverName;
			}
			set
			{
				m_serverName = value;
				OnConnectionInformationChanged();
			}
		}

		public string ApplicationName
		{
			get
			{
				return m_applicationName;
			}
			set
			{
				m_applicationName = value;
				OnConnectionInformationChanged();
			}
		}

		public int ConnectTimeout
		{
			get
			{
				return m_connectionTimeout;
			}
			set
			{
				m_connectionTimeout = value;
				OnConnectionInformationChanged();
			}
		}

		public string Login
		{
			get
			{
				return m_login;
			}
			set
			{
				m_login = value;
				OnConnectionInformationChanged();
			}
		}

		public NetworkProtocol NetworkProtocol
		{
			get
			{
				return m_networkProtocol;
			}
			set
			{
				m_networkProtocol = value;
				OnConnectionInformationChanged();
			}
		}

		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				m_password = value;
				OnConnectionInformationChanged();
			}
		}

		/// <summary>
		/// RecalcAuthenticationConfirmed writes this whenever UseIntegratedSecurity or
		/// RememberPassword is set, so a value assigned here lasts only until the next of those
		/// setters runs.
		/// </summary>
		public bool AuthenticationConfirmedThisSession
		{
			get
			{
				return m_AuthenticationConfirmedThisSession;
			}
			set
			{
				m_AuthenticationConfirmedThisSession = value;
				OnConnectionInformationChanged();
			}
		}

		public bool UseIntegratedSecurity
		{
			get
			{
				return m_useIntegratedSecurity;
			}
			set
			{
				m_useIntegratedSecurity = value;
				// Recalculating first lets handlers see the matching
				// AuthenticationConfirmedThisSession. That step already raises the event once
				// through its own setter, so one change here notifies handlers twice.
				RecalcAuthenticationConfirmed();
				OnConnectionInformationChanged();
			}
		}

		public bool EncryptCommunications
		{
			get
			{
				return m_encryptCommunications;
			}
			set
			{
				m_encryptCommunications = value;
				OnConnectionInformationChanged();
			}
		}

		public string InitialCatalog
		{
			get
			{
				return m_initialCatalog;
			}
			set
			{
				m_initialCatalog = value;
				OnConnectionInformationChanged();
			}
		}

		public string Alias
		{
			get
			{
				return m_alias;
			}
			set
			{
				m_alias = value;
				OnConnectionInformationChanged();
			}
		}

		public int NetworkPacketSize
		{
			get
			{
				return m_networkPacketSize;
			}
			set
			{
				m_networkPacketSize = value;
				OnConnectionInformationChanged();
			}
		}

		public int ExecutionTimeout
		{
			get
			{
				return m_executionTimeout;
			}
			set
			{
				m_executionTimeout = value;
				OnConnectionInformationChanged();
			}
		}

		public int LongExecutionTimeout
		{
			get
			{
				return m_longExecutionTimeout;
			}
			set
			{
				m_longExecutionTimeout = value;
				OnConnectionInformationChanged();
			}
		}

		public bool IsFakeServer
		{
			get
			{
				return RealServerName != ServerName;
			}
		}

		public string RealServerName
		{
			get
			{
				ExtractRealServerAndDatabaseName(m_serverName, out var realServerName, out var _);
				return realServerName;
			}
		}

		public string RealDatabaseName
		{
			get
			{
				ExtractRealServerAndDatabaseName(m_serverName, out var _, out var realDatabaseName);
				return realDatabaseName;
			}
		}

		public bool RememberPassword
		{
			get
			{
				return m_rememberPassword;
			}
			set
			{
				m_rememberPassword = value;
				// There is no direct OnConnectionInformationChanged call here.
				// RecalcAuthenticationConfirmed sets AuthenticationConfirmedThisSession through
				// its property, and that setter clears the cache and raises the event.
				RecalcAuthenticationConfirmed();
			}
		}

		public bool ConnectionInformationChangedEnabled
		{
			get
			{
				return !m_changedEventDisabled;
			}
			set
			{
				// This acts only on a real change. Re-enabling raises the event at once, so
				// listeners get one notice covering edits made while disabled. Disabling only
				// clears the cache, because m_changedEventDisabled is already true when
				// OnConnectionInformationChanged checks it.
				if (m_changedEventDisabled != !value)
				{
					m_changedEventDisabled = !value;
					OnConnectionInformationChanged();
				}
			}
		}

		public DateTime ImportMsdbFromDate
		{
			get
			{
				return m_importMsdbFromDate;
			}
			set
			{
				// The event is raised only when the date actually changes; assigning the same
				// value does nothing.
				if (m_importMsdbFromDate != value)
				{
					m_importMsdbFromDate = value;
					OnConnectionInformationChanged();
				}
			}
		}

		public bool InstallServerComponent
		{
			get
			{
				return m_installServerComponent;
			}
			set
			{
				if (m_installServerComponent != value)
				{
					m_installServerComponent = value;
					OnConnectionInformationChanged();
				}
			}
		}

		[ZalriLio.Shared.SQL.SmartAssemblyAttributes.DoNotCaptureVariables]
		public string GetConnectionString()
		{
			// The string is rebuilt only when the cache is empty; any setter that reaches
			// OnConnectionInformationChanged forces the next call here to rebuild it.
			if (string.IsNullOrEmpty(m_connectionString))
			{
				SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();
				sqlConnectionStringBuilder.ApplicationName = ApplicationName;
				sqlConnectionStringBuilder.ConnectTimeout = ConnectTimeout;
				sqlConnectionStringBuilder.DataSource = RealServerName;
				sqlConnectionStringBuilder.Encrypt = EncryptCommunications;
				sqlConnectionStringBuilder.InitialCatalog = InitialCatalog;
				sqlConnectionStringBuilder.IntegratedSecurity = UseIntegratedSecurity;
				// Login and password go into the string only under SQL authentication; with
				// integrated security they are left out even if set.
				if (!UseIntegratedSecurity)
				{
					sqlConnectionStringBuilder.UserID = Login;
					sqlConnectionStringBuilder.Password = Password;
				}
				sqlConnectionStringBuilder.Pooling = true;
				sqlConnectionStringBuilder.PacketSize = NetworkPacketSize;
				m_connectionString = sqlConnectionStringBuilder.ToString();
			}
			return m_connectionString;
		}

		private static void ExtractRealServerAndDatabaseName(string serverName, out string realServerName, out string realDatabaseName)
		{
			Regex regex = new Regex("sqbfake:\\/\\/(?<server>[^\\/]+)[\\/](?<database>[^\\/]+)[\\/]*[.]*");
			Match match = regex.Match(serverName);
			if (match != null && match.Success)
			{
				realServerName = match.Groups["server"].Value;
				realDatabaseName = match.Groups["database"].Value;
			}
			else
			{
				realServerName = serverName;
				realDatabaseName = null;
			}
		}

		private void RecalcAuthenticationConfirmed()
		{
			// The condition reduces to integrated security or a remembered password. Example: SQL
			// authentication with RememberPassword false gives false; switching to integrated
			// security gives true whatever RememberPassword is.
			if (m_useIntegratedSecurity || (!m_useIntegratedSecurity && m_rememberPassword))
			{
				AuthenticationConfirmedThisSession = true;
			}
			else
			{
				AuthenticationConfirmedThisSession = false;
			}
		}

		private void OnConnectionInformationChanged()
		{
			// The cache is cleared even while events are disabled, so GetConnectionString never
			// returns a string built before an edit.
			m_connectionString = string.Empty;
			if (this.ConnectionInformationChanged != null && !m_changedEventDisabled)
			{
				this.ConnectionInformationChanged(this, EventArgs.Empty);
			}
		}

		public void SaveXml(XmlPersistTarget target)
		{
			target["ApplicationName"] = m_applicationName;
			target["ConnectionTimeout"] = m_connectionTimeout.ToString();
			target["Login"] = m_login;
			target["NetworkProtocol"] = ((int)m_networkProtocol).ToString();
			// The password is written, encrypted, only when it is remembered. An encryption
			// failure writes an empty string instead. Crypto.Encrypt returns null or empty input
			// unchanged.
			if (RememberPassword)
			{
				try
				{
					target["Password"] = Crypto.Encrypt(m_password);
				}
				catch (CryptoException)
				{
					target["Password"] = string.Empty;
				}
			}
			else
			{
				target["Password"] = string.Empty;
			}
			target["RememberPassword"] = (RememberPassword ? "true" : "false");
			target["UseIntegratedSecurity"] = (m_useIntegratedSecurity ? "true" : "false");
			target["ServerName"] = m_serverName;
			target["EncryptCommunications"] = (m_encryptCommunications ? "true" : "false");
			target["InitialCatalog"] = m_initialCatalog;
			target["Alias"] = m_alias;
			target["ExecutionTimeout"] = m_executionTimeout.ToString();
			target["NetworkPacketSize"] = m_networkPacketSize.ToString();
			// ToBinary keeps the DateTime's Kind along with its ticks; LoadXml reverses it with
			// DateTime.FromBinary.
			target["ImportMsdbFromDate"] = m_importMsdbFromDate.ToBinary().ToString();
			target["InstallServerComponent"] = (m_installServerComponent ? "true" : "false");
		}

		public void LoadXml(XmlPersistSource source)
		{
			// Fields are loaded directly, so no events fire for them. Numbers that fail to parse
			// fall back to 0 for the execution timeout, 4096 for the packet size, 30 seconds for
			// the connect timeout, and TCP/IP for the protocol.
			m_applicationName = source["ApplicationName"];
			try
			{
				m_executionTimeout = int.Parse(source["ExecutionTimeout"]);
			}
			catch (Exception)
			{
				m_executionTimeout = 0;
			}
			try
			{
				m_networkPacketSize = int.Parse(source["NetworkPacketSize"]);
			}
			catch (Exception)
			{
				m_networkPacketSize = 4096;
			}
			try
			{
				m_connectionTimeout = int.Parse(source["ConnectionTimeout"]);
			}
			catch (Exception)
			{
				m_connectionTimeout = 30;
			}
			m_login = source["Login"];
			try
			{
				m_networkProtocol = (NetworkProtocol)int.Parse(source["NetworkProtocol"]);
			}
			catch (Exception)
			{
				m_networkProtocol = NetworkProtocol.TcpIp;
			}
			try
			{
				// Crypto.Decrypt returns empty input unchanged, so a password saved while not
				// remembered loads as empty. Text that cannot be decrypted also loads as empty.
				m_password = Crypto.Decrypt(source["Password"]);
			}
			catch (CryptoException)
			{
				m_password = string.Empty;
			}
			m_useIntegratedSecurity = source["UseIntegratedSecurity"] == "true";
			m_serverName = source["ServerName"];
			m_encryptCommunications = source["EncryptCommunications"] == "true";
			m_initialCatalog = source["InitialCatalog"];
			try
			{
				// This goes through the property, so it recalculates
				// AuthenticationConfirmedThisSession, clears the cached connection string and may
				// raise the event. Every field that GetConnectionString reads is already loaded by
				// this point.
				RememberPassword = source["RememberPassword"] == "true";
			}
			catch (Exception)
			{
				RememberPassword = false;
			}
			try
			{
				m_alias = source["Alias"];
			}
			catch (Exception)
			{
				m_alias = string.Empty;
			}
			try
			{
				m_importMsdbFromDate = DateTime.FromBinary(long.Parse(source["ImportMsdbFromDate"]));
			}
			catch (Exception)
			{
				m_importMsdbFromDate = DateTime.MinValue;
			}
			try
			{
				m_installServerComponent = source["InstallServerComponent"] == "true";
			}
			catch (Exception)
			{
				m_installServerComponent = false;
			}
		}
	}
}
