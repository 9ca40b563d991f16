/*
 * Exception for a request that hits a blacklisted database; it carries the server and database
 * names. GetObjectData adds the names under the keys "Server" and "Database" after the base data,
 * and the serialization constructor reads the same keys back, so the two must stay in step.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    [Serializable]
    public class DatabaseIsBlacklistedException : MetaDataCacheException, ISerializable
    {
        private string m_Server;
        private string m_Database;

        /// <summary>
        /// Builds the base with its parameterless constructor, so no message is supplied here;
        /// neither name is checked for null.
        /// </summary>
        internal DatabaseIsBlacklistedException( string server, string database )
        {
            m_Server = server;
            m_Database = database;
        }

        internal DatabaseIsBlacklistedException( string message, string server, string database )
            : base( message )
        {
            m_Server = server;
            m_Database = database;
        }

        internal DatabaseIsBlacklistedException( string message, Exception innerException, string server, string database )
            : base( message, innerException )
        {
            m_Server = server;
            m_Database = database;
        }

        internal DatabaseIsBlacklistedException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
            m_Server = info.GetString( "Server" );
            m_Database = info.GetString( "Database" );
        }

        /// <summary>
        /// Both attributes require the serialization formatter permission: one as a full demand on
        /// all callers, the other as a link demand on the immediate caller.
        /// </summary>
        [SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
        [SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
        public override void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if( null == info )
            {
                throw new ArgumentNullException( "info" );
            }

            base.GetObjectData( info, context );
            info.AddValue( "Server", m_Server );
            info.AddValue( "Database", m_Database );
        }

        public string Server
        {
            get
            {
                return m_Server;
            }
        }

        public string Database
        {
            get
            {
                return m_Database;
            }
        }
    }
}
