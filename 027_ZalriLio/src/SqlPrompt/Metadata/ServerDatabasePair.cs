/*
 * Server and database name pair that never holds null, since both setters turn null into an empty
 * string. It saves and loads itself as two named strings through IZalriLioSerializable at version
 * 1, and it compares by value.
 */
using System;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata
{
    [DoNotObfuscateType]
    public class ServerDatabasePair : IZalriLioSerializable
    {
        private string m_Server;
        private string m_Database;

        public string Server
        {
            get { return m_Server; }
            // Keeping null out lets GetHashCode call GetHashCode on both strings without a null
            // check.
            set { m_Server = value ?? string.Empty; }
        }
        public string Database
        {
            get { return m_Database; }
            set { m_Database = value ?? string.Empty; }
        }

        public ServerDatabasePair()
        {
            Server = string.Empty;
            Database = String.Empty;
        }

        /// <summary>
        /// Reads the same names that Serialize writes. versionId is ignored, a null read becomes
        /// empty through the setters, and the method always reports success.
        /// </summary>
        bool IZalriLioSerializable.Deserialize(int versionId, ISerializeFormatter formatter)
        {
            Server = formatter.ReadString("Server");
            Database = formatter.ReadString("Database");

            return true;
        }

        void IZalriLioSerializable.Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("Server", Server);
            formatter.Write("Database", Database);
        }

        int IZalriLioSerializable.Version
        {
            get { return 1; }
        }

        /// <summary>
        /// True only when both parts are empty.
        /// </summary>
        public bool IsEmpty()
        {
            return String.IsNullOrEmpty(Server)
                   && String.IsNullOrEmpty(Database);
        }

        protected bool Equals(ServerDatabasePair other)
        {
            return String.Equals(Database, other.Database) && String.Equals(Server, other.Server);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((ServerDatabasePair)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Database is weighted by 397, so swapping the two names usually changes the hash;
                // unchecked lets the product wrap.
                return (Database.GetHashCode() * 397) ^ Server.GetHashCode();
            }
        }
    }
}
