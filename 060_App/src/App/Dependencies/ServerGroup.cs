using System;
using System.Collections;
using System.Windows.Forms;
using System.Data.SqlClient;

using App.Core;
using Dependencies;


namespace App.Dependencies
{
	/// <summary>
	/// Represents the group of servers held by a single dependency engine.
	/// </summary>
	internal class ServerGroup : IDisposable, IEnumerable, IServerCollection
	{
		/// <summary>
		/// Loaded once in the static constructor, so every instance shares the same resource table.
		/// </summary>
		private static readonly ResourceStrings strings;

		/// <summary>
		/// Changed only through Interlocked, because engines may be created and disposed on
		/// different threads.
		/// </summary>
		private static int activeEngineCount;

		/// <summary>
		/// The underlying engine. It can be disposed, so please use the Engine property.
		/// </summary>
		private ZalriLio.DependencyViewer.Engine.DependencyViewerEngine engine;

		/// <summary>
		/// Filled by CollectDatabaseObjects and kept for the whole life of the group, so repeated
		/// collection adds to the same proxy set.
		/// </summary>
		private readonly DatabaseObjectProxies allDatabaseObjectProxies = new DatabaseObjectProxies();

		static ServerGroup()
		{
			strings = AppHost.CreateResourceStrings("Data.EngineNetworkServerGroup");
		}

		/// <summary>
		/// Instantiates the DependencyViewerEngine implementation.
		/// </summary>
		public ServerGroup()
		{
			// Each constructor that creates an engine increments the counter, and Dispose
			// decrements it only once, when the engine reference is cleared.
			this.engine = 
                new ZalriLio.DependencyViewer.Engine.DependencyViewerEngine();
            
            // Keep track of how many engines are in use in this application.
			System.Threading.Interlocked.Increment(ref ServerGroup.activeEngineCount);
		}

		/// <summary>
		/// Instantiates an DependencyViewerEngine populated with
		/// serialized DependencyViewerEngine data read from the specified stream.
		/// </summary>
		/// <param name="stream">Input data source</param>
		public ServerGroup(System.IO.Stream stream)
		{
			this.engine = new ZalriLio.DependencyViewer.Engine.DependencyViewerEngine(stream);
			
            // Keep track of how many engines are in use in this application.
			System.Threading.Interlocked.Increment(ref ServerGroup.activeEngineCount);
		}

		/// <summary>
		/// Exposes the underlying DependencyViewerEngine reference.
		/// </summary>
		public ZalriLio.DependencyViewer.Engine.DependencyViewerEngine Engine
		{
			get 
			{ 
                // Throws ObjectDisposedException after Dispose, so no caller gets back a disposed
                // engine.
                this.EnsureNotDisposed();
				return this.engine;
			}
		}

		/// <summary>
		/// Returns the network of the underlying engine.
		/// </summary>
		public IDependencySession Network
		{
			get 
			{ 
                this.EnsureNotDisposed();
                // This check is never reached with a null engine, because EnsureNotDisposed has
                // already thrown.
                if (this.engine == null) return null;
				return this.engine.Network;
			}
		}

		/// <summary>
		/// The proxies of all database objects used by this network.
		/// </summary>
		public DatabaseObjectProxies AllDatabaseObjectProxies
		{
			get { return this.allDatabaseObjectProxies; }
		}

		/// <summary>
		/// Disposes the underlying engine.
		/// </summary>
		public void Dispose()
		{
			// Dispose can be called more than once; the null check makes later calls do nothing
			// and keeps the counter from going below the real count.
			if (this.engine != null)
			{
				this.engine.Dispose();
				this.engine = null;
				
                // Keep track of how many engines are in use in this application.
				System.Threading.Interlocked.Decrement(ref ServerGroup.activeEngineCount);
			}
		}

		public int Count
		{
			get
			{
                this.EnsureNotDisposed();
                // Like every member that uses the engine, this fails with ObjectDisposedException
                // after Dispose.
                return this.engine.Network.Servers.Count;
			}
		}

		public ZalriLio.DependencyViewer.Engine.IServer this[int index]
		{
			get
			{
                this.EnsureNotDisposed();
                return this.engine.Network.Servers[index];
			}
		}

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
            this.EnsureNotDisposed();
            return this.engine.Network.Servers.GetEnumerator();
		}

		#endregion

