using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.ConnectionControl.Utils;

namespace ZalriLio.SqlServer.ConnectionControl.Models
{
    /// <summary>The kind of a message shown to the user: its icon and colour.</summary>
    public enum ErrorType
    {
        Success,
        Message,
        Advisory,
        Warning,
        Error,
        NoDatabases
    }

    /// <summary>
    /// The connection details of a live database, as the connection control edits them. A model is
    /// never changed: the With methods give a changed copy.
    /// </summary>
    public class LiveModel
    {
        public LiveModel(bool isEnabled, AuthenticationType authType, string serverName, string databaseName, string userName, RedactedString password, bool savePassword)
        {
            IsEnabled = isEnabled;
            AuthType = authType;
            ServerName = serverName;
            DatabaseName = databaseName;
            UserName = userName;
            Password = password;
            SavePassword = savePassword;
        }

        public bool IsEnabled { get; }

        public AuthenticationType AuthType { get; }

        public string ServerName { get; }

        public string DatabaseName { get; }

        public string UserName { get; }

        public RedactedString Password { get; }

        public bool SavePassword { get; }

        /// <summary>A server and a database are needed, and a user name where the authentication asks for one.</summary>
        public bool IsValid() => !string.IsNullOrWhiteSpace(ServerName)
                                 && !string.IsNullOrWhiteSpace(DatabaseName)
                                 && AuthType != null
                                 && (!AuthType.UsernameRequired || !string.IsNullOrWhiteSpace(UserName));

        public LiveModel WithDatabaseName(string databaseName) =>
            new LiveModel(IsEnabled, AuthType, ServerName, databaseName, UserName, Password, SavePassword);
    }
}
