using System;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// A EventArgs instance that encapsulates details about a <see cref="Server"/>
    /// or <see cref="Database"/> that was blacklisted.
    /// </summary>
    public class BlacklistEventArgs : EventArgs
    {
        private string m_Server;
        private string m_Database;

        internal BlacklistEventArgs( string server )
        {
            if( null == server )
            {
                throw new ArgumentNullException( "server" );
            }

            m_Server = server;
        }

        /// <summary>
        /// Form used for a single blacklisted database. The one-argument form leaves Database null,
        /// meaning the whole server.
        /// </summary>
        internal BlacklistEventArgs( string server, string database )
            : this( server )
        {
            if( null == database )
            {
                throw new ArgumentNullException( "database" );
            }

            m_Database = database;
        }

        /// <summary>
        /// The <see cref="Server"/>'s <see cref="Server.Name"/>.
        /// </summary>
        public string Server
        {
            get
            {
                return m_Server;
            }
        }

        /// <summary>
        /// The <see cref="IDatabaseHolder"/>'s <see cref="IDatabaseHolder.DatabaseName"/>.
        /// </summary>
        public string Database
        {
            get
            {
                return m_Database;
            }
        }
    }
}
