/*
 * Exception that can carry the name of the server and database that were involved when SQL Server
 * discovery failed. Every constructor that takes arguments hands off to the four-argument one,
 * which passes null for any omitted part. Server and database also go through serialization under
 * the keys "Server" and "Database".
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SQL.Shared {
    /// <summary>
    /// Thrown when SQL Server discovery fails
    /// </summary>
    [Serializable()]
    public class SQLServerDiscoveryException : Exception, ISerializable
    {
        private string _server;
        private string _database;

        /// <summary>
        /// New SQLServerDiscoveryException
        /// </summary>        
        internal SQLServerDiscoveryException() {}
        /// <summary>
        /// With no message, the base class supplies its default message.
        /// </summary>
        internal SQLServerDiscoveryException(string server, string database) : this(null, null, server, database){}
        internal SQLServerDiscoveryException(string message) : this(message, null, null, null){}
        internal SQLServerDiscoveryException(string message, string server, string database) : this(message, null, server, database) {}
        internal SQLServerDiscoveryException(string message, Exception innerException) : this(message, innerException, null, null) { }
        internal SQLServerDiscoveryException(string message, Exception innerException, string server, string database) : base(message, innerException)
        {           
            _server = server;
            _database = database;
        }   
        
        internal SQLServerDiscoveryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {           
            // These keys must match the names written in GetObjectData, or deserialization cannot
            // find the values.
            _server = info.GetString("Server");
            _database = info.GetString("Database");
        }   
        
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Null values are stored as they are, so a round trip keeps missing names as null.
            info.AddValue("Server", _server);
            info.AddValue("Database", _database);
        }

        public string Server
        {
            get
            {
                return _server;
            }
        }

        public string Database
        {
            get
            {
                return _database;
            }
        }
    }   
}
