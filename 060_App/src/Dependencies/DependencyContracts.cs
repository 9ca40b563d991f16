/*
 * Defines the contracts of a dependency model: objects and dependencies identified by a
 * DependencyViewerID, a loader with three load steps, index and lookup interfaces by id or
 * ObjectName, an updater driven by an IDatabaseVisitor, and a session joining loading, lookup and
 * finding. The delegates supply event signatures, and CollectionChangedHandler types the updater's
 * three collection events.
 */
using System;
using System.Collections;
using System.IO;
using Compression;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Legacy.ProgressTasks;

namespace Dependencies
{
    public delegate void ObjectEventHandler(object sender, DatabaseEventArgs e);

    /// <summary>
    /// Unlike the other handlers here, it takes no sender and receives only the LoadBehaviour
    /// value.
    /// </summary>
    internal delegate void BehaviourChangedHandler(LoadBehaviour behaviour);

    public delegate void ResolutionEventHandler(object sender, ServerEventArgs e);

    public delegate void CollectionChangedHandler(object sender, DatabaseObjectsEventArgs e);

    /// <summary>
    /// Zero is Unchanged, so a zero-initialised field or array element reads as Unchanged rather
    /// than Deselected.
    /// </summary>
    public enum SelectionState
    {
        Deselected = -1,
        Unchanged = 0,
        Selected = 1,
    }

    public enum LoadBehaviour
    {
        Default = 0,
        Incremental = 1,
        Full = 2,
    }

    public interface IDatabaseVisitor
    {
        void Visit(ZalriLio.DalbeBex.Engine.LiveDatabaseSource source);
    }

    /// <summary>
    /// IHasDependencyId and IXmlExportable come in through this interface, so an implementer
    /// supplies DependencyViewerID and the export members as well as the properties below.
    /// </summary>
    public interface IDependencyObject : IHasDependencyId, IXmlExportable
    {
        IDatabase Database { get; }

        bool HasSysObjectID { get; }

        int SysObjectID { get; }

        string ShortName { get; }

        string OwnerQualifiedName { get; }

        string DatabaseQualifiedName { get; }

        string ServerQualifiedName { get; }

        ObjectName QualifiedName { get; }

        string Owner { get; }

        bool HasOwner { get; }

        string ServerName { get; }

        string DatabaseName { get; }

        DependencyViewerObjectType ObjectType { get; }

        bool IsSystemObject { get; }

        IDatabaseObjectWrapper Object { get; }

        string ObjectTypeString { get; }

        bool IsUnresolvedReference { get; }

        DependencyCollection IncomingDependencies { get; }

        DependencyCollection OutgoingDependencies { get; }

        /// <summary>
        /// The only settable member of this interface; every other property is read-only.
        /// </summary>
        bool IsSelected { get; set; }
    }

    public interface IHasDependencyId
    {
        long DependencyViewerID { get; }
    }

    /// <summary>
    /// Both IComparable forms are listed, so implementers supply a CompareTo taking IDependency and
    /// another taking object.
    /// </summary>
    public interface IDependency : IComparable<IDependency>, IComparable, IHasDependencyId, IXmlExportable
    {
        DependencyFlags Flags { get; }

        ObjectName SourceName { get; }

        ObjectName TargetName { get; }

        bool HasSourceSysObjectID { get; }

        bool HasTargetSysObjectID { get; }

        int SourceSysObjectID { get; }

        int TargetSysObjectID { get; }

        bool IsSourceResolved { get; }

        bool IsTargetResolved { get; }

        bool IsCompletelyUnresolved { get; }

        bool IsPartiallyResolved { get; }

        bool IsFullyResolved { get; }

        bool IsInternalDependency { get; }

        bool IsInterDatabaseDependency { get; }

        bool IsInterServerDependency { get; }

        bool HasSourceDependencyViewerID { get; }

        long SourceDependencyViewerID { get; }

        bool HasTargetDependencyViewerID { get; }

        long TargetDependencyViewerID { get; }

        IDependencyObject Source { get; }

        IDependencyObject Target { get; }

        event EventHandler SourceResolved;

        event EventHandler TargetResolved;
    }

    /// <summary>
    /// Work is split into LoadObjects, ResolveStandard and ResolveParsed, each taking a
    /// LoadBehaviour and each with its own Started, Finished and Failed events; Status reports
    /// progress across them.
    /// </summary>
    public interface IDependencyLoader : IDisposable
    {
        DependencyLoadStatus LoadStatus { get; }

