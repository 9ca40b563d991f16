/*
 * Keeps a set of database servers and runs three load phases across them: object loading, then
 * standard dependency resolution, then parsed dependency resolution. Object loading starts every
 * server and then blocks on syncRoot until each server has reported finished or failed, counted
 * down in numberOfAwaitedCallbacks. The two resolution phases call the servers one after another.
 * Handlers are attached to a server when it joins the Servers collection and detached when it
 * leaves. Persistence is a length-prefixed XML block (server count and object store) followed by
 * each server's own data, which the stream constructor reads back in the same order. Lookups ask
 * each server first and then fall back to the shared object store.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Threading;
using System.Resources;

using System.Collections.Generic;

using Compression;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.UIProject;
using ZalriLio.Util;

namespace Dependencies
{
	using Message = ZalriLio.DependencyViewer.Engine.Message;

	/// <summary>
	/// The base class supplies Owner, syncRoot, CurrentLoadAction, ChangeLoadAction and the
	/// OnStatus and phase-event methods used below.
	/// </summary>
	internal class ServerSet : DependencyEngineBase, IDisposable, IXmlExportable, IDependencyLoader, IDependencyLookup, IRefreshable, IDependencyFinder, IIndexProvider, IDependencySession
	{
		/// <summary>
		/// Keys into resourceManager. The Warn ones are formatted with a server name and an
		/// exception message.
		/// </summary>
		private const string ERR_UNKNOWNLOADINGSTATUS = "ERR_UNKNOWNLOADINGSTATUS";
		private const string WARN_FAILEDTOLOADDBOBJECTS = "WARN_FAILEDTOLOADDBOBJECTS";
		private const string WARN_FAILEDSTANDARD = "WARN_FAILEDSTANDARD";
		private const string WARN_FAILEDPARSED = "WARN_FAILEDPARSED";
		private const string WARN_CANNOTFINDSERVER = "WARN_CANNOTFINDSERVER";
		
		/// <summary>
		/// Keys for the progress and warning text raised during the three phases.
		/// </summary>
		private const string MSG_OBJECTLOADINGCOMPLETE = "MSG_OBJECTLOADINGCOMPLETE";
		private const string MSG_RESOLVINGSTANDARD = "MSG_RESOLVINGSTANDARD";
		private const string MSG_RESOLVINGSTANDARDCOMPLETE = "MSG_RESOLVINGSTANDARDCOMPLETE";
		private const string MSG_ERRRESOLVINGSTANDARD = "MSG_ERRRESOLVINGSTANDARD";
		private const string MSG_RESOLVINGPARSED = "MSG_RESOLVINGPARSED";
		private const string MSG_RESOLVINGPARSEDCOMPLETE = "MSG_RESOLVINGPARSEDCOMPLETE";
		private const string MSG_ERRRESOLVINGPARSED = "MSG_ERRRESOLVINGPARSED";

		/// <summary>
		/// Created once for the type and shared by every instance.
		/// </summary>
		private static readonly ResourceManager resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(ServerSet));

		/// <summary>
		/// The XML block holds a Network element containing ServerCount followed by the object
		/// store's own XML.
		/// </summary>
		private const string xmlNetwork = "Network";
		private const string xmlServerCount = "ServerCount";

		/// <summary>
		/// Readonly and set by both constructors. GetById falls back to it, FindObjectsByName uses
		/// it for servers outside the set, and GetIndex hands it out.
		/// </summary>
		private readonly ObjectStore objectStore;

		/// <summary>
		/// Built once in InitializeHandlers, so OnServerAdded attaches and OnServerRemoved detaches
		/// these same delegates.
		/// </summary>
		private EventHandler ServerObjectLoadingStartedHandler;
		private EventHandler ServerObjectLoadingFinishedHandler;
		private ErrorEventHandler ServerObjectLoadingFailedHandler;
		private EventHandler ServerStandardResolutionStartedHandler;
		private EventHandler ServerStandardResolutionFinishedHandler;
		private ErrorEventHandler ServerStandardResolutionFailedHandler;
		private EventHandler ServerParsedResolutionStartedHandler;
		private EventHandler ServerParsedResolutionFinishedHandler;
		private ErrorEventHandler ServerParsedResolutionFailedHandler;
		private StatusEventHandler ServerStatusHandler;

		/// <summary>
		/// Maps each server being loaded to its last reported percentage. It is rebuilt by every
		/// LoadObjects call and read by OnStatus.
		/// </summary>
		private IDictionary LoadingServers;

		/// <summary>
		/// Stays -1 until the first load. LoadObjects then sets it to the server count, and it is
		/// decremented once per finished or failed callback, or per server whose LoadObjects threw.
		/// </summary>
		private int numberOfAwaitedCallbacks = -1;
		private bool disposed = false;
		private Servers servers;

		internal ServerSet( DependencyViewerEngine owner ) 
			: base( owner )
		{
			// Must run before any server is added, because it creates the Servers collection and
			// hooks its Added and Removed events.
			this.InitializeHandlers();

			objectStore = new ObjectStore( this );
		}

		/// <summary>
		/// Reads the layout written by Deserialize: an Int64 byte length, that many bytes of XML,
		/// and then each server's data in turn.
		/// </summary>
		internal ServerSet( DependencyViewerEngine owner, Stream source ) 
			: base( owner )
		{
			this.InitializeHandlers();

			int numberOfServers = 0;

			// The XML is copied into its own buffer because StreamReader reads ahead. Reading
			// straight from source could swallow bytes that belong to the servers.
			using( MemoryStream tempStream = new MemoryStream() )
			{
				// The following read is standard stuff
				BinaryReader reader = new BinaryReader( source, System.Text.Encoding.Unicode );
				// The BinaryReader is never disposed. Disposing it would close source, which the
				// Server constructors still read from.
				long length = reader.ReadInt64();
				StreamCompression.CopyLength(source, tempStream, length);
				tempStream.Seek( 0, SeekOrigin.Begin );

				using( StreamReader streamReader = new StreamReader( tempStream, System.Text.Encoding.Unicode ) )
				{
					XmlTextReader xmlReader = null;

					try
					{
						xmlReader = new XmlTextReader( streamReader );
						// DTDs are rejected and no external resources are resolved while the block
						// is read.
						xmlReader.DtdProcessing = DtdProcessing.Prohibit;
						xmlReader.XmlResolver = null;

						// The element order is fixed: Network, then ServerCount, then the object
						// store's content, then the closing tag. Anything else makes the reader
						// throw.
						xmlReader.ReadStartElement( xmlNetwork );

						// A non-numeric count throws FormatException here, before any server is
						// read.
						numberOfServers = int.Parse( xmlReader.ReadElementString( xmlServerCount ) );
						objectStore = new ObjectStore( this, xmlReader );

						xmlReader.ReadEndElement();
					}
					finally
					{
						if( xmlReader != null )
							xmlReader.Close();
					}
				}
			}

			// Each Server constructor takes its own portion of source, so servers must be read in
			// the order they were written. Each Add fires ServerAdded, which attaches the
			// handlers.
			for( int i = 0; i < numberOfServers; i++ )
				Servers.Add( new ZalriLio.DependencyViewer.Engine.Server( Owner, source ) );
		}

		protected virtual void InitializeHandlers()
		{
			this.Servers = new Servers();

			this.Servers.ServerAdded		+= new ResolutionEventHandler( OnServerAdded );
			this.Servers.ServerRemoved		+= new ResolutionEventHandler( OnServerRemoved );
			this.Servers.Cleared			+= new EventHandler( OnServerCleared );
			this.ServerObjectLoadingStartedHandler = new System.EventHandler(this.OnServerObjectLoadingStartedHandler);
			this.ServerObjectLoadingFinishedHandler = new System.EventHandler(this.OnServerObjectLoadingFinishedHandler);
			this.ServerObjectLoadingFailedHandler = new System.IO.ErrorEventHandler(this.OnServerObjectLoadingFailedHandler);
			this.ServerStandardResolutionStartedHandler = new System.EventHandler(this.OnServerStandardResolutionStartedHandler);
			this.ServerStandardResolutionFinishedHandler = new System.EventHandler(this.OnServerStandardResolutionFinishedHandler);
			this.ServerStandardResolutionFailedHandler = new System.IO.ErrorEventHandler(this.OnServerStandardResolutionFailedHandler);
			this.ServerParsedResolutionStartedHandler = new System.EventHandler(this.OnServerParsedResolutionStartedHandler);
			this.ServerParsedResolutionFinishedHandler = new System.EventHandler(this.OnServerParsedResolutionFinishedHandler);
			this.ServerParsedResolutionFailedHandler = new System.IO.ErrorEventHandler(this.OnServerParsedResolutionFailedHandler);
			this.ServerStatusHandler			= new StatusEventHandler( this.OnStatus );
		}

		/// <summary>
		/// Special handler invoked whenever a server is added. We use this to track changes in the server, and also to alert for connection failure
		/// </summary>
		private void OnServerAdded( object sender, ServerEventArgs e )
		{
			// Events raised by any collection other than this set's own Servers are ignored.
			if( sender != Servers )
				return;

			IServer server = e.Server;
			Server engineServer = server as Server;

			// The server is cast to the engine Server type so that it shares this set's owner.
			engineServer.SetOwner( Owner );
        
			server.ObjectLoadingStarted += ServerObjectLoadingStartedHandler;
			server.ObjectLoadingFinished += ServerObjectLoadingFinishedHandler;
			server.ObjectLoadingFailed += ServerObjectLoadingFailedHandler;
			server.StandardResolutionStarted += ServerStandardResolutionStartedHandler;
			server.StandardResolutionFinished += ServerStandardResolutionFinishedHandler;
			server.StandardResolutionFailed += ServerStandardResolutionFailedHandler;
			server.ParsedResolutionStarted += ServerParsedResolutionStartedHandler;
			server.ParsedResolutionFinished += ServerParsedResolutionFinishedHandler;
			server.ParsedResolutionFailed += ServerParsedResolutionFailedHandler;
			server.Status += ServerStatusHandler;
		}

		/// <summary>
		/// Stop listening for changes to the server once it's removed
		/// </summary>
		private void OnServerRemoved( object sender, ServerEventArgs e )
		{
			if( sender != Servers )
				return;

			IServer server = e.Server;

			server.ObjectLoadingStarted -= ServerObjectLoadingStartedHandler;
			server.ObjectLoadingFinished -= ServerObjectLoadingFinishedHandler;
			server.ObjectLoadingFailed -= ServerObjectLoadingFailedHandler;
			server.StandardResolutionStarted -= ServerStandardResolutionStartedHandler;
			server.StandardResolutionFinished -= ServerStandardResolutionFinishedHandler;
			server.StandardResolutionFailed -= ServerStandardResolutionFailedHandler;
			server.ParsedResolutionStarted -= ServerParsedResolutionStartedHandler;
			server.ParsedResolutionFinished -= ServerParsedResolutionFinishedHandler;
			server.ParsedResolutionFailed -= ServerParsedResolutionFailedHandler;
			server.Status -= ServerStatusHandler;
		}

		/// <summary>
		/// Special server cleared method to ... not to do anything
		/// </summary>
		private void OnServerCleared( object sender, EventArgs e )
		{
			Servers servers = Servers;
		}

		/// <summary>
		/// Drops the network's unresolved references before a fresh load; the servers reload
		/// their own databases' objects.
		/// </summary>
		private void ClearObjects()
		{
			objectStore.Clear();
		}

		/// <summary>
		/// The network holds no dependencies of its own: each server clears its databases' links
		/// in its own pass, and the unresolved references are found again by name.
		/// </summary>
		private void ClearStandardDependencies()
		{
		}

		private void ClearParsedDependencies()
		{
		}

		#region Server event handlers
		private void OnServerObjectLoadingStartedHandler( object sender, System.EventArgs e )
		{
		}

		/// <summary>
		/// Called by both the finished and the failed handler. PulseAll wakes the Monitor.Wait loop
		/// in LoadObjects so it can re-check the count.
		/// </summary>
		private void OnServerObjectLoadingActionComplete()
		{
			lock( syncRoot )
			{
				// Callbacks that arrive when no load is running do not change the count, so they
				// cannot skew the next load.
				if( LoadAction.Loading == CurrentLoadAction )
				{
					numberOfAwaitedCallbacks--;
					Monitor.PulseAll( syncRoot );
				}
			}
		}

		private void OnServerObjectLoadingFinishedHandler(object sender, System.EventArgs e)
		{
			OnServerObjectLoadingActionComplete();
		}

		/// <summary>
		/// Formats the message with the server name as {0} and the exception message as {1}. All
		/// three callers report it in the ObjectLoading category with CriticalError severity.
		/// </summary>
		private void NotifyServeLoadError( IServer server, ErrorEventArgs errorEventArgs, string messageId)
		{
			Exception exception = errorEventArgs.GetException();
			Owner.Messages.Report( new Message( MessageCategory.ObjectLoading, MessageSeverity.CriticalError, String.Format( resourceManager.GetString( messageId ), server.Name, exception.Message ), exception.Message, exception ) );
		}

		private void OnServerObjectLoadingFailedHandler(object sender, System.IO.ErrorEventArgs e)
		{
			// The count is decremented before the error is reported, so the waiting load is
			// released even if reporting throws.
			OnServerObjectLoadingActionComplete();
			NotifyServeLoadError(sender as IServer, e, WARN_FAILEDTOLOADDBOBJECTS);
		}

		private void OnServerStandardResolutionStartedHandler(object sender, System.EventArgs e)
		{
		}

		private void OnServerStandardResolutionFinishedHandler(object sender, System.EventArgs e)
		{
		}

		private void OnServerStandardResolutionFailedHandler(object sender, System.IO.ErrorEventArgs e)
		{
			NotifyServeLoadError(sender as IServer, e, WARN_FAILEDSTANDARD);
		}

		private void OnServerParsedResolutionStartedHandler(object sender, System.EventArgs e)
		{
		}

		private void OnServerParsedResolutionFinishedHandler(object sender, System.EventArgs e)
		{
		}

		private void OnServerParsedResolutionFailedHandler(object sender, System.IO.ErrorEventArgs e)
		{
			NotifyServeLoadError(sender as IServer, e, WARN_FAILEDPARSED);
		}

		/// <summary>
		/// Averages the latest percentage of every loading server, using integer division. For
		/// example, three servers at 100, 50 and 0 give 150 / 3 = 50. Updates from servers outside
		/// LoadingServers, or arriving outside a load, are dropped.
		/// </summary>
		private void OnStatus( object sender, StatusEventArgs e )
		{
			if( CurrentLoadAction == LoadAction.Loading &&
				  LoadingServers != null &&
				  LoadingServers.Contains( sender ) )
			{
				// Replaces the sender's previous value rather than adding to it, so the average
				// never counts a server twice.
				LoadingServers[ sender ] = e.Percentage;

				int totalPercent = 0;
				foreach( object key in LoadingServers.Keys )
				{
					totalPercent += (int)LoadingServers[ key ];
				}

				// This goes to the base OnStatus(string, int) overload, not back into this
				// handler.
				OnStatus( e.Message, totalPercent / LoadingServers.Count );
			}
		}
		#endregion

		#region Management of servers
		public Servers Servers
		{
			get { return servers; }
			// Only InitializeHandlers sets this, so the event subscriptions made there stay tied
			// to the collection in use.
			private set { servers = value; }
		}

		[DoNotCaptureVariables]
		public IServer GetServer( LiveDatabaseSource source ) => Owner.CreateServer( source );

		[DoNotCaptureVariables]
		public IServer GetServerForSource( LiveDatabaseSource source )
		{
			IServer server = GetServer( source );
			Servers.Add( server );
			return server;
		}
		#endregion
		#region LoadStatus property
		/// <summary>
		/// Reports a combined status built from the lowest and highest server statuses. An empty
		/// set counts as fully resolved. If every server agrees, that shared status is returned.
		/// </summary>
		public override DependencyLoadStatus LoadStatus
		{
			get
			{
				if( Servers.Count == 0 )
					return DependencyLoadStatus.AllParsedDependenciesResolved;
				else
				{
					DependencyLoadStatus currentLoadStatus = DependencyLoadStatus.NotLoaded;
					DependencyLoadStatus networkLoadStatus = DependencyLoadStatus.AllParsedDependenciesResolved;


					foreach( IServer server in Servers )
					{
						DependencyLoadStatus status = server.LoadStatus;

						if( status > currentLoadStatus )
						{
							currentLoadStatus = status;
						}

						if( status < networkLoadStatus )
						{
							networkLoadStatus = status;
						}
					}

					if( networkLoadStatus == currentLoadStatus )
					{
						return networkLoadStatus;
					}
					else if( currentLoadStatus > networkLoadStatus )
					{
						// When servers disagree, a lowest status that is already one of the Some
						// states is returned unchanged. Any other lowest status is moved up to the
						// next enum value. For example, one server at NotLoaded and another
						// further along gives NotLoaded + 1.
						switch( networkLoadStatus )
						{
							case DependencyLoadStatus.SomeObjectsLoaded:
							case DependencyLoadStatus.SomeStandardDependenciesResolved:
							case DependencyLoadStatus.SomeParsedDependenciesResolved:
								return networkLoadStatus;


							default:
								return networkLoadStatus + 1;
						}
					}
					else
					{
						throw new ReallyBadException(resourceManager.GetString(ERR_UNKNOWNLOADINGSTATUS));
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Holds syncRoot for the whole load. Monitor.Wait below gives the lock up while it waits,
		/// so callbacks, Stop and OnStatus can run meanwhile.
		/// </summary>
		public override void LoadObjects(LoadBehaviour loadBehaviour)
		{
			lock( syncRoot )
			{
                ChangeLoadAction(LoadAction.Loading);

				try
				{
					CurrentLoadAction = LoadAction.Loading;

					// clear all and any downloaded object information
					ClearObjects();
                    
					// Create a temporary copy of the server collection, so we can iterate over it safely
					List<IServer> servers;

					// The copy is taken under the collection's own lock. A server added or removed
					// during the load does not change the loop or the count.
					lock( Servers.SyncRoot )
					{
						servers = new List<IServer>( Servers );
					}

					// With no servers the count is 0, the wait loop is skipped, and completion is
					// reported straight away.
					numberOfAwaitedCallbacks = servers.Count;

					LoadingServers = new Hashtable();

					foreach( IServer server in servers )
					{
						// Every server starts at 0%, so the averages in OnStatus include servers
						// that have not reported yet.
						LoadingServers.Add(server, 0);
					}

					// go go go
					foreach( IServer server in servers )
					{
						// A finished callback raised on this thread re-enters syncRoot, which
						// Monitor allows. The count can therefore reach zero before the loop ends.
						try
						{
							server.LoadObjects(loadBehaviour);
						}
						catch( ObjectDisposedException)
						{
							// turns out that this happens a bit - when reconnecting to servers which have subsequently exploded
							numberOfAwaitedCallbacks--;
						}
						catch( Exception e )
						{
							// A server whose LoadObjects throws sends no callback that this code
							// waits for, so the count is lowered here. For example, with three
							// servers where one throws, the count drops to 2 and two callbacks
							// finish the wait.
							numberOfAwaitedCallbacks--;
							OnObjectLoadingFailed(e);
						}
					}

					// Wait for every awaited finished or failed callback; Wait releases SyncRoot meanwhile.
					while( numberOfAwaitedCallbacks > 0 )
						Monitor.Wait( syncRoot );

					CurrentLoadAction = LoadAction.Idle;
					OnStatus( resourceManager.GetString( MSG_OBJECTLOADINGCOMPLETE ), 100 );
					OnObjectLoadingFinished();
				}
				catch( StackOverflowException )
				{
					throw;
				}
				catch( OutOfMemoryException )
				{
					throw;
				}
				catch( Exception e )
				{
					// Any other failure resets the state, raises the failed event and rethrows.
					// Callers see the exception as well as the event.
					CurrentLoadAction = LoadAction.Idle;
					OnObjectLoadingFailed(e);
					throw;
				}
				finally
				{
					CurrentLoadAction = LoadAction.Idle;
				}
			}
		}

		/// <summary>
		/// Resolves each server in turn on the calling thread while holding syncRoot.
		/// </summary>
		public override void ResolveStandard( LoadBehaviour loadBehaviour )
		{
			lock( syncRoot )
			{
                ChangeLoadAction(LoadAction.ResolvingStandard);

				try
				{

					CurrentLoadAction = LoadAction.ResolvingStandard;

					// Clear all and any downloaded standard dependency information
					ClearStandardDependencies();
					
					// Create a temporary copy of the server collection, so we can iterate over it safely
					List<IServer> servers;

					lock( Servers.SyncRoot )
					{
						servers = new List<IServer>( Servers );
					}

					int i = 0;
					int n = servers.Count;
					foreach( IServer server in servers )
					{
						// Progress is reported before each server starts. For example, four
						// servers give 0, 25, 50 and 75, followed by 100 at the end. With no
						// servers the loop never runs, so n = 0 is never divided by.
						OnStatus(String.Format(resourceManager.GetString(MSG_RESOLVINGSTANDARD), server.Name), i * 100 / n );
						try
						{
							server.ResolveStandard(loadBehaviour);
						}
						catch (StackOverflowException)
						{
							throw;
						}
						catch (OutOfMemoryException)
						{
							throw;
						}
						catch( Exception e )
						{
							// these aren't fatal, but can't get the dependencies from this server
							Owner.Messages.Report( new Message( MessageCategory.StandardDependencyResolution, MessageSeverity.Warning, string.Format( resourceManager.GetString( MSG_ERRRESOLVINGSTANDARD ), server.Name, e.Message ), e.Message, e ) );
						}
						i++;
					}
					
					CurrentLoadAction = LoadAction.Idle;
					OnStatus( resourceManager.GetString( MSG_RESOLVINGSTANDARDCOMPLETE ), 100);
					OnStandardResolutionFinished();
				}
				catch (StackOverflowException)
				{
					throw;
				}
				catch (OutOfMemoryException)
				{
					throw;
				}
				catch( Exception e )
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
		/// The first half of parsed resolution. Progress runs from 0 to just under 50, for example
		/// 0, 12, 25 and 37 for four servers. There is no finally here, so on success the state
		/// stays ResolvingParsed for CompleteParsedResolution.
		/// </summary>
		private void ResolveParsedDependencies(LoadBehaviour loadBehaviour)
		{
            ChangeLoadAction(LoadAction.ResolvingParsed);

			try
			{
				CurrentLoadAction = LoadAction.ResolvingParsed;

				ClearParsedDependencies();

				// Create a temporary copy of the server collection, so we can iterate over it safely
				List<IServer> list;
				
				lock( Servers.SyncRoot )
				{
					list = new List<IServer>( Servers );
				}

				int i = 0;
				int n = list.Count;
				foreach( IServer iserver in list )
				{
					OnStatus(String.Format(resourceManager.GetString(MSG_RESOLVINGPARSED), iserver.Name), i * 100 / (2 * n) );
					try
					{
						// Engine servers use their own first-pass method. Any other IServer is
						// asked to do the whole ResolveParsed in one step.
						Server server = iserver as Server;
						if( server == null )
							iserver.ResolveParsed( loadBehaviour );
						else
							server.ResolveParsedDependencies( loadBehaviour );
					}
					catch( StackOverflowException )
					{
						throw;
					}
					catch( OutOfMemoryException )
					{
						throw;
					}
					catch( Exception e )
					{
						// these aren't fatal, but can't get the dependencies from this server
						Owner.Messages.Report( new Message( MessageCategory.StandardDependencyResolution, MessageSeverity.Warning, string.Format( resourceManager.GetString( MSG_ERRRESOLVINGPARSED ), iserver.Name, e.Message ), e.Message, e ) );
					}
					i++;
				}
				
			}
			catch( StackOverflowException )
			{
				throw;
			}
			catch( OutOfMemoryException )
			{
				throw;
			}
			catch( Exception e )
			{
				CurrentLoadAction = LoadAction.Idle;
                OnParsedResolutionFailed(e);
				throw;
			}
		}

		/// <summary>
		/// The second half of parsed resolution. Progress runs 50, 62, 75 and 87 for four servers,
		/// then 100. Only engine Server instances have a second pass. This method alone raises the
		/// finished event and returns the state to Idle.
		/// </summary>
		private void CompleteParsedResolution(LoadBehaviour loadBehaviour)
		{
			try
			{
				// Create a temporary copy of the server collection, so we can iterate over it safely
				List<IServer> list;
				
				lock( Servers.SyncRoot )
				{
					list = new List<IServer>( Servers );
				}

				int i = 0;
				int n = list.Count;
				foreach( IServer iserver in list )
				{
					OnStatus(String.Format(resourceManager.GetString(MSG_RESOLVINGPARSED), iserver.Name), 50 + i * 100 / (2 * n) );
					
					try
					{
						Server server = iserver as Server;
						if( server != null )
							server.CompleteParsedResolution( loadBehaviour );
					}
					catch( StackOverflowException )
					{
						throw;
					}
					catch( OutOfMemoryException )
					{
						throw;
					}
					catch( Exception e )
					{
						// these aren't fatal, but can't get the dependencies from this server
						Owner.Messages.Report( new Message( MessageCategory.StandardDependencyResolution, MessageSeverity.Warning, string.Format( resourceManager.GetString( MSG_ERRRESOLVINGPARSED ), iserver.Name, e.Message ), e.Message, e ) );
					}
					i++;
				}
				
				CurrentLoadAction = LoadAction.Idle;
				OnStatus( resourceManager.GetString( MSG_RESOLVINGPARSEDCOMPLETE ), 100 );
				OnParsedResolutionFinished();
			}
			catch( StackOverflowException )
			{
				throw;
			}
			catch( OutOfMemoryException )
			{
				throw;
			}
			catch( Exception e )
			{
				CurrentLoadAction = LoadAction.Idle;
                OnParsedResolutionFailed(e);
				throw;
			}
			finally
			{
				CurrentLoadAction = LoadAction.Idle;
			}
		}
		/// <summary>
		/// Both halves run under one hold of syncRoot, so no other load action on this set can
		/// start between them.
		/// </summary>
		public override void ResolveParsed( LoadBehaviour loadBehaviour )
		{
			lock( syncRoot )
			{
				ResolveParsedDependencies(loadBehaviour);
				CompleteParsedResolution(loadBehaviour);                
			}
		}

		/// <summary>
		/// Walks the live Servers collection while holding syncRoot. It can get in during
		/// LoadObjects because Monitor.Wait has released the lock.
		/// </summary>
		public override void Stop()
		{
			lock( syncRoot )
			{
				foreach( IServer server in Servers )
					server.Stop();
			}
		}

		/// <summary>
		/// Despite its name, this writes the set out. It writes an Int64 length of the buffered
		/// XML, then the XML through StreamCompression, then each server's data. The stream
		/// constructor reads the same layout back.
		/// </summary>
		public override void Deserialize( Stream stream )
		{
			// The BinaryWriter is never disposed, since disposing it would close the stream the
			// servers still write to.
			BinaryWriter binaryWriter = new BinaryWriter( stream, System.Text.Encoding.Unicode );

			using (MemoryStream memoryStream = new MemoryStream())
			{
				XmlTextWriter xmlWriter = null;

				try
				{
					// Unicode matches the StreamReader in the stream constructor.
					xmlWriter = new XmlTextWriter(memoryStream, System.Text.Encoding.Unicode);

					((IXmlExportable)this).WriteXml( xmlWriter );

					// The XML must be flushed into the buffer before its Length is read, or the
					// length prefix would be too short.
					xmlWriter.Flush();
					memoryStream.Flush();
					memoryStream.Seek(0, SeekOrigin.Begin);

					binaryWriter.Write( memoryStream.Length );
					binaryWriter.Flush();
					stream.Flush();

					StreamCompression.Copy(memoryStream, stream);
				}
				finally
				{
					if( xmlWriter != null )
						xmlWriter.Close();
				}
			}

			foreach( IServer server in Servers )
				server.Deserialize( stream );

			stream.Flush();
		}

		/// <summary>
		/// The name must have at least four parts. A name with no server part, or with an unknown
		/// server and no database, returns an empty list. The result is never null.
		/// </summary>
		internal ICollection FindObjectsByName(IDependencyObject dependencyObject, ObjectName qualifiedName)
		{
            if (qualifiedName == null)
				throw new ArgumentNullException("qualifiedName");
            if (qualifiedName.NumberOfParts < 4)
				throw new ArgumentOutOfRangeException("qualifiedName");

			ArrayList matches = new ArrayList();

            string server = qualifiedName.Server;
			if (server != null)
			{
				// look up the server in the network
				IServer foundServer = Servers[server];
				if (foundServer != null)
				{
                    // A server in the set answers for itself, and its matches are the whole
                    // result.
                    ICollection matchingObjects = (foundServer as Server).FindObjects(dependencyObject, qualifiedName);
					if (matchingObjects.Count > 0)
						matches.AddRange(matchingObjects);
				}
				else
				{
                    string database = qualifiedName.Database;
					// A server outside the set but with a named database is looked up in the
					// shared object store, and a warning is logged.
					if (database != null)
					{
						// it's in an external database
						matches.Add(objectStore.FindByName(qualifiedName));
						// The format arguments are the referenced name, server, database, the
						// lower-case type label of the referencing object, and that object's
						// qualified name.
						Owner.Messages.Log( MessageCategory.ParsedDependencyResolution, MessageSeverity.Warning, String.Format(resourceManager.GetString(WARN_CANNOTFINDSERVER), new object[] {qualifiedName, server, database, ObjectTypeLabels.GetDependencyViewerLabel(dependencyObject.ObjectType).ToLower(), dependencyObject.QualifiedName}));
					}
				}
			}
			return matches;
		}

		#region disposable
		/// <summary>
		/// Servers are disposed only on the first call with disposing true. The flag is set in
		/// finally, so a later call is a no-op even if a server's Dispose threw.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				try
				{
					if( !disposed )
						foreach( IServer server in Servers )
							server.Dispose();
				}
				finally
				{
					disposed = true;
				}
			}
		}
		#endregion

		/// <summary>
		/// The element order here must match what the stream constructor reads: Network, then
		/// ServerCount, then the object store.
		/// </summary>
		public void WriteXml(XmlWriter xmlWriter)
		{
			xmlWriter.WriteStartElement( xmlNetwork );

			xmlWriter.WriteElementString( xmlServerCount, Servers.Count.ToString() );
			objectStore.WriteXml( xmlWriter );

			xmlWriter.WriteEndElement();
		}

		public string ToText()
		{
			return KeyFormatter.SerializeToString( this );
		}

		/// <summary>
		/// The first server that knows the id wins, in collection order. The object store is asked
		/// only when no server matches.
		/// </summary>
		public IDependencyObject GetById(long id)
		{
			List<IServer> list;
			lock( syncRoot )
			{
				list = new List<IServer>( Servers );
			}

			foreach( IServer server in list )
			{
				IDependencyObject dependencyObject = server.GetById( id );
				if( dependencyObject != null )
					return dependencyObject;
			}
			return objectStore.GetById( id );
		}

		/// <summary>
		/// Only servers are searched, so a dependency id unknown to all of them gives null.
		/// </summary>
		public IDependency GetDependencyById(long id)
		{
			List<IServer> list;
			lock( syncRoot )
			{
				list = new List<IServer>( Servers );
			}

			foreach( IServer server in list )
			{
				IDependency dependency = server.GetDependencyById( id );
				if( dependency != null )
					return dependency;
			}
			return null;
		}

		/// <summary>
		/// Servers are refreshed outside syncRoot, working from a snapshot.
		/// </summary>
		public void Refresh()
		{
			List<IServer> list;
			lock( syncRoot )
			{
				list = new List<IServer>( Servers );
			}

			foreach( IServer server in list )
				server.Refresh();
		}

		/// <summary>
		/// Returns the object store itself, so the index reflects later loads and clears.
		/// </summary>
		public IDependencyIndex GetIndex()
		{
			return objectStore;
		}
	}
}
