/*
 * Extends SqlConnectionProperties with ways to build connection details from names, a backup set,
 * another properties object or a SqlConnectionStringBuilder. It has two persistence paths: a
 * versioned binary snapshot written by Serialize and read by FromSnapshot, and ISerializable
 * through GetObjectData and its matching constructor. Setting ConnectionString can swap in server
 * and database names found for a backup. ToLiveConnectionInstructions turns the current settings
 * into a factory that makes SqlConnection objects aimed at a chosen database.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using ZalriLio.BackupReaderInterfaces;
    using ZalriLio.DalbeBex.Engine.Registration;
    using ZalriLio.DalbeBex.Engine.Registration.ReadFromBackup;
    using ZalriLio.DalbeBex.Engine.SmartAssembly;
    using ZalriLio.Shared.SQL;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Runtime.Serialization;

    [DoNotCapture]
    [Serializable]
    public class ConnectionProperties : SqlConnectionProperties, ISerializable
    {
        public ConnectionProperties()
        {
        }

        public ConnectionProperties(string serverName, string databaseName) : base(serverName, databaseName)
        {
        }

        [DoNotCaptureVariables]
        public ConnectionProperties(string serverName, string databaseName, string userName, string password) : base(serverName, databaseName, userName, password)
        {
        }

        [DoNotCaptureVariables]
        internal static ConnectionProperties FromSnapshot(NullableBinaryReader reader)
        {
            // Fields must be read in the order Serialize writes them: a float version (read and
            // discarded), server, database, integrated-security flag, user name, and an Int32
            // length followed by that many password bytes. A length of 0 leaves an empty array.
            reader.ReadSingle();
            string serverName = reader.ReadString();
            string databaseName = reader.ReadString();
            bool integratedSecurity = reader.ReadBoolean();
            string userName = reader.ReadString();
            byte[] encryptedPassword = new byte[0];
            int count = reader.ReadInt32();
            if (count != 0)
            {
                encryptedPassword = reader.ReadBytes(count);
            }
            // With integrated security, the stored user name and password bytes are dropped.
            // Otherwise the password text is empty, and the encrypted bytes are assigned after
            // construction.
            if (integratedSecurity)
            {
                return new ConnectionProperties(serverName, databaseName);
            }
            return new ConnectionProperties(serverName, databaseName, userName, "") { EncryptedPassword = encryptedPassword };
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stores a float 1 under "v" alongside the five fields. The serialization constructor
            // below reads only the five named fields.
            info.AddValue("v", 1f);
            info.AddValue("server", this.m_ServerName);
            info.AddValue("database", this.m_DatabaseName);
            info.AddValue("integratedsecurity", this.m_IntegratedSecurity);
            info.AddValue("username", this.m_UserName);
            info.AddValue("password", base.EncryptedPassword);
        }

        internal ConnectionProperties(SerializationInfo info, StreamingContext context)
        {
            this.m_ServerName = info.GetString("server");
            this.m_DatabaseName = info.GetString("database");
            this.m_IntegratedSecurity = info.GetBoolean("integratedsecurity");
            this.m_UserName = info.GetString("username");
            base.EncryptedPassword = (byte[]) info.GetValue("password", typeof(byte[]));
        }

        public new string ConnectionString
        {
            [DoNotCaptureVariables]
            get
            {
                return base.ConnectionString;
            }
            [DoNotCaptureVariables]
            internal set
            {
                // The raw string is stored first. Only when it is recognised as a backup
                // connection string and its database details can be obtained are the server and
                // database names overwritten; otherwise the previous names remain.
                this.m_ConnectionString = value;
                string serverName;
                string databaseName;
                if (ReadFromBackup.BackupDMVModel.IsBackupConnectionString(this) && ReadFromBackup.BackupDMVModel.GetDatabaseInformation(this, out serverName, out databaseName))
                {
                    this.m_ServerName = serverName;
                    this.m_DatabaseName = databaseName;
                }
            }
        }

        [DoNotCaptureVariables]
        public static ConnectionProperties ForBackup(ICollection<string> filePaths, ICollection<string> passwords, IBackupSet backupSet, bool ignoreWrongPasswords)
        {
            // The object initializer runs the internal setter after the constructor, so the empty
            // server and database names may be replaced from the backup information.
            return new ConnectionProperties("", "") { ConnectionString = "C_T_B:" + BackupUtils.MakeConnectionString(filePaths, passwords, backupSet, ignoreWrongPasswords) };
        }

        public static ConnectionProperties FromSqlConnectionProperties(SqlConnectionProperties properties)
        {
            // User name and password are copied only under SQL authentication. Integrated security
            // yields an object that holds just the server and database.
            if (properties.IntegratedSecurity)
            {
                return new ConnectionProperties(properties.ServerName, properties.DatabaseName);
            }
            return new ConnectionProperties(properties.ServerName, properties.DatabaseName, properties.UserName, properties.Password);
        }

        public static ConnectionProperties FromSqlConnectionStringBuilder(SqlConnectionStringBuilder connectionStringBuilder)
        {
            if (connectionStringBuilder.IntegratedSecurity)
            {
                // DataSource and InitialCatalog become server and database, and credentials follow
                // the same rule as FromSqlConnectionProperties.
                return new ConnectionProperties(connectionStringBuilder.DataSource, connectionStringBuilder.InitialCatalog);
            }
            return new ConnectionProperties(connectionStringBuilder.DataSource, connectionStringBuilder.InitialCatalog, connectionStringBuilder.UserID, connectionStringBuilder.Password);
        }

        [DoNotCaptureVariables]
        internal static void Serialize(ConnectionProperties @this, NullableBinaryWriter writer)
        {
            // Version 4 is written first, and FromSnapshot skips it. The password is written as
            // its length and then its bytes, with the bytes left out when the array is empty, so a
            // reader must check the length first.
            writer.Write(4f);
            writer.Write(@this.m_ServerName);
            writer.Write(@this.m_DatabaseName);
            writer.Write(@this.m_IntegratedSecurity);
            writer.Write(@this.m_UserName);
            byte[] encryptedPassword = @this.EncryptedPassword;
            writer.Write(encryptedPassword.Length);
            if (encryptedPassword.Length != 0)
            {
                writer.Write(encryptedPassword);
            }
        }

        [DoNotCaptureVariables]
        public LiveConnectionInstructions ToLiveConnectionInstructions()
        {
            return new LiveConnectionInstructions(DatabaseName, delegate (string db) {
                // The delegate reads ConnectionString each time it runs, not when the instructions
                // are built. It sets both the Database and Initial Catalog keys to db, so
                // whichever spelling the current string uses points at the requested database.
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder {
                    ConnectionString = ConnectionString
                };
                builder.Add("Database", db);
                builder.Add("Initial Catalog", db);
                return new SqlConnection(builder.ConnectionString);
            }, ServerName);
        }
    }
}
