/*
 * Represents one database server as a collection of databases and drives loading across them in
 * phases: LoadObjects, then ResolveStandard, then ResolveParsed, which is split into
 * ResolveParsedDependencies and CompleteParsedResolution. Each phase snapshots the collection,
 * runs every database in turn, turns per-database errors into warning messages, and reports its
 * own progress and start, finish or failure events; a database is skipped until its own status
 * shows the previous phase is done. Databases added to the collection are wired to this server's
 * handlers, which count finished and failed loads and average per-database progress while a load
 * runs. The server is written to a stream as a length-prefixed XML block followed by each
 * database's own section, and the stream constructor reads them back in the same order. Lookups by
 * id or by qualified name search the databases first and fall back to a server-level dependency
 * graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Compression;
using Dependencies;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.DependencyViewer.Engine
{
	/// <summary>
	/// All phase methods, SetOwner, Stop and the load-counting handlers lock the inherited
	/// syncRoot; Monitor locks are re-entrant, so ResolveParsed can take it and then call methods
	/// that take it again.
	/// </summary>
	internal class Server : DependencyEngineBase, IDisposable, IComparable, IXmlExportable, IDependencyLoader, IDependencyLookup, IRefreshable, IDependencyFinder, IIndexProvider, IServer
	{
		/// <summary>
		/// These constants are keys into resourceManager, not message text; the resource strings
		/// are filled with String.Format, usually with the server name first and a database name or
		/// error text after it.
		/// </summary>
		private const string ERR_UNKNOWNLOADINGSTATUS = "ERR_UNKNOWNLOADINGSTATUS";
		private const string ERR_FAILEDALLLOADING = "ERR_FAILEDALLLOADING";
		private const string WARN_FAILEDTOLOADDBOBJECTS = "WARN_FAILEDTOLOADDBOBJECTS";
		private const string WARN_FAILEDSTANDARD = "WARN_FAILEDSTANDARD";
		private const string WARN_FAILEDPARSED = "WARN_FAILEDPARSED";
		private const string WARN_CANNOTRESOLVEOBJECTINDATABASE = "WARN_CANNOTRESOLVEOBJECTINDATABASE";
		private const string WARN_CANNOTFINDDATABASE = "WARN_CANNOTFINDDATABASE";
		private const string MSG_OBJECTLOADINGCOMPLETE = "MSG_OBJECTLOADINGCOMPLETE";
		private const string MSG_RESOLVINGSTANDARD = "MSG_RESOLVINGSTANDARD";
		private const string MSG_RESOLVINGSTANDARDCOMPLETE = "MSG_RESOLVINGSTANDARDCOMPLETE";
		private const string MSG_RESOLVINGPARSED = "MSG_RESOLVINGPARSED";
		private const string MSG_RESOLVINGPARSEDCOMPLETE = "MSG_RESOLVINGPARSEDCOMPLETE";
		private const string MSG_ERRLOADINGOBJECTS = "MSG_ERRLOADINGOBJECTS";
		private const string MSG_ERRRESOLVINGSTANDARD = "MSG_ERRRESOLVINGSTANDARD";
		private const string MSG_ERRRESOLVINGPARSED = "MSG_ERRRESOLVINGPARSED";

		/// <summary>
		/// Shared by every instance; it holds the localized text for the keys above.
		/// </summary>
		private static readonly System.Resources.ResourceManager resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(Server));

		private const string ELEMENT_SERVER = "Server";
		private const string ELEMENT_DATABASECOUNT = "DatabaseCount";

		[DoNotCapture]
		private readonly LiveDatabaseSource _LiveDatabaseSource;
		private readonly ServerDependencyGraph _DependencyParser;

		/// <summary>
		/// The handler delegates are stored once so DatabaseRemovedHandler detaches the same
		/// delegates that DatabaseAddedHandler attached.
		/// </summary>
		private EventHandler m_ObjectLoadingStarted;
		private EventHandler m_ObjectLoadingFinished;
		private ErrorEventHandler m_ObjectLoadingFailed;
		private EventHandler m_StandardResolutionStarted;
		private EventHandler m_StandardResolutionFinished;
		private ErrorEventHandler m_StandardResolutionFailed;
		private EventHandler m_ParsedResolutionStarted;
		private EventHandler m_ParsedResolutionFinished;
		private ErrorEventHandler m_ParsedResolutionFailed;
		private ZalriLio.Legacy.ProgressTasks.StatusEventHandler m_StatusEventHandler;

		/// <summary>
		/// Number of ObjectLoadingFailed events received during the current LoadObjects; reset to
		/// zero when a load starts.
		/// </summary>
		private int _DatabasesWithLoadFailure;
		/// <summary>
		/// Maps each database in the current load snapshot to its last reported percentage;
		/// StatusEventHandler averages these values.
		/// </summary>
		private IDictionary _DatabaseLoadingProgress;
		private bool _Disposed;
		private DatabaseCollection _Databases;
		private bool _LoadAlreadyReported;
		/// <summary>
		/// Counted down by _HandleDatabaseFinished while loading; -1 means no load has set it yet.
		/// </summary>
		private int _DatabasesToFinishLoading = -1;

		#region Constructors

		/// <summary>
		/// Create a <see cref="Server"/> for <paramref name="liveDatabaseSource"/> that is owned by
		/// <paramref name="owner"/>.
		/// </summary>
		/// <param name="owner">Who owns this server?</param>
		/// <param name="liveDatabaseSource">The server that this live source is from.</param>
		internal Server(DependencyViewerEngine owner, LiveDatabaseSource liveDatabaseSource) : base(owner)
		{
			// Checked first so nothing is set up for a null source; InitialiseServer then creates
			// the collection before the dependency graph is built.
			if ( null == liveDatabaseSource )
			{
				throw new ArgumentNullException("liveDatabaseSource");
			}
			_LiveDatabaseSource = liveDatabaseSource;
			InitialiseServer();
			_DependencyParser = new ServerDependencyGraph(this);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Server"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="source">The source.</param>
		[DoNotCaptureVariables]
		internal Server(DependencyViewerEngine owner, Stream source) : base(owner)
		{
			// Reads the layout written by Deserialize: an Int64 byte length, that many bytes
			// copied through StreamCompression.CopyLength into a buffer holding the Server XML
			// element, then one section per database.
			var n = 0;

			var br = new BinaryReader(source, System.Text.Encoding.Unicode);
			var l = br.ReadInt64();

			using( var stream = new MemoryStream() )
			{
				// The XML is parsed from a separate buffer so the XML reader cannot read past the
				// block into the database sections that follow it on source.
				StreamCompression.CopyLength(source, stream, l);
				stream.Seek(0, SeekOrigin.Begin);

				using (var objXmlStreamReader = new StreamReader(stream, System.Text.Encoding.Unicode))
				{
					XmlTextReader xmlRead = null;
					try
					{
						xmlRead = new XmlTextReader(objXmlStreamReader);
						// Elements must be read in the order WriteXml writes them: connection
						// properties, DatabaseCount, then the dependency graph.
						xmlRead.ReadStartElement(ELEMENT_SERVER);

						_LiveDatabaseSource = LiveDatabaseSourceXml.ReadConnectionProperties(xmlRead);
						n = int.Parse(xmlRead.ReadElementString(ELEMENT_DATABASECOUNT));
						_DependencyParser = new ServerDependencyGraph(this, xmlRead);

						xmlRead.ReadEndElement();
					}
					finally
					{
						if( xmlRead != null ) xmlRead.Close();
					}
				}
			}

			// Runs after the XML block because the collection and its event wiring must exist
			// before databases are added below.
			InitialiseServer();
			// Each DefaultDatabase reads its own section from source, in order; Databases.Add
			// raises DatabaseAdded, which attaches the server and its handlers.
			for( var i = 0; i < n; i++ )
			{
				Databases.Add(new DefaultDatabase(Owner, this, source));
			}
		}

		/// <summary>
		/// Common initialisation for all constructors.
		/// </summary>
		private void InitialiseServer()
		{
			// Hooking the collection's events here means databases added by any path, including
			// AddLiveDatabase, are wired to this server.
			_Databases = new DatabaseCollection();
			_Databases.DatabaseAdded   += this.DatabaseAddedHandler;
			_Databases.DatabaseRemoved += this.DatabaseRemovedHandler;
			_Databases.Cleared         += this.DatabaseCollectionClearedHandler;

			m_ObjectLoadingStarted    = this.ObjectLoadingStartedHandler;
			m_ObjectLoadingFinished   = this.ObjectLoadingFinishedHandler;
			m_ObjectLoadingFailed     = this.ObjectLoadingFailedHandler;
			m_StandardResolutionStarted  = StandardResolutionStartedHandler;
			m_StandardResolutionFinished = StandardResolutionFinishedHandler;
			m_StandardResolutionFailed   = StandardResolutionFailedHandler;
			m_ParsedResolutionStarted  = ParsedResolutionStartedHandler;
			m_ParsedResolutionFinished = ParsedResolutionFinishedHandler;
			m_ParsedResolutionFailed   = ParsedResolutionFailedHandler;
			m_StatusEventHandler       = StatusEventHandler;
		}

		/// <summary>
		/// Sets the owner of this server and of all its databases.
		/// </summary>
		/// <param name="dependencyViewerEngine">
		/// The <see cref="DependencyViewerEngine"/> that is the root of the object graph.
		/// </param>
		override internal void SetOwner(DependencyViewerEngine dependencyViewerEngine)
		{
			lock( syncRoot )
			{
				// Sets the owner on the server first, then on each database.
				base.SetOwner(dependencyViewerEngine);

				// The loop iterates over a copied list rather than the live collection. Every
				// database must be a DefaultDatabase here; any other IDatabase makes the as-cast
				// null and the call throw.
				foreach( IDatabase db in  new List<IDatabase>(Databases) )
				{
					(db as DefaultDatabase).SetOwner(dependencyViewerEngine);
				}
			}
		}

		#endregion

		#region DatabaseCollection event handlers

		private void DatabaseAddedHandler(object sender, DatabaseEventArgs e)
		{
			// Ignores events raised by any collection other than the one this server currently
			// holds.
			if (sender != this.Databases) return;
			
			// Every added database is cast to DefaultDatabase, so adding any other IDatabase
			// implementation throws InvalidCastException here.
			IDatabase addedDatabase = e.Database;

			((DefaultDatabase)addedDatabase).SetServer(this);
			((DefaultDatabase)addedDatabase).SetOwner(this.Owner);

			addedDatabase.ObjectLoadingStarted    += m_ObjectLoadingStarted;
			addedDatabase.ObjectLoadingFinished   += m_ObjectLoadingFinished;
			addedDatabase.ObjectLoadingFailed     += m_ObjectLoadingFailed;
			addedDatabase.StandardResolutionStarted  += m_StandardResolutionStarted;
			addedDatabase.StandardResolutionFinished += m_StandardResolutionFinished;
			addedDatabase.StandardResolutionFailed   += m_StandardResolutionFailed;
			addedDatabase.ParsedResolutionStarted  += m_ParsedResolutionStarted;
			addedDatabase.ParsedResolutionFinished += m_ParsedResolutionFinished;
			addedDatabase.ParsedResolutionFailed   += m_ParsedResolutionFailed;
			addedDatabase.Status += m_StatusEventHandler;
		}

		private void DatabaseRemovedHandler(object sender, DatabaseEventArgs e)
		{
			if (sender != this.Databases) return;
			
			IDatabase removedDatabase = e.Database;

			removedDatabase.ObjectLoadingStarted    -= m_ObjectLoadingStarted;
			removedDatabase.ObjectLoadingFinished   -= m_ObjectLoadingFinished;
			removedDatabase.ObjectLoadingFailed     -= m_ObjectLoadingFailed;
			removedDatabase.StandardResolutionStarted  -= m_StandardResolutionStarted;
			removedDatabase.StandardResolutionFinished -= m_StandardResolutionFinished;
			removedDatabase.StandardResolutionFailed   -= m_StandardResolutionFailed;
			removedDatabase.ParsedResolutionStarted  -= m_ParsedResolutionStarted;
			removedDatabase.ParsedResolutionFinished -= m_ParsedResolutionFinished;
			removedDatabase.ParsedResolutionFailed   -= m_ParsedResolutionFailed;
			removedDatabase.Status -= m_StatusEventHandler;
		}

		private void DatabaseCollectionClearedHandler(object sender, EventArgs e)
		{
			if (sender != this.Databases) return;
		}

		#endregion


		#region ObjectLoading event handlers

		private void ObjectLoadingStartedHandler(object sender, EventArgs e)
		{
		}

		private void _HandleDatabaseFinished()
		{
			lock( syncRoot )
			{
				// Counts down only while a load is running, so finished or failed events that
				// arrive outside LoadObjects leave the counter unchanged; PulseAll wakes any
				// thread waiting on syncRoot.
				if( LoadAction.Loading == CurrentLoadAction )
				{
					_DatabasesToFinishLoading--;
					System.Threading.Monitor.PulseAll(syncRoot);
				}
			}
		}

		private void ObjectLoadingFinishedHandler(object sender, EventArgs e)
		{
			_HandleDatabaseFinished();
		}

		private void _HandleDatabaseFailure(IDatabase messageDatabase, ErrorEventArgs e, string errorStringId)
		{
			// Reports a warning in the ObjectLoading category whose text names the server and the
			// database that raised the error, with the exception message as detail.
			var ex = e.GetException();

			Owner.Messages.Report(
				new Message(MessageCategory.ObjectLoading,
					MessageSeverity.Warning,
					String.Format(
						resourceManager.GetString(errorStringId),
						Name,
						messageDatabase.Name
					),
					ex.Message,
					ex
				)
			);
		}

		private void ObjectLoadingFailedHandler(object sender, ErrorEventArgs e)
		{
			// A failed database counts both as a failure and as finished, so
			// _DatabasesToFinishLoading still reaches zero when some databases fail.
			lock (syncRoot)
			{
				if (LoadAction.Loading == CurrentLoadAction)
				{
					_DatabasesWithLoadFailure++;
				}
				_HandleDatabaseFinished();
			}
			// Reported after the lock is released; sender must be the IDatabase that raised the
			// event.
			_HandleDatabaseFailure((IDatabase)sender, e, WARN_FAILEDTOLOADDBOBJECTS);
		}

		#endregion

		#region StandardResolution event handlers

		private void StandardResolutionStartedHandler(object sender, EventArgs e)
		{
		}

		private void StandardResolutionFinishedHandler(object sender, EventArgs e)
		{
		}

		private void StandardResolutionFailedHandler(object sender, ErrorEventArgs e)
		{
			_HandleDatabaseFailure((IDatabase)sender, e, WARN_FAILEDSTANDARD);
		}

		#endregion

		#region ParsedDependencies event handlers

		private void ParsedResolutionStartedHandler(object sender, EventArgs e)
		{
		}

		private void ParsedResolutionFinishedHandler(object sender, EventArgs e)
		{
		}

		private void ParsedResolutionFailedHandler(object sender, ErrorEventArgs e)
		{
			_HandleDatabaseFailure((IDatabase)sender, e, WARN_FAILEDPARSED);
		}

		#endregion

		#region IObjectLoadingMonitor members

		private void StatusEventHandler(object sender, ZalriLio.Legacy.ProgressTasks.StatusEventArgs e)
		{
			// Progress from databases is forwarded only during object loading; status events in
			// every other phase are ignored here.
			switch( CurrentLoadAction )
			{
				case LoadAction.Loading:
					// Only databases in the current load snapshot count. For example, two
					// databases at 40 and 90 percent give (40 + 90) / 2 = 65 using integer
					// division.
					if( _DatabaseLoadingProgress != null
						&& _DatabaseLoadingProgress.Contains(sender) )
					{
						_DatabaseLoadingProgress[sender] = e.Percentage;
						var totalProgress = 0;
						foreach( var i in _DatabaseLoadingProgress.Keys )
						{
							totalProgress += (int)_DatabaseLoadingProgress[i];
						}
						OnStatus(e.Message, totalProgress / _DatabaseLoadingProgress.Count);
					}
					break;
			}
		}

		#endregion

		#region IServer implementation

		/// <summary>
		/// Gets the server's name.
		/// </summary>
		/// <value>The name of the server.</value>
		public string Name
		{
			get
			{
				// Name is used in every message, in CompareTo and in the server-name check of
				// FindObjects.
				return _LiveDatabaseSource.ServerName;
			}
		}

		public LiveDatabaseSource LiveDatabaseSource
		{
			[DoNotCaptureVariables]
			get
			{
				return _LiveDatabaseSource;
			}
		}

		/// <summary>
		/// Gets the databases.
		/// </summary>
		/// <value>The databases.</value>
		public DatabaseCollection Databases {
			get => _Databases;
		    private set {
				_Databases = value;
			}
		}

		/// <summary>
		/// Select is deferred, so each database's FurFacts is read only when the result is
		/// enumerated.
		/// </summary>
		public IEnumerable<object> GetFurFacts() => Databases.Select(db => db.FurFacts);

		public bool LoadAlreadyReported
		{
			get => _LoadAlreadyReported;
		    set {
				_LoadAlreadyReported = value;
			}
		}

		[DoNotCaptureVariables]
		public IDatabase OpenLiveDatabase(LiveDatabaseSource liveDatabaseSource)
		{
			// Creates the database through the owning engine without adding it to this server.
			return Owner.CreateDatabase(liveDatabaseSource);
		}

		/// <summary>
		/// Create a new database with the specified <see cref="LiveDatabaseSource"/> and add it to this server.
		/// </summary>
		/// <param name="liveDatabaseSource">The database's connection source.</param>
		[DoNotCaptureVariables]
		public IDatabase AddLiveDatabase(LiveDatabaseSource liveDatabaseSource)
		{
			IDatabase result = this.OpenLiveDatabase(liveDatabaseSource);

			// Adding raises DatabaseAdded, which attaches this server as the database's server and
			// hooks its events.
			this.Databases.Add(result);

			return result;
		}

		public IDatabase GetDatabase(string storedDatabaseName)
		{
			return Databases[storedDatabaseName];
		}

		/// <summary>
		/// Returns status of loaded data.
		/// </summary>
		public override DependencyLoadStatus LoadStatus
		{
			get
			{
				// A server with no databases counts as fully resolved.
				if (Databases.Count == 0)
					return DependencyLoadStatus.AllParsedDependenciesResolved;

				// Despite their names, after the loop minLoadStatus holds the highest status of
				// any database and maxLoadStatus the lowest, because each starts at the opposite
				// end of the range.
				DependencyLoadStatus minLoadStatus = DependencyLoadStatus.NotLoaded, maxLoadStatus = DependencyLoadStatus.AllParsedDependenciesResolved;

				foreach (IDatabase db in Databases)
				{
					DependencyLoadStatus loadStatus = db.LoadStatus;
					if (loadStatus > minLoadStatus)
						minLoadStatus = loadStatus;

					if (loadStatus < maxLoadStatus)
						maxLoadStatus = loadStatus;
				}

				// If all databases share one status, that status is returned. Otherwise the lowest
				// one is returned when it is already a Some... value; for any other lowest value,
				// the next enum value after it is returned.
				if (maxLoadStatus == minLoadStatus)
					return maxLoadStatus;
				else if (minLoadStatus > maxLoadStatus)
				{
					switch (maxLoadStatus)
					{
						case DependencyLoadStatus.SomeObjectsLoaded:
						case DependencyLoadStatus.SomeStandardDependenciesResolved:
						case DependencyLoadStatus.SomeParsedDependenciesResolved:
							return maxLoadStatus;
						default:
							return maxLoadStatus + 1;
					}
				}

				throw new ReallyBadException(String.Format(resourceManager.GetString(ERR_UNKNOWNLOADINGSTATUS), Name));
			}
		}

		public override void LoadObjects(LoadBehaviour choice)
		{
			List<IDatabase> databasesToLoad;

			lock( syncRoot )
			{
				// The whole load runs under syncRoot, so other phase methods on this server wait
				// until it ends.
				ChangeLoadAction(LoadAction.Loading);

				try
				{
					CurrentLoadAction = LoadAction.Loading;
					OnObjectLoadingStarted();

					lock( Databases.SyncRoot )
					{
						// The snapshot is taken under the collection's own lock, so databases
						// added or removed during the load do not affect this run.
						databasesToLoad = new List<IDatabase>(Databases);
					}

					// The counters and progress table are reset on every load, so results from a
					// previous load do not carry over.
					_DatabasesToFinishLoading = databasesToLoad.Count;
					_DatabasesWithLoadFailure = 0;

					_DatabaseLoadingProgress = new Hashtable();
					foreach( var database in databasesToLoad )
					{
						_DatabaseLoadingProgress.Add(database, 0);
					}

					var loadExceptions = new List<Exception>();

					foreach (var db in databasesToLoad)
					{
						// Each database's exceptions are reported and collected so one failure
						// does not stop the rest; StackOverflowException and OutOfMemoryException
						// are rethrown at once and end the whole load through the outer catch.
						try
						{
							db.LoadObjects(choice);
						}
						catch (StackOverflowException)
						{
							throw;
						}
						catch (OutOfMemoryException)
						{
							throw;
						}
						catch (Exception e)
						{
							Owner.Messages.Report(
								new Message(
									MessageCategory.StandardDependencyResolution,
									MessageSeverity.Warning,
									String.Format(resourceManager.GetString(MSG_ERRLOADINGOBJECTS), Name, e.Message),
									e.Message,
									e
								)
							);
							loadExceptions.Add(e);
						}
					}

					// Switching to Idle here stops the handlers from counting and ignores further
					// progress before the result is judged.
					CurrentLoadAction = LoadAction.Idle;

					// Failures are counted from ObjectLoadingFailed events, not from the
					// exceptions caught above, so a database that throws without raising the event
					// does not count. With no databases, both counts are zero and this branch
					// throws.
					if( _DatabasesWithLoadFailure == databasesToLoad.Count )
					{
						// The inner exception is kept only when every collected exception has the
						// same message. For example, three databases failing with the same message
						// give the first exception; two different messages, or none collected,
						// give null.
						var commonDatabaseException = loadExceptions.Select(x => x.Message).Distinct().Count() == 1
							? loadExceptions.First()
							: null;

						var unableToLoadException = new ObjectLoadException(
							String.Format(resourceManager.GetString(ERR_FAILEDALLLOADING), Name),
							commonDatabaseException);

						OnObjectLoadingFailed(unableToLoadException);
						throw unableToLoadException;
					}
					else
					{
						// At least one database loaded without reporting failure, so the server
						// reports completion at 100 percent.
						OnStatus(String.Format(
							resourceManager.GetString(MSG_OBJECTLOADINGCOMPLETE),
							Name
						), 100);
					}

					OnObjectLoadingFinished();
				}
				catch (Exception e)
				{
					CurrentLoadAction = LoadAction.Idle;
					OnObjectLoadingFailed(e);
					throw;
				}
				finally
				{
					// The finally block makes every exit path leave the server Idle.
					CurrentLoadAction = LoadAction.Idle;
				}
			}
		}

		public override void ResolveStandard(LoadBehaviour choice)
		{
			List<IDatabase> databasesToResolveDependenciesFrom;

			lock (syncRoot)
			{
				ChangeLoadAction(LoadAction.ResolvingStandard);

				try
				{
					CurrentLoadAction = LoadAction.ResolvingStandard;
					OnStandardResolutionStarted();

					lock (Databases.SyncRoot)
					{
						databasesToResolveDependenciesFrom = new List<IDatabase>(Databases);
					}

					for (var i = 0; i < databasesToResolveDependenciesFrom.Count; i++)
					{
						var db = databasesToResolveDependenciesFrom[i];
						// Progress is the share of databases started so far; with 4 databases it
						// reads 0, 25, 50 and 75, then 100 at the end.
						OnStatus(
							String.Format(resourceManager.GetString(MSG_RESOLVINGSTANDARD),Name,db.Name),
							(i * 100 / databasesToResolveDependenciesFrom.Count)
						);
						// Databases whose objects are not all loaded are skipped without a
						// message, although their status line is still reported.
						if( db.LoadStatus >= DependencyLoadStatus.AllObjectsLoaded )
						{
							try
							{
								db.ResolveStandard(choice);
							}
							catch (StackOverflowException)
							{
								throw;
							}
							catch (OutOfMemoryException)
							{
								throw;
							}
							catch (Exception e)
							{
								// A resolution error becomes a warning and the loop goes on to the
								// next database.
								Owner.Messages.Report
								(
									new Message
									(
										MessageCategory.StandardDependencyResolution,
										MessageSeverity.Warning,
										String.Format(resourceManager.GetString(MSG_ERRRESOLVINGSTANDARD), Name, db.Name, e.Message),
										e.Message,
										e
									)
								);
							}
						}
					}

					CurrentLoadAction = LoadAction.Idle;

					OnStatus(String.Format(
						resourceManager.GetString(MSG_RESOLVINGSTANDARDCOMPLETE),
						Name
					), 100);
					OnStandardResolutionFinished();
				}
				catch (Exception e)
				{
					CurrentLoadAction = LoadAction.Idle;
					OnStandardResolutionFailed(e);
					throw;
				}
				finally
				{
					CurrentLoadAction = LoadAction.Idle;
				}
			}
		}

		/// <summary>
		/// First part of parsed dependency resolution; <see cref="CompleteParsedResolution"/> finishes it.
		/// </summary>
		/// <param name="choice"></param>
		public virtual void ResolveParsedDependencies(LoadBehaviour choice)
		{
			// On success this leaves CurrentLoadAction at ResolvingParsed and raises no finished
			// event; CompleteParsedResolution sets it back to Idle and reports completion, so the
			// two run as a pair, as ResolveParsed does.
			List<IDatabase> databasesToResolveDependenciesFrom;

			lock( syncRoot )
			{
				ChangeLoadAction(LoadAction.ResolvingParsed);

				try
				{
					CurrentLoadAction = LoadAction.ResolvingParsed;
					OnParsedResolutionStarted();

					lock( Databases.SyncRoot )
					{
						databasesToResolveDependenciesFrom = new List<IDatabase>(Databases);
					}

					for (var i = 0; i < databasesToResolveDependenciesFrom.Count; i++)
					{
						var db = databasesToResolveDependenciesFrom[i];
						// This half covers 0 to below 50 percent; with 4 databases, i * 100 / 8
						// gives 0, 12, 25 and 37.
						OnStatus(
							String.Format(resourceManager.GetString(MSG_RESOLVINGPARSED),Name,db.Name),
							(i * 100 / (2 * databasesToResolveDependenciesFrom.Count))
						);
						// Only databases whose standard dependencies are all resolved take part.
						if( db.LoadStatus >= DependencyLoadStatus.AllStandardDependenciesResolved )
						{
							try
							{
								// A DefaultDatabase runs only its first parsing step here and
								// finishes in CompleteParsedResolution; any other IDatabase does
								// its full parsed resolution in this call.
								var database = db as DefaultDatabase;
								if (database == null)
								{
									db.ResolveParsed(choice);
								}
								else
								{
									database.ResolveParsedDependencies(choice);
								}
							}
							catch (StackOverflowException)
							{
								throw;
							}
							catch (OutOfMemoryException)
							{
								throw;
							}
							catch (Exception e)
							{
								Owner.Messages.Report
								(
									new Message
									(
										MessageCategory.StandardDependencyResolution,
										MessageSeverity.Warning,
										String.Format(resourceManager.GetString(MSG_ERRRESOLVINGPARSED), Name, db.Name, e.Message),
										e.Message,
										e
									)
								);
							}
						}
					}

				}
				catch (Exception e)
				{
					CurrentLoadAction = LoadAction.Idle;
					OnParsedResolutionFailed(e);
					throw;
				}
			}
		}

		public virtual void CompleteParsedResolution(LoadBehaviour choice)
		{
			List<IDatabase> databasesToResolveDependenciesFrom;

			lock( syncRoot )
			{
				try
				{
					lock( Databases.SyncRoot )
					{
						databasesToResolveDependenciesFrom = new List<IDatabase>(Databases);
					}

					// This second half reports from 50 upward; with 4 databases, 50 + i * 100 / 8
					// gives 50, 62, 75 and 87, then 100 at the end.
					for (var i = 0; i < databasesToResolveDependenciesFrom.Count; i++)
					{
						var db = databasesToResolveDependenciesFrom[i];
						OnStatus(
							String.Format(resourceManager.GetString(MSG_RESOLVINGPARSED),Name,db.Name),
							50 + (i * 100 / (2 * databasesToResolveDependenciesFrom.Count))
						);
						if( db.LoadStatus >= DependencyLoadStatus.AllStandardDependenciesResolved )
						{
							try
							{
								var database = db as DefaultDatabase;
								// Only DefaultDatabase instances have a post-processing step;
								// other databases were fully resolved in the first half.
								if (database != null)
								{
									database.PostProcessParsedDependencies(choice);
								}
							}
							catch (StackOverflowException)
							{
								throw;
							}
							catch (OutOfMemoryException)
							{
								throw;
							}
							catch (Exception e)
							{
								Owner.Messages.Report
								(
									new Message
									(
										MessageCategory.StandardDependencyResolution,
										MessageSeverity.Warning,
										String.Format(resourceManager.GetString(MSG_ERRRESOLVINGPARSED), Name, db.Name, e.Message),
										e.Message,
										e
									)
								);
							}
						}
					}

					CurrentLoadAction = LoadAction.Idle;

					OnStatus(String.Format(
						resourceManager.GetString(MSG_RESOLVINGPARSEDCOMPLETE),
						Name
					), 100);
					OnParsedResolutionFinished();
				}
				catch (Exception e)
				{
					CurrentLoadAction = LoadAction.Idle;
					OnParsedResolutionFailed(e);
					throw;
				}
			}
		}

		/// <summary>
		/// Resolve parsed dependencies.
		/// </summary>
		/// <param name="choice">Determines which parser to use.</param>
		public override void ResolveParsed(LoadBehaviour choice)
		{
			// Holding syncRoot across both halves keeps other threads from starting a phase
			// between them.
			lock( syncRoot )
			{
				ResolveParsedDependencies(choice);
				CompleteParsedResolution(choice);
			}
		}

		/// <summary>
		/// Stops loading in every database of this server.
		/// </summary>
		public override void Stop()
		{
			lock( syncRoot )
			{
				// The enumerator is walked by hand and disposed if it supports it, in the same way
				// a foreach would dispose it.
				IEnumerator enumerator = Databases.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						var db = (IDatabase) enumerator.Current;
						db.Stop();
					}
				}
				finally
				{
					var disposable = enumerator as IDisposable;
					if (disposable != null) disposable.Dispose();
				}
			}
		}

		public override void Deserialize(Stream stream)
		{
			// Writes this server to stream in the layout the stream constructor reads: the XML
			// buffer's length as an Int64, the buffer copied through StreamCompression.Copy, then
			// each database's own section.
			var bw = new BinaryWriter(stream, System.Text.Encoding.Unicode);
			// We can't use an XmlWriter directly on the stream because XmlTextWriter
			// closes the stream when it is closed.
			using (var memoryStream = new MemoryStream())
			{
				XmlTextWriter xmlWrite = null;
				try
				{
					xmlWrite = new XmlTextWriter(memoryStream, Encoding.Unicode);

					((IXmlExportable)this).WriteXml(xmlWrite);

					xmlWrite.Flush();
					memoryStream.Flush();
					memoryStream.Seek(0, SeekOrigin.Begin);

					// Specify length of serialized data
					bw.Write(memoryStream.Length);
					bw.Flush();
					// Both flushes push the length prefix onto stream before the XML bytes are
					// copied after it.
					stream.Flush();

					StreamCompression.Copy(memoryStream, stream);
				}
				finally
				{
					if( xmlWrite != null ) xmlWrite.Close();
				}
			}

			// Databases are written in collection order, and their count has already been stored
			// in the XML as DatabaseCount, so the constructor reads back the same number of
			// sections.
			foreach( IDatabase database in Databases )
			{
				database.Deserialize(stream);
			}

			stream.Flush();
		}

		private void _AddMessageExternalObjectNotParsed(ArrayList _mayNotHaveBeenAdded, ObjectName obj, IDatabase db, IDependencyObject po)
		{
			_mayNotHaveBeenAdded.Add(
				_DependencyParser.FindByName(obj)
			);
			Owner.Messages.Log(
				MessageCategory.ParsedDependencyResolution,
				MessageSeverity.Warning,
				String.Format(
					resourceManager.GetString(WARN_CANNOTRESOLVEOBJECTINDATABASE),
					new object[] { obj, Name, db.Name, ObjectTypeLabels.GetDependencyViewerLabel(po.ObjectType).ToLower(), po.QualifiedName }
				)
			);
		}

		/// <summary>
		/// Resolves a name that has at least three parts for the object po that references it; a
		/// server part, if present, must match this server ignoring case. A missing database or
		/// object name returns an empty collection.
		/// </summary>
		internal ICollection FindObjects(IDependencyObject po, ObjectName qualifiedName)
		{
			if (qualifiedName == null)
			{
				throw new ArgumentNullException("qualifiedName");
			}
			if (qualifiedName.NumberOfParts < 3)
			{
				throw new ArgumentOutOfRangeException("qualifiedName");
			}

			var serverName = qualifiedName.Server;
			if ((serverName != null) && (this.Name.ToLower() != serverName.ToLower()))
			{
				throw new ArgumentException();
			}

			var result = new ArrayList();

			var databaseName = qualifiedName.Database;
			if (databaseName != null)
			{
				// A known database is searched by name alone, or by owner and name when an owner
				// is given; an empty or missing match falls back to the server graph with a
				// warning.
				var db = Databases[databaseName];
				if (db != null)
				{
					var dbo = db.DatabaseObjects;
					var owner = qualifiedName.Owner;
					var name = qualifiedName.Name;
					if( name != null )
					{
						if (owner == null)
						{
							var dos = (dbo != null ? dbo[name] : null);
							if (dos != null && dos.Count > 0)
							{
								result.AddRange(dos);
							}
							else
							{
								_AddMessageExternalObjectNotParsed(result, qualifiedName, db, po);
							}
						}
						else
						{
							IList dos = (dbo != null ? dbo[owner, name] : null);
							if (dos != null && dos.Count > 0)
							{
								result.AddRange(dos);
							}
							else
							{
								_AddMessageExternalObjectNotParsed(result, qualifiedName, db, po);
							}
						}
					}
				}
				else
				{
					// The database is not on this server, so the server graph supplies the result
					// and the referencing object is named in the warning.
					result.Add(
						_DependencyParser.FindByName(qualifiedName)
					);
					Owner.Messages.Log(
						MessageCategory.ParsedDependencyResolution,
						MessageSeverity.Warning,
						String.Format(
							resourceManager.GetString(WARN_CANNOTFINDDATABASE),
							new object[] { qualifiedName, Name, databaseName, ObjectTypeLabels.GetDependencyViewerLabel(po.ObjectType).ToLower(), po.QualifiedName }
						)
					);
				}
			}
			return result;
		}

		#endregion

		#region Disposal

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Each database is disposed only on the first call. _Disposed is set in the
					// finally block, so later calls skip the loop even if a database's Dispose
					// threw.
					if (!_Disposed)
					{
						IEnumerator enumerator = Databases.GetEnumerator();
						try
						{
							while (enumerator.MoveNext())
							{
								((IDatabase)enumerator.Current).Dispose();
							}
						}
						finally
						{
							var disposable = enumerator as IDisposable;
							if (disposable != null) disposable.Dispose();
						}
					}
				}
				finally
				{
					_Disposed = true;
				}
			}
		}

		#endregion

		#region IComparable Members

		public int CompareTo(Object o)
		{
			// Servers are ordered by Name with the culture-sensitive string.CompareTo; a null
			// argument or one that is not a Server makes this throw.
			return Name.CompareTo(((Server)o).Name);
		}

		#endregion

		#region IXmlExportable Members

		void IXmlExportable.WriteXml(XmlWriter xmlWriter)
		{
			// The element order here must match the reads in the stream constructor.
			xmlWriter.WriteStartElement(ELEMENT_SERVER);
			LiveDatabaseSourceXml.WriteConnectionProperties(_LiveDatabaseSource, xmlWriter);
			xmlWriter.WriteElementString(ELEMENT_DATABASECOUNT, Databases.Count.ToString());
			_DependencyParser.WriteXml(xmlWriter);
			xmlWriter.WriteEndElement();
		}

		string IXmlExportable.ToText() => KeyFormatter.SerializeToString(this);

		/// <summary>
		/// The database list is copied under syncRoot and searched outside it; the first non-null
		/// match wins, and the server graph is searched only if no database has the id.
		/// </summary>
		public IDependencyObject GetById(Int64 Id)
		{
			List<IDatabase> dbs;

			lock( syncRoot )
			{
				dbs = new List<IDatabase>(Databases);
			}
			foreach( var d in dbs )
			{
				var r = d.GetById(Id);
				if( r != null ) return r;
			}

			return _DependencyParser.GetById(Id);
		}

		/// <summary>
		/// Unlike GetById, there is no fallback to the server graph, so an id that no database
		/// knows gives null.
		/// </summary>
		public IDependency GetDependencyById(Int64 Id)
		{
			List<IDatabase> dbs;

			lock( syncRoot )
			{
				dbs = new List<IDatabase>(Databases);
			}
			foreach( var d in dbs )
			{
				var r = d.GetDependencyById(Id);
				if( r != null ) return r;
			}

			return null;
		}

        public void Refresh()
        {
	        List<IDatabase> dbs;

	        lock( syncRoot )
	        {
		        // Databases are refreshed outside the lock, from a copy of the list.
		        dbs = new List<IDatabase>(Databases);
	        }
	        foreach( var d in dbs )
	        {
		        d.Refresh();
	        }
        }

		/// <summary>
		/// The server-level dependency graph doubles as this server's index.
		/// </summary>
		public IDependencyIndex GetIndex() => _DependencyParser;

		#endregion
	}

	/// <summary>
	/// Exception thrown when an attempt to create a server with an already existing the server name is made.
	/// </summary>
	[Serializable]
	public class ServerAlreadyExistsException : DependencyViewerEngineException, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// The key under which GetObjectData stores the server and the serialization constructor
		/// reads it back; the two must stay the same.
		/// </summary>
		private const string ELEMENT_SERVER	= "Server";

		private readonly IServer _Server;

		internal ServerAlreadyExistsException(IServer server)
		{
			_Server = server;
		}

		internal ServerAlreadyExistsException(string message, IServer server)
			: base(message)
		{ 
			_Server = server;
		}

		internal ServerAlreadyExistsException(string message, System.Exception innerException, IServer server)
			: base(message, innerException)
		{ 
			_Server = server;
		}

		/// <summary> 
		/// This constructor is needed for serialization.
		/// </summary>
		internal ServerAlreadyExistsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{		
			// The as-cast leaves _Server null when the stored value is not an IServer.
			_Server = info.GetValue(ELEMENT_SERVER, typeof(IServer)) as IServer;
		}


		public IServer Server
		{
			get
			{
				return _Server;
			}
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The server is added before the base data is written, under the same key the
			// serialization constructor reads.
			info.AddValue(ELEMENT_SERVER, this.Server);

			base.GetObjectData (info, context);
		}
	}
}
