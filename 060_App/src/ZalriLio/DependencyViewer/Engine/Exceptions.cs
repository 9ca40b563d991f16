/*
 * Defines the engine's abstract base exception and an exception for missing authentication tokens
 * that records which server and database were involved. The server and database travel through
 * serialization under the Server and Database keys: GetObjectData writes them, and the protected
 * constructor reads them back. ToString appends them to the base text through a resource format
 * string.
 */
namespace ZalriLio.DependencyViewer.Engine
{
    using Dependencies;
    using System;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    public class AuthenticationTokensUnavailableException : DependencyViewerEngineException, ISerializable
    {
        private static readonly ResourceManager resources;
        private readonly string server;
        private readonly string database;

        /// <summary>
        /// resources must exist before any instance constructor runs, because those constructors
        /// read their messages from it in the base-call arguments.
        /// </summary>
        static AuthenticationTokensUnavailableException()
        {
            resources = ResourceManagerFactory.CreateResourceManager(typeof(AuthenticationTokensUnavailableException));
        }

        /// <summary>
        /// With no arguments both server and database stay null, so ToString shows the
        /// unknown-value text for each.
        /// </summary>
        public AuthenticationTokensUnavailableException() : base(resources.GetString("ERR_UNAVAILABLE"))
        {
        }

        public AuthenticationTokensUnavailableException(string server, string database) : base(resources.GetString("ERR_UNAVAILABLE"))
        {
            this.server = server;
            this.database = database;
        }

        public AuthenticationTokensUnavailableException(string message, string server, string database) : base(message)
        {
            this.server = server;
            this.database = database;
        }

        public AuthenticationTokensUnavailableException(string message, Exception innerException, string server, string database) : base(message, innerException)
        {
            this.server = server;
            this.database = database;
        }

        protected AuthenticationTokensUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.server = info.GetString("Server");
            this.database = info.GetString("Database");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Reads through the public properties, so a null server or database is stored as null
            // and comes back null through GetString.
            info.AddValue("Server", this.Server);
            info.AddValue("Database", this.Database);
            base.GetObjectData(info, context);
        }

        public override string ToString()
        {
            // The format arguments are the base ToString, then the server, then the database; a
            // null one is replaced by the VALUE_UNKNOWN resource text.
            return string.Format(resources.GetString("MSG_TOSTRING"), new object[] { base.ToString(), (this.Server == null) ? resources.GetString("VALUE_UNKNOWN") : this.Server, (this.Database == null) ? resources.GetString("VALUE_UNKNOWN") : this.Database });
        }

        public string Database =>
            this.database;

        public string Server =>
            this.server;
    }

    [Serializable]
    public abstract class DependencyViewerEngineException : ApplicationException, ISerializable
    {
        /// <summary>
        /// The constructors are internal, so only types in the same assembly can derive from this
        /// abstract class.
        /// </summary>
        internal DependencyViewerEngineException()
        {
        }

        internal DependencyViewerEngineException(string message) : base(message)
        {
        }

        internal DependencyViewerEngineException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal DependencyViewerEngineException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Adds no data of its own; the override carries the serialization formatter permission
        /// demand.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
