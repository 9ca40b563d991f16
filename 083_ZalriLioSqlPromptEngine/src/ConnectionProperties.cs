namespace ZalriLio.SqlPrompt.Engine
{
	using System;
	using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Globalization;
	using System.Reflection;
	using System.Text;
	using System.Xml;

	using log4net;

    using ZalriLio.Util;

    /// <summary>
    /// Represents properties that can be used to connect to a SQL Server instance and database.
    /// A connection can be created from these properties through the CreateConnection method.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ConnectionProperties : IXmlSpitter
    {
        private string m_server;
        private string m_database;
        private string m_attachDbFilename;
        private bool m_userInstance = false;
        private string m_username;
        private string m_password;
        private TriState m_caseSensitive = TriState.Unknown;
        private bool m_persistPassword;
        private bool m_useIntegratedSecurity = true;
        private SqlServerVersion m_serverVersion;
        private CultureInfo m_culture = CultureInfo.CurrentUICulture;
        private bool m_databaseFixed = false;
        [NonSerialized]
        private bool m_hasCalculatedHashCode;
        [NonSerialized]
        private int m_hashCode;

        /// <summary>
        /// Constructs new instance of ConnectionProperties.
        /// </summary>
        public ConnectionProperties()
        {
        }

        /// <summary>
        /// Constructs new instance of ConnectionProperties using the supplied server and database.
        /// </summary>
        /// <param name="server">SQL Server instance name.</param>
        /// <param name="database">SQL Server database name.</param>
        public ConnectionProperties(string server, string database)
            : this(server, database, null, null)
        {
        }

        /// <summary>
        /// Constructs new instance of ConnectionProperties using the supplied server, database, username and password.
        /// </summary>
        /// <param name="server">SQL Server instance name.</param>
        /// <param name="database">SQL Server database name.</param>
        /// <param name="username">SQL Server authentication username. Can be null.</param>
        /// <param name="password">SQL Server authentication password. Can be null.</param>
        public ConnectionProperties(string server, string database, string username, string password)
            : this(server, database, username, password, (null == username))
        {
        }

        /// <summary>
        /// Constructs new instance of ConnectionProperties using the supplied parameters.
        /// </summary>
        /// <param name="server">SQL Server instance name.</param>
        /// <param name="database">SQL Server database name.</param>
        /// <param name="username">SQL Server authentication username. Can be null.</param>
        /// <param name="password">SQL Server authentication password. Can be null.</param>
        /// <param name="useIntegratedSecurity">True if Integrated Security should be used when connecting to the server.</param>
        public ConnectionProperties(string server, string database, string username, string password, bool useIntegratedSecurity)
        {
            this.m_server = server;
            this.m_database = database;
            this.m_username = username;
            this.m_password = password;
            this.m_useIntegratedSecurity = useIntegratedSecurity;
        }

        /// <summary>
        /// Creates a new set of connection properties using the specified connection string.
        /// </summary>
        /// <param name="connectionString">Connection string from which to parse the properties.</param>
        /// <exception cref="System.ArgumentException">The provided connection string is invalid.</exception>
        public ConnectionProperties(string connectionString)
        {
            if (null == connectionString)
            {
                throw new ArgumentNullException("connectionString", "Cannot supply a null connection string.");
            }

            // SqlConnectionStringBuilder throws ArgumentException for a malformed string or an
            // unknown keyword.
            SqlConnectionStringBuilder csBuilder = new SqlConnectionStringBuilder(connectionString);
            m_server = csBuilder.DataSource;
            m_database = csBuilder.InitialCatalog;
            m_attachDbFilename = string.IsNullOrEmpty(csBuilder.AttachDBFilename) ? null : csBuilder.AttachDBFilename;
            m_userInstance = csBuilder.UserInstance;
            m_useIntegratedSecurity = csBuilder.IntegratedSecurity;
            // Credentials in an integrated-security string are dropped, since Equals and the hash
            // code ignore them in that mode.
            m_username = m_useIntegratedSecurity ? null : csBuilder.UserID;
            m_password = m_useIntegratedSecurity ? null : csBuilder.Password;
        }

        /// <summary>
        /// Deserialises a ConnectionProperties from XML.
        /// </summary>
        /// <param name="reader">An XmlReader pointing to a serialised instance.</param>
        /// <exception cref="System.ArgumentException">
        /// The supplied XmlReader is pointing to invalid XML.
        /// </exception>
        public ConnectionProperties(XmlReader reader)
        {
            if (null == reader)
            {
                throw new ArgumentNullException("reader");
            }

            // This consumes the opening ConnectionProperties tag. The loop then runs until the
            // matching end tag, so the reader is left just past it.
            reader.ReadStartElement("ConnectionProperties");
            bool endElementFound = false;
            while (!endElementFound)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // A value that fails to parse is dropped, and that field keeps its
                        // default. Enum.Parse and the CultureInfo constructor throw
                        // ArgumentException; bool.Parse and int.Parse throw FormatException.
                        // Reading then continues with the next node.
                        try
                        {
                            // Each known element is consumed by ReadElementString. Elements may
                            // come in any order, and a missing one leaves its field at the
                            // default.
                            switch (reader.LocalName)
                            {
                                case "Server":
                                    m_server = reader.ReadElementString("Server");
                                    break;
                                case "Database":
                                    m_database = reader.ReadElementString("Database");
                                    break;
                                case "AttachDbFilename":
                                    m_attachDbFilename = reader.ReadElementString("AttachDbFilename");
                                    break;
                                case "UserInstance":
                                    m_userInstance = bool.Parse(reader.ReadElementString("UserInstance"));
                                    break;
                                case "Username":
                                    m_username = reader.ReadElementString("Username");
                                    break;
                                case "PersistPassword":
                                    string persistPassword = reader.ReadElementString("PersistPassword");
                                    // Only "Yes", in any case, sets the flag. Any other value
                                    // leaves it false.
                                    if (null != persistPassword
                                        && 0 == string.Compare(persistPassword, "Yes", true, CultureInfo.GetCultureInfo("en-US")))
                                    {
                                        m_persistPassword = true;
                                    }
                                    break;
                                case "Password":
                                    // An empty Password element, which ToXml writes for a null
                                    // password, is consumed without assigning. The password
                                    // therefore reads back as null, not as an empty string.
                                    if (reader.IsEmptyElement)
                                    {
                                        reader.ReadElementString("Password");
                                    }
                                    else
                                    {
                                        m_password = reader.ReadElementString("Password");
                                    }
                                    break;
                                case "UseIntegratedSecurity":
                                    string useIntegratedSecurity = reader.ReadElementString("UseIntegratedSecurity");
                                    m_useIntegratedSecurity = null != useIntegratedSecurity
                                        && 0 == string.Compare(useIntegratedSecurity, "Yes", true, CultureInfo.GetCultureInfo("en-US"));
                                    break;
                                case "SqlServerVersion":
                                    m_serverVersion = (SqlServerVersion)Enum.Parse(typeof(SqlServerVersion), reader.ReadElementString("SqlServerVersion"));
                                    break;
                                case "CultureLCID":
                                    // This is parsed as an LCID; ToXml writes it with the
                                    // invariant culture.
                                    m_culture = new CultureInfo(int.Parse(reader.ReadElementString("CultureLCID"), CultureInfo.GetCultureInfo("en-US")));
                                    break;
                                case "CaseSensitive":
                                    m_caseSensitive = TriState.Parse(reader.ReadElementString("CaseSensitive"));
                                    break;
                                // The cached hash code and its flag are read past and not
                                // restored, so the loaded instance computes its own hash.
                                case "HashCode":
                                    reader.ReadElementString("HashCode");
                                    break;
                                case "HasCalculatedHashCode":
                                    reader.ReadElementString("HasCalculatedHashCode");
                                    break;
                                default:
                                    // Unknown elements are skipped one node at a time, and their
                                    // child nodes are then visited by the loop.
                                    reader.Read();
                                    break;
                            }
                        }
                        catch (ArgumentException)
                        {
                            // Something internal went wrong, but the ConnectionProperties properties are allowed to be
                            // null anyway so just ignore it.
                        }
                        catch (System.Security.Cryptography.CryptographicException)
                        {
                        }
                        catch (FormatException)
                        {
                            // Corrupted integer, go back to the default values.
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Any other end tag, from a nested or unknown element, is just skipped.
                        switch (reader.LocalName)
                        {
                            case "ConnectionProperties":
                                endElementFound = true;
                                break;
                        }
                        reader.Read();
                        break;
                    default:
                        reader.Read();
                        break;
                }
            }
        }

        /// <summary>
        /// Copy Constructor - constructs a duplicate of the supplied ConnectionProperties BUT does NOT copy 
        /// any of the cached values such as CaseSensitivity etc.
        /// </summary>
        /// <param name="source">The instance to clone.</param>
        public ConnectionProperties(ConnectionProperties source)
        {
            // Only the connection settings are copied. Version, culture, case flag,
            // PersistPassword and the cached hash start at their defaults, so the copy can be
            // changed and queries the server again.
            m_server = source.m_server;
            m_database = source.m_database;
            m_attachDbFilename = source.m_attachDbFilename;
            m_userInstance = source.m_userInstance;
            m_username = source.m_username;
            m_password = source.m_password;
            m_useIntegratedSecurity = source.m_useIntegratedSecurity;
        }

        private static readonly log4net.ILog log = Metadata.Logging.LogService.GetLogger("ZalriLio.SqlPrompt.Engine.ConnectionProperties");
        private static readonly System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(ConnectionProperties));

        #region Initialisation Helpers
		/// <summary>
		/// Once the hash code has been computed, setters that call this throw
		/// InvalidOperationException, so the value already handed out by GetHashCode stays valid.
		/// UpdateDatabaseProperty fills in the database only while the flag is clear.
		/// </summary>
		private void EnsureMutable()
		{
			if (m_hasCalculatedHashCode)
			{
				throw new InvalidOperationException(rm.GetString("ERR_IMMUTABLE"));
			}
		}
        private void EnsureCanChangeDatabase()
        {
            if (m_databaseFixed)
            {
                throw new InvalidOperationException(rm.GetString("ERR_DATABASEFIXED"));
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// No further changes to the database are permitted.
        /// </summary>
        public bool IsDatabaseFixed
        {
            get { return m_databaseFixed; }
        }
        /// <summary>
        /// Gets or sets the name of the SQL Server instance to connect to.
        /// </summary>
		public string Server
		{
            get { return m_server; }
            set
            {
                EnsureMutable();
                EnsureCanChangeDatabase();
                m_server = value;
            }
		}

        /// <summary>
        /// Gets or sets the name of the database to use.
        /// </summary>
		public string Database
		{
            get
            {
                // When a non-empty attach file name is set, it is returned in place of the
                // database name, matching how CreateConnectionString picks Initial Catalog.
                if (null != m_attachDbFilename
                    && 0 != m_attachDbFilename.Length)
                {
                    return m_attachDbFilename;
                }
                return m_database;
            }
            set
            {
                EnsureMutable();
                EnsureCanChangeDatabase();
				m_database = value;
            }
		}

        /// <summary>
        /// Gets or sets the full path to the primary database file. May be null.
        /// </summary>
        /// <remarks>
        /// This may not have a value even if <see cref="UserInstance"/> is true. You should
        /// query the server to determine the attached file name.
        /// </remarks>
        public string AttachDbFilename
        {
            get { return m_attachDbFilename; }
            set { EnsureMutable(); m_attachDbFilename = value; }
        }

        /// <summary>
        /// Indicates whether this instance has an attached database.
        /// </summary>
        /// <remarks>
        /// This only indicates whether there is a value set for the AttachDBFilename
        /// in this object. To determine if the server is actually attaching anything
        /// then go and query it.
        /// </remarks>
        public bool HasAttachDbFilename
        {
            get { return null != m_attachDbFilename && 0 != m_attachDbFilename.Length; }
        }

        /// <summary>
        /// Indicates whether the connection will be made to a user instance. Default value is false.
        /// </summary>
        public bool UserInstance
        {
            get { return m_userInstance; }
            set { EnsureMutable(); m_userInstance = value; }
        }

        /// <summary>
        /// Gets or sets the username for the connection. Only required if SQL Server Authentication is being used for the connection.
        /// This property will match the SQL Server User ID property in the connection string (this is different to the name returned by SUSER_NAME).
        /// </summary>
        public string Username
        {
            get { return m_username; }
            set
            {
                EnsureMutable();
                m_username = value;
            }
        }

        /// <summary>
        /// Gets or sets the password for the connection. Only required if SQL Server Authentication is being used for the connection.
        /// </summary>
        public string Password
        {
            get { return m_password; }
            set
            {
                EnsureMutable();
                m_password = value;
            }
		}

        /// <summary>
        /// If <see langword="true"/>, then it is permissible to persist this <see cref="ConnectionProperties"/>
        /// to storage.
        /// </summary>
        /// <remarks>
        /// 	<para>
        /// If this is <see langword="false"/>, the <see cref="ConnectionProperties"/> should <b>not</b>
        /// be persisted to storage, otherwise data loss could occur. Normally, when creating an instance,
        /// this will be false.
        /// </para>
        /// 	<para>
        /// If this is <see langword="true"/>, the <see cref="ConnectionProperties"/> can be persisted to storage.
        /// </para>
        /// </remarks>
        public bool PersistPassword
        {
            get { return m_persistPassword; }
            set { m_persistPassword = value; }
        }

        /// <summary>
        /// Gets or sets whether integrated security is to be used when connecting to the database. If this is true
        /// then do not supply the username and password as they will be ignored or cause the connection to not be 
        /// made.
        /// </summary>
		public bool UseIntegratedSecurity
		{
            get { return m_useIntegratedSecurity; }
            set
            {
                EnsureMutable();
				m_useIntegratedSecurity = value;
			}
		}

        /// <summary>
        /// Gets or sets whether SQL Server authentication is used when connecting to the database. If this is true
        /// then the username and password should be supplied.
        /// </summary>
        public bool UseSqlServerAuthentication
        {
            get { return !m_useIntegratedSecurity; }
            set
            {
                EnsureMutable();
                m_useIntegratedSecurity = !value;
            }
        }

        /// <summary>
        /// The version of the server (determines version-specific syntax and behaviour among other things).
        /// </summary>
        public SqlServerVersion ServerVersion
        {
            get
            {
                // Every exception is swallowed here, including an unsupported version or a failed
                // connection, so callers see Unknown instead of an error. Each read of this
                // property while the version is Unknown opens a new connection.
                try
                {
                    RetrieveServerDetails();
                }
                catch (Exception)
                {
                    // throw away - we're throwing away the exception there purposefully    
                }
                return m_serverVersion;
            }
        }

        /// <summary>
        /// The culture detected for the target SQL Server instance. Most commonly used to check the sorting culture used.
        /// </summary>
        public CultureInfo Culture
        {
            get { return m_culture; }
        }

        /// <summary>
        /// Indicates whether the target server is configured for case-sensitive operations or not.
        /// </summary>
        public TriState IsCaseSensitiveInstance
        {
            get { return m_caseSensitive; }
        }
        #endregion

        #region Private Methods
        private void ExtractVersionNumber(SqlConnection connection)
        {
            string serverVersion = connection.ServerVersion;
            // Versions are matched by substring in this order, and the first match wins. Any other
            // version throws ConnectionPropertiesException, which the ServerVersion getter
            // swallows.
            if (serverVersion.IndexOf("7.00") >= 0)
            {
                m_serverVersion = SqlServerVersion.Sql70;
            }
            else if (serverVersion.IndexOf("8.00") >= 0)
            {
                m_serverVersion = SqlServerVersion.Sql2000;
            }
            else if (serverVersion.IndexOf("9.00") >= 0)
            {
                m_serverVersion = SqlServerVersion.Sql2005;
            }
            else if (serverVersion.IndexOf("10.") >= 0)
            {
                m_serverVersion = SqlServerVersion.Katmai;
            }
            else
            {
                throw new ConnectionPropertiesException(string.Format(CultureInfo.CurrentUICulture, rm.GetString("ERR_UNSUPPORTEDSERVERVERSION"), serverVersion), this);
            }
        }

        private void SetCaseSensitiveFlag(string attributeValue)
        {
            string[] attributes ;
            
            // The input is space-separated key=value tokens. Only the first token starting with
            // "collation=" counts; if none does, the flag is left unchanged.
            attributes = attributeValue.Split(' ');

            foreach (string attribute in attributes)
            {
                if (attribute.StartsWith("collation="))
                {
                    // 10 is the length of "collation=". Example: "collation=Latin1_General_CI_AS"
                    // yields "Latin1_General_CI_AS", which contains "_CI_" and so gives
                    // TriState.False.
                    string collation = attribute.Substring(10);
                    m_caseSensitive = (collation != null && collation.IndexOf("_CI_") >= 0) ? TriState.False : TriState.True;
                    return;
                }
            }
        }

        private void FetchSortOrderFromServer(SqlConnection connection)
        {
            // The culture is reset to the client's UI culture here, not taken from the server.
            m_culture = CultureInfo.CurrentUICulture;
            using (SqlCommand command = connection.CreateCommand())
            {
                command.CommandText = "exec sp_server_info @attribute_id = 18";
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // The attribute is read from the first row of the result. The flag is set only if a
                    // column named attribute_value is found there.
                    if (reader.Read())
                    {
                        int column = -1;
                        for (int i = reader.FieldCount, j = 0; column < 0 && j < i; j++)
                        {
                            if (reader.GetName(j) == "attribute_value")
                            {
                                column = j;
                            }
                        }
                        if (-1 != column)
                        {
                            SetCaseSensitiveFlag(reader.GetString(column));
                        }
                    }
                }
            }
        }

        /// <remarks>
        /// This can be a bit slow compared with the collation, if we don't need to perform sorting/equality testing
        /// on languages that don't use ANSI coding.
        /// </remarks>
        private void FetchCaseSensitivityFromServerProperty(SqlConnection connection)
        {
            using (SqlCommand cmd = new SqlCommand("SELECT CONVERT(bit, CHARINDEX('_CI_', CAST(SERVERPROPERTY('Collation') AS nvarchar(100))))", connection))
            {
                // CommandTimeout is in seconds, so 6000 allows up to 100 minutes.
                cmd.CommandTimeout = 6000;
                SqlDataReader reader = null;
                try
                {
                    reader = cmd.ExecuteReader();
                    reader.Read();
                    object isCaseSensitiveInstance = reader[0];
                    // CHARINDEX gives the 1-based position of '_CI_', or 0 when it is absent, and
                    // converting to bit turns any nonzero position into 1. So true means a
                    // case-insensitive collation (TriState.False), and any collation without
                    // '_CI_' gives TriState.True.
                    m_caseSensitive = ((bool)isCaseSensitiveInstance) ? TriState.False : TriState.True;
                }
                finally
                {
                    if (null != reader)
                    {
                        reader.Close();
                    }
                }
            }
        }

        private string CreateConnectionString(bool maskPassword)
        {
            SqlConnectionStringBuilder ss = new SqlConnectionStringBuilder();
            // Persist Security Info follows PersistPassword, so the password stays in an open
            // connection's ConnectionString only when persisting is allowed.
            ss.PersistSecurityInfo = PersistPassword;
            ss.IntegratedSecurity = m_useIntegratedSecurity;
            if (!m_useIntegratedSecurity)
            {
                // note that if the username is not supplied the SQL Server will automatically add it
                ss.UserID = m_username;

                // With maskPassword the password is left out. ToString relies on this, so the
                // display string never carries it.
                if (!maskPassword)
                {
                    ss.Password = m_password;
                }
            }

            // A non-empty attach file name takes precedence over the database name as Initial
            // Catalog, mirroring the Database getter. When both are empty the catalog is left
            // unset and the server's default database applies.
            if (null != m_attachDbFilename
                && 0 < m_attachDbFilename.Length)
            {
                ss.InitialCatalog = m_attachDbFilename;
            }
            else if (null != m_database
                && 0 < m_database.Length)
            {
                ss.InitialCatalog = m_database;
            }

            ss.UserInstance = m_userInstance;
            ss.DataSource = m_server;
            // Pooling is off, so every connection opened from this string is a new physical
            // connection, and disposing it closes that connection.
            ss.Pooling = false;

            Version v;
            v = new AssemblyName(Assembly.GetAssembly(typeof(ConnectionProperties)).FullName).Version;
            // Falls back to "3.7" when the assembly name carries no version.
            ss.ApplicationName = string.Format("ZalriLio Software Ltd SQL Prompt {0}", (null == v) ? "3.7" : v.ToString());
            return ss.ConnectionString;
        }

        private void UpdateDatabaseProperty(SqlConnection connection)
        {
            // A database name is filled in only when none was given. An explicit name is never
            // replaced by the server's default. Nothing is filled in once the hash code has been
            // handed out, since the database takes part in it.
            if ((null != m_database
                && 0 != m_database.Length)
                || m_hasCalculatedHashCode)
            {
                return;
            }
            // connection.Database is tried first. The db_name() query runs only when it is null or
            // empty, and a null result leaves m_database unchanged.
            string database = connection.Database;
            if (null != database
                && 0 != database.Length)
            {
                m_database = database;
                // The database takes part in the hash code, which has not been computed yet
                // at this point, so changes stay allowed until the next GetHashCode.
                m_hasCalculatedHashCode = false;
            }
            else
            {
                using (SqlCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "select db_name() as DatabaseName";
                    string name = cmd.ExecuteScalar() as string;
                    if (null != name)
                    {
                        m_database = name;
                        m_hasCalculatedHashCode = false;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Connects to the SQL Server instance and extracts the server version and the sort order property.
        /// </summary>
        public void RetrieveServerDetails()
        {
            // This runs only while the version is Unknown, so a successful call happens once per
            // instance. A failure leaves it Unknown, and the next call connects again.
            if (SqlServerVersion.Unknown == m_serverVersion)
            {
                SqlConnection connection = null;
                try
                {
                    connection = CreateConnection();

                    connection.Open();
                    UpdateDatabaseProperty(connection);
                    ExtractVersionNumber(connection);
                    FetchSortOrderFromServer(connection);
                    // ExtractVersionNumber has already set m_serverVersion or thrown by this
                    // point, so the ServerVersion getter's own call to RetrieveServerDetails
                    // returns at once instead of recursing. Keep that step ahead of this check.
                    // For Sql70 the case flag comes only from the sp_server_info result.
                    if (ServerVersion != SqlServerVersion.Sql70)
                    {
                        FetchCaseSensitivityFromServerProperty(connection);
                    }
                }
                catch (SqlException)
                {
                    throw;
                }
                finally
				{
					if (null != connection)
					{
						connection.Dispose();
					}
				}
            }
        }

        /// <summary>
        /// A copy of conn with the provider's authentication tokens asked for (always when
        /// forceAskingForDetails) and the server details read; throws
        /// AuthenticationTokensUnavailableException without a provider, SqlException when the
        /// server can't be read.
        /// </summary>
        internal static ConnectionProperties CreateFromConnectionWithAuthenticationTokensAndServerVersion(ConnectionProperties conn, IAuthenticationTokenProvider provider, bool forceAskingForDetails)
        {
            ConnectionProperties result = new ConnectionProperties(conn);
            if (forceAskingForDetails || !result.UseIntegratedSecurity)
            {
                if (null == provider) throw new AuthenticationTokensUnavailableException(conn.Server, conn.Database);
                provider.GetAuthenticationTokens(result, null);
            }
            result.RetrieveServerDetails();
            return result;
        }

        /// <summary>
        /// Creates a connection string from the connection properties.
        /// </summary>
        public string CreateConnectionString()
        {
            return CreateConnectionString(false);
        }

        /// <summary>
        /// Creates a connection based on the properties held within the specified <see cref="ConnectionProperties"/>
        /// instance.
        /// </summary>
        /// <returns>A connection to a SQL Server instance specified by the specified properties instance.</returns>
        public SqlConnection CreateConnection()
        {
            string connectionString = CreateConnectionString();

            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// Serialises this instances into the supplied XmlWriter.
        /// </summary>
        /// <param name="writer">An XmlWriter to which to write the serialised output.</param>
        public void ToXml(XmlWriter writer)
        {
            if (null == writer)
            {
                throw new ArgumentNullException("writer");
            }
            writer.WriteStartElement("ConnectionProperties");
            writer.WriteElementString("Server", m_server);
            writer.WriteElementString("Database", m_database);
            writer.WriteElementString("AttachDbFilename", m_attachDbFilename);
            writer.WriteElementString("UserInstance", m_userInstance.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("Username", m_username);
            writer.WriteElementString("PersistPassword", m_persistPassword ? "Yes" : "No");
            // The password is written only when persisting is allowed. A null password is written
            // as an empty element so the reader can restore it as null.
            if (m_persistPassword)
            {
                if (null == m_password)
                {
                    writer.WriteStartElement("Password");
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteElementString("Password", m_password);
                }
            }
            writer.WriteElementString("UseIntegratedSecurity", m_useIntegratedSecurity ? "Yes" : "No");
            writer.WriteElementString("SqlServerVersion", m_serverVersion.ToString());
            writer.WriteElementString("CultureLCID", m_culture.LCID.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("CaseSensitive", m_caseSensitive.ToString());
            // The cached hash and its flag are still written to keep the stored format; the
            // reader does not restore them.
            writer.WriteElementString("HashCode", m_hashCode.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("HasCalculatedHashCode", m_hasCalculatedHashCode.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Serialises this instances into an XML string from which it can be restored.
        /// </summary>
        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

        /// <summary>
        /// Returns a ConnectionProperties from serialisation.
        /// </summary>
        /// <param name="reader">The source XmlReader which contains the serialized information about a ConnectionProperties instance.</param>
        /// <returns>A ConnectionProperties instance.</returns>
        public static ConnectionProperties FromXml(XmlReader reader)
        {
            return new ConnectionProperties(reader);
        }

        /// <summary>
        /// Compares the values supplied with those set within this instance.
        /// </summary>
        /// <param name="serverName">SQL Server instance name.</param>
        /// <param name="databaseName">SQL Server database name.</param>
        /// <param name="attachDbFilename">Path to the attached database</param>
        /// <param name="userInstance">True if the connection is made to a user instance.</param>
        /// <param name="username">SQL Server authentication username. Can be null if <see paramref="useIntegratedSecurity"/> is set.</param>
        /// <param name="password">SQL Server authentication password. Can be null if <see paramref="useIntegratedSecurity"/> is set.</param>
        /// <param name="useIntegratedSecurity">True if Integrated Security should be used when connecting to the server.</param>
        /// <param name="caseSensitiveComparison">True if the comparison should be carried out in a case-sensitive manner.</param>
        /// <returns>True if the this instance contains connection information to the same server/database.</returns>
        /// <exception cref="System.ArgumentNullException">One of server, database or username has been incorrectly specified.</exception>
        public bool IsSameConnection(
            string serverName, string databaseName, string attachDbFilename, bool userInstance, string username,
            string password, bool useIntegratedSecurity, bool caseSensitiveComparison)
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            // Server names always compare ignoring case. Database, attach file name and username
            // follow caseSensitiveComparison. The password is always compared ordinally and, like
            // the username, only under SQL authentication. A null string compares equal only to
            // null.
            if (0 != StringComparer.Create(culture, true).Compare(m_server, serverName))
            {
                return false;
            }
            if (0 != StringComparer.Create(culture, !caseSensitiveComparison).Compare(m_attachDbFilename, attachDbFilename))
            {
                return false;
            }
            if (0 != StringComparer.Create(culture, !caseSensitiveComparison).Compare(m_database, databaseName))
            {
                return false;
            }

            if (0 != StringComparer.Create(culture, true).Compare(m_attachDbFilename, attachDbFilename))
            {
                return false;
            }
            if (m_userInstance != userInstance)
            {
                return false;
            }
            if (m_useIntegratedSecurity != useIntegratedSecurity)
            {
                return false;
            }
            if (!m_useIntegratedSecurity)
            {
                if (0 != StringComparer.Create(culture, !caseSensitiveComparison).Compare(m_username, username))
                {
                    return false;
                }
                if (m_password != password)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the values supplied with those set within this instance.
        /// </summary>
        /// <param name="source">The connection properties to compare with.</param>
        /// <param name="caseSensitiveComparison">True if the comparison should be carried out in a case-sensitive manner.</param>
        /// <returns>True if the this instance contains connection information to the same server/database.</returns>
        /// <exception cref="System.ArgumentNullException">One of server, database or username has been incorrectly specified.</exception>
        public bool IsSameConnection(ConnectionProperties source, bool caseSensitiveComparison)
        {
            // source must not be null.
            return IsSameConnection(source.Server, source.m_database, source.AttachDbFilename, source.UserInstance,
                source.Username, source.Password, source.UseIntegratedSecurity, caseSensitiveComparison);
        }

        /// <summary>
        /// Determines if the supplied ConnectionProperties instance is equal to this instance.
        /// </summary>
        /// <param name="obj">Connection properties instance with which to compare this instance.</param>
        /// <returns>True if the instances are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            ConnectionProperties cs = obj as ConnectionProperties;
            if (null == cs)
            {
                return false;
            }
            // strings are localisable except DataSource
            if (0 != StringComparer.Create(CultureInfo.CurrentUICulture, true).Compare(m_server, cs.m_server))
            {
                return false;
            }
            // Database and attach file names are compared case-sensitively only when this
            // instance's server is known to be case sensitive.
            StringComparer comparer = StringComparer.Create(CultureInfo.CurrentUICulture, !IsCaseSensitiveInstance.IsTrue);
            if (0 != comparer.Compare(m_database, cs.m_database)
                || 0 != comparer.Compare(m_attachDbFilename, cs.m_attachDbFilename))
            {
                return false;
            }
            if (UserInstance != cs.UserInstance)
            {
                return false;
            }
            if (UseIntegratedSecurity != cs.UseIntegratedSecurity)
            {
                return false;
            }
            if (UseIntegratedSecurity)
            {
                return true; // username and password ignored
            }
            // Credentials are compared ordinally, and only under SQL authentication.
            return m_username == cs.m_username && m_password == cs.m_password;
        }

        private void UpdateHashCode()
        {
            if (null == m_server)
            {
                throw new InvalidOperationException(rm.GetString("ERR_NOSERVER"));
            }

            // The server is lower-cased because Equals always compares it ignoring case. A null
            // server makes this method, and so GetHashCode, throw.
            int hashCode = m_server.ToLower(CultureInfo.CurrentUICulture).GetHashCode();
            if (null != m_database)
            {
                // Case is kept only when the instance is known to be case sensitive. Unknown and
                // False both lower-case, matching the case-insensitive comparer Equals uses in
                // those states, so equal instances hash alike.
                hashCode ^= IsCaseSensitiveInstance.IsTrue ? m_database.GetHashCode() : m_database.ToLower(CultureInfo.CurrentUICulture).GetHashCode();
            }
            if (null != m_attachDbFilename)
            {
                hashCode ^= m_attachDbFilename.ToLower(CultureInfo.CurrentUICulture).GetHashCode();
            }
            if (m_userInstance)
            {
                // This swaps the two 16-bit halves so a user-instance connection hashes
                // differently from the same server and database without one. Example: 0x12345678
                // becomes 0x56780000 ^ 0x00001234 = 0x56781234.
                hashCode = ((hashCode << 16) ^ (hashCode >> 16));
            }
            if (!UseIntegratedSecurity)
            {
                // Inverting before mixing in the credentials keeps SQL authentication with a null
                // username and password from hashing the same as integrated security. Credentials
                // are left out under integrated security, matching Equals, which ignores them
                // there.
                hashCode = ~hashCode;
                if (null != m_username)
                {
                    hashCode ^= m_username.GetHashCode();
                }
                if (null != m_password)
                {
                    hashCode ^= m_password.GetHashCode();
                }
            }

            m_hashCode = hashCode;
            // From here on EnsureMutable makes the checked setters throw.
            m_hasCalculatedHashCode = true;
        }

        /// <summary>
        /// Returns a persistent hash code for this instance of connection properties.
        /// </summary>
        /// <returns>Hash code integer.</returns>
        public override int GetHashCode()
        {
            if (!m_hasCalculatedHashCode)
            {
                UpdateHashCode();
            }

            return m_hashCode;
        }

		/// <summary>
		/// Determines whether the two specified <see cref="ConnectionProperties"/> instances are equivalent.
		/// </summary>
		public static bool operator == (ConnectionProperties conn1, ConnectionProperties conn2)
		{
			// Casting to object makes these comparisons reference checks instead of calls back
			// into this operator, which would recurse.
			object o1 = conn1;
			object o2 = conn2;
			if (o1 == o2)
			{
				return true;
			}

			if (null == o1 || null == o2)
			{
				return false;
			}

			return conn1.Equals(conn2);
		}

		/// <summary>
		/// Determines whether the two specified <see cref="ConnectionProperties"/> instances are different.
		/// </summary>
		public static bool operator != (ConnectionProperties conn1, ConnectionProperties conn2)
		{
			return !(conn1 == conn2);
		}

		/// <summary>
		/// Retrieves a display connection string, suitable for displaying the connection details that SQL Prompt has been configured with, without revealing passwords.
		/// </summary>
        /// <returns>A <see cref="System.String"/> containing a display connection string.</returns>
        public override string ToString()
        {
            return CreateConnectionString(true);
        }
    }

    /// <summary>
    /// Represents dealing with connection properties errors.
    /// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ConnectionPropertiesException : SqlPromptEngineException, System.Runtime.Serialization.ISerializable
    {
        private ConnectionProperties m_connectionProperties;

        internal ConnectionPropertiesException(string message, ConnectionProperties connectionProperties) : base(message)
        {
            this.m_connectionProperties = connectionProperties;
        }

        #region ISerializable members

        internal ConnectionPropertiesException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            m_connectionProperties = (ConnectionProperties)info.GetValue("ConnectionProperties", typeof(ConnectionProperties));
        }
        [System.Security.Permissions.SecurityPermissionAttribute(
             System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ConnectionProperties", m_connectionProperties, typeof(ConnectionProperties));
        }

        #endregion


        public ConnectionProperties ConnectionProperties
        {
            get { return m_connectionProperties; }
        }
    }
}
