using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// Represents the databases on specific servers that have been blacklisted.
    /// </summary>
    public class BlacklistedDatabases : IEnumerable<BlacklistedDatabaseSet>, IXmlSpitter
    {
        /// <summary>
        /// Keyed by canonical server name. A server stays in the map only while it is wholly
        /// blacklisted or still lists a database.
        /// </summary>
        private readonly IDictionary<string, BlacklistedDatabaseSet> _blacklistedTables;
        /// <summary>
        /// Each event is stored under its own static key object below. Only the key's identity
        /// matters, so the keys must never be shared between events.
        /// </summary>
        private readonly EventHandlerSet _eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());

        private static readonly object _databaseBlacklistedKey = new object();
        private static readonly object _databasePermittedKey = new object();
        private static readonly object _serverBlacklistedKey = new object();
        private static readonly object _serverPermittedKey = new object();
        private static readonly object _modifiedKey = new object();

        #region Constructing

        /// <summary>
        /// Initializes a new instance of the <see cref="BlacklistedDatabases"/> class.
        /// </summary>
        internal BlacklistedDatabases()
        {
            // Keys compare case-insensitively under the current UI culture, so "SERVER1" and
            // "server1" share one set. Sorting makes Servers, enumeration and XML come out in name
            // order.
            _blacklistedTables = new SortedDictionary<string, BlacklistedDatabaseSet>(StringComparer.Create(CultureInfo.CurrentUICulture, true));
        }

        internal BlacklistedDatabases(XmlReader reader)
            : this()
        {
            // Skips the XML declaration, whitespace and comments until the first element, which is
            // expected to be BlacklistedDatabases.
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();

            // An empty <BlacklistedDatabases/> has no end tag, so ReadStartElement/ReadEndElement
            // would fail on it. Step past it instead.
            if (!reader.IsEmptyElement)
            {
                reader.ReadStartElement("BlacklistedDatabases");

                var done = false;
                while (!done)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // This branch does not read itself, so the set's constructor must move
                            // the reader past its element or the loop never ends.
                            var set = new BlacklistedDatabaseSet(reader);
                            // Add throws ArgumentException if two elements name the same server
                            // under the case-insensitive comparer.
                            _blacklistedTables.Add(set.Server, set);
                            break;
                        case XmlNodeType.EndElement:
                            done = true;
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }

                // Consumes the closing tag and leaves the reader on the node after it.
                reader.ReadEndElement();
            }
            else
            {
                reader.Read();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Occurs when this instance is modified.
        /// </summary>
        public event EventHandler<EventArgs> Modified
        {
            add { _eventHandlers.AddHandler(_modifiedKey, value); }
            remove { _eventHandlers.RemoveHandler(_modifiedKey, value); }
        }

        private void FireModifiedEvent()
        {
            _eventHandlers.Fire(_modifiedKey, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when a database is blacklisted.
        /// </summary>
        public event EventHandler<BlacklistEventArgs> DatabaseBlacklisted
        {
            add { _eventHandlers.AddHandler(_databaseBlacklistedKey, value); }
            remove { _eventHandlers.RemoveHandler(_databaseBlacklistedKey, value); }
        }

        /// <summary>
        /// The specific event is raised before Modified, so Modified listeners see the change
        /// already announced.
        /// </summary>
        private void FireDatabaseBlacklistedEvent(string serverName, string databaseName)
        {
            _eventHandlers.Fire(_databaseBlacklistedKey, this, new BlacklistEventArgs(serverName, databaseName));
            FireModifiedEvent();
        }

        /// <summary>
        /// Occurs when a database is permitted.
        /// </summary>
        public event EventHandler<BlacklistEventArgs> DatabasePermitted
        {
            add { _eventHandlers.AddHandler(_databasePermittedKey, value); }
            remove { _eventHandlers.RemoveHandler(_databasePermittedKey, value); }
        }

        private void FireDatabasePermittedEvent(string serverName, string databaseName)
        {
            _eventHandlers.Fire(_databasePermittedKey, this, new BlacklistEventArgs(serverName, databaseName));
            FireModifiedEvent();
        }

        /// <summary>
        /// Occurs when a server is blacklisted.
        /// </summary>
        public event EventHandler<BlacklistEventArgs> ServerBlacklisted
        {
            add { _eventHandlers.AddHandler(_serverBlacklistedKey, value); }
            remove { _eventHandlers.RemoveHandler(_serverBlacklistedKey, value); }
        }

        private void FireServerBlacklistedEvent(string serverName)
        {
            _eventHandlers.Fire(_serverBlacklistedKey, this, new BlacklistEventArgs(serverName));
            FireModifiedEvent();
        }

        /// <summary>
        /// Occurs when a server is permitted.
        /// </summary>
        public event EventHandler<BlacklistEventArgs> ServerPermitted
        {
            add { _eventHandlers.AddHandler(_serverPermittedKey, value); }
            remove { _eventHandlers.RemoveHandler(_serverPermittedKey, value); }
        }

        private void FireServerPermittedEvent(string serverName)
        {
            _eventHandlers.Fire(_serverPermittedKey, this, new BlacklistEventArgs(serverName));
            FireModifiedEvent();
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Null and empty names throw different exceptions, so callers can tell them apart.
        /// </summary>
        static private void CheckServerNameArgument(string serverName)
        {
            if (serverName == null)
                throw new ArgumentNullException("serverName");

            if (serverName.Length == 0)
                throw new ArgumentException("Cannot use an empty string as a server name.", "serverName");
        }

        /// <summary>
        /// Only the server is validated here. A null or empty database is handled by each caller
        /// returning early.
        /// </summary>
        private void CheckArguments(string serverName, string databaseName)
        {
            CheckServerNameArgument(serverName);
        }

        static private void CheckConnectionArgument(ConnectionProperties conn)
        {
            if (((ConnectionProperties)null) == conn)
                throw new ArgumentNullException("conn");
        }

        #endregion

        #region Blacklisting

        /// <summary>
        /// Blacklists the specified database.
        /// </summary>
        /// <param name="conn">Defines the database to blacklist.</param>
        public void BlacklistDatabase(ConnectionProperties conn)
        {
            CheckConnectionArgument(conn);

            // The case-sensitivity flag only matters if this creates the server's set.
            BlacklistDatabase(conn.Server, conn.Database, conn.IsCaseSensitiveInstance.IsTrue);
        }

        /// <summary>
        /// Blacklists the specified database on the specified server.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        /// <param name="databaseName">Defines the name of the database.</param>
        public void BlacklistDatabase(string serverName, string databaseName)
        {
            // Assumes a case-insensitive instance.
            BlacklistDatabase(serverName, databaseName, false);
        }

        /// <summary>
        /// Blacklists the specified database on the specified server.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="isCaseSensitive">If set to <c>true</c> the database is assumed to reside on a case-sensitive instance of Sql Server.</param>
        public void BlacklistDatabase(string serverName, string databaseName, bool isCaseSensitive)
        {
            CheckArguments(serverName, databaseName);

            // An empty or null database name is silently ignored and raises no event.
            if (databaseName == null || databaseName.Length == 0)
                return;

            // Aliases of the local machine are folded first, so ".", "(local)" and "localhost" all
            // share one set.
            serverName = GetCanonicalServerName(serverName);

            // Blacklisting something already covered, either listed or under a whole-server block,
            // raises no event.
            if (IsBlacklisted(serverName, databaseName))
                return;

            BlacklistedDatabaseSet set;
            // An existing set keeps its original case-sensitivity. isCaseSensitive applies only
            // when a set is created.
            if (HasBlacklistedDatabases(serverName))
                set = this[serverName];
            else
            {
                set = new BlacklistedDatabaseSet(serverName, isCaseSensitive);
                _blacklistedTables.Add(serverName, set);
            }

            set.DoAdd(databaseName);

            FireDatabaseBlacklistedEvent(serverName, databaseName);
        }

        /// <summary>
        /// Blacklists all access to the specified server.
        /// </summary>
        /// <param name="conn">Defines the server to blacklist.</param>
        public void BlacklistServer(ConnectionProperties conn)
        {
            CheckConnectionArgument(conn);

            BlacklistServer(conn.Server, conn.IsCaseSensitiveInstance.IsTrue);
        }

        /// <summary>
        /// Blacklists access to the specified server.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        public void BlacklistServer(string serverName)
        {
            BlacklistServer(serverName, false);
        }

        /// <summary>
        /// Blacklists access to the specified server.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        /// <param name="isCaseSensitive">If set to <c>true</c>the database instance is assumed to be case-sensitive.</param>
        public void BlacklistServer(string serverName, bool isCaseSensitive)
        {
            CheckServerNameArgument(serverName);

            serverName = GetCanonicalServerName(serverName);

            var set = this[serverName];
            if (set == null)
            {
                // Creates a set with no databases but marked whole-server.
                set = new BlacklistedDatabaseSet(serverName, true, isCaseSensitive);
                _blacklistedTables.Add(serverName, set);
                FireServerBlacklistedEvent(serverName);
            }
            else
            {
                // The event fires only when the flag actually changes.
                if (!set.IsWholeServerBlacklisted)
                {
                    set.IsWholeServerBlacklisted = true;
                    FireServerBlacklistedEvent(serverName);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified database is blacklisted.
        /// </summary>
        /// <param name="conn">Defines the database.</param>
        /// <returns>
        ///     <c>true</c> if the database is blacklisted; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBlacklisted(ConnectionProperties conn)
        {
            CheckConnectionArgument(conn);

            return IsBlacklisted(conn.Server, conn.Database);
        }

        private string GetCanonicalServerName(string serverName)
        {
            // Uses the same comparer as the dictionary so alias matching agrees with key lookup.
            // "." is matched exactly.
            var canon = StringComparer.Create(CultureInfo.CurrentUICulture, true);
            // For example, "LocalHost" on a machine named DEV01 becomes "DEV01".
            if ((serverName == ".") || canon.Compare(serverName, "(local)") == 0 || canon.Compare(serverName, "localhost") == 0)
                serverName = Environment.MachineName;
            return serverName;
        }

        /// <summary>
        /// Determines whether the specified database on the specified server is blacklisted.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        /// <param name="databaseName">Specifies the name of the database.</param>
        /// <returns>
        ///     <c>true</c> if the database is blacklisted; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBlacklisted(string serverName, string databaseName)
        {
            CheckArguments(serverName, databaseName);

            if (databaseName == null || databaseName.Length == 0)
                return false;

            serverName = GetCanonicalServerName(serverName);

            BlacklistedDatabaseSet set = this[serverName];

            // A whole-server block covers every database, listed or not.
            return set != null && (set.IsWholeServerBlacklisted || set.ContainsDatabase(databaseName));
        }

        /// <summary>
        /// Determines whether the specified server is blacklisted.
        /// </summary>
        /// <param name="serverName">Specifies the name of the server.</param>
        /// <returns>
        ///     <c>true</c> if the server is blacklisted; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBlacklisted(string serverName)
        {
            CheckServerNameArgument(serverName);

            serverName = GetCanonicalServerName(serverName);

            var set = this[serverName];
            // Only a whole-server block counts. A server with just individual databases listed
            // returns false.
            return (set != null) && set.IsWholeServerBlacklisted;
        }

        /// <summary>
        /// Determines whether the specified server has any blacklisting against it,
        /// if it doesn't then all connections to it are permitted. 
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <returns>
        /// 	<c>true</c> if the specified server has any blacklisting; otherwise, <c>false</c>.
        /// </returns>
        public bool HasBlacklistedDatabases(string serverName)
        {
            CheckServerNameArgument(serverName);

            // The indexer folds local aliases, so callers may pass any of them.
            return this[serverName] != null;
        }

        #endregion

        #region  Whitelisting

        /// <summary>
        /// Removes a database from the list of blacklisted databases.
        /// </summary>
        /// <param name="conn">Defines the database to be permitted.</param>
        public void PermitDatabase(ConnectionProperties conn)
        {
            CheckConnectionArgument(conn);

            PermitDatabase(conn.Server, conn.Database);
        }

        /// <summary>
        /// Removes a database from the blacklist.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        /// <param name="databaseName">Specifies the name of the database.</param>
        public void PermitDatabase(string serverName, string databaseName)
        {
            CheckArguments(serverName, databaseName);

            if (databaseName == null || databaseName.Length == 0)
                return;

            serverName = GetCanonicalServerName(serverName);

            // Nothing to do and no event when neither the database nor its server is blacklisted.
            if (!IsBlacklisted(serverName, databaseName))
                return;

            BlacklistedDatabaseSet set = this[serverName];
            if (set == null)
                return;

            set.DoRemove(databaseName);
            // Drops the set once it carries no blacklisting, so HasBlacklistedDatabases turns
            // false for the server.
            if (set.Count == 0 && !set.IsWholeServerBlacklisted)
                _blacklistedTables.Remove(serverName);

            FireDatabasePermittedEvent(serverName, databaseName);
        }

        /// <summary>
        /// Removes a server from the list of blacklisted servers.
        /// </summary>
        /// <param name="conn">Defines the server to be permitted.</param>
        public void PermitServer(ConnectionProperties conn)
        {
            CheckConnectionArgument(conn);

            PermitServer(conn.Server);
        }

        /// <summary>
        /// Removes a server from the list of blacklisted servers.
        /// </summary>
        /// <param name="serverName">Defines the name of the server.</param>
        public void PermitServer(string serverName)
        {
            CheckServerNameArgument(serverName);

            serverName = GetCanonicalServerName(serverName);

            var set = this[serverName];

            if (set != null && set.IsWholeServerBlacklisted)
            {
                // Individually listed databases stay blacklisted. The set is removed only when
                // none remain.
                set.IsWholeServerBlacklisted = false;

                if (set.Count == 0)
                    _blacklistedTables.Remove(serverName);

                FireServerPermittedEvent(serverName);
            }
        }
        #endregion

        /// <summary>
        /// Gets the databases blacklisted for the specified server.
        /// </summary>
        /// <param name="serverName">Specifies the server.</param>
        /// <returns>
        /// A collection of blacklisted databases or null if none
        /// </returns>
        public BlacklistedDatabaseSet this[string serverName]
        {
            get
            {
                CheckServerNameArgument(serverName);

                // Callers may pass an alias or a raw name. Returns null when the server has no
                // set.
                serverName = GetCanonicalServerName(serverName);

                BlacklistedDatabaseSet set;
                _blacklistedTables.TryGetValue(serverName, out set);
                return set;
            }
        }

        public IList<string> Servers
        {
            // Returns a copy, so callers may change it, and ToXml can iterate it while reading
            // sets.
            get { return new List<string>(_blacklistedTables.Keys); }
        }

        #region IXmlSpitter Members

        public void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement("BlacklistedDatabases");

            foreach (string serverName in Servers)
            {
                var set = this[serverName];
                // Sets holding no blacklisting are not written, so the saved list carries only
                // real entries.
                if (set.Count > 0 || set.IsWholeServerBlacklisted)
                    set.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

        #endregion
        #region IEnumerable<BlacklistedDatabaseSet> Members

        /// <summary>
        /// Live view in sorted server order. Changing the blacklist during enumeration makes the
        /// enumerator throw InvalidOperationException.
        /// </summary>
        IEnumerator<BlacklistedDatabaseSet> IEnumerable<BlacklistedDatabaseSet>.GetEnumerator()
        {
            return _blacklistedTables.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Same live view as the generic enumerator.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _blacklistedTables.Values.GetEnumerator();
        }

        #endregion
    }
}
