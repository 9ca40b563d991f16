using System;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Represents an account against which the SQLBackup service runs.
    /// </summary>
    public class ServerServiceAccount
    {

        /// <summary>
        /// AccountName returns these strings for the built-in types, and the constructor compares
        /// against them ignoring case.
        /// </summary>
        internal static readonly string ACCOUNT_LOCAL_SYSTEM = "LocalSystem";
        internal static readonly string ACCOUNT_LOCAL_SERVICE = "NT Authority\\LocalService";
        internal static readonly string ACCOUNT_LOCAL_SERVICE_ALT = "NT AUTHORITY\\LOCAL SERVICE";
        internal static readonly string ACCOUNT_NETWORK_SERVICE = "NT Authority\\NetworkService";
        internal static readonly string ACCOUNT_NETWORK_SERIVCE_ALT = "NT AUTHORITY\\NETWORK SERVICE";


        /// <summary>
        /// Actual password for this service.
        /// </summary>
        private string m_Password;

        /// <summary>
        /// Actual user name for this service.
        /// </summary>
        private string m_UserName;

        /// <summary>
        /// Actual user type for this service.
        /// </summary>
        private ServerServiceAccountUserType m_UserType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerServiceAccount"/> class.
        /// </summary>
        public ServerServiceAccount()
        {
            // A parameterless account is LocalSystem with an empty user name and password.
            m_UserType = ServerServiceAccountUserType.LocalSystem;
            m_UserName = string.Empty;
            m_Password = string.Empty;
        }

        public ServerServiceAccount(string accountName)
            : this()
        {
            // Surrounding spaces are trimmed and case is ignored, so " localsystem " maps to
            // LocalSystem. A null or empty name also gives LocalSystem.
            if (string.IsNullOrEmpty(accountName) || string.Compare(accountName.Trim(), ACCOUNT_LOCAL_SYSTEM, true) == 0)
            {
                m_UserType = ServerServiceAccountUserType.LocalSystem;
            }
            else if (string.Compare(accountName.Trim(), ACCOUNT_LOCAL_SERVICE, true) == 0
                || string.Compare(accountName.Trim(), ACCOUNT_LOCAL_SERVICE_ALT, true) == 0)
            {
                m_UserType = ServerServiceAccountUserType.LocalService;
            } 
            else if (string.Compare(accountName.Trim(), ACCOUNT_NETWORK_SERVICE, true) == 0
                || string.Compare(accountName.Trim(), ACCOUNT_NETWORK_SERIVCE_ALT, true) == 0)
            {
                m_UserType = ServerServiceAccountUserType.NetworkService;
            }
            else
            {
                // Any other name is stored untrimmed as the user name. The password starts empty
                // and has to be set separately. Built-in types keep an empty user name.
                m_UserType = ServerServiceAccountUserType.NotBuiltIn;
                m_UserName = accountName;
                m_Password = string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the type of the user.
        /// </summary>
        /// <value>The type of the user.</value>
        public ServerServiceAccountUserType UserType
        {
            get
            {
                return m_UserType;
            }
            set
            {
                m_UserType = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }

        /// <summary>
        /// Name of the account
        /// </summary>
        /// <value>The name of the account.</value>
        public string AccountName
        {
            get
            {
                // For built-in types the stored user name is ignored, so UserName only counts when
                // UserType is NotBuiltIn. An enum value outside these four cases throws.
                switch (m_UserType)
                {
                    case ServerServiceAccountUserType.LocalSystem:
                        return ACCOUNT_LOCAL_SYSTEM;
                    case ServerServiceAccountUserType.LocalService:
                        return ACCOUNT_LOCAL_SERVICE;
                    case ServerServiceAccountUserType.NetworkService:
                        return ACCOUNT_NETWORK_SERVICE;
                    case ServerServiceAccountUserType.NotBuiltIn:
                        return m_UserName;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Display name of the account (for UI)
        /// </summary>
        /// <value>The name of the account.</value>
        public string AccountDisplayName
        {
            get
            {
                // Built-in types show a readable label. Other accounts show the raw user name,
                // never "Other".
                if (m_UserType != ServerServiceAccountUserType.NotBuiltIn)
                    return GetDisplayName(m_UserType);
                else
                    return m_UserName;
            }
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public static ServerServiceAccount Default
        {
            get
            {
                // Each read builds a new instance, so a caller can change the returned account
                // without affecting other callers.
                return new ServerServiceAccount(ACCOUNT_LOCAL_SYSTEM);
            }
        }

        /// <summary>
        /// Gets the display name for the given account type.
        /// </summary>
        /// <param name="userType">Type of the user.</param>
        /// <returns></returns>
        public static string GetDisplayName(ServerServiceAccountUserType userType)
        {
            // For NotBuiltIn this returns the type label "Other", not an account name. Unknown
            // enum values throw.
            switch (userType)
            {
                case ServerServiceAccountUserType.LocalSystem:
                    return "Local System";
                case ServerServiceAccountUserType.LocalService:
                    return "Local Service";
                case ServerServiceAccountUserType.NetworkService:
                    return "Network Service";
                case ServerServiceAccountUserType.NotBuiltIn:
                    return "Other";
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
