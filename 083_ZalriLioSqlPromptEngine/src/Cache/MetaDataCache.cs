using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;
using ZalriLio.SqlPrompt.SQL;
using ZalriLio.Shared.Utils.Threading;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    public sealed class MetaDataCache : IDisposable, IEnumerable<Server>, IXmlSpitter
    {
        private static MetaDataCache _cache;
        private int _inMemoryLimit = 5;        
        private string _directory;

        private IDictionary<string, Server> _servers;
        private LinkedList<IDatabaseHolder> _mruList;
        private IDictionary<IDatabaseHolder, int> _accessCount;

        private readonly object _lock = new Object();

        private bool _persistPasswords;
        private bool _autoRefresh;
        private bool _disposing;
        private int _cacheVersionNumber = 3000;
        private ConfigurableThreadPool _threadPool;
        private bool _disposed;
        private EventHandlerSet _handleSet;
        private BlacklistedDatabases _blacklistedDatabases;
        private IAuthenticationTokenProvider _authenticationTokenProvider;
        private DateTime _timeLastWritten = DateTime.MinValue;

        private readonly EventHandler _onDatabaseUpdateStarted;
        private readonly EventHandler _onDatabaseUpdateFinished;
        private readonly ErrorEventHandler _onDatabaseUpdateFailed;
        private readonly Shared.Utils.StatusEventHandler _onDatabaseStatus;
        private readonly EventHandler _onDatabaseHibernated;
        private readonly EventHandler _onDatabaseAwakened;
        private readonly EventHandler<BlacklistEventArgs> _onBlacklistEvent;
        private readonly EventHandler<EventArgs> _onBlacklistModified;
        private static readonly log4net.ILog log = LogService.GetLogger("ZalriLio.SqlPrompt.Engine.Cache.MetaDataCache");

        private readonly Object _databaseUpdateStartedEvent = new Object();
        private readonly Object _databaseUpdateFinishedEvent = new Object();
        private readonly Object _databaseUpdateFailedEvent = new Object();
        private readonly Object _databaseStatusEvent = new Object();
        private readonly Object _databaseHibernatedEvent = new Object();
        private readonly Object _databaseAwakenedEvent = new Object();
        private readonly Object _databaseRemovedEvent = new Object();
        private readonly Object _clearingEvent = new Object();
        private readonly Object _clearedEvent = new Object();
        private bool _saving;
        private static readonly object DefaultCacheLock = new object();
        private EventHandler _onDispose;

        #region Constructors and factory        
        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <remarks>All implementations of IDatabase <see cref="MetaDataCache">must not</see> call
        /// <see cref="M:MetaDataCache.GetCache()">MetaDataCache.GetCache()</see> because this will
        /// cause a deadlock.</remarks>
        internal static MetaDataCache GetCache()
        {
            // Creation and replacement of the single instance are serialised on DefaultCacheLock.
            // Dispose takes the same lock when it resets _cache.
            lock (DefaultCacheLock)
            {
                try
                {
                    if (_cache == null)
                    {
                        // The first call loads the shared file inside the constructor. Any
                        // IDatabase code that reaches GetCache from there would need
                        // DefaultCacheLock again, hence the warning above.
                        _cache = new MetaDataCache(StorageFolders.GetCacheFolderPath(), true);
                    }

                    return _cache;
                }
                catch (MutexManagerException mutexException)
                {
                    LogService.ReportException(mutexException);

                    //This error happens if the version of .net running on the machine is incorrect.
                    //We are providing a cache, which is lightweight and will be able to start
                    //for the user to have a prompt functioning, although not the greatest
                    _cache = new MetaDataCache(StorageFolders.GetCacheFolderPath(), false);
                    // This fallback builds a cache that does not load from disk, so the tool can
                    // still run with an empty cache.
                    return _cache;
                }
                catch (SqlException sqlException)
                {
                    LogService.ReportException(sqlException);
                    // A SqlException during loading gets the same fallback: an empty cache that is
                    // not loaded from disk.
                    _cache = new MetaDataCache(StorageFolders.GetCacheFolderPath(), false);
                    return _cache;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        internal MetaDataCache(string cacheDirectory, bool load)
        {
            _directory = cacheDirectory;

            // Server names are matched case-insensitively under the current UI culture. The same
            // comparer is used again when the cache is reloaded from XML.
            _servers = new Dictionary<string, Server>(StringComparer.Create(CultureInfo.CurrentUICulture, true));
            _mruList = new LinkedList<IDatabaseHolder>();
            _accessCount = new Dictionary<IDatabaseHolder, int>();

            _onBlacklistEvent = OnBlacklistEvent;
            _onBlacklistModified = OnBlacklistModified;

            _blacklistedDatabases = new BlacklistedDatabases();
            SubscribeToBlacklistEvents();

            // Background work runs on one worker thread at lowest priority. Disposing the pool
            // does not wait for that thread to exit.
            _threadPool = new ConfigurableThreadPool(1, ThreadPriority.Lowest, true) { WaitForExitOnDispose = false };

            // Handlers for all the cache events are kept in one synchronized set, keyed by the
            // private event objects below.
            _handleSet = EventHandlerSet.Synchronized(new EventHandlerSet());

            _onDispose = OnDispose;
            _onDatabaseUpdateStarted = DatabaseOnUpdateStarted;
            _onDatabaseUpdateFinished = DatabaseOnUpdateFinished;
            _onDatabaseUpdateFailed = DatabaseOnUpdateFailed;
            _onDatabaseStatus = DatabaseOnStatus;
            _onDatabaseHibernated = DatabaseOnHibernated;
            _onDatabaseAwakened = DatabaseOnAwakened;

            // The blacklist and the database event handlers are set up before Load, because
            // loading creates databases and subscribes these handlers to them.
            if (load)
            {
                Load();
            }

            // The cache disposes itself on AppDomain unload or process exit. Dispose removes these
            // subscriptions again.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.DomainUnload += _onDispose;
            currentDomain.ProcessExit += _onDispose;
        }
        #endregion        

        /// <summary>
        /// Gets the object that guards the cache's state.
        /// </summary>
        internal object Lock
        {
            get { return _lock; }
        }

        void SubscribeToBlacklistEvents()
        {
            _blacklistedDatabases.DatabaseBlacklisted += _onBlacklistEvent;
            _blacklistedDatabases.ServerBlacklisted += _onBlacklistEvent;
            _blacklistedDatabases.Modified += _onBlacklistModified;
        }

        private static string GetMutexName()
        {
            return @"Local\84AF0FED-4408-47a3-BDB8-46E16EF5F667";
        }

        internal void WaitForMutex()
        {
            Mutex cacheLoadingMutex = null;
            try
            {
                try
                {
                    cacheLoadingMutex = MutexManager.GetInstance().CreateOrOpenMutex(GetMutexName());
                    // The 20-second wait is not checked. After a timeout the freshness check still
                    // runs, just without holding the mutex.
                    cacheLoadingMutex.WaitOne(20000);
                }
                catch (MutexManagerException mutexManagerException)
                {
                    LogService.ReportException(mutexManagerException);
                }
                catch (AbandonedMutexException) { }

                string filePath = CacheFilename;
                // The cache reloads only when the shared file is newer than the last time this
                // instance read or wrote it, and not while this instance is loading. This is what
                // picks up changes written by other processes.
                if (File.Exists(filePath) && File.GetLastWriteTime(filePath) > _timeLastWritten && _saving == false)
                {
                    LoadFromFile(filePath, true);
                }               
            }
            catch (MetaDataCacheException) { }
            catch (IOException) { }
            catch (XmlException) { }
            catch (UnauthorizedAccessException) { }
            finally
            {
                MutexManager.ReleaseMutex(cacheLoadingMutex);
            }
        }

        void Load()
        {
            string filePath = CacheFilename;
            if (!File.Exists(filePath))
            {
                return;
            }

            try
            {
                LoadFromFile(filePath);
            }
            catch (MetaDataCacheException metaDataCacheException)
            {
                LogService.ReportException(metaDataCacheException);
            }
        }

        void LoadFromFile(string filename, bool calledFromWaitForMutex)
        {
            if (filename == null) { throw new ArgumentNullException("filename"); }

            lock (_lock)
            {
                // _saving is set for the whole load. During it, InitializeDatabase calls
                // SaveToFile for every database, and those saves return at once instead of
                // rewriting the file being read.
                _saving = true;
            }

            Mutex cacheLoadingMutex = null;
            try
            {
                // The named mutex guards only the shared cache file. Loading any other file does
                // not coordinate with other processes.
                if (filename == CacheFilename)
                {
                    try
                    {
                        cacheLoadingMutex = MutexManager.GetInstance().CreateOrOpenMutex(GetMutexName());
                        // The wait gives up after 20 seconds and the load goes ahead whether or
                        // not the mutex was obtained. An abandoned mutex is treated as acquired.
                        cacheLoadingMutex.WaitOne(20000);
                    }
                    catch (MutexManagerException mutexManagerException)
                    {
                        LogService.ReportException(mutexManagerException);
                    }
                    catch (AbandonedMutexException) { }

                    // The file time is taken while the mutex is held and before reading.
                    // WaitForMutex then reloads only when another process writes the file after
                    // this point.
                    _timeLastWritten = File.GetLastWriteTime(filename);
                }

                using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (XmlReader reader = new XmlTextReader(fileStream))
                    {
                        if (calledFromWaitForMutex)
                        {
                            FromXmlWithCacheLoadingMutex(reader);
                        }
                        else
                        {
                            LoadFromXml(reader);
                        }
                    }
                }
            }          
            catch (AbandonedMutexException) { } //This probably doesn't mean that the cache is corrupt
            catch (ArgumentException argumentException)
            {
                LogService.ReportException(argumentException);
                throw new MetaDataCacheException(string.Format(CultureInfo.CurrentUICulture, MetaDataCacheResources.Err_InvalidPath, filename), argumentException);
            }
            catch (FileNotFoundException fileNotFoundException)
            {
                LogService.ReportException(fileNotFoundException);
                throw new MetaDataCacheException(string.Format(CultureInfo.CurrentUICulture, MetaDataCacheResources.Err_FileNotFound, filename), fileNotFoundException);
            }
            catch (IOException ioException)
            {
                LogService.ReportException(ioException);
                throw new MetaDataCacheException(string.Format(CultureInfo.CurrentUICulture, MetaDataCacheResources.Err_IOError, filename, ioException.Message), ioException);
            }
            catch (SecurityException securityException)
            {
                LogService.ReportException(securityException);
                throw new MetaDataCacheException(string.Format(CultureInfo.CurrentUICulture, MetaDataCacheResources.Err_Security, filename, securityException.Message), securityException);
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                LogService.ReportException(unauthorizedAccessException);
                throw new MetaDataCacheException(string.Format(CultureInfo.CurrentUICulture, MetaDataCacheResources.Err_AccessDenied, filename), unauthorizedAccessException);
            }
            catch (XmlException xmlException)
            {
                LogService.ReportException(xmlException);
                throw new MetaDataCacheException(string.Format(CultureInfo.CurrentUICulture, MetaDataCacheResources.Err_Xml, filename, xmlException.Message), xmlException);
            }
            finally
            {
                // The mutex is released and _saving is cleared on every path, including the
                // rethrown MetaDataCacheException, so later saves are not blocked for good.
                MutexManager.ReleaseMutex(cacheLoadingMutex);

                lock (_lock)
                {
                    _saving = false;
                }
            }
        }       

        /// <summary>
        /// Reads the cache from the given XML file.
        /// </summary>
        /// <param name="filename">The file whence the cache is read.</param>
        public void LoadFromFile(string filename)
        {
            LoadFromFile(filename, false);
        }

        #region Events
        /// <summary>
        /// Emitted when a database starts updating.
        /// </summary>
        public event EventHandler<DatabaseHolderEventArgs> DatabaseUpdateStarted
        {
            add { _handleSet.AddHandler(_databaseUpdateStartedEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseUpdateStartedEvent, value); }
        }

        private void OnDatabaseUpdateStarted(IDatabaseHolder database)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(database == null
                              ? "OnDatabaseUpdateStarted( null )"
                              : string.Format("OnDatabaseUpdateStarted( [{0}].[{1}] )", database.ServerName, database.DatabaseName));
            }

            _handleSet.Fire(_databaseUpdateStartedEvent, this, new DatabaseHolderEventArgs(database));
        }

        /// <summary>
        /// Emitted when a database finished updating.
        /// </summary>
        public event EventHandler<DatabaseHolderEventArgs> DatabaseUpdateFinished
        {
            add { _handleSet.AddHandler(_databaseUpdateFinishedEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseUpdateFinishedEvent, value); }
        }

        private void OnDatabaseUpdateFinished(IDatabaseHolder database)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(database == null
                                ? "OnDatabaseUpdateFinished( null )"
                                : string.Format("OnDatabaseUpdateFinished( [{0}].[{1}] )", database.ServerName, database.DatabaseName));
            }

            _handleSet.Fire(_databaseUpdateFinishedEvent, this, new DatabaseHolderEventArgs(database));
        }

        /// <summary>
        /// Emitted when an error occurs whilst updating a database.
        /// </summary>
        public event EventHandler<DatabaseHolderErrorEventArgs> DatabaseUpdateFailed
        {
            add { _handleSet.AddHandler(_databaseUpdateFailedEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseUpdateFailedEvent, value); }
        }

        private void OnDatabaseUpdateFailed(IDatabaseHolder database, Exception ex)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug(database == null
                                 ? "OnDatabaseUpdateFailed( null )"
                                 : string.Format("OnDatabaseUpdateFailed( [{0}].[{1}] )", database.ServerName, database.DatabaseName),
                             ex);
            }

            _handleSet.Fire(_databaseUpdateFailedEvent, this, new DatabaseHolderErrorEventArgs(database, ex));
        }

        /// <summary>
        /// Emitted when a database transmits status updates.
        /// </summary>
        public event EventHandler<DatabaseHolderStatusEventArgs> DatabaseStatus
        {
            add { _handleSet.AddHandler(_databaseStatusEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseStatusEvent, value); }
        }

        private void OnDatabaseStatus(IDatabaseHolder database, Shared.Utils.StatusEventArgs status)
        {
            _handleSet.Fire(_databaseStatusEvent, this, new DatabaseHolderStatusEventArgs(database, status));
        }

        /// <summary>
        /// Emited when a database is hibernated.
        /// </summary>
        public event EventHandler<DatabaseHolderEventArgs> DatabaseHibernated
        {
            add { _handleSet.AddHandler(_databaseHibernatedEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseHibernatedEvent, value); }
        }

        private void OnDatabaseHibernated(IDatabaseHolder database)
        {
            _handleSet.Fire(_databaseHibernatedEvent, this, new DatabaseHolderEventArgs(database));
        }

        /// <summary>
        /// Emited when a database is awakened.
        /// </summary>
        public event EventHandler<DatabaseHolderEventArgs> DatabaseAwakened
        {
            add { _handleSet.AddHandler(_databaseAwakenedEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseAwakenedEvent, value); }
        }

        private void OnDatabaseAwakened(IDatabaseHolder database)
        {
            _handleSet.Fire(_databaseAwakenedEvent, this, new DatabaseHolderEventArgs(database));
        }

        /// <summary>
        /// Emitted when a database is removed from the cache. The <see cref="IDatabaseHolder"/>
        /// exists only to describe the database that has been removed; it will not be returned from
        /// calls to <see cref="GetDatabase(ConnectionProperties)"/>.
        /// </summary>
        public event EventHandler<DatabaseHolderEventArgs> DatabaseRemoved
        {
            add { _handleSet.AddHandler(_databaseRemovedEvent, value); }
            remove { _handleSet.RemoveHandler(_databaseRemovedEvent, value); }
        }

        private void OnDatabaseRemoved(IDatabaseHolder database)
        {
            _handleSet.Fire(_databaseRemovedEvent, this, new DatabaseHolderEventArgs(database));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the directory in which working files are stored.
        /// </summary>
        public string CacheDirectory
        {
            get { return _directory; }
            set
            {
                lock (_lock)
                {
                    _directory = value;
                    // Every setting change is saved to the shared file right away. Save failures
                    // are ignored.
                    SaveWithoutException(CacheFilename);
                }
            }
        }

        /// <summary>
        /// Gets the filename of the cache in use.
        /// </summary>
        public string CacheFilename
        {
            get { return Path.Combine(_directory, "SQL Prompt Meta Data.cache"); }
        }

        /// <summary>
        /// Gets or sets whether the cache will update its database data immediately upon first retrieval.
        /// </summary>
        public bool AutoRefreshOnFirstRetrieve
        {
            get { return _autoRefresh; }
            set
            {
                lock (_lock)
                {
                    _autoRefresh = value;
                    SaveWithoutException(CacheFilename);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the cache should persist passwords in opaque form to the file.
        /// </summary>
        public bool PersistPasswords
        {
            get { return _persistPasswords; }
            set
            {
                lock (_lock)
                {
                    _persistPasswords = value;
                    SaveWithoutException(CacheFilename);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of databases of which the cache keeps meta-data in memory.
        /// </summary>
        public int InMemoryLimit
        {
            get { return _inMemoryLimit; }
            set
            {
                // The limit is at least 2. Lowering it hibernates the least recently used
                // databases at once and saves the file.
                if (value < 2) { throw new ArgumentOutOfRangeException("value"); }

                lock (_lock)
                {
                    _inMemoryLimit = value;
                    HibernateObsoleteDatabases();
                    SaveWithoutException(CacheFilename);
                }
            }
        }

        /// <summary>
        /// Gets the number of awake databases resident in the cache's memory.
        /// </summary>
        public int InMemoryCount
        {
            get
            {
                int count = 0;
                lock (_lock)
                {
                    // Copies are taken so that enumeration is not disturbed if server or database
                    // collections change during the count.
                    foreach (Server serverMetaData in new List<Server>(_servers.Values))
                    {
                        foreach (IDatabaseHolder m in new List<IDatabaseHolder>(serverMetaData.GetDatabaseStatusesCollection()))
                        {
                            if (!m.IsHibernated) { count++; }
                        }
                    }
                }
                return count;
            }
        }
        #endregion

        /// <summary>
        /// The blacklist of databases which will not be updated from a <see cref="LoadFromFile(string)"/>, or
        /// from the periodic automatic updates of the cache.
        /// </summary>
        public BlacklistedDatabases BlacklistedDatabases
        {
            // The blacklist is first brought up to date from the shared file when that file is
            // newer.
            get { WaitForMutex(); return _blacklistedDatabases; }
        }

        /// <summary>
        /// Querie the blacklist for the existence of a particular database's metadata.
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="databaseName"></param>
        /// <returns>True if the database is blacklisted, false otherwise.</returns>
        public bool IsBlacklisted(string serverName, string databaseName)
        {
            return _blacklistedDatabases.IsBlacklisted(serverName, databaseName);
        }

        /// <summary>
        /// Querie the blacklist for the existence of a particular database's metadata.
        /// </summary>
        /// <param name="conn">Connection properties of database being queried.</param>
        /// <returns>True if the database is blacklisted, false otherwise.</returns>
        public bool IsBlacklisted(ConnectionProperties conn)
        {
            return _blacklistedDatabases.IsBlacklisted(conn);
        }

        /// <summary>
        /// Determine whether a particular server has been blacklisted. A server will be
        /// blacklisted if there exists no known database that can be connected to via
        /// that server. One can still query databases on that server if they know the
        /// username/password and the database name.
        /// </summary>
        /// <param name="serverName">The name of the server in question.</param>
        public bool IsBlacklisted(string serverName)
        {
            return _blacklistedDatabases.IsBlacklisted(serverName);
        }

        /// <summary>
        /// Checks the parameters of a call into MetaDataCache for correctness.
        /// </summary>
        private static void CheckCacheParameters(string serverName, string databaseName)
        {
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }

            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }
        }

        /// <summary>
        /// Retrieves the names of all databases held in cache on a particular server.
        /// </summary>
        /// <param name="serverName">The name of the server to query.</param>
        public ICollection<string> GetCachedDatabaseNamesForServer(string serverName)
        {
            // A null server name gives an empty list and is not treated as an error.
            if (serverName == null)
            {
                return new List<string>(0);
            }

            try
            {
                Server server;
                // This lookup runs without taking _lock. It returns a copy of the names, so the
                // caller is not exposed to later changes.
                _servers.TryGetValue(serverName, out server);
                return server == null ? new List<string>(0) : new List<string>(server.GetDatabaseNamesCollection());
            }
            catch (KeyNotFoundException)
            {
                return new List<string>(0);
            }
        }

        /// <summary>
        /// Determines whether data is available in the cache for a database.
        /// </summary>
        /// <param name="serverName">The name of the server in question.</param>
        /// <param name="databaseName">The name of the database in question.</param>
        /// <returns>True if data is available in the cache for the given database, false otherwise.</returns>
        public bool IsCached(string serverName, string databaseName)
        {
            if (serverName == null || databaseName == null)
            {
                return false;
            }

            Server dbm;

            lock (_lock)
            {
                // The shared file is checked for updates from other processes before answering, so
                // the result reflects the latest saved state.
                WaitForMutex();

                _servers.TryGetValue(serverName, out dbm);

                if (dbm == null)
                {
                    return false;
                }
                
                return dbm.ContainsDatabase(databaseName);
            }
        }

        static void CheckCacheParameters(ConnectionProperties conn)
        {
            if (null == conn)
            {
                throw new ArgumentNullException("conn");
            }
        }

        /// <summary>
        /// Determines whether data is available in the cache for a database.
        /// </summary>
        /// <param name="conn">The attributes of the database being queried.</param>
        /// <returns>True if data is available in the cache for the given database, false otherwise.</returns>
        public bool IsCached(ConnectionProperties conn)
        {
            CheckCacheParameters(conn);
            return IsCached(conn.Server, conn.Database);
        }

        internal IDatabaseHolder GetDatabase(ILinkedServerInfo linkedServer, string databaseName)
        {
            return GetDatabase(linkedServer.SqlServerInstanceName, databaseName);
        }

        /// <summary>
        /// Gets the meta-data for a specified database.
        /// </summary>
        /// <param name="serverName">The name of the database's server.</param>
        /// <param name="databaseName">The name of the database.</param>
        /// <returns>The database's meta-data.</returns>
        public IDatabaseHolder GetDatabase(string serverName, string databaseName)
        {
            return GetDatabase(serverName, databaseName, true);
        }

        internal IDatabaseHolder GetDatabase(ILinkedServerInfo linkedServer, string databaseName, bool bleatIfBlacklisted)
        {
            return GetDatabase(linkedServer.SqlServerInstanceName, databaseName, null, bleatIfBlacklisted);
        }

        /// <summary>
        /// Gets the meta-data for a specified database. If the databaseName is not specified, an initial database may be chosen automatically.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="databaseName">The name of the database. If not specified, the user's default database may be chosen.</param>
        /// <param name="bleatIfBlacklisted">If set to false, no bleating will take place.</param>
        /// <returns>The database's meta-data, or null if the bleatIfBlacklisted is false.</returns>
        public IDatabaseHolder GetDatabase(string serverName, string databaseName, bool bleatIfBlacklisted)
        {
            return GetDatabase(serverName, databaseName, null, bleatIfBlacklisted);
        }

        internal IDatabaseHolder GetDatabase(ILinkedServerInfo linkedServer, string databaseName, IAuthenticationTokenProvider provider)
        {
            return GetDatabase(linkedServer.SqlServerInstanceName, databaseName, provider);
        }

        /// <summary>
        /// Gets the meta-data for a specified database. If the databaseName is not specified, an initial database may be chosen automatically.
        /// </summary>
        /// <param name="serverName">The name of the database's server.</param>
        /// <param name="databaseName">The name of the database. If not specified, or null, the user's default database may be chosen.</param>
        /// <param name="provider">The class that the cache asks for authentication tokens (e.g. username, password) if it is required.</param>
        /// <returns>The database's meta-data.</returns>
        public IDatabaseHolder GetDatabase(string serverName, string databaseName, IAuthenticationTokenProvider provider)
        {
            return GetDatabase(serverName, databaseName, provider, true);
        }

        internal IDatabaseHolder GetDatabase(ILinkedServerInfo linkedServer, string databaseName, IAuthenticationTokenProvider provider, bool bleatIfBlacklisted)
        {
            return GetDatabase(linkedServer.SqlServerInstanceName, databaseName, provider, bleatIfBlacklisted);
        }

        /// <summary>
        /// Gets the meta-data for a specified database. If the databaseName is not specified, an initial database may be chosen automatically.
        /// </summary>
        /// <param name="serverName">The name of the database's server.</param>
        /// <param name="databaseName">The name of the database. If not specified, or null, the user's default database may be chosen.</param>
        /// <param name="provider">The class that the cache asks for authentication tokens (e.g. username, password) if it is required.</param>
        /// <param name="bleatIfBlacklisted">If set to false, no bleating will take place.</param>
        /// <returns>The database's meta-data, or null if the bleatIfBlacklisted is false.</returns>
        public IDatabaseHolder GetDatabase(string serverName, string databaseName, IAuthenticationTokenProvider provider, bool bleatIfBlacklisted)
        {
            CheckCacheParameters(serverName, databaseName);
            ConnectionProperties conn = null;
            lock (_lock)
            {
                Server server;
                IDatabaseHolder known = _servers.TryGetValue(serverName, out server) && databaseName != null ? server[databaseName] : null;
                if (known != null) conn = known.ConnectionProperties;
            }
            if (null == conn)
            {
                conn = new ConnectionProperties(serverName, databaseName, null, null, true);
            }
            return GetDatabase(conn, provider, bleatIfBlacklisted, true);
        }

        /// <summary>
        /// Gets the meta-data for a specified database.
        /// </summary>
        /// <param name="conn">An attributes object describing the database to retrieve.</param>
        /// <returns>The database's meta-data.</returns>
        public IDatabaseHolder GetDatabase(ConnectionProperties conn)
        {
            return GetDatabase(conn, null, true, true);
        }

        /// <summary>
        /// Gets the meta-data for a specified database.
        /// </summary>
        /// <param name="conn">An attributes object describing the database to retrieve.</param>
        /// <param name="bleatIfBlacklisted">If set to false, no bleating will take place.</param>
        /// <returns>The database's meta-data, or null if the bleatIfBlacklisted is false.</returns>
        public IDatabaseHolder GetDatabase(ConnectionProperties conn, bool bleatIfBlacklisted)
        {
            return GetDatabase(conn, null, bleatIfBlacklisted, true);
        }

        /// <summary>
        /// The cache subscribes to the database's events before anything else, so update and
        /// hibernation events are seen from the start. The server entry is created on first use,
        /// and the file is saved afterwards.
        /// </summary>
        private void InitializeDatabase(MetaDataCacheDatabase dbm, Server serverMetaData, IAuthenticationTokenProvider provider, bool refresh, bool forceDirty)
        {
            lock(_lock)
            {
                dbm.UpdateStarted += _onDatabaseUpdateStarted;
                dbm.UpdateFinished += _onDatabaseUpdateFinished;
                dbm.UpdateFailed += _onDatabaseUpdateFailed;
                dbm.Status += _onDatabaseStatus;
                dbm.Hibernated += _onDatabaseHibernated;
                dbm.Awakened += _onDatabaseAwakened;

                if (forceDirty)
                {
                    // Marking a database potentially dirty lets a later refresh decide to update
                    // it.
                    dbm.IsPotentiallyDirty = true;
                }
                if (refresh)
                {
                    dbm.GetMetaData(provider);
                }

                if (serverMetaData == null)
                {
                    serverMetaData = new Server(dbm.ConnectionProperties.Server);
                    _servers.Add(serverMetaData.Name, serverMetaData);
                }

                serverMetaData.DoAdd(dbm);

                SaveWithoutException(CacheFilename);
            }
        }

        void AddToQueue(IDatabaseHolder database)
        {
            int accessCount;
            lock (_lock)
            {
                // The count is the number of nodes this database has in _mruList. Each access adds
                // one to the count and one node.
                accessCount = _accessCount.ContainsKey(database) ? _accessCount[database] : 0;
                accessCount += 1;

                _accessCount[database] = accessCount;
                _mruList.AddFirst(database);

                // Hibernation happens under the same lock as the list change, so the list and the
                // counts stay consistent.
                HibernateObsoleteDatabases();
            }

            // The Awakened event is fired outside _lock so that handlers cannot block other cache
            // users.
            OnDatabaseAwakened(database);
        }

        void DatabaseOnUpdateFinished(object sender, EventArgs ea)
        {
            IDatabaseHolder indb = sender as IDatabaseHolder;
            OnDatabaseUpdateFinished(indb);
            // A finished update counts as an access. A freshly updated database moves to the front
            // of the MRU order.
            AddToQueue(indb);
            SaveWithoutException(CacheFilename);
        }

        void DatabaseOnHibernated(object sender, EventArgs ea)
        {
            IDatabaseHolder indb = sender as IDatabaseHolder;

            lock (_lock)
            {
                // If there is no count entry, the database is not tracked. Its nodes, if any, are
                // dropped later when HibernateObsoleteDatabases skips them.
                if (_accessCount.ContainsKey(indb))
                {
                    _accessCount.Remove(indb);
                    // Every node for the database is unlinked, not only the first, so the
                    // node-count invariant holds after removal.
                    for (LinkedListNode<IDatabaseHolder> node = _mruList.First, nextNode; node != null; node = nextNode)
                    {
                        nextNode = node.Next;

                        if (node.Value == indb)
                        {
                            _mruList.Remove(node);
                        }
                    }
                }
            }
            OnDatabaseHibernated(indb);
        }

        void DatabaseOnAwakened(object sender, EventArgs ea)
        {
            IDatabaseHolder indb = sender as IDatabaseHolder;
            AddToQueue(indb);
        }

        void OnBlacklistEvent(object sender, BlacklistEventArgs ea)
        {
            string server = ea.Server;
            string database = ea.Database;

            // A blacklist event that names both server and database removes one database. One that
            // names only a server removes the whole server. Other combinations do nothing.
            if ((null != server) && (null != database))
            {
                RemoveDatabase(server, database);
                return;
            }
            if ((null != server) && (null == database))
            {
                RemoveServer(server);
                return;
            }
        }

        void OnBlacklistModified(object sender, EventArgs ea)
        {
            //Woo ignores pretty much all exceptions - don't crash the thread
            try
            {
                SaveWithoutException(CacheFilename);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            catch (XmlException) { }
        }

        private void HibernateObsoleteDatabases()
        {
            lock (_lock)
            {
                //not obsolete yet
                if (_accessCount.Count <= _inMemoryLimit)
                {
                    return;
                }

                IList<IDatabaseHolder> hibernated = new List<IDatabaseHolder>();
                // Each call to AddToQueue puts one more node for a database at the front of
                // _mruList and adds one to its count, so a database has as many nodes as its
                // count. The loop runs while the number of distinct databases exceeds the limit.
                // Each pass takes the oldest node and only hibernates a database once its last
                // node is gone. Example with limit 2 and list C, B, A, A (front first): the first
                // pass drops one A node and leaves A at 1. The second pass drops the other A node,
                // hibernates A and removes it from _accessCount. That leaves 2 databases, so the
                // loop stops.
                while (_accessCount.Count > _inMemoryLimit)
                {
                    // The list is not empty here while the node-count invariant holds, because
                    // there are more counted databases than the limit and each has at least one
                    // node.
                    IDatabaseHolder toBeHibernated = _mruList.Last.Value;
                    _mruList.RemoveLast();

                    // Nodes can outlive their count entry. This happens when the count was removed
                    // before the nodes were unlinked, for example when a Hibernated handler finds
                    // no count left. Such nodes are dropped and skipped without touching the loop
                    // condition.
                    if (!_accessCount.ContainsKey(toBeHibernated))
                    {
                        continue;
                    }

                    int remainingAccesses = _accessCount[toBeHibernated];
                    remainingAccesses--;

                    if (remainingAccesses > 0)
                    {
                        _accessCount[toBeHibernated] = remainingAccesses;
                        continue;
                    }

                    // The count entry is removed before Hibernate is called. When
                    // DatabaseOnHibernated runs for this database it then finds no entry and
                    // leaves _mruList alone, so the loop keeps working on a list it alone is
                    // changing.
                    _accessCount.Remove(toBeHibernated);
                    toBeHibernated.Hibernate();

                    hibernated.Add(toBeHibernated);
                }

                // Blacklisted databases are removed only after the loop. RemoveDatabase changes
                // _servers and fires events, which must not happen while _mruList and _accessCount
                // are being drained.
                foreach (IDatabaseHolder h in hibernated)
                {
                    if (IsBlacklisted(h.ConnectionProperties))
                    {
                        RemoveDatabase(h);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the meta-data for a specified database.
        /// </summary>
        /// <param name="conn">An attributes object describing the database to retrieve.</param>
        /// <param name="provider">The class that the cache asks for authentication tokens (e.g. username, password) if it is required.</param>
        /// <returns>The database's meta-data.</returns>
        public IDatabaseHolder GetDatabase(ConnectionProperties conn, IAuthenticationTokenProvider provider)
        {
            return GetDatabase(conn, provider, true, true);
        }

        ConnectionProperties GetConnectionWithDbSpecifier(ConnectionProperties conn, IAuthenticationTokenProvider provider, bool getFromProviderIfNoDatabase)
        {
            //If database is specified, we don't have to go hunting for one
            //If database is not specified, user has requested default database
            string database = conn.Database;
            // A non-empty database name is used as given. An empty name or null means the user's
            // default database is wanted.
            if ((null != database) && (0 < database.Length))
            {
                return conn;
            }

            // Without permission to ask the provider, null tells the caller that no default
            // database could be determined.
            if (!getFromProviderIfNoDatabase)
            {
                //If default database was obtained from blacklist cache
                //For now we act as if we couldn't connect since there's no 
                //client support for this
                return null;
            }

            object tokens = null;
            if (log.IsInfoEnabled) 
            {
                log.Info(string.Format("Attempting to retrieve default database for '{0}'.", conn));
            }

            // Further changes are made to a new instance built from conn, and that instance is
            // what is returned.
            conn = new ConnectionProperties(conn);

            try
            {
                // A provider passed earlier to GetDatabase is used as the default. With none at
                // all, the same path as an unavailable token is taken, so the server gets
                // blacklisted.
                if (null == provider)
                {
                    if (null != _authenticationTokenProvider)
                    {
                        provider = _authenticationTokenProvider;
                    }
                    else
                    {
                        throw new AuthenticationTokensUnavailableException(conn.Server, conn.Database);
                    }
                }

                bool bTryAuthentication = true;

                // Integrated security is tried first. If it succeeds, the user is never prompted
                // for tokens.
                if (conn.UseIntegratedSecurity)
                {
                    try
                    {
                        conn.RetrieveServerDetails();
                        bTryAuthentication = false;
                    }
                    catch (SqlException)
                    {
                    }
                    catch (ConnectionPropertiesException)
                    {
                    }
                }
                if ( bTryAuthentication )
                {
                    tokens = provider.GetAuthenticationTokens(conn, tokens);
                    BlacklistsRepository blacklistsRepository = BlacklistsRepository.GetInstance();
                    // After tokens are obtained the server is known to be reachable, so earlier
                    // blacklist entries for it and for this database are lifted.
                    blacklistsRepository.RemoveDatabaseFromBlacklist(conn.Server, conn.Database);
                    blacklistsRepository.RemoveServerFromBlacklist(conn.Server);
                }
            }
            catch (AuthenticationTokensUnavailableException attEx)
            {
                string database2 = attEx.Database;

                // With no database in the exception, the whole server is blacklisted. Otherwise
                // only the named default database is.
                if (attEx.Database == null || attEx.Database.Length == 0)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info(string.Format("Unable to retrieve default database for '{0}'.", conn));
                    }

                    BlacklistsRepository.GetInstance().AddServerToBlacklist(attEx.Server);
                }
                else
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info(string.Format("Unable to connect to default database '{0}' for '{1}'.", database2, conn));
                    }
                    BlacklistsRepository.GetInstance().AddDatabaseToBlacklist(attEx.Server, database2);
                }
            }

            // The connection is returned even after blacklisting. The blacklist check that follows
            // in GetDatabase is what stops the request.
            return conn;
        }

        ConnectionProperties GetConnectionWithServerInformation(ConnectionProperties conn, IAuthenticationTokenProvider provider)
        {
            // A known server version means the server details were already filled in, so no
            // connection is made.
            switch (conn.ServerVersion)
            {
                case SqlServerVersion.Sql70:
                case SqlServerVersion.Sql2000:
                case SqlServerVersion.Sql2005:
                case SqlServerVersion.Katmai:
                case SqlServerVersion.Sql2008:
                    return conn;
            }

            if (null == provider)
            {
                provider = _authenticationTokenProvider;
                if (null == provider)
                {
                    // Null from here aborts the request without blacklisting, because there is
                    // nobody to ask for credentials.
                    return null;
                }
            }
            bool forceAskingForDetails = false;
            if (conn.UseSqlServerAuthentication)
            {
                string username = conn.Username;

                // For SQL Server authentication, a missing user name or password forces the
                // provider to prompt even if it would normally reuse stored details.
                if (username == null || username.Length == 0)
                {
                    forceAskingForDetails = true;
                }
                else
                {
                    string password = conn.Password;

                    if (password == null || password.Length == 0)
                    {
                        forceAskingForDetails = true;
                    }
                }
            }

            ConnectionProperties c;
            try
            {
                c = ConnectionProperties.CreateFromConnectionWithAuthenticationTokensAndServerVersion(conn, provider, forceAskingForDetails);
            }
            catch (AuthenticationTokensUnavailableException)
            {
                // Failing to get tokens or to read the version blacklists this database, so later
                // requests fail fast instead of prompting or connecting again.
                BlacklistsRepository.GetInstance().AddDatabaseToBlacklist(conn.Server, conn.Database);
                c = null;
            }
            // This is probably because the user didn't have permission to check the version.
            catch (SqlException)
            {
                BlacklistsRepository.GetInstance().AddDatabaseToBlacklist(conn.Server, conn.Database);
                c = null;
            }

            return c;
        }

        /// <summary>
        /// This won't get any usable database holders to do stuff with.
        /// It just tells you if it believes that the database doesn't exist.
        /// </summary>
        public static bool DatabaseExistenceCannotBeVerified(ConnectionProperties conn, bool forceRefresh)
        {
            // A blacklisted database counts as unverifiable without any connection being made.
            if (BlacklistsRepository.GetInstance().IsDatabaseBlacklisted(conn.Server, conn.Database))
            {
                return true;
            }

            // Attached database file connections are not looked up in the server's database list
            // and are assumed to exist.
            if (conn.HasAttachDbFilename)
            {
                // Will get string instead of database list for attached databases
                return false;
            }

            try
            {
                SQLServerDiscoveryService discoveryService = SQLServerDiscoveryService.GetInstance();
                if (forceRefresh)
                {
                    // A forced refresh queries the server. A missing result or a name not in the
                    // list means the database cannot be verified.
                    SQLServerMetaData data = discoveryService.DiscoverSQLServerMetaData(conn, true, null);
                    return data == null || !data.DoesNameExist(conn.Database);
                }

                // Without a forced refresh, the server is consulted only when its database list is
                // already cached. Otherwise existence is assumed, to avoid a possibly slow query.
                if (discoveryService.IsPotentiallyExpensiveDataCachedForConnection(conn.Server))
                {
                    SQLServerMetaData data = discoveryService.DiscoverSQLServerMetaData(conn, false, null, true);
                    return data == null || !data.DoesNameExist(conn.Database);
                }
                return false;
            }
            catch (SqlException)
            {
                return false;
            }
            catch ( ZalriLio.SQL.Shared.SQLServerDiscoveryException )
            {
                return false;
            }
        }

        private bool EnqueueOrThrowIfBlacklisted(ConnectionProperties conn, bool requireDatabaseInformation, bool bleatIfBlacklisted)
        {
            if (requireDatabaseInformation)
            {
                // A missing server or database name skips the blacklist check here, since the
                // default database has not yet been resolved.
                if (conn.Server == null || conn.Database == null)
                {
                    return true;
                }
            }

            lock (_lock)
            {
                if (_blacklistedDatabases.IsBlacklisted(conn))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info(string.Format("Database '{0}' is blacklisted. Meta-data retrieval will be aborted.", conn));
                    }
                    // With bleatIfBlacklisted false, a blacklisted database yields false and the
                    // caller returns null. With it true, an exception is thrown.
                    if (bleatIfBlacklisted)
                    {
                        throw new DatabaseIsBlacklistedException(conn.Server, conn.Database);
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Gets the meta-data for a specified database. If the database is not specified, it gets information about the default database.
        /// </summary>
        /// <param name="conn">An attributes object describing the database to retrieve.</param>
        /// <param name="provider">The class that the cache asks for authentication tokens (e.g. username, password) if it is required.</param>
        /// <param name="bleatIfBlacklisted">If set to false, no bleating will take place.</param>
        /// <returns>The database's meta-data, or null if the bleatIfBlacklisted is false.</returns>
        public IDatabaseHolder GetDatabase(ConnectionProperties conn, IAuthenticationTokenProvider provider, bool bleatIfBlacklisted)
        {
            return GetDatabase(conn, provider, bleatIfBlacklisted, true);
        }

        /// <summary>
        /// Gets the meta-data for a specified database.
        /// </summary>
        /// <param name="conn">An attributes object describing the database to retrieve.</param>
        /// <param name="provider">The class that the cache asks for authentication tokens (e.g. username, password) if it is required. If null, the default is used (this is possibly passed in via GetCache()).</param>
        /// <param name="bleatIfBlacklisted">If set to false, no bleating will take place.</param>
        /// <param name="getFromProviderIfNoDatabase">If set to true and no database is specified, the default database is looked up through the provider.</param>
        /// <returns>The database's meta-data, or null if the bleatIfBlacklisted is false and the user doesn't have permission to access the database.</returns>
        public IDatabaseHolder GetDatabase(ConnectionProperties conn, IAuthenticationTokenProvider provider, bool bleatIfBlacklisted, bool getFromProviderIfNoDatabase)
        {
            // A provider passed here becomes the default for later calls that pass none, including
            // the default-database lookup.
            if (null != provider)
            {
                _authenticationTokenProvider = provider;
            }
            CheckCacheParameters(conn);

            if (log.IsInfoEnabled)
            {
                log.Info(string.Format("Meta-data requested for connection '{0}'.", conn));
            }
            try
            {
                //default databases aren't always blacklisted
                if (!EnqueueOrThrowIfBlacklisted(conn, true, bleatIfBlacklisted)) { return null; }
            }
            catch (ArgumentException)
            {
                // This could be a string instead of a database in an attached mdf string
            }

            // Not in cache ATM
            if (!IsCached(conn))
            {
                /*
                 * Don't cache anything for a database that is not blacklisted, isn't cached, and
                 * we can't connect to it (either because of log-in failure or because the database
                 * doesn't exist for log-in).
                 */

                // If the database is specified, the following call will return the connection
                // parameter, otherwise it will fill in the connection information with the
                // server name or blacklist if required. If it fails, it returns null.
                conn = GetConnectionWithDbSpecifier(conn, provider, getFromProviderIfNoDatabase);

                if (null == conn) { return null; }

                try
                {
                    if (!EnqueueOrThrowIfBlacklisted(conn, false, bleatIfBlacklisted)) { return null; }
                }
                catch (ArgumentException argEx)
                {
                    string server = null == conn ? null : conn.Server;
                    string database = null == conn ? null : conn.Database;
                    throw new DatabaseIsBlacklistedException(string.Format(MetaDataCacheResources.Err_InvalidServerDatabase, server + "." + database), argEx, server, database);
                }
                // Don't cache something we can't find out about (like a login failure).
                if (DatabaseExistenceCannotBeVerified(conn, true))
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info(string.Format("Cannot verify existence of database '{0}'. Meta-data retrieval attempt aborted.", conn));
                    }
                    return null;
                }

                // The connection before server details were added is kept only for the log message
                // when that step fails.
                ConnectionProperties connNoServerInformation = conn;

                // fill in the attribute's ServerVersion/Edition/Engine.
                conn = GetConnectionWithServerInformation(conn, provider);
                if (null == conn)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info(string.Format("Unable to connect to '{0}'. Meta-data retrieval aborted.", connNoServerInformation));
                    }
                    return null;
                }
            }

            lock (_lock)
            {
                MetaDataCacheDatabase dbm = null;
                // The shared file is reloaded first if another process changed it, so an existing
                // holder is found and not duplicated.
                WaitForMutex();

                Server serverMetaData;
                _servers.TryGetValue(conn.Server, out serverMetaData);

                if (null != serverMetaData)
                {
                    //we have some infomation in the cache about this server
                    if (serverMetaData.ContainsDatabase(conn))
                    {
                        dbm = serverMetaData[conn] as MetaDataCacheDatabase;
                        // A cached holder takes on the new connection properties when they
                        // describe a different connection. The holder itself is kept.
                        ConnectionProperties deprecatedConnectionParameters = dbm.ConnectionProperties;

                        if (null == deprecatedConnectionParameters ||
                            !deprecatedConnectionParameters.IsSameConnection(conn, false))
                        {
                            dbm.ConnectionProperties = conn;
                        }
                    }
                }

                if (null == dbm)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info(string.Format("Creating new meta-data container for '{0}'.", conn));
                    }

                    //we don't have info about this database, so we go to dbholder
                    dbm = new MetaDataCacheDatabase(this, conn, _directory);
                    // New holders are not refreshed here. Metadata is fetched later by the holder
                    // itself.
                    InitializeDatabase(dbm, serverMetaData, provider, false, false);
                }

                return dbm;
            }
        }
        /// <summary>
        /// Removes the specified server's databases from the cache.
        /// </summary>
        /// <param name="serverName">The name of the server whose databases are to be removed.</param>
        public void RemoveServer(string serverName)
        {
            //get all db's on a server and remove them
            IList<IDatabaseHolder> dbmetadatas;
            Server serverMetaData;

            lock (_lock)
            {
                _servers.TryGetValue(serverName, out serverMetaData);
                if (null == serverMetaData)
                {
                    return;
                }

                // The databases are copied under the lock and removed outside it, because
                // RemoveDatabase locks again and fires events.
                dbmetadatas = new List<IDatabaseHolder>(serverMetaData);
            }

            foreach (IDatabaseHolder dbm in dbmetadatas)
            {
                RemoveDatabase(dbm);
            }
        }

        private void RemoveDatabaseFromCache(string serverName, string databaseName)
        {
            IDatabaseHolder dbm;
            Server serverMetaData;

            lock (_lock)
            {
                _servers.TryGetValue(serverName, out serverMetaData);

                if (null == serverMetaData)
                {
                    return;
                }

                dbm = serverMetaData[databaseName];
                if (dbm == null)
                {
                    return;
                }

                serverMetaData.DoRemove(databaseName);
                // A server with no databases left is dropped, so _servers never holds empty
                // servers after a removal.
                if (0 == serverMetaData.Count)
                {
                    _servers.Remove(serverMetaData.Name);
                }

                dbm.UpdateStarted -= _onDatabaseUpdateStarted;
                dbm.UpdateFinished -= _onDatabaseUpdateFinished;
                dbm.UpdateFailed -= _onDatabaseUpdateFailed;
                dbm.Status -= _onDatabaseStatus;
                // Hibernate is called before the Hibernated handler is detached.
                // DatabaseOnHibernated then still runs and clears the database's MRU nodes and
                // count.
                dbm.Hibernate();
                dbm.Hibernated -= _onDatabaseHibernated;
                dbm.Awakened -= _onDatabaseAwakened;

                /* Delete the db cache */
                try
                {
                    // The per-database file is deleted as best effort. A file that cannot be
                    // removed is left behind without an error.
                    File.Delete(((MetaDataCacheDatabase) dbm).GetFilename());
                }
                    /* Ignore all exceptions that might arise from this. */
                catch (ArgumentException) { }
                catch (DirectoryNotFoundException) { }
                catch (NotSupportedException) { }
                catch (PathTooLongException) { }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }

            // The Removed event fires outside _lock. The holder passed only describes the database
            // and is no longer in the cache.
            OnDatabaseRemoved(dbm);
        }

        /// <summary>
        /// Removes the specified database from the cache.
        /// </summary>
        /// <param name="server">The name of the database's server.</param>
        /// <param name="database">The name of the database.</param>
        public void RemoveDatabase(string server, string database)
        {
            // A database that is not cached is ignored, so removing twice does nothing.
            if (!IsCached(server, database))
            {
                return;
            }

            RemoveDatabaseFromCache(server, database);
        }

        /// <summary>
        /// Removes the specified database from the cache.
        /// </summary>
        /// <param name="database">The database to remove.</param>
        public void RemoveDatabase(IDatabaseHolder database)
        {
            if (!IsCached(database.ServerName, database.DatabaseName))
            {
                return;
            }
            RemoveDatabaseFromCache(database.ServerName, database.DatabaseName);
        }

        /// <summary>
        /// Updates all extant databases in the cache.
        /// </summary>
        /// <param name="provider">This provider will be used to obtain authentication tokens.</param>
        public void Refresh(IAuthenticationTokenProvider provider)
        {
            IList<Server> servers;
            // Servers and then each server's databases are copied under the lock. The refresh
            // calls, which may connect or prompt, then run without holding it.
            lock (_lock)
            {
                servers = new List<Server>(_servers.Values);
            }

            foreach (Server s in servers)
            {
                IList<IDatabaseHolder> databases;
                lock (_lock)
                {
                    databases = new List<IDatabaseHolder>(s);
                }
                foreach (IDatabaseHolder dbm in databases)
                {
                    // The server decides whether each database needs refreshing. Missing
                    // credentials or a holder disposed in the meantime skip that database.
                    if (s.ContainsDatabase(dbm))
                    {
                        try
                        {
                            dbm.Refresh(provider);
                        }
                        catch (AuthenticationTokensUnavailableException)
                        {
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Emitted immediately before the cache is cleared.
        /// </summary>
        /// <seealso cref="Clear"/>
        public event EventHandler Clearing
        {
            add { _handleSet.AddHandler(_clearingEvent, value); }
            remove { _handleSet.RemoveHandler(_clearingEvent, value); }
        }

        private void OnClearing()
        {
            _handleSet.Fire(_clearingEvent, this, EventArgs.Empty);
        }

        /// <summary>
        /// Emitted at the end of <see cref="Clear"/> once the cache has been reset to blank.
        /// </summary>
        public event EventHandler Cleared
        {
            add { _handleSet.AddHandler(_clearedEvent, value); }
            remove { _handleSet.RemoveHandler(_clearedEvent, value); }
        }

        private void OnCleared()
        {
            _handleSet.Fire(_clearedEvent, this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the cache of all meta-data.
        /// </summary>
        public void Clear()
        {
            // Clearing fires before the lock is taken, so handlers run before any data is removed.
            OnClearing();

            lock (_lock)
            {
                Mutex cacheLoadingMutex = null;
                try
                {
                    try
                    {
                        cacheLoadingMutex = MutexManager.GetInstance().CreateOrOpenMutex(GetMutexName());
                        // The cross-process mutex is held for the whole clear and the following
                        // save, so other processes see the file either before or after the clear.
                        cacheLoadingMutex.WaitOne(20000);
                    }
                    catch (MutexManagerException mutexManagerException)
                    {
                        LogService.ReportException(mutexManagerException);
                    }
                    catch (AbandonedMutexException) { }

                    try
                    {
                        foreach (Server sm in new List<Server>(_servers.Values))
                        {
                            foreach (IDatabaseHolder dbm in new List<IDatabaseHolder>(sm.GetDatabaseStatusesCollection()))
                            {
                                RemoveDatabase(dbm);
                            }
                        }
                    }
                    finally
                    {
                        // This runs even if a removal throws, so all per-database files in the
                        // directory are deleted in any case.
                        foreach (string databaseCacheFile in Directory.GetFiles(_directory, "*.dbcache"))
                        {
                            File.Delete(databaseCacheFile);
                        }
                    }
                }
                catch (IOException ioException)
                {
                    LogService.ReportException(ioException);
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    LogService.ReportException(unauthorizedAccessException);
                }
                finally
                {
                    try
                    {
                        // The emptied cache is saved before the mutex is released. This happens
                        // even after an I/O failure.
                        SaveWithoutException(CacheFilename);
                    }
                    finally
                    {
                        MutexManager.ReleaseMutex(cacheLoadingMutex);
                    }
                }
            }

            // Cleared fires after the lock and the mutex are released.
            OnCleared();
        }

        private void FromXmlWithCacheLoadingMutex(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            lock (_lock)
            {
                // The servers held before this load are kept aside. A database that is in both the
                // old set and the file reuses its existing holder object, so references held
                // elsewhere stay valid.
                IDictionary<string, Server> dictionaryOfOldServerNames = _servers;
                _servers = new Dictionary<string, Server>(StringComparer.Create(CultureInfo.CurrentUICulture, true));

                reader.ReadStartElement("MetaDataCache");

                _directory = reader.ReadElementString("CacheDirectory");

                try
                {
                    _persistPasswords = bool.Parse(reader.ReadElementString("PersistPasswords"));
                }
                catch (FormatException) { }

                try
                {
                    _inMemoryLimit = int.Parse(reader.ReadElementString("InMemoryLimit"), CultureInfo.InvariantCulture);
                }
                catch (FormatException) { }

                // This setting also tolerates an XmlException, so a file that lacks the element
                // can still load.
                try
                {
                    _autoRefresh = bool.Parse(reader.ReadElementString("AutoRefreshOnFirstRetrieve"));
                }
                catch (FormatException) { }
                catch (XmlException) { }

                // The handlers are detached from the blacklist being replaced. Otherwise events
                // from the discarded instance would still remove databases from this cache and
                // save it.
                if (_blacklistedDatabases != null)
                {
                    _blacklistedDatabases.DatabaseBlacklisted -= _onBlacklistEvent;
                    _blacklistedDatabases.ServerBlacklisted -= _onBlacklistEvent;
                    _blacklistedDatabases.Modified -= _onBlacklistModified;
                }

                _blacklistedDatabases = new BlacklistedDatabases(reader);
                SubscribeToBlacklistEvents();

                // The loop walks the remaining children of MetaDataCache in any order. Elements it
                // does not know are stepped over with Read, and it ends on the closing
                // MetaDataCache tag.
                bool finished = false;
                while (!finished)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (reader.LocalName)
                            {
                                case "CacheVersionNumber":
                                    try
                                    {
                                        _cacheVersionNumber = int.Parse(reader.ReadElementString("CacheVersionNumber"), CultureInfo.InvariantCulture);
                                    }
                                    catch (ArgumentException) { }
                                    catch (FormatException) { }
                                    catch (OverflowException) { }
                                    break;
                                case "DatabaseHolder":
                                    MetaDataCacheDatabase databaseContainer = MetaDataCacheDatabase.FromXml(this, reader);

                                    Server oldServerNode;
                                    dictionaryOfOldServerNames.TryGetValue(databaseContainer.ServerName, out oldServerNode);
                                    if (oldServerNode != null)
                                    {
                                        MetaDataCacheDatabase dbCon = oldServerNode[databaseContainer.DatabaseName] as MetaDataCacheDatabase;

                                        if (dbCon != null)
                                        {
                                            // The existing holder replaces the one just parsed
                                            // from XML. It is removed from the old set so the
                                            // cleanup after the loop does not hibernate it.
                                            databaseContainer = dbCon;
                                            oldServerNode.DoRemove(dbCon);
                                        }
                                    }

                                    Server newServerNode;
                                    _servers.TryGetValue(databaseContainer.ServerName, out newServerNode);
                                    // forceDirty is true because data read from disk may be out of
                                    // date. Every loaded database is marked potentially dirty and
                                    // no refresh is started here.
                                    InitializeDatabase(databaseContainer, newServerNode, null, false, true);
                                    break;
                                default:
                                    reader.Read();
                                    continue;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            switch (reader.LocalName)
                            {
                                case "MetaDataCache":
                                    finished = true;
                                    break;
                            }
                            // ReadEndElement consumes the closing tag, including the final one, so
                            // the reader is left past the cache element.
                            reader.ReadEndElement();
                            continue;
                        default:
                            reader.Read();
                            continue;
                    }
                }

                // Anything still in the old set was not in the file. It is hibernated, not
                // disposed, because callers may still hold it.
                foreach (Server server in dictionaryOfOldServerNames.Values)
                {
                    foreach (IDatabaseHolder database in server)
                    {
                        database.Hibernate();
                    }
                }

                // A file older than version 3500 is dropped and the cache starts from empty. If
                // the file has no CacheVersionNumber element, the value held before this load is
                // compared instead. Before the first load that value is 3000, which also triggers
                // the clear.
                if (_cacheVersionNumber < 3500)
                {
                    Clear();
                }

                // After any load the in-memory version is 3500, which matches what ToXml always
                // writes.
                _cacheVersionNumber = 3500;
            }
        }

        /// <summary>
        /// Reads cache from the given XML.
        /// </summary>
        /// <param name="reader">The XML whence the cache is read.</param>
        /// <exception cref="InvalidOperationException">If there are any databases in the cache.</exception>
        public void LoadFromXml(XmlReader reader)
        {
            // Perhaps we should ditch this constraint (no gets required, so it's not a big deal)
            if (_servers.Count > 0)
            {
                throw new InvalidOperationException("You can't do that unless the cache is empty.");
            }
            FromXmlWithCacheLoadingMutex(reader);            
        }

        /// <summary>
        /// Writes the cache out to XML.
        /// </summary>
        /// <param name="writer">The XML stream to write.</param>
        public void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement("MetaDataCache");
            lock (_lock)
            {
                writer.WriteElementString("CacheDirectory", _directory);
                writer.WriteElementString("PersistPasswords", _persistPasswords.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("InMemoryLimit", _inMemoryLimit.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("AutoRefreshOnFirstRetrieve", _autoRefresh.ToString(CultureInfo.InvariantCulture));

                _blacklistedDatabases.ToXml(writer);

                // The version is always written as 3500, whatever was read, which matches the
                // check made on load.
                writer.WriteElementString("CacheVersionNumber", 3500.ToString(CultureInfo.InvariantCulture));

                foreach (Server serverMetaData in _servers.Values)
                {
                    foreach (IDatabaseHolder db in serverMetaData)
                    {
                        ((IXmlSpitter) db).ToXml(writer);
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes the cache's contents to an XML string.
        /// </summary>
        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }

        /// <summary>
        /// Callers use this for background saves after every state change. A failed save only
        /// leaves the file stale and does not interrupt the change that caused it.
        /// </summary>
        void SaveWithoutException(string filepath)
        {
            try
            {
                SaveToFile(filepath);
            }
            catch (IOException) { }
            catch (XmlException) { }
            catch (UnauthorizedAccessException) { }
            catch (MutexManagerException) { }
        }


        /// <summary>
        /// Saves the cache to an XML file.
        /// </summary>
        /// <param name="filename">The file to write.</param>
        public void SaveToFile(string filename)
        {
            lock (_lock)
            {
                // No save happens while a load is in progress, so the file is not replaced
                // mid-read with a partly filled cache. The flag is checked under _lock, but the
                // write itself runs outside it.
                if (_saving)
                {
                    return;
                }
            }

            Mutex cacheLoadingMutex = null;
            try
            {
                // As with loading, only the shared cache file is written under the cross-process
                // mutex.
                if (filename == CacheFilename)
                {
                    try
                    {
                        cacheLoadingMutex = MutexManager.GetInstance().CreateOrOpenMutex(GetMutexName());
                        cacheLoadingMutex.WaitOne(20000);
                    }
                    catch (MutexManagerException mutexManagerException)
                    {
                        LogService.ReportException(mutexManagerException);
                    }
                    catch (AbandonedMutexException) { }
                }

                string directoryName = Path.GetDirectoryName(filename);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
                
                try
                {
                    // FileMode.Create truncates any existing file. FileShare.Read lets other
                    // processes read it during the write but not open it for writing.
                    using (FileStream fileStream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                    {
                        using (XmlTextWriter writer = new XmlTextWriter(fileStream, Encoding.Unicode))
                        {
                            writer.Formatting = System.Xml.Formatting.Indented;
                            ToXml(writer);
                        }
                    }
                }
                catch (AbandonedMutexException) { }

                if (filename == CacheFilename)
                {
                    // The write time is recorded after the stream is closed. This process's own
                    // save then does not look newer in WaitForMutex and trigger a reload.
                    _timeLastWritten = File.GetLastWriteTime(filename);
                }
            }
            finally
            {
                // ReleaseMutex is handed null when the mutex was never created or the file was not
                // the shared one.
                MutexManager.ReleaseMutex(cacheLoadingMutex);
            }
        }

        void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose takes DefaultCacheLock so it cannot overlap with GetCache creating or
                // returning this instance.
                lock(DefaultCacheLock)
                {
                    try
                    {
                        try
                        {
                            // Each cleanup step sits in the finally of the one before, so a
                            // failure in one step does not skip the later ones. A second Dispose
                            // does nothing.
                            if(!_disposed)
                            {
                                try
                                {
                                    if(_onDispose != null)
                                    {
                                        AppDomain currentDomain = AppDomain.CurrentDomain;
                                        currentDomain.DomainUnload -= _onDispose;
                                        currentDomain.ProcessExit -= _onDispose;
                                    }
                                }
                                finally
                                {
                                    try
                                    {
                                        if(_threadPool != null)
                                        {
                                            _threadPool.Dispose();
                                        }
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            // The server list is copied and then cleared, so the
                                            // databases are disposed only through this local list.
                                            IList<Server> serversList = new List<Server>(_servers.Values);

                                            // so the servers can't be reached from anywhere that isn't already holding them
                                            _servers.Clear();

                                            foreach (Server serverMetaData in serversList)
                                            {
                                                try
                                                {
                                                    foreach (IDatabaseHolder inDatabase in new List<IDatabaseHolder>(serverMetaData))
                                                    {
                                                        MetaDataCacheDatabase db = inDatabase as MetaDataCacheDatabase;
                                                        if (null != db)
                                                        {
                                                            db.Dispose();
                                                        }
                                                    }
                                                }
                                                catch (InvalidOperationException) { } // if we're dispodsed it's likely that the thread pool wasn't shutdown
                                            }
                                        }
                                        catch (InvalidOperationException) { } // if we're dispodsed it's likely that the thread pool wasn't shutdown
                                        finally
                                        {
                                            // The named mutex is closed even if disposing the
                                            // databases fails.
                                            MutexManager.GetInstance().CloseMutex(GetMutexName());
                                        }
                                    }
                                }
                            }
                        }
                        catch (ArgumentException) { }
                        catch (IOException) { }
                        catch (SecurityException) { }
                        catch (UnauthorizedAccessException) { }
                        finally
                        {
                            try
                            {
                                GC.SuppressFinalize(this);
                            }
                            finally
                            {
                                _disposed = true;
                            }
                        }
                    }
                    finally
                    {
                        // Resetting _cache makes the next GetCache build and load a new instance
                        // instead of returning this disposed one.
                        _cache = null;
                    }
                }
            }
        }

        /// <summary>
        /// Disposes of the cache.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #region Implementation of IEnumerable<Server>

        IEnumerator<Server> IEnumerable<Server>.GetEnumerator()
        {
            IEnumerator<Server> enumerator;
            lock (_lock)
            {
                // The lock covers only creating the enumerator. The enumerator is over the live
                // collection, not a copy.
                enumerator = _servers.Values.GetEnumerator();
            }
            return enumerator;
        }

        #endregion

        #region Implementation of IEnumerable

        ///<summary>
        ///Returns an enumerator that iterates through a collection.
        ///</summary>
        ///<returns>
        ///An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
        ///</returns>
        public IEnumerator GetEnumerator()
        {
            IEnumerator enumerator;
            lock (_lock)
            {
                enumerator = _servers.Values.GetEnumerator();
            }
            return enumerator;
        }

        #endregion

        private void DatabaseOnUpdateStarted(object sender, EventArgs ea)
        {
            OnDatabaseUpdateStarted(sender as IDatabaseHolder);
        }
        private void DatabaseOnUpdateFailed(object sender, ErrorEventArgs ea)
        {
            // The file is saved before subscribers are told about the failure, so the saved state
            // includes whatever the failed update left.
            SaveWithoutException(CacheFilename);
            OnDatabaseUpdateFailed(sender as IDatabaseHolder, ea.GetException());
        }

        private void DatabaseOnStatus(object sender, Shared.Utils.StatusEventArgs ea)
        {
            OnDatabaseStatus(sender as IDatabaseHolder, ea);
        }

        private void OnDispose(object sender, EventArgs ea)
        {
            Dispose();
        }
    }
}