		#region Core Work

		public static void Initialize() 
		{
		}

		/// <summary>
		/// Moves all servers from sourceSession into destinationSession. If a server with the 
		/// same name already exists in destinationSession, the server is not moved; instead the 
		/// databases it lacks are moved into it.
		/// </summary>
		/// <param name="sourceSession">Session whose servers are moved.</param>
		/// <param name="destinationSession">Session receiving the servers.</param>
		public static void MergeServers(IDependencySession sourceSession, IDependencySession destinationSession)
		{
            // Copy the servers from source, because we can't modify the collection
			// while we're enumerating it
			ArrayList sourceServerList = new ArrayList();
			// The snapshot lets servers be removed from sourceSession inside the second loop
			// without breaking this enumeration.
			foreach (ZalriLio.DependencyViewer.Engine.IServer sourceServer in sourceSession.Servers)
				sourceServerList.Add(sourceServer);

			foreach (ZalriLio.DependencyViewer.Engine.IServer sourceServer in sourceServerList)
			{
				bool transplantServer = true;
				foreach (ZalriLio.DependencyViewer.Engine.IServer destinationServer in destinationSession.Servers)
				{
					// Names are compared with ordinal, case-sensitive string equality, so "SRV"
					// and "srv" count as different servers.
					if (destinationServer.Name == sourceServer.Name)
					{
						// Move any databases that don't already exist in the destination server
						ServerGroup.MergeDatabases(sourceServer, destinationServer);

						// When names match, the source server stays in sourceSession and only its
						// missing databases move across.
						transplantServer = false;
						break;
					}
				}

				if (transplantServer)
				{
					// No conflict - simple server transplantation
					sourceSession.Servers.Remove(sourceServer);
					destinationSession.Servers.Add(sourceServer);
				}
			}
		}

		/// <summary>
		/// Moves the databases of sourceServer that are not found by name in destinationServer 
		/// into destinationServer.
		/// </summary>
		/// <param name="sourceServer">Server whose databases are moved</param>
		/// <param name="destinationServer">Server receiving the databases</param>
		public static void MergeDatabases(ZalriLio.DependencyViewer.Engine.IServer sourceServer, ZalriLio.DependencyViewer.Engine.IServer destinationServer)
		{
            // Copy the databases from source, because we can't modify the collection
			// while we're enumerating it
			ArrayList sourceDatabaseList = new ArrayList();
			// The copy is needed because the second loop removes databases from
			// sourceServer.Databases.
			foreach (ZalriLio.DependencyViewer.Engine.IDatabase sourceDatabase in sourceServer.Databases)
				sourceDatabaseList.Add(sourceDatabase);

			foreach (ZalriLio.DependencyViewer.Engine.IDatabase sourceDatabase in sourceDatabaseList)
			{
				bool transplantDatabase = true;
				foreach (ZalriLio.DependencyViewer.Engine.IDatabase destinationDatabase in destinationServer.Databases)
				{
					// Databases that already exist by name stay in the source server and are not
					// merged.
					if (destinationDatabase.Name == sourceDatabase.Name)
					{
						transplantDatabase = false;
						break;
					}
				}

				if (transplantDatabase)
				{
					sourceServer.Databases.Remove(sourceDatabase);
					destinationServer.Databases.Add(sourceDatabase);
				}
			}
        }

		#endregion

        #region Public Supplementary Methods

        /// <summary>
        /// Adds all database objects used by this network to the object proxies.
        /// </summary>
        public void CollectDatabaseObjects(bool showConstraints, IList collectedObjects)
        {
            // With no list from the caller, collected objects go into a throwaway list, and only
            // the proxies keep them.
            if (collectedObjects == null) collectedObjects = new ArrayList();

            foreach (ZalriLio.DependencyViewer.Engine.IServer server in this.Network.Servers)
                foreach (ZalriLio.DependencyViewer.Engine.IDatabase database in server.Databases)
					this.AllDatabaseObjectProxies.AddObjects(database.DatabaseObjects, showConstraints, collectedObjects);

			// References that could not be resolved still get proxies, so links to objects outside
			// the loaded databases remain visible.
			ICollection unresolvedReferences = this.Engine.GetUnresolvedReferenceKeys();
			if (unresolvedReferences != null)
				this.AllDatabaseObjectProxies.AddObjects(unresolvedReferences, showConstraints, collectedObjects);
        }

