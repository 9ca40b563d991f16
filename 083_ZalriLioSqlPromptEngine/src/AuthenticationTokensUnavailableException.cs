/*
 * Signals that authentication tokens could not be obtained for a server and database, and carries
 * both names through binary serialization. Messages come from a resource manager tied to this
 * type. Server and Database are written by GetObjectData and read back by the protected
 * constructor under the same keys, and ToString appends them, using a placeholder text when either
 * is null.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Engine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Serializable]
    public class AuthenticationTokensUnavailableException : SqlPromptEngineException, ISerializable
    {
        /// <summary>
        /// Resources are looked up by this type's full name, so a resource set with that name must
        /// be embedded.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new ResourceManager(typeof(AuthenticationTokensUnavailableException));

        /// <summary>
        /// Server and Database stay null here, so ToString reports both as unknown.
        /// </summary>
        public AuthenticationTokensUnavailableException()
            : base(_resourceManager.GetString("ERR_UNAVAILABLE"))
        { }

        public AuthenticationTokensUnavailableException(string server, string database)
            : base(_resourceManager.GetString("ERR_UNAVAILABLE"))
        {
            Server = server;
            Database = database;
        }

        public AuthenticationTokensUnavailableException(string message, string server, string database)
            : base(message)
        {
            Server = server;
            Database = database;
        }

        public AuthenticationTokensUnavailableException(string message, Exception innerException, string server, string database)
            : base(message, innerException)
        {
            Server = server;
            Database = database;
        }

        protected AuthenticationTokensUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // These keys must match those written in GetObjectData, or deserialization fails.
            Server = info.GetString("Server");
            Database = info.GetString("Database");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // A null name is stored as null and comes back as null when deserialized.
            info.AddValue("Server", Server);
            info.AddValue("Database", Database);

            // The base call adds the standard exception fields, such as the message and the inner
            // exception.
            base.GetObjectData(info, context);
        }

        public string Server { get; private set; }
        public string Database { get; private set; }

        public override string ToString()
        {
            // The MSG_TOSTRING resource is filled with three arguments: the base text, the server
            // and the database. A null name is replaced by the VALUE_UNKNOWN text.
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                                 _resourceManager.GetString("MSG_TOSTRING"),
                                 base.ToString(),
                                 Server ?? _resourceManager.GetString("VALUE_UNKNOWN"),
                                 Database ?? _resourceManager.GetString("VALUE_UNKNOWN"));
        }
    }
}
