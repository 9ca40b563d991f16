/*
 * Loads and holds the server-level metadata for one SQL Server connection: its version, case
 * sensitivity, collations, databases, linked servers and logins. Load checks the server inclusion
 * filter. A filtered-out server gets a master-only load through SkipLoad; otherwise LoadServer is
 * queued on the thread pool. LoadServer opens one master connection and runs the population steps
 * in a fixed order, checking a cancellation token between steps and reporting progress. Each step
 * builds a new collection and then swaps it into the public property, reusing existing database
 * and linked-server candidates by name. A ManualResetEvent lets callers block until the master
 * database candidate finishes loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using ZalriLio.SqlPrompt.Cache.DatabaseConnections;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Parser;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    /// <summary>
    /// Represents a server candidate loaded into SqlPrompt
    /// </summary>
    internal class ServerCandidate : DbObjectBase, IServerCandidate
    {
        private static readonly log4net.ILog s_Log = LogService.GetLogger(typeof (ServerCandidate));
        /// <summary>
        /// Static, so calls to HandleTypes on every ServerCandidate are serialized on this one
        /// lock, even though the handled flag is per instance.
        /// </summary>
        private static readonly object s_HandleTypesLock = new object();
        /// <summary>
        /// PopulateLinkedServers reads the columns by position (0 name, 1 product, 2 provider), so
        /// the column order here must stay.
        /// </summary>
        private const string c_LinkedServerQuery = "SELECT srvname as name, srvproduct, providername FROM sysservers";
        private const string c_SupportedCollationsQuery = "select name from ::fn_helpcollations()";
        /// <summary>
        /// Chosen in PopulateCollations only when ServerVersion is SqlAzureV11; all other versions
        /// use the query above.
        /// </summary>
        private const string c_SupportedCollationsQueryAzureV11 = "select name from sys.fn_helpcollations()";
        private const string c_DefaultCollationQuery = "select SERVERPROPERTY('Collation')";
        /// <summary>
        /// PopulateDatabases reads column 0 as the name and column 1 as the collation.
        /// </summary>
        private const string c_DatabasesQuery = "SELECT name, DATABASEPROPERTYEX(name, 'Collation') AS collation FROM sysdatabases ORDER BY name";
        /// <summary>
        /// Excludes principals of type 'R' (server roles); names starting with "##" are filtered
        /// later in PopulateLogins.
        /// </summary>
        private const string s_LoginsQuery = "SELECT name FROM sys.server_principals WHERE type != 'R'";

        private readonly IMetadataCacheOptions _cacheOptions;
        /// <summary>
        /// Guards the IsLoading/IsLoaded transitions in Load, UnLoad and LoadServer, and the
        /// collection swaps in UnLoad.
        /// </summary>
        private readonly object _loadingLock = new object();
        private bool _haveHandledTypes;
        /// <summary>
        /// Starts unset. MasterDatabase_LoadingFinished sets it, and LoadServer resets it before
        /// reloading master; WaitForMasterDatabase blocks on it.
        /// </summary>
        private readonly ManualResetEvent _waiter = new ManualResetEvent(false);
        /// <summary>
        /// Replaced by CancelLoad after each cancel so the next LoadServer gets an uncancelled
        /// token; a running load keeps the token it captured at its start.
        /// </summary>
        private CancellationTokenSource _loadingCancellationSource = new CancellationTokenSource();
        /// <summary>
        /// Set by SkipLoad; the next LoadServer uses it to discard the master-only collection and
        /// to reload master, then clears it.
        /// </summary>
        private bool _wasSkippedDueToFilter;

        /// <summary>
        /// These collections are replaced as a whole by the load steps and UnLoad rather than
        /// modified in place.
        /// </summary>
        public ICandidateCollection<IDatabaseCandidate> Candidates { get; private set; } = new CandidateCollection<IDatabaseCandidate>(false);
        public ICandidateCollection<ICandidate> Collations { get; private set; } = new CandidateCollection<ICandidate>(false);
        public ICandidateCollection<ICandidate> LinkedServers { get; private set; } = new CandidateCollection<ICandidate>(false);
        public ICandidateCollection<IGlobalVariableCandidate> GlobalVariables { get; private set; } = new CandidateCollection<IGlobalVariableCandidate>(false);
        public ICandidateCollection<ILoginCandidate> Logins { get; private set; } = new CandidateCollection<ILoginCandidate>(false);

        /// <summary>
        /// Any failure while logging, copying the connection properties or storing the creator is
        /// rethrown with the LoadServerError message, which includes the server name passed to the
        /// base constructor.
        /// </summary>
        public ServerCandidate(ConnectionProperties connectionProperties, IMetadataCacheOptions cacheOptions,  IConnectionCreator connectionCreator)
            : base(connectionProperties.Server)
        {
            _cacheOptions = cacheOptions;
            try
            {
                s_Log.InfoFormat("Created new ServerCandidate for server: {0}", connectionProperties.Server);
                SetConnectionProperties(connectionProperties);
                ConnectionCreator = connectionCreator;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(CacheErrorMessages.LoadServerError, Name, ex.Message), ex);
            }
            IsLoaded = false;
        }

        /// <summary>
        /// ServerLoadFinished is raised once per LoadServer run on success or failure, or from the
        /// token registration when the run is cancelled.
        /// </summary>
        public event Action<IServerCandidate> ServerLoadStarted;
        public event Action<IServerCandidate, CacheEventArgs> ServerLoadFinished;
        /// <summary>
        /// The database events are raised through the public Do* methods below, so database
        /// candidates can report through their server.
        /// </summary>
        public event Action<IDatabaseCandidate> DatabaseLoadStarted;
        public event Action<IDatabaseCandidate, CacheEventArgs> DatabaseLoadFinished;
        public event Action<ILoadableCandidate, ProgressChangedEventArgs> LoadingProgress;

        public override IDbObject Owner
        {
            get { return null; }
        }

        public override ICandidateCollection Children
        {
            get { return Candidates; }
        }

        public bool IsCaseSensitive { get; private set; }

        public bool IsLoaded { get; private set; }

        public bool IsLoading { get; private set; }

        /// <summary>
        /// Returns a grammar object that can be used for determining parts of the syntax of this server, for example, reserved words
        /// </summary>
        public ISqlGrammar Grammar
        {
            // Looked up on each access from the current ServerVersion, so the result changes once
            // LoadServerCapabilities or SkipLoad sets the version.
            get { return SqlGrammar.GetGrammar(ServerVersion); }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Server; }
        }

        /// <summary>
        /// Gets the version of this server candidate
        /// </summary>
        public ServerVersion ServerVersion { get; private set; }

        /// <summary>
        /// Creates and returns a new connection string for this server in the context of the master database
        /// </summary>
        public string ConnectionString
        {
            // Built on each access from MasterConnectionProperties, whose Database
            // LoadDatabaseContainment may rewrite to master.
            get { return ConnectionCreator.CreateConnectionString(MasterConnectionProperties, _cacheOptions.ConnectionTimeout, false); }
        }
        /// <summary>
        /// Gets the connection creator for creating connections to this server's master database
        /// </summary>
        public IConnectionCreator ConnectionCreator { get; }

        /// <summary>
        /// Sets the connection properties to use for connecting to this server, and automatically enables password persistence
        /// </summary>
        /// <param name="connectionProperties">The new connection properties</param>
        public void SetConnectionProperties(ConnectionProperties connectionProperties)
        {
            // Stores a new ConnectionProperties built from the argument, so
            // LoadDatabaseContainment later changes Database on this stored instance.
            MasterConnectionProperties = new ConnectionProperties(connectionProperties) {PersistPassword = true};
        }

        /// <summary>
        /// Gets the connection properties to use for connecting to this server's master database
        /// </summary>
        public ConnectionProperties MasterConnectionProperties { get; private set; }

        public string FriendlyName
        {
            get { return Name; }
        }

        public string QualifiedName
        {
            get { return ServerCandidateNamer.Qualify(Name); }
        }

        /// <summary>
        /// Loads the specified <see cref="ServerCandidate"/> object's descendents
        /// </summary>
        public void Load()
        {
            // The lock only makes this read consistent. LoadServer repeats the check and sets the
            // flag under the same lock, so two queued loads cannot both run.
            lock (_loadingLock)
            {
                if (IsLoading)
                    return;
            }

            // The filter applies only when prompt suggestions are enabled. An excluded server gets
            // the master-only SkipLoad path, which runs on the caller's thread and raises no
            // server load events.
            if (_cacheOptions.PromptSuggestionsEnabled
                && !InclusionExclusionFilter.IncludeServer(MasterConnectionProperties.Server, _cacheOptions))
            {
                SkipLoad();
                return;
            }

            // Returns at once; completion is reported through ServerLoadFinished from the pool
            // thread.
            ThreadPool.QueueUserWorkItem(x => LoadServer());
        }

        /// <summary>
        /// Unloads the specified <see cref="ServerCandidate"/> object's descendents
        /// </summary>
        public void UnLoad()
        {
            // Cancels first, so a running LoadServer stops at its next check and its registration
            // raises ServerLoadFinished. Candidates and GlobalVariables are left as they are.
            CancelLoad();

            lock (_loadingLock)
            {
                Collations = new CandidateCollection<ICandidate>(false);
                LinkedServers = new CandidateCollection<ICandidate>(false);
                Logins = new CandidateCollection<ILoginCandidate>(false);
                IsLoaded = false;
            }
        }

        public void CancelLoad()
        {
            // Acts only while a load runs. Cancel invokes LoadServer's token registration
            // synchronously, then a fresh source replaces the cancelled one for later loads.
            if (IsLoading)
            {
                _loadingCancellationSource.Cancel();
                _loadingCancellationSource = new CancellationTokenSource();
            }
        }

        public bool WaitForMasterDatabase()
        {
            // Waits with no timeout. Only LoadServer resets the event, so once it is set, later
            // calls return at once until the next master reload.
            _waiter.WaitOne();
            return Candidates["master"].IsLoaded;
        }

        public void DoDatabaseLoadingFinished(IDatabaseCandidate sender, CacheEventArgs args)
        {
            // Copying the delegate to a local means an unsubscribe on another thread between the
            // null check and the call cannot cause a null invocation; the other raise methods
            // follow the same pattern.
            var handler = DatabaseLoadFinished;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public void DoLoadingProgress(ILoadableCandidate sender, ProgressChangedEventArgs args)
        {
            var handler = LoadingProgress;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public void DoDatabaseLoadingStarted(IDatabaseCandidate sender)
        {
            var handler = DatabaseLoadStarted;
            if (handler != null)
            {
                handler(sender);
            }
        }

        /// <summary>
        /// The first call per instance feeds the data types to the grammar and builds the global
        /// variables; later calls return without doing anything.
        /// </summary>
        public void HandleTypes(IDictionary<int, IDataType> dataTypes)
        {
            lock (s_HandleTypesLock)
            {
                if (_haveHandledTypes)
                    return;
                Grammar.HandleTypes(dataTypes.Values);

                SetGlobalVariables(dataTypes);
                _haveHandledTypes = true;
            }
        }

        private void LoadServer()
        {
            // Collects only exceptions that are not SqlException; these reach listeners through
            // CacheEventArgs.
            IList<Exception> warnings = new List<Exception>();
            // Captured before anything else so a CancelLoad that swaps the source mid-run does not
            // change the token this run watches.
            var token = _loadingCancellationSource.Token;

            // A second concurrent run returns here, before the try, so the finally block cannot
            // clear the flag owned by the running load.
            lock (_loadingLock)
            {
                if (IsLoading)
                    return;
                IsLoading = true;
            }

            // Cancelling raises ServerLoadFinished immediately, because the catch block returns
            // without raising it when cancellation was requested. The registration is disposed in
            // finally so the event is not raised again after the run ends.
            var ctr = token.Register(() => OnServerLoadFinished(this, new CacheEventArgs(warnings, token)));

            try
            {
                OnServerLoadStarted(this);
                DoLoadingProgress(this, new ProgressChangedEventArgs(1, "Connecting..."));
                // Runs before the master connection is created because it may rewrite
                // MasterConnectionProperties.Database, which that connection uses.
                LoadDatabaseContainment();
                token.ThrowIfCancellationRequested();
                // The steps share this connection and must keep their order: later steps read
                // ServerVersion from LoadServerCapabilities, and the linked-server and login
                // collections use IsCaseSensitive from LoadCaseSensitivity.
                using (var masterConnection = ConnectionCreator.CreateConnection(MasterConnectionProperties, _cacheOptions.ConnectionTimeout))
                {
                    masterConnection.Open();
                    token.ThrowIfCancellationRequested();
                    DoLoadingProgress(this, new ProgressChangedEventArgs(20, "Loading server capabilities..."));
                    LoadServerCapabilities(masterConnection);
                    token.ThrowIfCancellationRequested();
                    DoLoadingProgress(this, new ProgressChangedEventArgs(40, "Populating collations..."));
                    PopulateCollations(masterConnection);
                    token.ThrowIfCancellationRequested();
                    DoLoadingProgress(this, new ProgressChangedEventArgs(60, "Loading case sensitivity..."));
                    LoadCaseSensitivity(masterConnection);
                    token.ThrowIfCancellationRequested();
                    DoLoadingProgress(this, new ProgressChangedEventArgs(80, "Populating databases..."));
                    // Passing the skip flag stops the master-only collection built by SkipLoad
                    // from being reused as the existing databases.
                    PopulateDatabases(masterConnection, _wasSkippedDueToFilter);
                    token.ThrowIfCancellationRequested();
                    DoLoadingProgress(this, new ProgressChangedEventArgs(90, "Populating linked servers..."));
                    PopulateLinkedServers(masterConnection);
                    // A cancellation check comes before this step, so logins are not read when a
                    // cancel arrives after the linked-server step.
                    token.ThrowIfCancellationRequested();
                    PopulateLogins(masterConnection);
                    token.ThrowIfCancellationRequested();
                }
                // Master is reloaded after a skipped load, or when it is neither loaded nor
                // loading. The waiter is reset first so WaitForMasterDatabase blocks until the
                // reload ends, and the handler is attached before ReLoad so its completion is not
                // missed.
                if (_wasSkippedDueToFilter || (!Candidates["master"].IsLoaded && !Candidates["master"].IsLoading))
                {
                    _waiter.Reset();
                    Candidates["master"].LoadingFinished += MasterDatabase_LoadingFinished;
                    Candidates["master"].ReLoad();
                    _wasSkippedDueToFilter = false;
                }

                // A cancel that arrives during the master reload stops IsLoaded from being set;
                // the registration has already raised the finished event.
                token.ThrowIfCancellationRequested();
                lock (_loadingLock)
                {
                    IsLoaded = true;
                }
                OnServerLoadFinished(this, new CacheEventArgs(warnings, token));
            }
            catch(Exception ex)
            {
                // Cancelled runs end silently here because the registration has already reported
                // them.
                if (token.IsCancellationRequested)
                    return;

                // SqlExceptions such as connection failures are only logged. In that case
                // listeners get an empty warnings list together with IsLoaded false.
                if (!(ex is SqlException))
                {
                    warnings.Add(ex);   
                }
                else
                {
                    s_Log.Warn(string.Format("Failed to load server {0}", Name), ex);
                }

                GC.Collect();

                lock (_loadingLock)
                {
                    IsLoaded = false;
                }
                OnServerLoadFinished(this, new CacheEventArgs(warnings, token));
            }
            finally
            {
                // Runs on every outcome of the try, including the silent cancelled return, so a
                // later Load can start again.
                lock (_loadingLock)
                {
                    IsLoading = false;
                }
                ctr.Dispose();
            }
        }

        /// <summary>
        /// Example: Database "master" returns at once; an empty Database becomes master; "Sales"
        /// stays "Sales" only if IsContainedOrRestrictedDatabase reports true for it, and otherwise
        /// becomes master.
        /// </summary>
        private void LoadDatabaseContainment()
        {
            if (MasterConnectionProperties.Database ==  "master")
                return;

            var shouldConnectToMasterDb = true;
            if(!string.IsNullOrEmpty(MasterConnectionProperties.Database))
            {
                shouldConnectToMasterDb = !IsContainedOrRestrictedDatabase(MasterConnectionProperties);
            }
            if(shouldConnectToMasterDb)
                MasterConnectionProperties.Database = "master";
        }

        /// <summary>
        /// Opens the configured database itself. SqlAzureV12 always counts as restricted, and
        /// versions below Sql2012 never do. Other Azure versions count as restricted when a test
        /// connection to master fails. For the rest, the answer comes from the session's
        /// authenticating database.
        /// </summary>
        private bool IsContainedOrRestrictedDatabase(ConnectionProperties cp)
        {
            s_Log.Debug("Checking is contained or restricted");
            using (var conn = ConnectionCreator.CreateConnection(cp, _cacheOptions.ConnectionTimeout))
            {
                conn.Open();

                var version = ServerInfo.Version(conn);

                if (version == ServerVersion.SqlAzureV12)
                {
                    return true;
                }

                if (version < ServerVersion.Sql2012)
                {
                    return false;
                }

                if (ServerVersionUtils.IsAzure(version))
                {
                    s_Log.Debug("Contained or restricted - Azure");
                    // The test uses a copy of the properties, so the caller's Database value is
                    // not changed.
                    ConnectionProperties testconnectioncp = new ConnectionProperties(cp);
                    testconnectioncp.Database = "master";
                    try
                    {
                        using (var conn2 = ConnectionCreator.CreateConnection(testconnectioncp, _cacheOptions.ConnectionTimeout))
                        {
                            conn2.Open();
                        }
                    }
                    catch
                    {
                        return true;
                    }
                    return false;
                }

                using (var cmd = conn.CreateCommand())
                {
                    s_Log.Debug("Contained or restricted - >2012");
                    // Returns 1 when the session authenticated against the current database, as a
                    // contained database user does, rather than through a server login.
                    cmd.CommandText = "SELECT CASE WHEN authenticating_database_id = DB_ID() THEN 1 ELSE 0 END FROM sys.dm_exec_sessions WHERE session_id = @@spid";
                    return (int)cmd.ExecuteScalar() == 1;
                }
            }
        }

        /// <summary>
        /// Fixes the version at Sql2008 and keeps only a master candidate, loaded directly. Its
        /// completion sets the waiter, and the flag makes a later full load rebuild the database
        /// list and reload master.
        /// </summary>
        private void SkipLoad()
        {
            ServerVersion = ServerVersion.Sql2008;
            LinkedServers = new CandidateCollection<ICandidate>(false);

            var initialCandidates = new CandidateCollection<IDatabaseCandidate>(false);
            // Master is created with an empty collation and the plain DatabaseConnectionFactory,
            // since the version here is fixed at Sql2008.
            initialCandidates.Add(new DatabaseCandidate("master", string.Empty, this, _cacheOptions, new DatabaseConnectionFactory(_cacheOptions, this)));
            Candidates = initialCandidates;
            Candidates["master"].LoadingFinished += MasterDatabase_LoadingFinished;
            Candidates["master"].Load();
            _wasSkippedDueToFilter = true;
        }

        private void LoadServerCapabilities(SqlConnection masterConnection)
        {
            s_Log.Debug("Loading server capabilities");

            var version = ServerInfo.Version(masterConnection);

            // Falls back to Sql2008 so the capability checks in the later steps still have a
            // concrete version to test.
            if (version == ServerVersion.Unknown)
            {
                s_Log.ErrorFormat("Cannot load server capabilities: unsupported server {0}", version);

                version = ServerVersion.Sql2008;
            }

            ServerVersion = version;

            s_Log.InfoFormat("Chosen server capabilities {0}", version);
        }

        private void PopulateCollations(SqlConnection masterConnection)
        {
            // The existing Collations are left untouched when the version cannot list collations;
            // otherwise they are rebuilt with one candidate per returned row.
            if (!ServerInfo.CanListCollations(ServerVersion))
            {
                s_Log.Info("Server does not support getting list of collations");
                return;
            }

            var commandText = ServerVersion == ServerVersion.SqlAzureV11 ? c_SupportedCollationsQueryAzureV11 : c_SupportedCollationsQuery;
            var localCollations = new CandidateCollection<ICandidate>(false);
            using (var cmd = new SqlCommand(commandText, masterConnection){CommandTimeout = _cacheOptions.CommandTimeout})
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ICandidate candidate = new CollationCandidate(reader[0].ToString());
                    localCollations.Add(candidate);
                }
            }

            Collations = localCollations;
        }

        private void LoadCaseSensitivity(SqlConnection masterConnection)
        {
            using (var cmd = new SqlCommand(c_DefaultCollationQuery, masterConnection) { CommandTimeout = _cacheOptions.CommandTimeout })
            {
                var serverCollation = (string) cmd.ExecuteScalar();
                // The server default collation decides IsCaseSensitive, which the linked-server
                // and login collections below are built with.
                IsCaseSensitive = DatabaseCandidate.GetIsCaseSensitive(serverCollation);
            }
        }

        private void PopulateLinkedServers(SqlConnection masterConnection)
        {
            // This empty collection is still published when linking is unsupported, so linked
            // servers from an earlier load do not survive.
            var localLinkedSvrs = new CandidateCollection<ICandidate>(IsCaseSensitive);

            if (!ServerInfo.CanLinkToOtherServers(ServerVersion))
            {
                LinkedServers = localLinkedSvrs;
                s_Log.Info("Server does not support linking to other servers");
                return;
            }

            using (var cmd = new SqlCommand(c_LinkedServerQuery, masterConnection){CommandTimeout=_cacheOptions.CommandTimeout})
            using (var reader = cmd.ExecuteReader())
            {
                var existingLinkedSvrs = LinkedServers;
                while (reader.Read())
                {
                    var linkedServerName = reader[0].ToString();
                    var productName = reader[1].ToString();
                    var providerName = reader[2].ToString();
                    ICandidate linkedServerCandidate;
                    // Existing candidates are kept by name, with their state. The provider,
                    // product and filter rules below apply only to names not seen in the previous
                    // collection.
                    var existingLinkedSvr = existingLinkedSvrs[linkedServerName];
                    if (existingLinkedSvr != null)
                    {
                        linkedServerCandidate = existingLinkedSvr;
                    }
                    else
                    {
                        // A new linked server is supported only with a provider name starting with
                        // "SQLNCLI" or equal to "SQLOLEDB", a product other than Azure, and a name
                        // that passes the filter. For example, provider "MSDASQL" yields an
                        // UnsupportedLinkedServerCandidate, which keeps that provider name and the
                        // master connection string.
                        var doIt = providerName.StartsWith("SQLNCLI") || providerName == "SQLOLEDB";
                        if (productName.Equals("Azure", StringComparison.OrdinalIgnoreCase))
                        {
                            doIt = false;
                        }
                        if (!InclusionExclusionFilter.IncludeServer(linkedServerName, _cacheOptions))
                        {
                            doIt = false;
                        }
                        linkedServerCandidate = doIt
                            ? (ICandidate) new LinkedServerCandidate(linkedServerName, _cacheOptions, this)
                            : new UnsupportedLinkedServerCandidate(linkedServerName, masterConnection.ConnectionString, _cacheOptions, this, providerName);
                    }

                    localLinkedSvrs.Add(linkedServerCandidate);
                }
                reader.Close();
            }
            
            LinkedServers = localLinkedSvrs;
        }

        private void PopulateLogins(SqlConnection masterConnection)
        {
            s_Log.Debug("Loading server logins");

            // Built with IsCaseSensitive; when retrieval is unsupported, this empty collection
            // replaces any logins from before.
            var logins = new CandidateCollection<ILoginCandidate>(IsCaseSensitive);

            if (!ServerInfo.CanRetrieveLogins(ServerVersion))
            {
                Logins = logins;
                s_Log.InfoFormat("Login suggetions are not supported for {0} servers", ServerVersion);
                return;
            }

            // Any exception while reading logins is logged and swallowed, so it does not fail the
            // server load; Logins then keeps its previous collection.
            try
            {
                using(var loginCommand = new SqlCommand(s_LoginsQuery, masterConnection) { CommandTimeout = _cacheOptions.CommandTimeout } )
                using (var reader = loginCommand.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var loginName = reader[0].ToString();
                        if (!loginName.StartsWith("##")) // Ignore system logins
                            logins.Add(new LoginCandidate(loginName));
                    }
                    // Sorted before being published, so readers never see a partly built or
                    // unsorted list.
                    logins.Order();
                    Logins = logins;
                }
            }
            catch (Exception ex)
            {
                s_Log.Warn("Couldn't populate logins.", ex);
            }
        }

        private void PopulateDatabases(SqlConnection masterConnection, bool wasSkippedDueToFilter)
        {
            // Reopens the shared connection if an earlier step left it closed.
            if(masterConnection.State != ConnectionState.Open)
                masterConnection.Open();
            using (var cmd = new SqlCommand(c_DatabasesQuery, masterConnection){CommandTimeout=_cacheOptions.CommandTimeout})
            using (var reader = cmd.ExecuteReader())
            {
                // Candidates whose names come back are reused; the rest are dropped. Example:
                // existing {master, A} and rows {master, B} give master reused, B created and A
                // dropped.
                var existingDatabases = wasSkippedDueToFilter ? new CandidateCollection<IDatabaseCandidate>(false) : Candidates;
                var newDatabases = new CandidateCollection<IDatabaseCandidate>(false);

                while (reader.Read())
                {
                    var name = reader[0].ToString();
                    var collation = reader[1].ToString();
                    if (existingDatabases != null)
                    {
                        var instance = existingDatabases[name];
                        if (instance != null)
                        {
                            newDatabases.Add(instance);
                            continue;
                        }
                    }
                    newDatabases.Add(CreateDatabaseCandidate(name, collation));
                }

                Candidates = newDatabases;
                reader.Close();
            }
        }

        private DatabaseCandidate CreateDatabaseCandidate(string name, string collation)
        {
            IDatabaseConnectionFactory connectionFactory;
            // Azure versions, with SqlAzureV12 tested explicitly, get AzureConnectionFactory;
            // every other version gets the standard factory.
            if (ServerVersionUtils.IsAzure(ServerVersion) || ServerVersion == ServerVersion.SqlAzureV12)
            {
                connectionFactory = new AzureConnectionFactory(_cacheOptions, this);
            }
            else
            {
                connectionFactory = new DatabaseConnectionFactory(_cacheOptions, this);
            }

            return new DatabaseCandidate(name, collation, this, _cacheOptions, connectionFactory);
        }

        private void MasterDatabase_LoadingFinished(object sender, CacheEventArgs e)
        {
            // Releases any callers blocked in WaitForMasterDatabase, whether master loaded or
            // failed.
            _waiter.Set();
        }

        private void SetGlobalVariables(IDictionary<int, IDataType> types)
        {
            // Built only while the collection is still empty, so repeat calls keep the first set
            // of global variables.
            if (!GlobalVariables.Any())
            {
                var globalVariables = new CandidateCollection<IGlobalVariableCandidate>(false);
                foreach (var globalVariable in GlobalVariablesFactory.GetGlobalVariables(types.Values))
                {
                    globalVariables.Add(globalVariable);
                }

                GlobalVariables = globalVariables;
            }
        }

        protected void OnServerLoadStarted(IServerCandidate server)
        {
            var handler = ServerLoadStarted;
            if (handler != null)
                handler(server);
        }

        protected void OnServerLoadFinished(IServerCandidate candidate, CacheEventArgs args)
        {
            var handler = ServerLoadFinished;
            if (handler != null)
                handler(candidate, args);
        }
    }
}