        event EventHandler ObjectLoadingStarted;

        event EventHandler ObjectLoadingFinished;

        event ErrorEventHandler ObjectLoadingFailed;

        event EventHandler StandardResolutionStarted;

        event EventHandler StandardResolutionFinished;

        event ErrorEventHandler StandardResolutionFailed;

        event EventHandler ParsedResolutionStarted;

        event EventHandler ParsedResolutionFinished;

        event ErrorEventHandler ParsedResolutionFailed;

        event StatusEventHandler Status;

        void LoadObjects(LoadBehaviour behaviour);

        void ResolveStandard(LoadBehaviour behaviour);

        void ResolveParsed(LoadBehaviour behaviour);

        void Stop();

        void Deserialize(Stream stream);

        void Open(string path, bool readOnly);
    }

    public interface IDatabaseObjectWrapper
    {
        string Name { get; }

        string FullyQualifiedName { get; }

        ZalriLio.DalbeBex.Engine.Database Database { get; }

        string Owner { get; }

        bool IsDalbeBexIDatabaseObject { get; }

        bool IsSysObjectsIdentifiable { get; }

        int SysObjectsID { get; }

        bool IsSystemObject { get; }

        bool HasDalbeBexDatabase { get; }

        bool HasFullyQualifiedName { get; }

        bool HasOwner { get; }

        DependencyViewerObjectType ObjectType { get; }

        /// <summary>
        /// Typed as object, so callers must cast it to whatever concrete type they expect.
        /// </summary>
        object Wrapped { get; }
    }

    /// <summary>
    /// Extends IDependencyLookup, so an index answers GetById as well as the name-based queries
    /// below.
    /// </summary>
    internal interface IDependencyIndex : IDependencyLookup
    {
        bool ContainsName(ObjectName name);

        IDependencyObject FindByName(ObjectName name);

        void Replace(IDependencyObject oldObject, IDependencyObject newObject);

        void Clear();

        /// <summary>
        /// Takes the non-generic IDictionary, so the compiler does not check key or value types and
        /// implementations must cast entries themselves.
        /// </summary>
        void LoadFrom(IDictionary entries);
    }

    public interface IDependencyLookup
    {
        IDependencyObject GetById(long id);
    }

    public interface IRefreshable
    {
        void Refresh();
    }

    public interface IDependencyFinder
    {
        IDependency GetDependencyById(long id);
    }

    /// <summary>
    /// The removed, added and modified events share CollectionChangedHandler, so one method with a
    /// DatabaseObjectsEventArgs parameter can subscribe to all three.
    /// </summary>
    internal interface IDependencyUpdater
    {
        event EventHandler UpdateStarted;

        event EventHandler UpdateFinished;

        event ErrorEventHandler UpdateFailed;

        event CollectionChangedHandler ObjectsRemoved;

        event CollectionChangedHandler ObjectsAdded;

        event CollectionChangedHandler ObjectsModified;

        void Update(IDatabaseVisitor visitor);
    }

    internal interface IIndexProvider
    {
        IDependencyIndex GetIndex();
    }

    public interface INameFormatter
    {
        string FormatName(IDependencyObject dependencyObject);
    }

    /// <summary>
    /// Adds only Count to the non-generic IEnumerable, so items enumerate as object.
    /// </summary>
    internal interface IObjectCollection : IEnumerable
    {
        int Count { get; }
    }

    /// <summary>
    /// Log takes a category, severity and text; LogDetailed adds a details string; Report accepts
    /// an already built Message.
    /// </summary>
    internal interface IMessageSink
    {
        void Log(MessageCategory category, MessageSeverity severity, string text);

        void LogDetailed(MessageCategory category, MessageSeverity severity, string text, string details);

        void Report(Message message);
    }

    /// <summary>
    /// IDependencyLoader already extends IDisposable, so listing it again adds no member and one
    /// Dispose serves both.
    /// </summary>
    public interface IDependencySession : IDisposable, IDependencyLoader, IDependencyLookup, IDependencyFinder
    {
        Servers Servers { get; }

        IServer GetServer(ZalriLio.DalbeBex.Engine.LiveDatabaseSource source);

        IServer GetServerForSource(ZalriLio.DalbeBex.Engine.LiveDatabaseSource source);
    }
}
