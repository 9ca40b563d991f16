using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.Utils.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.Migrations
{

    /// <summary>
    /// Represents the information that compare should pass back out to SOC
    /// </summary>
    [DoNotObfuscate]
    public class DalbeBexSqlSourceControlMigrationScriptHandOff : IZalriLioSerializable
    {
        /// <summary>
        /// Kept in its own field and written before the connection details. Deserialize reads it by
        /// name.
        /// </summary>
        private string m_ServerAndInstanceName;


        /// <summary>
        /// This objects parameterless constructor is needed to be able to use the IZalriLioSerializable interface.
        /// </summary>
        public DalbeBexSqlSourceControlMigrationScriptHandOff()
        {
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public DalbeBexSqlSourceControlMigrationScriptHandOff(ConnectionProperties connectionProperties, string serverAndInstanceName,
                                                                long fromVersion, long toVersion, string fileName)
        {
            ConnectionProperties = connectionProperties;
            m_ServerAndInstanceName = serverAndInstanceName;
            FromVersion = fromVersion;
            ToVersion = toVersion;
            FileName = fileName;
        }

        /// <summary>
        ///  Reads a file in a specified path and converts it into an instance of DalbeBexSqlSourceControlMigrationScriptHandOff.
        /// </summary>
        /// <param name="fileName">The absolute path to the file to open, as a string.</param>
        /// <returns>A new instance of DalbeBexSqlSourceControlMigrationScriptHandOff containing the information in the file.</returns>
        public static DalbeBexSqlSourceControlMigrationScriptHandOff Read(string fileName)
        {
            // Registers the type under its class name. That name must match the root element and
            // type name written to the file, or deserialization fails.
            Aver.ArgumentNotNull(fileName, "fileName");
            var xmlSerializer = new XMLSerializeFormatter();
            xmlSerializer.AddType(typeof (DalbeBexSqlSourceControlMigrationScriptHandOff).Name,
                                  typeof (DalbeBexSqlSourceControlMigrationScriptHandOff));
            return (DalbeBexSqlSourceControlMigrationScriptHandOff) xmlSerializer.DeserializeRootObject(fileName,
                typeof (DalbeBexSqlSourceControlMigrationScriptHandOff).Name, typeof (DalbeBexSqlSourceControlMigrationScriptHandOff).Name);
        }

        #region IZalriLioSerializeable Interface

        /// <summary>
        /// This is a versioning property.  Whenever the file format changes, the version is incremented, and backwards compatibility
        /// must be manually added to the Deserialize method.
        /// </summary>
        public int Version
        {
            get { return 1; }
        }

        /// <summary>
        /// Converts the objects members to a flat format and uses the formatter to write it to the current file opened by the formatter
        /// </summary>
        public void Serialize(ISerializeFormatter formatter)
        {
            // The order of writes is not needed for reading, because Deserialize reads each value
            // by name.
            formatter.Write("ServerAndInstanceName", m_ServerAndInstanceName);
            formatter.Write("ServerName", ConnectionProperties.ServerName);
            formatter.Write("DatabaseName", ConnectionProperties.DatabaseName);
            formatter.Write("UseIntegratedSecurity", ConnectionProperties.IntegratedSecurity);
            // The user name and password are written only for SQL authentication. Deserialize
            // relies on the same flag to know whether to read them.
            if (!ConnectionProperties.IntegratedSecurity)
            {
                formatter.Write("UserName", ConnectionProperties.UserName);
                // The password is written with WriteEncrypted, while Deserialize reads it back
                // through ReadString.
                formatter.WriteEncrypted("Password", ConnectionProperties.Password);
            }
            formatter.Write("FromVersion", FromVersion);
            formatter.Write("ToVersion", ToVersion);
            formatter.Write("FileName", FileName);
        }

        /// <summary>
        /// With the information saved in the file, the members of the current object are set to the same values as the saved object.
        /// </summary>
        /// <returns>true if deserialization was successful, otherwise false.</returns>
        [DoNotCaptureVariables]
        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            // Only format version 1 is understood. Other versions are logged and rejected, leaving
            // the object unset.
            if (versionId == 1)
            {
                var serverName = formatter.ReadString("ServerName");
                m_ServerAndInstanceName = formatter.ReadString("ServerAndInstanceName");
                var databaseName = formatter.ReadString("DatabaseName");
                var integratedSecurity = formatter.ReadBool("UseIntegratedSecurity");
                // The flag chooses which ConnectionProperties constructor is used. It must match
                // what Serialize wrote, or the read of the user name and password fails.
                if (integratedSecurity)
                {
                    ConnectionProperties = new ConnectionProperties(serverName, databaseName);
                }
                else
                {
                    //can use username and password
                    var userName = formatter.ReadString("UserName");
                    var password = formatter.ReadString("Password");
                    ConnectionProperties = new ConnectionProperties(serverName, databaseName, userName, password);
                }
                FromVersion = formatter.ReadInt64("FromVersion");
                ToVersion = formatter.ReadInt64("ToVersion");
                FileName = formatter.ReadString("FileName");
                return true;
            }
            else
            {
                // Returning false lets the caller handle a file written by a newer format.
                EngineLogger.Engine.LogWarning("DalbeBexSqlSourceControlMigrationScriptHandOff file format version {0} is not supported", versionId);
                return false;
            }
        }

        #endregion



        /// <summary>
        /// The connection properties of the source database.
        /// </summary>
        public ConnectionProperties ConnectionProperties { get; private set; }

        /// <summary>
        /// The version to migrate from. In the end, this is the source for the compare, but is not used to create the compare.
        /// </summary>
        public long FromVersion { get; private set; }

        /// <summary>
        /// The version to migrate to. In the end, this is the target to the compare.
        /// </summary>
        public long ToVersion { get; private set; }

        /// <summary>
        /// The name of the file compare generated (or will generate) containing the deployment script.
        /// </summary>
        public string FileName { get; private set; }
    }
}
