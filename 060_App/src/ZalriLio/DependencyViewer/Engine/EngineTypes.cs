/*
 * Core vocabulary of the dependency engine: bit flags recording where a dependency was found and
 * its scope, an ordered load-progress enum, the catalogue of object types, and server and database
 * interfaces that share the loading, lookup, refresh and finder contracts. A server exposes its
 * databases and can open, add or fetch one by name, and each database refers back to its server.
 * Messages are grouped by a category bit mask and ranked by severity.
 */
using System;
using System.Collections.Generic;
using Dependencies;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;

namespace ZalriLio.DependencyViewer.Engine
{
  /// <summary>
  /// Bits combine: a dependency that exists in SysDepends and was also found by the parser holds 1
  /// | 4 = 5.
  /// </summary>
  [Flags]
  public enum DependencyFlags
  {
    None = 0,
    ExistsInSysDepends = 1,
    ExistsInOtherSystemTable = 2,
    FoundByParser = 4,
    AppearsDuplicatedInSysDepends = 8,
    IsInternalDependency = 16,
    IsInterDatabaseDependency = 32,
    IsInterServerDependency = 64,
  }

  /// <summary>
  /// Values run from 0 to 6 in the listed order; after NotLoaded, partial and complete stages
  /// alternate.
  /// </summary>
  public enum DependencyLoadStatus
  {
    NotLoaded = 0,
    SomeObjectsLoaded = 1,
    AllObjectsLoaded = 2,
    SomeStandardDependenciesResolved = 3,
    AllStandardDependenciesResolved = 4,
    SomeParsedDependenciesResolved = 5,
    AllParsedDependenciesResolved = 6,
  }

  public enum DependencyViewerObjectType
  {
    /// <summary>
    /// Unknown is -1, kept apart from None at 0.
    /// </summary>
    Unknown = -1,
    None = 0,
    Table = 1,
    StoredProcedure = 2,
    View = 3,
    Default = 4,
    FullTextCatalog = 5,
    Function = 6,
    Role = 7,
    Rule = 8,
    User = 9,
    UserDefinedType = 10,
    Trigger = 11,
    DdlTrigger = 12,
    Assembly = 13,
    Synonym = 14,
    XmlSchemaCollection = 15,
    MessageType = 16,
    Contract = 17,
    Queue = 18,
    Service = 19,
    Route = 20,
    EventNotification = 21,
    PartitionScheme = 22,
    PartitionFunction = 23,
    Field = 24,
    Index = 25,
    Schema = 26,
    ServiceBinding = 27,
    Certificate = 28,
    SymmetricKey = 29,
    AsymmetricKey = 30,
    ForeignKey = 31,
    FileGroup = 32,
    CheckConstraint = 33,
    Permission = 34,
    FullTextStoplist = 35,
    Sequence = 36,
    SearchPropertyList = 37,
  }

  public interface IDatabase : IDisposable, IComparable, IDependencyLoader, IDependencyLookup, IRefreshable, IDependencyFinder
  {
    LiveDatabaseSource LiveDatabaseSource
    {
      [DoNotCaptureVariables]
      get;
    }

    IServer Server { get; }

    string Name { get; }

    DatabaseObjects DatabaseObjects { get; }

    TriState IsCaseSensitive { get; }

    object FurFacts { get; }
  }

  public interface IServer : IDisposable, IComparable, IDependencyLoader, IDependencyLookup, IRefreshable, IDependencyFinder
  {
    string Name { get; }

    LiveDatabaseSource LiveDatabaseSource
    {
      [DoNotCaptureVariables]
      get;
    }

    DatabaseCollection Databases { get; }

    IEnumerable<object> GetFurFacts();

    bool LoadAlreadyReported { get; set; }

    IDatabase OpenLiveDatabase(LiveDatabaseSource source);

    IDatabase AddLiveDatabase(LiveDatabaseSource source);

    IDatabase GetDatabase(string name);
  }

  [Flags]
  public enum MessageCategory
  {
    None = 0,
    ObjectLoading = 1,
    StandardDependencyResolution = 2,
    ParsedDependencyResolution = 4,
    DiagramRefresh = 8,
    ResolveExternalReferences = 16,
    /// <summary>
    /// The custom categories take bits 28, 29 and 30, well above the built-in bits 0 to 4.
    /// </summary>
    Custom1 = 268435456,
    Custom2 = 536870912,
    Custom3 = 1073741824,
    /// <summary>
    /// All is int.MaxValue, with bits 0 to 30 set, so it covers every built-in and custom category.
    /// </summary>
    All = 2147483647,
  }

  public delegate void MessageEventHandler(object sender, MessageEventArgs e);

  public enum MessageSeverity
  {
    ExtraInformation = 0,
    Information = 1,
    Warning = 2,
    NonCriticalError = 3,
    CriticalError = 4,
  }
}
