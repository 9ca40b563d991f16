/*
 * Coordinates loading, dependency resolution and refresh of the servers and databases held in one
 * dependency session, and reports changes through events. Most public members check disposal and
 * forward to the session, whose events AttachNetworkHandlers relays through this engine.
 * UpdateDatabases and ResolveExternalReferences share per-update state. InitializeUpdateScript
 * creates the lists that temporary database handlers fill, and later steps resolve the updated
 * databases and compare snapshots of resolved objects and unresolved references.
 * ReportObjectChanges then publishes and clears those lists. ResolveExternalReferences first
 * probes connections for the databases that unresolved references name, then refreshes everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Resources;
using Compression;
using Dependencies;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.DependencyViewer.Engine
{
	public class DependencyViewerEngine : DependencyEngineBase, IDisposable, IDependencyLookup, IDependencyFinder
	{
		/// <summary>
		/// These are resource keys, not message text; the text is looked up through
		/// _resourceManager when an error is raised or reported.
		/// </summary>
		private const string ErrDisposed = "ERR_DISPOSED";
		private const string ErrDatabaseUpdateFailed = "ERR_DBUPDATEFAILED";
		private const string ErrUpdateFailed = "ERR_UPDATEFAILED";
		private const string ErrCannotResolveExternal = "ERR_CANNOTRESOLVEEXTERNAL";

		private static readonly ResourceManager _resourceManager =
			ResourceManagerFactory.CreateResourceManager(typeof(DependencyViewerEngine));

		/// <summary>
		/// Set by Dispose and checked by ThrowIfDisposed.
		/// </summary>
		private bool _isDisposed;
		#region Fields (9)

		/// <summary>
		/// True only while ResolveParsed is running on the session, so OnParsedResolutionFinished
		/// can tell that call apart from the resolutions started by the update methods.
		/// </summary>
		private bool _InUpdate;
		/// <summary>
		/// Exists only during ResolveExternalReferences. It holds DatabaseKey entries for sources
		/// whose credentials could not be obtained, so they are not probed again in the same call.
		/// </summary>
		private IDictionary _LiveDatabaseSourcesToRefresh;
		private readonly Messages _Messages;
		/// <summary>
		/// These three lists and _UpdatedDatabases are created by InitializeUpdateScript and set
		/// back to null once an update has been reported.
		/// </summary>
		private ArrayList _RemovedObjects;
		private ArrayList _AddedObjects;
		private ArrayList _ModifiedObjects;
		private readonly IDependencySession _Network;
		private EngineOptions _Options;
		private readonly TempFileManager _TempFileManager;
		private IList _UpdatedDatabases;

		private readonly INameFormatter _scriptFactory;

		/// <summary>
		/// Any exceptions thrown during an update are stored here.
		/// </summary>
		private readonly List<Exception> _updateExceptions = new List<Exception>();
		/// <summary>
		/// Every read, clear or add on _updateExceptions takes this lock.
		/// </summary>
		private readonly object _updateExceptionsMonitor = new object();

		#endregion Fields 

		#region Constructors (2)

		public DependencyViewerEngine()
			: base(null)
		{
			_Options = new EngineOptions();
			_Messages = new Messages();
			_scriptFactory = new DefinitionTextProvider();
			// This session is replaced in the stream constructor, which attaches the same handlers
			// to the replacement session.
			_Network = new ServerSet(this);
			AttachNetworkHandlers();
			_TempFileManager = new TempFileManager("Dependency Viewer engine temporary file manager");
		}

		/// <summary>
		/// Starts from the parameterless constructor, then discards that session and builds one
		/// from the stream.
		/// </summary>
		public DependencyViewerEngine(Stream source)
			: this()
		{
			// The default session is disposed before it is replaced, and handlers are attached
			// again because the earlier ones were on the old session.
			_Network.Dispose();
			// The read-only wrapper is disposed as soon as the ServerSet constructor returns.
			using (var sourceStream = new ReadOnlyStream(source))
			{
				_Network = new ServerSet(this, sourceStream);
			}
			AttachNetworkHandlers();

			var network = _Network as ServerSet;
			// The cast always succeeds because _Network was just assigned a ServerSet.
			network.Refresh();
		}

		#endregion Constructors 

		#region Properties (10)

		protected internal override DependencyViewerEngine Owner
		{
			get { return this; }
		}

		public EngineOptions Options
		{
			get
			{
				ThrowIfDisposed();
				return _Options;
			}
			set
			{
				ThrowIfDisposed();
				// Rejecting null keeps Options non-null for the engine's lifetime.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				_Options = value;
			}
		}

		public Messages Messages
		{
			get
			{
				ThrowIfDisposed();
				return _Messages;
			}
		}

		public IDependencySession Network
		{
			get
			{
				ThrowIfDisposed();
				return _Network;
			}
		}

		/// <summary>
		/// This property and GetServer, GetDatabase do not check disposal themselves.
		/// </summary>
		public INameFormatter ScriptFactory
		{
			get { return _scriptFactory; }
		}

		internal TempFileManager TemporaryFileManager
		{
			get
			{
				ThrowIfDisposed();
				return _TempFileManager;
			}
		}

		/// <summary>
		/// Gets the load status.
		/// </summary>
		/// <value>The load status.</value>
		public override DependencyLoadStatus LoadStatus
		{
			get
			{
				ThrowIfDisposed();
				return _Network.LoadStatus;
			}
		}

		#endregion Properties 

		#region Methods (22)

		public IDependencyObject GetById(long id)
		{
			ThrowIfDisposed();
			return _Network.GetById(id);
		}

		public IDependency GetDependencyById(long id)
		{
			ThrowIfDisposed();
			return _Network.GetDependencyById(id);
		}

		[DoNotCaptureVariables]
		public IServer CreateServer(LiveDatabaseSource liveDatabaseSource)
		{
			ThrowIfDisposed();
			return new Server(this, liveDatabaseSource);
		}

		[DoNotCaptureVariables]
		public IDatabase CreateDatabase(
			LiveDatabaseSource liveDatabaseSource)
		{
			ThrowIfDisposed();
			// The boolean result is mapped to TriState.True or TriState.False only.
			var isCaseSensitive = Database.GetLiveDatabaseCaseSensitivity(new SqlConnection(liveDatabaseSource.ToConnectionString())) ? TriState.True : TriState.False;
			return new DefaultDatabase(this, liveDatabaseSource, isCaseSensitive);
		}

		public override void LoadObjects(LoadBehaviour behaviour)
		{
			ThrowIfDisposed();
			_Network.LoadObjects(behaviour);
		}

		public override void ResolveStandard(LoadBehaviour behaviour)
		{
			ThrowIfDisposed();
			_Network.ResolveStandard(behaviour);
		}

		public override void ResolveParsed(LoadBehaviour behaviour)
		{
			ThrowIfDisposed();
			// The flag brackets ResolveParsed so the finished handler knows to reload manual
			// references. The flag is reset even when an exception is thrown.
			_InUpdate = true;
			try
			{
				_Network.ResolveParsed(behaviour);
			}
			finally
			{
				_InUpdate = false;
			}
		}

		public override void Stop()
		{
			ThrowIfDisposed();
			_Network.Stop();
		}

		public override void Deserialize(Stream stream)
		{
			ThrowIfDisposed();
			// The session reads decompressed data through the wrapper, which is disposed when
			// deserialization returns.
			using (var compressedStream = new ZlibCompressionStream(stream))
			{
				_Network.Deserialize(compressedStream);
			}
		}

		/// <summary>
		/// Gets the server with the specified name
		/// </summary>
		/// <param name="serverName">Name of the server.</param>
		/// <returns>the server with the specified name.</returns>
		public IServer GetServer(string serverName)
		{
			return _Network.Servers[serverName];
		}

		/// <summary>
		/// Gets the database with the specified name and server name.
		/// </summary>
		/// <param name="serverName">Name of the server.</param>
		/// <param name="databaseName">Name of the database.</param>
		public IDatabase GetDatabase(string serverName, string databaseName)
		{
			IServer server = GetServer(serverName);

			// A null server from the indexer yields a null database rather than an exception.
			return server != null ? server.GetDatabase(databaseName) : null;
		}

		/// <summary>
		/// The keys are every resolved object in every database, as gathered by GetFakedObjects.
		/// </summary>
		public ICollection GetDatabaseObjectKeys()
		{
			return GetFakedObjects().Keys;
		}

		public ICollection GetUnresolvedReferenceKeys()
		{
			return GetManuallyAddedReferences().Keys;
		}

		/// <summary>
		/// Only explicit disposal does work. The temporary files are released before the session,
		/// the session is still disposed if that throws, and the flag is set even when disposal
		/// fails, so Dispose never runs twice.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposing) return;

			try
			{
				if (_isDisposed) return ;

				try
				{
					if (_TempFileManager != null)
					{
						_TempFileManager.Dispose();
					}
				}
				finally
				{
					if (_Network != null)
					{
						_Network.Dispose();
					}
				}
			}
			finally
			{
				_isDisposed = true;
			}
		}

		private void ThrowIfDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException("ZalriLio.DependencyViewer.Engine.DependencyViewerEngine", _resourceManager.GetString(ErrDisposed));
			}
		}

		// Forwards the session's loading, resolution and status events through this engine.
		private void AttachNetworkHandlers()
		{
			_Network.ObjectLoadingStarted += OnObjectLoadingStarted;
			_Network.ObjectLoadingFinished += OnObjectLoadingFinished;
			_Network.ObjectLoadingFailed += OnObjectLoadingFailed;
			_Network.StandardResolutionStarted += OnStandardResolutionStarted;
			_Network.StandardResolutionFinished += OnStandardResolutionFinished;
			_Network.StandardResolutionFailed += OnStandardResolutionFailed;
			_Network.ParsedResolutionStarted += OnParsedResolutionStarted;
			_Network.ParsedResolutionFinished += OnParsedResolutionFinished;
			_Network.ParsedResolutionFailed += OnParsedResolutionFailed;
			_Network.Status += OnStatus;
		}

		/// <summary>
		/// Each of these handlers drops the sender and raises the base class's matching
		/// notification, unwrapping the exception from ErrorEventArgs where there is one.
		/// </summary>
		private void OnObjectLoadingStarted(object sender, EventArgs e)
		{
			OnObjectLoadingStarted();
		}

		private void OnObjectLoadingFinished(object sender, EventArgs e)
		{
			OnObjectLoadingFinished();
		}

		private void OnObjectLoadingFailed(object sender, ErrorEventArgs e)
		{
			OnObjectLoadingFailed(e.GetException());
		}

		private void OnStandardResolutionStarted(object sender, EventArgs e)
		{
			OnStandardResolutionStarted();
		}

		private void OnStandardResolutionFinished(object sender, EventArgs e)
		{
			OnStandardResolutionFinished();
		}

		private void OnStandardResolutionFailed(object sender, ErrorEventArgs e)
		{
			OnStandardResolutionFailed(e.GetException());
		}

		private void OnParsedResolutionStarted(object sender, EventArgs e)
		{
			OnParsedResolutionStarted();
		}

		private void OnParsedResolutionFinished(object sender, EventArgs e)
		{
			// Manual references are pushed back into the indexes only after a ResolveParsed made
			// through this engine. The update methods call LoadManuallyAddedReferences themselves.
			if (_InUpdate)
			{
				LoadManuallyAddedReferences(GetManuallyAddedReferences());
			}
			OnParsedResolutionFinished();
		}

		private void OnParsedResolutionFailed(object sender, ErrorEventArgs e)
		{
			OnParsedResolutionFailed(e.GetException());
		}

		private void OnStatus(object sender, StatusEventArgs e)
		{
			OnStatus(e.Message, e.Percentage);
		}

		/// <summary>
		/// Builds a set of every resolved object across all servers and databases, keyed by the
		/// object itself. Databases with null DatabaseObjects are skipped, and Hashtable.Add throws
		/// if two objects compare equal.
		/// </summary>
		private IDictionary GetFakedObjects()
		{
			IDictionary fakedObjects = new Hashtable();
			DatabaseObjects databaseObjects;

			foreach (var s  in Network.Servers)
			{
				var server =  (IServer) s;
				foreach (var d in server.Databases)
				{
					var database = (IDatabase) d;
					databaseObjects = database.DatabaseObjects;
					if (databaseObjects != null)
					{
						foreach (IDependencyObject o in databaseObjects)
						{
							if (!o.IsUnresolvedReference)
							{
								fakedObjects.Add(o, o);
							}
						}
					}
				}
			}

			return fakedObjects;
		}

		/// <summary>
		/// Collects unresolved references found in two ways: those listed directly in a database,
		/// and those that are targets of outgoing dependencies of resolved objects. For example, if
		/// A depends on unresolved X and X is also listed in the database, X appears once.
		/// </summary>
		private IDictionary GetManuallyAddedReferences()
		{
			IDictionary manuallyAdded = new Hashtable();
			IDependencyObject target;
			DatabaseObjects databaseObjects;

			foreach (var s in Network.Servers)
			{
				var server = (IServer) s;
				foreach (var d in server.Databases)
				{
					var database = (IDatabase) d;
					databaseObjects = database.DatabaseObjects;
					if (databaseObjects != null)
					{
						foreach (IDependencyObject o in databaseObjects)
						{
							if (o.IsUnresolvedReference)
							{
								// The indexer tolerates an unresolved reference already added as a
								// dependency target.
								manuallyAdded[o] = o;
							}
							else
							{
								foreach (IDependency d2 in o.OutgoingDependencies)
								{
									target = d2.Target;
									// Contains keeps Add from throwing when the same target is
									// reached from several objects.
									if (target != null && target.IsUnresolvedReference && !manuallyAdded.Contains(target))
									{
										manuallyAdded.Add(target, target);
									}
								}
							}
						}
					}
				}
			}
			return manuallyAdded;
		}

		/// <summary>
		/// Sources that are not IIndexProvider, or that return no index, are left untouched.
		/// </summary>
		private void LoadIndex(object source, IDictionary objects)
		{
			var provider = source as IIndexProvider;
			if (provider != null)
			{
				var index = provider.GetIndex();
				if (index != null)
				{
					index.LoadFrom(objects);
				}
			}
		}

		/// <summary>
		/// The same dictionary is loaded into the session's index first, then into each server's
		/// and each database's index.
		/// </summary>
		private void LoadManuallyAddedReferences(IDictionary references)
		{
			var network = Network;
			LoadIndex(network, references);
			foreach (IServer server in network.Servers)
			{
				LoadIndex(server, references);
				foreach (IDatabase database in server.Databases)
				{
					LoadIndex(database, references);
				}
			}
		}

        /// <summary>
        /// Occurs when an update is started.
        /// </summary>
        public event EventHandler UpdateStarted
        {
			add { _eventHandlerSet.AddHandler(_updateStarted, value); }
			remove { _eventHandlerSet.RemoveHandler(_updateStarted, value); }
        }

        /// <summary>
        /// Handlers for all six update events live in one synchronized set, keyed by the static
        /// objects below, so the keys can be shared while handlers stay per instance.
        /// </summary>
        private readonly EventHandlerSet _eventHandlerSet = EventHandlerSet.Synchronized(new EventHandlerSet());

		static private readonly object _updateStarted = new object();
		static private readonly object _updateFinished = new object();
		static private readonly object _updateFailed = new object();
		static private readonly object _objectsRemoved = new object();
		static private readonly object _objectsAdded = new object();
		static private readonly object _objectsModified = new object();

		private void OnUpdateStarted()
        {
        	_eventHandlerSet.Fire(_updateStarted, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when an update finishes.
        /// </summary>
        public event EventHandler UpdateFinished
        {
			add { _eventHandlerSet.AddHandler(_updateFinished, value); }
			remove { _eventHandlerSet.RemoveHandler(_updateFinished, value); }
        }

        private void OnUpdateFinished()
        {
        	_eventHandlerSet.Fire(_updateFinished, this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when an update fails.
        /// </summary>
        public event ErrorEventHandler UpdateFailed
        {
			add { _eventHandlerSet.AddHandler(_updateFailed, value); }
			remove { _eventHandlerSet.RemoveHandler(_updateFailed, value); }
        }

        private void OnUpdateFailed(Exception ex)
        {
        	_eventHandlerSet.Fire(_updateFailed, this, new ErrorEventArgs(ex));
        }

        /// <summary>
        /// Occurs when objects have been removed from the dependency viewer.
        /// </summary>
        public event CollectionChangedHandler ObjectsRemoved
        {
			add { _eventHandlerSet.AddHandler(_objectsRemoved, value); }
			remove { _eventHandlerSet.RemoveHandler(_objectsRemoved, value); }
        }

        private void OnObjectsRemoved(IList list)
        {
        	_eventHandlerSet.Fire(_objectsRemoved, this, new DatabaseObjectsEventArgs(list));
        }

        /// <summary>
        /// Occurs when objects have been modified in the dependency viewer.
        /// </summary>
		public event CollectionChangedHandler ObjectsModified
        {
			add { _eventHandlerSet.AddHandler(_objectsModified, value); }
			remove { _eventHandlerSet.RemoveHandler(_objectsModified, value); }
        }

        private void OnObjectsModified(IList list)
        {
        	_eventHandlerSet.Fire(_objectsModified, this, new DatabaseObjectsEventArgs(list));
        }

        /// <summary>
        /// Occurs when objects have been added to the dependency viewer.
        /// </summary>
        public event CollectionChangedHandler ObjectsAdded
        {
			add { _eventHandlerSet.AddHandler(_objectsAdded, value);}
			remove { _eventHandlerSet.RemoveHandler(_objectsAdded, value);}
        }

        private void OnObjectsAdded(IList list)
        {
        	_eventHandlerSet.Fire(_objectsAdded, this, new DatabaseObjectsEventArgs(list));
        }

        /// <summary>
        /// Called when update starts for a database.
        /// </summary>
        private void OnDatabaseUpdateStarted(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// called when update finishes for a database.
        /// </summary>
        private void OnDatabaseUpdateFinished(object sender, EventArgs e)
        {
            // Only databases that report a finished update are later resolved and analysed.
            _UpdatedDatabases.Add(sender);
        }

        /// <summary>
        /// Called when update fails for a database.
        /// </summary>
        private void OnDatabaseUpdateFailed(object sender, ErrorEventArgs e)
        {
            var database = sender as IDatabase;
            var exception = e.GetException();

			// The failure becomes a non-critical message naming the server and database, and the
			// update of the other databases continues.
			_Messages.Report(
				new Message(
					MessageCategory.DiagramRefresh,
					MessageSeverity.NonCriticalError,
					string.Format(_resourceManager.GetString(ErrDatabaseUpdateFailed),
						database.Server.Name,
						database.Name,
						exception.Message),
					null,
					exception));

			// Stored so AddLiveDatabasesToDatabaseScript can tell whether every database failed.
			lock (_updateExceptionsMonitor)
			{
				_updateExceptions.Add(exception);
			}
        }

        /// <summary>
        /// Called when an object is removed from a database as a part of a database update.
        /// </summary>
        private void OnDatabaseObjectRemoved(object sender, DatabaseObjectsEventArgs e)
        {
        	_RemovedObjects.AddRange(e.DatabaseObjects);
        }

        /// <summary>
        /// Called when an object is added to a database as a part of a database update.
        /// </summary>
        private void OnDatabaseObjectAdded(object sender, DatabaseObjectsEventArgs e)
        {
            _AddedObjects.AddRange(e.DatabaseObjects);
        }

        /// <summary>
        /// Called when an object is modified as a part of a database update.
        /// </summary>
        private void OnDatabaseObjectModified(object sender, DatabaseObjectsEventArgs e)
        {
        	_ModifiedObjects.AddRange(e.DatabaseObjects);
        }

		/// <summary>
		/// Must run before any database handler fires, because the handlers add to these lists
		/// without null checks.
		/// </summary>
		private void InitializeUpdateScript()
		{
			_UpdatedDatabases = new ArrayList();
			_RemovedObjects = new ArrayList();
			_AddedObjects = new ArrayList();
			_ModifiedObjects = new ArrayList();

			lock (_updateExceptionsMonitor)
			{
				_updateExceptions.Clear();
			}
		}

        /// <summary>
        /// Runs the visitor's update on every database of every server, and collects results
        /// through handlers attached only for the duration of each Update call.
        /// </summary>
        private void AddLiveDatabasesToDatabaseScript(IDatabaseVisitor visitor)
        {
            InitializeUpdateScript();

            var count = 0;
            // Keeping the delegates in locals means the exact instances added are the ones
            // removed.
            EventHandler databaseUpdateStartedEventHandler = OnDatabaseUpdateStarted;
            EventHandler databaseUpdateFinishedEventHandler = OnDatabaseUpdateFinished;
            ErrorEventHandler databaseUpdateFailedEventHandler = OnDatabaseUpdateFailed;
            CollectionChangedHandler databaseObjectRemovedEventHandler = OnDatabaseObjectRemoved;
            CollectionChangedHandler databaseObjectAddedEventHandler = OnDatabaseObjectAdded;
            CollectionChangedHandler databaseObjectModifiedEventHandler = OnDatabaseObjectModified;
            Exception[] exceptions;

            foreach (IServer server in _Network.Servers)
            {
                // Counted per server before its databases run, so count is the total number of
                // databases.
                count += server.Databases.Count;
                foreach (IDependencyUpdater database in server.Databases)
                {
                    try
                    {
                        database.UpdateStarted += databaseUpdateStartedEventHandler;
                        database.UpdateFinished += databaseUpdateFinishedEventHandler;
                        database.UpdateFailed += databaseUpdateFailedEventHandler;
                        database.ObjectsRemoved += databaseObjectRemovedEventHandler;
                        database.ObjectsAdded += databaseObjectAddedEventHandler;
                        database.ObjectsModified += databaseObjectModifiedEventHandler;
                        
                        database.Update(visitor);
                    }
                    finally
                    {
                        database.UpdateStarted -= databaseUpdateStartedEventHandler;
                        database.UpdateFinished -= databaseUpdateFinishedEventHandler;
                        database.UpdateFailed -= databaseUpdateFailedEventHandler;
                        database.ObjectsRemoved -= databaseObjectRemovedEventHandler;
                        database.ObjectsAdded -= databaseObjectAddedEventHandler;
                        database.ObjectsModified -= databaseObjectModifiedEventHandler;
                    }
                }
            }

            lock (_updateExceptionsMonitor)
            {
                exceptions = _updateExceptions.ToArray();
            }

            // Throws only if every database failed. For 3 databases with 3 failures it throws, but
            // with 2 failures it continues. The Length > 0 test stops an empty network (0 == 0)
            // from throwing.
            if (exceptions.Length > 0 && exceptions.Length == count)
            {
                // If all messages match, for example three identical login errors, the first
                // exception becomes the inner exception; otherwise it is null.
                var cachedException = exceptions.Select(ex => ex.Message).Distinct().Count() == 1 ? exceptions.FirstOrDefault() : null;
                throw new ResolutionException(_resourceManager.GetString(ErrUpdateFailed), cachedException);
            }
        }

        /// <summary>
        /// Resolves the standard dependencies of the databases that have been updated.
        /// </summary>
        private void HandleRegularDatabasesAfterScripts()
        {
            foreach (IDatabase database in _UpdatedDatabases)
            {
                database.ResolveStandard(LoadBehaviour.Full);
            }
        }

		/// <summary>
		/// Runs post-script refresh analysis on the just updated databases
		/// </summary>
        private void AnalyseUpdatedDatabasesAfterScriptsHaveBeenRun()
        {
            // All parsed resolution finishes in the first loop before any DefaultDatabase is
            // post-processed in the second.
            DefaultDatabase defaultDatabase;
            foreach (IDatabase database in _UpdatedDatabases)
            {
                defaultDatabase = database as DefaultDatabase;
                if (defaultDatabase == null)
                {
                    database.ResolveParsed(LoadBehaviour.Full);
                }
                else
                {
                    defaultDatabase.ResolveParsedDependencies(LoadBehaviour.Full);
                }
            }
            foreach (IDatabase database in _UpdatedDatabases)
            {
                defaultDatabase = database as DefaultDatabase;
                if (defaultDatabase != null)
                {
                    defaultDatabase.PostProcessParsedDependencies(LoadBehaviour.Full);
                }
            }
        }

        /// <summary>
        /// Compares two dictionaries by key: a key only in the old one is recorded as removed, and
        /// one only in the new one as added. For example, old {X, Y} and new {Y, Z} gives X removed
        /// and Z added.
        /// </summary>
        private void LoadUnresolvedReferencesForNewObjects(IDictionary oldManualRefs,
			                                               IDictionary newManualRefs)
        {
            foreach (IDependencyObject o in oldManualRefs.Keys)
            {
                if (!newManualRefs.Contains(o))
                {
                    _RemovedObjects.Add(o);
                }
            }
            foreach (IDependencyObject o in newManualRefs.Keys)
            {
                if (!oldManualRefs.Contains(o))
                {
                    _AddedObjects.Add(o);
                }
            }
        }

        /// <summary>
        /// Fires removed, modified and added in that order, each with its list, and nulls each list
        /// after its event.
        /// </summary>
        private void ReportObjectChanges()
        {
            OnObjectsRemoved(_RemovedObjects);
            _RemovedObjects = null;
            OnObjectsModified(_ModifiedObjects);
            _ModifiedObjects = null;
            OnObjectsAdded(_AddedObjects);
            _AddedObjects = null;
        }

        /// <summary>
        /// Snapshots unresolved references, updates the databases, resolves standard then parsed
        /// dependencies of the updated ones, and compares the references afterwards. It then
        /// reloads the indexes and reports the changes. On any exception UpdateFailed is raised and
        /// the exception rethrown, and the lists are left as they were.
        /// </summary>
        public void UpdateDatabases(IDatabaseVisitor visitor)
	    {
            ThrowIfDisposed();
            OnUpdateStarted();
            try
            {
                var oldManualRefs = GetManuallyAddedReferences();
                AddLiveDatabasesToDatabaseScript(visitor);
                HandleRegularDatabasesAfterScripts();
                AnalyseUpdatedDatabasesAfterScriptsHaveBeenRun();
                var newManualRefs = GetManuallyAddedReferences();
                LoadUnresolvedReferencesForNewObjects(oldManualRefs, newManualRefs);
                LoadManuallyAddedReferences(newManualRefs);
                _UpdatedDatabases = null;
                ReportObjectChanges();
                OnUpdateFinished();
            }
            catch (Exception ex)
            {
                OnUpdateFailed(ex);
                throw;
            }
        }

        /// <summary>
        /// Reloads the whole session instead of updating single databases. No database handlers are
        /// attached here, so ObjectsModified always fires with an empty list.
        /// </summary>
        private void OnUpdateRefreshAll()
        {
            ThrowIfDisposed();
            try
            {
                OnUpdateStarted();
                InitializeUpdateScript();
                var allDatabasesBeforeUpdate = GetFakedObjects();
                var manualRefsOldOptions = GetManuallyAddedReferences();
                var network = Network;
                network.LoadObjects(LoadBehaviour.Default);
                network.ResolveStandard(LoadBehaviour.Incremental);
                network.ResolveParsed(LoadBehaviour.Incremental);
                var allDatabasesAfterUpdate = GetFakedObjects();
                // Compares resolved objects before and after the reload, then unresolved
                // references, so both kinds appear in the added and removed lists.
                LoadUnresolvedReferencesForNewObjects(allDatabasesBeforeUpdate, allDatabasesAfterUpdate);
                var manualRefs = GetManuallyAddedReferences();
                LoadUnresolvedReferencesForNewObjects(manualRefsOldOptions, manualRefs);
                LoadManuallyAddedReferences(manualRefs);
                ReportObjectChanges();
                OnUpdateFinished();
            }
            catch (Exception ex)
            {
                OnUpdateFailed(ex);
                throw;
            }
        }

		/// <summary>
		/// Checks that the named database can be reached and adds it to its server. A known
		/// server's source is cloned with the database name swapped, reusing its authentication,
		/// while an unknown server gets a new source with Windows authentication.
		/// </summary>
		[DoNotCaptureVariables]
		private void TryAddReferencedServer(IDatabaseVisitor visitor, IServer server, string resolvedServerName, string resolvedDatabaseName)
		{
			LiveDatabaseSource liveDatabaseSource;

			if (server == null)
			{
				liveDatabaseSource = new LiveDatabaseSource
										{
											ServerName = resolvedServerName,
											DatabaseName = resolvedDatabaseName,
											AuthenticationType = AuthenticationType.WindowsAuthentication
									    };
			}
			else
			{
				liveDatabaseSource = (LiveDatabaseSource)server.LiveDatabaseSource.Clone();
				liveDatabaseSource.DatabaseName = resolvedDatabaseName;
			}

			var serverKey = new DatabaseKey(liveDatabaseSource);
			// A source that already failed to get credentials in this ResolveExternalReferences
			// call is skipped.
			if (_LiveDatabaseSourcesToRefresh.Contains(serverKey))
			{
				return;
			}

			var areCredentialsAvailable = false;
			try
			{
				// The loop ends only when SELECT 1 succeeds or an exception escapes. After each
				// permission error the visitor is given the source and the probe is retried.
				do
				{
					try
					{
					    using (var connection = new SqlConnection(liveDatabaseSource.ToConnectionString()))
					    {
					        connection.Open();

					        var dummyCommand = new SqlCommand("SELECT 1", connection);
					        // CommandTimeout is in seconds.
					        dummyCommand.CommandTimeout = 6000;
					        dummyCommand.ExecuteScalar();

					        areCredentialsAvailable = true;
					    }
					}
					catch (SqlException exception)
					{
						var errorNumber = exception.Number;

					    if (!IsPermissionsError(errorNumber))
						{
							// Any other SQL error propagates to ResolveExternalReferences, which
							// reports it against the reference.
							throw;
						}
						if (visitor == null)
						{
							// Without a visitor there is no way to supply credentials. The catch
							// below turns this into a skip record.
							throw new AuthenticationTokensUnavailableException(liveDatabaseSource.ServerName, liveDatabaseSource.DatabaseName);
						}

						visitor.Visit(liveDatabaseSource);
					}
				} while (!areCredentialsAvailable);

				if (server == null)
				{
					// An unknown server is obtained from the session for the probed source before
					// the database is added.
					server = Network.GetServerForSource(liveDatabaseSource);
				}
				server.AddLiveDatabase(liveDatabaseSource);
			}
			catch (AuthenticationTokensUnavailableException)
			{
				// Recorded so later references to the same server and database are skipped.
				_LiveDatabaseSourcesToRefresh[serverKey] = serverKey;
			}
		}

        private bool IsPermissionsError(int errorNumber)
        {
            // For example, 4062, 18460 and 11 count as permission errors, while 4065 does not.
            return (errorNumber >= 18450 && errorNumber <= 18489) ||
                   (errorNumber >= 4060 && errorNumber <= 4064) ||
                   errorNumber == 11;
        }
        
        /// <summary>
        /// Ensures the servers and databases qualified by the specified unresolved references
        /// are contained, or reachable through contained servers, in this instance of the
        /// dependency viewer engine.
        /// </summary>
        public void ResolveExternalReferences(IDatabaseVisitor visitor, ICollection unresolvedReferences)
        {
			ThrowIfDisposed();

			try
			{
				_LiveDatabaseSourcesToRefresh = new Hashtable();

				SqlException lastSqlException = null;
				var exceptionsThrown = 0;
				// References that are resolved, unqualified, missing a server or database name, or
				// whose database is already present are skipped. A SqlException on one reference
				// is reported and does not stop the others.
				foreach (IDependencyObject unresolvedReference in unresolvedReferences)
				{
					try
					{
					    if (!unresolvedReference.IsUnresolvedReference)
					    {
					        continue;
					    }

					    var qualifiedObjectName = unresolvedReference.QualifiedName;
					    if (qualifiedObjectName == null)
					    {
					        continue;
					    }

					    var serverName = qualifiedObjectName.Server;
					    var databaseName = qualifiedObjectName.Database;

					    if (serverName == null || databaseName == null)
					    {
					        continue;
					    }

					    var database = GetDatabase(serverName, databaseName);
					    if (database != null)
					    {
					        continue;
					    }

					    var server = GetServer(serverName);
					    if (server != null)
					    {
					        TryAddReferencedServer(visitor, server, null, databaseName);
					    }
					    else
					    {
					        TryAddReferencedServer(visitor, null, serverName, databaseName);
					    }
					}
					catch (SqlException ex)
					{
						Messages.Report(new Message(MessageCategory.ResolveExternalReferences, MessageSeverity.NonCriticalError, 
							String.Format(_resourceManager.GetString(ErrCannotResolveExternal), unresolvedReference.QualifiedName, ex.Message), ex.Message, ex));
						lastSqlException = ex;
						exceptionsThrown++;
					}
				}

				// Skipped references still count toward Count. For example, with 3 references, 1
				// skipped and 2 failures, nothing is thrown. An empty collection also goes
				// straight to the refresh.
				if (lastSqlException != null && unresolvedReferences.Count == exceptionsThrown)
				{
					throw lastSqlException;
				}

				OnUpdateRefreshAll();

			}
			finally
			{
				// Cleared even on failure, so the dictionary exists only during this call.
				_LiveDatabaseSourcesToRefresh = null;
			}
        }

        /// <summary>
        /// Ensures the server and database qualified by the specified unresolved reference is
        /// contained, or reachable through contained servers, in this instance
        /// of the dependency viewer engine.
        /// </summary>
        public void ResolveExternalReference(IDatabaseVisitor visitor, IDependencyObject unresolvedReference)
        {
            ThrowIfDisposed();
            // Wraps the single reference so it goes through the same path as a batch.
            IList unresolvedReferences = new ArrayList();
            unresolvedReferences.Add(unresolvedReference);
            ResolveExternalReferences(visitor, unresolvedReferences);
        }
        #endregion Methods 

		/// <summary>
		/// Identifies a server and database pair by name alone, with case-sensitive string
		/// equality. Two sources that differ only in authentication produce equal keys.
		/// </summary>
		private class DatabaseKey
		{
			private readonly string _databaseName;
			private readonly string _serverName;

			internal DatabaseKey(ZalriLio.Shared.SQL.IDataSource liveDatabaseSource)
			{
				_serverName = liveDatabaseSource.ServerName;
				_databaseName = liveDatabaseSource.DatabaseName;
			}

			public override bool Equals(object @object)
			{
				var other = @object as DatabaseKey;
				if (_serverName == other._serverName)
				{
					return _databaseName == other._databaseName;
				}
				return false;
			}

			public override int GetHashCode()
			{
				// A null name contributes 0 to the XOR.
				return (_serverName == null ? 0 : _serverName.GetHashCode()) ^ (_databaseName == null ? 0 : _databaseName.GetHashCode());
			}
		}
	}
}
