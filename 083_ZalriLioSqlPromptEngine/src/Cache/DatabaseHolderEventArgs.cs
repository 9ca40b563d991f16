using System;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// An event arguments class that contains the <see cref="IDatabaseHolder"/>
    /// </summary>
    public class DatabaseHolderEventArgs : EventArgs
    {
        private IDatabaseHolder m_Database;

        /// <summary>
        /// A null database is accepted here and passed on unchanged.
        /// </summary>
        internal DatabaseHolderEventArgs( IDatabaseHolder database )
        {
            m_Database = database;
        }

        /// <summary>
        /// The database associated with the event
        /// </summary>
        public IDatabaseHolder Database
        {
            get
            {
                return m_Database;
            }
        }
    }
}
