/*
 * Builds and keeps the dependency graph for one SQL database. LoadObjects gets a shared model
 * through a cached wrapper, wraps its objects and stores them in m_AllObjects. ResolveStandard
 * then links them using the model's own relations, and ResolveParsed links them by names found in
 * parsed code, so the three stages must run in that order and each locks syncRoot. RunUpdate loads
 * a fresh model, compares it with the current one, and adjusts the wrappers in place before
 * swapping models and firing change events. State is written to a stream as two length-prefixed
 * blocks (model file, then XML) that the stream constructor reads back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Xml;
using Compression;
using Dependencies;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Facts;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Util;
using DifferenceType = ZalriLio.DalbeBex.Engine.DifferenceType;
using Queue = ZalriLio.DalbeBex.Engine.Queue;

namespace ZalriLio.DependencyViewer.Engine
{
    using Options = ZalriLio.DalbeBex.Engine.Options;

    /// <summary>
    /// Holds data for all objects in the sql dependency view for a single database.  
    /// </summary>
    [Serializable]
    internal class DefaultDatabase : DependencyEngineBase, IDisposable, IComparable, IXmlExportable, IDependencyLoader, IDependencyLookup, IRefreshable, IDatabase, IDependencyFinder, IDependencyUpdater, IIndexProvider
    {
        #region Implementation of IEventGenerator
        /// <summary>
        /// Every event below stores its handlers here under its own static key object, and the
        /// matching On... method fires through the same key. The set is wrapped with Synchronized,
        /// so handlers can be added or removed while an update fires events.
        /// </summary>
        private readonly EventHandlerSet m_EventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());
        /// <summary>
        /// Raised by RunUpdate as its first step, before Stop clears dependencies and before the
        /// fresh snapshot is loaded.
        /// </summary>
        public event EventHandler UpdateStarted
        {
            add => m_EventHandlers.AddHandler(s_UpdateStarted, value);
            remove => m_EventHandlers.RemoveHandler(s_UpdateStarted, value);
        }

        /// <summary>
        /// Fires UpdateStarted with this instance as sender and empty arguments.
        /// </summary>
        private void OnUpdateStarted()
        {
            m_EventHandlers.Fire(s_UpdateStarted, this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised at the very end of RunUpdate, after ObjectsRemoved, ObjectsAdded and
        /// ObjectsModified have all been fired.
        /// </summary>
        public event EventHandler UpdateFinished
        {
            add => m_EventHandlers.AddHandler(s_UpdateFinished, value);
            remove => m_EventHandlers.RemoveHandler(s_UpdateFinished, value);
        }

        /// <summary>
        /// Fires UpdateFinished; it is reached only when RunUpdate completes without throwing.
        /// </summary>
        private void OnUpdateFinished()
        {
            m_EventHandlers.Fire(s_UpdateFinished, this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised by Update when RunUpdate throws. A ReallyBadException is rethrown after the
        /// event; any other exception ends with this event alone, so subscribers are the only ones
        /// who learn of it.
        /// </summary>
        public event ErrorEventHandler UpdateFailed
        {
            add => m_EventHandlers.AddHandler(s_UpdateFailed, value);
            remove => m_EventHandlers.RemoveHandler(s_UpdateFailed, value);
        }

        /// <summary>
        /// Wraps the exception in ErrorEventArgs so handlers receive the exception that stopped the
        /// update.
        /// </summary>
        private void OnUpdateFailed(Exception exception)
        {
            m_EventHandlers.Fire(s_UpdateFailed, this, new ErrorEventArgs(exception));
        }

        /// <summary>
        /// Receives the list of wrappers that RunUpdate took out of m_AllObjects and unregistered
        /// from the wrapper factory.
        /// </summary>
        public event CollectionChangedHandler ObjectsRemoved
        {
            add => m_EventHandlers.AddHandler(s_ObjectsRemoved, value);
            remove => m_EventHandlers.RemoveHandler(s_ObjectsRemoved, value);
        }

        /// <summary>
        /// The list passed here is m_RemovedObjects itself; RunUpdate sets the field to null only
        /// after this call returns.
        /// </summary>
        private void OnObjectsRemoved(IList objectsRemoved)
        {
            m_EventHandlers.Fire(s_ObjectsRemoved, this, new DatabaseObjectsEventArgs(objectsRemoved));
        }

        /// <summary>
        /// Receives the wrappers created during an update, including indexes, triggers, check
        /// constraints, foreign keys and file groups added with their parents.
        /// </summary>
        public event CollectionChangedHandler ObjectsAdded
        {
            add { m_EventHandlers.AddHandler(s_ObjectsAdded, value); }
            remove { m_EventHandlers.RemoveHandler(s_ObjectsAdded, value); }
        }

        /// <summary>
        /// The list passed here is m_AddedObjects, built during the update by AddedMissingObjects.
        /// </summary>
        private void OnObjectsAdded(IList objectsAdded)
        {
            m_EventHandlers.Fire(s_ObjectsAdded, this, new DatabaseObjectsEventArgs(objectsAdded));
        }

        /// <summary>
        /// Receives the wrappers whose underlying object differed between the two snapshots,
        /// whether the difference came from the comparison or from a by-name match of sub-objects.
        /// </summary>
        public event CollectionChangedHandler ObjectsModified
        {
            add{m_EventHandlers.AddHandler(s_ObjectsModified, value);}
            remove{m_EventHandlers.RemoveHandler(s_ObjectsModified, value);}
        }

        /// <summary>
        /// The list passed here is m_ModifiedObjects; objects reported as Equal are swapped to the
        /// fresh model but never appear in it.
        /// </summary>
        private void OnObjectsModified(IList objectsModified)
        {
            m_EventHandlers.Fire(s_ObjectsModified, this, new DatabaseObjectsEventArgs(objectsModified));
        }

        #endregion

        /// <summary>
        /// Looks up the format strings named by the ERR_ and WARN_ keys below; each key is passed
        /// to GetString and the result is filled in with string.Format.
        /// </summary>
        private static readonly ResourceManager s_Resources = ResourceManagerFactory.CreateResourceManager(typeof(DefaultDatabase));

        // Event handles
        private static readonly object        s_UpdateStarted = new object();
        /// <summary>
        /// These objects carry no data; each distinct instance only serves as the identity key of
        /// one event in m_EventHandlers, which keeps the six events apart.
        /// </summary>
        private static readonly object        s_UpdateFinished = new object();
        private static readonly object        s_UpdateFailed = new object();
        private static readonly object        s_ObjectsRemoved = new object();
        private static readonly object        s_ObjectsAdded = new object();
        private static readonly object        s_ObjectsModified = new object();

        /// <summary>
        /// Resource names, not message text: the text lives in s_Resources, and the arguments
        /// passed to string.Format at each use must match the placeholders there.
        /// </summary>
        private const string                  ERR_UNSUPPORTEDSQLSERVERVERSION = "ERR_UNSUPPORTEDSQLSERVERVERSION";
        private const string                  ERR_DUPLICATEOBJECTID = "ERR_DUPLICATEOBJECTID";
        private const string                  ERR_LOADINGOBJECTS = "ERR_LOADINGOBJECTS";
        private const string                  ERR_RESOLVINGSTANDARD = "ERR_RESOLVINGSTANDARD";
        private const string                  ERR_RESOLVINGPARSED = "ERR_RESOLVINGPARSED";
        private const string                  ERR_CANNOTSAVEWITHOUTENGINE = "ERR_CANNOTSAVEWITHOUTENGINE";
        private const string                  ERR_CANNOTFINDREMOVED = "ERR_CANNOTFINDREMOVED";
        private const string                  ERR_CANNOTFINDMODIFIED = "ERR_CANNOTFINDMODIFIED";
        private const string                  ERR_CANNOTFINDUNCHANGED = "ERR_CANNOTFINDUNCHANGED";
        private const string                  ERR_UNKNOWNDIFFERENCETYPE = "ERR_UNKNOWNDIFFERENCETYPE";
        private const string                  ERR_NOTVIEWTABLE = "ERR_NOTVIEWTABLE";

        /// <summary>
        /// Warning keys used by LinkOnName and ResolvedIdentifierToUnresolvedObject when a parsed
        /// name cannot be matched to a loaded object.
        /// </summary>
        private const string                  WARN_CANNOTRESOLVETWOPART = "WARN_CANNOTRESOLVETWOPART";
        private const string                  WARN_STRANGEIDENTIFIER = "WARN_STRANGEIDENTIFIER";
        private const string                  WARN_CANNOTRESOLVEQUOTEDSINGLEPART = "MSG_CANNOTRESOLVEQUOTEDSINGLEPART";

        /// <summary>
        /// Element names shared by WriteXml and the stream constructor; both must use the same
        /// names for saved state to load back.
        /// </summary>
        private const string                  ELEMENT_DEFAULTDATABASE = "DefaultDatabase";
        private const string                  ELEMENT_LOADSTATUS = "LoadStatus";

        /// <summary>
        /// Holds the file group names gathered from tables, indexes, partition schemes and queues;
        /// its case sensitivity is fixed when it is created and reused for the comparison manager
        /// during updates.
        /// </summary>
        private readonly FileGroupManager     m_FileGroups;
        /// <summary>
        /// Holds placeholder objects for names that parsed code refers to but no loaded object
        /// matches. LinkOnName links to them, GetById falls back to them, and GetIndex exposes the
        /// store.
        /// </summary>
        private readonly DatabaseUnresolvedObjectStore m_UnresolvedStore;
        /// <summary>
        /// Non-null only while RunUpdate runs; AddedMissingObjects appends every wrapper it adds to
        /// the graph.
        /// </summary>
        private IList                         m_AddedObjects;
        /// <summary>
        /// Indexes and triggers found only in the new snapshot are queued here with their new
        /// parent, and ApplyModificationsToObjects wraps them once all differences are applied.
        /// </summary>
        private IList                         m_AddedViewTableSubObjects;
        /// <summary>
        /// Every wrapped object; looked up by sysobject id, by type and name, by owner and name, or
        /// by bare name elsewhere in this class.
        /// </summary>
        private DatabaseObjects               m_AllObjects;
        /// <summary>
        /// Maps model objects to their wrappers. Its indexer is treated as returning null for an
        /// object that has no wrapper, which is why most resolvers check the result.
        /// </summary>
        private DatabaseObjectWrapperFactory  m_WrapperFactory;
        /// <summary>
        /// Connection details for this database; Name comes from it, and it is the key used to
        /// fetch a wrapper from DalbeBexDatabaseCache.
        /// </summary>
        [DoNotCapture] protected LiveDatabaseSource m_liveDatabaseSource;
        /// <summary>
        /// The shared model handle; each time it is replaced or the instance is disposed,
        /// ReleaseReference is called on the old one.
        /// </summary>
        protected DalbeBexDatabaseWrapper   m_DatabaseWrapper;
        /// <summary>
        /// Creates or finds dependencies by endpoint objects or by ids; Stop replaces it with a new
        /// factory when it clears all dependencies.
        /// </summary>
        private DependencyFactory             m_DependencyFactory;
        /// <summary>
        /// For each object id, the list of names referenced by its parsed code;
        /// ResolveParsedDependencies links each name through LinkOnName.
        /// </summary>
        protected DependencyStacks            m_DependencyStacks;
        private bool                          m_Disposed;
        /// <summary>
        /// Rebuilt from the model by LoadEventNotifications and again by
        /// ResolveEventNotificationDependencies; an update replaces it with the manager built from
        /// the new snapshot.
        /// </summary>
        private EventNotificationManager      m_EventNotifications;
	    /// <summary>
	    /// Maps each field to the table, view, user-defined type or function that owns it;
	    /// ResolveSchemas builds a new map each time it runs.
	    /// </summary>
	    protected FieldParentMap              m_FieldsToParents;
        /// <summary>
        /// The load checks compare this value with &lt; and &gt;=, so they rely on the enum
        /// ordering NotLoaded, AllObjectsLoaded, AllStandardDependenciesResolved,
        /// AllParsedDependenciesResolved.
        /// </summary>
        private DependencyLoadStatus          m_LoadStatus;
        /// <summary>
        /// Non-null only while RunUpdate runs; both by-name comparison helpers and
        /// ModifyExistingObjects add wrappers to it.
        /// </summary>
        private IList                         m_ModifiedObjects;
        /// <summary>
        /// Maps a dependant object to the list of single-part names it referenced that matched
        /// nothing. It exists only from the start of ResolveParsedDependencies until
        /// PostProcessParsedDependencies ends.
        /// </summary>
        protected IDictionary                 m_ParsedThatNeedPostProcessing;
        /// <summary>
        /// Non-null only while RunUpdate runs; RemoveMissingObjects adds the wrappers it takes out
        /// of the graph.
        /// </summary>
        private IList                         m_RemovedObjects;
        private IServer                       m_Server;
        /// <summary>
        /// Offset added to update progress: 0 while the fresh snapshot loads and 50 during
        /// comparison, with OnUpdateStatus halving the reported percentage so the two phases fill 0
        /// to 50 and 50 to 100.
        /// </summary>
        private int                           m_BaseUpdatePercent;
        /// <summary>
        /// Starts as Unknown; every check in this class tests for True, so Unknown behaves as case
        /// insensitive.
        /// </summary>
        private TriState                      m_IsCaseSensitive = TriState.Unknown;
        /// <summary>
        /// Computed from the current model on every read rather than cached.
        /// </summary>
        public Object                         FurFacts => DatabaseFurFacts.GetPropertiesForDatabase(m_DatabaseWrapper.Database);

        /// <summary>
        /// Builds an unloaded instance: the model wrapper, wrapper factory, dependency stacks and
        /// event notification manager stay null until LoadObjects runs.
        /// </summary>
        [DoNotCaptureVariables]
        internal DefaultDatabase(DependencyViewerEngine owner, LiveDatabaseSource liveDatabaseSource, TriState isCaseSensitive) : base(owner)
        {
            if ( null == liveDatabaseSource ) throw new ArgumentNullException("liveDatabaseSource");
            m_liveDatabaseSource = liveDatabaseSource;
            m_IsCaseSensitive = isCaseSensitive;
            m_DependencyFactory  = new DependencyFactory(this);
            m_UnresolvedStore = new DatabaseUnresolvedObjectStore(this);
            // Only True gives case-sensitive file group names; both False and Unknown give
            // insensitive ones.
            m_FileGroups = new FileGroupManager(IsCaseSensitive == TriState.True);
            m_AllObjects = new DatabaseObjects(this);
        }

        /// <summary>
        /// Reads the layout that the method named Deserialize writes: an Int64 length followed by
        /// that many bytes of model file, then an Int64 length followed by the XML state. Each
        /// block is copied to its own temporary file before it is parsed.
        /// </summary>
        [DoNotCaptureVariables]
        internal DefaultDatabase(DependencyViewerEngine owner, IServer server, Stream input) : base(owner)
        {
            if ( null == owner ) throw new ArgumentNullException("owner");
            if ( null == server ) throw new ArgumentNullException("server");
            if ( null == input ) throw new ArgumentNullException("input");

            // Stored before loading so name resolution against the server is possible once loading
            // is done.
            Server  = server;

            // The engine's temporary file manager provides both temporary files; this constructor
            // does not delete them.
            TempFileManager temporaryFileManager = Owner.TemporaryFileManager;

            // Read in the database
            BinaryReader binaryReader = new BinaryReader(input, Encoding.Unicode);
            // The length prefix tells CopyLength exactly how many bytes belong to the model, so
            // the input stream ends up positioned at the second block's length prefix.
            long dataLength = binaryReader.ReadInt64();
            string file = temporaryFileManager.CreateTempFile();
            using (FileStream fileStream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                StreamCompression.CopyLength(input, fileStream, dataLength);
            }

            // The dependency factory is created before DatabaseObjects reads its XML, since
            // objects in this class pass this instance to their constructors and dependencies are
            // made through this factory.
            m_DependencyFactory  = new DependencyFactory(this);
            Database database = new Database();
            // The model must be loaded first because DalbeBexDatabaseWrapper,
            // EventNotificationManager and DatabaseObjects all take it.
            database.LoadFromDisk(file, null);
            // Case sensitivity comes from the saved model, not from a parameter, and is set before
            // the managers below read it.
            IsCaseSensitive = (database.CaseSensitive ? TriState.True : TriState.False);
            m_WrapperFactory = new DatabaseObjectWrapperFactory(this);

            // Read in data for this object
            dataLength = binaryReader.ReadInt64();
            // Second block: the XML state of this object, copied to a separate temporary file so
            // it can be read with a text reader.
            file = temporaryFileManager.CreateTempFile();
            using (FileStream fileStream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                StreamCompression.CopyLength(input, fileStream, dataLength);
            }

            // The file is reopened for reading after the write handle is closed by the using block
            // above.
            using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (StreamReader bufferedStream = new StreamReader(fileStream, Encoding.Unicode))
                {
                    XmlTextReader reader = null;
                    try
                    {
                        // DTD processing is prohibited, so the saved XML is read without any
                        // document type definitions.
                        reader = new XmlTextReader(bufferedStream) { DtdProcessing = DtdProcessing.Prohibit };

                        // Read the main source database.
                        reader.ReadStartElement(ELEMENT_DEFAULTDATABASE);

                            // These reads must follow the order in WriteXml exactly: load status,
                            // connection properties, file groups, unresolved store, all objects,
                            // then dependency stacks.
                            m_LoadStatus = (DependencyLoadStatus)Enum.Parse(typeof(DependencyLoadStatus), reader.ReadElementString(ELEMENT_LOADSTATUS));
                            // The connection properties are read back from the XML rather than
                            // taken from a parameter, so the saved source becomes this instance's
                            // source.
                            m_liveDatabaseSource = LiveDatabaseSourceXml.ReadConnectionProperties(reader);
                            m_DatabaseWrapper = new DalbeBexDatabaseWrapper(m_liveDatabaseSource, database);
                            // Status reports from the restored wrapper go through
                            // m_DatabaseWrapper_Status, which drops reports from any other
                            // wrapper.
                            m_DatabaseWrapper.Status += m_DatabaseWrapper_Status;
                            m_FileGroups = new FileGroupManager(reader);
                            m_EventNotifications = new EventNotificationManager(database, IsCaseSensitive == TriState.True);
                            m_UnresolvedStore = new DatabaseUnresolvedObjectStore(this, reader);
                            m_AllObjects = new DatabaseObjects(this, database, reader);
                            // Dependency stacks are restored, so a later LoadObjectCollections
                            // keeps them instead of asking the model again.
                            m_DependencyStacks = new DependencyStacks(reader);

                        // Closes the DefaultDatabase element; extra content before it makes the
                        // read fail.
                        reader.ReadEndElement();
                    }
                    finally
                    {
                        if ( null != reader )
                            reader.Close();
                    }
                }
            }

            // The field-to-owner map is not saved, so it is rebuilt from the restored model here.
            ResolveSchemas();
        }

        internal DatabaseObjectWrapperFactory WrapperFactory => m_WrapperFactory;

        internal FileGroupManager FileGroups => m_FileGroups;

        internal DependencyFactory DependencyFactory => m_DependencyFactory;

        public LiveDatabaseSource LiveDatabaseSource
        {
            [DoNotCaptureVariables]
            get => m_liveDatabaseSource;
        }

        public IServer Server
        {
            get => m_Server;
            private set => m_Server = value;
        }

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        private string ServerName => Server?.Name ?? m_liveDatabaseSource.ServerName;

        public string Name => m_liveDatabaseSource.DatabaseName;

        public DatabaseObjects DatabaseObjects => m_AllObjects;

        public override DependencyLoadStatus LoadStatus => m_LoadStatus;

        /// <summary>
        /// Connects through the shared cache and wraps every object of the model. When a wrapper
        /// already exists and the behaviour is not Incremental, it fires start and finish events
        /// and returns at once. Otherwise it releases the old wrapper, gets one for the same
        /// source, connects, wraps all objects and sets AllObjectsLoaded. On failure it reports a
        /// message, fires the failure event and rethrows, leaving the status at NotLoaded.
        /// </summary>
        public override void LoadObjects(LoadBehaviour loadBehaviour)
        {
            lock (syncRoot)
            {
                ChangeLoadAction(LoadAction.Loading);
                OnObjectLoadingStarted();

	            // For example, a second call with LoadBehaviour.Full after a load returns here,
	            // while LoadBehaviour.Incremental reconnects and rewraps everything.
	            if (m_DatabaseWrapper != null && LoadBehaviour.Incremental != loadBehaviour)
	            {
	                OnObjectLoadingFinished();
	                return;
	            }

                // Set before any work, so a failure below leaves NotLoaded rather than a status
                // from a previous load.
                m_LoadStatus = DependencyLoadStatus.NotLoaded;
                try
                {
                    CurrentLoadAction = LoadAction.Loading;

                    // Status from the connecting wrapper passes through this reporter before it
                    // reaches m_DatabaseWrapper_Status.
                    var percentageMapper = new ScaledProgressReporter(null, 2d, 0, 50);
                    var statusHandler = new StatusEventHandler(m_DatabaseWrapper_Status);

                    if (m_DatabaseWrapper != null)
                    {
                        // Delegates compare by target and method, so this removes a handler added
                        // as m_DatabaseWrapper_Status, such as the one attached by the stream
                        // constructor.
                        m_DatabaseWrapper.Status -= statusHandler;
                        // The wrapper is reference counted; this call gives up this instance's
                        // reference before the field is cleared.
                        m_DatabaseWrapper.ReleaseReference();
                        m_DatabaseWrapper = null;
                    }
                    // The cache hands back a wrapper for this connection source; m_DatabaseWrapper
                    // stays null until Connect succeeds, so m_DatabaseWrapper_Status passes on the
                    // new wrapper's reports in the meantime.
                    DalbeBexDatabaseWrapper wrapper = DalbeBexDatabaseCache.GetInstance().GetDatabase(m_liveDatabaseSource);
                    wrapper.Status += (sender, e) => statusHandler(sender, percentageMapper.ScaleStatus(e));
                    wrapper.Connect();
                    m_DatabaseWrapper = wrapper;
                    // The connected wrapper's value replaces whatever was passed to the
                    // constructor.
                    IsCaseSensitive = m_DatabaseWrapper.IsCaseSensitive;

                    OnStatus("Loading dependency objects", 33);

                    // A separate reporter with its own cancellable monitor carries the progress of
                    // LoadObjectCollections to the same status handler.
                    var objectProgress = new ScaledProgressReporter(new SimpleCancellable(), 0.3, 33, 66);
                    ((ICancellable)objectProgress).Status = statusHandler;
                    LoadObjectCollections(objectProgress);

                    // Set only after every collection has been wrapped, so later stages can rely
                    // on the wrappers existing.
                    m_LoadStatus = DependencyLoadStatus.AllObjectsLoaded;
                    CurrentLoadAction = LoadAction.Idle;

                    // Notify that database load finished. 
                    OnObjectLoadingFinished();
                }
                catch (StackOverflowException)
                {
                    // Stack overflow and out-of-memory errors are rethrown as they are, bypassing
                    // the message and failure event in the general handler below.
                    throw;
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    // The load action is reset so the instance no longer reports loading; the
                    // message shows server, database and the exception text.
                    CurrentLoadAction = LoadAction.Idle;
                    Owner.Messages.Report(new Message(MessageCategory.ObjectLoading, MessageSeverity.NonCriticalError,
                                                          string.Format(s_Resources.GetString(ERR_LOADINGOBJECTS), LiveDatabaseSource.ServerName, LiveDatabaseSource.DatabaseName,
                                                                        exception.Message), null, exception));
                    OnObjectLoadingFailed(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether objects are to be treated as case sensitive.
        /// </summary>
        public TriState IsCaseSensitive {
            get => m_IsCaseSensitive;
		    protected set => m_IsCaseSensitive = value;
        }

        #region Load object dependencies

        /// <summary>
        /// Links wrapped objects using relations held in the model. It returns early when status is
        /// at or past AllStandardDependenciesResolved and the behaviour is not Incremental, so Full
        /// does not re-resolve. Incremental first calls Stop, which drops every dependency. The
        /// resolvers run in a fixed order, and the status is raised only after all of them succeed.
        /// </summary>
        public override void ResolveStandard(LoadBehaviour loadBehaviour)
        {
            lock (syncRoot)
            {
                ChangeLoadAction(LoadAction.ResolvingStandard);
                OnStandardResolutionStarted();

                // For example, after one successful pass a second call with Full fires start and
                // finish and returns, while Incremental clears all dependencies and rebuilds them.
                if (LoadStatus >= DependencyLoadStatus.AllStandardDependenciesResolved && LoadBehaviour.Incremental != loadBehaviour)
                {
                    OnStandardResolutionFinished();
                    return;
                }

                try
                {
                    // Stop does nothing unless the status is past AllObjectsLoaded; otherwise it
                    // clears every object's dependencies and starts a new dependency factory.
                    if ( LoadBehaviour.Incremental == loadBehaviour )
                        Stop();

                    CurrentLoadAction = LoadAction.ResolvingStandard;

                    // Must run before ResolveReferences, which removes the direct table-to-table
                    // links these graph relations create and replaces them with foreign key links.
                    ResolveStandardDependencies();
                    ResolveReferences();
                    ResolveFullTextIndexDependencies();
                    ResolveTriggerDependencies();
                    ResolveMessageTypeDependencies();
                    ResolveDdlTriggerDependencies();
                    ResolveCatalogDependencies();
                    ResolveMessageTypeDependencies2();
                    ResolvePartitionDependencies();
                    ResolveQueueDependencies();
                    ResolveRoleUserDependencies();
                    ResolveServiceDependencies();
                    ResolveUserDependencies();
                    ResolveUserDefinedTypeDependencies();
                    // Links tables and views to their full-text stoplists; it does not touch
                    // functions or procedures despite running next to their resolvers.
                    ResolveStandardViewTableDependencies();
                    ResolveStandardFunctionDependencies();
                    ResolveStandardStoredProcedureDependencies();
                    ResolveXmlSchemaCollectionDependencies();
                    ResolveCheckConstraintDependencies();
                    ResolveFileGroupDependencies();
                    ResolveDefaultDependencies();
                    ResolveRuleDependencies();
                    // ResolveUserTypeParents needs m_FieldsToParents, which ResolveSchemas builds
                    // during loading, stream construction and updates.
                    ResolveUserTypeParents();
                    // Runs last, over every object the wrapper factory holds, linking it to the
                    // schema or user named as its owner.
                    ResolveUserOwnerDependencies();

                    // Reached only when every resolver above returns, so a throw in any one of
                    // them leaves the previous status.
                    m_LoadStatus = DependencyLoadStatus.AllStandardDependenciesResolved;
                    CurrentLoadAction = LoadAction.Idle;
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
                catch (Exception exception)
                {
                    CurrentLoadAction = LoadAction.Idle;
                    Owner.Messages.Report(new Message(MessageCategory.ObjectLoading, MessageSeverity.NonCriticalError,
                                                          string.Format(s_Resources.GetString(ERR_RESOLVINGSTANDARD), LiveDatabaseSource.ServerName,
                                                                        LiveDatabaseSource.DatabaseName, exception.Message), null, exception));
                    OnStandardResolutionFailed(exception);
                    throw;
                }
            }
        }

        #endregion

        #region Parsed object dependencies

        /// <summary>
        /// Runs the name-based pass and then the post-processing pass under one lock, so no other
        /// stage can change the deferred-name table between them.
        /// </summary>
        public override void ResolveParsed(LoadBehaviour loadBehaviour)
        {
            lock (syncRoot)
            {
                // When this phase is skipped, it still creates an empty deferred table first, so
                // the phase below runs on that table, removes invalid dependencies and fires the
                // finished event.
                ResolveParsedDependencies(loadBehaviour);
                PostProcessParsedDependencies(loadBehaviour);
            }
        }

        /// <summary>
        /// Links objects by names. It first resolves service bindings, event notifications, routes,
        /// synonyms and queue activation procedures, then links each object to every name in its
        /// dependency stack. Single-part names that match nothing are deferred into
        /// m_ParsedThatNeedPostProcessing. On success it returns before firing the finished event,
        /// which PostProcessParsedDependencies fires.
        /// </summary>
        public virtual void ResolveParsedDependencies(LoadBehaviour loadBehaviour)
        {
            lock (syncRoot)
            {
                // Created before anything else so that every LinkOnName call in this pass can
                // defer names; PostProcessParsedDependencies reads it and sets it back to null.
                m_ParsedThatNeedPostProcessing = new Hashtable();

                ChangeLoadAction(LoadAction.ResolvingParsed);
                OnParsedResolutionStarted();

                // Runs when parsed dependencies are not yet resolved, or whenever the behaviour is
                // Incremental or Full.
                if (LoadStatus < DependencyLoadStatus.AllParsedDependenciesResolved ||
                    LoadBehaviour.Incremental == loadBehaviour ||
                    LoadBehaviour.Full == loadBehaviour)
                {
                    try
                    {
                        CurrentLoadAction = LoadAction.ResolvingParsed;
                        // These resolvers call LinkOnName with deferUnresolved false, so a
                        // single-part name that matches nothing is linked straight to a
                        // placeholder from the unresolved store, if it has one.
                        ResolveServiceBindingDependencies();
                        ResolveEventNotificationDependencies();
                        ResolveRouteDependencies();
                        ResolveSynonymDependencies();
                        ResolveQueueAssignmentInstructions();

	                    DependencyStacks stacks = m_DependencyStacks;
	                    // Names already linked for the current object; the comparer follows the
	                    // database's case sensitivity, so in an insensitive database "Orders" and
	                    // "ORDERS" count as one name.
	                    IDictionary locks2 = m_IsCaseSensitive == TriState.True ? (IDictionary)new Hashtable() : new Hashtable(StringComparer.InvariantCultureIgnoreCase);
                        foreach (int pieceID in stacks.Keys)
                        {
                            // Stacks can name ids that have no wrapper in m_AllObjects; those
                            // entries, and objects with no stack, are skipped.
                            IDependencyObject piece = m_AllObjects[pieceID];
                            if ( null == piece )
                                continue;
                            IList dependencyStack = (IList)stacks[pieceID];
                            if ( null == dependencyStack )
                                continue;

                            // Stop duplicate links being added
                            locks2.Clear();

                            // The set is cleared per object, so duplicates are suppressed only
                            // within one object's stack; two objects naming the same target each
                            // get a link.
                            foreach ( string name in dependencyStack )
                                if ( ! locks2.Contains(name) )
	                            {
                                    locks2.Add(name, true);
                                    // deferUnresolved true and isPostProcessing false: a
                                    // single-part name matching nothing is recorded for the
                                    // post-processing pass instead of being linked now.
                                    LinkOnName(piece, name, true, false);
	                            }
                        }
                        // Leaves without firing the finished event; PostProcessParsedDependencies
                        // fires it after handling deferred names.
                        return;
                    }
                    catch (StackOverflowException)
                    {
                        throw;
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception exception)
                    {
                        CurrentLoadAction = LoadAction.Idle;
                        Owner.Messages.Report(new Message(MessageCategory.ObjectLoading, MessageSeverity.NonCriticalError,
                                                              string.Format(s_Resources.GetString(ERR_RESOLVINGPARSED), LiveDatabaseSource.ServerName,
                                                                            LiveDatabaseSource.DatabaseName, exception.Message), null, exception));
                        OnParsedResolutionFailed(exception);
                        throw;
                    }
                }

                OnParsedResolutionFinished();
            }
        }

	    /// <summary>
	    /// Needs m_ParsedThatNeedPostProcessing created by ResolveParsedDependencies; if it is null
	    /// the loop below throws. It retries each deferred name with isPostProcessing true, then
	    /// clears the table, removes invalid dependencies and marks parsed resolution done.
	    /// </summary>
	    public virtual void PostProcessParsedDependencies(LoadBehaviour loadBehaviour)
	    {
            // Names deferred during parsing are linked again, now allowing unresolved objects
		    lock (syncRoot)
		    {
			    // The keys are copied into a new list, so the loop does not depend on the table
			    // staying unchanged while LinkOnName runs.
			    foreach (IDependencyObject dependant in new ArrayList(m_ParsedThatNeedPostProcessing.Keys))
			    {
				    // In this pass a name still matching no loaded object is linked only when the
				    // unresolved store knows it; otherwise it gets no link and no message.
				    foreach (string name in m_ParsedThatNeedPostProcessing[dependant] as IList)
					    LinkOnName(dependant, name, true, true);
			    }

				// After this, a LinkOnName call with deferUnresolved true neither records nor
				// resolves a single-part name that matches nothing.
				m_ParsedThatNeedPostProcessing = null;

                // Drops any dependency that has neither an object nor a name at its source or at
                // its target.
                RemoveInvalidDependencies();

				// Set even when the name-based phase was skipped, since this method does not look
				// at the earlier status.
				m_LoadStatus = DependencyLoadStatus.AllParsedDependenciesResolved;
				CurrentLoadAction = LoadAction.Idle;
				OnParsedResolutionFinished();
			}
	    }

        #endregion

        #region Loading implementation

        /// <summary>
        /// Builds a new wrapper factory and object set from the current model and wraps every
        /// collection, one progress step each. Tables, views, functions, procedures, synonyms and
        /// optional defaults are added first, because foreign keys, indexes and triggers are
        /// wrapped with their parent tables and views.
        /// </summary>
        protected void LoadObjectCollections(ICancellable monitor)
        {
            var progressTracker = new ProgressPercentageTracker(monitor);
            progressTracker.UpperLimit = 40;

            // Go through resulting database and find the valid dependency objects
            var originalDatabase = m_DatabaseWrapper.Database;
            // Dependency stacks are taken from the model only when none exist, so stacks restored
            // from a stream are kept across a reload.
            if (m_DependencyStacks == null)
                m_DependencyStacks = new DependencyStacks(originalDatabase.GetDependencyStacks());
            // A new factory and object set are created on every load, so wrappers from a previous
            // load are no longer reachable from this instance.
            m_WrapperFactory = new DatabaseObjectWrapperFactory(this);
            m_AllObjects = new DatabaseObjects(this);

            // AddToCollection is used here, unlike the other collections, so only these objects
            // are checked for duplicate sysobject ids.
            AddTypesTablesViews(); progressTracker.Increment();
            ResolveSchemas(); progressTracker.Increment();
            // Foreign keys are wrapped after tables so ResolveReferences can find both the key and
            // its tables later.
            ResolveForeignKeys(); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.UserDefinedTypes); progressTracker.Increment();
            // Indexes and triggers are wrapped per table or view, after the tables and views
            // themselves.
            ResolveIndexes(); progressTracker.Increment();
            ResolveTriggers(); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Assemblies); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.AsymmetricKeys); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Certificates); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Contracts); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.DdlTriggers); progressTracker.Increment();
            // Builds a new event notification manager from the model and wraps each notification
            // it holds.
            LoadEventNotifications(); progressTracker.Increment();
            LoadCatalogs(); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.MessageTypes); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.PartitionFunctions); progressTracker.Increment();
            LoadPartitionSchemes(); progressTracker.Increment();
            // Partition schemes and queues are wrapped before roles, routes and users; later
            // resolvers look them up by type and name in m_AllObjects.
            LoadQueues(); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Roles); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Routes); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Rules); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Schemas); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Services); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.ServiceBindings); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.SymmetricKeys); progressTracker.Increment();
            if (Owner.Options.IncludeUsers)
                progressTracker.Increment();
            // Users are wrapped regardless of the IncludeUsers option; ResolveUserDependencies is
            // the step that checks the option.
            LoadUserDefinedTypeObjects(originalDatabase.Users); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.XmlSchemaCollections); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.FullTextStoplists); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.Sequences); progressTracker.Increment();
            LoadUserDefinedTypeObjects(originalDatabase.SearchPropertyLists); progressTracker.Increment();
            // Check constraints and file groups each check their own include option inside the
            // called method.
            LoadCheckConstraints(); progressTracker.Increment();      // Check constraints
            LoadFileGroups(); progressTracker.Increment();
        }

        /// <summary>
        /// Wraps objects that carry a sysobject id and adds them to m_AllObjects; objects without
        /// one are skipped without a message. When the id is already present the first object
        /// wrapped keeps the slot and the second is reported, not added.
        /// </summary>
        private void AddToCollection<T>(IDatabaseObjects<T> typesTablesViews) where T : IDatabaseObject
        {
            foreach (T typeObject in typesTablesViews)
            {
                IDatabaseObject piece = typeObject;

                // Check that the object has a symbolic name
                ISysobjectIdentifiable siltype = piece as ISysobjectIdentifiable;
                if ( null != siltype )
                {
                    int spaceInfoID = siltype.SysobjectID;

                    // For example, if a function with id 42 is already present and a table with id
                    // 42 arrives later, the table is not wrapped and both names appear in the
                    // error message.
                    if ( m_AllObjects.Contains(spaceInfoID) )
                    {
                        IDependencyObject i = m_AllObjects[spaceInfoID]; 
                        Owner.Messages.Report(new Message(MessageCategory.ObjectLoading, MessageSeverity.NonCriticalError,
                            string.Format(s_Resources.GetString(ERR_DUPLICATEOBJECTID)
                                , m_liveDatabaseSource.ServerName
                                , m_liveDatabaseSource.DatabaseName
                                , i.OwnerQualifiedName
                                , ObjectTypeLabels.GetDependencyViewerLabel(i.Object.ObjectType)
                                , piece.FullyQualifiedName
                                , ObjectTypeLabels.GetObjectTypeLabel(piece.ObjectType))));
                    }
                    else
                    {
                        IDependencyObject wrapper = m_WrapperFactory.Wrap(piece);
                        m_AllObjects.AddObject(wrapper);
                    }
                }
            }
        }

        // Add all user defined types, tables and views, creating a parsed symbol hash
        private void AddTypesTablesViews()
        {
            // Defaults are added only when the IncludeDefaults option is on;
            // ResolveDefaultDependencies checks the same option.
            var originalDatabase = m_DatabaseWrapper.Database;
            if (Owner.Options.IncludeDefaults)
                AddToCollection(originalDatabase.Defaults);
            AddToCollection(originalDatabase.Functions);
            AddToCollection(originalDatabase.StoredProcedures);
            AddToCollection(originalDatabase.Synonyms);
            AddToCollection(originalDatabase.Tables);
            AddToCollection(originalDatabase.Views);
        }

        // Add field ownership
        private void AddFields<T>(IEnumerable<T> fandv) where T : ViewTableSuperClass
        {
            foreach (T vt in fandv)
                m_FieldsToParents.MapViewTableFields(vt);
        }

        // Map all fields to the objects that own them
        private void ResolveSchemas()
        {
            // A new map is created on every call, so fields from a replaced model do not remain;
            // user-defined types contribute fields only when they have a type table.
            var originalDatabase = m_DatabaseWrapper.Database;

            m_FieldsToParents = new FieldParentMap();

            AddFields(originalDatabase.Tables);
            AddFields(originalDatabase.Views);

            foreach(UserDefinedType intype in originalDatabase.UserDefinedTypes)
            {
                if ( null != intype.TypeTable )
                {
                    m_FieldsToParents.MapUserDefinedTypeFields(intype, intype.TypeTable);
                }
            }
            // Function return fields are mapped too, so defaults, rules and user types on those
            // fields are attributed to the function.
            foreach(Function infunction in originalDatabase.Functions)
            {
                m_FieldsToParents.MapFunctionReturnFields(infunction);
            }
        }

        // Create all foreign keys for tables
        private void ResolveForeignKeys()
        {
            // Foreign keys are wrapped per owning table and added without the duplicate-id check
            // used for tables and views.
            foreach ( var table in m_DatabaseWrapper.Database.Tables )
            foreach (var key in table.ForeignKeys)
                m_AllObjects.AddObject(m_WrapperFactory.WrapForeignKey(key));
        }

        /// <summary>
        /// Each index is wrapped together with the table or view that holds it, and the wrapper is
        /// added to m_AllObjects.
        /// </summary>
        private void LoadIndexes(ViewTableSuperClass viewTableSuperClass)
        {
            foreach (var index in viewTableSuperClass.Indexes)
            {
                var  dependant = m_WrapperFactory.WrapIndex(viewTableSuperClass, index);
                m_AllObjects.AddObject(dependant);
            }
        }

        /// <summary>
        /// Wraps the indexes of every table and then of every view.
        /// </summary>
        private void ResolveIndexes()
        {
            var originalDatabase = m_DatabaseWrapper.Database;
            foreach (var provider in originalDatabase.Tables)
                LoadIndexes(provider);
            foreach (var provider in originalDatabase.Views)
                LoadIndexes(provider);
        }

        /// <summary>
        /// Adds one dependency from each index to the table or view that holds it.
        /// </summary>
        private void ResolveIndexDependencies(ViewTableSuperClass viewTableSuperClass)
        {
            foreach (var index in viewTableSuperClass.Indexes)
                m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[index], m_WrapperFactory[viewTableSuperClass]);
        }

        /// <summary>
        /// Adds index-to-table and index-to-view links; for tables with a full-text index, its key
        /// index is linked to the table as well.
        /// </summary>
        private void ResolveFullTextIndexDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;
            foreach (var provider in originalDatabase.Tables)
            {
                ResolveIndexDependencies(provider);

                // Only tables are checked for a full-text index; views get only their ordinary
                // index links.
                if (provider.HasFullTextIndex)
                {
                    var keyIndex = provider.KeyIndexForFullTextIndex;
                    if ( null != keyIndex )
                      m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[keyIndex], m_WrapperFactory[provider]);
                }
            }

            foreach (var provider in originalDatabase.Views)
                ResolveIndexDependencies(provider);
        }

        /// <summary>
        /// Wraps each DML trigger of a table or view and at once links it to its parent, so
        /// triggers have a link even before ResolveStandard runs.
        /// </summary>
        private void LoadTriggers(ViewTableSuperClass viewTableSuperClass)
        {
            foreach (var trigger in viewTableSuperClass.Triggers)
            {
                var wrap = m_WrapperFactory.Wrap(trigger);
                m_AllObjects.AddObject(wrap);
                m_DependencyFactory.GetOrCreateByEndpoints(wrap, m_WrapperFactory[viewTableSuperClass]);
            }
        }

        /// <summary>
        /// Tables are processed before views; the order only affects the order in which trigger
        /// wrappers are added.
        /// </summary>
        private void ResolveTriggers()
        {
            var originalDatabase = m_DatabaseWrapper.Database;
            foreach (var provider in originalDatabase.Tables)
                LoadTriggers(provider);
            foreach (var provider in originalDatabase.Views)
                LoadTriggers(provider);
        }

        /// <summary>
        /// Links each DML trigger to its parent, to its CLR assembly and to its EXECUTE AS user. A
        /// missing wrapper for any of these throws, which aborts ResolveStandard; that method
        /// reports the error and rethrows.
        /// </summary>
        private void ResolveTriggerDependencies(ViewTableSuperClass viewTableSuperClass)
        {
            foreach (var wrapped in viewTableSuperClass.Triggers)
            {
                var piece = m_WrapperFactory[wrapped];
                if ( null == piece )
                {
                    throw new NullReferenceException(
                        $"Unable to find wrapper for DML trigger {wrapped.FullyQualifiedName}.");
                }

                var vt = m_WrapperFactory[viewTableSuperClass];
                if ( null == vt )
                {
                    throw new NullReferenceException(String.Format("Unable to find view/table '{0}' for DML trigger '{1}'.",
                        viewTableSuperClass.FullyQualifiedName, wrapped.FullyQualifiedName));
                }

                m_DependencyFactory.GetOrCreateByEndpoints(piece, vt);

                var assembly = wrapped.Assembly;
                if (null != assembly)
                {
                    var wrapper = m_WrapperFactory[assembly];
                    if ( null == wrapper )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for assembly {0} associated with DML trigger {1}.",
                            assembly.FullyQualifiedName, wrapped.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(piece, wrapper);
                }

                var user = wrapped.ExecuteAs;
                if (null != user)
                {
                    var wrapper = m_WrapperFactory[user];
                    if ( null == wrapper )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for user {0} associated with DML trigger {1}.",
                            user.FullyQualifiedName, wrapped.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(piece, wrapper);
                }
            }
        }

        /// <summary>
        /// Runs the per-trigger resolution for every table and then every view in the model.
        /// </summary>
        private void ResolveTriggerDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;
            foreach (Table provider in originalDatabase.Tables)
                ResolveTriggerDependencies(provider);
            foreach (View provider in originalDatabase.Views)
                ResolveTriggerDependencies(provider);
        }

        /// <summary>
        /// Wraps every member of a model collection with no id check; despite the name it is used
        /// for any object type in LoadObjectCollections.
        /// </summary>
        private void LoadUserDefinedTypeObjects<T>(IDatabaseObjects<T> originalTypes) where T : IDatabaseObject
        {
            foreach (T type in originalTypes)
            {
                m_AllObjects.AddObject(m_WrapperFactory.Wrap(type));
            }
        }

        private void LoadCatalogs()
        {
            LoadUserDefinedTypeObjects(m_DatabaseWrapper.Database.FullTextCatalogs);
        }

        private void LoadPartitionSchemes()
        {
            LoadUserDefinedTypeObjects(m_DatabaseWrapper.Database.PartitionSchemes);
        }

        private void LoadQueues()
        {
            LoadUserDefinedTypeObjects(m_DatabaseWrapper.Database.Queues);
        }

        /// <summary>
        /// Partitioned indexes are skipped because their FileGroupOrPartitionScheme holds a
        /// partition scheme name, which ResolveIndexAssignments looks up as a partition scheme.
        /// </summary>
        private static void GetFileGroupsFromIndexes(FileGroupManager fileGroupManager, Indexes indexes)
        {
            foreach (Index index in indexes)
            {
                if (!index.IsPartitioned)
                    fileGroupManager.AddByName(index.FileGroupOrPartitionScheme);
            }
        }

        /// <summary>
        /// Collects file group names into the given manager, from the current model at load time or
        /// from a fresh manager during an update so the two can be compared. It adds nothing when
        /// the IncludeFileGroups option is off.
        /// </summary>
        private void GetFileGroups(Database database, FileGroupManager fileGroupManager)
        {
            if (!Owner.Options.IncludeFileGroups) return;
            foreach (Table provider in database.Tables)
            {
                // A table's own file group is always added; its filestream group only when the
                // table is not partitioned, since ResolvePartitionDependencies treats that name as
                // a partition scheme for partitioned tables.
                fileGroupManager.AddByName(((ViewTableSuperClass)provider).FileGroup);
                if (!provider.IsPartitioned)
                    fileGroupManager.AddByName(provider.FilestreamFileGroup);
                fileGroupManager.AddByName(provider.TextFileGroup);

                // Non-partitioned indexes of the table contribute their file groups; the full-text
                // key index is checked on its own below.
                GetFileGroupsFromIndexes(fileGroupManager, ((ViewTableSuperClass)provider).Indexes);
                if (((ViewTableSuperClass) provider).HasFullTextIndex)
                {
                    Index index = ((ViewTableSuperClass)provider).KeyIndexForFullTextIndex;
                    if (index != null && !index.IsPartitioned)
                        fileGroupManager.AddByName(index.FileGroupOrPartitionScheme);
                }
            }
            // Views contribute only their index file groups.
            foreach (View provider in database.Views)
                GetFileGroupsFromIndexes(fileGroupManager, ((ViewTableSuperClass)provider).Indexes);
            // Every file group named by a partition scheme is added, whether or not any table uses
            // the scheme.
            foreach (PartitionScheme scheme in database.PartitionSchemes)
                foreach (string fileGroup in scheme.FileGroups)
                    fileGroupManager.AddByName(fileGroup);
            // Each queue contributes its file group name.
            foreach (Queue queue in database.Queues)
                fileGroupManager.AddByName(queue.FileGroup);
        }

        /// <summary>
        /// Fills m_FileGroups from the model and wraps each file group, so the manager and the
        /// graph hold the same set.
        /// </summary>
        private void LoadFileGroups()
        {
            if (!Owner.Options.IncludeFileGroups) return;
            GetFileGroups(m_DatabaseWrapper.Database, m_FileGroups);
            // File groups are wrapped through WrapDefault rather than Wrap, the same call used
            // when an update adds a file group.
            foreach (FileGroup2 info in m_FileGroups)
                m_AllObjects.AddObject(m_WrapperFactory.WrapDefault(info));
        }

        /// <summary>
        /// The manager built here is replaced later by ResolveEventNotificationDependencies and by
        /// each update.
        /// </summary>
        private void LoadEventNotifications()
        {
            // Create the event notifications manager we should keep
            m_EventNotifications = new EventNotificationManager(m_DatabaseWrapper.Database, IsCaseSensitive == TriState.True);

            // Add everything
            foreach (EventNotification info in m_EventNotifications)
                m_AllObjects.AddObject(m_WrapperFactory.Wrap(info));
        }

        /// <summary>
        /// Wraps check constraints of tables and of user-defined table types, only when
        /// IncludeCheckConstraints is on.
        /// </summary>
        private void LoadCheckConstraints()
        {
            if ( !Owner.Options.IncludeCheckConstraints ) return;
            foreach (Table provider in m_DatabaseWrapper.Database.Tables)
            {
                foreach (CheckConstraint constraint in provider.CheckConstraints)
                    m_AllObjects.AddObject(m_WrapperFactory.WrapCheckConstraint(constraint));
            }

            // Load user defined table type constraints
            foreach (UserDefinedType udt in m_DatabaseWrapper.Database.UserDefinedTypes)
                if (udt.TypeTable != null)
                {
                    // Constraints of a table type are wrapped like table constraints;
                    // ResolveCheckConstraintDependencies links them to the type itself.
                    foreach (CheckConstraint constraint in udt.TypeTable.CheckConstraints)
                        m_AllObjects.AddObject(m_WrapperFactory.WrapCheckConstraint(constraint));
                }
        }

        /// <summary>
        /// Links each object to the parents recorded for it in the dependencies graph.
        /// </summary>
        private void ResolveShallowParents<T>(IDatabaseObjects<T> set) where T : IDatabaseObject
        {
            // The model's dependency graph provides, for each sysobject id, the ids of its direct
            // parents.
            var graph = m_DatabaseWrapper.Database.DependenciesGraph;

            foreach (T item in set)
            {
                ISysobjectIdentifiable identifiable = item as ISysobjectIdentifiable;
                if ( null == identifiable )
                    continue;

                // Objects without a sysobject id cannot be looked up in the graph and are skipped.
                int id = identifiable.SysobjectID;
                ICollection<int> parents = graph.GetShallowParents(id);
                if ( null == parents )
                    continue;

                foreach (int parentId in parents)
                {
                    // The dependency is created by ids first; each end gets its wrapper only when
                    // an object with that id is loaded, with the parent as source and the object
                    // as target.
                    Dependency dependency = m_DependencyFactory.GetOrCreateByIds(parentId, id) as Dependency;

                    // A parent id with no wrapper leaves the source unset;
                    // RemoveInvalidDependencies later drops such a dependency if it also has no
                    // source name.
                    IDependencyObject wrapper = m_AllObjects[parentId];
                    if ( null != wrapper )
                        dependency.SetSource(wrapper);

                    wrapper = m_AllObjects[id];
                    if ( null != wrapper )
                        dependency.SetTarget(wrapper);
                }
            }
        }

        /// <summary>
        /// Applies the graph's parent links to assemblies, defaults, functions, stored procedures,
        /// synonyms, tables and views only.
        /// </summary>
        private void ResolveStandardDependencies()
        {
            var databaseObjects = m_DatabaseWrapper.Database;

            ResolveShallowParents(databaseObjects.Assemblies);
            ResolveShallowParents(databaseObjects.Defaults);
            ResolveShallowParents(databaseObjects.Functions);
            ResolveShallowParents(databaseObjects.StoredProcedures);
            ResolveShallowParents(databaseObjects.Synonyms);
            ResolveShallowParents(databaseObjects.Tables);
            ResolveShallowParents(databaseObjects.Views);
        }

        /// <summary>
        /// Finds the single table or view that owns every field of a foreign key through
        /// m_FieldsToParents. For example, fields all owned by Orders give Orders; fields owned by
        /// no mapped object, or split between Orders and Items, throw InvalidOperationException.
        /// </summary>
        private ViewTableSuperClass GetTableFromForeignKey(ForeignKey foreignKey)
        {
            // Get the list of tables referenced by this foreign key's fields.
            IList<IField> fields = foreignKey.Fields;
            // Distinct owners found so far; Contains keeps repeated fields of the same table from
            // counting twice.
            IList fi = new ArrayList();
            foreach(IField inf in fields)
            {
                Field field = (Field) inf;
                ViewTableSuperClass table = m_FieldsToParents[field] as ViewTableSuperClass;
                if ( null != table && !fi.Contains(table) )
                    fi.Add(table);
            }

            // Only a count of exactly one passes the checks below.
            int count = fi.Count;

            if (count == 0)
                throw new InvalidOperationException($"No tables were found for foreign key {foreignKey.Name}.");

            if (count > 1)
                throw new InvalidOperationException(
                    $"More than one matching table was found for foreign key {foreignKey.Name}. Total: {count}.");

            return fi[0] as ViewTableSuperClass;
        }
        
        /// <summary>
        /// Resolves the references.
        /// </summary>
        private void ResolveReferences()
        {
            // Get all foreign keys 
            IList fkeys = m_AllObjects[DependencyViewerObjectType.ForeignKey];

            // If there are none, return
            if ( null == fkeys )
                return;

            // For each foreign key in the database
            foreach (IDependencyObject fk in fkeys)
            {
                // Get the foreign key
                ForeignKey key = fk.Object.Wrapped as ForeignKey;

                // Find which tables' fields this foreign key relates to
                ViewTableSuperClass vt = GetTableFromForeignKey(key);

                // Get the objects for the fk, tables (one of the fields) and the table it's pointed at
                IDependencyObject sourceTable = m_WrapperFactory[vt];
                // The source table comes from the key's fields and the target from
                // ReferencedTable; a missing wrapper for either throws and aborts standard
                // resolution.
                if (sourceTable == null)
                    throw new NullReferenceException(String.Format("Unable to find wrapper for source table {0} when connecting foreign key {1}.", vt.FullyQualifiedName, key.Name));
                IDependencyObject targetTable = m_WrapperFactory[key.ReferencedTable];
                if (targetTable == null)
                    throw new NullReferenceException(String.Format("Unable to find wrapper for target table {0} when connecting foreign key {1}.", key.ReferencedTable.FullyQualifiedName, key.Name));

                // Remove direct dependency
                DependencyCollection deps = sourceTable.OutgoingDependencies;
                // Every direct dependency from source to target is removed from both ends and from
                // the factory, including those made by ResolveStandardDependencies, so the link is
                // rebuilt only in the form chosen below.
                while (deps.ContainsTarget(targetTable))
                {
                    IDependency dependency = deps.FindByTarget(targetTable);
                    deps.Remove(dependency);
                    targetTable.IncomingDependencies.Remove(dependency);
                    m_DependencyFactory.Unregister(dependency);
                }

                // With IncludeForeignKeys the path becomes source table, then key, then target
                // table; without it a single direct table-to-table dependency is created again.
                if (Owner.Options.IncludeForeignKeys)
                {
                    // Join the two tables via the foreign key
                    IDependency dependency = m_DependencyFactory.GetOrCreateByEndpoints(sourceTable, fk);
                    // Both ends are known wrappers, so a dependency that is not fully resolved is
                    // treated as an error.
                    if ( !dependency.IsFullyResolved )
                        throw new InvalidOperationException(String.Format("Dependency from source table {0} to foreign key {1} should be fully resolved.", vt.FullyQualifiedName, key.Name));
                        
                    dependency = m_DependencyFactory.GetOrCreateByEndpoints(fk, targetTable);
                    if ( !dependency.IsFullyResolved )
                        throw new InvalidOperationException(String.Format("Dependency from foreign key {0} to target table {1} should be fully resolved.", key.Name, key.ReferencedTable.FullyQualifiedName));                    
                }
                else
                {
                    // Join the tables directly
                    IDependency dependency = m_DependencyFactory.GetOrCreateByEndpoints(sourceTable, targetTable);
                    // The direct link must also come back fully resolved; otherwise resolution
                    // stops with an InvalidOperationException.
                    if ( !dependency.IsFullyResolved )
                        throw new InvalidOperationException(String.Format("Foreign key dependency from {0} to {1} (key name {2}) should be fully resolved.", vt.FullyQualifiedName, key.ReferencedTable.FullyQualifiedName, key.Name));
                }
            }
        }

        /// <summary>
        /// Links each service that uses a contract to that contract, and each contract to the
        /// message types of its usages. Usages without a message type are skipped; any missing
        /// wrapper throws.
        /// </summary>
        private void ResolveMessageTypeDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;

            // We need to resolve any contract and service usage dependencies
            foreach (Contract contract in originalDatabase.Contracts)
            {
                IDependencyObject fromContract = m_WrapperFactory[contract];
                if ( null == fromContract )
                {
                    throw new NullReferenceException(
                        $"Unable to find wrapper for contract {contract.FullyQualifiedName}.");
                }

                foreach (Service service in contract.Services)
                {
                    IDependencyObject toService = m_WrapperFactory[service];
                    if ( null == toService )
                    {
                        throw new NullReferenceException(
                            $"Unable to find wrapper for service {service.FullyQualifiedName}.");
                    }

                    // The service is the dependant here: the dependency runs from service to
                    // contract.
                    m_DependencyFactory.GetOrCreateByEndpoints(toService, fromContract);
                }

                // Now Message usages
                foreach (MessageUsage usage in contract.Usages)
                {
                    MessageType mu = usage.MessageType;
                    if (mu != null)
                    {
                        IDependencyObject toMessageType = m_WrapperFactory[mu];
                        if ( null == toMessageType )
                        {
                            throw new NullReferenceException($"Unable to find wrapper for message type '{mu.FullyQualifiedName}'.");
                        }

                        // The contract is the dependant here: the dependency runs from contract to
                        // message type.
                        m_DependencyFactory.GetOrCreateByEndpoints(fromContract, toMessageType);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the parameters.
        /// </summary>
        /// <param name="serverDbObject"></param>
        /// <param name="parameter"></param>
        /// <remarks>
        /// User-defined types can come from the [sysobjects] table or from [sys.table_types].
        /// </remarks>
        private void ResolveParameters(IDependencyObject serverDbObject, Parameter parameter)
        {
            // Check if there is a return parameter
            if (parameter == null)
                return;

            // Only parameters of type Other or Table are looked up as user-defined types;
            // parameters of any other type add nothing.
            switch(parameter.SqlType) {
            case SqlType.Other:                 // User-defined type came from [sysobjects], resolve user types.
            case SqlType.Table:                       // User-defined type came from [sys.table_types], resolve tables.
	            // The lookup uses the type name only, without schema, so every user-defined type
	            // with that name is linked.
	            IList parameterInterfaces = m_AllObjects[DependencyViewerObjectType.UserDefinedType, parameter.TypeName];
	            if (parameterInterfaces != null)
	                foreach (IDependencyObject resolvedParameter in parameterInterfaces)
	                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, resolvedParameter);
	            break;
            }
        }

        /// <summary>
        /// Links each function to its CLR assembly (only for CLR functions), its EXECUTE AS user
        /// and the user-defined types of its parameters. A missing wrapper throws and aborts
        /// standard resolution.
        /// </summary>
        private void ResolveStandardFunctionDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;

            foreach (Function function in originalDatabase.Functions)
            {
                IDependencyObject serverDbFunction = m_WrapperFactory[function];
                if ( null == serverDbFunction )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for function '{0}'.", function.FullyQualifiedName));
                }

                // The assembly is looked at only when the function is a CLR object; a T-SQL
                // function is not linked to an assembly even if one is set.
                if (function.CLRObject)
                {
                    ClrAssembly ai = function.Assembly;
                    if ( null != ai )
                    {
                        var ci = m_WrapperFactory[ai];
                        if ( null == ci )
                        {
                            throw new NullReferenceException(String.Format("Unable to find wrapper for CLR assembly '{0}'.", ai.FullyQualifiedName));
                        }

                        m_DependencyFactory.GetOrCreateByEndpoints(serverDbFunction, ci);
                    }
                }

                // Add ownership on creator
                User ui = function.ExecuteAs;
                if ( null != ui )
                {
                    var userServerDbObject = m_WrapperFactory[ui];
                    if ( null == userServerDbObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for user '{0}'.", ui.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbFunction, userServerDbObject);                    
                }

                // Resolve the parameters
                if ( null == function.ReturnFields || 0 == function.ReturnFields.Count )
                    ResolveParameters(serverDbFunction, function.ReturnParameter);
                // The return parameter is resolved only when the function has no return fields,
                // since types of return fields are resolved through m_FieldsToParents in
                // ResolveUserTypeParents.
                foreach (Parameter parameter in function.Parameters)
                    ResolveParameters(serverDbFunction, parameter);
            }
        }

        /// <summary>
        /// Same links as for functions, except stored procedures have no return parameter to check.
        /// </summary>
        private void ResolveStandardStoredProcedureDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;

            foreach (StoredProcedure proc in originalDatabase.StoredProcedures)
            {
                IDependencyObject serverDbProc = m_WrapperFactory[proc];
                if ( null == serverDbProc )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for stored procedure '{0}'.", proc.FullyQualifiedName));
                }

                if (proc.CLRObject)
                {
                    ClrAssembly ai = proc.Assembly;
                    if ( null != ai )
                    {
                        var ci = m_WrapperFactory[ai];
                        if ( null == ci )
                        {
                            throw new NullReferenceException(String.Format("Unable to find wrapper for CLR assembly '{0}'.", ai.FullyQualifiedName));
                        }

                        m_DependencyFactory.GetOrCreateByEndpoints(serverDbProc, ci);
                    }
                }

                // Add ownership on creator
                User ui = proc.ExecuteAs;
                if ( null != ui )
                {
                    var userServerDbObject = m_WrapperFactory[ui];
                    if ( null == userServerDbObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for user '{0}'.", ui.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbProc, userServerDbObject);                    
                }

                // Resolve the parameters
                foreach (Parameter parameter in proc.Parameters)
                    ResolveParameters(serverDbProc, parameter);
            }
        }

        /// <summary>
        /// Links tables, functions and procedures that use an XML schema collection to that
        /// collection. Dependent fields contribute the object that owns them, so several fields of
        /// one table yield repeated calls for the same pair.
        /// </summary>
        private void ResolveXmlSchemaCollectionDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;

            // Establish join between xml schema collections and their dependents
            foreach (XmlSchemaCollection collection in originalDatabase.XmlSchemaCollections)
            {
                // A missing collection wrapper throws, aborting standard resolution.
                IDependencyObject xsc = m_WrapperFactory[collection];
                if ( null == xsc )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for XML schema collection {0}.", collection.FullyQualifiedName));
                }

                // get dependent tables or functions ...
                var usingClrTypes = collection.DependentFields.Select(field => (object)field.TableOrView).Concat(collection.DependentFunctions).Concat(collection.DependentStoredProcedures).ToList();
                
                // xsc tables
                foreach (Table table in usingClrTypes.OfType<Table>())
                {
                    // Only Table objects pass OfType<Table>, so a field owned by a view adds no
                    // link here.
                    var tableServerObject = m_WrapperFactory[table];
                    if ( null == tableServerObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for table {0} associated with XML schema collection {1}.", table.FullyQualifiedName, collection.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(tableServerObject, xsc);                    
                }

                // xsc functions
                foreach (Function function in usingClrTypes.OfType<Function>())
                {
                    var functionServerObject = m_WrapperFactory[function];
                    if ( null == functionServerObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for function {0} associated with XML schema collection {1}.", function.FullyQualifiedName, collection.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(functionServerObject, xsc);                    
                }
                
                // xsc stored procedure
                foreach (StoredProcedure scalarFunction in usingClrTypes.OfType<StoredProcedure>())
                {
                    var functionServerObject = m_WrapperFactory[scalarFunction];
                    if ( null == functionServerObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for stored procedure {0} associated with XML schema collection {1}.", scalarFunction.FullyQualifiedName, collection.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(functionServerObject, xsc);                    
                }
            }
        }

        /// <summary>
        /// Links each check constraint to its table, and each table-type constraint to the
        /// user-defined type that owns the table; runs only with IncludeCheckConstraints on, the
        /// same option that decides whether they are wrapped.
        /// </summary>
        private void ResolveCheckConstraintDependencies()
        {
            if ( !Owner.Options.IncludeCheckConstraints ) return;
            var originalDatabase = m_DatabaseWrapper.Database;
            foreach (Table table in originalDatabase.Tables)
            {
                foreach (CheckConstraint constraint in table.CheckConstraints)
                {
                    // These wrapper lookups are not null-checked, unlike most other resolvers.
                    m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[constraint], m_WrapperFactory[table]);
                }
            }

            foreach (UserDefinedType udt in originalDatabase.UserDefinedTypes)
            {
                if (null != udt.TypeTable)
                {
                    foreach (CheckConstraint constraint in udt.TypeTable.CheckConstraints)
                    {
                        // The constraint is linked to the user-defined type, not to its type
                        // table.
                        m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[constraint], m_WrapperFactory[udt]);
                    }
                }

            }
        }

        /// <summary>
        /// Links indexes, partition schemes, queues and tables to the file groups they name,
        /// looking each name up in m_FileGroups; runs only with IncludeFileGroups on.
        /// </summary>
        private void ResolveFileGroupDependencies()
        {
            Database originalDatabase;
            if (!Owner.Options.IncludeFileGroups) return;
            try
            {
                originalDatabase = m_DatabaseWrapper.Database;

                // Establish index file groups
                foreach (IDependencyObject house in m_AllObjects[DependencyViewerObjectType.Index])
                {
                    // Indexes are taken from m_AllObjects rather than the model, so only indexes
                    // that were wrapped are linked.
                    Index inf = house.Object.Wrapped as Index;
                    // A partitioned index names a partition scheme, which ResolveIndexAssignments
                    // handles instead.
                    if (!inf.IsPartitioned)
                    {
                        string sName = inf.FileGroupOrPartitionScheme;
                        if (sName != null)
                            m_DependencyFactory.GetOrCreateByEndpoints(house, m_WrapperFactory[m_FileGroups[sName]]);
                    }
                }

                // Establish partition scheme file groups
                foreach (PartitionScheme scheme in originalDatabase.PartitionSchemes)
                {
                    // Each scheme is linked to every file group it lists.
                    foreach (String file in scheme.FileGroups)
                    {
                        m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[scheme], m_WrapperFactory[m_FileGroups[file]]);
                    }
                }

                // Queue 
                foreach (Queue queue in originalDatabase.Queues)
                {
                    // A queue without a file group name gets no link.
                    string sName = queue.FileGroup;
                    if (sName != null)
                        m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[queue], m_WrapperFactory[m_FileGroups[sName]]);
                }

                // Establish table file groups
                foreach (Table table in originalDatabase.Tables)
                {
                    // Each table may get up to three links: its own file group, its filestream
                    // group when not partitioned, and its text file group.
                    string sName = ((ViewTableSuperClass)table).FileGroup; 
                    if ( null != sName )
                        m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[table], m_WrapperFactory[m_FileGroups[sName]]);

                    // For partitioned tables the filestream name is looked up as a partition
                    // scheme in ResolvePartitionDependencies instead.
                    if (!table.IsPartitioned)
                    {
                        sName = table.FilestreamFileGroup;
                        if ( null != sName )
                            m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[table], m_WrapperFactory[m_FileGroups[sName]]);
                    }
                    sName = table.TextFileGroup;
                    if ( null != sName )
                        m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[table], m_WrapperFactory[m_FileGroups[sName]]);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Links the owner of each field with a default to that default, only when IncludeDefaults
        /// is on, because defaults are wrapped only with that option.
        /// </summary>
        private void ResolveDefaultDependencies()
        {
            if (!Owner.Options.IncludeDefaults) return;
            // Fields come from m_FieldsToParents, so columns of tables, views, table types and
            // function returns are all covered.
            foreach (Field field in m_FieldsToParents.Fields)
            {
                Default defe = field.Default;
                if (null != defe)
                {
                    m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[m_FieldsToParents[field]], m_WrapperFactory[defe]);
                }
            }
        }

        /// <summary>
        /// Links the owner of each field with a rule to that rule; unlike defaults, no option is
        /// checked.
        /// </summary>
        private void ResolveRuleDependencies()
        {
            foreach (Field field in m_FieldsToParents.Fields)
            {
                Rule rule = field.Rule;
                if ( null != rule )
                {
                    var fieldObject = m_FieldsToParents[field];
                    var piece = m_WrapperFactory[rule];
                    m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[fieldObject], piece);
                }
            }
        }

        /// <summary>
        /// Links the owner of each field typed Other or Table to matching user-defined types by
        /// name. A candidate matches when either schema is unknown or the two are equal with
        /// ordinal comparison. For example, a field typed s1.Money matches s1.Money but not
        /// s2.Money, while a field with no schema matches both.
        /// </summary>
        private void ResolveUserTypeParents()
        {
            foreach (Field field in m_FieldsToParents.Fields)
            {
                SqlType ty = field.SqlType;
              
                if (ty == SqlType.Other || ty == SqlType.Table)
                {
                    // The lookup is by type name only; the schema test below narrows the result.
                    IList tocheck = m_AllObjects[DependencyViewerObjectType.UserDefinedType, field.TypeName];
                    if ( null != tocheck )
                    {
                        string typeSchemaName = field.TypeSchemaName;

                        foreach (IDependencyObject fi in tocheck)
                        {
                            string usertypeschemaname = null;
                            if (fi.HasOwner)
                                usertypeschemaname = fi.Owner;

                            // The string equality here is ordinal and case sensitive whatever the
                            // database's setting.
                            if (null == typeSchemaName || null == usertypeschemaname || typeSchemaName == usertypeschemaname)
                            {
                                IDatabaseObject fieldObject = m_FieldsToParents[field];
                                if ( null != fieldObject )
                                    m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[fieldObject], fi);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links each owned object to the schema named as its owner, or to a user with that name
        /// when no schema matches; runs only with IncludeOwnerDependencies on.
        /// </summary>
        private void ResolveUserOwnerDependencies()
        {
            if ( !Owner.Options.IncludeOwnerDependencies ) return;
            foreach ( object resolved in m_WrapperFactory.DalbeBexObjects )
            {
                // Check constraints, indexes and foreign keys are skipped; only other owned
                // objects get an owner link.
                if ( resolved is IDatabaseObject && ((IDatabaseObject)resolved).HasOwner() && !( resolved is CheckConstraint ) && !( resolved is Index ) && !( resolved is ForeignKey ) )
                {
                    string owner = ((IDatabaseObject)resolved).Owner;

                    // Try to find a schema
                    IList matchingSchema = m_AllObjects[DependencyViewerObjectType.Schema, owner];

                    // If we can't then find a user
                    if ( null == matchingSchema || 0 == matchingSchema.Count )
                        matchingSchema = m_AllObjects[DependencyViewerObjectType.User, owner];

                    // A name matching neither a schema nor a user adds no link; several matches
                    // each get one.
                    if ( null != matchingSchema )
                    {
                        foreach ( IDependencyObject wrapper in matchingSchema )
                            this.m_DependencyFactory.GetOrCreateByEndpoints(m_WrapperFactory[resolved], wrapper);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every dependency but keeps the wrapped objects, so the graph falls back to
        /// AllObjectsLoaded. Nothing happens when status is already at or below that level.
        /// ResolveStandard calls it for Incremental loads and RunUpdate calls it first, so
        /// dependencies must be resolved again afterwards.
        /// </summary>
        public override void Stop()
        {
            lock (syncRoot)
            {
                if ( LoadStatus <= DependencyLoadStatus.AllObjectsLoaded )
                    return;

                // Each object is cast to DependencyObjectBase to clear its lists; the factory that
                // held the dependencies is replaced on the next line.
                foreach (DependencyObjectBase piece in m_AllObjects)
                    piece.ClearDependencies();

                this.m_DependencyFactory = new DependencyFactory(this);
                this.m_LoadStatus = DependencyLoadStatus.AllObjectsLoaded;
            }
        }

        /// <summary>
        /// Links each message type to the XML schema collection that validates it; runs after the
        /// contract links so both sets exist before partitions are handled.
        /// </summary>
        private void ResolveMessageTypeDependencies2()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;

            foreach (MessageType messageType in originalDatabase.MessageTypes)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[messageType];
                if ( null == serverDbObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for message type {0}.", messageType.FullyQualifiedName));
                }

                XmlSchemaCollection xsi = messageType.XmlCollection;
                if ( null != xsi )
                {
                    var xmlCollection = m_WrapperFactory[xsi];
                    if ( null == xmlCollection )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for XML collection {0} associated with message type {1}.", xsi.FullyQualifiedName, messageType.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, xmlCollection);
                }
            }
        }

        /// <summary>
        /// Only partitioned indexes are handled: their FileGroupOrPartitionScheme is looked up as a
        /// partition scheme name and the index is linked to each match.
        /// </summary>
        private void ResolveIndexAssignments(Indexes indexes)
        {
            foreach (Index index in indexes)
            {
                if (index.IsPartitioned)
                {
                    IDependencyObject piece = m_WrapperFactory[index];
                    if ( null == piece )
                    {
                        throw new NullReferenceException(String.Format("Cannot find wrapper for index '{0}'.", index.Name));
                    }

                    // No matching scheme gives no link and no message.
                    ICollection partitionSchemes = m_AllObjects[DependencyViewerObjectType.PartitionScheme, index.FileGroupOrPartitionScheme];
                    if (null != partitionSchemes)
                    {
                        foreach (IDependencyObject partitionScheme in partitionSchemes)
                        {
                            m_DependencyFactory.GetOrCreateByEndpoints(piece, partitionScheme);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links partition schemes to their functions, partitioned indexes and full-text key
        /// indexes to their schemes, and partitioned tables to their scheme and to the scheme named
        /// as filestream group. View indexes are handled at the end.
        /// </summary>
        private void ResolvePartitionDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;

            // Resolve partition scheme usage
            foreach ( PartitionScheme scheme in originalDatabase.PartitionSchemes )
            {
                IDependencyObject serverDbObject = m_WrapperFactory[scheme];
                // A scheme without a function adds no link; the scheme wrapper itself is not
                // null-checked here.
                PartitionFunction partitionFunction = scheme.Function;
                if ( null != partitionFunction )
                {
                    var function = m_WrapperFactory[partitionFunction];
                    if ( null == function )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for function {0} associated with partition scheme {1}.",
                            partitionFunction.FullyQualifiedName, scheme.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, function);
                }
            }

            foreach (Table table in originalDatabase.Tables)
            {
                ResolveIndexAssignments(table.Indexes);

                // The full-text key index is treated like other indexes: linked to a partition
                // scheme only when it is partitioned.
                if ( table.HasFullTextIndex )
                {
                    var keyIndex = table.KeyIndexForFullTextIndex;
                    if ( null != keyIndex )
                    {
                        if ( keyIndex.IsPartitioned )
                        {
                            var index = m_WrapperFactory[keyIndex];
                            if ( null == index )
                            {
                                throw new NullReferenceException(String.Format("Cannot find wrapper for full text index '{0}'.", keyIndex.Name));
                            }

                            var partitions = m_AllObjects[DependencyViewerObjectType.PartitionScheme, keyIndex.FileGroupOrPartitionScheme];
                            if ( null != partitions )
                            {
                                foreach ( IDependencyObject partitionScheme in partitions )
                                {
                                    m_DependencyFactory.GetOrCreateByEndpoints(index, partitionScheme);
                                }
                            }
                        }
                    }
                }

                // Establish table partition schemes
                IDependencyObject tserverDbObject = m_WrapperFactory[table];
                // A non-partitioned table adds no link here; its file groups are linked in
                // ResolveFileGroupDependencies.
                if ( table.IsPartitioned )
                {
                    m_DependencyFactory.GetOrCreateByEndpoints(tserverDbObject, m_WrapperFactory[table.PartitionScheme]);
                    // For a partitioned table the filestream name is looked up as a partition
                    // scheme, not as a file group.
                    string cat = table.FilestreamFileGroup;
                    if ( null != cat )
                    {
                        IList schemes = m_AllObjects[DependencyViewerObjectType.PartitionScheme, cat];
                        if ( null != schemes )
                        {
                            foreach ( IDependencyObject partitionScheme in schemes )
                            {
                                m_DependencyFactory.GetOrCreateByEndpoints(tserverDbObject, partitionScheme);
                            }
                        }
                    }
                }
            }

            // Views only contribute their partitioned indexes.
            foreach (View view in originalDatabase.Views)
                ResolveIndexAssignments(view.Indexes);
        }

        /// <summary>
        /// Links each event notification on a queue to the queue, the queue to its EXECUTE AS user,
        /// and each service on the queue to the queue; any missing wrapper throws.
        /// </summary>
        private void ResolveQueueDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;
            foreach (Queue queue in originalDatabase.Queues)
            {
                IDependencyObject serverObject = m_WrapperFactory[queue];
                if ( null == serverObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for queue {0}.", queue.FullyQualifiedName));
                }

                // The notification is the dependant, so the link runs from notification to queue.
                foreach (EventNotification notification in queue.EventNotifications)
                {
                    var notificationObject = m_WrapperFactory[notification];
                    if ( null == notificationObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for event notification {0} associated with queue {1}.",
                            notification.FullyQualifiedName, queue.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(notificationObject, serverObject);
                }

                // The queue depends on its EXECUTE AS user when one is set.
                User us = queue.ExecuteAs;
                if ( null != us )
                {
                    var userObject = m_WrapperFactory[us];
                    if ( null == userObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for user {0} associated with queue {1}.",
                            us.FullyQualifiedName, queue.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverObject, userObject);
                }

                // Services depend on the queue, not the reverse.
                foreach (Service service in queue.Services)
                {
                    var serviceObject = m_WrapperFactory[service];
                    if ( null == serviceObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for service {0} associated with queue {1}.",
                            service.FullyQualifiedName, queue.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serviceObject, serverObject);
                }
            }
        }

        /// <summary>
        /// Links each role to every schema named as its default schema and to each of its members;
        /// the member wrapper is not null-checked.
        /// </summary>
        private void ResolveRoleUserDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;
            foreach (Role role in originalDatabase.Roles)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[role];
                if (null == serverDbObject)
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for role {0}.", role.FullyQualifiedName));
                }

                // Get the default schema for the role
                String defaultSchema = role.DefaultSchema;

                // If there's an entry try and establish dependency
                if ( null != defaultSchema )
                {
                    // The wrapped schema is taken back out of each match and looked up again,
                    // which yields the same wrapper for an ordinary match.
                    foreach ( object owner in m_AllObjects[DependencyViewerObjectType.Schema, defaultSchema] )
                    {
                        Schema ownerObject = ((IDependencyObject)owner).Object.Wrapped as Schema;
                        m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, m_WrapperFactory[ownerObject]);
                    }
                }

                // Create member -> role dependencies
                foreach (IDatabaseObject member in role.Members)
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, m_WrapperFactory[member]);
            }
        }

        /// <summary>
        /// Links each event notification registered on a service to that service; a missing wrapper
        /// throws.
        /// </summary>
        private void ResolveServiceDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;
            foreach (Service service in originalDatabase.Services)
            {
                IDependencyObject serviceObject = m_WrapperFactory[service];
                if ( null == serviceObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for service {0}.", service.FullyQualifiedName));
                }

                // The notification is the dependant, matching the direction used for queues.
                foreach (EventNotification notification in service.EventNotifications)
                {
                    var notificationObject = m_WrapperFactory[notification];
                    if ( null == notificationObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for event notification {0} associated with service {1}.",
                            notification.FullyQualifiedName, service.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(notificationObject, serviceObject);
                }
            }
        }

        /// <summary>
        /// Links an object to every loaded object of one type with the given name; a null name adds
        /// nothing.
        /// </summary>
        private void LinkOnName(IDependencyObject piece, DependencyViewerObjectType objectType, string objectName)
        {
            if ( null != objectName )
            {
                foreach (IDependencyObject obj in m_AllObjects[objectType, objectName])
                {
                    m_DependencyFactory.GetOrCreateByEndpoints(piece, obj);
                }
            }
        }

        /// <summary>
        /// Links each user to its asymmetric key, certificate and default schema by name; runs only
        /// with IncludeUsers on.
        /// </summary>
        private void ResolveUserDependencies()
        {
            if ( !Owner.Options.IncludeUsers ) return;
            Database originalDatabase = m_DatabaseWrapper.Database;
            // Go through each of the users
            foreach (User user in originalDatabase.Users)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[user];
                if ( null == serverDbObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for user {0}.", user.FullyQualifiedName));
                }

                // Each of the three names may be null, in which case that link is skipped.
                LinkOnName(serverDbObject, DependencyViewerObjectType.AsymmetricKey, user.AsymmetricKey);
                LinkOnName(serverDbObject, DependencyViewerObjectType.Certificate, user.Certificate);
                LinkOnName(serverDbObject, DependencyViewerObjectType.Schema, user.DefaultSchema);
            }
        }

        /// <summary>
        /// Links each user-defined type to its CLR assembly, default and rule when set; any missing
        /// wrapper throws.
        /// </summary>
        private void ResolveUserDefinedTypeDependencies()
        {
            foreach (UserDefinedType type in m_DatabaseWrapper.Database.UserDefinedTypes)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[type];
                if ( null == serverDbObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for user-defined type {0}.", type.FullyQualifiedName));
                }

                ClrAssembly ai = type.Assembly;
                if ( null != ai )
                {
                    var assemblyServerObject = m_WrapperFactory[ai];
                    if ( null == assemblyServerObject )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for assembly {0} associated with user-defined type {1}.", ai.FullyQualifiedName, type.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, assemblyServerObject);
                }

                Default de = type.Default;
                if ( null != de )
                {
                    var dependency = m_WrapperFactory[de];
                    if ( null == dependency )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for default {0} associated with user-defined type {1}.", de.FullyQualifiedName, type.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, dependency);
                }

                Rule rule = type.Rule;
                if ( null != rule )
                {
                    var dependency = m_WrapperFactory[rule];
                    if ( null == dependency )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for rule {0} associated with user-defined type {1}.", rule.FullyQualifiedName, type.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, dependency);
                }
            }
        }

        /// <summary>
        /// Links each DDL trigger to its CLR assembly and EXECUTE AS user, following the same
        /// pattern as DML triggers but without a parent table.
        /// </summary>
        private void ResolveDdlTriggerDependencies()
        {
            foreach (DdlTrigger trigger in m_DatabaseWrapper.Database.DdlTriggers)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[trigger];
                if ( null == serverDbObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for DDL trigger {0}.", trigger.FullyQualifiedName));
                }

                var assembly = trigger.Assembly;
                if ( null != assembly )
                {
                    var wrapper = m_WrapperFactory[assembly];
                    if ( null == wrapper )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for assembly {0} associated with DDL trigger {1}.", assembly.FullyQualifiedName, trigger.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, wrapper);
                }

                User user = trigger.ExecuteAs;
                if ( null != user )
                {
                    var wrapper = m_WrapperFactory[user];
                    if ( null == wrapper )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for user {0} associated with DDL trigger {1}.", user.FullyQualifiedName, trigger.FullyQualifiedName));
                    }
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, wrapper);
                }
            }
        }

        /// <summary>
        /// Links each full-text catalog to every table or view it covers; a missing wrapper throws.
        /// </summary>
        private void ResolveCatalogDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;

            foreach (FullTextCatalog catalog in originalDatabase.FullTextCatalogs)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[catalog];
                if ( null == serverDbObject )
                {
                    throw new NullReferenceException(String.Format("Unable to find wrapper for catalog {0}.", catalog.FullyQualifiedName));
                }

                // The catalog is the dependant here, so the link runs from catalog to table or
                // view.
                foreach (ViewTableSuperClass superClass in catalog.ViewsAndTables)
                {
                    var wrapper = m_WrapperFactory[superClass];
                    if ( null == wrapper )
                    {
                        throw new NullReferenceException(String.Format("Unable to find wrapper for table {0} referenced by catalog {1}.", superClass.FullyQualifiedName, catalog.FullyQualifiedName));
                    }                    
                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, wrapper);
                }
            }
        }

        /// <summary>
        /// Links tables and views to their full-text stoplists.
        /// </summary>
        private void ResolveStandardViewTableDependencies()
        {
            var originalDatabase = m_DatabaseWrapper.Database;

            foreach (Table table in originalDatabase.Tables)
                ResolveTableFullTextStoplist(table);

            foreach (View table in originalDatabase.Views)
                ResolveTableFullTextStoplist(table);
        }

        /// <summary>
        /// The wrappers are not null-checked; a stoplist that was never wrapped reaches the factory
        /// as null.
        /// </summary>
        private void ResolveTableFullTextStoplist(ViewTableSuperClass viewTableSuperClass)
        {
            FullTextStoplist stoplist = viewTableSuperClass.FullTextStoplist;
            if ( null != stoplist )
            {
                IDependencyObject dependant = m_WrapperFactory[viewTableSuperClass];
                IDependencyObject dependsUpon = m_WrapperFactory[stoplist];

                m_DependencyFactory.GetOrCreateByEndpoints(dependant, dependsUpon);
            }
        }

        #endregion

        private void m_DatabaseWrapper_Status(object sender, StatusEventArgs e)
        {
            // Reports from a wrapper that has since been replaced are dropped. While a new
            // wrapper is connecting there is no current wrapper, and its reports are passed on.
            if (m_DatabaseWrapper != null && sender != m_DatabaseWrapper)
                return;
            OnStatus(e.Message, e.Percentage);
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift the entries still to be checked. For example,
        /// with four entries, removing index 2 leaves indexes 0 and 1 in place for the next steps.
        /// </summary>
        private void RemoveInvalidDependencies(DependencyCollection dependencies)
        {
            for (int i = dependencies.Count - 1; 0 <= i; i--)
            {
                IDependency dependency = dependencies[i];
                // A dependency stays when each end has either an object or a name; it goes only
                // when one end has neither.
                if ((null == dependency.Source && null == dependency.SourceName) ||
                    (null == dependency.Target && null == dependency.TargetName))
                    dependencies.RemoveAt(i);
            }
        }

	    /// <summary>
	    /// Checks both lists of every object; a dependency held in two lists is tested in each.
	    /// </summary>
	    private void RemoveInvalidDependencies()
        {
            foreach (IDependencyObject serverDbObject in this.DatabaseObjects)
            {
                RemoveInvalidDependencies(serverDbObject.IncomingDependencies);
                RemoveInvalidDependencies(serverDbObject.OutgoingDependencies);
            }
        }

        #region Server name resolution.

        /// <summary>
        /// Links each service binding to the services named by its remote service name and, when a
        /// user name is set, to objects named by qualifying each service's name with that user.
        /// Unmatched single-part names go straight to unresolved placeholders because
        /// deferUnresolved is false.
        /// </summary>
        private void ResolveServiceBindingDependencies()
        {
            // Only True is treated as case sensitive when building and qualifying names.
            bool caseSensitiveNames = IsCaseSensitive == TriState.True;
            var originalDatabase = m_DatabaseWrapper.Database;
            foreach (ServiceBinding binding in originalDatabase.ServiceBindings)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[binding];
                if ( null != serverDbObject )
                {
                    // Get the service name, should be just a service object
                    string serviceName = binding.RemoteService;
                    if ( null != serviceName )
                    {
                        // Resolve the service
                        ICollection serviceServerDbObjects = LinkOnName(serverDbObject, serviceName, false);

                        // Determine binding to relate to
                        string user = binding.UserName;
                        // Parsed once per binding and reused for each matching service.
                        ObjectName userInfo = null == user ? null : new ObjectName(user, caseSensitiveNames);

                        foreach (IDependencyObject serviceServerDbObject in serviceServerDbObjects)
                        {
                            // Link service
                            m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, serviceServerDbObject);

                            // Does it have a certificate binding
                            if (null != user)
                            {
                                // Falls back to the server-qualified name when the service has no
                                // qualified name.
                                ObjectName serverServerDbObjectName = serviceServerDbObject.QualifiedName ?? new ObjectName(serviceServerDbObject.ServerQualifiedName, caseSensitiveNames);

                                // Combines the service's name with the user name under the
                                // database's case sensitivity; the result is looked up by name
                                // below.
                                ObjectName newName = ObjectName.QualifyWithCaseSensitivity(serverServerDbObjectName, userInfo, caseSensitiveNames);

                                // LinkOnName already links the binding to each match; the call
                                // inside the loop links the same pair again.
                                foreach (IDependencyObject secondPiece in LinkOnName(serverDbObject, newName.ToString(), false))
                                    m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, secondPiece);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links an object to everything a name resolves to, without deferring; a null name is
        /// ignored.
        /// </summary>
        private void LinkOnName(IDependencyObject serverDbObject, string name)
        {
            if ( null == name )
                return;

            // Resolve the service
            ICollection serviceServerDbObjects = LinkOnName(serverDbObject, name, false);

            // LinkOnName has already linked each match; this repeats the call for the same pair.
            foreach (IDependencyObject serviceServerDbObject in serviceServerDbObjects)
            {
                // Link service
                m_DependencyFactory.GetOrCreateByEndpoints(serverDbObject, serviceServerDbObject);
            }
        }

        /// <summary>
        /// Replaces the manager built at load with a new one, then links each wrapped notification
        /// to its target service by name.
        /// </summary>
        private void ResolveEventNotificationDependencies()
        {
            // Create the event notifications manager we should keep
            m_EventNotifications = new EventNotificationManager(m_DatabaseWrapper.Database, IsCaseSensitive == TriState.True);

            // Notifications with no wrapper are skipped rather than treated as errors.
            foreach (EventNotification notification in m_EventNotifications)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[notification];
                if ( null != serverDbObject )
                    LinkOnName(serverDbObject, notification.ServiceName);
            }
        }

        /// <summary>
        /// Links each route to its remote service by name; routes without a wrapper are skipped.
        /// </summary>
        private void ResolveRouteDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;
            foreach (Route route in originalDatabase.Routes)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[route];
                if (null != serverDbObject)
                    LinkOnName(serverDbObject, route.RemoteServiceName);
            }
        }

        /// <summary>
        /// Links each synonym to the object it names, which may have one to four parts and so may
        /// resolve on another database or server.
        /// </summary>
        private void ResolveSynonymDependencies()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;
            foreach (Synonym synonym in originalDatabase.Synonyms)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[synonym];
                if (null != serverDbObject)
                    LinkOnName(serverDbObject, synonym.ReferencedName);
            }
        }

        /// <summary>
        /// Links each queue to its activation procedure by name.
        /// </summary>
        private void ResolveQueueAssignmentInstructions()
        {
            Database originalDatabase = m_DatabaseWrapper.Database;
            foreach (Queue queue in originalDatabase.Queues)
            {
                IDependencyObject serverDbObject = m_WrapperFactory[queue];
                if (null != serverDbObject)
                    LinkOnName(serverDbObject, queue.ActivationProcedure);
            }
        }

        /// <summary>
        /// True only when both objects are tables and the first already has an outgoing link to a
        /// foreign key that itself links to the second. For example, with Orders to
        /// FK_Orders_Customers to Customers in place, a name link from Orders to Customers is
        /// refused.
        /// </summary>
        private bool IsTableWithForeignKey(IDependencyObject i1, IDependencyObject i2)
		{
			// If table and constraints have links already assume that this is foreign key link
			if (i1.ObjectType == DependencyViewerObjectType.Table)
			{
				// Only the first level of outgoing links and the foreign key's own outgoing links
				// are checked.
				if (i2.ObjectType == DependencyViewerObjectType.Table)
				{
					IEnumerator ee = i1.OutgoingDependencies.GetEnumerator();
					while (ee.MoveNext())
					{
						IDependencyObject pobject = ((IDependency)ee.Current).Target;
						if (pobject != null && pobject.ObjectType == DependencyViewerObjectType.ForeignKey)
						{
							IEnumerator kk = pobject.OutgoingDependencies.GetEnumerator();
							while (kk.MoveNext())
							{
								if (i2 == ((IDependency)kk.Current).Target)
									return true;
							}
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// True only for a self-link of the given type: both arguments must be the same instance
		/// and of that type.
		/// </summary>
		private bool IsSpecificObject(DependencyViewerObjectType name, IDependencyObject i1, IDependencyObject i2)
		{
			if (i1 == i2 && i1.ObjectType == name && i2.ObjectType == name)
				return true;

			return false;
		}

		/// <summary>
		/// Detects an object of type Schema naming itself.
		/// </summary>
		private bool IsSchema(IDependencyObject i1, IDependencyObject i2)
		{
			return IsSpecificObject(DependencyViewerObjectType.Schema, i1, i2);
		}

		/// <summary>
		/// Detects an object of type Trigger naming itself.
		/// </summary>
		private bool IsTrigger(IDependencyObject i1, IDependencyObject i2)
		{
			return IsSpecificObject(DependencyViewerObjectType.Trigger, i1, i2);
		}
		

        /// <summary>
        /// Refuses table-to-table links already covered by a foreign key, and schema or trigger
        /// self-links; every other pair, including other self-links, is allowed.
        /// </summary>
        private bool IsValidServerDbObjectLink(IDependencyObject from, IDependencyObject to)
		{
			if (IsTableWithForeignKey(from, to))
				return false;

			if (IsSchema(from, to))
				return false;

			if (IsTrigger(from, to))
				return false;

			return true;
		}

        /// <summary>
        /// Same as the four-argument form with isPostProcessing false.
        /// </summary>
        private ICollection LinkOnName(IDependencyObject piece, String name, bool deferUnresolved)
        {
            return LinkOnName(piece, name, deferUnresolved, false);
        }

        /// <summary>
        /// Links an object to the objects matching a one- to four-part name.
        /// </summary>
        /// <param name="piece">The piece.</param>
        /// <param name="name">The name.</param>
        /// <param name="deferUnresolved">Whether unmatched single-part names are kept for post-processing.</param>
        /// <param name="isPostProcessing">Whether this is the post-processing pass.</param>
        /// <returns></returns>
        private ICollection LinkOnName(IDependencyObject piece, String name, bool deferUnresolved, bool isPostProcessing)
        {
            // Holds the matches for single-part names; the two-part to four-part branches link
            // directly and leave it null, so they return an empty list.
            ICollection ci = null;
            IDependencyObject newUnresolved;
            // The number of parts picks the branch below; a name that parses to a null Name counts
            // as zero parts and reaches the default branch.
            ObjectName ni = new ObjectName(name, IsCaseSensitive == TriState.True);

            switch (null == ni.Name ? 0 : ni.NumberOfParts)
            {
                case 1:
                    // A bare name is looked up across all object types, so for example "Orders"
                    // matches a table and a procedure with that name alike.
                    ci = m_AllObjects[ni.Name];

                    // Each match is linked unless IsValidServerDbObjectLink refuses the pair.
                    if ( ci.Count > 0 )
                    {
                        foreach ( IDependencyObject target in ci )
                        {
                            if (IsValidServerDbObjectLink(piece, target))
                                m_DependencyFactory.GetOrCreateByEndpoints(piece, target);
                        }
                    }
                    else if ( deferUnresolved )
                    {
                        // With no deferred table, a single-part name matching nothing is neither
                        // recorded nor linked.
                        if (null != m_ParsedThatNeedPostProcessing)
                        {
                            // In post-processing the name is linked only when the unresolved store
                            // knows it; otherwise nothing happens.
                            if (isPostProcessing)
                            {
                                if (m_UnresolvedStore.ContainsName(ni))
                                    ci = ResolvedIdentifierToUnresolvedObject(piece, ni.Name, ni, ci);
                            }
                            else
                            {
                                // First pass: the name is appended to this object's list, which is
                                // created on first use.
                                IList lobj = m_ParsedThatNeedPostProcessing[piece] as IList;
                                if ( null == lobj )
                                {
                                    lobj = new ArrayList();
                                    m_ParsedThatNeedPostProcessing[piece] = lobj;
                                }
                                lobj.Add(ni.Name);
                            }
                        }
                    }
                    else
                        ci = ResolvedIdentifierToUnresolvedObject(piece, ni.Name, ni, ci);
                    break;
                // A two-part name is looked up by owner and name among loaded objects.
                case 2:
                    IList twoPartMatches = m_AllObjects[ni.Owner, ni.Name];
                    if ( null == twoPartMatches || 0 == twoPartMatches.Count )
                    {
                        twoPartMatches = new ArrayList(1);
                        // With no loaded match, a placeholder from the unresolved store, if any,
                        // becomes the only target; a warning is logged either way.
                        newUnresolved = m_UnresolvedStore.FindByName(ni);
                        if ( null != newUnresolved )
                            twoPartMatches.Add(newUnresolved);

                        // Used only to fill the warning text when the object has no qualified
                        // name.
                        var pieceName = piece.QualifiedName != null ? piece.QualifiedName.ToString() : "<null>";
                        Owner.Messages.Log(MessageCategory.ParsedDependencyResolution, MessageSeverity.Warning,
                            String.Format(s_Resources.GetString(WARN_CANNOTRESOLVETWOPART), ni, 
                                Name,
                                ObjectTypeLabels.GetDependencyViewerLabel(piece.ObjectType).ToLower(),
                                pieceName));
                    }

                    if (null != twoPartMatches)
                    {
                        foreach (IDependencyObject obj in twoPartMatches)
                        {
                            if (IsValidServerDbObjectLink(piece, obj))
                                m_DependencyFactory.GetOrCreateByEndpoints(piece, obj);
                        }
                    }
                    break;
                // A three-part name names another database; the search is passed to the server
                // that owns this database.
                case 3:
                    foreach (IDependencyObject pobj in (this.Server as Server).FindObjects(piece, ni))
                    {
                        if (IsValidServerDbObjectLink(piece, pobj))
                            m_DependencyFactory.GetOrCreateByEndpoints(piece, pobj);
                    }
                    break;
                // A four-part name names another server; the search is passed to the engine's
                // network of servers.
                case 4:
                    foreach (IDependencyObject iobj in (Owner.Network as ServerSet).FindObjectsByName(piece, ni))
                    {
                        if (IsValidServerDbObjectLink(piece, iobj))
                            m_DependencyFactory.GetOrCreateByEndpoints(piece, iobj);
                    }
                    break;
                // Names with zero parts or more than four are only logged as warnings.
                default:
                    Owner.Messages.Log(MessageCategory.ParsedDependencyResolution, MessageSeverity.Warning,
                        String.Format(s_Resources.GetString(WARN_STRANGEIDENTIFIER),
                            ObjectTypeLabels.GetDependencyViewerLabel(piece.ObjectType).ToLower(),
                            piece.QualifiedName, m_liveDatabaseSource.ServerName, Name, ni));
                    break;
            }

            // Callers iterate the result, so an empty list is returned instead of null.
            if ( null == ci )
                ci = new ArrayList();

            return ci;
        }

        /// <summary>
        /// Links an object to the store's placeholder for a name and returns a one-item list
        /// holding it; when the store has none, the incoming list is returned unchanged. A warning
        /// message is reported in both cases.
        /// </summary>
        private ICollection ResolvedIdentifierToUnresolvedObject(IDependencyObject piece, string name, ObjectName ni, ICollection ci)
        {
            IDependencyObject newUnresolved = m_UnresolvedStore.FindByName(ni);
            if ( null != newUnresolved )
            {
                ci = new ArrayList();
                ((ArrayList) ci).Add(newUnresolved);
                m_DependencyFactory.GetOrCreateByEndpoints(piece, newUnresolved);
            }

            // Used only in the message text when the object has no qualified name.
            var pieceName = piece.QualifiedName != null ? piece.QualifiedName.ToString() : "<null>";
            Owner.Messages.Report(new Message(MessageCategory.ParsedDependencyResolution, MessageSeverity.Warning, 
                string.Format(s_Resources.GetString(WARN_CANNOTRESOLVEQUOTEDSINGLEPART), name, m_liveDatabaseSource.ServerName, Name,
                    ObjectTypeLabels.GetDependencyViewerLabel(piece.ObjectType).ToLower(), pieceName)));
            return ci;
        }

        #endregion

        #region Implementation of IResource

        /// <summary>
        /// Runs RunUpdate and routes failures to UpdateFailed. Only ReallyBadException is rethrown;
        /// every other exception is handled by raising the event alone.
        /// </summary>
        public void Update(IDatabaseVisitor loginsHandler)
        {
            try
            {
                // When no logins handler is given, a login failure while loading the snapshot
                // surfaces as an exception and ends up in the UpdateFailed event.
                RunUpdate(loginsHandler);
            }
            catch (ReallyBadException really)
            {
                OnUpdateFailed(really);
                throw;
            }
            catch (Exception e)
            {
                OnUpdateFailed(e);
            }
        }

        /// <summary>
        /// Maps a phase's percentage onto half of the overall range. For example, 40 reported
        /// during comparison with a base of 50 becomes 70, and 100 while loading the snapshot
        /// becomes 50.
        /// </summary>
        private void OnUpdateStatus(object sender, StatusEventArgs e)
        {
            OnStatus(e.Message, m_BaseUpdatePercent + e.Percentage / 2);
        }

        /// <summary>
        /// Builds a fresh model for comparison from a copy of the connection source. It retries
        /// registration after the logins handler visits the copy, throws when no handler is given,
        /// rethrows other SQL errors, and disposes the partial model if anything fails.
        /// </summary>
        [DoNotCaptureVariables]
        protected virtual Database LoadComparisonDatabase(IDatabaseVisitor loginsHandler)
        {
            Database facettedCollection = null;

            try
            {
                // A new model, kept apart from the one the wrapper holds, so the two can be
                // compared.
                facettedCollection = new Database();
                // Status from this phase is offset by 0, covering the first half of the update.
                this.m_BaseUpdatePercent = 0;
                facettedCollection.Status = new StatusEventHandler(OnUpdateStatus);
                // Cloned so a logins handler changes the copy passed to it, not the source used by
                // this instance.
                LiveDatabaseSource newDatabaseSource = (LiveDatabaseSource) m_liveDatabaseSource.Clone();

                // Switch to using stored logins if none supplied
                bool done = false;
                // Repeats until registration succeeds; only SQL errors numbered 18450 to 18489
                // inclusive lead to another attempt.
                while (!done)
                {
                    try
                    {
                        LiveConnectionInstructions instructions = LiveConnectionInstructions.FromConnectionString(newDatabaseSource.ToConnectionString());
                        Options options = DalbeBexDatabaseWrapper.BuildOptions(IsCaseSensitive);
                        // Registers the model with the dependency viewer using options built for
                        // the current case sensitivity.
                        facettedCollection.RegisterForDependencyViewer(newDatabaseSource.ToConnectionProperties(), options);
                        done = true;
                    }
                    catch(System.Data.SqlClient.SqlException e)
                    {
                        // If login error then use the logins handler...
                        if(e.Number >= 18450 && e.Number <= 18489)
                        {
                            // With no handler the update cannot get credentials, so it stops with
                            // an exception naming the server and database.
                            if (loginsHandler==null) 
                                throw new AuthenticationTokensUnavailableException(newDatabaseSource.ServerName, newDatabaseSource.DatabaseName); 
                            else
                                loginsHandler.Visit(newDatabaseSource);
                        }
                        else
                            throw;
                    }
                }

                // Detaches the status handler so later status from this model is no longer
                // forwarded to OnUpdateStatus.
                facettedCollection.Status = null;
                return facettedCollection;
            }
            catch(Exception)
            {   
                // The null-conditional call covers the case where the Database constructor itself
                // failed.
                facettedCollection?.Dispose();
                
                throw;
            }
        }

        /// <summary>
        /// Takes one wrapped object out of the graph: recorded in m_RemovedObjects, unregistered
        /// from the factory and removed from m_AllObjects. An object with no wrapper is logged and
        /// skipped.
        /// </summary>
        private void RemoveMissingObjects(Object objectThatWasRemoved)
        {
            IDependencyObject serverDbRemoved = m_WrapperFactory[objectThatWasRemoved];

            // The message shows server, database and the object that could not be found.
            if ( null == serverDbRemoved )
            {
                Owner.Messages.Log(MessageCategory.DiagramRefresh, MessageSeverity.NonCriticalError,
                    String.Format(s_Resources.GetString(ERR_CANNOTFINDREMOVED), ServerName, Name, objectThatWasRemoved));
                return;
            }
            
            // Recorded before removal so the ObjectsRemoved event later receives the wrapper.
            m_RemovedObjects.Add(serverDbRemoved);
            m_WrapperFactory.Unregister(serverDbRemoved);
            m_AllObjects.RemoveObject(serverDbRemoved);
        }

        /// <summary>
        /// Removes an object found only in the old snapshot, together with its indexes and triggers
        /// when it is a table or view, its check constraints and foreign keys when it is a table,
        /// and its table-type constraints when it is a user-defined type.
        /// </summary>
        private void RemoveMissingObjects(Difference objectThatWasRemoved)
        {
            // ObjectIn1 is the object from the current model; ObjectIn2 is null for this kind of
            // difference.
            IDatabaseObject idoRemoved = objectThatWasRemoved.ObjectIn1;
            RemoveMissingObjects(idoRemoved);

            // Might need to drop constraints & indexes
            ViewTableSuperClass vt = idoRemoved as ViewTableSuperClass;
            UserDefinedType udt = idoRemoved as UserDefinedType;

            // Tables and views are handled in this branch; a user-defined type falls to the else
            // branch.
            if ( null != vt )
            {
                foreach (Index index in vt.Indexes)
                    RemoveMissingObjects(index);

                foreach (Trigger trigger in vt.Triggers)
                    RemoveMissingObjects(trigger);

                Table tbl = vt as Table;

                if ( null != tbl )
                {
                    foreach (CheckConstraint constraint in tbl.CheckConstraints)
                        RemoveMissingObjects(constraint);

                    foreach (ForeignKey fk in tbl.ForeignKeys)
                    {
                        RemoveMissingObjects(fk);
                    }
                }
            }
            else if ( null != udt )
            {
                // A type table is only scanned for check constraints; it has no indexes, triggers
                // or foreign keys handled here.
                Table tbl = udt.TypeTable;

                if ( null != tbl )
                {
                    foreach (CheckConstraint constraint in tbl.CheckConstraints)
                        RemoveMissingObjects(constraint);
                }
            }
        }

        /// <summary>
        /// Records a new wrapper for the ObjectsAdded event and adds it to m_AllObjects.
        /// </summary>
        private void AddedMissingObjects(IDependencyObject serverDbAdd)
        {
            m_AddedObjects.Add(serverDbAdd);
            m_AllObjects.AddObject(serverDbAdd);
        }

        /// <summary>
        /// Wraps a model object with the generic factory method before adding it.
        /// </summary>
        private void AddMissingObjects(IDatabaseObject idoAdded)
        {
            AddedMissingObjects(m_WrapperFactory.Wrap(idoAdded));
        }

        /// <summary>
        /// Adds an index wrapper only if none exists yet, so an index already wrapped earlier in
        /// the update is not added twice.
        /// </summary>
        private void AddMissingObjects(ViewTableSuperClass vt, Index index)
        {
            if (!m_WrapperFactory.IsWrapped(index))
                AddedMissingObjects(m_WrapperFactory.WrapIndex(vt, index));
        }

        /// <summary>
        /// Adds an object found only in the new snapshot, together with its indexes, triggers,
        /// check constraints and foreign keys, or its table-type constraints. Types with no
        /// dependency viewer equivalent are logged and ignored.
        /// </summary>
        private void AddMissingObjects(Difference maybeAdded)
        {
            IDatabaseObject objectThatWasAdded = maybeAdded.ObjectIn2;

            // ObjectIn2 is the object from the new snapshot; its model type decides whether it can
            // be shown.
            ObjectType ot = ((ITSqlObject)objectThatWasAdded).ObjectType;
            if ( DependencyViewerObjectType.None == ObjectTypeLabels.ToDependencyViewerObjectType(ot) )
            {
                Owner.Messages.Log(MessageCategory.DiagramRefresh, MessageSeverity.NonCriticalError,
                                          "Ignoring new object of type " + ot.GetType());
                return;
            }
            
            // The parent is added before its sub-objects, so each index can be wrapped with a
            // parent that is already in the graph.
            AddMissingObjects(objectThatWasAdded);

            ViewTableSuperClass viewTableSuperClass = objectThatWasAdded as ViewTableSuperClass;
            UserDefinedType udt = objectThatWasAdded as UserDefinedType;

            if (null != viewTableSuperClass)
            {
                foreach (Index index in viewTableSuperClass.Indexes)
                    AddMissingObjects(viewTableSuperClass, index);

                foreach (Trigger trigger in viewTableSuperClass.Triggers)
                    AddMissingObjects(trigger);

                // Only tables carry check constraints and foreign keys; views stop after indexes
                // and triggers.
                Table tbl = viewTableSuperClass as Table;

                if ( null != tbl )
                {
                    // Check constraints are added regardless of the IncludeCheckConstraints
                    // option.
                    foreach (CheckConstraint constraint in tbl.CheckConstraints)
                        AddedMissingObjects(m_WrapperFactory.WrapCheckConstraint(constraint));

                    // Resolve foreign keys
                    foreach (ForeignKey fk in tbl.ForeignKeys)
                        AddedMissingObjects(m_WrapperFactory.WrapForeignKey(fk));
                }
            }
            else if ( null != udt )
            {
                // Resolve user defined type constraints
                Table tbl = udt.TypeTable;

                // Constraints of the type table are added the same way as table constraints.
                if ( null != tbl )
                {
                    foreach (CheckConstraint constraint in tbl.CheckConstraints)
                        AddedMissingObjects(m_WrapperFactory.WrapCheckConstraint(constraint));
                }
            }
        }

        /// <summary>
        /// Points an existing wrapper at the object from the new snapshot, keeping the wrapper and
        /// its dependencies. If the sysobject id changes across the swap, m_AllObjects is re-keyed;
        /// for example, an id changing from 100 to 215 moves the entry. Objects with no wrapper are
        /// left alone.
        /// </summary>
        private void CreateNew(object newObject, object replacementObject)
        {
            IDependencyObject serverDbOld = m_WrapperFactory[newObject];
            if ( null != serverDbOld )
            {
                // We need to keep track of the old ID
                bool hadIdentifier = serverDbOld.HasSysObjectID;
                // Zero stands for no id and is never used unless hadIdentifier is true.
                int oldId = 0;

                if (hadIdentifier)
                    oldId = serverDbOld.SysObjectID;
				
                // Manipulate the wrappers
                m_WrapperFactory.ReplaceDalbeBexObject(newObject, replacementObject);

                // If the object has / had an ID 
                if (hadIdentifier)
                {
                    // Read from the same wrapper after the swap, so it reflects the replacement
                    // object's id.
                    int newObjectsNewId = serverDbOld.SysObjectID;

                    // Re-keying only when the id changed avoids removing and re-adding an entry
                    // under the same key.
                    if (oldId != newObjectsNewId)
                        m_AllObjects.ChangeSysObjectId(oldId, newObjectsNewId);
                }
            }
        }

        // Compares the sub-objects of a view or table by name; new ones are added once all differences are applied
        private void HandleSubObjectModifications(IEnumerable oldSubObjects, ViewTableSuperClass vt, IEnumerable newSubObjects)
        {
            // Both sides are keyed by FullyQualifiedName; Hashtable.Add throws ArgumentException
            // if two sub-objects on one side share a name.
            IDictionary ffOld = new Hashtable();
            IDictionary ffNew = new Hashtable();

            foreach (IDatabaseObject wrapped in oldSubObjects)
                ffOld.Add(wrapped.FullyQualifiedName, wrapped);

            foreach (IDatabaseObject wrapped in newSubObjects)
                ffNew.Add(wrapped.FullyQualifiedName, wrapped);

            // Names on both sides are swapped to the new object, and recorded as modified when
            // Equals reports a difference; names only on the old side are removed.
            foreach (string name in ffOld.Keys)
            {
                if (ffNew.Contains(name))
                {
                    IDatabaseObject oldObject = ffOld[name] as IDatabaseObject;
                    IDatabaseObject newObject = ffNew[name] as IDatabaseObject;

                    // It did exist, if it's changed then add to changed list
                    if (!oldObject.Equals(newObject))
                        m_ModifiedObjects.Add(m_WrapperFactory[oldObject]);

                    // The swap happens after the modified check, so m_WrapperFactory[oldObject]
                    // still finds the wrapper when it is recorded.
                    CreateNew(oldObject, newObject);
                }
                else
                {
                    RemoveMissingObjects(ffOld[name]);
                }
            }

            // New-only sub-objects are queued with the new parent rather than wrapped here;
            // ApplyModificationsToObjects wraps them after all differences.
            foreach (string name in ffNew.Keys)
            {
                if (!ffOld.Contains(name))
                    m_AddedViewTableSubObjects.Add(new AddedSubObject(vt, ffNew[name] as IDatabaseObject));
            }
        }

        private static string GetConstraintName(CheckConstraint constraint)
        {
            return constraint.Name;
        }

        private static string GetForeignKeyName(ForeignKey foreignKey)
        {
            return foreignKey.Name;
        }

        private static string GetFullyQualifiedName<T>(T obj) where T : IDatabaseObject
        {
            return obj.FullyQualifiedName;
        }

        /// <summary>
        /// Compares two collections by the key the selector returns. Shared keys are swapped and
        /// recorded as modified when Equals fails, old-only keys are removed, and new-only keys are
        /// wrapped only for check constraints and foreign keys. Dictionary.Add throws when a key
        /// repeats within one side.
        /// </summary>
        private void HandleModifications<T>(IEnumerable<T> oldIEnumerable, IEnumerable<T> newIEnumerable, KeySelector<T> getNameMethod) {
            IDictionary<string, T> oldObjects = new Dictionary<string, T>();
            IDictionary<string, T> newObjects = new Dictionary<string, T>();

            foreach(T obj in oldIEnumerable)
                oldObjects.Add(getNameMethod(obj), obj);
            foreach(T obj in newIEnumerable)
                newObjects.Add(getNameMethod(obj), obj);

            foreach (string name in oldObjects.Keys)
                if (newObjects.ContainsKey(name))
                {
                    T oldObject = oldObjects[name];
                    T newObject = newObjects[name];
                    // Equals decides whether the change is reported; the swap below runs either
                    // way.
                    if (!oldObject.Equals(newObject))
                        m_ModifiedObjects.Add(m_WrapperFactory[oldObject]);
                    CreateNew(oldObject, newObject);
                }
                else
                    RemoveMissingObjects(oldObjects[name]);

            foreach (string name in newObjects.Keys)
            {
                if (!oldObjects.ContainsKey(name))
                {
                    T newObject = newObjects[name];
                    // New objects of other types, such as system objects or partition functions
                    // and schemes, are not wrapped by this method.
                    if (newObject is CheckConstraint)
                        AddedMissingObjects(m_WrapperFactory.WrapCheckConstraint(newObject as CheckConstraint));
                    else if (newObject is ForeignKey)
                        AddedMissingObjects(m_WrapperFactory.WrapForeignKey(newObject as ForeignKey));
                }
            }

        }

        /// <summary>
        /// Matches check constraints by their plain name.
        /// </summary>
        private void HandleConstraintModifications(IEnumerable<CheckConstraint> oldConstraints, IEnumerable<CheckConstraint> newConstraints)
        {
            HandleModifications(oldConstraints, newConstraints, new KeySelector<CheckConstraint>(GetConstraintName));
        }

        /// <summary>
        /// Matches foreign keys by their plain name.
        /// </summary>
        private void HandleForeignKeyModifications(IEnumerable<ForeignKey> oldConstraints, IEnumerable<ForeignKey> newConstraints)
        {
            HandleModifications(oldConstraints, newConstraints, new KeySelector<ForeignKey>(GetForeignKeyName));
        }

        /// <summary>
        /// Tracks check constraints of a user-defined type's table across two snapshots. A gained
        /// table adds its constraints, a lost table removes them, two tables are compared by
        /// constraint name, and objects that are not such types do nothing.
        /// </summary>
        private void HandleModifications(IDatabaseObject oldObject, IDatabaseObject newObject)
        {
            if ( null == oldObject )
                throw new ArgumentNullException("oldObject");
            if ( null == newObject )
                throw new ArgumentNullException("newObject");

            UserDefinedType udt = oldObject as UserDefinedType;
            UserDefinedType udt2 = newObject as UserDefinedType;

            // Non-type objects give null for both, so none of the branches below runs.
            Table t1 = null != udt ? udt.TypeTable : null;
            Table t2 = null != udt2 ? udt2.TypeTable : null;

            if ( null == t1 && null != t2 )
            {
                foreach (CheckConstraint constraint in t2.CheckConstraints)
                    AddedMissingObjects(m_WrapperFactory.WrapCheckConstraint(constraint));
            }
            else if ( null != t1 && null == t2 )
            {
                foreach (CheckConstraint constraint in t1.CheckConstraints)
                    RemoveMissingObjects(constraint);
            }
            else if ( null != t1 && null != t2 )
            {
                HandleConstraintModifications(t1.CheckConstraints, t2.CheckConstraints);
            }
        }

        /// <summary>
        /// For a table or view, compares indexes and triggers by name and, for tables, check
        /// constraints and foreign keys. The new object must be the same kind; for example, a table
        /// replaced by a view throws ReallyBadException. Other objects are left alone.
        /// </summary>
        private void HandleTableModifications(IDatabaseObject oldObject, IDatabaseObject newObject)
        {
            if ( null == oldObject )
                throw new ArgumentNullException("oldObject");
            if ( null == newObject )
                throw new ArgumentNullException("newObject");

            // If it's a table, then see if we must create the differences.
            ViewTableSuperClass vt = oldObject as ViewTableSuperClass;

            // Objects that are neither tables nor views pass through without changes.
            if ( null != vt )
            {
                ViewTableSuperClass vt2 = newObject as ViewTableSuperClass;

                if ( null == vt2 )
                    throw new ReallyBadException(String.Format(s_Resources.GetString(ERR_NOTVIEWTABLE),
                        oldObject.GetType(), newObject.GetType()));

                // We need to resolve the sub-objects of the view-table 
                HandleSubObjectModifications(vt.Indexes, vt2, vt2.Indexes);
                // Triggers follow the same by-name comparison as indexes, with new ones queued
                // until after all differences.
                HandleSubObjectModifications(vt.Triggers, vt2, vt2.Triggers);
                
                Table tbl = vt as Table;

                if ( null != tbl )
                {
                    Table tbl2 = vt2 as Table;

                    if ( null == tbl2 )
                        throw new ReallyBadException(String.Format(s_Resources.GetString(ERR_NOTVIEWTABLE),
                            oldObject.GetType(), newObject.GetType()));

                    // Constraints and foreign keys use the generic comparison, which wraps new
                    // ones at once instead of queuing them.
                    HandleConstraintModifications(tbl.CheckConstraints, tbl2.CheckConstraints);
                    HandleForeignKeyModifications(tbl.ForeignKeys, tbl2.ForeignKeys);
                }
            }
        }

        // Replaces the objects and transfers any dependencies that they used to have.
        private void ModifyExistingObjects(Object serverDbNew, Object serverDbReplacement)
        {
            // Looks up the wrapper for the object from the current model; without one the change
            // is logged and skipped.
            IDependencyObject serverDbOld = m_WrapperFactory[serverDbNew];
            if ( null == serverDbOld )
            {
                // Builds a message naming the object's type in braces, followed by its fully
                // qualified name when it has one.
                string fname = null != serverDbNew ? "{" + serverDbNew.GetType() + "}" : "";

                if ( serverDbNew is IDatabaseObject )
                    fname += serverDbNew is IDatabaseObject ? ((IDatabaseObject)serverDbNew).FullyQualifiedName : "";

                Owner.Messages.Log(MessageCategory.DiagramRefresh, MessageSeverity.NonCriticalError,
                    "Update discovered unhandled object " + fname);
                return;
            }

            // Recorded before the swap, so the ObjectsModified event receives the wrapper that now
            // holds the new object.
            m_ModifiedObjects.Add(serverDbOld);

            CreateNew(serverDbNew, serverDbReplacement);
        }

        /// <summary>
        /// Handles a Different result: swaps the object, then reconciles its sub-objects and its
        /// table-type constraints.
        /// </summary>
        private void ModifyExistingObjects(Difference maybeModified)
        {
            IDatabaseObject newObject = maybeModified.ObjectIn1;
            IDatabaseObject replacementObject = maybeModified.ObjectIn2;

            ModifyExistingObjects(newObject, replacementObject);

            // Sub-objects are compared even though the parent itself was already recorded as
            // modified.
            HandleTableModifications(newObject, replacementObject);
            HandleModifications(newObject, replacementObject);
        }

        /// <summary>
        /// Handles an object reported as unchanged: the wrapper is still pointed at the new
        /// snapshot's object, but nothing is recorded as modified.
        /// </summary>
        private void IgnoreModifiedObjects(Object maybeModified, Object replacementObject)
        {
            IDependencyObject serverDbOld = m_WrapperFactory[maybeModified];
            if ( null == serverDbOld )
            {
                string fname = null != maybeModified ? "{" + maybeModified.GetType() + "}" : "";

                if ( maybeModified is IDatabaseObject )
                    fname += maybeModified is IDatabaseObject ? ((IDatabaseObject)maybeModified).FullyQualifiedName : "";

                Owner.Messages.Log(MessageCategory.ObjectLoading, MessageSeverity.NonCriticalError,
                    "Update discovered unhandled object " + fname);
                return;
            }

            // Without this swap, wrappers would keep objects from the model that RunUpdate
            // replaces.
            CreateNew(maybeModified, replacementObject);
        }

        /// <summary>
        /// Sub-objects are still compared, so an equal table can report changed or added indexes
        /// and constraints.
        /// </summary>
        private void IgnoreModifiedObjects(Difference difference)
        {
            IDatabaseObject newObject = difference.ObjectIn1;
            IDatabaseObject replacementObject = difference.ObjectIn2;

            IgnoreModifiedObjects(newObject, replacementObject);

            // The same two comparisons as for modified objects run here.
            HandleTableModifications(newObject, replacementObject);
            HandleModifications(newObject, replacementObject);
        }

        /// <summary>
        /// Keeps only the items whose IsSystemObject is true, in their original order.
        /// </summary>
        private static IEnumerable<T> GetSystemObjects<T>(IEnumerable<T> typeItems) where T : IIsSystemObject
        {
            IList<T> result = new List<T>();
            foreach (T databaseObject in typeItems)
            {
                if ( databaseObject.IsSystemObject )
                    result.Add(databaseObject);
            }

            return result;
        }

        /// <summary>
        /// Compares only the system objects of two collections, matched by fully qualified name.
        /// </summary>
        private void ApplyModificationsToNamedCollection<T>(IEnumerable<T> databaseObjects, IEnumerable<T> databaseObjects2) where T : IDatabaseObject, IIsSystemObject
        {
            HandleModifications(
                GetSystemObjects(databaseObjects), 
                GetSystemObjects(databaseObjects2), 
                new KeySelector<T>(GetFullyQualifiedName<T>));
        }

        /// <summary>
        /// Reconciles system objects of contracts, message types, queues, routes, schemas and
        /// services against the new snapshot.
        /// </summary>
        private void ApplyModificationsToSystemObjects(Database newDatabase)
        {
            Database database = m_DatabaseWrapper.Database;
            ApplyModificationsToNamedCollection(database.Contracts, newDatabase.Contracts);
            ApplyModificationsToNamedCollection(database.MessageTypes, newDatabase.MessageTypes);
            ApplyModificationsToNamedCollection(database.Queues, newDatabase.Queues);
            ApplyModificationsToNamedCollection(database.Routes, newDatabase.Routes);
            ApplyModificationsToNamedCollection(database.Schemas, newDatabase.Schemas);
            ApplyModificationsToNamedCollection(database.Services, newDatabase.Services);
        }

        /// <summary>
        /// Reconciles partition functions and schemes as whole collections by fully qualified name.
        /// </summary>
        private void ApplyModificationsToCollections(Database newDatabase)
        {
            Database database = m_DatabaseWrapper.Database;
            ApplyModificationsToCollection(database.PartitionFunctions, newDatabase.PartitionFunctions);
            ApplyModificationsToCollection(database.PartitionSchemes, newDatabase.PartitionSchemes);
        }

        /// <summary>
        /// Matches members of two collections by fully qualified name through the generic
        /// comparison.
        /// </summary>
        private void ApplyModificationsToCollection<T>(IEnumerable<T> databaseObjects, IEnumerable<T> databaseObjects2) where T : IDatabaseObject
        {
            HandleModifications(databaseObjects, databaseObjects2, new KeySelector<T>(GetFullyQualifiedName<T>));
        }

		/// <summary>
		/// Rebuilds the set of file group names from the new snapshot and adjusts the graph: old
		/// groups missing from it are removed, new groups are wrapped and added. It does nothing
		/// when IncludeFileGroups is off.
		/// </summary>
		private void ApplyModificationsToFileGroups(Database originalDatabase)
		{
			if ( !Owner.Options.IncludeFileGroups ) return;
			// A new manager with the same case sensitivity, so names compare the same way on both
			// sides.
			FileGroupManager fileGroupManager = new FileGroupManager(m_FileGroups.IsCaseSensitive);
			GetFileGroups(originalDatabase, fileGroupManager);

			IList removeThese = new ArrayList();

			// Old groups are tested by name against the new set.
			foreach (FileGroup2 i in m_FileGroups)
				if (!fileGroupManager.Contains(i.Name)) removeThese.Add(i);

			IList addThese = new ArrayList();

			// New groups are tested by object against the old set.
			foreach (FileGroup2 i in fileGroupManager)
				if (!m_FileGroups.Contains(i)) addThese.Add(i);

			// Each removed group is taken out of both the graph and m_FileGroups.
			foreach( FileGroup2 info in removeThese )
			{
				RemoveMissingObjects(info);
				m_FileGroups.RemoveFileGroup(info);
			}

			// Each new group is wrapped with WrapDefault, as at load time, and added to
			// m_FileGroups.
			foreach( FileGroup2 info in addThese )
			{
				AddedMissingObjects(m_WrapperFactory.WrapDefault(info));
				m_FileGroups.AddFileGroup(info);
			}
		}

		/// <summary>
		/// Reconciles event notifications separately from the comparison result. Old notifications
		/// missing from the new manager are removed, shared ones are swapped as equal or modified,
		/// new ones are added, and the new manager replaces the old one.
		/// </summary>
		private void ApplyModificationsToEventNotifications(Database originalDatabase)
        {
            // Uses the old manager's case sensitivity, so matching follows the same rules on both
            // sides.
            EventNotificationManager manager = new EventNotificationManager(originalDatabase, m_EventNotifications.IsCaseSensitive);
            
			IList removeThese  = new ArrayList();
			IList compareThese = new ArrayList();

            // Each old notification falls in exactly one list: missing from the new set, or
            // present and to be compared.
            foreach (EventNotification i in m_EventNotifications)
                if (!manager.Contains(i)) removeThese.Add(i);
                else compareThese.Add(i);

            IList addThese     = new ArrayList();

            foreach (EventNotification info in manager)
			{
                if (!m_EventNotifications.Contains(info)) addThese.Add(info);
			}

            foreach( EventNotification eventNotification in removeThese )
            {
                RemoveMissingObjects(eventNotification);
            }
            
            foreach( EventNotification eventNotification in compareThese )
            {
                // The counterpart is found by fully qualified name in the new manager.
                EventNotification compareWithThis = manager[eventNotification.FullyQualifiedName];

                // Equal notifications are swapped silently; differing ones are also recorded as
                // modified.
                if ( compareWithThis.Equals(eventNotification) )
                    IgnoreModifiedObjects(eventNotification, compareWithThis);
                else
                    ModifyExistingObjects(eventNotification, compareWithThis);
            }

            // New notifications are wrapped with the generic method, without the type check used
            // for comparison results.
            foreach (EventNotification info in addThese)
            {
                AddMissingObjects(info);
            }

            // Replaced last, so the checks above still compare against the old set.
            m_EventNotifications = manager;
        }

	    /// <summary>
	    /// Wraps the sub-objects that HandleSubObjectModifications queued: indexes are wrapped with
	    /// their new parent only when not yet wrapped, and anything else, such as a trigger, with
	    /// the generic method.
	    /// </summary>
	    private void ApplyModificationsToObjects()
        {
            foreach (AddedSubObject added in m_AddedViewTableSubObjects)
            {
	            IDatabaseObject piece = added.SubObject;

	            // Indexes need their parent passed to WrapIndex; other sub-objects do not.
	            if ( piece is Index )
		            AddMissingObjects(added.ViewTable, piece as Index);
	            else
		            AddMissingObjects(piece);
            }
        }

        /// <summary>
        /// Refreshes this graph from a new snapshot. It clears all dependencies, loads and compares
        /// the snapshot, applies file group and event notification changes, then each difference,
        /// then system objects, partition collections and queued sub-objects. Finally it swaps the
        /// model, rebuilds the field map and fires the change events. Dependencies are not rebuilt
        /// here.
        /// </summary>
        internal void RunUpdate(IDatabaseVisitor loginsHandler = null)
        {
            // Raised before anything changes, so handlers see the graph as it was.
            OnUpdateStarted();
            // Dependencies are dropped first, since the wrappers they point at may be removed or
            // swapped below.
            Stop();

            // Create arrays to store removals, additions and modifications
            m_RemovedObjects = new ArrayList();
            // The four lists are created before any helper that adds to them runs.
            m_AddedObjects = new ArrayList();
            m_ModifiedObjects = new ArrayList();
            m_AddedViewTableSubObjects = new ArrayList();

            // get new database
            Database newDatabase = LoadComparisonDatabase(loginsHandler);

            // Comparison progress is reported in the upper half of the range.
            m_BaseUpdatePercent = 50;

            // Now we run through the comparison differences
            Database database = m_DatabaseWrapper.Database;
            // Comparison status from the current model is passed through OnUpdateStatus.
            database.Status = new StatusEventHandler(OnUpdateStatus);
            Differences differences;
            try
            {
                // Differences are computed with options for the current case sensitivity;
                // ObjectIn1 comes from the current model and ObjectIn2 from the new one.
                differences = database.CompareWith(newDatabase,
                    DalbeBexDatabaseWrapper.BuildOptions(IsCaseSensitive), null, null);
            }
            catch
            {
                // Nothing refers to the fresh snapshot yet. Once differences are applied, wrappers
                // hold its objects, so it is not disposed after that.
                newDatabase.Dispose();
                throw;
            }
                
		    // File groups are reconciled by name here, which is why the loop below skips every
		    // FileGroup difference.
		    ApplyModificationsToFileGroups(newDatabase);

            // Event notifications can disappear and 'rename' themselves, so they are matched separately
            ApplyModificationsToEventNotifications(newDatabase);

            // Credential differences are filtered out before the switch.
            foreach ( Difference difference in ReviseDifferences(differences) )
            {
                switch ( difference.Type )
                {
                    case DifferenceType.OnlyIn1:
                        // Objects only in the current model are removed with their sub-objects.
                        if (((ITSqlObject)difference.ObjectIn1).ObjectType != ObjectType.FileGroup)
                            RemoveMissingObjects(difference);
                        break;
                    case DifferenceType.OnlyIn2:
                        // Objects only in the new snapshot are added with their sub-objects.
                        if (((ITSqlObject)difference.ObjectIn2).ObjectType != ObjectType.FileGroup)
                            AddMissingObjects(difference);
                        break;
                    case DifferenceType.Different:
                        // Changed objects are swapped and recorded as modified; either side being
                        // a file group skips the difference.
                        if (((ITSqlObject)difference.ObjectIn1).ObjectType != ObjectType.FileGroup && ((ITSqlObject)difference.ObjectIn2).ObjectType != ObjectType.FileGroup)
                            ModifyExistingObjects(difference);
                        break;
                    case DifferenceType.Equal:
                        // Unchanged objects are still swapped, so every kept wrapper points into
                        // the new snapshot.
                        if (((ITSqlObject)difference.ObjectIn1).ObjectType != ObjectType.FileGroup && ((ITSqlObject)difference.ObjectIn2).ObjectType != ObjectType.FileGroup)
                            IgnoreModifiedObjects(difference);
                        break;
                    default:
                        // A difference type outside the four handled ones stops the update with a
                        // ReallyBadException naming server, database and type.
                        throw new ReallyBadException(String.Format(s_Resources.GetString(ERR_UNKNOWNDIFFERENCETYPE),
                            ServerName, Name, difference.Type));
                }
            }

            // Handled after the difference loop, so these by-name passes work on wrappers the loop
            // has already swapped.
            ApplyModificationsToSystemObjects(newDatabase);
            // Partition functions and schemes are matched again by name after the loop.
            ApplyModificationsToCollections(newDatabase);

            // Handle view table sub objects
            ApplyModificationsToObjects();

            // The new snapshot's parsed names replace the old stacks, ready for the next
            // ResolveParsed.
            m_DependencyStacks = new DependencyStacks(newDatabase.GetDependencyStacks());
            // The model is swapped only after all wrappers hold objects from it.
            m_DatabaseWrapper.SetDatabase(newDatabase);

			// The field map is rebuilt against the new model, since ResolveUserTypeParents and the
			// default and rule resolvers read it.
			ResolveSchemas();

            // Now deliver notifications using the arrays
            OnObjectsRemoved(m_RemovedObjects);
            // Each list is set to null after its event, so the fields are null outside RunUpdate.
            m_RemovedObjects = null;

            // Fired after ObjectsRemoved and before ObjectsModified.
            OnObjectsAdded(m_AddedObjects);
            m_AddedObjects = null;

            OnObjectsModified(m_ModifiedObjects);
            m_ModifiedObjects = null;

            // Reached only when every step above succeeded.
            OnUpdateFinished();
        }

        /// <summary>
        /// Lazily passes on every difference except those where either side is a credential; for
        /// example, a credential present only in the new snapshot never reaches RunUpdate's switch.
        /// </summary>
        private IEnumerable<Difference> ReviseDifferences(IEnumerable<Difference> sCCs)
        {
            foreach (Difference scc in sCCs)
            {
                // Each side is checked only when present, since one side is null for OnlyIn1 and
                // OnlyIn2 differences.
                if ((null != scc.ObjectIn1 && ObjectType.Credential == ((ITSqlObject)scc.ObjectIn1).ObjectType) ||
                    (null != scc.ObjectIn2 && ObjectType.Credential == ((ITSqlObject)scc.ObjectIn2).ObjectType))
                {
                    // We don't handle these, skip it
                }
                else
                    yield return scc;
            }
        }

        #endregion

        /// <summary>
        /// Releases the model reference once; m_Disposed is set in finally, so it is set even if
        /// ReleaseReference throws, and a second call does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // An instance that never loaded has no wrapper and releases nothing.
                    if (!m_Disposed && m_DatabaseWrapper != null)
                        m_DatabaseWrapper.ReleaseReference();
                }
                finally
                {
                    m_Disposed = true;
                }
            }
        }

        /// <summary>
        /// Lets the owner attach or change the server used for three-part name lookups and for the
        /// server name in messages.
        /// </summary>
        internal void SetServer(IServer server)
        {
            Server = server;
        }

        #region Save state

        /// <summary>
        /// Writes this instance to the stream in the layout the stream constructor reads: the model
        /// saved to a temporary file and copied after its Int64 length, then this object's XML
        /// written to a second file and copied after its Int64 length. An owner engine is required
        /// for the temporary files.
        /// </summary>
        public override void Deserialize(Stream stream)
        {
            DependencyViewerEngine owner = Owner;
            // Without an owner there is no temporary file manager, so the write stops before
            // touching the stream.
            if ( null == owner )
                throw new InvalidOperationException(s_Resources.GetString(ERR_CANNOTSAVEWITHOUTENGINE));

            TempFileManager temporaryFileManager = Owner.TemporaryFileManager;

            // Write out the database
            string file = temporaryFileManager.CreateTempFile();
            // The model must be loaded; it is saved to disk first so its length is known before
            // copying.
            m_DatabaseWrapper.Database.SaveToDisk(file);
            // The writer is not disposed, so the caller's stream stays open.
            BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
            // The length is written before the bytes so the reader can copy exactly that many
            // bytes with CopyLength.
            using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                binaryWriter.Write(fileStream.Length);
                binaryWriter.Flush();
                stream.Flush();
                StreamCompression.Copy(fileStream, stream);
            }

            // Write out data for this object
            file = temporaryFileManager.CreateTempFile();
            // The XML goes to its own file first so its byte length is known before it is copied
            // to the stream.
            using (FileStream fileStream = new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                XmlTextWriter writer = null;
                try
                {
                    // Unicode encoding, which matches the StreamReader the stream constructor
                    // uses.
                    writer = new XmlTextWriter(fileStream, Encoding.Unicode);
                    // The element order here is the order the stream constructor reads back.
                    WriteXml(writer);
                    writer.Flush();
                    stream.Flush();
                }
                finally
                {
                    if ( null != writer )
                        writer.Close();
                }
            }

            // Reopened for reading after the writer has closed the file.
            using (FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // Second length prefix, followed by the XML bytes.
                binaryWriter.Write(fileStream.Length);
                binaryWriter.Flush();
                stream.Flush();
                StreamCompression.Copy(fileStream, stream);
            }
        }

        /// <summary>
        /// Writes the load status, connection properties, file groups, unresolved store, all
        /// objects and dependency stacks inside one DefaultDatabase element, in the order the
        /// stream constructor reads them.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(ELEMENT_DEFAULTDATABASE);
            writer.WriteElementString(ELEMENT_LOADSTATUS, m_LoadStatus.ToString());
            LiveDatabaseSourceXml.WriteConnectionProperties(m_liveDatabaseSource, writer);
            m_FileGroups.WriteXml(writer);
            m_UnresolvedStore.WriteXml(writer);
            m_AllObjects.WriteXml(writer);
            m_DependencyStacks.WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Produces a text form of this instance through KeyFormatter.
        /// </summary>
        public string ToText() => KeyFormatter.SerializeToString(this);

        #endregion

        #region Implementation IComparable

        /// <summary>
        /// Orders databases by name using string.CompareTo, which compares with culture rules; the
        /// argument must be a DefaultDatabase.
        /// </summary>
        public int CompareTo(object o)
        {
            return Name.CompareTo((o as DefaultDatabase).Name);
        }

        #endregion

        /// <summary>
        /// Looks among loaded objects first, then among unresolved placeholders, so a placeholder
        /// is returned only when no loaded object has that id.
        /// </summary>
        public IDependencyObject GetById(long id)
        {
            // m_AllObjects can only be null here if construction did not finish, so the check
            // falls through to the unresolved store.
            IDependencyObject inf = m_AllObjects == null ? null : m_AllObjects.GetById(id);
            if ( null != inf )
                return inf;

            return m_UnresolvedStore.GetById(id);
        }

        /// <summary>
        /// Uses the current dependency factory, which Stop replaces whenever it clears
        /// dependencies.
        /// </summary>
        public IDependency GetDependencyById(long id)
        {
            return m_DependencyFactory.GetDependencyById(id);
        }

        /// <summary>
        /// Passes the refresh to the object set; dependencies and the model are not touched.
        /// </summary>
        public void Refresh()
        {
            m_AllObjects.Refresh();
        }

        /// <summary>
        /// The unresolved store doubles as the dependency index this class provides.
        /// </summary>
        public IDependencyIndex GetIndex() => m_UnresolvedStore;

        /// <summary>
        /// Pairs a sub-object found only in the new snapshot with its new parent, so
        /// ApplyModificationsToObjects can wrap an index together with the table or view that holds
        /// it.
        /// </summary>
        private class AddedSubObject
        {
            private readonly ViewTableSuperClass m_ViewTable;
            private readonly IDatabaseObject     m_SubObject;

            /// <summary>
            /// Both values are stored as given; neither is checked for null.
            /// </summary>
            internal AddedSubObject(ViewTableSuperClass vt, IDatabaseObject subObject)
            {
                m_ViewTable = vt;
                m_SubObject = subObject;
            }

            internal ViewTableSuperClass ViewTable => m_ViewTable;

            internal IDatabaseObject SubObject => m_SubObject;
        }

        /// <summary>
        /// Extracts the key used to match objects between two snapshots; keys must be unique within
        /// each collection, since the dictionaries reject duplicates.
        /// </summary>
        private delegate string KeySelector<T>(T obj);
    }
}
