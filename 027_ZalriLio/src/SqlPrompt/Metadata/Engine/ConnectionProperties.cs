using System;
using System.Resources;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    /// <summary>
    /// An object containing properties that can be used to create a connection to SQL Server.
    /// </summary>
    [Serializable]
    public class ConnectionProperties
    {
        #region Error messages

        private const string ERR_UNSUPPORTEDSERVERVERSION = "ERR_UNSUPPORTEDSERVERVERSION";
        private const string ERR_IMMUTABLE = "ERR_IMMUTABLE";
        private const string ERR_NOSERVER = "ERR_NOSERVER";
        private const string ERR_NODATABASE = "ERR_NODATABASE";
        private const string ERR_NOUSERNAME = "ERR_NOUSERNAME";
        private const string ERR_DATABASEFIXED = "ERR_DATABASEFIXED";

        #endregion

        #region Fields

        /// <summary>
        /// The message texts come from this type's resources, looked up by the key names above.
        /// </summary>
        private static readonly ResourceManager s_Resources = new ResourceManager(typeof(ConnectionProperties));

        [DoNotCapture]
        private string m_Server;
        [DoNotCapture]
        private string m_Database;
        [DoNotCapture]
        private readonly string m_AttachDbFilename;
        private readonly bool m_UserInstance;
        [DoNotCapture]
        private readonly string m_Username;
        [DoNotCapture]
        private readonly string m_Password;
        /// <summary>
        /// Integrated security is the default when the parameterless constructor is used.
        /// </summary>
        private readonly bool m_UseIntegratedSecurity = true;
        private bool m_PersistPassword;
        private readonly bool m_Encrypt;
        private AuthenticationMethod m_AuthenticationMethod;


        #region Hashcode caching

        /// <summary>
        /// The hash cache is not serialized, so a deserialized instance starts out mutable again.
        /// </summary>
        [NonSerialized]
        private bool m_HasCalculatedHashcode;
        [NonSerialized]
        private int m_Hashcode;

        #endregion

        #endregion

        /// <summary>
        /// Sets the default properties for the connection.
        /// </summary>
        /// <example>
        /// Server: <empty>
        /// Database: <empty>
        /// IntegratedSecurity: true
        /// Username: <empty>
        /// Password: <empty>
        /// </example>
        public ConnectionProperties()
        {
        }

        /// <summary>
        /// No connection (the defaults above); a new instance each time, so no caller changes another's.
        /// </summary>
        public static ConnectionProperties Empty => new ConnectionProperties();

        [DoNotCaptureVariables]
        public ConnectionProperties(string server, string database, string username, string password, bool useIntegratedSecurity, bool encrypt, AuthenticationMethod authenticationMethod)
        {
            // The attach file and user instance stay at their defaults, because they are readonly
            // and only the copy constructor sets them.
            m_Server = server;
            m_Database = database;
            m_Username = username;
            m_Password = password;
            m_UseIntegratedSecurity = useIntegratedSecurity;
            m_Encrypt = encrypt;
            m_AuthenticationMethod = authenticationMethod;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionProperties"/>
        /// copying the properties from the source.
        /// </summary>
        /// <param name="source">
        /// The source <see cref="ConnectionProperties"/> whose properties should be copied.
        /// </param>
        [DoNotCaptureVariables]
        public ConnectionProperties(ConnectionProperties source)
        {
            m_Server = source.m_Server;
            m_Database = source.m_Database;
            m_AttachDbFilename = source.m_AttachDbFilename;
            m_UserInstance = source.m_UserInstance;
            m_Username = source.m_Username;
            m_Password = source.m_Password;
            m_PersistPassword = source.m_PersistPassword;
            m_UseIntegratedSecurity = source.m_UseIntegratedSecurity;
            m_Encrypt = source.m_Encrypt;
            m_AuthenticationMethod = source.AuthenticationMethod;
            ReadOnlyApplicationIntent = source.ReadOnlyApplicationIntent;
            MultiSubnetFailover = source.MultiSubnetFailover;
            TrustServerCertificate = source.TrustServerCertificate;
            UsingActiveDirectoryUniversalAuthentication = source.UsingActiveDirectoryUniversalAuthentication;
        }

        /// <summary>
        /// Checks whether the <see cref="ConnectionProperties"/> are already immutable.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The <see cref="ConnectionProperties"/> are already immutable.
        /// </exception>
        private void CheckNotImmutable()
        {
            // Once a hash code has been computed, Server and Database can no longer be set, so an
            // instance used as a dictionary key keeps a stable hash. Other settable properties are
            // not guarded.
            if (m_HasCalculatedHashcode)
            {                
                throw new InvalidOperationException(s_Resources.GetString(ERR_IMMUTABLE));
            }
        }

        public bool ReadOnlyApplicationIntent { get; set; }

        public bool MultiSubnetFailover { get; set; } 

        /// <summary>
        /// Gets or sets the name of the server that we connect to.
        /// </summary>
        public string Server
        {
            get { return m_Server; }
            set { CheckNotImmutable(); m_Server = value; }
        }

        /// <summary>
        /// Gets or sets the database to which we connect.
        /// </summary>
        /// <value>
        /// The database to which we connect. If <see cref="AttachDbFilename"/> is
        /// not a null reference or an empty string, then <see cref="Database"/>
        /// returns <see cref="AttachDbFilename"/>.
        /// </value>
        public string Database
        {
            // A non-empty attach file name hides the stored database name.
            get { return string.IsNullOrEmpty(m_AttachDbFilename) ? m_Database : m_AttachDbFilename; }
            set { CheckNotImmutable(); m_Database = value; }
        }

        /// <summary>
        /// Gets the name of the database file to which we attach.
        /// </summary>
        public string AttachDbFilename
        {
            get { return m_AttachDbFilename; }
        }

        /// <summary>
        /// Gets whether this is a user instance connection.
        /// </summary>
        public bool UserInstance
        {
            get { return m_UserInstance; }
        }

        /// <summary>
        /// Gets the username to the database.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <see cref="Username"/> is ignored if <see
        /// cref="UseIntegratedSecurity"/> is check, i.e. we are using Windows
        /// Authentication.
        /// </para>
        /// </remarks>
        public string Username
        {
            get { return m_Username; }
        }

        /// <summary>
        /// Gets the password of the database.
        /// </summary>
        /// <remarks>
        /// <para>
        /// <see cref="Password"/> is ignored if <see
        /// cref="UseIntegratedSecurity"/> is check, i.e. we are using Windows
        /// Authentication.
        /// </para>
        /// </remarks>
        public string Password
        {
            get { return m_Password; }
        }

        /// <summary>
        /// Gets or sets value indicating whether the password should be persisted.
        /// </summary>
        public bool PersistPassword
        {
            get { return m_PersistPassword; }
            set { m_PersistPassword = value; }
        }

        /// <summary>
        /// Gets value indicating whether NTLM authentication should be used.
        /// </summary>
        public bool UseIntegratedSecurity
        {
            get { return m_UseIntegratedSecurity; }
        }

        /// <summary>
        /// Gets value indicating whether the TDS peckets as encrypted.
        /// </summary>
        public bool Encrypt
        {
            get { return m_Encrypt; }
        }

        public bool TrustServerCertificate { get; set; }

        public AuthenticationMethod AuthenticationMethod
        {
            get { return m_AuthenticationMethod; } set
            {
                m_AuthenticationMethod = value;
            }
        }

        /// <summary>
        /// How the connection logs in, from the settings above: universal (multi-factor) sign-in,
        /// integrated security (Windows), a directory method, or else a SQL login.
        /// </summary>
        public AuthenticationType AuthenticationType =>
            UsingActiveDirectoryUniversalAuthentication ? AuthenticationType.ActiveDirectoryUniversal
            : m_UseIntegratedSecurity ? AuthenticationType.WindowsAuthentication
            : m_AuthenticationMethod == AuthenticationMethod.ActiveDirectoryPassword ? AuthenticationType.ActiveDirectoryPassword
            : m_AuthenticationMethod == AuthenticationMethod.ActiveDirectoryIntegrated ? AuthenticationType.ActiveDirectoryIntegrated
            : AuthenticationType.SqlPassword;

        /// <summary>
        /// Gets value indicating whether Microsoft Azure Directory Universal Authentication should be used.
        /// </summary>
        /// <remarks>
        /// <para>
        /// For Microsoft Azure directory connections this variable should be set to true.
        /// It is used to ensure that UseIntegratedSecurity is set to false regardless of
        /// earlier state otherwise Microsoft Azure will not connect.
        /// </para>
        /// </remarks>
        public bool UsingActiveDirectoryUniversalAuthentication { get; set; }

        /// <summary>
        /// The access token of a universal (multi-factor) directory sign-in, which database
        /// connections take over from the server's master connection.
        /// </summary>
        public string UniversalMultiFactorAuthenticationAccessToken { get; set; }

        /// <summary>
        /// Performs a memberwise comparison of 2 <see cref="ConnectionProperties"/>
        /// </summary>
        /// <param name="source">The <see cref="ConnectionProperties"/> being compared</param>
        /// <param name="caseSensitiveComparison">if set to <c>true</c> the string comparison will be case sensitive; otherwise it will not be.</param>
        /// <returns>
        /// 	<c>true</c> if the <see cref="ConnectionProperties"/> are the same; otherwise, <c>false</c>.
        /// </returns>
        [DoNotCaptureVariables]
        public bool IsSameConnection(ConnectionProperties source, bool caseSensitiveComparison)
        {
            if (StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true).Compare(m_Server, source.Server) != 0)
                return false;
            if (StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, !caseSensitiveComparison).Compare(m_AttachDbFilename, source.AttachDbFilename) != 0)
                return false;
            // Compares the raw field against the other side's Database property, which returns
            // that side's attach file name when it has one.
            if (StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, !caseSensitiveComparison).Compare(m_Database, source.Database) != 0)
                return false;
            if (StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true).Compare(m_AttachDbFilename, source.AttachDbFilename) != 0)
                return false;
            if (m_UserInstance != source.UserInstance)
                return false;
            if (m_UseIntegratedSecurity != source.UseIntegratedSecurity)
                return false;
            if (m_Encrypt != source.m_Encrypt)
                return false;
            if (TrustServerCertificate != source.TrustServerCertificate)
                return false;
            if (ReadOnlyApplicationIntent != source.ReadOnlyApplicationIntent)
                return false;
            if (MultiSubnetFailover != source.MultiSubnetFailover)
                return false;
            if (UsingActiveDirectoryUniversalAuthentication != source.UsingActiveDirectoryUniversalAuthentication)
                return false;

            // User name and password matter only for non-integrated connections.
            if (!m_UseIntegratedSecurity)
            {
                if (StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, !caseSensitiveComparison).Compare(m_Username, source.Username) != 0)
                    return false;
                if (m_Password != source.Password)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to
        /// the current <see cref="ConnectionProperties"/>.
        /// </summary>
        /// <param name="obj">The <see cref="Object"/> to compare with the current <see cref="ConnectionProperties"/>.</param>
        /// <returns>
        /// <see langword="true"/> if the specified <see cref="Object"/> is equal to
        /// the current <see cref="ConnectionProperties"/>.
        /// </returns>
        [DoNotCaptureVariables]
        public override bool Equals(object obj)
        {
            ConnectionProperties rhs = obj as ConnectionProperties;
            if (null == rhs)
                return false;
            else
            {
                if (StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true).Compare(m_Server, rhs.m_Server) != 0)
                    return false;

                var comparer = StringComparer.Create(System.Globalization.CultureInfo.CurrentUICulture, true);
                if (comparer.Compare(m_Database, rhs.m_Database) != 0 || comparer.Compare(m_AttachDbFilename, rhs.m_AttachDbFilename) != 0)
                    return false;

                if (UserInstance != rhs.UserInstance)
                    return false;

                if (ReadOnlyApplicationIntent != rhs.ReadOnlyApplicationIntent)
                    return false;

                if (UseIntegratedSecurity != rhs.UseIntegratedSecurity)
                    return false;

                if (UsingActiveDirectoryUniversalAuthentication != rhs.UsingActiveDirectoryUniversalAuthentication)
                    return false;

                // Under integrated security, credentials are ignored.
                if (UseIntegratedSecurity)
                    return true;

                return m_Username == rhs.m_Username && m_Password == rhs.m_Password;
            }
        }

        /// <summary>
        /// Calculates the hash code.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// <see cref="Server"/> is a null reference.
        /// </exception>
        [DoNotCaptureVariables]
        private void CalculateHashCode()
        {
            // A null server gives no hash at all, so such an instance cannot be used as a hash
            // key.
            if (m_Server == null)
            {                                
                throw new InvalidOperationException(s_Resources.GetString(ERR_NOSERVER));
            }

            int hashcode = m_Server.ToLower(System.Globalization.CultureInfo.CurrentUICulture).GetHashCode();

            if (m_Database != null)
                hashcode ^= m_Database.ToLower(System.Globalization.CultureInfo.CurrentUICulture).GetHashCode();

            if (m_AttachDbFilename != null)
                hashcode ^= m_AttachDbFilename.ToLower(System.Globalization.CultureInfo.CurrentUICulture).GetHashCode();

            if (m_UserInstance)
                hashcode = (hashcode << 16) ^ (hashcode >> 16);

            if (!UseIntegratedSecurity)
            {
                // Inverting keeps a SQL-login connection from hashing like the same integrated
                // connection when the credentials are null.
                hashcode = ~hashcode;
                if (m_Username != null)
                    hashcode ^= m_Username.GetHashCode();
                if (m_Password != null)
                    hashcode ^= m_Password.GetHashCode();
            }

            m_Hashcode = hashcode;
            // From here on the instance is immutable; see CheckNotImmutable.
            m_HasCalculatedHashcode = true;
        }

        /// <summary>
        /// Returns a hash code for the <see cref="ConnectionProperties"/>.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // Computed once and cached, so later changes to unguarded properties never change the
            // hash.
            if (!m_HasCalculatedHashcode)
            {
                CalculateHashCode();
            }

            return m_Hashcode;
        }

        /// <summary>
        /// Compares 2 <see cref="ConnectionProperties"/>.
        /// </summary>
        /// <param name="conn1">The first <see cref="ConnectionProperties"/>.</param>
        /// <param name="conn2">The second <see cref="ConnectionProperties"/>.</param>
        /// <returns>
        /// <see langword="true" /> if <paramref name="conn1"/> and <paramref name="conn2"/> 
        /// represent the same connection to SQL Server; <see langword="false" /> otherwise.
        /// </returns>
        public static bool operator ==(ConnectionProperties conn1, ConnectionProperties conn2)
        {
            // Longer winded to avoid exiting early.  Like this to prevent the overloaded Object.ReferenceEqual
            Object o1 = conn1;
            Object o2 = conn2;

            // Casting to object makes these comparisons by reference, which keeps this operator
            // from calling itself.
            if (o1 == o2)
                return true;    // both null reference or the same reference
            if (o1 == null || o2 == null)
                return false;   // one must be a null reference (we already checked if both are null references)
            return conn1.Equals(conn2);
        }

        /// <summary>
        /// Compares 2 <see cref="ConnectionProperties"/>.
        /// </summary>
        /// <param name="conn1">The first <see cref="ConnectionProperties"/>.</param>
        /// <param name="conn2">The second <see cref="ConnectionProperties"/>.</param>
        /// <returns>
        /// <see langword="true" /> if <paramref name="conn1"/> and <paramref name="conn2"/> 
        /// represent different connections to SQL Server; <see langword="false" /> otherwise.
        /// </returns>
        public static bool operator !=(ConnectionProperties conn1, ConnectionProperties conn2)
        {
            return !(conn1 == conn2);
        }

        [DoNotCaptureVariables]
        public override string ToString()
        {
            var creator = new ConnectionCreator();
            // The display form never includes the password.
            return creator.CreateConnectionString(this, 15, true);
        }
    }
}