        /// <summary>
        /// Refreshes all registered object proxies and their dependencies.
        /// </summary>
        public void RefreshProxies(bool showConstraints, IList constraints, IList removedConstraints, IList collectedObjects, ZalriLio.DependencyViewer.Engine.DependencyViewerEngine dependencyEngine)
        {
            // Constraints are removed first, so the collection and linking below work on the
            // current constraint setting.
            this.AllDatabaseObjectProxies.RemoveConstraints(constraints, removedConstraints);

            this.CollectDatabaseObjects(showConstraints, collectedObjects);

			// Linking runs after every object has been collected, so both ends of a dependency
			// already have proxies.
			this.AllDatabaseObjectProxies.LinkDependencies(showConstraints, dependencyEngine);

            this.AllDatabaseObjectProxies.TouchRealObjects();
        }

        public bool ContainsDatabase(string serverName, string databaseName)
        {
            // A null name on either side always returns false.
            if (serverName != null && databaseName != null)
            {
                foreach (ZalriLio.DependencyViewer.Engine.IServer server in this.Network.Servers)
                {
                    if (server.Name == serverName)
                    {
                        foreach (ZalriLio.DependencyViewer.Engine.IDatabase database in server.Databases)
                        {
                            if (database.Name == databaseName)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        #endregion

        #region Protected Methods

        private void EnsureNotDisposed()
        {
            if (this.engine == null)
                throw new System.ObjectDisposedException("EngineNetworkServerGroup");
        }

        #endregion Protected Methods

		#region IServerCollection Members

		public void Clear()
		{
			EnsureNotDisposed();
			// Throws ObjectDisposedException after Dispose.
			Network.Servers.Clear();
		}

		public void Populate(ILoginCollection logins, IWin32Window owner, IProgressReporter reporter)
		{
			EnsureNotDisposed();

			// Server lookup hashtable
			Hashtable serverHashtable = new Hashtable();

			// Servers are registered before databases, because RegisterDatabases finds each server
			// in serverHashtable.
			RegisterServers(logins, serverHashtable, owner, reporter);
			RegisterDatabases(logins, serverHashtable, reporter);
		}

		public virtual void Load(bool showConstraints, IProgressReporter reporter)
		{
			EnsureNotDisposed();

			if (reporter != null)
				reporter.ReportStatus(ServerGroup.strings["LoadingObjects"]);

			// The full object load has to finish before CollectDatabaseObjects can read
			// database.DatabaseObjects.
			this.Network.LoadObjects(LoadBehaviour.Full);

			CollectDatabaseObjects(showConstraints, null);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates a server in the engine for each instance named by the logins that has databases.
		/// All servers are registered before any databases are.
		/// Connection failures are reported once all logins have been processed.
		/// </summary>
		[ZalriLio.Util.DoNotCaptureVariables]
		private void RegisterServers(ILoginCollection logins, Hashtable serverTable, IWin32Window owner, IProgressReporter reporter)
		{
			EnsureNotDisposed();
	
			ArrayList engineConnectionFailures = new ArrayList();
			ArrayList engineConnectionFailureExceptions = new ArrayList();

			foreach (ILoginCredentials schemaSource in logins)
			{
				if (reporter != null && reporter.Cancelled)
					return;

				// If this instance has already been processed, we can skip the server now
				if (serverTable[schemaSource.Instance] is ZalriLio.DependencyViewer.Engine.IServer)
					continue;

				// Check for other sources with the same server name
				int sourcesWithNameCount = 0;
				foreach (ILoginCredentials source in logins)
				{
					// An instance with no database login is never created as a server.
					if (source.Instance == schemaSource.Instance && source.Database != string.Empty)
						++sourcesWithNameCount;
				}

				if (sourcesWithNameCount == 0)
					continue;

				// Search for the server whose data-source exactly matches the instance name
				ILoginCredentials serverSource = null;
				foreach (ILoginCredentials source in logins)
				{
					// A login with an empty database name is the server-level login; without one,
					// the server is created with no user, password or authentication type set.
					if (source.Instance == schemaSource.Instance && source.Database == string.Empty)
					{
						serverSource = source;
						break;
					}
				}

				if (serverSource != null && reporter != null)
					reporter.ReportStatus(string.Format(ServerGroup.strings["CreateServer"], serverSource.Instance));
	
				ZalriLio.DependencyViewer.Engine.IServer serverObject = null;
				// Both names are equal, so this falls back to the schema source's instance
				// whenever no server-level login exists.
				string serverName = serverSource != null ? serverSource.Instance : schemaSource.Instance;
				try
				{
					// Register the server
                    ZalriLio.DalbeBex.Engine.LiveDatabaseSource liveDatabaseSource = new ZalriLio.DalbeBex.Engine.LiveDatabaseSource();
                    liveDatabaseSource.ServerName = serverName;
					if (serverSource != null)
					{
						// Copy the login from the server source
						liveDatabaseSource.UserName = serverSource.UserName;
						liveDatabaseSource.Password = serverSource.Password;
                        liveDatabaseSource.AuthenticationType = serverSource.UseIntegratedSecurity ? ZalriLio.DalbeBex.Engine.AuthenticationType.WindowsAuthentication : ZalriLio.DalbeBex.Engine.AuthenticationType.SqlServerAuthentication;
                    }
					serverObject = this.engine.CreateServer(liveDatabaseSource);
				}
				catch (SqlException ex)
				{
					// Queue up the failed SQL server name and corresponding exception
					if (owner != null)
					{
						engineConnectionFailures.Add(serverName);
						engineConnectionFailureExceptions.Add(ex);
					}
				}

				// A failed connection leaves serverObject null, so this instance is never added to
				// serverTable and its databases are skipped later.
				if (serverObject == null)
				{
					continue;
				}

				this.engine.Network.Servers.Add(serverObject);

				// Keep track of the SQL server object with the data-source
				serverTable[schemaSource.Instance] = serverObject;
			}

			// If there're any engine-connection failures, list them
			if (engineConnectionFailures.Count > 0)
			{
				string message = ServerGroup.strings["Error.CouldntConnectToAllServers"];
				for (int i = 0; i < engineConnectionFailures.Count; i++)
				{
					Exception exception = (Exception)engineConnectionFailureExceptions[i];
					string serverName = string.Empty;
					// The two lists are filled together, so this condition always holds.
					if (engineConnectionFailures.Count > i)
						serverName = (string)engineConnectionFailures[i];

					message += string.Format(ServerGroup.strings["Error.CouldntConnectToAllServers.ServerDetails"], 
						                     serverName, exception.Message);
				}

				// A single message lists every failed server, shown once after all logins are
				// processed rather than once per failure.
				AppHost.ShowMessage(AppHost.MainForm, message);
			}
		}

		/// <summary>
		/// Registers a database for each database login whose server has been registered.
		/// </summary>
		[ZalriLio.Util.DoNotCaptureVariables]
		private void RegisterDatabases(ILoginCollection logins, Hashtable serverTable, IProgressReporter reporter)
		{

			EnsureNotDisposed();

			// Register all databases
			foreach (ILoginCredentials source in logins)
			{
				if (reporter != null)
				{
					if (reporter.Cancelled)
						break;
				}

				// Server-level logins have no database to open.
				if (source.Database == string.Empty)
					// Not a database source
					continue; 

				if (reporter != null)
					reporter.ReportStatus(string.Format(ServerGroup.strings["CreateDatabase"], source.Database));

				// Add a new database to the server
				ZalriLio.DependencyViewer.Engine.IServer server = serverTable[source.Instance] as ZalriLio.DependencyViewer.Engine.IServer;
				if (server != null)
				{
					// Copy the server-name & login from the source
                    ZalriLio.DalbeBex.Engine.LiveDatabaseSource liveDatabaseSource = new ZalriLio.DalbeBex.Engine.LiveDatabaseSource()
                    {
                        ServerName = source.Instance,
                        DatabaseName = source.Database,
                        UserName = source.UserName,
                        Password = source.Password,
                        AuthenticationType = source.UseIntegratedSecurity ? ZalriLio.DalbeBex.Engine.AuthenticationType.WindowsAuthentication : ZalriLio.DalbeBex.Engine.AuthenticationType.SqlServerAuthentication
                    };
					ZalriLio.DependencyViewer.Engine.IDatabase databaseObject = server.OpenLiveDatabase(liveDatabaseSource);
					server.Databases.Add(databaseObject);
				}
			}
		}

		#endregion
	}
}
