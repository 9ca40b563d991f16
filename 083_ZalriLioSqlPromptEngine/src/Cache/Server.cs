using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// An enumerable class that can hold zero or more <see cref="IDatabaseHolder"/>s.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A <see cref="Server"/> can be looked-up through <see cref="CompletionEngine.Server"/>
    /// or in a <see cref="Database"/>.
    /// </para>
    /// <para>
    /// Either way, the interface for looking-up <see cref="IDatabaseHolder"/>s is the same.
    /// A <see cref="IDatabaseHolder"/> instance can be looked-up by an index operation:
    /// <list type="bullet">
    /// <item>
    /// <term>server[database-name]</term>
    /// <description><see cref="IDatabaseHolder"/> if exists, null otherwise</description>
    /// </item>
    /// </list>
    /// </para>
    /// <para>
    /// Under given certain circumstances, a <see cref="IDatabaseHolder"/> might become
    /// blacklisted. Blacklisting a <see cref="IDatabaseHolder"/> will cause it to be removed
    /// from the <see cref="Server"/>, so it will not longer enumerate it. The
    /// <see cref="Server.ContainsDatabase(string)"/> method will also return false. It will also
    /// fire the <see cref="CompletionEngine.ServerBlacklisted"/> or <see cref="CompletionEngine.DatabaseBlacklisted"/>
    /// events (depending on the extent of the blacklisting).
    /// </para>
    /// <para>
    /// All <see cref="Server"/> instancess are synchronized.
    /// </para>
    /// </remarks>
    /// <example>
    /// <code>
    /// SqlPromptEngine engine = new SqlPromptEngine();
    /// Server server = engine.Cache[@"(local)\SQL2000"];
    ///
    /// if( null != server )
    /// {
    ///     foreach( IDatabaseHolder mydb in server )
    ///     {
    ///         Console.WriteLine( "Database {0}", mydb.DatabaseName );
    ///     }
    ///
    ///     Console.WriteLine( "Total database(s): {0}", server.Count );
    /// }
    /// </code>
    /// </example>
    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface" )]
    public class Server : IEnumerable<IDatabaseHolder>
    {
        #region data members

        private string m_ServerName;
        private IDictionary<string, IDatabaseHolder> m_DatabaseHolders;
        private readonly object m_Sync = new object();

        #endregion data members

        #region construction

        /// <summary>
        /// Creates a new <see cref="Server"/> instance.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This construction is used internally by the <see cref="MetaDataCache" />.
        /// </para>
        /// </remarks>
        /// <param name="name">The name of the server.</param>
        internal Server(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            m_ServerName = name;
        }

        #endregion construction

        #region properties
        /// <summary>
        /// Gets the name of the <see cref="Server"/> instance.
        /// </summary>
        public string Name
        {
            get { return m_ServerName; }
        }

        /// <summary>
        /// Number of <see cref="IDatabaseHolder"/> instances.
        /// </summary>
        public int Count
        {
            get
            {
                lock (m_Sync)
                {
                    return (m_DatabaseHolders == null ? 0 : m_DatabaseHolders.Count);
                }
            }
        }

        #endregion properties

        #region methods

        #region private methods

        /// <summary>
        /// Server names are compared without regard to case, so "HOST" matches "host". A mismatch
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void CheckServerName(ConnectionProperties conn)
        {
            if (String.Compare(m_ServerName, conn.Server,
                true, CultureInfo.CurrentUICulture) != 0)
            {
                throw new ArgumentOutOfRangeException("conn", "Server name mismatch.");
            }
        }

        private static void ValidateDatabase(IDatabaseHolder database)
        {
            if (database == null)
            {
                throw new ArgumentNullException("database");
            }
        }
        #endregion private methods
        #region internal methods
        /// <summary>
        /// A duplicate database name, ignoring case, throws from Dictionary.Add. The holder must
        /// belong to this server.
        /// </summary>
        internal void DoAdd(IDatabaseHolder database)
        {
            ValidateDatabase(database);
            CheckServerName(database.ConnectionProperties);

            lock (m_Sync)
            {
                // Lazy initialize the dictionary
                if (m_DatabaseHolders == null)
                {
                    // The dictionary is created on first add. Until then every reader treats a
                    // null dictionary as empty.
                    m_DatabaseHolders = new Dictionary<string, IDatabaseHolder>(StringComparer.Create(CultureInfo.CurrentUICulture, true));
                }

                m_DatabaseHolders.Add(database.DatabaseName, database);
            }
        }

        private static void ValidateDatabaseName(string databaseName)
        {
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }
        }
        
        internal IDatabaseHolder this[string databaseName]
        {
            get
            {
                ValidateDatabaseName(databaseName);

                lock (m_Sync)
                {
                    // Returns null rather than throwing when the server has no entries or the name
                    // is not found.
                    return (m_DatabaseHolders == null ? null :
                        (m_DatabaseHolders.ContainsKey(databaseName) ? m_DatabaseHolders[databaseName] : null));
                }
            }
        }

        private void ValidateConnectionProperties(ConnectionProperties conn)
        {
            if (null == conn)
            {
                throw new ArgumentNullException("conn");
            }
            CheckServerName(conn);
        }

        internal IDatabaseHolder this[ConnectionProperties conn]
        {
            get
            {
                ValidateConnectionProperties(conn);
                // Once the server name has been checked, the lookup uses only the database part of
                // the connection.
                return this[conn.Database];
            }
        }

        internal bool ContainsDatabase(string databaseName)
        {
            ValidateDatabaseName(databaseName);

            lock (m_Sync)
            {
                return (m_DatabaseHolders == null ? false : m_DatabaseHolders.ContainsKey(databaseName));
            }
        }

        #endregion internal methods
        #endregion methods
        internal bool ContainsDatabase(ConnectionProperties conn)
        {
            ValidateConnectionProperties(conn);
            return ContainsDatabase(conn.Database);
        }

        internal bool ContainsDatabase(IDatabaseHolder database)
        {
            ValidateDatabase(database);
            return ContainsDatabase(database.ConnectionProperties);
        }

        internal void DoRemove(string databaseName)
        {
            ValidateDatabaseName(databaseName);

            lock (m_Sync)
            {
                if (m_DatabaseHolders != null)
                {
                    // Removing a name that is not present does nothing.
                    m_DatabaseHolders.Remove(databaseName);
                }
            }
        }

        internal void DoRemove(ConnectionProperties conn)
        {
            ValidateConnectionProperties(conn);
            DoRemove(conn.Database);
        }

        internal void DoRemove(IDatabaseHolder database)
        {
            ValidateDatabase(database);
            DoRemove(database.ConnectionProperties);
        }

        // CompletionEngine has an IEnumerable<string> specifically for its databases, so we can't actually make this private
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode" )]
        internal ICollection<string> GetDatabaseNamesCollection()
        {
            // This takes the lock and returns a snapshot copy of the keys, so later adds and
            // removes do not disturb it. On an empty server it returns a new empty list.
            lock (m_Sync)
            {
                return m_DatabaseHolders == null ?
                    new List<string>(0) :
                    new List<string>(((IDictionary<string, IDatabaseHolder>)m_DatabaseHolders).Keys);
            }
        }

        #region IEnumerable<IDatabaseHolder> Members

        IEnumerator<IDatabaseHolder> IEnumerable<IDatabaseHolder>.GetEnumerator()
        {
            lock (m_Sync)
            {
                // The enumerator runs over a snapshot copy, so changes made during iteration do
                // not disturb it. The lock only covers taking the copy.
                return GetDatabaseStatusesCollection().GetEnumerator();
            }
        }

        #endregion

        #region IEnumerable< members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<IDatabaseHolder>)this).GetEnumerator();
        }

        #endregion

        internal ICollection<IDatabaseHolder> GetDatabaseStatusesCollection()
        {
            lock (m_Sync)
            {
                return (m_DatabaseHolders == null ?
                    new List<IDatabaseHolder>() :
                    new List<IDatabaseHolder>(m_DatabaseHolders.Values));
            }
        }
    }
}
