using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalriLio.Honeycomb.Switcher.Interface.Contexts
{
    /// <summary>
    /// How a live database's connection signs in: the same member names as the SQL client's
    /// SqlAuthenticationMethod, which the source-control add-in's switcher parses by name.
    /// </summary>
    public enum AuthenticationMethod
    {
        NotSpecified,
        SqlPassword,
        ActiveDirectoryPassword,
        ActiveDirectoryIntegrated,
        ActiveDirectoryInteractive,
        ActiveDirectoryServicePrincipal,
        ActiveDirectoryDeviceCodeFlow,
        ActiveDirectoryManagedIdentity,
        ActiveDirectoryMSI,
        ActiveDirectoryDefault,
        ActiveDirectoryWorkloadIdentity
    }

    public class LiveDatabaseProductContext : ProductContext
    {
        /// <summary>
        /// The receiving programs read no authentication method, so it is not kept.
        /// </summary>
        public LiveDatabaseProductContext(string server, string database, bool integratedSecurity, AuthenticationMethod authenticationMethod, string username, string password)
            : this(server, database, integratedSecurity, username, password)
        {
        }

        /// <summary>The one the JSON reader of DeserializeFromFile uses.</summary>
        [JsonConstructor]
        public LiveDatabaseProductContext(string server, string database, bool integratedSecurity, string username, string password)
        {
            Server = server;
            Database = database;
            IntegratedSecurity = integratedSecurity;
            Username = username;
            Password = password;
        }

        public string Server { get; }
        public string Database { get; }
        public bool IntegratedSecurity { get; }
        public string Username { get; }
        public string Password { get; }
    }

    public class ScriptsFolderProductContext : ProductContext
    {
        public ScriptsFolderProductContext(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class SnapshotProductContext : ProductContext
    {
        public SnapshotProductContext(string snapshotFilename)
        {
            SnapshotFilename = snapshotFilename;
        }

        public string SnapshotFilename { get; }
    }

    /// <summary>The backup files and passwords, and the backup set as the engine's XML.</summary>
    public class BackupProductContext : ProductContext
    {
        public BackupProductContext(IList<string> files, IList<string> passwords, string serializedBackupSet)
        {
            Files = files;
            Passwords = passwords;
            SerializedBackupSet = serializedBackupSet;
        }

        public IList<string> Files { get; }
        public IList<string> Passwords { get; }
        public string SerializedBackupSet { get; }
    }

    /// <summary>The source-control data source as the engine's XML.</summary>
    public class SourceControlProductContext : ProductContext
    {
        public SourceControlProductContext(string serializedSourceControlDataSource)
        {
            SerializedSourceControlDataSource = serializedSourceControlDataSource;
        }

        public string SerializedSourceControlDataSource { get; }
    }
}
