/*
 * Keeps one database's cached metadata (schemas, columns, indexes, users, roles, triggers,
 * services, contracts, message types, routes and filegroups) and loads it in the background. Load
 * queues LoadDatabase on the thread pool. LoadDatabase waits for the master database, opens its
 * own connection, runs a DatabasePopulator and swaps the resulting collections in, reporting
 * progress and completion to the owning server and to LoadingFinished subscribers. A failed or
 * cancelled load grey-lists the database, so later Load calls are skipped until UnLoad or ReLoad
 * clears the flag. Loading flags and collection swaps are guarded by separate locks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Threading;

using log4net;

using ZalriLio.SqlPrompt.Cache.DatabaseConnections;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population;
using ZalriLio.SqlPrompt.Cache.Population.Logging;
using ZalriLio.SqlPrompt.Cache.ScriptRetrieval;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Utils;

using ResourceCache = ZalriLio.SqlPrompt.Metadata.ResourceCache.ResourceCache<ZalriLio.SqlPrompt.Metadata.Icons>;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class DatabaseCandidate : DbObjectBase, IDatabaseCandidate
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof (DatabaseCandidate), "");

        /// <summary>
        /// Supplies the suggestion switch, the inclusion/exclusion settings, the command timeout
        /// and the auto-refresh flag that decide whether and how a load runs.
        /// </summary>
        private readonly IMetadataCacheOptions _cacheOptions;
        private readonly IDatabaseConnectionFactory _connectionFactory;
        private readonly DatabasePopulatorStepsProviderFactory _databasePopulatorStepsProviderFactory;

        /// <summary>
        /// Taken where Load, LoadDatabase and UnLoad test or change IsLoading, IsLoaded and the
        /// grey-list flag.
        /// </summary>
        private readonly object _loadingLock = new object();

        /// <summary>
        /// Taken when the collections are replaced as a group, both by Clear and by the swap after
        /// population.
        /// </summary>
        private readonly object _objectsLock = new object();

        /// <summary>
        /// Held for the whole body of a load so that a new load does not run alongside an earlier
        /// one that is still finishing.
        /// </summary>
        private readonly object _loadRunLock = new object();
        private readonly ScriptRetrieverFactory _scriptRetrieverFactory;

        /// <summary>
        /// Set after a failed or cancelled load, which makes ShouldSkipLoad true; cleared by UnLoad
        /// and by a successful load.
        /// </summary>
        private bool _isGreyListed;
        /// <summary>
        /// LoadDatabase reads the token once at its start; CancelLoad cancels this source and then
        /// replaces it, so a later load does not start with an already cancelled token.
        /// </summary>
        private CancellationTokenSource _loadingCancellationSource = new CancellationTokenSource();
        private ICandidateCollection<ISchemaCandidate> _schemas;
        /// <summary>
        /// Assigned only near the end of a successful LoadDatabase, so GetScript and
        /// GetScriptForDatabaseTrigger need a completed load.
        /// </summary>
        protected IScriptRetriever _scriptRetriver;
        /// <summary>
        /// Null until LoadDatabase opens a connection, and reset by Clear; ServerVersion falls back
        /// to the server's version while it is null.
        /// </summary>
        private ServerVersion? _serverVersion;

        public DatabaseCandidate(string name, string collation, IServerCandidate serverCandidate,
            IMetadataCacheOptions cacheOptions, IDatabaseConnectionFactory connectionFactory)
            : base(name)
        {
            ServerOwner = serverCandidate;
            _cacheOptions = cacheOptions;
            IsLoaded = false;
            // Must be set before Clear, because Clear builds every collection with this case rule.
            IsCaseSensitive = GetIsCaseSensitive(collation);
            // Gives every collection an empty, non-null value before any load.
            Clear();
            // Kept until a load copies the default schema from the population result.
            DefaultSchema = "dbo";
            _databasePopulatorStepsProviderFactory = new DatabasePopulatorStepsProviderFactory(cacheOptions);
            _scriptRetrieverFactory = new ScriptRetrieverFactory(cacheOptions);
            _connectionFactory = connectionFactory;
        }

        /// <summary>
        /// A loaded database, a grey-listed one, disabled suggestions, or a database that the
        /// inclusion/exclusion filter rejects for this server name each make a load report
        /// completion at once without connecting.
        /// </summary>
        private bool ShouldSkipLoad
        {
            get
            {
                return (IsLoaded || IsGreyListed || !_cacheOptions.PromptSuggestionsEnabled ||
                        !InclusionExclusionFilter.IncludeDatabase(((ICandidate) ServerOwner).Name, Name, _cacheOptions));
            }
        }

        protected virtual bool IsGreyListed
        {
            get
            {
                return _isGreyListed;
            }
        }

        public event EventHandler<CacheEventArgs> LoadingFinished;
        public ICandidateCollection<IIndexCandidate> Indexes { get; private set; }

        public ICandidateCollection<IColumnCandidate> Columns { get; private set; }

        public ICandidateCollection<ITriggerCandidate> Triggers { get; private set; }

        public ICandidateCollection<IServiceCandidate> Services { get; private set; }

        public ICandidateCollection<IContractCandidate> Contracts { get; private set; }

        public ICandidateCollection<IMessageTypeCandidate> MessageTypes { get; private set; }

        public ICandidateCollection<IRouteCandidate> Routes { get; private set; }

        public ICandidateCollection<IFilegroupCandidate> FileGroups { get; private set; }

        public ICandidateCollection<IRoleCandidate> DatabaseRoles { get; private set; }
        /// <summary>
        /// Roles and Filegroups read DatabaseRoles and FileGroups, so they follow every swap of
        /// those collections.
        /// </summary>
        public ICandidateCollection<IRoleCandidate> Roles => DatabaseRoles;
        public ICandidateCollection<IFilegroupCandidate> Filegroups => FileGroups;

        public ICandidateCollection<IRoleCandidate> ServerRoles { get; private set; }

        public ICandidateCollection<IDatabaseUserCandidate> DatabaseUsers { get; private set; }

        public override ICandidateCollection Children
        {
            get
            {
                return Schemas;
            }
        }

        /// <summary>
        /// Reading Schemas here can start a background load, and the loop then walks the schemas
        /// present at that moment, which may be the empty set left by Clear. For each schema it
        /// asks for objects of every SqlPromptObjectType value in turn.
        /// </summary>
        public IEnumerable<IDbObject> AllObjects
        {
            get
            {
                foreach (var schema in Schemas)
                {
                    foreach (SqlPromptObjectType type in Enum.GetValues(typeof (SqlPromptObjectType)))
                    {
                        foreach (var dbObject in schema.Children.Get<IDbObject>(type))
                        {
                            yield return dbObject;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a load when none has completed but does not wait for it. The first call returns
        /// the current, possibly empty, collection, and callers learn of completion through
        /// LoadingFinished.
        /// </summary>
        public ICandidateCollection<ISchemaCandidate> Schemas
        {
            get
            {
                if (!IsLoaded)
                {
                    Load();
                }
                return _schemas;
            }
        }

        public virtual bool IsDatabaseOnServer
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Before a load connects, or after Clear, this is the owning server's version; once
        /// connected it is the version read from this database's own connection.
        /// </summary>
        public virtual ServerVersion ServerVersion
        {
            get
            {
                return _serverVersion ?? ServerOwner.ServerVersion;
            }
        }

        public override SqlPromptObjectType ObjectType
        {
            get
            {
                return SqlPromptObjectType.Database;
            }
        }

        public string DefaultSchema { get; protected set; }

        public string FriendlyName
        {
            get
            {
                return Name;
            }
        }

        public string QualifiedName
        {
            get
            {
                return this.GetFullyQualifiedName();
            }
        }

        public bool IsLoaded { get; private set; }

        public bool IsLoading { get; private set; }

        public override IDbObject Owner
        {
            get
            {
                return ServerOwner;
            }
        }

        public bool IsCaseSensitive { get; }

        public IServerCandidate ServerOwner { get; }

        /// <summary>
        /// Cancels any running load first, then clears the grey-list flag even when nothing is
        /// loaded, so a later Load is no longer skipped because of an earlier failure. Collections
        /// are emptied only if the database was loaded, and Clear takes _objectsLock itself outside
        /// _loadingLock.
        /// </summary>
        public void UnLoad()
        {
            CancelLoad();

            lock (_loadingLock)
            {
                _isGreyListed = false;

                if (!IsLoaded)
                    return;

                IsLoaded = false;
            }

            Clear();
        }

        /// <summary>
        /// The escaped database name followed by .dbo.syscomments gives a three-part name, so the
        /// lookup targets this database's catalog.
        /// </summary>
        public virtual string GetScript(int objectId)
        {
            return _scriptRetriver.GetScript(objectId,
                $"{IdentifierNameUtils.ForceEscapeName(Name)}.dbo.syscomments");
        }

        public virtual string GetScriptForDatabaseTrigger(int objectId)
        {
            return _scriptRetriver.GetScriptForDatabaseTrigger(objectId);
        }

        /// <summary>
        /// Returns at once in every case, and a skipped load still raises completion. IsLoading is
        /// not set here; the queued LoadDatabase sets it, so two quick calls can queue two work
        /// items and the later one stops at its own IsLoading or ShouldSkipLoad check.
        /// </summary>
        public void Load()
        {
            if (ShouldSkipLoad)
            {
                DoLoadingFinished(this, new CacheEventArgs());
                return;
            }

            lock (_loadingLock)
            {
                if (IsLoading)
                {
                    return;
                }

                WaitCallback loadCallback = x => LoadDatabase();
                ThreadPool.QueueUserWorkItem(loadCallback);
            }
        }

        /// <summary>
        /// Does nothing when no load is in progress. Cancel runs the callback registered in
        /// LoadDatabase on this thread, which grey-lists the database and raises completion.
        /// </summary>
        public void CancelLoad()
        {
            if (IsLoading)
            {
                _loadingCancellationSource.Cancel();
                _loadingCancellationSource = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// UnLoad clears the grey-list flag first, which lets this Load proceed after an earlier
        /// failure.
        /// </summary>
        public void ReLoad()
        {
            UnLoad();
            Load();
        }

        public override Image GetImage()
        {
            return ResourceCache.GetBitmap("DatabaseNormal");
        }

        public ISqlConnectionWrapper GetConnectionSource()
        {
            return _connectionFactory.GetConnectionWrapper(Name);
        }

        public string ConnectionString
        {
            get
            {
                return _connectionFactory.GetConnectionString(Name);
            }
        }

        public string DatabaseName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Replaces each collection with an empty one under the current case rule and drops the
        /// stored server version; DefaultSchema and Description keep their values.
        /// </summary>
        private void Clear()
        {
            lock (_objectsLock)
            {
                Columns = new CandidateCollection<IColumnCandidate>(IsCaseSensitive);
                Indexes = new CandidateCollection<IIndexCandidate>(IsCaseSensitive);
                _schemas = new CandidateCollection<ISchemaCandidate>(IsCaseSensitive);
                DatabaseUsers = new CandidateCollection<IDatabaseUserCandidate>(IsCaseSensitive);
                DatabaseRoles = new CandidateCollection<IRoleCandidate>(IsCaseSensitive);
                ServerRoles = new CandidateCollection<IRoleCandidate>(IsCaseSensitive);
                Triggers = new CandidateCollection<ITriggerCandidate>(IsCaseSensitive);
                Services = new CandidateCollection<IServiceCandidate>(IsCaseSensitive);
                Contracts = new CandidateCollection<IContractCandidate>(IsCaseSensitive);
                MessageTypes = new CandidateCollection<IMessageTypeCandidate>(IsCaseSensitive);
                Routes = new CandidateCollection<IRouteCandidate>(IsCaseSensitive);
                FileGroups = new CandidateCollection<IFilegroupCandidate>(IsCaseSensitive);

                _serverVersion = null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. ShouldSkipLoad is checked again because the state may have
        /// changed since Load queued this call.
        /// </summary>
        private void LoadDatabase()
        {
            if (ShouldSkipLoad)
            {
                DoLoadingFinished(this, new CacheEventArgs());
                return;
            }

            IList<Exception> warnings = new List<Exception>();

            var cancellationToken = _loadingCancellationSource.Token;

            lock (_loadingLock)
            {
                // Only one load passes this check at a time; a duplicate queued call exits here
                // without raising completion.
                if (IsLoading)
                {
                    return;
                }
                IsLoading = true;
            }

            // While this registration lives, a cancel grey-lists the database and raises
            // completion. The catch block stays silent for cancelled loads, so completion is
            // reported once.
            using (cancellationToken.Register(() =>
            {
                _isGreyListed = true;
                DoLoadingFinished(this, new CacheEventArgs(warnings, cancellationToken));
            }))
            {
                bool runLockTaken = false;
                try
                {
                    // A new load waits here until an earlier load has finished its clean-up.
                    Monitor.Enter(_loadRunLock, ref runLockTaken);
                    ServerOwner.DoDatabaseLoadingStarted(this);

                    // Databases other than master wait for the server's master load. A failed wait
                    // is fatal only when the server connection's initial catalog is master;
                    // otherwise loading continues.
                    if (Name != "master")
                    {
                        DoLoadingProgress("Waiting for master database");
                        if (!WaitForMasterDatabase() && (new SqlConnectionStringBuilder(ServerOwner.ConnectionString).InitialCatalog == "master"))
                        {
                            throw new MasterNotLoadedException();
                        }
                    }

                    DoLoadingProgress("Connecting...", 1);

                    DatabasePopulationResult databasePopulationResult;

                    // A dedicated connection built from the server's settings, disposed before the
                    // results are swapped in.
                    using (var connection = GetConnectionFromOwner())
                    {
                        connection.Open();
                        // Set first so that ServerVersion, used by the log line and by
                        // CreateDatabasePopulator, reflects the connected server.
                        _serverVersion = ServerInfo.Version(connection);
                        s_Log.InfoFormat("Populating {0} as {1}", QualifiedName, ServerVersion);

                        DatabasePopulator databasePopulator = CreateDatabasePopulator();
                        databasePopulator.LoadingProgress += DoLoadingProgress;

                        databasePopulationResult = databasePopulator.Populate(connection, cancellationToken);
                    }

                    // These checks between stages stop the load with an exception once
                    // cancellation is requested.
                    cancellationToken.ThrowIfCancellationRequested();

                    // Assigned as a group under _objectsLock so Clear cannot interleave with a
                    // half-finished swap. Columns is built and set afterwards, outside the lock.
                    lock (_objectsLock)
                    {
                        _schemas = databasePopulationResult.Schemas;
                        Indexes = databasePopulationResult.Indexes;
                        DatabaseUsers = databasePopulationResult.Users;
                        DatabaseRoles = databasePopulationResult.DatabaseRoles;
                        ServerRoles = databasePopulationResult.ServerRoles;
                        Triggers = databasePopulationResult.DatabaseTriggers;
                        Description = databasePopulationResult.DatabaseDescription;
                        DefaultSchema = databasePopulationResult.DefaultSchema;
                        Services = databasePopulationResult.Services;
                        Contracts = databasePopulationResult.Contracts;
                        MessageTypes = databasePopulationResult.MessageTypes;
                        Routes = databasePopulationResult.Routes;
                        FileGroups = databasePopulationResult.FileGroups;
                    }

                    cancellationToken.ThrowIfCancellationRequested();
                    DoLoadingProgress("Indexing all database columns", 95);
                    Columns = GetDbColumns(databasePopulationResult.Columns);

                    cancellationToken.ThrowIfCancellationRequested();
                    DoLoadingProgress("Fetching script information", 100);
                    _scriptRetriver = _scriptRetrieverFactory.GetScriptRetriever(ServerVersion, ConnectionString, Name);

                    // The factory's page-reader failure is kept only as a warning, so the load
                    // still counts as successful.
                    if (_scriptRetrieverFactory.PageReaderException != null)
                    {
                        warnings.Add(_scriptRetrieverFactory.PageReaderException);
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    // Marking the database loaded makes ShouldSkipLoad true, so later Load calls
                    // only raise a skipped completion.
                    lock (_loadingLock)
                    {
                        IsLoaded = true;
                        _isGreyListed = false;
                    }

                    DoLoadingFinished(this, new CacheEventArgs(warnings, cancellationToken));
                }
                catch (Exception e)
                {
                    // Any failure, including a cancellation exception, leaves empty collections.
                    Clear();
                    // For a cancelled load, the registered callback has already raised completion.
                    // Otherwise, SqlExceptions the user need not see are only logged, other
                    // exceptions become warnings, and the database is grey-listed until UnLoad.
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        var sqlException = e as SqlException;
                        if (sqlException == null || sqlException.ShouldTellUserAboutException())
                        {
                            warnings.Add(e);
                        }
                        else
                        {
                            s_Log.Warn("Failed to load database " + DatabaseName, e);
                        }

                        GC.Collect();

                        lock (_loadingLock)
                        {
                            _isGreyListed = true;
                            IsLoaded = false;
                        }

                        DoLoadingFinished(this, new CacheEventArgs(warnings, cancellationToken));
                    }
                }
                finally
                {
                    if (runLockTaken)
                    {
                        Monitor.Exit(_loadRunLock);
                    }
                }
            }
        }

        /// <summary>
        /// Population steps are chosen by ServerVersion, which is the connected version at this
        /// point. The populator also receives a filter built from the cache options, a timer given
        /// the negation of the auto-refresh option, this database's properties and the configured
        /// command timeout.
        /// </summary>
        private DatabasePopulator CreateDatabasePopulator()
        {
            var databasePopulatorSteps = _databasePopulatorStepsProviderFactory.GetStepsProvider(ServerVersion, this);
            var filterPatternMatching = new FilterPatternMatching();
            var schemaNameHelper = new SchemaNameHelper();
            ServerFilterList included = _cacheOptions.IncludedServersAndDatabases;
            ServerFilterList excluded = _cacheOptions.ExcludedServersAndDatabases;
            var filter = new InclusionExclusionFilter(filterPatternMatching, schemaNameHelper,
                _cacheOptions.FilterServers, included, excluded);
            var timer = new DatabaseCacheTimer(!((IEngineOptions) _cacheOptions).IsAutoRefreshEnabled);
            var databaseProperties = new DatabaseProperties(ServerVersion, ((ICandidate) Owner).Name, Name, IsCaseSensitive);
            return new DatabasePopulator(databasePopulatorSteps, filter, timer, databaseProperties,
                _cacheOptions.CommandTimeout);
        }

        protected virtual bool WaitForMasterDatabase()
        {
            return ServerOwner.WaitForMasterDatabase();
        }

        /// <summary>
        /// Copies the populated columns into a new collection that uses this database's case rule.
        /// </summary>
        protected virtual CandidateCollection<IColumnCandidate> GetDbColumns(
            IEnumerable<IColumnCandidate> tableColumns)
        {
            var columns = new CandidateCollection<IColumnCandidate>(IsCaseSensitive);

            foreach (IColumnCandidate column in tableColumns)
            {
                columns.Add(column);
            }

            return columns;
        }

        /// <summary>
        /// The default percentage of -1 is passed through unchanged: "Waiting for master database"
        /// is reported with -1, while "Connecting..." reports 1. Each message is logged and
        /// forwarded to the server owner.
        /// </summary>
        private void DoLoadingProgress(string message, float percentage = -1)
        {
            var e = new ProgressChangedEventArgs((int) percentage, message);
            s_Log.InfoFormat("{0} progress: {1}", this.GetFullyQualifiedName(), message);
            ServerOwner.DoLoadingProgress(this, e);
        }

        /// <summary>
        /// Skipped, successful, failed and cancelled loads all end here. It clears IsLoading, tells
        /// the server, then raises LoadingFinished; only the log line differs for skipped loads.
        /// </summary>
        private void DoLoadingFinished(IDatabaseCandidate sender, CacheEventArgs args)
        {
            if (args.LoadingWasSkipped)
            {
                s_Log.InfoFormat("{0} loading skipped", sender.GetFullyQualifiedName());
            }
            else
            {
                s_Log.InfoFormat("{0} {1}", sender.GetFullyQualifiedName(), args.ToDetailedString());
            }

            IsLoading = false;
            ServerOwner.DoDatabaseLoadingFinished(sender, args);
            LoadingFinished?.Invoke(sender, args);
        }

        /// <summary>
        /// Starts from this database's connection string, copies the Active Directory
        /// universal-auth flag and the MFA access token from the server's master connection
        /// properties, then sets the database name before creating the connection.
        /// </summary>
        private SqlConnection GetConnectionFromOwner()
        {
            IConnectionCreator connectionCreator = ServerOwner.ConnectionCreator;
            ConnectionProperties connectionProperties = connectionCreator.GetConnectionPropertiesFromString(ConnectionString);
            connectionProperties.UsingActiveDirectoryUniversalAuthentication = ServerOwner.MasterConnectionProperties.UsingActiveDirectoryUniversalAuthentication;
            connectionProperties.UniversalMultiFactorAuthenticationAccessToken = ServerOwner.MasterConnectionProperties.UniversalMultiFactorAuthenticationAccessToken;
            SetCorrectDatabaseName(connectionProperties);
            return connectionCreator.CreateConnection(connectionProperties, 15);
        }

        /// <summary>
        /// Points the connection at this database's own Name.
        /// </summary>
        protected virtual void SetCorrectDatabaseName(ConnectionProperties connectionProperties)
        {
            connectionProperties.Database = Name;
        }

        public override string ToString()
        {
            return "Database: '" + Name + "'";
        }

        /// <summary>
        /// True when CS or BIN appears at an index above 0. Example: Latin1_General_CS_AS has CS at
        /// index 15, so true; SQL_Latin1_General_CP1_CI_AS contains neither, so false.
        /// </summary>
        public static bool GetIsCaseSensitive(string collation)
        {
            return collation.IndexOf("CS") > 0 || collation.IndexOf("BIN") > 0;
        }
    }
}
